using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Tree builders for the hardware, displays, GPI, I/O and layout trees, the switcher/router
    /// dynamic columns, and the live GPI/UMD status shown in the trees and grids. Every builder may
    /// be called from any thread: off the UI thread it posts itself to the UI thread and returns.
    /// </summary>
    public partial class frmTallySystem : Form
    {
        #region Tree helpers

        /// <summary>
        /// A child node to show: its key (NodeName) and its text.
        /// </summary>
        private static KeyValuePair<string, string> ChildNode(string tree, string source, string name, string text)
        {
            return new KeyValuePair<string, string>(NodeName.Generate(tree, source, name), text);
        }

        /// <summary>
        /// Brings the children of parent in line with wanted (key and text of each child), in its
        /// order: children with other keys are removed, missing ones are inserted at their place,
        /// moved ones are put back in order and texts follow renames. A key wanted twice gets one
        /// node. New children are registered as header nodes when header is set. Painting is held
        /// off meanwhile.
        /// </summary>
        private void SyncChildNodes(MultiselectTreeView tree, TreeNode parent, List<KeyValuePair<string, string>> wanted, bool header)
        {
            DateTime startTime = DateTime.Now;
            paintTree = false;

            HashSet<string> keys = new HashSet<string>();
            foreach (KeyValuePair<string, string> w in wanted)
                keys.Add(w.Key);

            // Remove any nodes that don't match existing entries
            for (int i = 0; i < parent.Nodes.Count; i++)
            {
                if (!keys.Contains(parent.Nodes[i].Name))
                {
                    RemoveNodeAndHeaders(tree, parent.Nodes[i]);
                    i--;
                }
            }

            // Insert missing nodes and restore the order of the list
            HashSet<string> placed = new HashSet<string>();
            int pos = 0;
            foreach (KeyValuePair<string, string> w in wanted)
            {
                if (!placed.Add(w.Key))
                    continue;
                TreeNode node = (pos < parent.Nodes.Count && parent.Nodes[pos].Name == w.Key) ? parent.Nodes[pos] : null;
                if (node == null)
                {
                    TreeNode[] found = parent.Nodes.Find(w.Key, false);
                    if (found.Length > 0)
                    {
                        node = found[0];
                        node.Remove();
                        parent.Nodes.Insert(pos, node);
                    }
                    else
                    {
                        node = parent.Nodes.Insert(pos, w.Key, w.Value);
                        if (header)
                            tree.AddHeaderNode(node);
                    }
                }
                if (node.Text != w.Value)
                    node.Text = w.Value;
                pos++;
            }

            paintTree = true;
            Trace.Write("frmTallySystem.SyncChildNodes " + parent.Name + ": Execution time is " + (DateTime.Now - startTime).TotalMilliseconds + "ms");
        }

        /// <summary>
        /// Removes the node from its tree, after taking it and its descendants off the header list.
        /// </summary>
        private static void RemoveNodeAndHeaders(MultiselectTreeView tree, TreeNode node)
        {
            foreach (TreeNode child in node.Nodes)
                RemoveHeaderNodes(tree, child);
            tree.RemoveHeaderNode(node);
            node.Remove();
        }

        private static void RemoveHeaderNodes(MultiselectTreeView tree, TreeNode node)
        {
            foreach (TreeNode child in node.Nodes)
                RemoveHeaderNodes(tree, child);
            tree.RemoveHeaderNode(node);
        }

        /// <summary>
        /// Clears the node selection of every tree except keep (null clears them all).
        /// </summary>
        public void UnselectAllNodesForAllTreeViews(MultiselectTreeView keep)
        {
            foreach (MultiselectTreeView tree in treeViewList)
            {
                if (tree != keep)
                    tree.UnselectAll();
            }
        }

        #endregion

        #region Hardware and displays trees

        /// <summary>
        /// The TSI nodes under "Tally System Interface Units", one per named TSI.
        /// </summary>
        public void UpdateTreeListTSINames()
        {
            if (TSIGridView.UpdateTree)
            {
                if (!InvokeRequired)
                {
                    List<KeyValuePair<string, string>> wanted = new List<KeyValuePair<string, string>>();
                    foreach (TSISystem tsi in TSISystemList.tsiSystemList)
                    {
                        if (!string.IsNullOrEmpty(tsi.Name))
                            wanted.Add(ChildNode("Hardware", "TSISystem", tsi.Name, tsi.Name));
                    }
                    SyncChildNodes(hardwareTree, hardwareTree.Nodes["TSISystemsNode"], wanted, false);
                }
                else
                    BeginInvoke(new MethodInvoker(UpdateTreeListTSINames));
            }
        }

        /// <summary>
        /// The port nodes of one port list, under its node of "Comm Port Setup". They are dragged
        /// as PortsSWR, PortsRTR, PortsUMD, PortsCPanel (control panel ports) or PortsGPI. The list
        /// of all ports has no node of its own; it refreshes the four.
        /// </summary>
        public void UpdateTreeListPortNames(BindingList<PortDevice> portList)
        {
            if (portDeviceGridView.UpdateTree)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new UpdatePortNameDelegate(UpdateTreeListPortNames), portList);
                    return;
                }
                if (portList == PortDeviceList.allPortDeviceList)
                {
                    UpdateTreeListAllPortNames();
                    return;
                }

                string nodeName, source;
                if (portList == PortDeviceList.swrPortDeviceList) { nodeName = "swrPorts"; source = "PortsSWR"; }
                else if (portList == PortDeviceList.rtrPortDeviceList) { nodeName = "rtrPorts"; source = "PortsRTR"; }
                else if (portList == PortDeviceList.umdPortDeviceList) { nodeName = "umdPorts"; source = "PortsUMD"; }
                else if (portList == PortDeviceList.gpiPortDeviceList) { nodeName = "gpiPorts"; source = "PortsGPI"; }
                else return;

                List<KeyValuePair<string, string>> wanted = new List<KeyValuePair<string, string>>();
                foreach (PortDevice port in portList)
                {
                    if (!string.IsNullOrEmpty(port.Name))
                        wanted.Add(ChildNode("Hardware", (port.Type == PortDeviceType.RCP) ? "PortsCPanel" : source, port.Name, port.Name));
                }
                SyncChildNodes(hardwareTree, hardwareTree.Nodes["PortsNode"].Nodes[nodeName], wanted, false);
            }
        }

        public void UpdateTreeListAllPortNames()
        {
            UpdateTreeListPortNames(PortDeviceList.swrPortDeviceList);
            UpdateTreeListPortNames(PortDeviceList.rtrPortDeviceList);
            UpdateTreeListPortNames(PortDeviceList.umdPortDeviceList);
            UpdateTreeListPortNames(PortDeviceList.gpiPortDeviceList);
        }

        /// <summary>
        /// The UMD nodes under "Display Devices (UMDs)", in table order. A node is keyed by the
        /// UMD's unique ID (port/serial/section), which is what a dragged UMD is looked up by, and
        /// shows its name.
        /// </summary>
        public void UpdateTreeListUMDNames()
        {
            if (UMDGridView.UpdateTree)
            {
                if (!InvokeRequired)
                {
                    List<KeyValuePair<string, string>> wanted = new List<KeyValuePair<string, string>>();
                    foreach (UMDDevice umd in Tables.umdDeviceList)
                    {
                        if (!string.IsNullOrEmpty(umd.Name))
                            wanted.Add(ChildNode("Displays", "UMD", umd.UniqueID, umd.Name));
                    }
                    SyncChildNodes(displaysTree, displaysTree.Nodes["UMDNode"], wanted, false);
                }
                else
                    BeginInvoke(new MethodInvoker(UpdateTreeListUMDNames));
            }
        }

        #endregion

        #region GPI tree: parallel interface devices

        /// <summary>
        /// The device nodes of all four groups under "Parallel Interface Devices", then the GPI
        /// input and output units that follow the devices (after a load or a device edit).
        /// </summary>
        public void UpdateTreeListInterfaceDeviceNames()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(UpdateTreeListInterfaceDeviceNames));
            else
            {
                UpdateTreeList4211InterfaceDevice();
                UpdateInterfaceDeviceNodes("device4212", Tables.interfaceDevice4212List, "Parallel4212Device");
                UpdateTreeListRCPInterfaceDevice();
                UpdateInterfaceDeviceNodes("deviceVGPI", Tables.interfaceDeviceVGPIList, "VirtualGPIDevice");
                RekeyDeviceUnits(Tables.gpiOutList);
                RekeyDeviceUnits(Tables.controlPanelList);
                UpdateTreeListGPIInputUnits();
                UpdateTreeListGPIOutputUnits();
            }
        }

        /// <summary>
        /// GPI output units and control panels are named after their device, so a device renamed
        /// in its table moves its unit to the new name in the unit table's key tables.
        /// </summary>
        private static void RekeyDeviceUnits(IList units)
        {
            Tables.KeyHTStruct keys = Tables.GetAssociatedHashTable(units);
            keys.PrimaryKey.Clear();
            keys.Name.Clear();
            foreach (ITableEntry unit in units)
            {
                if (string.IsNullOrEmpty(unit.PrimaryKey))
                    continue;
                keys.PrimaryKey[unit.PrimaryKey] = unit;
                keys.Name[unit.PrimaryName] = new Tables.NameKey { Name = unit.PrimaryName, Entry = unit };
            }
        }

        public void UpdateTreeList4211InterfaceDevice()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(UpdateTreeList4211InterfaceDevice));
            else
                UpdateInterfaceDeviceNodes("device4211", Tables.interfaceDevice4211List, "Parallel4211Device");
        }

        /// <summary>
        /// The remote control panel nodes; they are dragged as RCPDevice onto the RCP layout.
        /// </summary>
        public void UpdateTreeListRCPInterfaceDevice()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(UpdateTreeListRCPInterfaceDevice));
            else
                UpdateInterfaceDeviceNodes("deviceRCP", Tables.interfaceDeviceRCPList, "RCPDevice");
        }

        private void UpdateInterfaceDeviceNodes(string groupNode, IEnumerable devices, string source)
        {
            if (ParallelDeviceGridView.UpdateTree)
            {
                List<KeyValuePair<string, string>> wanted = new List<KeyValuePair<string, string>>();
                foreach (ParallelInterfaceDevice device in devices)
                {
                    if (!string.IsNullOrEmpty(device.Name))
                        wanted.Add(ChildNode("ParallelInputs", source, device.Name, device.Name));
                }
                SyncChildNodes(GPIInputTree, GPIInputTree.Nodes["parallelDevices"].Nodes[groupNode], wanted, false);
            }
        }

        #endregion

        #region Layout tree: monitor walls, RCP layouts, tally maps

        public void UpdateTreeListMonitorWalls()
        {
            if (monitorWallGridView.UpdateTree)
            {
                if (!InvokeRequired)
                    SyncChildNodes(layoutTree, layoutTree.Nodes["MonitorWallNode"], LayoutNodes(Tables.monitorWallList, "MonitorWall"), false);
                else
                    BeginInvoke(new MethodInvoker(UpdateTreeListMonitorWalls));
            }
        }

        public void UpdateTreeListRCPLayouts()
        {
            if (monitorWallGridView.UpdateTree)
            {
                if (!InvokeRequired)
                    SyncChildNodes(layoutTree, layoutTree.Nodes["RCPNode"], LayoutNodes(Tables.RCPLayoutList, "RCPLayout"), false);
                else
                    BeginInvoke(new MethodInvoker(UpdateTreeListRCPLayouts));
            }
        }

        /// <summary>
        /// One node per tally map under "Tally Maps" and one under "Tally Map Inputs". The latter
        /// are header nodes keyed TallyMapInputs/map name, filled with the map's inputs by
        /// UpdateTreeListTallyMapInputs (so a renamed map gets its inputs back).
        /// </summary>
        public void UpdateTreeListTallyMaps()
        {
            if (monitorWallGridView.UpdateTree)
            {
                if (!InvokeRequired)
                {
                    SyncChildNodes(layoutTree, layoutTree.Nodes["tallyMapsNode"], LayoutNodes(Tables.tallyMapList, "TallyMap"), false);
                    SyncChildNodes(layoutTree, layoutTree.Nodes["tallyMapsInputNode"], LayoutNodes(Tables.tallyMapList, "TallyMapInputs"), true);
                    foreach (TallyMap map in Tables.tallyMapList)
                        UpdateTreeListTallyMapInputs(map);
                }
                else
                    BeginInvoke(new MethodInvoker(UpdateTreeListTallyMaps));
            }
        }

        private static List<KeyValuePair<string, string>> LayoutNodes(IEnumerable entries, string source)
        {
            List<KeyValuePair<string, string>> wanted = new List<KeyValuePair<string, string>>();
            foreach (TableEntry entry in entries)
            {
                if (!string.IsNullOrEmpty(entry.Name))
                    wanted.Add(ChildNode("Layout", source, entry.Name, entry.Name));
            }
            return wanted;
        }

        #endregion

        #region I/O tree and dynamic columns of switchers and routers

        /// <summary>
        /// The switchers and routers with their levels, in the order the I/O tree lists them: a
        /// router gives one entry per level (or one with a null level when it has none); a
        /// switcher gives one with a null level. Unnamed devices, and the DA device while DA
        /// devices are filtered, are left out.
        /// </summary>
        private static List<KeyValuePair<TopologyObject, string>> SwitcherRouterLevels()
        {
            List<KeyValuePair<TopologyObject, string>> levels = new List<KeyValuePair<TopologyObject, string>>();
            foreach (TopologyObject device in Tables.switcherRouterDeviceList)
            {
                if (string.IsNullOrEmpty(device.Name))
                    continue;
                if (device.GetDeviceType() == PortDeviceType.ROUTER)
                {
                    if (Config.FilterDADevice && device.Name == Session.DADeviceName)
                        continue;
                    if (device.Levels.Count > 0)
                    {
                        foreach (string level in device.Levels.GetLevels())
                            levels.Add(new KeyValuePair<TopologyObject, string>(device, level));
                        continue;
                    }
                }
                levels.Add(new KeyValuePair<TopologyObject, string>(device, null));
            }
            return levels;
        }

        /// <summary>
        /// The "X - Input Names" / "X - Output Names" node pairs after "Destination Definitions":
        /// one pair per switcher and per router level, in device order. Pairs of devices or levels
        /// that are gone are removed; new ones are built by AddResourceInputOutputNode.
        /// </summary>
        public void UpdateResourceInOutTree()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(UpdateResourceInOutTree));
                return;
            }

            DateTime startTime = DateTime.Now;
            paintTree = false;

            List<KeyValuePair<TopologyObject, string>> pairs = SwitcherRouterLevels();
            HashSet<string> keys = new HashSet<string>();
            foreach (KeyValuePair<TopologyObject, string> pair in pairs)
            {
                keys.Add(IONodeKey("ResourceItemIn", pair.Key, pair.Value));
                keys.Add(IONodeKey("ResourceItemOut", pair.Key, pair.Value));
            }

            int first = sourceSignalTree.Nodes["DestinationsNode"].Index + 1;
            for (int i = first; i < sourceSignalTree.Nodes.Count; i++)
            {
                if (!keys.Contains(sourceSignalTree.Nodes[i].Name))
                {
                    RemoveNodeAndHeaders(sourceSignalTree, sourceSignalTree.Nodes[i]);
                    i--;
                }
            }

            HashSet<string> placed = new HashSet<string>();
            int index = first;
            foreach (KeyValuePair<TopologyObject, string> pair in pairs)
            {
                string inKey = IONodeKey("ResourceItemIn", pair.Key, pair.Value);
                if (!placed.Add(inKey))
                    continue;
                if (index >= sourceSignalTree.Nodes.Count || sourceSignalTree.Nodes[index].Name != inKey)
                {
                    // A pair found elsewhere (the device order changed) is built again at its place.
                    foreach (string key in new string[] { inKey, IONodeKey("ResourceItemOut", pair.Key, pair.Value) })
                    {
                        foreach (TreeNode node in sourceSignalTree.Nodes.Find(key, false))
                            RemoveNodeAndHeaders(sourceSignalTree, node);
                    }
                    AddResourceInputOutputNode(pair.Key, pair.Value, index);
                }
                index += 2;
            }

            paintTree = true;
            Trace.Write("frmTallySystem.UpdateResourceInOutTree: Execution time is " + (DateTime.Now - startTime).TotalMilliseconds + "ms");
        }

        private static string IONodeKey(string source, TopologyObject device, string level)
        {
            return NodeName.Generate("Inputs&Outputs", source, Utils.MakeSwitcherRouterName(device.Name, level, "", false));
        }

        /// <summary>
        /// One dynamic column group in the signal or source grid per switcher and per router level
        /// (target "device" or "device[level]"); groups whose device or level is gone are removed.
        /// Runs synchronously on the UI thread, since a session load writes into the columns next.
        /// </summary>
        public void UpdateSwitcherRouterDynamicColumns(GridType g)
        {
            if (InvokeRequired)
            {
                Invoke(new AddSwrRtrColumnsDelegate(UpdateSwitcherRouterDynamicColumns), g);
                return;
            }

            DynamicTableGridView tgv = GetGridView(g);
            List<string> targets = new List<string>();
            foreach (KeyValuePair<TopologyObject, string> pair in SwitcherRouterLevels())
                targets.Add(Utils.MakeSwitcherRouterName(pair.Key.Name, pair.Value, "", false));

            List<string> stale = new List<string>();
            foreach (DynamicColumnInfo info in tgv.dynamicColumnList)
            {
                if (!targets.Contains(info.Target) && !stale.Contains(info.Target))
                    stale.Add(info.Target);
            }
            foreach (string target in stale)
            {
                while (tgv.FindDynamicColumnTarget(target) != null)
                    RemoveSwitcherRouterDynamicColumn(tgv, target);
            }

            foreach (string target in targets)
                tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, target);
        }

        #endregion

        #region Live status from the TSIs

        /// <summary>
        /// The colour a lit GPI lamp is drawn in ("Red" when none is given, as in the grids).
        /// </summary>
        private static Color LiveStatusColor(string color)
        {
            switch (color)
            {
                case "Green": return Color.LimeGreen;
                case "Amber": return Color.Orange;
                default: return Color.Red;
            }
        }

        /// <summary>
        /// Lights a node in the live colour or clears it. A selected node keeps the selection
        /// colour.
        /// </summary>
        private static void SetLiveNodeColor(MultiselectTreeView tree, TreeNode node, bool isOn, string color)
        {
            if (!tree.NodeIsSelected(node))
                node.BackColor = isOn ? LiveStatusColor(color) : Color.Empty;
        }

        /// <summary>
        /// The port number a TSI gives a port in its messages (TSCTables.PortIndexList of the
        /// COM port, or of index 1 for a port without one), or -1.
        /// </summary>
        private static int ProtocolPortIndex(PortDevice port)
        {
            int i = (port.PrimaryPortIdx >= 0) ? port.PrimaryPortIdx : 1;
            return (i < TSCTables.PortIndexList.Length) ? TSCTables.PortIndexList[i] : -1;
        }

        /// <summary>
        /// A GPI input of a TSI changed (GR message). The TSI is found by its interface ID and the
        /// unit by the port index; the address is the hexadecimal, zero-based input address on
        /// the port (the input node's address less the port's GPI base address). The input node is
        /// lit and the named input's live display column set.
        /// </summary>
        public void SetGPIInputStatusInTreeView(string tsiID, int portIdx, string inputAddress, bool active)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => SetGPIInputStatusInTreeView(tsiID, portIdx, inputAddress, active)));
                return;
            }

            int address;
            TSISystem tsi = TSISystemList.GetTSISystemFromID(tsiID);
            if (tsi == null || !int.TryParse(inputAddress, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out address))
                return;

            foreach (TreeNode unitNode in GPIInputTree.Nodes["GPIInNode"].Nodes)
            {
                ParallelInterfaceDevice device = unitNode.Tag as ParallelInterfaceDevice;
                if (device == null || device.Port == null || device.Port.TSISystem != tsi || ProtocolPortIndex(device.Port) != portIdx)
                    continue;
                int baseAddress = Utils.IsNumeric(device.Port.GPIBaseAddress) ? Convert.ToInt32(device.Port.GPIBaseAddress) : 0;
                foreach (TreeNode inputNode in unitNode.Nodes)
                {
                    // The input node's Tag is its physical address, as is a named input's Address.
                    if (!(inputNode.Tag is int) || (int)inputNode.Tag - baseAddress != address)
                        continue;
                    string color = null;
                    foreach (GPIInputDefinition definition in device.GPIInputDefTable)
                    {
                        if (definition.Address == inputNode.Tag.ToString())
                        {
                            color = definition.SelectedColor;
                            definition.TriggerLiveUpdate = new LiveStatus(active, color);
                        }
                    }
                    SetLiveNodeColor(GPIInputTree, inputNode, active, color);
                }
            }
            GPIInputDefinitionGridView.Invalidate();
        }

        /// <summary>
        /// A GPI output or control panel LED changed (SR message): its node under the unit or
        /// panel node is lit in the output's colour or cleared. Units and panels have unique
        /// names, so tsiID and portIdx are not needed to find it.
        /// </summary>
        public void SetGPIOutputStatusInTreeView(string tsiID, string unitName, int portIdx, string outputName, string color, bool isOn)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => SetGPIOutputStatusInTreeView(tsiID, unitName, portIdx, outputName, color, isOn)));
                return;
            }

            foreach (TreeNode unitNode in GPIInputTree.Nodes["GPIOutNode"].Nodes)
            {
                if (unitNode.Text != unitName)
                    continue;
                foreach (TreeNode outputNode in unitNode.Nodes)
                {
                    if (outputNode.Text == outputName)
                        SetLiveNodeColor(GPIInputTree, outputNode, isOn, color);
                }
            }
        }

        public void ResetGPIInputStatusInTreeList()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(ResetGPIInputStatusInTreeList));
            else
                ClearLiveNodeColors(GPIInputTree.Nodes["GPIInNode"]);
        }

        public void ResetGPIOutputStatusInTreeList()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(ResetGPIOutputStatusInTreeList));
            else
                ClearLiveNodeColors(GPIInputTree.Nodes["GPIOutNode"]);
        }

        /// <summary>
        /// Clears the live colour of the input or output nodes under every unit node of group.
        /// </summary>
        private void ClearLiveNodeColors(TreeNode group)
        {
            foreach (TreeNode unitNode in group.Nodes)
            {
                foreach (TreeNode node in unitNode.Nodes)
                    SetLiveNodeColor(GPIInputTree, node, false, null);
            }
        }

        /// <summary>
        /// Turns off the live display of every GPI output and control panel LED.
        /// </summary>
        public void ResetGPIOutputStatus()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ResetGPIOutputStatus));
                return;
            }
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                foreach (GPIOutput output in unit.GPIOutput)
                    output.LiveDisplay = new LiveStatus(false);
            }
            foreach (CPanel panel in Tables.controlPanelList)
            {
                foreach (CPanelLED led in panel.PanelLEDs)
                    led.LiveDisplay = new LiveStatus(false);
            }
            GPIOutGridView.Invalidate();
        }

        /// <summary>
        /// Forgets the text each UMD last reported, in the grid and on the monitor walls.
        /// </summary>
        public void ResetUMDLiveDisplayStatus()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ResetUMDLiveDisplayStatus));
                return;
            }
            foreach (UMDDevice umd in Tables.umdDeviceList)
                umd.LiveDisplayContent = null;
            UMDGridView.Invalidate();
            foreach (MonitorWall wall in Tables.monitorWallList)
            {
                foreach (LayoutObject lo in wall.Layout.GridObjects)
                {
                    DisplayObject display = lo as DisplayObject;
                    Quad16x9Object quad = lo as Quad16x9Object;
                    if (display != null)
                        display.Section1Text = display.Section2Text = display.Section3Text = null;
                    for (int slot = 1; quad != null && slot <= quad.TotalObjects; slot++)
                        quad.SetSectionText(slot, null);
                }
            }
            MonitorWallLayoutGridInvalidate();
        }

        /// <summary>
        /// Turns off the live display column of the named GPI inputs of every interface device.
        /// </summary>
        public void ResetGPILiveDisplayColumn()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ResetGPILiveDisplayColumn));
                return;
            }
            foreach (IEnumerable devices in new IEnumerable[] { Tables.interfaceDevice4211List, Tables.interfaceDevice4212List, Tables.interfaceDeviceRCPList, Tables.interfaceDeviceVGPIList })
            {
                foreach (ParallelInterfaceDevice device in devices)
                {
                    foreach (GPIInputDefinition definition in device.GPIInputDefTable)
                        definition.TriggerLiveUpdate = new LiveStatus(false);
                }
            }
            GPIInputDefinitionGridView.Invalidate();
        }

        #endregion
    }
}
