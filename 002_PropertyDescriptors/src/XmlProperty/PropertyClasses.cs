/*
 * Two WinForms pieces live here. ColourListEditor is a dialog that turns a semicolon-separated
 * colour string into coloured tiles in a list view, with an "add" tile always kept at the end, and
 * then rebuilds the string from the tiles. HelpWindow hosts a WebView2 browser, and its setup runs
 * as a chain of events. The constructor creates the browser environment in the background. When
 * initialization completes, the control maps a virtual host name to a local folder and navigates
 * to the help page. When that navigation succeeds, it asks the page script for a version and
 * pushes data from its IHelpDataSource. Later Update events from the source are forwarded as
 * deltas. Failures that are not critical are reported through onError instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Drawing.Design;

using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using System.Xml.Linq;


using System.Runtime.CompilerServices;

using System.Text;
using System.Text.RegularExpressions;

namespace XmlProperty
{
    /// <summary>
    /// Modal dialog for editing colours. The caller passes the list string in, shows the dialog,
    /// and reads Value after an OK result.
    /// </summary>
    public class ColourListEditor : Form
    {
        private System.ComponentModel.IContainer components;
        private ListView oListView;
        private ContextMenuStrip oContextMenu;
        private ToolStripMenuItem btnAdd;
        private ToolStripMenuItem btnRemove;
        private ToolStripMenuItem btnChange;
        private FlowLayoutPanel oButtonPanel;
        private Button btnOk;
        private Button btnCancel;
        private ColorDialog oColourDlg;
        private ToolStripMenuItem btnSelectAll;
        private ImageList oImageList;

        /// <summary>
        /// Reports whether an exception is a runtime failure that event handlers must rethrow.
        /// Every other exception is swallowed by the handlers below.
        /// </summary>
        public static bool IsCritical(Exception ex)
        {
            if (ex is OutOfMemoryException)
                return true;
            else if (ex is AppDomainUnloadedException)
                return true;
            else if (ex is BadImageFormatException)
                return true;
            else if (ex is CannotUnloadAppDomainException)
                return true;
            else if (ex is InvalidProgramException)
                return true;
            else if (ex is StackOverflowException)
                return true;
            else if (ex is System.Threading.ThreadAbortException)
                return true;
            return false;
        }

        /// <summary>
        /// Matches strings made only of ASCII letters, including the empty string, so that such
        /// entries are treated as colour names.
        /// </summary>
        private static readonly Regex rxAZ = new Regex("^[a-zA-Z]*$", RegexOptions.Compiled);
        private static readonly ColorConverter converter = new ColorConverter();

        /// <summary>
        /// The checks run in order: "-1", then a leading '#' parsed by ColorConverter, then a plain
        /// name, then a Win32 integer read as 0x00BBGGRR (so "255" gives red). Anything else gives
        /// Color.Empty. Entries written by Add, such as "#ffff0000", are parsed back as ARGB.
        /// </summary>
        public static Color convertToColor(string str_color)
        {
            if (str_color == "-1")
                return Color.Transparent;
            else if (str_color.StartsWith("#"))
                return (Color)converter.ConvertFromString(str_color);
            else if ( rxAZ.IsMatch(str_color))
                return Color.FromName(str_color);

            if (int.TryParse(str_color, out int value))
                return System.Drawing.ColorTranslator.FromWin32(value);
            return Color.Empty;
        }

        /// <summary>
        /// Name that marks the add tile. Every helper compares item.Name against it to tell that
        /// tile apart from colour tiles.
        /// </summary>
        private static readonly string AddName = "add";

        /// <summary>
        /// Sorts items by their current position in the list, so Sort() keeps the existing order.
        /// </summary>
        private class Order : System.Collections.IComparer   
        {
            private readonly ListView oListView;
            public Order(ListView listView)
            {
                oListView = listView;
            }

            public int Compare(object x, object y)
            {
                int index_x = oListView.Items.IndexOf((ListViewItem)x);
                int index_y = oListView.Items.IndexOf((ListViewItem)y);
                // Never returns 0. It gives 1 when x comes after y and -1 otherwise.
                return (index_x - index_y) > 0 ? 1 : -1;
            }
        }

        public ColourListEditor(string list)
        {
            InitializeComponent();
            // The sorter is set before any item is added, so every later Sort uses position order.
            oListView.ListViewItemSorter = new Order(oListView);
            // An empty list gives no tile; only the add tile follows.
            foreach (string colour in list.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ListViewItem item = new ListViewItem(colour);
                // The tile's colour is parsed from the trimmed entry, but its text keeps the entry
                // exactly as split, and Value writes that text back out.
                item.BackColor = ColourListEditor.convertToColor(colour.Trim());
                oListView.Items.Add(item);
            }

            // The add tile is given the list's own background and image 0, and its text is then
            // cleared so it shows only the icon. Its Name, not its text, identifies it.
            ListViewItem item_add = new ListViewItem(AddName);
            item_add.BackColor = oListView.BackColor;
            item_add.ImageIndex = 0;
            item_add.Name = AddName;
            item_add.Text = string.Empty;
            oListView.Items.Add(item_add);
        }

        /// <summary>
        /// Joins the texts of every item except the last one, which is the add tile. For example,
        /// tiles "red", "#ff00ff00" and the add tile give Count 3, length 2, and the result
        /// "red;#ff00ff00". With only the add tile, length is 0 and the result is empty.
        /// </summary>
        public string Value
        {
            get
            {
                StringBuilder buf = new StringBuilder();
                int index;
                int length = oListView.Items.Count - 1;
                if (length > 0)
                {
                    buf.Append(oListView.Items[0].Text);
                    for (index = 1; index < length; ++index)
                    {
                        buf.Append(";");
                        buf.Append(oListView.Items[index].Text);
                    }
                }
                return buf.ToString();
            }
        }

        /// <summary>
        /// The add tile is left to default drawing so its image shows. Every colour tile is filled
        /// with its BackColor and its text is drawn on top.
        /// </summary>
        private void oListView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            if (e.Item.Name == AddName)
            {
                e.DrawDefault = true;
                return;
            }

            using (Brush b = new SolidBrush(e.Item.BackColor)) // disposed
                e.Graphics.FillRectangle(b, e.Bounds);
            e.DrawText();

            // e.Bounds is in list-view coordinates while Cursor.Position is in screen coordinates,
            // so the bounds are converted before the hover test. A hovered tile gets a white
            // 3-pixel frame with a black 1-pixel frame on top.
            Rectangle screen_bounds = oListView.RectangleToScreen(e.Bounds);
            if (screen_bounds.Contains(Cursor.Position))
            {
                using (Pen p_large = new Pen(Color.White, 3)) // disposed
                using (Pen p_small = new Pen(Color.Black, 1)) // disposed
                {
                    e.Graphics.DrawRectangle(p_large, e.Bounds);
                    e.Graphics.DrawRectangle(p_small, e.Bounds);
                }
            }
        }

        /// <summary>
        /// A double-click opens the colour editor only for a colour tile. getItemAt with add=false
        /// ignores the add tile.
        /// </summary>
        private void oListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                ListViewItem next = getItemAt(e.X, e.Y, false);
                if (next != null)
                    Edit(next);
            }
            catch (Exception ex)
            {
                // Critical failures are rethrown. Any other exception is dropped without notice,
                // as in every handler of this dialog.
                if (IsCritical(ex)) throw;
            }
        }

        /// <summary>
        /// A single click reacts only when it hits the add tile, which opens the colour dialog to
        /// add a new colour.
        /// </summary>
        private void oListView_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                ListViewItem next = getItemAt(e.X, e.Y, true);
                if (next != null)
                    Add();
            }
            catch (Exception ex)
            {
                if (IsCritical(ex)) throw;
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                Add();
            }
            catch (Exception ex)
            {
                if (IsCritical(ex)) throw;
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                // getSelectedItem returns a separate list without the add tile. Items can
                // therefore be removed while looping over it, and the add tile can never be
                // removed.
                foreach (ListViewItem item in getSelectedItem())
                    oListView.Items.Remove(item);
            }
            catch (Exception ex)
            {
                if (IsCritical(ex)) throw;
            }
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            try
            {
                // When several tiles are selected, only the first one is edited.
                List<ListViewItem> items = getSelectedItem();
                if (items.Count > 0)
                    Edit(items[0]);
            }
            catch (Exception ex)
            {
                if (IsCritical(ex)) throw;
            }
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            try
            {
                // This also selects the add tile. Remove and Change filter it out through
                // getSelectedItem.
                foreach (ListViewItem item in oListView.Items)
                    item.Selected = true;
            }
            catch (Exception ex)
            {
                if (IsCritical(ex)) throw;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// If the colour dialog is cancelled, nothing changes. Otherwise the colour is stored as
        /// eight hex digits of ARGB, so opaque red becomes "#ffff0000". The new tile is inserted
        /// just before the add tile, which keeps that tile last.
        /// </summary>
        private void Add()
        {
            Debug.Assert(oColourDlg != null);
            if (oColourDlg.ShowDialog() != DialogResult.OK)
                return;

            ListViewItem item = new ListViewItem(string.Format("#{0:x8}",oColourDlg.Color.ToArgb()));
            item.BackColor = oColourDlg.Color;
            oListView.Items.Insert(oListView.Items.Count -1, item);
            oListView.Sort();
        }

        /// <summary>
        /// The dialog opens showing the tile's current colour. The tile's text and background
        /// change only when the user confirms with OK.
        /// </summary>
        private void Edit(ListViewItem item)
        {
            Debug.Assert(oColourDlg != null);
            if (item == null)
                return;
            oColourDlg.Color = item.BackColor;
            if (oColourDlg.ShowDialog() != DialogResult.OK)
                return;
            item.Text = string.Format("#{0:x8}", oColourDlg.Color.ToArgb());
            item.BackColor = oColourDlg.Color;
        }

        /// <summary>
        /// Hit-tests the list and filters by tile kind. With add=true, only the add tile is
        /// returned. With add=false, only colour tiles are returned. A miss gives null.
        /// </summary>
        private ListViewItem getItemAt(int x, int y, bool add)
        {
            ListViewItem item = oListView.GetItemAt(x, y);
            if (item == null)
                return null;
            if (item.Name == AddName && add)
                return item;
            if (item.Name != AddName && !add)
                return item;
            return null;
        }

        private List<ListViewItem> getSelectedItem()
        {
            List<ListViewItem> selected = new List<ListViewItem>();

            foreach (ListViewItem item in oListView.SelectedItems)
            {
                if (item.Name == AddName)
                    continue;
                selected.Add(item);
            }
            return selected;
        }

        /// <summary>
        /// components owns the context menu and the image list, which were created with the
        /// container, so disposing it frees them together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// OwnerDraw routes item painting through oListView_DrawItem. The menu shortcuts are
        /// Insert, Delete, Ctrl+Insert and Ctrl+A, and the OK button is also the AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ColourListEditor));
            this.oListView = new ListView();
            this.oContextMenu = new ContextMenuStrip(this.components);
            this.btnAdd = new ToolStripMenuItem();
            this.btnRemove = new ToolStripMenuItem();
            this.btnChange = new ToolStripMenuItem();
            this.btnSelectAll = new ToolStripMenuItem();
            this.oImageList = new ImageList(this.components);
            this.oButtonPanel = new FlowLayoutPanel();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.oColourDlg = new ColorDialog();
            this.oContextMenu.SuspendLayout();
            this.oButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // oListView
            // 
            this.oListView.Activation = ItemActivation.OneClick;
            this.oListView.ContextMenuStrip = this.oContextMenu;
            this.oListView.Dock = DockStyle.Fill;
            this.oListView.HideSelection = false;
            this.oListView.HotTracking = true;
            this.oListView.HoverSelection = true;
            this.oListView.LabelWrap = false;
            this.oListView.LargeImageList = this.oImageList;
            this.oListView.Location = new Point(0, 0);
            this.oListView.Name = "oListView";
            this.oListView.OwnerDraw = true;
            this.oListView.Size = new Size(454, 347);
            this.oListView.TabIndex = 1;
            this.oListView.TileSize = new Size(75, 30);
            this.oListView.UseCompatibleStateImageBehavior = false;
            this.oListView.View = View.Tile;
            this.oListView.DrawItem += new DrawListViewItemEventHandler(this.oListView_DrawItem);
            this.oListView.MouseClick += new MouseEventHandler(this.oListView_MouseClick);
            this.oListView.MouseDoubleClick += new MouseEventHandler(this.oListView_MouseDoubleClick);
            // 
            // oContextMenu
            // 
            this.oContextMenu.Items.AddRange(new ToolStripItem[] { this.btnAdd, this.btnRemove, this.btnChange, this.btnSelectAll });
            this.oContextMenu.Name = "oContextMenu";
            this.oContextMenu.Size = new Size(165, 92);
            // 
            // btnAdd
            // 
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.ShortcutKeys = Keys.Insert;
            this.btnAdd.Size = new Size(164, 22);
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.ShortcutKeys = Keys.Delete;
            this.btnRemove.Size = new Size(164, 22);
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // btnChange
            // 
            this.btnChange.Name = "btnChange";
            this.btnChange.ShortcutKeys = Keys.Control | Keys.Insert;
            this.btnChange.Size = new Size(164, 22);
            this.btnChange.Text = "Change";
            this.btnChange.Click += new EventHandler(this.btnChange_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.ShortcutKeys = Keys.Control | Keys.A;
            this.btnSelectAll.Size = new Size(164, 22);
            this.btnSelectAll.Text = "Select All";
            this.btnSelectAll.Click += new EventHandler(this.btnSelectAll_Click);
            // 
            // oImageList
            // 
            this.oImageList.ImageStream = (ImageListStreamer)resources.GetObject("oImageList.ImageStream");
            this.oImageList.TransparentColor = Color.Transparent;
            this.oImageList.Images.SetKeyName(0, "add.png");
            // 
            // oButtonPanel
            // 
            this.oButtonPanel.Controls.Add(this.btnOk);
            this.oButtonPanel.Controls.Add(this.btnCancel);
            this.oButtonPanel.Dock = DockStyle.Bottom;
            this.oButtonPanel.FlowDirection = FlowDirection.RightToLeft;
            this.oButtonPanel.Location = new Point(0, 315);
            this.oButtonPanel.Name = "oButtonPanel";
            this.oButtonPanel.Size = new Size(454, 32);
            this.oButtonPanel.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(376, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(295, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // oColourDlg
            // 
            this.oColourDlg.AnyColor = true;
            this.oColourDlg.FullOpen = true;
            this.oColourDlg.SolidColorOnly = true;
            // 
            // ColourListEditor
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(454, 347);
            this.Controls.Add(this.oButtonPanel);
            this.Controls.Add(this.oListView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColourListEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Colour List";
            this.oContextMenu.ResumeLayout(false);
            this.oButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// A browser control that shows help pages from a local folder and feeds them data from an
    /// IHelpDataSource through the page's dynhelp script object.
    /// </summary>
    class HelpWindow : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Raised with the exception whenever setup, navigation or a data push fails in a way that
        /// is not critical.
        /// </summary>
        public event EventHandler<ErrorEventArgs> onError;

        /// <summary>
        /// Subfolder of the user's local application data that holds the browser's user data.
        /// </summary>
        protected static readonly string DataLocation = "Contoso Grid Labs\\WebView";

        private System.ComponentModel.IContainer components;
        private Microsoft.Web.WebView2.WinForms.WebView2 oBrowser;

        /// <summary>
        /// Result of the page probe: -1 means not yet asked, 0 means the page answered with no
        /// integer, and 1 means the page supports dynhelp.init and dynhelp.harmonize. Any other
        /// number makes Navigate and the data pushes do nothing.
        /// </summary>
        private int iVersion = -1;
        /// <summary>
        /// Set once the browser core is ready. Navigate and every data push wait for it.
        /// </summary>
        private bool bIsIntialized;
        /// <summary>
        /// True only between a successful NavigationCompleted and the next NavigationStarting, so
        /// scripts never run against a page that is still loading.
        /// </summary>
        private bool bIsLoaded = false;
        private IHelpDataSource oDataSource;

        public HelpWindow()
        {
            InitializeComponent();

            try
            {
                // The user-data folder is created before the environment is requested.
                string folder_path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                folder_path = Path.Combine(folder_path, DataLocation);
                if (!Directory.Exists(folder_path))
                    Directory.CreateDirectory(folder_path);

                var task = Microsoft.Web.WebView2.Core.CoreWebView2Environment.CreateAsync(userDataFolder: folder_path);
                // The environment is completed through this thread's message loop, so it is not
                // waited for here: the browser is set up, or the failure reported, once it is done.
                task.ContinueWith(t =>
                {
                    // A faulted task wraps the real failure in an AggregateException, so the inner
                    // exception is the one reported.
                    if (t.IsFaulted)
                        onError?.Invoke(this, new ErrorEventArgs(t.Exception.InnerException));
                    else
                        this.oBrowser.EnsureCoreWebView2Async(t.Result);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                // This catch covers only synchronous failures, such as folder creation. Failures
                // of the environment task are reported by the continuation above.
                if (Exceptions.IsCritical(ex)) throw;
                onError?.Invoke(this, new ErrorEventArgs(ex));
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string Url {get { return this.DataSource == null ? string.Empty : string.Format("http://{0}/{1}", this.Domain, this.DataSource.PageName); }}

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Domain")]
        public string Domain { get; set; }

        [System.ComponentModel.Browsable(false)]
        public IHelpDataSource DataSource
        {
            get { return this.oDataSource; }
            // The handler is removed from the old source, so only the current source can push
            // deltas. iVersion is reset so the new page is probed again. If the browser is not
            // ready yet, Navigate returns early, and initialization completion calls it later.
            set
            {
                if (oDataSource == value)
                    return;

                if (oDataSource != null)
                    oDataSource.Update -= ODataSource_Update;

                this.oDataSource = value;
                this.iVersion = -1;

                if (oDataSource != null)
                {
                    oDataSource.Update += ODataSource_Update;
                    Navigate();
                }
            } 
        }
        /// <summary>
        /// Runs the same checks as Navigate and also requires the page file to exist inside the
        /// mapped folder.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(this.Domain))
                    return false;

                if (this.DataSource == null)
                    return false;

                if (string.IsNullOrEmpty(this.DataSource.Path) || string.IsNullOrEmpty(this.DataSource.Namespace))
                    return false;

                string path = Path.Combine(this.DataSource.Path, this.DataSource.Namespace);
                if (!Directory.Exists(path))
                    return false;

                string filename = Path.Combine(path, this.DataSource.PageName);
                if (!File.Exists(filename))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Returns without doing anything until the browser is initialized, a Domain is set, and
        /// the folder Path/Namespace exists.
        /// </summary>
        protected void Navigate()
        {
            if (this.oBrowser?.CoreWebView2 == null)
                return;

            if (!this.bIsIntialized)
                return;

            if (string.IsNullOrEmpty(this.Domain))
                return;

            if (DataSource == null)
                return;

            if (string.IsNullOrEmpty(this.DataSource.Path) || string.IsNullOrEmpty(this.DataSource.Namespace))
                return;

            string path = Path.Combine(this.DataSource.Path, this.DataSource.Namespace);
            if (!Directory.Exists(path))
                return;

            // this give the full ability to iframe everything
            this.oBrowser.CoreWebView2.SetVirtualHostNameToFolderMapping(this.Domain,path, Microsoft.Web.WebView2.Core.CoreWebView2HostResourceAccessKind.Allow);
            // An unprobed or version-1 page loads the plain Url. A version-0 page is reloaded with
            // the source's query string, because it cannot receive data by script.
            if (this.iVersion == -1 || this.iVersion == 1)
                this.oBrowser.CoreWebView2.Navigate(this.Url);
            else if (iVersion == 0)
                this.oBrowser.CoreWebView2.Navigate(string.Format("{0}?{1}", this.Url, this.DataSource.GetQueryString()));
        }
        protected async void InializeData()
        {
            // As an async void method it passes no exception to its caller: a failure, also one
            // after the await such as a control torn down during the probe, is reported here.
            try
            {
                if (this.oBrowser?.CoreWebView2 == null)
                    return;
                if (!bIsIntialized)
                    return;
                if (!bIsLoaded)
                    return;
                if (DataSource == null)
                    return;

                JsonObject obj = DataSource.GetData();
                if (obj == null)
                    return;

                // A version-0 page already received its data through the query string, so
                // returning here stops the reload that Navigate starts from looping.
                if (iVersion == 0)
                    return;

                // The script result comes back as JSON text. An answer that is not a bare integer,
                // such as "null", sets version 0.
                string result = await this.oBrowser.CoreWebView2.ExecuteScriptAsync("dynhelp.getVersion()");
                if (!int.TryParse(result, out this.iVersion))
                    this.iVersion = 0;

                // Switches to query-string delivery. The reload raises NavigationCompleted again,
                // and that second call stops at the version-0 check.
                if (iVersion == 0)
                {
                    Navigate(); 
                    return;
                }

                if (iVersion == 1)
                {
                    // Backslashes are escaped before quotes, so the backslashes added for quotes
                    // are not doubled again. For example, a"b becomes a\"b. A null language is
                    // formatted as an empty string.
                    string language = this.DataSource.Language?.Replace("\\", "\\\\").Replace("\"", "\\\"");
                    // Placeholder {1} is the language and {0} is the data, so the script receives
                    // language first and data second.
                    string executed = string.Format("dynhelp.init(\"{1}\", {0})", obj.ToString(), language);
                    // The call is not awaited, so a script error here does not reach the catch
                    // below.
                    this.oBrowser.CoreWebView2.ExecuteScriptAsync(executed);
                }
            }
            catch (Exception ex)
            {
                if (Exceptions.IsCritical(ex)) throw;
                onError?.Invoke(this, new ErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// Pushes a delta from the data source. A version-0 page is reloaded whatever the delta
        /// holds. While the version is still -1, nothing is sent.
        /// </summary>
        protected void UpdateData(JsonObject obj)
        {
            if (iVersion == 0)
            {
                Navigate();
                return;
            }

            if (obj == null)
                return;

            if (this.oBrowser?.CoreWebView2 == null)
                return;
            if (!bIsIntialized)
                return;
            if (!bIsLoaded)
                return;

            if (iVersion == 1)
            {
                // Passes the delta to the page's harmonize function together with a literal true.
                string executed = string.Format("dynhelp.harmonize({0},{1})", obj.ToString(), "true");
                this.oBrowser.CoreWebView2.ExecuteScriptAsync(executed);
            }
        }

        /// <summary>
        /// A failed navigation leaves bIsLoaded false, so no data is pushed into an error page.
        /// </summary>
        private void oBrowser_NavigationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                if (!e.IsSuccess) 
                    return;
                this.bIsLoaded = true;
                this.InializeData();
            }
            catch (Exception ex)
            {
                if (Exceptions.IsCritical(ex)) throw;
                onError?.Invoke(this, new ErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// Any new navigation, including the reload for version 0, marks the page as not loaded
        /// until it completes.
        /// </summary>
        private void oBrowser_NavigationStarting(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
        {
            try
            {
                this.bIsLoaded = false;
            }
            catch (Exception ex)
            {
                if (Exceptions.IsCritical(ex)) throw;
                onError?.Invoke(this, new ErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// The first successful initialization sets the ready flag and starts the first navigation.
        /// </summary>
        private void oBrowser_CoreWebView2InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            try
            {
                if (!e.IsSuccess) 
                    return;

                if (this.oBrowser.CoreWebView2 == null)
                    return;

                this.bIsIntialized = true;
                Navigate();
            }
            catch (Exception ex)
            {
                if (Exceptions.IsCritical(ex)) throw;
                onError?.Invoke(this, new ErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// Forwards only the delta carried by the event. Failures are reported through onError
        /// instead of reaching the data source.
        /// </summary>
        private void ODataSource_Update(object sender, HelpDataUpdateEventArgs e)
        {
            try
            {
                UpdateData(e.Delta);
            }
            catch (Exception ex)
            {
                if (Exceptions.IsCritical(ex)) throw;
                onError?.Invoke(this, new ErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// components is disposed only when not null, so base disposal always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.oBrowser = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)(this.oBrowser)).BeginInit();
            this.SuspendLayout();
            // 
            // oBrowser
            // 
            this.oBrowser.AllowExternalDrop = true;
            this.oBrowser.CreationProperties = null;
            this.oBrowser.DefaultBackgroundColor = Color.White;
            this.oBrowser.Dock = DockStyle.Fill;
            this.oBrowser.Location = new Point(0, 0);
            this.oBrowser.Name = "oBrowser";
            this.oBrowser.Size = new Size(531, 395);
            this.oBrowser.TabIndex = 0;
            this.oBrowser.ZoomFactor = 1D;
            this.oBrowser.CoreWebView2InitializationCompleted += new EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs>(this.oBrowser_CoreWebView2InitializationCompleted);
            this.oBrowser.NavigationStarting += new EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs>(this.oBrowser_NavigationStarting);
            this.oBrowser.NavigationCompleted += new EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs>(this.oBrowser_NavigationCompleted);
            // 
            // HelpWindow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.oBrowser);
            this.Name = "HelpWindow";
            this.Size = new Size(531, 395);
            ((System.ComponentModel.ISupportInitialize)(this.oBrowser)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
