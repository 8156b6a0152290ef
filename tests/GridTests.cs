/*
 * Drives the grid controls through WinForms events: each test hosts a control in a shown form,
 * feeds it an XML schema, a DataTable or a DataSet, then clicks, types and picks menu items by
 * their text. A cell edit reaches the table only once the cell is left, so checks move the current
 * cell or raise a mouse-leave first. Modal loops, such as the drag and the delete prompt, are
 * ended from a thread or a timer, because the test is blocked inside them.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using System.Xml;
using XmlTable;
using Xunit;
using static UserActions;

public class GridTests
{
    /// <summary>
    /// Parses a string and returns its root element, so tests can pass XML fragments straight to
    /// the grids.
    /// </summary>
    static XmlElement Xml(string xml)
    {
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc.DocumentElement;
    }

    static T Shown<T>(T control, out Form host) where T : Control
    {
        // Showing the form and running pending messages gives the control a handle and a layout;
        // cell display rectangles used by the clicks are empty until then.
        host = new Form();
        host.Controls.Add(control);
        host.Show();
        Application.DoEvents();
        return control;
    }

    /// <summary>
    /// Replaces the grid's cell-changed handler with a counter, so a test can count how often it
    /// runs.
    /// </summary>
    class ChangeReportingGrid : XmlDataGrid
    {
        public int Changes;
        protected override void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e) => Changes++;
    }

    /// <summary>
    /// A right-click on a cell, or on a header with -1 for its index: gives the menu the grid's
    /// handler chose, which must be open, and closes it.
    /// </summary>
    static ContextMenuStrip RightClick(DataGridView view, int column, int row)
    {
        ContextMenuStrip given = null;
        // Catches the menu the grid hands out while the click is handled; it is removed again so
        // later calls start with no stale handler.
        DataGridViewCellContextMenuStripNeededEventHandler seen = (s, e) => given = e.ContextMenuStrip;
        view.CellContextMenuStripNeeded += seen;
        // The click point lies 5 pixels inside the cell's displayed area, so it hits that cell or
        // header rather than a border.
        Rectangle cell = view.GetCellDisplayRectangle(column, row, false);
        var click = new MouseEventArgs(MouseButtons.Right, 1, cell.X + 5, cell.Y + 5, 0);
        Raise(view, "OnMouseDown", click);
        Raise(view, "OnMouseUp", click);
        view.CellContextMenuStripNeeded -= seen;
        Assert.True(given.Visible);
        given.Close();
        return given;
    }

    [Fact]
    public void ColumnsAreBuiltFromAParameterForm()
    {
        // The last choice has no '=', so its whole text becomes the item, while '1 = Fast' shows
        // only the part after the '='.
        var form = Xml("<form name='Pumps'><category><parameter name='Id' type='Text' desc='Ident'/>" +
                       "<parameter name='Kind' type='Choice' desc='Kind'><choice>1 = Fast</choice><choice>2 = Slow</choice><choice>3</choice></parameter></category></form>");
        var grid = Shown(new ChangeReportingGrid(), out var host);
        using (host)
        {
            // The columns are made from the schema built out of the form, so these two calls go in
            // this order.
            XmlElement schema = grid.createSchemaFromForm(form);
            grid.createColumnsFromSchema(schema);
            var columns = grid.dataGridView1.Columns;
            Assert.Equal(new[] { "Ident", "Kind" }, columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            var kind = Assert.IsType<DataGridViewComboBoxColumn>(columns["Kind"]);
            Assert.Equal(new[] { "Fast", "Slow", "3" }, (string[])kind.DataSource);
            Assert.Equal(DataGridViewComboBoxDisplayStyle.Nothing, kind.DisplayStyle);
            // The form gives no width; the test expects 60 for the text column.
            Assert.Equal(60, columns["Id"].Width);
            Assert.True(grid.dataGridView1.RowHeaderNumbering);

            // A value typed and left by the pointer reaches the table and the subclass's hook.
            var table = new DataTable();
            table.Columns.Add("Id");
            table.Columns.Add("Kind");
            table.Rows.Add("P1", "Fast");
            grid.dataGridView1.DataSource = table;
            grid.dataGridView1.CurrentCell = grid.dataGridView1.Rows[0].Cells["Id"];
            grid.dataGridView1.BeginEdit(true);
            grid.dataGridView1.EditingControl.Text = "P9";
            // Leaving the grid with the pointer commits the open edit, once, so the hook counts
            // one change.
            Raise(grid.dataGridView1, "OnMouseLeave", EventArgs.Empty);
            Assert.Equal("P9", table.Rows[0]["Id"]);
            Assert.Equal(1, grid.Changes);
            Assert.Same(grid.contextMenuStrip1, RightClick(grid.dataGridView1, 1, 0));
        }
    }

    /// <summary>
    /// Volts is placed first by displayindex and is read-only; Note has no caption and is hidden
    /// and stretched.
    /// </summary>
    const string Schema = "<form><table name='Bus'><column name='Name' caption='Bus name' type='Text' width='80' displayindex='1'/>" +
                          "<column name='Volts' caption='kV' type='Real' width='50' displayindex='0' readonly='true'/>" +
                          "<column name='Note' type='Text' visible='false' autosizemode='fill'/></table></form>";

    [Fact]
    public void DataTableIsLoadedEditedAndARowDeleted()
    {
        var grid = Shown(new BaseDataGrid(), out var host);
        using (host)
        {
            // The table is made from the whole form, while readSchema takes only its table element
            // to set the columns' looks.
            grid.createDataTable(Xml(Schema));
            DataTable table = grid.getTable();
            Assert.Equal("Bus", table.TableName);
            Assert.Equal(typeof(double), table.Columns["Volts"].DataType);
            table.Rows.Add("B1", 11.0);
            table.Rows.Add("B2", 33.0);
            table.Rows.Add("B3", 132.0);
            grid.readSchema((XmlElement)Xml(Schema).FirstChild);
            grid.loadTable(table);

            var view = grid.dataGridView1;
            Assert.Equal("Bus name", view.Columns["Name"].HeaderText);
            Assert.Equal(80, view.Columns["Name"].Width);
            Assert.True(view.Columns["Volts"].ReadOnly);
            Assert.False(view.Columns["Note"].Visible);
            Assert.Equal(DataGridViewAutoSizeColumnMode.Fill, view.Columns["Note"].AutoSizeMode);

            // The menu's items act on the right-clicked cell, and what they write stays once the
            // user leaves the cell.
            Action<int, string> command = (row, text) =>
                RightClick(view, view.Columns["Name"].Index, row).Items.Cast<ToolStripItem>().First(i => i.Text == text).PerformClick();
            // Copy from row 1 and paste into row 0; moving the current cell commits the paste, so
            // row 0 reads B2.
            command(1, "Copy");
            command(0, "Paste");
            view.CurrentCell = view.Rows[1].Cells["Name"];
            Assert.Equal("B2", table.Rows[0]["Name"]);
            // Cut empties the cell at once; the ToString check after leaving holds for DBNull or
            // an empty string.
            command(0, "Cut");
            Assert.Equal(DBNull.Value, table.Rows[0]["Name"]);
            view.CurrentCell = view.Rows[1].Cells["Name"];
            Assert.Equal("", table.Rows[0]["Name"].ToString());

            // A deleted DataRow stays in table.Rows as Deleted, so table and grid indexes part
            // from here; the last grid row is the new-row line, whose value is null.
            command(0, "Delete Row");
            Assert.Equal(DataRowState.Deleted, table.Rows[0].RowState);
            view.CurrentCell = view.Rows[1].Cells["Name"];
            Assert.Equal(new object[] { "B2", "B3", null }, view.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Name"].Value));

            // After the delete, grid row 1 is table row 2.
            Clipboard.SetText("Gamma");
            command(1, "Paste");
            Assert.Equal("Gamma", table.Rows[2]["Name"]);
            Assert.Same(table.Rows[2], grid.getCurrentRow());
            view.CurrentCell = view.Rows[0].Cells["Name"];
            // setCurrentRow maps the DataRow back to its grid row, 1, past the deleted one.
            grid.setCurrentRow(table.Rows[2]);
            Assert.Equal(1, view.CurrentCell.RowIndex);
            // An empty clipboard pastes nothing.
            Clipboard.Clear();
            command(1, "Paste");
            Assert.Equal("Gamma", table.Rows[2]["Name"]);

            // Ctrl+X acts on key-down only: its key-up cuts nothing.
            var keyUp = Message.Create(IntPtr.Zero, 0x101, (IntPtr)(int)(Keys.X | Keys.Control), IntPtr.Zero);
            Raise(grid, "ProcessKeyPreview", keyUp);
            Assert.Equal("Gamma", table.Rows[2]["Name"]);
        }
    }

    [Fact]
    public void TableIsReadFromDataAndItsXsd()
    {
        // A one-row typed table is written out as data and as XSD, then both are parsed into
        // XmlDocuments for loadTable.
        var source = new DataTable("Load");
        source.Columns.Add("P", typeof(double));
        source.Rows.Add(1.5);
        var data = new StringWriter();
        var xsd = new StringWriter();
        source.WriteXml(data);
        source.WriteXmlSchema(xsd);
        var dataDoc = new XmlDocument();
        dataDoc.LoadXml(data.ToString());
        var xsdDoc = new XmlDocument();
        xsdDoc.LoadXml(xsd.ToString());

        var grid = Shown(new BaseDataGrid(), out var host);
        using (host)
        {
            // The value keeps its double type through the round trip, in both the table and the
            // view.
            grid.loadTable(dataDoc, xsdDoc, "Load");
            Assert.Equal(1.5, grid.getTable().Rows[0]["P"]);
            Assert.Equal(1.5, grid.dataGridView1.Rows[0].Cells["P"].Value);

            // With no data, the XSD alone still builds the table, with no rows and the typed
            // column.
            grid.loadTable(null, xsdDoc, "Load");
            Assert.Empty(grid.getTable().Rows);
            Assert.Equal(typeof(double), grid.getTable().Columns["P"].DataType);
        }
    }

    /// <summary>
    /// BUS has a _LINK_ column, which the test expects shown first as a frozen link column and
    /// reported by Draw Bus; LINE has none.
    /// </summary>
    static DataSet Network()
    {
        var ds = new DataSet();
        var bus = ds.Tables.Add("BUS");
        bus.Columns.Add("_LINK_");
        bus.Columns.Add("Name");
        bus.Rows.Add("7", "North");
        bus.Rows.Add("8", "South");
        bus.Rows.Add("9", "West");
        var line = ds.Tables.Add("LINE");
        line.Columns.Add("Name");
        line.Rows.Add("L1");
        return ds;
    }

    [Fact]
    public void DataSetTablesAreShownEditedAndDrawn()
    {
        var grid = Shown(new StationXmlDataGrid(), out var host);
        using (host)
        {
            var hostCommands = new EditorTests.CommandSource();
            // Initialize registers its handlers with the command source, one per id listed.
            grid.Initialize(hostCommands);
            Assert.Equal(new uint[] { 33045, 33046, 33047 }, hostCommands.Handlers.Keys.OrderBy(k => k));

            DataSet ds = Network();
            grid.setDataSet(ds);
            grid.populateComboBox(Xml("<schema><element name='LINE' caption='Lines'/><element name='BUS' caption='Buses'/><element name='NONE'/></schema>"));
            grid.displayTable("BUS");
            Application.DoEvents();

            var view = grid.dataGridView1;
            Assert.Equal("BUS", grid.TableName);
            Assert.Equal(3, view.RowCount);
            Assert.IsType<DataGridViewLinkColumn>(view.Columns[0]);
            Assert.True(view.Columns[0].Frozen);
            Assert.Equal("South", view.Rows[1].Cells["Name"].Value);

            // A value set in the view writes through to the DataSet, and the cell's tooltip keeps
            // the text it replaced.
            view.Rows[1].Cells["Name"].Value = "East";
            Assert.Equal("East", ds.Tables["BUS"].Rows[1]["Name"]);
            Assert.Equal("old value = South", view.Rows[1].Cells["Name"].ToolTipText);

            // A left-button drag of a selected row starts dragging it out. Mono's drag loop is
            // modal and takes no timer ticks: a thread posts Escape into it, which cancels it.
            bool dragged = false;
            // dragged is set only if the drag loop saw Escape, which shows the loop was entered.
            grid.QueryContinueDrag += (s, e) => dragged = e.EscapePressed;
            view.EnableDragDrop = true;
            view.Rows[1].Selected = true;
            Rectangle cell = view.GetCellDisplayRectangle(1, 1, false);
            // After a pause, BeginInvoke moves the post onto the UI thread, where the internal
            // XplatUI PostMessage, found by reflection, gets a key-down built with Enum.ToObject,
            // since its message parameter is an enum. The thread is a background one and cannot
            // keep the process alive.
            new Thread(() =>
            {
                Thread.Sleep(300);
                view.BeginInvoke((Action)(() =>
                {
                    var xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
                    var post = xplat.GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).First(m => m.Name == "PostMessage" && m.GetParameters().Length == 4);
                    post.Invoke(null, new object[] { view.Handle, Enum.ToObject(post.GetParameters()[1].ParameterType, 0x100), (IntPtr)Keys.Escape, IntPtr.Zero });
                }));
            }) { IsBackground = true }.Start();
            // A left-button move over the selected row starts the drag; this call returns only
            // when the loop ends.
            Raise(view, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, cell.X + 5, cell.Y + 5, 0));
            Assert.True(dragged);

            string drawn = null;
            grid.drawBusEvent += (s, e) => drawn = e.BusNumber;
            // The menu's items act on the right-clicked row 0 even after the menu is closed: Draw
            // Bus reports its _LINK_, 7.
            ContextMenuStrip busMenu = RightClick(view, 1, 0);
            busMenu.Items.Cast<ToolStripItem>().First(i => i.Text == "Draw Bus").PerformClick();
            Assert.Equal("7", drawn);

            // The delete asks first; the answer comes from a timer, as the box is modal.
            var answer = new Timer { Interval = 50 };
            // Ticks still run inside the box's modal loop, and each modal form found is answered
            // Yes.
            answer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    box.DialogResult = DialogResult.Yes;
            };
            answer.Start();
            busMenu.Items.Cast<ToolStripItem>().First(i => i.Text == "Delete Row").PerformClick();
            answer.Dispose();
            Assert.Equal(new object[] { "East", "West" }, ds.Tables["BUS"].Rows.Cast<DataRow>().Select(r => r["Name"]));

            // The delete leaves no current row: the row header still gives its menu.
            Assert.Contains("Delete Row", RightClick(view, -1, 1).Items.Cast<ToolStripItem>().Select(i => i.Text));
            // Clear on row 1 empties West's name; leaving the cell commits it.
            RightClick(view, 1, 1).Items.Cast<ToolStripItem>().First(i => i.Text == "Clear").PerformClick();
            view.CurrentCell = view.Rows[0].Cells["Name"];
            Assert.Equal("", ds.Tables["BUS"].Rows[1]["Name"].ToString());

            // Delete clears a cell whose whole text is selected; with the caret in the text, the
            // key is the text box's own.
            var delete = Message.Create(IntPtr.Zero, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero);
            view.CurrentCell = view.Rows[0].Cells["Name"];
            view.BeginEdit(true);
            var text = (TextBox)view.EditingControl;
            text.Select(1, 0);
            Raise(grid, "ProcessKeyPreview", delete);
            Assert.Equal("East", ds.Tables["BUS"].Rows[0]["Name"]);
            text.SelectAll();
            // With all text selected, the key empties the cell, committed by moving to row 1.
            Raise(grid, "ProcessKeyPreview", delete);
            view.CurrentCell = view.Rows[1].Cells["Name"];
            Assert.Equal("", ds.Tables["BUS"].Rows[0]["Name"].ToString());

            grid.displayTable("LINE");
            Assert.Equal("L1", view.Rows[0].Cells["Name"].Value);
            // LINE's cells get the shared menu, unlike BUS cells, which gave the bus menu.
            Assert.Same(grid.contextMenuStrip1, RightClick(view, 0, 0));
            ds.Tables.Add("EMPTY").Columns.Add("X");
            grid.displayTable("EMPTY");
            Assert.Contains("Reset Columns", RightClick(view, 0, -1).Items.Cast<ToolStripItem>().Select(i => i.Text));

            // Mono cannot page in the rows past 1,280: the load fails there, and the grid still
            // follows the user's next pick of a table.
            for (int i = 0; i < 1300; i++)
                ds.Tables["BUS"].Rows.Add(i.ToString(), "Bus " + i);
            grid.displayTable("BUS");
            // The single combo box in the grid's tool strips is the table picker; index 0 is
            // Lines, the first element in the schema.
            var tables = All(grid).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripComboBox>()).Single();
            tables.SelectedIndex = 0;
            Assert.Equal("L1", view.Rows[0].Cells["Name"].Value);
        }
    }

    [Fact]
    public void DataSetPanelReadsFiltersCopiesAndSaves()
    {
        var panel = Shown(new DataSetControl(), out var host);
        string path = Path.GetTempFileName();
        using (host)
        {
            // The repeated Pump elements become the Pump table, and the view element renames its
            // Flow column's header.
            panel.readXml(Xml("<Pumps><Pump><Name>P1</Name><Flow>10</Flow></Pump><Pump><Name>P2</Name><Flow>25</Flow></Pump></Pumps>"),
                          Xml("<view><table name='Pump'><column name='Flow' caption='Flow rate' width='70'/></table></view>"));
            DataGridView view = panel.getDataGridView();
            Assert.Equal(2, view.Rows.Count);
            Assert.Equal("Flow rate", view.Columns["Flow"].HeaderText);

            panel.setDataViewRowFilter("Flow > 20");
            Assert.Equal("P2", view.Rows.Cast<DataGridViewRow>().Single().Cells["Name"].Value);
            Assert.Contains("P2", panel.CopyAll(null, EventArgs.Empty));

            // createRow gives a row with Pump's columns, filled in before insertRow adds it.
            DataRow row = panel.createRow("Pump");
            row["Name"] = "P3";
            row["Flow"] = 30;
            panel.insertRow("Pump", row);
            panel.insertColumn("Pump", new DataColumn("Head"));
            panel.removeColumn("Pump", "Flow");
            Application.DoEvents();
            Assert.Equal(new[] { "Head", "Name" }, view.Columns.Cast<DataGridViewColumn>().Select(c => c.Name).OrderBy(n => n));
            panel.saveXml(path);
            string saved = File.ReadAllText(path);
            Assert.Contains("<Name>P3</Name>", saved);
            // The saved file has the inserted row and no Flow element, since that column was
            // removed.
            Assert.DoesNotContain("<Flow>", saved);

            panel.insertTable(new DataTable("Extra"));
            panel.removeTable("Extra");
            panel.removeRow("Pump", row);
            Assert.Null(panel.getTable("Extra"));
            Assert.Equal(2, panel.getTable("Pump").Rows.Count);

            panel.setDataViewRowFilter("");
            // With the filter cleared, the imported Lines table shows its one row.
            panel.importData("<Lines><Line><Id>L1</Id></Line></Lines>", true);
            Application.DoEvents();
            Assert.Equal("L1", view.Rows.Cast<DataGridViewRow>().Single().Cells["Id"].Value);
        }
        File.Delete(path);
    }
}
