/*
 * Presents one bit of an integer stored in an XML 'value' attribute as a two-choice drop-down. The
 * bit index comes from the evaluate element's 'index' attribute, and the two labels come from the
 * first two <choice> children of the parameter element. Reads test the bit in the property
 * element's attribute. Writes set or clear that bit and copy the resulting integer into the
 * evaluate attribute and, when given, the common attribute, so that all copies agree.
 */
using System;
using System.Xml;
using System.ComponentModel;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlBitProperty : XmlParamBaseProperty
    {
        private XmlAttribute xmlAttribute;
        private XmlAttribute xmlEvaluateAttr;
        private XmlAttribute xmlCommonAttr;
        /// <summary>
        /// Two labels: [0] is shown for a set bit, [1] for a clear one.
        /// </summary>
        private string[] aDropNames;
        /// <summary>
        /// Bit position within the four bytes of an int, so 0 to 31.
        /// </summary>
        private int iBitIndex;
        public XmlBitProperty(System.Xml.XmlElement xml_property, System.Xml.XmlElement xml_evaluate, System.Xml.XmlElement xml_common)
            : base(xml_property, xml_evaluate)
        {
            xmlAttribute = xml_property.Attributes["value"];
            xmlEvaluateAttr = xml_evaluate!=null? xml_evaluate.Attributes["value"]:null;
            xmlCommonAttr = xml_common != null ? xml_common.Attributes["value"]:null;
            iBitIndex = int.Parse(xml_evaluate.GetAttribute("index"));
            initializeCombo();
        }
        public XmlBitProperty(System.Xml.XmlElement xml_property, System.Xml.XmlElement xml_evaluate)
            : base(xml_property, xml_evaluate)
        {
            xmlAttribute = xml_property.Attributes["value"];
            xmlEvaluateAttr = xml_evaluate != null ? xml_evaluate.Attributes["value"] : null;
            xmlCommonAttr = null;
            iBitIndex = int.Parse(xml_evaluate.GetAttribute("index"));
            initializeCombo();
        }
        void initializeCombo()
        {
            try
            {
                XmlNodeList xChoiceNodes = xmlParameter.SelectNodes("choice");
                this.aDropNames = new string[2];

                // Each <choice> text is split on '=', and the part after the first '=' is the
                // label, e.g. '1 = On' gives 'On'. Fewer than two choices, or a choice without
                // '=', throws.
                string[] parts = xChoiceNodes[0].InnerText.Split('=');
                this.aDropNames[0] = parts[1].Trim();

                parts = xChoiceNodes[1].InnerText.Split('=');
                this.aDropNames[1] = parts[1].Trim();
            }
            catch (Exception error)
            {
                throw new Exception(error.ToString());
            }
        }
        public override void SetValue(object component, object value)
        {
            try
            {
                // The chosen label is mapped back to a bit state and written through BooleanValue.
                this.BooleanValue = getDropValue(value.ToString());
            }
            catch (Exception error)
            {
                throw new Exception(error.ToString());
            }
        }
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
        }
        public override object GetValue(object component)
        {
            return getDropName(this.BooleanValue);
        }
        public override void ResetValue(object component)
        {
            if (xmlParameter != null && xmlProperty != null)
            {
                XmlNode xDefaultValueNode = xmlParameter.SelectSingleNode("value");
                string sDefault = xDefaultValueNode != null ? xDefaultValueNode.InnerText : "";
                if (sDefault != string.Empty)
                {
                    // The evaluate and common copies are kept in step, as the bit setter does.
                    PropertyValue = sDefault;
                    if (xmlEvaluateAttr != null)
                        xmlEvaluateAttr.Value = sDefault;
                    if (xmlCommonAttr != null)
                        xmlCommonAttr.Value = sDefault;
                }
            }
        }
        public override TypeConverter Converter
        {
            get
            {
                // Offers the two labels through DroplistConverter when xmlProperty is set;
                // otherwise there is no converter.
                if (this.xmlProperty != null)
                    return new DroplistConverter(DroplistNames, false);
                else
                    return null;
            }
        }
        private bool BooleanValue
        {
            get
            {
                int value;
                // A missing or non-numeric stored value counts as 0, with every bit clear.
                if (!int.TryParse(xmlAttribute.Value, out value))
                    value = 0;
                // On a little-endian machine, byte n holds bits 8n to 8n+7. For example, index 10
                // with value 1024 (0x400) looks at byte 1, which is 0x04, and bit 2 there is set,
                // giving true.
                byte[] val = BitConverter.GetBytes(value);
                int ind = iBitIndex / 8;
                int subind = iBitIndex % 8;
                return (val[ind] & (1 << subind)) != 0;
            }
            set
            {
                int bits;
                if (!int.TryParse(xmlAttribute.Value, out bits))
                    bits = 0;
                byte[] val = BitConverter.GetBytes(bits);
                int ind = iBitIndex / 8;
                int subind = iBitIndex % 8;
                if (value)
                {
                    val[ind] |= (byte)(1 << subind);
                }
                else
                {
                    // A mask with only the target bit clear, e.g. subind 2 gives 0xFB.
                    byte b = (byte)(0xFF - (1 << subind));
                    val[ind] &= b;
                }
                // ToInt32 reverses GetBytes, so only the chosen bit differs from the stored
                // integer.
                bits = BitConverter.ToInt32(val, 0);
                if (xmlAttribute != null)
                    xmlAttribute.Value = bits.ToString();
                if (xmlEvaluateAttr != null)
                    xmlEvaluateAttr.Value = bits.ToString();
                if (xmlCommonAttr != null)
                    xmlCommonAttr.Value = bits.ToString();
            }
        }
        public string getDropName(bool value)
        {
            if (!value)
            {
                return aDropNames[1];
            }
            
                return aDropNames[0];
         
        }
        private bool getDropValue(string name)
        {
            if (name == aDropNames[0])
            {
                return true;
            }
            if (name == aDropNames[1])
            {
                return false;
            }
            // A label matching neither choice is treated like the second one and clears the bit.
            return false;
        }
        public string[] DroplistNames
        {
            get
            {
                return aDropNames;
            }
        }
    }
}
