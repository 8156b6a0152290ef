/*
 * Shows a DataTable in a DataGridViewEx, bound through a DataView, with an optional tool strip
 * above the grid and clipboard and row-deletion commands. Tables arrive through the loadTable
 * overloads: built from an XML schema and data, picked by name from the current table's DataSet,
 * or given directly. Each binding resets the grid and calls readSchema, which finds the table's
 * XML description and lets the grid parse its columns from it. Ctrl+C, Ctrl+X and Ctrl+V and the
 * context menu reach the same copy, cut, paste and clear helpers, which write through
 * setCellValue. getDataRow and getBoundDataRow map grid rows back to DataRows because the view's
 * order can differ from the table's.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.IO;
using System.Drawing;
using System.Windows.Forms;


namespace XmlTable {
	public class BaseDataGrid : UserControl 
	{
		/// <summary>
		/// Table being shown; null until createDataTable or a loadTable overload sets it, and the
		/// accessors then return null or an empty string.
		/// </summary>
		protected DataTable				   		cDataTable = null;
		/// <summary>
		/// View the grid is bound to; loadTable(DataTable) makes a new one for each table.
		/// </summary>
		protected DataView                      cDataView = null;
		/// <summary>
		/// XML element describing the current table's columns; readSchema replaces it and updates
		/// its view attribute.
		/// </summary>
		public XmlElement                       xmlTableInfo = null;
		/// <summary>
		/// Document that readSchema(string) searches by table name; it is taken from the last
		/// element given to readSchema(XmlElement).
		/// </summary>
		protected XmlDocument                    xmlOwnerDocument = null;
		private ToolStrip                      	cToolStrip = null;
		private System.ComponentModel.IContainer components = null;
		public DataGridViewEx                 dataGridView1;
		private SaveFileDialog saveFileDialog;
		public ContextMenuStrip contextMenuStrip1;
		protected ToolStripMenuItem cutMenuItem;
		protected ToolStripMenuItem copyMenuItem;
		protected ToolStripMenuItem pasteMenuItem;
		protected ToolStripMenuItem clearMenuItem;
		protected ToolStripSeparator toolStripSeparator1;
		protected ToolStripMenuItem deleteRowMenuItem;
		protected ContextMenuStrip columnMenuStrip;
		public ToolStripMenuItem resetColumnsMenuItem;
		protected ContextMenuStrip rowMenuStrip;
		protected ToolStripMenuItem deleteDataRowMenuItem;

		public BaseDataGrid()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			dataGridView1.ComponentNavigation = true;

			saveFileDialog.DefaultExt = "xml";
			saveFileDialog.Filter = "(*.xml)|*.xml|All files (*.*)|*.*";
		}

		/// <summary>
		/// Gives an empty string, not null, when no table is loaded.
		/// </summary>
		public string TableName
		{
			get
			{
				return (this.cDataTable!=null) ? this.cDataTable.TableName : string.Empty;
			}
		}

		public DataTable getTable()
		{
			return this.cDataTable;
		}

		public virtual ToolStrip toolStrip
		{
			set
			{
				// A null value is ignored and the current strip stays. The old strip is removed
				// before the new one is added at the top, and OnResize takes the strip's height
				// off the grid.
				if (value!=null)
				{
					this.Controls.Remove(this.cToolStrip);
					this.cToolStrip = value;
					this.Controls.Add(this.cToolStrip);

					value.Location = new System.Drawing.Point(0,0);
					value.Size = new System.Drawing.Size(273, 25);
					value.TabIndex = 2;
					value.ResumeLayout(false);
					value.PerformLayout();

				}
			}
			get
			{
				return this.cToolStrip;
			}
		}

		/// <summary>
		/// An unknown column name is ignored instead of throwing.
		/// </summary>
		public void setColumnVisibility(string columnName, bool visible)
		{
			if (dataGridView1.Columns.Contains(columnName))
			{
				dataGridView1.Columns[columnName].Visible = visible;
			}
		}

		/// <summary>
		/// Returns null when no row is current or the current row is the new-row line.
		/// </summary>
		public DataRow getCurrentRow()
		{
			if ((dataGridView1!=null)
			&& (dataGridView1.CurrentRow!=null))
			{
				return getDataRow(dataGridView1.CurrentRow.Index);
			}

			return null;
		}

		/// <summary>
		/// Uses the first selected row and returns null when no whole row is selected.
		/// </summary>
		public DataRow getSelectedRow()
		{
			if ((dataGridView1!=null)
			&& (dataGridView1.SelectedRows.Count>0))
			{
				int index = dataGridView1.SelectedRows[0].Index;
				return getDataRow(index);
			}

			return null;
		}

		public DataRow getDataRow(int index)
		{
			// Returns null for -1 and for any index at or past the table's row count. This covers
			// the grid's new-row line. A grid row bound to a DataRow gives that row, as sorting
			// and deleting change the order; in virtual mode the grid's index is the table's.
			if ((cDataTable!=null)
			&& (index > -1)
			&& (index < cDataTable.Rows.Count))
			{
				return this.dataGridView1.VirtualMode ? cDataTable.Rows[index] : getBoundDataRow(this.dataGridView1.Rows[index]);
			}

			return null;
		}

		/// <summary>
		/// Only unbinds the grid; cDataTable and xmlTableInfo keep their values. A failure is
		/// rethrown as a plain Exception carrying the original text.
		/// </summary>
		public virtual void clear()
		{
			try
			{
				this.dataGridView1.DataSource = null;
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		/// <summary>
		/// Does nothing for a row of another table. Grid rows are scanned in order and compared
		/// through getDataRow, so the row is found whatever the sort; the current cell moves only
		/// if the row's first cell is visible, and the change is wrapped in suspendDelegates and
		/// resumeDelegates.
		/// </summary>
		public virtual void setCurrentRow(DataRow row)
		{
			if (this.cDataTable!=null
			 && row!=null
			 && row.Table == this.cDataTable)
			{
				int rows = this.dataGridView1.Rows.Count;
				for (int ndx=0; ndx < rows; ++ndx)
				{
					if (this.getDataRow(ndx)==row)
					{
						DataGridViewRow selectedRow = this.dataGridView1.Rows[ndx];
						DataGridViewCell cell = selectedRow.Cells[0];
						if (cell.Visible)
						{
							this.dataGridView1.suspendDelegates();
							this.dataGridView1.CurrentCell = cell;
							selectedRow.Selected = true;
							this.dataGridView1.resumeDelegates();
						}
						break;
					}
				}
			}
		}


        protected override bool ProcessKeyPreview(ref Message m)
        {
	        // Only key-down acts, so a shortcut does not run again on key-up (WM_KEYDOWN).
	        if (this.dataGridView1.CurrentCell != null && m.Msg == 0x100)
		    {
                // Combines the message's key code with the modifier keys held now, so
                // keyData.Control is true while Ctrl is down; Ctrl+C gives Keys.C with
                // Keys.Control.
                KeyEventArgs keyData = new KeyEventArgs((Keys) ((int) ((long) m.WParam) | (int) System.Windows.Forms.Control.ModifierKeys));
			    if (keyData.Control)
			    {
				    switch (keyData.KeyCode)
				    {
					    case Keys.C:
						    this.onCopy();
						    // Returning true marks the key as handled, so it is not processed
						    // again.
						    return true;
					    case Keys.X:
						    this.onCut();
						    return true;
					    case Keys.V:
						    this.onPaste();
						    return true;
				    }
			    }
		    }
            return base.ProcessKeyPreview(ref m);
        }

		/// <summary>
		/// Returns the column's DefaultValue, which DataColumn sets to DBNull when none is given,
		/// or null when no table is loaded or the index is out of range.
		/// </summary>
		private object getDefaultCellValue(int column_index)
		{
			return (cDataTable!=null && column_index < cDataTable.Columns.Count)
				   ? cDataTable.Columns[column_index].DefaultValue
				   : null;
		}

		private void setCellValue(int row_index, int col_index, object value)
		{
			// A row bound to a DataRow is written through it, whatever the grid's order. Any other
			// row, such as the new-row line, is written straight into the grid cell. The edit box
			// then takes the new value, so leaving the cell does not write the old text back.
			DataRow row = this.getBoundDataRow(this.dataGridView1.Rows[row_index]);
			if (row!=null)
			{
				row[col_index] = value;
			}
			else
			{
				this.dataGridView1.Rows[row_index].Cells[col_index].Value = value;
			}
			this.dataGridView1.RefreshEdit();
		}

		private void onCopy()
		{
			DataGridViewCell cell = this.dataGridView1.CurrentCell;
			if (cell!=null)
			{
				// Convert.ToString turns null and DBNull into an empty string, so copying an empty
				// cell still replaces the clipboard.
				System.Windows.Forms.Clipboard.SetData(DataFormats.Text, Convert.ToString(cell.Value));
			}
		}

		private void onPaste()
		{
			DataGridViewCell cell = this.dataGridView1.CurrentCell;
			// A clipboard without text pastes nothing.
			if (cell!=null && cell.ReadOnly==false && System.Windows.Forms.Clipboard.ContainsData(DataFormats.Text))
			{
				// The pasted value is the clipboard text as a string; the DataRow indexer or the
				// grid converts it to the column's type.
				setCellValue(cell.RowIndex, cell.ColumnIndex, System.Windows.Forms.Clipboard.GetData(DataFormats.Text));
			}
		}

		/// <summary>
		/// The cell is copied first and then reset to its column default; a read-only cell is
		/// neither copied nor changed.
		/// </summary>
		private void onCut()
		{
			DataGridViewCell cell = this.dataGridView1.CurrentCell;
			if (cell!=null && cell.ReadOnly==false)
			{
				System.Windows.Forms.Clipboard.SetData(DataFormats.Text, Convert.ToString(cell.Value));
				setCellValue(cell.RowIndex, cell.ColumnIndex, getDefaultCellValue(cell.ColumnIndex));
			}
		}

		protected void onClear()
		{
			DataGridViewCell cell = this.dataGridView1.CurrentCell;
			if (cell!=null && cell.ReadOnly==false)
			{
				setCellValue(cell.RowIndex, cell.ColumnIndex, getDefaultCellValue(cell.ColumnIndex));
			}
		}

		/// <summary>
		/// Returns null for the new-row line and for unbound rows. The cast expects the DataRowView
		/// items that the DataView set by loadTable supplies; any other bound item type throws
		/// InvalidCastException.
		/// </summary>
		protected DataRow getBoundDataRow(DataGridViewRow datagridview_row)
		{
			if ((datagridview_row!=null) && (datagridview_row.DataBoundItem!=null))
			{
				DataRowView rowView = (DataRowView)datagridview_row.DataBoundItem;
				if (rowView!=null)
				{
					return rowView.Row;
				}
			}
			return null;
		}

		/// <summary>
		/// Failures are only traced, so the caller is never told that a delete did not happen.
		/// </summary>
		protected virtual void onDeleteEntireRow()
		{
			try
			{
				DataGridViewRow row = this.dataGridView1.CurrentRow;
				if (row!=null && row.ReadOnly==false)
				{
					// A bound row is deleted from its table and the view then drops it: Mono's
					// grid removes only its own row, and writes a pending edit, or the current
					// cell's value when leaving it, into the next one.
					DataRow data = this.getBoundDataRow(row);
					this.dataGridView1.EndEdit();
					this.dataGridView1.CurrentCell = null;
					if (data!=null)
						data.Delete();
					else
						this.dataGridView1.Rows.Remove(row);
				}
							
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Picks the command by the item's displayed Text, so a changed Text stops its command from
		/// running; both Delete Row items reach onDeleteEntireRow.
		/// </summary>
		private void onContextMenuCommand(object sender, EventArgs e)
		{
			ToolStripDropDownItem dropDownMenuItem =
				(ToolStripDropDownItem)sender;
			if (dropDownMenuItem!=null)
			{
				string command = dropDownMenuItem.Text;
				if (command=="Copy")
				{
					this.onCopy();
				}
				else if (command=="Paste")
				{
					this.onPaste();
				}
				else if (command=="Clear")
				{
					this.onClear();
				}
				else if (command=="Cut")
				{
					this.onCut();
				}
				else if (command=="Delete Row")
				{
					this.onDeleteEntireRow();
				}
			}
		}

		/// <summary>
		/// Returns the same cell menu for every cell; an override can choose another strip.
		/// </summary>
		public virtual void cellContextMenuNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
		{
			e.ContextMenuStrip = this.contextMenuStrip1;
		}

		/// <summary>
		/// Clears the grid's columns and rebuilds them from xmlTableInfo.
		/// </summary>
		private void resetColumnsMenu_Click(object sender, EventArgs e)
		{
			this.dataGridView1.resetColumns();
			dataGridView1.parseXml(this.xmlTableInfo);

		}

		/// <summary>
		/// Runs on both the control's Resize and the grid's SizeChanged. A 160-pixel-high display
		/// area with a 25-pixel strip gives a 135-pixel grid.
		/// </summary>
		private void OnResize(object sender, System.EventArgs e)
		{
			this.SuspendLayout();

			// height of datagridview
			this.dataGridView1.Height = this.DisplayRectangle.Height
                    - (this.toolStrip!=null ? this.toolStrip.Height : 0);

			// width of datagridview
			this.dataGridView1.Width = this.DisplayRectangle.Width;

			this.ResumeLayout(true);
		}

		private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// supress error messaged, not pretty but it'll allow for the
			// combo boxes to read/write textboxes as well
		}

		/// <summary>
		/// For combo-box columns the stored value is the editor's SelectedItem rather than its
		/// text, and ParsingApplied keeps the grid from parsing it again.
		/// </summary>
		private void dataGridView1_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
		{
			if (dataGridView1.CurrentCell.OwningColumn as DataGridViewComboBoxColumn != null)
			{
				DataGridViewComboBoxEditingControl control =
					(DataGridViewComboBoxEditingControl)dataGridView1.EditingControl;
				e.Value = control.SelectedItem;
				e.ParsingApplied = true;
			}
		}

		/// <summary>
		/// Matches case-insensitively: translate upper-cases the attribute and ToUpper the
		/// argument, so "Width" finds a column named "width".
		/// </summary>
		protected XmlElement selectColumnXml(string name)
		{
			if (this.xmlTableInfo!=null)
			{
				string xpath = string.Format("descendant::column[translate(@name,'abcdefghijklmnopqrstuvwxyz','ABCDEFGHIJKLMNOPQRSTUVWXYZ')='{0}']", name.ToUpper());
				XmlElement xml = (XmlElement)this.xmlTableInfo.SelectSingleNode(xpath);
				if (xml!=null)
				{
					string column_name = ((XmlElement) xml.ParentNode).Attributes["name"].Value;
				}
				return xml;
			}
			return null;
		}

		/// <summary>
		/// Takes the first table child of xml_form and lets the grid build the DataTable from it;
		/// errors are only traced, leaving any field set before the failure.
		/// </summary>
		public void createDataTable(XmlElement xml_form)
		{
			try
			{
				this.xmlTableInfo = (XmlElement)xml_form.SelectSingleNode("table");
				this.cDataTable = this.dataGridView1.createDataTable(this.xmlTableInfo);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Before switching, any edit is ended, the current cell cleared and AcceptChanges called
		/// on the old table, which marks its rows unchanged and drops deleted ones. A null table
		/// leaves the grid unbound.
		/// </summary>
		public virtual void loadTable(DataTable table)
		{
			try
			{
				this.dataGridView1.suspendDelegates();

				if (this.cDataTable!=null)
				{
					this.dataGridView1.EndEdit();
					this.dataGridView1.CurrentCell = null;
					this.cDataTable.AcceptChanges();
				}

				this.dataGridView1.DataSource = null;
				this.cDataTable = table;

				if (this.cDataTable!=null)
				{
					this.cDataView = new DataView(this.cDataTable);

					this.dataGridView1.DataSource = this.cDataView;
					readSchema(this.cDataTable.TableName);
				}
				this.dataGridView1.resumeDelegates();
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		/// <summary>
		/// Looks anywhere in xmlOwnerDocument for a table whose name attribute equals name; with no
		/// document yet or no match, the current schema stays.
		/// </summary>
		protected void readSchema(string name)
		{
			XmlElement xml_tableinfo = null;
			if (xmlOwnerDocument!=null)
			{
				xml_tableinfo = (XmlElement)xmlOwnerDocument.SelectSingleNode("descendant::table[@name='" + name + "']");
			}
			if (xml_tableinfo!=null)
			{
				this.readSchema(xml_tableinfo);
			}
		}

		/// <summary>
		/// At most one table element keeps view="true": the previous one is set to false before the
		/// new one is parsed and set to true, each only if it already has a view attribute.
		/// </summary>
		public void readSchema(XmlElement xml_tableinfo)
		{
			if (xml_tableinfo!=null)
			{
				// reset the old table
				if (this.xmlTableInfo!=null && this.xmlTableInfo.HasAttribute("view"))
				{
					this.xmlTableInfo.Attributes["view"].Value = "false";
				}

				this.xmlTableInfo = xml_tableinfo;
				this.xmlOwnerDocument = this.xmlTableInfo.OwnerDocument;
				this.dataGridView1.parseXml(this.xmlTableInfo);

				// reset the new table
				if (this.xmlTableInfo.HasAttribute("view"))
				{
					this.xmlTableInfo.Attributes["view"].Value = "true";
				}
			}
		}

		/// <summary>
		/// Builds a new DataTable named name from the schema, then fills it from doc when given;
		/// both documents are read again from their OuterXml text, with no XmlResolver. cDataTable
		/// is replaced before loadTable(DataTable) runs, so its AcceptChanges marks the freshly
		/// read rows unchanged.
		/// </summary>
		public void loadTable(XmlDocument doc, XmlDocument schema, string name)
		{
			try
			{
				this.cDataTable = new DataTable(name);
				XmlTextReader schemaReader = new XmlTextReader(new System.IO.StringReader(schema.OuterXml));
				schemaReader.XmlResolver = null;
				this.cDataTable.ReadXmlSchema(schemaReader);

				if (doc!=null)
				{
					XmlTextReader dataReader = new XmlTextReader(new System.IO.StringReader(doc.OuterXml));
					dataReader.XmlResolver = null;
					this.cDataTable.ReadXml(dataReader);
				}

				this.loadTable(this.cDataTable);
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		/// <summary>
		/// Switches to another table of the current DataSet; returns false when no table is loaded,
		/// it has no DataSet, or name is not found.
		/// </summary>
		public virtual bool loadTable(string name)
		{
			if (cDataTable==null) return false;
			if (cDataTable.DataSet==null) return false;

			DataTable table = (cDataTable!=null) ? cDataTable.DataSet.Tables[name] : null;
			if (table!=null)
			{
				this.loadTable(table);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Empty hook wired to the grid's CellMouseDown, for subclasses to override.
		/// </summary>
		public virtual void OnCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every menu item except Reset Columns goes through onContextMenuCommand, which picks its
        /// command by the Text set here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenuStrip1 = new ContextMenuStrip(components);
            copyMenuItem = new ToolStripMenuItem();
            cutMenuItem = new ToolStripMenuItem();
            pasteMenuItem = new ToolStripMenuItem();
            clearMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            deleteDataRowMenuItem = new ToolStripMenuItem();
            resetColumnsMenuItem = new ToolStripMenuItem();
            saveFileDialog = new SaveFileDialog();
            columnMenuStrip = new ContextMenuStrip(components);
            rowMenuStrip = new ContextMenuStrip(components);
            deleteRowMenuItem = new ToolStripMenuItem();
            dataGridView1 = new DataGridViewEx();
            contextMenuStrip1.SuspendLayout();
            columnMenuStrip.SuspendLayout();
            rowMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dataGridView1)).BeginInit();
            SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { copyMenuItem, cutMenuItem, pasteMenuItem, clearMenuItem, toolStripSeparator1, deleteDataRowMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(167, 120);
            // 
            // copyMenuItem
            // 
            copyMenuItem.Name = "copyMenuItem";
            copyMenuItem.Size = new Size(166, 22);
            copyMenuItem.Text = "Copy";
            copyMenuItem.Click += new EventHandler(this.onContextMenuCommand);
            // 
            // cutMenuItem
            // 
            cutMenuItem.Name = "cutMenuItem";
            cutMenuItem.Size = new Size(166, 22);
            cutMenuItem.Text = "Cut";
            cutMenuItem.Click += new EventHandler(this.onContextMenuCommand);
            // 
            // pasteMenuItem
            // 
            pasteMenuItem.Name = "pasteMenuItem";
            pasteMenuItem.Size = new Size(166, 22);
            pasteMenuItem.Text = "Paste";
            pasteMenuItem.Click += new EventHandler(this.onContextMenuCommand);
            // 
            // clearMenuItem
            // 
            clearMenuItem.Name = "clearMenuItem";
            clearMenuItem.Size = new Size(166, 22);
            clearMenuItem.Text = "Clear";
            clearMenuItem.Click += new EventHandler(this.onContextMenuCommand);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(163, 6);
            // 
            // deleteDataRowMenuItem
            // 
            deleteDataRowMenuItem.Name = "deleteDataRowMenuItem";
            deleteDataRowMenuItem.Size = new Size(166, 22);
            deleteDataRowMenuItem.Text = "Delete Row";
            deleteDataRowMenuItem.Click += new EventHandler(this.onContextMenuCommand);
            // 
            // resetColumnsMenuItem
            // 
            resetColumnsMenuItem.Name = "resetColumnsMenuItem";
            resetColumnsMenuItem.Size = new Size(174, 22);
            resetColumnsMenuItem.Text = "Reset Columns";
            resetColumnsMenuItem.Click += new EventHandler(resetColumnsMenu_Click);
            // 
            // columnMenuStrip
            // 
            columnMenuStrip.Items.AddRange(new ToolStripItem[] { resetColumnsMenuItem });
            columnMenuStrip.Name = "gridMenuStrip";
            columnMenuStrip.Size = new Size(175, 48);
            // 
            // rowMenuStrip
            // 
            rowMenuStrip.Items.AddRange(new ToolStripItem[] { deleteRowMenuItem });
            rowMenuStrip.Name = "rowMenuStrip";
            rowMenuStrip.Size = new Size(167, 26);
            // 
            // deleteRowMenuItem
            // 
            deleteRowMenuItem.Name = "deleteRowMenuItem";
            deleteRowMenuItem.Size = new Size(166, 22);
            deleteRowMenuItem.Text = "Delete Row";
            deleteRowMenuItem.Click += new EventHandler(this.onContextMenuCommand);
            // 
            // dataGridView1
            // 
            dataGridView1.AllowDrop = true;
            dataGridView1.AllowUserToOrderColumns = true;
            dataGridView1.BackgroundColor = SystemColors.Window;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
            dataGridView1.Location = new Point(0, 25);
            dataGridView1.Margin = new Padding(0);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowTemplate.DefaultCellStyle.ForeColor = Color.Black;
            dataGridView1.RowTemplate.Height = 24;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dataGridView1.Size = new Size(273, 135);
            dataGridView1.SuppressDragSelection = true;
            dataGridView1.TabIndex = 0;
            dataGridView1.CellContextMenuStripNeeded += new DataGridViewCellContextMenuStripNeededEventHandler(this.cellContextMenuNeeded);
            dataGridView1.CellMouseDown += new DataGridViewCellMouseEventHandler(this.OnCellMouseDown);
            dataGridView1.DataError += new DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
            dataGridView1.CellParsing += new DataGridViewCellParsingEventHandler(this.dataGridView1_CellParsing);
            dataGridView1.SizeChanged += new EventHandler(this.OnResize);
            // 
            // XmlDataGrid
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.Transparent;
            Controls.Add(this.dataGridView1);
            ForeColor = Color.Transparent;
            Margin = new Padding(0);
            Name = "XmlDataGrid";
            Size = new Size(273, 135);
            Resize += new EventHandler(this.OnResize);
            contextMenuStrip1.ResumeLayout(false);
            columnMenuStrip.ResumeLayout(false);
            rowMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dataGridView1)).EndInit();
            ResumeLayout(false);
        }
    }
}
