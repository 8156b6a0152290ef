/*
 * Stores a file name as the value of an XML-backed property and lets the property grid pick it
 * with an open-file dialog. SetValue trims the text and checks it. A name with invalid file or
 * path characters is reported in a message box and dropped. Anything else, including an empty
 * string, is written through PropertyValue. GetEditor gives the grid a new UIAttrFileNameEditor
 * seeded with the current value, so the dialog starts in that file's folder with the file
 * preselected.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

namespace PropertyDescriptors.XmlDialog {
    [Editor(typeof(XmlAttrFilenameProperty.UIAttrFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class XmlAttrFilenameProperty : XmlAttrBaseProperty {
		#region Constructor
		public XmlAttrFilenameProperty(XmlAttribute xml_property, XmlElement xml_evaluate) : base(xml_property, xml_evaluate) {

        }
		#endregion

		#region Common
		/// <summary>
		/// Invalid names are reported and the method returns without throwing, so the stored value
		/// stays as it was. Any exception, such as a null value failing at ToString, is rethrown as
		/// a new exception whose message is the original's full ToString text.
		/// </summary>
		public override void SetValue(object component, object value) {
            try {
                string sFilename=value.ToString().Trim();
                if (sFilename!=string.Empty) {
                    string sFilenameOnly=Path.GetFileName(sFilename);
                    string sPathOnly=Path.GetDirectoryName(sFilename);
                    // Only the last path segment gets the file-name character check; the directory
                    // part gets the path character check below.
                    if (sFilenameOnly.IndexOfAny(Path.GetInvalidFileNameChars())>-1) {
                        MessageBox.Show(string.Format("\"{0}\" has invalid filename characters!", sFilename), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    if (sPathOnly.IndexOfAny(Path.GetInvalidPathChars())>-1) {
                        MessageBox.Show(string.Format("\"{0}\" has invalid path characters!", sFilename), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                PropertyValue=sFilename;
            } catch (ArgumentException argex) {
                throw new ArgumentException(argex.ToString());
            } catch (Exception ex) {
                throw new Exception(ex.ToString());
            }
        }
        #endregion
        #region Class UIAttrFileNameEditor
        /// <summary>
        /// A read-only property gets no editor. A new editor is built on each call, so it holds the
        /// value current at that moment.
        /// </summary>
        public override object GetEditor(Type editorBaseType) {
            if (IsReadOnly) return null;
            if (editorBaseType==typeof(UITypeEditor)) return new UIAttrFileNameEditor(GetValue(this).ToString());
            return base.GetEditor(editorBaseType);
        }
        internal class UIAttrFileNameEditor : FileNameEditor {
            private string sFilename=string.Empty;
            public UIAttrFileNameEditor(string filename) {
                sFilename=filename;
            }
            /// <summary>
            /// With CheckFileExists off, a name for a file that does not exist yet can be chosen.
            /// RestoreDirectory puts the current directory back after the dialog closes.
            /// </summary>
            protected override void InitializeDialog(OpenFileDialog dialog) {
                dialog.RestoreDirectory=true;
                dialog.CheckFileExists=false;
                if (sFilename!=string.Empty) {
                    dialog.InitialDirectory=Path.GetDirectoryName(sFilename);
                    dialog.FileName=sFilename;
                }
            }
        }
        #endregion
    }
}
