using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace XmlTable
{
	/// <summary>
	/// DataGridView that takes its columns from a table schema, as XmlDataGrid.createSchemaFromForm
	/// writes it: a "table" element whose "column" elements carry name, caption, type, width,
	/// displayindex, readonly and hyperlink, and "choice" children with name and value.
	/// </summary>
	public class DataGridViewEx : DataGridView
	{
		private bool bSuppressDragSelection;
		private bool bRowHeaderNumbering;
		private bool bAlternateRowsStyle;
		private int iSuspended;

		/// <summary>
		/// Tab moves the focus on to the next component instead of to the next cell.
		/// </summary>
		public bool ComponentNavigation
		{
			get { return this.StandardTab; }
			set { this.StandardTab = value; }
		}

		/// <summary>
		/// Dragging with the left button held does not extend the selection.
		/// </summary>
		public bool SuppressDragSelection
		{
			get { return this.bSuppressDragSelection; }
			set { this.bSuppressDragSelection = value; }
		}

		/// <summary>
		/// The row headers show the row numbers, counted from 1.
		/// </summary>
		public bool RowHeaderNumbering
		{
			get { return this.bRowHeaderNumbering; }
			set
			{
				this.bRowHeaderNumbering = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Every second row is shaded.
		/// </summary>
		public bool AlternateRowsStyle
		{
			get { return this.bAlternateRowsStyle; }
			set
			{
				this.bAlternateRowsStyle = value;
				this.AlternatingRowsDefaultCellStyle.BackColor = value ? SystemColors.ControlLight : Color.Empty;
			}
		}

		/// <summary>
		/// Rows may be dragged out of the grid; the owner's drag handlers read it.
		/// </summary>
		public bool EnableDragDrop { get; set; }

		/// <summary>
		/// Until the matching resumeDelegates, the grid raises no SelectionChanged or
		/// CurrentCellChanged, so bulk loads and programmatic selection reach no handler.
		/// </summary>
		public void suspendDelegates()
		{
			this.iSuspended++;
		}

		public void resumeDelegates()
		{
			if (this.iSuspended > 0)
				this.iSuspended--;
		}

		/// <summary>
		/// Shows every column again in its own order; parseXml then applies the schema.
		/// </summary>
		public void resetColumns()
		{
			foreach (DataGridViewColumn column in this.Columns)
			{
				column.Visible = true;
				column.DisplayIndex = column.Index;
			}
		}

		/// <summary>
		/// Takes the table element's own settings: "rownumbers" numbers the row headers. The
		/// columns are left to the caller.
		/// </summary>
		public void parseTableXml(XmlElement table)
		{
			if (table.HasAttribute("rownumbers"))
				this.RowHeaderNumbering = table.GetAttribute("rownumbers").Equals("true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Builds or updates one grid column per schema column, found by name: its caption, width,
		/// display index, visibility, auto-size mode and read-only state; Choice, Boolean and
		/// DropList columns become combo columns listing the choice names, hyperlink columns become
		/// link columns.
		/// </summary>
		public void parseXml(XmlElement table)
		{
			if (table == null)
				return;

			XmlNodeList columns = table.SelectNodes("column");
			foreach (XmlElement xml_col in columns)
			{
				string name = xml_col.GetAttribute("name");
				string type = xml_col.GetAttribute("type");
				DataGridViewColumn column = this.Columns[name];
				bool is_combo = type == "Choice" || type == "Boolean" || type == "DropList";
				bool is_link = !is_combo && xml_col.GetAttribute("hyperlink") == "true";

				if (column == null || (is_combo && !(column is DataGridViewComboBoxColumn)) || (is_link && !(column is DataGridViewLinkColumn)))
				{
					DataGridViewColumn new_column;
					if (is_combo)
					{
						DataGridViewComboBoxColumn combo = new DataGridViewComboBoxColumn();
						XmlNodeList choices = xml_col.SelectNodes("choice");
						string[] names = new string[choices.Count];
						for (int i = 0; i < names.Length; i++)
							names[i] = ((XmlElement)choices[i]).GetAttribute("name");
						combo.DataSource = names;
						combo.ValueType = typeof(string);
						new_column = combo;
					}
					else if (is_link)
						new_column = new DataGridViewLinkColumn();
					else
						new_column = new DataGridViewTextBoxColumn();
					new_column.Name = name;
					new_column.DataPropertyName = name;
					this.replaceColumn(column, new_column);
					column = new_column;
				}

				string caption = xml_col.GetAttribute("caption");
				if (caption != string.Empty)
					column.HeaderText = caption;
				if (int.TryParse(xml_col.GetAttribute("width"), out int width) && width > 0)
					column.Width = width;
				column.ReadOnly = xml_col.GetAttribute("readonly").Equals("true", StringComparison.OrdinalIgnoreCase);
				if (xml_col.HasAttribute("visible"))
					column.Visible = !xml_col.GetAttribute("visible").Equals("false", StringComparison.OrdinalIgnoreCase);
				if (Enum.TryParse(xml_col.GetAttribute("autosizemode"), true, out DataGridViewAutoSizeColumnMode mode))
					column.AutoSizeMode = mode;
			}

			// Display indexes are set once every column is in place, so each one is in range.
			foreach (XmlElement xml_col in columns)
			{
				DataGridViewColumn column = this.Columns[xml_col.GetAttribute("name")];
				if (int.TryParse(xml_col.GetAttribute("displayindex"), out int index) && index >= 0 && index < this.Columns.Count)
					column.DisplayIndex = index;
			}
		}

		/// <summary>
		/// A table named after the schema's table, with a column per schema column: Integer and Real
		/// columns hold numbers, the others text.
		/// </summary>
		public DataTable createDataTable(XmlElement table)
		{
			if (table == null)
				return null;

			DataTable data = new DataTable(table.GetAttribute("name"));
			foreach (XmlElement xml_col in table.SelectNodes("column"))
			{
				string type = xml_col.GetAttribute("type");
				Type data_type = type == "Integer" ? typeof(int) : type == "Real" ? typeof(double) : typeof(string);
				DataColumn column = data.Columns.Add(xml_col.GetAttribute("name"), data_type);
				string caption = xml_col.GetAttribute("caption");
				if (caption != string.Empty)
					column.Caption = caption;
			}
			return data;
		}

		/// <summary>
		/// Puts a link column in the place of the given column, with its name, header, binding and
		/// width.
		/// </summary>
		public DataGridViewLinkColumn convertToLinkColumn(DataGridViewColumn column)
		{
			DataGridViewLinkColumn link = new DataGridViewLinkColumn();
			link.Name = column.Name;
			link.HeaderText = column.HeaderText;
			link.DataPropertyName = column.DataPropertyName;
			link.ToolTipText = column.ToolTipText;
			link.Width = column.Width;
			this.replaceColumn(column, link);
			return link;
		}

		/// <summary>
		/// Freezes the band, so it stays in view while the grid scrolls.
		/// </summary>
		public void freezeBand(DataGridViewBand band)
		{
			band.Frozen = true;
		}

		private void replaceColumn(DataGridViewColumn old_column, DataGridViewColumn new_column)
		{
			if (old_column == null)
			{
				this.Columns.Add(new_column);
				return;
			}
			int index = old_column.Index;
			this.Columns.RemoveAt(index);
			this.Columns.Insert(index, new_column);
		}

		private MouseEventHandler dragMoveHandlers;

		/// <summary>
		/// The MouseMove handlers also run for the left-button moves that do not extend the
		/// selection, so an owner can start dragging a row.
		/// </summary>
		public new event MouseEventHandler MouseMove
		{
			add { base.MouseMove += value; this.dragMoveHandlers += value; }
			remove { base.MouseMove -= value; this.dragMoveHandlers -= value; }
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.bSuppressDragSelection && e.Button == MouseButtons.Left)
			{
				this.dragMoveHandlers?.Invoke(this, e);
				return;
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// A right-click on a cell or header asks CellContextMenuStripNeeded for its menu and shows
		/// the one the handler gives. Only under Mono, whose grid raises no such event; .NET
		/// Framework raises it itself.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Right || Type.GetType("Mono.Runtime") == null)
				return;
			HitTestInfo hit = this.HitTest(e.X, e.Y);
			if (hit.Type != DataGridViewHitTestType.None)
			{
				DataGridViewCellContextMenuStripNeededEventArgs args = new DataGridViewCellContextMenuStripNeededEventArgs(hit.ColumnIndex, hit.RowIndex);
				this.OnCellContextMenuStripNeeded(args);
				args.ContextMenuStrip?.Show(this, e.Location);
			}
		}

		protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
		{
			base.OnRowPostPaint(e);
			if (this.bRowHeaderNumbering && this.RowHeadersVisible)
			{
				Rectangle header = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, this.RowHeadersWidth, e.RowBounds.Height);
				TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), this.RowHeadersDefaultCellStyle.Font ?? this.Font, header,
					this.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
			}
		}

		protected override void OnSelectionChanged(EventArgs e)
		{
			if (this.iSuspended == 0)
				base.OnSelectionChanged(e);
		}

		protected override void OnCurrentCellChanged(EventArgs e)
		{
			if (this.iSuspended == 0)
				base.OnCurrentCellChanged(e);
		}
	}
}
