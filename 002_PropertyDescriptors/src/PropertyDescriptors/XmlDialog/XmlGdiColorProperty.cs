using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace PropertyDescriptors.XmlDialog
{
	/// <summary>
	/// XmlGdiColorProperty provides a property handler for a color property.
	/// </summary>
	public class XmlGdiColorProperty : XmlParamBaseProperty
	{
		#region Constructor

		/// <summary>
		/// XmlGdiColorProperty constructor
		/// </summary>
		/// <param name="xml_value">XmlElement holding the value</param>
		/// <param name="xml_parameter">XmlElement for the parameter that contains this value</param>
		public XmlGdiColorProperty(System.Xml.XmlElement xml_value, System.Xml.XmlElement xml_parameter)
			: base(xml_value, xml_parameter)
		{
			try
			{
				string s123 = "Black";
				if (xmlProperty != null)
				{
					s123 = xmlProperty.GetAttribute("value");
				}
                // A missing value element defaults the colour to Black.
                this.cColor = ColorParser.convertToColor(s123);
				this.bTransparency = false;
				string s = xml_parameter.GetAttribute("transparency");
				if (!string.IsNullOrWhiteSpace(s))
				{
					this.bTransparency = s.Equals("true", System.StringComparison.OrdinalIgnoreCase) ? (true) : (false);
				}
				this.bTypeColours = false;
				s = xml_parameter.GetAttribute("type_colours");
				if (!string.IsNullOrWhiteSpace(s))
				{
					this.bTypeColours = s.Equals("true", System.StringComparison.OrdinalIgnoreCase) ? (true) : (false);
				}
            }
            catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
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
				// A value that is not a Color makes the cast throw, and the exception is rethrown
				// wrapped.
				cColor = (System.Drawing.Color )value;
                if (cColor != System.Drawing.Color.Transparent)
                {
                    // Stored as "#aarrggbb", e.g. opaque red is "#ffff0000", which convertToColor
                    // reads through ColorConverter.
                    PropertyValue = string.Format("#{0:x8}", cColor.ToArgb());   // '#' serves as a flag in convertToColor that it is an argb value.
                }
                else
                {
                    // "Transparent" is read back through Color.FromName, not through the "-1"
                    // marker.
                    PropertyValue = "Transparent";
                }
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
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
			return this.cColor;
		}
		public override System.Type PropertyType
		{
			get	{ return cColor.GetType(); }
		}
		public override void ResetValue(object component)
		{
            string colorStr = DefaultValue;
            if (colorStr == string.Empty) 
                colorStr = "Black";
            System.Drawing.Color color = ColorParser.convertToColor(colorStr);
            // call this.SetValue so that we don't need to duplicate the color setting code
            this.SetValue(this, color);  // This sets the color to black if the default is empty.
		}
		public override void RefreshValue()
		{
			this.cColor = ColorParser.convertToColor(PropertyValue);
		}

		/// <summary>
        /// Associates a colorEditor to edit  this property.
        /// </summary>
        /// <param name="editorBaseType">UITypeEditor</param>
        /// <returns>oEditor</returns>
        public override object GetEditor(System.Type editorBaseType)
		{
			if (editorBaseType == typeof(UITypeEditor))
			{
				// The editor is created once and keeps the transparency options read at
				// construction.
				if (this.oEditor == null)
					this.oEditor = new ColorEditorEx(this.bTransparency, this.bTypeColours);
				return this.oEditor;
			}
			return base.GetEditor(editorBaseType);
		}
		public override object parse(string value)
		{
			return ColorParser.convertToColor(value);
		}

        #endregion XmlPropertyDescriptor overrides
        #region private class variables
        private ColorEditorEx oEditor;
		private bool bTransparency;
		private bool bTypeColours;
		private System.Drawing.Color cColor = System.Drawing.Color.Black;
        #endregion
    }
}
