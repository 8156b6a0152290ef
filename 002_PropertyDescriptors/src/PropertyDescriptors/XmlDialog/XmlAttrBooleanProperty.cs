/*
 * Presents a boolean XML attribute as a two-entry drop list whose stored values are "true" and
 * "false". The display names come from the parameter's "choice" elements. GetValue hands the grid
 * the selected display name rather than the stored text.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlAttrBooleanProperty : XmlAttrDroplistProperty
    {
        /// <summary>
        /// The "value" attribute of the evaluate element, or null when there is none.
        /// </summary>
        private XmlAttribute xmlEvaluateAttr;

        public XmlAttrBooleanProperty(XmlAttribute xml_property, XmlElement xml_evaluate)
            : base(xml_property, xml_evaluate)
        {
            this.xmlEvaluateAttr = (xml_evaluate != null) ? xml_evaluate.Attributes["value"] : null;
        }

        public override void ResetValue(object component)
        {
            if (xmlParameter != null)
            {
                if (xmlProperty != null)
                {
                    // The default is the text of a "value" child element. A missing or empty
                    // default leaves the current value untouched.
                    XmlNode xmlDefaultNode = xmlParameter.SelectSingleNode("value");
                    string sDefaultValue = (xmlDefaultNode != null) ? xmlDefaultNode.InnerText : "";
                    if (sDefaultValue != "")
                    {
                        PropertyValue = sDefaultValue;
                        // Lower-casing lets a default such as "True" still match the "true" entry.
                        this.sSelectedDropName = getDropName(sDefaultValue.ToLower());
                    }
                }
            }
        }

        public override object GetValue(object component)
        {
            // The grid receives the trimmed display name, for example "Yes", not the raw attribute
            // text.
            return BooleanValue;
        }

        private string BooleanValue
        {
            get { return this.sSelectedDropName.Trim(); }
            set
            {
                // Writes the same text to both the property attribute and the evaluate attribute,
                // skipping whichever is absent.
                if (xmlProperty != null)
                {
                    xmlProperty.Value = value;
                }
                if (xmlEvaluateAttr != null)
                {
                    xmlEvaluateAttr.Value = value;
                }
            }
        }

        override protected void populateDropList()
        {
            try
            {
                XmlNodeList choices = xmlParameter.SelectNodes("choice");
                // A missing attribute reads as empty, as PropertyValue gives it.
                string sValue = PropertyValue.ToLower();
                this.aDropValues = new string[] { "true", "false" };
                this.aDropNames = new string[2];

                // At least two "choice" elements are needed, each holding '='. A choice of
                // "true=Yes" names the "true" entry "Yes".
                string[] pair = choices[0].InnerText.Split(new char[] { '=' });
                aDropNames[0] = pair[1].Trim();
                pair = choices[1].InnerText.Split(new char[] { '=' });
                aDropNames[1] = pair[1].Trim();
                this.sSelectedDropName = getDropName(sValue);
                // An unrecognized stored value is changed to "true", set through its name.
                if (this.sSelectedDropName == String.Empty)
                {
                    this.SetValue(this, getDropName("true"));
                }
            }
            catch (Exception e)
            {
                // Any failure, including too few choices or a missing '=', is rethrown as a plain
                // Exception carrying the full original text.
                throw new Exception(e.ToString());
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                if (xmlProperty != null)
                {
                    // The converter lists the display names. With no attribute, no converter is
                    // offered.
                    return new DroplistConverter(this.DroplistNames, false);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
