/*
 * Edits a font stored as text. A System.Drawing FontConverter turns the stored PropertyValue into
 * a Font for the grid and turns the chosen Font back into text. Text that the converter rejects
 * with an ArgumentException is shown as Tahoma 9 rather than failing.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Diagnostics;
using XmlProperty;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlFontProperty : XmlParamBaseProperty
    {
        private System.ComponentModel.TypeConverter oConverter = new AdvFontConverter();
        public XmlFontProperty(System.Xml.XmlElement xml_value, System.Xml.XmlElement xml_parameter)
            : base(xml_value, xml_parameter)
        {
        }
        public override void SetValue(object component, object value)
        {
            try
            {
                // The chosen Font is kept only as its converter text, so a new Font object is
                // built on every read.
                string text = oConverter.ConvertToString(value);
                PropertyValue = text;
                return;
            }
            catch (ArgumentException error)
            {
                // Rewrapped with the original's full text while keeping ArgumentException as the
                // type.
                throw new ArgumentException(error.ToString());
            }
            catch (Exception error)
            {
                throw new Exception(error.ToString());
            }
        }
        public override object GetValue(object component)
        {
            try
            {
                Font f = oConverter.ConvertFromString(this.PropertyValue) as Font;
                return f;
            }
            catch (ArgumentException error)
            {
                // The rejected text is logged to Trace and stays stored; only the shown value
                // falls back to Tahoma 9.
                Trace.WriteLine(error.Message);
                return new Font("Tahoma", 9);
            }
        }


        public override Type PropertyType
        {
            get
            {
                return typeof(Font);
            }
        }
        /// <summary>
        /// A string the converter rejects gives Tahoma 9.
        /// </summary>
        public override object parse(string value)
        {
            try
            {
                Font f = oConverter.ConvertFromString(value) as Font;
                return f;
            }
            catch(ArgumentException)
            {
                return new Font("Tahoma", 9);
            }
        }
    }
}

namespace PropertyDescriptors.XmlDialog
{
    /// <summary>
    /// Converts between a Font and its text; System.Drawing.FontConverter does the work.
    /// </summary>
    public class AdvFontConverter : FontConverter
    {
    }
}
