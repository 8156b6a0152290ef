/*
 * Fills a shown property view dialog with one layer, port, parameter, computation and failure,
 * then checks its grids, tab switching, drawn tab captions, CSV saving and clipboard copying.
 * Saving opens a modal file dialog and message boxes, which UserActions timers answer while
 * PerformClick waits; the file goes to a unique temporary path deleted at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PropertyViewer;
using Xunit;
using static UserActions;

public class ViewerTests
{
    /// <summary>
    /// The dialog is shown before rows are added and events are pumped after; the Parameters tab is
    /// the one shown at first.
    /// </summary>
    static PropertyViewDialog Filled()
    {
        var dlg = new PropertyViewDialog();
        dlg.Show();
        dlg.AddLayer(1, "Mode == 2", true);
        dlg.AddPort("In", "", "1", "Real", "3", false);
        dlg.AddParameter("Kp", "Gain", "Real", "pu", "0", "10", "", "2.5", true);
        dlg.AddComputation("Tc", "Kp*2", "Real", "5");
        dlg.AddFailure(4, "divide by zero, line 12");
        Application.DoEvents();
        return dlg;
    }

    /// <summary>
    /// Searches the items of every tool strip in the dialog by control name.
    /// </summary>
    static ToolStripItem Item(PropertyViewDialog dlg, string name) =>
        All(dlg).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.Name == name);

    [Fact]
    public void AddCallsFillTheirTabsAndTabsSwitchTheGrid()
    {
        using (var dlg = Filled())
        {
            // Each grid's Tag names its tab and keys the dictionary; two grids with the same Tag
            // would make ToDictionary throw.
            var grids = All(dlg).OfType<DataGridView>().ToDictionary(g => (string)g.Tag);
            Assert.Equal(new[] { "Computations", "Failures", "Layers", "Parameters", "Ports" }, grids.Keys.OrderBy(k => k));
            // The count leaves out the new-entry row an editable grid keeps at its bottom.
            Assert.All(grids.Values, g => Assert.Equal(1, g.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow)));
            Assert.Equal("Gain", grids["Parameters"].Rows[0].Cells[1].Value);
            Assert.Equal("divide by zero, line 12", grids["Failures"].Rows[0].Cells[1].Value);

            Item(dlg, "tbPorts").PerformClick();
            Assert.True(grids["Ports"].Visible);
            Assert.False(grids["Parameters"].Visible);

            // Each tab shows its caption: dark text pixels within its own bounds.
            ToolStrip tabs = Item(dlg, "tbPorts").Owner;
            // The strip is drawn to a bitmap, and a tab passes if any pixel inside its bounds has
            // brightness below 0.3.
            using (var shot = new Bitmap(tabs.Width, tabs.Height))
            {
                tabs.DrawToBitmap(shot, new Rectangle(Point.Empty, tabs.Size));
                foreach (ToolStripTab tab in tabs.Items.OfType<ToolStripTab>())
                    Assert.Contains(Enumerable.Range(tab.Bounds.Left, tab.Width).SelectMany(x => Enumerable.Range(tab.Bounds.Top, tab.Height).Select(y => shot.GetPixel(x, y))),
                                    c => c.GetBrightness() < 0.3);
            }
        }
    }

    [Fact]
    public void SaveWritesTheHeaderAndTheRowsOfTheShownTab()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
        using (var dlg = Filled())
        {
            NeedSaveInfoEventArgs info = null;
            // The handler keeps the event args for the checks and supplies a two-line header,
            // written as two lines above the column names.
            dlg.NeedSaveInfo += (s, e) => { info = e; e.Header = "Component: Pump\nSaved"; };
            bool help = false;
            dlg.Help += (s, e) => help = true;

            // Answer types the path into the next modal file dialog and presses Save while
            // PerformClick is still waiting on it.
            using (Answer(path, "Save"))
                Item(dlg, "btnSave").PerformClick();

            Assert.True(info.CSV);
            Assert.Equal("Parameters", info.CurrentGrid);
            string[] lines = File.ReadAllLines(path);
            // Expected lines: the header, the column names with a trailing comma, two empty lines,
            // then the parameter row, where AddParameter's final true shows as *.
            Assert.Equal(new[] { "Component: Pump", "Saved", "NAME,CAPTION,TYPE,UNIT,MINIMUM,MAXIMUM,DATA,VALUE,F,", "", "",
                                 "Kp,Gain,Real,pu,0,10,,2.5,*," }, lines);

            Item(dlg, "btnHelp").PerformClick();
            Assert.True(help);

            // A trace over several lines stays one CSV field.
            var boxes = new List<string>();
            // This failure's text contains a newline, so the field has to be quoted to stay one
            // field.
            dlg.AddFailure(5, "line 1\nline 2");
            Item(dlg, "tbFail").PerformClick();
            using (Answer(path, "Save"))
            using (AnswerBoxes(DialogResult.OK, boxes))
                Item(dlg, "btnSave").PerformClick();
            Assert.Contains("5,\"line 1\nline 2\",", File.ReadAllText(path));

            // A file that cannot be written is reported, after the question whether to replace it.
            boxes.Clear();
            // Holding the file open with FileShare.None makes the write fail; both boxes are
            // answered OK and both captions are kept.
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            using (Answer(path, "Save"))
            using (AnswerBoxes(DialogResult.OK, boxes))
                Item(dlg, "btnSave").PerformClick();
            Assert.Equal(2, boxes.Count);
        }
        // Runs once the dialog is disposed and the stream above has been closed.
        File.Delete(path);
    }

    [Fact]
    public void CopyPutsTheSelectedRowsOnTheClipboard()
    {
        using (var dlg = Filled())
        {
            var grid = All(dlg).OfType<DataGridView>().Single(g => g.Visible);
            grid.Rows[0].Selected = true;
            // The first item of the grid's context menu copies the selected row.
            grid.ContextMenuStrip.Items[0].PerformClick();
            Assert.Contains("Gain", Clipboard.GetText());
        }
    }
}
