using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The layout designers' glue in the main form: opening a monitor wall or an RCP layout in
    /// its designer (from the layout tree or the "View" button of the layouts grid), the
    /// right-click menus of the monitor wall, placing display units on a wall, and the "ON" and
    /// "OFF" LED styles that RCP buttons fall back on.
    /// </summary>
    public partial class frmTallySystem
    {
        /// <summary>
        /// Places a display of the given type for the unit at a grid position (in units) on the
        /// wall; null when the type is not a display.
        /// </summary>
        public DisplayObject AddDisplayUnitToMonitorWall(UMDDevice umd, int xUnits, int yUnits, LayoutObjectType type,
            bool textIsBelow, DisplayObject.TallySize tallySize, int fontSize, MonitorWall wall)
        {
            return wall.Layout.AddDisplayObject(xUnits, yUnits, type, textIsBelow, tallySize, fontSize, umd);
        }

        /// <summary>
        /// Makes sure the LED styles "ON" and "OFF" exist: an RCP button whose LED has no style
        /// of its own, or is unassigned, gets "OFF". A panel LED reads "1" as lit and "0" as dark.
        /// </summary>
        public void CreatePanelLEDOnOffExpressions()
        {
            bool added = AddPanelLEDExpression(Constants.ON_STYLE, "1", "RCP button LED on");
            added |= AddPanelLEDExpression(Constants.OFF_STYLE, "0", "RCP button LED off");
            if (added)
            {
                UpdateTreeListLEDExpressions();
                availableTallyMapInputStyles.UpdateAvailabilityList();
                SetModifiedSession(true);
            }
        }

        private bool AddPanelLEDExpression(string name, string expression, string description)
        {
            if (uniqueIDPKTables.LEDControlExp.ContainsKey(name))
                return false;
            LEDControlExpression led = new LEDControlExpression();
            led.Name = name;
            led.Expression = expression;
            led.Description = description;
            led.DefaultType = "None";
            return Tables.Add(Tables.LEDControlExpList, led) == TableOperationResult.ADDED;
        }

        /// <summary>
        /// Shows the named monitor wall in the monitor-wall designer.
        /// </summary>
        public void ShowMonitorWallLayout(string wallName)
        {
            MonitorWall wall = Tables.GetMonitorWall(wallName);
            if (wall == null)
                return;
            currentMonitorWall = wall;
            monitorWallControl.LayoutSource = wall.Layout;
            ShowLayoutDesigner(MONITOR_WALL_LAYOUT_TAB, "Monitor Wall Layout: " + wall.Name, "MonitorWallNode", wall.Name);
        }

        /// <summary>
        /// Shows the named RCP layout in the RCP designer; panels dropped there join it.
        /// </summary>
        public void ShowRCPLayout(string layoutName)
        {
            RCPLayout layout = Tables.GetRCPLayout(layoutName);
            if (layout == null)
                return;
            rcpLayoutControl.SetCurrentRCPLayout(layout);
            rcpLayoutControl.LayoutSource = layout.Layout;
            ShowLayoutDesigner(RCP_LAYOUT_TAB, "RCP Layout: " + layout.Name, "RCPNode", layout.Name);
        }

        /// <summary>
        /// Brings up a designer tab under its title: no table is current, and the layout's node
        /// is selected in the layout tree.
        /// </summary>
        private void ShowLayoutDesigner(int tab, string title, string parentNodeName, string layoutName)
        {
            TitleText = title;
            ShowTitlePanels();
            resourceTableTab.SelectedIndex = tab;
            currentGridView = null;
            moreColumnsButton.Enabled = false;
            SelectAreaTabPage(layoutTabPage);
            UnselectAllNodesForAllTreeViews(layoutTree);
            layoutTree.UnselectAll();
            _currentSelectedTreeNode = null;
            foreach (TreeNode node in layoutTree.Nodes[parentNodeName].Nodes)
            {
                if (node.Text == layoutName)
                {
                    _currentSelectedTreeNode = node;
                    layoutTree.SelectNode(node);
                    break;
                }
            }
        }

        /// <summary>
        /// A right click on the wall opens the display menu for the display under the mouse (for
        /// a quad, the quarter under it), with its type, tally position and size checked, or the
        /// add menu on empty space, which adds at this point.
        /// </summary>
        private void monitorWallControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || monitorWallControl.LayoutSource == null || monitorWallControl.PanLayout)
                return;
            LayoutGrid grid = monitorWallControl.LayoutSource;
            virtualMouseLocation = monitorWallControl.GetVirtualMouseLocation(e);
            LayoutObject selectedObject = grid.Contains(virtualMouseLocation);
            if (selectedObject == null)
            {
                layoutContextMenu.Show(monitorWallControl, e.Location);
                return;
            }

            // The menu commands act on the main selected object.
            grid.SelectObject(selectedObject);
            DisplayObject display = selectedObject as DisplayObject;
            Quad16x9Object quad = selectedObject as Quad16x9Object;
            if (quad != null)
            {
                display = quad.GetContainerItem(0).displayObject;
                for (int i = 0; i < quad.TotalObjects; i++)
                    if (quad.GetContainerItem(i).displayObject.Contains(virtualMouseLocation))
                        display = quad.GetContainerItem(i).displayObject;
            }
            if (display == null)
                return;

            layoutMenuObject = display;
            UMDDevice umd = display.ReferencedObject as UMDDevice;
            displayNameMenuItem.Text = (umd != null) ? umd.Name : "No display unit assigned";
            UpdateDisplayTypeContext(selectedObject.LayoutObjectType);
            UpdateBelowDisplayContext(display.TextIsBelow);
            UpdateTallyTextSizeContext(display.TallyTextSize);
            unassignUMDMonitorMenuItem.Enabled = (umd != null);
            monitorWallControl.Invalidate();
            displayUnitContextMenu.Show(monitorWallControl, e.Location);
        }

        /// <summary>
        /// The "View" button of a row of the layouts grid opens that layout in its designer.
        /// </summary>
        private void monitorWallGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != MonitorWallViewButtonColumn.Index)
                return;
            LayoutTable layout = monitorWallGridView.Rows[e.RowIndex].DataBoundItem as LayoutTable;
            if (layout == null || string.IsNullOrEmpty(layout.Name))
                return;
            if (layout is MonitorWall)
                ShowMonitorWallLayout(layout.Name);
            else if (layout is RCPLayout)
                ShowRCPLayout(layout.Name);
            else if (layout is TallyMap)
                NavigateToTable(TableType.TALLY_MAPS_LAYOUT, layout.Name, true);
        }

        private void layoutTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (paintTree) DrawNodesForTrees(layoutTree, e);
        }

        private void layoutTree_MouseDown(object sender, MouseEventArgs e)
        {
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }

        /// <summary>
        /// A branch opens its list; a wall or RCP layout opens in its designer, a tally map in
        /// the tally-map designer, and the other items open the table they belong to (a tally
        /// type its area, a macro its group's macros, a tally-map input its map's inputs).
        /// Ctrl and Shift clicks only select, as in the other trees.
        /// </summary>
        private void layoutTree_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode t = ClickedTreeNode(layoutTree, e);
            if (t == null)
                return;

            switch (t.Name)
            {
                case "singleCRNode":
                    NavigateToTable(TableType.SINGLE_CR_TALLY_AREA_LIST, null, true);
                    return;
                case "multiCRNode":
                    NavigateToTable(TableType.MULTI_CR_TALLY_AREA_LIST, null, true);
                    return;
                case "MonitorWallNode":
                    NavigateToTable(TableType.MONITOR_WALLS, null, true);
                    return;
                case "RCPNode":
                    NavigateToTable(TableType.RCP_LAYOUTS, null, true);
                    return;
                case "RCPGroupsNode":
                case "RCPGroupPropNode":
                    NavigateToTable(TableType.RCP_BUTTON_GROUPS, null, true);
                    return;
                case "tallyMapsNode":
                case "tallyMapsInputNode":
                    NavigateToTable(TableType.TALLY_MAPS, null, true);
                    return;
            }

            // Items: by the branch they are in, or for a second-level item (tally type, macro,
            // tally-map input) by the branch of its parent.
            TreeNode item = t;
            while (item.Parent != null && item.Parent.Parent != null && item.Parent.Parent.Name != "TallyNode")
                item = item.Parent;
            if (item.Parent == null)
                return;
            string name = item.Text;
            switch (item.Parent.Name)
            {
                case "singleCRNode":
                    NavigateToTable(TableType.LEGACY_TALLY_AREAS, name, true);
                    break;
                case "multiCRNode":
                    NavigateToTable(TableType.MULTI_TALLY_AREAS, name, true);
                    break;
                case "MonitorWallNode":
                    ShowMonitorWallLayout(name);
                    break;
                case "RCPNode":
                    ShowRCPLayout(name);
                    break;
                case "RCPGroupsNode":
                    NavigateToTable(TableType.RCP_BUTTON_GROUPS, null, true);
                    break;
                case "RCPGroupPropNode":
                    NavigateToTable(TableType.RCP_MACROS, name, true);
                    break;
                case "tallyMapsNode":
                    NavigateToTable(TableType.TALLY_MAPS_LAYOUT, name, true);
                    break;
                case "tallyMapsInputNode":
                    NavigateToTable(TableType.TALLY_MAP_INPUTS, name, true);
                    break;
            }
        }
    }
}
