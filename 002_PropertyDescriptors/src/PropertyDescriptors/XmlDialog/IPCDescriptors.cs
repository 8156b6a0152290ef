/// IPCDescriptors.cs
using System;
using System.Drawing.Design;
using System.ComponentModel;
using Microsoft.Win32;
using System.Xml;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlCDataProperty : XmlBaseProperty
    {
        public XmlCDataProperty(XmlElement xml_value, XmlElement xml_parameter)
            : base(xml_parameter, null)
        {
            // Assigned before text and InitialValue are read from PropertyValue, which returns
            // this element's InnerText.
            xmlProperty = xml_value;
            text = PropertyValue;
            oEditor = new System.ComponentModel.Design.MultilineStringEditor();
            this.InitialValue = PropertyValue;
        }

        public override void SetValue(object component, object value)
        {
            // VerifyXmlChars throws XmlException if the trimmed text holds characters XML cannot
            // carry. Convert.ToString turns a null value into an empty string.
            string txt = XmlConvert.VerifyXmlChars(System.Convert.ToString(value).Trim());
            if (txt == null) txt = String.Empty;
            text = txt;
            PropertyValue = txt;
        }

        public override object GetValue(object component)
        {
            return text;
        }

        public override void ResetValue(object component)
        {
            // Resets to the base class's DefaultValue and rewrites the element's CDATA content to
            // match.
            text = this.DefaultValue;
            PropertyValue = text;
        }

        /// <summary>
        /// Returns the multiline string editor for any editor base type requested.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            return oEditor;
        }

        #region Implementation
        override public string PropertyValue
        {
            set
            {
                // Removes children from the end backwards so that indexes stay valid in the live
                // list. Only text and CDATA children are removed; child elements and comments
                // stay.
                XmlNodeList list = xmlProperty.ChildNodes;
                for (int i = list.Count; --i >= 0;)
                {
                    XmlNode node = list[i];
                    if (node is XmlCDataSection || node is XmlText)
                    {
                        xmlProperty.RemoveChild(node);
                    }
                }
                // A CDATA section cannot contain "]]>", so the value is split there and rebuilt
                // across sections. For example, "a]]>b" becomes "a]]" and ">b", two sections whose
                // combined InnerText is again "a]]>b". An empty value gives one empty section.
                string[] values = value.Split(new string[] { "]]>" }, StringSplitOptions.None);
                for (int i = 0; i < values.Length; i++)
                {
                    string val = values[i];
                    if (i > 0)
                        val = ">" + val;
                    if (i < values.Length - 1)
                        val += "]]";
                    xmlProperty.AppendChild(xmlProperty.OwnerDocument.CreateCDataSection(val));
                }
            }
            get
            {
                // InnerText joins the text of every CDATA section, so a split value reads back
                // whole.
                if (xmlProperty != null)
                    return (xmlProperty.InnerText);
                else
                    return string.Empty;
            }
        }

        override public XmlNode GetNode()
        {
            return xmlProperty;
        }

        #region Fields
        string text;
        System.ComponentModel.Design.MultilineStringEditor oEditor;
        XmlElement xmlProperty;
        #endregion
        #endregion
    }
    /// <summary>
    /// Summary description for ColourList.
    /// </summary>
    public class XmlColourListProperty : XmlParamBaseProperty
    {
        #region User code
        public XmlColourListProperty(XmlElement xml_value, XmlElement xml_parameter)
            : base(xml_value, xml_parameter)
        {
        }


        public override void SetValue(object component, object value)
        {
            try
            {
                // Converts the value to text and stores it through the base class's PropertyValue;
                // any failure is rethrown as a plain Exception carrying the original's full text.
                PropertyValue = System.Convert.ToString(value);
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        } // SetValue

        public override object GetValue(object component)
        {
            return PropertyValue;
        }

        public override Type PropertyType
        {
            get { return (typeof(string)); }
        }

        public override void ResetValue(object component)
        {
            // Goes through SetValue, so a reset takes the same conversion path as a normal edit.
            SetValue(this, DefaultValue);
        }

        public override void RefreshValue()
        {
        }

        #region Fields
        UIColourList oEditor;
        #endregion
        /// <summary>
        /// Creates the colour list editor on the first UITypeEditor request and reuses it
        /// afterwards; other editor types go to the base class.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            if (editorBaseType == typeof(System.Drawing.Design.UITypeEditor))
            {
                if (oEditor == null)
                {
                    oEditor = new UIColourList();
                }
                return oEditor;
            }
            return base.GetEditor(editorBaseType);
        }
        #endregion
    } // ColourList
}
