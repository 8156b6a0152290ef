/*
 * Edits a location as a System.Drawing.Point whose X and Y live in two attributes of an XML
 * element. The attribute names come from the parameter's "attributes" list, written as
 * "xname,yname". The constructor reads those attributes and the minx, miny, maxx, maxy and snap
 * integers, then records "X,Y" as the initial value. SetValue snaps the point to the grid and
 * checks it against the bounds. A point that passes is written to both attributes and kept in
 * ptLocation, which GetValue returns. ShouldSerializeValue compares ptLocation with the initial
 * text.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace PropertyDescriptors.XmlDialog {
    public class XmlDrawingPointProperty : XmlAttrBaseProperty {
        private XmlAttribute attributeX, attributeY;
        private System.Drawing.Point ptLocation;
        private int minX, minY, maxX, maxY, iSnap=1;
        /// <summary>
        /// The base gets no attribute, so the point lives in ptLocation. All five bound and snap
        /// attributes must hold integers, or int.Parse throws out of the constructor.
        /// </summary>
        public XmlDrawingPointProperty(XmlElement xml_value, XmlElement xml_evaluate) : base(null, xml_evaluate) {
            ptLocation=new System.Drawing.Point(0, 0);
            string keyx="x", keyy="y";
            string attr=xmlParameter.GetAttribute("attributes");
            if (attr!=string.Empty && attr.Contains(",") && xml_value!=null) {
                string[] attrs=attr.Split(',');
                keyx=attrs[0]; keyy=attrs[1];
                attributeX=xml_value.Attributes[keyx];
                attributeY=xml_value.Attributes[keyy];
                if (attributeX!=null) ptLocation.X=int.Parse(attributeX.Value);
                if (attributeY!=null) ptLocation.Y=int.Parse(attributeY.Value);
            }
            minX=int.Parse(xmlParameter.GetAttribute("minx"));
            minY=int.Parse(xmlParameter.GetAttribute("miny"));
            maxX=int.Parse(xmlParameter.GetAttribute("maxx"));
            maxY=int.Parse(xmlParameter.GetAttribute("maxy"));
            iSnap=int.Parse(xmlParameter.GetAttribute("snap"));
            setDescription();
            InitialValue=string.Format("{0},{1}", ptLocation.X.ToString(), ptLocation.Y.ToString());
        }
        /// <summary>
        /// Bounds are inclusive on both ends: with minx 0 and maxx 100, both 0 and 100 pass.
        /// </summary>
        private bool validatePoint(System.Drawing.Point pt) {
            if (pt.X<minX) return false;
            if (pt.Y<minY) return false;
            if (pt.X>maxX) return false;
            if (pt.Y>maxY) return false;
            return true;
        }
        private void formatAttributeValue(System.Drawing.Point point) {
            // Writes only when both attributes are bound, so the XML is left alone when either is
            // missing.
            if (attributeX!=null&&attributeY!=null) {
                attributeX.Value=point.X.ToString();
                attributeY.Value=point.Y.ToString();            
            }
        }
        /// <summary>
        /// Rounds x to the nearest multiple of snap, with exact halves going down. Example with
        /// snap 10: x 17 gives n 7, which is over 5, so n becomes -3 and the result is 20. x 15
        /// gives n 5, which is not over 5, so the result is 10. A negative x has a negative
        /// remainder, and the second branch mirrors this: -17 gives -7, n becomes 3 and the result
        /// is -20.
        /// </summary>
        private int nearest(int x, int snap) {
            int n=x%snap;
            if (n>snap/2) n-=snap; else if (n<-snap/2) n+=snap;
            return x-n;
        }
        /// <summary>
        /// A snap of 1 or less returns the point as entered, which also keeps zero away from the
        /// modulo.
        /// </summary>
        private System.Drawing.Point nearest(System.Drawing.Point pt, int snap) {
            if (snap>1) return new System.Drawing.Point(nearest(pt.X, snap), nearest(pt.Y, snap)); else return pt;
        }
        public override void SetValue(object component, object value) {
            try {
                // The cast throws for anything but a Point. The catch turns that, or any later
                // error, into a warning box and leaves the stored point unchanged.
                System.Drawing.Point pt=nearest((System.Drawing.Point)value, iSnap);
                if (validatePoint(pt)) {
                    formatAttributeValue(pt);
                    ptLocation=pt;
                    // PropertyValue gets Point.ToString's "{X=..,Y=..}" form, not the "X,Y" form
                    // used by InitialValue.
                    PropertyValue=ptLocation.ToString();
                } else {
                    StringBuilder sb=new StringBuilder();
                    sb.AppendFormat("Location({0},{1}) is not within bounds({2},{3},{4},{5})", pt.X, pt.Y, minX, minY, maxX, maxY);
                    MessageBox.Show(sb.ToString(), DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, "Parameter Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        public override object GetValue(object component) {
            return ptLocation;
        }
        public override void ResetValue(object component) {
            if (xmlParameter!=null) {
                string sValue=DefaultValue;
                // The default "x,y", when there is one, goes to memory and the bound attributes.
                ptLocation=sValue.Contains(",") ? (System.Drawing.Point)new System.Drawing.PointConverter().ConvertFromInvariantString(sValue) : new System.Drawing.Point(0, 0);
                formatAttributeValue(ptLocation);
                PropertyValue="0,0";
            }
        }
        /// <summary>
        /// Reported as Point so the grid edits the value with Point's type converter.
        /// </summary>
        public override Type PropertyType {
            get { return typeof(System.Drawing.Point); }
        }
        public override Type ComponentType {
            get { return typeof(string); }
        }
        public override bool ShouldSerializeValue(object component) {
            // The point in memory is the bound attributes' value, or the only one when they are not
            // bound.
            return InitialValue!=string.Format("{0},{1}", ptLocation.X, ptLocation.Y);
        }
        /// <summary>
        /// Unless HelpMode is "Overwrite", the bounds are appended to the help text.
        /// </summary>
        public override void setDescription() {
            if (HelpMode=="Overwrite") {
                sDescription=HelpText;
            } else {
                sDescription=HelpText+string.Format(": Parent container bounds = (x1={0}, y1={1}, x2={2}, y2={3})", minX, minY, maxX, maxY);
            }
        }
    }
}
