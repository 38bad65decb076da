/*
 * Keeps several form tree views in step with the application's tables: the GPI input nodes under
 * an interface unit, GPI output and control panel LED nodes, input definitions, extended global
 * expression tables and their expressions, tally areas with their tally types and destinations,
 * and the icons and text of switcher and router I/O nodes. Most methods check InvokeRequired
 * first. When called off the UI thread they re-queue themselves with BeginInvoke and return, so
 * the tree is touched only on the UI thread and the caller never waits. Most follow one sync
 * pattern: remove child nodes whose text or key no longer matches the data, then insert or append
 * missing ones at the data's index, and some also trim the surplus. The shared paintTree flag is
 * cleared around several rebuilds and set again afterwards, and most runs end by writing their
 * elapsed milliseconds to Trace. UpdateTallyAreaTree calls the legacy and multi-CR area updates,
 * which in turn call the tally type update for each named area.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// Rebuilds the children of one GPI unit node from scratch. It resolves the node's Text to
        /// a parallel interface device, clears the children and adds one child per address from
        /// MinAddressRange to MaxAddressRange. Each child is labelled with its logical number, an
        /// optional input name and a one-based input number. A node text that matches no table
        /// leaves the tree unchanged, and a null node only produces the timing trace.
        /// </summary>
        private void UpdateTreeListGPIInputValues(TreeNode parentGPIUnitNode)
        {
            // Make sure we are not calling from a different thread
            if (mainFormControl.InvokeRequired)
            {
                // When called from another thread, the call is queued on the UI thread with the
                // same node and returns at once; the rebuild happens later, so callers cannot rely
                // on the tree being updated when this returns.
                mainFormControl.BeginInvoke(new UpdateTreeListGPIInputValuesDelegate(UpdateTreeListGPIInputValues), new object[] { parentGPIUnitNode });
            }
            else
            {
                // itemInterface stays null unless one of the lookups below finds the device, and
                // in that case the whole rebuild is skipped.
                ParallelInterfaceDevice itemInterface = null;
                int counter;
                int counter2;
                string tempString;
                int realNumber;

                var startTime = DateTime.Now;
                if (parentGPIUnitNode != null)
                {
                    // The node's Text is the lookup key. Tables are tried in a fixed order: the
                    // 4211 table, then 4212, then RCP, and only if none holds the key, the virtual
                    // GPI port devices over TCP/IP or serial. The first hit wins, so a name
                    // present in two tables resolves to the earlier one.
                    if (this.uniqueIDPKTables.interfaceDevice4211.ContainsKey(parentGPIUnitNode.Text)) itemInterface = (ParallelInterfaceDevice)this.uniqueIDPKTables.interfaceDevice4211[parentGPIUnitNode.Text];
                    else if (this.uniqueIDPKTables.interfaceDevice4212.ContainsKey(parentGPIUnitNode.Text)) itemInterface = (ParallelInterfaceDevice)this.uniqueIDPKTables.interfaceDevice4212[parentGPIUnitNode.Text];
                    else if (this.uniqueIDPKTables.interfaceDeviceRCP.ContainsKey(parentGPIUnitNode.Text)) itemInterface = (ParallelInterfaceDevice)this.uniqueIDPKTables.interfaceDeviceRCP[parentGPIUnitNode.Text];
                    else if (PortDeviceList.GetPortDevice(parentGPIUnitNode.Text, PortDeviceType.VIRTUAL_GPI_TCPIP) != null || PortDeviceList.GetPortDevice(parentGPIUnitNode.Text, PortDeviceType.VIRTUAL_GPI_SERIAL) != null)
                    {
                        // For a virtual GPI port the interface comes from the GPI output unit of
                        // the same name; if that unit is missing, itemInterface stays null and
                        // nothing is rebuilt.
                        GPIOutputUnit gpiUnit = Tables.GetGPIOutputUnit(parentGPIUnitNode.Text);
                        if (gpiUnit != null)
                            itemInterface = gpiUnit.InterfaceUnit;
                    }

                    if (itemInterface != null)
                    {
                        // Save off the expansion cache
                        bool isExpanded = parentGPIUnitNode.IsExpanded;

                        // paintTree stays false for the whole rebuild and is set back to true only
                        // after the expansion state has been restored.
                        this.paintTree = false;
                        // The node is collapsed before its children are cleared and re-expanded
                        // afterwards only if it was expanded on entry, so a collapsed unit stays
                        // collapsed after the rebuild.
                        parentGPIUnitNode.Collapse();

                        // Remove all current nodes
                        parentGPIUnitNode.Nodes.Clear();

                        // Rebuild node
                        string gpiInterfaceName = itemInterface.PortName;

                        // Without a port no child nodes are added, so the unit node is left empty
                        // after the clear above.
                        if (itemInterface.Port != null)
                        {
                            // loop walks the physical addresses and loop2 the matching logical
                            // numbers in lockstep, both stepping by one. Example: MinAddressRange
                            // 16, MaxAddressRange 19 and LogicalMinRange 1 give four passes, with
                            // loop 16..19 and loop2 1..4. If MinAddressRange exceeds
                            // MaxAddressRange, no nodes are added.
                            for (int loop = itemInterface.MinAddressRange, loop2 = itemInterface.LogicalMinRange;
                                    loop <= itemInterface.MaxAddressRange; ++loop, ++loop2)
                            {
                                
                                // Only ports whose GPIBaseAddress is numeric text get input nodes;
                                // for other ports the loop still runs but adds nothing. The
                                // interface Address must also be numeric text, because
                                // Convert.ToInt32 throws FormatException otherwise.
                                if (itemInterface.Port != null && Utils.IsNumeric(itemInterface.Port.GPIBaseAddress))  // not VDCP
                                {
                                    //GPI Address is based at zero
                                    //counter applies logical range so inputnumber appears correctly.
                                    counter2 = loop - Convert.ToInt32(itemInterface.Port.GPIBaseAddress);
                                    //counter is based from 1 to support named gpi inputs in frmTallySystem_IOSpecification_Treeview (Value field is a 1 based integer)
                                    counter = loop - Convert.ToInt32(itemInterface.Address);

                                    // Example: loop2 1 gives realNumber 0 when
                                    // Config.GPIInputBeginAtZero is false and 1 when it is true.
                                    // With Address 16 and loop 16, counter is 0, so the default
                                    // label reads "0 - (Input 1)" or "1 - (Input 1)".
                                    realNumber = loop2;
                                    realNumber -= Config.GPIInputBeginAtZero ? 0 : 1;
                                    tempString = realNumber.ToString() + " - (Input " + (counter + 1).ToString() + ")";

                                    // Check named Gpi Inputs
                                    foreach (GPIInputDefinition inputDefinition in itemInterface.GPIInputDefTable)
                                    {
                                        // A definition matches when its Value string equals the
                                        // one-based input number written as text, so the
                                        // comparison is on strings, not numbers.
                                        if (inputDefinition.Value == (counter + 1).ToString())
                                        {
                                            // The first matching definition wins, giving labels
                                            // such as "0 - Name (Input 1)"; later definitions with
                                            // the same Value are ignored.
                                            tempString = realNumber.ToString() + " - " + inputDefinition.Name + " (Input " + (counter + 1).ToString() + ")";
                                            break;
                                        }
                                    }

                                    foreach (GPIInputDefinition def in itemInterface.GPIInputDefTable)
                                    {
                                        // Each definition's Address is recomputed as the interface
                                        // Address plus its Value minus one, so with Address 16 a
                                        // definition with Value "3" gets Address "18". This sits
                                        // inside the address loop, so it only happens when at
                                        // least one input node is built, and every Value must be
                                        // numeric text.
                                        def.Address = (Convert.ToInt32(itemInterface.Address) + Convert.ToInt32(def.Value) - 1).ToString();
                                    }

                                    // The node key comes from NodeName.Generate with the interface
                                    // name, the zero-based position loop2 - 1 - GPIBaseAddress,
                                    // and loop2. With base 0 and loop2 1 that is position 0 and
                                    // number 1. Nodes are appended in address order.
                                    TreeNode gpiInputNode = parentGPIUnitNode.Nodes.Add(NodeName.Generate("ParallelInputs", "GPIInput", Utils.MakeGPIInputFormat(gpiInterfaceName, ((loop2) - 1) - Convert.ToInt32(itemInterface.Port.GPIBaseAddress), loop2)),
                                                                                        tempString);
                                    // The Tag holds the physical address (loop), not the logical
                                    // number shown in the node text.
                                    gpiInputNode.Tag = (int)loop;
                                }
                            }
                        }

                        // Restore the expansion state
                        if (isExpanded) parentGPIUnitNode.Expand();

                        this.paintTree = true;
                    }
                }
                var finishTime = DateTime.Now;
                var currentMethod = new StackFrame(0, true);
                // StackFrame(0) yields this method, so the message carries the class and method
                // name, the unit node's Name (empty when the node is null) and the elapsed
                // wall-clock milliseconds.
                Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + " " + (parentGPIUnitNode != null ? parentGPIUnitNode.Name : "") + " : Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
            }
        }

        /// <summary>
        /// Brings the GPI output and control panel LED children under
        /// GPIOutGridView.ParentTreeListNode in line with the data, editing in place rather than
        /// rebuilding. While GPIOutGridView.UpdateTree is false it does nothing at all, not even
        /// the thread check.
        /// </summary>
        public void UpdateTreeListGPIOutputNames()
        {
            if (GPIOutGridView.UpdateTree)
            {
                if (mainFormControl.InvokeRequired)
                {
                    // Re-queued on the UI thread through a MethodInvoker, and the current call
                    // returns immediately.
                    mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListGPIOutputNames));
                }
                else
                {
                    var startTime = DateTime.Now;

                    GPIOutputUnit item;
                    CPanel panel;
                    string nodeName;
                    TreeNode tmpNode;

                    this.paintTree = false;
                    // Each direct child of this header is a unit node whose Text names either a
                    // GPI output unit or, failing that, a control panel; nodes matching neither
                    // are left untouched.
                    TreeNode headerNode = GPIOutGridView.ParentTreeListNode;
                    item = null;

                    for (int loop = 0; loop < headerNode.Nodes.Count; loop++)
                    {
                        // GPI output units are checked first, so a name that is both a GPI output
                        // unit and a control panel is handled as an output unit.
                        item = Tables.GetGPIOutputUnit(headerNode.Nodes[loop].Text);

                        if (item != null)
                        {
                            // 1) remove non-used nodes
                            for (int loop2 = 0; loop2 < headerNode.Nodes[loop].Nodes.Count; loop2++)
                            {
                                // Pass 1 keeps a child only if its Text equals the name of one of
                                // the unit's outputs; position and duplicates are not checked
                                // here.
                                bool found = false;
                                foreach (GPIOutput gpiOut in item.GPIOutput)
                                {
                                    
                                    if (headerNode.Nodes[loop].Nodes[loop2].Text == gpiOut.Name)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    headerNode.Nodes[loop].Nodes[loop2].Remove();
                                    // Stepping the index back after a removal makes the next pass
                                    // look at the node that shifted into this slot, so consecutive
                                    // stale nodes are all removed.
                                    --loop2;
                                }
                            }

                            // 2) Add new nodes in correct positions
                            for (int loop2 = 0; loop2 < item.GPIOutput.Count; loop2++)
                            {
                                // Pass 2 walks the outputs by index. Where a node exists at that
                                // index it is replaced only if its Text differs, and past the end
                                // a node is appended. Keys combine the unit and output names
                                // through NodeName.Generate, and the Tag stores the output name.
                                if (loop2 < headerNode.Nodes[loop].Nodes.Count)
                                {
                                    // When the node at this position has a different text, a new
                                    // node is inserted in front of it rather than renamed. Stale
                                    // nodes pushed past the last output are trimmed below.
                                    if (headerNode.Nodes[loop].Nodes[loop2].Text != item.GPIOutput[loop2].Name)
                                    {
                                        // Example: children [B, A] and outputs [A, B]. At index 0,
                                        // B differs from A, so A is inserted, giving [A, B, A]; at
                                        // index 1, B matches. The trim below then removes the
                                        // trailing A, leaving [A, B].
                                        nodeName = NodeName.Generate("Hardware", "GPIOUT", item.Name + "::" + item.GPIOutput[loop2].Name);
                                        tmpNode = headerNode.Nodes[loop].Nodes.Insert(loop2, nodeName, item.GPIOutput[loop2].Name);
                                        tmpNode.Tag = item.GPIOutput[loop2].Name;
                                    }
                                }
                                else
                                {
                                    nodeName = NodeName.Generate("Hardware", "GPIOUT", item.Name + "::" + item.GPIOutput[loop2].Name);
                                    tmpNode = headerNode.Nodes[loop].Nodes.Add(nodeName, item.GPIOutput[loop2].Name);
                                    tmpNode.Tag = item.GPIOutput[loop2].Name;
                                }
                            }
                            // Repeatedly removing at index item.GPIOutput.Count drops every node
                            // beyond the last output, so the child count ends equal to the output
                            // count.
                            while (headerNode.Nodes[loop].Nodes.Count > item.GPIOutput.Count)
                                headerNode.Nodes[loop].Nodes.RemoveAt(item.GPIOutput.Count);
                        }
                        else if ((panel = Tables.GetControlPanel(headerNode.Nodes[loop].Text)) != null)
                        {
                            // 1) remove non-used nodes
                            for (int loop2 = 0; loop2 < headerNode.Nodes[loop].Nodes.Count; loop2++)
                            {
                                // Same two passes as for GPI outputs, but matched against the
                                // panel's LEDs by name; keys use the CPanelLED type with a
                                // panel::LED name, and the Tag stores the LED name.
                                bool found = false;
                                foreach (CPanelLED led in panel.PanelLEDs)
                                {
                                    if (headerNode.Nodes[loop].Nodes[loop2].Text == led.Name)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    headerNode.Nodes[loop].Nodes[loop2].Remove();
                                    --loop2;
                                }
                            }

                            // 2) Add new nodes in correct positions
                            for (int loop2 = 0; loop2 < panel.PanelLEDs.Count; loop2++)
                            {
                                if (loop2 < headerNode.Nodes[loop].Nodes.Count)
                                {
                                    if (headerNode.Nodes[loop].Nodes[loop2].Text != panel.PanelLEDs[loop2].Name)
                                    {
                                        nodeName = NodeName.Generate("Hardware", "CPanelLED", panel.Name + "::" + panel.PanelLEDs[loop2].Name);
                                        tmpNode = headerNode.Nodes[loop].Nodes.Insert(loop2, nodeName, panel.PanelLEDs[loop2].Name);
                                        tmpNode.Tag = panel.PanelLEDs[loop2].Name;
                                    }
                                }
                                else
                                {
                                    nodeName = NodeName.Generate("Hardware", "CPanelLED", panel.Name + "::" + panel.PanelLEDs[loop2].Name);
                                    tmpNode = headerNode.Nodes[loop].Nodes.Add(nodeName, panel.PanelLEDs[loop2].Name);
                                    tmpNode.Tag = panel.PanelLEDs[loop2].Name;
                                }
                            }
                            // The same trim as for outputs leaves exactly one node per LED
                            // position.
                            while (headerNode.Nodes[loop].Nodes.Count > panel.PanelLEDs.Count)
                                headerNode.Nodes[loop].Nodes.RemoveAt(panel.PanelLEDs.Count);
                        }
                    }
                    // paintTree is set back only after every unit node under the header has been
                    // synced.
                    this.paintTree = true;
                    var finishTime = DateTime.Now;
                    var currentMethod = new StackFrame(0, true);
                    Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
                }
            }
        }

        /// <summary>
        /// Syncs the children of inputDefnGridView.ParentTreeListNode with
        /// Tables.inputDefinitionList, and does nothing while inputDefnGridView.UpdateTree is
        /// false.
        /// </summary>
        public void UpdateTreeListInputDefinitionNames()
        {
            if (inputDefnGridView.UpdateTree)
            {
                if (mainFormControl.InvokeRequired)
                    mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListInputDefinitionNames));
                else
                {
                    var startTime = DateTime.Now;

                    this.paintTree = false;
                    // first delete any outdated source nodes
                    for (int loop2 = 0; loop2 < inputDefnGridView.ParentTreeListNode.Nodes.Count; loop2++)
                    {
                        TreeNode tmpNode = inputDefnGridView.ParentTreeListNode.Nodes[loop2];
                        // The stale check uses the node's Text against
                        // uniqueIDPKTables.inputDefinitions: a node is removed when its text is
                        // not a key, or when the key maps to null.
                        if (!this.uniqueIDPKTables.inputDefinitions.ContainsKey(tmpNode.Text) ||
                             this.uniqueIDPKTables.inputDefinitions[tmpNode.Text] == null)
                        {
                            inputDefnGridView.ParentTreeListNode.Nodes.Remove(tmpNode);
                            // Stepping back rechecks the node that moved into this slot after the
                            // removal.
                            --loop2;
                        }
                    }
                    for (int loop = 0; loop < Tables.inputDefinitionList.Count; ++loop)
                    {
                        // Positions are matched by node Name, the generated key, rather than by
                        // Text as in the removal pass above.
                        string nodeName = NodeName.Generate("Signals&Sources", "InputDefinition", Tables.inputDefinitionList[loop].Name);
                        if (loop < inputDefnGridView.ParentTreeListNode.Nodes.Count)
                        {
                            // A mismatch inserts a new node at this index instead of renaming the
                            // old one. Example: children [B] with list [A, B] becomes [A, B], and
                            // index 1 then matches.
                            if (inputDefnGridView.ParentTreeListNode.Nodes[loop].Name != nodeName)
                                inputDefnGridView.ParentTreeListNode.Nodes.Insert(loop, nodeName, Tables.inputDefinitionList[loop].Name);
                        }
                        else
                            inputDefnGridView.ParentTreeListNode.Nodes.Add(nodeName, Tables.inputDefinitionList[loop].Name);

                    }
                    // Nodes pushed beyond the list length by insertions are trimmed, leaving one
                    // node per definition.
                    while (inputDefnGridView.ParentTreeListNode.Nodes.Count > Tables.inputDefinitionList.Count)
                        inputDefnGridView.ParentTreeListNode.Nodes.RemoveAt(Tables.inputDefinitionList.Count);
                    this.paintTree = true;
                    var finishTime = DateTime.Now;
                    var currentMethod = new StackFrame(0, true);
                    Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
                }

            }
        }

        /// <summary>
        /// Adds and removes the table header nodes that follow "globalControlNode" at the top level
        /// of expressionTree, one per named extended global table. Nothing changes unless both
        /// globExpGridView.UpdateTree and AccessToTable are true.
        /// </summary>
        public void UpdateTreeListExtendedGlobalExpressionTableNames()
        {
            if (globExpGridView.UpdateTree)
            {
                if (mainFormControl.InvokeRequired)
                {
                    mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListExtendedGlobalExpressionTableNames));
                }
                else
                {
                    var startTime = DateTime.Now;
                    // Figure out where the global controls node starts
                    int startIndex = expressionTree.Nodes["globalControlNode"].Index + 1;
                    // Declared outside the loop, so a node without the "globalControlNode:" prefix
                    // is looked up with the table name of the last prefixed node before it, or
                    // with this initial value if none came first.
                    string globExpTableName = "";

                    ExtendedGlobalTable item;

                    if (globExpGridView.AccessToTable)
                    {
                        // first delete any outdated source nodes
                        for (int loop = startIndex; loop < expressionTree.Nodes.Count; loop++)
                        {
                            TreeNode tmpNode = expressionTree.Nodes[loop];
                            // 18 is the length of "globalControlNode:", so Substring(18) leaves
                            // just the table name.
                            if (tmpNode.Name.StartsWith("globalControlNode:")) globExpTableName = tmpNode.Name.Substring(18);

                            item = Tables.GetExtendedGlobalTable(globExpTableName);

                            if (item == null)
                            {
                                // The node is unregistered as a header before it is removed, then
                                // the index steps back to recheck the shifted slot.
                                expressionTree.RemoveHeaderNode(tmpNode);
                                expressionTree.Nodes.Remove(tmpNode);
                                --loop;
                            }
                        }

                        for (int loop = 0; loop < Tables.extendedGlobalExpList.Count; ++loop)
                        {
                            item = Tables.extendedGlobalExpList[loop];

                            // Tables with a null or empty name get no node.
                            if (!string.IsNullOrEmpty(item.Name))
                            {
                                string name = "globalControlNode:" + item.Name;

                                // Existing nodes are matched by key only and never moved. A
                                // missing one is inserted at startIndex plus the table's list
                                // index, clamped to the node count so Insert stays in range, and
                                // is then registered as a header. Example: startIndex 5, list
                                // index 2 and 6 nodes give position 6, which is an append.
                                if (!expressionTree.Nodes.ContainsKey(name))
                                {
                                    TreeNode table = expressionTree.Nodes.Insert(Math.Min(startIndex + loop, expressionTree.Nodes.Count), "globalControlNode:" + item.Name, Tables.extendedGlobalExpList[loop].Name);
                                    expressionTree.AddHeaderNode(table);
                                }
                            }
                        }
                    }
                    this.paintTree = true;
                    var finishTime = DateTime.Now;
                    var currentMethod = new StackFrame(0, true);
                    Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
                }

            }
        }

        /// <summary>
        /// Syncs the expression nodes under each extended global table node, removing children
        /// whose expression is gone and inserting missing ones. It does nothing while
        /// globExpGridView.UpdateTree is false.
        /// </summary>
        public void UpdateTreeListExtendedGlobalExpressions()
        {
            if (globExpGridView.UpdateTree)
            {
                if (mainFormControl.InvokeRequired)
                {
                    mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListExtendedGlobalExpressions));
                }
                else
                {
                    var startTime = DateTime.Now;
                    GlobalExpression item;
                    string globExpTableName;

                    this.paintTree = false;
                    // Unlike the table-name update, startIndex here is the index of
                    // "globalControlNode" itself, so that node is visited too and, lacking the
                    // prefix, is looked up with an empty table name.
                    int startIndex = expressionTree.Nodes["globalControlNode"].Index;

                    if (expressionTree.Nodes.Count >= startIndex) //ignore excessive "rebuild" calls.
                    {
                        for (int loop = startIndex; loop < expressionTree.Nodes.Count; loop++)
                        {
                            TreeNode tmpNode = expressionTree.Nodes[loop];

                            // Here the name is reset for every node, so a node without the prefix
                            // never inherits an earlier table's name.
                            if (tmpNode.Name.StartsWith("globalControlNode:")) globExpTableName = tmpNode.Name.Substring(18);
                            else globExpTableName = "";

                            ExtendedGlobalTable table = Tables.GetExtendedGlobalTable(globExpTableName);
                            if (table != null)
                            {
                                // 1) remove non-used nodes
                                table.globalExpressionTableEntries.ApplyFilter();

                                for (int loop2 = 0; loop2 < tmpNode.Nodes.Count; loop2++)
                                {
                                    TreeNode tmpNode2 = tmpNode.Nodes[loop2];
                                    // Each child's Name is parsed with NodeName.Read, and its
                                    // destNodeName is the expression name looked up; a null result
                                    // removes the node and steps the index back.
                                    item = Tables.GetGlobalExpressionFromFilteredTable(NodeName.Read(tmpNode2.Name).destNodeName);

                                    // remove deleted expressions
                                    if (item == null)
                                    {
                                        tmpNode.Nodes.Remove(tmpNode2);
                                        --loop2;
                                    }
                                }

                                // 2) Add new nodes in correct positions (but don't bother to change if not needed)
                                for (int loop2 = 0; loop2 < table.globalExpressionTableEntries.Count; loop2++)
                                {
                                    item = table.globalExpressionTableEntries[loop2];

                                    if (!string.IsNullOrEmpty(item.Name))
                                    {
                                        // Only named expressions get a node. Existing nodes are
                                        // matched by key and never reordered, a missing one is
                                        // inserted at its entry index clamped to the current child
                                        // count, and no trim pass follows.
                                        string nodeName = NodeName.Generate("Expressions", "GlobalExpression", item.Name);
                                        if (!tmpNode.Nodes.ContainsKey(nodeName))
                                            tmpNode.Nodes.Insert(Math.Min(loop2, tmpNode.Nodes.Count), nodeName, item.Name);

                                    }
                                }
                            }
                        }
                    }
                    this.paintTree = true;
                    var finishTime = DateTime.Now;
                    var currentMethod = new StackFrame(0, true);
                    Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
                }
            }
        }

        /// <summary>
        /// Refreshes the layout tree's tally areas only while the layout tab is selected. On other
        /// tabs it just sets tallyTypeIOSpecPendingUpdate so the work can be done later, and with
        /// no mainFormControl it does nothing.
        /// </summary>
        public void UpdateTallyAreaTree()
        {
            if (mainFormControl != null)
            {
                if (mainFormControl.InvokeRequired)
                {
                    // Queued on the form itself with this.BeginInvoke, after checking
                    // InvokeRequired on mainFormControl.
                    this.BeginInvoke(new MethodInvoker(UpdateTallyAreaTree));
                }
                else
                {
                    //Need to defer updating this resource!
                    if (areaSelectionTab.SelectedTab == layoutTabPage)
                    {
                        // Legacy (single CR) areas are synced before multi-CR areas.
                        UpdateTreeListLegacyTallyAreaNames();
                        UpdateTreeListMultiCRTallyAreaNames();
                    }
                    else
                        tallyTypeIOSpecPendingUpdate = true;
                }
            }
        }


        /// <summary>
        /// Runs on the calling thread up to the node lookup; any hop to the UI thread happens
        /// inside UpdateTreeListTallyAreaNames. It pairs Tables.legacyTallyAreaList with the
        /// "singleCRNode" child of "TallyNode".
        /// </summary>
        public void UpdateTreeListLegacyTallyAreaNames()
        {
            TreeNode singleCRParentNode = layoutTree.Nodes["TallyNode"].Nodes["singleCRNode"];
            UpdateTreeListTallyAreaNames(Tables.legacyTallyAreaList, singleCRParentNode);

        }

        /// <summary>
        /// Pairs Tables.multiCRTallyAreaList with the "multiCRNode" child of "TallyNode", using the
        /// same shared sync method.
        /// </summary>
        public void UpdateTreeListMultiCRTallyAreaNames()
        {
            TreeNode multiCRParentNode = layoutTree.Nodes["TallyNode"].Nodes["multiCRNode"];
            UpdateTreeListTallyAreaNames(Tables.multiCRTallyAreaList, multiCRParentNode);
        }

        /// <summary>
        /// Syncs the area nodes under parentTreeNode with the given list, then refreshes each named
        /// area's tally types. It runs only while tallyAreasListGridView.UpdateTree is true and
        /// mainFormControl is set.
        /// </summary>
        private void UpdateTreeListTallyAreaNames(BindingList<TallyArea> tallyAreaDataSource, TreeNode parentTreeNode)
        {
            if (tallyAreasListGridView.UpdateTree)
            {
                if (mainFormControl != null)
                {
                    if (mainFormControl.InvokeRequired)
                    {
                        // Queued with the same list and parent node, and the current call returns
                        // at once.
                        mainFormControl.BeginInvoke(new UpdateTreeListTallyAreaNamesDelegate(UpdateTreeListTallyAreaNames), new object[] { tallyAreaDataSource, parentTreeNode });
                    }
                    else
                    {
                        var startTime = DateTime.Now;
                        TreeNode tmpNode;

                        // first delete any outdated source nodes
                        for (int loop2 = 0; loop2 < parentTreeNode.Nodes.Count; loop2++)
                        {
                            tmpNode = parentTreeNode.Nodes[loop2];
                            // Stale detection checks the area list being synced.
                            if (!tallyAreaDataSource.Any(area => area.Name == tmpNode.Text))
                            {
                                // Before the area node goes, it and each of its tally type
                                // children are unregistered as header nodes. Children are removed
                                // one at a time from index 0 until none remain, then the area node
                                // itself is removed and the index steps back.
                                layoutTree.RemoveHeaderNode(tmpNode);

                                while (tmpNode.Nodes.Count > 0)
                                {
                                    layoutTree.RemoveHeaderNode(tmpNode.Nodes[0]);
                                    tmpNode.Nodes[0].Remove();
                                }
                                parentTreeNode.Nodes.RemoveAt(loop2);
                                --loop2;
                            }
                        }

                        for (int loop = 0; loop < tallyAreaDataSource.Count; ++loop)
                        {
                            TallyArea tallyArea = tallyAreaDataSource[loop];

                            // Areas with a null or empty name are skipped entirely, including
                            // their tally type refresh; every named area, new or existing, has its
                            // tally types refreshed below.
                            if (!string.IsNullOrEmpty(tallyArea.Name))
                            {
                                string name = NodeName.Generate("Layout", "TallyArea", tallyArea.Name);
                                // Missing areas are inserted at their list index, or appended when
                                // that index is past the end, and registered as headers. Existing
                                // nodes are not moved and surplus nodes are not trimmed.
                                if (!parentTreeNode.Nodes.ContainsKey(name))
                                {
                                    TreeNode legacyTallyAreaNode;
                                    if (loop < parentTreeNode.Nodes.Count)
                                        legacyTallyAreaNode = parentTreeNode.Nodes.Insert(loop, name, tallyArea.Name);
                                    else
                                        legacyTallyAreaNode = parentTreeNode.Nodes.Add(name, tallyArea.Name);

                                    this.layoutTree.AddHeaderNode(legacyTallyAreaNode);
                                }

                                //Look for changes under tally types
                                UpdateTreeListTallyTypesForTallyArea(tallyArea);
                            }
                        }

                        var finishTime = DateTime.Now;
                        var currentMethod = new StackFrame(0, true);
                        Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
                    }
                }
            }
        }

        /// <summary>
        /// Syncs the tally type nodes under one area's node with
        /// tallyArea.GetAssociatedTallyTypes(). It is gated by tallyAreaGridView.UpdateTree, a
        /// different grid flag from the one used by the area list update.
        /// </summary>
        public void UpdateTreeListTallyTypesForTallyArea(TallyArea tallyArea)
        {
            if (tallyAreaGridView.UpdateTree)
            {
                if (mainFormControl.InvokeRequired)
                {
                    // Queued on the form with the same area, and the current call returns at once.
                    this.BeginInvoke(new UpdateTreeListTallyTypesForTallyAreaDelegate(UpdateTreeListTallyTypesForTallyArea), new object[] { tallyArea });
                }
                else
                {
                    var startTime = DateTime.Now;
                    TreeNode existingTallyAreaNode = null;
                    TreeNode tmpNode;
                    string keyLookup;
                    TreeNode[] matches;

                    // The parent is chosen by which list holds the area, checking the legacy list
                    // first; an area in neither list leaves the tree untouched.
                    if (Tables.legacyTallyAreaList.Contains(tallyArea))
                        existingTallyAreaNode = layoutTree.Nodes["TallyNode"].Nodes["singleCRNode"];
                    else if (Tables.multiCRTallyAreaList.Contains(tallyArea))
                        existingTallyAreaNode = layoutTree.Nodes["TallyNode"].Nodes["multiCRNode"];

                    if (existingTallyAreaNode != null)
                    {
                        keyLookup = NodeName.Generate("Layout", "TallyArea", tallyArea.Name);
                        // Find with searchAllChildren false looks only at direct children, and the
                        // first match is used.
                        matches = existingTallyAreaNode.Nodes.Find(keyLookup, false);

                        if (matches.Length > 0)
                        {
                            existingTallyAreaNode = matches[0];

                            List<TallyType> associatedTallyTypes = tallyArea.GetAssociatedTallyTypes();

                            for (int loop2 = 0; loop2 < existingTallyAreaNode.Nodes.Count; loop2++)
                            {
                                tmpNode = existingTallyAreaNode.Nodes[loop2];

                                bool found = false;
                                foreach (TallyType tallyType in associatedTallyTypes)
                                {
                                    // Type nodes are kept when their Text equals a type name; the
                                    // others are unregistered as headers and removed, and the
                                    // index steps back.
                                    if (tallyType.Name == tmpNode.Text)
                                    {
                                        found = true;
                                        break;
                                    }
                                }

                                if (!found)
                                {
                                    this.layoutTree.RemoveHeaderNode(tmpNode);
                                    tmpNode.Remove();
                                    --loop2;
                                }
                            }

                            //Add tally types
                            for (int loop = 0; loop < associatedTallyTypes.Count; ++loop)
                            {
                                // Type node keys combine the area and type names as "area::type",
                                // so the same type under two areas gets distinct keys. Missing
                                // ones are inserted at the type's list index or appended, then
                                // registered as headers; there is no reordering or trimming.
                                keyLookup = NodeName.Generate("Layout", "TallyType", tallyArea.Name + "::" + associatedTallyTypes[loop].Name);
                                if (!existingTallyAreaNode.Nodes.ContainsKey(keyLookup))
                                {
                                    TreeNode singleCrNode;
                                    if (loop < existingTallyAreaNode.Nodes.Count)
                                        singleCrNode = existingTallyAreaNode.Nodes.Insert(loop, keyLookup, associatedTallyTypes[loop].Name);
                                    else
                                        singleCrNode = existingTallyAreaNode.Nodes.Add(keyLookup, associatedTallyTypes[loop].Name);

                                    this.layoutTree.AddHeaderNode(singleCrNode);
                                }
                            }
                        }
                    }

                    var finishTime = DateTime.Now;
                    var currentMethod = new StackFrame(0, true);
                    Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
                }
            }
        }

        /// <summary>
        /// Syncs the destination nodes under one area's tally type node with that type's
        /// destination list. Unlike the other tally methods it has no UpdateTree gate.
        /// </summary>
        public void UpdateTreeListTallyDestinations(TallyArea tallyArea, TallyType tallyType)
        {
            if (mainFormControl.InvokeRequired)
            {
                this.BeginInvoke(new UpdateTreeListTallyDestinationsForTallyAreaDelegate(UpdateTreeListTallyDestinations), new object[] { tallyArea, tallyType });
            }
            else
            {
                var startTime = DateTime.Now;
                TreeNode existingTallyAreaNode = null;
                TreeNode tmpNode;
                string keyLookup;
                TreeNode[] matches;

                // Uses the same parent selection as the tally type update: the legacy list first,
                // then the multi-CR list.
                if (Tables.legacyTallyAreaList.Contains(tallyArea))
                    existingTallyAreaNode = layoutTree.Nodes["TallyNode"].Nodes["singleCRNode"];
                else if (Tables.multiCRTallyAreaList.Contains(tallyArea))
                    existingTallyAreaNode = layoutTree.Nodes["TallyNode"].Nodes["multiCRNode"];

                if (existingTallyAreaNode != null)
                {
                    keyLookup = NodeName.Generate("Layout", "TallyArea", tallyArea.Name);
                    matches = existingTallyAreaNode.Nodes.Find(keyLookup, false);

                    if (matches.Length > 0)
                    {
                        existingTallyAreaNode = matches[0];

                        // The second lookup descends from the area node to the type node, using
                        // the same "area::type" key format as
                        // UpdateTreeListTallyTypesForTallyArea; if either lookup fails, nothing
                        // changes.
                        keyLookup = NodeName.Generate("Layout", "TallyType", tallyArea.Name + "::" + tallyType.Name);

                        matches = existingTallyAreaNode.Nodes.Find(keyLookup, false);

                        if (matches.Length > 0)
                        {
                            existingTallyAreaNode = matches[0];

                            // refType is the area's entry for this type name, and its
                            // _destinationList drives both passes.
                            TallyAreaEntry refType = tallyArea.GetTallyType(tallyType.Name);

                            for (int loop2 = 0; loop2 < existingTallyAreaNode.Nodes.Count; loop2++)
                            {
                                tmpNode = existingTallyAreaNode.Nodes[loop2];

                                bool found = false;
                                foreach (Destination item2 in refType._destinationList)
                                {
                                    // Null entries in _destinationList are skipped in both passes
                                    // but still count toward the insertion index. Example: for the
                                    // list [X, null, Y], Y is inserted at position 2 when more
                                    // than two children exist, and appended otherwise.
                                    if (item2 != null)
                                    {
                                        if (item2.Name == tmpNode.Text)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }

                                if (!found)
                                {
                                    // Destination nodes are removed without RemoveHeaderNode,
                                    // unlike area and type nodes.
                                    tmpNode.Remove();
                                    --loop2;
                                }
                            }

                            //Add destinations
                            for (int loop = 0; loop < refType._destinationList.Count; ++loop)
                            {
                                if (refType._destinationList[loop] != null)
                                {
                                    // Destination keys use only the destination name, not the area
                                    // or type, so they are distinct only within one type node.
                                    keyLookup = NodeName.Generate("Layout", "Destination", refType._destinationList[loop].Name);
                                    if (!existingTallyAreaNode.Nodes.ContainsKey(keyLookup))
                                    {
                                        TreeNode singleCrNode;
                                        if (loop < existingTallyAreaNode.Nodes.Count)
                                            singleCrNode = existingTallyAreaNode.Nodes.Insert(loop, keyLookup, refType._destinationList[loop].Name);
                                        else
                                            singleCrNode = existingTallyAreaNode.Nodes.Add(keyLookup, refType._destinationList[loop].Name);
                                    }
                                }
                            }
                        }
                    }
                }

                var finishTime = DateTime.Now;
                var currentMethod = new StackFrame(0, true);
                Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
            }
        }

        /// <summary>
        /// Sets the icon of the node for one INPUT resource item: image 2 when its input type is
        /// REENTRY, otherwise image 1. Items that are not inputs only produce the timing trace.
        /// </summary>
        public void UpdateTreeListResourceInputIcon(ResourceItemIO item)
        {
            if (!mainFormControl.InvokeRequired)
            {
                var startTime = DateTime.Now;
                // The search walks top-level nodes of sourceSignalTree, starting just after
                // "DestinationsNode".
                int startIndex = sourceSignalTree.Nodes["DestinationsNode"].Index + 1;
                if (item.IOType == ResourceItemType.INPUT)
                {
                    paintTree = false;
                    TreeNode tmpNode = null;
                    // Devices with an empty name, and the DA device when Config.FilterDADevice is
                    // on, are skipped without moving startIndex. Every other router level, router
                    // without levels, or non-router device advances startIndex by 2, so each of
                    // those entries is taken to own two consecutive top-level nodes in device list
                    // order.
                    for (int j = 0; j < Tables.switcherRouterDeviceList.Count; ++j)
                    {
                        if (Tables.switcherRouterDeviceList[j].Name != "")
                        {
                            TopologyObject item1 = Tables.switcherRouterDeviceList[j];

                            if (Tables.switcherRouterDeviceList[j].GetDeviceType() == PortDeviceType.ROUTER)
                            {
                                // Amounts to skipping the router named Session.DADeviceName, but
                                // only while Config.FilterDADevice is true.
                                if (!Config.FilterDADevice ||  // if not filtering da devices then add it
                                    (Config.FilterDADevice && Tables.switcherRouterDeviceList[j].Name != Session.DADeviceName))   // if filtering its not the Da device then add it
                                {
                                    if (Tables.switcherRouterDeviceList[j].Levels.Count > 0)
                                    {
                                        foreach (string level in Tables.switcherRouterDeviceList[j].Levels.GetLevels())
                                        {
                                            // The item matches when its resource device equals
                                            // this device and this level. The device node is then
                                            // searched recursively for the generated
                                            // ResourceItemIn key, and every hit gets the new icon.
                                            if (item.ResourceDevice.Level == level && item.ResourceDevice.ResourceDeviceObject == item1)
                                            {
                                                tmpNode = sourceSignalTree.Nodes[startIndex];
                                                string keyLookup = NodeName.Generate("Inputs&Outputs", "ResourceItemIn", Utils.MakeSwitcherRouterName(item1.Name, level, item.Name, true));
                                                TreeNode[] nodes = tmpNode.Nodes.Find(keyLookup, true);
                                                if (nodes != null && nodes.Length > 0)
                                                {
                                                    foreach (TreeNode node in nodes)
                                                        node.ImageIndex = (ResourceItem.GetInputType(item.InputType) == ItemInputType.REENTRY) ? 2 : 1;
                                                }
                                                // Returning here restores paintTree but skips the
                                                // timing trace at the end, so for input items the
                                                // trace only appears when no match was found.
                                                paintTree = true;
                                                return;
                                            }
                                            // Example: DestinationsNode at index 3, then a router
                                            // with levels L1 and L2, then a switcher. The router's
                                            // levels map to nodes 4 and 6 and the switcher to node
                                            // 8.
                                            startIndex += 2;
                                        }
                                    }
                                    else
                                    {
                                        // A router without levels matches only items whose level
                                        // is null or empty, and its key is built with an empty
                                        // level.
                                        if (string.IsNullOrEmpty(item.ResourceDevice.Level) && item.ResourceDevice.ResourceDeviceObject == item1)
                                        {
                                            tmpNode = sourceSignalTree.Nodes[startIndex];
                                            string keyLookup = NodeName.Generate("Inputs&Outputs", "ResourceItemIn", Utils.MakeSwitcherRouterName(item1.Name, "", item.Name, true));
                                            TreeNode[] nodes = tmpNode.Nodes.Find(keyLookup, true);
                                            if (nodes != null  && nodes.Length > 0 ) 
                                            {
                                                foreach (TreeNode node in nodes)
                                                    node.ImageIndex = (ResourceItem.GetInputType(item.InputType) == ItemInputType.REENTRY) ? 2 : 1;
                                            }
                                            paintTree = true;
                                            return;
                                        }
                                        startIndex += 2;
                                    }
                                }
                            }
                            else
                            {
                                // Non-router devices match on the device alone; the item's level
                                // is not compared, and the key uses an empty level.
                                if (item.ResourceDevice.ResourceDeviceObject == item1)
                                {
                                    tmpNode = sourceSignalTree.Nodes[startIndex];
                                    string keyLookup = NodeName.Generate("Inputs&Outputs", "ResourceItemIn", Utils.MakeSwitcherRouterName(item1.Name, "", item.Name, true));
                                    TreeNode[] nodes = tmpNode.Nodes.Find(keyLookup, true);
                                    if (nodes != null && nodes.Length > 0) 
                                    {
                                        foreach (TreeNode node in nodes)
                                            node.ImageIndex = (ResourceItem.GetInputType(item.InputType) == ItemInputType.REENTRY) ? 2 : 1;
                                    }
                                    paintTree = true;
                                    return;
                                }
                                startIndex += 2;
                            }
                        }
                    }
                    paintTree = true;
                }
                var finishTime = DateTime.Now;
                var currentMethod = new StackFrame(0, true);
                Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
            }
            else
                this.BeginInvoke(new UpdateTreeListResourceItemDelegate(UpdateTreeListResourceInputIcon), new object[] { item });
        }

        /// <summary>
        /// Sets the displayed Text of one resource item's node to item.GetFallbackName(). The node
        /// is found under the "Named Inputs Node" or "Named Outputs Node" child of the item's
        /// device level node.
        /// </summary>
        public void UpdateTreeListResourceItemDisplayedText(ResourceItemIO item)
        {
            string checkName = "";
            bool foundNode = false;
            // Make sure we are not calling from a different thread
            if (!mainFormControl.InvokeRequired)
            {
                var startTime = DateTime.Now;

                if (item != null && item.ResourceDevice != null )
                {
                    // IOTreeLocateDeviceNameNode finds the node for the item's device and level in
                    // either the input or the output tree, chosen by the item's IOType.
                    TreeNode levelNode = IOTreeLocateDeviceNameNode(item.ResourceDevice.ResourceDeviceObject, item.ResourceDevice.Level, (item.IOType == ResourceItemType.INPUT) ? IOTreeNodeType.INPUT : IOTreeNodeType.OUTPUT);
                    if (levelNode != null)
                    {
                        for (int loop = 0; loop < levelNode.Nodes.Count; loop++)
                        {
                            foundNode = false;
                            // levelNode is replaced by the named child. foundNode stays false when
                            // the level node is null or lacks that child, and the update is then
                            // skipped.
                            if ((item.IOType == ResourceItemType.INPUT && levelNode.Nodes[loop].Name == "Named Inputs Node") || 
                                 ((item.IOType == ResourceItemType.OUTPUT) & (levelNode.Nodes[loop].Name == "Named Outputs Node")))
                            {
                                levelNode = levelNode.Nodes[loop];
                                foundNode = true;
                                break;
                            }
                        }
                    }
                    if (foundNode)
                    {
                        paintTree = false;
                        var loopStartTime = DateTime.Now;

                        for (int count = 0; count < levelNode.Nodes.Count; count++)
                        {
                            // Each child's Name is parsed into destNodeName and then into the I/O
                            // name in checkName; children that fail to parse are skipped.
                            if (Utils.ReadSwitcherRouterIOName(NodeName.Read(levelNode.Nodes[count].Name).destNodeName, ref checkName, false))
                            {
                                if (checkName == item.Name)
                                {
                                    string displayName = item.GetFallbackName();
                                    // Text is assigned only when it differs, and the scan stops at
                                    // the first matching node.
                                    if (levelNode.Nodes[count].Text != displayName)
                                        levelNode.Nodes[count].Text = displayName;
                                    break;
                                }
                            }
                        }
                        var loopFinishTime = DateTime.Now;
                        var currentMethod = new StackFrame(0, true);
                        // This trace times only the scan loop; the outer trace below covers the
                        // whole call.
                        Trace.Write(currentMethod.GetMethod().ReflectedType.Name + "." + currentMethod.GetMethod().Name + ": Within loop, execution time is " + (loopFinishTime - loopStartTime).Milliseconds + "ms");

                        paintTree = true;
                    }
                }
                var finishTime = DateTime.Now;
                var currentMethod2 = new StackFrame(0, true);
                Trace.Write(currentMethod2.GetMethod().ReflectedType.Name + "." + currentMethod2.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
            }
            else
                this.BeginInvoke(new UpdateTreeListResourceItemDelegate(UpdateTreeListResourceItemDisplayedText), new object[] { item });
        }

        // Overloaded method that forces a complete UpdateTreeList of resource items on the given switcher
        // router in the designated io type case
        public void UpdateTreeListResourceItemDisplayedText(TopologyObject rtr_swr, ResourceItemType ioType)
        {
            string checkName = "";
            bool foundNode = false;
            // Make sure we are not calling from a different thread
            if (!mainFormControl.InvokeRequired)
            {
                var startTime = DateTime.Now;

                if (rtr_swr != null)
                {
                    List<string> levels;

                    // A device without levels is treated as having one level named "", so one
                    // lookup path serves both cases.
                    if(rtr_swr.Levels.Count == 0)
                    {
                        levels = new List<string>();
                        levels.Add("");
                    }
                    else
                        levels = rtr_swr.Levels.GetLevels();
                
                    foreach(string level in levels)
                    {
                        // Each level is looked up separately in the input or output tree, then
                        // narrowed to its named I/O child as in the single-item overload.
                        TreeNode levelNode = IOTreeLocateDeviceNameNode(rtr_swr, level, (ioType == ResourceItemType.INPUT) ? IOTreeNodeType.INPUT : IOTreeNodeType.OUTPUT);
                        if (levelNode != null)
                        {
                            for (int loop = 0; loop < levelNode.Nodes.Count; loop++)
                            {
                                foundNode = false;
                                if ((ioType == ResourceItemType.INPUT && levelNode.Nodes[loop].Name == "Named Inputs Node") || ((ioType == ResourceItemType.OUTPUT) & (levelNode.Nodes[loop].Name == "Named Outputs Node")))
                                {
                                    levelNode = levelNode.Nodes[loop];
                                    foundNode = true;
                                    break;
                                }
                            }
                        }
                        if (foundNode)
                        {
                            paintTree = false;
                            ResourceDevice rd = new ResourceDevice(rtr_swr, level);
                            Hashtable pkIO;
                            // pkIO is the level's hashtable of inputs or outputs keyed by I/O
                            // name, reached through rtr_swr[level].
                            if (ioType == ResourceItemType.INPUT)
                                pkIO = rtr_swr[level].pkInputs;
                            else
                                pkIO = rtr_swr[level].pkOutputs;

                            for (int count = 0; count < levelNode.Nodes.Count; count++)
                            {
                                // Every parsed child whose name is a key in pkIO gets its Text set
                                // to that item's fallback name when it differs; unlike the
                                // single-item overload, the scan does not stop at the first match.
                                if (Utils.ReadSwitcherRouterIOName(NodeName.Read(levelNode.Nodes[count].Name).destNodeName, ref checkName, false))
                                {
                                    if (pkIO.ContainsKey(checkName))
                                    {
                                        ResourceItemIO item = (ResourceItemIO)pkIO[checkName];
                                        string displayName = item.GetFallbackName();
                                        if (levelNode.Nodes[count].Text != displayName)
                                            levelNode.Nodes[count].Text = displayName;
                                    }
                                }
                            }
                            paintTree = true;
                        }
                    }
                }
                var finishTime = DateTime.Now;
                var currentMethod2 = new StackFrame(0, true);
                Trace.Write(currentMethod2.GetMethod().ReflectedType.Name + "." + currentMethod2.GetMethod().Name + ": Execution time is " + (finishTime - startTime).TotalMilliseconds + "ms");
            }
            else
                this.BeginInvoke(new UpdateTreeListAllResourceItemsDelegate(UpdateTreeListResourceItemDisplayedText), new object[] { rtr_swr, ioType });
        }

    }
}
