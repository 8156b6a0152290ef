using System;
using System.ComponentModel;
using System.Xml;


namespace PropertyDescriptors.XmlDialog
{
	/// <summary>
	/// XmlAttrDroplistProperty provides an attribute property handler for an Combo Box property.
	/// It takes the droplist value from the underlying sdf2.expk2.xml file.
	/// </summary>
	public class XmlAttrDroplistProperty : XmlAttrBaseProperty
	{
		#region Constructor

		/// <summary>
		///   XmlAttrDroplistProperty constructor
		/// </summary>
		/// <param name="xml_property">Attribute holding the value</param>
		/// <param name="xml_evaluate">Parameter element</param>
		public XmlAttrDroplistProperty(XmlAttribute xml_property, XmlElement xml_evaluate)
			: base(xml_property, xml_evaluate)
		{
            // Order matters: the choice lists must exist before the stored value can be mapped to
            // a name.
            this.populateDropList(); // Name, value pairs
			this.populateHelpText(); // non-overwrite help text per choice
            // A name that populateDropList has already chosen is kept. Otherwise a stored value with
            // no matching choice leaves an empty selection, not the first entry.
            this.sSelectedDropName = this.sSelectedDropName ?? this.getDropName(this.PropertyValue);
        }
		#endregion Constructor

		#region PropertyDescriptor overrides

		public override object GetValue(object component)
		{
			return this.sSelectedDropName;
		}
		public override void SetValue(object component, object dropname)
		{
			// The dropname may be set by the property grid before it is properly
			// edited in the wizard, that is, its value is changed to name from the
			// original value.  So don't trust that the value will be the value passed
			// to the setter in the case of this editor;  the getter may have written
			// it to the propertyvalue passed in the get.
			this.sSelectedDropName = dropname.ToString();
			// An unknown name writes an empty string to the attribute.
			this.PropertyValue = this.getDropValue(this.sSelectedDropName);
		}

		public override string PropertyValue
		{
			get
			{
				if (xmlProperty == null)
					return string.Empty;
				return xmlProperty.Value;
			}
			set
			{
				if (xmlProperty != null)
					xmlProperty.Value = value;
			}
		}

        public override TypeConverter Converter
        {
            get
            {
                if (this.DroplistNames != null)
                    return new DroplistConverter(this.DroplistNames, false);
                return base.Converter;
            }
        }
        public override string Description
        {
            get
            {
                if (this.HelpMode == "StringArray")
                {
                    // In StringArray mode the description is the help text for the selected
                    // choice, and is empty when none matches.
                    return getDropHelp( sSelectedDropName );
                }
				else if ((HelpText == string.Empty) && (this.sSelectedDropName != null))
				{
					return string.Format("{0}, Return Value={1}", this.sDescription, this.getDropValue(this.sSelectedDropName));
				}
                else
                {
                    return this.sDescription;
                }
            }
        }
		public override void ResetValue(object component)
		{
			try
			{
				// If the default is not among the choices, the first choice's value is written
				// instead.
				this.PropertyValue = this.DefaultValue;  // just set and forget because there is no way to evaluate here
				this.sSelectedDropName = this.getDropName(this.PropertyValue);
				if ((sSelectedDropName == string.Empty) && (aDropValues != null) && (aDropValues.Length > 0))
				{
					sSelectedDropName = this.getDropName(aDropValues[0]);
					this.PropertyValue = aDropValues[0];
				}
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		#endregion XmlPropertyDescriptor overrides

		#region Properties
		/// <summary>
		/// Get the droplist names array.
		/// </summary>
		public string[] DroplistNames
		{
			get { return this.aDropNames; }
		}
		#endregion Properties

		#region private methods
		/// <summary>
		/// Populate the drop list from the XML
		/// </summary>
		protected virtual void populateDropList()
		{
			try
			{
				// find the property information
				XmlNodeList choices = xmlParameter.SelectNodes("choice");
				int i, n = choices.Count;
				if (n > 0)
				{
					this.aDropNames = new string[n];
					this.aDropValues = new string[n];
					for (i = 0; i < n; i++)
					{
						string s = choices[i].InnerText;
						// Each choice reads "value=name"; a choice without '=' makes Substring
						// throw, and the exception is rethrown wrapped.
						if (s != null)
						{
							int iequ = s.IndexOf('=');
							this.aDropValues[i] = s.Substring(0, iequ).Trim();
							this.aDropNames[i] = s.Substring(iequ + 1).Trim();
						}
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}

		}
		public virtual string getDropValue(string name)
		{
			if ((this.aDropNames != null) && (this.aDropValues != null))
			{
				for (int i = 0; i < this.aDropNames.Length; i++)
				{
					if (this.aDropNames[i] == name)
						return this.aDropValues[i];
				}
			}
			return string.Empty;
		}
		protected virtual string getDropName(string value)
		{
            if ((this.aDropNames != null) && (this.aDropValues != null))
			{
				for (int i = 0; i < this.aDropValues.Length; i++)
				{
					// Value matching here is exact and case-sensitive.
					if (this.aDropValues[i] == value)
						return this.aDropNames[i];
				}
			}
			return string.Empty;
		} 
		protected virtual void populateHelpText()
		{
			// Per-choice help is loaded only when StringArray mode is set and help text is not
			// empty.
			if (this.HelpMode == "StringArray" && !string.IsNullOrEmpty(this.HelpText))
			{
				try
				{
					// find the help information
					XmlNodeList help_choices = xmlParameter.SelectNodes("help");
					if (help_choices.Count > 0)
					{
						aHelpText = new string[help_choices.Count];
						for (int i = 0; i < help_choices.Count; i++)
						{
							aHelpText[i] = help_choices[i].InnerText;
						}
					}
				}
				catch (Exception e)
				{
					throw new Exception(e.ToString());
				}

			}
		}
		protected virtual string getDropHelp(string dropname)
		{
			string name = getDropValue(dropname);
			for (int i = 0; aHelpText != null && i < aHelpText.Length; i++)
			{
				string s = aHelpText[i];
				if (!string.IsNullOrEmpty(s))
				{
					int iequ = s.IndexOf('=');
					// Help entries read "value=help"; a non-empty entry without '=' throws.
					string sName = s.Substring(0, iequ).Trim();
					string sHelp = s.Substring(iequ + 1).Trim();
					if (sName == name)
						return sHelp;
				}
			}
			return string.Empty;
		}
		#endregion private methods
		protected string sSelectedDropName;  //selected droplist name
		protected string[] aDropNames;      //array of droplist names
		protected string[] aDropValues;     //array of droplist values
		protected string[] aHelpText;       // labeled help text
	}
}
