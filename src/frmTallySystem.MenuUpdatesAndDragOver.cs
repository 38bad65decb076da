/*
 * Keeps the main form's Edit, View and File menus and its backup status bar in step with the
 * current grid, the focused control and the TSI connections, and decides which dragged tree nodes
 * each grid cell accepts. Each menu and status updater checks InvokeRequired and, when called off
 * the UI thread, queues itself with BeginInvoke instead of running. A drag starts in a tree's
 * ItemDrag handler, which passes the tree's selected nodes to DoDragDrop. Each grid's DragOver
 * handler hit-tests the cursor, picks a rule by column and calls DoDragAcceptance with the node
 * sources allowed there. The DragDrop helpers then write the dropped items into consecutive rows,
 * adding rows through the bound IBindingList when the drop reaches the grid's new-row placeholder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using TallyConsoleApplication;
using TallyConsoleApplication.Communication;

using Renci.SshNet;

using System.IO;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        #region Menu Updates
        /// <summary>
        /// Sets the Edit menu from currentGridView. With no grid, every item is disabled. With a
        /// selection, copy and paste are enabled, and the row items then depend on the current
        /// cell's read-only flag and on its row index.
        /// </summary>
        private void UpdateEditMenu() {
			if (!this.InvokeRequired) {
				if (currentGridView != null) {
					selectAllToolStripMenuItem.Enabled = true;

					// A selection exists when there is a current cell, or when both
					// selectedCellGroupStart and selectedCellGroupEnd are set. One end of a group
					// alone counts as no selection.
					if ((currentGridView.CurrentCell != null) || (currentGridView.selectedCellGroupStart != null && currentGridView.selectedCellGroupEnd != null)) {
						// have selection
						copyToolStripMenuItem.Enabled = true;
						pasteToolStripMenuItem.Enabled = true;

						if (currentGridView.CurrentCell == null) {
							// no current cell, group selection only
							rowsToolStripMenuItem.Enabled = false;
							removeRowToolStripMenuItem.Enabled = false;
							usingCommandWindowToolStripMenuItem.Enabled = false;
							currentCellToolStripMenuItem.Enabled = false;
							// With a group-only selection, the group's start row decides the
							// replication items. A group starting at row 3 enables them, while one
							// starting at row 0 disables them, as does a current cell on row 0
							// further down.
							if (currentGridView.selectedCellGroupStart.RowIndex > 0) {
								replicatedRowToolStripMenuItem.Enabled = true;
								nReplicatedRowsToolStripMenuItem.Enabled = true;
							} else {
								replicatedRowToolStripMenuItem.Enabled = false;
								nReplicatedRowsToolStripMenuItem.Enabled = false;
							}
						} else {
							rowsToolStripMenuItem.Enabled = true;
							// A read-only current cell leaves the Rows menu enabled but disables
							// every item that edits or replicates the row.
							if (currentGridView.CurrentCell.ReadOnly)
							{
								removeRowToolStripMenuItem.Enabled = false;
								usingCommandWindowToolStripMenuItem.Enabled = false;
								currentCellToolStripMenuItem.Enabled = false;
								replicatedRowToolStripMenuItem.Enabled = false;
								nReplicatedRowsToolStripMenuItem.Enabled = false;

							}
							else
							{
								removeRowToolStripMenuItem.Enabled = true;
								usingCommandWindowToolStripMenuItem.Enabled = true;
								currentCellToolStripMenuItem.Enabled = true;
								if (currentGridView.CurrentCell.RowIndex > 0)
								{
									replicatedRowToolStripMenuItem.Enabled = true;
									nReplicatedRowsToolStripMenuItem.Enabled = true;
								}
								else
								{
									replicatedRowToolStripMenuItem.Enabled = false;
									nReplicatedRowsToolStripMenuItem.Enabled = false;
								}
							}
						}
					} else {
						rowsToolStripMenuItem.Enabled = false;
						removeRowToolStripMenuItem.Enabled = false;
						replicatedRowToolStripMenuItem.Enabled = false;
						nReplicatedRowsToolStripMenuItem.Enabled = false;
						usingCommandWindowToolStripMenuItem.Enabled = false;
						currentCellToolStripMenuItem.Enabled = false;
					}

					// Column items apply only to dynamic columns. The selected column must be at
					// or past DynamicColumnIndex, and removal also needs CanRemoveDynamicColumn to
					// allow it. For example, with DynamicColumnIndex 5 and column 3 selected, both
					// items are off.
					if (currentGridView.HasDynamicColumns()) {
						if (currentGridView.SelectedColumnIndex >= currentGridView.DynamicColumnIndex) {
							columnsToolStripMenuItem.Enabled = true;
							if (currentGridView.CanRemoveDynamicColumn(currentGridView.SelectedColumnIndex)) {
								removeColumnToolStripMenuItem.Enabled = true;
							} else {
								removeColumnToolStripMenuItem.Enabled = false;
							}
						} else {
							columnsToolStripMenuItem.Enabled = false;
							removeColumnToolStripMenuItem.Enabled = false;
						}
					} else {
						columnsToolStripMenuItem.Enabled = false;
						removeColumnToolStripMenuItem.Enabled = false;
					}
				} else {
					copyToolStripMenuItem.Enabled = false;
					pasteToolStripMenuItem.Enabled = false;
					currentCellToolStripMenuItem.Enabled = false;
					removeRowToolStripMenuItem.Enabled = false;
					rowsToolStripMenuItem.Enabled = false;
					columnsToolStripMenuItem.Enabled = false;
					removeColumnToolStripMenuItem.Enabled = false;
					replicatedRowToolStripMenuItem.Enabled = false;
					nReplicatedRowsToolStripMenuItem.Enabled = false;
					selectAllToolStripMenuItem.Enabled = false;
					usingCommandWindowToolStripMenuItem.Enabled = false;
				}
			} else {
			    // BeginInvoke queues the same method on the form's thread and returns at once, so
			    // the calling thread never waits for the menu to change.
			    this.BeginInvoke(new MethodInvoker(this.UpdateEditMenu));
            }
		}

		/// <summary>
		/// Enables the four navigation items from the focused control. The area tab strip can move
		/// down, and right only when a grid exists. The grid can move only left. A tree in
		/// treeViewList can move up, and right when a grid exists. When none of these has focus,
		/// all four are disabled.
		/// </summary>
		private void UpdateViewMenu() {
			if (!this.InvokeRequired) {
				if (areaSelectionTab.Focused) {
					navigateToLeftControlToolStripMenuItem.Enabled = false;
					navigateToRightControlToolStripMenuItem.Enabled = (currentGridView != null);					
					navigateToUpperControlToolStripMenuItem.Enabled = false;
					navigateToLowerControlToolStripMenuItem.Enabled = true;
				} else if (currentGridView != null && currentGridView.Focused) {
					navigateToLeftControlToolStripMenuItem.Enabled = true;
					navigateToRightControlToolStripMenuItem.Enabled = false;					
					navigateToUpperControlToolStripMenuItem.Enabled = false;
					navigateToLowerControlToolStripMenuItem.Enabled = false;
				} else {
					// treeViewList is indexed by tab position, so it needs at least TabCount
					// entries. The first focused tree sets the items and returns before the
					// all-off fallback below.
					for (int n = 0; n < areaSelectionTab.TabCount; n++) {
						if (treeViewList[n].Focused) {
							navigateToLeftControlToolStripMenuItem.Enabled = false;
							navigateToRightControlToolStripMenuItem.Enabled = (currentGridView != null);
							navigateToUpperControlToolStripMenuItem.Enabled = true;
							navigateToLowerControlToolStripMenuItem.Enabled = false;
							return;
						}
					}
				
					navigateToLeftControlToolStripMenuItem.Enabled = false;
					navigateToRightControlToolStripMenuItem.Enabled = false;
					navigateToUpperControlToolStripMenuItem.Enabled = false;
					navigateToLowerControlToolStripMenuItem.Enabled = false;				
				}			
			} else {
				this.BeginInvoke(new MethodInvoker(this.UpdateViewMenu));
			}
		}

	    /// <summary>
	    /// Puts the session file's name into the Save and Save As captions, with &amp; marking each
	    /// access-key letter. The thread check goes through mainFormControl rather than this form.
	    /// </summary>
	    public void UpdateFileSaveMenu()
	    {
			if (!mainFormControl.InvokeRequired)
			{
				// A null or empty name, or the "<New Unsaved Session>" marker, means there is no
				// file on disk, so the plain captions are used.
				if ((!string.IsNullOrEmpty(Session.Filename)) && (Session.Filename != "<New Unsaved Session>"))
				{
					string sessionFileName = Utils.GetFileName(Session.Filename);
					saveToolStripMenuItem.Text = "&Save " + sessionFileName;
					saveAsToolStripMenuItem.Text = "Save " + sessionFileName + " &As...";
				}
				else
				{
     				saveToolStripMenuItem.Text = "&Save";
					saveAsToolStripMenuItem.Text = "Save &As...";
				}
			}
			else
		    {
                mainFormControl.BeginInvoke(new MethodInvoker(this.UpdateFileSaveMenu));
            }
		}

	    /// <summary>
	    /// Hashes the saved session file with MD5, compares it byte by byte with the hash held by
	    /// the TSI's backup process, and stores the result in BackupFileInSync. The flag starts
	    /// true and any differing byte clears it. An empty hash on either side also sets it false.
	    /// Exceptions are written to Trace and not rethrown, so the flag keeps whatever value it
	    /// last had.
	    /// </summary>
	    private void CompareBackupFileWithCurrent(TSISystem tsi)
	    {
		    // Compare current session
		    byte[] arrayCurrent = new byte[0];
            byte[] arrayBackup = new byte[0];
		    try
			{
			    // An unsaved session has no file to hash, so arrayCurrent stays empty and the
			    // check below reports the backup as not in sync.
			    if (Session.Filename != "<New Unsaved Session>")
			    {
				    FileInfo sessionFileInfo = new FileInfo(Session.Filename);
				    using (FileStream sessionStream = sessionFileInfo.OpenRead())
				    {
			            arrayCurrent = System.Security.Cryptography.MD5.Create().ComputeHash(sessionStream);
				    }
			    }

			    // Compare backup session only if it is available
                if (tsi.BackupProcess != null)
                {
			        arrayBackup = tsi.BackupProcess.BackupFileHashValue;
			        tsi.BackupProcess.BackupFileInSync = true;
			        if ((arrayBackup.Length != 0) && (arrayCurrent.Length != 0))
			        {
				        // The loop does not stop at the first mismatch, but it can only ever clear
				        // the flag, so the result is the same.
				        for (int i = 0; i < arrayBackup.Length; i++)
				        {
					        if (arrayBackup[i] != arrayCurrent[i])
					        {
						        tsi.BackupProcess.BackupFileInSync = false;
					        }
				        }
			        }
			        else
			        {
				        tsi.BackupProcess.BackupFileInSync = false;
			        }
		        }
		    }
		    catch (Exception ex)
		    {
				Trace.Write("Exception thrown when comparing current and backup file content(Checksum)." + ex.ToString());
		    }

	    }

		/// <summary>
		/// Builds one status per TSI and shows the highest on the status bar. A TSI with Backup set
		/// gets COMS_ERROR when CommError is set, and VALID or INVALID overwrites that when it has
		/// validated backup names. validBackup and count carry over from one TSI to the next, so a
		/// TSI's status also reflects the TSIs visited before it.
		/// </summary>
		public void UpdateConnectedTSIBackupStateToolbar() {

			int count = 0; // per TSI contribution signifies maximum count of backup available on any TSI
			bool validBackup = true; // overall backup state of all TSI connected with the status bar
			// commError becomes true for any TSI with Backup enabled. If no TSI has backup, it
			// stays false and the labels are blanked at the end whatever the switch set.
			bool commError = false;
			// Iterate over each connected TSI - identify the maximum of available backup.
			List<TSIBackupValidationStatus> tempStatusList = new List<TSIBackupValidationStatus>();
		    // Holds the last non-null BackupProtocolUsed among backup TSIs, shown in
		    // TSIBackupComsLabel.
		    string protocolString = "";
			if (!this.InvokeRequired) {

				
				foreach (TSISystem tsi in TSISystemList.tsiSystemList) {
					bool tempValidBackup = true;
					int tempCount = 0;
					TSIBackupValidationStatus tempTSIBackupStatus = TSIBackupValidationStatus.NONE;
					if (tsi.Backup) {
						commError = true;
						if (tsi.BackupProtocolUsed != null)
							protocolString = tsi.BackupProtocolUsed;
						if (tsi.CommError)
							tempTSIBackupStatus = TSIBackupValidationStatus.COMS_ERROR;
						// A TSI is valid only when every BackupValidationStatus entry is FILE_OK
						// and the BackupConfigStatus entry at the same index is WRITTEN. For
						// example, statuses [FILE_OK, FILE_OK] with the second config not WRITTEN
						// make it invalid. BackupConfigStatus must have at least as many entries.
						if (tsi.ValidatedBackupName != null && tsi.ValidatedBackupName.Count > 0) {
							tempCount = tsi.BackupValidationStatus.Count;
							for (int i = 0; i < tsi.BackupValidationStatus.Count; i++) {
								if (tsi.BackupValidationStatus.ElementAt(i) == UDPProtocol.FileControlActionValidateStatus.FILE_OK) {
									if (tsi.BackupConfigStatus.ElementAt(i) == UDPProtocol.ConfigStatus.WRITTEN) {
										tempValidBackup = tempValidBackup && true;
									} else {
										tempValidBackup = false;
									}
								} else
									tempValidBackup = false;
							}
							validBackup = validBackup && tempValidBackup;
							// count keeps the largest number of backup entries on any one TSI. For
							// example, TSIs with 1 and 3 entries give count 3, which selects the
							// plural wording below.
							count = tempCount > count ? tempCount : count;
							// A TSI whose validated names exist but whose status list is empty
							// yields INVALID here, unless an earlier TSI already raised count
							// above 0.
							if (validBackup && count > 0) {
								tempTSIBackupStatus = TSIBackupValidationStatus.VALID;
							} else {
								tempTSIBackupStatus = TSIBackupValidationStatus.INVALID;
							}
						}
					}
					// Every TSI adds exactly one entry, and a TSI without backup adds NONE.
					tempStatusList.Add(tempTSIBackupStatus);
				}
				// Takes the largest enum value, so the declaration order of
				// TSIBackupValidationStatus decides which state wins when TSIs disagree.
				TSIBackupValidationStatus tempStatus = TSIBackupValidationStatus.NONE;
			    foreach (TSIBackupValidationStatus i in tempStatusList) {
			        if (tempStatus < i)
			            tempStatus = i;
			    }
				// VALID uses plural wording only for count above 1. INVALID uses singular wording
				// only for count exactly 1, so count 0 reads as plural there.
				switch (tempStatus) {
					case TSIBackupValidationStatus.VALID :
						if (count > 1)
							TSIBackupStatusLabel.Text = "All TSI backup files are valid\n";
						else
							TSIBackupStatusLabel.Text = "TSI backup file is valid\n";
						TSIBackupStatusLabel.Image = Properties.Resources.backup_icon_blue;
						break;
					case TSIBackupValidationStatus.INVALID :
						if (count == 1)
							TSIBackupStatusLabel.Text = "TSI backup file is invalid\n";
						else
							TSIBackupStatusLabel.Text = "One or more TSI backup files are invalid\n";
						TSIBackupStatusLabel.Image = Properties.Resources.backup_icon_red;
						break;
					case TSIBackupValidationStatus.COMS_ERROR :
						TSIBackupStatusLabel.Text = "TSI backup information missing. UDP communication error";
						TSIBackupStatusLabel.Image = Properties.Resources.backup_icon_red;
						break;
					case TSIBackupValidationStatus.NONE :
						statusLabel.BorderSides = ToolStripStatusLabelBorderSides.None;
						TSIBackupStatusLabel.Text = "...";
						TSIBackupStatusLabel.Image = Properties.Resources.backup_icon_blue;
						TSIBackupStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.None;
						TSIBackupComsLabel.Text = "";
						break;
				}
				// Adds a sunken left border unless the label already has borders on all sides or a
				// RaisedOuter style.
				if (commError) {
					if (TSIBackupStatusLabel.BorderSides != ToolStripStatusLabelBorderSides.All && !(TSIBackupStatusLabel.BorderStyle==Border3DStyle.RaisedOuter)) {
						TSIBackupStatusLabel.BorderSides=ToolStripStatusLabelBorderSides.Left;
						TSIBackupStatusLabel.BorderStyle = Border3DStyle.SunkenOuter;
					}
					TSIBackupComsLabel.Text = protocolString;
				} else {
					// Clears the text and image the switch may have just set, since no TSI has
					// backup enabled.
					TSIBackupStatusLabel.Text = "";
					TSIBackupStatusLabel.Image = null;
					TSIBackupStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.None;
					TSIBackupComsLabel.Text = "";
				}
			} else {
				// BeginInvoke: with Invoke, a backup that failed while File > New waited for it
				// (DisconnectSession, StopBackupProcess) hung the program for good.
				this.BeginInvoke(new MethodInvoker(this.UpdateConnectedTSIBackupStateToolbar));
			}
		}

		/// <summary>
		/// Toggles the connection. With no current connections, it connects each active TSI that
		/// has an IP address and no connected socket. Otherwise it disconnects the whole session.
		/// Both paths then refresh the connection menu and the backup status bar.
		/// </summary>
		private void connectTSIMenuItem_Click(object sender, EventArgs e) {
			List<TSISystem> connectedTSIs = currentTSIConnections.GetCurrentConnections();
			if (connectedTSIs.Count == 0) {

				foreach (TSISystem tsi in TSISystemList.tsiSystemList) {
					if (tsi.Active && (tsi.IPAddress != null)) {
						if ((tsi.TSISocket == null) || !tsi.TSISocket.IsConnected()) {

							// Removing the handler before adding it keeps exactly one
							// subscription, however often the menu item is clicked.
							tsi.OnConnectFailed -= this.tsi_OnConnectFailed;
							tsi.OnConnectFailed += this.tsi_OnConnectFailed;

							// The TSI is listed before Connect so that tsi_OnConnectFailed, when
							// raised, finds it in the list to remove.
							currentTSIConnections.AddConnection(tsi);
							tsi.Connect(null);
						}
					}
				}
			}
			else {
				DisconnectSession();
			}
			UpdateConnectionMenu();
			UpdateConnectedTSIBackupStateToolbar();
		}

		/// <summary>
		/// Removes a TSI whose connect failed from the current connections and refreshes the menu.
		/// A null sender does nothing, and the sender must be a TSISystem or the cast throws.
		/// </summary>
		private void tsi_OnConnectFailed(object sender, EventArgs e) {
			if (sender != null) {
				Trace.Write("Unable to connect to TSI: " + ((TSISystem)sender).IPAddress + ", removing from list of current connections");
                currentTSIConnections.RemoveConnection((TSISystem)sender);
                mainFormControl.UpdateConnectionMenu();
            }
        }
		#endregion

		#region Drag and Drop
		/// <summary>
		/// Sets e.Effect for a drag over a grid cell. File drops get All. Otherwise the first data
		/// format is read as a List&lt;TreeNode&gt;, nodes whose names do not parse to a source are
		/// dropped, and Copy is granted when the first remaining node's source equals any string in
		/// p. Every other case leaves None.
		/// </summary>
		public void DoDragAcceptance(ref DragEventArgs e, params string[] p) {
			string[] s = e.Data.GetFormats();
			bool source = false;
			e.Effect = DragDropEffects.None;
			// File drops are accepted before any source check, so every cell that calls this
			// helper takes files.
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false)) {
				e.Effect = DragDropEffects.All;
			} else if (e.Data.GetDataPresent(s[0], false)) {
				List<TreeNode> list = e.Data.GetData(s[0]) as List<TreeNode>;
				if (list == null) return;

                // remove every drag node whose name does not parse (is devoid of 'source' field)
                for (int i = 0; i < list.Count; i++) {
                    if (NodeName.Read(list[i].Name).source == null) {
                        list.Remove((list[i]));
                        // Stepping i back after a removal makes the loop revisit the same index,
                        // so the node that shifted into it is not skipped.
                        i--;
                    }
                }
				// Only the first remaining node decides. For example, with p = {"Destination"} and
				// a first node from "Destination", the effect is Copy even if later nodes come
				// from other sources.
				NodeName.NodeNameStruct data = NodeName.Read(list[0].Name);
                for (int i = 0; i < p.Length; i++) {
                    source |= (data.source == p[i]);
                }
				if (source)
					e.Effect = DragDropEffects.Copy; 

			}
		}
		#endregion

		#region DragOvers
		/// <summary>
		/// Accepts the broad set of node sources only over columns in DragDropColumnIndexList. The
		/// hit type is not checked, so any hit reporting a listed column counts.
		/// </summary>
		private void UMDGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView)sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView)sender).HitTest(cp.X, cp.Y);

			if (((DynamicTableGridView)sender).DragDropColumnIndexList.Contains(hit.ColumnIndex)) {
				DoDragAcceptance(ref e, "ResourceItemOut", "ResourceItemIn", "InputDefinition", "Source", "Destination", "Signal",
					"TallyType", "TallyArea", "GPIInput", "PortsSWR", "PortsRTR", "PortsCPanel", "PortsGPI",
					"GPIExpression", "UMDExpression", "RCPLEDExpression", "GlobalExpression");
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Same rule as the UMD grid, with OutputControlExpression nodes also allowed.
		/// </summary>
		private void GPIOutGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView) sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView) sender).HitTest(cp.X, cp.Y);

			if (((DynamicTableGridView)sender).DragDropColumnIndexList.Contains(hit.ColumnIndex)) {
				DoDragAcceptance(ref e, "ResourceItemOut", "ResourceItemIn", "InputDefinition", "Source", "Destination", "Signal",
					"TallyType", "TallyArea", "GPIInput", "PortsSWR", "PortsRTR", "PortsCPanel", "PortsGPI", "OutputControlExpression",
					"GPIExpression", "UMDExpression", "RCPLEDExpression", "GlobalExpression");
			} else {
				e.Effect = DragDropEffects.None;
			}

		}
		
		/// <summary>
		/// Only PortsGPI nodes are accepted, and only over the grid's drag-drop columns.
		/// </summary>
		private void ParallelDeviceGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView)sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView)sender).HitTest(cp.X, cp.Y);

			if (((DynamicTableGridView)sender).DragDropColumnIndexList.Contains(hit.ColumnIndex)) {
                DoDragAcceptance(ref e, "PortsGPI");
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Only cells count. Drag-drop columns, and any column from DynamicColumnIndex on when
		/// dynamic columns exist, accept inputs, outputs, input definitions and destinations. The
		/// origin device and IO columns accept only outputs and destinations, the two sources
		/// DragDrop_IOSpecToSignalOrigin writes.
		/// </summary>
		private void signalGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView) sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView) sender).HitTest(cp.X, cp.Y);

			if (hit.Type == DataGridViewHitTestType.Cell) {
				if ((((DynamicTableGridView)sender).DragDropColumnIndexList.Contains(hit.ColumnIndex)) ||
					((((DynamicTableGridView)sender).DynamicColumnCount > 0) && (hit.ColumnIndex >= ((DynamicTableGridView)sender).DynamicColumnIndex))) {
					DoDragAcceptance(ref e, "ResourceItemIn", "ResourceItemOut", "InputDefinition", "Destination");
				} else if ((hit.ColumnIndex == SignalOriginDeviceColumn.Index) || (hit.ColumnIndex == SignalOriginIOColumn.Index)) {
					DoDragAcceptance(ref e, "ResourceItemOut", "Destination");
				} else {
					e.Effect = DragDropEffects.None;
				}
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// For the short and long name columns, the row's Source redirect style must match the
		/// column. BOTH allows either column, while SHORT_NAME over the long name column gives
		/// None. The row is read from DataSource by hit row index, so DataSource must be an IList
		/// of Source.
		/// </summary>
		private void sourceGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView) sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView) sender).HitTest(cp.X, cp.Y);
			if (hit.Type == DataGridViewHitTestType.Cell) {
				if (((DynamicTableGridView)sender).DragDropColumnIndexList.Contains(hit.ColumnIndex)) {
					if ((hit.ColumnIndex == SourceShortNameColumn.Index) || (hit.ColumnIndex == SourceLongNameColumn.Index)) {
						Source src = (Source)((System.Collections.IList)((DataGridView) sender).DataSource)[hit.RowIndex];
						RedirectItemStyle style = ResourceItem.GetRedirectStyle(src.RedirectStyle);
						bool canRedirect = (style == RedirectItemStyle.BOTH) ||
							((style == RedirectItemStyle.SHORT_NAME) && (hit.ColumnIndex == SourceShortNameColumn.Index)) ||
							((style == RedirectItemStyle.LONG_NAME) && (hit.ColumnIndex == SourceLongNameColumn.Index));
						if (canRedirect) {
							DoDragAcceptance(ref e, "ResourceItemIn", "InputDefinition");
						} else {
							e.Effect = DragDropEffects.None;
						}
					}
				} else if ((((DynamicTableGridView)sender).DynamicColumnCount > 0) && (hit.ColumnIndex >= ((DynamicTableGridView)sender).DynamicColumnIndex)) {
					DoDragAcceptance(ref e, "ResourceItemIn", "InputDefinition");
				}
			} else {
				e.Effect = DragDropEffects.None;
			}
		}
		
		/// <summary>
		/// Drag-drop columns take the broad set of sources. The device output and output IO columns
		/// take only ResourceItemOut nodes.
		/// </summary>
		private void destGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView) sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView) sender).HitTest(cp.X, cp.Y);
			if (hit.Type == DataGridViewHitTestType.Cell) {
				if (((DynamicTableGridView)sender).DragDropColumnIndexList.Contains(hit.ColumnIndex)) {
					DoDragAcceptance(ref e, "ResourceItemOut", "ResourceItemIn", "InputDefinition", "Source", "Destination", "Signal", 
						"TallyType", "TallyArea", "GPIInput", "PortsSWR", "PortsRTR", "PortsCPanel", "PortsGPI",
						"OutputControlExpression", "GPIExpression", "UMDExpression", "RCPLEDExpression", "GlobalExpression");
				} else if ((hit.ColumnIndex == DestDeviceOutputColumn.Index) || (hit.ColumnIndex == DestDeviceOutputIOColumn.Index)) {
					DoDragAcceptance(ref e, "ResourceItemOut");
				} else {
					e.Effect = DragDropEffects.None;
				}
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Only Destination nodes are accepted, over drag-drop columns or dynamic columns.
		/// </summary>
		private void tallyAreaGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView) sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView) sender).HitTest(cp.X, cp.Y);
			if (hit.Type == DataGridViewHitTestType.Cell) {
				if ((((DynamicTableGridView)sender).DragDropColumnIndexList.Contains(hit.ColumnIndex)) ||
					((((DynamicTableGridView)sender).DynamicColumnCount > 0) && (hit.ColumnIndex >= ((DynamicTableGridView)sender).DynamicColumnIndex))) {
					DoDragAcceptance(ref e, "Destination");
				} else {
					e.Effect = DragDropEffects.None;
				}
			} else {
				e.Effect = DragDropEffects.None;
			}
		}
		
		/// <summary>
		/// Only ResourceItemIn nodes are accepted, and only over the device and device IO cells.
		/// </summary>
		private void inputDefnGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView) sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView) sender).HitTest(cp.X, cp.Y);
			if (hit.Type == DataGridViewHitTestType.Cell && (hit.ColumnIndex == inputDefnDeviceColumn.Index || hit.ColumnIndex == inputDefnDeviceIOColumn.Index)) {
				DoDragAcceptance(ref e, "ResourceItemIn");
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// The broad set of sources is accepted, but only over cells in the grid's drag-drop
		/// columns.
		/// </summary>
		private void tallyMapInputsGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView) sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView) sender).HitTest(cp.X, cp.Y);
			if (hit.Type == DataGridViewHitTestType.Cell && ((DynamicTableGridView)sender).DragDropColumnIndexList.Contains(hit.ColumnIndex)) {
				DoDragAcceptance(ref e, "ResourceItemOut", "ResourceItemIn", "InputDefinition", "Source", "Destination", "Signal",
					"TallyType", "TallyArea", "GPIInput", "PortsSWR", "PortsRTR", "PortsCPanel", "PortsGPI",
					"OutputControlExpression", "GPIExpression", "UMDExpression", "RCPLEDExpression", "GlobalExpression");
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Uses the same redirect-style test as the source grid, with the row read as a
		/// ResourceItemIO. resIOSelectedInput then picks the sources: false accepts only outputs,
		/// and true accepts inputs and input definitions.
		/// </summary>
		private void resIOGridView_DragOver(object sender, DragEventArgs e) {
			Point cp = ((DataGridView) sender).PointToClient(new Point(e.X, e.Y));
			DataGridView.HitTestInfo hit = ((DataGridView) sender).HitTest(cp.X, cp.Y);

			if (((DynamicTableGridView)sender).DragDropColumnIndexList.Contains(hit.ColumnIndex)) {
				if (hit.Type == DataGridViewHitTestType.Cell) {
					ResourceItemIO resIO = (ResourceItemIO)((System.Collections.IList)((DataGridView) sender).DataSource)[hit.RowIndex];
					RedirectItemStyle style = ResourceItem.GetRedirectStyle(resIO.RedirectStyle);
					bool canRedirect = (style == RedirectItemStyle.BOTH) ||
						((style == RedirectItemStyle.SHORT_NAME) && (hit.ColumnIndex == ResourceIOShortNameColumn.Index)) ||
						((style == RedirectItemStyle.LONG_NAME) && (hit.ColumnIndex == ResourceIOLongNameColumn.Index));
					if (canRedirect) {
						if (!resIOSelectedInput) {
							DoDragAcceptance(ref e, "ResourceItemOut");
						} else {
							DoDragAcceptance(ref e, "ResourceItemIn", "InputDefinition");
						}
					} else {
						e.Effect = DragDropEffects.None;
					}
				} else {
					e.Effect = DragDropEffects.None;
				}
			} else {
				e.Effect = DragDropEffects.None;
			}
		}
		#endregion

		#region ItemDrags
		/// <summary>
		/// A drag starts only when the grabbed node's name parses to a non-empty destNodeName. The
		/// payload is every selected node of the tree, not just the grabbed one, which is the
		/// List&lt;TreeNode&gt; DoDragAcceptance reads.
		/// </summary>
		private void resourceList_ItemDrag(object sender, ItemDragEventArgs e) {
			TreeNode tn = (TreeNode) e.Item;
			if (!String.IsNullOrEmpty(NodeName.Read(tn.Name).destNodeName))
				this.DoDragDrop(hardwareTree.GetSelectedNodes(), DragDropEffects.Copy);
		}

		private void sourceSignalTree_ItemDrag(object sender, ItemDragEventArgs e) {
			TreeNode tn = (TreeNode) e.Item;
			if (!String.IsNullOrEmpty(NodeName.Read(tn.Name).destNodeName))
				this.DoDragDrop(sourceSignalTree.GetSelectedNodes(), DragDropEffects.Copy);
		}

		private void expressionTree_ItemDrag(object sender, ItemDragEventArgs e) {
			TreeNode tn = (TreeNode) e.Item;
			if (!String.IsNullOrEmpty(NodeName.Read(tn.Name).destNodeName))
				this.DoDragDrop(expressionTree.GetSelectedNodes(), DragDropEffects.Copy);
		}

		private void GPIInputTree_ItemDrag(object sender, ItemDragEventArgs e) {
			TreeNode tn = (TreeNode) e.Item;
			// Same check as the other ItemDrag handlers, with the null and empty tests written
			// out.
			NodeName.NodeNameStruct tData=NodeName.Read(tn.Name);
			if ((tData.destNodeName != null) &&(tData.destNodeName!=""))
				this.DoDragDrop(GPIInputTree.GetSelectedNodes(), DragDropEffects.Copy);
		}

		private void layoutTree_ItemDrag(object sender, ItemDragEventArgs e) {
			TreeNode tn = (TreeNode) e.Item;
			// Same null-or-empty destNodeName check before dragging the layout tree's selected
			// nodes.
			NodeName.NodeNameStruct tData = NodeName.Read(tn.Name);
			if ((tData.destNodeName != null) && (tData.destNodeName != ""))
				this.DoDragDrop(layoutTree.GetSelectedNodes(), DragDropEffects.Copy);
		}

		#endregion

		#region DragDrop
		/// <summary>
		/// While the drop is allowed, selects only the row under the mouse. It reads
		/// Control.MousePosition and currentGridView rather than the event's sender, so
		/// currentGridView must be the grid being dragged over. The selection changes only when
		/// that row is not already selected.
		/// </summary>
		private void DoDragOverHighlightRow(DragEventArgs e) {
			if (e.Effect == DragDropEffects.Copy) { // if we can drop the data
				Point cp = currentGridView.PointToClient(Control.MousePosition);
				DataGridView.HitTestInfo hitTest = currentGridView.HitTest(cp.X, cp.Y);
                Trace.Write(hitTest.ToString());
                if (hitTest.Type == DataGridViewHitTestType.Cell) {
					if (!currentGridView.Rows[hitTest.RowIndex].Selected) {
                        currentGridView.ClearSelection();
						currentGridView.Rows[hitTest.RowIndex].Selected=true;
					}
				}
			}
		}

		/// <summary>
		/// Writes the IO of each dropped IOSpec into consecutive rows from rowIndex, into the
		/// primary column when useAsRowKey is set and otherwise into columnIndex. Other reference
		/// types are skipped and do not use a row. Each written row may also add a matching node
		/// under ParentTreeListNode.
		/// </summary>
		private void DragDrop_IOSpecObjectToIOName(DynamicTableGridView tgv, int rowIndex, int columnIndex, DragDropObject ddObject, bool useAsRowKey) {
			if (ddObject.ObjectCount > 0) {
				int curDragDropRow = rowIndex;
				for (int i = 0; i < ddObject.ObjectCount; i++) {
					if (ddObject.Reference[i].reference.GetType() == typeof(IOSpec)) {
						// On the new-row placeholder, the current cell first moves to the row
						// above and AddNew then fills index curDragDropRow. For example, with 3
						// data rows and a drop on row 3, the cell goes to row 2, AddNew makes row
						// 3, and the cell moves to the new placeholder at row 4. On an empty grid,
						// the current cell is cleared instead.
						if (tgv.Rows[curDragDropRow].IsNewRow) {
							if (curDragDropRow > 0) {
								tgv.CurrentCell = tgv[columnIndex, curDragDropRow - 1];
								IBindingList b = (IBindingList)tgv.DataSource;
								b.AddNew();
								tgv.CurrentCell = tgv[columnIndex, curDragDropRow + 1];
							} else {
								tgv.CurrentCell = null;
								IBindingList b = (IBindingList)tgv.DataSource;
								b.AddNew();
							}
						}
                        string sourceIO = ((IOSpec)ddObject.Reference[i].reference).IO;
                        if (useAsRowKey) tgv[tgv.PrimaryColumnIndex, curDragDropRow].Value = sourceIO;
                        else tgv[columnIndex, curDragDropRow].Value = sourceIO;

						// The child node is keyed and labelled by the row's primary value. It is
						// added only when a parent tree node exists and has no node with the key
						// taken from column 0.
						if ((tgv.ParentTreeListNode != null) && (tgv.ParentTreeListNode.Nodes.IndexOfKey(tgv[0, curDragDropRow].Value.ToString()) == -1)) {
							tgv.ParentTreeListNode.Nodes.Add(tgv[tgv.PrimaryColumnIndex, curDragDropRow].Value.ToString(), tgv[tgv.PrimaryColumnIndex, curDragDropRow].Value.ToString());
						}
                        curDragDropRow++;
                    }
                }
            }
        }

		/// <summary>
		/// Follows the same row-adding pattern, writing IOSpec.ToString() or the InputDefinition's
		/// DeviceInput text into columnIndex. Type matching uses GetType(), so subclasses of either
		/// type are skipped.
		/// </summary>
		private void DragDrop_IOSpecAsVerbatim(DynamicTableGridView tgv, int rowIndex, int columnIndex, DragDropObject ddObject) {
			if (ddObject.ObjectCount > 0) {
				int curDragDropRow = rowIndex;
				for (int i = 0; i < ddObject.ObjectCount; i++) {
					if ((ddObject.Reference[i].reference.GetType() == typeof(IOSpec)) ||
						(ddObject.Reference[i].reference.GetType() == typeof(InputDefinition))) {
						if (tgv.Rows[curDragDropRow].IsNewRow) {
							if (curDragDropRow > 0) {
								tgv.CurrentCell = tgv[columnIndex, curDragDropRow - 1];
								IBindingList b = (IBindingList)tgv.DataSource;
								b.AddNew();
								tgv.CurrentCell = tgv[columnIndex, curDragDropRow + 1];
							} else {
								tgv.CurrentCell = null;
								IBindingList b = (IBindingList)tgv.DataSource;
								b.AddNew();
							}
						}
						if (ddObject.Reference[i].reference.GetType() == typeof(IOSpec)) {
							tgv[columnIndex, curDragDropRow].Value = ((IOSpec)ddObject.Reference[i].reference).ToString();
						} else {
							tgv[columnIndex, curDragDropRow].Value = ((InputDefinition)ddObject.Reference[i].reference).DeviceInput.ToString();
						}
                        // Like the IOSpec-to-name drop, only accepted objects move to the next row.
                        curDragDropRow++;
					}
                }
            }
        }

		/// <summary>
		/// Reads the dragged nodes straight from the drag data and sets OriginName on interconnects
		/// from rowIndex onward. ResourceItemOut nodes supply their destNodeName. Destination nodes
		/// supply the DeviceOutput of the matching entry.
		/// </summary>
		private void DragDrop_IOSpecToSignalOrigin(int rowIndex, DragEventArgs e) {
            string[] s = e.Data.GetFormats();
            if (e.Data.GetDataPresent(s[0], false)) {
				List<TreeNode> list = (List<TreeNode>)e.Data.GetData(s[0]);

                int curDragDropRow = rowIndex;
                for (int i = 0; i < list.Count; i++) {
                    NodeName.NodeNameStruct data = NodeName.Read(list[i].Name);
			        // Only outputs and destinations can set an origin; other nodes are skipped and
			        // do not use up a row.
			        if ((data.source == "ResourceItemOut") || (data.source == "Destination")) {
				        if (signalGridView.Rows[curDragDropRow].IsNewRow) {
					        if (curDragDropRow > 0) {
						        signalGridView.CurrentCell = signalGridView[0, curDragDropRow - 1];
						        IBindingList b = (IBindingList)signalGridView.DataSource;
						        b.AddNew();
						        signalGridView.CurrentCell = signalGridView[0, curDragDropRow + 1];
					        } else {
						        signalGridView.CurrentCell = null;
						        IBindingList b = (IBindingList)signalGridView.DataSource;
						        b.AddNew();
					        }
				        }
				        // Grid row n is taken to be Tables.interconnectList[n], so the grid's rows
				        // must stay in the same order as that list.
				        Interconnect ic = Tables.interconnectList[curDragDropRow];
				        if (data.source == "ResourceItemOut") ic.OriginName = data.destNodeName;
				        else {
					        Destination dd = Tables.GetDestinationEntry(data.destNodeName);
					        // A destination name with no entry leaves the origin unchanged, but
					        // the row is still used up.
					        if (dd != null) ic.OriginName = dd.DeviceOutput;
				        }
				        curDragDropRow++;
			        }
                }
            }
		}
		#endregion
    }
}
