/*
 * Edits a path or free-text string in a property grid and returns paths relative to a reference
 * folder when they share a leading directory with it. The constructor fixes the reference folder,
 * the filter, the macros and the editor type. EditValue either shows a small drop-down list or,
 * for the String type, opens a string dialog directly. List selections can open a browse dialog or
 * an edit dialog, and each of them writes into the shared field sValue. EditValue returns that
 * field once the drop-down or dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PropertyDescriptors.XmlDialog
{
    public class UIRelativeFileNameEditor : UITypeEditor
    {
        public enum EditorType { File, Folder, String };

        /// <summary>
        /// Working value shared by EditValue, the list handler and the dialogs. A cancelled dialog
        /// leaves it unchanged, so the old value is returned.
        /// </summary>
        private string sValue;
        private IWindowsFormsEditorService _editorService;
        private Dictionary<string, string> oMacros;
        private string sFilters;
        /// <summary>
        /// Either empty or a directory ending in a separator. It is the base for toRelative and the
        /// starting folder of the file dialog.
        /// </summary>
        private string sReferencePath;
        private EditorType iEditorType = EditorType.File;
        private PropertyDescriptor oPropertyDescriptor;

        public UIRelativeFileNameEditor(string filter, Dictionary<string, string> macros, string path, EditorType editor_type)
        {
            sFilters = filter;
            oMacros = macros;
            iEditorType = editor_type;
            if ( !string.IsNullOrEmpty(path) )
            {
                // Only the directory part of the path is kept, so "C:\proj\settings.xml" gives a
                // reference path of "C:\proj\".
                System.IO.FileInfo oFileInfo = new System.IO.FileInfo(path);
                sReferencePath = oFileInfo.DirectoryName;
                if (string.IsNullOrWhiteSpace(sReferencePath)) sReferencePath = string.Empty;
                sReferencePath.Trim();
                if (!sReferencePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) sReferencePath = sReferencePath + System.IO.Path.DirectorySeparatorChar.ToString();
            }
            else
            {
                // With an empty reference path, toRelative finds no shared prefix, so selections
                // stay absolute.
                sReferencePath = string.Empty;
            }
        }

        /// <summary>
        /// Indicates whether the UI editor is modal or drop-down/modeless.
        /// </summary>
        /// <param name="context">Contextual information about the value.</param>
        /// <returns>An enum of UITypeEditorEditStyleor a value</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (iEditorType == EditorType.String)
            {
                return UITypeEditorEditStyle.Modal;
            }
            else
            {
                return UITypeEditorEditStyle.DropDown;
            }
        }

        /// <summary>
        /// The service, descriptor and current text go into fields because the list handler and
        /// dialogs run later and read them from there.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            oPropertyDescriptor = context.PropertyDescriptor;
            sValue = Convert.ToString(value);

            if (iEditorType != EditorType.String)
            {
                if (provider != null)
                {
                    // DropDownControl blocks until CloseDropDown is called, so sValue already
                    // holds any new choice when it is returned below.
                    _editorService.DropDownControl(CreateDropDown(sValue));
                }
            }
            else
            {
                this.ShowEditDialog();
            }

            return sValue;
        }

        /// <summary>
        /// Picking the first item, the current value, changes nothing. Any selection closes the
        /// drop-down after the chosen dialog returns.
        /// </summary>
        void OnListBoxSelectedValueChanged(object sender, EventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox != null)
            {
                if ( listBox.SelectedItem != null )
                {
                    if ( listBox.SelectedItem.ToString() == "<browse...>" )
                    {
                        this.ShowOpenFileDialog();
                    }
                    else if ((listBox.SelectedItem.ToString() == "<edit...>" ))
                    {
                        this.ShowEditDialog();
                    }
                }
            }

            if (_editorService != null)
                _editorService.CloseDropDown();
        }

        protected Control CreateDropDown(string default_value)
        {
            var listBox = new ListBox();
            listBox.Items.Add(default_value);
            if (iEditorType != EditorType.String) listBox.Items.Add("<browse...>");
            double dpiy = 1.0;
            using (var graphics = listBox.CreateGraphics())
            {
                // Screen DPI is scaled against 96, so 144 DPI gives 1.5. The scale stays 1.0 when
                // no graphics object is available.
                float? temp = graphics?.DpiY / 96;
                dpiy = temp.HasValue ? temp.GetValueOrDefault() : 1.0;
            }
            listBox.Items.Add("<edit...>");
            listBox.SelectedValueChanged += OnListBoxSelectedValueChanged;
            // Sized for four rows: an item height of 15 at 1.5 scale gives 15 * 4 * 1.5 = 90
            // pixels.
            listBox.Height = (int)(listBox.GetItemHeight(0) * 4 * dpiy);
            listBox.BorderStyle = BorderStyle.None;
            return listBox;
        }

        /// <summary>
        /// Opens a folder or file picker that matches the editor type and stores the pick as a
        /// relative path. The String type opens nothing here.
        /// </summary>
        protected void ShowOpenFileDialog()
        {
            if ( iEditorType == EditorType.Folder)
            {
                using (FolderDialog dialog = new FolderDialog())
                {
                    dialog.Title = string.Format("Select {0}  (   Note:  Only folders from the file system can be selected; virtual folders cannot)", oPropertyDescriptor.DisplayName);
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        sValue = toRelative(dialog.Folder);
                    }
                }
            }
            else if ( iEditorType == EditorType.File)
            {
                using ( var dialog =new OpenFileDialog())
                {
                    dialog.Filter = sFilters;
                    dialog.Multiselect = false;
                    // The file dialog opens in the reference folder.
                    dialog.InitialDirectory = sReferencePath;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        sValue = toRelative(dialog.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// The String type gets a plain string dialog with macros. The path types get a path dialog
        /// that also receives the reference path for evaluating relative entries.
        /// </summary>
        protected void ShowEditDialog()
        {
            if ( iEditorType == EditorType.String)
            {
                using (XmlRelativeStringDialog oXmlStringDialog = new XmlRelativeStringDialog())
                {
                    oXmlStringDialog.Value = sValue;
                    oXmlStringDialog.MacrosDataSource = oMacros;
                    DialogResult retVal = oXmlStringDialog.ShowDialog();
                    if (retVal == DialogResult.OK)
                    {
                        sValue = oXmlStringDialog.Value;
                    }
                }
            }
            else
            {
                using (XmlRelativePathDialog dlg = new XmlRelativePathDialog())
                {
                    dlg.Value = sValue;
                    dlg.MacrosDataSource = oMacros;
                    dlg.ReferencePath = sReferencePath;
                    DialogResult retVal = dlg.ShowDialog();
                    if (retVal == DialogResult.OK)
                    {
                        sValue = dlg.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites an absolute path relative to sReferencePath using backslash notation. The
        /// String type and paths with no shared directory come back trimmed but otherwise
        /// unchanged.
        /// </summary>
        protected string toRelative(string value)
        {
            value = value.Trim();
            if (iEditorType == EditorType.String) return value;

            int iMinLen = Math.Min(value.Length, sReferencePath.Length);
            int i;

            // After this loop, i is the length of the case-insensitive common prefix of the value
            // and the reference path.
            for ( i = 0; i < iMinLen; ++i )
            {
                string s = value[i].ToString();
                string t = sReferencePath[i].ToString();
                if (!s.Equals(t, StringComparison.CurrentCultureIgnoreCase))
                {
                    break;
                }
            }

            // The prefix is cut back to its last separator so only whole directories count. For
            // "C:\a\c\f.txt" against "C:\a\b\", i is 5 and the position is 5.
            int iCommonDirectoryPos = value.Substring(0, i).LastIndexOf(Path.DirectorySeparatorChar) + 1;
            // A position of zero means not even a root is shared, for example a different drive,
            // so the absolute path is returned.
            if (iCommonDirectoryPos > 0)
            {
                // Each separator left in the reference path after the shared part is one level to
                // climb. In the example, "b\" gives one.
                int iOutCount = sReferencePath.Substring(iCommonDirectoryPos).Count(ch => ch == Path.DirectorySeparatorChar);
                if ( iOutCount == 0 )
                {
                    // "C:\a\b\x.txt" against "C:\a\b\" leaves nothing to climb and gives
                    // ".\x.txt".
                    value = ".\\" + value.Substring(iCommonDirectoryPos);
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(value.Substring(iCommonDirectoryPos));
                    for (i = 0; i < iOutCount; ++i)
                    {
                        // One "..\" is prepended per level, so the example becomes "..\c\f.txt".
                        sb.Insert(0, "..\\");
                    }
                    value = sb.ToString();
                }
            }
            return value;
        }
    }
}
