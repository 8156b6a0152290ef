/*
 * Shows an XML parameter's integer text as a FillStyle value in the property grid, edited through
 * one FillStyleTypeEditor made per property. GetValue and parse read any text that is not an
 * integer as FillStyle.Hollow. SetValue writes the enum back as its integer, so a member whose
 * value is 2 is stored as "2".
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Xml;

namespace PropertyDescriptors.XmlDialog {
    internal class XmlFillStyleProperty : XmlParamBaseProperty {
        FillStyleTypeEditor oEditor;
        public XmlFillStyleProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) {
            oEditor=new FillStyleTypeEditor(this);
        }
        public override object GetValue(object component) {
            int i;
            // Any integer is cast as it stands, even one that names no FillStyle member.
            if (!int.TryParse(PropertyValue, out i)) return FillStyle.Hollow;
            return (FillStyle)i;
        }
        public override void SetValue(object component, object value) {
            PropertyValue=Convert.ToString((int)(FillStyle)value);
        }
        public override void ResetValue(object component) {
            PropertyValue=DefaultValue;
        }

        public override Type PropertyType {
            get { return typeof(FillStyle); }
        }
        public override object GetEditor(Type editorBaseType) {
            // The same editor instance is returned on every request for a UITypeEditor.
            if (editorBaseType==typeof(UITypeEditor)&&oEditor!=null) return oEditor;
            return base.GetEditor(editorBaseType);
        }

        public override object parse(string value) {
            int i;
            // Non-integer text reads as Hollow, as in GetValue.
            if (!int.TryParse(value, out i)) return FillStyle.Hollow;
            return (FillStyle)i;
        }
    }
}
