/*
 * A grid control that shows one DataTable at a time from a DataSet, picked in a tool-strip combo
 * box whose entries map display aliases to table names. The grid runs in virtual mode. Cell reads
 * and writes go straight to the current table's rows by index, and rows are revealed in chunks
 * while the thread is idle. An optional XmlDocument supplies a StationCanvas schematic element,
 * and a row whose id matches one of its Wire children counts as instantiated. Only rows that are
 * not instantiated can be dragged out, and their ids reach the main frame through the clipboard.
 * Callers set the data set, fill the combo and then display a table. Edits colour the changed
 * cell, and a Draw Bus menu command on the BUS table raises drawBusEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using MFC_Messaging;
using Microsoft.VisualC.MFC;

namespace XmlTable
{
    public class StationXmlDataGrid : BaseDataGrid, ICommandTarget
    {
        /// <summary>
        /// Set by Initialize, which registers the cut, copy and paste handlers on it.
        /// </summary>
        private ICommandSource m_CmdSrc;

        /// <summary>
        /// Kept only when setDocument finds a StationCanvas schematic in it; while it is set, its
        /// node insert and remove events are hooked.
        /// </summary>
        protected XmlDocument cDocument;
        /// <summary>
        /// The schematic element whose direct Wire children isInstantiated matches against; while
        /// it is null, no row counts as instantiated.
        /// </summary>
        protected XmlNode     xmlStationSchematic;

        /// these array lists should always be the same size,
        /// and the i-th item in one should match the i-th item in the other.
        /// the names list represents the table name, e.g. Wire
        /// the aliases list represents the name to be displayed in the combo box,
        /// e.g. wires.
        protected System.Collections.ArrayList aNames;
        /// <summary>
        /// Both lists stay null until clearComboItems first runs, so until setDataSet or clear is
        /// called, addComboItem ignores items and loadTable fails with only a trace.
        /// </summary>
        protected System.Collections.ArrayList aAliases;

        /// The data set that holds all the data relevant to this entity
        protected System.Data.DataSet oDataSet;

        /// <summary>
        /// True while loadTable sets the combo's index itself, so comboBox_SelectedIndexChanged
        /// does not start a second load of the same table.
        /// </summary>
        protected bool bQuiet;

        /// <summary>
        /// Name of the table last loaded; cellContextMenuNeeded and the Draw Bus command compare it
        /// with "BUS".
        /// </summary>
        protected string    sTableName;

        private System.ComponentModel.IContainer components;
        protected ToolStripLabel toolStripLabel;
        private ToolStripComboBox comboBox;
        private ToolStrip newToolStrip;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem drawBusToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem cutToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem clearToolStripMenuItem;
        private ToolStripMenuItem deleteEntireRowToolStripMenuItem;

        /// <summary>
        /// Used only by LoadTableData, which sends the process's main window a fixed message on
        /// each pass while rows remain.
        /// </summary>
        [DllImport("user32")]
        private static extern bool SendMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// Raised by the Draw Bus menu command with the text of the current row's _LINK_ cell.
        /// </summary>
        public event EventHandler<DrawBusEventArgs> drawBusEvent;

        public StationXmlDataGrid()
        {
            InitializeComponent();

            dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.RowHeaderSelect;
            dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView1.RowHeaderNumbering = true;
            dataGridView1.AlternateRowsStyle = true;

            // In virtual mode the grid stores no values: RowCount alone sets how many rows exist,
            // and each shown cell is fetched through CellValueNeeded.
            dataGridView1.VirtualMode = true;
            // Rows come only from the table: a new-row line would take the place of its last row.
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.CellValueNeeded += DataGridView1_CellValueNeeded;
            dataGridView1.CellValuePushed += DataGridView1_CellValuePushed;
            dataGridView1.CellDoubleClick += dataGridView1_CellDoubleClick;
            dataGridView1.DragOver += dataGridView1_DragOver;
            dataGridView1.MouseMove += dataGridView1_MouseMove;
            dataGridView1.DragLeave += dataGridView1_DragLeave;
        }

        /// <summary>
        /// Appends to aNames, aAliases and the combo items together, so index i means the same
        /// table in all three. An empty alias falls back to the name, and an empty name adds
        /// nothing. Example: ("Wire", "") adds "Wire" to each list.
        /// </summary>
        public void addComboItem(string name, string alias)
        {
            if ((aNames != null) && (aAliases != null))
            {
                if (alias == string.Empty)
                {
                    alias = name;
                }
                if (name != string.Empty)
                {
                    aNames.Add(name);
                    aAliases.Add(alias);
                    comboBox.Items.Add(alias);
                }
            }
        }

        /// <summary>
        /// New lists are created and the combo is emptied with them, which keeps all three in step
        /// at zero items.
        /// </summary>
        public void clearComboItems()
        {
            aAliases = new System.Collections.ArrayList();
            aNames = new System.Collections.ArrayList();
            comboBox.Items.Clear();
        }

        /// <summary>
        /// With a schema, entries follow the document order of its element descendants, each
        /// captioned by its caption attribute. Without one, every table is listed under its own
        /// name. Nothing is added when no data set is stored. Entries are appended, so calling this
        /// twice lists each table twice unless clearComboItems or setDataSet runs in between.
        /// </summary>
        public void populateComboBox(XmlElement xml_schema)
        {
            if (xml_schema != null && oDataSet != null)
            {
                XmlNodeList nodes = xml_schema.SelectNodes("descendant::element");
                for (int i = 0, n = nodes.Count; i < n; i++)
                {
                    XmlElement xml_element = (XmlElement)nodes[i];
                    string sName = xml_element.GetAttribute("name");
                    string sCaption = xml_element.GetAttribute("caption");

                    // Schema elements with no matching table, and tables the schema does not name,
                    // are left out of the combo.
                    if (oDataSet.Tables.Contains(sName))
                    {
                        addComboItem(sName, sCaption);
                    }
                }
            }
            else if (oDataSet != null)
            {
                foreach (DataTable table in oDataSet.Tables)
                {
                    string s = table.TableName;
                    addComboItem(s, s);
                }
            }
        }
        #region grid control stuffs

        /// <summary>
        /// Detaches the grid and empties the combo before storing ds. It does not fill the combo,
        /// so populateComboBox must follow before loadTable can find any table.
        /// </summary>
        public void setDataSet(DataSet ds)
        {
            // The shown table's handlers are removed, so its later changes do not reach this grid.
            if (cDataTable != null)
            {
                cDataTable.ColumnChanged -= new DataColumnChangeEventHandler(table_CellChanged);
                cDataTable.TableClearing -= new DataTableClearEventHandler(table_TableClearing);
            }
            cDataTable = null;

            dataGridView1.DataSource = null;

            clearComboItems();
            oDataSet = ds;
        }

        public void invalidate()
        {
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// The same reset as setDataSet(null), plus a repaint of the control and its children. Any
        /// exception comes back as a plain Exception whose message is the original's full text.
        /// </summary>
        public override void clear()
        {
            try
            {
                clearComboItems();
                oDataSet = null;
                if (cDataTable != null)
                {
                    cDataTable.ColumnChanged -= new DataColumnChangeEventHandler(table_CellChanged);
                    cDataTable.TableClearing -= new DataTableClearEventHandler(table_TableClearing);
                }
                cDataTable = null;
                dataGridView1.DataSource = null;

                Invalidate(true);
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.ToString()));
            }
        }

        #endregion
        //====================

        private bool isInstantiated(DataRow row)
        {
            // The row's idRef value, or failing that its id value, is compared with the id
            // attribute of each Wire child of the schematic. Example: a row with idRef "7" and a
            // Wire with id "7" directly under the schematic gives true. The result is false when
            // there is no row, no schematic, no id column or an empty id.
            if ((row != null) && (xmlStationSchematic != null))
            {
                string sId;
                XmlNode xml_wire = null;
                DataTable oDataTable = row.Table;

                if (oDataTable.Columns.Contains("idRef"))
                {
                    sId = row["idRef"].ToString();
                }
                else if (oDataTable.Columns.Contains("id"))
                {
                    sId = row["id"].ToString();
                }
                else
                {
                    sId = string.Empty;
                }

                if (sId != string.Empty)
                {
                    // SelectNodes("Wire") finds only direct children, so Wire elements nested
                    // deeper are not matched; the first match ends the search.
                    foreach (XmlNode node in xmlStationSchematic.SelectNodes("Wire"))
                    {
                        XmlAttribute idAttr = (node.Attributes != null) ? node.Attributes["id"] : null;
                        if (idAttr != null && idAttr.Value == sId)
                        {
                            xml_wire = node;
                            break;
                        }
                    }
                }

                return (xml_wire != null);
            }
            return false;
        }

        /// <summary>
        /// Returns the name at the index of the first matching alias. An unknown alias comes back
        /// unchanged, as it does while the lists are null. Example: aliases ["wires"] and names
        /// ["Wire"] turn "wires" into "Wire".
        /// </summary>
        private string getTableName(string alias)
        {
            if (aAliases != null && aNames != null)
            {
                int i = aAliases.IndexOf(alias);
                if (i >= 0)
                {
                    return (string)aNames[i];
                }
            }
            return alias;
        }

        /// <summary>
        /// The inverse of getTableName: the first matching name gives its alias, and an unknown
        /// name is returned as it is.
        /// </summary>
        private string getAliasName(string name)
        {
            if (aAliases != null && aNames != null)
            {
                int i = aNames.IndexOf(name);
                if (i >= 0)
                {
                    return (string)aAliases[i];
                }
            }
            return name;
        }

        //====================

        public void setDocument(XmlDocument doc)
        {
            // The old handlers are removed first, so switching documents does not leave the
            // previous document's events hooked.
            if (cDocument != null)
            {
                cDocument.NodeInserted -= new XmlNodeChangedEventHandler(cDocument_NodeInserted);
                cDocument.NodeRemoved -= new XmlNodeChangedEventHandler(cDocument_NodeRemoved);
            }
            cDocument = null;
            xmlStationSchematic = null;

            if (doc != null)
            {
                // The first element named schematic with classid StationCanvas anywhere in the
                // document. A document without one is dropped, and its events are not hooked.
                xmlStationSchematic = doc.SelectSingleNode("descendant::schematic[@classid='StationCanvas']");
            }
            if (xmlStationSchematic != null)
            {
                cDocument = doc;
                cDocument.NodeInserted += new XmlNodeChangedEventHandler(cDocument_NodeInserted);
                cDocument.NodeRemoved += new XmlNodeChangedEventHandler(cDocument_NodeRemoved);
            }
            // Repaints whether or not a document was kept.
            Refresh();
        }

        /// <summary>
        /// Column headers get columnMenuStrip, and cells get a table-dependent menu and become
        /// current. Row headers get rowMenuStrip, with that row alone selected. The deleted-row
        /// check runs after the column-header case, so a column header still gets its menu while
        /// cells and row headers are left as they were.
        /// </summary>
        public override void cellContextMenuNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            if ((e.RowIndex < 0) && (e.ColumnIndex >= 0))
            {
                e.ContextMenuStrip = columnMenuStrip;
            }
            // The row being right clicked may already be deleted
            DataRow xrow = getCurrentRow();
            if (xrow != null && xrow.RowState == DataRowState.Deleted)
            {
              return;
            }

            if ((e.RowIndex >= 0) && (e.ColumnIndex >= 0))
            {
                if (sTableName == "BUS")
                {
                    // Only the BUS table gets the menu that holds Draw Bus; other tables use
                    // contextMenuStrip1.
                    e.ContextMenuStrip = contextMenuStrip2;
                }
                else
                {
                    e.ContextMenuStrip = contextMenuStrip1;
                }

                // Making the clicked cell current lets the menu commands, which act on CurrentCell
                // and CurrentRow, use the cell that was right-clicked.
                dataGridView1.CurrentCell = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex];
            }
            else //row header
            if (e.RowIndex >= 0 && e.ColumnIndex == -1)
            {
              e.ContextMenuStrip = rowMenuStrip;
              dataGridView1.ClearSelection();
              // Column 0 becomes current so that CurrentRow is the clicked row.
              dataGridView1.CurrentCell = dataGridView1.Rows[e.RowIndex].Cells[0];
              dataGridView1.Rows[e.RowIndex].Selected = true;
            }
        }

        //====================

        private void cDocument_NodeRemoved(object sender, XmlNodeChangedEventArgs e)
        {
            // Any node named Wire, at any depth of the document, triggers a repaint; other nodes
            // are ignored.
            if (e.Node.Name == "Wire")
            {
                Refresh();
            }
        }

        private void cDocument_NodeInserted(object sender, XmlNodeChangedEventArgs e)
        {
            // Same filter as cDocument_NodeRemoved.
            if (e.Node.Name == "Wire")
            {
                Refresh();
            }
        }

        //====================

        public void displayTable(string name)
        {
            // An unknown name, or no data set, leaves the grid as it is, because the Tables
            // indexer returns null for a missing name.
            DataTable oTable = (oDataSet != null) ? oDataSet.Tables[name] : null;

            if (oTable != null)
            {
                loadTable(oTable);
            }
        }

        /// <summary>
        /// The combo shows aliases, so its text is mapped back to a table name before loading.
        /// sTableName is updated only after base.loadTable returns.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bQuiet)
            {
              return;
            }

            string sTable = getTableName(comboBox.Text);

            base.loadTable(sTable);
            sTableName = sTable;
        }

        /// <summary>
        /// Tables not listed in aNames are silently ignored. Errors are only traced; bQuiet and the
        /// layout are restored whatever happens.
        /// </summary>
        public override void loadTable(DataTable table)
        {
            // Commits the old table's edits and removes its handlers, then rebuilds the columns
            // from the new table. It shows the first rows at once and leaves the rest to load at
            // idle, then hooks the new table's handlers.
            bool suspended = false;
            try
            { 
              // sTableName changes before the lookup, so it names the table even when the table is
              // not in aNames and nothing else happens.
              sTableName = table.TableName;
              int i = aNames.IndexOf(table.TableName);

              if (i >= 0)
              {
                  bQuiet = true;
                  // The combo index equals the aNames index because addComboItem keeps the two
                  // parallel.
                  comboBox.SelectedIndex = i;

                  SuspendLayout();
                  suspended = true;

                  if (cDataTable != null)
                  {
                    dataGridView1.EndEdit();

                    dataGridView1.CurrentCell = null;
                    cDataTable.AcceptChanges();
                    cDataTable.ColumnChanged -= new DataColumnChangeEventHandler(table_CellChanged);
                    cDataTable.TableClearing -= new DataTableClearEventHandler(table_TableClearing);
                  }

                  cDataTable = table;

                  if (cDataTable != null)
                  {
                    // Columns are rebuilt from the table, so a column's grid index equals its
                    // DataTable ordinal. CellValueNeeded, CellValuePushed and table_CellChanged
                    // rely on this.
                    dataGridView1.Columns.Clear();

                    foreach (DataColumn columnData in cDataTable.Columns)
                    {
                      DataGridViewTextBoxColumn dgvColumns = new DataGridViewTextBoxColumn();
                      dgvColumns.Name = columnData.ColumnName;
                      dgvColumns.ToolTipText = String.Format("NAME:  {0}", columnData.ColumnName);

                      // A blank or whitespace caption shows the column name instead.
                      if (string.IsNullOrWhiteSpace(columnData.Caption))
                      {
                          dgvColumns.HeaderText = columnData.ColumnName;
                      }
                      else
                      {
                          dgvColumns.HeaderText = columnData.Caption;
                      }
                      dataGridView1.Columns.Add(dgvColumns);
                    }
                    // Up to 1024 rows are shown at once, then LoadTableData adds 256 per pass.
                    // Example: 2000 rows show 1024, then 1280 straight away from this call, then
                    // 1536, 1792 and 2000 on later idle passes.
                    dataGridView1.RowCount = Math.Min(1024, cDataTable.Rows.Count);
                    LoadTableData(256);

                    readSchema(cDataTable.TableName);

                    cDataTable.ColumnChanged += new DataColumnChangeEventHandler(table_CellChanged);
                    cDataTable.TableClearing += new DataTableClearEventHandler(table_TableClearing);
                  }

                  // Freeze the left most band when it is the link column
                  if (dataGridView1.Columns.Count > 0)
                  {
                    DataGridViewColumn column = dataGridView1.Columns[0];
                    // The same _LINK_ column is the one the Draw Bus command reads from the
                    // current row.
                    if (column.Name == "_LINK_")
                    {
                        DataGridViewLinkColumn linkColumn = dataGridView1.convertToLinkColumn(column);
                        dataGridView1.freezeBand(linkColumn);
                    }
                  }

              }
            }
           catch (Exception ex)
           {
              System.Diagnostics.Trace.WriteLine(ex.Message);
           }
           finally
           {
              if (suspended)
                  ResumeLayout();
              bQuiet = false;
           }
        }

        // The grid runs in virtual mode, so rows are loaded in chunks while the application is idle
        private void LoadTableData(int next)
        {
          // Each call grows RowCount by next, capped at the table's row count. While rows remain,
          // it queues itself at SystemIdle priority on the current thread's dispatcher. A queued
          // call reads cDataTable when it runs, so after a table switch it continues with the new
          // table.
          if (dataGridView1 != null && cDataTable != null)
          {
            dataGridView1.RowCount = Math.Min(dataGridView1.RowCount + next, cDataTable.Rows.Count);

            if (dataGridView1.RowCount < cDataTable.Rows.Count)
            {
              System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke
              (
                (Action)(() => { LoadTableData(next); }),
                System.Windows.Threading.DispatcherPriority.SystemIdle,
                new object[] { }
              );

              SendMessage(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, 0x400, (IntPtr)700, (IntPtr)1);
            }
          }
        }

        /// <summary>
        /// Only ColumnChanged is removed, so cell colouring stops once the table is cleared.
        /// TableClearing stays hooked until the table is replaced.
        /// </summary>
        private void table_TableClearing(object sender, DataTableClearEventArgs e)
        {
            if (cDataTable != null)
            {
                cDataTable.ColumnChanged -= new DataColumnChangeEventHandler(table_CellChanged);
            }
        }

        /// <summary>
        /// Marks a changed cell Maroon and shows its value from before the change in the tooltip.
        /// This assumes grid row index equals DataTable row index, which holds only while the grid
        /// has no sorting or filtering of its own.
        /// </summary>
        protected void table_CellChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Deleted rows are skipped because their current values can no longer be read.
            // Example: a change at ordinal 2 of the table's fifth row colours the grid cell at row
            // 4, column 2.
            if (e.Row != null && e.Row.RowState != DataRowState.Deleted)
            {
                int _nRow = e.Row.Table.Rows.IndexOf(e.Row);
                int _nCol = e.Column.Ordinal;

                if (_nRow >= 0 && _nCol >= 0)
                {
                    DataGridViewCell xmlCell = dataGridView1.Rows[_nRow].Cells[_nCol];
                    xmlCell.Style.ForeColor = Color.Maroon;
                    // The row's current version still holds the value from before the change.
                    xmlCell.ToolTipText = String.Format("old value = {0}", e.Row[e.Column, DataRowVersion.Current]);
                }
            }
        }

        #region CONTEXT MENUSTRIP HANDLERS / #REGION

        /// <summary>
        /// Deletes the current row from both table and grid after a Yes answer. A read-only grid
        /// row, or no current row, is left alone.
        /// </summary>
        protected override void onDeleteEntireRow()
        {
            DataGridViewRow selRow = dataGridView1.CurrentRow;
            DataRow xRow = getCurrentRow();
            // The edit is ended on its own row first, and the current cell released before the
            // delete; Mono's grid would write either into the next row.
            dataGridView1.EndEdit();

            if ((selRow != null) && !selRow.ReadOnly)
            {
                DialogResult result = MessageBox.Show("Deleting this row will remove it permanently from the network. Proceed?",
                                                       "PSCAD", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (result == DialogResult.Yes)
                {
                    dataGridView1.CurrentCell = null;
                    // Delete followed by AcceptChanges removes the row from the table outright,
                    // and removing the grid row lowers RowCount by one, so grid and table indices
                    // still match afterwards.
                    xRow.Delete();
                    cDataTable.AcceptChanges();
                    dataGridView1.Rows.Remove(selRow);
                }
            }
        }
        #endregion

        #region VIRTUAL MODE HANDLING / #REGION

        //==========================
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Any double-click, headers included, sends the same fixed message to the main frame;
            // the clicked cell is not passed.
            MFC_Interface.sendMainframeMessage(6004, 0);
        }

        //====================
        private void dataGridView1_DragOver(object sender, DragEventArgs e)
        {
            // While drag and drop is enabled, any drag over the grid is accepted as a copy,
            // whatever data it carries.
            if (dataGridView1.EnableDragDrop)
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        //====================
        private void dataGridView1_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts from a left-button move over a data row, but only when some row is
            // selected and the row under the pointer is not instantiated. The dragged data is the
            // grid row index as text.
            if (!dataGridView1.EnableDragDrop || (dataGridView1.SelectedRows.Count == 0))
            {
                return;
            }
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    DataGridView.HitTestInfo info = dataGridView1.HitTest(e.X, e.Y);
                    if (info.RowIndex >= 0)
                    {
                        // In virtual mode a grid row's index is its row in the table.
                        DataRow row = getDataRow(info.RowIndex);
                        if (row != null && !isInstantiated(row))
                        {
                            DataObject dataObj = new DataObject(DataFormats.Text, info.RowIndex.ToString());
                            // DoDragDrop does not return until the drag ends, so this handler
                            // stays on the stack for the whole drag.
                            DoDragDrop(dataObj, DragDropEffects.Copy | DragDropEffects.Move);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.ToString()));
            }
        }

        //====================
        private void dataGridView1_DragLeave(object sender, EventArgs e)
        {
            // When a drag leaves the grid, the ids of the selected rows that are not instantiated
            // go to the clipboard as one comma-separated string, and the main frame is notified.
            // Nothing is sent when every selected row is instantiated.
            if (!dataGridView1.EnableDragDrop)
            {
                return;
            }

            try
            {
                StringBuilder idList = new StringBuilder();
                foreach (DataGridViewRow row in dataGridView1.SelectedRows)
                {
                    // The grid row index is used directly as the table row index, as virtual mode
                    // allows. A missing id column raises an error, which is rethrown.
                    if (!isInstantiated(cDataTable.Rows[row.Index]))
                    {
                        string sId = cDataTable.Rows[row.Index]["id"].ToString();

                        if (idList.ToString() == string.Empty)
                        {
                            idList.Append(sId);
                        }
                        else
                        {
                            // Each id after the first goes to the front with a trailing comma.
                            // Example: selected rows enumerated with ids a, b, c give "b,a" and
                            // then "c,b,a".
                            idList.Insert(0, string.Format("{0},", sId));
                        }
                    }
                }

                if (idList.ToString() != string.Empty)
                {
                    Clipboard.SetDataObject(idList.ToString());
                    MFC_Interface.sendMainframeMessage(6010, 0);
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.ToString()));
            }
        }

        //============================
        private void DataGridView1_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
          try
          {
            // Writes the edited value into the table row at the same index. BeginEdit keeps the
            // row's Current version at the old value while ColumnChanged runs, which is what
            // table_CellChanged puts in its tooltip. AcceptChanges then ends the edit and marks
            // the row unchanged, so the data set keeps no pending change for it. A value the
            // column cannot take is only traced.
            if (oDataSet == null || cDataTable == null)
            {
              return;
            }
            //assert: not out of bounds
            if ((e.RowIndex < cDataTable.Rows.Count) & (e.ColumnIndex < cDataTable.Columns.Count) & (e.RowIndex >= 0) & (e.ColumnIndex >= 0) & (cDataTable != null))
            {
              cDataTable.Rows[e.RowIndex].BeginEdit();
              cDataTable.Rows[e.RowIndex][e.ColumnIndex] = e.Value;
              cDataTable.Rows[e.RowIndex].AcceptChanges();
            }
          }
          catch (Exception ex)
          {
            System.Diagnostics.Trace.WriteLine(ex.Message);
          }
        }

        /// <summary>
        /// Supplies each shown cell from the table row and column at the grid's indices. An empty
        /// table or a deleted row leaves the cell blank, because a deleted row's values cannot be
        /// read. Any other error is traced, and the cell stays blank.
        /// </summary>
        private void DataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
          try
          {
            if (oDataSet == null || cDataTable == null)
            {
                 return;
            }
            if (cDataTable != null && cDataTable.Rows.Count == 0)
            {
                 return;
            }
            if (cDataTable.Rows[e.RowIndex].RowState == DataRowState.Deleted)
            {
                 return;
            }
 
            if ((e.RowIndex < cDataTable.Rows.Count) & (e.ColumnIndex < cDataTable.Columns.Count) & (e.RowIndex >= 0) & (e.ColumnIndex >= 0) & (cDataTable != null))
            {
                e.Value = cDataTable.Rows[e.RowIndex][e.ColumnIndex];
            }
          }
          catch (Exception ex)
          {
            System.Diagnostics.Trace.WriteLine(ex.Message);
          }
        }

        #endregion

        // Capture Delete key down event to clear the current cell data
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (dataGridView1.CurrentCell != null)
            {
                // Get the currently pressed keys
                Keys key = new KeyEventArgs((Keys)(int)m.WParam | ModifierKeys).KeyCode;
                // Clear the data in the cells when Delete key is pressed. A cell is edited as soon as
                // it is current: while only part of its text is selected, or the caret stands in it,
                // the key deletes in the text.
                TextBoxBase text = dataGridView1.EditingControl as TextBoxBase;
                // KeyCode drops the modifier bits, so Shift or Ctrl with Delete also clears.
                // Example: a cell text "abc" with all 3 characters selected, or an empty cell (0
                // of 0), is cleared through onClear. A caret in "abc" with nothing selected lets
                // Delete edit the text.
                if (key == Keys.Delete && m.Msg == 0x100 && (text == null || text.SelectionLength == text.TextLength))
                {
                    onClear();
                    // Returning true keeps the key from reaching the grid and its editing control.
                    return true;
                }
            }

            return base.ProcessKeyPreview(ref m);
        }

        #region ICommandTarget Members
        /// <summary>
        /// The command source routes its three ids to the cut, copy and paste handlers in that
        /// order once this has run.
        /// </summary>
        public void Initialize(ICommandSource cmdSrc)
        {
            m_CmdSrc = cmdSrc;
            m_CmdSrc.AddCommandHandler(33045u, new CommandHandler(PerformCut));
            m_CmdSrc.AddCommandHandler(33046u, new CommandHandler(PerformCopy));
            m_CmdSrc.AddCommandHandler(33047u, new CommandHandler(PerformPaste));
        }

        /// <summary>
        /// Each of the three handlers acts only while a text-box cell is being edited, working on
        /// that editor's text and the system clipboard. Otherwise it does nothing, and cmdID is
        /// ignored.
        /// </summary>
        protected void PerformCut(uint cmdID)
        {
            DataGridViewTextBoxEditingControl xdataGridViewTextbox = dataGridView1.EditingControl as DataGridViewTextBoxEditingControl;
            if (xdataGridViewTextbox != null)
            {
              xdataGridViewTextbox.Cut();
            }
        }

        protected void PerformCopy(uint cmdID)
        {
            DataGridViewTextBoxEditingControl xdataGridViewTextbox = dataGridView1.EditingControl as DataGridViewTextBoxEditingControl;

            if (xdataGridViewTextbox != null)
            {
              xdataGridViewTextbox.Copy();
            }
        }

        protected void PerformPaste(uint cmdID)
        {
            DataGridViewTextBoxEditingControl xdataGridViewTextbox = dataGridView1.EditingControl as DataGridViewTextBoxEditingControl;

            if (xdataGridViewTextbox != null)
            {
              xdataGridViewTextbox.Paste();
            }
        }

        protected void PerformUndo(uint cmdID)
        {
          //No current Functionality
        }

        #endregion

        /// <summary>
        /// Chooses the action by the menu item's Text, so renaming a menu item in the designer
        /// breaks it.
        /// </summary>
        private void onContextMenu2Command(object sender, EventArgs e)
        {
            // Runs only when a cell is current, passing 0 as the command id. Draw Bus acts only on
            // the BUS table and sends the text of the current row's _LINK_ cell, which must exist
            // and hold a value.
            ToolStripDropDownItem menu_item = (ToolStripDropDownItem)sender; 
            if (menu_item != null && dataGridView1.CurrentCell != null)
            {
                string valNeedsEditing = menu_item.Text;
                switch(valNeedsEditing){

                  case "Cut":
                    PerformCut(0);
                    break;
                  case "Copy":
                    PerformCopy(0);
                    break;
                  case "Paste":
                    PerformPaste(0);
                    break;
                  case "Clear":
                    onClear();
                    break;
                  case "Draw Bus":
                    if (this.sTableName == "BUS")
                    {
                      DataGridViewCell cell = dataGridView1.CurrentRow.Cells["_LINK_"];
                      this.OnCommandDrawBus(cell.Value.ToString());
                    }
                    break;
                  case "Delete Row":
                    onDeleteEntireRow();
                    break;
                  default:
                    //NOOP

                    break;
                }
            }
        }

        private void OnCommandDrawBus(string bus_i)
        {
            // With no subscribers, nothing is raised.
            if (drawBusEvent != null)
            {
                drawBusEvent(this, new DrawBusEventArgs(bus_i));
            }
        }
        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, which owns contextMenuStrip2, before
            // the base control disposes itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // ====================
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        /// 
        private void InitializeComponent()
        {
          this.components = new System.ComponentModel.Container();
          this.newToolStrip = new System.Windows.Forms.ToolStrip();
          this.toolStripLabel = new System.Windows.Forms.ToolStripLabel();
          this.comboBox = new System.Windows.Forms.ToolStripComboBox();
          this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
          this.drawBusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
          this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.deleteEntireRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
          this.newToolStrip.SuspendLayout();
          this.contextMenuStrip2.SuspendLayout();
          this.SuspendLayout();
          // 
          // newToolStrip
          // 
          this.newToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel,
            this.comboBox});
          this.newToolStrip.Location = new System.Drawing.Point(0, 0);
          this.newToolStrip.Name = "newToolStrip";
          this.newToolStrip.Size = new System.Drawing.Size(605, 25);
          this.newToolStrip.TabIndex = 2;
          // 
          // toolStripLabel
          // 
          this.toolStripLabel.ForeColor = System.Drawing.Color.Black;
          this.toolStripLabel.Name = "toolStripLabel";
          this.toolStripLabel.Size = new System.Drawing.Size(70, 22);
          this.toolStripLabel.Text = "Select table:";
          // 
          // comboBox
          // 
          this.comboBox.DropDownHeight = 222;
          this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.comboBox.IntegralHeight = false;
          this.comboBox.MaxDropDownItems = 20;
          this.comboBox.Name = "comboBox";
          this.comboBox.Size = new System.Drawing.Size(200, 25);
          this.comboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
          // 
          // contextMenuStrip2
          // 
          this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.drawBusToolStripMenuItem,
            this.toolStripSeparator2,
            this.copyToolStripMenuItem,
            this.cutToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.clearToolStripMenuItem,
            this.deleteEntireRowToolStripMenuItem});
          this.contextMenuStrip2.Name = "contextMenuStrip2";
          this.contextMenuStrip2.Size = new System.Drawing.Size(167, 142);
          // 
          // drawBusToolStripMenuItem
          // 
          this.drawBusToolStripMenuItem.Name = "drawBusToolStripMenuItem";
          this.drawBusToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
          this.drawBusToolStripMenuItem.Text = "Draw Bus";
          this.drawBusToolStripMenuItem.Click += new System.EventHandler(this.onContextMenu2Command);
          // 
          // toolStripSeparator2
          // 
          this.toolStripSeparator2.Name = "toolStripSeparator2";
          this.toolStripSeparator2.Size = new System.Drawing.Size(163, 6);
          // 
          // copyToolStripMenuItem
          // 
          this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
          this.copyToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
          this.copyToolStripMenuItem.Text = "Copy";
          this.copyToolStripMenuItem.Click += new System.EventHandler(this.onContextMenu2Command);
          // 
          // cutToolStripMenuItem
          // 
          this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
          this.cutToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
          this.cutToolStripMenuItem.Text = "Cut";
          this.cutToolStripMenuItem.Click += new System.EventHandler(this.onContextMenu2Command);
          // 
          // pasteToolStripMenuItem
          // 
          this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
          this.pasteToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
          this.pasteToolStripMenuItem.Text = "Paste";
          this.pasteToolStripMenuItem.Click += new System.EventHandler(this.onContextMenu2Command);
          // 
          // clearToolStripMenuItem
          // 
          this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
          this.clearToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
          this.clearToolStripMenuItem.Text = "Clear";
          this.clearToolStripMenuItem.Click += new System.EventHandler(this.onContextMenu2Command);
          // 
          // deleteEntireRowToolStripMenuItem
          // 
          this.deleteEntireRowToolStripMenuItem.Name = "deleteEntireRowToolStripMenuItem";
          this.deleteEntireRowToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
          this.deleteEntireRowToolStripMenuItem.Text = "Delete Row";
          this.deleteEntireRowToolStripMenuItem.Click += new System.EventHandler(this.onContextMenu2Command);
          // 
          // StationXmlDataGrid
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.Controls.Add(this.newToolStrip);
          this.Name = "StationXmlDataGrid";
          this.Size = new System.Drawing.Size(605, 179);
          this.toolStrip = this.newToolStrip;
          this.Controls.SetChildIndex(this.newToolStrip, 0);
          this.newToolStrip.ResumeLayout(false);
          this.newToolStrip.PerformLayout();
          this.contextMenuStrip2.ResumeLayout(false);
          this.ResumeLayout(false);
          this.PerformLayout();

        }
        #endregion

    }
}
