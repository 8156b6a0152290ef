/*
 * Holds a path string in an XML element, optionally as a folder or plain string, and edits it in
 * the grid with UIRelativeFileNameEditor. The property reads the filter, macros and reference path
 * from the parameter element and passes them to the editor built in GetEditor. The dialog class
 * shows how a relative entry resolves against the reference path.
 */
using System;
using System.Drawing.Design;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlRelativePathDialog : XmlRelativeStringDialog
    {
        public XmlRelativePathDialog()
        {
        }

        /// <summary>
        /// The base-evaluated text is joined to ReferencePath and normalised. "..\data\a.txt" with
        /// "C:\proj\" gives "C:\data\a.txt".
        /// </summary>
        protected override string evaluate(string path)
        {
            try
            {
                path = base.evaluate(path);
                path = System.IO.Path.GetFullPath(new Uri(System.IO.Path.Combine(ReferencePath, path)).LocalPath);
            }
            catch (System.Exception)
            {
                // Any failure shows "(invalid)", for example when an empty reference path leaves a
                // relative string that the Uri constructor rejects.
                path = "(invalid)";
            }
            return path;
        }

        /// <summary>
        /// Set by the editor to its reference folder before the dialog is shown.
        /// </summary>
        public string ReferencePath { get; set; }
    }

    [Editor(typeof(UIRelativeFileNameEditor), typeof(UITypeEditor))]
    public class XmlRelativePathProperty : XmlParamBaseProperty
    {
        /// <summary>
        /// Macro names map to values, filled once in the constructor from the "macros" element.
        /// </summary>
        private Dictionary<string, string> oMarcos = new Dictionary<string, string>();
        private XmlElement xmlFilter, xmlMacros, xmlReferencePath;

        public XmlRelativePathProperty(XmlElement xml_property, XmlElement xml_parameter) : base(xml_property, xml_parameter)
        {
            xmlFilter = xml_parameter.SelectSingleNode("filter") as XmlElement;
            xmlMacros = xml_parameter.SelectSingleNode("macros") as XmlElement;
            xmlReferencePath = xml_parameter.SelectSingleNode("path") as XmlElement;
            if (xmlMacros != null)
            {
                foreach (XmlElement _item in xmlMacros.SelectNodes("macro"))
                {
                    // Each "macro" needs a unique name, since a repeated name makes Add throw and
                    // construction fail.
                    oMarcos.Add(_item.GetAttribute("name"), _item.GetAttribute("value"));
                }
            }
            this.IsFolder = false;
            // GetAttribute returns an empty string for a missing attribute, which leaves both
            // flags false.
            string is_folder = xml_parameter.GetAttribute("is_folder");
            if ((is_folder != null) && (is_folder.Equals("true", System.StringComparison.OrdinalIgnoreCase)))
            {
                this.IsFolder = true;
            }
            string is_string = xml_parameter.GetAttribute("is_string");
            if ((is_string != null) && (is_string.Equals("true", System.StringComparison.OrdinalIgnoreCase)))
            {
                this.IsString = true;
            }
        }

        /// <summary>
        /// The value is stored in its string form. A null value becomes an empty string under
        /// Convert.ToString.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            try
            {
                PropertyValue = Convert.ToString(value);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException(e.ToString());
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// A read-only property gets no editor. Otherwise the XML-supplied settings win and the
        /// named base values fill any that are blank.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            if (this.IsReadOnly == true)
            {
                return null;
            }

            string filters = (xmlFilter != null) ? xmlFilter.InnerText : string.Empty;
            // The editor keeps only this path's directory, so a file path like
            // "C:\proj\settings.xml" makes "C:\proj\" the base.
            string reference_path = (xmlReferencePath != null) ? xmlReferencePath.InnerText : string.Empty;

            Dictionary<string, string> marcros = oMarcos;
            if ( string.IsNullOrWhiteSpace(filters) ) filters = this.getStringValue("Filters");
            if (string.IsNullOrWhiteSpace(reference_path)) reference_path = this.getStringValue("Path");
            if ( marcros.Count <= 0 ) marcros = this.getDictionaryValue("Macros");

            if (editorBaseType == typeof(UITypeEditor))
            {
                // When both flags are set, Folder takes precedence over String.
                return new UIRelativeFileNameEditor(filters, marcros, reference_path, IsFolder ? UIRelativeFileNameEditor.EditorType.Folder : (IsString ? UIRelativeFileNameEditor.EditorType.String : UIRelativeFileNameEditor.EditorType.File));
            }
            return base.GetEditor(editorBaseType);
        }

        public bool IsFolder { get; protected set; }
        public bool IsString { get; protected set; }
    }
}
