using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using FunctionEvaluator;
using TallyConsoleApplication.CommandProcessor;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Editing the tables from the trees: the tree clicks that open a node's table, the Edit,
    /// Insert and View menus, the function keys F5-F10, the search box, the page button, the
    /// function assistant and parameter manager of the expression cells, and Validate
    /// Configuration.
    /// </summary>
    public partial class frmTallySystem
    {
        /// <summary>The table and parameter NavigateToTable opened last.</summary>
        private TableType shownTableType = TableType.NONE;
        private string shownTableParameter;
        /// <summary>The node the search box found last; the next search goes on after it.</summary>
        private TreeNode lastFoundNode;

        #region Trees

        /// <summary>
        /// The node a left click opens the table of; null on empty space, on a header's glyph, on
        /// a hidden node, and with Ctrl or Shift held (the click then adds to the nodes to drag).
        /// </summary>
        private TreeNode ClickedTreeNode(MultiselectTreeView tree, MouseEventArgs e)
        {
            TreeNode t = tree.GetNodeAt(e.Location);
            _currentSelectedTreeNode = t;
            if (t == null || e.Button != MouseButtons.Left || (ModifierKeys & (Keys.Control | Keys.Shift)) != Keys.None || tree.NodeIsHidden(t))
                return null;
            HeaderNode hn = tree.GetHeaderNode(t);
            if (hn != null && tree.ClickedOnPlusMinus(hn, e.Location))
                return null;
            return t;
        }

        private void hardwareTree_MouseDown(object sender, MouseEventArgs e)
        {
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }

        /// <summary>
        /// The TSI list, the overview of all ports or the ports of one kind; a TSI or a port opens
        /// the list it is in.
        /// </summary>
        private void hardwareTree_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode t = ClickedTreeNode(hardwareTree, e);
            if (t == null)
                return;
            if (t.Parent != null && t.Parent.Name != "PortsNode")
                t = t.Parent;
            switch (t.Name)
            {
                case "TSISystemsNode":
                    NavigateToTable(TableType.TSI_SYSTEMS, null, true);
                    break;
                case "PortsNode":
                    NavigateToTable(TableType.ALL_PORTS, null, true);
                    break;
                case "swrPorts":
                    NavigateToTable(TableType.SWR_PORTS, null, true);
                    break;
                case "rtrPorts":
                    NavigateToTable(TableType.RTR_PORTS, null, true);
                    break;
                case "umdPorts":
                    NavigateToTable(TableType.UMD_PORTS, null, true);
                    break;
                case "gpiPorts":
                    NavigateToTable(TableType.PARALLEL_INTERFACE_PORTS, null, true);
                    break;
            }
        }

        private void GPIInputTree_MouseDown(object sender, MouseEventArgs e)
        {
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }

        /// <summary>
        /// A device group opens its devices, an input unit its named GPI inputs and an output unit
        /// its GPI outputs (or, for a control panel, its LEDs); the nodes inside them open the
        /// same table. The three branch headers have no table.
        /// </summary>
        private void GPIInputTree_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode t = ClickedTreeNode(GPIInputTree, e);
            if (t == null || t.Parent == null)
                return;
            while (t.Level > 1)
                t = t.Parent;
            string name = NodeName.Read(t.Name).destNodeName;
            switch (t.Name)
            {
                case "device4211":
                    NavigateToTable(TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES, null, true);
                    break;
                case "device4212":
                    NavigateToTable(TableType.TXI_PARALLEL_INTERFACE_DEVICES, null, true);
                    break;
                case "deviceRCP":
                    NavigateToTable(TableType.RCP_DEVICES, null, true);
                    break;
                case "deviceVGPI":
                    NavigateToTable(TableType.VIRTUAL_GPI_RECEIVERS, null, true);
                    break;
                default:
                    if (t.Parent.Name == "GPIInNode")
                        NavigateToTable(TableType.GPI_INPUT_DEFINITIONS, name, true);
                    else if (t.Parent.Name == "GPIOutNode")
                        NavigateToTable((Tables.GetGPIOutputUnit(name) != null) ? TableType.GPI_OUTPUTS : TableType.LED_OUTPUTS, name, true);
                    break;
            }
        }

        private void sourceSignalTree_MouseDown(object sender, MouseEventArgs e)
        {
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }

        /// <summary>
        /// The four lists, and the input or output names of a switcher or router level; an item
        /// opens the table of its branch.
        /// </summary>
        private void sourceSignalTree_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode t = ClickedTreeNode(sourceSignalTree, e);
            if (t == null)
                return;
            while (t.Parent != null)
                t = t.Parent;
            switch (t.Name)
            {
                case "SignalNode":
                    NavigateToTable(TableType.SIGNALS, null, true);
                    break;
                case "SourcesNode":
                    NavigateToTable(TableType.SOURCES, null, true);
                    break;
                case "InputDefsNode":
                    NavigateToTable(TableType.INPUT_DEFINITIONS, null, true);
                    break;
                case "DestinationsNode":
                    NavigateToTable(TableType.DESTINATIONS, null, true);
                    break;
                default:
                    string source = NodeName.Read(t.Name).source;
                    if (source == "ResourceItemIn")
                        NavigateToTable(TableType.RESOURCE_INPUT_ITEMS, t.Name, true);
                    else if (source == "ResourceItemOut")
                        NavigateToTable(TableType.RESOURCE_OUTPUT_ITEMS, t.Name, true);
                    break;
            }
        }

        #endregion

        #region Edit menu

        /// <summary>
        /// Edits the current cell: an expression cell in the function assistant, any other in
        /// the grid.
        /// </summary>
        private void currentCellToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView == null || currentGridView.CurrentCell == null)
                return;
            DataGridViewCell cell = currentGridView.CurrentCell;
            if (currentGridView.ExpressionColumns.Contains(cell.OwningColumn))
                ShowFunctionAssist(currentGridView, cell);
            else
            {
                currentGridView.Focus();
                currentGridView.BeginEdit(true);
            }
        }

        private void removeRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView != null)
                currentGridView.RemoveSelectedRows();
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView != null)
                currentGridView.SelectAll();
        }

        #endregion

        #region Insert menu

        /// <summary>
        /// The row of the current cell, or the top row of the selected cells; -1 with neither.
        /// </summary>
        private int CurrentTableRow()
        {
            if (currentGridView == null)
                return -1;
            if (currentGridView.CurrentCell != null)
                return currentGridView.CurrentCell.RowIndex;
            return (currentGridView.selectedCellGroupStart != null) ? currentGridView.selectedCellGroupStart.RowIndex : -1;
        }

        /// <summary>
        /// Adds a row to the current table at index (at the end from the new-row line on), named
        /// as a row the user starts is; returns its index, or -1 when the table takes no rows.
        /// </summary>
        private int InsertTableRow(int index)
        {
            DynamicTableGridView gv = currentGridView;
            IBindingList list = (gv != null) ? gv.DataSource as IBindingList : null;
            if (list == null || !gv.AllowUserToAddRows || gv.ReadOnly)
                return -1;
            gv.EndEdit();
            gv.CurrentCell = null;
            object item = list.AddNew();
            int added = list.IndexOf(item);
            if (list is ICancelAddNew)
                ((ICancelAddNew)list).EndNew(added);
            if (index >= 0 && index < added)
            {
                list.RemoveAt(added);
                list.Insert(index, item);
                added = index;
            }
            SetModifiedSession(true);
            return added;
        }

        private void rowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int row = InsertTableRow(CurrentTableRow());
            if (row >= 0)
                currentGridView.CurrentCell = currentGridView[currentGridView.PrimaryColumnIndex, row];
        }

        private void replicatedRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReplicateRow(1);
        }

        private void nReplicatedRowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int n;
            if (int.TryParse(new InputBox().Show(this, "Replicated Rows", "Number of copies of the row above to insert:", ""), out n) && n > 0)
                ReplicateRow(n);
        }

        /// <summary>
        /// Inserts count copies of the row above the current row at the current row: every
        /// editable cell is copied, and the name counts on from the copied one ("CAM1" gives
        /// "CAM2", "CAM3"...).
        /// </summary>
        private void ReplicateRow(int count)
        {
            int row = CurrentTableRow();
            if (row < 1)
                return;
            DynamicTableGridView gv = currentGridView;
            int source = row - 1;
            string key = ((ITableEntry)((IList)gv.DataSource)[source]).PrimaryKey;
            string name = Convert.ToString(gv[gv.PrimaryColumnIndex, source].Value);
            for (int n = 0; n < count; n++)
            {
                int copy = InsertTableRow(row + n);
                if (copy < 0)
                    return;
                gv.CurrentCell = gv[gv.PrimaryColumnIndex, copy];
                foreach (DataGridViewColumn column in gv.Columns)
                {
                    // A dynamic cell holds its stored value only once the grid has painted it, so
                    // the stored value is copied.
                    DynamicColumnInfo info = gv.FindDynamicColumnName(column.Name);
                    if (column.Index != gv.PrimaryColumnIndex && !column.ReadOnly && !gv[column.Index, copy].ReadOnly
                        && (!string.IsNullOrEmpty(column.DataPropertyName) || info != null))
                        gv[column.Index, copy].Value = (info != null) ? gv.GetValue(key, info.Name) : gv[column.Index, source].Value;
                }
                if (name != "")
                    gv[gv.PrimaryColumnIndex, copy].Value = name = NextRowName(gv, name);
            }
        }

        /// <summary>
        /// The name after name with its trailing number counted on, the first one no row of the
        /// table has ("CAM" gives "CAM1").
        /// </summary>
        private static string NextRowName(DynamicTableGridView gv, string name)
        {
            int digits = name.Length;
            while (digits > 0 && char.IsDigit(name[digits - 1]))
                digits--;
            long n = (digits < name.Length && name.Length - digits < 18) ? long.Parse(name.Substring(digits)) : 0;
            List<string> names = new List<string>();
            foreach (object o in (IList)gv.DataSource)
                names.Add(((ITableEntry)o).Name);
            string next;
            do
                next = name.Substring(0, digits) + (++n);
            while (names.Contains(next));
            return next;
        }

        /// <summary>
        /// Inserts one row per name the command expands to ("CAM1-3" gives CAM1, CAM2 and CAM3)
        /// at the current row.
        /// </summary>
        private void usingCommandWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string cmd = new InputBox().Show(this, "Command Window", "Names of the rows to insert (for example CAM1-12):", "");
            if (string.IsNullOrEmpty(cmd) || currentGridView == null)
                return;
            string[] names = null;
            string error = null;
            if (!new CmdProc().ParseCommand(cmd, ref names, ref error))
            {
                MessageBox.Show(this, error, "Command Window", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DynamicTableGridView gv = currentGridView;
            int row = CurrentTableRow();
            foreach (string name in names)
            {
                row = InsertTableRow(row);
                if (row < 0)
                    return;
                gv.CurrentCell = gv[gv.PrimaryColumnIndex, row];
                gv[gv.PrimaryColumnIndex, row++].Value = name;
            }
        }

        #endregion

        #region View menu

        /// <summary>The tree of the area tab shown.</summary>
        private MultiselectTreeView ShownTree()
        {
            foreach (MultiselectTreeView tree in treeViewList)
            {
                if (tree.Parent == areaSelectionTab.SelectedTab)
                    return tree;
            }
            return null;
        }

        private void navigateToLeftControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ShownTree() != null)
                ShownTree().Focus();
        }

        private void navigateToRightControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView != null)
                currentGridView.Focus();
        }

        private void navigateToUpperControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            areaSelectionTab.Focus();
        }

        private void navigateToLowerControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            navigateToLeftControlToolStripMenuItem_Click(sender, e);
        }

        #endregion

        #region Function keys, search and column pages

        private Glass.GlassButton[] FunctionKeyButtons()
        {
            return new Glass.GlassButton[] { F5Button, F6Button, F7Button, F8Button, F9Button, F10Button };
        }

        /// <summary>
        /// The buttons show the titles of the tables assigned to their keys.
        /// </summary>
        private void RefreshFunctionKeyButtons()
        {
            Glass.GlassButton[] buttons = FunctionKeyButtons();
            for (int i = 0; i < buttons.Length; i++)
            {
                FuncKeyLookupValue v;
                Keys key = Keys.F5 + i;
                bool assigned = FuncKeyLookup.TryGetValue(key, out v);
                buttons[i].Text = assigned ? v.TableTitle : key.ToString();
                buttonToolTip.SetToolTip(buttons[i], assigned ? key + ": " + v.TableTitle : "Right click to assign the current table to " + key);
            }
        }

        /// <summary>
        /// The table shown: the designer of the wall or RCP layout on view, else the table
        /// NavigateToTable opened last; false when none is shown.
        /// </summary>
        private bool GetShownTable(out TableType type, out string parameter)
        {
            type = shownTableType;
            parameter = shownTableParameter;
            if (resourceTableTab.SelectedIndex == MONITOR_WALL_LAYOUT_TAB && currentMonitorWall != null)
            {
                type = TableType.MONITOR_WALL_LAYOUT;
                parameter = currentMonitorWall.Name;
            }
            else if (resourceTableTab.SelectedIndex == RCP_LAYOUT_TAB && rcpLayoutControl.GetCurrentRCPLayout() != null)
            {
                type = TableType.RCP_PANEL_LAYOUT;
                parameter = rcpLayoutControl.GetCurrentRCPLayout().Name;
            }
            return type != TableType.NONE && type != TableType.UNKNOWN && resourceTableTab.SelectedIndex != BLANK_TAB;
        }

        private void FunctionKeyButton_Click(object sender, EventArgs e)
        {
            ShowFunctionKeyTable(Keys.F5 + Array.IndexOf(FunctionKeyButtons(), sender));
        }

        private bool ShowFunctionKeyTable(Keys key)
        {
            FuncKeyLookupValue v;
            if (!FuncKeyLookup.TryGetValue(key, out v))
                return false;
            NavigateToTable(v.TypeTable, v.Parameters, true);
            return true;
        }

        /// <summary>
        /// F5-F10 bring back the tables assigned to them, wherever the focus is.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData >= Keys.F5 && keyData <= Keys.F10 && ShowFunctionKeyTable(keyData))
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void ContMenuItemAssignKey_Click(object sender, EventArgs e)
        {
            TableType type;
            string parameter;
            int i = Array.IndexOf(FunctionKeyButtons(), contMenuFuncKeys.SourceControl);
            if (i < 0 || !GetShownTable(out type, out parameter))
                return;
            FuncKeyLookup[Keys.F5 + i] = new FuncKeyLookupValue(type, parameter, TitleText);
            RefreshFunctionKeyButtons();
            SetModifiedSession(true);
        }

        private void ContMenuItemUnassignKey_Click(object sender, EventArgs e)
        {
            int i = Array.IndexOf(FunctionKeyButtons(), contMenuFuncKeys.SourceControl);
            if (i >= 0 && FuncKeyLookup.Remove(Keys.F5 + i))
            {
                RefreshFunctionKeyButtons();
                SetModifiedSession(true);
            }
        }

        /// <summary>
        /// Shows the next node of the trees (in tab order, after the one found last) whose text
        /// holds the search text, in any case.
        /// </summary>
        private void searchButton_Click(object sender, EventArgs e)
        {
            string text = searchBox.Text.Trim();
            if (text == "")
                return;
            List<TreeNode> nodes = new List<TreeNode>();
            foreach (MultiselectTreeView tree in treeViewList)
            {
                if (areaSelectionTab.TabPages.Contains(tree.Parent as TabPage))
                    AddTreeNodes(tree.Nodes, nodes);
            }
            int start = nodes.IndexOf(lastFoundNode) + 1;
            for (int i = 0; i < nodes.Count; i++)
            {
                TreeNode node = nodes[(start + i) % nodes.Count];
                MultiselectTreeView tree = (MultiselectTreeView)node.TreeView;
                if (node.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 && !tree.NodeIsHidden(node))
                {
                    lastFoundNode = node;
                    SelectAreaTabPage((TabPage)tree.Parent);
                    UnselectAllNodesForAllTreeViews(null);
                    node.EnsureVisible();
                    tree.SelectNode(node);
                    tree.Focus();
                    return;
                }
            }
            MessageBox.Show(this, "\"" + text + "\" was not found in the trees.", "Search", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private static void AddTreeNodes(TreeNodeCollection collection, List<TreeNode> nodes)
        {
            foreach (TreeNode node in collection)
            {
                nodes.Add(node);
                AddTreeNodes(node.Nodes, nodes);
            }
        }

        private void searchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                searchButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Shows the next page of columns of the table, after the last the first again.
        /// </summary>
        private void moreColumnsButton_Click(object sender, EventArgs e)
        {
            if (currentGridView == null)
                return;
            currentGridView.SelectPage((currentGridView.CurrentPageIndex + 1) % currentGridView.PageCount);
            ShowGridViewPageStatus(currentGridView.CurrentPageIndex + 1, currentGridView.PageCount, true);
        }

        #endregion

        #region Expression cells

        /// <summary>
        /// A double click on a style description opens the parameter manager (the displays grid
        /// has its own), on an expression or raw control cell the function assistant.
        /// </summary>
        private void TableGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DynamicTableGridView gv = (DynamicTableGridView)sender;
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || gv.Rows[e.RowIndex].IsNewRow)
                return;
            if (e.ColumnIndex == gv.DescriptionColumnIndex && gv != UMDGridView)
                ShowParameterManager(gv, e.RowIndex);
            else if (gv.ExpressionColumns.Contains(gv.Columns[e.ColumnIndex]))
                ShowFunctionAssist(gv, gv[e.ColumnIndex, e.RowIndex]);
        }

        /// <summary>
        /// A style chosen for a display, GPI output, panel LED, destination or tally map input
        /// gives the row its raw expression, which goes to the TSIs when the row is valid.
        /// </summary>
        private void OutputGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DynamicTableGridView gv = (DynamicTableGridView)sender;
            IList list = gv.DataSource as IList;
            if (e.RowIndex < 0 || list == null || e.RowIndex >= list.Count || gv.Columns[e.ColumnIndex].DataPropertyName != "ControlStyleName")
                return;
            ((IRawExpression)list[e.RowIndex]).UpdateRawExpression();
            gv.InvalidateRow(e.RowIndex);
            if (gv.ValidateRow(e.RowIndex))
                UpdateTSIConfiguration(list[e.RowIndex]);
        }

        /// <summary>
        /// Edits the text of an expression cell in the function assistant: Return takes it,
        /// Escape leaves the cell as it was. The dialog keeps the size it was given last.
        /// </summary>
        private void ShowFunctionAssist(DynamicTableGridView gv, DataGridViewCell cell)
        {
            if (cell.ReadOnly)
                return;
            gv.EndEdit();
            funcAssist.Text = cell.OwningColumn.HeaderText;
            if (!frmFuncAssistSize.IsEmpty)
                funcAssist.Size = frmFuncAssistSize;
            funcAssist.SetExpression(FunctionAssist.RTFToText(cell.Value as string) ?? "");
            DialogResult result = funcAssist.ShowDialog(this);
            gv.Focus();
            frmFuncAssistSize = funcAssist.FrmSize;
            frmFuncAssistFontSize = funcAssist.FontSize;
            if (result == DialogResult.OK)
            {
                gv.CurrentCell = cell;
                cell.Value = funcAssist.GetFunctionExpression();
            }
        }

        /// <summary>
        /// The parameter manager of the style of a GPI output, panel LED, destination or tally
        /// map input row: as for a display, Yes rebuilds the row's raw expression.
        /// </summary>
        private void ShowParameterManager(DynamicTableGridView gv, int row)
        {
            object entry = ((IList)gv.DataSource)[row];
            IMonitorControl monitor = entry as IMonitorControl;
            if (monitor == null || string.IsNullOrEmpty(monitor.ControlStyleName))
                return;
            ControlExpression match;
            if (entry is GPIOutput)
                match = Tables.GetGPIControlExpressionFromFilteredTable(monitor.ControlStyleName);
            else if (entry is CPanelLED)
                match = Tables.GetLEDControlExpressionFromFilteredTable(monitor.ControlStyleName);
            else if (entry is Destination)
                match = Tables.GetOutputControlExpressionFromFilteredTable(monitor.ControlStyleName);
            else
                match = Tables.GetAnyControlExpressionsForTallyMapInputs(monitor.ControlStyleName);

            // The double click has put the cell in edit mode: it is left, or its end would write
            // the shown (evaluated) text into the style's description.
            gv.CancelEdit();
            frmDEParameterMgr dlg = new frmDEParameterMgr(((ITableEntry)entry).ReadOnly);
            dlg.SetDescriptiveExpression(match, monitor.GetExpressionLevelParameters());
            if (dlg.ShowDialog(this) == DialogResult.Yes)
            {
                if (match != null)
                    monitor.ControlDescription = match.Description;
                ((IRawExpression)entry).UpdateRawExpression();
                gv.Refresh();
                if (gv.ValidateRow(row))
                    UpdateTSIConfiguration(entry);
                SetModifiedSession(true);
            }
        }

        #endregion

        #region Validate Configuration

        /// <summary>
        /// Checks every table on a worker thread while the validation dialog shows the progress,
        /// then lists the errors of the first table group that has any; a click on one shows its
        /// cell.
        /// </summary>
        private void validateConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView != null)
                currentGridView.EndEdit();
            frmSessionValidate form = new frmSessionValidate(this);
            sessionValidationForm = form;
            Thread validation = new Thread(() => StartSessionValidation(this));
            validation.IsBackground = true;
            validation.Start();
            form.ShowDialog(this);
        }

        #endregion
    }
}
