/*
 * Exposes one field of a delimited value attribute as a property of its own. The constructor reads
 * the field index and the delimiter characters from the parameter element. PartialValue reads that
 * field, or rewrites it and copies the rejoined string to the property, parameter and common
 * elements.
 */
namespace PropertyDescriptors.XmlDialog
{
    using System;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// XML Partial Base Property Descriptor
    /// </summary>
    public class XmlPartialBaseProperty : XmlParamBaseProperty
    {
        private int iIndex;
        private char[] sSplitter;
        private XmlElement xmlEvaluateCommon;

        //  XmlPartialBaseProperty - PUBLIC CONSTRUCTOR
        public XmlPartialBaseProperty(System.Xml.XmlElement xml_value, System.Xml.XmlElement xml_parameter, XmlElement xml_common)
            : base(xml_value, xml_parameter)
        {
            xmlEvaluateCommon = xml_common;

            // A missing or non-numeric index attribute selects the first field.
            if (Int32.TryParse(xml_parameter.GetAttribute("index"), out iIndex) == false)
                iIndex = 0;

            string strDelimiter = xml_parameter.GetAttribute("delimiter");
            // Without a delimiter attribute, fields are separated by commas.
            if (string.IsNullOrEmpty(strDelimiter) == false)
                sSplitter = strDelimiter.ToCharArray();
            else
                sSplitter = new char[] { ',' };
        }

        /// <summary>Gets or sets the value of partial attribute</summary>
        public virtual string PartialValue
        {
            get
            {
                var property_value = xmlProperty.GetAttribute("value");
                // Every delimiter character splits, so with delimiter ";," both characters
                // separate fields. A missing value attribute gives a single empty field.
                string[] values = property_value.Split(sSplitter);
                // A field past the end reads as DefaultValue instead of failing.
                if (values.Length > iIndex)
                    return values[iIndex];
                return this.DefaultValue;
            }
            set
            {

                var property_value = xmlProperty.GetAttribute("value");
                string[] values = property_value.Split(sSplitter);

                // Pads the list until the index exists. For value "a", index 2 and delimiter ',',
                // the loop makes "a," and then "a,,D" with DefaultValue D, and that last field is
                // then overwritten by the new value.
                while (values.Length <= iIndex)
                {
                    if (values.Length == iIndex)
                    {
                        property_value = property_value + sSplitter[0].ToString() + this.DefaultValue;
                    }
                    else
                    {
                        property_value = property_value + sSplitter[0].ToString();
                    }
                    values = property_value.Split(sSplitter);
                }

                values[iIndex] = value;
                // Fields are rejoined with the first delimiter character only, so a
                // multi-character delimiter collapses to one separator.
                string prop_value = values.Aggregate((total, next) => { return total + sSplitter[0].ToString() + next; });

                if (xmlProperty != null)
                    xmlProperty.SetAttribute("value", prop_value);

                if (xmlParameter != null)
                    xmlParameter.SetAttribute("value", prop_value);

				if (xmlEvaluateCommon != null)
				{
					xmlEvaluateCommon.SetAttribute("value", prop_value);
				}
            }
        }
    }
}
