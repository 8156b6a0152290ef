/*
 * Paints a small preview of a FillStyle value in the property grid, choosing one brush per style
 * from the system window and text colours. It opens no editor of its own, so the grid only asks it
 * to paint the value box. Each call builds a fresh brush for the given bounds and disposes it
 * after filling.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace PropertyDescriptors.XmlDialog
{
    /// <summary>
    /// Paints a preview of the fill style in the grid; the style itself is picked from the enum's
    /// drop-down list.
    /// </summary>
    internal class FillStyleTypeEditor : UITypeEditor
    {
        private XmlFillStyleProperty oFillDescriptor;

        public FillStyleTypeEditor(XmlFillStyleProperty obj)
        {
            this.oFillDescriptor = obj;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // None means the grid shows no dialog or drop-down button for this editor, only the
            // painted preview.
            return UITypeEditorEditStyle.None;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid call PaintValue for the small box beside the value
            // text.
            return true;
        }

        /// <summary>
        /// Hollow leaves the box empty, Solid fills it, the hatch styles draw their pattern and the
        /// gradient styles shade from the window colour to the text colour.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            // Gradient brushes are built on these bounds, so a shade runs exactly from one edge of
            // the preview box to the other.
            Rectangle rect = e.Bounds;
            Color fore = SystemColors.WindowText;
            Color back = SystemColors.Window;
            Brush brush;
            // e.Value must be a boxed FillStyle; the cast fails for null or any other type.
            switch ((FillStyle)e.Value)
            {
                case FillStyle.Solid: brush = new SolidBrush(fore); break;
                case FillStyle.BackwardDiagonal: brush = new HatchBrush(HatchStyle.BackwardDiagonal, fore, back); break;
                case FillStyle.ForwardDiagonal: brush = new HatchBrush(HatchStyle.ForwardDiagonal, fore, back); break;
                case FillStyle.Cross: brush = new HatchBrush(HatchStyle.Cross, fore, back); break;
                case FillStyle.DiagonalCross: brush = new HatchBrush(HatchStyle.DiagonalCross, fore, back); break;
                case FillStyle.Horizontal: brush = new HatchBrush(HatchStyle.Horizontal, fore, back); break;
                case FillStyle.Vertical: brush = new HatchBrush(HatchStyle.Vertical, fore, back); break;
                case FillStyle.GradientHorz: brush = new LinearGradientBrush(rect, back, fore, LinearGradientMode.Horizontal); break;
                case FillStyle.GradientVert: brush = new LinearGradientBrush(rect, back, fore, LinearGradientMode.Vertical); break;
                case FillStyle.GradientBackDiag: brush = new LinearGradientBrush(rect, back, fore, LinearGradientMode.BackwardDiagonal); break;
                case FillStyle.GradientForeDiag: brush = new LinearGradientBrush(rect, back, fore, LinearGradientMode.ForwardDiagonal); break;
                // The radial style inscribes an ellipse in the box: the window colour at its
                // centre blends out to the text colour at its edge.
                case FillStyle.GradientRadial:
                    GraphicsPath path = new GraphicsPath();
                    path.AddEllipse(rect);
                    brush = new PathGradientBrush(path) { CenterColor = back, SurroundColors = new Color[] { fore } };
                    break;
                // Every value not listed above, Hollow included, is filled with the window colour.
                default: brush = new SolidBrush(back); break;
            }
            // Each case assigns a brush, so it is always set here and is released once the box is
            // filled.
            using (brush)
                e.Graphics.FillRectangle(brush, rect);
        }
    }
}
