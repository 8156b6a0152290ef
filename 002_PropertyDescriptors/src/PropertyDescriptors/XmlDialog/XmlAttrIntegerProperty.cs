/*
 * Holds an integer-valued XML attribute whose limits are read once from the parameter's "min" and
 * "max" attributes. SetValue accepts a literal integer within those limits, a "$(NAME)" macro or a
 * bare symbol name, and warns in a message box otherwise. ResetValue falls back to the lower limit
 * when no default exists. setDescription builds the help line that shows the symbol, the limits
 * and the dimension.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlAttrIntegerProperty : XmlAttrBaseProperty
    {
        protected int upperLimit;
        protected int lowerLimit;

        /// <summary>
        /// A fixed culture makes limits like "1.5" parse with a dot decimal separator on every
        /// machine.
        /// </summary>
        CultureInfo oCulture = new CultureInfo("en-US");
        public XmlAttrIntegerProperty(XmlAttribute xml_property, XmlElement xml_evaluate)
            : base(xml_property, xml_evaluate)
        {
            // The limits come from the parameter element and are fixed for this instance's
            // lifetime.
            setLimits(xmlParameter.GetAttribute("min"), xmlParameter.GetAttribute("max"));
        }

        /// <summary>
        /// Text is checked as an integer, then as a macro, then as a symbol name. The first form
        /// that matches is stored, and rejected input leaves the old value in place.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            try
            {
                string sValue = value.ToString().Trim();
                string sNewValue = sValue;
                bool noErrors = false;

                // Check if this is a simple integer.
                Regex oIsIntegerRegex = new Regex("^[-+]?\\d+$");
                bool isInteger = oIsIntegerRegex.IsMatch(sValue);
                if (isInteger)
                {
                    int tempValue;
                    // Digits that overflow Int32 fail TryParse and are not accepted.
                    bool success = Int32.TryParse(sNewValue, out tempValue);
                    if (success)
                    {
                        // With min "0" and max "10", "12" warns and is dropped, while "+5" passes
                        // and is stored as "+5", unnormalized.
                        if ((tempValue < lowerLimit) || (upperLimit < tempValue))
                        {
                            // Out of bound. Give error in dialog box and exit
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat("Input value must be set between {0} and {1}", lowerLimit, upperLimit);
                            MessageBox.Show(sb.ToString(), DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        noErrors = true;
                    }
                }

                // An out-of-range integer has already returned, so only non-integer text or digits
                // that overflow Int32 get here. Overflowing digits then fail both later patterns.
                if (!noErrors)
                {
                    // Check if it is a macro that will evaluate to a valid fortran name
                    Regex oIsMacroRegex = new Regex("^\\$\\([a-zA-Z]\\w{0,31}\\)$");
                    if (oIsMacroRegex.IsMatch(sValue))
                    {
                        noErrors = true;
                    }
                }

                if (!noErrors)
                {
                    // Check if it is a valid fortran name that will evaluate to a valid integer (hopefully).
                    if (isFortranName(sValue))
                    {
                        noErrors = true;
                    }
                }

                if ( noErrors )
                {
                    // Stores the trimmed text that the checks were done on.
                    string new_value = sValue;
                    PropertyValue = new_value;
                }
                else
                {
                    // Provide an error message and ignore the new entry.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("Input value '{0}' is not a recognized integer form.", sValue);
                    MessageBox.Show(sb.ToString(), DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception e)
            {
                // Unexpected failures, such as a null value reaching ToString, are shown to the
                // user instead of propagating.
                MessageBox.Show(e.Message, "Parameter Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public override object GetValue(object component)
        {
            return PropertyValue;
        }

        /// <summary>
        /// Limits are parsed as doubles and truncated, so "10.7" becomes 10 and "1e3" becomes 1000.
        /// An empty attribute means the matching Int32 bound, and a parse error makes the
        /// constructor throw.
        /// </summary>
        private void setLimits(string min, string max)
        {
            try
            {
                lowerLimit = (min != "") ? (int)double.Parse(min, NumberStyles.Any, oCulture) : Int32.MinValue;
                upperLimit = (max != "") ? (int)double.Parse(max, NumberStyles.Any, oCulture) : Int32.MaxValue;
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }
        /// <summary>
        /// With no default, the lower limit is stored as text, for example "1", or "-2147483648"
        /// when no min is given.
        /// </summary>
        public override void ResetValue(object component)
        {
            if (xmlParameter != null)
            {
                string sDefaultValue = DefaultValue;
                if (sDefaultValue == string.Empty)
                {
                    sDefaultValue = lowerLimit.ToString();
                }
                if (sDefaultValue.Length > 0)
                {
                    PropertyValue = sDefaultValue;
                }
            }
        }

        /// <summary>
        /// In "Overwrite" help mode the help text alone is the description. Otherwise a missing min
        /// and no help give something like "Type=attrInteger, Symbol=n, min=, max=9, Dim=".
        /// </summary>
        public override void setDescription()
        {
            try
            {
                string sHelp = HelpText;
                if (HelpMode == "Overwrite")
                {
                    sDescription = sHelp;
                    return;
                }

                StringBuilder sb = new StringBuilder();
                string name = xmlParameter.GetAttribute("name");
                string type = xmlParameter.GetAttribute("content_type");
                string intent = xmlParameter.GetAttribute("intent");
                string min = xmlParameter.GetAttribute("min");
                string max = xmlParameter.GetAttribute("max");
                string dim = xmlParameter.GetAttribute("dim");

                sb.AppendFormat("Type=attrInteger, Symbol={0}, min={1}, max={2}, Dim={3}", name, min, max, dim);
                if (sHelp != "")
                {
                    sb.AppendFormat(", Help={0}", sHelp);
                }
                sDescription = sb.ToString();
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Symbol names are at most 31 characters: a letter followed by up to 30 word characters.
        /// </summary>
        bool isFortranName(string str)
        {
            // Check if it is a valid fortran symbol name that will evaluate to a valid integer (hopefully).
            Regex oIsFortranRegex = new Regex("^[a-zA-Z]\\w{0,30}$");
            return oIsFortranRegex.IsMatch(str);
        }
    }
}
