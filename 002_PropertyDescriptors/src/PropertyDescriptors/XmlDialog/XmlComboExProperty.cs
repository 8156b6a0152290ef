/*
 * Exposes an XML parameter as a drop-down property: each "choice" child holds "value = name" text,
 * the grid shows names and the property stores the matching value. Create fills two parallel
 * lists, from the choice elements or else from a "Choices" dictionary, and then maps the current
 * PropertyValue to a name, resetting to the default or the first pair when none matches. SetValue
 * maps a chosen name back to its value and appends a new numbered choice element for an unknown
 * name. Name and value lookups work only while both lists have equal length. The folder subclass
 * stores each path as both name and value, rejects typed paths with invalid characters, and
 * supplies a UIFolderEditor bound to its name list.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

namespace PropertyDescriptors.XmlDialog
{
    public class XmlComboExProperty : XmlParamBaseProperty
    {
        private enum eType { TEXT, REAL, INTEGER };

        /// <summary>
        /// The displayed name; it stays null until a choice is matched, which makes IsReadOnly true
        /// and GetValue show "(empty)".
        /// </summary>
        public string sSelectedDropName;
        /// <summary>
        /// Parallel to aDropValueList: the name at index i belongs to the value at index i.
        /// </summary>
        protected List<string> aDropNameList = new List<string>();
        protected List<string> aDropValueList = new List<string>();

        public XmlComboExProperty(XmlElement xml_value, XmlElement xml_parameter)
            : base(xml_value, xml_parameter)
        {
        }

        public override void Create()
        {
            base.Create();
            populateDropList();
        }

        public override void SetValue(object component, object value)
        {
            try
            {
                sSelectedDropName = value.ToString();
                // Empty when no choice has this name.
                string sValue = getDropValue(sSelectedDropName);
                // A non-empty unknown name becomes a new choice while the lists are parallel; with
                // three choices the new value is "3" and the element text "3 = Foo" for the name
                // "Foo".
                if ((sSelectedDropName != string.Empty) &
                    (sValue == string.Empty)
                    &(aDropNameList.Count == aDropValueList.Count))
                {
                    aDropNameList.Add(sSelectedDropName);
                    aDropValueList.Add(aDropValueList.Count.ToString());
                    XmlNode xmlChild = xmlParameter.OwnerDocument.CreateElement("choice");
                    int iDropDownCount = aDropValueList.Count - 1;
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("{0} = {1}",
                        iDropDownCount.ToString(),
                        sSelectedDropName);
                    xmlChild.AppendChild(xmlParameter.OwnerDocument.CreateCDataSection(sb.ToString()));
                    xmlParameter.AppendChild(xmlChild);
                    // Looks up again so sValue is the value just added.
                    sValue = getDropValue(sSelectedDropName);
                }
                // An empty name stores an empty value, since no choice is added for it.
                PropertyValue =  sValue;
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception whose message is the full text of the original,
                // stack trace included.
                throw new Exception(ex.ToString());
            }
        }

        public override System.ComponentModel.TypeConverter Converter
        {
            get
            {
                // With at least one name the grid gets a DroplistConverter over an array copy of
                // the names; otherwise the base converter is used.
                if (aDropNameList.Count > 0)
                {
                    return new DroplistConverter(aDropNameList.ToArray(), true);
                }
                return base.Converter;
            }
        }

        public override string Description
        {
            get
            {
                // Without help text the stored value is appended, for example "Speed, Return
                // Value=2".
                if ((HelpText == string.Empty) && (sSelectedDropName != null))
                {
                    return string.Format("{0}, Return Value={1}",
                        sDescription,
                        getDropValue(sSelectedDropName));
                }
                return sDescription;
            }
        }

        public override object GetValue(object component)
        {
            if (sSelectedDropName != null)
            {
                return sSelectedDropName.Trim();
            }
            return "(empty)";
        }

        public override bool IsReadOnly
        {
            get
            {
                // Nothing was matched or chosen yet, so editing is blocked.
                if (sSelectedDropName == null)
                {
                    return true;
                }
                return base.IsReadOnly;
            }
        }

        public override void ResetValue(object component)
        {
            try
            {
                PropertyValue = DefaultValue;
                // Maps the default value back to its name; an empty result means no choice carries
                // the default.
                sSelectedDropName = getDropName(PropertyValue);
                if (sSelectedDropName == string.Empty)
                {
                    // Falls back to the first pair; with no choices this index throws and the
                    // catch below rewraps it.
                    sSelectedDropName = aDropNameList[0];
                    PropertyValue = aDropValueList[0];
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        public override void RefreshValue()
        {
            // Sets an empty string, not null, when PropertyValue matches no choice.
            sSelectedDropName = getDropName(PropertyValue);
        }

        public virtual string getDropValue(string name)
        {
            // Returns the first match; empty when the lists differ in length or the name is
            // absent.
            if (aDropNameList.Count == aDropValueList.Count)
            {
                int i;
                int iCount = aDropNameList.Count;
                for (i = 0; i < iCount; i++)
                {
                    if (aDropNameList[i] == name)
                    {
                        return aDropValueList[i];
                    }
                }
            }
            return string.Empty;
        }

        protected virtual string getDropName(string value)
        {
            // Reverse of getDropValue: first name whose value matches, otherwise empty.
            if (aDropNameList.Count == aDropValueList.Count)
            {
                int i;
                int iCount = aDropValueList.Count;
                for (i = 0; i < iCount; i++)
                {
                    if (aDropValueList[i] == value)
                    {
                        return aDropNameList[i];
                    }
                }
            }

            return string.Empty;
        }

        public virtual void populateDropList()
        {
            try
            {
                // Reads only "choice" elements that are direct children of the parameter.
                XmlNodeList xmlDropList = xmlParameter.SelectNodes("choice");
                int i;
                int iCount = xmlDropList.Count;
                if (iCount > 0)
                {
                    for (i = 0; i < iCount; i++)
                    {
                        string sDropText = xmlDropList[i].InnerText;
                        if (sDropText != null)
                        {
                            // Text before the first '=' is the value and text after it the name,
                            // both trimmed, so "2 = Fast" gives value "2" and name "Fast"; text
                            // without '=' makes Substring throw.
                            aDropValueList.Add(sDropText.Substring(
                                0, sDropText.IndexOf('=')).Trim());
                            aDropNameList.Add(sDropText.Substring(
                                sDropText.IndexOf('=') + 1).Trim()); 
                        }
                    }
                    {
                        // A current value that matches no choice is replaced by the default, and
                        // the description is overwritten with a warning.
                        sSelectedDropName = getDropName(PropertyValue);
                        if (sSelectedDropName == string.Empty)
                        {
                            ResetValue(this);
                            sDescription = "Warning: Invalid value replaced with default value!";
                        }
                    }
             
                }
                else
                {
                    // Dictionary keys become names and values become values; both collections
                    // enumerate in the same order, so the pairs stay aligned.
                    Dictionary<string, string> aChoices = getDictionaryValue("Choices");
                                        if (aChoices != null && aChoices.Count > 0)
                    {
                        aDropNameList.AddRange(aChoices.Keys);
                        aDropValueList.AddRange(aChoices.Values);
                        sSelectedDropName = getDropName(PropertyValue);
                        if (sSelectedDropName == string.Empty)
                        {
                            ResetValue(this);
                            sDescription = "Warning: Invalid value replaced with default value!";
                        }
                    }
                    else
                    {
                        // With no choices sSelectedDropName stays null, so the property becomes
                        // read-only.
                        sDescription = "Error: Zero droplist items found!";
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }
    }





    /// <summary>
    /// The attribute names the folder editor; GetEditor also returns one filled with this
    /// property's names.
    /// </summary>
    [Editor(typeof(UIFolderEditor), typeof(UITypeEditor))]
    public class XmlFoldernameComboExProperty : XmlComboExProperty
    {
        public XmlFoldernameComboExProperty(XmlElement xml_value, XmlElement xml_parameter)
            : base(xml_value, xml_parameter)
        {
        }

        /// <summary>
        /// Unlike the base version, each path serves as both name and value, and there is no
        /// "Choices" dictionary fallback.
        /// </summary>
        public override void populateDropList()
        {
            try
            {
                XmlNodeList xmlDropList = xmlParameter.SelectNodes("choice");
                int i;
                int iCount = xmlDropList.Count;
                if (iCount > 0)
                {
                    for (i = 0; i < iCount; i++)
                    {
                        string sDropText = xmlDropList[i].InnerText;
                        if (sDropText != null)
                        {
                            // Only the text before the " = " that SetValue writes between the two
                            // halves of "path = path" is used, so a path may hold '='; text
                            // without it is cut at its first '='.
                            int iSeparator = sDropText.IndexOf(" = ");
                            string s = sDropText.Substring(
                                0, iSeparator >= 0 ? iSeparator : sDropText.IndexOf('=')).Trim();
                            // The same string goes to both lists, so getDropName returns the path
                            // itself.
                            aDropValueList.Add(s);
                            aDropNameList.Add(s);
                        }
                    }
                    {
                        // An unmatched current value is reset to the default and flagged with a
                        // warning.
                        sSelectedDropName = getDropName(PropertyValue);
                        if (sSelectedDropName == string.Empty)
                        {
                            ResetValue(this);
                            sDescription = "Warning: Invalid value replaced with default value!";
                        }
                    }
                }
                else
                {
                    sDescription = "Error: Zero droplist items found!";
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        public override void SetValue(object component, object value)
        {
            try
            {
                string foldername = value.ToString().Trim();
                // Rejects only text that is non-empty, not an existing directory and holds an
                // invalid path character; the message box then returns without storing anything.
                if ((foldername != string.Empty) &&
                    !System.IO.Directory.Exists(foldername) &&
                    (foldername.IndexOfAny(System.IO.Path.GetInvalidPathChars()) > -1))
                {
                    System.Windows.Forms.MessageBox.Show(
                        string.Format("\"{0}\" has invalid path characters!",foldername),
                        "Error",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                // Stores the untrimmed value, although the check above used the trimmed text.
                sSelectedDropName = value.ToString();
                // A path not yet listed is added to both lists and written back as "path = path",
                // which populateDropList splits at " = ".
                if ((sSelectedDropName != string.Empty) &
                    (!aDropValueList.Contains(sSelectedDropName))
                    & (aDropNameList.Count == aDropValueList.Count))
                {
                    aDropNameList.Add(sSelectedDropName);
                    aDropValueList.Add(sSelectedDropName);
                    XmlNode xmlChild = xmlParameter.OwnerDocument.CreateElement("choice");
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("{0} = {1}",
                        sSelectedDropName,
                        sSelectedDropName);
                    xmlChild.AppendChild(xmlParameter.OwnerDocument.CreateCDataSection(sb.ToString()));
                    xmlParameter.AppendChild(xmlChild);
                }
                // The path itself is the stored value.
                PropertyValue = sSelectedDropName;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        public override object GetEditor(Type editorBaseType)
        {
            // A read-only property gets no editor, so no drop-down opens.
            if (IsReadOnly)
            {
                return null;
            }
            if (editorBaseType == typeof(UITypeEditor))
            {
                UIFolderEditor oUIFolderEditor = new UIFolderEditor();
                // Hands over the live name list, so paths added by SetValue appear in later
                // drop-downs.
                oUIFolderEditor.setDropListItems(aDropNameList);
                return oUIFolderEditor;
            }
            return base.GetEditor(editorBaseType);
        }

    }
}
