/*
 * Edits a width and height as a System.Drawing.Size stored in two attributes of an XML element
 * named by the parameter's "attributes" list. The constructor reads those attributes and the maxw
 * and maxh limits, then records "W,H" as the initial value. SetValue accepts a size only when both
 * sides are strictly below the limits. It then writes both attributes and keeps the size in
 * szBounds, which GetValue returns. Otherwise it shows a warning and keeps the old size.
 * ShouldSerializeValue compares szBounds with the initial text.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace PropertyDescriptors.XmlDialog {
    public class XmlDrawingSizeProperty : XmlAttrBaseProperty {
        private XmlAttribute attributeCX, attributeCY;
        private int maximumWidth, maximumHeight;
        private System.Drawing.Size szBounds;
		/// <summary>
		/// maxw and maxh must hold integers, or int.Parse throws out of the constructor. When
		/// "attributes" has no comma, both attribute fields stay null and later changes go only to
		/// szBounds.
		/// </summary>
		public XmlDrawingSizeProperty(XmlElement xml_value, XmlElement xml_evaluate) : base(null, xml_evaluate) {
            szBounds=new System.Drawing.Size(0, 0);
            string keyx="x", keyy="y";
            string attr=xmlParameter.GetAttribute("attributes");
            if (attr!=string.Empty && attr.Contains(",")) {
                string[] attrs=attr.Split(',');
                keyx=attrs[0]; keyy=attrs[1];
                attributeCX=xml_value.Attributes[keyx];
                attributeCY=xml_value.Attributes[keyy];
                if (attributeCX!=null) szBounds.Width=int.Parse(attributeCX.Value);
                if (attributeCY!=null) szBounds.Height=int.Parse(attributeCY.Value);
            }
            maximumWidth=int.Parse(xmlParameter.GetAttribute("maxw"));
            maximumHeight=int.Parse(xmlParameter.GetAttribute("maxh"));
            setDescription();
            InitialValue=string.Format("{0},{1}", szBounds.Width.ToString(), szBounds.Height.ToString());
		}
        /// <summary>
        /// The limits are exclusive: with maxw 100, a width of 99 passes and 100 fails. Only the
        /// upper side is checked.
        /// </summary>
        private bool validateSize(System.Drawing.Size size) {
            if (size.Width>=maximumWidth) return false;
            if (size.Height>=maximumHeight) return false;
            return true;
        }
        /// <summary>
        /// Writes only when both attributes are bound, so the XML is left alone when either is
        /// missing.
        /// </summary>
        private void formatAttributeValues(System.Drawing.Size size) {
            if (attributeCX!=null&&attributeCY!=null) {
                attributeCX.Value=size.Width.ToString();
                attributeCY.Value=size.Height.ToString();
            }
        }
		#region Common
        public override void SetValue(object component, object value) {
            try {
                // The cast throws for anything but a Size, and the catch turns that into a warning
                // box.
                System.Drawing.Size size=(System.Drawing.Size)value;
                if (validateSize(size)) {
                    formatAttributeValues(size);
                    // PropertyValue is not touched here; the size lives in szBounds and in the
                    // attributes.
                    szBounds=size;
                } else {
                    StringBuilder sb=new StringBuilder();
                    sb.AppendFormat("The extents({0},{1}) must be less than the parent container extents({2},{3})", size.Width, size.Height, maximumWidth, maximumHeight);
                    MessageBox.Show(sb.ToString(), DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, "Parameter Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        public override object GetValue(object component) {
            return szBounds;
        }
        public override void ResetValue(object component) {
            if (xmlParameter!=null) {
                string sValue=DefaultValue;
                // The default "w,h", when there is one, goes to memory and the bound attributes.
                szBounds=sValue.Contains(",") ? (System.Drawing.Size)new System.Drawing.SizeConverter().ConvertFromInvariantString(sValue) : new System.Drawing.Size(0, 0);
                formatAttributeValues(szBounds);
                PropertyValue="0,0";
            }
        }

        /// <summary>
        /// Reported as Size so the grid edits the value with Size's type converter.
        /// </summary>
        public override Type PropertyType {
            get { return typeof(System.Drawing.Size); }
        }
        public override Type ComponentType {
            get { return typeof(string); }
        }

        public override bool ShouldSerializeValue(object component) {
            // The size in memory is the bound attributes' value, or the only one when they are not
            // bound.
            return InitialValue!=string.Format("{0},{1}", szBounds.Width, szBounds.Height);
        }
        /// <summary>
        /// Unless HelpMode is "Overwrite", the maximum width and height are appended to the help
        /// text. Any failure is rethrown as a new exception carrying the original's full text.
        /// </summary>
        public override void setDescription() {
            try {
                string sHelp=HelpText;
                if (HelpMode=="Overwrite") {
                    sDescription=sHelp;
                } else {
                    sDescription=sHelp+string.Format(": Maximum width = {0}, Maximum height = {1}", maximumWidth, maximumHeight);
                }
            } catch (Exception ex) {
                throw new Exception(ex.ToString());
            }
        }
        #endregion
    }
}
