/*
 * Backs an integer parameter whose bounds, content type and intent come from attributes of the
 * parameter XML. The constructor reads min and max, fills an empty literal value from the default,
 * records InitialValue and picks a background colour by content type. SetValue accepts text only
 * when validate returns Valid. Otherwise getErrorFormat supplies a message whose placeholders are
 * filled with the raw input and the two bounds. ResetValue and setDescription rebuild the value
 * and the descriptive text from the same attributes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;

namespace PropertyDescriptors.XmlDialog {
    /// <summary>
    /// class representing an integer parameter type
    /// </summary>
    public class XmlIntegerProperty : XmlParamBaseProperty {
        private int iMax;
        private int iMin;
        private string sUnit;

        public XmlIntegerProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) {

            // parse the bounds for both types
            // these defaults apply if the XML did not assign any bounds
            iMin = int.MinValue;
            iMax = int.MaxValue;

            // the following code converts the bounds string attribute values (if set in XML input) 
            // to their corresponding bounds
            string bound;
            int min;
            bound = xmlParameter.GetAttribute("min");
            if (!String.IsNullOrWhiteSpace(bound)) {
                // Parsing uses oCulture with NumberStyles.Any. Text that does not parse as an int
                // leaves the bound open, so min="abc" behaves like having no minimum.
                if (int.TryParse(bound, NumberStyles.Any, oCulture, out min)) {
                    iMin = min;
                }
            }

            int max;
            bound = xmlParameter.GetAttribute("max");
            if (!String.IsNullOrWhiteSpace(bound)) {
                if (int.TryParse(bound, NumberStyles.Any, oCulture, out max)) {
                    iMax = max;
                }
            }

            bAllowSubstitutions = true;

            // Only literal parameters are filled in. An empty value with any other content type
            // stays empty and is judged later by validate.
            if (PropertyValue == string.Empty && Content.Equals("Literal")) {
                ResetValue(this);
                sDescription = "Warning: Empty value replaced with default value!";
            }
            // This is captured after the possible reset, so InitialValue holds the default rather
            // than the empty text.
            InitialValue = PropertyValue;
            if (Content.Equals("Literal")) { // WhiteSmoke = 0xF5F5F5
                BackgroundColor = Color.WhiteSmoke;
            }
            else if (Content.Equals("Constant")) { // Beige = 0xF5F5DC
                BackgroundColor = Color.Beige;
            }
            else if (Content.Equals("Variable")) { // Wheat 0xF5DEB3
                BackgroundColor = Color.Wheat;
            }
        }

        public override void SetValue(object component, object value) {
            // A null value converts to an empty string, which validate reports as Empty unless the
            // intent is Output.
            string strvalue = Convert.ToString(value).Trim();

            Validation valid = validate(strvalue);
            if (valid == Validation.Valid) {
                PropertyValue = strvalue;
            }
            else {
                // In the message, {0} is the untrimmed input and {1} and {2} are the bounds. With
                // min 0 and max 10, entering 12 gives "Value must be between bounds of 0 and 10."
                string sError = string.Format(getErrorFormat(valid), value, iMin, iMax);
                if (!string.IsNullOrEmpty(sError)) {
                    MessageBox.Show(sError, DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        public override void ResetValue(object component) {
            if (xmlParameter != null) {
                // get the default value as specified in the parameter
                string sValue = DefaultValue;
                if (String.IsNullOrEmpty(sValue) && Intent != "Output") { // if default value is not given
                    // Without a default, a non-output parameter takes its upper bound as text:
                    // max="100" gives "100", and no max gives "2147483647". Output parameters take
                    // the empty default.
                    PropertyValue = Convert.ToString(iMax);
                }
                else {
                    PropertyValue = sValue;
                }

            }
        }

        public override void setDescription() {
            try {
                string sType = xmlParameter.GetAttribute("type");
                string Minimum = xmlParameter.GetAttribute("min");
                string Maximum = xmlParameter.GetAttribute("max");
                string Symbol = xmlParameter.GetAttribute("name");
                string Content = xmlParameter.GetAttribute("content_type");
                string Intent = xmlParameter.GetAttribute("intent");
                string Dim = xmlParameter.GetAttribute("dim");
                string Unit = xmlParameter.GetAttribute("unit");
                string sHelp = HelpText;
                // The Symbol line shows PropertyName, while the description below uses the name
                // attribute.
                Tooltip = String.Format("Symbol\t = {0} \nType\t = {1} \nContent\t = {2} \nIntent\t = {3} \nDim\t = {4} \nUnit\t = {5}",
                    PropertyName, sType, Content, Intent, Dim, Unit);

                //Set up Description
                if (HelpMode == "Overwrite") {
                    // In Overwrite mode the help text replaces the generated description entirely,
                    // even when the help text is empty.
                    sDescription = sHelp;
                }
                else {
                    StringBuilder sbDesc = new StringBuilder();
                    sbDesc.AppendFormat("Type=Integer, Symbol={0}, min={1}, max={2}, Content={3}, Intent={4}, Dim={5}",
                        Symbol, Minimum, Maximum, Content, Intent, Dim);
                    // add help info if specified
                    if (!String.IsNullOrWhiteSpace(sHelp)) {
                        sbDesc.AppendFormat(", Help={0}", sHelp);
                    }
                    sDescription = sbDesc.ToString();
                }
            }
            catch (Exception e) {
                throw new Exception(e.ToString());
            }
        }

        #region Implementation

        private Validation validate(String value) {
            // Empty text is accepted only for output parameters.
            if (String.IsNullOrEmpty(value)) {
                if (Intent == "Output")
                    return Validation.Valid;
                else
                    return Validation.Empty;
            }

            // Numeric text is tried first, so it never reaches the substitution or variable
            // patterns. Int32.TryParse rejects values beyond the int range, such as 9999999999, so
            // they are reported as Invalid rather than OutOfBounds.
            if (rxInteger.IsMatch(value)) {
                // Check if it is a valid int32
                int newValue;
                if (!Int32.TryParse(value, out newValue)) {
                    return Validation.Invalid;
                }

                // Check if it is out of bounds
                if ((newValue > iMax) || (newValue < iMin)) {
                    // The bounds are inclusive: with min 1 and max 5, both 1 and 5 are Valid and 6
                    // is OutOfBounds.
                    return Validation.OutOfBounds;
                }
                return Validation.Valid;
            }

            // Check if it is a substitution variable
            if (rxSubstitution.IsMatch(value)) {
                return Validation.Valid;
            }
            else if (rxVariable.IsMatch(value)) {
                // A name that matches rxVariable is refused only for Literal content. Substitution
                // matches above are accepted whatever the content type.
                if (Content != "Literal") {
                    return Validation.Valid;
                }
                else {
                    return Validation.NonLiteral;
                }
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
                    // Valid maps to an empty string, and SetValue shows no message when the format
                    // is empty.
                    sMsg = string.Empty;
                    break;
            }
            return sMsg;
        }

        #endregion

        #region Properties

        public String Content {
            get {
                // The attribute is read from the XML on every access, so a change to it takes
                // effect without rebuilding the property.
                return xmlParameter.GetAttribute("content_type");
            }
        }

        public String Intent {
            get {
                return xmlParameter.GetAttribute("intent");
            }
        }
        #endregion
    }

}
