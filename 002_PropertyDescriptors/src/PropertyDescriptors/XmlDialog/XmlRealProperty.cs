/*
 * Backs a real-valued parameter with optional bounds and a unit. The constructor reads min and max
 * as doubles, fills an empty literal value from the default and colours the cell by content type.
 * SetValue lets XmlBaseProperty.parseUnits split a unit off the input. It checks the number
 * against the bounds only when that unit agrees with sUnit, then stores the text with the unit
 * added back in brackets. sUnit is set by setDescription, so validate and ConvertedValue depend on
 * that having run. Before then it is null, which counts as having no unit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace PropertyDescriptors.XmlDialog {

    /// <summary>
    /// class representing a real parameter type
    /// </summary>
    public class XmlRealProperty : XmlParamBaseProperty {
        private double dMax;
        private double dMin;
        private string sUnit;

        /// <summary>
        /// Function to format the string based upon leading decimal.
        /// If leading characters are not valid numerics return the original string.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static String FormatString(Object obj) {
            // A leading decimal point gets a zero in front, so " .5" becomes "0.5". Null gives an
            // empty string, and any other text is only trimmed.
            if (obj != null) {
                String value = obj.ToString().Trim();
                if (value.StartsWith(".")) {
                    value = "0" + value;
                }
                return value;
            }
            return "";
        }

        public XmlRealProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) {
            dMin = double.MinValue;
            dMax = double.MaxValue;
            // set up the min and max bounds if specified
            string bound = xmlParameter.GetAttribute("min");
            if (!String.IsNullOrWhiteSpace(bound)) {
                double min;
                // Bounds that are absent or don't parse leave the full double range in place, so
                // any finite number passes the bounds check.
                if (double.TryParse(bound, NumberStyles.Any, oCulture, out min)) {
                    dMin = min;
                }
            }

            bound = xmlParameter.GetAttribute("max");
            if (!String.IsNullOrWhiteSpace(bound)) {
                double max;
                if (double.TryParse(bound, NumberStyles.Any, oCulture, out max)) {
                    dMax = max;
                }
            }

            bAllowSubstitutions = true;

            // Only empty Literal values are replaced. InitialValue is captured after that
            // replacement.
            if (PropertyValue == string.Empty && Content.Equals("Literal")) {
                ResetValue(this);
                sDescription = "Warning: Empty value replaced with default value!";
            }

            InitialValue = PropertyValue;

            if (Content.Equals("Literal")) { // WhiteSmoke = 0xF5F5F5, Beige = 0xF5F5DC, Wheat 0xF5DEB3
                BackgroundColor = Color.WhiteSmoke;
            }
            else if (Content.Equals("Constant")) { // WhiteSmoke = 0xF5F5F5, Beige = 0xF5F5DC, Wheat 0xF5DEB3
                BackgroundColor = Color.Beige;
            }
            else if (Content.Equals("Variable")) { // WhiteSmoke = 0xF5F5F5, Beige = 0xF5F5DC, Wheat 0xF5DEB3
                BackgroundColor = Color.Wheat;
            }
        }

        public override void SetValue(object component, object value) {
            string sharedUnit = string.Empty;
            string strvalue = Convert.ToString(value);
            // Both strings are passed by reference. Whatever unit parseUnits leaves in sharedUnit
            // is validated and then written back, so input that parseUnits splits into "5" and
            // "mm" is stored as "5 [mm]".
            XmlBaseProperty.parseUnits(ref strvalue, ref sharedUnit);

            Validation valid = validate(strvalue, sharedUnit);
            if (valid == Validation.Valid) {
                // Add the appended value unit if the parameter has an empty default unit.                
                if (!String.IsNullOrEmpty(sharedUnit)) {
                    strvalue = String.Format("{0} [{1}]", strvalue, sharedUnit);
                }
                PropertyValue = strvalue;
            }
            else {
                // The raw input is shown as {0}. When no bounds were given, {1} and {2} print as
                // double.MinValue and double.MaxValue.
                string sError = string.Format(getErrorFormat(valid), value, dMin, dMax);
                if (!string.IsNullOrEmpty(sError)) {
                    MessageBox.Show(sError, DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }

        }

        public override void ResetValue(object component) {
            if (xmlParameter != null) {
                string sValue = DefaultValue; // get the default value as specified in the parameter
                // When there is no max either, this becomes double.MaxValue, so a parameter with
                // neither a default nor a max resets to the largest double.
                if (sValue == string.Empty) { // if default value is not given
                    // Written in oCulture and in round-trip form, so it parses back.
                    sValue = dMax.ToString("R", oCulture);
                }
                // For an Output parameter nothing is assigned and the current value stays. For
                // other parameters the unit attribute is added: a default of 2.5 with unit mm
                // gives "2.5 [mm]".
                if (sValue.Length > 0 && xmlParameter.GetAttribute("intent") != "Output") {
                    string sUnit = xmlParameter.GetAttribute("unit");
                    if (!String.IsNullOrEmpty(sUnit)) {
                        sValue += " [" + sUnit + "]";
                    }
                    PropertyValue = sValue;
                }
            }
        }

        public override void setDescription() {
            string sType = xmlParameter.GetAttribute("type");
            string Minimum = xmlParameter.GetAttribute("min");
            string Maximum = xmlParameter.GetAttribute("max");
            string Symbol = xmlParameter.GetAttribute("name");
            string Content = xmlParameter.GetAttribute("content_type");
            string Intent = xmlParameter.GetAttribute("intent");
            string Dim = xmlParameter.GetAttribute("dim");
            string Unit = xmlParameter.GetAttribute("unit");
            // The unit is stored trimmed so validate can compare it with the unit split off user
            // input. This is the only place in the class that assigns sUnit.
            sUnit = Unit.Trim();
            string sHelp = HelpText;

            // Unlike the description, the Symbol line uses PropertyName rather than the name
            // attribute.
            Tooltip = String.Format("Symbol = {0} \nType\t = {1} \nContent\t = {2} \nIntent\t = {3} \nDim\t = {4} \nUnit\t = {5}",
                PropertyName, sType, Content, Intent, Dim, Unit);

            // set up the description
            if (HelpMode == "Overwrite") {
                sDescription = sHelp;
            }
            else {
                StringBuilder sbDesc = new StringBuilder();
                sbDesc.AppendFormat("Type=Real, Symbol={0}, min={1}, max={2}, unit={3}, Content={4}, Intent={5}, Dim={6}",
                    Symbol, Minimum, Maximum, Unit, Content, Intent, Dim);
                // add help info if specified
                if (!String.IsNullOrWhiteSpace(sHelp)) {
                    sbDesc.AppendFormat(", Help={0}", sHelp);
                }
                sDescription = sbDesc.ToString();
            }
        }

        #region Implementation

        private Validation validate(String value, String unit) {
            // Empty text is valid only for output parameters.
            if (String.IsNullOrEmpty(value)) {
                if (Intent == "Output")
                    return Validation.Valid;
                else
                    return Validation.Empty;
            }

            // A match on any of the three numeric patterns sends the text to double.TryParse. That
            // parse does not allow thousands separators, so text with grouping separators fails
            // and is reported as Invalid.
            if (rxInteger.IsMatch(value) || rxNumeric.IsMatch(value) || rxScientific.IsMatch(value)) {
                // Check if it is a valid double
                double newValue;
                if (!double.TryParse(value, NumberStyles.Any & ~NumberStyles.AllowThousands, oCulture, out newValue)) {
                    return Validation.Invalid;
                }

                // Check if it is out of bounds
                if (unit == sUnit || string.IsNullOrWhiteSpace(unit) || string.IsNullOrWhiteSpace(sUnit)) {
                    // The range check runs only when the entered unit equals sUnit or when either
                    // unit is blank. For example, with sUnit "mm" and an entry carrying "m", the
                    // number is in another unit, so the bounds are skipped and the value is Valid.
                    if ((newValue > dMax) || (newValue < dMin)) {
                        return Validation.OutOfBounds;
                    }
                }
                return Validation.Valid;
            }

            // Check if it is a substitution variable
            if (rxSubstitution.IsMatch(value)) {
                return Validation.Valid;
            }
            else if (rxVariable.IsMatch(value)) {
                // Variables are refused only for Literal content. Substitution matches above pass
                // for every content type.
                if (Content != "Literal")
                    return Validation.Valid;
                else
                    return Validation.NonLiteral;
            }

            // Otherwise it must be invalid
            return Validation.Invalid;
        }

        /// <summary>
        /// Gets the formatted error message based upon the validation error
        /// </summary>
        /// <param name="valid"></param>
        /// <returns></returns>
        private string getErrorFormat(Validation valid) {
            String sMsg;
            switch (valid) {
                case Validation.Empty:
                    sMsg = "Content of parameter cannot be set to empty.";
                    break;
                case Validation.NonLiteral:
                    sMsg = "Variable '{0}' not allowed in this parameter.";
                    break;
                case Validation.OutOfBounds:
                    sMsg = "Value must be between bounds of {1} and {2}.";
                    break;
                case Validation.Invalid:
                    sMsg = "Input value '{0}' is not a recognized form.";
                    break;
                default:
                    // Valid has no message, and SetValue skips the dialog when the format is
                    // empty.
                    sMsg = string.Empty;
                    break;
            }
            return sMsg;
        }
        #endregion

        #region Properties

        public String Content {
            get {
                return xmlParameter.GetAttribute("content_type");
            }
        }

        public String Intent {
            get {
                return xmlParameter.GetAttribute("intent");
            }
        }

        /// <summary>
        /// The number is tested with the unit stripped, but ConvertReal receives the full
        /// PropertyValue, unit included, together with sUnit. Non-numeric values such as variable
        /// names are returned as the raw string.
        /// </summary>
        public override object ConvertedValue {
            get {
                string strvalue = PropertyValue;
                string sharedUnit = string.Empty;
                XmlBaseProperty.parseUnits(ref strvalue, ref sharedUnit);
                double value;
                if (Double.TryParse(strvalue, NumberStyles.Any & ~NumberStyles.AllowThousands, oCulture, out value)) {
                    return global::XmlProperty.Evaluater.ConvertReal(PropertyValue, sUnit);
                }
                return PropertyValue;
            }
        }
        #endregion
    }
}
