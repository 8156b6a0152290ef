/*
 * Exposes one XML parameter as a property whose text the property grid masks, and checks every
 * assigned value before storing it. The constructor compiles an optional pattern from the
 * parameter's "regex" child. SetValue trims the text, verifies its XML characters, applies the
 * empty-string rule and then the pattern, and only then writes PropertyValue. Any failure is shown
 * in a message box rather than thrown, so a rejected value leaves the stored one unchanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlPasswordProperty : XmlParamBaseProperty
    {
        private Regex rxCustomValidation;                      
        private string sRegex;

        public XmlPasswordProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter, new Attribute[] { new PasswordPropertyTextAttribute(true) })
        {
            setRegularExpression(xmlParameter.SelectSingleNode("regex"));
        }

        /// <summary>
        /// Overridden method
        /// </summary>
        /// <param name="component"></param>
        /// <param name="value"></param>
        public override void SetValue(object component, object value)
        {
            try
            {
                // validate xml string
                string strVal = XmlConvert.VerifyXmlChars(Convert.ToString(value).Trim());
                if (strVal == null) strVal = string.Empty;
                
                // check for an empty value
                if (string.IsNullOrEmpty(strVal) && !AllowEmptyString) throw new Exception("Invalid content:  Empty string value is not allowed.");
                
                // evaluate the regular expression
                if (!isValidText(strVal))
                {
                    // this message can be sent from elsewhere
                    if (!string.IsNullOrEmpty(ErrorText)) throw new Exception(StringHelper.wordWrap(ErrorText, 70));
                    
                    // otherwise use the parameter's own error message
                    XmlNode msg = xmlParameter.SelectSingleNode("error_msg");
                    // Message precedence is ErrorText first, then the parameter's "error_msg"
                    // text, then a generic message quoting the pattern; each is wrapped at 70
                    // characters per line.
                    if( msg != null && !string.IsNullOrEmpty(msg.InnerText)) throw new Exception(StringHelper.wordWrap(msg.InnerText, 70));
                    throw new Exception(StringHelper.wordWrap(string.Format("Invalid content: the string does not match the regular expression, Regex({0})", sRegex), 70));

                }
                
                // set the value here
                PropertyValue = strVal;
            }
            catch (Exception ex)
            {
                // The caption names the failing parameter by its "name" attribute, which is empty
                // if absent.
                string caption = string.Format("ERROR:  Parameter name = '{0}'", xmlParameter.GetAttribute("name"));
                System.Windows.Forms.MessageBox.Show(ex.Message, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        private void setRegularExpression(XmlNode xml)
        {
            sRegex = xml == null ? string.Empty : xml.InnerText;
            if (!string.IsNullOrEmpty(sRegex))
            {
                // An invalid pattern makes the Regex constructor throw, which escapes the object's
                // constructor.
                rxCustomValidation = new Regex(sRegex);
            }
        }
        
        private bool isValidText(string text)
        {
            if (rxCustomValidation == null) return true;
            // Empty text always passes the pattern, so emptiness is decided only by
            // AllowEmptyString; with "^\d{4}$", "" passes and "12a" fails.
            if (rxCustomValidation.IsMatch(text) || string.IsNullOrEmpty(text)) return true;
            return false;
        }
        
        /// <summary>
        /// A missing attribute reads as empty and gives false; "TRUE" or "True" gives true.
        /// </summary>
        private bool AllowEmptyString { get { return string.Equals(xmlParameter.GetAttribute("allowemptystr"), "true", StringComparison.OrdinalIgnoreCase); } }

    }
}
