/*
 * Shows a line style, stored as a code '0' to '3' in the XML value attribute, as a four-value dash
 * style with a painted preview. The constructor and parse both map '1', '2' and '3' to Dash, Dot
 * and DashDot, and anything else to Solid. SetValue maps the style back to its code text, and
 * LineStyleTypeEditor draws a sample line for the value.
 */
using System;
using System.Drawing;
using System.Xml;
using System.ComponentModel;
using System.Drawing.Design; 
using System.Drawing.Drawing2D;
using XmlProperty;

namespace PropertyDescriptors.XmlDialog
{
    class XmlLineStyleProperty : XmlParamBaseProperty
    {
        /// <summary>
        /// Numbered 0 to 3 in the same order as Solid, Dash, Dot and DashDot in
        /// System.Drawing.Drawing2D.DashStyle, which the painter relies on.
        /// </summary>
        private enum DashStyle { Solid, Dash, Dot, DashDot}
        private LineStyleTypeEditor oEditor;
        private DashStyle oStyle;
        public XmlLineStyleProperty(System.Xml.XmlElement xml_value, System.Xml.XmlElement xml_parameter) : base(xml_value, xml_parameter)
        {
            oEditor = new LineStyleTypeEditor(this);
            // An unknown or missing code, including an empty one, starts as Solid.
            string val=xml_value.GetAttribute("value");
            switch (val)
            {
                case "1":
                    oStyle = DashStyle.Dash;
                    break;
                case "2":
                    oStyle = DashStyle.Dot;
                    break;
                case "3":
                    oStyle = DashStyle.DashDot;
                    break;
                default:
                    oStyle = DashStyle.Solid;
                    break;
            }
        }
        public override object GetValue(object component)
        {
            return oStyle;
        }
        public override void SetValue(object component, object value)
        {
            // value must be this enum; a value outside the four named ones leaves PropertyValue as
            // it was.
            oStyle = (DashStyle)value;
            switch (oStyle)
            {
                case DashStyle.Solid:
                    PropertyValue = "0";
                    break;
                case DashStyle.Dash:
                    PropertyValue = "1";
                    break;
                case DashStyle.Dot:
                    PropertyValue = "2";
                    break;
                case DashStyle.DashDot:
                    PropertyValue = "3";
                    break;
                default:
                    break;

            }
        }
        public override void ResetValue(object component) { 
            PropertyValue = DefaultValue; 
            // Derives the shown style again from the default text, so GetValue and PropertyValue
            // agree after a reset.
            oStyle = (DashStyle)parse(PropertyValue);
        } 
        public override Type PropertyType { get { return typeof(DashStyle); } }
        
        public override object GetEditor(Type editorBaseType) 
        { 
            // The preview painter is offered only when a UITypeEditor is requested; other editor
            // kinds come from the base descriptor.
            if (editorBaseType == typeof(UITypeEditor) && oEditor!=null) 
                return oEditor; 
            return base.GetEditor(editorBaseType); 
        }
       public override object parse(string value)
       {
           switch (value)
           {
               case "1":
                   return DashStyle.Dash;
               case "2":
                   return DashStyle.Dot;
               case "3":
                   return DashStyle.DashDot;
               default:
                   return DashStyle.Solid;
           }
       }
    }
       class LineStyleTypeEditor : UITypeEditor 
    { 
      private  XmlLineStyleProperty oLineDescriptor = null;
      public LineStyleTypeEditor(XmlLineStyleProperty obj) { oLineDescriptor = obj; }
      public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
      { 
          // No drop-down or dialog: the editor only paints a preview.
          return UITypeEditorEditStyle.None; 
      }
      public override bool GetPaintValueSupported(ITypeDescriptorContext context) { return true; }
      public override void PaintValue(PaintValueEventArgs e) 
      { 
          // The value is read as the Drawing2D dash style with the same number, so the pen draws
          // the matching pattern.
          System.Drawing.Drawing2D.DashStyle _style=(System.Drawing.Drawing2D.DashStyle)e.Value; 
          Rectangle rect=e.Bounds; 
          // Draws a 2-pixel line across the middle of the cell over a window-coloured background,
          // e.g. bounds with Y 0 and height 16 draw at y 8.
          int y=rect.Y+rect.Height/2; 
          Point p1=new Point(rect.Left,y); 
          Point p2=new Point(rect.Right,y); 
          Pen pen=new Pen(SystemColors.WindowText); 
          pen.DashStyle=_style; 
          pen.Width=2; 
          Brush brush=new SolidBrush(SystemColors.Window); 
          e.Graphics.FillRectangle(brush,rect); 
          e.Graphics.DrawLine(pen,p1,p2); 
          // Pen and brush are GDI+ objects and are disposed after each paint.
          pen.Dispose();
          brush.Dispose();
      } 
    }
}
