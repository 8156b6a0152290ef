/*
 * Hosts a toolstrip above a DataGridViewEx and builds the grid's columns from an XML table schema.
 * The table element is kept in xmlTableInfo, which all the schema methods share.
 * createSchemaFromForm turns a form's parameter elements into a new table element and fills it
 * through createSchemaColumn. createColumnsFromSchema then turns that table element into grid
 * columns, using getItemList to supply combo box items. Several event handlers are empty virtual
 * methods that a subclass can override.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;

namespace XmlTable
{
	/// <summary>
	/// XmlDataGrid - A user control to display and edit XML data in a data grid
	/// </summary>
	public class XmlDataGrid : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The current table element. createSchemaFromForm replaces it with a table in a new
		/// document, createColumnsFromSchema replaces it with its argument, and createSchemaColumn
		/// appends to it.
		/// </summary>
		public XmlElement xmlTableInfo;
		private System.ComponentModel.IContainer components;
		public DataGridViewEx dataGridView1;
		public System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		/// <summary>
		/// OnResize subtracts this toolstrip's height from the grid's height.
		/// </summary>
		public System.Windows.Forms.ToolStrip cToolstrip;
		public System.Windows.Forms.ToolStripComboBox toolStripComboBox1;
		public System.Windows.Forms.ToolStripLabel toolStripLabel1;
		public System.Windows.Forms.ToolStripLabel toolStripLabelNamespacedDefn;
		public System.Windows.Forms.ToolStripComboBox toolStripComboBox2;
		public System.Windows.Forms.ToolStripLabel toolStripLabel2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

		/// <summary>
		/// Initialize XmlDataGrid
		/// </summary>
		public XmlDataGrid()
		{
			InitializeComponent();
			// This must come after InitializeComponent, because dataGridView1 is created there.
			dataGridView1.ComponentNavigation = true;

		}

		/// <summary>
		/// Clear the grid of all data
		/// </summary>
		public void clear()
		{
			try
			{
				// Only the bound data is detached. Columns added by createColumnsFromSchema stay,
				// since AutoGenerateColumns is false.
				dataGridView1.DataSource = null;
			}catch(Exception e)
			{
				// The new exception's message is the original's full ToString text, stack trace
				// included. The original is not kept as InnerException.
				throw (new Exception(e.ToString()));
			}
		}

		protected virtual void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
		}


		private void dataGridView1_MouseLeave(object sender, EventArgs e)
		{
			// Commits a pending cell edit when the pointer leaves the grid, so a typed value is
			// pushed to the data source without pressing Enter.
			if (dataGridView1.IsCurrentCellInEditMode)
			{
				dataGridView1.EndEdit();
			}
		}

		public virtual void cellContextMenuNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
		{
			// Every cell gets the same menu; an override can choose a different one per cell.
			e.ContextMenuStrip = contextMenuStrip1;

		}


		/// <summary>
		/// Runs on both the control's Resize and the grid's SizeChanged events. The grid fills the
		/// width and the height left below the toolstrip: a 166 tall control with a 28 tall
		/// toolstrip gives a 138 tall grid.
		/// </summary>
		private void OnResize(object sender, System.EventArgs e)
		{
			this.SuspendLayout();
			dataGridView1.Height = this.DisplayRectangle.Height - ((cToolstrip!=null)?cToolstrip.Height:0);
			dataGridView1.Width = this.DisplayRectangle.Width ;
			this.ResumeLayout();
		}

		private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
		}

		private void dataGridView1_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
		{
			// In combo columns the value is taken from the editing control's SelectedItem rather
			// than parsed from its text. The items are the choice names from getItemList, so the
			// cell stores the name string. Setting ParsingApplied skips the grid's default
			// parsing.
			if (dataGridView1.CurrentCell.OwningColumn is DataGridViewComboBoxColumn)
			{
				DataGridViewComboBoxEditingControl cb = (DataGridViewComboBoxEditingControl)dataGridView1.EditingControl;
				e.Value = cb.SelectedItem;
				e.ParsingApplied = true;
			}
		}


		public virtual void toolStripComboBox1_OnSelectedIndexChanged(object sender, EventArgs e)
		{
		}


		public virtual void toolStripComboBox2_OnSelectedIndexChanged(object sender, EventArgs e)
		{
		}

		public virtual void load()
		{
		}

		private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
		}

		private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// BeginEdit(true) also selects all of the cell's text.
			dataGridView1.BeginEdit(true);
		}

		protected XmlElement selectColumnXml(string name)
		{
			if (this.xmlTableInfo != null)
			{
				// XPath 1.0 has no upper-case function, so translate folds the name attribute to
				// upper case, matching ASCII letters only. For example, "price" becomes "PRICE"
				// and finds name="Price" at any depth below the table. The first match or null is
				// returned.
				string select_column=string.Format("descendant::column[translate(@name,'abcdefghijklmnopqrstuvwxyz','ABCDEFGHIJKLMNOPQRSTUVWXYZ')='{0}']",name.ToUpper());
				XmlElement xml_col = (XmlElement)xmlTableInfo.SelectSingleNode(select_column);
				if (xml_col != null)
				{
					string coln = ((XmlElement)xml_col.ParentNode).Attributes["name"].Value;
				}
				return xml_col;
			}
			return null;
		}

		public XmlElement createSchemaColumn(string name, string caption, string type, int displayindex)
		{
			// Returns null when no table is set, so a table must exist first. The new column gets
			// fixed defaults: width 60, no autosize, visible, not a link, editable.
			if (xmlTableInfo != null)
			{
				XmlDocument xmlDoc = xmlTableInfo.OwnerDocument;
				XmlElement xml_col = xmlDoc.CreateElement("column");

				xml_col.Attributes.Append(xmlDoc.CreateAttribute("name"));
				xml_col.SetAttribute("name", name);

				xml_col.Attributes.Append(xmlDoc.CreateAttribute("caption"));
				xml_col.SetAttribute("caption", caption);

				xml_col.Attributes.Append(xmlDoc.CreateAttribute("type"));
				xml_col.SetAttribute("type", type);

				xml_col.Attributes.Append(xmlDoc.CreateAttribute("width"));
				xml_col.SetAttribute("width","60");

				xml_col.Attributes.Append(xmlDoc.CreateAttribute("displayindex"));
				xml_col.SetAttribute("displayindex", displayindex.ToString());

				xml_col.Attributes.Append(xmlDoc.CreateAttribute("autosizemode"));
				xml_col.SetAttribute("autosizemode","none");

				xml_col.Attributes.Append(xmlDoc.CreateAttribute("visible"));
				xml_col.SetAttribute("visible","true");

				xml_col.Attributes.Append(xmlDoc.CreateAttribute("hyperlink"));
				xml_col.SetAttribute("hyperlink", "false");

				xml_col.Attributes.Append(xmlDoc.CreateAttribute("readonly"));
				xml_col.SetAttribute("readonly", "false");

				xmlTableInfo.AppendChild(xml_col);

				return xml_col;
			}
			return null;
		}


		/// <summary>
		/// Builds a new document with schemaset/table, named after the form, with rownumbers true
		/// and combostyle Flat. Each descendant parameter becomes a column: desc is its caption and
		/// its position is its display index. If the form is null, the current xmlTableInfo is
		/// returned unchanged.
		/// </summary>
		public XmlElement createSchemaFromForm(XmlElement parameter_form)
		{
			XmlDocument xmlDoc = new XmlDocument();
			if (parameter_form != null)
			{
				string name = parameter_form.GetAttribute("name");
				XmlElement schemaset = xmlDoc.CreateElement("schemaset");
				xmlTableInfo = xmlDoc.CreateElement("table");

				xmlDoc.AppendChild(schemaset);
				schemaset.AppendChild(xmlTableInfo);

				xmlTableInfo.Attributes.Append(xmlDoc.CreateAttribute("name"));
				xmlTableInfo.SetAttribute("name", name);

				xmlTableInfo.Attributes.Append(xmlDoc.CreateAttribute("rownumbers"));
				xmlTableInfo.SetAttribute("rownumbers","true");


				xmlTableInfo.Attributes.Append(xmlDoc.CreateAttribute("combostyle"));
				xmlTableInfo.SetAttribute("combostyle", "Flat");

				XmlNodeList parameters = parameter_form.SelectNodes("descendant::parameter");
				int i;
				for( i=0; i<parameters.Count; i++)
				{
					XmlElement parameter = (XmlElement)parameters[i];
					string param_name = parameter.GetAttribute("name");
					string param_type = parameter.GetAttribute("type");
					string param_desc = parameter.GetAttribute("desc");
					// This relies on xmlTableInfo having just been set above; otherwise
					// createSchemaColumn would return null.
					XmlElement xml_col_schema = createSchemaColumn(param_name, param_desc, param_type, i);

					// Only Choice and Boolean parameters copy their choice children, as name/value
					// attributes, into the column.
					if (param_type == "Choice" || param_type == "Boolean")
					{
						XmlNodeList choices = parameter.SelectNodes("choice");
						int j;
						for (j = 0; j < choices.Count; j++)
						{
							// A choice reads value=text: "1=Yes" gives value "1" and name "Yes".
							// Text without '=' names the choice by its value, and parts after a
							// second '=' are dropped.
							string[] pairs = (choices[j] != null ? choices[j].InnerText: string.Empty).Split( new Char []{'='});
							string val = pairs[0];
							string txt = pairs.Length > 1 ? pairs[1] : val;

							XmlElement newValue = xmlDoc.CreateElement("choice");
							xml_col_schema.AppendChild(newValue);

							newValue.Attributes.Append(xmlDoc.CreateAttribute("name"));
							newValue.SetAttribute("name", txt.Trim());

							newValue.Attributes.Append(xmlDoc.CreateAttribute("value"));
							newValue.SetAttribute("value", val.Trim());
						}
					}
				}
			}
			return xmlTableInfo;

		}

		/// <summary>
		/// Create a table schema that defines the structure for the datagrid 
		/// and set the data grid's view to particular settings
		/// </summary>
		/// <param name="schema">A table element describing the columns of the grid</param>
		public void createColumnsFromSchema(XmlElement schema)
		{
			// The shared schema is replaced even by null. With null the grid's columns are left as
			// they were.
			this.xmlTableInfo = schema;
			if (xmlTableInfo != null)
			{
				// Existing columns are removed before the grid reads table-level settings through
				// parseTableXml.
				dataGridView1.Columns.Clear();

				dataGridView1.parseTableXml(xmlTableInfo);

				// combostyle is matched case-insensitively to Popup, Standard or System. Any other
				// value, or a missing attribute, gives Flat.
				FlatStyle cmbstyle = FlatStyle.Flat;
				string styleName = xmlTableInfo.GetAttribute("combostyle");
				if (styleName.ToLower() == "popup")
				{
					cmbstyle = FlatStyle.Popup;
				}
				else if (styleName.ToLower() == "standard")
				{
					cmbstyle = FlatStyle.Standard;
				}
				else if (styleName.ToLower() == "system")
				{
					cmbstyle = FlatStyle.System;
				}

				XmlNodeList columns = xmlTableInfo.SelectNodes("column");
				int i;

				for(i=0;i<columns.Count;i++)
				{
					XmlElement xml_col = (XmlElement)columns[i];
					string _name = xml_col.GetAttribute("name");
					string _type = xml_col.GetAttribute("type");
					string _caption = xml_col.GetAttribute("caption");
					string _width = xml_col.GetAttribute("width");
					string _displayindex = xml_col.GetAttribute("displayindex");
					string _hyperlink = xml_col.GetAttribute("hyperlink");
					string _readonly = xml_col.GetAttribute("readonly");

					// width must be present and fit a short, or short.Parse throws;
					// createSchemaColumn always writes 60.
					short width = short.Parse(_width);
					// With no displayindex attribute, a column's position among the column
					// elements is used.
					int displayindex = i;
					if (_displayindex != string.Empty)
					{
						displayindex = short.Parse(_displayindex);
					}



					bool isReadOnly = false;
					if (_readonly.ToLower()=="true")
					{
						isReadOnly = true;
					}
					// Columns are looked up by name, so with duplicate names only the first column
					// element is used.
					if (!dataGridView1.Columns.Contains(_name))
					{
						DataGridViewColumn column = null;
						// DisplayStyle Nothing hides the drop-down button until the cell is
						// edited. The items are the names of the column's choice children.
						if(_type=="Choice" || _type == "Boolean" || _type== "DropList")
						{
							DataGridViewComboBoxColumn comboCol = (new DataGridViewComboBoxColumn());
							column = comboCol;
							comboCol.DisplayStyle  = DataGridViewComboBoxDisplayStyle.Nothing;
							comboCol.FlatStyle = cmbstyle;
							string[] choicetext = this.getItemList(xml_col, "name");
							comboCol.DataSource = choicetext;
							comboCol.ValueType = typeof(String);
						}
						else if (_hyperlink=="true")
						{
							// A link column is frozen unless the grid's columns fill its width.
							DataGridViewLinkColumn linkCol = new DataGridViewLinkColumn();
							column = linkCol;
							linkCol.LinkColor = Color.Blue;
							linkCol.LinkBehavior = LinkBehavior.AlwaysUnderline;
							linkCol.VisitedLinkColor = Color.Purple;
							linkCol.ActiveLinkColor = Color.Blue;
							linkCol.TrackVisitedState = true;
							if (dataGridView1.AutoSizeColumnsMode!= DataGridViewAutoSizeColumnsMode.Fill)
								linkCol.Frozen = true;
						}
						else
						{
							column = new DataGridViewTextBoxColumn();
						}
						if (column != null)
						{
							column.SortMode = DataGridViewColumnSortMode.Automatic;
							column.Name = _name;
							column.HeaderText = _caption;
							column.DataPropertyName = _name;
							column.Width = width;
							// FillWeight equals width, so in Fill mode columns share space in
							// proportion to their widths: widths 60 and 120 get one third and two
							// thirds.
							column.FillWeight = width;
							column.DisplayIndex = displayindex;
							column.ReadOnly = isReadOnly;
							dataGridView1.Columns.Add(column);
						}
					}
				}
			}
		}

		/// <summary>
		/// Retrieve the values of an attribute from the child elements of a column
		/// </summary>
		/// <param name="xml_col">A column element of the table schema</param>
		/// <param name="attribute_name">An attribute in the XML</param>
		/// <returns>A list of items selected from the content of the element's child nodes</returns>
		public string[] getItemList(XmlElement xml_col, string attribute_name)
		{
			// Returns null for a null column and an empty array for a column without children.
			// Each child node is cast to XmlElement, and the given attribute's value, or an empty
			// string if it is missing, fills the slot at its index.
			string[] items = null;
			XmlNodeList choices = (xml_col!=null ? xml_col.ChildNodes : null);
			if (choices != null)
			{
				items = new string[choices.Count];
				int i;
				for(i=0;i<choices.Count;i++)
				{
					XmlElement ch = (XmlElement)choices[i];
					items[i] = ch.GetAttribute(attribute_name);
				}
			}
			return items;
		}

		public virtual void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The container owns contextMenuStrip1, which was created with it, so disposing
				// the container disposes the menu.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
			this.cToolstrip = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripComboBox1 = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripComboBox2 = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.contextMenuStrip1.SuspendLayout();
			this.toolStripLabelNamespacedDefn = new System.Windows.Forms.ToolStripLabel();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.cToolstrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(153, 50);
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToOrderColumns = true;
			this.dataGridView1.AutoGenerateColumns = false;
			this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Location = new System.Drawing.Point(0, 31);
			this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
			this.dataGridView1.RowTemplate.Height = 24;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dataGridView1.Size = new System.Drawing.Size(550, 166);
			this.dataGridView1.TabIndex = 0;
			this.dataGridView1.CellContextMenuStripNeeded += new System.Windows.Forms.DataGridViewCellContextMenuStripNeededEventHandler(this.cellContextMenuNeeded);
			this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
			this.dataGridView1.SizeChanged += new System.EventHandler(this.OnResize);
			this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellDoubleClick);
			this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.OnCellPainting);
			this.dataGridView1.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDown);
			this.dataGridView1.MouseLeave += new System.EventHandler(this.dataGridView1_MouseLeave);
			this.dataGridView1.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.dataGridView1_CellParsing);
			this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
			this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
			this.dataGridView1.SizeChanged += new System.EventHandler(this.OnResize);
			// 
			// cToolstrip
			// 
			this.cToolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.toolStripComboBox1,
            this.toolStripSeparator1,
            this.toolStripLabel2,
            this.toolStripComboBox2,
            this.toolStripSeparator2,
            this.toolStripLabelNamespacedDefn});
			this.cToolstrip.Location = new System.Drawing.Point(0, 0);
			this.cToolstrip.Name = "cToolstrip";
			this.cToolstrip.Size = new System.Drawing.Size(550, 28);
			this.cToolstrip.TabIndex = 1;
			this.cToolstrip.Text = "toolStrip1";
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.ForeColor = Color.Black;
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(69, 25);
			this.toolStripLabel1.Text = "Modules:";
			this.toolStripLabel1.ToolTipText = "Options \'All\' to display the components in the current project or within a module" +
    " by selecting a module name";
			// 
			// toolStripComboBox1
			// 
			this.toolStripComboBox1.AutoCompleteCustomSource.AddRange(new string[] {
            "All"});
			this.toolStripComboBox1.Name = "toolStripComboBox1";
			this.toolStripComboBox1.Size = new System.Drawing.Size(160, 28);
			this.toolStripComboBox1.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox1_OnSelectedIndexChanged);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 28);
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.ForeColor = Color.Black;
			this.toolStripLabel2.Name = "toolStripLabel2";
			this.toolStripLabel2.Size = new System.Drawing.Size(83, 25);
			this.toolStripLabel2.Text = "Categories:";
			this.toolStripLabel2.ToolTipText = "Options \'All\' to display the components in the current project or within a module" +
    " by selecting a module name";
			// 
			// toolStripComboBox2
			// 
			this.toolStripComboBox2.DropDownWidth = 180;
			this.toolStripComboBox2.Name = "toolStripComboBox2";
			this.toolStripComboBox2.Size = new System.Drawing.Size(180, 28);
			this.toolStripComboBox2.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox2_OnSelectedIndexChanged);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 28);
			// 
			// toolStripLabelNamespacedDefn
			//
			this.toolStripLabelNamespacedDefn.ForeColor = Color.Black;
			this.toolStripLabelNamespacedDefn.Name = "toolStripLabelNamespacedDefn";
			this.toolStripLabelNamespacedDefn.Size = new System.Drawing.Size(0, 25);
			// 
			// XmlDataGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.cToolstrip);
			this.Controls.Add(this.dataGridView1);
			this.ForeColor = System.Drawing.Color.Transparent;
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "XmlDataGrid";
			this.Size = new System.Drawing.Size(550, 166);
			this.Resize += new System.EventHandler(this.OnResize);
			this.contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.cToolstrip.ResumeLayout(false);
			this.cToolstrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
