using System;
using System.ComponentModel;
using System.Xml;


namespace PropertyDescriptors.XmlDialog
{
	/// <summary>
	/// Combo editor where the internal value is an XML node with a value attribute.
	/// Special handling for boolean true false parameters where the droplist does not come from the measurement file,
	/// but is included here.
	/// </summary>
	public class XmlBooleanProperty : XmlParamBaseProperty
	{
		#region Constructor
		/// <summary>
		/// XmlBooleanProperty constructor using Xml node and an already intialized display name
		/// </summary>
		/// <param name="xml_value"></param>
		/// <param name="xml_parameter"></param>
		public XmlBooleanProperty(XmlElement xml_value, XmlElement xml_parameter)
			: base(xml_value, xml_parameter)
		{
			// The first constructor also keeps the parameter's own "value" attribute so that both
			// stay in step.
			xmlAttribute = xml_value.Attributes["value"];
            xmlEvaluateAttr = (xml_parameter != null) ? xml_parameter.Attributes["value"] : null;
            initializeCombo();
		}
		/// <summary>
		/// XmlBooleanProperty constructor using Xml attribute and an already intialized display name
		/// </summary>
		/// <param name="xml_value"></param>
		/// <param name="xml_parameter"></param>
		/// <param name="attribute"></param>
		/// <param name="displayname"></param>
		public XmlBooleanProperty(XmlElement xml_value, XmlElement xml_parameter, XmlAttribute attribute, string displayname)
			: base(xml_value, xml_parameter, null)
		{
			xmlAttribute = attribute;
            sTempDisplayName = displayname;
            initializeCombo();
		}
        private void initializeCombo()
        {
            try
            {
                // find the true and false choice nodes
                XmlNodeList choices = xmlParameter.SelectNodes("choice");
                // The stored value is lower-cased so that "True" and "TRUE" match the fixed
                // "true"/"false" values.
                string value = xmlAttribute.Value.ToLower();
                aDropValues = new string[2] { "true", "false" };
                aDropNames = new string[2];
                // The first two choices must read "x=Name"; index 0 pairs with "true" and index 1
                // with "false", whatever comes before the '='.
                string[] parts = choices[0].InnerText.Split('=');
                aDropNames[0] = parts[1].Trim();
                parts = choices[1].InnerText.Split('=');
                aDropNames[1] = parts[1].Trim();
                this.sSelectedDropName = getDropName(value);
                // This shouldn't be but it if wrong, reset to true
                if (this.sSelectedDropName == string.Empty)
                {
                    sSelectedDropName = getDropName("true");
                    // An unrecognised stored value is rewritten to "true" in the XML during
                    // construction.
                    xmlAttribute.Value = "true";
                }
            }
            catch (Exception e)
            {
                // Any missing choice, missing '=' or null attribute surfaces here as a wrapped
                // exception.
                throw new Exception(e.ToString());
            }
        }

        #endregion Constructor

        #region PropertyDescriptor overrides 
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
                // The grid passes the displayed name, which is mapped back to "true" or "false".
                this.sSelectedDropName = value.ToString(); //convert with GetValue above
                string newvalue = getDropValue(sSelectedDropName);
                string s = newvalue.ToString();
                this.BooleanValue = s;
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }
        public override string DisplayName
        {
            get
            {
                if (sTempDisplayName != null)
                {
                    return sTempDisplayName;
                }
                return base.DisplayName;
            }
        }
		/// <summary>
		/// Return the value to the control.  It expects a string in the same format that was provided
		/// in the SetValue.
		/// </summary>
		/// <param name="component">The control</param>
		/// <returns>A string containing the parameter XML content</returns>
		public override object GetValue(object component)
		{
			// The grid is given the display name, not the raw "true"/"false" value.
			return BooleanValue;
		}
		public override void ResetValue(object component)
		{
			if (this.DefaultValue != string.Empty)
			{
				this.sSelectedDropName = getDropName(this.DefaultValue);
				// The default must itself be "true" or "false"; it is written as-is to both
				// attributes.
				this.BooleanValue = this.DefaultValue;
			}
		}
		/// <summary>
		/// Reload the selected drop name from the XML value.
		/// </summary>
		public override void RefreshValue()
		{
			// getDropName ignores case, so a stored "TRUE" still selects the true name.
			sSelectedDropName = getDropName(this.PropertyValue);
			string s = getDropValue(sSelectedDropName);
			this.BooleanValue = s;
		}

        #endregion

        #region XmlPropertyDescriptor overrides

        public override TypeConverter Converter
        {
            get
            {
                if (xmlProperty != null)
                    return new DroplistConverter(this.DroplistNames, false);
                return null;
            }
        }
        /// <summary>
		/// Convert the value given by the editor to the internal format with sets the
		/// xml attribute value to the droplist value that the user selected.
		/// </summary>
		/// <param name="value">The drop list name.</param>
		/// <returns>The droplist name, not the value, which is different in this editor.</returns>
		public override object parse(string value)
		{
			// note string s is no longer just a string, it is a Drop list entry converted back to a string, we
			// called this a Name while the actual string is in att.value var.
			return getDropName(value);
		}

        #endregion

		#region public methods
		/// <summary>
		/// Return the parameter value to the control.  It expects a string in the same format that was provided
		/// in the SetValue.  This will also set the value in the return value type.
		/// </summary>
		private string BooleanValue
		{
			set  
			{
				// the strings true and false are not translated for this editor, this is the required format for 
				// internal xml attributes
				if (string.IsNullOrEmpty(value)) 
					value = DefaultValue;
				if (xmlAttribute != null)
					xmlAttribute.Value = value;
				// This attribute is set only by the first constructor; otherwise only xmlAttribute
				// is written.
				if (xmlEvaluateAttr != null)
					xmlEvaluateAttr.Value = value;
			}
			get
			{
				return sSelectedDropName.Trim();
			}
		}

        /// <summary>
		/// Return the parameter value to the control.  It expects a string in the same format that was provided
		/// in the SetValue.  This will also set the value in the return value type.
		/// </summary>
		/// <param name="name">dropdownlist name string</param>
		/// <returns>dropdownlist value string</returns>
		public string getDropValue(string name)
		{
			if (this.aDropNames != null)
			{
				for (int i = 0; i < this.aDropNames.Length; i++)
				{
					// The name comparison is exact and case-sensitive, unlike getDropName.
					if (this.aDropNames[i] == name)
						return this.aDropValues[i];
				}
			}
			return string.Empty;
		}
		private string getDropName(string value)
		{
			if (this.aDropValues != null)
			{
				for (int i = 0; i < this.aDropValues.Length; i++)
				{
					if (value.Equals(this.aDropValues[i], StringComparison.OrdinalIgnoreCase))
						return this.aDropNames[i];
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Get the droplist names array.
		/// </summary>
		public string[] DroplistNames
		{
			get { return aDropNames; }
		}
        public override string Tooltip 
        {
            get 
            {
                string type = xmlParameter.GetAttribute("type");
                string name = xmlParameter.GetAttribute("name");

                string tip = string.Format("Symbol\t = {0} \nType\t = {1} ", name, type);
                if (this.sSelectedDropName == null) return tip;
                return tip + string.Format("\nValue\t = {0}",this.getDropValue(this.sSelectedDropName));
            }
            protected set { ;}
        }

        public override object ConvertedValue
        {
            // Any value other than "true", in any case, converts to false.
            get { return (0 == string.Compare(this.PropertyValue, "true", StringComparison.OrdinalIgnoreCase)); }
        }
		#endregion public methods

		private XmlAttribute xmlAttribute;
		private XmlAttribute xmlEvaluateAttr;
		private string sTempDisplayName;   // Values are usually used as the displayname.
		private string[] aDropNames;      //array of droplist names
		private string[] aDropValues;     //array of droplist values
		private string sSelectedDropName; //selected droplist name
	}
}
