/*
 * Keeps the form's tree views in step with the program's tables, and queues item updates for a TSI
 * scheduler. The layout-tree methods mirror the RCP button group list by position, removing stale
 * children and inserting missing ones. The source-signal-tree methods build per-device "Input
 * Names" and "Output Names" nodes. They fill these with fixed ranges grouped by sixteen plus a
 * trailing Named Inputs or Named Outputs node, and later prune or add named entries against the
 * resource tables. Tree methods called off the UI thread repost themselves with BeginInvoke, and
 * the shared paintTree flag stays false across each batch of node changes. The UpdateTSI methods
 * unpack object[] arguments and hand each item to tsi.scheduler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;

namespace TallyConsoleApplication
{
	public partial class frmTallySystem : Form
	{
		/// <summary>
		/// Matches the children of the grid's parent tree node to Tables.RCPButtonGroupList in list
		/// order. It does nothing unless the grid's UpdateTree flag is set.
		/// </summary>
		public void UpdateTreeListRCPButtonGroups()
		{
			// The flag is read before any marshalling, so when it is false the call returns at
			// once on any thread.
			if (RCPButtonGroupsGridView.UpdateTree)
			{
				TreeNode listNode = RCPButtonGroupsGridView.ParentTreeListNode;

				// Node collections may only be touched on the UI thread; from another thread the
				// method reposts itself and returns before any node changes.
				if (mainFormControl.InvokeRequired == false)
				{
					DateTime t0 = DateTime.Now;

					paintTree = false;

					// First pass: drop children whose text is no longer a key with a non-null
					// value in uniqueIDPKTables.RCPButtonGroups.
					for (int i = 0; i < listNode.Nodes.Count; i++)
					{
						TreeNode node = listNode.Nodes[i];
						if (!uniqueIDPKTables.RCPButtonGroups.ContainsKey(node.Text) || uniqueIDPKTables.RCPButtonGroups[node.Text] == null)
						{
							listNode.Nodes.Remove(node);
							// Removing shifts the later nodes down one place, so the index is
							// stepped back to test the node that moved into slot i.
							i--;
						}
					}

					// Second pass: walk the list by index and make slot i hold the node for item
					// i. For example, with list [A, B, C] and children [A, C], at i = 1 the name
					// of C differs from B's generated name, so B is inserted at 1; at i = 2 C then
					// matches.
					for (int i = 0; i < Tables.RCPButtonGroupList.Count; i++)
					{
						// Nodes are keyed by the generated name and show the group name as their
						// text. The first pass compares text, and this pass compares keys.
						string desiredName = NodeName.Generate("Layout", "RCPButtonGroups", Tables.RCPButtonGroupList[i].Name);

						// Slots past the current child count are filled by appending.
						if (i < listNode.Nodes.Count)
						{
							if (listNode.Nodes[i].Name != desiredName)
								listNode.Nodes.Insert(i, desiredName, Tables.RCPButtonGroupList[i].Name);
						}
						else
							listNode.Nodes.Add(desiredName, Tables.RCPButtonGroupList[i].Name);
					}

					paintTree = true;

					// The elapsed time is measured from DateTime.Now, and frame 0 supplies this
					// method's type and name for the trace line.
					TimeSpan executionTime = DateTime.Now - t0;
					StackFrame sf = new StackFrame(0, true);
					Trace.Write(sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name + ": Execution time is " + executionTime.TotalMilliseconds + "ms");
				}
				else
				{
					// The same method is queued on the UI thread with no arguments, and it checks
					// the UpdateTree flag again when it runs.
					mainFormControl.BeginInvoke(new MethodInvoker(this.UpdateTreeListRCPButtonGroups));
				}
			}
		}

		/// <summary>
		/// Same two-pass sync as UpdateTreeListRCPButtonGroups, but for the RCPGroupPropNode
		/// children of layoutTree. Each node added or removed here is also registered with or
		/// dropped from layoutTree's header nodes.
		/// </summary>
		public void UpdateTreeListRCPButtonGroupProperties()
		{
			// The parent is looked up by key before the thread check, so a missing key leaves this
			// null and the loops below would dereference it.
			TreeNode propParentTreeNode = layoutTree.Nodes["RCPGroupPropNode"];

			if (mainFormControl.InvokeRequired == false)
			{
				DateTime t0 = DateTime.Now;

				paintTree = false;

				for (int i = 0; i < propParentTreeNode.Nodes.Count; i++)
				{
					TreeNode node = propParentTreeNode.Nodes[i];
					if (!uniqueIDPKTables.RCPButtonGroups.ContainsKey(node.Text) || uniqueIDPKTables.RCPButtonGroups[node.Text] == null)
					{
						// The node is unregistered as a header before it leaves the collection, so
						// the header registry and the tree change together.
						layoutTree.RemoveHeaderNode(node);
						propParentTreeNode.Nodes.Remove(node);
						i--;
					}
				}

				for (int i = 0; i < Tables.RCPButtonGroupList.Count; i++)
				{
					string desiredName = NodeName.Generate("Layout", "RCPButtonGroupProperties", Tables.RCPButtonGroupList[i].Name);

					if (i < propParentTreeNode.Nodes.Count)
					{
						if (propParentTreeNode.Nodes[i].Name != desiredName)
						{
							// Insert returns the new node, which is then registered as a header,
							// just like the appended node below.
							TreeNode propNode = propParentTreeNode.Nodes.Insert(i, desiredName, Tables.RCPButtonGroupList[i].Name);
							layoutTree.AddHeaderNode(propNode);
						}
					}
					else
					{
						TreeNode propNode = propParentTreeNode.Nodes.Add(desiredName, Tables.RCPButtonGroupList[i].Name);
						layoutTree.AddHeaderNode(propNode);
					}
				}

				paintTree = true;

				TimeSpan executionTime = DateTime.Now - t0;
				StackFrame sf = new StackFrame(0, true);
				Trace.Write(sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name + ": Execution time is " + executionTime.TotalMilliseconds + "ms");
			}
			else
			{
				mainFormControl.BeginInvoke(new MethodInvoker(this.UpdateTreeListRCPButtonGroupProperties));
			}
		}
		/// <summary>
		/// Adds a tree entry for every named input or output of the device behind resourceItemList
		/// that the device's Named Inputs or Named Outputs node lacks yet.
		/// </summary>
		private void AddNamedIONotInIOTree(BindingList<ResourceItemIO> resourceItemList)
		{
			if (this.InvokeRequired == false)
			{
				DateTime t0 = DateTime.Now;

				TopologyObject device = null;
				string level = null;
				IOTreeNodeType ioType = IOTreeNodeType.INPUT;

				// The table lookup resolves the device and, through the ref arguments, the level
				// and whether the list holds inputs or outputs; those two values pick the branch
				// below.
				device = Tables.GetSwitcherRouterEntry(resourceItemList, ref level, ref ioType);

				if (device != null && device.Port != null)
				{
					ResourceDeviceTemplate.ResourceDeviceInfo resourceDevice = (ResourceDeviceTemplate.ResourceDeviceInfo)device.Port.deviceInfo;

					if (resourceDevice != null)
					{
						ResourceIO.ResourceIOSpec ioSpec = ResourceIO.GetResourceIOSpec(resourceDevice.DeviceID);

						// The device node is found by its display text. If
						// AddResourceInputOutputNode has not created it, nothing is added.
						TreeNode deviceNameNode = IOTreeLocateDeviceNameNode(device, level, ioType);

						if (deviceNameNode != null)
						{
							paintTree = false;

							if (ioType == IOTreeNodeType.INPUT)
							{
								// The named node is kept as the last child of the device node, so
								// only LastNode is checked. If it is missing, it is appended and
								// becomes LastNode for the loop below.
								if (deviceNameNode.LastNode == null || deviceNameNode.LastNode.Name != "Named Inputs Node")
								{
									deviceNameNode.Nodes.Add("Named Inputs Node", "Named Inputs");
									sourceSignalTree.AddHeaderNode(deviceNameNode.LastNode);
								}

								// This iterates the device's own input list for the resolved
								// level, not the list that was passed in.
								foreach (ResourceItemIO itemIO in device[level]._resourceItemInList)
								{
									// Each child's key is decoded with NodeName.Read and compared
									// on destNodeName, a linear search per item.
									string destNodeName = Utils.MakeSwitcherRouterName(device.Name, level, itemIO.Name, true);
									bool found = false;

									for (int i = 0; i < deviceNameNode.LastNode.Nodes.Count; i++)
									{
										if (NodeName.Read(deviceNameNode.LastNode.Nodes[i].Name).destNodeName == destNodeName)
										{
											found = true;
											break;
										}
									}

									if (!found)
									{
										// AddNamedInputToTree finds the device node again and
										// checks for a duplicate key itself, so calling it here is
										// harmless if the item appears in the meantime.
										AddNamedInputToTree(device, level, itemIO);
									}
								}
							}
							else if (ioType == IOTreeNodeType.OUTPUT)
							{
								if (deviceNameNode.LastNode == null || deviceNameNode.LastNode.Name != "Named Outputs Node")
								{
									deviceNameNode.Nodes.Add("Named Outputs Node", "Named Outputs");
									sourceSignalTree.AddHeaderNode(deviceNameNode.LastNode);
								}

								// The output branch mirrors the input branch, using the output
								// list, the "Named Outputs Node" key and AddNamedOutputToTree.
								foreach (ResourceItemIO itemIO in device[level]._resourceItemOutList)
								{
									string destNodeName = Utils.MakeSwitcherRouterName(device.Name, level, itemIO.Name, true);
									bool found = false;

									for (int i = 0; i < deviceNameNode.LastNode.Nodes.Count; i++)
									{
										if (NodeName.Read(deviceNameNode.LastNode.Nodes[i].Name).destNodeName == destNodeName)
										{
											found = true;
											break;
										}
									}

									if (!found)
									{
										AddNamedOutputToTree(device, level, itemIO);
									}
								}
							}

							paintTree = true;
						}
					}
				}

				TimeSpan executionTime = DateTime.Now - t0;
				StackFrame sf = new StackFrame(0, true);
				Trace.Write(sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name + ": Execution time is " + executionTime.TotalMilliseconds + "ms");
			}
			else
			{
				// The list is passed through the delegate's argument array, so the reposted call
				// works on the same list.
				this.BeginInvoke(new NamedIONotInIOTreeDelegate(this.AddNamedIONotInIOTree), new object[] { resourceItemList });
			}
		}

		/// <summary>
		/// Removes named-entry nodes whose item name the device no longer has, for the device,
		/// level and direction resolved from resourceItemList.
		/// </summary>
		private void RemoveNamedIOTreeItemsNotInResourceIOTable(BindingList<ResourceItemIO> resourceItemList)
		{
			if (this.InvokeRequired == false)
			{
				DateTime t0 = DateTime.Now;

				TopologyObject device = null;
				string level = null;
				IOTreeNodeType ioType = IOTreeNodeType.INPUT;
				// This receives the IO name that ReadSwitcherRouterIOName extracts from each
				// child's destNodeName.
				string itemName = "";

				device = Tables.GetSwitcherRouterEntry(resourceItemList, ref level, ref ioType);

				if (device != null && device.Port != null)
				{
					ResourceDeviceTemplate.ResourceDeviceInfo resourceDevice = (ResourceDeviceTemplate.ResourceDeviceInfo)device.Port.deviceInfo;

					if (resourceDevice != null)
					{
						ResourceIO.ResourceIOSpec ioSpec = ResourceIO.GetResourceIOSpec(resourceDevice.DeviceID);

						TreeNode deviceNameNode = IOTreeLocateDeviceNameNode(device, level, ioType);

						if (deviceNameNode != null)
						{
							paintTree = false;

							if (ioType == IOTreeNodeType.INPUT)
							{
								// Only a trailing Named Inputs node is pruned; fixed-range group
								// nodes are never touched here.
								if (deviceNameNode.LastNode != null && deviceNameNode.LastNode.Name == "Named Inputs Node")
								{
									for (int i = 0; i < deviceNameNode.LastNode.Nodes.Count; i++)
									{
										NodeName.NodeNameStruct nodeStruct = NodeName.Read(deviceNameNode.LastNode.Nodes[i].Name);

										if (ioSpec.InputListLookupTable != null)
										{
											// A child whose name cannot be parsed is kept.
											if (Utils.ReadSwitcherRouterIOName(nodeStruct.destNodeName, ref itemName, false))
											{
												// resource is fixed type
												// only remove fallback name
												if (!ioSpec.InputListLookupTable.Contains(itemName))
												{
													if (!device[level].ContainsInputName(itemName))
													{
														// RemoveAt is used without unregistering the node as
														// a header; these children are item nodes added
														// without AddHeaderNode.
														deviceNameNode.LastNode.Nodes.RemoveAt(i);
														i--;
													}
												}
											}
										}
										else
										{
											// Without a lookup table, any parsed name the device
											// no longer holds is removed.
											if (Utils.ReadSwitcherRouterIOName(nodeStruct.destNodeName, ref itemName, false))
											{
												if (!device[level].ContainsInputName(itemName))
												{
													deviceNameNode.LastNode.Nodes.RemoveAt(i);
													i--;
												}
											}
										}
									}
								}
							}
							else if (ioType == IOTreeNodeType.OUTPUT)
							{
								// The output branch mirrors the input branch, using
								// OutputListLookupTable and ContainsOutputName.
								if (deviceNameNode.LastNode != null && deviceNameNode.LastNode.Name == "Named Outputs Node")
								{
									for (int i = 0; i < deviceNameNode.LastNode.Nodes.Count; i++)
									{
										NodeName.NodeNameStruct nodeStruct = NodeName.Read(deviceNameNode.LastNode.Nodes[i].Name);

										if (ioSpec.OutputListLookupTable != null)
										{
											if (Utils.ReadSwitcherRouterIOName(nodeStruct.destNodeName, ref itemName, false))
											{
												// resource is fixed type
												// only remove fallback name
												if (!ioSpec.OutputListLookupTable.Contains(itemName))
												{
													if (!device[level].ContainsOutputName(itemName))
													{
														deviceNameNode.LastNode.Nodes.RemoveAt(i);
														i--;
													}
												}
											}
										}
										else
										{
											if (Utils.ReadSwitcherRouterIOName(nodeStruct.destNodeName, ref itemName, false))
											{
												if (!device[level].ContainsOutputName(itemName))
												{
													deviceNameNode.LastNode.Nodes.RemoveAt(i);
													i--;
												}
											}
										}
									}
								}
							}

							paintTree = true;
						}
					}
				}

				TimeSpan executionTime = DateTime.Now - t0;
				StackFrame sf = new StackFrame(0, true);
				Trace.Write(sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name + ": Execution time is " + executionTime.TotalMilliseconds + "ms");
			}
			else
			{
				this.BeginInvoke(new NamedIONotInIOTreeDelegate(this.RemoveNamedIOTreeItemsNotInResourceIOTable), new object[] { resourceItemList });
			}
		}

		/// <summary>
		/// Brings the Named Inputs or Named Outputs nodes in line with the name table shown.
		/// </summary>
		public void UpdateTreeListNamedIONames()
		{
			// Only a grid bound to a BindingList of ResourceItemIO is handled; any other data
			// source leaves the trees unchanged.
			BindingList<ResourceItemIO> resourceItemList = resIOGridView.DataSource as BindingList<ResourceItemIO>;
			if (resourceItemList != null)
			{
				// Stale entries are pruned before missing ones are added, so the Named node holds
				// exactly the current names afterwards.
				RemoveNamedIOTreeItemsNotInResourceIOTable(resourceItemList);
				AddNamedIONotInIOTree(resourceItemList);
			}
		}

		/// <summary>
		/// Rebuilds the fixed input and output nodes of every switcher or router device, then adds
		/// each device's named inputs and outputs. This is done once per level, or once with a null
		/// level for a device that has no levels.
		/// </summary>
		public void UpdateAllResourceItemNames()
		{
			if (this.InvokeRequired == false)
			{
				for (int i = 0; i < Tables.switcherRouterDeviceList.Count; i++)
				{
					if (Tables.switcherRouterDeviceList[i].Levels.Count > 0)
					{
						foreach (string level in Tables.switcherRouterDeviceList[i].Levels.GetLevels())
						{
							// The fixed rebuild clears the whole device node, named entries
							// included, so the two AddNamedIONotInIOTree calls must follow it to
							// restore them.
							UpdateFixedResourceIONames(Tables.switcherRouterDeviceList[i], level);
							// Already on the UI thread here, so AddNamedIONotInIOTree runs at once
							// rather than being queued.
							AddNamedIONotInIOTree(Tables.switcherRouterDeviceList[i][level]._resourceItemInList);
							AddNamedIONotInIOTree(Tables.switcherRouterDeviceList[i][level]._resourceItemOutList);
						}
					}
					else
					{
						UpdateFixedResourceIONames(Tables.switcherRouterDeviceList[i], null);
						AddNamedIONotInIOTree(Tables.switcherRouterDeviceList[i][null]._resourceItemInList);
						AddNamedIONotInIOTree(Tables.switcherRouterDeviceList[i][null]._resourceItemOutList);
					}
				}
			}
			else
			{
				// The whole walk is reposted to the UI thread as one call.
				this.BeginInvoke(new MethodInvoker(this.UpdateAllResourceItemNames));
			}
		}

		/// <summary>
		/// Clears and refills both the "Input Names" and "Output Names" nodes of one device level.
		/// A direction whose node is not found is skipped.
		/// </summary>
		private void UpdateFixedResourceIONames(TopologyObject device, string level)
		{
			paintTree = false;

			TreeNode deviceNameNode;

			deviceNameNode = IOTreeLocateDeviceNameNode(device, level, IOTreeNodeType.INPUT);
			if (deviceNameNode != null)
			{
				// Children are removed from the front until none remain, each unregistered as a
				// header first so no header entry outlives its node.
				while (deviceNameNode.Nodes.Count > 0)
				{
					sourceSignalTree.RemoveHeaderNode(deviceNameNode.Nodes[0]);
					deviceNameNode.Nodes.RemoveAt(0);
				}

				AddFixedResourceInputs(device, level, deviceNameNode);
			}

			deviceNameNode = IOTreeLocateDeviceNameNode(device, level, IOTreeNodeType.OUTPUT);
			if (deviceNameNode != null)
			{
				while (deviceNameNode.Nodes.Count > 0)
				{
					sourceSignalTree.RemoveHeaderNode(deviceNameNode.Nodes[0]);
					deviceNameNode.Nodes.RemoveAt(0);
				}

				AddFixedResourceOutputs(device, level, deviceNameNode);
			}

			paintTree = true;
		}

		/// <summary>
		/// Fills parentNode from the device spec's input list. An entry of the form
		/// prefix[start-end] becomes groups of up to sixteen numbered items, and any other entry
		/// becomes a child of the Named Inputs node.
		/// </summary>
		private void AddFixedResourceInputs(TopologyObject device, string level, TreeNode parentNode)
		{
			int loopCount = 0;
			int startIndex, endIndex, startVal, endVal, inputIndex;
			string[] locatingList;
			string treeNodeName, prefix, inputIndexStr, tmpInputIndexStr, nodeName;
			TreeNode treeNode;
			ArrayList tmpListHolder;
			// This matches entries that end in a bracketed numeric range, such as "IN[1-32]".
			Regex bulkRegex = new Regex(@"[a-zA-Z0-9]*[[0-9]+-[0-9]+]$");

			// Devices without a name are skipped, because their node keys are built from the name.
			if (device.Name == null || device.Name == "")
				return;

			PortDevice portDevice = null;

			// Only routers and switchers have port devices here; any other device type returns
			// with nothing added.
			if (device.GetDeviceType() == PortDeviceType.ROUTER)
				portDevice = PortDeviceList.GetPortDevice(device.PortName, PortDeviceType.ROUTER);
			else if (device.GetDeviceType() == PortDeviceType.SWITCHER)
				portDevice = PortDeviceList.GetPortDevice(device.PortName, PortDeviceType.SWITCHER);
			else
			return;

			ResourceDeviceTemplate.ResourceDeviceInfo resourceDevice = null;

			if (portDevice != null)
			{
				resourceDevice = (ResourceDeviceTemplate.ResourceDeviceInfo)portDevice.deviceInfo;

				if (resourceDevice == null)
					return;
			}
			else
				return;

			ResourceIO.ResourceIOSpec ioSpec = ResourceIO.GetResourceIOSpec(resourceDevice.DeviceID);

			// One pass when the spec has an explicit input list; otherwise one pass per display
			// format of the device.
			if (ioSpec.InputList != null)
				loopCount = 1;
			else if (resourceDevice.IODisplayFormat != null)
				loopCount = resourceDevice.IODisplayFormat.Count;

			for (int i = 0; i < loopCount; i++)
			{
				tmpListHolder = new ArrayList();

				if (ioSpec.InputList != null)
				{
					foreach (string item in ioSpec.InputList)
						tmpListHolder.Add(item);
				}

				// The ArrayList is copied to a string array so the loop can index it; null entries
				// are skipped below.
				locatingList = (string[])tmpListHolder.ToArray(typeof(string));

				for (int x = 0; x < locatingList.Length; x++)
				{
					if (locatingList[x] != null)
					{
						if (bulkRegex.IsMatch(locatingList[x]))
						{
							// For "IN[1-32]": startIndex is 2 and endIndex is 4, so prefix is
							// "IN", startVal is 1 (one character from index 3) and endVal is 32
							// (the characters between '-' and the closing ']').
							startIndex = locatingList[x].IndexOf("[");
							endIndex = locatingList[x].IndexOf("-");

							prefix = locatingList[x].Substring(0, startIndex);
							startVal = Convert.ToInt32(locatingList[x].Substring(startIndex + 1, endIndex - startIndex - 1));
							endVal = Convert.ToInt32(locatingList[x].Substring(endIndex + 1, locatingList[x].Length - endIndex - 2));

							for (int j = startVal; j <= endVal; j++)
							{
								// With no explicit list, each index is formatted by this pass's
								// display format; otherwise the plain number is used.
								if (ioSpec.InputList == null)
									inputIndexStr = string.Format(resourceDevice.IODisplayFormat[i], j);
								else
									inputIndexStr = j.ToString();

								// A group header is made at every sixteenth item from the range
								// start. For 1 to 32 the headers are "Inputs from IN1 to IN16" and
								// "Inputs from IN17 to IN32"; for 1 to 20 the second one ends at
								// IN20, because endVal caps the upper bound.
								if ((j - startVal) % 16 == 0)
								{
									// 16 resource items representation
									inputIndex = j + 16 - 1 > endVal ? endVal : j + 16 - 1;

									if (ioSpec.InputList == null)
										tmpInputIndexStr = string.Format(resourceDevice.IODisplayFormat[i], inputIndex);
									else
										tmpInputIndexStr = inputIndex.ToString();

									treeNodeName = "Inputs from " + prefix + inputIndexStr + " to " + prefix + tmpInputIndexStr;

									// A header already present is left in place, so a repeated
									// call does not duplicate it.
									if (!parentNode.Nodes.ContainsKey(treeNodeName))
									{
										// Groups are inserted at the front by group number, which
										// keeps them ahead of any Named Inputs node appended at
										// the end.
										treeNode = parentNode.Nodes.Insert((j - startVal) / 16, treeNodeName, treeNodeName);
										sourceSignalTree.AddHeaderNode(treeNode);
									}
								}

								nodeName = NodeName.Generate("Inputs&Outputs", "ResourceItemIn", Utils.MakeSwitcherRouterName(device.Name, level, prefix + inputIndexStr, true));

								bool isReEntry = false;

								if (ioSpec.ReEntryListLookupTable.ContainsKey(prefix + inputIndexStr))
									isReEntry = true;

								// Item j goes under group (j - startVal) / 16, for example item 18
								// of a range starting at 1 goes into group 1. Re-entry inputs get
								// image index 2 and all others 1.
								parentNode.Nodes[(j - startVal) / 16].Nodes.Add(nodeName, prefix + inputIndexStr, isReEntry ? 2 : 1);
							}
						}
						else
						{
							// Append named resource items to this node
							TreeNode lastNode = parentNode.LastNode;

							// The Named Inputs node is kept as the last child, so later named
							// entries in the list reuse the one made by the first.
							if (lastNode == null || lastNode.Name != "Named Inputs Node")
							{
								treeNode = parentNode.Nodes.Add("Named Inputs Node", "Named Inputs");
								sourceSignalTree.AddHeaderNode(treeNode);
							}

							bool isReEntry = false;

							if (ioSpec.ReEntryListLookupTable.ContainsKey(locatingList[x]))
								isReEntry = true;

							string lookUpName;

							// When the device already holds an item under this name, its fallback
							// name becomes the node text; otherwise the raw spec name is shown.
							var item = Tables.GetResourceInputItem(device[level], locatingList[x]);
							if(item != null)
							{
								lookUpName = item.GetFallbackName();
							}
							else
							{
								lookUpName = locatingList[x];
							}
							
							parentNode.LastNode.Nodes.Add(NodeName.Generate("Inputs&Outputs", "ResourceItemIn", Utils.MakeSwitcherRouterName(device.Name, level, locatingList[x], true)), lookUpName, isReEntry ? 2 : 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Output counterpart of AddFixedResourceInputs, with the same range parsing, grouping by
		/// sixteen and Named Outputs handling. Output items carry image index 3 and have no
		/// re-entry check.
		/// </summary>
		private void AddFixedResourceOutputs(TopologyObject device, string level, TreeNode parentNode)
		{
			int loopCount = 0;
			int startIndex, endIndex, startVal, endVal, outputIndex;
			string[] locatingList;
			string treeNodeName, prefix, outputIndexStr, tmpOutputIndexStr, nodeName;
			TreeNode treeNode;
			ArrayList tmpListHolder;
			Regex bulkRegex = new Regex(@"[a-zA-Z0-9]*[[0-9]+-[0-9]+]$");

			if (device.Name == null || device.Name == "")
				return;

			PortDevice portDevice = null;

			if (device.GetDeviceType() == PortDeviceType.ROUTER)
				portDevice = PortDeviceList.GetPortDevice(device.PortName, PortDeviceType.ROUTER);
			else if (device.GetDeviceType() == PortDeviceType.SWITCHER)
				portDevice = PortDeviceList.GetPortDevice(device.PortName, PortDeviceType.SWITCHER);
			else
			return;

			ResourceDeviceTemplate.ResourceDeviceInfo resourceDevice = null;

			if (portDevice != null)
			{
				resourceDevice = (ResourceDeviceTemplate.ResourceDeviceInfo)portDevice.deviceInfo;

				if (resourceDevice == null)
					return;
			}
			else
				return;

			ResourceIO.ResourceIOSpec ioSpec = ResourceIO.GetResourceIOSpec(resourceDevice.DeviceID);

			if (ioSpec.OutputList != null)
				loopCount = 1;
			else if (resourceDevice.IODisplayFormat != null)
				loopCount = resourceDevice.IODisplayFormat.Count;

			for (int i = 0; i < loopCount; i++)
			{
				tmpListHolder = new ArrayList();

				if (ioSpec.OutputList != null)
				{
					foreach (string item in ioSpec.OutputList)
						tmpListHolder.Add(item);
				}

				locatingList = (string[])tmpListHolder.ToArray(typeof(string));

				for (int x = 0; x < locatingList.Length; x++)
				{
					if (locatingList[x] != null)
					{
						if (bulkRegex.IsMatch(locatingList[x]))
						{
							startIndex = locatingList[x].IndexOf("[");
							endIndex = locatingList[x].IndexOf("-");

							prefix = locatingList[x].Substring(0, startIndex);
							startVal = Convert.ToInt32(locatingList[x].Substring(startIndex + 1, endIndex - startIndex - 1));
							endVal = Convert.ToInt32(locatingList[x].Substring(endIndex + 1, locatingList[x].Length - endIndex - 2));

							for (int j = startVal; j <= endVal; j++)
							{
								if (ioSpec.OutputList == null)
									outputIndexStr = string.Format(resourceDevice.IODisplayFormat[i], j);
								else
									outputIndexStr = j.ToString();

								// Headers start at each sixteenth output from the range start,
								// with the end capped by endVal, as for inputs.
								if ((j - startVal) % 16 == 0)
								{
									// 16 resource items representation
									outputIndex = j + 16 - 1 > endVal ? endVal : j + 16 - 1;

									if (ioSpec.OutputList == null)
										tmpOutputIndexStr = string.Format(resourceDevice.IODisplayFormat[i], outputIndex);
									else
										tmpOutputIndexStr = outputIndex.ToString();

									treeNodeName = "Outputs from " + prefix + outputIndexStr + " to " + prefix + tmpOutputIndexStr;

									if (!parentNode.Nodes.ContainsKey(treeNodeName))
									{
										treeNode = parentNode.Nodes.Insert((j - startVal) / 16, treeNodeName, treeNodeName);
										sourceSignalTree.AddHeaderNode(treeNode);
									}
								}

								nodeName = NodeName.Generate("Inputs&Outputs", "ResourceItemOut", Utils.MakeSwitcherRouterName(device.Name, level, prefix + outputIndexStr, true));
								// The group index uses the same (j - startVal) / 16 arithmetic as
								// the header insert above, so each item lands under its own
								// header.
								parentNode.Nodes[(j - startVal) / 16].Nodes.Add(nodeName, prefix + outputIndexStr, 3);
							}
						}
						else
						{
							// Append named resource items to this node
							TreeNode lastNode = parentNode.LastNode;

							if (lastNode == null || lastNode.Name != "Named Outputs Node")
							{
								treeNode = parentNode.Nodes.Add("Named Outputs Node", "Named Outputs");
								sourceSignalTree.AddHeaderNode(treeNode);
							}

							string lookUpName;

							// As for inputs, an existing output item's fallback name is preferred
							// over the spec name.
							var item = Tables.GetResourceOutputItem(device[level], locatingList[x]);
							if (item != null)
							{
								lookUpName = item.GetFallbackName();
							}
							else
							{
								lookUpName = locatingList[x];
							}

							parentNode.LastNode.Nodes.Add(NodeName.Generate("Inputs&Outputs", "ResourceItemOut", Utils.MakeSwitcherRouterName(device.Name, level, locatingList[x], true)), lookUpName, 3);

						}
					}
				}
			}
		}

		/// <summary>
		/// Adds one named input under the device level's Named Inputs node, creating that node at
		/// the end if needed. Off the UI thread the call is reposted with the same three arguments.
		/// </summary>
		public void AddNamedInputToTree(TopologyObject device, string level, ResourceItemIO itemIO)
		{
			if (this.InvokeRequired == false)
			{
				if (device.Name == null || device.Name == "")
					return;

				paintTree = false;
				// paintTree is cleared before the lookup, and it is set again at the end even when
				// no device node is found.
				TreeNode parentNode = IOTreeLocateDeviceNameNode(device, level, IOTreeNodeType.INPUT);

				if (parentNode != null)
				{
					if (parentNode.LastNode == null || parentNode.LastNode.Name != "Named Inputs Node")
					{
						parentNode.Nodes.Add("Named Inputs Node", "Named Inputs");
						sourceSignalTree.AddHeaderNode(parentNode.LastNode);
					}

					// The node shows the fallback name but is keyed by the item's own name, so
					// renaming changes only the text.
					string itemName = itemIO.GetFallbackName();
					string nodeName = NodeName.Generate("Inputs&Outputs", "ResourceItemIn", Utils.MakeSwitcherRouterName(device.Name, level, itemIO.Name, true));

					// Items with an empty fallback name, or whose key already exists under the
					// named node, are not added, so repeated calls cannot duplicate an entry.
					if (!String.IsNullOrEmpty(itemName) && !parentNode.LastNode.Nodes.ContainsKey(nodeName))
					{
						ItemInputType inputType = ResourceItem.GetInputType(itemIO.InputType);
						// Re-entry inputs get image index 2 and all others image index 1, as in
						// the fixed lists.
						parentNode.LastNode.Nodes.Add(nodeName, itemName, inputType == ItemInputType.REENTRY ? 2 : 1);
					}
				}

				paintTree = true;
			}
			else
			{
				this.BeginInvoke(new AddNamedIOToTreeDelegate(this.AddNamedInputToTree), new object[] { device, level, itemIO });
			}
		}

		/// <summary>
		/// Output counterpart of AddNamedInputToTree. It adds one named output with image index 3
		/// under the Named Outputs node. It returns early for devices that are neither routers nor
		/// switchers.
		/// </summary>
		public void AddNamedOutputToTree(TopologyObject device, string level, ResourceItemIO itemIO)
		{
			if (this.InvokeRequired == false)
			{
				if (device.Name == null || device.Name == "")
					return;

				PortDevice portDevice = null;

				if (device.GetDeviceType() == PortDeviceType.ROUTER)
					portDevice = PortDeviceList.GetPortDevice(device.PortName, PortDeviceType.ROUTER);
				else if (device.GetDeviceType() == PortDeviceType.SWITCHER)
					portDevice = PortDeviceList.GetPortDevice(device.PortName, PortDeviceType.SWITCHER);
				else
				return;

				TreeNode parentNode = IOTreeLocateDeviceNameNode(device, level, IOTreeNodeType.OUTPUT);

				if (parentNode != null)
				{
					if (parentNode.LastNode == null || parentNode.LastNode.Name != "Named Outputs Node")
					{
						parentNode.Nodes.Add("Named Outputs Node", "Named Outputs");
						sourceSignalTree.AddHeaderNode(parentNode.LastNode);
					}

					string itemName = itemIO.GetFallbackName();
					string nodeName = NodeName.Generate("Inputs&Outputs", "ResourceItemOut", Utils.MakeSwitcherRouterName(device.Name, level, itemIO.Name, true));

					// An empty fallback name or an existing key leaves the tree unchanged.
					if (!String.IsNullOrEmpty(itemName) && !parentNode.LastNode.Nodes.ContainsKey(nodeName))
					{
						parentNode.LastNode.Nodes.Add(nodeName, itemName, 3);
					}
				}
			}
			else
			{
				this.BeginInvoke(new AddNamedIOToTreeDelegate(this.AddNamedOutputToTree), new object[] { device, level, itemIO });
			}
		}

		/// <summary>
		/// Places the "Input Names" node at inputNodeIndexPos and the "Output Names" node right
		/// after it in the top level of sourceSignalTree, then fills both with the device's fixed
		/// lists.
		/// </summary>
		public void AddResourceInputOutputNode(TopologyObject device, string level, int inputNodeIndexPos)
		{
			TreeNode treeNode = null;

			if (String.IsNullOrEmpty(device.Name))
				return;

			string deviceText, inputNodeName, outputNodeName;

			// Appending " Level " and the level gives the same text that
			// IOTreeLocateDeviceNameNode searches for, so both must build it alike.
			deviceText = device.Name;

			if (!String.IsNullOrEmpty(level))
				deviceText += " Level " + level;

			// An empty item name in MakeSwitcherRouterName gives the device-level key, which is
			// distinct for inputs and outputs.
			inputNodeName = NodeName.Generate("Inputs&Outputs", "ResourceItemIn", Utils.MakeSwitcherRouterName(device.Name, level, "", false));
			outputNodeName = NodeName.Generate("Inputs&Outputs", "ResourceItemOut", Utils.MakeSwitcherRouterName(device.Name, level, "", false));

			// Inside the current count, the pair is added only if no top-level node already has
			// the input key; the output node is not checked separately.
			if (inputNodeIndexPos < sourceSignalTree.Nodes.Count)
			{
				bool exists = false;
				for (int x = 0; x < sourceSignalTree.Nodes.Count; x++)
				{
					if (sourceSignalTree.Nodes[x].Name == inputNodeName)
					{
						exists = true;
						break;
					}
				}

				if (!exists)
				{
					treeNode = sourceSignalTree.Nodes.Insert(inputNodeIndexPos, inputNodeName, deviceText + " - Input Names");
					sourceSignalTree.AddHeaderNode(treeNode);
					AddFixedResourceInputs(device, level, treeNode);

					treeNode = sourceSignalTree.Nodes.Insert(inputNodeIndexPos + 1, outputNodeName, deviceText + " - Output Names");
					sourceSignalTree.AddHeaderNode(treeNode);
					AddFixedResourceOutputs(device, level, treeNode);
				}
			}
			else
			{
				// Past the end, empty placeholder nodes are appended until the position exists.
				// For example, with 3 nodes and position 5, nodes 3, 4 and 5 are added, node 5
				// becomes the input node and the output node is appended at 6.
				do
				{
					sourceSignalTree.Nodes.Add("");
				} while (inputNodeIndexPos >= sourceSignalTree.Nodes.Count);

				sourceSignalTree.Nodes[inputNodeIndexPos].Name = inputNodeName;
				sourceSignalTree.Nodes[inputNodeIndexPos].Text = deviceText + " - Input Names";
				sourceSignalTree.AddHeaderNode(sourceSignalTree.Nodes[inputNodeIndexPos]);
				AddFixedResourceInputs(device, level, sourceSignalTree.Nodes[inputNodeIndexPos]);

				treeNode = sourceSignalTree.Nodes.Add(outputNodeName, deviceText + " - Output Names");
				sourceSignalTree.AddHeaderNode(treeNode);
				// After the padding the count is exactly inputNodeIndexPos + 1, so the appended
				// output node sits at inputNodeIndexPos + 1.
				AddFixedResourceOutputs(device, level, sourceSignalTree.Nodes[inputNodeIndexPos + 1]);
			}
		}

		/// <summary>
		/// Finds a device's input or output node by exact display text among the top-level nodes
		/// only. It returns the first match, or null when there is none.
		/// </summary>
		private TreeNode IOTreeLocateDeviceNameNode(TopologyObject device, string level, IOTreeNodeType nodeType)
		{
			string findName;
			string deviceText = device.Name;

			if (!String.IsNullOrEmpty(level))
				deviceText += " Level " + level;

			if (nodeType == IOTreeNodeType.INPUT)
				findName = deviceText + " - Input Names";
			else
				findName = deviceText + " - Output Names";

			foreach (TreeNode node in sourceSignalTree.Nodes)
			{
				if (node.Text == findName)
					return node;
			}
			return null;
		}

		/// <summary>
		/// Each element of args must be an UpdateResourceItemWrapper, and each one is queued as a
		/// resource item update.
		/// </summary>
		void UpdateTSIResourceItem(TSISystem tsi, object[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				UpdateResourceItemWrapper data = (UpdateResourceItemWrapper)args[i];

				// When Config.SendOnlySrcWithShortLongName is set, items with neither a short nor
				// a long name are not sent.
				if (!Config.SendOnlySrcWithShortLongName)
					tsi.scheduler.ScheduleUpdateResourceItem(data.ioType, data.item, data.resourceDevice.Name, data.level, 0, 1);
				else
				{
					if (!String.IsNullOrEmpty(data.item.ShortName) || !String.IsNullOrEmpty(data.item.LongName))
						tsi.scheduler.ScheduleUpdateResourceItem(data.ioType, data.item, data.resourceDevice.Name, data.level, 0, 1);
				}
			}
		}

		/// <summary>
		/// Queues a properties update for each wrapped item, with the fixed false flag and trailing
		/// arguments shown.
		/// </summary>
		void UpdateTSIPropertiesInput(TSISystem tsi, object[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				UpdateResourceItemWrapper data = (UpdateResourceItemWrapper)args[i];
				tsi.scheduler.ScheduleUpdatePropertiesIO(data.ioType, data.item, data.resourceDevice.Name, data.level, false, 0, 1);
			}
		}

		/// <summary>
		/// args[0] is the deletion flag, and every later element is an Interconnect queued with
		/// that flag.
		/// </summary>
		void UpdateTSIInterconnect(TSISystem tsi, object[] args)
		{
			bool wasDeletion = false;

			for (int i = 0; i < args.Length; i++)
			{
				if (i == 0)
					wasDeletion = (bool)args[i];
				else
				{
					Interconnect interconnect = (Interconnect)args[i];
					tsi.scheduler.ScheduleUpdateInterconnect(interconnect, wasDeletion, 0, 1);
				}
			}
		}

		void UpdateTSIParallelDevice(TSISystem tsi, object[] args)
		{
			// The base port address table is rebuilt before it is passed on, so each update sees
			// the current port layout.
			PortDeviceList.BuildBasePortAddress();

			for (int i = 0; i < args.Length; i++)
			{
				object obj = args[i];

				// Elements that are not Parallel4212Device are skipped.
				if (obj is Parallel4212Device)
				{
					Parallel4212Device parallelDevice = (Parallel4212Device)obj;
					tsi.scheduler.ScheduleUpdateParallel4212Device(parallelDevice, PortDeviceList.basePortAddressTable, 1, 1);
				}
			}
		}

		void UpdateTSIVirtualGPIDevice(TSISystem tsi, object[] args)
		{
			PortDeviceList.BuildBasePortAddress();

			for (int i = 0; i < args.Length; i++)
			{
				object obj = args[i];

				if (obj is UpdateVirtualGPIOutputWrapper)
				{
					UpdateVirtualGPIOutputWrapper virtGPIOutputWrapper = (UpdateVirtualGPIOutputWrapper)obj;
					// The wrapper's zero-based deviceIndex is passed on as deviceIndex + 1.
					tsi.scheduler.ScheduleUpdateVirtualGPIDevice((VirtualGPIDevice)virtGPIOutputWrapper.device, PortDeviceList.basePortAddressTable, virtGPIOutputWrapper.deviceIndex + 1, 1);
				}
			}
		}

		/// <summary>
		/// args[0] is the deletion flag, and each later element is an object[] of status outputs
		/// that all share that flag.
		/// </summary>
		void UpdateTSIStatusOutput(TSISystem tsi, object[] args)
		{
			bool wasDeletion = false;

			PortDeviceList.BuildBasePortAddress();

			for (int i = 0; i < args.Length; i++)
			{
				if (i == 0)
					wasDeletion = (bool)args[i];
				else
				{
					object[] tmpArgs = (object[])args[i];

					for (int y = 0; y < tmpArgs.Length; y++)
					{
						// Any element that is not a GPIOutput is cast to CPanelLED, so other types
						// would throw InvalidCastException.
						if (tmpArgs[y] is GPIOutput)
							tsi.scheduler.ScheduleUpdateGPIOut((GPIOutput)tmpArgs[y], wasDeletion, PortDeviceList.basePortAddressTable);
						else
							tsi.scheduler.ScheduleUpdateRCPLED((CPanelLED)tmpArgs[y], wasDeletion, PortDeviceList.basePortAddressTable);
					}
				}
			}
		}

		void UpdateTSIStatusOutputControl(TSISystem tsi, object[] args)
		{
			PortDeviceList.BuildBasePortAddress();

			for (int i = 0; i < args.Length; i++)
			{
				UpdateStatusOutputControlWrapper data = (UpdateStatusOutputControlWrapper)args[i];

				// Wrappers with a null device or status output are skipped.
				if (data.device != null && data.statusOutput != null)
					tsi.scheduler.ScheduleUpdateStatusOutputControl(data.statusOutput, data.device, PortDeviceList.basePortAddressTable);
			}
		}

		void UpdateTSIStatusOutputMessages(TSISystem tsi, object[] args)
		{
			PortDeviceList.BuildBasePortAddress();

			for (int i = 0; i < args.Length; i++)
			{
				object obj = args[i];

				// Each output is queued twice: as a non-deletion output update, then as a
				// status-control update with its owning unit (a GPI output's interface unit or an
				// LED's control panel).
				if (obj is GPIOutput)
				{
					tsi.scheduler.ScheduleUpdateGPIOut((GPIOutput)obj, false, PortDeviceList.basePortAddressTable);
					tsi.scheduler.ScheduleUpdateStatusOutputControl((GPIOutput)obj, ((GPIOutput)obj).GPIOutputUnit.InterfaceUnit, PortDeviceList.basePortAddressTable);
				}
				else
				{
					tsi.scheduler.ScheduleUpdateRCPLED((CPanelLED)obj, false, PortDeviceList.basePortAddressTable);
					tsi.scheduler.ScheduleUpdateStatusOutputControl((CPanelLED)obj, ((CPanelLED)obj).ControlPanel.ControlPanel, PortDeviceList.basePortAddressTable);
				}
			}
		}

		void UpdateTSIOutputControl(TSISystem tsi, object[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				Destination destination = (Destination)args[i];
				// Each destination is queued with its zero-based position and the total count of
				// args.
				tsi.scheduler.ScheduleUpdateResourceOutputControl(destination, i, args.Length);
			}
		}

		void UpdateTSIVariableControl(TSISystem tsi, object[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				GlobalExpression variable = (GlobalExpression)args[i];
				// Unlike the output control updates, the position passed here is one-based.
				tsi.scheduler.ScheduleUpdateGlobalExpression(variable, i + 1, args.Length);
			}
		}

		/// <summary>
		/// Each element must be a UMDDevice, and each is queued as a text override update.
		/// </summary>
		void UpdateTSIStatusDeviceOverride(TSISystem tsi, object[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				UMDDevice device = (UMDDevice)args[i];
				tsi.scheduler.ScheduleUpdateStatusDeviceTextOverride(device, 1, 1);
			}
		}
	}
}
