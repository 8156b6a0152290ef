/*
 * Extends the Windows Forms PropertyGrid by reaching into its private grid view through
 * reflection, trying a .NET Framework member name first and a Mono name second. With that access
 * it moves Tab focus between editable rows, finds rows by index or name, and reads or moves the
 * splitter between labels and values. The constructor hooks the grid view's scroll bar and mouse
 * clicks and the Enter event. ProcessCmdKey sends Tab to processTabKey, which walks the flat row
 * list from getGridItems and focuses a row's edit control through tabtoGridItem. The splitter is
 * held as a pixel width inside the grid view and, optionally, as a fraction in
 * relativeSplitterPosition, which OnResize applies again after the base layout.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;

namespace PropertyGridEx
{
    /// <summary>
    /// The PropertyGridEx object is a PropertyGrid that adds
    /// a toolbar for customized buttons.
    /// </summary>
    public class PropertyGridEx : System.Windows.Forms.PropertyGrid
    {
        #region Overrides

        /// <summary>
        /// The grid's own toolbar, read once in the constructor; it stays null when neither
        /// reflected field name exists, so users of the ToolStrip property must allow for null.
        /// </summary>
        protected ToolStrip oToolStrip;

        /// <summary>
        /// The raw result is a short whose high bit marks the key as down and whose low bit marks
        /// it as toggled; the private GetKeyState(Keys) overload decodes it into KeyStates.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetKeyState", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern short GetKeyState(int keyCode);

        /// <summary>
        /// Flag values that can combine: a key that is both down and toggled yields Down | Toggled,
        /// which is 3.
        /// </summary>
        private enum KeyStates
        {
            None = 0,
            Down = 1,
            Toggled = 2
        }

        /// <summary>
        /// True lets a Tab with no editable row after the current one wrap to the first editable
        /// row. Each successful move clears it, and a failed Tab sets it again, so at the last row
        /// one Tab leaves the grid and a later one wraps.
        /// </summary>
        private bool bResetTab = true;
        /// <summary>
        /// Guards propertyGrid_Enter against running inside itself.
        /// </summary>
        private bool bEntering;

        /// <summary>
        /// The splitter as a fraction of the control's width, used on resize only when strictly
        /// between 0 and 1; -1 or any other value keeps the pixel width instead.
        /// </summary>
        private double relativeSplitterPosition = -1;

        public PropertyGridEx() : base()
        {
            Enter += new System.EventHandler(propertyGrid_Enter);

            // The grid view is first sought among the direct children by its Text, then through
            // the reflected field.
            Control gridView = FindControl(this.Controls, "PropertyGridView") ?? getGridControl();
            if (gridView != null)
            {
                // Scrolling selects the grid view itself; see propertyGrid_Scroll.
                ScrollBar scrollBar = (ScrollBar)memberValue(gridView, "scrollBar", "vbar");
                if (scrollBar != null) {
                    scrollBar.Scroll += new ScrollEventHandler(propertyGrid_Scroll);
                }
                gridView.MouseClick += new MouseEventHandler(gridViewMouseClick);
            }
            oToolStrip = (ToolStrip)memberValue(this, "toolStrip", "toolbar");
            if (oToolStrip != null) 
            {
                oToolStrip.Renderer = new ToolStripSystemRenderer();
            }
        }

        /// <summary>
        /// Raised only for clicks made while the grid shows the VSplit cursor, that is, over the
        /// splitter; it passes the mouse arguments, so handlers read the new position from
        /// AbsoluteSplitterPosition.
        /// </summary>
        public event EventHandler<MouseEventArgs> SplitterPositionChanged;

        private void gridViewMouseClick(object sender, MouseEventArgs e)
        {
            Control grid = getGridControl();

            if (grid != null && SplitterPositionChanged != null &&
                    grid.Cursor == Cursors.VSplit)
            {
                SplitterPositionChanged(this, e);
            }
        }
        
        /// <summary>
        /// Returns true when focus moved to another row and false when it should leave the grid. A
        /// row qualifies when it is neither expandable nor read-only. Example: rows A (read-only),
        /// B, C with C selected: the forward pass finds nothing after C, and with bResetTab true
        /// the wrap skips A and picks B.
        /// </summary>
        public bool processTabKey()
        {
            // Commits the text typed into the row editor, as Enter does, before the selection
            // moves; Mono's grid drops it otherwise.
            if (findGridViewEditControl()?.Focused == true)
                typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(getGridControl(), new object[] { Keys.Enter });
            GridItemCollection items = getGridItems();
            // Without a selected object the grid has no rows to move to.
            if (items == null)
                return false;
            GridItem nextItem = SelectedGridItem;
            int i = 0;
            // The loop stops one row before the end, so items[i+1] is always in range.
            int Count = items.Count - 1;

            for (i=0; i < Count; i++ )
            {
                if ( nextItem == items[i] )
                {
                    // Reassigning nextItem lets the next pass match items[i+1] again, so a run of
                    // read-only or expandable rows is skipped one by one until an editable row is
                    // found.
                    nextItem = items[i+1];
                    if ( ( ! nextItem.Expandable ) && ( ! nextItem.PropertyDescriptor.IsReadOnly ) )
                    {
                        bResetTab = false;
                        tabtoGridItem( nextItem );
                        return true;
                    }
                }
            }
            // Wrap to the first editable row, but only if the previous Tab did not already move
            // within the grid.
            if ( bResetTab && (items.Count > 0) )
            {
                for (i=0; i < items.Count; i++ )
                {
                    nextItem = items[i];
                    if ( ( ! nextItem.Expandable ) && ( ! nextItem.PropertyDescriptor.IsReadOnly ) )
                    {
                        bResetTab = false;
                        tabtoGridItem( nextItem );
                        return true;
                    }
                }
            }
            bResetTab = true;
            return false;
        }

        private void propertyGrid_Enter(object sender, EventArgs e)
        {
            // Under Mono, selecting the row editor raises Enter again before the first call
            // returns; the nested call has nothing left to do.
            if (bEntering)
                return;
            bEntering = true;
            try
            {
                // findGridItem(0) is the first sibling of the selected row; with nothing selected
                // it is null and tabtoGridItem does nothing.
                tabtoGridItem(findGridItem(0));
            }
            finally
            {
                bEntering = false;
            }
        }

        /// <summary>
        /// Matches the descriptor's Name, not its DisplayName, among the visible rows; the first
        /// match wins, and an unmatched name leaves focus unchanged.
        /// </summary>
        public void tabToProperty(string name)
        {
            GridItemCollection items = getGridItems();
            if ( items == null )
            {
                return;
            }
            foreach ( GridItem item in items )
            {
                PropertyDescriptor desc = item.PropertyDescriptor;
                if ( desc != null )
                {
                    if ( desc.Name == name )
                    {
                        tabtoGridItem( item );
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the item is null or no edit control is found in the grid view.
        /// </summary>
        public void tabtoGridItem( GridItem item )
        {
            Control sel_edit = findGridViewEditControl();
            if ( ( item != null ) &&
                 ( sel_edit != null ) )
            {
                                sel_edit.Select(); // NOTE use .Select first, until .Focus gets called it will not focus. so we may focus to .Focus later
                                item.Select(); // weird, without this it doesnt focus properly on TextBoxes.

                                // TextBox? If so then immediately focus the select it's text
                if ( sel_edit is TextBox )
                {
                    TextBox tb = sel_edit as TextBox;

                    // Focus followed by SelectAll, so the next keystrokes replace the whole value.
                    tb.Focus();
                    tb.SelectAll();
                }
            }
        }

        private void propertyGrid_Scroll(object sender, EventArgs e)
        {
            ((ScrollBar)sender).Parent.Select();
        }

        #endregion Overrides

        #region Public Properties

        /// <summary>
        /// Gets the ToolStrip object for this control.
        /// </summary>
        [Category("Appearance")]
        [DisplayName("Toolstrip")] 
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [Description("Toolbar object")]
        [Browsable(true)]
        public ToolStrip ToolStrip
        {
            get 
            {
                return oToolStrip;
            }
        }

        public int RowHeight
        {
            get 
            {
                // Row height comes from measuring a sample string in the grid's Font plus 2
                // pixels; reading Handle creates the window if it does not exist yet.
                int height = (int)(Graphics.FromHwnd(Handle).MeasureString("Test", Font).Height + 2);
                return height;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the visible rows in display order, or null when the Mono path finds no root. The
        /// .NET Framework path reads the list the grid view already keeps.
        /// </summary>
        public GridItemCollection getGridItems()
        {
            Control grid = getGridControl();
            // DeclaredOnly limits the lookup to the grid view's own type, where that list field is
            // declared.
            FieldInfo field = grid.GetType().GetField("allGridEntries", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
                return (GridItemCollection)field.GetValue(grid);
            // Mono's grid view keeps no list of its rows: they are the expanded entries under the
            // root, in the order shown, put into a collection keyed by that order.
            GridItem root = (GridItem)memberValue(grid, "RootGridItem");
            if (root == null)
                return null;
            // Keys are the running row count (0, 1, 2, ...), so the sorted order is the order of
            // insertion. Example: expanded category X with properties a and b, then collapsed Y,
            // gives X=0, a=1, b=2, Y=3.
            System.Collections.SortedList rows = new System.Collections.SortedList();
            addRows(rows, root);
            // GridItemCollection has no public constructor, so it is created non-publicly and its
            // private list field is set to the sorted rows.
            GridItemCollection items = (GridItemCollection)Activator.CreateInstance(typeof(GridItemCollection), true);
            typeof(GridItemCollection).GetField("list", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(items, rows);
            return items;
        }

        /// <summary>
        /// Depth-first, with each parent before its children; rows under a collapsed item are not
        /// added.
        /// </summary>
        private static void addRows(System.Collections.SortedList rows, GridItem parent)
        {
            foreach (GridItem item in parent.GridItems)
            {
                rows.Add(rows.Count, item);
                if (item.Expanded)
                    addRows(rows, item);
            }
        }

        /// <summary>
        /// The value of the first of the named non-public fields or properties found on the
        /// object's type or its base types, or null: .NET Framework's name first, then Mono's.
        /// </summary>
        private static object memberValue(object obj, params string[] names)
        {
            // Private members of a base type are not found through a derived type, so each type in
            // the chain is searched with DeclaredOnly.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Each name is looked for through the whole type chain before the next name is tried,
            // so an earlier name takes precedence.
            foreach (string name in names)
            {
                for (Type type = obj.GetType(); type != null; type = type.BaseType)
                {
                    FieldInfo field = type.GetField(name, flags);
                    if (field != null)
                        return field.GetValue(obj);
                    PropertyInfo property = type.GetProperty(name, flags);
                    if (property != null)
                        return property.GetValue(obj, null);
                }
            }
            return null;
        }

        /// <summary>
        /// Indexes the selected row's siblings. It returns null when nothing is selected, the row
        /// has no parent, or the index is out of range.
        /// </summary>
        public GridItem findGridItem(int index)
        {
            GridItem item = SelectedGridItem;
            if (item != null)
            {
                GridItem parent = item.Parent;
                if (parent != null)
                {
                    GridItemCollection children = parent.GridItems;
                    if (index >= 0 && index < children.Count)
                    {
                        return children[index];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares by reference among the item's siblings; -1 for null, a parentless item, or an
        /// item not found.
        /// </summary>
        public int indexOfGridItem(GridItem item)
        {
            if (item != null)
            {
                GridItem parent = item.Parent;
                if (parent != null)
                {
                    GridItemCollection children = parent.GridItems;
                    int i = 0;
                    int Count = children.Count;
                    while ( i < Count )
                    {
                        if ( children[i] == item )
                        {
                            return i;
                        }
                        i++;
                    }
                }
            }

            return -1;
        }

        public GridItem findGridItem(string name)
        {
            GridItem item = SelectedGridItem;
            if (item != null)
            {
                // Climbs to the topmost ancestor so the search covers the whole tree, not only the
                // selected row's group.
                GridItem root = item.Parent;
                for (; root != null; root = root.Parent)
                {
                    item = root;
                }
                return findGridItem(item, name);
            }
            return null;
        }

        /// <summary>
        /// Matches DisplayName. Recursion goes only through items without a PropertyDescriptor,
        /// such as the root or categories; an item with a descriptor ends the search on its branch,
        /// so its sub-properties are not searched.
        /// </summary>
        public GridItem findGridItem(GridItem parent, string name)
        {
            if (parent != null)
            {
                if (parent.PropertyDescriptor != null)
                {
                    PropertyDescriptor descriptor = parent.PropertyDescriptor;
                    if (descriptor != null && descriptor.DisplayName == name)
                    {
                        return parent;
                    }
                }
                else 
                {
                    foreach (GridItem item in parent.GridItems)
                    {
                        GridItem found = findGridItem(item, name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Estimates a row's rectangle from its position among its siblings only. Row height is the
        /// measured label plus 3 pixels, and width is LabelWidth. Example: the third sibling with a
        /// 16-pixel height gives Y = 2 * 16 = 32.
        /// </summary>
        private Rectangle getGridItemBounds(GridItem item)
        {
            Rectangle bounds = new Rectangle(0,0,0,0);
            if (item != null)
            {
                GridItem parent = item.Parent;
                if (parent != null)
                {
                    // Section height
                    int sectionHeight = (int)(Graphics.FromHwnd(Handle).MeasureString(item.Label, Font).Height + 3);

                    GridItemCollection items = parent.GridItems;
                    int nItems = items.Count;
                    for (int i = 0; i < nItems; i++)
                    {
                        if ((items[i] == item))
                        {
                            bounds.X = 0;
                            bounds.Y = i * sectionHeight;
                            bounds.Height = sectionHeight;
                            bounds.Width = LabelWidth;
                            return bounds;
                        }
                    }
                }
            }
            return bounds;
        }

        public Control getGridControl()
        {
            return (Control)memberValue(this, "gridView", "property_grid_view");
        }

        /// <summary>
        /// Matches controls by full type name. On .NET Framework it returns the edit control
        /// itself; on Mono it returns the text box held inside the edit control.
        /// </summary>
        public Control findGridViewEditControl()
        {
            Control gridView = getGridControl();
            foreach (Control control in gridView.Controls)
            {
                if (control.GetType().ToString() == "System.Windows.Forms.PropertyGridInternal.PropertyGridView+GridViewEdit")
                {
                    return control;
                }
                // Mono's edit control holds its text box.
                if (control.GetType().ToString() == "System.Windows.Forms.PropertyGridInternal.PropertyGridTextBox")
                {
                    return (Control)memberValue(control, "textbox");
                }
            }
            return null;
        }

        /// <summary>
        /// Checks only the grid view's direct children, not deeper descendants.
        /// </summary>
        public Control focusedControl()
        {
            Control gridView = getGridControl();
            foreach (Control control in gridView.Controls)
            {
                if (control.Focused)
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares Text, not Name, and returns the first match.
        /// </summary>
        static private Control FindControl(Control.ControlCollection controls, string name)
        {
            foreach (Control control in controls)
            {
                if (control.Text == name)
                {
                    return control;
                }
            }
            return null;
        }

        public int LabelWidth
        {
            get
            {
                Control gridView = getGridControl();
                // The reflected value is unboxed directly as an int.
                return (int)memberValue(gridView, "InternalLabelWidth", "SplitterLocation");
            }
        }

        private void setSplitterPosition(int pos)
        {
            // call: gridView.MoveSplitterTo(infoDouble) to move the splitter.
            //
            Control grid = getGridControl();
            // .NET Framework path: the grid view moves the splitter to a pixel position.
            MethodInfo move = grid.GetType().GetMethod("MoveSplitterTo", BindingFlags.Instance | BindingFlags.NonPublic);
            if (move != null)
                move.Invoke(grid, new object[]{ pos });
            else if (grid.Width > 0)
                // Mono's grid view keeps the splitter as a fraction of its width.
                grid.GetType().GetProperty("SplitterPercent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, pos / (double)grid.Width, null);

            // Fix paint bug, Force the DrawFlatToolBar property to true, this will cause
            // any calls to layout to repaint correctly...
            this.GetType().GetProperty("DrawFlatToolbar", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static).SetValue(this, true, null);
        }

        /// <summary>
        /// Reads the splitter before base.OnResize, so the width in force before the resize is the
        /// one restored.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // Get the actual splitter position.
            //
            object labelWidth = memberValue(getGridControl(), "labelWidth", "SplitterLocation");

            int labelWidthInt = -1;
            if (labelWidth is int)
            {
                labelWidthInt = (int)labelWidth;
            }

            base.OnResize(e);

            // A missing or non-int field leaves -1, and then no splitter move is made. The stored
            // fraction is scaled; without one (-1) the pixel width is kept.
            if (labelWidthInt > 0)
            {
                if (relativeSplitterPosition > 0 &&
                    relativeSplitterPosition < 1)
                {
                    // Example: a fraction of 0.25 on a 600-pixel control gives 150.5, truncated to
                    // 150; adding 0.5 rounds to the nearest pixel.
                    setSplitterPosition((int)(relativeSplitterPosition * Width + 0.5));
                }
                else
                {
                    // Restore what was the previous setting.
                    //
                    setSplitterPosition(labelWidthInt);
                }
            }
        }

        /// <summary>
        /// The getter returns -1 when the reflected value is missing or not an int.
        /// </summary>
        public int AbsoluteSplitterPosition
        {
            get
            {
                // Call: gridView.labelWidth to get the position
                //
                object labelWidth = memberValue(getGridControl(), "labelWidth", "SplitterLocation");

                int labelWidthInt = -1;
                if (labelWidth is int)
                {
                    labelWidthInt = (int)labelWidth;
                }
                return labelWidthInt;
            }
            set
            {
                // Clearing the fraction makes later resizes keep this pixel width instead of
                // scaling it.
                relativeSplitterPosition = -1;
                setSplitterPosition(value);
            }
        }

        public double RelativeSplitterPosition
        {
            get
            {
                // Call: gridView.labelWidth to get the position
                //
                object labelWidth = memberValue(getGridControl(), "labelWidth", "SplitterLocation");
                // Example: a 150-pixel label column on a 600-pixel control reads as 0.25.
                return ((int)labelWidth/(double)Width);
            }
            set
            {
                // The value is stored even when it lies outside (0, 1); such a value moves nothing
                // now and makes OnResize keep the pixel width.
                relativeSplitterPosition = value;
                if (relativeSplitterPosition > 0 &&
                    relativeSplitterPosition < 1)
                {
                    int absolutePosition = (int)(relativeSplitterPosition * Width + 0.5);
                    setSplitterPosition(absolutePosition);
                }
            }
        }

        public int PercentageSplitterPosition
        {
            get 
            { 
                // Rounds to the nearest whole percent: 0.254 becomes 25.9 and is truncated to 25.
                // Setting 30 stores 0.3.
                return (int)(RelativeSplitterPosition * 100 + 0.5); 
            }
            set 
            { 
                RelativeSplitterPosition = (double)value / 100.0; 
            }
        }

        public int getRelativeSplitterPosition()
        {
            object labelWidth = memberValue(getGridControl(), "labelWidth", "SplitterLocation");
            // Round it to the nearest whoile number
            return (int)Math.Round(((int)labelWidth/(double)Width)*100);
        }

        public int CommentLines
        {
            get 
            {
                return getCommentLines();
            }
            set 
            {
                setCommentLines(value);
            }
        }

        /// <summary>
        /// Finds the child whose type is named DocComment and reads its Lines. It returns 0 when
        /// there is none or when any reflection step throws; the exception is written to Trace.
        /// </summary>
        private int getCommentLines()
        {
            try
            {
                Control.ControlCollection ctrls = (Control.ControlCollection)this.GetType().GetProperty(
                    "Controls", BindingFlags.Instance| BindingFlags.Public).GetValue(this, null);
                foreach ( object ctrl in ctrls )
                {
                    Type t = ctrl.GetType();
                    string s = t.Name;
                    if ( "DocComment" == s )
                    {
                        // Even this getter marks the comment panel as user sized, so reading the
                        // count also changes the panel's state.
                        t.BaseType.GetField("userSized", BindingFlags.NonPublic|BindingFlags.Instance).SetValue(ctrl ,true);
                        return (int)t.GetProperty("Lines", BindingFlags.Instance| BindingFlags.Public).GetValue(ctrl, null);
                    }
                }
            }
            catch ( Exception e )
            {
                Trace.WriteLine(e.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Failures are written to Trace and otherwise ignored, and with no DocComment child
        /// nothing changes.
        /// </summary>
        private void setCommentLines(int lines)
        {
            try
            {
                Control.ControlCollection ctrls = (Control.ControlCollection)this.GetType().GetProperty(
                    "Controls", BindingFlags.Instance| BindingFlags.Public).GetValue(this, null);
                foreach ( object ctrl in ctrls )
                {
                    Type t = ctrl.GetType();
                    string s = t.Name;
                    if ( "DocComment" == s )
                    {
                        t.BaseType.GetField("userSized", BindingFlags.NonPublic|BindingFlags.Instance).SetValue(ctrl ,true); // mark the panel as user sized so the line count is kept
                        t.GetProperty("Lines", BindingFlags.Instance| BindingFlags.Public).SetValue(ctrl, lines, null);
                        HelpVisible = true; // ensure comments are visible!
                        return;
                    }
                }
            }
            catch ( Exception e )
            {
                Trace.WriteLine(e.ToString());
            }
        }

        public static bool IsCtrlKeyDown()
        {
            // This calls the Keys overload, whose KeyStates.Down is 1, so the mask tests whether
            // Ctrl is held down, not whether it is toggled.
            return (((int)GetKeyState(Keys.ControlKey) & 1) == 1);
        }

        private static KeyStates GetKeyState( Keys key )
        {
            KeyStates state = KeyStates.None;

            // Calls the user32 import, which takes the virtual key code as an int.
            short retVal = GetKeyState((int)key);

            //If the high-order bit is 1, the key is down
            //otherwise, it is up.
            if ((retVal & 0x8000) == 0x8000)
                state |= KeyStates.Down;

            //If the low-order bit is 1, the key is toggled.
            if ((retVal & 1) == 1)
                state |= KeyStates.Toggled;

            return state;
        }

        protected override bool ProcessCmdKey(ref Message msg, System.Windows.Forms.Keys keyData)
        {
            // Only a plain Tab matches; Shift+Tab carries a modifier and goes on to the code
            // below.
            if ( keyData == Keys.Tab )
            {
                if ( ! processTabKey() )
                {
                    // Climbs to the topmost parent, usually the form, so that selecting the next
                    // control can reach controls outside this grid's own container.
                    Control parent = Parent;
                    while ( parent?.Parent != null )
                    {
                        parent = parent.Parent;
                    }
                    // Arguments: start after this control, go forward, tab stops only, include
                    // nested controls, and wrap around. Tab is consumed either way.
                    parent?.SelectNextControl(this,true,true,true,true); // next tabbed ctl
                }
                return true;
            }

            Control current = FindFocused(this);
            // With focus in a TextBox, or nowhere in the grid, returning false passes the key on
            // unprocessed instead of handing it to the grid's command keys.
            if ( ( current == null ) ||
                 ( current is TextBox ))
            {
                return false;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Follows the ContainsFocus path downward and returns the control that actually holds
        /// focus, or null when focus is outside this control.
        /// </summary>
        protected Control FindFocused(Control current_control)
        {
            if (current_control == null || !current_control.ContainsFocus)
            {
                return null;
            }
            if (current_control.Focused) 
            {
                return current_control;
            }
            foreach (Control ctl in current_control.Controls) 
            {
                if (ctl.ContainsFocus)
                {
                    return FindFocused(ctl);
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the parent row's label only when sorting is Categorized; for a top-level property
        /// that is its category, and for a nested property it is the owning property. Otherwise, or
        /// for a null or parentless item, it gives an empty string.
        /// </summary>
        public string getGroupName(GridItem item)
        {
            string name = string.Empty;
            if ( this.PropertySort == PropertySort.Categorized )
            {
                GridItem parent = item?.Parent;
                name = parent != null ? parent.Label : string.Empty;
            }
            return name;
        }
        #endregion
    }
}
