/*
 * Makes ToolStrip buttons behave as tabs: clicking a tab checks it and unchecks every other
 * ToolStripTab on the same strip. Each change to Checked shows or hides the Control linked to that
 * tab, so only the selected tab's control stays visible. Painting depends on Checked: the selected
 * tab gets a white face with a black border that is open at the bottom, and unselected tabs are
 * drawn lower with a gray gradient and a closed bottom edge. Items on the strip that are not
 * ToolStripTab are left alone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PropertyViewer
{
    class ToolStripTab : ToolStripButton
    {

        /// <summary>
        /// A null strip does nothing. A null selected, or a tab that is not on ts, leaves every tab
        /// on ts unchecked and so hides all their linked controls.
        /// </summary>
        public static void SetSelection(ToolStrip ts, ToolStripTab selected)
        {
            if (ts != null)
            {
                foreach (object oItem in ts.Items)
                {
                    ToolStripTab oBtn = oItem as ToolStripTab;
                    if (oBtn != null)
                        oBtn.Checked = (oBtn == selected);
                }
            }

        }
        public ToolStripTab()
            : base()
        {
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.Checked)
                this.PaintSelected(e);
            else
                this.PaintUnselected(e);
        }
        /// <summary>
        /// Selection is updated before base.OnClick, so Click handlers already see the new Checked
        /// state on this tab and its siblings.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            SetSelection(this.Parent, this);
            base.OnClick(e);

        }

        protected void PaintSelected(PaintEventArgs e)
        {
            using (Pen penBlack = new Pen(Color.Black, 1))
            using (Brush brushWhite = new SolidBrush(Color.White))
            using (Brush brushTextBlack = new SolidBrush(Color.Black))
            using (StringFormat oFormat = new StringFormat(StringFormatFlags.NoWrap))
            {

                oFormat.Alignment = StringAlignment.Center;
                oFormat.LineAlignment = StringAlignment.Center;
                // The tab paints in its own bounds: under Mono the clip rectangle is the whole strip.
                Rectangle bounds = new Rectangle(Point.Empty, this.Size);
                // The width is reduced by one so the right border, drawn at rect.Right, lands
                // inside the tab. For example, an 80-pixel tab gets its right line at x = 79. The
                // full height is kept, so the selected tab stands taller than unselected ones.
                Rectangle rect = new Rectangle(
                    bounds.Left,
                    bounds.Top,
                    bounds.Width - 1,
                    bounds.Height);
                // No bottom line is drawn, which leaves the selected tab visually open toward the
                // content below it.
                e.Graphics.FillRectangle(brushWhite, bounds);
                e.Graphics.DrawLine(penBlack, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top));
                e.Graphics.DrawLine(penBlack, new Point(rect.Left, rect.Top), new Point(rect.Left, rect.Bottom));
                e.Graphics.DrawLine(penBlack, new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom));

                e.Graphics.DrawString(this.Text, this.Font, brushTextBlack, rect, oFormat);

            }


        }

        /// <summary>
        /// Base runs first, so CheckedChanged subscribers fire before the linked control is shown
        /// or hidden. With no Control assigned, only the button's look changes.
        /// </summary>
        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (this.Control != null)
                this.Control.Visible = this.Checked;

        }
        protected void PaintUnselected(PaintEventArgs e)
        {
            using (Pen penDarkGray = new Pen(Color.DarkGray, 1))
            using (Pen penDarkGray2 = new Pen(Color.DarkGray, 2))
            using (Brush brushWhite = new SolidBrush(Color.White))
            using (Brush brushTextBlack = new SolidBrush(Color.Black))
            using (StringFormat oFormat = new StringFormat(StringFormatFlags.NoWrap))
            {

                oFormat.Alignment = StringAlignment.Center;
                oFormat.LineAlignment = StringAlignment.Center;
                // The tab paints in its own bounds: under Mono the clip rectangle is the whole strip.
                Rectangle bounds = new Rectangle(Point.Empty, this.Size);
                // The face starts 2 pixels below the top, so unselected tabs look lower than the
                // selected one. The height shrinks by the same amount to keep the bottom edge
                // aligned.
                Rectangle rect = new Rectangle(
                    bounds.Left,
                    bounds.Top + 2,
                    bounds.Width - 1,
                    bounds.Height - 2);
                e.Graphics.FillRectangle(brushWhite, bounds);

                // Splits the inner area into two gradient bands. For example, a 24-pixel tab
                // gives rect height 22 and iMiddle 10. The top band is 10 rows from Top+1, and the
                // bottom band is 11 rows from Top+10.
                int iMiddle = (rect.Height - 1) / 2;
                Rectangle rectGradient1 = new Rectangle(
                    rect.Left + 1,
                    rect.Top + 1,
                    rect.Width - 2,
                    iMiddle);
                using (Brush brGradient1 = new LinearGradientBrush(rectGradient1, Color.FromArgb(242, 242, 242), Color.FromArgb(235, 235, 235), LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brGradient1, rectGradient1);
                }
                Rectangle rectGradient2 = new Rectangle(
                    rect.Left + 1,
                    rect.Top + iMiddle,
                    rect.Width - 2,
                    rect.Height - 1 - iMiddle);
                using (Brush brGradient1 = new LinearGradientBrush(rectGradient2, Color.FromArgb(221, 221, 221), Color.FromArgb(207, 207, 207), LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brGradient1, rectGradient2);
                }

                e.Graphics.DrawLine(penDarkGray, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top));
                e.Graphics.DrawLine(penDarkGray, new Point(rect.Left, rect.Top), new Point(rect.Left, rect.Bottom));
                e.Graphics.DrawLine(penDarkGray, new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom));
                // A 2-pixel pen draws a heavier bottom edge, closing unselected tabs off from the
                // area below, unlike the selected tab.
                e.Graphics.DrawLine(penDarkGray2, new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom));

                e.Graphics.DrawString(this.Text, this.Font, brushTextBlack, rect, oFormat);

            }
        }
     
        /// <summary>
        /// These attributes make Control visible and editable in a PropertyGrid under the Behavior
        /// category, with the name Control.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DisplayName("Control")]
        public Control Control { get; set; }
    }
}
