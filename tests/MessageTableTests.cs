/*
 * Drives the message table control as a user would: a document of four messages is loaded into the
 * control on a shown form, and the rows, the per-status counter buttons, clipboard copying, status
 * filtering, grouped sorting and collapsing are checked. The Shown helper hands back the control
 * together with the document and host form; each fact disposes the form. The document is kept so
 * that a fact can append a message to it and see the table pick it up without a reload. Protected
 * mouse handlers are reached through UserActions.Raise.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using OutlookStyleGrid;
using Xunit;
using static UserActions;

public class MessageTableTests
{
    /// <summary>
    /// Two errors, one warning and one normal message; the first and last name an element in a
    /// child carrying name, link and scope, the other two have no child, and each message's text
    /// sits in a CDATA section.
    /// </summary>
    const string Messages = "<p name='P1'><messagelist>" +
        "<message status='error' groupid='2'><User name='R1' link='77' scope='Main'/><![CDATA[Bad value]]></message>" +
        "<message status='warning' groupid='1'><![CDATA[Check units]]></message>" +
        "<message status='normal' groupid='1'><![CDATA[Started]]></message>" +
        "<message status='error' groupid='3'><Wire name='W1' link='12' scope='Sub'/><![CDATA[Open wire]]></message>" +
        "</messagelist></p>";

    /// <summary>
    /// The form is shown before the load and events are pumped after it, so the grid has its window
    /// and layout before it is read.
    /// </summary>
    static MessageTableCtrl Shown(out XmlDocument doc, out Form host)
    {
        doc = new XmlDocument();
        doc.LoadXml(Messages);
        host = new Form();
        var table = new MessageTableCtrl();
        host.Controls.Add(table);
        host.Show();
        table.loadMessageTable(doc);
        Application.DoEvents();
        return table;
    }

    /// <summary>
    /// Reads one named column from visible rows only, so filtered or collapsed rows drop out;
    /// Convert.ToString turns a null cell into empty text.
    /// </summary>
    static string[] Column(MessageTableCtrl table, string name) =>
        table.getDataGridView().Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => System.Convert.ToString(r.Cells[name].Value)).ToArray();

    /// <summary>
    /// Matches a toolbar button by the end of its text, because the count in front changes; Single
    /// fails if the suffix matches no button or several.
    /// </summary>
    static ToolStripButton Button(MessageTableCtrl table, string suffix) =>
        table.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().Single(b => b.Text.EndsWith(suffix));

    /// <summary>Presses the mouse on an item of the grid's context menu, which its items act on.</summary>
    static void MenuDown(MessageTableCtrl table, string text) =>
        Raise(table.getDataGridView().ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text), "OnMouseDown",
              new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

    [Fact]
    public void MessagesBecomeRowsWithCountsAndTheirElements()
    {
        var table = Shown(out var doc, out var host);
        using (host)
        {
            // Rows follow document order, and the description is the message's CDATA text.
            Assert.Equal(new[] { "Bad value", "Check units", "Started", "Open wire" }, Column(table, "Description"));
            // Messages without a child element leave the component and id cells empty.
            Assert.Equal(new[] { "R1", "", "", "W1" }, Column(table, "Component"));
            Assert.Equal(new[] { "77", "", "", "12" }, Column(table, "Id"));
            // The plural is used only when the count is not one: 2 Errors, but 1 Warning and 1
            // Message.
            Assert.Equal("2 Errors", Button(table, "Errors").Text);
            Assert.Equal("1 Warning", Button(table, "Warning").Text);
            Assert.Equal("1 Message", Button(table, "Message").Text);
            // getXmlElement maps a row index back to its message element.
            Assert.Equal("message", table.getXmlElement(3).Name);
            Assert.Equal("Open wire", table.getXmlElement(3).InnerText);
            // Column widths are only required to fall within a range, not to match exact values.
            Assert.InRange(table.getDataGridView().Columns["Component"].Width, 60, 200);
            Assert.InRange(table.getDataGridView().Columns["Namespace"].Width, 60, 200);

            var grid = table.getDataGridView();
            grid.ClearSelection();
            grid.Rows[3].Selected = true;
            Clipboard.Clear();
            // With only row 3 selected, Copy Selected copies just that row, so Started from row 2
            // is absent.
            MenuDown(table, "Copy Selected");
            Assert.Contains("Open wire", Clipboard.GetText());
            Assert.DoesNotContain("Started", Clipboard.GetText());
            grid.ClearSelection();
            Clipboard.Clear();
            // Copy with no selection still copies, and the result includes the unselected Started.
            MenuDown(table, "Copy");
            Assert.Contains("Started", Clipboard.GetText());
        }
    }

    [Fact]
    public void StatusButtonsFilterAndNewMessagesAreAppended()
    {
        var table = Shown(out var doc, out var host);
        using (host)
        {
            // The Errors button hides both error rows, yet its text still counts them, so counts
            // ignore the filter.
            Button(table, "Errors").PerformClick();
            Assert.Equal(new[] { "warning", "normal" }, Column(table, "Status"));
            Assert.Equal("2 Errors", Button(table, "Errors").Text);

            // A warning appended straight to the messagelist appears as the last shown row and
            // raises the warning count to 2, without another load.
            var added = doc.CreateElement("message");
            added.SetAttribute("status", "warning");
            added.AppendChild(doc.CreateCDataSection("Late"));
            doc.SelectSingleNode("//messagelist").AppendChild(added);
            Assert.Equal(new[] { "Check units", "Started", "Late" }, Column(table, "Description"));
            Assert.Equal("2 Warnings", Button(table, "Warnings").Text);
            // With errors filtered out, index 2 is the third row shown, which is the appended
            // element itself.
            Assert.Same(added, table.getXmlElement(2));
        }
    }

    [Fact]
    public void SortingGroupsRowsByKindAndGroupsCollapse()
    {
        var table = Shown(out var doc, out var host);
        using (host)
        {
            // Called on the class rather than on this table, before sorting, so the groups are
            // built expanded.
            MessageTableCtrl.setAllMessageTypeCollapsed(false);
            // Sorting groups by status, errors first: a group row before error (2 messages),
            // normal (1) and warning (1), seven rows in all.
            table.applyDefaultSort(true);
            var rows = table.getDataGridView().Rows.Cast<OutlookGridViewRow>().ToList();
            Assert.Equal(new[] { true, false, false, true, false, true, false }, rows.Select(r => r.IsGroupRow));
            Assert.Equal(new[] { "error", "normal", "warning" }, rows.Where(r => r.IsGroupRow).Select(r => r.Group.Value));
            Assert.Equal(2, rows[0].Group.ItemCount);

            var grid = (OutlookGridView)table.getDataGridView();
            // Collapsing hides every message row; the group rows left show empty descriptions and
            // the expanded-types text becomes empty.
            grid.CollapseAll();
            Assert.All(Column(table, "Description"), d => Assert.Equal("", d));
            Assert.Equal("", table.getExpandedMessageTypes());
            grid.ExpandAll();
            // Within a group the messages keep document order: Bad value before Open wire.
            Assert.Equal(new[] { "Bad value", "Open wire", "Started", "Check units" }, Column(table, "Description").Where(d => d != ""));

            // A message appended while grouped goes into its own group.
            var added = doc.CreateElement("message");
            added.SetAttribute("status", "error");
            added.AppendChild(doc.CreateCDataSection("Late"));
            // The appended error lands at the end of the error group, before Started, not at the
            // end of the grid.
            doc.SelectSingleNode("//messagelist").AppendChild(added);
            Assert.Equal(new[] { "Bad value", "Open wire", "Late", "Started", "Check units" }, Column(table, "Description").Where(d => d != ""));

            // A collapsed component group stays collapsed when a status filter rebuilds the rows.
            // A cell without a value sorts as empty text.
            grid.Rows.Cast<OutlookGridViewRow>().First(r => !r.IsGroupRow && (string)r.Cells["Component"].Value == "").Cells["Component"].Value = null;
            // A header click with row index -1 regroups the rows by component.
            Raise(grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(grid.Columns["Component"].Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            int w1 = grid.Rows.Cast<OutlookGridViewRow>().ToList().FindIndex(r => r.IsGroupRow && (string)r.Group.Value == "W1");
            // A mouse down on the W1 group row collapses that group, hiding Open wire.
            Raise(grid, "OnCellMouseDown", new DataGridViewCellMouseEventArgs(0, w1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            Assert.DoesNotContain("Open wire", Column(table, "Description"));
            // The warning filter rebuilds the rows; W1 stays collapsed while Bad value, in another
            // group, still shows.
            Button(table, "Warning").PerformClick();
            Assert.DoesNotContain("Open wire", Column(table, "Description"));
            Assert.Contains("Bad value", Column(table, "Description"));
        }
    }
}
