/*
 * Shows the messages of an XML document as rows of a grouped grid, under a toolbar whose
 * per-status counters double as show or hide toggles. loadMessageTable keeps the document, puts
 * the root's name attribute in the toolbar label, builds one row per messagelist/message element
 * through createOutlookGridViewRow, and subscribes to NodeInserted so that messages added later to
 * the same messagelist arrive as extra rows. Each row keeps its source XML node in its Tag.
 * Filtering and reloading empty the grid and the counters that createOutlookGridViewRow
 * increments, then rebuild from the document. Static collapse flags per status, plus
 * comma-separated strings of visible columns and expanded types, let view options be saved and
 * restored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using XmlProperty.Properties;

namespace OutlookStyleGrid
{
    /// <summary>
    /// User control that pairs an OutlookGridView with a toolstrip of counters and a context menu,
    /// and keeps the grid in step with one XML message document.
    /// </summary>
    public class MessageTableCtrl : UserControl
    {
        #region Variables
        /// <summary>
        /// Icons are static, so every instance of the control shares them; getMessageIcon picks
        /// among the message, warning and error icons by status string.
        /// </summary>
        public static Icon message_icon = Resources.message_icon;
        public static Icon warning_icon = Resources.warning_icon;
        public static Icon error_icon = Resources.error_icon;
        public static Icon file_icon = Resources.file_icon;
        /// <summary>
        /// The collapse flags are static, so they are shared by every instance; they are read and
        /// written by status through getCollapsedState and setCollapsedState, and saved and
        /// restored through getExpandedMessageTypes and setExpandedMessageTypes.
        /// </summary>
        public static bool error_group_collapsed = false;
        public static bool normal_group_collapsed = false;
        public static bool warning_group_collapsed = false;

        //for column consistency
        public const int GROUPID_COLUMN_INDEX = 0;
        /// <summary>
        /// These indices, with GroupId at 0 above, follow the order in which InitializeComponent
        /// adds the columns (GroupId, Status, Icon, Id, Component, Namespace, Description);
        /// sortColumn, toggleColumn and the cell index in createOutlookGridViewRow depend on that
        /// order.
        /// </summary>
        public const int STATUS_COLUMN_INDEX = 1;
        public const int ICON_COLUMN_INDEX = 2;
        public const int ID_COLUMN_INDEX = 3;
        public const int COMPONENT_COLUMN_INDEX = 4;
        public const int NAMESPACE_COLUMN_INDEX = 5;
        public const int DESCRIPTION_COLUMN_INDEX = 6;
        /// <summary>
        /// These names are the columns' Name values, used for lookups such as
        /// Columns[STATUS_COLUMN_NAME] and compared in isLink, sortColumn and the column menus; the
        /// visible header text can differ, as with Icon shown as "Type" and Id shown as "Link".
        /// </summary>
        public const string GROUPID_COLUMN_NAME = "GroupId";
        public const string STATUS_COLUMN_NAME = "Status";
        public const string ICON_COLUMN_NAME = "Icon";
        public const string ID_COLUMN_NAME = "Id";
        public const string COMPONENT_COLUMN_NAME = "Component";
        public const string NAMESPACE_COLUMN_NAME = "Namespace";
        public const string DESCRIPTION_COLUMN_NAME = "Description";
        #endregion

        #region Member Variables
        /// <summary>
        /// Document that rows are built from and whose NodeInserted handler is attached;
        /// loadMessageTable replaces it and detaches the handler from the former one.
        /// </summary>
        private XmlDocument xmlDoc = null;
        /// <summary>
        /// The messagelist node found by loadMessageTable; only nodes inserted directly under it
        /// become rows, and the Clear menu empties it.
        /// </summary>
        private XmlNode xmlPeer = null;
        /// <summary>
        /// Taken from the root element's name attribute; shown in the toolbar label and used for
        /// the default save file name.
        /// </summary>
        private string sNamespace = null;
        /// <summary>
        /// -1 means no sort; any other value is a column index passed to sortColumn after each
        /// rebuild or insert.
        /// </summary>
        private int iSortColIndex = -1;
        /// <summary>
        /// Flipped on every header click, so it is shared by all columns rather than kept per
        /// column.
        /// </summary>
        private ListSortDirection sortDirection = ListSortDirection.Ascending;
        /// <summary>
        /// Set once setVisibleColumnNames has applied a list, so later calls on the same instance
        /// are ignored.
        /// </summary>
        private bool bColumnsInitialized = false;
        #endregion

        #region Designer Variables
        private IContainer components;
        private OutlookGridView dataGridView1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem clearToolStripMenuItem;
        private ToolStripMenuItem collapseAllGroupsToolStripMenuItem;
        private ToolStripMenuItem expandAllGroupsToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem reloadToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem copySelectedToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripButtonErrors;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButtonWarnings;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolStripButtonMessages;
        private ToolStripLabel toolStripLabelTableName;
        private ToolStrip oToolStrip;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem showColumnsToolStripMenuItem;
        private ToolStripMenuItem componentToolStripMenuItem;
        private ToolStripMenuItem namespaceToolStripMenuItem;
        private ToolStripMenuItem idToolStripMenuItem;
        private ToolStripMenuItem descriptionToolStripMenuItem;
        private DataGridViewTextBoxColumn GroupId;
        private DataGridViewTextBoxColumn Status;
        private DataGridViewImageColumn Icon;
        private DataGridViewLinkColumn Id;
        private DataGridViewTextBoxColumn Component;
        private DataGridViewTextBoxColumn Namespace;
        private DataGridViewTextBoxColumn Description;
        #endregion

        #region Event Handlers
        /// <summary>
        /// Raised by toggleColumn with a true argument after a column's visibility has flipped.
        /// </summary>
        public event EventHandler<ViewOptionChangedEventArgs> ViewOptionChangedEvent;
        #endregion

        #region Constructor
        /// <summary>
        /// All three counter buttons share one Click handler, and their Checked states start from
        /// the grid's show flags so that the first click toggles from a consistent state.
        /// </summary>
        public MessageTableCtrl()
        {
            InitializeComponent();

            dataGridView1.setGridType(OutlookGridView.GridType.GRID_TYPE_MESSAGE_TABLE);

            this.toolStripButtonErrors.Click += new System.EventHandler(toolStripButton_Click);
            this.toolStripButtonWarnings.Click += new System.EventHandler(toolStripButton_Click);
            this.toolStripButtonMessages.Click += new System.EventHandler(toolStripButton_Click);
            this.toolStripButtonErrors.Checked = dataGridView1.bShowError;
            this.toolStripButtonWarnings.Checked = dataGridView1.bShowWarning;
            this.toolStripButtonMessages.Checked = dataGridView1.bShowNormal;
            bColumnsInitialized = false;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// A null or unknown status falls to the default branch and gets the plain message icon,
        /// the same as "normal".
        /// </summary>
        public static Icon getMessageIcon(string status)
        {
            switch (status)
            {
                case "warning":
                    return warning_icon;
                case "error":
                    return error_icon;
                case "normal":
                    return message_icon;
                default:
                    return message_icon;
            }
        }

        /// <summary>
        /// Unknown statuses report false, so their groups count as expanded.
        /// </summary>
        public static bool getCollapsedState(string status)
        {
            switch (status)
            {
                case "error":
                    return error_group_collapsed;
                case "warning":
                    return warning_group_collapsed;
                case "normal":
                    return normal_group_collapsed;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Statuses other than the three known strings are ignored and no flag changes.
        /// </summary>
        public static void setCollapsedState(string status, bool collapsed)
        {
            if (status == "error")
            {
                error_group_collapsed = collapsed;
            }
            else if (status == "warning")
            {
                warning_group_collapsed = collapsed;
            }
            else if (status == "normal")
            {
                normal_group_collapsed = collapsed;
            }
        }

        /// <summary>
        /// Sets the same value on all three shared flags; setExpandedMessageTypes uses it to start
        /// from all collapsed.
        /// </summary>
        public static void setAllMessageTypeCollapsed(bool collapsed)
        {
            normal_group_collapsed = collapsed;
            warning_group_collapsed = collapsed;
            error_group_collapsed = collapsed;
        }
        #endregion

        /// <summary>
        /// Besides emptying the rows, the three counters and the button captions go back to zero,
        /// so a rebuild that follows counts from scratch.
        /// </summary>
        public void clear()
        {
            this.dataGridView1.Rows.Clear();
            OutlookGridView.clear();

            //reset totals
            dataGridView1.iErrors = 0;
            dataGridView1.iWarnings = 0;
            dataGridView1.iMessages = 0;
            this.toolStripButtonErrors.Text = "0 Errors";
            this.toolStripButtonWarnings.Text = "0 Warnings";
            this.toolStripButtonMessages.Text = "0 Messages";
        }

        #region MessageTable Methods
        /// <summary>
        /// The rows and counters are cleared before anything else, so a null document still leaves
        /// an empty grid. The root element must carry a name attribute: without one the Value
        /// lookup throws before any rows are built.
        /// </summary>
        public void loadMessageTable(XmlDocument doc)
        {
            clear();
            if (doc != null)
            {
                if (xmlDoc != null)
                {
                    // Removing the handler from the document loaded before keeps a former document
                    // from adding rows, and keeps it attached only once when the same document is
                    // loaded again.
                    xmlDoc.NodeInserted -= new XmlNodeChangedEventHandler(cDocument_NodeInserted);
                }
                xmlDoc = doc;
                this.sNamespace = doc.DocumentElement.Attributes["name"].Value.ToString();
                toolStripLabelTableName.Text = sNamespace;
                // Rows are loaded before sorting, since sortColumn orders only the rows already in
                // the grid.
                loadData();
                if (this.iSortColIndex >= 0)
                {
                    sortColumn();
                }
                // The descendant axis finds the first messagelist at any depth, while loadData
                // reads only messagelist children of the root element; without a match no live
                // updates are attached.
                XmlNode messages = doc.SelectSingleNode("descendant::messagelist");
                if (messages != null)
                {
                    xmlPeer = messages;
                    // NodeInserted fires only for later insertions, so the rows built by loadData
                    // are not added a second time.
                    xmlDoc.NodeInserted += new XmlNodeChangedEventHandler(cDocument_NodeInserted);
                }
            }
        }

        /// <summary>
        /// Builds all visible rows into a list and adds them with one AddRange. Any exception, for
        /// example a message without a status attribute, is only traced: rows collected so far are
        /// not added and the button captions are not refreshed, while counters already incremented
        /// stay.
        /// </summary>
        private void loadData()
        {
            try
            {
                if (xmlDoc == null)
                {
                    return;
                }

                List<DataGridViewRow> rows = new List<DataGridViewRow>();

                // Only message elements that are direct children of a messagelist directly under
                // the root are read, in document order.
                XmlNodeList node_list = xmlDoc.DocumentElement.SelectNodes("messagelist/message");
                int iCount = node_list.Count;

                for (int i = 0; i < iCount; i++)
                {
                    OutlookGridViewRow row = createOutlookGridViewRow((XmlElement)node_list[i]);
                    // A null row means the message was hidden by the status filter or had no child
                    // nodes; it was still counted if it got as far as the status test.
                    if (row != null)
                    {
                        //set row Tag to xml element
                        row.Tag = node_list[i] as XmlNode;
                        rows.Add(row as DataGridViewRow);
                    }
                }
                if ((rows != null) && (rows.Count > 0))
                {
                    this.dataGridView1.Rows.AddRange(rows.ToArray());
                }
                // Captions are refreshed from the counters that createOutlookGridViewRow
                // incremented during the loop.
                updateToolStripButtons();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the rows from the current document in document order, only when a messagelist
        /// was found; unlike filterGrid it does not reapply the sort.
        /// </summary>
        public void reload()
        {
            clear();
            if (xmlPeer != null)
            {
                loadData();
            }
        }

        /// <summary>
        /// The rows are rebuilt with the grid's current show flags, which isShowing reads during
        /// loadData, and the active sort is applied again so the filtered rows keep their order.
        /// </summary>
        private void filterGrid(bool normal,
                             bool warning,
                             bool error)
        {
            clear();

            //reset totals
            dataGridView1.iErrors = 0;
            dataGridView1.iWarnings = 0;
            dataGridView1.iMessages = 0;
            loadData();
            if (this.iSortColIndex >= 0)
            {
                sortColumn();
            }
        }

        /// <summary>
        /// Only the three known statuses can be shown; any other status returns false, so such a
        /// message is counted under Messages but never gets a row.
        /// </summary>
        private bool isShowing(string status)
        {
            if ((status == "error") && dataGridView1.bShowError)
            {
                return true;
            }
            else if ((status == "warning") && dataGridView1.bShowWarning)
            {
                return true;
            }
            else if ((status == "normal") && dataGridView1.bShowNormal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null for a null message, for a message with no child nodes (then nothing is
        /// counted), and for a message whose status is hidden. Counting happens before the
        /// visibility test, so a hidden "error" still raises iErrors and the Errors caption shows
        /// the full total even when those rows are not shown.
        /// </summary>
        private OutlookGridViewRow createOutlookGridViewRow(XmlElement message)
        {
            OutlookGridViewRow row = null;

            if ((message != null) && (message.FirstChild != null))
            {
                // The status attribute is required; a message without it throws here and aborts
                // the whole load in loadData.
                string status = (message.Attributes["status"].Value);
                Color color = Color.Black;

                if (status == "error")
                {
                    dataGridView1.iErrors++;
                    color = Color.DarkRed;
                }
                else if (status == "warning")
                {
                    dataGridView1.iWarnings++;
                    color = Color.DarkGoldenrod;
                }
                else
                {
                    dataGridView1.iMessages++;
                }

                if (!isShowing(status))
                {
                    return null;
                }

                row = new OutlookGridViewRow();

                // Without a groupid attribute, or with a value TryParse rejects, the group id
                // stays 0, since TryParse writes 0 on failure.
                int groupid = 0;
                if (message.Attributes["groupid"] != null)
                {
                    Int32.TryParse(message.Attributes["groupid"].Value, out groupid);
                }

                message.GetAttribute("classid");
                // The image column shows an Image; Mono's grid cannot convert an Icon to one.
                Image icon = getMessageIcon(status).ToBitmap();
                string component = string.Empty;
                string link = string.Empty;
                string scope = string.Empty;

                // When the first child is one of these elements, name, link and scope come from
                // that child and fill Component, Id and Namespace; otherwise link and scope come
                // from the message itself and Component stays empty.
                if ((message.FirstChild.Name == "User")
                  || (message.FirstChild.Name == "Wire")
                  || (message.FirstChild.Name == "Definition")
                  || (message.FirstChild.Name == "FileCmp")
                  || (message.FirstChild.Name == "Frame")
                  || (message.FirstChild.Name == "Sticky")
                  || (message.FirstChild.Name == "CoreSegment"))
                {
                    XmlElement link_node = message.FirstChild as XmlElement;
                    if (link_node != null)
                    {
                        component = link_node.GetAttribute("name");
                        link = link_node.GetAttribute("link");
                        scope = link_node.GetAttribute("scope");

                        string description = GetDescription(message);

                        // The values are passed in column order: GroupId, Status, Icon, Id,
                        // Component, Namespace, Description.
                        row.CreateCells(this.dataGridView1, groupid, status, icon, link, component, scope,
                            description);


                        // Cell 6 is the Description column; it wraps, and its text is dark red for
                        // errors, dark goldenrod for warnings and black otherwise.
                        row.Cells[6].Style.WrapMode = DataGridViewTriState.True;
                        row.Cells[6].Style.ForeColor = color;

                        if (!string.IsNullOrWhiteSpace(description))
                        {
                            using (Graphics graphics = CreateGraphics())
                            {
                                // The text is measured at the Description column's current width
                                // with the grid font, then 8 pixels of padding are added; a
                                // measured height of 26.3 gives Ceiling 27 plus 8, a row 35 pixels
                                // tall.
                                SizeF size = graphics.MeasureString(description, this.dataGridView1.Font, this.Description.Width);
                                row.Height = (int)Math.Ceiling(size.Height) + 8;
                            }
                        }
                    }
                }
                else
                {
                    // Messages whose first child is none of the listed elements carry link and
                    // scope as their own attributes.
                    link = message.GetAttribute("link");
                    scope = message.GetAttribute("scope");

                    string description = GetDescription(message);


                    row.CreateCells(this.dataGridView1, groupid, status, icon, link, component, scope,
                        description);


                    row.Cells[6].Style.WrapMode = DataGridViewTriState.True;
                    row.Cells[6].Style.ForeColor = color;

                    // Empty or whitespace descriptions keep the default row height, so no Graphics
                    // is created for them.
                    if (!string.IsNullOrWhiteSpace(description))
                    {
                        using (Graphics graphics = CreateGraphics())
                        {
                            SizeF size = graphics.MeasureString(description, this.dataGridView1.Font, this.Description.Width);
                            row.Height = (int)Math.Ceiling(size.Height) + 8;
                        }
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Joins the text of every CDATA child in document order; plain text nodes and elements are
        /// skipped, so a message with no CDATA gets an empty description.
        /// </summary>
        protected static string GetDescription(XmlElement xml)
        {
            string description = string.Empty;
            foreach (XmlNode node in xml.ChildNodes)
            {
                if (node is XmlCDataSection)
                    description += node.InnerText;
            }
            return description;
        }

        /// <summary>
        /// True sorts by the Icon column ascending, which sortColumn turns into a sort on Status;
        /// false drops the sort and reloads, restoring document order.
        /// </summary>
        public void applyDefaultSort(bool state)
        {
            sortDirection = ListSortDirection.Ascending;
            if (state)
            {
                iSortColIndex = ICON_COLUMN_INDEX;
                sortColumn();
            }
            else
            {
                iSortColIndex = -1;
                reload();
            }
        }

        /// <summary>
        /// Only records the sort; it takes effect the next time loadMessageTable, filterGrid or an
        /// inserted node calls sortColumn.
        /// </summary>
        public void setDefaultSort(bool sort_status)
        {
            if (sort_status)
            {
                iSortColIndex = ICON_COLUMN_INDEX;
            }
            else
            {
                iSortColIndex = -1;
            }
            sortDirection = ListSortDirection.Ascending;
        }
        /// <summary>
        /// The chosen column is also set as the grid's group column. Description sorts by GroupId
        /// and Icon sorts by the Status text, so ascending by Icon orders the statuses
        /// alphabetically: "error", then "normal", then "warning".
        /// </summary>
        private void sortColumn()
        {
            this.dataGridView1.GroupTemplate.Column = this.dataGridView1.Columns[iSortColIndex];
            if (this.dataGridView1.Columns[iSortColIndex].Name == DESCRIPTION_COLUMN_NAME)
            {
                dataGridView1.Sort(this.dataGridView1.Columns[GROUPID_COLUMN_NAME], sortDirection);
            }
            else if (this.dataGridView1.Columns[iSortColIndex].Name == ICON_COLUMN_NAME)
            {
                dataGridView1.Sort(this.dataGridView1.Columns[STATUS_COLUMN_NAME], sortDirection);
            }
            else
            {
                dataGridView1.Sort(this.dataGridView1.Columns[iSortColIndex], sortDirection);
            }
        }

        /// <summary>
        /// True only for a real cell, not a header at row -1, in the Id column, which is the link
        /// column.
        /// </summary>
        public bool isLink(int row, int col)
        {
            if ((row >= 0) && (col >= 0))
            {
                if (this.dataGridView1.Columns[col].Name == ID_COLUMN_NAME)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks the element up through the grid, which holds each row's source node in its Tag.
        /// </summary>
        public XmlElement getXmlElement(int row)
        {
            return dataGridView1.getXmlElement(row);
        }

        public DataGridView getDataGridView()
        {
            return dataGridView1;
        }
        #endregion

        #region ToolStrip Methods
        /// <summary>
        /// The singular word is used only for exactly one: 0 gives "0 Errors", 1 gives "1 Error", 2
        /// gives "2 Errors".
        /// </summary>
        private void updateToolStripButtons()
        {
            toolStripButtonMessages.Text = (dataGridView1.iMessages == 1
               ? "1 Message" : String.Format("{0} Messages", dataGridView1.iMessages));
            toolStripButtonWarnings.Text = (dataGridView1.iWarnings == 1
               ? "1 Warning" : String.Format("{0} Warnings", dataGridView1.iWarnings));
            toolStripButtonErrors.Text = (dataGridView1.iErrors == 1
               ? "1 Error" : String.Format("{0} Errors", dataGridView1.iErrors));
        }
        #endregion

        #region Save & Load View Options
        /// <summary>
        /// Every visible column name is followed by a comma, the last one included; with the
        /// designer defaults the result is "Icon,Id,Component,Namespace,Description,", since
        /// GroupId and Status start hidden.
        /// </summary>
        public string getVisibleColumnNames()
        {
            StringBuilder str = new StringBuilder();
            int cnt = dataGridView1.Columns.Count;

            for (int i = 0; i < cnt; i++)
            {
                if (dataGridView1.Columns[i].Visible)
                {
                    str.AppendFormat("{0},", dataGridView1.Columns[i].Name);
                }
            }
            return str.ToString();
        }
        /// <summary>
        /// Hides every column and unchecks its menu item, then shows each listed name that matches
        /// a column. Unknown names and the empty entry left by a trailing comma match nothing. An
        /// empty string changes nothing, and neither does any call after the first one that applied
        /// a list.
        /// </summary>
        public void setVisibleColumnNames(string str)
        {
            if ((string.IsNullOrEmpty(str)) || (bColumnsInitialized))
            {
                return;
            }

            string[] arr = str.Split(',');
            int i = 0;
            int j = 0;
            int cnt = dataGridView1.Columns.Count;

            for (i = 0; i < cnt; i++)
            {
                dataGridView1.Columns[i].Visible = false;
                toggleColumnCheckedState(dataGridView1.Columns[i].Name, false);
            }

            int iLength = arr.Length;
            for (i = 0; i < iLength; i++)
            {
                string strCol = arr[i];
                for (j = 0; j < cnt; j++)
                {
                    if (dataGridView1.Columns[j].Name == strCol)
                    {
                        dataGridView1.Columns[j].Visible = true;
                        toggleColumnCheckedState(strCol, true);
                        break;
                    }
                }
            }
            bColumnsInitialized = true;
        }

        /// <summary>
        /// Types are written in the order normal, warning, error, and only the last one has no
        /// trailing comma: all expanded gives "normal,warning,error", and with only error collapsed
        /// it gives "normal,warning,".
        /// </summary>
        public string getExpandedMessageTypes()
        {
            StringBuilder str = new StringBuilder();
            if (!normal_group_collapsed)
            {
                str.AppendFormat("{0},", "normal");
            }
            if (!warning_group_collapsed)
            {
                str.AppendFormat("{0},", "warning");
            }
            if (!error_group_collapsed)
            {
                str.AppendFormat("{0}", "error");
            }
            return str.ToString();
        }

        /// <summary>
        /// Everything is collapsed first, so any type missing from the string, or every type when
        /// the string is null or empty, ends up collapsed; unknown entries are ignored.
        /// </summary>
        public void setExpandedMessageTypes(string str)
        {
            setAllMessageTypeCollapsed(true);
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            string[] arr = str.Split(',');

            int iLength = arr.Length;
            for (int i = 0; i < iLength; i++)
            {
                string s = arr[i];
                if (s == "normal")
                {
                    normal_group_collapsed = false;
                }
                else if (s == "warning")
                {
                    warning_group_collapsed = false;
                }
                else if (s == "error")
                {
                    error_group_collapsed = false;
                }
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Reacts only to header cells. A click on Description sorts by GroupId. The direction
        /// flips on every click whatever the column, so the first click after loading sorts
        /// descending and a click on another column continues from the last direction.
        /// </summary>
        private void outlookGrid1_ColumnHeaderMouseClick(
          object sender,
          DataGridViewCellMouseEventArgs e)
        {
            if ((e.RowIndex < 0) && (e.ColumnIndex >= 0))
            {
                if (this.dataGridView1.Columns[e.ColumnIndex].Name == DESCRIPTION_COLUMN_NAME)
                {
                    iSortColIndex = GROUPID_COLUMN_INDEX;
                }
                else
                {
                    iSortColIndex = e.ColumnIndex;
                }
                if (sortDirection == ListSortDirection.Ascending)
                {
                    sortDirection = ListSortDirection.Descending;
                }
                else
                {
                    sortDirection = ListSortDirection.Ascending;
                }
                sortColumn();
            }
        }

        /// <summary>
        /// NodeInserted fires for inserts anywhere in the document, so only direct children of the
        /// tracked messagelist are handled. The new row is appended at the end, and while the rows
        /// are grouped, they are grouped again so that it sits in its own group.
        /// </summary>
        void cDocument_NodeInserted(object sender, XmlNodeChangedEventArgs e)
        {
            // Only direct children of the tracked messagelist pass, and the cast then requires the
            // inserted node to be an element.
            if (e.Node.ParentNode == xmlPeer)
            {
                OutlookGridViewRow row = createOutlookGridViewRow((XmlElement)e.Node);
                if (row != null)
                {
                    //set row Tag to xml element
                    row.Tag = e.Node as XmlNode;
                    dataGridView1.Rows.Add(row as DataGridViewRow);
                    if (this.iSortColIndex >= 0)
                    {
                        sortColumn();
                    }
                }
                // Captions are refreshed even when the row is hidden, because the message was
                // still counted.
                updateToolStripButtons();
                dataGridView1.scrollTo(-1);
            }
        }
        #endregion
        #region ContextMenuStrip Handlers
        /// <summary>
        /// With CheckOnClick set, each button's Checked state has already flipped when Click fires;
        /// the three states are copied into the grid's show flags before the rows are rebuilt.
        /// </summary>
        private void toolStripButton_Click(object sender, EventArgs e)
        {
            dataGridView1.bShowError = this.toolStripButtonErrors.Checked;
            dataGridView1.bShowWarning = this.toolStripButtonWarnings.Checked;
            dataGridView1.bShowNormal = this.toolStripButtonMessages.Checked;
            filterGrid(dataGridView1.bShowNormal,
                       dataGridView1.bShowWarning,
                       dataGridView1.bShowError);
        }

        /// <summary>
        /// Removes the children of the tracked messagelist from the XML document itself, not only
        /// the grid rows, so Reload afterwards shows nothing; removals do not raise NodeInserted.
        /// </summary>
        private void ClearToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            if (xmlPeer != null)
            {
                xmlPeer.RemoveAll();
            }
            this.clear();
        }

        private void ExpandAllGroupsToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            dataGridView1.ExpandAll();
        }
        private void CollapseAllGroupsToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            dataGridView1.CollapseAll();
        }
        /// <summary>
        /// Selects every cell, copies them with header text, then clears the selection. Clipboard
        /// errors are only traced.
        /// </summary>
        private void CopyToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            dataGridView1.SelectAll();
            dataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            // SelectedCells is asked, as Mono's grid counts no cells by their Selected state.
            if (dataGridView1.SelectedCells.Count > 0)
            {
                try
                {
                    // Add the selection to the clipboard.
                    Clipboard.SetDataObject(this.dataGridView1.GetClipboardContent());
                    dataGridView1.ClearSelection();
                    Clipboard.GetText();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Copies only the current selection, with header text, and leaves the selection as it is.
        /// </summary>
        private void copySelectedToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            dataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            // SelectedCells is asked, as Mono's grid counts no cells by their Selected state.
            if (dataGridView1.SelectedCells.Count > 0)
            {
                try
                {
                    // Add the selection to the clipboard.
                    Clipboard.SetDataObject(dataGridView1.GetClipboardContent());
                    Clipboard.GetText();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
            }
        }

        private void ReloadToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            reload();
        }

        /// <summary>
        /// Writes the grid as fixed-width plain text. Each column is as wide as the longer of its
        /// Name and its longest cell text, plus 3: Name "Status" has 6 characters, and with
        /// "warning" as the longest cell the column gets 7 plus 3, 10 characters. Hidden columns
        /// are written too, and only the rows now in the grid are written, in their current order.
        /// </summary>
        private void SaveToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                string defaultFileName = string.Format("{0}_messages", sNamespace);
                saveFileDialog.DefaultExt = "txt";
                saveFileDialog.Filter = "Text Files (*.txt)|*.txt;|All Files (*.*) | *.*;";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.FileName = defaultFileName;
                if (DialogResult.OK == saveFileDialog.ShowDialog())
                {
                    //column widths: longest of header and cell texts, plus padding
                    List<int> lengthList = new List<int>();
                    int colCount = this.dataGridView1.Columns.Count;
                    for (int col = 0; col < colCount; col++)
                    {
                        int maxLen = dataGridView1.Columns[col].Name.Length;
                        int rowCount = this.dataGridView1.Rows.Count;
                        for (int r = 0; r < rowCount; r++)
                        {
                            // Convert.ToString turns a null cell value into an empty string, so
                            // empty cells still pad to the column width.
                            string cellText = Convert.ToString(dataGridView1.Rows[r].Cells[col].Value);
                            if (cellText.Length > maxLen)
                            {
                                maxLen = cellText.Length;
                            }
                        }
                        lengthList.Add(maxLen + 3);
                    }

                    using (StreamWriter streamWriter = new StreamWriter(saveFileDialog.FileName, false))
                    {
                        colCount = this.dataGridView1.Columns.Count;
                        for (int col = 0; col < colCount; col++)
                        {
                            streamWriter.Write(this.dataGridView1.Columns[col].Name.PadRight(lengthList[col]));
                        }
                        // Lines end with a bare newline character whatever the platform.
                        streamWriter.Write("\n");

                        int rowTotal = this.dataGridView1.Rows.Count;
                        for (int r = 0; r < rowTotal; r++)
                        {
                            int cellCount = this.dataGridView1.Columns.Count;
                            for (int col = 0; col < cellCount; col++)
                            {
                                streamWriter.Write(Convert.ToString(dataGridView1.Rows[r].Cells[col].Value).PadRight(lengthList[col]));
                            }
                            streamWriter.Write("\n");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        //this function toggles columns visibility and also synchronize corresponding menu item checked states
        private void toggleColumn(int column)
        {
            int i = 0;
            int cnt = this.dataGridView1.Columns.Count;

            // An index outside the column range is ignored and no event is raised.
            if ((column >= 0) && (column < cnt))
            {
                for (i = 0; i < cnt; i++)
                {
                    if (i == column)
                    {
                        dataGridView1.Columns[i].Visible = !(dataGridView1.Columns[i].Visible);
                    }
                    else
                    {
                        dataGridView1.Columns[i].Visible = dataGridView1.Columns[i].Visible;
                    }
                }
                // The event fires only after a column has flipped, so listeners can read the new
                // state through getVisibleColumnNames.
                if (ViewOptionChangedEvent != null)
                {
                    ViewOptionChangedEvent.Invoke(this, new ViewOptionChangedEventArgs(true));
                }
            }
        }
        /// <summary>
        /// Only Id, Component, Namespace and Description have menu items; GroupId, Status, Icon and
        /// unknown names leave every item unchanged.
        /// </summary>
        private void toggleColumnCheckedState(string col_name, bool visible)
        {
            if (col_name == ID_COLUMN_NAME)
            {
                idToolStripMenuItem.Checked = visible;
            }
            else if (col_name == COMPONENT_COLUMN_NAME)
            {
                componentToolStripMenuItem.Checked = visible;
            }

            if (col_name == NAMESPACE_COLUMN_NAME)
            {
                namespaceToolStripMenuItem.Checked = visible;
            }
            
            if (col_name == DESCRIPTION_COLUMN_NAME)
            {
                descriptionToolStripMenuItem.Checked = visible;
            }
        }

        /// <summary>
        /// The column and the menu check each flip independently, so they stay matched only if they
        /// were matched before the click.
        /// </summary>
        private void idToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            toggleColumn(ID_COLUMN_INDEX);
            idToolStripMenuItem.Checked = !idToolStripMenuItem.Checked;
            dataGridView1.Refresh();
        }

        private void componentToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            toggleColumn(COMPONENT_COLUMN_INDEX);
            componentToolStripMenuItem.Checked = !componentToolStripMenuItem.Checked;
            dataGridView1.Refresh();
        }

        private void namespaceToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            toggleColumn(NAMESPACE_COLUMN_INDEX);

            namespaceToolStripMenuItem.Checked = !namespaceToolStripMenuItem.Checked;
            dataGridView1.Refresh();
        }


        private void descriptionToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            toggleColumn(DESCRIPTION_COLUMN_INDEX); ;
            
            descriptionToolStripMenuItem.Checked = !descriptionToolStripMenuItem.Checked;
            dataGridView1.Refresh();
        }
        #endregion

        #region Designer
        /// <summary>
        /// Disposes the container that owns the context menu before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds the columns in the same order as the index constants. GroupId and Status start
        /// hidden, Id is a link column, and Description fills the remaining width with a 240 pixel
        /// minimum, the width createOutlookGridViewRow uses to measure row heights.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle headerCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle groupIdCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copySelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.collapseAllGroupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expandAllGroupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.showColumnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.idToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.componentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.namespaceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.descriptionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonErrors = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonWarnings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonMessages = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabelTableName = new System.Windows.Forms.ToolStripLabel();
            this.oToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.dataGridView1 = new OutlookGridView();
            this.GroupId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Icon = new System.Windows.Forms.DataGridViewImageColumn();
            this.Id = new System.Windows.Forms.DataGridViewLinkColumn();
            this.Component = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Namespace = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1.SuspendLayout();
            this.oToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.copySelectedToolStripMenuItem,
            this.toolStripSeparator4,
            this.clearToolStripMenuItem,
            this.reloadToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.toolStripSeparator3,
            this.collapseAllGroupsToolStripMenuItem,
            this.expandAllGroupsToolStripMenuItem,
            this.toolStripSeparator6,
            this.showColumnsToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(178, 198);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CopyToolStripMenuItem_MouseDown);
            // 
            // copySelectedToolStripMenuItem
            // 
            this.copySelectedToolStripMenuItem.Name = "copySelectedToolStripMenuItem";
            this.copySelectedToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.copySelectedToolStripMenuItem.Text = "Copy Selected";
            this.copySelectedToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.copySelectedToolStripMenuItem_MouseDown);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(174, 6);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ClearToolStripMenuItem_MouseDown);
            // 
            // reloadToolStripMenuItem
            // 
            this.reloadToolStripMenuItem.Name = "reloadToolStripMenuItem";
            this.reloadToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.reloadToolStripMenuItem.Text = "Reload";
            this.reloadToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ReloadToolStripMenuItem_MouseDown);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.saveToolStripMenuItem.Text = "Save to File";
            this.saveToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SaveToolStripMenuItem_MouseDown);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(174, 6);
            // 
            // collapseAllGroupsToolStripMenuItem
            // 
            this.collapseAllGroupsToolStripMenuItem.Name = "collapseAllGroupsToolStripMenuItem";
            this.collapseAllGroupsToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.collapseAllGroupsToolStripMenuItem.Text = "Collapse All Groups";
            this.collapseAllGroupsToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CollapseAllGroupsToolStripMenuItem_MouseDown);
            // 
            // expandAllGroupsToolStripMenuItem
            // 
            this.expandAllGroupsToolStripMenuItem.Name = "expandAllGroupsToolStripMenuItem";
            this.expandAllGroupsToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.expandAllGroupsToolStripMenuItem.Text = "Expand All Groups";
            this.expandAllGroupsToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExpandAllGroupsToolStripMenuItem_MouseDown);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(174, 6);
            // 
            // showColumnsToolStripMenuItem
            // 
            this.showColumnsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.idToolStripMenuItem,
            this.componentToolStripMenuItem,
            this.namespaceToolStripMenuItem,
            this.descriptionToolStripMenuItem});
            this.showColumnsToolStripMenuItem.Name = "showColumnsToolStripMenuItem";
            this.showColumnsToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.showColumnsToolStripMenuItem.Text = "Show Columns...";
            // 
            // idToolStripMenuItem
            // 
            this.idToolStripMenuItem.Checked = true;
            this.idToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.idToolStripMenuItem.Name = "idToolStripMenuItem";
            this.idToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.idToolStripMenuItem.Text = ID_COLUMN_NAME;
            this.idToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.idToolStripMenuItem_MouseDown);
            // 
            // componentToolStripMenuItem
            // 
            this.componentToolStripMenuItem.Checked = true;
            this.componentToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.componentToolStripMenuItem.Name = "componentToolStripMenuItem";
            this.componentToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.componentToolStripMenuItem.Text = COMPONENT_COLUMN_NAME;
            this.componentToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.componentToolStripMenuItem_MouseDown);
            // 
            // namespaceToolStripMenuItem
            // 
            this.namespaceToolStripMenuItem.Checked = true;
            this.namespaceToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.namespaceToolStripMenuItem.Name = "namespaceToolStripMenuItem";
            this.namespaceToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.namespaceToolStripMenuItem.Text = NAMESPACE_COLUMN_NAME;
            this.namespaceToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.namespaceToolStripMenuItem_MouseDown);
            // 
            // descriptionToolStripMenuItem
            // 
            this.descriptionToolStripMenuItem.Checked = true;
            this.descriptionToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.descriptionToolStripMenuItem.Name = "descriptionToolStripMenuItem";
            this.descriptionToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.descriptionToolStripMenuItem.Text = "Description ";
            this.descriptionToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.descriptionToolStripMenuItem_MouseDown);
            // 
            // toolStripButtonErrors
            // 
            this.toolStripButtonErrors.CheckOnClick = true;
            this.toolStripButtonErrors.Image = Resources.error2;
            this.toolStripButtonErrors.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonErrors.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonErrors.Name = "toolStripButtonErrors";
            this.toolStripButtonErrors.Size = new System.Drawing.Size(66, 22);
            this.toolStripButtonErrors.Text = "0 Errors";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonWarnings
            // 
            this.toolStripButtonWarnings.CheckOnClick = true;
            this.toolStripButtonWarnings.Image = Resources.warning2;
            this.toolStripButtonWarnings.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonWarnings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonWarnings.Name = "toolStripButtonWarnings";
            this.toolStripButtonWarnings.Size = new System.Drawing.Size(86, 22);
            this.toolStripButtonWarnings.Text = "0 Warnings";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonMessages
            // 
            this.toolStripButtonMessages.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.toolStripButtonMessages.CheckOnClick = true;
            this.toolStripButtonMessages.Image = Resources.message2;
            this.toolStripButtonMessages.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonMessages.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMessages.Name = "toolStripButtonMessages";
            this.toolStripButtonMessages.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStripButtonMessages.Size = new System.Drawing.Size(87, 22);
            this.toolStripButtonMessages.Text = "0 Messages";
            // 
            // toolStripLabelTableName
            // 
            this.toolStripLabelTableName.AutoToolTip = true;
            this.toolStripLabelTableName.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripLabelTableName.Name = "toolStripLabelTableName";
            this.toolStripLabelTableName.Size = new System.Drawing.Size(83, 22);
            this.toolStripLabelTableName.Text = "Message Table";
            // 
            // oToolStrip
            // 
            this.oToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.oToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.oToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonErrors,
            this.toolStripSeparator1,
            this.toolStripButtonWarnings,
            this.toolStripSeparator2,
            this.toolStripButtonMessages,
            this.toolStripSeparator5,
            this.toolStripLabelTableName});
            this.oToolStrip.Location = new System.Drawing.Point(0, 0);
            this.oToolStrip.Name = "oToolStrip";
            this.oToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.oToolStrip.Size = new System.Drawing.Size(519, 25);
            this.oToolStrip.TabIndex = 2;
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dataGridView1.CollapseIcon = Resources.collapse;
            headerCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = System.Drawing.SystemColors.Control;
            headerCellStyle.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            headerCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            headerCellStyle.Padding = new System.Windows.Forms.Padding(1);
            headerCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            headerCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = headerCellStyle;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.GroupId,
            this.Status,
            this.Icon,
            this.Id,
            this.Component,
            this.Namespace,
            this.Description});
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView1.ExpandIcon = Resources.expand;
            this.dataGridView1.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dataGridView1.GridColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.Location = new System.Drawing.Point(0, 25);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(2);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(519, 450);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.outlookGrid1_ColumnHeaderMouseClick);
            // 
            // GroupId
            // 
            groupIdCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.GroupId.DefaultCellStyle = groupIdCellStyle;
            this.GroupId.HeaderText = GROUPID_COLUMN_NAME;
            this.GroupId.Name = GROUPID_COLUMN_NAME;
            this.GroupId.ReadOnly = true;
            this.GroupId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.GroupId.Visible = false;
            this.GroupId.Width = 57;
            // 
            // Status
            // 
            this.Status.HeaderText = STATUS_COLUMN_NAME;
            this.Status.Name = STATUS_COLUMN_NAME;
            this.Status.ReadOnly = true;
            this.Status.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Status.Visible = false;
            this.Status.Width = 51;
            // 
            // Icon
            // 
            this.Icon.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Icon.HeaderText = "Type";
            this.Icon.MinimumWidth = 20;
            this.Icon.Name = ICON_COLUMN_NAME;
            this.Icon.ReadOnly = true;
            this.Icon.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Icon.ToolTipText = "Click here to sort messages by message type";
            this.Icon.Width = 48;
            // 
            // Id
            // 
            this.Id.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Id.HeaderText = "Link";
            this.Id.MinimumWidth = 50;
            this.Id.Name = ID_COLUMN_NAME;
            this.Id.ReadOnly = true;
            this.Id.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Id.ToolTipText = "Click here to sort messages by component id";
            // 
            // Component
            // 
            this.Component.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Component.HeaderText = COMPONENT_COLUMN_NAME;
            this.Component.Name = COMPONENT_COLUMN_NAME;
            this.Component.ReadOnly = true;
            this.Component.Width = 100;
            this.Component.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Component.ToolTipText = "Click here to sort messages by component";
            // 
            // Namespace
            // 
            this.Namespace.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Namespace.HeaderText = NAMESPACE_COLUMN_NAME;
            this.Namespace.Name = NAMESPACE_COLUMN_NAME;
            this.Namespace.ReadOnly = true;
            this.Namespace.Width = 100;
            this.Namespace.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Namespace.ToolTipText = "Click here to sort messages by namespace";
            // 
            // Description
            // 
            this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Description.HeaderText = DESCRIPTION_COLUMN_NAME;
            this.Description.Name = DESCRIPTION_COLUMN_NAME;
            this.Description.ReadOnly = true;
            this.Description.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Description.ToolTipText = "Click here to group messages";
            this.Description.MinimumWidth = 240;
            // 
            // MessageTableCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.oToolStrip);
            this.Name = "MessageTableCtrl";
            this.Size = new System.Drawing.Size(519, 475);
            this.contextMenuStrip1.ResumeLayout(false);
            this.oToolStrip.ResumeLayout(false);
            this.oToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
