using System;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;

namespace PropertyDescriptors.XmlDialog
{
	/// <summary>
	/// XmlAttrTextProperty
	/// </summary>
	public class XmlAttrTextProperty : XmlAttrBaseProperty
	{
		#region Constructor
		/// <summary>
		/// XmlAttrTextProperty constructor
		/// </summary>
		/// <param name="xml_property">Attribute holding the value</param>
		/// <param name="xml_evaluate">XmlElement for the parameter that contains this value</param>
		public XmlAttrTextProperty(XmlAttribute xml_property, XmlElement xml_evaluate)
			: base(xml_property, xml_evaluate)
		{
			// The pattern comes from the first "regex" child of the parameter; with none, every
			// text is accepted.
			this.setRegularExpression(xmlParameter.SelectSingleNode("regex"));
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
			try
			{
				// VerifyXmlChars throws on characters not allowed in XML, and that exception ends
				// up in the message box below.
				string s = XmlConvert.VerifyXmlChars( Convert.ToString(value).Trim() );
                if (s == null)
                    s = string.Empty;
                if (this.isValidText(s))
                {
					this.PropertyValue = s;
				}
				else
				{
					string errMsg = this.ErrorText;
					if (errMsg == string.Empty)
					{
						errMsg = string.Format("Invalid content: the string does not match the regular expression, Regex({0})", sRegex);
					}
					// Validation errors are raised as exceptions so that they share the single
					// error dialog in the catch block.
					throw new Exception(StringHelper.wordWrap(errMsg, 70));
				}
			}
			catch (Exception e)
			{
				string errorName = string.Format("ERROR:  Parameter name = '{0}'", xmlParameter.GetAttribute("name") );
				MessageBox.Show(e.Message, errorName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Return the value to the control.  It expects a string in the same format that was provided
		/// in the SetValue.
		/// </summary>
		/// <param name="component">The control</param>
		/// <returns>A string containing the XML component for this parameter</returns>
		public override object GetValue(object component)
		{
			return PropertyValue; // this will use the overridden version in the derived class
		}

		#endregion XmlPropertyDescriptor overrides

		#region private methods

		private void setRegularExpression(XmlNode xml)
		{
			this.sRegex = (xml != null)? xml.InnerText: string.Empty;
			if (this.sRegex != string.Empty)
			{
				// The pattern is compiled once per descriptor; an invalid pattern makes the
				// constructor throw.
				this.rxCustomValidation = new Regex(this.sRegex);
			}
		}
		private bool isValidText(string text)
		{
			if (this.rxCustomValidation == null)
				return true;
			// An empty string always passes, so a field with a pattern can still be cleared.
			if (this.rxCustomValidation.IsMatch(text) || (text == string.Empty))
				return true;
			return false;
		}

		#endregion private methods

		private Regex rxCustomValidation;
		private string sRegex;
	}
}
