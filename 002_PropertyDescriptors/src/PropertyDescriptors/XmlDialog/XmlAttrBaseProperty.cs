/*
 * Exposes one XML attribute as a string property value, reading it as empty and ignoring writes
 * when the attribute is null. The parameter element goes to the base class with null as its second
 * argument.
 */
using System.Xml;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlAttrBaseProperty : XmlBaseProperty
    {
        protected XmlAttribute xmlProperty;

        public XmlAttrBaseProperty(XmlAttribute xml_property, XmlElement xml_parameter) :
                    base(xml_parameter, null)
        {
            xmlProperty = xml_property;
            // The value at construction is recorded as the initial value for later comparison or
            // reset by the base.
            this.InitialValue = PropertyValue;
        }

        public override string PropertyValue
        {
            get
            {
                if (xmlProperty != null)
                {
                    return xmlProperty.Value;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (xmlProperty != null)
                {
                    xmlProperty.Value = value;
                }
            }
        }

        public override XmlNode GetNode()
        {
            return xmlProperty;
        }

    } 
}
