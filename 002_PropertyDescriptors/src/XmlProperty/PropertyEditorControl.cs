/*
 * Builds a property-grid editor from two XML inputs: a <form> that describes categories and
 * parameters, and a <paramlist> that holds the values. showProperties keeps a private copy of the
 * form. createProperties then puts every paramlist node into aProperties and builds one
 * XmlPropertiesCollection for each visible <category>, and updateCategoryVisibility decides
 * whether the categories are picked through a tree or a drop-down. Every way of choosing a
 * category, whether tree, combo, mouse wheel or setCategory, goes through the selectedCategory
 * setter, which swaps the grid's object and keeps both pickers in step. A grid edit, unless
 * IsFormWriter is set, re-runs ReEvaluate over all categories and then raises ObjectUpdate while
 * bIsUpdating is set.
 */
namespace XmlProperty
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Diagnostics;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml;

	using PropertyDescriptors.XmlDialog;
	using Microsoft.VisualC.MFC;
	using XmlProperty.Extensions;

	public partial class PropertyEditorControl : UserControl, ICommandTarget
	{
		/// <summary>
		/// Command source passed to Initialize; it stays null until Initialize is called.
		/// </summary>
		private ICommandSource m_CmdSrc = null;

		/// <summary>
		/// Categories in display order. Each entry gets exactly one combo item and one tree node,
		/// added together, so a category's index here is also its combo index. The selectedCategory
		/// setter and the wheel scrolling rely on that alignment.
		/// </summary>
		private List<Category> aCategories;
		/// <summary>
		/// 120 is one standard wheel notch in Windows Forms, so one notch moves one category.
		/// Smaller deltas from fine-grained wheels are ignored and are not accumulated.
		/// </summary>
		private const int iMinMouseWheelChange = 120;

		/// <summary>
		/// Private copy of the &lt;form&gt; element, loaded by showProperties. createProperties and
		/// ReEvaluate read its root without a null check, so showProperties must have supplied a
		/// form before either runs.
		/// </summary>
		private XmlDocument xmlFormDoc;
		protected XmlElement xmlParamlist;
		/// <summary>
		/// Flat list of paramlist child nodes, plus any secondary nodes, searched by name. Lookups
		/// return the first match, so on a duplicate name the earlier entry wins.
		/// </summary>
		protected ArrayList aProperties;
		private ToolTip cToolTip;
		/// <summary>
		/// Set by edits, reset and import. IsModified also reports true when any category's
		/// collection says it was modified.
		/// </summary>
		private bool bModified;
		/// <summary>
		/// True only while ObjectUpdate handlers run. refreshProperties and reloadProperties return
		/// immediately while it is set, so handlers that call back into them do nothing.
		/// </summary>
		protected bool bIsUpdating;

		/// <summary>
		/// Share of the grid width given to the name column, kept within 0..1. The form's
		/// "splitter" percent overrides it, and each category can carry its own value.
		/// </summary>
		protected double fSplitterPosition = 0.7;
		protected int iCommentLines = 4;
		private PropertyHelpDataSource oHelpSource;
		/// <summary>
		/// While true, the category tree is used even when the control sits in no form. When false,
		/// the tree needs a parent form.
		/// </summary>
		protected bool bNoFormCategoryTree = true;
		/// <summary>
		/// Width of the help pane. HideHelp records it before collapsing and ShowHelp adds it back
		/// to the form width. doLayout starts it at 490.
		/// </summary>
		protected int iHelpWidth;
		/// <summary>
		/// Cap on the number of rows the horizontal category tree is sized to show at first.
		/// </summary>
		protected int iInitialVisibleCategoriesMax = 10;
		private System.Drawing.Font bold_font;
		/// <summary>
		/// Definition name that becomes the default export file name. ':' is replaced by '_' there.
		/// </summary>
		private string sSourceDefnName;
		private int iComponentId;
		private XmlMenu.XmlMenu oXmlMenu = null;

		public event EventHandler<UpdateObjectArgs> ObjectUpdate;
		public event EventHandler<NotifyEventArgs> NotifyEvent;
		public event EventHandler<PropertyMenuEventArgs> XmlMenuClicked;
		public event EventHandler<NotifyEventArgs> CategoryChangeEvent;
		public event EventHandler<FocusChangeEventArgs> FocusChangeEvent;
		public event EventHandler<StringNeededEventArgs> StringNeeded;
		public event EventHandler<DictionaryNeededEventArgs> DictionaryNeeded;
		public event EventHandler<AutoCompletionsNeededEventArgs> AutoCompletionsNeeded;

		/// <summary>
		/// Blank conditions and "true" give true, and "false" gives false, in any letter case.
		/// Anything else is handed to the Evaluater. If evaluation throws, the message is traced
		/// and the result is true, so a condition that cannot be evaluated leaves its property
		/// shown and enabled. Examples: "FALSE" gives false and "  " gives true.
		/// </summary>
		private static bool evaluate(string cond, Evaluater eval)
		{
            try
            {
                if (string.IsNullOrWhiteSpace(cond))
                    return true;

                if (cond.Equals("true", StringComparison.OrdinalIgnoreCase))
                    return true;

                if (cond.Equals("false", StringComparison.OrdinalIgnoreCase))
                    return false;

                return eval.Evaluate(cond);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// InitializeComponent must come first because every later step uses the designer's fields.
        /// The help data source is given the control itself so it can read the current selection.
        /// </summary>
        public PropertyEditorControl()
		{
			this.InitializeComponent();
			this.oHelpSource = new PropertyHelpDataSource(this);
            this.oHelp.DataSource = this.oHelpSource;
			
			// Items before categorizeButton in the strip are the grid's own buttons. The countdown
			// loop below hides each of them. For example, an index of 5 hides items 4 down to 0.
			int index = this.propertyGrid.ToolStrip.Items.IndexOf(this.categorizeButton);
			// Mono's grid rebuilds its tool strip whenever the selected object changes, dropping
			// these buttons; they are put back, in their order, and the grid's own hidden again.
			// Mono places the strip by its Dock alone, so it is docked at the top there.
			ToolStripItem[] buttons = this.propertyGrid.ToolStrip.Items.Cast<ToolStripItem>().SkipWhile(item => item != this.categorizeButton).ToArray();
			this.propertyGrid.SelectedObjectsChanged += (sender, args) =>
			{
				// An empty array, meaning categorizeButton was not found at construction, skips
				// the repair. If categorizeButton is still in the strip, the strip is taken to be
				// intact.
				if (buttons.Length > 0 && !this.propertyGrid.ToolStrip.Items.Contains(this.categorizeButton))
				{
					this.propertyGrid.ToolStrip.Dock = DockStyle.Top;
					foreach (ToolStripItem item in this.propertyGrid.ToolStrip.Items)
						item.Visible = false;
					this.propertyGrid.ToolStrip.Items.AddRange(buttons);
				}
			};
			// Pre-decrement, so the loop starts with the item just before categorizeButton.
			while (--index >= 0)
				this.propertyGrid.ToolStrip.Items[index].Visible = false;

			// When no inner grid control is found, the mouse handlers and the tooltip are never
			// set up, and cToolTip stays null. updateTooltip uses cToolTip without a check and is
			// reached from grid_MouseClick, which is attached only in this branch.
			Control grid = this.propertyGrid.getGridControl();
			if(grid != null)
			{
				grid.MouseMove += new MouseEventHandler(this.grid_MouseMove);
				grid.MouseClick += new MouseEventHandler(this.grid_MouseClick);
				// Mono's grid view opens its own menu unless it has the grid's.
				this.propertyGrid.ContextMenuStripChanged += (sender, args) => grid.ContextMenuStrip = this.propertyGrid.ContextMenuStrip;

				// The tooltip appears after 100 ms and hides after 4 s.
				this.cToolTip = new ToolTip();
				this.cToolTip.AutoPopDelay = 4000;
				this.cToolTip.InitialDelay = 100;
				this.cToolTip.ReshowDelay = 2; 
			}

            // Wheel events over the tree step through the categories, using the combo's index as
            // the current position.
            this.categoryTree.MouseWheel += this.scrollCategoriesByMouseWheel;
            // Import and export stay off until enableImportExport(true) is called.
            this.exportButton.Enabled = false;
			this.importButton.Enabled = false;
			this.aProperties = new ArrayList();
			this.aCategories = new List<Category>();
			// Bold version of the control font, used by the owner-drawn combo.
			this.bold_font = new System.Drawing.Font(this.Font, FontStyle.Bold);
			this.iCommentLines = 4;

			// Applies the designer's button states to the grid. Only categorizeButton starts
			// checked, which gives Categorized.
			this.updatePropertySort();

			// Default context menu. SetMenu can replace it or restore it.
			this.propertyGrid.ContextMenuStrip = this.propertygridMenu;
			// The designer leaves the help pane expanded, so this collapses it and records its
			// designer width in iHelpWidth. With no categories yet, updateCategoryVisibility then
			// takes the category splitter out of the layout.
			HideHelp();
			updateCategoryVisibility();
		}

		/// <summary>
		/// Empty names and null objects are skipped, so that aCategories and the picker items
		/// always grow together.
		/// </summary>
		private void addCategory(string name, int level, object obj, bool collapsed)
		{
			if (name != string.Empty && obj != null)
			{
				Category category = new Category(name, level, obj, collapsed);
				aCategories.Add(category);

				this.addCategoryUINodes(category);
			}
		}

		private void clearCategories()
		{
			this.aCategories.Clear();
			this.clearCategoryUI();
		}

		/// <summary>
		/// Level 0, or an empty tree, makes a root node. For deeper levels the search starts at the
		/// last root and moves through last children while the level is above 1. Example: under
		/// root A with child B, a level-2 category goes under B. If A had no children, it would go
		/// directly under A.
		/// </summary>
		private void addCategoryTreeNode(Category category)
		{
			int cat_level = category.Level;

			TreeNode node;
			if (cat_level == 0 || this.categoryTree.Nodes.Count == 0)
			{
				node = this.categoryTree.Nodes.Add(category.Name);
				if(category.InitialCollapsed)
					node.Collapse(true);
			}
			else
			{
				TreeNode parent = this.categoryTree.Nodes[this.categoryTree.Nodes.Count - 1];
				while (cat_level > 1 && parent.Nodes.Count > 0)
				{
					parent = parent.LastNode;
					cat_level--;
				}

				node = parent.Nodes.Add(category.Name);
				if (category.InitialCollapsed)
					node.Collapse(true);
			}
			// The Tag ties the node to its category. The selectedCategory setter and ReEvaluate
			// find nodes through it.
			node.Tag = category;
		}

		private void categoryTree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {

        }

        private void categoryTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A node with no Category tag selects null and clears the grid.
            this.selectedCategory = this.categoryTree.SelectedNode?.Tag as Category;
        }


        private void addCategoryDropDownNode(Category category)
		{
			int cat_level = category.Level;
			// Indents by six spaces per level. For example, level 2 "Limits" becomes 12 spaces
			// followed by "Limits".
			string prefix = string.Empty.PadLeft(category.Level * 6) + category.Name;
			this.comboBox?.Items.Add(prefix);
		}

		private void selectedIndexChanged(object sender, EventArgs e)
		{
			// An index of -1, for no selection, maps to a null category.
			this.selectCategoryByIndex(this.comboBox.SelectedIndex);
		}

		private void addCategoryUINodes(Category category)
		{
			// The tree node and the combo item are added in the same call, which keeps both in
			// aCategories order.
			this.addCategoryTreeNode(category);
			this.addCategoryDropDownNode(category);
		}

		private void clearCategoryUI()
		{
			this.categoryTree.Nodes.Clear();
			this.comboBox?.Items.Clear();
		}

		/// <summary>
		/// The tree is shown only with two or more categories and, unless bNoFormCategoryTree is
		/// set, a parent form. Otherwise the splitter is taken out and the properties panel fills
		/// the area alone. The combo is shown only when there are two or more categories and no
		/// tree. With one category, neither picker appears.
		/// </summary>
		private void updateCategoryVisibility()
		{
			var prop_count = this.aCategories.Count;
			bool doCategoryTree = prop_count > 1 && (bNoFormCategoryTree || this.ParentForm != null);
			// Tells whether the splitter is currently in the layout, so controls are moved only
			// when the mode actually changes.
			bool doSplitter = this.catAndPropPanel.Controls.Contains(this.categorySplitter);
			if (doCategoryTree)
			{
				this.categoryTree.ExpandAll();

				if (!doSplitter)
				{
					this.catAndPropPanel.Controls.Remove(this.oPropertiesPanel);
					this.categorySplitter.Panel2.Controls.Add(this.oPropertiesPanel);
					this.catAndPropPanel.Controls.Add(this.categorySplitter);
					// Puts the splitter at the front of the z-order, the place the properties
					// panel held.
					this.catAndPropPanel.Controls.SetChildIndex(this.categorySplitter, 0);
				}

				// In a form, the tree sits beside the grid. When embedded, it sits above the grid.
				var orientation = this.ParentForm != null ? Orientation.Vertical : Orientation.Horizontal;
				this.categorySplitter.Orientation = orientation;
				if (orientation == Orientation.Horizontal)
				{
					// Horizontal layout: the tree gets room for up to iInitialVisibleCategoriesMax
					// rows plus 0.875 of a row. With 4 categories and 16 px rows, (4 + 0.875) × 16
					// = 78 px. With 15 categories, the count is capped at 10, giving 174 px.
					var cat_cape = Math.Min(this.aCategories.Count, this.iInitialVisibleCategoriesMax);
					this.categorySplitter.SplitterIncrement = this.categoryTree.ItemHeight;
					this.categorySplitter.SplitterDistance =
						(int)((cat_cape + 0.875) * this.categoryTree.ItemHeight);
				}
					
			}
			else
			{
				if(doSplitter)
				{
					this.categorySplitter.Panel2.Controls.Remove(this.oPropertiesPanel);
					this.catAndPropPanel.Controls.Remove(this.categorySplitter);
					this.catAndPropPanel.Controls.Add(this.oPropertiesPanel);
					this.catAndPropPanel.Controls.SetChildIndex(this.oPropertiesPanel, 0);
				}
			}

			if (this.comboBox != null)
			{
				this.comboBox.Visible = (prop_count > 1 && !doCategoryTree);
			}

		}

		Category _selectedCategory;
		/// <summary>
		/// Does nothing when the value is unchanged. This also ends the feedback loop: setting
		/// comboBox.SelectedIndex and categoryTree.SelectedNode raises selectedIndexChanged and
		/// AfterSelect, which set this property again with the same value. The grid object is
		/// swapped first, then the pickers are synced, then CategoryChangeEvent is raised.
		/// </summary>
		private Category selectedCategory
		{
			get { return this._selectedCategory; }
			set
			{
				if (this._selectedCategory != value)
				{
					this._selectedCategory = value;

					this.propertyGrid.SelectedObject = this._selectedCategory?.Object;
					this.onSelectedObjectChanged(this.propertyGrid.SelectedObject);

					if(this.comboBox != null)
						this.comboBox.SelectedIndex = this.aCategories.IndexOf(this._selectedCategory);

					// Finds the node whose Tag is the category, searching at any depth. A null
					// result deselects the tree.
					var node = this.categoryTree.Descendants().Find(n => n.Tag == this._selectedCategory);
					this.categoryTree.SelectedNode = node;

					// The name is reported only when there are two or more categories. With one
					// category an empty string is sent.
					var cat_name = (this.aCategories.Count >= 2) ? this._selectedCategory?.Name : "";
					this.CategoryChangeEvent?.Invoke(this, new NotifyEventArgs(cat_name));
				}
			}
		}

		private void selectCategoryByIndex(int index)
		{
			// Out-of-range indexes select null, which clears the grid.
			this.selectedCategory = (index >= 0 && index < aCategories.Count) ? aCategories[index] : null;
		}

		private void detailButton_CheckChanged(object sender, EventArgs e)
		{
			// ShowHelp and HideHelp set Checked themselves, which raises this event again. Their
			// early returns stop that second call from doing anything.
			if (this.detailButton.Checked)
			{
				this.ShowHelp();
			}
			else
			{
				this.HideHelp();
			}
		}

		/// <summary>
		/// Opens the help pane only when it is collapsed and the help window is valid. The layout
		/// calls are handed to an Operation that is disposed at the end of the block. The grid's
		/// relative splitter position is saved and put back, because resizing moves it.
		/// </summary>
		private void ShowHelp()
		{
			using (var engrave = new Operation(this.SuspendLayout, this.ResumeLayout))
            {
				if (!this.helpDetailSplitter.Panel2Collapsed || !this.oHelp.IsValid)
					return;

				var cur_width = this.catAndPropPanel.Width;
				if (this.Parent != null)
					cur_width = this.Parent.ClientSize.Width;

				var pos = this.propertyGrid.RelativeSplitterPosition;

				this.helpDetailSplitter.Panel2Collapsed = false;
				this.oHelp.Visible = true;

				if (this.ParentForm != null)
				{
					// Border width of the parent, i.e. outer width minus client width. Example:
					// 300 − 284 = 16. The form grows by the remembered help width plus the
					// splitter width, keeping the left side at its old width: 343 + 490 + 4 + 16 =
					// 853.
					var delta_x = this.Parent.Width - this.Parent.ClientSize.Width;
					this.ParentForm.Width = cur_width + this.iHelpWidth + helpDetailSplitter.SplitterWidth + delta_x;
					this.helpDetailSplitter.Width = this.ParentForm.ClientSize.Width;
					this.helpDetailSplitter.SplitterDistance = cur_width;
				}
				this.propertyGrid.RelativeSplitterPosition = pos;
				this.detailButton.Checked = true;
			}

		}

		/// <summary>
		/// Records the help pane's current width before collapsing it, so the next ShowHelp
		/// restores the same size. A parent form shrinks by that width plus the splitter.
		/// </summary>
		private void HideHelp()
		{
			using (var engrave = new Operation(this.SuspendLayout, this.ResumeLayout))
            {
				
				if (this.helpDetailSplitter.Panel2Collapsed)
					return;

				this.iHelpWidth = helpDetailSplitter.Panel2.Width;
				var pos = this.propertyGrid.RelativeSplitterPosition;
				if (this.ParentForm != null)
				{
					this.ParentForm.Width -= helpDetailSplitter.Panel2.Width + helpDetailSplitter.SplitterWidth;
				}

				this.oHelp.Visible = false;
				this.helpDetailSplitter.Panel2Collapsed = true;
				this.propertyGrid.RelativeSplitterPosition = pos;
				this.detailButton.Checked = false;
			}

		}

		public string HelpPath { get; set; }
		public string HelpNamespace { get; set; }
		public string HelpPageName { get; set; }
		public string HelpLanguage { get; set; }

		private void propertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			// Category header rows have no descriptor, so "Reset to Default" is enabled only on
			// property rows.
			this.resetMenuItem.Enabled = e.NewSelection.PropertyDescriptor != null;

			GridItem item = this.propertyGrid.SelectedGridItem;
			XmlParamBaseProperty prop = item?.PropertyDescriptor as XmlParamBaseProperty;
			if (prop != null)
			{
				Control control = this.propertyGrid.findGridViewEditControl();
				if (control != null)
				{
					// Integer, real and logical properties tint the inline editor with their
					// background color.
					if (prop is XmlIntegerProperty || prop is XmlRealProperty|| prop is XmlLogicalProperty)
					{
						control.BackColor = prop.BackgroundColor; 
					}

					if (control is TextBox tb)
					{
						if(prop is XmlTextProperty || prop is XmlIntegerProperty || prop is XmlRealProperty || prop is XmlLogicalProperty)
						{
							var ac_coll = prop.getAutoCompletionsValue();
							// The completion list is reassigned only when it is a different
							// instance from the one the TextBox already has.
							if (ac_coll != tb.AutoCompleteCustomSource)
							{
								tb.AutoCompleteSource = AutoCompleteSource.CustomSource;
								tb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
								tb.AutoCompleteCustomSource = ac_coll;
							}
						}
					}
				}
			}
			// Raised on every selection change, with "" when no XML property is selected.
			this.FocusChangeEvent?.Invoke(this, new FocusChangeEventArgs(this.FocusedParameter));
			this.oHelpSource.UpdateSelection();
		}

		private void grid_MouseMove(object sender, MouseEventArgs e)
		{
			// Moving the mouse clears the tooltip text. A click on the grid sets it again.
			if (this.cToolTip != null)
				this.cToolTip.SetToolTip(this.propertyGrid.getGridControl(), string.Empty);
		}

		private void grid_MouseClick(object sender, MouseEventArgs e)
		{
			this.updateTooltip(this.propertyGrid.SelectedGridItem);
		}

		private void propertyGrid_MouseHover(object sender, EventArgs e)
		{
			this.updateTooltip(this.propertyGrid.SelectedGridItem);
		}

		/// <summary>
		/// Shows the tooltip of the selected row, not of the row under the pointer. Non-XML rows
		/// leave the tooltip unchanged.
		/// </summary>
		private void updateTooltip(GridItem item)
		{
			if (item != null)
			{ 
				XmlBaseProperty sel_prop = item.PropertyDescriptor as XmlBaseProperty;
				if (sel_prop != null)
					this.cToolTip.SetToolTip(this.propertyGrid.getGridControl(), sel_prop.Tooltip);
			}
		}

        /// <summary>
        /// A delta of -120 or less moves to the next category, and +120 or more moves to the
        /// previous one. Each event moves at most one step, so -240 still advances by one. The
        /// combo's index is used even while the combo is hidden.
        /// </summary>
        private void scrollCategoriesByMouseWheel(object sender, MouseEventArgs e)
        {
            var si = this.propertyGrid.SelectedGridItem;
            if (this.comboBox != null && this.aCategories.Count > 1)
            {
                var index = this.comboBox.SelectedIndex;
                if (index < this.aCategories.Count - 1 && e.Delta <= -iMinMouseWheelChange)
                {
                    this.selectCategoryByIndex(index + 1);
                }
                else if (index > 0 && e.Delta >= iMinMouseWheelChange)
                {
                    this.selectCategoryByIndex(index - 1);
                }
            }
        }

        private void categorizeStateChanged(object sender, EventArgs e)
        {
			this.updatePropertySort();
		}

		private void alphabeticalStateChanged(object sender, EventArgs e)
		{
			this.updatePropertySort();
		}

		/// <summary>
		/// Categorize alone gives Categorized, both buttons give CategorizedAlphabetical,
		/// alphabetical alone gives Alphabetical, and neither gives NoSort.
		/// </summary>
		private void updatePropertySort()
		{
			var cat_sort = this.categorizeButton.Checked;
			var alpha_sort = this.alphabeticalButton.Checked;
			if (cat_sort)
			{
				this.propertyGrid.PropertySort = alpha_sort ? PropertySort.CategorizedAlphabetical : PropertySort.Categorized;
			}
			else
			{
				this.propertyGrid.PropertySort = alpha_sort ? PropertySort.Alphabetical : PropertySort.NoSort;
			}
			this.propertyGrid.Refresh();
		}

		/*
		 *   doLayout - Processes all <form> properties (if it exists).
		 *   
		 *   Including...
		 *   
		 *   Form Title
		 *   Form Width, Height
		 */
		public void doLayout()
		{
			// Reads name, w, h, splitter, category-width, help-width and commentlines from the
			// form root. Values that fail to parse keep their defaults. The size settings are
			// applied only when the control has a parent form, scaled by DPI over 96. For example,
			// w=280 at 144 DPI gives 420 px. Any failure is traced rather than thrown.
			try
			{
				if (this.xmlFormDoc == null)
				{
					// With no form description, only a minimal scroll size is set.
					this.AutoScrollMinSize = new Size(1, 1);
					return;
				}

				XmlElement node = xmlFormDoc.DocumentElement;

				Graphics g = this.CreateGraphics();
				double scale_x = (g != null) ? g.DpiX / 96.0f : 1.0d;
				double scale_y = (g != null) ? g.DpiY / 96.0f : 1.0f;

				string form_name = "Properties";
				int form_width = 280;
				int form_height = 420;
				int category_width = 180;
				int splitter_pct = -1;
				int comment_lines = 3;
				this.iHelpWidth = 490;

				string name = node.GetAttribute("name");
				if (!string.IsNullOrWhiteSpace(name))
					form_name = name;

				name = node.GetAttribute("w");
				if (!string.IsNullOrWhiteSpace(name))
				{
					if (int.TryParse(name, out int r))
						form_width = r;
				}

				name = node.GetAttribute("h");
				if (!string.IsNullOrWhiteSpace(name))
				{
					if (int.TryParse(name, out int r))
						form_height = r;
				}

				name = node.GetAttribute("splitter");
				if (!string.IsNullOrWhiteSpace(name))
				{
					if (int.TryParse(name, out int r))
						splitter_pct = r;
				}

				name = node.GetAttribute("category-width");
				if (!string.IsNullOrWhiteSpace(name))
				{
					if (int.TryParse(name, out int r))
						category_width = r;
				}
				else if (this.ParentForm != null && this.aCategories.Count > 1)
				{
					form_width += category_width;
				}

				name = node.GetAttribute("help-width");
				if (!string.IsNullOrWhiteSpace(name))
				{
					if (int.TryParse(name, out int r))
						this.iHelpWidth = r;
				}

				name = node.GetAttribute("commentlines");
				if (!string.IsNullOrWhiteSpace(name))
				{
					if (int.TryParse(name, out int r))
						comment_lines = r;
				}

				Form form = this.ParentForm;
				if (form != null)
				{
					this.FormName = form_name;

					form.Text = form_name;
					form.Width = (int)(form_width * scale_x);
					form.Height = (int)(form_height * scale_y);

					// The detail button is offered only when help content is valid. Invalid help
					// forces the pane closed.
					this.detailButton.Visible = this.oHelp.IsValid;
                    if (!this.oHelp.IsValid)
                        this.helpDetailSplitter.Panel2Collapsed = true;

                    // An open help pane adds iHelpWidth to the form width.
                    if (!this.helpDetailSplitter.Panel2Collapsed)
                        form.Width += iHelpWidth;

					this.categorySplitter.SplitterDistance = (int)(category_width * scale_x);
					this.iCommentLines = comment_lines;

					// The percent goes through the SplitterPosition setter. 65 becomes 0.65, while
					// 150 becomes 1.5 and the setter ignores it.
					if(splitter_pct > 0)
						this.SplitterPosition = splitter_pct / 100.0d;

					this.detailButton.Checked = !this.helpDetailSplitter.Panel2Collapsed;
				}
				else
				{
					// Outside a form, the help toggle is disabled.
					detailButton.Enabled = false;
				}
			}
			catch (Exception err)
			{
				Trace.WriteLine(err.ToString());
			}

		}

		/// <summary>
		/// Set in OnLoad. setSplitterPos and setCommentLines are ignored until then.
		/// </summary>
		private bool IsLoaded { get; set; } = false;

		protected override void OnLoad(EventArgs e)
		{
			if (this.propertyGrid != null)
			{
				this.IsLoaded = true;
				// Applies the comment-line count, which doLayout may have changed, once the
				// control loads.
				this.propertyGrid.CommentLines = this.iCommentLines;
			}
			base.OnLoad(e);
		}

		/// <summary>
		/// When true, grid edits neither mark the control modified nor raise updates, the reset
		/// button does nothing, and the owner-drawn combo shows names with a bold prefix.
		/// </summary>
		public bool IsFormWriter { get; set; } = false;

		// clear - Resets parameters and removes all existing categories.
		public void clear()
		{
			// With no categories left, updateCategoryVisibility removes the tree. Setting
			// selectedCategory to null clears the grid and the pickers.
			this.clearCategories();
			this.updateCategoryVisibility();
			this.aProperties.Clear();
			this.selectedCategory = null;
		}

		public XmlElement xmlDocumentElement()
		{
			return (xmlFormDoc == null) ? null : xmlFormDoc.DocumentElement;
		}

		/// <summary>
		/// Setting this changes only bModified. A category whose collection reports modification
		/// keeps the getter true.
		/// </summary>
		public bool IsModified
		{
			get
			{
				foreach(var category in this.aCategories)
				{
					if (category.Props.isModified())
						return true;
				}
				return this.bModified;
			}
			set { this.bModified = value; }
		}

		/*
		 *  propertyValueChanged - Function that is hit whenever a parameter changes.
		 */
		private void propertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			// A changed row that is not an XmlBaseProperty passes null. The control is still
			// marked modified and re-evaluated.
			this.propertyValueChanged(e?.ChangedItem?.PropertyDescriptor as XmlBaseProperty);
		}

		/// <summary>
		/// A parameter that appears in several categories has its other copies refreshed. The match
		/// is by name, ignoring case, and the edited instance itself is skipped.
		/// </summary>
		private void propertyValueChanged(XmlBaseProperty prop)
		{
			try
			{
				if (this.IsFormWriter)
					return;

				this.IsModified = true;

				if (prop != null)
				{
					foreach(var category in this.aCategories)
					{
						if(category != null && category.Props != null)
						{
							XmlBaseProperty found = category.Props.GetProperties().Find(prop.Name, true) as XmlBaseProperty;
							if (found != null && found != prop)
							{
								found.RefreshValue();
							}
						}
					}
				}
				// The follow-up work is queued on the control's message loop, so it runs after
				// the grid has returned from this change notification. The selected property is
				// read inside the callback.
				this.BeginInvoke
				(
					new Action(() =>
					{
						XmlBaseProperty sel_prop = this.propertyGrid?.SelectedGridItem?.PropertyDescriptor as XmlBaseProperty;
						this.ReEvaluate();
						this.propertyGrid.Refresh();
						if (prop != null)
							this.DoUpdateObject(prop.GetNode());
						// After the refresh, focus goes back to the selected row, unless a Button
						// holds focus. In that case focus stays on the Button.
						if (sel_prop != null && !(this.FindFocused(this) is Button))
							this.propertyGrid.tabToProperty(sel_prop.Name);
						if (prop != null)
							this.oHelpSource?.UpdateValue(prop.Name);
					}));
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void onSelectedObjectChanged(object obj)
		{
			try
			{
				// Only XmlPropertiesCollection objects are handled. Any other object is left as it
				// is.
				XmlPropertiesCollection ptr = obj as XmlPropertiesCollection;
				if (ptr != null)
				{
					// Visibility and enabled state are brought up to date before the grid shows
					// the collection.
					this.ReEvaluate();

					this.propertyGrid.SelectedObject = ptr;
					// With no focus attribute the first grid item is selected. Otherwise focus
					// moves to the named property.
					if(string.IsNullOrEmpty(ptr.FocusProperty))
					{
						var items = this.propertyGrid.getGridItems();
						if ((items != null) && (items.Count > 0))
							items[0].Select();
					}
					else
					{
						this.propertyGrid.tabToProperty(ptr.FocusProperty);
					}
					// Each category keeps its own name-column width.
					this.propertyGrid.RelativeSplitterPosition = ptr.SplitterPosition;
					this.oHelpSource.UpdateSelection();
				}
			}
			catch (Exception err)
			{
				throw new Exception(err.ToString());
			}
		}

		// setCategory - Set category to chose first.
		//
		//      begin:  Specified category name.
		public void setCategory(string name)
		{
			// Exact, case-sensitive match on the first category with that name. An unknown name
			// selects null and clears the grid.
			this.selectedCategory = this.aCategories.Find(c => c.Name == name);
		}

		public void setCategory(int index)
		{
			this.selectedCategory = (index >= 0 && index < this.aCategories.Count) ? this.aCategories[index] : null;
		}

		/// <summary>
		/// Maps a combo index to its category object. selectObject uses it, and subclasses can
		/// override it.
		/// </summary>
		protected virtual object getComboObject(int index)
		{
			if (index >= 0 && index < this.aCategories.Count)
				return this.aCategories[index].Object;

			return null;
		}

		private void propertyVisibleChanged(object sender, EventArgs e)
		{
			// The splitter position is restored from the selected category, or from the control
			// default when nothing is selected.
			if(this.selectedCategory != null)
			{
				this.propertyGrid.RelativeSplitterPosition = this.selectedCategory.Props.SplitterPosition;
			}
			else
			{
				this.propertyGrid.RelativeSplitterPosition = this.fSplitterPosition;
			}
		}

		public double SplitterPosition
		{
			get { return this.fSplitterPosition; }
			set
			{
				// Values outside 0..1 are ignored silently. For example, 1.2 keeps the old
				// position.
				if (value >= 0.0d && value <= 1.0d)
					this.fSplitterPosition = value;
			}
		}

		// setSourceID - Stores the definition name, used as the default export file name.
		public void setSourceId(string defn_name)
		{
			this.sSourceDefnName = defn_name;
		}

		public void setInstanceId(int id)
		{
			this.iComponentId = id;
		}

		// addProperty - Collects separate properties into one collection, to be dropped into
        //				 the form (later via showProperties()).
        //
        //      begin:  XML properties data.
		public void addProperty(XmlNode xml)
		{
			// Nodes collected here are searched by getProperty and getPropertyValue and passed to
			// the Evaluater.
			if (this.aProperties != null)
				this.aProperties.Add(xml);
		}

		/*
		 *   addProperties - adds the columns of a database row as a category.
		 */
		public void addProperties(object obj)
		{
			try
			{
				// A DataRow becomes one category with one property per column. For example, a
				// table "Orders" appears as "Orders Table " at level 0. Arguments that are not
				// DataRows are ignored, and failures are traced.
				DataRow row = obj as DataRow;
				if (row != null)
				{
					XmlPropertiesCollection props = new XmlPropertiesCollection();
					props.SplitterPosition = this.fSplitterPosition;

					for (int i = 0, imax = row.Table.Columns.Count; i < imax; i++)
					{
						DataColumn col = row.Table.Columns[i];
						XmlDataRowProperty pd = new XmlDataRowProperty(row, col);
						props.addProperty(pd);
					}
					string comboName = string.Format("{0} Table ", row.Table.TableName);
					this.addComboItem(props, comboName, 0, false);
				}
			}
			catch (Exception err)
			{
				Trace.WriteLine(err.ToString());
			}
		}

		// getProperty - Iterate through the collection of properties in PropertyControl, looking
		//               for a specific name and node type.
		//
		//		begin: name = specified node (<param>,<attr>,<text>) name, node_type (Element, Attribute, CDATA).
		//		returns: Xml param, attr, or text node (of corresponding <param name=x/>
		protected XmlNode getProperty(string name, XmlNodeType node_type)
		{
			// Returns the first node of the requested kind. Elements match on their name attribute
			// and attributes match on their own name, both ignoring case. A CDATA request returns
			// the first CDATA node whatever the name.
			foreach (XmlNode xml in this.aProperties)
			{
				if (xml.NodeType == node_type)
				{
					switch (node_type)
					{
						case XmlNodeType.Element:
							XmlElement el = (XmlElement)xml;
							if ((el.HasAttribute("name")) && string.Equals(el.Attributes["name"].Value, name, StringComparison.OrdinalIgnoreCase))
								return el;

							break;
						case XmlNodeType.Attribute:
							XmlAttribute attr = (XmlAttribute)xml;
							if (string.Equals(attr.Name, name, StringComparison.OrdinalIgnoreCase))
								return attr;

							break;
						case XmlNodeType.CDATA:
							return xml;
					}
				}
			}
			return null;
		}

		// getPropertyValue - given an XML node (param, attr), return the text value.
		protected string getPropertyValue(XmlNode xml, XmlNodeType node_type)
		{
			// Node types other than Element and Attribute give an empty string.
			switch (node_type)
			{
				case XmlNodeType.Element:
					return (xml as XmlElement).GetAttribute("value");
				case XmlNodeType.Attribute:
					return (xml as XmlAttribute).Value;
			}
			return string.Empty;
		}

		// getPropertyValue - iterate through property set and return the value of a parameter if
		//                    matched.
		//
		//	begin:	key = name, value = reference to string with 'returned' value.
		//	returns: true or false depending if a successful find has been made.
		public bool getPropertyValue(string key, ref string value)
		{
			// Name matching ignores case, as in getProperty. value is left untouched when false is
			// returned.
			XmlNode it;
			XmlNodeType parent_type;
			for (int i = 0, imax = this.aProperties.Count; i < imax; i++)
			{
				it = this.aProperties[i] as XmlNode;
				parent_type = it.NodeType;
				switch (parent_type)
				{
					case XmlNodeType.Element:
						XmlElement el = it as XmlElement;
						string attr = el.GetAttribute("name");
						if (string.Equals(key, attr, StringComparison.OrdinalIgnoreCase))
						{
							value = el.GetAttribute("value");
							return true;
						}
						break;
					case XmlNodeType.Attribute:
						XmlAttribute xattr = it as XmlAttribute;
						if (string.Equals(key, xattr.Name, StringComparison.OrdinalIgnoreCase))
						{
							value = xattr.Value;
							return true;
						}
						break;
				}
			}
			return false;
		}

		// showProperties - Builds and displays the categories and parameters.
		//
		//      begin: <form> XML describing the categories and a <paramlist> holding the values.
		public virtual void showProperties(XmlElement form, XmlElement paramlist)
		{
			try
			{
				using(var engraver = new Operation(this.SuspendLayout, this.ResumeLayout))
                {
					// Does nothing unless both elements are given and the form has children.
					if (paramlist != null && form != null && !(form.ChildNodes.Count <= 0))
					{
						// The nodes of a paramlist shown before are dropped, so that lookups find
						// this one's.
						if (this.xmlParamlist != null)
							foreach (XmlNode xml in this.xmlParamlist.ChildNodes)
								this.aProperties.Remove(xml);
						this.xmlParamlist = paramlist;
						// The form gets its own document, so createProperties' "//category" search
						// and the Evaluater see only this form.
						this.xmlFormDoc = new XmlDocument();
						if (!form.IsEmpty)
							this.xmlFormDoc.LoadXml(form.OuterXml);

						// Categories are built before doLayout because doLayout widens the form by
						// the category count. Index 0 selects the first category.
						this.createProperties(paramlist, null, 0);
						this.doLayout();
						this.ShowHelp();
					}
				}
			}
			catch (Exception err)
			{
				Trace.WriteLine(err.ToString());
			}
		}

		public void addComboItem(object obj, string name, int level = 0, bool collapsed = false)
		{
			// Public route to add a category for any object. Level and collapsed only affect the
			// tree.
			if (obj != null && name != string.Empty)
			{
				this.addCategory(name, level, obj, collapsed);
			}
		}

		// createPropertiesCollection - Method used by createProperties() to collect parameters
		//                              into collection items (one per category).
		//
		//	begin: xml_category = <category> node holding the <parameter> nodes
		//
		//	returns 'set' as a XmlPropertiesCollection, added as a category in createProperties() method.
		private XmlPropertiesCollection createPropertiesCollection(XmlElement xml_category)
		{
			try
			{
				XmlPropertiesCollection props = new XmlPropertiesCollection();
				props.FocusProperty = xml_category.GetAttribute("focus");

				props.Condition = "true";
				XmlElement xml_cond = xml_category.SelectSingleNode("cond") as XmlElement;
				if (xml_cond != null && !string.IsNullOrWhiteSpace(xml_cond.InnerText))
					props.Condition = xml_cond.InnerText;

				props.SplitterPosition = this.SplitterPosition;
				if (xml_category.GetAttributeNode("splitter") != null)
				{
					int percent;
					// A failed parse leaves 0, which is ignored. For example, "75" becomes 0.75,
					// while "100" keeps the control default.
					int.TryParse(xml_category.GetAttribute("splitter"), out percent);
					if (percent > 0 && percent < 100)
						props.SplitterPosition = percent / 100.0d;
				}

				XmlNodeList list = xml_category.ChildNodes;
				int imax = list.Count;
				for (int i = 0; i < imax; i++)
				{
					// Comments and other non-element nodes are skipped.
					XmlElement xml = list[i] as XmlElement;
					if (xml != null && xml.Name == "parameter")
					{
						XmlNode node = this.getInstanceXml(xml);
						if (node != null)
						{
							XmlBaseProperty prop = null;
							switch (node.NodeType)
							{
								case XmlNodeType.Element:
									prop = props.addProperty(node as XmlElement, xml);
									break;
								case XmlNodeType.Attribute:
									prop = props.addProperty(node as XmlAttribute, xml);
									break;
								case XmlNodeType.CDATA:
									// Text-content parameters are bound to the element that holds
									// the text node.
									prop = props.addProperty(node.ParentNode as XmlElement, xml);
									break;
							}
							if (prop != null)
							{
								// The handlers are attached before Create() is called, so any of
								// these events raised during Create already reach this control's
								// subscribers.
								prop.StringNeeded += (object sender, StringNeededEventArgs args) => this.StringNeeded?.Invoke(sender, args);
								prop.DictionaryNeeded += (object sender, DictionaryNeededEventArgs args) => this.DictionaryNeeded?.Invoke(sender, args);
								prop.AutoCompletionsNeeded += (object sender, AutoCompletionsNeededEventArgs args) => this.AutoCompletionsNeeded?.Invoke(sender, args);
								prop.Create();
							}
						}
					}
				}
				return props;
			}
			catch (Exception err)
			{
				throw new Exception(err.ToString());
			}
		}

		/// <summary>
		/// Looks up the paramlist attribute named by the parameter's "attribute" value.
		/// </summary>
		private XmlNode getAttributeProperty(XmlElement xml_param)
		{
			if (xml_param != null && this.xmlParamlist != null)
			{
				string sname = xml_param.GetAttribute("attribute");
				string stype = xml_param.Attributes["type"].Value;

				return this.xmlParamlist.Attributes[sname];
			}
			return null;
		}

		/// <summary>
		/// The parameter must carry both name and type attributes. Types starting with "attr" are
		/// looked up as attributes, "InnerText" and "InnerMText" as CDATA, and everything else as
		/// elements by name. If nothing is found, "Attr…" types bind to the paramlist element
		/// itself, "attr…" types to the paramlist attribute named by "attribute", and "Conditional"
		/// to the first collected node named "cond".
		/// </summary>
		private XmlNode getInstanceXml(XmlElement xml_param)
		{
			string sname = xml_param.Attributes["name"].Value;
			string stype = xml_param.Attributes["type"].Value;
			XmlNodeType parent_type = XmlNodeType.Element;
			if (stype.StartsWith("attr"))
				parent_type = XmlNodeType.Attribute;
			else
			{
				switch (stype)
				{
					case "attr":
						parent_type = XmlNodeType.Attribute;
						break;
					case "InnerText":
					case "InnerMText":
						parent_type = XmlNodeType.CDATA;
						break;
				}
			}
			XmlNode xml = this.getProperty(sname, parent_type);
			if (xml != null)
				return xml;

			if (stype.StartsWith("Attr"))
			{
				return this.xmlParamlist;
			}
			if (stype.StartsWith("attr"))
			{
				string sparent = xml_param.GetAttribute("attribute");
				string sparent_type = xml_param.Attributes["type"].Value;

				return this.xmlParamlist.Attributes[sparent];
			}
			if (stype == "Conditional")
			{
				foreach (XmlNode it in this.aProperties)
				{
					if (it.Name == "cond")
					{
						return it;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// ReEvaluate -- Evaluates all properties to determine enable/disable state, must be called
		///		whenever any parameter value changes.
		///		All properties should be evaluated in all tabs/categories.
		/// </summary>
		protected void ReEvaluate()
		{
			// Runs passes until no property's own ReEvaluate reports a change, because one change
			// can alter values that other conditions read. Passes stop after 100 without a final
			// grid refresh. Each pass builds a fresh Evaluater over the form root and the
			// collected nodes.
			try
			{
				bool bRefreshEnabled = false;
				bool bActive = true;
				int j = 0;
				int n = 0;
				while (bActive)
				{
					bActive = false;
					n += 1;

					if (n > 100)
						return;

					using (Evaluater eval = new Evaluater(this.xmlFormDoc.DocumentElement, this.aProperties))
					{
						// With two or more categories, tree nodes whose category condition is
						// false are greyed out.
						if(this.aCategories.Count > 1)
						{
							foreach (TreeNode node in this.categoryTree.Descendants())
							{
								var category = node.Tag as Category;
								var enabled = evaluate(category.Props.Condition, eval);
								node.ForeColor = enabled ? SystemColors.WindowText : SystemColors.GrayText;
							}
						}

						foreach (Category category in this.aCategories)
						{
							XmlPropertiesCollection props = category?.Props;
							if(props != null)
							{
								// Position counter restarted for each category.
								j = 0;
								if (evaluate(props.Condition, eval))
								{
									for (int i = 0, n_max = props.Count; i < n_max; i++)
									{
										XmlParamBaseProperty xbp = props[i] as XmlParamBaseProperty;
										if (xbp != null)
										{
											bool bVisible = evaluate(xbp.Visibility, eval);
											// j counts the visible properties before this one in
											// its category and is passed as the property's position.
											// A true result means visibility changed and the grid
											// needs a refresh.
											if (xbp.setVisible(bVisible, j))
												bRefreshEnabled = true;

											if (xbp.Visible)
											{
												j += 1;
												// Enabled is evaluated only for visible properties.
												// Hidden ones keep their previous state.
												xbp.Enabled = evaluate(xbp.Condition, eval);

												bActive |= xbp.ReEvaluate(eval);
											}
										}
									}
								}
								else
								{
									// Disable all properties.
									for (int i = 0, n_max = props.Count; i < n_max; i++)
									{
										XmlParamBaseProperty xbp = props[i] as XmlParamBaseProperty;
										if (xbp != null)
										{
											xbp.Enabled = false;
										}
									}
								}
							}
						}
					}
					// The grid is refreshed only when some property's visibility changed.
					if (bRefreshEnabled)
					{
						this.propertyGrid.Refresh();
					}
				}
			}
			catch (Exception err)
			{
				Trace.WriteLine(err.ToString());
			}
		}

		public XmlElement createParamlist(XmlElement form)
		{
			XmlElement paramlist = (form != null) ? form.OwnerDocument.CreateElement("paramlist") : null;
			try
			{
				if (paramlist != null)
				{
					XmlDocument owner = form.OwnerDocument;
					foreach (XmlNode node in form.ChildNodes)
					{
						if (node.Name == "category")
						{
							foreach (XmlElement xml in node.ChildNodes.OfType<XmlElement>())
							{
								if (xml.Name == "parameter")
								{
									XmlElement xml_prop = this.createDefaultProperty(owner, xml);
									paramlist.AppendChild(xml_prop);
								}
							}
						}
					}
				}
			}
			catch (Exception err)
			{
				throw new Exception(err.ToString());
			}
			return paramlist;
		}

		/// <summary>
		/// Non-table parameters need a &lt;value&gt; child. A Real or Integer parameter with a unit
		/// gets it appended in brackets unless the value is empty or already contains '['. For
		/// example, "5" with unit "mm" becomes "5 [mm]". Table parameters copy each &lt;row&gt; and
		/// get the value "0".
		/// </summary>
		private XmlElement createDefaultProperty(XmlDocument owner, XmlElement param)
		{
			System.Xml.XmlElement xml = owner.CreateElement("param");

			string sType = param.GetAttribute("type");
			if (sType != "Table")
			{
				XmlNode xml_value = param.SelectSingleNode("value");
				XmlAttribute xml_attr_unit = param.Attributes["unit"];
				string unit = xml_attr_unit != null ? xml_attr_unit.InnerText : string.Empty;
				string sVal = xml_value.InnerText;
				if (sType == "Real" || sType == "Integer")
					if (unit != string.Empty && sVal != string.Empty && !sVal.Contains("["))
						sVal = string.Format("{0} [{1}]", sVal, unit);

				xml.SetAttribute("name", param.GetAttribute("name"));
				xml.SetAttribute("value", sVal);
			}
			else
			{
				foreach(XmlNode xml_row in param.SelectNodes("row"))
                {
					XmlNode row = owner.CreateElement("row");
					row.InnerXml = xml_row.InnerXml;

					xml.AppendChild(row);
				}
				
				xml.SetAttribute("name", param.GetAttribute("name"));
				xml.SetAttribute("value", "0");
			}

			return xml;
		}

		///
		/// <summary>
		/// Called when any keyboard button is pressed.
		/// Escape closes the parent form; tab key presses are passed to the property grid.
		/// </summary>
		///
		protected override bool ProcessDialogKey(Keys keydata)
		{
			// Escape closes the parent form. Without a form it falls through to the normal
			// handling.
			if (keydata == Keys.Escape)
            {
				if(this.ParentForm != null)
				{
					var parent = this.ParentForm;
					parent.Close();
					return true;
				}
			}

			GridItem focused = this.propertyGrid.SelectedGridItem;
			// Tab goes to the grid's own tab handling when a row is selected. If that declines,
			// normal dialog handling takes over.
			if (keydata == Keys.Tab && focused != null)

			{
				if (this.propertyGrid.processTabKey())
					return true;
			}

			return base.ProcessDialogKey(keydata);
		}

		private void resetPropertiesButton_Click(object sender, EventArgs args)
		{
			try
			{
				// Ignored in form-writer mode. After confirmation, every resettable descriptor in
				// every category is reset, then values are re-evaluated and one ObjectUpdate with
				// all=true and no node is raised.
				if (!this.IsFormWriter)
				{
					DialogResult result = MessageBox.Show("Reset all parameters to default?", "Input Parameters",
							MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
					if (result == DialogResult.OK)
					{
						foreach (Category cat in this.aCategories)
						{
							foreach (PropertyDescriptor pd in cat.Props.GetProperties())
							{
								if (pd.CanResetValue(this))
									pd.ResetValue(this);
							}
						}
						this.ReEvaluate();
						this.propertyGrid.Refresh();
						this.bModified = true;
						this.DoUpdateObject(null, true);
					}
				}
			}
			catch (Exception err)
			{
				throw new Exception(err.ToString());
			}
		}
		/// <summary>
		/// Does nothing while ObjectUpdate handlers run. Otherwise each item from getGridItems
		/// reloads its value, and an item that throws is skipped.
		/// </summary>
		public void refreshProperties()
		{
			if (this.bIsUpdating)
				return;

			GridItemCollection gics = this.propertyGrid.getGridItems();
			int imax = (gics != null) ? gics.Count : 0;
			for (int i = 0; i < imax; i++)
			{
				XmlParamBaseProperty xbp = gics[i].PropertyDescriptor as XmlParamBaseProperty;
				if (xbp != null)
				{
					try { xbp.RefreshValue(); }
					catch (Exception) { continue; }
				}
			}
			this.propertyGrid.Refresh();
		}

		/// <summary>
		/// Remembers the selected category index and grid row, rebuilds everything from the new
		/// paramlist, and then restores both. With nothing selected, the index is -1.
		/// </summary>
		public void reloadProperties(System.Xml.XmlElement paramlist, List<XmlNode> secondary)
		{
			if (this.bIsUpdating)
				return;

			int index = this.aCategories.IndexOf(this.selectedCategory);

			GridItem item = this.propertyGrid.SelectedGridItem;
			this.clear();
			this.createProperties(paramlist, secondary, index);
			if (item != null && item.PropertyDescriptor != null)
				this.propertyGrid.SelectedGridItem = item;
		}

		/// <summary>
		/// Needs xmlFormDoc, so showProperties must have run. Categories come from "//category" at
		/// any depth in the form. visible="false" skips a category, level defaults to 0, and
		/// collapsed="true" is read in any letter case. A splitter percent of 1 to 99 becomes the
		/// default.
		/// </summary>
		public void createProperties(XmlElement paramlist, List<XmlNode> secondary, int index)
		{
			foreach (XmlNode xml in paramlist.ChildNodes)
				this.addProperty(xml);

			if (secondary != null)
			{
				foreach (XmlNode xml in secondary)
					this.addProperty(xml);
			}
			this.clearCategories();
			var splitter_value = xmlFormDoc.DocumentElement.GetAttribute("splitter");
			if (!string.IsNullOrWhiteSpace(splitter_value))
			{
				int splitter;
				if (int.TryParse(splitter_value, out splitter))
				{
					if (splitter > 0 && splitter < 100)
						this.fSplitterPosition = splitter / 100.0;
				}
			}
			XmlNodeList catList = this.xmlFormDoc.SelectNodes("//category");
			foreach (XmlElement category in catList)
			{
				string comboName = category.GetAttribute("name");

				var attr_visible = category.Attributes["visible"];
                var is_visible = !(attr_visible != null && attr_visible.Value == "false");
                if (is_visible)
				{
					int level = 0;
					int.TryParse(category.GetAttribute("level"), out level);

					bool collapsed = false;
					if (category.GetAttribute("collapsed").Equals("true", StringComparison.OrdinalIgnoreCase))
						collapsed = true;

					XmlPropertiesCollection plist = this.createPropertiesCollection(category);
					this.addComboItem(plist, comboName, level, collapsed);
				}
			}
			this.updateCategoryVisibility();

			// Setting the combo index raises selectedIndexChanged, which selects the category and
			// fills the grid even while the combo is hidden.
			if (index < catList.Count)
				this.comboBox.SelectedIndex = index;
		}

		public string FocusedParameter
		{
			get
			{
				if (this.propertyGrid.SelectedGridItem != null)
				{
					// Empty string when no XML property row is selected.
					var prop = this.propertyGrid.SelectedGridItem.PropertyDescriptor as XmlBaseProperty;
					if (prop != null)
						return prop.PropertyName;
				}
				return "";
			}
		}

		public Category SelectedCategory => this.selectedCategory;

		/// <summary>
		/// -1 when no category is selected.
		/// </summary>
		public int FocusedCategory => this.comboBox.SelectedIndex;

		public string FormName { get; private set; }

		public IEnumerable<Category> Categories => this.aCategories;

		/// <summary>
		/// Selects the category by index first, so the parameter is searched for in the new grid
		/// contents.
		/// </summary>
		public void Focus(int category, string param)
		{
			this.setCategory(category);
			this.propertyGrid.tabToProperty(param);
		}

		/// <summary>
		/// The old menu's handler is removed before it is replaced. Null restores the built-in
		/// reset menu. The constructor's ContextMenuStripChanged handler copies the choice down to
		/// the inner grid view.
		/// </summary>
		public void SetMenu(XmlElement xml)
		{
			if (this.oXmlMenu != null)
				this.oXmlMenu.OnClicked -= OnMenu_Clicked;

			if (xml != null)
			{
				this.oXmlMenu = XmlMenu.XmlMenu.createMenu(xml);
				this.oXmlMenu.OnClicked += OnMenu_Clicked;
				this.propertyGrid.ContextMenuStrip = this.oXmlMenu.Menu;
			}
			else
			{
				this.oXmlMenu = null;
				this.propertyGrid.ContextMenuStrip = this.propertygridMenu;
			}
		}

		protected void OnMenu_Clicked(object sender, XmlMenu.XmlMenuClickEventArgs args)
		{
			// The definition and node stay null when no XML property row is selected.
			XmlElement xml_param = null;
			XmlNode xml_node = null;
			if (this.propertyGrid.SelectedGridItem != null)
			{
				var prop = this.propertyGrid.SelectedGridItem.PropertyDescriptor as XmlBaseProperty;
				if (prop != null)
				{
					xml_param = prop.XmlParameter;
					xml_node = prop.GetNode();
				}
			}
			this.XmlMenuClicked?.Invoke(this, new PropertyMenuEventArgs(args.Xml, xml_param, xml_node));
		}

		/// <summary>
		/// In form-writer mode, an entry containing a space is drawn in two parts: the text before
		/// its last space in bold, then the rest in the normal font, 5 px after the measured bold
		/// width. For example, "Axis Limits" draws "Axis" in bold and "Limits" normally. Focused
		/// entries use a white brush.
		/// </summary>
		private void comboBoxDrawItem(object sender, DrawItemEventArgs e)
		{
			try
			{
				e.DrawBackground();
				if (e.Index != -1)
				{
					string cvt = (sender as ComboBox).Items[e.Index].ToString();
					if ((cvt != null) && (cvt != string.Empty))
					{
						var combo_brush = ((e.State & DrawItemState.Focus) == 0) ? Brushes.Black : Brushes.White;
						if (cvt.Contains(' ') && this.IsFormWriter)
						{
							var pos = cvt.LastIndexOf(' ');
							var first = cvt.Substring(0, pos);
							var second = cvt.Substring(pos + 1, cvt.Length - first.Length - 1);
							var first_size = e.Graphics.MeasureString(first, this.bold_font);
							e.Graphics.DrawString(first, this.bold_font, combo_brush, e.Bounds);
							var rect = e.Bounds;
							rect.X = rect.X + (int)first_size.Width + 5;
							e.Graphics.DrawString(second, this.Font, combo_brush, rect);
						}
						else
						{
							e.Graphics.DrawString(cvt, this.Font, combo_brush, e.Bounds);
						}
					}
				}
				e.DrawFocusRectangle();
			}
			catch (Exception err)
			{
				Trace.WriteLine(err.Message);
			}
		}
		private DrawItemEventHandler customDrawHandler;
		public bool CustomDrawComboBox
		{
			set
			{
				// The delegate is created once, so the same instance can be removed again when the
				// property is turned off.
				if (this.customDrawHandler == null)
					this.customDrawHandler = new DrawItemEventHandler(comboBoxDrawItem);

				if (this.comboBox != null)
				{
					if (value)
					{
						this.comboBox.DrawMode = DrawMode.OwnerDrawFixed;
						this.comboBox.DrawItem += customDrawHandler;
						this.comboBox.FlatStyle = FlatStyle.Flat;
					}
					else
					{
						this.comboBox.DrawMode = DrawMode.Normal;
						this.comboBox.DrawItem -= customDrawHandler;
						this.comboBox.FlatStyle = FlatStyle.Standard;
					}
				}
			}
		}

        public void setSplitterPos(double pos)
        {
            if (this.IsLoaded)
            {
                if (this.propertyGrid != null)
                    this.propertyGrid.RelativeSplitterPosition = pos;
            }
        }

        public void setSplitterOrientation(Orientation orientation)
        {
            if (this.categorySplitter != null)
                this.categorySplitter.Orientation = orientation;
        }

        public void setCommentLines(int num)
        {
            if (this.IsLoaded)
            {
                if (this.propertyGrid != null)
                    this.propertyGrid.CommentLines = num;
            }

        }

        public object getSelectedObject()
        {
            return this.propertyGrid.SelectedObject;
        }

        /// <summary>
        /// Null clears the combo, which also clears the selected category, and the grid. Otherwise
        /// the first combo entry whose object is the same reference gets selected. No match leaves
        /// the selection unchanged.
        /// </summary>
        public void selectObject(object obj)
        {
            if (obj == null)
            {
                this.comboBox.SelectedIndex = -1;
                this.propertyGrid.SelectedObject = null;
            }
            else
            {
                int i_max = this.comboBox.Items.Count;
                for (int i = 0; i < i_max; i++)
                {
                    var data = this.getComboObject(i);
                    if (data == obj)
                    {
                        this.comboBox.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

		public void DockPropertyEditorInParent()
		{
			// Every later move snaps the control back to the parent's origin and full size.
			this.LocationChanged += locationChanged;
		}

		public void locationChanged(object sender, EventArgs e)
		{
			if(this.Parent != null)
			{
				this.Location = new Point(0, 0);
				this.Width = this.Parent.Width;
				this.Height = this.Parent.Height;
			}
		}

		/// <summary>
		/// The category is found by reference. With no match, nothing changes.
		/// </summary>
		public void renameComboItem(object obj, string comboname)
        {
			int index = this.aCategories.FindIndex(c => c.Object == obj);
			if(index >= 0)
            {
				this.aCategories[index].Name = comboname;
				this.comboBox.Items[index] = comboname;
			}
        }


		#region ICommandTarget metdods

		/// <summary>
		/// Registers four handlers under fixed command IDs. Each one acts on whichever TextBox
		/// currently has focus inside the control.
		/// </summary>
		public void Initialize(ICommandSource cmdSrc)
		{
			m_CmdSrc = cmdSrc;
			m_CmdSrc.AddCommandHandler(33045u, new CommandHandler(PerformCut));
			m_CmdSrc.AddCommandHandler(33046u, new CommandHandler(PerformCopy));
			m_CmdSrc.AddCommandHandler(33047u, new CommandHandler(PerformPaste));
			m_CmdSrc.AddCommandHandler(33070u, new CommandHandler(PerformUndo));
		}

		protected void PerformCut(uint cmdID)
		{
			var text_edit = this.FindFocused(this) as TextBox;
			if (text_edit != null)
				text_edit.Cut();
		}

		protected void PerformCopy(uint cmdID)
		{
			var text_edit = this.FindFocused(this) as TextBox;
			if (text_edit != null)
				text_edit.Copy();
		}

		protected void PerformPaste(uint cmdID)
		{
			var text_edit = this.FindFocused(this) as TextBox;
			if (text_edit != null)
				text_edit.Paste();
		}

		protected void PerformUndo(uint cmdID)
		{
			var text_edit = this.FindFocused(this) as TextBox;
			// Undo runs only when the TextBox has something to undo.
			if (text_edit != null && text_edit.CanUndo)
				text_edit.Undo();
		}

		/// <summary>
		/// Descends through the children that contain focus until it reaches the control that holds
		/// focus. Returns null when focus is outside the control.
		/// </summary>
		protected Control FindFocused(Control current_control)
        {
			if (current_control == null || !current_control.ContainsFocus)
				return null;

			if (current_control.Focused)
				return current_control;

			foreach (Control las in current_control.Controls)
			{
				if(las.ContainsFocus)
				{
					return FindFocused(las);
				}
			}
			return null;
		}
		#endregion ICommandTarget methods

		private void onExportButton_Click(object sender, EventArgs e)
		{
			try
			{
				using (SaveFileDialog dlg = new SaveFileDialog())
				{
					dlg.DefaultExt = "csv";
					dlg.Filter = "CSV Files (*.csv)|*.csv|All Files (*.*)|*.*";
					// The default file name uses the definition name with ':' replaced by '_'. For
					// example, "pump:main" becomes "pump_main.csv".
					if (!string.IsNullOrEmpty(this.sSourceDefnName))
						dlg.FileName = string.Format("{0}.csv", this.sSourceDefnName.Replace(':', '_'));
					else
						dlg.FileName = "Properties.csv";
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// Writes all categories, tagged with the instance id.
						PropertySerializer.Serialize(this.aCategories, this.iComponentId, dlg.FileName);
					}
				}
			}
			catch (Exception err)
			{
				Trace.WriteLine(err.Message);
			}
		}

		private void onImportButton_Click(object sender, EventArgs e)
		{
			try
			{
				using (OpenFileDialog dlg = new OpenFileDialog())
				{
					dlg.DefaultExt = "csv";
					dlg.Filter = "CSV Files (*.csv)|*.csv|All Files (*.*)|*.*";
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// Values are read into the existing categories, and then one ObjectUpdate
						// for all properties is raised. Failures are traced.
						PropertySerializer.Deserialize(this.aCategories, this.iComponentId, dlg.FileName);
						this.DoUpdateObject(null, true);
						this.propertyGrid.Refresh();
						this.bModified = true;
					}
				}
			}
			catch (Exception err)
			{
				Trace.WriteLine(err.Message);
			}
		}

		public void enableImportExport(bool state)
		{
			this.exportButton.Enabled = state;
			this.importButton.Enabled = state;
		}

		private void resetPropertyToDefault(object sender, EventArgs e)
		{
			XmlBaseProperty prop = this.propertyGrid.SelectedGridItem?.PropertyDescriptor as XmlBaseProperty;
			if(prop != null)
			{
				// Resets the value against the grid's current object, then runs the same follow-up
				// as an edit made in the grid.
				prop.ResetValue(this.propertyGrid.SelectedObject);
				this.propertyValueChanged(prop);
			}
		}

		protected void DoUpdateObject(XmlNode node, bool all = false)
		{
			try
			{
				// The flag covers the whole handler call. Handler exceptions are swallowed, and
				// the finally block always clears the flag.
				this.bIsUpdating = true;
				this.ObjectUpdate?.Invoke(this, new UpdateObjectArgs(node, all));
			}
			catch (Exception) { }
			finally
			{
				this.bIsUpdating = false;
			}
		}
	}
}
