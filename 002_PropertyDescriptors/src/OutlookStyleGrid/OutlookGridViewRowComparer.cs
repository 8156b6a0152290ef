using System;
using System.Collections;
using System.ComponentModel;


namespace OutlookStyleGrid
{

public class ViewOptionChangedEventArgs : EventArgs
{
    public ViewOptionChangedEventArgs(bool state)
    {
        OptionChanged = state;
    }

    public bool OptionChanged { get; protected set; }
}


/// <summary>
/// A variation of DataGridViewRowComparer.
/// Allows sorting of OutlookGridViewRow instead of DataGridRow.
///
/// </summary>
internal class OutlookGridViewRowComparer : IComparer
{
    private ListSortDirection direction;
    private int columnIndex;

    public OutlookGridViewRowComparer(int columnIndex, ListSortDirection direction)
    {
        this.columnIndex = columnIndex;
        this.direction = direction;
    }

    public int Compare(object x, object y)
    {
        OutlookGridViewRow row1 = (OutlookGridViewRow)x;
        OutlookGridViewRow row2 = (OutlookGridViewRow)y;

        // Values compare as culture-sensitive text, so "10" sorts before "9"; a cell whose Value
        // is null compares as empty text.
        int result = string.Compare(
            Convert.ToString(row1.Cells[columnIndex].Value),
            Convert.ToString(row2.Cells[columnIndex].Value));

        // Descending just negates the ascending result, so rows that compare equal stay equal
        // either way.
        return direction == ListSortDirection.Ascending ? result : -result;
    }
}
}
