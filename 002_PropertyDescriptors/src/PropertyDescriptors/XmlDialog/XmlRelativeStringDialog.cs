/*
 * Modal form with an editable text box and a read-only box that shows the text after its $(name)
 * macros are replaced from MacrosDataSource. The preview refreshes on each edit and once more when
 * the form is shown. OK and Cancel close the form through their DialogResult, and the caller reads
 * Value afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PropertyDescriptors.XmlDialog
{
    /// <summary>
    /// Edits a text that may hold $(name) macros and shows what it expands to.
    /// </summary>
    public class XmlRelativeStringDialog : Form
    {
        /// <summary>
        /// \w+ allows only letters, digits and underscores, so "$()" or "$(a b)" never match and
        /// stay as typed.
        /// </summary>
        private static readonly Regex rxMacro = new Regex(@"\$\((\w+)\)");

        private TextBox oValueBox;
        private TextBox oResultBox;
        private Button btnOk;
        private Button btnCancel;

        public XmlRelativeStringDialog()
        {
            this.InitializeComponent();
        }

        public string Value
        {
            get { return this.oValueBox.Text; }
            set { this.oValueBox.Text = value; }
        }

        public Dictionary<string, string> MacrosDataSource { get; set; }

        /// <summary>
        /// Replaces each $(name) with the macro of that name; unknown macros stay as they are.
        /// </summary>
        protected virtual string evaluate(string value)
        {
            if (this.MacrosDataSource == null || value == null)
                return value;
            // One pass only: a macro whose text itself holds $(x) is inserted without further
            // expansion.
            return rxMacro.Replace(value, m => this.MacrosDataSource.TryGetValue(m.Groups[1].Value, out string macro) ? macro : m.Value);
        }

        private void oValueBox_TextChanged(object sender, EventArgs e)
        {
            this.oResultBox.Text = this.evaluate(this.oValueBox.Text);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // A caller may set Value before MacrosDataSource, so the preview made by TextChanged
            // then is redone here.
            this.oResultBox.Text = this.evaluate(this.oValueBox.Text);
        }

        /// <summary>
        /// Enter and Esc act as OK and Cancel through AcceptButton and CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.oValueBox = new TextBox();
            this.oResultBox = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // oValueBox
            // 
            this.oValueBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.oValueBox.Location = new Point(12, 12);
            this.oValueBox.Name = "oValueBox";
            this.oValueBox.Size = new Size(400, 20);
            this.oValueBox.TabIndex = 0;
            this.oValueBox.TextChanged += new EventHandler(this.oValueBox_TextChanged);
            // 
            // oResultBox
            // 
            this.oResultBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.oResultBox.Location = new Point(12, 38);
            this.oResultBox.Name = "oResultBox";
            this.oResultBox.ReadOnly = true;
            this.oResultBox.Size = new Size(400, 20);
            this.oResultBox.TabStop = false;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(256, 68);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(337, 68);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // XmlRelativeStringDialog
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(424, 103);
            this.Controls.Add(this.oValueBox);
            this.Controls.Add(this.oResultBox);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XmlRelativeStringDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit Value";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
