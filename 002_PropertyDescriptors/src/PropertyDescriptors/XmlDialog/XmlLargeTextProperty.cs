/*
 * Edits long text through the multi-line string editor and trims leading and trailing whitespace
 * from what is entered.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using XmlProperty;
using System.ComponentModel.Design;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlLargeTextProperty : XmlParamBaseProperty
    {
        private MultilineStringEditor oEditor;
        public XmlLargeTextProperty(System.Xml.XmlElement xml_value, System.Xml.XmlElement xml_parameter)
            : base(xml_value, xml_parameter)
        {
            // One editor instance is created per property and then reused.
            oEditor = new MultilineStringEditor();
        }

        public override void SetValue(object component, object value)
        {
            try
            {
                // Trimmed, so '  text \n' is stored as 'text'.
                PropertyValue = value.ToString().Trim();
            }
            catch (Exception error)
            {
                var msg = string.Format("ERROR:  Parameter name = '{0}'", xmlParameter.GetAttribute("name"));
                System.Windows.Forms.MessageBox.Show(error.Message, msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        public override object GetEditor(Type editorBaseType)
        {
            // The same editor is returned for every editor base type requested.
            return this.oEditor;
        }
    }
}
