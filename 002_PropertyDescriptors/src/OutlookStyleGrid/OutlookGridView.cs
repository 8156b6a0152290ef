using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace OutlookStyleGrid
{
	/// <summary>
	/// DataGridView whose rows, once sorted, are grouped by the sorted value under header rows
	/// that expand and collapse. Each data row carries its XML element in its Tag.
	/// </summary>
	public class OutlookGridView : DataGridView
	{
		public enum GridType { GRID_TYPE_MESSAGE_TABLE }

		/// <summary>
		/// Which message kinds the owner shows; it builds rows only for these.
		/// </summary>
		public bool bShowError = true;
		public bool bShowWarning = true;
		public bool bShowNormal = true;

		/// <summary>
		/// Messages counted by kind, hidden ones included.
		/// </summary>
		public int iErrors;
		public int iWarnings;
		public int iMessages;

		/// <summary>
		/// Collapsed state of the groups by value, kept while rows are rebuilt; message kinds keep
		/// theirs in MessageTableCtrl.
		/// </summary>
		private static readonly Dictionary<string, bool> oCollapsed = new Dictionary<string, bool>();

		private GridType eGridType;

		public OutlookGridView()
		{
			this.GroupTemplate = new OutlookGridViewGroup();
		}

		public IOutlookGridViewGroup GroupTemplate { get; set; }

		public Image CollapseIcon { get; set; }

		public Image ExpandIcon { get; set; }

		public void setGridType(GridType type)
		{
			this.eGridType = type;
		}

		/// <summary>
		/// Called before the owner rebuilds the rows; the collapsed groups are kept, so a rebuilt
		/// grouping keeps them collapsed.
		/// </summary>
		public static void clear()
		{
		}

		/// <summary>
		/// Sorts the data rows by the column, then puts a header row above each run of rows with
		/// the same value; the header shows the group column's caption and the value.
		/// </summary>
		public override void Sort(DataGridViewColumn column, ListSortDirection direction)
		{
			ArrayList rows = new ArrayList();
			foreach (DataGridViewRow row in this.Rows)
			{
				OutlookGridViewRow data = row as OutlookGridViewRow;
				if (data != null && !data.IsGroupRow)
					rows.Add(data);
			}
			rows.Sort(new OutlookGridViewRowComparer(column.Index, direction));

			List<DataGridViewRow> grouped = new List<DataGridViewRow>();
			IOutlookGridViewGroup group = null;
			foreach (OutlookGridViewRow row in rows)
			{
				object value = row.Cells[column.Index].Value;
				if (group == null || !object.Equals(group.Value, value))
				{
					group = (IOutlookGridViewGroup)this.GroupTemplate.Clone();
					group.Value = value;
					group.ItemCount = 0;
					group.Text = string.Format("{0}: {1}", this.GroupTemplate.Column?.HeaderText ?? column.HeaderText, value);
					group.Collapsed = this.isCollapsed(value);
					OutlookGridViewRow header = new OutlookGridViewRow { IsGroupRow = true, Group = group };
					header.CreateCells(this);
					header.Height = group.Height;
					grouped.Add(header);
				}
				group.ItemCount++;
				row.Group = group;
				grouped.Add(row);
			}
			this.Rows.Clear();
			this.Rows.AddRange(grouped.ToArray());
			foreach (DataGridViewRow row in this.Rows)
				this.showRow((OutlookGridViewRow)row);
		}

		public XmlElement getXmlElement(int row)
		{
			return (row >= 0 && row < this.Rows.Count) ? this.Rows[row].Tag as XmlElement : null;
		}

		/// <summary>
		/// Scrolls the row into view; -1 means the last row.
		/// </summary>
		public void scrollTo(int row)
		{
			int index = (row < 0) ? this.Rows.Count - 1 : row;
			if (index >= 0 && index < this.Rows.Count && this.Rows[index].Visible)
				this.FirstDisplayedScrollingRowIndex = index;
		}

		public void ExpandAll()
		{
			this.setAllCollapsed(false);
		}

		public void CollapseAll()
		{
			this.setAllCollapsed(true);
		}

		private void setAllCollapsed(bool collapsed)
		{
			foreach (DataGridViewRow row in this.Rows)
			{
				OutlookGridViewRow header = row as OutlookGridViewRow;
				if (header != null && header.IsGroupRow)
					this.setCollapsed(header.Group, collapsed);
			}
			foreach (DataGridViewRow row in this.Rows)
				this.showRow(row as OutlookGridViewRow);
		}

		private bool isCollapsed(object value)
		{
			string key = Convert.ToString(value);
			if (this.eGridType == GridType.GRID_TYPE_MESSAGE_TABLE && MessageTableCtrl.getCollapsedState(key))
				return true;
			return oCollapsed.TryGetValue(key, out bool collapsed) && collapsed;
		}

		private void setCollapsed(IOutlookGridViewGroup group, bool collapsed)
		{
			string key = Convert.ToString(group.Value);
			group.Collapsed = collapsed;
			oCollapsed[key] = collapsed;
			if (this.eGridType == GridType.GRID_TYPE_MESSAGE_TABLE)
				MessageTableCtrl.setCollapsedState(key, collapsed);
		}

		/// <summary>
		/// Data rows of a collapsed group are hidden; header rows always show.
		/// </summary>
		private void showRow(OutlookGridViewRow row)
		{
			if (row != null && !row.IsGroupRow && row.Group != null)
				row.Visible = !row.Group.Collapsed;
		}

		/// <summary>
		/// A click on a header row expands or collapses its group.
		/// </summary>
		protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
		{
			OutlookGridViewRow header = (e.RowIndex >= 0) ? this.Rows[e.RowIndex] as OutlookGridViewRow : null;
			if (header != null && header.IsGroupRow)
			{
				this.setCollapsed(header.Group, !header.Group.Collapsed);
				foreach (DataGridViewRow row in this.Rows)
				{
					OutlookGridViewRow data = row as OutlookGridViewRow;
					if (data != null && data.Group == header.Group)
						this.showRow(data);
				}
				return;
			}
			base.OnCellMouseDown(e);
		}

		/// <summary>
		/// A header row is drawn across the grid: the expand or collapse icon, then the group text
		/// and its row count.
		/// </summary>
		protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
		{
			OutlookGridViewRow header = this.Rows[e.RowIndex] as OutlookGridViewRow;
			if (header == null || !header.IsGroupRow)
			{
				base.OnRowPrePaint(e);
				return;
			}
			Rectangle bounds = e.RowBounds;
			e.Graphics.FillRectangle(SystemBrushes.ControlLight, bounds);
			Image icon = header.Group.Collapsed ? this.ExpandIcon : this.CollapseIcon;
			int x = bounds.Left + 4;
			if (icon != null)
			{
				e.Graphics.DrawImage(icon, x, bounds.Top + (bounds.Height - icon.Height) / 2);
				x += icon.Width + 4;
			}
			string text = string.Format("{0} ({1})", header.Group.Text, header.Group.ItemCount);
			TextRenderer.DrawText(e.Graphics, text, this.Font, new Rectangle(x, bounds.Top, bounds.Right - x, bounds.Height),
				SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
			e.Handled = true;
		}
	}
}
