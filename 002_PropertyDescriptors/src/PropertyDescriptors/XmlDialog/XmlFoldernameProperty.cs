using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;

namespace PropertyDescriptors.XmlDialog
{
	/// <summary>
	/// XmlFoldernameProperty provides an attribute property handler for an Folder Name box property.
	/// </summary>
    [System.ComponentModel.Editor(typeof(UIFolderEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class XmlFoldernameProperty : XmlParamBaseProperty
	{



		#region Constructor

		/// <summary>
		///   XmlFoldernameProperty constructor
		/// </summary>
		/// <param name="xml_value">XmlElement holding the value</param>
		/// <param name="xml_parameter">XmlElement for the parameter</param>
		public XmlFoldernameProperty(XmlElement xml_value, XmlElement xml_parameter)
			: base(xml_value, xml_parameter)
		{
		}
		#endregion Constructor

		#region XmlPropertyDescriptor overrides

		/// <summary>
		/// SetValue - Control has finished editing the value.  
		/// The value is set in the XML parameter element.
		/// </summary>
		/// <param name="component">Control</param>
		/// <param name="value">value from the GetEditor</param>
		public override void SetValue(object component, object value)
		{

			try
			{
				string s = value.ToString().Trim();
				// Text is refused only when it is non-empty, not an existing folder, and holds
				// invalid path characters.
				if(( s != string.Empty ) && 
						( !Directory.Exists( s )) && 
								(( s.IndexOfAny(Path.GetInvalidPathChars())) > -1 ) )
				{
						MessageBox.Show( string.Format("\"{0}\" has invalid path characters!", s), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
				}
				this.PropertyValue = s;
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}
		/// <summary>
		/// Associates a type editor to edit  this property.
		/// </summary>
		/// <param name="editorBaseType">UITypeEditor</param>
		/// <returns>New editor</returns>
		public override object GetEditor(Type editorBaseType)
		{
			// Read-only properties get no browse editor.
			if (IsReadOnly) return null;   // The editor lets you browse the dirs.
			if (editorBaseType == typeof(UITypeEditor))
			{
				return new UIFolderEditor();
			}
			return base.GetEditor(editorBaseType);
		}

        #endregion XmlPropertyDescriptor overrides

        #region Nested class
        public class UIFolderEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                // context.PropertyDescriptor must be non-null whenever Instance is set, or this
                // throws.
                if (context != null && context.Instance != null && (!context.PropertyDescriptor.IsReadOnly))
                    return UITypeEditorEditStyle.Modal;
                return UITypeEditorEditStyle.None;
            }

            [RefreshProperties(RefreshProperties.All)]
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (context != null && provider != null && context.Instance != null)
                {
                    using (FolderDialog dialog = new FolderDialog())
                    {
                        dialog.Title = string.Format("Select {0}  (   Note:  Only folders from the file system can be selected; virtual folders cannot)",
                            context.PropertyDescriptor.DisplayName);


                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // On cancel the original value is returned unchanged.
                            value = dialog.Folder;
                        }
                    }
                }
                return value;
            }
        }
        #endregion Nested class
    }
}
