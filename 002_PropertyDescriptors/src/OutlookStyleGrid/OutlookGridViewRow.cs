using System.Windows.Forms;

namespace OutlookStyleGrid
{
	/// <summary>
	/// A row of an OutlookGridView: a data row that belongs to a group, or the header row of that
	/// group.
	/// </summary>
	public class OutlookGridViewRow : DataGridViewRow
	{
		public OutlookGridViewRow()
		{
		}

		/// <summary>
		/// The group the row belongs to, or heads; null until the grid is grouped.
		/// </summary>
		public IOutlookGridViewGroup Group { get; set; }

		public bool IsGroupRow { get; set; }
	}
}
