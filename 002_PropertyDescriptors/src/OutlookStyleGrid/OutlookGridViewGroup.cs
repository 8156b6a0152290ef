using System;
using System.Windows.Forms;

namespace OutlookStyleGrid
{
	/// <summary>
	/// A group of rows that share one value of the sorted column; the grid's GroupTemplate is
	/// cloned for each group.
	/// </summary>
	public class OutlookGridViewGroup : IOutlookGridViewGroup
	{
		public string Text { get; set; }
		public string Desc { get; set; }
		public object Value { get; set; }
		public bool Collapsed { get; set; }
		public DataGridViewColumn Column { get; set; }
		public int ItemCount { get; set; }
		public int Height { get; set; } = 22;

		/// <summary>
		/// Groups order by the text of their values.
		/// </summary>
		public int CompareTo(object obj)
		{
			return string.Compare(Convert.ToString(this.Value), Convert.ToString((obj as IOutlookGridViewGroup)?.Value));
		}

		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
