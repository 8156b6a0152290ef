/*
 * Shows five read-only grids of layers, ports, parameters, computations and failures under a
 * toolbar, lets the user copy selected rows, and exports the visible grid. Callers fill the grids
 * through the Add methods. On save, the dialog picks a path, NeedSaveInfo subscribers receive the
 * arguments before anything is written, and Save writes CSV or space-padded text. Export headers
 * come from the column Tags, so InitializeTags must run after InitializeComponent. Copy and save
 * act on the grid that GridView returns.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace PropertyViewer {
  public class PropertyViewControl : UserControl {
    // designer managed controls
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Toolbar holding the five tab items, each tied to one grid through its Control property, plus
    /// the help and save buttons.
    /// </summary>
    private ToolStrip oHeader;
    private DataGridView oLayersGrid;
    private ToolStripTab tbLayers;
    private ToolStripTab tbPorts;
    private ToolStripTab tbParams;
    private ToolStripTab tbComp;
    private ToolStripTab tbFail;
    private ToolStripButton btnHelp;
    private ToolStripButton btnSave;
    private DataGridView oPortsGrid;
    private DataGridView oParameterGrid;
    private DataGridView oCompuGrid;
    private DataGridViewTextBoxColumn oCompuNameCol;
    private DataGridViewTextBoxColumn oCompuExpCol;
    private DataGridViewTextBoxColumn oCompuTypeCol;
    private DataGridViewTextBoxColumn oCompuValCol;
    private DataGridView oFailGrid;
    private DataGridViewTextBoxColumn oErrNumCol;
    private DataGridViewTextBoxColumn oErrTraceCol;
    private DataGridViewTextBoxColumn oLayerNumCol;
    private DataGridViewTextBoxColumn oLayerExp;
    private DataGridViewCheckBoxColumn oLayerActiveCol;
    private DataGridViewTextBoxColumn oParamNameCol;
    private DataGridViewTextBoxColumn oParamCapCol;
    private DataGridViewTextBoxColumn oParamTypeCol;
    private DataGridViewTextBoxColumn oParamUnitCol;
    private DataGridViewTextBoxColumn oParamMinCol;
    private DataGridViewTextBoxColumn oParamMaxCol;
    private DataGridViewTextBoxColumn oParamDataCol;
    private DataGridViewTextBoxColumn oParamValCol;
    private DataGridViewCheckBoxColumn oParamActiveCol;
    private DataGridViewTextBoxColumn oPortNameCol;
    private DataGridViewTextBoxColumn oPortExpCol;
    private DataGridViewTextBoxColumn oPortsMCol;
    private DataGridViewTextBoxColumn oPortTypeCol;
    private DataGridViewTextBoxColumn oPortsDimCol;
    private DataGridViewCheckBoxColumn oPortActiveCol;
    private SaveFileDialog oSaveFileDialog;
    private ContextMenuStrip oContextMenu;
    private ToolStripMenuItem btnCmCopy;

    // events for help requests and save information
    public event EventHandler<System.EventArgs> Help;
    public event EventHandler<NeedSaveInfoEventArgs> NeedSaveInfo ;
    
    // constructor
    public PropertyViewControl() {
      // required UI initializer
      InitializeComponent();
      // init tag properties
      InitializeTags();
    }
    
    // assign the export names of grids and columns
    protected void InitializeTags() {
      // The grid Tag is passed to NeedSaveInfoEventArgs as its third argument. Each column Tag is
      // cast to string and used as the export header, and ColumnWidths reads its Length, so a
      // column left without a Tag makes export throw.
      oLayersGrid.Tag = "Layers";
      oPortsGrid.Tag = "Ports";
      oParameterGrid.Tag = "Parameters";
      oCompuGrid.Tag = "Computations";
      oFailGrid.Tag = "Failures";
      oCompuNameCol.Tag = "NAME";
      oCompuExpCol.Tag = "EXPRESSION";
      oCompuTypeCol.Tag = "TYPE";
      oCompuValCol.Tag = "VALUE";
      oErrNumCol.Tag = "ERROR #";
      oErrTraceCol.Tag = "TRACE";
      oLayerNumCol.Tag = "LAYER #";
      oLayerExp.Tag = "EXPRESSION";
      oParamNameCol.Tag = "NAME";
      oParamCapCol.Tag = "CAPTION";
      oParamTypeCol.Tag = "TYPE";
      oParamUnitCol.Tag = "UNIT";
      oParamMinCol.Tag = "MINIMUM";
      oParamMaxCol.Tag = "MAXIMUM";
      oParamDataCol.Tag = "DATA";
      oParamValCol.Tag = "VALUE";
      oPortNameCol.Tag = "NAME";
      oPortExpCol.Tag = "EXPRESSION";
      oPortsMCol.Tag = "M";
      oPortTypeCol.Tag = "TYPE";
      oPortsDimCol.Tag = "DIM";
      // Checkbox columns get the short header "F"; their cells export as "*" or an empty string.
      oPortActiveCol.Tag = "F";
      oLayerActiveCol.Tag = "F";
      oParamActiveCol.Tag = "F";
    }
    
    // add layer to datagrid
    public void AddLayer(int id, string exp, bool active) {
      // The values must follow the designer's column order: number, expression, enabled flag.
      oLayersGrid.Rows.Add(id,exp,active);
    }
    
    // add port to datagrid
    public void AddPort(string name, string exp, string m, string type, string dim, bool active) {
      // Order is name, expression, M, type, dim, enabled, matching the six columns of the ports
      // grid.
      oPortsGrid.Rows.Add(name,exp,m,type,dim,active);
    }
    
    // add parameter to datagrid
    public void AddParameter(string name, string caption, string type, string unit, string min,
        string max, string data, string value, bool active) {
      // The nine values fill the parameter columns left to right, ending with the enabled
      // checkbox.
      oParameterGrid.Rows.Add(name,caption,type,unit,min,max,data,value,active);
    }
    
    // add computation to datagrid
    public void AddComputation(string name, string exp, string type, string value) {
      oCompuGrid.Rows.Add(name,exp,type,value);
    }
    
    // add failure to datagrid
    public void AddFailure(int id, string trace) {
      oFailGrid.Rows.Add(id,trace);
    }
    
    // event handlers for the copy button clicks
    void btnCopy_Click(object sender, System.EventArgs e) {
      try {
        // Copies only when the visible grid has selected rows; ClipboardCopyMode leaves out the
        // header text, and any clipboard error is ignored.
        DataGridView v = GridView;
        if(v != null && v.SelectedRows.Count > 0)
          Clipboard.SetDataObject(v.GetClipboardContent());
      }
      catch(Exception) {
        // ignore
      }
    }
    void btnSave_Click(object sender, System.EventArgs e) {
      // A file that cannot be written is reported to the user.
      try {
        if(oSaveFileDialog.ShowDialog() == DialogResult.OK) {
          DataGridView grid = GridView;
          if(grid != null) {
            string path = oSaveFileDialog.FileName;
            // The CSV flag comes only from the file extension, not from the filter the user picked
            // in the dialog.
            NeedSaveInfoEventArgs args = new NeedSaveInfoEventArgs(path,IsCSV(path),
              (string) grid.Tag);
            // Subscribers run before the file is opened, so they can fill in the header that Save
            // writes first.
            if(NeedSaveInfo != null)
              NeedSaveInfo(this,args);
            if(grid != null)
              Save(grid,args);
          }
        }
      }
      catch(Exception ex) {
        // Dialog, event handler and file errors all end up here as one message box.
        MessageBox.Show(ex.Message,"Save",MessageBoxButtons.OK,MessageBoxIcon.Error);
      }
    }

    // help button handler
    void btnHelp_Click(object sender, System.EventArgs e) {
      try {
        // With no subscriber the click does nothing; exceptions thrown by a handler are ignored.
        if(Help != null)
          Help(this,EventArgs.Empty);
      }
      catch(Exception) {
        // ignore
      }
    }
    string CSVQuote(string text) {
      // A field is quoted only if it holds a comma, a line break or a double quote. Inner quotes
      // are doubled, so a"b,c becomes "a""b,c".
      bool bq = text.IndexOfAny(new char[] { ',', '\r', '\n' }) >= 0;
      bool qq = text.IndexOf('\"') >= 0;
      if(bq || qq) {
        if(qq)
          text = text.Replace("\"","\"\"");
        text = "\"" + text + "\"";
      }
      return text;
    }
    void Save(DataGridView grid, NeedSaveInfoEventArgs args) {
      ASCIIEncoding ascii = new ASCIIEncoding();
      // Passing false to StreamWriter overwrites an existing file. ASCIIEncoding turns characters
      // outside ASCII into '?'.
      using(StreamWriter writer = new StreamWriter(args.FileName,false,ascii)) {
        // write header
        writer.WriteLine(args.Header);
        // column widths
        int[] widths = ColumnWidths(grid);
        // write column headers
        int c,nc = grid.ColumnCount;
        // In CSV mode every header, including the last, is followed by a comma. In text mode each
        // header except the last is padded to its column width plus 10.
        for(c = 0; c < nc; c++) {
          string s = (string) grid.Columns[c].Tag;
          if(args.CSV) {
            s = CSVQuote(s) + ",";
          }
          else if(c < nc-1) {
            s = s.PadRight(widths[c]+10,' ');
          }
          writer.Write(s);
        }
        // The first call ends the header row; the next two write blank lines before the data.
        writer.WriteLine();
        writer.WriteLine();
        writer.WriteLine();
        // write all rows
        int r,nr = grid.RowCount;
        for(r = 0; r < nr; r++) {
          writer.Write(GetText(grid.Rows[r],args.CSV,widths,10));
        }
      }
    }
    static bool IsCSV(string filepath) {
      // The comparison ignores case, so "out.CSV" is written as CSV and "out.txt" as padded text.
      return Path.GetExtension(filepath).Equals(".csv",StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Each width is the longest of the header Tag and the column's cell texts. For example, header
    /// "NAME" (4) with cells "a" and "gamma" gives 5. Widths are measured before CSV quoting.
    /// </summary>
    static int[] ColumnWidths(DataGridView grid) {
      // compute the column widths that match the content in a datagridview
      int[] widths = new int[grid.ColumnCount];
      int c,nc = grid.ColumnCount;
      int r,nr = grid.RowCount;
      for(c = 0; c < nc; c++) {
        string header = (string) grid.Columns[c].Tag;
        widths[c] = header.Length;
        for(r = 0; r < nr; r++) {
          widths[c] = Math.Max(widths[c],GetText(grid.Rows[r],grid.Columns[c]).Length);
        }
      }
      return widths;
    }
    static string GetText(DataGridViewRow row, DataGridViewColumn col) {
      // True gives "*"; any other value gives "". A null cell value would throw here.
      if(col is DataGridViewCheckBoxColumn)
        return !row.Cells[col.Index].Value.Equals(true)?  "" : "*";
      // Convert.ToString turns a null value into an empty string.
      return Convert.ToString(row.Cells[col.Index].Value);
    }
    string GetText(DataGridViewRow row, bool csv, int[] widths, int padding) {
      StringBuilder sb = new StringBuilder();
      int c;
      int nc = row.Cells.Count;
      for(c = 0; c < nc; c++) {
        string text = GetText(row,row.Cells[c].OwningColumn);
        if(csv) {
          sb.Append(CSVQuote(text));
          // Each CSV field, including the last, is followed by a comma, matching the header row.
          sb.Append(',');
        }
        else {
          sb.Append(text);
          // The gap is width plus padding minus text length. With width 5, padding 10 and text
          // "a", 14 spaces follow, so each column starts 15 characters after the previous one, the
          // same spacing as the headers. Unlike the header row, the last column is padded too.
          sb.Append(' ',widths[c] + padding - text.Length);
        }
      }
      sb.AppendLine();
      return sb.ToString();
    }
    /// <summary>
    /// Checks the grids in a fixed order and returns the first visible one, or null when none is
    /// visible; both callers handle null.
    /// </summary>
    DataGridView GridView {
      get {
        if(oLayersGrid.Visible) return oLayersGrid;
        if(oPortsGrid.Visible) return oPortsGrid;
        if(oParameterGrid.Visible) return oParameterGrid;
        if(oCompuGrid.Visible) return oCompuGrid;
        if(oFailGrid.Visible) return oFailGrid;
        return(null);
      }
    }
    // inherited
    protected override void Dispose(bool disposing) {
      // components owns the context menu, so it is disposed here together with the control.
      if(disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    // designer generated code follows
    #region Windows Form Designer generated code
    void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 =
        new System.Windows.Forms.DataGridViewCellStyle();
      System.ComponentModel.ComponentResourceManager resources =
        new System.ComponentModel.ComponentResourceManager(typeof(PropertyViewControl));
      this.oHeader = new System.Windows.Forms.ToolStrip();
      this.tbLayers = new ToolStripTab();
      this.oLayersGrid = new System.Windows.Forms.DataGridView();
      this.oLayerNumCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oLayerExp = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oLayerActiveCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.oContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.btnCmCopy = new System.Windows.Forms.ToolStripMenuItem();
      this.tbPorts = new ToolStripTab();
      this.oPortsGrid = new System.Windows.Forms.DataGridView();
      this.oPortNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oPortExpCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oPortsMCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oPortTypeCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oPortsDimCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oPortActiveCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.tbParams = new ToolStripTab();
      this.oParameterGrid = new System.Windows.Forms.DataGridView();
      this.oParamNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oParamCapCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oParamTypeCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oParamUnitCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oParamMinCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oParamMaxCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oParamDataCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oParamValCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oParamActiveCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.tbComp = new ToolStripTab();
      this.oCompuGrid = new System.Windows.Forms.DataGridView();
      this.oCompuNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oCompuExpCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oCompuTypeCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oCompuValCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.tbFail = new ToolStripTab();
      this.oFailGrid = new System.Windows.Forms.DataGridView();
      this.oErrNumCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.oErrTraceCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.btnHelp = new System.Windows.Forms.ToolStripButton();
      this.btnSave = new System.Windows.Forms.ToolStripButton();
      this.oSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
      this.oHeader.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.oLayersGrid)).BeginInit();
      this.oContextMenu.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.oPortsGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.oParameterGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.oCompuGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.oFailGrid)).BeginInit();
      this.SuspendLayout();
      this.oHeader.AllowMerge = false;
      this.oHeader.BackColor = System.Drawing.Color.White;
      this.oHeader.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.oHeader.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.tbLayers,
      this.tbPorts,
      this.tbParams,
      this.tbComp,
      this.tbFail,
      this.btnHelp,
      this.btnSave});
      this.oHeader.Location = new System.Drawing.Point(0, 0);
      this.oHeader.Name = "oHeader";
      this.oHeader.Size = new System.Drawing.Size(746, 25);
      this.oHeader.TabIndex = 2;
      this.tbLayers.Control = this.oLayersGrid;
      this.tbLayers.Name = "tbLayers";
      this.tbLayers.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.tbLayers.Size = new System.Drawing.Size(89, 22);
      this.tbLayers.Text = "Transparencies";
      this.oLayersGrid.AllowUserToAddRows = false;
      this.oLayersGrid.AllowUserToDeleteRows = false;
      this.oLayersGrid.AllowUserToResizeRows = false;
      dataGridViewCellStyle1.BackColor = System.Drawing.Color.Linen;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
      this.oLayersGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
      this.oLayersGrid.BackgroundColor = System.Drawing.Color.White;
      this.oLayersGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.oLayersGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Transparent;
      dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.oLayersGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
      this.oLayersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.oLayersGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
      this.oLayerNumCol,
      this.oLayerExp,
      this.oLayerActiveCol});
      this.oLayersGrid.ContextMenuStrip = this.oContextMenu;
      dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
      dataGridViewCellStyle3.Font = new System.Drawing.Font("Consolas", 8.25F);
      dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.oLayersGrid.DefaultCellStyle = dataGridViewCellStyle3;
      this.oLayersGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.oLayersGrid.GridColor = System.Drawing.SystemColors.ControlLight;
      this.oLayersGrid.Location = new System.Drawing.Point(0, 25);
      this.oLayersGrid.Name = "oLayersGrid";
      this.oLayersGrid.ReadOnly = true;
      this.oLayersGrid.RowHeadersVisible = false;
      this.oLayersGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.oLayersGrid.Size = new System.Drawing.Size(746, 500);
      this.oLayersGrid.TabIndex = 3;
      this.oLayersGrid.Visible = false;
      this.oLayerNumCol.Frozen = true;
      this.oLayerNumCol.HeaderText = "Transparency #";
      this.oLayerNumCol.Name = "oLayerNumCol";
      this.oLayerNumCol.ReadOnly = true;
      this.oLayerExp.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.oLayerExp.HeaderText = "Expression";
      this.oLayerExp.Name = "oLayerExp";
      this.oLayerExp.ReadOnly = true;
      this.oLayerActiveCol.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.oLayerActiveCol.HeaderText = "";
      this.oLayerActiveCol.MinimumWidth = 30;
      this.oLayerActiveCol.Name = "oLayerActiveCol";
      this.oLayerActiveCol.ReadOnly = true;
      this.oLayerActiveCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.oLayerActiveCol.ToolTipText = "Enabled";
      this.oLayerActiveCol.Width = 30;
      this.oContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.btnCmCopy});
      this.oContextMenu.Name = "oContextMenu";
      this.oContextMenu.Size = new System.Drawing.Size(145, 26);
      this.btnCmCopy.Name = "btnCmCopy";
      this.btnCmCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
      this.btnCmCopy.Size = new System.Drawing.Size(144, 22);
      this.btnCmCopy.Text = "Copy";
      this.btnCmCopy.Click += new System.EventHandler(this.btnCopy_Click);
      this.tbPorts.Control = this.oPortsGrid;
      this.tbPorts.Name = "tbPorts";
      this.tbPorts.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.tbPorts.Size = new System.Drawing.Size(38, 22);
      this.tbPorts.Text = "Ports";
      this.oPortsGrid.AllowUserToAddRows = false;
      this.oPortsGrid.AllowUserToDeleteRows = false;
      this.oPortsGrid.AllowUserToResizeRows = false;
      dataGridViewCellStyle4.BackColor = System.Drawing.Color.Linen;
      dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
      this.oPortsGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
      this.oPortsGrid.BackgroundColor = System.Drawing.Color.White;
      this.oPortsGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.oPortsGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
      dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Transparent;
      dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.oPortsGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
      this.oPortsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.oPortsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
      this.oPortNameCol,
      this.oPortExpCol,
      this.oPortsMCol,
      this.oPortTypeCol,
      this.oPortsDimCol,
      this.oPortActiveCol});
      this.oPortsGrid.ContextMenuStrip = this.oContextMenu;
      dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle6.BackColor = System.Drawing.Color.White;
      dataGridViewCellStyle6.Font = new System.Drawing.Font("Consolas", 8.25F);
      dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.oPortsGrid.DefaultCellStyle = dataGridViewCellStyle6;
      this.oPortsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.oPortsGrid.GridColor = System.Drawing.SystemColors.ControlLight;
      this.oPortsGrid.Location = new System.Drawing.Point(0, 25);
      this.oPortsGrid.Name = "oPortsGrid";
      this.oPortsGrid.ReadOnly = true;
      this.oPortsGrid.RowHeadersVisible = false;
      this.oPortsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.oPortsGrid.Size = new System.Drawing.Size(746, 500);
      this.oPortsGrid.TabIndex = 4;
      this.oPortsGrid.Visible = false;
      this.oPortNameCol.Frozen = true;
      this.oPortNameCol.HeaderText = "Name";
      this.oPortNameCol.Name = "oPortNameCol";
      this.oPortNameCol.ReadOnly = true;
      this.oPortExpCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.oPortExpCol.HeaderText = "Expression";
      this.oPortExpCol.Name = "oPortExpCol";
      this.oPortExpCol.ReadOnly = true;
      this.oPortsMCol.HeaderText = "M";
      this.oPortsMCol.Name = "oPortsMCol";
      this.oPortsMCol.ReadOnly = true;
      this.oPortsMCol.Width = 30;
      this.oPortTypeCol.HeaderText = "Type";
      this.oPortTypeCol.Name = "oPortTypeCol";
      this.oPortTypeCol.ReadOnly = true;
      this.oPortTypeCol.Width = 80;
      this.oPortsDimCol.HeaderText = "Dim";
      this.oPortsDimCol.Name = "oPortsDimCol";
      this.oPortsDimCol.ReadOnly = true;
      this.oPortsDimCol.Width = 50;
      this.oPortActiveCol.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.oPortActiveCol.HeaderText = "";
      this.oPortActiveCol.MinimumWidth = 30;
      this.oPortActiveCol.Name = "oPortActiveCol";
      this.oPortActiveCol.ReadOnly = true;
      this.oPortActiveCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.oPortActiveCol.ToolTipText = "Enabled";
      this.oPortActiveCol.Width = 30;
      this.tbParams.Checked = true;
      this.tbParams.CheckState = System.Windows.Forms.CheckState.Checked;
      this.tbParams.Control = this.oParameterGrid;
      this.tbParams.Name = "tbParams";
      this.tbParams.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.tbParams.Size = new System.Drawing.Size(70, 22);
      this.tbParams.Text = "Parameters";
      this.oParameterGrid.AllowUserToAddRows = false;
      this.oParameterGrid.AllowUserToDeleteRows = false;
      this.oParameterGrid.AllowUserToResizeRows = false;
      dataGridViewCellStyle7.BackColor = System.Drawing.Color.Linen;
      dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.Black;
      this.oParameterGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle7;
      this.oParameterGrid.BackgroundColor = System.Drawing.Color.White;
      this.oParameterGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.oParameterGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
      dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle8.SelectionForeColor = System.Drawing.Color.Transparent;
      dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.oParameterGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
      this.oParameterGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.oParameterGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
      this.oParamNameCol,
      this.oParamCapCol,
      this.oParamTypeCol,
      this.oParamUnitCol,
      this.oParamMinCol,
      this.oParamMaxCol,
      this.oParamDataCol,
      this.oParamValCol,
      this.oParamActiveCol});
      this.oParameterGrid.ContextMenuStrip = this.oContextMenu;
      dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle9.BackColor = System.Drawing.Color.White;
      dataGridViewCellStyle9.Font = new System.Drawing.Font("Consolas", 8.25F);
      dataGridViewCellStyle9.ForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle9.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle9.SelectionForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.oParameterGrid.DefaultCellStyle = dataGridViewCellStyle9;
      this.oParameterGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.oParameterGrid.GridColor = System.Drawing.SystemColors.ControlLight;
      this.oParameterGrid.Location = new System.Drawing.Point(0, 25);
      this.oParameterGrid.Name = "oParameterGrid";
      this.oParameterGrid.ReadOnly = true;
      this.oParameterGrid.RowHeadersVisible = false;
      this.oParameterGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.oParameterGrid.Size = new System.Drawing.Size(746, 500);
      this.oParameterGrid.TabIndex = 5;
      this.oParamNameCol.Frozen = true;
      this.oParamNameCol.HeaderText = "Name";
      this.oParamNameCol.Name = "oParamNameCol";
      this.oParamNameCol.ReadOnly = true;
      this.oParamCapCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.oParamCapCol.HeaderText = "Caption";
      this.oParamCapCol.Name = "oParamCapCol";
      this.oParamCapCol.ReadOnly = true;
      this.oParamTypeCol.HeaderText = "Type";
      this.oParamTypeCol.Name = "oParamTypeCol";
      this.oParamTypeCol.ReadOnly = true;
      this.oParamTypeCol.Width = 80;
      this.oParamUnitCol.HeaderText = "Unit";
      this.oParamUnitCol.Name = "oParamUnitCol";
      this.oParamUnitCol.ReadOnly = true;
      this.oParamUnitCol.Width = 80;
      this.oParamMinCol.HeaderText = "Min";
      this.oParamMinCol.Name = "oParamMinCol";
      this.oParamMinCol.ReadOnly = true;
      this.oParamMinCol.Width = 50;
      this.oParamMaxCol.HeaderText = "Max";
      this.oParamMaxCol.Name = "oParamMaxCol";
      this.oParamMaxCol.ReadOnly = true;
      this.oParamMaxCol.Width = 50;
      this.oParamDataCol.HeaderText = "Data";
      this.oParamDataCol.Name = "oParamDataCol";
      this.oParamDataCol.ReadOnly = true;
      this.oParamValCol.HeaderText = "Value";
      this.oParamValCol.Name = "oParamValCol";
      this.oParamValCol.ReadOnly = true;
      this.oParamActiveCol.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.oParamActiveCol.HeaderText = "";
      this.oParamActiveCol.MinimumWidth = 30;
      this.oParamActiveCol.Name = "oParamActiveCol";
      this.oParamActiveCol.ReadOnly = true;
      this.oParamActiveCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.oParamActiveCol.ToolTipText = "Enabled";
      this.oParamActiveCol.Width = 30;
      this.tbComp.Control = this.oCompuGrid;
      this.tbComp.Name = "tbComp";
      this.tbComp.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.tbComp.Size = new System.Drawing.Size(87, 22);
      this.tbComp.Text = "Computations";
      this.oCompuGrid.AllowUserToAddRows = false;
      this.oCompuGrid.AllowUserToDeleteRows = false;
      this.oCompuGrid.AllowUserToResizeRows = false;
      dataGridViewCellStyle10.BackColor = System.Drawing.Color.Linen;
      dataGridViewCellStyle10.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle10.SelectionForeColor = System.Drawing.Color.Black;
      this.oCompuGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle10;
      this.oCompuGrid.BackgroundColor = System.Drawing.Color.White;
      this.oCompuGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.oCompuGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
      dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle11.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle11.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle11.SelectionForeColor = System.Drawing.Color.Transparent;
      dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.oCompuGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle11;
      this.oCompuGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.oCompuGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
      this.oCompuNameCol,
      this.oCompuExpCol,
      this.oCompuTypeCol,
      this.oCompuValCol});
      this.oCompuGrid.ContextMenuStrip = this.oContextMenu;
      dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle12.BackColor = System.Drawing.Color.White;
      dataGridViewCellStyle12.Font = new System.Drawing.Font("Consolas", 8.25F);
      dataGridViewCellStyle12.ForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle12.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle12.SelectionForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.oCompuGrid.DefaultCellStyle = dataGridViewCellStyle12;
      this.oCompuGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.oCompuGrid.GridColor = System.Drawing.SystemColors.ControlLight;
      this.oCompuGrid.Location = new System.Drawing.Point(0, 25);
      this.oCompuGrid.Name = "oCompuGrid";
      this.oCompuGrid.ReadOnly = true;
      this.oCompuGrid.RowHeadersVisible = false;
      this.oCompuGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.oCompuGrid.Size = new System.Drawing.Size(746, 500);
      this.oCompuGrid.TabIndex = 6;
      this.oCompuGrid.Visible = false;
      this.oCompuNameCol.HeaderText = "Name";
      this.oCompuNameCol.Name = "oCompuNameCol";
      this.oCompuNameCol.ReadOnly = true;
      this.oCompuExpCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.oCompuExpCol.HeaderText = "Expression";
      this.oCompuExpCol.Name = "oCompuExpCol";
      this.oCompuExpCol.ReadOnly = true;
      this.oCompuTypeCol.HeaderText = "Type";
      this.oCompuTypeCol.Name = "oCompuTypeCol";
      this.oCompuTypeCol.ReadOnly = true;
      this.oCompuTypeCol.Width = 80;
      this.oCompuValCol.HeaderText = "Value";
      this.oCompuValCol.Name = "oCompuValCol";
      this.oCompuValCol.ReadOnly = true;
      this.tbFail.Control = this.oFailGrid;
      this.tbFail.Name = "tbFail";
      this.tbFail.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.tbFail.Size = new System.Drawing.Size(51, 22);
      this.tbFail.Text = "Failures";
      this.oFailGrid.AllowUserToAddRows = false;
      this.oFailGrid.AllowUserToDeleteRows = false;
      this.oFailGrid.AllowUserToResizeRows = false;
      dataGridViewCellStyle13.BackColor = System.Drawing.Color.Linen;
      dataGridViewCellStyle13.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle13.SelectionForeColor = System.Drawing.Color.Black;
      this.oFailGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle13;
      this.oFailGrid.BackgroundColor = System.Drawing.Color.White;
      this.oFailGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.oFailGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
      dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle14.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle14.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle14.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle14.SelectionForeColor = System.Drawing.Color.Transparent;
      dataGridViewCellStyle14.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.oFailGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle14;
      this.oFailGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.oFailGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
      this.oErrNumCol,
      this.oErrTraceCol});
      this.oFailGrid.ContextMenuStrip = this.oContextMenu;
      dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle15.BackColor = System.Drawing.Color.White;
      dataGridViewCellStyle15.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle15.ForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle15.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      dataGridViewCellStyle15.SelectionForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle15.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.oFailGrid.DefaultCellStyle = dataGridViewCellStyle15;
      this.oFailGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.oFailGrid.GridColor = System.Drawing.SystemColors.ControlLight;
      this.oFailGrid.Location = new System.Drawing.Point(0, 25);
      this.oFailGrid.Name = "oFailGrid";
      this.oFailGrid.ReadOnly = true;
      this.oFailGrid.RowHeadersVisible = false;
      this.oFailGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.oFailGrid.Size = new System.Drawing.Size(746, 500);
      this.oFailGrid.TabIndex = 7;
      this.oFailGrid.Visible = false;
      this.oErrNumCol.HeaderText = "Error #";
      this.oErrNumCol.Name = "oErrNumCol";
      this.oErrNumCol.ReadOnly = true;
      this.oErrTraceCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.oErrTraceCol.HeaderText = "Trace";
      this.oErrTraceCol.Name = "oErrTraceCol";
      this.oErrTraceCol.ReadOnly = true;
      this.btnHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.btnHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
      this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(23, 22);
      this.btnHelp.Text = "Show help for this component.";
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      this.btnSave.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
      this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnSave.Name = "btnSave";
      this.btnSave.Size = new System.Drawing.Size(23, 22);
      this.btnSave.Text = "Save to an external file.";
      this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
      this.oSaveFileDialog.DefaultExt = "txt";
      this.oSaveFileDialog.Filter = "Text Files (*.txt)|*.txt|CSV File (*.csv)|*.csv|All Files (*.*)|*.*";
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.oFailGrid);
      this.Controls.Add(this.oCompuGrid);
      this.Controls.Add(this.oParameterGrid);
      this.Controls.Add(this.oPortsGrid);
      this.Controls.Add(this.oLayersGrid);
      this.Controls.Add(this.oHeader);
      this.MinimumSize = new System.Drawing.Size(350, 50);
      this.Name = "PropertyViewControl";
      this.Size = new System.Drawing.Size(746, 525);
      this.oHeader.ResumeLayout(false);
      this.oHeader.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.oLayersGrid)).EndInit();
      this.oContextMenu.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.oPortsGrid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.oParameterGrid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.oCompuGrid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.oFailGrid)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
