/*
 * Implements a drop-down property editor that lists the current value first, then the other given
 * items, then a "<browse...>" entry that opens a folder dialog. EditValue keeps the incoming value
 * in sValue and the editor service in _editorService, then opens the list; the selection handler
 * overwrites sValue and closes the list, and EditValue returns whatever sValue then holds. The
 * items must be supplied through setDropListItems before the list is opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PropertyDescriptors.XmlDialog
{
    public class UIFolderEditor : UITypeEditor
    {
        /// <summary>
        /// Starts empty, so without setDropListItems the list holds only the current value and the
        /// browse entry.
        /// </summary>
        private List<string> droplistItems = new List<string>();

        public void setDropListItems(List<string> items)
        {
            // Keeps the caller's list object itself, so items the caller adds later appear the
            // next time the list is built.
            droplistItems = items;
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        private IWindowsFormsEditorService _editorService;
        private string sValue;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            sValue = Convert.ToString(value);
            if (provider != null)
            {
                // DropDownControl returns only after the drop-down closes, so sValue already holds
                // the handler's choice; if nothing was picked it still holds the incoming value.
                _editorService.DropDownControl(CreateDropDown(sValue));
            }
            return sValue;
        }

        protected Control CreateDropDown(string default_value)
        {
            ListBox lb = new ListBox();
            // The current value always comes first, so row 0 exists for GetItemHeight below, and
            // the loop skips list entries equal to it to avoid a duplicate.
            lb.Items.Add(default_value);
            int i;
            int iCount = droplistItems.Count;
            for (i = 0; i < iCount; i++) 
            {
                if (default_value != droplistItems[i])
                {
                    lb.Items.Add(droplistItems[i]);
                }
            }
            lb.Items.Add("<browse...>");
            lb.SelectedValueChanged += new EventHandler(OnListBoxSelectedValueChanged);
            // Sizes the list to twelve rows of the first item's height.
            lb.Height = lb.GetItemHeight(0) * 12;
            lb.BorderStyle = BorderStyle.None;
            return lb;
        }

        private void OnListBoxSelectedValueChanged(object sender, EventArgs e)
        {
            ListBox listbox = (sender as ListBox);
            if (listbox != null)
            {
                if (listbox.SelectedItem != null)
                {
                    // This text must match the sentinel added in CreateDropDown.
                    if (listbox.SelectedItem.ToString() == "<browse...>")
                    {
                        using (FolderDialog dlg = new FolderDialog())
                        {
                            dlg.Title = "Select folder: Only select folders from the file system can be selected; virtual folders cannot";
                            // A cancelled dialog leaves sValue unchanged, so EditValue returns the
                            // value it was given.
                            if (dlg.ShowDialog() == DialogResult.OK)
                            {
                                sValue = dlg.Folder;
                            }
                        }
                    }
                    else
                    {
                        sValue = listbox.SelectedItem.ToString();
                    }
                }
            }
            // The list closes on every selection change, including browse and a cancelled dialog.
            if (_editorService != null)
            {
                _editorService.CloseDropDown();
            }
        }
    }
}
