/*
 * Shows a Table parameter's value rows in a grid and writes the edited cells back into the same
 * row elements. The constructor makes the grid as wide as the larger of the declared columns and
 * the longest row. It fills one grid row per row element with that row's comma-split, trimmed
 * cells. OK rewrites each row element from the grid row at the same index. Cancel closes with
 * DialogResult.Cancel and leaves the XML untouched.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace XmlProperty
{
    /// <summary>
    /// Edits the rows of a Table parameter: one grid column per "column" of the parameter, one grid
    /// row per "row" of the value, whose comma-separated cells are written back in place on OK.
    /// </summary>
    public class TableEditorForm : Form
    {
        private XmlElement xmlParameter;
        private XmlElement xmlValue;
        private DataGridView oGrid;
        private FlowLayoutPanel oButtonPanel;
        private Button btnOk;
        private Button btnCancel;

        public TableEditorForm(XmlElement xml_parameter, XmlElement xml_value)
        {
            this.xmlParameter = xml_parameter;
            this.xmlValue = xml_value;
            this.InitializeComponent();
            // GetAttribute gives an empty string for an absent attribute, so a missing or empty
            // desc falls back to the name.
            this.Text = xml_parameter.GetAttribute("desc").Length > 0 ? xml_parameter.GetAttribute("desc") : xml_parameter.GetAttribute("name");

            XmlNodeList rows = xml_value.SelectNodes("row");
            XmlNodeList columnNodes = xml_parameter.SelectNodes("column");
            int columns = columnNodes.Count;
            // A row with more cells than there are declared columns widens the grid. For example,
            // two columns and the row "1, 2, 3" give three columns, and the third is headed "3".
            foreach (XmlElement row in rows)
                columns = Math.Max(columns, row.InnerText.Split(',').Length);
            for (int i = 0; i < columns; i++)
            {
                // Past the declared columns the indexer yields null, so the header becomes the
                // 1-based position.
                string name = (columnNodes[i] as XmlElement)?.GetAttribute("name");
                this.oGrid.Columns.Add("c" + i, string.IsNullOrEmpty(name) ? (i + 1).ToString() : name);
            }
            // A row shorter than the grid leaves its last cells empty.
            foreach (XmlElement row in rows)
                this.oGrid.Rows.Add(row.InnerText.Split(',').Select(s => s.Trim()).ToArray());
        }

        /// <summary>
        /// Each row element gets the cells of its grid row, joined by ", ", as its one CDATA
        /// section.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // EndEdit commits the cell still being typed in, so its text is in Value before the
            // rows are read.
            this.oGrid.EndEdit();
            XmlNodeList rows = this.xmlValue.SelectNodes("row");
            // Element i pairs with grid row i because the grid was filled from these nodes in
            // order and users can neither add nor delete rows.
            for (int i = 0; i < rows.Count; i++)
            {
                string text = string.Join(", ", this.oGrid.Rows[i].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)));
                // RemoveAll drops the row's attributes as well as its text before the single CDATA
                // section is appended.
                rows[i].RemoveAll();
                rows[i].AppendChild(rows[i].OwnerDocument.CreateCDataSection(text));
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.oGrid = new DataGridView();
            this.oButtonPanel = new FlowLayoutPanel();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.oGrid)).BeginInit();
            this.oButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // oGrid
            // 
            this.oGrid.AllowUserToAddRows = false;
            this.oGrid.AllowUserToDeleteRows = false;
            this.oGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.oGrid.Dock = DockStyle.Fill;
            this.oGrid.Name = "oGrid";
            this.oGrid.TabIndex = 0;
            // 
            // oButtonPanel
            // 
            this.oButtonPanel.Controls.Add(this.btnCancel);
            this.oButtonPanel.Controls.Add(this.btnOk);
            this.oButtonPanel.Dock = DockStyle.Bottom;
            this.oButtonPanel.FlowDirection = FlowDirection.RightToLeft;
            this.oButtonPanel.Name = "oButtonPanel";
            this.oButtonPanel.Size = new Size(384, 32);
            this.oButtonPanel.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // TableEditorForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 261);
            this.Controls.Add(this.oGrid);
            this.Controls.Add(this.oButtonPanel);
            this.MinimizeBox = false;
            this.Name = "TableEditorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.oGrid)).EndInit();
            this.oButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
