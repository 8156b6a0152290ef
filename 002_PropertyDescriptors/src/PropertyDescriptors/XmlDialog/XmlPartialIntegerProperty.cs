/*
 * Edits one integer field of a delimited value attribute. The constructor reads min and max.
 * SetValue accepts an in-range integer, a $(name) substitution or, unless the content is Literal,
 * a variable name, and stores it through PartialValue; any other input only shows a message box.
 * ResetValue falls back to the lower limit when there is no default, and the constructor uses it
 * to fill an empty Literal field. Exceptions raised while setting are shown to the user instead of
 * being passed on.
 */
namespace PropertyDescriptors.XmlDialog
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Windows.Forms;
    using System.Globalization;

    /// <summary>
    /// XML Integer Dual-Property Descriptor
    /// </summary>
    class XmlPartialIntegerProperty : XmlPartialBaseProperty
    {
        int upperLimit;
        int lowerLimit;
        /// <summary>
        /// A fixed culture makes min and max parse with '.' as the decimal point, whatever the
        /// machine's culture.
        /// </summary>
        private CultureInfo oCulture = new CultureInfo("en-US");

        //  XmlPartialIntegerProperty - PUBLIC CONSTRUCTOR
        public XmlPartialIntegerProperty(System.Xml.XmlElement xml_property, System.Xml.XmlElement xml_parameter, XmlElement xml_common)
            : base(xml_property, xml_parameter, xml_common)
        {
            setLimits(xml_parameter.GetAttribute("min"), xml_parameter.GetAttribute("max"));
            // An empty Literal field is filled with the default value, and the description carries
            // a warning.
            if (this.PartialValue == string.Empty && Content.Equals("Literal"))
            {
                this.ResetValue(this);
                this.sDescription = "Warning: Empty value replaced with default value!";
            }
        }

        /// <summary>Gets the parameter value</summary>
        /// <param name="component">object containing the value in this case param</param>
        /// <returns>pemp value of the parameter</returns>
        public override object GetValue(object component)
        {
            return PartialValue;
        }

        /// <summary>Gets the parameter value</summary>
        /// <param name="component">object containing the value in this case param</param>
        /// <param name="value">input value for Param as Object which contains a string</param>
        public override void SetValue(object component, object value)
        {
            try
            {
                string unit = string.Empty;
                // Calling ToString on a null value throws, and the catch below turns that into a
                // message box.
                string real_value = value.ToString().Trim();
                // The text is cut at the first '[', or else at the first space. "5 [mm]" gives
                // value "5" and unit "[mm]", and "5 mm" gives "5" and "mm".
                parseUnits(ref real_value, ref unit);

                string newValue = real_value;
                bool is_integer = false;

                // Any text after the first word rejects the input, so only a bare value goes on to
                // the checks below.
                if (unit != string.Empty)
                {
                    MessageBox.Show(string.Format("Value '{0}' cannot be combined with unit expression '{1}' for integer fields.",
                                    real_value, unit),
                                    DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Only an optional sign followed by digits matches. "+12" passes here, and with
                // limits 0 and 10 it then fails the range check.
                Regex regexInt = new Regex(@"^[-+]?\d+$");
                if (regexInt.IsMatch(real_value))
                {
                    int numVal;
                    // Digit strings too large for int fail TryParse and are not accepted.
                    if (int.TryParse(newValue, out numVal))
                    {
                        // Both limits are inclusive.
                        if ((numVal < lowerLimit) || (numVal > upperLimit))
                        {
                            StringBuilder b = new StringBuilder();
                            b.AppendFormat("Input value must be set between {0} and {1}", lowerLimit, upperLimit);
                            System.Windows.Forms.MessageBox.Show(b.ToString(), DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }

                        is_integer = true;
                    }
                }

                // substitution is ok
                if (!is_integer)
                {
                    // A substitution is "$(" followed by a letter, up to 31 more word characters
                    // and ")", for example $(Depth).
                    Regex regSubstitution = new Regex(@"^\$\([a-zA-Z]\w{0,31}\)$");
                    if (regSubstitution.IsMatch(real_value))
                    {
                        if (regSubstitution.IsMatch(real_value))
                        {
                            is_integer = true;
                        }
                    }
                }

                // alphanum too ok
                if (!is_integer)
                {
                    // A variable is a letter followed by at most 30 word characters, 31 in all.
                    Regex regVariable = new Regex(@"^[a-zA-Z]\w{0,30}$");   
                    if (regVariable.IsMatch(real_value))
                    {
                        if (Content.Equals("Literal"))
                        {
                            StringBuilder b = new StringBuilder();
                            b.AppendFormat("Variable '{0}' not allowed in this parameter.", real_value, unit);
                            MessageBox.Show(b.ToString(), DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }

                        is_integer = true;
                    }
                }
                
                if (is_integer)
                {
                    string setValue;
                    if (unit != string.Empty)
                    {
                        setValue = newValue + " " + unit;
                    }
                    else
                    {
                        // The trimmed input is stored, as it was checked.
                        setValue = newValue;
                    }
                    PartialValue = setValue;
                }
                else
                {
                    StringBuilder b = new StringBuilder();
                    b.AppendFormat("Input value '{0}' is not a recognized integer form.", real_value);
                    MessageBox.Show(b.ToString(), DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception eX)
            {
                // Only the exception's message is shown, and nothing propagates to the caller.
                MessageBox.Show(eX.Message, "Parameter Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>Restores parameter value to original from CMF</summary>
        public override void ResetValue(object component)
        {
            if (xmlParameter != null)
            {
                // With no default, the lower limit is used; for example, no min attribute gives
                // -2147483648. A unit attribute is then added in brackets, as in "0 [mm]".
                string sNewValue = this.DefaultValue;
                if (sNewValue == string.Empty)
                    sNewValue = lowerLimit.ToString();
                if (sNewValue.Length > 0)
                {
                    string unit = xmlParameter.GetAttribute("unit");
                    if (unit != string.Empty)
                    {
                        sNewValue = sNewValue + " [" + unit + "]";
                    }
                    PartialValue = sNewValue;
                }
            }
        }

        private void setLimits(string min, string max)
        {
            try
            {
                // Limits are parsed as doubles and cast, so "2.9" becomes 2 and "-2.9" becomes -2.
                // An absent attribute leaves that side open at int.MinValue or int.MaxValue.
                lowerLimit = (min != "" ? (int)Double.Parse(min, NumberStyles.Any, oCulture) : int.MinValue);
                upperLimit = (max != "" ? (int)Double.Parse(max, NumberStyles.Any, oCulture) : int.MaxValue);
            }
            catch (Exception eX)
            {
                throw new System.Exception(eX.ToString());
            }
        }

        /// <summary>Sets string for GetDescription</summary>
        public override void setDescription()
        {
            try
            {
                string strHelp = HelpText;
                // Overwrite mode shows only the help text. Otherwise the help is added to the
                // attribute summary when it is not empty.
                if (HelpMode == "Overwrite")
                {
                    sDescription = strHelp;
                }
                else
                {
                    StringBuilder b = new StringBuilder();
                    string symbolName = xmlParameter.GetAttribute("name");
                    string content = xmlParameter.GetAttribute("content_type");
                    string intent = xmlParameter.GetAttribute("intent");
                    string minValue = xmlParameter.GetAttribute("min");
                    string maxValue = xmlParameter.GetAttribute("max");
                    string dim = xmlParameter.GetAttribute("dim");
                    
                    b.AppendFormat("Type=Integer, Symbol={0}, min={1}, max={2}, Content={3}, Intent={4}, Dim={5}",
                                      symbolName, minValue, maxValue, content, intent, dim);
                    if (strHelp != "")
                        b.AppendFormat(", Help={0}", strHelp);

                    sDescription = b.ToString();
                }
            }
            catch (Exception eX)
            {
                throw new System.Exception(eX.ToString());
            }
        }

        private bool isFortranName(string str)
        {
            Regex regexFortran = new Regex(@"^[a-zA-Z]\w{0,30}$");  // 31 max
            return regexFortran.IsMatch(str);
        }

        /// <summary>
        /// Both branches trim the value and the unit, and the method returns true in every case.
        /// </summary>
        private bool parseUnits(ref string value, ref string unit)
        {
            if (value.Contains("[") == true)
            {
                int pos = value.IndexOf('[');
                unit = value.Substring(pos, value.Length - pos).Trim();
                value = value.Substring(0, pos).Trim();
                return true;
            }
            else if (value.Contains(" ") == true)
            {
                int pos = value.IndexOf(' ');
                unit = value.Substring(pos, value.Length - pos).Trim();
                value = value.Substring(0, pos).Trim();
                return true;
            }
            return true;
        }

        /// <summary>Gets the CMF Content Type</summary>
        public string Content
        {
            get
            {
                // Read from the parameter element on each access, so an absent attribute gives an
                // empty string, which never equals Literal.
                return xmlParameter.GetAttribute("content_type");
            }
        }
    }
}
