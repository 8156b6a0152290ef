using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;


namespace PropertyDescriptors.XmlDialog
{
	/// <summary>
	/// XmlAttrRealProperty provides an attribute property handler for a Real property.
	/// </summary>
	public class XmlAttrRealProperty : XmlAttrBaseProperty
	{
		private double upperLimit;
		private double lowerLimit;
		private string baseUnit;
		private System.Globalization.CultureInfo oCulture = new CultureInfo("en-US");


		#region Constructor
		/// <summary>
		///   XmlAttrRealProperty constructor
		/// </summary>
		/// <param name="xml_property">Attribute holding the value</param>
		/// <param name="xml_evaluate">Parameter element</param>
		public XmlAttrRealProperty(XmlAttribute xml_property, XmlElement xml_evaluate)
			: base(xml_property, xml_evaluate)
		{
            // Limits are read before the empty-value check so that ResetValue can fall back to the
            // lower limit when no default exists.
            setLimits(xmlParameter.GetAttribute("min"), xmlParameter.GetAttribute("max"));
            // Only Literal content gets an empty value replaced at startup; other content types
            // keep an empty attribute as loaded.
            if ((PropertyValue == String.Empty) && Content.Equals("Literal"))
			{
				// We don't permit an attribute to have an empty string on startup. 
				// This prevents MI Wizard from starting.
				this.ResetValue(this);
				// Set after ResetValue, so this warning is the description shown for the property
				// in that case.
				sDescription = "Warning: Empty value replaced with default value!";
			}
		}
		#endregion Constructor


		#region XmlPropertyDescriptor overrides
		/// <summary>
		/// SetValue - Control has finished editing the value.  
		/// The value is set in the XML parameter element.
		/// </summary>
		/// <param name="component">Control</param>
		/// <param name="value">value from the GetEditor</param>
		public override void SetValue(object component, object value)
		{
			string unit = string.Empty;
			string val = FormatString(value);
			// parseUnits always returns true, so this early return is never taken as the code
			// stands.
			if (!parseUnits(ref val, ref unit))
			{
				return;
			}

            // We will also permit the value to be a substitution or variable.
            string scalarValue = val;
            bool isApplyAttr = false;
			// An empty input is refused here, before any numeric, substitution or variable check
			// runs.
			if (val == string.Empty)
			{
				// The value is not reset here because:
				// 1) Maybe the user is trying to make an entry, thus it's not convenient to lose your work by reseting it.
				// 2) We are not guarranteed to have a valid default anyway.
				// 3) The user does not have to enter a value into the field, because the Xml writer will simply 
				//    not write out an attribute that has an empty string value.
                MessageBox.Show("Content of parameter cannot be set to empty.", this.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			{
				// The three patterns are tried in turn; any one match sends the text on to
				// Double.TryParse, which makes the final decision.
				Regex intRegex = new Regex(@"^[-+]?\d+$"); // matches any integer, no leading white space
				Regex floatRegex1 = new Regex(@"^[-+]?(\d+)?[.]\d+?$");	// matches interger.integer 
                Regex floatRegex2 = new Regex(@"^[-+]?[0-9]+[.]?[0-9]*([eE][-+]?[0-9]+)?$");	// matches interger.integer  or integer.integerE+integer
                if (intRegex.IsMatch(val) || floatRegex1.IsMatch(val) || floatRegex2.IsMatch(val))
				{
					double result;
                    // Thousands separators are excluded, so "1,000" fails to parse instead of
                    // becoming 1000; en-US means the decimal separator is always '.'.
                    if (Double.TryParse(scalarValue, System.Globalization.NumberStyles.Any & ~System.Globalization.NumberStyles.AllowThousands, oCulture, out result))
                    {
                        //  Some continuous interactive applications do not have a predefined range.
                        //  Wide ranges are thus allowed, some will just use a default behavior.
                        //  Therefore first check if sizes of measurements match and then if you can validate limits. !!!!
                        if (canValidateLimits(unit, this.baseUnit))
                        {
                            // make sure value is in limits.
                            if ((result < lowerLimit) || (result > upperLimit))
                            {
                                StringBuilder sb = new StringBuilder();
                                // The user may still keep an out-of-range value; only a No answer
                                // leaves the stored value unchanged.
                                sb.AppendFormat("Value is not between bounds of {0}<= and <={1}.\nDo you want to apply it anyway?", lowerLimit, upperLimit);
                                if (MessageBox.Show(sb.ToString(), this.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                        }
                        // Reached only when the text parses as a number, whether or not it was
                        // inside the limits.
                        isApplyAttr = true;
                    }
				}
			}

			// test other possibilities - substitute and variable
            if (!isApplyAttr)
			{
				// A substitution is "$(" plus a letter, then up to 31 word characters, then ")",
				// e.g. "$(Speed1)".
				Regex substituteRegex = new Regex(@"^\$\([a-zA-Z]\w{0,31}\)$");   // matches substitution $(variable)
				if (substituteRegex.IsMatch(val))
				{
					if (unit != string.Empty)
					{
						StringBuilder sb = new StringBuilder();
						sb.AppendFormat("Substitution '{0}' cannot be combined with unit '{1}.", val, unit);
						MessageBox.Show(sb.ToString(), this.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
					else
					{
						// Apply substitution attribute.
                        isApplyAttr = true;
					}
				}
				if (!isApplyAttr)
				{
					// A variable is a letter followed by up to 30 word characters, so the longest
					// accepted name is 31 characters.
					Regex variableRegex = new Regex(@"^[a-zA-Z]\w{0,30}$");   // matches variable that may also be object or RTDB name
					if (variableRegex.IsMatch(val))
					{
						if (unit != string.Empty)
						{
							StringBuilder sb = new StringBuilder();
							sb.AppendFormat("Variable '{0}' cannot be combined with unit '{1}.", val, unit);
							MessageBox.Show(sb.ToString(), this.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
                        // NOTE: Due to the Wizard's poor internal symbol storage,
                        //       a variable cannot be used in some places in the Wizard.
                        else if (Content.Equals("Literal"))
						{
							StringBuilder sb = new StringBuilder();
							sb.AppendFormat("Variable '{0}' not allowed in this parameter.", val, unit);
							MessageBox.Show(sb.ToString(), this.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
						else
						{
							// Apply variable attribute.
                            isApplyAttr = true;
						}
					}
				}
			}
			if (isApplyAttr)
			{
			    // If everything is okay, set the atribute in the XML.
			    string newValue = (unit != string.Empty)? scalarValue + " " + unit: FormatString(value);
			    this.PropertyValue = newValue;
			    return;
			}
            // Reached when the text is neither a number, a substitution nor a variable; the stored
            // value is left unchanged.
            StringBuilder sbInvalid = new StringBuilder();
            sbInvalid.AppendFormat("Input value '{0}' is not a recognized form.", val);
            MessageBox.Show(sbInvalid.ToString(), this.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
		/// <summary>
		/// Reset the value to the default value, or to the lower limit if there is no default.
		/// </summary>
		/// <param name="component">The control</param>
		public override void ResetValue(object component)
		{
			if (xmlParameter != null)
			{
				string s = this.DefaultValue;
				if (s == string.Empty)
				{
                    // When neither a default nor a min attribute exists, the lower limit is
                    // Double.MinValue and that value is written out, in the round-trip form of
                    // oCulture that parses back.
                    s = this.lowerLimit.ToString("R", oCulture);
				}
				if (s.Length > 0)
				{
					string unit = xmlParameter.GetAttribute("unit");
					if (unit != string.Empty)
					{
						// The unit is written in brackets, e.g. "0 [m]", which parseUnits splits
						// again on '['.
						s += " [" + unit + "]";
					}
					this.PropertyValue = s;
				}
			}
		}
		#endregion XmlPropertyDescriptor overrides

		#region private methods
		private void setLimits(string min, string max)
		{
			// A missing min or max widens the range to the full double range, so that side never
			// fails the limit check.
			this.lowerLimit = (min != "") ? Double.Parse(min, NumberStyles.Any, oCulture) : Double.MinValue;
			this.upperLimit = (max != "") ? Double.Parse(max, NumberStyles.Any, oCulture) : Double.MaxValue;
		}
		public override void setDescription()
		{
			try
			{
				string s2 = xmlParameter.GetAttribute("unit");
				// baseUnit is set here, so canValidateLimits depends on setDescription having run
				// before SetValue.
				this.baseUnit = s2.Trim();

				// Provide default description from '.exe2.4o.xml' file or from the '.wiz' file.
				string helpText = this.HelpText;
				// In Overwrite mode the help text replaces the generated type and limit summary
				// entirely.
				if (this.HelpMode == "Overwrite")
				{
					this.sDescription = helpText;
				}
				else
				{
					StringBuilder sb = new StringBuilder();

					string s = xmlParameter.GetAttribute("min");
					string s1 = xmlParameter.GetAttribute("max");
					string s3 = xmlParameter.GetAttribute("name");
					string s4 = xmlParameter.GetAttribute("content_type");
					string s5 = xmlParameter.GetAttribute("intent");
					string s6 = xmlParameter.GetAttribute("dim");
					sb.AppendFormat("Type=Real, Symbol={0}, min={1}, max={2}, unit={3}, Content={4}, Intent={5}, Dim={6}", s3, s, s1, s2, s4, s5, s6);
					if (helpText != "")
					{
						sb.AppendFormat(", Help={0}", helpText);
					}
					this.sDescription = sb.ToString();
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.ToString());
			}
		}
		private static string FormatString(object obj)
		{
			if (obj != null)
			{
				string s = obj.ToString().Trim();
				// A value such as ".5" becomes "0.5", so the integer-then-decimal regex can match
				// it.
				if (s.StartsWith("."))
				{
					s = "0" + s;
				}
				return s;
			}
			return "";
		}

		/// <summary>
		/// parseUnits parses the value to extract the unit modifer.  It expects 
		/// units are always enclosed in square brackets, can be preceded by spaces, and must end the
		/// value string.
		/// </summary>
		/// <param name="value">real value string with optional units at the end of remainder</param>
		/// <param name="unit">output unit string</param>
		/// <returns>true if successful, false if units are in invalid form.</returns>
		private bool parseUnits(ref string value, ref string unit)
		{
            // A bracket takes precedence over a space: "3 [m]" splits at '[' and gives value "3"
            // and unit "[m]".
            if (value.Contains("["))
			{
				int istart = value.IndexOf('[');
				unit = value.Substring(istart, value.Length - istart).Trim();
				value = value.Substring(0, istart).Trim();
			}
			else if (value.Contains(" "))
			{
				// Without brackets, everything after the first space is the unit, e.g. "3 m" gives
				// unit "m".
				int istart = value.IndexOf(' ');
				unit = value.Substring(istart, value.Length - istart).Trim();
				value = value.Substring(0, istart).Trim();
			}
			return true;
		}

		/// <summary>
		/// This is a Literal or Dynamic number.
		/// </summary>
		public string Content
		{
			get { return xmlParameter.GetAttribute("content_type"); }
		}
		private bool canValidateLimits(string unit1, string unit2)
		{
			// Brackets are stripped from both sides so that "[m]" and "m" compare as equal.
			unit1 = unit1.Replace('[', ' ').Trim();
			unit1 = unit1.Replace(']', ' ').Trim();
			unit2 = unit2.Replace('[', ' ').Trim();
			unit2 = unit2.Replace(']', ' ').Trim();
			if (unit1 == unit2)   //same mesure of units
				return true;
            else if (unit1 == string.Empty && unit2 != string.Empty)   // value has no unit
                return true;
            else if (unit1 != string.Empty && unit2 == string.Empty)  // base has no unit
                return true;
			return false;
		}
		#endregion private methods

	}
}
