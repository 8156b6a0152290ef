using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;

namespace PropertyDescriptors.XmlDialog
{
	/// <summary>
	/// XmlInnerMTextProperty provides an inner text property handler for a multiline text string property.
	/// </summary>
	public class XmlInnerMTextProperty : XmlBaseProperty
	{

		#region Constructor

		/// <summary>
		/// XmlInnerMTextProperty constructor
		/// </summary>
		/// <param name="xml_parameter">XmlElement for the parameter that contains this value</param>
		/// <param name="xml_value">XmlElement for this value</param>
		public XmlInnerMTextProperty(XmlElement xml_value, XmlElement xml_parameter)
			: base(xml_parameter, null)
		{
			this.xmlProperty = xml_value;
			// A multi-line editor is created per descriptor and returned on every GetEditor call.
			oEditor = new System.ComponentModel.Design.MultilineStringEditor();
			if (xmlProperty.FirstChild is XmlCDataSection)
				this.cDataSection = (XmlCDataSection)xmlProperty.FirstChild;
			else
			{
				// create a new, empty cData section if not available
				this.cDataSection = xmlProperty.OwnerDocument.CreateCDataSection(string.Empty);
				xmlProperty.PrependChild(this.cDataSection);
			}
			this.InitialValue = PropertyValue;
		}

		#endregion Constructor

		#region Public methods (over-riding of base class methods)

		/// <summary>
		/// SetValue - Control has finished editing the value.  
		/// The value is set in the XML parameter element.
		/// </summary>
		/// <param name="component">Control</param>
		/// <param name="value">value from the GetEditor</param>
		public override void SetValue(object component, object value)
		{
			string s = XmlConvert.VerifyXmlChars(Convert.ToString(value).Trim());
			if (s == null)
				s = string.Empty;
			this.PropertyValue = s;
		}

		/// <summary>
		/// Return the value to the control.  It expects a string in the same format that was provided
		/// in the SetValue.
		/// </summary>
		/// <param name="component">The control</param>
		/// <returns>A string containing the XML component for this parameter</returns>
		public override object GetValue(object component)
		{
			return this.PropertyValue;
		}
		public override void ResetValue(object component)
		{
			this.PropertyValue = this.DefaultValue;
		}
		public override object GetEditor(System.Type editorBaseType)
		{
			return this.oEditor;
		}
		/// <summary>
		/// Set the value of the this property in the XML Node representing the property.
		/// </summary>
		public override string PropertyValue
		{
			get 
			{
				if (xmlProperty != null)
				{
					return xmlProperty.InnerText;
				}
				return string.Empty;
			}
			set
			{
                // Only text and CDATA children are replaced; other child nodes stay in place.
                XmlNodeList children = xmlProperty.ChildNodes;
				//Remove all text and cdata children.
                for (int idx = (children.Count - 1); idx >= 0; idx--)
				{
					XmlNode item = children[idx];
					if (item is XmlCDataSection || item is XmlText)
						xmlProperty.RemoveChild(item);
				}
				// Split the text so that no section contains the cdata terminator.
				string[] aStr = value.Split(new string[] { "]]>" }, StringSplitOptions.None);
				int iCount = aStr.Length;
				for (int ii = 0; ii < iCount; ii++)
				{
					string sss = aStr[ii];
					if (ii != 0)
						sss = ">" + sss;
					if (ii != iCount - 1)
						sss = sss + "]]";
					xmlProperty.AppendChild(xmlProperty.OwnerDocument.CreateCDataSection(sss));
				}
			}
		}
		public override XmlNode GetNode()
		{
			return this.xmlProperty;
		}

		#endregion Public methods (over-riding of base class methods)

		#region Private data members

		private XmlElement xmlProperty;
		private XmlCDataSection cDataSection;
		private System.ComponentModel.Design.MultilineStringEditor oEditor;

		#endregion Private data members
	}
}
