/*
 * Switches the form's editing area to one configuration table, chosen by a TableType value and,
 * for per-object tables, a name in the parameter string. Each case follows the same order: it
 * binds the shared grid view to a data list and its two key hashtables (unique ID and name),
 * builds the title, and picks a page of resourceTableTab when showTable is set and the grid grants
 * access. It then re-runs change logic and passive validation on each row, and selects the
 * matching node in the tree on the area tab. State shared with the rest of the form includes
 * currentGridView, _currentSelectedTreeNode, paintTree, shownTableType and shownTableParameter,
 * and per-table holders such as currentRCP, currentTallyArea and currentTallyMap. Several cases
 * read Session.Modified first and hand it back to SetModifiedSession at the end, so the modified
 * flag ends as it was before the table was rebuilt.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// t picks the table. parameter names the object for per-object tables: a control panel,
        /// GPI output unit, tally area, tally map, global table, button group or encoded resource
        /// node name. When showTable is false, currentGridView is still pointed at the case's grid,
        /// but the title and selected tab are left as they were. When showTable is true but the
        /// grid's AccessToTable is false, the title, tab and currentGridView all keep their
        /// previous values, so the page status at the end describes the previously current grid.
        /// </summary>
        public void NavigateToTable(TableType t, string parameter, bool showTable)
        {
            // Holds the key of a child tree node, built by NodeName.Generate in the per-object
            // cases and looked up under a fixed parent node.
            string nodeNameKey;
            bool titlePanelsVisible = false;
            string newTitleText = "";
            bool modified;
            List<DeviceTemplateInfo> deviceTemplateList = null;
            TallyArea tallyArea = null;
            RCPButtonGroup rcpButtonGroup = null;
            CPanel rcp = null;
            GPIOutputUnit gPIOutputUnit = null;
            ExtendedGlobalTable globalTable = null;
            GPIOutputUnit outputUnit = null;
            ParallelInterfaceDevice curParallelInterfaceDevice = null;
            NodeName.NodeNameStruct resourceName;
            DynamicTableGridView tableGridView = null;

            // Set for any non-empty parameter, but read only in the GLOBAL_EXPRESSIONS case, where
            // it decides between the parameter and "Subroutines" as title and between the named
            // and the plain global tree node.
            titlePanelsVisible = (!string.IsNullOrEmpty(parameter));
            // Kept for the function keys, which bring the table back.
            shownTableType = t;
            // Stored before the switch, so a call whose case changes nothing, for example a GPI
            // output unit that is not found, is still recorded as the shown table.
            shownTableParameter = parameter;
            // Title panels are hidden only for NONE; every other value, including the three layout
            // cases, shows them before the switch runs.
            if (t == TableType.NONE)
                HideTitlePanels();
            else
                ShowTitlePanels();
            switch (t)
            {
                // Clearing currentGridView here makes the block after the switch disable
                // moreColumnsButton instead of showing page status. Unlike the other cases, no
                // tree is passed to UnselectAllNodesForAllTreeViews and no node is selected
                // afterwards.
                case TableType.NONE: // nothing selected
                    resourceTableTab.SelectedIndex = BLANK_TAB;
                    currentGridView = null;
                    TitleText = "";
                    UnselectAllNodesForAllTreeViews(null);
                    break;

                case TableType.TSI_SYSTEMS: // Tally System Interface Units
                    // The key tables are assigned before paging and validation so that both work
                    // against the TSI unique-ID and name tables rather than those of the grid's
                    // previous table.
                    TSIGridView.primaryKeyHashTable = uniqueIDPKTables.tsiSystems;
                    TSIGridView.nameKeyHashTable = namePKTables.tsiSystems;
                    newTitleText = "Tally System Interface Units";
                    // The network combo list is emptied and refilled from Config.networkList on
                    // each visit, so networks added since the last visit appear and repeated
                    // visits do not stack duplicate names.
                    TSINetworksColumn.Items.Clear();
                    for (int i = 0; i < Config.networkList.Count; ++i)
                    {
                        SafeGridComboBoxAdd(ref TSINetworksColumn, Config.networkList[i].Name);
                    }
                    // Reselects the page the grid is already on, so returning to the table keeps
                    // the user's position in a paged grid.
                    TSIGridView.SelectPage(TSIGridView.CurrentPageIndex);
                    // The pattern repeated in every table case: with showTable and access, the
                    // title is applied, the tab is switched, the grid becomes current and its
                    // current cell is cleared. Without showTable, only currentGridView changes.
                    // With showTable but no access, nothing in this block changes.
                    if (showTable)
                    {
                        if (TSIGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = TSI_SYSTEMS_TAB;
                            currentGridView = TSIGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = TSIGridView;
                    }

                    // Validation is driven by the count of TSISystemList.tsiSystemList, so row i
                    // of the grid is taken to be item i of that list.
                    for (int i = 0; i < TSISystemList.tsiSystemList.Count; ++i)
                    {
                        TSIGridView_PassiveValidation(TSIGridView, i);
                    }
                    // The tree side of navigation: bring the hardware tab forward, clear
                    // selections in the other trees, clear this tree, then select the node for the
                    // table. The node is also stored in _currentSelectedTreeNode for later use by
                    // the form.
                    SelectAreaTabPage(hardwareTabPage);
                    UnselectAllNodesForAllTreeViews(hardwareTree);
                    hardwareTree.UnselectAll();
                    _currentSelectedTreeNode = hardwareTree.Nodes["TSISystemsNode"];
                    hardwareTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.ALL_PORTS:  // ports, all types
                    // The overview table uses the combined key tables for all ports, not those of
                    // any single driver type.
                    portDeviceGridView.primaryKeyHashTable = uniqueIDPKTables.portAll;
                    portDeviceGridView.nameKeyHashTable = namePKTables.portAll;
                    // Read before the lists are cleared and refilled, and restored by
                    // SetModifiedSession at the end of this case.
                    modified = Session.Modified;
                    // start with a clean slate
                    Tables.Clear(PortDeviceList.allPortDeviceList);
                    // Both combo column item lists are emptied before refilling, for the same
                    // reason as the network list: repeated visits would otherwise add each entry
                    // again.
                    PortTypeColumn.Items.Clear();
                    PortTSIColumn.Items.Clear();
                    newTitleText = "Comm Port Configuration Overview";
                    // The protocol column lists templates in a fixed order: switchers, routers,
                    // control panels, UMDs, parallel interfaces, then other devices. For example,
                    // with two switcher templates and one router template, the router template
                    // sits at index 2. Each entry is cast to DeviceTemplateInfo, so every template
                    // list must hold items of that type.
                    deviceTemplateList = new List<DeviceTemplateInfo>();
                    for (int i = 0; i < ResourceDeviceTemplate.RDSwitcherList.Count; ++i)
                        deviceTemplateList.Add((DeviceTemplateInfo)ResourceDeviceTemplate.RDSwitcherList[i]);
                    for (int i = 0; i < ResourceDeviceTemplate.RDRouterList.Count; ++i)
                        deviceTemplateList.Add((DeviceTemplateInfo)ResourceDeviceTemplate.RDRouterList[i]);
                    for (int i = 0; i < ResourceDeviceTemplate.RDCPanelList.Count; ++i)
                        deviceTemplateList.Add((DeviceTemplateInfo)ResourceDeviceTemplate.RDCPanelList[i]);
                    for (int i = 0; i < StatusDeviceTemplate.umdDeviceList.Count; ++i)
                        deviceTemplateList.Add((DeviceTemplateInfo)StatusDeviceTemplate.umdDeviceList[i]);
                    for (int i = 0; i < StatusDeviceTemplate.parallelInterfaceList.Count; ++i)
                        deviceTemplateList.Add((DeviceTemplateInfo)StatusDeviceTemplate.parallelInterfaceList[i]);
                    for (int i = 0; i < StatusDeviceTemplate.otherDevicesList.Count; ++i)
                        deviceTemplateList.Add((DeviceTemplateInfo)StatusDeviceTemplate.otherDevicesList[i]);
                    PortProtocolColumn.DataSource = deviceTemplateList;
                    // TSI names are added one at a time through SafeGridComboBoxAdd, while port
                    // types go in at once with AddRange.
                    for (int i = 0; i < TSISystemList.tsiSystemList.Count; ++i)
                        SafeGridComboBoxAdd(ref PortTSIColumn, TSISystemList.tsiSystemList[i].Name);
                    PortTypeColumn.Items.AddRange(PortDevice.GetPortTypeList());
                    // combine all devices into a single all port list
                    AddPortDeviceToAllPortsTable(PortDeviceList.swrPortDeviceList);
                    AddPortDeviceToAllPortsTable(PortDeviceList.rtrPortDeviceList);
                    AddPortDeviceToAllPortsTable(PortDeviceList.umdPortDeviceList);
                    AddPortDeviceToAllPortsTable(PortDeviceList.gpiPortDeviceList);

                    // paintTree stays false while the grid is rebound and its panel set up, and is
                    // set back to true before the validation loop.
                    paintTree = false;
                    // The current cell is cleared before the new data source is attached, so no
                    // cell from the previous binding stays current across the change.
                    portDeviceGridView.CurrentCell = null;
                    portDeviceGridView.DataSource = PortDeviceList.allPortDeviceList;

                    // Config Panel for all ports table
                    portDeviceGridView.ShowColumns(PortTypeColumn,
                                                   PortProtocolColumn,
                                                   ParallelPortColumn,
                                                   ParallelAddressColumn);
                    // Called with true for the combined table; the per-driver cases do not call it
                    // here, leaving column locking to SetupPortTable.
                    LockPortColumns(true);
                    if (showTable)
                    {
                        if (portDeviceGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            // Tab 1 is shared with the per-driver port tables, which use the same
                            // portDeviceGridView.
                            resourceTableTab.SelectedIndex = 1;
                            currentGridView = portDeviceGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = portDeviceGridView;
                    }
                    paintTree = true;
                    // The lower panel of the ports split container is shown for the combined
                    // table, and the configuration panel is filled from whichever row is current
                    // after rebinding.
                    portsSplitContainer.Panel2Collapsed = false;
                    UpdateDeviceConfigurationPanel(portDeviceGridView.CurrentRow);
                    // Every visible cell of every row is disabled, so the combined list can be
                    // viewed but not edited here. The row count comes from the bound list, cast to
                    // IList, rather than from the grid's Rows.
                    for (int i = 0; i < ((IList)portDeviceGridView.DataSource).Count; ++i)
                    {
                        foreach (DataGridViewColumn c in portDeviceGridView.Columns)
                        {
                            if (c.Visible) portDeviceGridView.DisableCell(portDeviceGridView[c.Index, i]);
                        }
                        portDeviceGridView_PassiveValidation(portDeviceGridView, i);
                    }
                    SelectAreaTabPage(hardwareTabPage);
                    UnselectAllNodesForAllTreeViews(hardwareTree);
                    hardwareTree.UnselectAll();
                    _currentSelectedTreeNode = hardwareTree.Nodes["PortsNode"];
                    hardwareTree.SelectNode(_currentSelectedTreeNode);
                    // Puts back the flag read before the rebuild, so clearing and refilling
                    // allPortDeviceList does not leave the session marked as changed.
                    SetModifiedSession(modified);
                    break;

                // The four driver port tables share portDeviceGridView and this one case. They
                // differ only in the key prefix, the key tables and the tree node set below.
                case TableType.SWR_PORTS:           // driver switcher serial ports
                case TableType.RTR_PORTS:           // driver Router serial ports
                case TableType.UMD_PORTS:           // driver UMD serial ports
                case TableType.PARALLEL_INTERFACE_PORTS:  // driver GPI Input serial ports
                    // When overrideShowPortConfigurationPanel is set, both panels keep whatever
                    // visibility they already had.
                    if (!overrideShowPortConfigurationPanel)
                    {
                        portConfigurationPanel.Visible = true;
                        MVPConfigurationPanel.Visible = false;
                    }

                    // The else-if chain matches the four case labels, so exactly one branch sets
                    // the prefix and key tables. For example, SWR_PORTS gives the prefix "SWR" and
                    // the switcher port tables.
                    if (t == TableType.SWR_PORTS)
                    {
                        portDeviceGridView.PrefixKey = "SWR";
                        portDeviceGridView.primaryKeyHashTable = uniqueIDPKTables.portSwitchers;
                        portDeviceGridView.nameKeyHashTable = namePKTables.portSwitchers;
                    }
                    else if (t == TableType.RTR_PORTS)
                    {
                        portDeviceGridView.PrefixKey = "RTR";
                        portDeviceGridView.primaryKeyHashTable = uniqueIDPKTables.portRouters;
                        portDeviceGridView.nameKeyHashTable = namePKTables.portRouters;
                    }
                    else if (t == TableType.UMD_PORTS)
                    {
                        portDeviceGridView.PrefixKey = "UMD";
                        portDeviceGridView.primaryKeyHashTable = uniqueIDPKTables.portDisplays;
                        portDeviceGridView.nameKeyHashTable = namePKTables.portDisplays;
                    }
                    else if (t == TableType.PARALLEL_INTERFACE_PORTS)
                    {
                        portDeviceGridView.PrefixKey = "GPI";
                        portDeviceGridView.primaryKeyHashTable = uniqueIDPKTables.portGPIs;
                        portDeviceGridView.nameKeyHashTable = namePKTables.portGPIs;
                    }

                    if (showTable)
                    {
                        if (portDeviceGridView.AccessToTable)
                        {
                            // Unlike most cases, this one never assigns TitleText, so the
                            // newTitleText left at its empty initial value is not used here.
                            resourceTableTab.SelectedIndex = 1;
                            currentGridView = portDeviceGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = portDeviceGridView;
                    }
                    // SetupPortTable runs after currentGridView is chosen and before BuildMap,
                    // which reads the grid as SetupPortTable left it. Swapping these two steps
                    // would build the column map from the previous table's layout.
                    SetupPortTable(t);
                    portDeviceGridView._mappedColumn.BuildMap(portDeviceGridView);
                    // Each bound row is cast to PortDevice and passed through change logic before
                    // validation, so validation sees the cell states that the change logic set.
                    for (int i = 0; i < ((IList)(portDeviceGridView.DataSource)).Count; ++i)
                    {
                        PortDevice tempPort = (PortDevice)((IList)(portDeviceGridView.DataSource))[i];
                        portDeviceGridView_CellChangeLogic(tempPort, i);
                        portDeviceGridView_PassiveValidation(portDeviceGridView, i);
                    }
                    SelectAreaTabPage(hardwareTabPage);
                    UnselectAllNodesForAllTreeViews(hardwareTree);
                    hardwareTree.UnselectAll();
                    // The final else covers PARALLEL_INTERFACE_PORTS. The parent node chosen here
                    // is both given to the grid and selected in the tree.
                    if (t == TableType.SWR_PORTS)
                        portDeviceGridView.ParentTreeListNode = hardwareTree.Nodes["PortsNode"].Nodes["swrPorts"];
                    else if (t == TableType.RTR_PORTS)
                        portDeviceGridView.ParentTreeListNode = hardwareTree.Nodes["PortsNode"].Nodes["rtrPorts"];
                    else if (t == TableType.UMD_PORTS)
                        portDeviceGridView.ParentTreeListNode = hardwareTree.Nodes["PortsNode"].Nodes["umdPorts"];
                    else
                        portDeviceGridView.ParentTreeListNode = hardwareTree.Nodes["PortsNode"].Nodes["gpiPorts"];
                    _currentSelectedTreeNode = portDeviceGridView.ParentTreeListNode;
                    hardwareTree.SelectNode(_currentSelectedTreeNode);
                    break;

                // The four parallel device tables (4211, TXI, RCP, virtual GPI) share
                // ParallelDeviceGridView and tab 7. They differ in visible columns, size choices,
                // port list, bound list and key prefix.
                case TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES: // Model 4211 GPI Interface Devices
                    ParallelDeviceGridView.primaryKeyHashTable = uniqueIDPKTables.interfaceDevice4211;
                    ParallelDeviceGridView.nameKeyHashTable = namePKTables.interfaceDevice4211;
                    modified = Session.Modified;
                    // When ColumnVisibilityOverride is set, the user's column choices are kept and
                    // this table's default set is not applied.
                    if (!ParallelDeviceGridView.ColumnVisibilityOverride)
                    {
                        ParallelDeviceGridView.ShowColumns(ParallelDeviceSizeColumn);
                        ParallelDeviceGridView.HideColumns(ParallelDeviceIPAddressColumn,
                                                           ParallelDeviceRCPSerialColumn,
                                                           ParallelDeviceTXITypeColumn,
                                                           ParallelDeviceTCPColumn);
                    }
                    // The grid is unbound and tree updates are off while the size and port columns
                    // get their new lists. The grid is rebound only after both lists are in place,
                    // so rows are never shown against the previous table's lists.
                    paintTree = false;
                    ParallelDeviceGridView.UpdateTree = false;
                    ParallelDeviceGridView.DataSource = null;
                    // Size choices are strings. This table offers 8 to 80 in the steps listed; the
                    // TXI, RCP and virtual GPI tables each use their own shorter set.
                    ParallelDeviceSizeColumn.DataSource = (new string[] { "8", "16", "24", "32", "40", "48", "80" });
                    ParallelDevicePortColumn.DataSource = (PortDeviceList.Parallel4211Ports());
                    ParallelDeviceGridView.DataSource = Tables.interfaceDevice4211List;
                    // The key prefix is set after the new data source is attached and before
                    // UpdateTree is turned back on.
                    ParallelDeviceGridView.PrefixKey = "4211-";
                    newTitleText = "Parallel Interface Device - 4211";
                    ParallelDeviceGridView.UpdateTree = true;
                    if (showTable)
                    {
                        if (ParallelDeviceGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 7;
                            currentGridView = ParallelDeviceGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = ParallelDeviceGridView;
                    }
                    paintTree = true;
                    // Validation counts rows from Tables.interfaceDevice4211List, the same list
                    // just bound to the grid.
                    for (int i = 0; i < Tables.interfaceDevice4211List.Count; ++i)
                    {
                        ParallelDeviceGridView_PassiveValidation(ParallelDeviceGridView, i);
                    }
                    SelectAreaTabPage(GPIsTabPage);
                    UnselectAllNodesForAllTreeViews(GPIInputTree);
                    GPIInputTree.UnselectAll();
                    // The node sits two levels down, under parallelDevices, so a missing parent
                    // node would fail on the first lookup.
                    _currentSelectedTreeNode = GPIInputTree.Nodes["parallelDevices"].Nodes["device4211"];
                    GPIInputTree.SelectNode(_currentSelectedTreeNode);
                    // Restores the flag read before the columns and data source were swapped.
                    SetModifiedSession(modified);
                    break;

                case TableType.TXI_PARALLEL_INTERFACE_DEVICES: // TXI Parallel Interface Devices
                    ParallelDeviceGridView.primaryKeyHashTable = uniqueIDPKTables.interfaceDevice4212;
                    ParallelDeviceGridView.nameKeyHashTable = namePKTables.interfaceDevice4212;
                    modified = Session.Modified;
                    // TXI devices show the IP address, TXI type and TCP columns, and hide the RCP
                    // serial and size columns. Size choices are still set below even though the
                    // size column is hidden by default.
                    if (!ParallelDeviceGridView.ColumnVisibilityOverride)
                    {
                        ParallelDeviceGridView.ShowColumns(ParallelDeviceIPAddressColumn,
                                                           ParallelDeviceTXITypeColumn,
                                                           ParallelDeviceTCPColumn);
                        ParallelDeviceGridView.HideColumns(ParallelDeviceRCPSerialColumn,
                                                           ParallelDeviceSizeColumn);
                    }
                    paintTree = false;
                    ParallelDeviceGridView.UpdateTree = false;
                    ParallelDeviceGridView.DataSource = null;
                    // Two size choices, 48 and 80, with the port list taken from the 4212 ports.
                    ParallelDeviceSizeColumn.DataSource = (new string[] { "48", "80" });
                    ParallelDevicePortColumn.DataSource = (PortDeviceList.Parallel4212Ports());
                    ParallelDeviceGridView.DataSource = Tables.interfaceDevice4212List;
                    ParallelDeviceGridView.PrefixKey = "TXI-";
                    newTitleText = "Parallel Interface Device - TXI-Series";
                    ParallelDeviceGridView.UpdateTree = true;
                    if (showTable)
                    {
                        if (ParallelDeviceGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 7;
                            currentGridView = ParallelDeviceGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = ParallelDeviceGridView;
                    }
                    paintTree = true;
                    for (int i = 0; i < Tables.interfaceDevice4212List.Count; ++i)
                    {
                        ParallelDeviceGridView_PassiveValidation(ParallelDeviceGridView, i);
                    }
                    SelectAreaTabPage(GPIsTabPage);
                    UnselectAllNodesForAllTreeViews(GPIInputTree);
                    GPIInputTree.UnselectAll();
                    // Selects the device4212 node, the TXI counterpart of device4211.
                    _currentSelectedTreeNode = GPIInputTree.Nodes["parallelDevices"].Nodes["device4212"];
                    GPIInputTree.SelectNode(_currentSelectedTreeNode);
                    SetModifiedSession(modified);
                    break;

                case TableType.RCP_DEVICES: // Remote Control Panels
                    ParallelDeviceGridView.primaryKeyHashTable = uniqueIDPKTables.interfaceDeviceRCP;
                    ParallelDeviceGridView.nameKeyHashTable = namePKTables.interfaceDeviceRCP;
                    modified = Session.Modified;
                    // Control panels show the RCP serial and size columns and hide the network and
                    // TXI columns.
                    if (!ParallelDeviceGridView.ColumnVisibilityOverride)
                    {
                        ParallelDeviceGridView.ShowColumns(ParallelDeviceRCPSerialColumn,
                                                           ParallelDeviceSizeColumn);
                        ParallelDeviceGridView.HideColumns(ParallelDeviceIPAddressColumn,
                                                           ParallelDeviceTXITypeColumn,
                                                           ParallelDeviceTCPColumn);
                    }
                    paintTree = false;
                    ParallelDeviceGridView.UpdateTree = false;
                    ParallelDeviceGridView.DataSource = null;
                    // Control panels offer sizes 20 and 40, with ports taken from
                    // PortDeviceList.ControlPanelPorts.
                    ParallelDeviceSizeColumn.DataSource = (new string[] { "20", "40" });
                    ParallelDevicePortColumn.DataSource = (PortDeviceList.ControlPanelPorts());
                    ParallelDeviceGridView.DataSource = Tables.interfaceDeviceRCPList;
                    ParallelDeviceGridView.PrefixKey = "RCP-";
                    newTitleText = "Remote Control Panels";
                    ParallelDeviceGridView.UpdateTree = true;
                    if (showTable)
                    {
                        if (ParallelDeviceGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 7;
                            currentGridView = ParallelDeviceGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = ParallelDeviceGridView;
                    }
                    paintTree = true;
                    for (int i = 0; i < Tables.interfaceDeviceRCPList.Count; ++i)
                    {
                        ParallelDeviceGridView_PassiveValidation(ParallelDeviceGridView, i);
                    }
                    SelectAreaTabPage(GPIsTabPage);
                    UnselectAllNodesForAllTreeViews(GPIInputTree);
                    GPIInputTree.UnselectAll();
                    _currentSelectedTreeNode = GPIInputTree.Nodes["parallelDevices"].Nodes["deviceRCP"];
                    GPIInputTree.SelectNode(_currentSelectedTreeNode);
                    SetModifiedSession(modified);
                    break;

                case TableType.VIRTUAL_GPI_RECEIVERS: // Virtual GPI Receivers
                    ParallelDeviceGridView.primaryKeyHashTable = uniqueIDPKTables.interfaceDeviceVGPI;
                    ParallelDeviceGridView.nameKeyHashTable = namePKTables.interfaceDeviceVGPI;
                    modified = Session.Modified;
                    // Virtual GPI receivers show only the IP address column among the five managed
                    // here.
                    if (!ParallelDeviceGridView.ColumnVisibilityOverride)
                    {
                        ParallelDeviceGridView.ShowColumns(ParallelDeviceIPAddressColumn);
                        ParallelDeviceGridView.HideColumns(ParallelDeviceRCPSerialColumn,
                                                           ParallelDeviceSizeColumn,
                                                           ParallelDeviceTXITypeColumn,
                                                           ParallelDeviceTCPColumn);
                    }
                    paintTree = false;
                    ParallelDeviceGridView.UpdateTree = false;
                    ParallelDeviceGridView.DataSource = null;
                    // Three size choices with virtual GPI ports; the size column itself is hidden
                    // by default for this table.
                    ParallelDeviceSizeColumn.DataSource = (new string[] { "20", "48", "80" });
                    ParallelDevicePortColumn.DataSource = (PortDeviceList.VirtualGPIPorts());
                    ParallelDeviceGridView.DataSource = Tables.interfaceDeviceVGPIList;
                    ParallelDeviceGridView.PrefixKey = "VGPI-";
                    newTitleText = "Virtual GPI Receivers";
                    ParallelDeviceGridView.UpdateTree = true;
                    if (showTable)
                    {
                        if (ParallelDeviceGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 7;
                            currentGridView = ParallelDeviceGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = ParallelDeviceGridView;
                    }
                    paintTree = true;
                    for (int i = 0; i < Tables.interfaceDeviceVGPIList.Count; ++i)
                    {
                        ParallelDeviceGridView_PassiveValidation(ParallelDeviceGridView, i);
                    }
                    SelectAreaTabPage(GPIsTabPage);
                    UnselectAllNodesForAllTreeViews(GPIInputTree);
                    GPIInputTree.UnselectAll();
                    _currentSelectedTreeNode = GPIInputTree.Nodes["parallelDevices"].Nodes["deviceVGPI"];
                    GPIInputTree.SelectNode(_currentSelectedTreeNode);
                    SetModifiedSession(modified);
                    break;

                case TableType.LED_OUTPUTS: // Remote Control Panel LEDS
                    // The GPI output grid serves both panel LEDs and GPI output units. This case
                    // unbinds it first and binds it only if the named control panel exists.
                    paintTree = false;
                    GPIOutGridView.UpdateTree = false;
                    GPIOutGridView.DataSource = null;
                    rcp = Tables.GetControlPanel(parameter);
                    // currentRCP is set even when no panel matches, so it becomes null for an
                    // unknown name.
                    currentRCP = rcp;
                    modified = Session.Modified;
                    // The page is reselected before the new data source is attached. With no panel
                    // found, the grid stays unbound and newTitleText stays empty.
                    GPIOutGridView.SelectPage(GPIOutGridView.CurrentPageIndex);
                    if (rcp != null)
                    {
                        GPIOutGridView.primaryKeyHashTable = rcp.pkCPanelLEDHash;
                        GPIOutGridView.nameKeyHashTable = rcp.nameCPanelLEDHash;
                        // For LEDs the send-virtual column is made read-only. It is hidden unless
                        // the visibility override is set, in which case it stays visible but
                        // cannot be edited.
                        GPIOutGridView.MakeColumnReadOnly(GPIOutSendVirtualColumn.Index);
                        if (!GPIOutGridView.ColumnVisibilityOverride)
                        {
                            GPIOutGridView.HideColumns(GPIOutSendVirtualColumn);
                        }
                        // The style column lists LED control expressions here, while the GPI
                        // outputs case uses the GPI control expression list.
                        GPIOutStyleColumn.DataSource = Tables.LEDControlExpList;
                        GPIOutGridView.DataSource = rcp.PanelLEDs;
                        newTitleText = "Control Panel LEDs - " + parameter;
                        // The shared name, address and size columns are relabelled per table. The
                        // GPI outputs case sets its own labels, so each case must set all three.
                        GPIOutNameColumn.HeaderText = "LED Name";
                        GPIOutAddressColumn.HeaderText = "Panel LED #";
                        GPIOutSizeColumn.HeaderText = "# of LEDs";
                    }
                    GPIOutGridView.UpdateTree = true;
                    if (showTable)
                    {
                        if (GPIOutGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 3;
                            currentGridView = GPIOutGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = GPIOutGridView;
                    }
                    paintTree = true;
                    // Guarded because the grid stays unbound when the panel lookup fails.
                    if (GPIOutGridView.DataSource != null)
                    {
                        for (int i = 0; i < ((IList)(GPIOutGridView.DataSource)).Count; ++i)
                        {
                            StatusIndicatorOutputs gpiOut = (StatusIndicatorOutputs)((IList)(GPIOutGridView.DataSource))[i];
                            GPIOutGridView_CellChangeLogic(gpiOut, i);
                            GPIOutGridView_PassiveValidation(GPIOutGridView, i);
                        }
                    }
                    SelectAreaTabPage(GPIsTabPage);
                    UnselectAllNodesForAllTreeViews(GPIInputTree);
                    GPIInputTree.UnselectAll();
                    // LED and GPI output tables use the same "Hardware"/"GPIOUT" key under
                    // GPIOutNode, built from the parameter.
                    nodeNameKey = NodeName.Generate("Hardware", "GPIOUT", parameter);
                    _currentSelectedTreeNode = GPIInputTree.Nodes["GPIOutNode"].Nodes[nodeNameKey];
                    GPIInputTree.SelectNode(_currentSelectedTreeNode);
                    SetModifiedSession(modified);
                    break;

                case TableType.GPI_OUTPUTS: // GPI Outputs
                    // When no GPI output unit has this name, nothing in this case runs. The grid,
                    // title, current unit and tree keep their previous state, and only the page
                    // status after the switch is refreshed.
                    gPIOutputUnit = Tables.GetGPIOutputUnit(parameter);
                    if (gPIOutputUnit != null)
                    {
                        paintTree = false;
                        GPIOutGridView.UpdateTree = false;
                        GPIOutGridView.DataSource = null;
                        currentGPIOutputUnit = gPIOutputUnit;
                        modified = Session.Modified;
                        GPIOutGridView.SelectPage(GPIOutGridView.CurrentPageIndex);
                        GPIOutGridView.primaryKeyHashTable = gPIOutputUnit.pkGPIOutputHash;
                        GPIOutGridView.nameKeyHashTable = gPIOutputUnit.nameGPIOutputHash;
                        // The send-virtual column is editable and, unless overridden, shown only
                        // when the interface unit has a port whose type is neither virtual GPI
                        // serial nor virtual GPI TCP/IP. A unit with no port, or one on a virtual
                        // GPI port, gets it read-only and hidden. That hide ignores
                        // ColumnVisibilityOverride.
                        if ((gPIOutputUnit.InterfaceUnit.Port != null) && (gPIOutputUnit.InterfaceUnit.Port.Type != PortDeviceType.VIRTUAL_GPI_SERIAL && gPIOutputUnit.InterfaceUnit.Port.Type != PortDeviceType.VIRTUAL_GPI_TCPIP))
                        {
                            GPIOutGridView.MakeColumnNormal(GPIOutSendVirtualColumn.Index);
                            if (!GPIOutGridView.ColumnVisibilityOverride)
                            {
                                GPIOutGridView.ShowColumns(GPIOutSendVirtualColumn);
                            }
                        }
                        else
                        {
                            GPIOutGridView.MakeColumnReadOnly(GPIOutSendVirtualColumn.Index);
                            GPIOutGridView.HideColumns(GPIOutSendVirtualColumn);
                        }
                        GPIOutStyleColumn.DataSource = Tables.gpiControlExpList;
                        // The unit is known non-null here, so the loop below reads the count
                        // without a null check on the data source.
                        GPIOutGridView.DataSource = gPIOutputUnit.GPIOutput;
                        newTitleText = "GPI Outputs - " + parameter;
                        GPIOutNameColumn.HeaderText = "GPI Output Name";
                        GPIOutAddressColumn.HeaderText = "Output Address";
                        GPIOutSizeColumn.HeaderText = "# of Outputs";
                        GPIOutGridView.UpdateTree = true;
                        if (showTable)
                        {
                            if (GPIOutGridView.AccessToTable)
                            {
                                TitleText = newTitleText;
                                resourceTableTab.SelectedIndex = 3;
                                currentGridView = GPIOutGridView;
                                currentGridView.CurrentCell = null;
                            }
                        }
                        else
                        {
                            currentGridView = GPIOutGridView;
                        }
                        paintTree = true;
                        for (int i = 0; i < ((IList)(GPIOutGridView.DataSource)).Count; ++i)
                        {
                            StatusIndicatorOutputs gpiOut = (StatusIndicatorOutputs)((IList)(GPIOutGridView.DataSource))[i];
                            GPIOutGridView_CellChangeLogic(gpiOut, i);
                            GPIOutGridView_PassiveValidation(GPIOutGridView, i);
                        }
                        SelectAreaTabPage(GPIsTabPage);
                        UnselectAllNodesForAllTreeViews(GPIInputTree);
                        GPIInputTree.UnselectAll();
                        // Builds the same key as the LED case, so an LED table and a GPI output
                        // table with the same name would resolve to the same tree node.
                        nodeNameKey = NodeName.Generate("Hardware", "GPIOUT", parameter);
                        _currentSelectedTreeNode = GPIInputTree.Nodes["GPIOutNode"].Nodes[nodeNameKey];
                        GPIInputTree.SelectNode(_currentSelectedTreeNode);
                        SetModifiedSession(modified);
                    }
                    break;

                case TableType.DISPLAYS: // Displays
                    UMDGridView.primaryKeyHashTable = uniqueIDPKTables.displayUnits;
                    UMDGridView.nameKeyHashTable = namePKTables.displayUnits;
                    newTitleText = "Display Devices (UMDs)";
                    // Displays use tab 2. The grid's data source is not changed here, only its key
                    // tables and page.
                    UMDGridView.SelectPage(UMDGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (UMDGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 2;
                            currentGridView = UMDGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = UMDGridView;
                    }
                    
                    // Each UMD device is passed straight from Tables.umdDeviceList to the change
                    // logic rather than read back from the grid's data source.
                    for (int i = 0; i < Tables.umdDeviceList.Count; ++i)
                    {
                        UMDGridView_CellChangeLogic(Tables.umdDeviceList[i], i);
                        UMDGridView_PassiveValidation(UMDGridView, i);
                    }
                    SelectAreaTabPage(displaysTabPage);
                    UnselectAllNodesForAllTreeViews(displaysTree);
                    displaysTree.UnselectAll();
                    _currentSelectedTreeNode = displaysTree.Nodes["UMDNode"];
                    displaysTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.SIGNALS: // Signals
                    // Signal paths use the interconnect key tables and tab 0.
                    signalGridView.primaryKeyHashTable = uniqueIDPKTables.interconnects;
                    signalGridView.nameKeyHashTable = namePKTables.interconnects;
                    newTitleText = "Signal Paths";
                    signalGridView.SelectPage(signalGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (signalGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 0;
                            currentGridView = signalGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = signalGridView;
                    }

                    // Dynamic column values are flagged for a pending update before rows are
                    // validated. The sources case does the same.
                    signalGridView.SetPendingDynamicColumnValueUpdate(true);

                    for (int i = 0; i < Tables.interconnectList.Count; ++i)
                    {
                        signalGridView_PassiveValidation(signalGridView, i);
                    }
                    SelectAreaTabPage(sourceSignalsTabPage);
                    UnselectAllNodesForAllTreeViews(sourceSignalTree);
                    sourceSignalTree.UnselectAll();
                    _currentSelectedTreeNode = sourceSignalTree.Nodes["SignalNode"];
                    sourceSignalTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.SOURCES: // Sources
                    // Sources use tab 5 and, unlike signals, run change logic on each row before
                    // validating it.
                    sourceGridView.primaryKeyHashTable = uniqueIDPKTables.sources;
                    sourceGridView.nameKeyHashTable = namePKTables.sources;
                    newTitleText = "Source Definitions";
                    sourceGridView.SelectPage(sourceGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (sourceGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 5;
                            currentGridView = sourceGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = sourceGridView;
                    }
                    
                    sourceGridView.SetPendingDynamicColumnValueUpdate(true);

                    for (int i = 0; i < Tables.sourceList.Count; ++i)
                    {
                        sourceGridView_CellChangeLogic(Tables.sourceList[i], i);
                        sourceGridView_PassiveValidation(sourceGridView, i);
                    }
                    SelectAreaTabPage(sourceSignalsTabPage);
                    UnselectAllNodesForAllTreeViews(sourceSignalTree);
                    sourceSignalTree.UnselectAll();
                    _currentSelectedTreeNode = sourceSignalTree.Nodes["SourcesNode"];
                    sourceSignalTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.INPUT_DEFINITIONS: // input definitions
                    // paintTree is held false only around the paging and tab switch here; the
                    // validation loop runs after it is set back to true.
                    paintTree = false;
                    inputDefnGridView.primaryKeyHashTable = uniqueIDPKTables.inputDefinitions;
                    inputDefnGridView.nameKeyHashTable = namePKTables.inputDefinitions;
                    newTitleText = "Input Definitions";
                    inputDefnGridView.SelectPage(inputDefnGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (inputDefnGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = INPUT_DEFINITION_TAB;
                            currentGridView = inputDefnGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = inputDefnGridView;
                    }
                    paintTree = true;
                    for (int i = 0; i < Tables.inputDefinitionList.Count; ++i)
                    {
                        InputDefnGridView_PassiveValidation(inputDefnGridView, i);
                    }
                    SelectAreaTabPage(sourceSignalsTabPage);
                    UnselectAllNodesForAllTreeViews(sourceSignalTree);
                    sourceSignalTree.UnselectAll();
                    _currentSelectedTreeNode = sourceSignalTree.Nodes["InputDefsNode"];
                    sourceSignalTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.DESTINATIONS: // destinations
                    // Destinations run change logic per row, taking each item from
                    // Tables.destList, the same list the rows are counted from.
                    destGridView.primaryKeyHashTable = uniqueIDPKTables.destinations;
                    destGridView.nameKeyHashTable = namePKTables.destinations;
                    newTitleText = "Destination Definitions";
                    destGridView.SelectPage(destGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (destGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = DESTINATIONS_TAB;
                            currentGridView = destGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = destGridView;
                    }

                    for (int i = 0; i < Tables.destList.Count; ++i)
                    {
                        destGridView_CellChangeLogic(Tables.destList[i], i);
                        destGridView_PassiveValidation(destGridView, i);
                    }
                    SelectAreaTabPage(sourceSignalsTabPage);
                    UnselectAllNodesForAllTreeViews(sourceSignalTree);
                    sourceSignalTree.UnselectAll();
                    _currentSelectedTreeNode = sourceSignalTree.Nodes["DestinationsNode"];
                    sourceSignalTree.SelectNode(_currentSelectedTreeNode);
                    break;

                // Resource tables all share resIOGridView and RESOURCEIO_TAB. The parameter is an
                // encoded node name whose source part chooses inputs or outputs and whose
                // destNodeName identifies the switcher or router.
                case TableType.RESOURCE_IO_ITEMS: // any resource io item
                case TableType.RESOURCE_INPUT_ITEMS: // resource input items
                case TableType.RESOURCE_OUTPUT_ITEMS: // resource output items

                    resourceName = NodeName.Read(parameter);
                    paintTree = false;
                    // Only the ResourceItemIn and ResourceItemOut sources bind the grid. Any other
                    // source skips straight to tree selection, where it is treated as an output
                    // node.
                    if ((resourceName.source == "ResourceItemIn") || (resourceName.source == "ResourceItemOut"))
                    {
                        string sname = "";
                        string levelName = "";
                        string portName = "";
                        // ReadSwitcherRouterName splits destNodeName into device, level and port
                        // names. When it returns false, only a trace line is written and the grid
                        // keeps its previous binding.
                        if (Utils.ReadSwitcherRouterName(resourceName.destNodeName, ref sname, ref levelName, ref portName))
                        {
                            foreach (TopologyObject swr in Tables.switcherRouterDeviceList)
                            {
                                // A device matches when its name equals the parsed name and it
                                // either has no levels or has the parsed level. For a device with
                                // no levels, swr[levelName] is still indexed with whatever level
                                // was parsed.
                                if ((swr.Name == sname) && (swr.Levels.Count == 0 || swr.Levels.HasLevel(levelName)))
                                {
                                    // The matched level's resource device is kept in
                                    // currentResourceDevice, and the same indexer supplies the key
                                    // tables and item list below.
                                    currentResourceDevice = swr[levelName];
                                    if (resourceName.source == "ResourceItemIn")
                                    {
                                        // resIOSelectedInput records which half of the device is
                                        // shown for code that later acts on this grid.
                                        resIOSelectedInput = true;
                                        newTitleText = "Resource Input - " + sname;
                                        // The level is appended only when it is non-empty. For
                                        // example, device "SW1" with level "A" gives "Resource
                                        // Input - SW1 Level A", and with no level just "Resource
                                        // Input - SW1".
                                        if ((levelName != null) && (levelName != "")) newTitleText += " Level " + levelName;
                                        resIOGridView.primaryKeyHashTable = swr[levelName].pkInputs;
                                        resIOGridView.nameKeyHashTable = swr[levelName].nameInputsHash;
                                        resIOGridView.DataSource = swr[levelName]._resourceItemInList;
                                        // The reentry column is shown for inputs and hidden for
                                        // outputs, with no check of ColumnVisibilityOverride in
                                        // either branch.
                                        resIOGridView.ShowColumns(ResourceIOReentryColumn);
                                        resIOGridView.SelectPage(resIOGridView.CurrentPageIndex);

                                        if (showTable)
                                        {
                                            if (resIOGridView.AccessToTable)
                                            {
                                                TitleText = newTitleText;
                                                resourceTableTab.SelectedIndex = RESOURCEIO_TAB;
                                                currentGridView = resIOGridView;
                                                currentGridView.CurrentCell = null;
                                            }
                                        }
                                        else
                                        {
                                            currentGridView = resIOGridView;
                                        }
                                    }
                                    else
                                    {
                                        resIOSelectedInput = false;
                                        newTitleText = "Resource Output - " + sname;
                                        if ((levelName != null) && (levelName != "")) newTitleText += " Level " + levelName;
                                        resIOGridView.primaryKeyHashTable = swr[levelName].pkOutputs;
                                        resIOGridView.nameKeyHashTable = swr[levelName].nameOutputsHash;
                                        resIOGridView.DataSource = swr[levelName]._resourceItemOutList;
                                        resIOGridView.SelectPage(resIOGridView.CurrentPageIndex);
                                        resIOGridView.HideColumns(ResourceIOReentryColumn);

                                        if (showTable)
                                        {
                                            if (resIOGridView.AccessToTable)
                                            {
                                                TitleText = newTitleText;
                                                resourceTableTab.SelectedIndex = RESOURCEIO_TAB;
                                                currentGridView = resIOGridView;
                                                currentGridView.CurrentCell = null;
                                            }
                                        }
                                        else
                                        {
                                            currentGridView = resIOGridView;
                                        }
                                    }
                                    // Rows are cast to ResourceItemIO for change logic, so the
                                    // input and output lists must both hold that type.
                                    for (int i = 0; i < ((IList)(resIOGridView.DataSource)).Count; ++i)
                                    {
                                        resIOGridView_CellChangeLogic((ResourceItemIO)((IList)(resIOGridView.DataSource))[i], i);
                                        ResourceIOGridView_PassiveValidation(resIOGridView, i);
                                    }
                                    // This break leaves only the foreach, not the switch. Only the
                                    // first matching device is bound, and control continues to the
                                    // tree selection below.
                                    break;
                                }
                            }
                        }
                        else
                            Trace.Write("Unable to determine switcher/router device from the name: " + resourceName.destNodeName);
                    }
                    // Tree selection runs whether or not a device was found. When the source is
                    // anything but ResourceItemIn, the output key is built.
                    paintTree = true;
                    SelectAreaTabPage(sourceSignalsTabPage);
                    UnselectAllNodesForAllTreeViews(sourceSignalTree);
                    sourceSignalTree.UnselectAll();
                    if (resourceName.source == "ResourceItemIn")
                        nodeNameKey = NodeName.Generate("Inputs&Outputs", "ResourceItemIn", resourceName.destNodeName);
                    else
                        nodeNameKey = NodeName.Generate("Inputs&Outputs", "ResourceItemOut", resourceName.destNodeName);
                    // The node is looked up at the root of sourceSignalTree, not under a parent
                    // node as in the hardware cases.
                    _currentSelectedTreeNode = sourceSignalTree.Nodes[nodeNameKey];
                    sourceSignalTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.MULTI_TALLY_AREAS:
                case TableType.LEGACY_TALLY_AREAS: // Tally Areas
                    // The title is built before the lookup, so it names the area even when no area
                    // matches and the grid stays empty.
                    newTitleText = "Tally Area - " + parameter;
                    tableGridView = null;
                    tableGridView = tallyAreaGridView;
                    // The grid is unbound first and rebound only when the area exists. Unlike
                    // currentRCP, currentTallyArea keeps its previous value on a failed lookup.
                    tableGridView.DataSource = null;
                    tallyArea = null;
                    // Legacy and multi-control-room areas are looked up in separate collections,
                    // so the same name can resolve differently for the two types.
                    if (t == TableType.LEGACY_TALLY_AREAS)
                        tallyArea = Tables.GetLegacyTallyArea(parameter);
                    else if (t == TableType.MULTI_TALLY_AREAS)
                        tallyArea = Tables.GetMultiCRTallyArea(parameter);
                    if (tallyArea != null)
                    {
                        currentTallyArea = tallyArea;
                        tableGridView.DataSource = tallyArea._entryTable;
                        tableGridView.primaryKeyHashTable = tallyArea.pkTallyTypesHash;
                        tableGridView.nameKeyHashTable = tallyArea.nameTallyTypesHash;
                        // Legacy areas lock the primary column and block row adds and deletes, but
                        // make sure the two fixed entries exist. For example, an area holding only
                        // PGM gets a PST entry added and one tree refresh; an area with both gets
                        // neither.
                        if (t == TableType.LEGACY_TALLY_AREAS)
                        {
                            tableGridView.Columns[tableGridView.PrimaryColumnIndex].ReadOnly = true;
                            tableGridView.AllowUserToAddRows = false;
                            tableGridView.AllowUserToDeleteRows = false;
                            // make sure the PGM & PST entries exist
                            if (tallyArea.pkTallyTypesHash["PGM"] == null)
                            {
                                TallyAreaEntry ndn = new TallyAreaEntry("PGM", tallyArea);
                                // The new entry goes into the area's list and both of its key
                                // tables in one call, followed by a tree refresh so the new tally
                                // type appears in the tree list at once.
                                Tables.Add(tallyArea._entryTable,
                                            tallyArea.pkTallyTypesHash,
                                            tallyArea.nameTallyTypesHash,
                                            ndn);
                                UpdateTreeListTallyTypesForTallyArea(tallyArea);
                            }
                            if (tallyArea.pkTallyTypesHash["PST"] == null)
                            {
                                TallyAreaEntry prev = new TallyAreaEntry("PST", tallyArea);
                                Tables.Add(tallyArea._entryTable,
                                            tallyArea.pkTallyTypesHash,
                                            tallyArea.nameTallyTypesHash,
                                            prev);
                                UpdateTreeListTallyTypesForTallyArea(tallyArea);
                            }
                        }
                        else
                        {
                            // Multi-control-room areas reopen everything the legacy branch locked,
                            // so a switch between the two types on the same grid always resets
                            // these three settings.
                            tableGridView.Columns[tableGridView.PrimaryColumnIndex].ReadOnly = false;
                            tableGridView.AllowUserToAddRows = true;
                            tableGridView.AllowUserToDeleteRows = true;
                        }
                    }
                    tableGridView.SelectPage(tableGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (tableGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            // Tab 4 is shared by both kinds of tally area, and both use
                            // tallyAreaGridView through tableGridView.
                            resourceTableTab.SelectedIndex = 4;
                            currentGridView = tableGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = tableGridView;
                    }
                    
                    // Dynamic columns are rebuilt for the chosen area only; with no area found the
                    // grid stays empty.
                    if (tallyArea != null)
                        UpdateTallyAreaDynamicColumns(tableGridView, tallyArea);

                    // Row counts come from the area's _entryTable, which now includes any PGM or
                    // PST entry added above.
                    if (tallyArea != null)
                    {
                        for (int i = 0; i < tallyArea._entryTable.Count; ++i)
                            TallyAreaEntryGridView_PassiveValidation(tallyAreaGridView, i);
                    }
                    SelectAreaTabPage(layoutTabPage);
                    UnselectAllNodesForAllTreeViews(layoutTree);
                    layoutTree.UnselectAll();
                    nodeNameKey = NodeName.Generate("Layout", "TallyArea", parameter);
                    // The same "Layout"/"TallyArea" key is looked up under singleCRNode or
                    // multiCRNode, according to the table type.
                    if (t == TableType.LEGACY_TALLY_AREAS)
                        _currentSelectedTreeNode = layoutTree.Nodes["TallyNode"].Nodes["singleCRNode"].Nodes[nodeNameKey];
                    else
                        _currentSelectedTreeNode = layoutTree.Nodes["TallyNode"].Nodes["multiCRNode"].Nodes[nodeNameKey];
                    layoutTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.SINGLE_CR_TALLY_AREA_LIST: // Legacy Tally Areas List
                    // The list grid is given its parent tree node and a tree-update callback for
                    // the legacy list. The multi-room case below reassigns both, so the shared
                    // grid always reports to the branch it currently shows.
                    tallyAreasListGridView.ParentTreeListNode = layoutTree.Nodes["TallyNode"].Nodes["singleCRNode"];
                    tallyAreasListGridView.SetUpdatetreeListCallback(UpdateTreeListLegacyTallyAreaNames);
                    tallyAreasListGridView.DataSource = Tables.legacyTallyAreaList;
                    // The key tables are set after the data source here, the reverse of the order
                    // used in most other cases.
                    tallyAreasListGridView.primaryKeyHashTable = uniqueIDPKTables.legacyTallyAreas;
                    tallyAreasListGridView.nameKeyHashTable = namePKTables.legacyTallyAreas;
                    newTitleText = "Tally Areas - Single Control Room";
                    tallyAreasListGridView.SelectPage(tallyAreasListGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (tallyAreasListGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = TALLY_AREAS_TAB;
                            currentGridView = tallyAreasListGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = tallyAreasListGridView;
                    }
                    // Validation counts rows from the legacy list, matching the list just bound.
                    for (int i = 0; i < Tables.legacyTallyAreaList.Count; ++i)
                        TallyAreasListGridView_PassiveValidation(tallyAreasListGridView, i);
                    SelectAreaTabPage(layoutTabPage);
                    UnselectAllNodesForAllTreeViews(layoutTree);
                    layoutTree.UnselectAll();
                    _currentSelectedTreeNode = layoutTree.Nodes["TallyNode"].Nodes["singleCRNode"];
                    layoutTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.MULTI_CR_TALLY_AREA_LIST: // Multi CR Tally Areas List
                    // Same grid, tab and validation as the legacy list, but with the multi-room
                    // tree node, callback, list and key tables.
                    tallyAreasListGridView.ParentTreeListNode = layoutTree.Nodes["TallyNode"].Nodes["multiCRNode"];
                    tallyAreasListGridView.SetUpdatetreeListCallback(UpdateTreeListMultiCRTallyAreaNames);
                    tallyAreasListGridView.DataSource = Tables.multiCRTallyAreaList;
                    tallyAreasListGridView.primaryKeyHashTable = uniqueIDPKTables.newTallyAreas;
                    tallyAreasListGridView.nameKeyHashTable = namePKTables.newTallyAreas;
                    newTitleText = "Tally Areas - Multiple Control Rooms";
                    tallyAreasListGridView.SelectPage(tallyAreasListGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (tallyAreasListGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = TALLY_AREAS_TAB;
                            currentGridView = tallyAreasListGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = tallyAreasListGridView;
                    }
                    for (int i = 0; i < Tables.multiCRTallyAreaList.Count; ++i)
                        TallyAreasListGridView_PassiveValidation(tallyAreasListGridView, i);
                    SelectAreaTabPage(layoutTabPage);
                    UnselectAllNodesForAllTreeViews(layoutTree);
                    layoutTree.UnselectAll();
                    _currentSelectedTreeNode = layoutTree.Nodes["TallyNode"].Nodes["multiCRNode"];
                    layoutTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.MONITOR_WALLS: // Monitor Walls
                    // monitorWallGridView also serves RCP layouts and tally maps. Each of the
                    // three cases resets its parent node, callback, data source and key tables,
                    // all three use tab 6, and all validate with the monitor wall validator.
                    monitorWallGridView.ParentTreeListNode = layoutTree.Nodes["MonitorWallNode"];
                    monitorWallGridView.SetUpdatetreeListCallback(UpdateTreeListMonitorWalls);
                    monitorWallGridView.DataSource = Tables.monitorWallList;
                    monitorWallGridView.primaryKeyHashTable = uniqueIDPKTables.monitorWalls;
                    monitorWallGridView.nameKeyHashTable = namePKTables.monitorWalls;
                    newTitleText = "Monitor Walls";
                    monitorWallGridView.SelectPage(monitorWallGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (monitorWallGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 6;
                            currentGridView = monitorWallGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = monitorWallGridView;
                    }
                    for (int i = 0; i < Tables.monitorWallList.Count; ++i)
                        MonitorWallGridView_PassiveValidation(monitorWallGridView, i);
                    SelectAreaTabPage(layoutTabPage);
                    UnselectAllNodesForAllTreeViews(layoutTree);
                    layoutTree.UnselectAll();
                    _currentSelectedTreeNode = layoutTree.Nodes["MonitorWallNode"];
                    layoutTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.RCP_LAYOUTS: // RCP Layouts
                    // RCP layouts reuse the monitor wall grid, with the RCPNode branch and RCP
                    // layout key tables.
                    monitorWallGridView.ParentTreeListNode = layoutTree.Nodes["RCPNode"];
                    monitorWallGridView.SetUpdatetreeListCallback(UpdateTreeListRCPLayouts);
                    monitorWallGridView.DataSource = Tables.RCPLayoutList;
                    monitorWallGridView.primaryKeyHashTable = uniqueIDPKTables.RCPLayouts;
                    monitorWallGridView.nameKeyHashTable = namePKTables.RCPLayouts;
                    newTitleText = "Remote Control Panel Layouts";
                    monitorWallGridView.SelectPage(monitorWallGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (monitorWallGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 6;
                            currentGridView = monitorWallGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = monitorWallGridView;
                    }
                    for (int i = 0; i < Tables.RCPLayoutList.Count; ++i)
                        MonitorWallGridView_PassiveValidation(monitorWallGridView, i);
                    SelectAreaTabPage(layoutTabPage);
                    UnselectAllNodesForAllTreeViews(layoutTree);
                    layoutTree.UnselectAll();
                    _currentSelectedTreeNode = layoutTree.Nodes["RCPNode"];
                    layoutTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.TALLY_MAPS: // Tally Maps
                    // Tally maps reuse the monitor wall grid, with the tallyMapsNode branch and
                    // tally map key tables.
                    monitorWallGridView.ParentTreeListNode = layoutTree.Nodes["tallyMapsNode"];
                    monitorWallGridView.SetUpdatetreeListCallback(UpdateTreeListTallyMaps);
                    monitorWallGridView.DataSource = Tables.tallyMapList;
                    monitorWallGridView.primaryKeyHashTable = uniqueIDPKTables.tallyMaps;
                    monitorWallGridView.nameKeyHashTable = namePKTables.tallyMaps;
                    newTitleText = "Tally Maps";
                    monitorWallGridView.SelectPage(monitorWallGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (monitorWallGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 6;
                            currentGridView = monitorWallGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = monitorWallGridView;
                    }
                    for (int i = 0; i < Tables.tallyMapList.Count; ++i)
                        MonitorWallGridView_PassiveValidation(monitorWallGridView, i);
                    SelectAreaTabPage(layoutTabPage);
                    UnselectAllNodesForAllTreeViews(layoutTree);
                    layoutTree.UnselectAll();
                    _currentSelectedTreeNode = layoutTree.Nodes["tallyMapsNode"];
                    layoutTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.TALLY_MAP_INPUTS: // Tally Map Inputs
                    // The key is built first because it is needed for ParentTreeListNode before
                    // the map is looked up. An unknown name still gets its parent node set from
                    // this key.
                    nodeNameKey = NodeName.Generate("Layout", "TallyMapInputs", parameter);
                    paintTree = false;
                    tallyMapInputsGridView.UpdateTree = false;
                    tallyMapInputsGridView.ParentTreeListNode = layoutTree.Nodes["tallyMapsInputNode"].Nodes[nodeNameKey];
                    tallyMapInputsGridView.DataSource = null;
                    // currentTallyMap is set even when the lookup fails, so it becomes null. This
                    // case runs no change logic or validation on the inputs.
                    TallyMap tallyMap = Tables.GetTallyMap(parameter);
                    currentTallyMap = tallyMap;
                    tallyMapInputsGridView.SelectPage(tallyMapInputsGridView.CurrentPageIndex);
                    if (tallyMap != null)
                    {
                        tallyMapInputsGridView.primaryKeyHashTable = tallyMap.pkTallyMapHash;
                        tallyMapInputsGridView.nameKeyHashTable = tallyMap.nameTallyMapHash;
                        // The grid is bound to whatever list GetTallyMapInputs returns, with the
                        // map's own key tables.
                        tallyMapInputsGridView.DataSource = tallyMap.GetTallyMapInputs();
                        newTitleText = "Tally Map Inputs - " + parameter;
                    }
                    tallyMapInputsGridView.UpdateTree = true;
                    if (showTable)
                    {
                        if (tallyMapInputsGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = TALLY_MAP_INPUTS_TAB;
                            currentGridView = tallyMapInputsGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = tallyMapInputsGridView;
                    }
                    paintTree = true;
                    SelectAreaTabPage(layoutTabPage);
                    UnselectAllNodesForAllTreeViews(layoutTree);
                    layoutTree.UnselectAll();
                    _currentSelectedTreeNode = layoutTree.Nodes["tallyMapsInputNode"].Nodes[nodeNameKey];
                    layoutTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.UMD_EXPRESSIONS:  // UMD Control Expressions
                    // The three device expression tables (UMD, GPI, LED) share deviceExpGridView
                    // and tab 8. The RCP button name column is hidden for UMD and GPI and shown
                    // only for LED.
                    paintTree = false;
                    deviceExpGridView.primaryKeyHashTable = uniqueIDPKTables.umdControlExp;
                    deviceExpGridView.nameKeyHashTable = namePKTables.umdControlExp;
                    newTitleText = "UMD Control Expressions";
                    deviceExpGridView.HideColumns(deviceExpRCPButtonNameColumn);
                    deviceExpGridView.SetUpdatetreeListCallback(UpdateTreeListUMDExpressions);
                    deviceExpGridView.ParentTreeListNode = expressionTree.Nodes["umdControlNode"];
                    // The grid is bound to the unfiltered list, so every expression is shown and
                    // validated, including any that a filter would drop.
                    deviceExpGridView.DataSource = Tables.umdControlExpList.GetUnfilteredList();
                    deviceExpGridView.SelectPage(deviceExpGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (deviceExpGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 8;
                            currentGridView = deviceExpGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = deviceExpGridView;
                    }
                    // The count is read from this grid directly, since currentGridView is set to
                    // it only when access is granted or showTable is false.
                    for (int i = 0; i < ((IList)deviceExpGridView.DataSource).Count; ++i)
                    {
                        DeviceExpGridView_CellChangeLogic((StatusDeviceControlExpression)((IList)deviceExpGridView.DataSource)[i], i);
                        DeviceExpGridView_PassiveValidation(deviceExpGridView, i);
                    }
                    // Here paintTree is restored only after the change logic and validation loop;
                    // in the port and device cases it is restored before.
                    paintTree = true;
                    SelectAreaTabPage(expressionsTabPage);
                    UnselectAllNodesForAllTreeViews(expressionTree);
                    expressionTree.UnselectAll();
                    _currentSelectedTreeNode = expressionTree.Nodes["umdControlNode"];
                    expressionTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.GPI_EXPRESSIONS:  // GPI Control Expressions
                    paintTree = false;
                    // GPI expressions follow the UMD expression case, with GPI key tables,
                    // callback, tree node and list.
                    deviceExpGridView.primaryKeyHashTable = uniqueIDPKTables.gpiControlExp;
                    deviceExpGridView.nameKeyHashTable = namePKTables.gpiControlExp;
                    newTitleText = "GPI Control Expressions";
                    deviceExpGridView.HideColumns(deviceExpRCPButtonNameColumn);
                    deviceExpGridView.SetUpdatetreeListCallback(UpdateTreeListGPIExpressions);
                    deviceExpGridView.ParentTreeListNode = expressionTree.Nodes["gpiControlNode"];
                    deviceExpGridView.DataSource = Tables.gpiControlExpList.GetUnfilteredList();
                    deviceExpGridView.SelectPage(deviceExpGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (deviceExpGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 8;
                            currentGridView = deviceExpGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = deviceExpGridView;
                    }
                    for (int i = 0; i < ((IList)deviceExpGridView.DataSource).Count; ++i)
                    {
                        DeviceExpGridView_CellChangeLogic((StatusDeviceControlExpression)((IList)deviceExpGridView.DataSource)[i], i);
                        DeviceExpGridView_PassiveValidation(deviceExpGridView, i);
                    }
                    paintTree = true;
                    SelectAreaTabPage(expressionsTabPage);
                    UnselectAllNodesForAllTreeViews(expressionTree);
                    expressionTree.UnselectAll();
                    _currentSelectedTreeNode = expressionTree.Nodes["gpiControlNode"];
                    expressionTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.LED_EXPRESSIONS:  // LED Control Expressions
                    paintTree = false;
                    // LED expressions differ from the UMD and GPI cases only by showing the RCP
                    // button name column and by their own tables, callback and node.
                    deviceExpGridView.primaryKeyHashTable = uniqueIDPKTables.LEDControlExp;
                    deviceExpGridView.nameKeyHashTable = namePKTables.LEDControlExp;
                    newTitleText = "RCP LED Control Expressions";
                    deviceExpGridView.ShowColumns(deviceExpRCPButtonNameColumn);
                    deviceExpGridView.SetUpdatetreeListCallback(UpdateTreeListLEDExpressions);
                    deviceExpGridView.ParentTreeListNode = expressionTree.Nodes["LEDControlNode"];
                    deviceExpGridView.DataSource = Tables.LEDControlExpList.GetUnfilteredList();
                    deviceExpGridView.SelectPage(deviceExpGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (deviceExpGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 8;
                            currentGridView = deviceExpGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = deviceExpGridView;
                    }
                    for (int i = 0; i < ((IList)deviceExpGridView.DataSource).Count; ++i)
                    {
                        DeviceExpGridView_CellChangeLogic((StatusDeviceControlExpression)((IList)deviceExpGridView.DataSource)[i], i);
                        DeviceExpGridView_PassiveValidation(deviceExpGridView, i);
                    }
                    paintTree = true;
                    SelectAreaTabPage(expressionsTabPage);
                    UnselectAllNodesForAllTreeViews(expressionTree);
                    expressionTree.UnselectAll();
                    _currentSelectedTreeNode = expressionTree.Nodes["LEDControlNode"];
                    expressionTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.CROSSPOINT_EXPRESSIONS:  // Output Control Expressions
                    paintTree = false;
                    // Crosspoint expressions have their own grid and OUTPUT_CTRL_TAB, and cast
                    // rows to ControlExpression rather than StatusDeviceControlExpression.
                    outCtrlGridView.primaryKeyHashTable = uniqueIDPKTables.outputControlExp;
                    outCtrlGridView.nameKeyHashTable = namePKTables.outputControlExp;
                    newTitleText = "Crosspoint Control Expressions";
                    outCtrlGridView.DataSource = Tables.outputControlExpList.GetUnfilteredList();
                    outCtrlGridView.SelectPage(outCtrlGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (outCtrlGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = OUTPUT_CTRL_TAB;
                            currentGridView = outCtrlGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = outCtrlGridView;
                    }
                    for (int i = 0; i < ((IList)outCtrlGridView.DataSource).Count; ++i)
                    {
                        OutputCtrlGridView_CellChangeLogic((ControlExpression)((IList)outCtrlGridView.DataSource)[i], i);
                        OutputCtrlExpGridView_PassiveValidation(outCtrlGridView, i);
                    }
                    paintTree = true;
                    SelectAreaTabPage(expressionsTabPage);
                    UnselectAllNodesForAllTreeViews(expressionTree);
                    expressionTree.UnselectAll();
                    _currentSelectedTreeNode = expressionTree.Nodes["outputControlNode"];
                    expressionTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.GLOBAL_EXPRESSIONS: // Global Control Expressions
                    paintTree = false;
                    // A named table shows its name as the title; the empty name shows
                    // "Subroutines".
                    if (titlePanelsVisible)
                        newTitleText = parameter;
                    else
                        newTitleText = "Subroutines";
                    globalTable = Tables.GetExtendedGlobalTable(parameter);
                    // The unnamed table, shown under the Subroutines node itself, is made on first
                    // use (as the import makes it). When no other global table matches, the grid
                    // keeps its earlier data source and key tables.
                    if (globalTable == null && String.IsNullOrEmpty(parameter))
                        Tables.Add(Tables.extendedGlobalExpList, globalTable = new ExtendedGlobalTable(""));
                    if (globalTable != null)
                    {
                        // Every global table uses the same globalControlExp key tables, so names
                        // and IDs are checked across all global tables, not just the one shown.
                        globExpGridView.primaryKeyHashTable = uniqueIDPKTables.globalControlExp;
                        globExpGridView.nameKeyHashTable = namePKTables.globalControlExp;
                        globExpGridView.DataSource = globalTable.globalExpressionTableEntries.GetUnfilteredList();
                    }
                    globExpGridView.SelectPage(globExpGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (globExpGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = 9;
                            currentGridView = globExpGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = globExpGridView;
                    }
                    // The null check in the loop condition covers a grid that was never bound,
                    // since an unmatched named table does not bind it here.
                    for (int i = 0; globExpGridView.DataSource != null && i < ((IList)globExpGridView.DataSource).Count; ++i)
                    {
                        GlobalExpGridView_CellChangeLogic((GlobalExpression)((IList)globExpGridView.DataSource)[i], i);
                        GlobalExpGridView_PassiveValidation(globExpGridView, i);
                    }
                    paintTree = true;
                    SelectAreaTabPage(expressionsTabPage);
                    UnselectAllNodesForAllTreeViews(expressionTree);
                    expressionTree.UnselectAll();
                    // Named tables are root nodes of expressionTree keyed "globalControlNode:"
                    // plus the name. For example, "Cam" selects "globalControlNode:Cam".
                    if (titlePanelsVisible)
                        _currentSelectedTreeNode = expressionTree.Nodes["globalControlNode:" + parameter];
                    else
                        _currentSelectedTreeNode = expressionTree.Nodes["globalControlNode"];
                    expressionTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.GPI_INPUT_DEFINITIONS: // GPI Input Definitions
                    // The grid is unbound and the device cleared up front, so an unknown name
                    // leaves an empty grid and a null currentParallelInterfaceDevice.
                    paintTree = false;
                    GPIInputDefinitionGridView.UpdateTree = false;
                    GPIInputDefinitionGridView.DataSource = null;
                    curParallelInterfaceDevice = null;

                    // The name is tried first as a GPI output unit, whose interface unit supplies
                    // the definitions, and then as a control panel.
                    outputUnit = Tables.GetGPIOutputUnit(parameter);
                    if (outputUnit != null)
                    {
                        curParallelInterfaceDevice = outputUnit.InterfaceUnit;
                    }
                    else
                    {
                        CPanel controlPanel = Tables.GetControlPanel(parameter);
                        if (controlPanel != null)
                            curParallelInterfaceDevice = controlPanel.ControlPanel;
                        // The live display and colour select columns are hidden whenever the
                        // output unit lookup fails, even when no control panel matches either.
                        // Nothing in this case shows them again for an output unit.
                        if (!GPIInputDefinitionGridView.ColumnVisibilityOverride)
                        {
                            GPIInputDefinitionGridView.HideColumns(gpiInputLiveDispColumn,
                                                                   gpiInputColorSelectColumn);
                        }
                    }

                    currentParallelInterfaceDevice = curParallelInterfaceDevice;
                    if (curParallelInterfaceDevice != null)
                    {
                        // Key tables and the definition list all come from the resolved device, so
                        // the grid edits that device's GPI input definitions.
                        GPIInputDefinitionGridView.primaryKeyHashTable = curParallelInterfaceDevice.GetGPIInputDefHash();
                        GPIInputDefinitionGridView.nameKeyHashTable = curParallelInterfaceDevice.GetGPIInputDefNameHash();
                        GPIInputDefinitionGridView.DataSource = curParallelInterfaceDevice.GPIInputDefTable;
                        newTitleText = "GPI Input Definitions - " + parameter;
                    }
                    GPIInputDefinitionGridView.UpdateTree = true;
                    // Here the page is reselected after tree updates are turned back on, unlike
                    // the cases that page before binding.
                    GPIInputDefinitionGridView.SelectPage(GPIInputDefinitionGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (GPIInputDefinitionGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = GPI_INPUT_DEFINITION_TAB;
                            currentGridView = GPIInputDefinitionGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = GPIInputDefinitionGridView;
                    }
                    paintTree = true;
                    // Guarded because the grid stays unbound when neither lookup finds a device.
                    if (GPIInputDefinitionGridView.DataSource != null)
                    {
                        for (int i = 0; i < ((IList)GPIInputDefinitionGridView.DataSource).Count; ++i)
                            GPIInputDefnGridView_PassiveValidation(GPIInputDefinitionGridView, i);
                    }
                    SelectAreaTabPage(GPIsTabPage);
                    UnselectAllNodesForAllTreeViews(GPIInputTree);
                    GPIInputTree.UnselectAll();
                    // GPI input nodes sit under GPIInNode, keyed "ParallelInputs"/"GPI" plus the
                    // parameter.
                    nodeNameKey = NodeName.Generate("ParallelInputs", "GPI", parameter);
                    _currentSelectedTreeNode = GPIInputTree.Nodes["GPIInNode"].Nodes[nodeNameKey];
                    GPIInputTree.SelectNode(_currentSelectedTreeNode);
                    break;

                case TableType.RCP_MACROS: // RCP macro Definition Tables    
                    paintTree = false;
                    macroEditorGridView.UpdateTree = false;
                    macroEditorGridView.DataSource = null;
                    // The group's assigned macros are bound only when the group exists; otherwise
                    // the grid stays unbound and the title empty.
                    rcpButtonGroup = Tables.GetRCPButtonGroup(parameter);
                    if (rcpButtonGroup != null)
                    {
                        macroEditorGridView.primaryKeyHashTable = rcpButtonGroup.GetAssignedMacroHash();
                        macroEditorGridView.nameKeyHashTable = rcpButtonGroup.GetAssignedMacroNameHash();
                        macroEditorGridView.DataSource = rcpButtonGroup.GetAssignedMacroList();
                        newTitleText = "RCP Macro Definitions - " + parameter;
                    }
                    // The parent node is the group properties branch itself, set whether or not
                    // the group was found.
                    macroEditorGridView.ParentTreeListNode = layoutTree.Nodes["RCPGroupPropNode"];
                    macroEditorGridView.UpdateTree = true;
                    macroEditorGridView.SelectPage(macroEditorGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (macroEditorGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = MACRO_EDITOR_TAB;
                            currentGridView = macroEditorGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = macroEditorGridView;
                    }
                    paintTree = true;
                    if (macroEditorGridView.DataSource != null)
                    {
                        // Each assigned macro row is passed through passive validation. This case
                        // runs no change logic.
                        for (int i = 0; i < ((IList)macroEditorGridView.DataSource).Count; ++i)
                        {
                            RCPMacroDefinition rcpMacroDefinition = (RCPMacroDefinition)((IList)macroEditorGridView.DataSource)[i];
                            RCPMacroDefnGridView_PassiveValidation(macroEditorGridView, i);
                        }
                    }
                    SelectAreaTabPage(layoutTabPage);
                    UnselectAllNodesForAllTreeViews(layoutTree);
                    layoutTree.UnselectAll();
                    nodeNameKey = NodeName.Generate("Layout", "RCPButtonGroupProperties", parameter);
                    _currentSelectedTreeNode = layoutTree.Nodes["RCPGroupPropNode"].Nodes[nodeNameKey];
                    layoutTree.SelectNode(_currentSelectedTreeNode);
                    break;


                case TableType.RCP_BUTTON_GROUPS: // Button Groups

                    paintTree = false;
                    // Only key tables, title, tab and tree change here; the grid's data source is
                    // left as it was, and no rows are validated.
                    RCPButtonGroupsGridView.primaryKeyHashTable = uniqueIDPKTables.RCPButtonGroups;
                    RCPButtonGroupsGridView.nameKeyHashTable = namePKTables.RCPButtonGroups;
                    newTitleText = "RCP Button Groups";
                    RCPButtonGroupsGridView.SelectPage(RCPButtonGroupsGridView.CurrentPageIndex);
                    if (showTable)
                    {
                        if (RCPButtonGroupsGridView.AccessToTable)
                        {
                            TitleText = newTitleText;
                            resourceTableTab.SelectedIndex = RCP_BUTTON_GROUPS_TAB;
                            currentGridView = RCPButtonGroupsGridView;
                            currentGridView.CurrentCell = null;
                        }
                    }
                    else
                    {
                        currentGridView = RCPButtonGroupsGridView;
                    }
                    paintTree = true;
                    SelectAreaTabPage(layoutTabPage);
                    UnselectAllNodesForAllTreeViews(layoutTree);
                    layoutTree.UnselectAll();
                    _currentSelectedTreeNode = layoutTree.Nodes["RCPGroupsNode"];
                    layoutTree.SelectNode(_currentSelectedTreeNode);
                    break;

                // The three layout views are handed the parameter and do their own setup. Nothing
                // else in this switch touches the grid, title or tree for them.
                case TableType.MONITOR_WALL_LAYOUT:
                    ShowMonitorWallLayout(parameter);
                    break;

                case TableType.RCP_PANEL_LAYOUT:
                    ShowRCPLayout(parameter);
                    break;

                case TableType.TALLY_MAPS_LAYOUT:
                    ShowTallyMapLayout(parameter);
                    break;

            }

            // Page status is shown one-based: a CurrentPageIndex of 2 with a PageCount of 5
            // reports page 3 of 5. The button is only disabled here; the other branch passes true
            // to ShowGridViewPageStatus instead. Because currentGridView can survive from an
            // earlier call, this also runs for TableType values that have no case in the switch.
            if (currentGridView != null)
                ShowGridViewPageStatus(currentGridView.CurrentPageIndex + 1, currentGridView.PageCount, true);
            else
                moreColumnsButton.Enabled = false;
        }
    }
}
