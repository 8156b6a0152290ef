/*
 * Shows one field of a delimited value as a two-entry drop list. initializeCombo pairs the display
 * names from the parameter's first two choice elements with the fixed values true and false.
 * GetValue returns the selected display name, and SetValue maps a chosen name back to its value
 * and writes it through PartialValue. The selected name is kept in sSelectedDropName, which
 * SetValue and ResetValue update together with the stored field.
 */
namespace PropertyDescriptors.XmlDialog
{
    using System;
    using System.Xml;
    using System.ComponentModel;

    /// <summary>
    /// XML Partial Boolean Property Descriptor
    /// </summary>
    public class XmlPartialBooleanProperty : XmlPartialBaseProperty
    {
        private string sTempDisplayName;
        private string[] aDropNames;
        private string[] aDropValues;
        private string sSelectedDropName;

        //  XmlPartialBooleanProperty - PUBLIC CONSTRUCTOR
        public XmlPartialBooleanProperty(System.Xml.XmlElement xml_value, System.Xml.XmlElement xml_parameter, XmlElement xml_common)
            : base(xml_value, xml_parameter, xml_common)
        {
            initializeCombo();
        }

        //  XmlPartialBooleanProperty - PUBLIC CONSTRUCTOR
        public XmlPartialBooleanProperty(System.Xml.XmlElement xml_value, System.Xml.XmlAttribute attribute, string displayname)
            : base(xml_value, null, null)
        {
            // A display name given here takes precedence over the base one in DisplayName.
            sTempDisplayName = displayname;
            initializeCombo();
        }

        private void initializeCombo()
        {
            try
            {
                XmlNodeList xmlNodeList = xmlParameter.SelectNodes("choice");
                string strDisplayValue = PartialValue;

                // Position ties names to values: the first choice names true and the second names
                // false.
                aDropValues = new string[2] { "true", "false" };
                aDropNames = new string[2];

                // The display name is the text after the first '=', trimmed, so a choice "1 = Yes"
                // shows "Yes". A choice without '=', or fewer than two choices, raises an
                // exception that the catch rethrows.
                string[] sSplit = xmlNodeList[0].InnerText.Split(new char[] { '=' });
                aDropNames[0] = sSplit[1].Trim();

                sSplit = xmlNodeList[1].InnerText.Split(new char[] { '=' });
                aDropNames[1] = sSplit[1].Trim();

                sSelectedDropName = getDropName(strDisplayValue);

                // A stored field that is not exactly true or false (the comparison is
                // case-sensitive) is replaced by true, which also writes true back to the XML.
                if (sSelectedDropName == string.Empty)
                {
                    sSelectedDropName = getDropName("true");
                    PartialValue = "true";
                }
            }
            catch (Exception eX)
            {
                throw new System.Exception(eX.ToString());
            }
        }

        /// <summary>Overrides method to assign new parameter value</summary>
        /// <param name="component">param CMFProperty</param>
        /// <param name="value">General Object that contains UI input</param>
        public override void SetValue(object component, object value)
        {
            try
            {
                // The incoming value is a display name from the drop list, and getDropValue maps
                // it to true or false. A name not in the list maps to an empty string, which is
                // stored as the field.
                sSelectedDropName = value.ToString();
                string strNewValue = getDropValue(sSelectedDropName);
                BooleanValue = strNewValue;
            }
            catch (Exception eX)
            {
                throw new System.Exception(eX.ToString());
            }
        }

        /// <summary>Overridden Method to get the Display Name</summary>
        public override string DisplayName
        {
            get
            {
                if (sTempDisplayName != null)
                    return sTempDisplayName;

                return base.DisplayName;
            }
        }

        /// <summary>Overrides method from TypeConverter</summary>
        /// <param name="component">param CMFProperty</param>
        /// <returns>property value</returns>
        public override object GetValue(object component)
        {
            // Returns the display name, not the stored true or false.
            return BooleanValue;
        }

        /// <summary>Restores parameter value to original from CMF</summary>
        public override void ResetValue(object component)
        {
            if (xmlParameter != null && xmlProperty != null)
            {
                // A reset happens only when the parameter element has a non-empty value child. The
                // whole value goes to PropertyValue, and the selected name is then re-derived from
                // this property's field.
                XmlNode vNode = xmlParameter.SelectSingleNode("value");
                string value = vNode != null ? vNode.InnerText : "";
                if (value != string.Empty)
                {
                    PropertyValue = value;
                    sSelectedDropName = getDropName(PartialValue);
                }
            }
        }

        /// <summary>Gets the class for typeconverter</summary>
        public override TypeConverter Converter
        {
            get
            {
                // No converter is offered when there is no property element.
                if (xmlProperty != null)
                    return new DroplistConverter(DroplistNames, false);
                else
                    return null;
            }
        }

        private string BooleanValue
        {
            get
            {
                return sSelectedDropName.Trim();
            }
            set
            {
                PartialValue = value;
            }
        }

        /// <summary>Get value belonging to a droplist display name</summary>
        /// <param name="name">droplist display name</param>
        /// <returns>droplist value</returns>
        public string getDropValue(string name)
        {
           // Without names the loop runs zero times and the empty string is returned. Names are
           // matched exactly and case-sensitively.
           int iLength = aDropNames?.Length ?? 0;
            for (int iNext = 0; iNext < iLength; iNext++)
            {
                if (aDropNames[iNext] == name)
                    return aDropValues[iNext];
            }

            return string.Empty;
        }

        private string getDropName(string value)
        {
            // Values are matched case-sensitively, so "True" finds no name and gives an empty
            // string.
            int iLength = aDropValues?.Length ?? 0;
            for (int iNext = 0; iNext < iLength; iNext++)
            {
                if (aDropValues[iNext] == value)
                    return aDropNames[iNext];
            }

            return string.Empty;
        }

        public string[] DroplistNames
        {
            get { return aDropNames; }
        }
    }
}
