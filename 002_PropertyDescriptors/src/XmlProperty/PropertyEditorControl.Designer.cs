namespace XmlProperty
{
	partial class PropertyEditorControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyEditorControl));
			this.comboBox = new System.Windows.Forms.ComboBox();
			this.propertygridMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.resetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.oPropertiesPanel = new System.Windows.Forms.Panel();
			this.propertyGrid = new PropertyGridEx.PropertyGridEx();
			this.categorizeButton = new System.Windows.Forms.ToolStripButton();
			this.alphabeticalButton = new System.Windows.Forms.ToolStripButton();
			this.propertiesButton = new System.Windows.Forms.ToolStripButton();
			this.resetPropertiesButton = new System.Windows.Forms.ToolStripButton();
			this.exportButton = new System.Windows.Forms.ToolStripButton();
			this.importButton = new System.Windows.Forms.ToolStripButton();
			this.detailButton = new System.Windows.Forms.ToolStripButton();
			this.categoryTree = new System.Windows.Forms.TreeView();
			this.helpPanel = new System.Windows.Forms.Panel();
			this.oHelp = new HelpWindow();
			this.helpDetailSplitter = new System.Windows.Forms.SplitContainer();
			this.catAndPropPanel = new System.Windows.Forms.Panel();
			this.categorySplitter = new System.Windows.Forms.SplitContainer();
			this.propertygridMenu.SuspendLayout();
			this.oPropertiesPanel.SuspendLayout();
			this.helpPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.helpDetailSplitter)).BeginInit();
			this.helpDetailSplitter.Panel1.SuspendLayout();
			this.helpDetailSplitter.Panel2.SuspendLayout();
			this.helpDetailSplitter.SuspendLayout();
			this.catAndPropPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.categorySplitter)).BeginInit();
			this.categorySplitter.Panel1.SuspendLayout();
			this.categorySplitter.Panel2.SuspendLayout();
			this.categorySplitter.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBox
			// 
			this.comboBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.comboBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.comboBox.DropDownHeight = 260;
			this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.comboBox.FormattingEnabled = true;
			this.comboBox.IntegralHeight = false;
			this.comboBox.Items.AddRange(new object[] {
			"This",
			"Is",
			"A",
			"Test"});
			this.comboBox.Location = new System.Drawing.Point(0, 0);
			this.comboBox.MaxDropDownItems = 64;
			this.comboBox.Name = "comboBox";
			this.comboBox.Size = new System.Drawing.Size(225, 21);
			this.comboBox.TabIndex = 0;
			this.comboBox.Visible = false;
			this.comboBox.SelectedIndexChanged += new System.EventHandler(this.selectedIndexChanged);
			// 
			// propertygridMenu
			// 
			this.propertygridMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.propertygridMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.resetMenuItem});
			this.propertygridMenu.Name = "gridMenuStrip";
			this.propertygridMenu.Size = new System.Drawing.Size(158, 26);
			// 
			// resetMenuItem
			// 
			this.resetMenuItem.Name = "resetMenuItem";
			this.resetMenuItem.Size = new System.Drawing.Size(157, 22);
			this.resetMenuItem.Text = "Reset to Default";
			this.resetMenuItem.Click += new System.EventHandler(this.resetPropertyToDefault);
			// 
			// oPropertiesPanel
			// 
			this.oPropertiesPanel.Controls.Add(this.propertyGrid);
			this.oPropertiesPanel.Controls.Add(this.comboBox);
			this.oPropertiesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.oPropertiesPanel.Location = new System.Drawing.Point(0, 0);
			this.oPropertiesPanel.Margin = new System.Windows.Forms.Padding(2);
			this.oPropertiesPanel.Name = "oPropertiesPanel";
			this.oPropertiesPanel.Size = new System.Drawing.Size(225, 335);
			this.oPropertiesPanel.TabIndex = 2;
			// 
			// propertyGrid
			// 
			this.propertyGrid.AbsoluteSplitterPosition = 187;
			this.propertyGrid.AllowDrop = true;
			this.propertyGrid.CommentLines = 0;
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.propertyGrid.Location = new System.Drawing.Point(0, 21);
			this.propertyGrid.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PercentageSplitterPosition = 83;
			this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid.RelativeSplitterPosition = 0.8311111111111111D;
			this.propertyGrid.Size = new System.Drawing.Size(225, 314);
			this.propertyGrid.TabIndex = 1;
			// 
			// 
			// 
			this.propertyGrid.ToolStrip.AccessibleName = "ToolBar";
			this.propertyGrid.ToolStrip.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
			this.propertyGrid.ToolStrip.AllowMerge = false;
			this.propertyGrid.ToolStrip.AutoSize = false;
			this.propertyGrid.ToolStrip.CanOverflow = false;
			this.propertyGrid.ToolStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.propertyGrid.ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.propertyGrid.ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.categorizeButton,
			this.alphabeticalButton,
			this.propertiesButton,
			this.resetPropertiesButton,
			this.exportButton,
			this.importButton,
			this.detailButton});
			this.propertyGrid.ToolStrip.Location = new System.Drawing.Point(0, 1);
			this.propertyGrid.ToolStrip.Name = "";
			this.propertyGrid.ToolStrip.Padding = new System.Windows.Forms.Padding(2, 0, 1, 0);
			this.propertyGrid.ToolStrip.Size = new System.Drawing.Size(225, 25);
			this.propertyGrid.ToolStrip.TabIndex = 1;
			this.propertyGrid.ToolStrip.TabStop = true;
			this.propertyGrid.ToolStrip.Text = "PropertyGridToolBar";
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyValueChanged);
			this.propertyGrid.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.propertyGrid_SelectedGridItemChanged);
			this.propertyGrid.VisibleChanged += new System.EventHandler(this.propertyVisibleChanged);
			// 
			// categorizeButton
			// 
			this.categorizeButton.Checked = true;
			this.categorizeButton.CheckOnClick = true;
			this.categorizeButton.CheckState = System.Windows.Forms.CheckState.Checked;
			this.categorizeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.categorizeButton.Image = global::XmlProperty.Properties.Resources.categorize;
			this.categorizeButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.categorizeButton.ImageTransparentColor = System.Drawing.Color.White;
			this.categorizeButton.Name = "categorizeButton";
			this.categorizeButton.Size = new System.Drawing.Size(23, 22);
			this.categorizeButton.Text = "Categorized";
			this.categorizeButton.CheckStateChanged += new System.EventHandler(this.categorizeStateChanged);
			// 
			// alphabeticalButton
			// 
			this.alphabeticalButton.CheckOnClick = true;
			this.alphabeticalButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.alphabeticalButton.Image = global::XmlProperty.Properties.Resources.alphabetical;
			this.alphabeticalButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.alphabeticalButton.ImageTransparentColor = System.Drawing.Color.White;
			this.alphabeticalButton.Name = "alphabeticalButton";
			this.alphabeticalButton.Size = new System.Drawing.Size(23, 22);
			this.alphabeticalButton.Text = "Alphabetical";
			this.alphabeticalButton.CheckStateChanged += new System.EventHandler(this.alphabeticalStateChanged);
			// 
			// propertiesButton
			// 
			this.propertiesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.propertiesButton.Image = global::XmlProperty.Properties.Resources.viewProperties;
			this.propertiesButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.propertiesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.propertiesButton.Name = "propertiesButton";
			this.propertiesButton.Size = new System.Drawing.Size(23, 22);
			this.propertiesButton.Text = "View Properties";
			this.propertiesButton.Visible = false;
			// 
			// resetPropertiesButton
			// 
			this.resetPropertiesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.resetPropertiesButton.Image = ((System.Drawing.Image)(resources.GetObject("resetPropertiesButton.Image")));
			this.resetPropertiesButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.resetPropertiesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.resetPropertiesButton.Name = "resetPropertiesButton";
			this.resetPropertiesButton.Size = new System.Drawing.Size(23, 22);
			this.resetPropertiesButton.Text = "Reset Property Values";
			this.resetPropertiesButton.ToolTipText = "Reset Property Values to Default";
			this.resetPropertiesButton.Click += new System.EventHandler(this.resetPropertiesButton_Click);
			// 
			// exportButton
			// 
			this.exportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.exportButton.Image = global::XmlProperty.Properties.Resources.param_export2;
			this.exportButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.exportButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.exportButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.exportButton.Name = "exportButton";
			this.exportButton.Size = new System.Drawing.Size(23, 22);
			this.exportButton.Text = "Export Parameters";
			this.exportButton.ToolTipText = "Export Parameters";
			this.exportButton.Click += new System.EventHandler(this.onExportButton_Click);
			// 
			// importButton
			// 
			this.importButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.importButton.Image = global::XmlProperty.Properties.Resources.param_import2;
			this.importButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.importButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.importButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.importButton.Name = "importButton";
			this.importButton.Size = new System.Drawing.Size(23, 22);
			this.importButton.Text = "Import Parameters";
			this.importButton.ToolTipText = "Import Parameters";
			this.importButton.Click += new System.EventHandler(this.onImportButton_Click);
			// 
			// detailButton
			// 
			this.detailButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.detailButton.CheckOnClick = true;
			this.detailButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.detailButton.Image = ((System.Drawing.Image)(resources.GetObject("detailButton.Image")));
			this.detailButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.detailButton.Name = "detailButton";
			this.detailButton.Size = new System.Drawing.Size(23, 22);
			this.detailButton.Text = "Help Detail";
			this.detailButton.Visible = false;
			this.detailButton.CheckStateChanged += new System.EventHandler(this.detailButton_CheckChanged);
			// 
			// categoryTree
			// 
			this.categoryTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.categoryTree.HideSelection = false;
			this.categoryTree.Location = new System.Drawing.Point(0, 0);
			this.categoryTree.Name = "categoryTree";
			this.categoryTree.Size = new System.Drawing.Size(114, 335);
			this.categoryTree.TabIndex = 0;
			this.categoryTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.categoryTree_BeforeSelect);
			this.categoryTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.categoryTree_AfterSelect);
			// 
			// helpPanel
			// 
			this.helpPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.helpPanel.Controls.Add(this.oHelp);
			this.helpPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.helpPanel.Location = new System.Drawing.Point(0, 0);
			this.helpPanel.Name = "helpPanel";
			this.helpPanel.Size = new System.Drawing.Size(490, 335);
			this.helpPanel.TabIndex = 3;
			// 
			// oHelp
			// 
			this.oHelp.DataSource = null;
			this.oHelp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.oHelp.Domain = "dynhelp.examples";
			this.oHelp.Location = new System.Drawing.Point(0, 0);
			this.oHelp.Name = "oHelp";
			this.oHelp.Size = new System.Drawing.Size(488, 333);
			this.oHelp.TabIndex = 0;
			// 
			// helpDetailSplitter
			// 
			this.helpDetailSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.helpDetailSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.helpDetailSplitter.Location = new System.Drawing.Point(0, 0);
			this.helpDetailSplitter.Name = "helpDetailSplitter";
			// 
			// helpDetailSplitter.Panel1
			// 
			this.helpDetailSplitter.Panel1.Controls.Add(this.catAndPropPanel);
			// 
			// helpDetailSplitter.Panel2
			// 
			this.helpDetailSplitter.Panel2.Controls.Add(this.helpPanel);
			this.helpDetailSplitter.Size = new System.Drawing.Size(837, 335);
			this.helpDetailSplitter.SplitterDistance = 343;
			this.helpDetailSplitter.TabIndex = 4;
			// 
			// catAndPropPanel
			// 
			this.catAndPropPanel.Controls.Add(this.categorySplitter);
			this.catAndPropPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.catAndPropPanel.Location = new System.Drawing.Point(0, 0);
			this.catAndPropPanel.Name = "catAndPropPanel";
			this.catAndPropPanel.Size = new System.Drawing.Size(343, 335);
			this.catAndPropPanel.TabIndex = 1;
			// 
			// categorySplitter
			// 
			this.categorySplitter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.categorySplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.categorySplitter.Location = new System.Drawing.Point(0, 0);
			this.categorySplitter.Name = "categorySplitter";
			// 
			// categorySplitter.Panel1
			// 
			this.categorySplitter.Panel1.Controls.Add(this.categoryTree);
			// 
			// categorySplitter.Panel2
			// 
			this.categorySplitter.Panel2.Controls.Add(this.oPropertiesPanel);
			this.categorySplitter.Size = new System.Drawing.Size(343, 335);
			this.categorySplitter.SplitterDistance = 114;
			this.categorySplitter.TabIndex = 0;
			// 
			// PropertyEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.helpDetailSplitter);
			this.Name = "PropertyEditorControl";
			this.Size = new System.Drawing.Size(837, 335);
			this.propertygridMenu.ResumeLayout(false);
			this.oPropertiesPanel.ResumeLayout(false);
			this.helpPanel.ResumeLayout(false);
			this.helpDetailSplitter.Panel1.ResumeLayout(false);
			this.helpDetailSplitter.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.helpDetailSplitter)).EndInit();
			this.helpDetailSplitter.ResumeLayout(false);
			this.catAndPropPanel.ResumeLayout(false);
			this.categorySplitter.Panel1.ResumeLayout(false);
			this.categorySplitter.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.categorySplitter)).EndInit();
			this.categorySplitter.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		public PropertyGridEx.PropertyGridEx propertyGrid;
		public System.Windows.Forms.ComboBox comboBox;
		public System.Windows.Forms.ToolStripButton categorizeButton;
		public System.Windows.Forms.ToolStripButton alphabeticalButton;
		public System.Windows.Forms.ToolStripButton propertiesButton;
		public System.Windows.Forms.ToolStripButton resetPropertiesButton;
		public System.Windows.Forms.ToolStripButton exportButton;
		public System.Windows.Forms.ToolStripButton importButton;
		private System.Windows.Forms.ContextMenuStrip propertygridMenu;
		private System.Windows.Forms.ToolStripMenuItem resetMenuItem;
		private System.Windows.Forms.Panel oPropertiesPanel;
		public System.Windows.Forms.TreeView categoryTree;
		public System.Windows.Forms.ToolStripButton detailButton;
		private System.Windows.Forms.Panel helpPanel;
		private System.Windows.Forms.SplitContainer helpDetailSplitter;
		private System.Windows.Forms.SplitContainer categorySplitter;
		public System.Windows.Forms.Panel catAndPropPanel;
		private HelpWindow oHelp;
	}
}
