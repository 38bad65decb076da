/*
 * Keeps the form's tree views in step with the in-memory tables. Each method prunes child nodes
 * whose backing entry is gone, then inserts nodes for entries that lack one, placing them by the
 * entry's list index where it can. Every rebuild must run on the UI thread: when called from
 * another thread, a method posts itself back through mainFormControl.BeginInvoke and returns at
 * once. Node keys are built with NodeName.Generate and decoded with NodeName.Read, so several
 * pruning passes depend on the two agreeing on the name part. Each rebuild holds the shared
 * paintTree flag false while it edits nodes and writes its elapsed milliseconds to Trace. The GPI
 * output method also edits gpiOutList and controlPanelList before rebuilding its nodes.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq.Expressions;

using TallyConsoleApplication;

namespace TallyConsoleApplication
{
	public partial class frmTallySystem : Form
	{
		/// <summary>
		/// Rebuilds the child nodes of one tally map's node under "tallyMapsInputNode" to match
		/// mainTallyMap's inputs. A null map skips all tree work but still logs the timing. A map
		/// with no matching node changes nothing.
		/// </summary>
		public void UpdateTreeListTallyMapInputs(TallyMap mainTallyMap)
		{
			// InvokeRequired is false only on the thread that owns the control. Otherwise the else
			// branch posts the same call with the same argument and returns before the tree
			// changes; the posted call then arrives here on the UI thread.
			if (mainFormControl.InvokeRequired == false)
			{
				DateTime startTime = DateTime.Now;

				TallyMapInput tempTallyMapInput = null;

				if (mainTallyMap != null)
				{
					TreeNode tallyMapNode = null;
					// paintTree is cleared before any node collection is touched and is set back
					// only after both passes finish.
					paintTree = false;

					// Find the node corresponding to the input map the user is on
					foreach (TreeNode nodeTallyMap in layoutTree.Nodes["tallyMapsInputNode"].Nodes)
					{
						// Compares the decoded destination part of each node key with the map
						// name, and stops at the first match.
						if (NodeName.Read(nodeTallyMap.Name).destNodeName == mainTallyMap.Name)
						{
							tallyMapNode = nodeTallyMap;
							break;
						}
					}

					// If there is at least one node with tally map name, proceed
					if (tallyMapNode != null)
					{
						// Remove any nodes that don't match existing entries
						for (int j = 0; j < tallyMapNode.Nodes.Count; j++)
						{
							TreeNode tempNode = tallyMapNode.Nodes[j];
							NodeName.NodeNameStruct nodeNameStruct = NodeName.Read(tempNode.Name);

							// Special case, input map is deleted, but it still at top of list
							// Delete its entire contents
							tempTallyMapInput = (TallyMapInput)mainTallyMap.pkTallyMapHash[nodeNameStruct.destNodeName];
							// Input node keys are built from UniqueID in the insertion pass, so
							// the decoded name is looked up as a UniqueID in pkTallyMapHash. A
							// null result means the input no longer exists, and its node is
							// dropped.
							if (tempTallyMapInput == null)
							{
								tallyMapNode.Nodes.Remove(tempNode);
								// Removing a node shifts later nodes down one index, so j steps
								// back to revisit this slot. Example: with nodes [A,B,C], removing
								// B at j=1 leaves C at index 1; j-- followed by j++ checks index 1
								// again.
								j--;
							}
						}

						// Check for missing nodes that need to be inserted
						for (int i = 0; i < mainTallyMap.GetTallyMapInputs().Count; i++)
						{
							tempTallyMapInput = mainTallyMap.GetTallyMapInputs()[i];
							// An input without a UniqueID gets no node, since its key is built
							// from that ID.
							if (string.IsNullOrEmpty(tempTallyMapInput.UniqueID) == false)
							{
								// Check if the name matches
								string strTallyMapInputNode = NodeName.Generate("Layout", "TallyMapInputs", tempTallyMapInput.UniqueID);
								// A node whose key already exists is left where it is. Math.Min
								// keeps the insert position within the current child count, so
								// when earlier inputs have no node yet, the new one goes to the
								// end. Example: input i=4 with only 2 child nodes is inserted at
								// index 2. The node text is the input's Name, while its key
								// carries the UniqueID.
								if (tallyMapNode.Nodes.ContainsKey(strTallyMapInputNode) == false)
								{
									// Insert node in order of the map grid
									TreeNode nodeTallyMapInput = tallyMapNode.Nodes.Insert(Math.Min(i, tallyMapNode.Nodes.Count), strTallyMapInputNode, tempTallyMapInput.Name);
								}
							}
						}
					}
					paintTree = true;
				}
        // StackFrame(0) is this method's own frame, so the trace reads like
        // "frmTallySystem.UpdateTreeListTallyMapInputs: Execution time is 12.5ms". Trace.Write
        // adds no line break, and every method below logs its timing the same way.
        DateTime stopTime = DateTime.Now;
        TimeSpan duration = (stopTime - startTime);
        StackFrame frame = new StackFrame(0, true);
        Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
			}
			else
			{
				// The object array carries mainTallyMap into the re-invocation on the UI thread.
				mainFormControl.BeginInvoke(new UpdateTreeListTallyMapInputsDelegate(UpdateTreeListTallyMapInputs), new object[] { mainTallyMap });
			}
		}

		/// <summary>
		/// Syncs the signal nodes under signalGridView.ParentTreeListNode with
		/// Tables.interconnectList, keeping them in list order. Nothing happens when UpdateTree is
		/// false or mainFormControl is null.
		/// </summary>
		public void UpdateTreeListSignalNames()
		{
			if (signalGridView.UpdateTree)
			{
				if (mainFormControl != null)
				{
					if (mainFormControl.InvokeRequired == false)
					{
						DateTime startTime = DateTime.Now;

						paintTree = false;

						// Remove any nodes that don't match existing entries
						for (int i = 0; i < signalGridView.ParentTreeListNode.Nodes.Count; i++)
						{
							TreeNode tempNode = signalGridView.ParentTreeListNode.Nodes[i];

							// Pruning here looks up the node's display text, not its decoded key.
							// A node survives as long as some signal entry carries that text.
							Interconnect result = Tables.GetSignalEntry(tempNode.Text);
							if (result == null)
							{
								signalGridView.ParentTreeListNode.Nodes.Remove(tempNode);
								i--;	// indexes have now been adjusted
							}
						}

						// Check for missing nodes that need to be inserted
						for (int i = 0; i < Tables.interconnectList.Count; i++)
						{
							// Unnamed signals are skipped and get no node.
							if (string.IsNullOrEmpty(Tables.interconnectList[i].Name) == false)
							{
								// Check if the name matches
								string strSignalNode = NodeName.Generate("Signals&Sources", "Signal", Tables.interconnectList[i].Name);
								// Walks the list and the child nodes in lockstep. When the node at
								// the same index has a different key, the signal's node is
								// inserted there; past the end, it is appended. Example: list
								// [X,Y,Z] with nodes [X,Z] inserts Y at index 1 because node 1 is
								// Z, giving [X,Y,Z]; at i=2 the keys match and nothing changes.
								if (i < signalGridView.ParentTreeListNode.Nodes.Count)
								{
									// Check if the name matches
									if (signalGridView.ParentTreeListNode.Nodes[i].Name != strSignalNode)
										signalGridView.ParentTreeListNode.Nodes.Insert(i, strSignalNode, Tables.interconnectList[i].Name);
								}
								else
								{
									signalGridView.ParentTreeListNode.Nodes.Add(strSignalNode, Tables.interconnectList[i].Name);
								}
							}
						}
						paintTree = true;
            DateTime stopTime = DateTime.Now;
            TimeSpan duration = (stopTime - startTime);
            StackFrame frame = new StackFrame(0, true);
            Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
					}
					else
					{
						// MethodInvoker fits because the method takes no arguments. The posted
						// call rechecks UpdateTree once it runs on the UI thread.
						mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListSignalNames));
					}
				}
			}
		}

		/// <summary>
		/// Uses the same scheme for Tables.sourceList under sourceGridView. The insertion pass,
		/// however, tests for the key anywhere among the children rather than position by position.
		/// </summary>
		public void UpdateTreeListSourceNames()
		{
			if (sourceGridView.UpdateTree)
			{
				if (mainFormControl != null)
				{
					if (mainFormControl.InvokeRequired == false)
					{
						DateTime startTime = DateTime.Now;

						paintTree = false;

						// Remove any nodes that don't match existing entries
						for (int i = 0; i < sourceGridView.ParentTreeListNode.Nodes.Count; i++)
						{
							TreeNode tempNode = sourceGridView.ParentTreeListNode.Nodes[i];

							// As with signals, the lookup uses the node's display text.
							Source result = Tables.GetSourceEntry(tempNode.Text);
							if (result == null)
							{
								sourceGridView.ParentTreeListNode.Nodes.Remove(tempNode);
								i--;	// indexes have now been adjusted
							}
						}

						// Check for missing nodes that need to be inserted
						for (int i = 0; i < Tables.sourceList.Count; i++)
						{
							if (string.IsNullOrEmpty(Tables.sourceList[i].Name) == false)
							{
								// Check if the name matches
								string strSourceNode = NodeName.Generate("Signals&Sources", "Source", Tables.sourceList[i].Name);
								// Because presence is checked with ContainsKey, a source whose
								// node sits at another position is left there. Only missing
								// sources are inserted, at Math.Min(i, Count), which appends when
								// fewer than i nodes exist.
								if (sourceGridView.ParentTreeListNode.Nodes.ContainsKey(strSourceNode) == false)
								{
									// Insert node in order of the map grid
									TreeNode nodeSourceList = sourceGridView.ParentTreeListNode.Nodes.Insert(Math.Min(i, sourceGridView.ParentTreeListNode.Nodes.Count), strSourceNode, Tables.sourceList[i].Name);
								}
							}
						}
						paintTree = true;
            DateTime stopTime = DateTime.Now;
            TimeSpan duration = (stopTime - startTime);
            StackFrame frame = new StackFrame(0, true);
            Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
					}
					else
					{
						mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListSourceNames));
					}
				}
			}
		}

		/// <summary>
		/// Uses the same lockstep scheme as the signal names, for Tables.destList under
		/// destGridView.
		/// </summary>
		public void UpdateTreeListDestinationNames()
		{
			if (destGridView.UpdateTree)
			{
				if (mainFormControl != null)
				{
					if (mainFormControl.InvokeRequired == false)
					{
						DateTime startTime = DateTime.Now;

						paintTree = false;

						// Remove any nodes that don't match existing entries
						for (int i = 0; i < destGridView.ParentTreeListNode.Nodes.Count; i++)
						{
							TreeNode tempNode = destGridView.ParentTreeListNode.Nodes[i];

							// The lookup uses the node's display text, not its decoded key.
							Destination result = Tables.GetDestinationEntry(tempNode.Text);
							if (result == null)
							{
								destGridView.ParentTreeListNode.Nodes.Remove(tempNode);
								i--;	// indexes have now been adjusted
							}
						}

						// Check for missing nodes that need to be inserted
						for (int i = 0; i < Tables.destList.Count; i++)
						{
							// Check if the name matches
							string strDestNode = NodeName.Generate("Signals&Sources", "Destination", Tables.destList[i].Name);
							// Unlike signals and sources, no empty-name check is made here. Every
							// destination, named or not, is compared position by position and gets
							// a node when its key is absent at that index.
							if (i < destGridView.ParentTreeListNode.Nodes.Count)
							{
								// Check if the name matches
								if (destGridView.ParentTreeListNode.Nodes[i].Name != strDestNode)
									destGridView.ParentTreeListNode.Nodes.Insert(i, strDestNode, Tables.destList[i].Name);
							}
							else
							{
								destGridView.ParentTreeListNode.Nodes.Add(strDestNode, Tables.destList[i].Name);
							}
						}
						paintTree = true;
            DateTime stopTime = DateTime.Now;
            TimeSpan duration = (stopTime - startTime);
            StackFrame frame = new StackFrame(0, true);
            Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
					}
					else
					{
						mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListDestinationNames));
					}
				}
			}
		}

		/// <summary>
		/// Runs the UMD, GPI and LED refreshes in that order. Each one checks
		/// deviceExpGridView.UpdateTree and marshals to the UI thread on its own, so a call from
		/// another thread posts three separate calls.
		/// </summary>
		private void UpdateTreeListStatusDeviceExpressions()
		{
			UpdateTreeListUMDExpressions();
			UpdateTreeListGPIExpressions();
			UpdateTreeListLEDExpressions();
		}

		/// <summary>
		/// Syncs the children of expressionTree's "umdControlNode" with Tables.umdControlExpList.
		/// It depends on that root node existing in expressionTree.
		/// </summary>
		public void UpdateTreeListUMDExpressions()
		{
			if (deviceExpGridView.UpdateTree)
			{
				if (mainFormControl.InvokeRequired == false)
				{
					StatusDeviceControlExpression tempStatusDeviceControlExpression;
					DateTime startTime = DateTime.Now;

					paintTree = false;
					// ApplyFilter runs before either pass. The removal lookup through the
					// filtered-table getter and the insertion loop then both work from the list
					// after filtering.
					Tables.umdControlExpList.ApplyFilter();
					TreeNode UMDExpressionNode = expressionTree.Nodes["umdControlNode"];

					// Remove any nodes that don't match existing entries
					for (int j = 0; j < UMDExpressionNode.Nodes.Count; j++)
					{
						TreeNode tempNode = UMDExpressionNode.Nodes[j];
						NodeName.NodeNameStruct nodeNameStruct = NodeName.Read(tempNode.Name);
						// The decoded destination part of the node key is the expression name
						// passed to NodeName.Generate in the insertion pass. A null result from
						// the filtered lookup removes the node.
						tempStatusDeviceControlExpression = Tables.GetUMDControlExpressionFromFilteredTable(nodeNameStruct.destNodeName);
						if (tempStatusDeviceControlExpression == null)
						{
							UMDExpressionNode.Nodes.Remove(tempNode);
							j--;	// indexes have now been adjusted
						}
					}

					// Check for missing nodes that need to be inserted
					for (int k = 0; k < Tables.umdControlExpList.Count; k++)
					{
						tempStatusDeviceControlExpression = Tables.umdControlExpList[k];
						if (string.IsNullOrEmpty(tempStatusDeviceControlExpression.Name) == false)
						{
							// Check if the name matches
							string strUMDControlExpressionNode = NodeName.Generate("Expressions", "UMDExpression", Tables.umdControlExpList[k].Name);
							// An expression whose key already exists keeps its current position,
							// and unnamed ones are skipped. Missing ones are inserted at
							// Math.Min(k, Count), which appends when fewer than k nodes exist.
							if (UMDExpressionNode.Nodes.ContainsKey(strUMDControlExpressionNode) == false)
							{
								// Insert node in order of the map grid
								TreeNode nodeUMDControlExpression = UMDExpressionNode.Nodes.Insert(Math.Min(k, UMDExpressionNode.Nodes.Count), strUMDControlExpressionNode, Tables.umdControlExpList[k].Name);
							}
						}
					}
					paintTree = true;
          DateTime stopTime = DateTime.Now;
          TimeSpan duration = (stopTime - startTime);
          StackFrame frame = new StackFrame(0, true);
          Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
				}
				else
				{
					mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListUMDExpressions));
				}
			}
		}

		/// <summary>
		/// Works like the UMD version, for gpiControlExpList under "gpiControlNode", with keys of
		/// kind "GPIExpression".
		/// </summary>
		public void UpdateTreeListGPIExpressions()
		{
			if (deviceExpGridView.UpdateTree)
			{
				if (mainFormControl.InvokeRequired == false)
				{
					StatusDeviceControlExpression tempStatusDeviceControlExpression;
					DateTime startTime = DateTime.Now;

					paintTree = false;
					Tables.gpiControlExpList.ApplyFilter();
					TreeNode GPIExpressionNode = expressionTree.Nodes["gpiControlNode"];

					// Remove any nodes that don't match existing entries
					for (int j = 0; j < GPIExpressionNode.Nodes.Count; j++)
					{
						TreeNode tempNode = GPIExpressionNode.Nodes[j];
						NodeName.NodeNameStruct nodeNameStruct = NodeName.Read(tempNode.Name);
						tempStatusDeviceControlExpression = Tables.GetGPIControlExpressionFromFilteredTable(nodeNameStruct.destNodeName);
						if (tempStatusDeviceControlExpression == null)
						{
							GPIExpressionNode.Nodes.Remove(tempNode);
							j--;	// indexes have now been adjusted
						}
					}

					// Check for missing nodes that need to be inserted
					for (int k = 0; k < Tables.gpiControlExpList.Count; k++)
					{
						tempStatusDeviceControlExpression = Tables.gpiControlExpList[k];
						if (string.IsNullOrEmpty(tempStatusDeviceControlExpression.Name) == false)
						{
							// Check if the name matches
							string strGPIControlExpressionNode = NodeName.Generate("Expressions", "GPIExpression", Tables.gpiControlExpList[k].Name);
							if (GPIExpressionNode.Nodes.ContainsKey(strGPIControlExpressionNode) == false)
							{
								// Insert node in order of the map grid
								TreeNode nodeGPIControlExpression = GPIExpressionNode.Nodes.Insert(Math.Min(k, GPIExpressionNode.Nodes.Count), strGPIControlExpressionNode, Tables.gpiControlExpList[k].Name);
							}
						}
					}
					paintTree = true;
          DateTime stopTime = DateTime.Now;
          TimeSpan duration = (stopTime - startTime);
          StackFrame frame = new StackFrame(0, true);
          Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
				}
				else
				{
					mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListGPIExpressions));
				}
			}
		}

		/// <summary>
		/// Works like the UMD version, for LEDControlExpList under "LEDControlNode". Keys use the
		/// kind "RCPLEDExpression", so any code reading these keys must expect that kind.
		/// </summary>
		public void UpdateTreeListLEDExpressions()
		{
			if (deviceExpGridView.UpdateTree)
			{
				if (mainFormControl.InvokeRequired == false)
				{
					StatusDeviceControlExpression tempStatusDeviceControlExpression;
					DateTime startTime = DateTime.Now;

					paintTree = false;
					Tables.LEDControlExpList.ApplyFilter();
					TreeNode LEDExpressionNode = expressionTree.Nodes["LEDControlNode"];

					// Remove any nodes that don't match existing entries
					for (int j = 0; j < LEDExpressionNode.Nodes.Count; j++)
					{
						TreeNode tempNode = LEDExpressionNode.Nodes[j];
						NodeName.NodeNameStruct nodeNameStruct = NodeName.Read(tempNode.Name);
						tempStatusDeviceControlExpression = Tables.GetLEDControlExpressionFromFilteredTable(nodeNameStruct.destNodeName);
						if (tempStatusDeviceControlExpression == null)
						{
							LEDExpressionNode.Nodes.Remove(tempNode);
							j--;	// indexes have now been adjusted
						}
					}

					// Check for missing nodes that need to be inserted
					for (int k = 0; k < Tables.LEDControlExpList.Count; k++)
					{
						tempStatusDeviceControlExpression = Tables.LEDControlExpList[k];
						if (string.IsNullOrEmpty(tempStatusDeviceControlExpression.Name) == false)
						{
							// Check if the name matches
							string strLEDControlExpressionNode = NodeName.Generate("Expressions", "RCPLEDExpression", Tables.LEDControlExpList[k].Name);
							if (LEDExpressionNode.Nodes.ContainsKey(strLEDControlExpressionNode) == false)
							{
								// Insert node in order of the map grid
								TreeNode nodeLEDControlExpression = LEDExpressionNode.Nodes.Insert(Math.Min(k, LEDExpressionNode.Nodes.Count), strLEDControlExpressionNode, Tables.LEDControlExpList[k].Name);
							}
						}
					}
					paintTree = true;
          DateTime stopTime = DateTime.Now;
          TimeSpan duration = (stopTime - startTime);
          StackFrame frame = new StackFrame(0, true);
          Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
				}
				else
				{
					mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListLEDExpressions));
				}
			}
		}

		/// <summary>
		/// Handles output control expressions under "outputControlNode". It is gated by
		/// outCtrlGridView.UpdateTree rather than deviceExpGridView, and its entries are
		/// ControlExpression instead of StatusDeviceControlExpression.
		/// </summary>
		public void UpdateTreeListOutputControlExpressions()
		{
			if (outCtrlGridView.UpdateTree)
			{
				if (mainFormControl.InvokeRequired == false)
				{
					ControlExpression tempControlExpression;
					DateTime startTime = DateTime.Now;

					paintTree = false;
					Tables.outputControlExpList.ApplyFilter();
					TreeNode outCtrlExpressionNode = expressionTree.Nodes["outputControlNode"];

					// Remove any nodes that don't match existing entries
					for (int j = 0; j < outCtrlExpressionNode.Nodes.Count; j++)
					{
						TreeNode tempNode = outCtrlExpressionNode.Nodes[j];
						NodeName.NodeNameStruct nodeNameStruct = NodeName.Read(tempNode.Name);
						tempControlExpression = Tables.GetOutputControlExpressionFromFilteredTable(nodeNameStruct.destNodeName);
						if (tempControlExpression == null)
						{
							outCtrlExpressionNode.Nodes.Remove(tempNode);
							j--;	// indexes have now been adjusted
						}
					}

					// Check for missing nodes that need to be inserted
					for (int k = 0; k < Tables.outputControlExpList.Count; k++)
					{
						tempControlExpression = Tables.outputControlExpList[k];
						if (string.IsNullOrEmpty(tempControlExpression.Name) == false)
						{
							// Check if the name matches
							string strOutputControlExpressionNode = NodeName.Generate("Expressions", "OutputControlExpression", Tables.outputControlExpList[k].Name);
							if (outCtrlExpressionNode.Nodes.ContainsKey(strOutputControlExpressionNode) == false)
							{
								// Insert node in order of the map grid
								TreeNode nodeOutputControlExpression = outCtrlExpressionNode.Nodes.Insert(Math.Min(k, outCtrlExpressionNode.Nodes.Count), strOutputControlExpressionNode, Tables.outputControlExpList[k].Name);
							}
						}
					}
					paintTree = true;
          DateTime stopTime = DateTime.Now;
          TimeSpan duration = (stopTime - startTime);
          StackFrame frame = new StackFrame(0, true);
          Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
				}
				else
				{
					mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListOutputControlExpressions));
				}
			}
		}

		/// <summary>
		/// Syncs the children of GPIInputTree's "GPIInNode" with the 4211, 4212 and RCP interface
		/// device lists, plus the virtual GPI ports, in that group order. It also refreshes each
		/// unit's values.
		/// </summary>
		public void UpdateTreeListGPIInputUnits()
		{
			if (mainFormControl != null)
			{
				if (mainFormControl.InvokeRequired == false)
				{
					TreeNode tempNode;
					string myKey;
					ParallelInterfaceDevice tempDevice;
					DateTime startTime = DateTime.Now;
					paintTree = false;

					// Remove any nodes that don't match existing entries
					TreeNode GPIInNode = GPIInputTree.Nodes["GPIInNode"];
					for (int i = 0; i < GPIInNode.Nodes.Count; i++)
					{
						// Each node's Tag holds its device, and reading it back decides which
						// table must still contain the node's text.
						tempDevice = (ParallelInterfaceDevice)GPIInNode.Nodes[i].Tag;
						// A node is removed when its device type's unique-ID table lacks the node
						// text, or a virtual device has neither a TCP/IP nor a serial port device
						// of that name, or the Tag is null. The is tests are false for null, so
						// only the last term catches a missing Tag.
						if (((tempDevice is Parallel4211Device) && (uniqueIDPKTables.interfaceDevice4211.ContainsKey(GPIInNode.Nodes[i].Text) == false)) ||
							((tempDevice is Parallel4212Device) && (uniqueIDPKTables.interfaceDevice4212.ContainsKey(GPIInNode.Nodes[i].Text) == false)) ||
							((tempDevice is RCPDevice) && (uniqueIDPKTables.interfaceDeviceRCP.ContainsKey(GPIInNode.Nodes[i].Text) == false)) ||
							((tempDevice is VirtualGPIDevice) && (PortDeviceList.GetPortDevice(tempDevice.Name, PortDeviceType.VIRTUAL_GPI_TCPIP) == null) && (PortDeviceList.GetPortDevice(tempDevice.Name, PortDeviceType.VIRTUAL_GPI_SERIAL) == null)) || (tempDevice == null))
						{
							// The header node is dropped before RemoveAt, while index i still
							// points at this node. Then i-- keeps the next node from being
							// skipped.
							GPIInputTree.RemoveHeaderNode(GPIInNode.Nodes[i]);
							GPIInNode.Nodes.RemoveAt(i);
							i--;	// to keep looking at the same index
						}
					}

					// Make a new entry based on the list
					for (int i = 0; i < Tables.interfaceDevice4211List.Count; i++)
					{
						myKey = NodeName.Generate("ParallelInputs", "GPI", Tables.interfaceDevice4211List[i].Name);
						// Find with false searches only direct children and returns an empty array
						// when the key is absent.
						TreeNode[] keys = GPIInNode.Nodes.Find(myKey, false);
						if (keys.Length == 0)
						{
							// 4211 devices come first and are inserted at their own list index.
							tempNode = GPIInNode.Nodes.Insert(i, myKey, Tables.interfaceDevice4211List[i].Name);
							tempNode.Tag = Tables.interfaceDevice4211List[i];
							GPIInputTree.AddHeaderNode(tempNode);
						}
						else
							tempNode = keys[0];

						// Runs for new and existing nodes alike, so every listed unit has its
						// values refreshed on each call.
						UpdateTreeListGPIInputValues(tempNode);
					}

					for (int i = 0; i < Tables.interfaceDevice4212List.Count; i++)
					{
						myKey = NodeName.Generate("ParallelInputs", "GPI", Tables.interfaceDevice4212List[i].Name);
						TreeNode[] keys = GPIInNode.Nodes.Find(myKey, false);
						if (keys.Length == 0)
						{
							// 4212 devices are placed after the 4211 group by adding the 4211
							// count to i, capped at the child count. Example: with 2 4211 devices,
							// 4212 index 1 targets index 3, or the end if fewer than 3 nodes
							// exist.
							tempNode = GPIInNode.Nodes.Insert(Math.Min(i + Tables.interfaceDevice4211List.Count, GPIInNode.Nodes.Count), myKey, Tables.interfaceDevice4212List[i].Name);
							tempNode.Tag = Tables.interfaceDevice4212List[i];
							GPIInputTree.AddHeaderNode(tempNode);
						}
						else
							tempNode = keys[0];

						UpdateTreeListGPIInputValues(tempNode);
					}

					for (int i = 0; i < Tables.interfaceDeviceRCPList.Count; i++)
					{
						myKey = NodeName.Generate("ParallelInputs", "GPI", Tables.interfaceDeviceRCPList[i].Name);
						TreeNode[] keys = GPIInNode.Nodes.Find(myKey, false);
						if (keys.Length == 0)
						{
							// RCP devices are offset by the sizes of both earlier groups.
							tempNode = GPIInNode.Nodes.Insert(Math.Min(i + Tables.interfaceDevice4211List.Count + Tables.interfaceDevice4212List.Count, GPIInNode.Nodes.Count), myKey, Tables.interfaceDeviceRCPList[i].Name);
							tempNode.Tag = Tables.interfaceDeviceRCPList[i];
							GPIInputTree.AddHeaderNode(tempNode);
						}
						else
							tempNode = keys[0];

						UpdateTreeListGPIInputValues(tempNode);
					}

					foreach (PortDevice port in PortDeviceList.gpiPortDeviceList)
					{
						// Only virtual GPI ports over TCP/IP or serial get nodes here. Other port
						// types in gpiPortDeviceList are skipped.
						if ((port.Type == PortDeviceType.VIRTUAL_GPI_TCPIP) || (port.Type == PortDeviceType.VIRTUAL_GPI_SERIAL))
						{
							myKey = NodeName.Generate("ParallelInputs", "GPI", port.Name);
							TreeNode[] keys = GPIInNode.Nodes.Find(myKey, false);
							if (keys.Length == 0)
							{
								// Every new virtual port targets the same index, the combined size
								// of the three device groups. Several ports added in one pass
								// therefore each land at that position, ahead of the one added
								// before.
								tempNode = GPIInNode.Nodes.Insert(Math.Min(Tables.interfaceDevice4211List.Count + Tables.interfaceDevice4212List.Count + Tables.interfaceDeviceRCPList.Count, GPIInNode.Nodes.Count), myKey, port.Name);
								GPIOutputUnit tempGPIOut = Tables.GetGPIOutputUnit(port.Name);
								// The Tag comes from the GPI output unit of the same name. If no
								// such unit exists, the Tag stays null and the next call's removal
								// pass drops the node.
								if (tempGPIOut != null)
									tempNode.Tag = tempGPIOut.InterfaceUnit;
								GPIInputTree.AddHeaderNode(tempNode);
							}
							else
								tempNode = keys[0];

							UpdateTreeListGPIInputValues(tempNode);
						}
					}
					paintTree = true;
          DateTime stopTime = DateTime.Now;
          TimeSpan duration = (stopTime - startTime);
          StackFrame frame = new StackFrame(0, true);
          Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
				}
				else
				{
					mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListGPIInputUnits));
				}
			}
		}

		/// <summary>
		/// Brings the GPI output data lists in line with the device tables first, then brings the
		/// tree under GPIOutGridView.ParentTreeListNode in line with those lists.
		/// </summary>
		public void UpdateTreeListGPIOutputUnits()
		{
			if (mainFormControl.InvokeRequired == false)
			{
				DateTime startTime = DateTime.Now;
				paintTree = false;
				TreeNode GPIOutNode = GPIOutGridView.ParentTreeListNode;

				// Remove any GPI Output units that do not belong to the portDeviceList
				for (int i = 0; i < Tables.gpiOutList.Count; i++)
				{
					// Entries with empty names are never pruned by this pass.
					if (string.IsNullOrEmpty(Tables.gpiOutList[i].Name) == false)
					{
						ParallelInterfaceDevice tempDevice = Tables.gpiOutList[i].InterfaceUnit;
						// An output unit is dropped when the table for its 4211 or 4212 device
						// lacks the unit name, or when its virtual device has no TCP/IP or serial
						// port. Units with other device types are kept.
						if (((tempDevice is Parallel4211Device) && (uniqueIDPKTables.interfaceDevice4211.ContainsKey(Tables.gpiOutList[i].Name) == false)) ||
							((tempDevice is Parallel4212Device) && (uniqueIDPKTables.interfaceDevice4212.ContainsKey(Tables.gpiOutList[i].Name) == false)) ||
							((tempDevice is VirtualGPIDevice) && (PortDeviceList.GetPortDevice(tempDevice.Name, PortDeviceType.VIRTUAL_GPI_TCPIP) == null) && (PortDeviceList.GetPortDevice(tempDevice.Name, PortDeviceType.VIRTUAL_GPI_SERIAL) == null)))
						{
							// Removal goes through Tables.RemoveAt rather than the list itself.
							// Then i-- revisits the slot the next entry shifts into.
							Tables.RemoveAt(Tables.gpiOutList, i);
							i--;
						}
					}
				}

				// Remove any CPanel Output units that do not belong to the portDeviceList
				for (int i = 0; i < Tables.controlPanelList.Count; i++)
				{
					if (string.IsNullOrEmpty(Tables.controlPanelList[i].Name) == false)
					{
						ParallelInterfaceDevice tempDevice = Tables.controlPanelList[i].ControlPanel;
						// Control panels are pruned the same way: RCP devices are checked against
						// interfaceDeviceRCP and virtual devices against the port list.
						if (((tempDevice is RCPDevice) && (uniqueIDPKTables.interfaceDeviceRCP.ContainsKey(Tables.controlPanelList[i].Name) == false)) ||
							((tempDevice is VirtualGPIDevice) && (PortDeviceList.GetPortDevice(tempDevice.Name, PortDeviceType.VIRTUAL_GPI_TCPIP) == null) && (PortDeviceList.GetPortDevice(tempDevice.Name, PortDeviceType.VIRTUAL_GPI_SERIAL) == null)))
						{
							Tables.RemoveAt(Tables.controlPanelList, i);
							i--;
						}
					}
				}

				//Add necessary unit outputs based on device list
				for (int i = 0; i < Tables.interfaceDevice4211List.Count; i++)
				{
					// A unit is created only when no output unit with the device's name exists. A
					// new unit whose Name comes out empty is discarded.
					GPIOutputUnit outUnit = Tables.GetGPIOutputUnit(Tables.interfaceDevice4211List[i].Name);
					if (outUnit == null)
					{
						outUnit = new GPIOutputUnit(Tables.interfaceDevice4211List[i]);
						if (string.IsNullOrEmpty(outUnit.Name) == false)
						{
							// Placement follows the device's list index: the unit is inserted at i
							// when i is within the list, otherwise appended.
							if (i < Tables.gpiOutList.Count)
								Tables.Insert(i, Tables.gpiOutList, outUnit);
							else
								Tables.Add(Tables.gpiOutList, outUnit);
						}
					}
				}
				for (int i = 0; i < Tables.interfaceDevice4212List.Count; i++)
				{
					GPIOutputUnit outUnit = Tables.GetGPIOutputUnit(Tables.interfaceDevice4212List[i].Name);
					if (outUnit == null)
					{
						outUnit = new GPIOutputUnit(Tables.interfaceDevice4212List[i]);
						if (string.IsNullOrEmpty(outUnit.Name) == false)
						{
							// 4212 units are placed after the 4211 group by adding the 4211 count
							// to i.
							if ((i + Tables.interfaceDevice4211List.Count) < Tables.gpiOutList.Count)
								Tables.Insert(i + Tables.interfaceDevice4211List.Count, Tables.gpiOutList, outUnit);
							else
								Tables.Add(Tables.gpiOutList, outUnit);
						}
					}
				}
				for (int i = 0; i < PortDeviceList.gpiPortDeviceList.Count; i++)
				{
					if ((PortDeviceList.gpiPortDeviceList[i].Type == PortDeviceType.VIRTUAL_GPI_TCPIP) || (PortDeviceList.gpiPortDeviceList[i].Type == PortDeviceType.VIRTUAL_GPI_SERIAL))
					{
						GPIOutputUnit outUnit = Tables.GetGPIOutputUnit(PortDeviceList.gpiPortDeviceList[i].Name);
						if (outUnit == null)
						{
							// A virtual port has no device table entry, so a VirtualGPIDevice is
							// built here carrying the port's name and the port itself.
							VirtualGPIDevice tempDevice = new VirtualGPIDevice();
							tempDevice.Name = PortDeviceList.gpiPortDeviceList[i].Name;
							tempDevice.Port = PortDeviceList.gpiPortDeviceList[i];
							outUnit = new GPIOutputUnit(tempDevice);
							if (string.IsNullOrEmpty(outUnit.Name) == false)
							{
								// i counts every entry of gpiPortDeviceList, including non-virtual
								// ones the type test skips, so the target grows with those too.
								// Example: if port 0 is not virtual and port 1 is, with one 4211
								// and no 4212 device, port 1 targets index 1+1+0=2.
								if ((i + Tables.interfaceDevice4211List.Count + Tables.interfaceDevice4212List.Count) < Tables.gpiOutList.Count)
									Tables.Insert(i + Tables.interfaceDevice4211List.Count + Tables.interfaceDevice4212List.Count, Tables.gpiOutList, outUnit);
								else
									Tables.Add(Tables.gpiOutList, outUnit);
							}
						}
					}
				}
				for (int i = 0; i < Tables.interfaceDeviceRCPList.Count; i++)
				{
					// RCP devices feed controlPanelList rather than gpiOutList, each one wrapped
					// in a CPanel.
					CPanel panelUnit = Tables.GetControlPanel(Tables.interfaceDeviceRCPList[i].Name);
					if (panelUnit == null)
					{
						panelUnit = new CPanel(Tables.interfaceDeviceRCPList[i]);
						if (string.IsNullOrEmpty(panelUnit.Name) == false)
						{
							if (i < Tables.controlPanelList.Count)
								Tables.Insert(i, Tables.controlPanelList, panelUnit);
							else
								Tables.Add(Tables.controlPanelList, panelUnit);
						}
					}
				}

				//remove extraneous nodes
				for (int i = 0; i < GPIOutNode.Nodes.Count; i++)
				{
					// A node stays if its text names either an output unit or a control panel.
					// Only nodes matching neither are removed, together with their header node in
					// GPIInputTree.
					GPIOutputUnit outUnit = Tables.GetGPIOutputUnit(GPIOutNode.Nodes[i].Text);
					if (outUnit == null)
					{
						CPanel panelUnit = Tables.GetControlPanel(GPIOutNode.Nodes[i].Text);
						if (panelUnit == null)
						{
							GPIInputTree.RemoveHeaderNode(GPIOutNode.Nodes[i]);
							GPIOutNode.Nodes.RemoveAt(i);
							i--;
						}
					}
				}

				TreeNode tempNode;
				string myKey;
				for (int i = 0; i < Tables.gpiOutList.Count; i++)
				{
					// tempNode is reset on each pass, so only nodes created in this pass get a Tag
					// and a header node; existing nodes keep theirs.
					tempNode = null;
					myKey = NodeName.Generate("Hardware", "GPIOUT", Tables.gpiOutList[i].Name);
					if (GPIOutNode.Nodes.ContainsKey(myKey) == false)
					{
						// This insert uses i directly, with no Math.Min cap.
						tempNode = GPIOutNode.Nodes.Insert(i, myKey, Tables.gpiOutList[i].Name);
					}
					if (tempNode != null)
					{
						tempNode.Tag = Tables.gpiOutList[i].InterfaceUnit;
						GPIInputTree.AddHeaderNode(tempNode);
					}
				}

				for (int i = 0; i < Tables.controlPanelList.Count; i++)
				{
					myKey = NodeName.Generate("Hardware", "GPIOUT", Tables.controlPanelList[i].Name);
					if (GPIOutNode.Nodes.ContainsKey(myKey) == false)
					{
						// Panel nodes follow the output unit nodes, offset by gpiOutList's count
						// and capped at the child count.
						tempNode = GPIOutNode.Nodes.Insert(Math.Min(i + Tables.gpiOutList.Count, GPIOutNode.Nodes.Count), myKey, Tables.controlPanelList[i].Name);
						tempNode.Tag = Tables.controlPanelList[i].ControlPanel;
						GPIInputTree.AddHeaderNode(tempNode);
					}
				}

				// Runs while paintTree is still false, before the repaint request.
				UpdateTreeListGPIOutputNames();
				paintTree = true;
				// Invalidate queues a repaint of GPIInputTree once the flag has been set back.
				GPIInputTree.Invalidate();
        DateTime stopTime = DateTime.Now;
        TimeSpan duration = (stopTime - startTime);
        StackFrame frame = new StackFrame(0, true);
        Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
			}
			else
			{
				mainFormControl.BeginInvoke(new MethodInvoker(UpdateTreeListGPIOutputUnits));
			}
		}

		// The approach to this is to remove the nodes for any macro that no longer is assigned to this button group then
		//  insert them in order.  Simple, easy solution.
		public void UpdateTreeListRCPMacroDefinitionNames(RCPButtonGroup group)
		{
			// Nothing happens when macroEditorGridView.UpdateTree is false. If the group's node is
			// not found, only the timing is logged.
			if (macroEditorGridView.UpdateTree)
			{
				if (mainFormControl.InvokeRequired == false)
				{
					DateTime startTime = DateTime.Now;
					paintTree = false;

					TreeNode buttonGroupNodes = macroEditorGridView.ParentTreeListNode;

					// Identify our button group tree node
					string nodeName = NodeName.Generate("Layout", "RCPButtonGroupProperties", group.Name);

					// Cannot assume that nodeName does not exist
					TreeNode[] buttonGroupTreeNodes = buttonGroupNodes.Nodes.Find(nodeName, false);

					// Erase any extraneous nodes
					TreeNode subNode = null;
					// Only the first node found with the group's key is updated.
					if (buttonGroupTreeNodes.Length > 0)
					{
						for (int i = 0; i < buttonGroupTreeNodes[0].Nodes.Count; i++)
						{
							subNode = buttonGroupTreeNodes[0].Nodes[i];

							NodeName.NodeNameStruct NodeNameStructure;
							NodeNameStructure = NodeName.Read(subNode.Name);

							// A macro node stays only while Tables.GetRCPMacro finds a macro for
							// this group under the decoded name.
							RCPMacroDefinition check = Tables.GetRCPMacro(group.Name, NodeNameStructure.destNodeName);
							if (check == null)
							{
								buttonGroupTreeNodes[0].Nodes.Remove(subNode);
								i--;
							}
						}


						// Insert any node not previously known in group according to its index
						for (int i = 0; i < group.GetAssignedMacroList().Count; i++)
						{
							RCPMacroDefinition macroDef = group.GetAssignedMacroList()[i];

							// The key joins the group and macro names with "::", so macros sharing
							// a name in different groups get distinct keys.
							string myKey = NodeName.Generate("Layout", "RCPMacro", group.Name + "::" + macroDef.Name);
							// Uses the same lockstep as the signal names: the node is inserted at
							// i when node i's key differs, and appended past the end.
							if (i < buttonGroupTreeNodes[0].Nodes.Count)
							{
								if (buttonGroupTreeNodes[0].Nodes[i].Name != myKey)
									buttonGroupTreeNodes[0].Nodes.Insert(i, myKey, macroDef.Name);
							}
							else
							{
								buttonGroupTreeNodes[0].Nodes.Add(myKey, macroDef.Name);
							}
						}
					}
					paintTree = true;
          DateTime stopTime = DateTime.Now;
          TimeSpan duration = (stopTime - startTime);
          StackFrame frame = new StackFrame(0, true);
          Trace.Write(frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + ": Execution time is " + duration.TotalMilliseconds + "ms");
				}
				else
				{
					// group travels in the object array to the call made on the UI thread.
					mainFormControl.BeginInvoke(new UpdateTreeListRCPMacroDefinitionNamesDelegate(UpdateTreeListRCPMacroDefinitionNames), new object[] { group });
				}
			}
		}

		/// <summary>
		/// Refreshes every button group in Tables.RCPButtonGroupList. Off the UI thread, each
		/// group's call posts its own BeginInvoke.
		/// </summary>
		public void UpdateTreeListRCPMacroDefinitionNames()
		{
			foreach (RCPButtonGroup group in Tables.RCPButtonGroupList)
				UpdateTreeListRCPMacroDefinitionNames(group);
		}
	}
}
