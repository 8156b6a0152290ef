namespace PropertyDescriptors.XmlDialog
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms.Design;
    using System.IO;

    /// <summary>
    /// XML MultiFile Property Descriptor
    ///     for property with type="File" in CMF XML
    /// </summary>
    [Editor(typeof(XmlMultiFileProperty.UIMultiFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class XmlMultiFileProperty : XmlParamBaseProperty
    {
        /// <summary>
        /// Stays null when the parameter has no filetypes child; the dialog then gets a null
        /// filter.
        /// </summary>
        private string filters;
        protected IEnumerable<string> Values
        {
            get
            {
                // Each file is stored as its own item child of the property element, not in a
                // value attribute.
                var items = xmlProperty.SelectNodes("item");
                List<string> values = new List<string>();
                foreach (XmlNode child in items)
                {
                    if (child is XmlElement childElement)
                    {
                        var value = childElement.InnerText;
                        // Blank items are dropped on read, so they never appear in the joined
                        // display string.
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            values.Add(value);
                        }
                    }
                }
                return values;
            }

            set
            {
                // A null assignment leaves both documents untouched; an empty sequence clears all
                // items.
                if (value != null)
                {
                    var ownerPropDoc = xmlProperty.OwnerDocument;
                    var ownerParamDoc = xmlParameter.OwnerDocument;

                    // SelectNodes reads its nodes as it goes, so they are copied to a list before
                    // any is removed; otherwise the removal stops after the first.
                    foreach (XmlNode child in xmlProperty.SelectNodes("item").Cast<XmlNode>().ToList())
                    {
                        xmlProperty.RemoveChild(child);
                    }
                    foreach (XmlNode child in xmlParameter.SelectNodes("item").Cast<XmlNode>().ToList())
                    {
                        xmlParameter.RemoveChild(child);
                    }
                    foreach (var item in value)
                    {
                        var xmlItemProp = ownerPropDoc.CreateElement("item");
                        // CDATA keeps paths containing XML special characters verbatim.
                        xmlItemProp.AppendChild(ownerPropDoc.CreateCDataSection(item));
                        xmlProperty.AppendChild(xmlItemProp);

                        // The same list is mirrored into the parameter element, created from its
                        // own owner document because the two elements may belong to different
                        // documents.
                        var xmlItemParam = ownerParamDoc.CreateElement("item");
                        xmlItemParam.AppendChild(ownerParamDoc.CreateCDataSection(item));
                        xmlParameter.AppendChild(xmlItemParam);
                    }
                }
            }
        }

        //file list editor
        public class UIMultiFileNameEditor : UITypeEditor
        {
            private OpenFileDialog ofd;
            private string sStartFolder;
            private string sFilters;

            public UIMultiFileNameEditor(string start_folder, string filters)
            {
                sStartFolder = start_folder;
                sFilters = filters;
            }

            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.Modal;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (context != null && provider != null)
                {
                    IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                    if (svc != null)
                    {
                        // A new dialog is created on each edit so settings from earlier edits are
                        // not carried over.
                        ofd = new OpenFileDialog();
                        ofd.Multiselect = true;
                        ofd.Filter = sFilters;
                        ofd.FileName = "";
                        ofd.InitialDirectory = sStartFolder;
                        // On cancel the base editor returns the incoming value unchanged, so the
                        // property is not rewritten.
                        // The names are returned as the quoted, comma-separated text that
                        // GetValue gives, since a string[] cannot be handed to a String property.
                        if (ofd.ShowDialog() == DialogResult.OK)
                            return string.Join(",", ofd.FileNames.Select(f => "\"" + f + "\""));
                    }
                }
                return base.EditValue(context, provider, value);
            }
        }

        /// <summary>Public Constructor</summary>
        /// <param name="xml_value">original XML element in CMF for component</param>
        /// <param name="xml_parameter">XML element from DPD for param</param>
        public XmlMultiFileProperty(XmlElement xml_value, XmlElement xml_parameter)
            : base(xml_value, xml_parameter)
        {
            XmlNode filetypes = xml_parameter.SelectSingleNode("filetypes");
            if (filetypes != null)
                filters = filetypes.InnerText;
        }
        /// <summary>Gets the parameter value</summary>
        /// <param name="component">object containing the value in this case param</param>
        /// <returns>joint string of all the property values if available.else returns empty string</returns>
        public override object GetValue(object component)
        {
            // Every path is quoted so paths containing commas or spaces survive the round trip
            // through SetValue; for example a b.txt and c.txt become "a b.txt","c.txt".
            var quotedValues = Values.Select(v => "\"" + v + "\"");
            if (quotedValues.Count() != 0)
            {
                var joinedVal = quotedValues.Aggregate((total, next) => { return total + "," + next; });
                return joinedVal;
            }
            return "";
        }

        /// <summary>Sets string for SetValue</summary>
        /// <param name="component">CMFProperty</param>
        /// <param name="value">input data</param>
        public override void SetValue(object component, object value)
        {
            try
            {
                // A string array is stored without validation.
                if (value is IEnumerable<string>) // file dialog gives multiple strings
                {
                    var strings = value as IEnumerable<string>;
                    Values = strings;
                }
                else if (value is string) // text in property window gives us CSV
                {
                    string nextValueString = (value as string);
                    var pathList = new List<string>();
                    var allValid = true;
                    //value will have path in double quote if space is there in path. 
                    foreach (Match m in Regex.Matches(nextValueString, @"([""""])(?:(?=(\\?))\2.)*?\1"))
                    {
                        //remove that path from the original path value to avoind search in further code.
                        nextValueString = nextValueString.Replace(m.Value, "");
                        // Quoted segments are taken out of the string first, so the comma split
                        // below sees only unquoted paths.
                        var path = m.Value.Replace("\"", "");
                        //validate the filename and add to array
                        if (isValidFileName(path))
                        {
                            pathList.Add(path);
                        }
                        else
                        {
                            MessageBox.Show("The file path \"" + path + "\" is invalid.");
                            // Invalid paths are reported one by one, and the whole edit is dropped
                            // if any path fails.
                            allValid = false;
                        }

                    }
                    //split rest of the filename with comma and validate them and add to array
                    var values = nextValueString.Split(',');
                    foreach (var v in values)
                    {
                        // Empty pieces from leading, trailing or doubled commas are ignored rather
                        // than rejected.
                        if (string.IsNullOrWhiteSpace(v))
                        {
                            continue;
                        }
                        // Unquoted pieces are not trimmed, so any space after a comma stays part
                        // of the path.
                        string nextValue = v;
                        if (isValidFileName(nextValue))
                        {
                            pathList.Add(nextValue);

                        }
                        else
                        {
                            MessageBox.Show("The file path \"" + nextValue + "\" is invalid.");
                            allValid = false;
                        }
                    }
                    
                    if (allValid)
                    {
                        Values = pathList;
                    }

                }
            }
            catch (ArgumentException eX)
            {
                throw new System.ArgumentException(eX.ToString());
            }
            catch (Exception eX)
            {
                throw new Exception(eX.ToString());
            }
        }

        private bool isValidFileName(string path)
        {
            // Both path and file-name characters are checked; whether the file exists is not
            // checked.
            if (path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) == -1 &&
                System.IO.Path.GetFileName(path).IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) == -1)
                return true;
            else
                return false;
        }

        /// <summary> Returns an editor for the specified type</summary>
        /// <param name="editorBaseType">Type of the editor to retrieve</param>
        public override object GetEditor(Type editorBaseType)
        {
            if (IsReadOnly)
                return null;

            if (editorBaseType == typeof(UITypeEditor))
            {
                // The folder of the first file is the start folder of the dialog.
                return new UIMultiFileNameEditor(Values.Select(Path.GetDirectoryName).FirstOrDefault(), filters);
            }
            else
                return base.GetEditor(editorBaseType);
        }
    }
}
