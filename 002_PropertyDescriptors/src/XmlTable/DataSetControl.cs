namespace XmlTable
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Drawing;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using System.Xml;
  using System.Diagnostics;
  using System.Reflection;

  /// <summary>
  /// UserControl to show the DataGridView
  /// </summary>
  public class DataSetControl : UserControl
  {
    /// <summary>
    /// The data set that contains the table
    /// </summary>
    public DataSet oDataSet;

    /// <summary>
    /// The XML containing column settings
    /// </summary>
    protected XmlElement xmlTableProperties;

    /// <summary>
    /// The binding element for the data table
    /// </summary>
    protected BindingSource binding1;
    private System.ComponentModel.IContainer components;
    public ContextMenuStrip contextMenuStrip1;
    DataGridViewEx dataGridView1;

    /// <summary>
    /// Default constructor
    /// </summary>
    public DataSetControl()
    {
      InitializeComponent();
      this.dataGridView1.ComponentNavigation = true;

      oDataSet = new DataSet();
      binding1 = new BindingSource();
      // The grid stays bound to this one BindingSource; later loads only swap binding1.DataSource.
      this.dataGridView1.DataSource = binding1;
    }
    /// <summary>
    /// Reads a XML snippet
    /// </summary>
    /// <param name="data">XML snippet</param>
    /// <param name="xml_table_properties">Table config</param>
    public void readXml(XmlElement data, XmlElement xml_table_properties)
    {
      try
      {
        // A null argument makes the call do nothing, and any error is only traced. This method
        // does not store xml_table_properties in xmlTableProperties.
        if (oDataSet != null && xml_table_properties != null && data != null)
        {
          // ReadXml adds to whatever oDataSet already holds rather than replacing it, and
          // InferTypedSchema infers column types from the values. Only the first table is bound
          // below.
          oDataSet.ReadXml(new System.IO.StringReader(data.OuterXml), XmlReadMode.InferTypedSchema);
          if (oDataSet.Tables.Count > 0)
          {
            var table = oDataSet.Tables[0];
            this.binding1.DataSource = table;
            // The config may be the "table" element itself or any element containing one; the
            // first descendant "table" is used.
            var xml_table_view_props = xml_table_properties.Name == "table" ? xml_table_properties : (XmlElement)xml_table_properties.SelectSingleNode("descendant::table");
            this.dataGridView1.parseXml(xml_table_view_props);
          }
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// initializes and binds datagridview with a table
    /// </summary>
    public void initialize()
    {
      try
      {
        if (oDataSet.Tables.Count > 0)
        {
          var table = oDataSet.Tables[0];
          if (table != null)
          {
            this.binding1.DataSource = table;
            this.rebind();
            // Uses the settings stored by createDataTable; readXml does not set them.
            this.dataGridView1.parseXml(this.xmlTableProperties);
          }
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Binds the grid to binding1 afresh, so it shows the table's current columns, and drops the
    /// columns the table no longer has: Mono's grid does not follow a bound table's schema changes.
    /// </summary>
    private void rebind()
    {
      DataTable table = this.binding1.DataSource as DataTable;
      for (int i = this.dataGridView1.Columns.Count - 1; i >= 0; i--)
        if (table == null || !table.Columns.Contains(this.dataGridView1.Columns[i].DataPropertyName))
          this.dataGridView1.Columns.RemoveAt(i);
      this.dataGridView1.DataSource = null;
      this.dataGridView1.DataSource = binding1;
    }
    /// <summary>
    /// Gets the datagridview
    /// </summary>
    /// <returns>DataGridView: includes current tabel and rows</returns>
    public DataGridView getDataGridView()
    {
      try
      {
        return this.dataGridView1;
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
    }
    /// <summary>
    /// Sets a new data source for the grid view
    /// </summary>
    /// <param name="data">New DataSet</param>
    public void setDataSource(DataSet data)
    {
      try
      {
        // Only the reference changes; the grid keeps showing the old table until initialize is
        // called.
        this.oDataSet = data;
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Converts the DataSet to an XML document
    /// </summary>
    /// <returns>XmlDocument including entire dataset</returns>
    public XmlDocument getXmlDocument()
    {
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(this.oDataSet.GetXml());
        return doc;
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
    }
    /// <summary>
    /// Returns a reference 
    /// </summary>
    /// <returns>A reference to the current DataSet instance</returns>
    public DataSet getDataSet()
    {
      try
      {
        if (this.oDataSet != null)
        {
          return this.oDataSet;
        }
        return null;
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
    }

    /// <summary>
    /// Reads a non-public instance field by name through reflection, looking only at fields
    /// declared on the object's runtime type. Returns null for a null object, an empty name or no
    /// matching field.
    /// </summary>
    object getDataField(Object obj, string field_name)
    {
      if (obj != null && field_name != string.Empty)
      {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
        FieldInfo[] is_fields = obj.GetType().GetFields(flags);
        foreach (FieldInfo field in is_fields)
        {
          if (field.Name == field_name)
          {
            return field.GetValue(obj);
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Sets a new filter on the grid view data
    /// </summary>
    /// <param name="filter"></param>
    public void setDataViewRowFilter(string filter)
    {
      try
      {
        if (this.binding1 != null)
        {
          // The filter uses DataView RowFilter expression syntax; an invalid expression throws,
          // and the exception is only traced.
          this.binding1.Filter = filter;
          this.dataGridView1.Update();
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Copies all data to the clipboard
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public String CopyAll(object sender, EventArgs e)
    {
      this.dataGridView1.SelectAll();
      this.dataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
      // GetClipboardContent has nothing to return with no selected cells, so an empty grid returns
      // null without touching the clipboard.
      if (this.dataGridView1.GetCellCount(DataGridViewElementStates.Selected) > 0)
      {
        try
        {
          Clipboard.SetDataObject(this.dataGridView1.GetClipboardContent());
          // The selection made by SelectAll is cleared again after the copy, while CopySelected
          // leaves the user's selection unchanged.
          this.dataGridView1.ClearSelection();
          return Clipboard.GetText();
        }
        catch (System.Exception ex)
        {
          Trace.WriteLine(ex.ToString());
        }
      }
      return null;
    }
    /// <summary>
    /// Copies the selected cells to the clipboard
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public String CopySelected(object sender, EventArgs e)
    {
      this.dataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
      if (this.dataGridView1.GetCellCount(DataGridViewElementStates.Selected) > 0)
      {
        try
        {
          Clipboard.SetDataObject(this.dataGridView1.GetClipboardContent());
          return Clipboard.GetText();
        }
        catch (System.Exception ex)
        {
          Trace.WriteLine(ex.ToString());
        }
      }
      return null;
    }
    private void OnResize(object sender, EventArgs e)
    {
      this.SuspendLayout();
      // The grid is also docked to fill the control, so this sizing matches the dock result.
      this.dataGridView1.Height = this.DisplayRectangle.Height;
      this.dataGridView1.Width = this.DisplayRectangle.Width;
      this.ResumeLayout();
    }
    /// <summary>
    /// Saves all data to an XML file
    /// </summary>
    /// <param name="filename">Path and name of file to save to</param>
    public void saveXml(string filename)
    {
      if (this.oDataSet != null)
      {
        XmlDocument doc = new XmlDocument();
        // AcceptChanges commits pending edits before writing: rows marked Deleted are dropped and
        // all others become Unchanged. Unlike most methods here, errors from writing the file
        // reach the caller.
        this.oDataSet.AcceptChanges();
        // GetXml writes the data only, without the schema.
        doc.LoadXml(this.oDataSet.GetXml());
        doc.Save(filename);
      }
    }

    /// <summary>
    /// Adds XML data to a dataset
    /// </summary>
    /// <param name="data">XML snippet</param>
    /// <param name="create_data_view">Update the DataGridView instance</param>
    public void importData(string data, bool create_data_view)
    {
      try
      {
        this.dataGridView1.ClearSelection();
        // The DataSet is replaced, not merged. The grid still shows the previous table until
        // initialize rebinds it, which happens only when create_data_view is true.
        this.oDataSet = new DataSet();
        this.oDataSet.ReadXml(new System.IO.StringReader(data));
        if (create_data_view == true)
        {
          this.initialize();
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Creates a new DataTable from and XML configuration file.
    /// The new table is bound to the DataGridView
    /// </summary>
    // The table can be filled using insertRow method
    /// <param name="xml_form">XML configuration file</param>
    public void createDataTable(XmlElement xml_form)
    {
      try
      {
        // Only a direct child named "table" is found. xmlTableProperties is set even when no table
        // is created, while the DataSet is replaced only for a non-null table; the grid is not
        // rebound here.
        this.xmlTableProperties = (XmlElement)xml_form.SelectSingleNode("table");
        DataTable table = this.dataGridView1.createDataTable(this.xmlTableProperties);
        if (table != null)
        {
          this.oDataSet = new DataSet();
          this.oDataSet.Tables.Add(table);
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Inserts an existing table into the DataSet
    /// </summary>
    /// <param name="table">A DataTable that is fully configured</param>
    public void insertTable(DataTable table)
    {
      try
      {
        this.oDataSet.Tables.Add(table);
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Removes a table from the DataSet if it exits
    /// </summary>
    /// <param name="table_name">Name of table to remove</param>
    public void removeTable(string table_name)
    {
      try
      {
        // Tables.Remove throws for a name that is not in the DataSet; the exception is traced, so
        // an absent table is silently ignored.
        this.oDataSet.Tables.Remove(table_name);
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Gets a table 
    /// </summary>
    /// <param name="table_name">Name of table</param>
    /// <returns>Data table. Null if a table is not related to the name</returns>
    public DataTable getTable(string table_name)
    {
      try
      {
        if (this.oDataSet != null)
        {
          // The string indexer gives null for an unknown table name.
          return this.oDataSet.Tables[table_name];
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
      return null;
    }

    /// <summary>
    /// Clears all current datatables but keeps schema
    /// </summary>
    public bool clearAllTables()
    {
      try
      {
        bool cleared_tables = false;
        foreach (DataTable table in this.oDataSet.Tables)
        {
          int count = table.Rows.Count;
          // The count is read once up front because each RemoveAt(0) shrinks Rows; removing index
          // 0 count times empties the table while leaving its columns and schema in place.
          for (int i = 0; i < count; i++)
          {
            // Rows.RemoveAt removes the row outright rather than marking it Deleted, so no
            // deleted-row state is left for AcceptChanges or saved XML. The method returns true
            // only if at least one row was removed in some table; an empty DataSet gives false.
            this.oDataSet.Tables[table.TableName].Rows.RemoveAt(0);
            if (cleared_tables == false)
            {
              cleared_tables = true;
            }
          }
        }
        return cleared_tables;
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return false;
      }
    }

    /// <summary>
    /// Gets the current table name
    /// </summary>
    /// <returns>string the name of the table</returns>
    public string getDataTableName()
    {
      // Requires createDataTable to have stored a table element that has a "name" attribute;
      // otherwise this throws, and nothing here catches it.
      return this.xmlTableProperties.Attributes["name"].Value;
    }
    /// <summary>
    /// Inserts a column to a specified table
    /// </summary>
    /// <param name="table_name">Name of Table</param>
    /// <param name="column">Column to insert</param>
    public void insertColumn(string table_name, DataColumn column)
    {
      try
      {
        this.oDataSet.Tables[table_name].Columns.Add(column);
        this.rebind();
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Removes a column if it exists
    /// </summary>
    /// <param name="table_name">The Table Name</param>
    /// <param name="column_name">The Column Name</param>
    public void removeColumn(string table_name, string column_name)
    {
      try
      {
        // An unknown table or column name throws, and the exception is only traced.
        this.oDataSet.Tables[table_name].Columns.Remove(column_name);
        this.rebind();
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Gets the column, if it exists
    /// </summary>
    /// <param name="table_name">Table Name</param>
    /// <param name="column_name">Column name</param>
    /// <returns>The column (DataColumn) or null if it doesn't exist</returns>
    public DataColumn getColumn(string table_name, string column_name)
    {
      try
      {
        // An unknown table makes the indexer return null, and the resulting exception gives null;
        // an unknown column name gives null directly.
        return this.oDataSet.Tables[table_name].Columns[column_name];
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
    }
    /// <summary>
    /// Gets a column, if it exists
    /// </summary>
    /// <param name="table_name">Table name</param>
    /// <param name="index">Column index</param>
    /// <returns>The column (DataColumn) or null if it doesn't exist</returns>
    public DataColumn getColumn(string table_name, int index)
    {
      try
      {
        // An index outside the column range throws and gives null.
        return this.oDataSet.Tables[table_name].Columns[index];
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
    }
    /// <summary>
    /// Creates a new DataRow
    /// </summary>
    /// <param name="table_name">The name of the table that the row belongs to</param>
    /// <returns>The row or null if the table isn't exist</returns>
    public DataRow createRow(string table_name)
    {
      try
      {
        // The new row is detached and joins the table only through insertRow.
        return this.oDataSet.Tables[table_name].NewRow();
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
    }
    /// <summary>
    /// Inserts a new row into a table if it axists
    /// </summary>
    /// <param name="table_name">Table to insert row into</param>
    /// <param name="row">Row to insert</param>
    public void insertRow(string table_name, DataRow row)
    {
      try
      {
        // Rows.Add throws for a row that belongs to another table or breaks a constraint; the row
        // is then not added.
        this.oDataSet.Tables[table_name].Rows.Add(row);
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Removes a row from a specified table if it exists
    /// </summary>
    /// <param name="table_name">Table name</param>
    /// <param name="row">Row to remove</param>
    public void removeRow(string table_name, DataRow row)
    {
      try
      {
        this.oDataSet.Tables[table_name].Rows.Remove(row);
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
      }
    }
    /// <summary>
    /// Gets a row if it exists
    /// </summary>
    /// <param name="table_name">Table name</param>
    /// <param name="index">Index of row</param>
    /// <returns>The row (DataRow) or null if it doesn't exist</returns>
    public DataRow getRow(string table_name, int index)
    {
      try
      {
        // An index outside the row range throws and gives null.
        return this.oDataSet.Tables[table_name].Rows[index];
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
    }
    /// <summary>
    /// Gets the current row's ID as an XML node when the table was created, (_rowID)
    /// </summary>
    /// <returns>The XML node ID</returns>
    public int getXmlIndexFromCurrentRow()
    {
      if (dataGridView1 != null && dataGridView1.CurrentRow != null)
      {
        DataRowView row = (DataRowView)dataGridView1.CurrentRow.DataBoundItem;
        // The row's own type must declare a non-public "_rowID" field. -1 is returned when there
        // is no current row, no such field, or its text is empty; non-numeric text makes
        // Int32.Parse throw, and this method has no catch.
        Object field = getDataField((Object)row.Row, "_rowID");
        if (field != null)
        {
          var temp = field.ToString();
          if (temp != string.Empty)
          {
            return Int32.Parse(temp);
          }
        }
      }
      return -1;
    }
    /// <summary>
    /// The current DataRow
    /// </summary>
    /// <returns>DataRow</returns>
    public DataRow getCurrentDataRow()
    {
      if (dataGridView1 != null && dataGridView1.CurrentRow != null)
      {
        DataRowView row = (DataRowView)dataGridView1.CurrentRow.DataBoundItem;
        if (row == null)
        {
          return null;
        }
        return (DataRow)(row.Row);
      }
      return null;
    }

    /// <summary>
    /// Gets the current element
    /// </summary>
    /// <returns></returns>
    public XmlElement GetElementFromCurrentRow()
    {
      try
      {
        if (dataGridView1 != null && dataGridView1.CurrentRow != null)
        {
          DataRowView row = (DataRowView)dataGridView1.CurrentRow.DataBoundItem;
          // Needs a non-public "_element" field on the row's type; a value that is not an
          // XmlElement fails the cast, which is traced and gives null.
          Object field = getDataField((Object)row.Row, "_element");
          if (field != null)
          {
            return (XmlElement)field;
          }
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
      return null;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.dataGridView1 = new XmlTable.DataGridViewEx();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
      this.SuspendLayout();
      // 
      // contextMenuStrip1
      // 
      this.contextMenuStrip1.Name = "contextMenuStrip1";
      this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
      // 
      // dataGridView1
      // 
      this.dataGridView1.AllowUserToAddRows = false;
      this.dataGridView1.AllowUserToDeleteRows = false;
      this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dataGridView1.Location = new System.Drawing.Point(0, 0);
      this.dataGridView1.Name = "dataGridView1";
      this.dataGridView1.Size = new System.Drawing.Size(332, 273);
      this.dataGridView1.TabIndex = 1;
      // 
      // DataSetControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.dataGridView1);
      this.Name = "DataSetControl";
      this.Size = new System.Drawing.Size(332, 273);
      this.Resize += new System.EventHandler(this.OnResize);
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
