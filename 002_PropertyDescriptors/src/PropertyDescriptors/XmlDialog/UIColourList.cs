/*
 * Lets the property grid edit a colour list value in the ColourListEditor dialog, shown modally.
 * On OK the dialog's Value becomes the new value; any other result keeps the old one.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using XmlProperty;

namespace PropertyDescriptors.XmlDialog
{
    /// <summary>
    /// Edits a ";"-separated colour list in the ColourListEditor dialog; the list changes only on
    /// OK.
    /// </summary>
    public class UIColourList : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The grid's editor service is used when the provider offers one; otherwise the dialog
            // is shown as a plain modal form.
            IWindowsFormsEditorService service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // A null value reaches the dialog as an empty string.
            using (ColourListEditor dialog = new ColourListEditor(Convert.ToString(value)))
            {
                DialogResult result = (service != null) ? service.ShowDialog(dialog) : dialog.ShowDialog();
                if (result == DialogResult.OK)
                    return dialog.Value;
            }
            // Returning the same object tells the grid nothing changed.
            return value;
        }
    }
}
