/*
 * Edits a CMF parameter of logical type. The constructor tints the grid row according to the
 * parameter's content_type. SetValue runs the typed text through validate, then either stores it
 * in PropertyValue or shows the message that getErrorFormat picks. setDescription builds the
 * tooltip and the description text from the parameter element's attributes. Content and Intent are
 * reread from the parameter element on every access, so validation follows the element's current
 * attributes.
 */
namespace PropertyDescriptors.XmlDialog
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms.Design;

    /// <summary>
    /// XML Logical Property Descriptor
    ///     for property with type="Logical" in CMF XML
    /// </summary>
    public class XmlLogicalProperty : XmlTextProperty
    {
        /// <summary>Public Constructor</summary>
        /// <param name="xml_value">original XML element in CMF for component</param>
        /// <param name="xml_parameter">XML element from E3Series.xml for param</param>
        public XmlLogicalProperty(XmlElement xml_value, XmlElement xml_parameter)
            : base(xml_value, xml_parameter)
        {
            // Content is compared case-sensitively. A content_type other than these three, or a
            // missing one (GetAttribute then gives an empty string), leaves BackgroundColor
            // untouched here.
            if (Content.Equals("Literal"))
            {
                BackgroundColor = System.Drawing.Color.WhiteSmoke;
            }
            else if (Content.Equals("Constant"))
            {
                BackgroundColor = System.Drawing.Color.Beige;
            }
            else if (Content.Equals("Variable"))
            {
                BackgroundColor = System.Drawing.Color.Wheat;
            }
        }

        /// <summary>Overrides method to assign new parameter value</summary>
        /// <param name="component">param CMFProperty</param>
        /// <param name="value">General Object that contains UI input</param>
        public override void SetValue(object component, object value)
        {
            // Convert.ToString turns a null value into an empty string, so validate judges null
            // input as blank.
            string input = Convert.ToString(value);
            XmlBaseProperty.Validation valid = validate(input);

            if (valid == XmlBaseProperty.Validation.Valid)
            {
                PropertyValue = input;
            }
            else
            {
                // The three formats use only {0}, so the extra arguments 0, 0 are ignored. A
                // status that has no format gives an empty string, and then no message box is
                // shown.
                string errorMessage = string.Format(getErrorFormat(valid), value, 0, 0);
                if (string.IsNullOrEmpty(errorMessage) == false)
                    MessageBox.Show(errorMessage, DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>Sets string for GetDescription</summary>
        public override void setDescription()
        {
            try
            {
                string type = xmlParameter.GetAttribute("type");
                string symbolName = xmlParameter.GetAttribute("name");
                string content = xmlParameter.GetAttribute("content_type");
                string intent = xmlParameter.GetAttribute("intent");
                string dim = xmlParameter.GetAttribute("dim");
                string strHelp = HelpText;

                // The tooltip shows PropertyName as the symbol, while the description below uses
                // the parameter element's name attribute.
                Tooltip = string.Format("Symbol\t = {0} \nType\t = {1} \nContent\t = {2} \nIntent\t = {3} \nDim\t = {4}",
                                    this.PropertyName, type, content, intent, dim);

                // In Overwrite mode the help text replaces the whole description. Otherwise the
                // help is appended to the attribute summary, and only when it is not empty.
                if (HelpMode == "Overwrite")
                {
                    sDescription = strHelp;
                }
                else
                {
                    StringBuilder b = new StringBuilder();
                    b.AppendFormat("Type=Logical, Symbol={0}, Content={1}, Intent={2}, Dim={3}",
                                        symbolName, content, intent, dim);
                    if (strHelp != "")
                        b.AppendFormat(", Help={0}", strHelp);

                    sDescription = b.ToString();
                }
            }
            catch (Exception eX)
            {
                // Rethrowing as a plain Exception keeps the original type, message and stack only
                // as text inside the new message.
                throw new System.Exception(eX.ToString());
            }
        }

        /// <summary>Returns validation status</summary>
        /// <param name="value">property value</param>
        /// <returns>validation status</returns>
        private XmlBaseProperty.Validation validate(string value)
        {
            // Boolean TRUE or FALSE is valid Literal
            if (value.Equals(".TRUE.", System.StringComparison.OrdinalIgnoreCase) ||
                value.Equals(".FALSE.", System.StringComparison.OrdinalIgnoreCase))
            {
                // The check is case-insensitive, so ".true." and ".False." are accepted whatever
                // the content type or intent.
                return XmlBaseProperty.Validation.Valid;
            }
            else if (string.IsNullOrWhiteSpace(value))
            {
                // Blank input is accepted only when the intent is exactly Output. For example, an
                // empty string with intent Input gives Empty.
                if (Intent == "Output")
                {
                    return XmlBaseProperty.Validation.Valid;
                }
                else
                {
                    return XmlBaseProperty.Validation.Empty;
                }
            }
            else if (XmlBaseProperty.rxSubstitution.IsMatch(value))
            {
                // Substitutions are tested before variables, so input matching rxSubstitution is
                // valid even for Literal content.
                return XmlBaseProperty.Validation.Valid;
            }
            else if (XmlBaseProperty.rxVariable.IsMatch(value))
            {
                // Input matching rxVariable is refused only when content_type is exactly Literal.
                // An empty or any other content type accepts it.
                if (Content != "Literal")
                {
                    return XmlBaseProperty.Validation.Valid;
                }
                else
                {
                    return XmlBaseProperty.Validation.NonLiteral;
                }
            }
            else
            {
                return XmlBaseProperty.Validation.Invalid;
            }
        }

        /// <summary>Obtain the error string</summary>
        /// <param name="valid">validation status</param>
        /// <returns>formatted error string</returns>
        private string getErrorFormat(XmlBaseProperty.Validation valid)
        {
            switch (valid)
            {
                case XmlBaseProperty.Validation.Empty:
                    return "Content of parameter cannot be set to empty.";

                case XmlBaseProperty.Validation.NonLiteral:
                    return "Variable '{0}' not allowed in this parameter.";

                case XmlBaseProperty.Validation.Invalid:
                    return "Input value '{0}' is not a recognized form.";
            }

            // Valid, and any status not listed above, falls through to an empty format, which
            // SetValue treats as having no message.
            return string.Empty;
        }

        /// <summary>Gets the CMF Content Type</summary>
        public string Content
        {
            get
            {
                return xmlParameter.GetAttribute("content_type");
            }
        }

        /// <summary>Gets the CMF intent type</summary>
        public string Intent
        {
            get
            {
                return xmlParameter.GetAttribute("intent");
            }
        }
    }
}
