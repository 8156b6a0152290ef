using System;
using System.Drawing;
using System.Xml;


namespace PropertyDescriptors.XmlDialog
{
	/// <summary>
	/// Parameter base class xor property base class depending on type of constructor called.
	/// </summary>
	public class XmlParamBaseProperty : XmlBaseProperty
	{

		#region Constructors:
		  
		/// <summary>
		/// XmlParamBaseProperty constructor for an XML element representing a property
		/// </summary>
		/// <param name="xml_value">XmlElement holding the value</param>
		/// <param name="xml_parameter">XmlElement for the parameter that contains this value</param>
		public XmlParamBaseProperty(XmlElement xml_value, XmlElement xml_parameter)
			: base(xml_parameter, null)
		{
			this.xmlProperty = xml_value;
			// The value is captured after xmlProperty is assigned; before that PropertyValue would
			// return empty.
			this.InitialValue = PropertyValue;
		}
		public XmlParamBaseProperty(XmlElement xml_value, XmlElement xml_parameter, Attribute[] attrs)
			: base(xml_parameter, attrs)
		{
			this.xmlProperty = xml_value;
			this.InitialValue = PropertyValue;
		}
		#endregion Constructors:

		#region Public methods and properties
		public virtual bool isDroplist() { return false; }

		public override string PropertyValue
		{
			get 
			{
				if (xmlProperty != null)
				{
					// The value lives in the "value" attribute of the property element, not in its
					// text.
					return xmlProperty.GetAttribute("value");
				}
				return string.Empty;
			}
			set
			{
				if (xmlProperty != null)
				{
					// With no property element, setting the value is silently ignored.
					xmlProperty.SetAttribute("value", value);
				}
			}
		}
		public override XmlNode GetNode()
		{
			return this.xmlProperty;
		}
		public void setParamData(XmlElement xml_param, XmlElement xml_value)
		{
			this.xmlProperty = xml_value;
			this.xmlParameter = xml_param;
		}


		public XmlElement XmlProperty
		{
			get { return this.xmlProperty; }
		}
		public bool bAllowSubstitutions;
        public Color BackgroundColor = Color.White;

        #endregion Public methods and properties


        #region     Protected variables:
        /// <summary>Property xml element that defines a substitution, list, or directly entered value.</summary>
		protected XmlElement xmlProperty;
		#endregion  Protected variables:

	}
}
