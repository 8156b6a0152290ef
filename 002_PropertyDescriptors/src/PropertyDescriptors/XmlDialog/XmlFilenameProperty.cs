/*
 * Stores a file path parameter. Text typed into the grid is trimmed and checked for characters the
 * platform rejects in file names and directory paths before it is stored. The "..." button opens
 * an OpenFileDialog that starts from the current value. GetEditor builds a new UIFileNameEditor on
 * each call from GetValue, so the dialog always opens on the path stored at that moment.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.IO;

namespace PropertyDescriptors.XmlDialog
{
    /// <summary>
    /// class representing a filename parameter type
    /// </summary>
    [Editor(typeof(XmlFilenameProperty.UIFileNameEditor), typeof(UITypeEditor))]
    public class XmlFilenameProperty : XmlParamBaseProperty
    {
        public XmlFilenameProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) { }

        public override void SetValue(object component, object value)
        {
            try
            {
                // A null value throws here, and the general handler below wraps it in a new
                // exception. Input that is all blanks trims to empty, skips both character checks
                // and clears the stored path.
                string val = value.ToString().Trim();
                if (val != string.Empty)
                {
                    // parse the file name out of the path
                    string sFilename = Path.GetFileName(val);
                    // GetDirectoryName returns null for a root path, which has no path to check.
                    string sPath = Path.GetDirectoryName(val);

                    // The name part and the directory part are checked separately because the
                    // platform keeps separate invalid-character sets for each. On a failure the
                    // message is shown and the method returns, so the previous path stays in
                    // place.
                    if (sFilename.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
                    {
                        MessageBox.Show(String.Format("\"{0}\" has invalid filename characters!", val), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else if (sPath != null && sPath.IndexOfAny(Path.GetInvalidPathChars()) > -1)
                    {
                        MessageBox.Show(String.Format("\"{0}\" has invalid path characters!", val), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                PropertyValue = val;
            }
            catch (ArgumentException ae)
            {
                throw new ArgumentException(ae.ToString());
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }
        public override object GetEditor(Type editorBaseType)
        {
            if (IsReadOnly)
            {
                return null;
            }
            if (editorBaseType == typeof(UITypeEditor))
            {
                // A new editor is created on each call so the dialog starts from the stored path
                // rather than from one captured earlier.
                return new UIFileNameEditor(GetValue(this).ToString());
            }
            return base.GetEditor(editorBaseType);
        }

        /// <summary>
        /// A custom editor for the file name that opens the dialog at the current file
        /// </summary>
        internal class UIFileNameEditor : FileNameEditor
        {
            private string sFilename = string.Empty;

            public UIFileNameEditor(string filename)
            {
                sFilename = filename;
            }

            /// <summary>Opens the dialog itself, as Mono's FileNameEditor.EditValue is not implemented</summary>
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                using (var dialog = new OpenFileDialog())
                {
                    InitializeDialog(dialog);
                    if (dialog.ShowDialog() == DialogResult.OK)
                        return dialog.FileName;
                }
                // Cancelling returns the value that was passed in, so the property stays
                // unchanged.
                return value;
            }

            protected override void InitializeDialog(OpenFileDialog dialog)
            {
                dialog.RestoreDirectory = true;
                // The file does not have to exist, so a name for a file that has not been created
                // yet can be chosen. RestoreDirectory puts the process working directory back
                // after the dialog closes.
                dialog.CheckFileExists = false;
                if (sFilename != string.Empty)
                {
                    //split the file path
                    dialog.InitialDirectory = Path.GetDirectoryName(sFilename);
                    dialog.FileName = sFilename;
                }
            }
        }
    }
}
