using System;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PropertyDescriptors.XmlDialog {
    /// <summary>
    /// A property descriptor for text values. 
    /// An optional length and regular expression constraint check can be placed on the input text.
    /// </summary>
    public class XmlTextProperty : XmlParamBaseProperty {
        private Regex rxCustomValidation;
        private string sRegex;
        private int iMinLength, iMaxLength;
        private CultureInfo oCulture = new CultureInfo("en-US");

        public XmlTextProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) {
            // the following sets up the custom length and regular expression validation constraints
            setRegularExpression(xmlParameter.SelectSingleNode("regex"));

            string min = xmlParameter.GetAttribute("min");
            string max = xmlParameter.GetAttribute("max");

            // Parsed as double and truncated, so "5.9" gives 5; 0 means no limit. Non-numeric text
            // throws from the constructor.
            iMinLength = (min != "") ? (int)double.Parse(min, NumberStyles.Any, oCulture) : 0;
            iMaxLength = (max != "") ? (int)double.Parse(max, NumberStyles.Any, oCulture) : 0;
        }

        /// <summary>
        /// Set the value of the text property;
        /// Validation is applied for length and regular expression content.
        /// For invalid input an error message is shown.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override void SetValue(object component, object value) {
            try {
                // VerifyXmlChars throws on characters that are not legal in XML; the throw is
                // caught below and shown to the user.
                string strvalue = System.Xml.XmlConvert.VerifyXmlChars(Convert.ToString(value).Trim());
                if (strvalue == null)
                    strvalue = string.Empty;

                if (!AllowEmptyString && String.IsNullOrEmpty(strvalue)) {
                    throw new Exception("Invalid content:  Empty string value is not allowed.");
                }

                // Validate The Content //
                if (!isValidText(strvalue)) {
                    // The priority is ErrorText first, then the parameter's error_msg, then a
                    // generated list of the constraints.
                    if (!String.IsNullOrEmpty(ErrorText)) {
                        throw new Exception(StringHelper.wordWrap(ErrorText, 70));
                    }

                    // If parameters.xml specifies a more specific error message we'll put it here
                    XmlNode xmlErrorMsg = xmlParameter.SelectSingleNode("error_msg");
                    if (xmlErrorMsg != null && !String.IsNullOrEmpty(xmlErrorMsg.InnerText)) {
                        throw new Exception(StringHelper.wordWrap(xmlErrorMsg.InnerText, 70));
                    }

                    string errStr = "Invalid content: the string must:";

                    if (iMinLength > 0) {
                        errStr += string.Format(" be at least {0} characters;", iMinLength);
                    }
                    if (iMaxLength > 0) {
                        errStr += string.Format(" be no more than {0} characters;", iMaxLength);
                    }
                    if (sRegex != "") {
                        errStr += string.Format(" match the regular expressing, Regex({0})", sRegex);
                    }

                    throw new Exception(StringHelper.wordWrap(errStr, 70));
                }

                // Reached only for valid text; every failure is reported in a message box and
                // leaves the value unchanged.
                PropertyValue = strvalue;

            }
            catch (System.Exception e) {
                string msg = string.Format("ERROR:  Parameter name = '{0}'", xmlParameter.GetAttribute("name"));
                MessageBox.Show(e.Message, msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private bool AllowEmptyString {
            get { 
                if (xmlParameter.HasAttribute("allowemptystr")){
                    // string comparison is case insensitive
                    return String.Equals(xmlParameter.GetAttribute("allowemptystr"), "true", StringComparison.OrdinalIgnoreCase);
                }
                // default depends on the minimum length
                else{
                    // Without the attribute, empty text is allowed only when no minimum length is
                    // set.
                    return iMinLength <= 0;
                }
            }
        } 

        /// <summary>
        /// existing logic for setting up text box properties from xml input
        /// </summary>
        /// <param name="xml"></param>
        private void setRegularExpression(XmlNode xml) {
            // This looks for the regular expression
            sRegex = (xml != null) ? xml.InnerText : string.Empty;
            if (!String.IsNullOrEmpty(sRegex)) {
                // The pattern is not anchored, so a match anywhere in the text passes.
                rxCustomValidation = new Regex(sRegex);
            }
        }

        private bool isValidText(string text) {
            // Empty text passes here; whether it is allowed is decided by AllowEmptyString in
            // SetValue.
            if (String.IsNullOrEmpty(text)) { return true; } //Empties are valid
            if ((iMaxLength > 0) && (text.Length > iMaxLength)) { return false; }
            if ((iMinLength > 0) && (text.Length < iMinLength)) { return false; }
            if (rxCustomValidation == null) { return true; }
            if (rxCustomValidation.IsMatch(text)) { return true; }
            return false;
        }
    }
}
