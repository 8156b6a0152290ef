using System.ComponentModel;
using System;
using System.Windows.Forms;

namespace OutlookStyleGrid
{
	/// <summary>
	/// Base interface for an Outlook grid view group.
	/// </summary>
	public interface IOutlookGridViewGroup : IComparable, ICloneable
	{
		/// <summary>
		/// Text or caption for the group header
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// Description or help-text for the group header
		/// </summary>
		string Desc { get; set; }

		/// <summary>
		/// The value being grouped by
		/// </summary>
		object Value { get; set; }

		/// <summary>
		/// Boolean value indicating that the group is collapsed.
		/// </summary>
		bool Collapsed { get; set; }

		/// <summary>
		/// The column that the group belongs to.
		/// </summary>
		DataGridViewColumn Column { get; set; }

		/// <summary>
		/// Number of items belonging to this group.
		/// </summary>
		int ItemCount { get; set; }

		/// <summary>
		/// Height of header (if there is a header above the group)
		/// </summary>
		int Height { get; set; }
	}
}
