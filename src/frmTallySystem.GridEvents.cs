/*
 * Handles events from the form's data grids for port devices, UMDs, TSI systems, global
 * expressions, output and device control expressions, GPI outputs and parallel devices. Entering
 * or selecting a port-device row points the shared BindingSource bs at that device and enables
 * only the configuration panel controls that the device's list and type allow. Cell edits commit
 * combo and check box cells at once, copy changed expression text to every entry that uses the
 * expression, run the grid's passive row validation and mark the session modified. Row removals
 * read the grid's LastRowDeleted to unlink the removed object from tally maps, TSI configuration
 * or style lists. A helper searches a monitor wall layout for the display object of a given UMD
 * port, serial ID and section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Xml.XPath;
using System.Xml.Serialization;

using System.Net.Mail;

using System.Diagnostics;


using TallyConsoleApplication.Communication;

using Renci.SshNet;
using Renci.SshNet.Common;
using System.Net.NetworkInformation;





namespace TallyConsoleApplication
{
	public partial class frmTallySystem : Form
	{

		///////////////////////////////////////////////////
		/// <summary>
		/// Updates the onscreen device configuration panel for the specified
		/// port device selected by the user. This panel allows the user to 
		/// set port specific communications parameters, download data,
		/// and configure device specific configuration options.
		/// </summary>
		private void UpdateDeviceConfigurationPanel(DataGridViewRow row)
		{
			// The previous selection is cleared first: every panel control loses its bindings and
			// is disabled and greyed to the group box colour. The branches below re-enable only
			// what the new device allows, either through UpdateDevicePortBindings or directly.
			if (deviceConfigurationPanelControls != null)
			{
				// Mono keeps cleared bindings listening to bs, so bs lets go of the previous port
				// before its check boxes are unticked.
				bs.DataSource = null;
				foreach(Control control in deviceConfigurationPanelControls)
				{
					control.DataBindings.Clear();
					if (control is CheckBox)
						((CheckBox)control).Checked = false;
					control.Enabled = false;
					control.BackColor = CommGroupBox.BackColor;
                }
			}

			// The grid's DataSource is one of the PortDeviceList lists, and row.Index is used
			// directly as an index into it, so grid row order must match list order. With no list
			// or no row, the panel stays in the cleared state set above.
			BindingList<PortDevice> portDeviceList = (BindingList<PortDevice>) portDeviceGridView.DataSource;
			if ((portDeviceList != null) && (row != null))
			{
				PortDevice portDevice = portDeviceList[row.Index] as PortDevice;
				// From here on, bindings added to panel controls, such as portPrimaryCOM's Text
				// bound to PrimaryCOMPort, read and write the selected device through bs.
				bs.DataSource = portDevice;
				// The branch is chosen by reference comparison of the grid's DataSource with each
				// PortDeviceList list. For the switcher, router and UMD lists, the device's Type
				// is set from the list rather than read from the device.
				if (portDeviceGridView.DataSource == PortDeviceList.swrPortDeviceList)
				{
					portDevice.Type = PortDeviceType.SWITCHER;

					// A device with deviceInfo gets its template Port bound, editable only when
					// the device is not ReadOnly. Without deviceInfo, the port drop-down and text
					// entries are reset.
					if (portDevice.deviceInfo != null)
						UpdateDevicePortBindings(((ResourceDeviceTemplate.ResourceDeviceInfo)portDevice.deviceInfo).Port, !portDevice.ReadOnly);
					else
					{
						ResetPortDropDownSelection();
						ResetTextEntries();
					}
				}
				else if (portDeviceGridView.DataSource == PortDeviceList.rtrPortDeviceList)
				{
					portDevice.Type = PortDeviceType.ROUTER;

					if (portDevice.deviceInfo != null)
						UpdateDevicePortBindings(((ResourceDeviceTemplate.ResourceDeviceInfo)portDevice.deviceInfo).Port, !portDevice.ReadOnly);
					else
					{
						ResetPortDropDownSelection();
						ResetTextEntries();
					}
				}
				else if (portDeviceGridView.DataSource == PortDeviceList.umdPortDeviceList)
				{
					// A UMD row is bound only when its protocol cell is non-empty and deviceInfo
					// is set. Otherwise the drop-down and text entries are reset, as for the other
					// lists.
					DataGridViewCell protocolCell = row.Cells[PortProtocolColumn.Index];
					portDevice.Type = PortDeviceType.UMD; // set to UMD if we are on this datasource

					if ((protocolCell.Value != null) && (protocolCell.Value.ToString() != "") && (portDevice.deviceInfo != null))
					{
						StatusDeviceTemplate.StatusDeviceInfo sdi = ((StatusDeviceTemplate.StatusDeviceInfo)portDevice.deviceInfo);
						if (sdi != null)
						{
							UpdateDevicePortBindings(sdi.Port, !portDevice.ReadOnly);
							// The MVP IP list box shows this device's address list whichever panel
							// ends up visible.
							mvpIPListBox.DataSource = portDevice.MVPIPAddressList;

							// While overrideShowPortConfigurationPanel is set, panel visibility is
							// left untouched and only the bindings change.
							if (!overrideShowPortConfigurationPanel)
							{
								// Devices whose legacy index is UT_SMVPN use the
								// MVP panel in place of the generic port panel. Read-only devices
								// get that panel shown but disabled.
								if (sdi.LegacyDeviceIndex == (int)StatusDeviceTypes.UT_SMVPN)
								{
									MVPConfigurationPanel.Visible = true;
									portConfigurationPanel.Visible = false;

									if (portDevice.ReadOnly) // implies portDevice.deviceInfo != null
										MVPConfigurationPanel.Enabled = false;
									else
										MVPConfigurationPanel.Enabled = true;
								}
								else
								{
									MVPConfigurationPanel.Visible = false;
									portConfigurationPanel.Visible = true;
								}
							}
						}
					}
					else
					{
						ResetPortDropDownSelection();
						ResetTextEntries();
					}
				}
				else if (portDeviceGridView.DataSource == PortDeviceList.allPortDeviceList)
				{
					// In the combined list, the device's own Type picks the template cast, so it
					// is read here, not assigned. Binding needs a non-empty type cell and
					// deviceInfo.
					DataGridViewCell typeCell = row.Cells[PortTypeColumn.Index];
					if ((typeCell.Value != null) && (typeCell.Value.ToString() != "") && (portDevice.deviceInfo != null))
					{
						if (portDevice.Type == PortDeviceType.SWITCHER || portDevice.Type == PortDeviceType.ROUTER)
						{
							UpdateDevicePortBindings(((ResourceDeviceTemplate.ResourceDeviceInfo)portDevice.deviceInfo).Port, !portDevice.ReadOnly);
						}
						else if (portDevice.Type == PortDeviceType.UMD)
						{
							UpdateDevicePortBindings(((StatusDeviceTemplate.StatusDeviceInfo)portDevice.deviceInfo).Port, !portDevice.ReadOnly);
							mvpIPListBox.DataSource = portDevice.MVPIPAddressList;
						}
						else
						{
							// For a type other than switcher, router or UMD, only the primary COM
							// port is bound to bs. It is made editable only when the device is not
							// ReadOnly.
							ResetPortDropDownSelection();
							portPrimaryCOM.DataBindings.Add("Text", bs, "PrimaryCOMPort", true, DataSourceUpdateMode.OnPropertyChanged);
							if (!portDevice.ReadOnly)
							{
								portPrimaryCOM.Enabled = true;
								portPrimaryCOM.BackColor = Color.Empty;
							}
						}
					}
					else
					{
						ResetPortDropDownSelection();
						ResetTextEntries();
					}
				}
				else
				{
					// Any other data source gets the same COM-port-only binding as unrecognised
					// types in the combined list.
					ResetPortDropDownSelection();
					portPrimaryCOM.DataBindings.Add("Text", bs, "PrimaryCOMPort", true, DataSourceUpdateMode.OnPropertyChanged);
					if (!portDevice.ReadOnly)
					{
						portPrimaryCOM.Enabled = true;
						portPrimaryCOM.BackColor = Color.Empty;
					}
				}
			}

		}

		/// <summary>
		/// Selecting a row only re-runs passive validation for the current row. The configuration
		/// panel is refreshed from CellEnter instead.
		/// </summary>
		private void portDeviceGridView_SelectionChanged(Object sender, EventArgs e)
		{
			if (portDeviceGridView.CurrentRow != null)
				portDeviceGridView_PassiveValidation(sender, portDeviceGridView.CurrentRow.Index); 
		}

		/// <summary>
		/// Runs before a cell enters edit mode. The new row is skipped because it has no backing
		/// PortDevice in the list.
		/// </summary>
		private void portDeviceGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (!portDeviceGridView.Rows[e.RowIndex].IsNewRow)
			{
				BindingList<PortDevice> portDeviceList = (BindingList<PortDevice>) portDeviceGridView.DataSource;
				PortDevice portDevice = portDeviceList[e.RowIndex] as PortDevice;
				PortDeviceType pType = portDevice.GetPortDeviceType();
				if (pType == PortDeviceType.ROUTER)
				{
					if (e.ColumnIndex == portDeviceGridView.PrimaryColumnIndex)
					{
						if (portDevice.deviceInfo != null)
						{
							ResourceDeviceTemplate.ResourceDeviceInfo ri = (ResourceDeviceTemplate.ResourceDeviceInfo) portDevice.deviceInfo;
							//check to see if this is an Encore RTR
							if ((ri.DeviceID == "GVG_ENCORE_RTR_COM") || (ri.DeviceID == "GVG_ENCORE_RTR_IP"))
							{
								InputBox ib = new InputBox();
								string routername;
								string areaname;
								int index = -1;
								// An area name is stored in the primary cell after "&", e.g.
								// "RTR1&StudioA" gives index 4, router "RTR1" and area "StudioA".
								// A value with no "&", or with "&" as its first character (index
								// 0), is taken whole as the router name with an empty area.
								if ((portDeviceGridView[e.ColumnIndex, e.RowIndex].Value != null) && (portDeviceGridView[e.ColumnIndex, e.RowIndex].Value.ToString() != ""))
								{
									index = portDeviceGridView[e.ColumnIndex, e.RowIndex].Value.ToString().IndexOf("&");
									routername = portDeviceGridView[e.ColumnIndex, e.RowIndex].Value.ToString();
								}
								else
								{
									routername = "";
								}
								if (index > 0)
								{
									areaname = portDeviceGridView[e.ColumnIndex, e.RowIndex].Value.ToString().Substring(index + 1);
									routername = portDeviceGridView[e.ColumnIndex, e.RowIndex].Value.ToString().Substring(0, index);
								}
								else
								{
									areaname = "";
									// With an empty cell there is no router name yet, so no area
									// prompt is shown.
									if (routername == "")
										return;
								}
								// The prompt starts from the current area. An empty or null answer
								// writes back the router name alone, which drops any earlier
								// "&area" part from the cell.
								areaname = ib.Show("Router Area Name", "Enter area name for Encore router (optional):", areaname);
								if (!string.IsNullOrEmpty(areaname))
									portDeviceGridView[e.ColumnIndex, e.RowIndex].Value = routername + "&" + areaname;
								else
									portDeviceGridView[e.ColumnIndex, e.RowIndex].Value = routername;
							}
						}
					}
				}

				//handle editing of level names associated with entries if Level column selected
				if (e.ColumnIndex == RouterLevelColumn.Index)
				{
					// The level editor looks up the topology entry by the row's primary-column
					// value. An empty name finds no entry, so there is nothing to edit.
					TopologyObject topo = Tables.GetSwitcherRouterEntry(Convert.ToString(portDeviceGridView[portDeviceGridView.PrimaryColumnIndex, e.RowIndex].Value));
					if (topo != null)
					{
						// The level editor opens only for topology entries that already have level
						// names.
						if (!string.IsNullOrEmpty(topo.LevelNames))
						{
							// The cell is written from LevelNames before and after the dialog. The
							// dialog's LevelList replaces LevelNodeNames whatever result the
							// dialog returns, so closing it still stores that list.
							topo.InitLevelNodeNames();// force initialization of level names
							portDeviceGridView[e.ColumnIndex, e.RowIndex].Value = topo.LevelNames;
							frmLevelEdit dlg = new frmLevelEdit(topo.LevelNodeNames);
							DialogResult res = dlg.ShowDialog();
							topo.LevelNodeNames = null;
							topo.LevelNodeNames = dlg.LevelList;
							dlg.Close();
							portDeviceGridView[e.ColumnIndex, e.RowIndex].Value = topo.LevelNames;
							portDeviceGridView[e.ColumnIndex + 1, e.RowIndex].Selected = true;
							// Clever trick to force a certain colums validation.  Needed because the validation
							// routines that handle these columns cannot be called directly to handle the textbox edits,
							// because these edits depend on database records that are only valid after tha parent record
							// has finished updating and commiting its changes to their respective lists 
							portDeviceGridView[e.ColumnIndex + 1, e.RowIndex].Selected = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// The panel is refreshed only for real rows while the grid has focus or the session
		/// validation form is open. Any other entry clears and disables the panel controls.
		/// </summary>
		private void portDeviceGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (!portDeviceGridView.Rows[e.RowIndex].IsNewRow && (portDeviceGridView.Focused || (sessionValidationForm != null && sessionValidationForm.IsFormOpen())))
			{
				BindingList<PortDevice> portDeviceList = (BindingList<PortDevice>) portDeviceGridView.DataSource;
				PortDevice portDevice = portDeviceList[e.RowIndex] as PortDevice;
				PortDeviceType pType = portDevice.GetPortDeviceType();

				// UpdateDeviceConfigurationPanel uses portDeviceGridView data, so call it first
				UpdateDeviceConfigurationPanel(portDeviceGridView.CurrentRow);

				// A UMD whose legacy index is UT_SMVPN shows the MVP panel, runs the MVP list
				// logic and returns early, so the block at the end does not switch back to the
				// generic port panel.
				if (pType == PortDeviceType.UMD)
				{
					StatusDeviceTemplate.StatusDeviceInfo sdi = ((StatusDeviceTemplate.StatusDeviceInfo) portDevice.deviceInfo);
					if (sdi != null)
					{
						mvpIPListBox.DataSource = portDevice.MVPIPAddressList;
						if (!overrideShowPortConfigurationPanel)
						{
							if (sdi.LegacyDeviceIndex == (int)StatusDeviceTypes.UT_SMVPN)
							{
								MVPConfigurationPanel.Visible = true;
								portConfigurationPanel.Visible = false;
								portDeviceConfigPanel_MVPList_CellChangeLogic();
								return;
							}
						}
					}
				}
			}
			else
			{

				// Unlike the clearing in UpdateDeviceConfigurationPanel, check boxes keep their
				// ticks here and bs keeps its data source.
				if (deviceConfigurationPanelControls != null)
				{
					foreach(Control control in deviceConfigurationPanelControls)
					{
						control.DataBindings.Clear();
						control.Enabled = false;
						control.BackColor = CommGroupBox.BackColor;
					}
				}

			}

			// Every path except the MVP early return ends here, so the generic port panel is shown
			// unless the override flag is set.
			if (!overrideShowPortConfigurationPanel)
			{
				MVPConfigurationPanel.Visible = false;
				portConfigurationPanel.Visible = true;
			}
		}

		/// <summary>
		/// Combo box and check box cells commit as soon as they become dirty, so the value change
		/// is applied when the cell is clicked rather than when it is left.
		/// </summary>
		private void portDeviceGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if ((((DynamicTableGridView)sender).CurrentCell is DataGridViewComboBoxCell) || (((DynamicTableGridView)sender).CurrentCell is DataGridViewCheckBoxCell))
			{
				portDeviceGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}



		///////////////// END port configuration code //////////////////

		#region olc
		private void UMDGridView_DragDrop(object sender, DragEventArgs e)
		{
			// The drop position comes from the current mouse position converted to grid
			// coordinates. Drops that do not land on a cell are ignored.
			Point cp = this.UMDGridView.PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hit = this.UMDGridView.HitTest(cp.X, cp.Y);

			string[] formats = e.Data.GetFormats();
			if (hit.Type == DataGridViewHitTestType.Cell)
			{
				
				// Only the first offered format is checked, and its payload is cast to a
				// List<TreeNode>. This is the tree node list that BuildDragDropRequest turns into
				// references, and a null result means nothing usable was dropped.
				if (e.Data.GetDataPresent(formats[0], false) == true)
				{
					System.Collections.Generic.List<TreeNode> tnl =  (System.Collections.Generic.List<TreeNode>)e.Data.GetData(formats[0]);
					DragDropObject dragDrop = BuildDragDropRequest(tnl);
					if (dragDrop != null)
					{
						// determine if destination row is not RO before accepting drops
						if (((ITableEntry)((IList)((DataGridView)sender).DataSource)[hit.RowIndex]).ReadOnly == false)
						{
							// check to see which column was hit
							if (hit.ColumnIndex == UMDStyleDescColumn.Index)
							{
								// drop into style and description cell replaces the RAW data with the default expression for the dropped item.  

								// only apply if a single object was dropped onto grid
								if (dragDrop.ObjectCount == 1)
								{
									// Handle single drops
									NodeName.NodeNameStruct parsedNodeText = NodeName.Read(tnl[0].Name);
									// When a row already has a control style, a missing default
									// expression is tolerated, and the row keeps its style.
									StatusDeviceControlExpression expr = Tables.GetDefaultUMDExpression(dragDrop.Reference[0].type);
									// If there is no default expression and the row has no control
									// style either, the drop is refused with an error message.
									if (expr == null) 
									{											
										if (String.IsNullOrEmpty(Tables.umdDeviceList[hit.RowIndex].ControlStyleName))
										{
											MessageBox.Show("Unable to associate UMD with dragged object because no control expression was selected or no control expression with Default field set was found", "Set UMD Expression Error",  MessageBoxButtons.OK, MessageBoxIcon.Error);
											return;
										}
									}

									//use extreme care here when dragging objects into UMD Expression Column
									//  in this if() we don't want to assign to UMDStyle description if monitorcontrolexpressionidentifier is NOT blank
									string monitorExpressionName = Tables.umdDeviceList[hit.RowIndex].GetMonitorControl().ControlStyleName;
									// With && binding tighter than ||, the style name is replaced
									// by the default expression's name when a default exists and
									// either the monitor control has no style name or its name
									// contains "Tally Map". Otherwise the existing style is kept
									// and only the parameter is added.
									if (expr != null && (String.IsNullOrEmpty(monitorExpressionName) && (monitorExpressionName != expr.Name) || ((monitorExpressionName != null) && monitorExpressionName.Contains("Tally Map"))))//System := Tally Map GPO
									{
										Tables.umdDeviceList[hit.RowIndex].GetMonitorControl().ControlStyleName = expr.Name;
									}
									// The dropped reference becomes a parameter. The raw
									// expression is then rebuilt from it, the grid repainted and
									// the UMD pushed to the TSI configuration.
									Tables.umdDeviceList[hit.RowIndex].GetMonitorControl().AddParameter(dragDrop.Reference[0], parsedNodeText.source);
									Tables.umdDeviceList[hit.RowIndex].UpdateRawExpression();
									UMDGridView.Refresh();
									UpdateTSIConfiguration((object)Tables.umdDeviceList[hit.RowIndex]);
									SetModifiedSession(true);
								}
								else
								{
									// Handle multiple drops
									dragDropNodes = new DragDropNodes(Tables.umdDeviceList, tnl, hit.RowIndex);
									dropTargetMenu.Show(e.X, e.Y);
								}
	
							}
							// Validation runs for any editable row that is hit, even when the drop
							// landed outside the style column and nothing was assigned.
							UMDGridView_PassiveValidation(sender, hit.RowIndex);

                        }
						else
							MessageBox.Show("Cannot assign/drop object(s) into a row that is read-only", "Cannot Assign/Drop Object(s)", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}
			}
		}

		/// <summary>
		/// Validation here is row-level and passive: e.Cancel is never set, so the user can always
		/// leave the cell.
		/// </summary>
		private void UMDGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			UMDGridView_PassiveValidation(sender, e.RowIndex);
		}


		private void UMDGridView_MouseDoubleClick(object sender, MouseEventArgs e)
		{

			Point cp = this.UMDGridView.PointToClient(Control.MousePosition);
			DataGridView.HitTestInfo hit = this.UMDGridView.HitTest(cp.X, cp.Y);
			if ((hit.ColumnIndex < 0) || (hit.RowIndex < 0))
				return;

            //handle monitor edit of style/ description
			if (hit.ColumnIndex == UMDStyleDescColumn.Index)
			{
				// The parameter manager opens only when the row already has a control style.
				if (UMDGridView[UMDControlStyleColumn.Index, hit.RowIndex].Value != null)
				{
					// The row's expression parameters are traced one per line with their priority
					// level before the dialog opens.
					DescriptiveExpression des = Tables.umdDeviceList[hit.RowIndex].GetExpressionLevelParameters();
					foreach (ParameterStructure param in (des.GetParameterList()))
					{
						Trace.Write("parameter "+ param.ParameterName +" (priority level "+ param.PriorityLevel.ToString() + ")");
					}
					ControlExpression match;
					
					// match is the UMD control expression found in the filtered table by the row's
					// style name. When it is null, the description is left unchanged after the
					// dialog.
					if (UMDGridView[UMDControlStyleColumn.Index, hit.RowIndex].Value == null)
						match = Tables.GetUMDControlExpressionFromFilteredTable("");
					else
						match = Tables.GetUMDControlExpressionFromFilteredTable(UMDGridView[UMDControlStyleColumn.Index, hit.RowIndex].Value.ToString());

					// The double click has put the cell in edit mode: it is left, or its end would
					// write the shown text into the style's description.
					UMDGridView.CancelEdit();
					// The dialog is opened read-only for rows whose UMDDevice is ReadOnly.
					frmDEParameterMgr dlg = new frmDEParameterMgr(((UMDDevice)((IList)UMDGridView.DataSource)[hit.RowIndex]).ReadOnly);
					dlg.SetDescriptiveExpression(match, des);
					DialogResult result = dlg.ShowDialog();
					dlg = null;
					// Only a Yes result applies: the style's description is copied to the row, the
					// raw expression is rebuilt, the row is revalidated and the session is marked
					// modified.
					if (result == DialogResult.Yes)
					{
						IList list = ((DynamicTableGridView)sender).DataSource as IList;
						IMonitorControl monitor = list[hit.RowIndex] as IMonitorControl;
						IRawExpression rawControl = list[hit.RowIndex] as IRawExpression;
						if (match != null)
							monitor.ControlDescription = match.Description;

						rawControl.UpdateRawExpression();
						UMDGridView_PassiveValidation(sender, hit.RowIndex);
						SetModifiedSession(true);
					}
				}
			}
        }


		private void UMDGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			// LastRowDeleted holds the removed UMD. It is unlinked from every tally map overlay
			// (a map never opened has no control, so no outputs) and from the TSI configuration, then cleared so a later removal is not handled
			// twice.
			if (UMDGridView.LastRowDeleted != null)
			{
				UMDDevice newDeleteUMD = (UMDDevice)UMDGridView.LastRowDeleted;
				foreach (TallyMap tMap in Tables.tallyMapList)
				{
					if (tMap.GetTallyMapControl() != null)
						tMap.GetTallyMapControl().GetOutputAxisOverlay().RemoveItem(newDeleteUMD);
				}
				RemoveTSIConfiguration(newDeleteUMD);
				UMDGridView.ClearLastDeletedRow();
			}
		}

		/// <summary>
		/// DataGridView discovery event handler; set to end edit datagridview control so
		/// OnValueChanged event is fired right away
		/// </summary>
		private void TSIGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if ((((DynamicTableGridView)sender).CurrentCell is DataGridViewComboBoxCell) || (((DynamicTableGridView)sender).CurrentCell is DataGridViewCheckBoxCell))
			{
				TSIGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		/// <summary>
		/// DataGridView discovery event handler
		/// </summary>
		private void TSIGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			TSIGridView_PassiveValidation(sender, e.RowIndex);
		}

		/// <summary>
		/// DataGridView discovery event handler
		/// </summary>
		private void TSIGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Header cells report row -1 and are ignored.
			if (e.RowIndex >= 0)
			{
				if (e.ColumnIndex == TSIGridView.PrimaryColumnIndex)
				{
					//if user edited last blank row, set defaults for active and backup
					if (e.RowIndex == TSIGridView.nameKeyHashTable.Count - 1)
					{
						TSIGridView[ActiveTSIColumn.Index, e.RowIndex].Value = true;
						TSIGridView[BackupTSIColumn.Index, e.RowIndex].Value = true;
					}
					// A name change refreshes the TSI names shown in the tree list.
					UpdateTreeListTSINames();
				}
				TSIGridView_PassiveValidation(sender, e.RowIndex);
				SetModifiedSession(true);
			}
		}

		private void TSIGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			// The removed TSI stops raising connect-failure events to this form and its discovery
			// process is stopped.
			if (TSIGridView.LastRowDeleted != null)
			{
				TSISystem deletedTSI = (TSISystem)TSIGridView.LastRowDeleted;
				deletedTSI.OnConnectFailed -= new ConnectEventHandler(tsi_OnConnectFailed);
				deletedTSI.StopTSIDiscoveryProcess();

			}
		}


		private void globExpGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			if (globExpGridView.LastRowDeleted != null)
			{
				// UpdateTSIConfiguration receives a new GlobalExpression that carries only the
				// removed name, not the deleted object itself.
				GlobalExpression deletedExpression = (GlobalExpression)globExpGridView.LastRowDeleted;
				GlobalExpression newExpression = new GlobalExpression();
				newExpression.Name = deletedExpression.Name;
				UpdateTSIConfiguration((object)newExpression);
				globExpGridView.ClearLastDeletedRow();
			}

		}


		private void globExpGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			GlobalExpGridView_PassiveValidation(sender, e.RowIndex);
		}


		private void globExpGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			ValidationResult valres = null; 
			
			if (e.RowIndex >= 0)
			{
				GlobalExpression ge = (GlobalExpression)((IList)globExpGridView.DataSource)[e.RowIndex];
				// On a rename, the tree list refreshes first. If the new name is valid, the old
				// name (OriginalValue) is sent as a name-only expression, and then the renamed row
				// is sent. Example: renaming "A" to "B" sends a bare "A" and then row "B".
				// OriginalValue is cleared whether or not the name is valid.
				if (e.ColumnIndex == globExpGridView.PrimaryColumnIndex)
				{
					UpdateTreeListExtendedGlobalExpressions();

					if (globExpGridView[e.ColumnIndex, e.RowIndex].Value != null && globExpGridView[e.ColumnIndex, e.RowIndex].Value.ToString() != "")
					{
						valres = GlobalExpGridView_PassiveValidation(sender, e.RowIndex);

						if (globExpGridView.OriginalValue != null && globExpGridView.OriginalValue.ToString() != "")
						{
							if (valres.IsValid)
							{
								GlobalExpression deletedExpression = new GlobalExpression();
								deletedExpression.Name = globExpGridView.OriginalValue.ToString();
								UpdateTSIConfiguration((object)deletedExpression);
							}
							globExpGridView.ClearOriginalValue();
						}

						if (valres.IsValid)
						{
							UpdateTSIConfiguration((object)((IList)globExpGridView.DataSource)[e.RowIndex]);
						}
					}
				}
				else if (e.ColumnIndex == SubroutineExpressionColumn.Index)
				{
					valres = GlobalExpGridView_PassiveValidation(sender, e.RowIndex);
					if (valres.IsValid)
					{
						UpdateTSIConfiguration((object)((IList)globExpGridView.DataSource)[e.RowIndex]);
					}
				}

				// Cell-change logic runs for every column. Validation is repeated only when
				// neither branch above already produced a result, for example for an emptied name
				// or another column.
				GlobalExpGridView_CellChangeLogic(ge, e.RowIndex);
				if (valres == null)
					GlobalExpGridView_PassiveValidation(sender, e.RowIndex); 


				SetModifiedSession(true);
			}
        }

        

		private void expressionCellKeyPress(object sender, KeyPressEventArgs e)
		{
			

		}

		private void outCtrlGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			OutputCtrlExpGridView_PassiveValidation(sender, e.RowIndex);
		}

		private void outCtrlGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				// The availability list of tally map input styles is refreshed on every value
				// change in this grid, whichever column changed.
				availableTallyMapInputStyles.UpdateAvailabilityList();
			
				ControlExpression updatedControlExpression = (ControlExpression)((IList)outCtrlGridView.DataSource)[e.RowIndex];
				if (e.ColumnIndex == outCtrlGridView.PrimaryColumnIndex)
					UpdateTreeListOutputControlExpressions();
				else if ((e.ColumnIndex == outCtrlControlColumn.Index) || (e.ColumnIndex == outCtrlDescColumn.Index))
				{
					// Destinations plus the inputs of every tally map are the entries that can use
					// an output control expression.
					List<IList> lists = new List<IList>();
					lists.Add(Tables.destList);
					foreach (TallyMap tmap in Tables.tallyMapList)
						lists.Add(tmap.GetTallyMapInputs());

					ControlExpression expr = null;
					// The edited row object is looked for by reference in the unfiltered output
					// list. If it is not found, expr stays null and nothing is propagated.
					for (int i=0;  i < Tables.outputControlExpList.GetUnfilteredList().Count; i++)
					{
						if (Tables.outputControlExpList.GetUnfilteredList()[i] == (ControlExpression)((IBindingList)outCtrlGridView.DataSource)[e.RowIndex])
						{
							expr = (ControlExpression)((IBindingList)outCtrlGridView.DataSource)[e.RowIndex];
							break;
						}
					}

					if (expr != null)
					{
						// Each entry whose control expression is this same object takes its new
						// expression and description text. Raw expressions for tally map inputs
						// and destinations are then rebuilt.
						foreach (IList l in lists)
						{
							for (int i=0; i < l.Count; i++)
							{
								if (((IMonitorControl)(l[i])).GetControlExpression() == expr)
								{
									((IMonitorControl)(l[i])).ControlExpression = expr.Expression;
									((IMonitorControl)(l[i])).ControlDescription = expr.Description;
								}
							}
						}
						UpdateTallyMapInputRawExpressions();
						UpdateDestinationGridViewRawExpressions();
					}
				}
				else if (e.ColumnIndex == outCtrlDefaultColumn.Index)
				{
					// Only one row may hold a given default value: if row 2 is set to a value that
					// row 5 already holds, row 5's cell becomes null. That write raises this event
					// again for row 5 with a null value, so it skips this loop.
					if (outCtrlGridView[e.ColumnIndex, e.RowIndex].Value != null)
					{
						// if set, see if any other rows have the same set value.  If so, null it because only one
						// default is allowed to be selected
						String defSelected = outCtrlGridView[e.ColumnIndex, e.RowIndex].Value.ToString();
						for (int i = 0; i < outCtrlGridView.RowCount; i++)
						{
							if (i != e.RowIndex)
							{
								if ((outCtrlGridView[e.ColumnIndex, i].Value != null) && (outCtrlGridView[e.ColumnIndex, i].Value.ToString() == defSelected))
									outCtrlGridView[e.ColumnIndex, i].Value = null;
							}
						}
					}
				}
				else if (e.ColumnIndex == outCtrlTallyMapInputLabelColumn.Index)
				{
					// A changed input label is copied to every tally map input whose monitor
					// control uses this expression object.
					ControlExpression ce = updatedControlExpression;
					foreach (TallyMap tMap in Tables.tallyMapList)
					{
						foreach (TallyMapInput tp in tMap.GetTallyMapInputs())
						{
							if (tp.GetMonitorControl().GetControlExpressionObject() == ce)
								tp.GetMonitorControl().TallyMapInputLabel = ce.TallyMapperInputLabel;
						}
					}
				}

				// After the column-specific work, cell-change logic and passive validation run and
				// the session is marked modified.
				OutputCtrlGridView_CellChangeLogic(updatedControlExpression, e.RowIndex);
				OutputCtrlExpGridView_PassiveValidation(sender, e.RowIndex);
				SetModifiedSession(true);
			}
		}

		private void outCtrlGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			ControlExpression rce = (ControlExpression) outCtrlGridView.LastRowDeleted;
			if (rce != null)
			{
				// The removed expression's style is taken off its users through
				// RemoveControlExpressionStyle after the availability list is refreshed.
				availableTallyMapInputStyles.UpdateAvailabilityList();
				RemoveControlExpressionStyle( rce);
			}
		}

		private void deviceExpGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			DeviceExpGridView_PassiveValidation(sender, e.RowIndex);
		}

		/// <summary>
		/// Only an entry whose current control expression is newExpression, compared by reference,
		/// takes its expression and description text. Other entries are left as they are.
		/// </summary>
		void ChangedControlExpressionHandler(object rowEntry, ControlExpression newExpression)
		{
			if (((IMonitorControl)rowEntry).GetControlExpression() == newExpression)
			{
				string newDescription = ((IMonitorControl)rowEntry).GetExpressionLevelParameters().GetDescription();
				((IMonitorControl)rowEntry).ControlExpression = newExpression.Expression;
				((IMonitorControl)rowEntry).ControlDescription = newExpression.Description;
			}
		}


		private void deviceExpGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
            // type is replaced only when the grid's DataSource is one of the unfiltered UMD, GPI
            // or LED expression lists. The type-specific steps below test for those three values
            // only.
            int type = 3;

            if (e.RowIndex >= 0)
			{
				availableTallyMapInputStyles.UpdateAvailabilityList();

				StatusDeviceControlExpression sdce = (StatusDeviceControlExpression) ((IList)deviceExpGridView.DataSource)[e.RowIndex];
				if (deviceExpGridView.DataSource == Tables.umdControlExpList.GetUnfilteredList())
					type = (int)StatusDeviceType.UMD;
				else if (deviceExpGridView.DataSource == Tables.gpiControlExpList.GetUnfilteredList())
					type = (int)StatusDeviceType.GPI;
                else
                    if(deviceExpGridView.DataSource == Tables.LEDControlExpList.GetUnfilteredList())
                    type = (int)StatusDeviceType.LED;

				if (e.ColumnIndex == deviceExpGridView.PrimaryColumnIndex)
				{
					if (type == (int) StatusDeviceType.UMD)
						UpdateTreeListUMDExpressions();
					else if (type == (int) StatusDeviceType.GPI)
						UpdateTreeListGPIExpressions();
                    else if (type == (int)StatusDeviceType.LED)
                        UpdateTreeListLEDExpressions();
                }
				else if ((e.ColumnIndex == deviceExpTallyMapCtrlColumn.Index) || (e.ColumnIndex == deviceExpControlColumn.Index) || (e.ColumnIndex == deviceExpDescColumn.Index))
				{
					// Every display, GPI/LED output and tally map input styled by this expression
					// takes the new text; changed raw expressions are sent to the TSIs.
					List<IMonitorControl> users = new List<IMonitorControl>(Tables.umdDeviceList);
					foreach (GPIOutputUnit unit in Tables.gpiOutList)
						users.AddRange(unit.GPIOutput);
					foreach (CPanel panel in Tables.controlPanelList)
						users.AddRange(panel.PanelLEDs);
					foreach (TallyMap map in Tables.tallyMapList)
						users.AddRange(map.GetTallyMapInputs());
					foreach (IMonitorControl user in users)
						ChangedControlExpressionHandler(user, sdce);
					UpdateAllGridViewRawExpressions();
                }
				else if (e.ColumnIndex == deviceExpTallyMapInputLabelColumn.Index)
				{
					// A changed input label is copied to every tally map input whose monitor
					// control uses this expression.
					ControlExpression ce = sdce;
					foreach (TallyMap tMap in Tables.tallyMapList)
					{
						foreach (TallyMapInput tp in tMap.GetTallyMapInputs())
						{
							if (tp.GetMonitorControl().GetControlExpressionObject() == ce)
								tp.GetMonitorControl().TallyMapInputLabel = ce.TallyMapperInputLabel;
						}
					}
				}
				else if (e.ColumnIndex == deviceExpDefaultColumn.Index)
				{
					// Same single-default rule as the output control grid: another row holding the
					// same value is cleared, and that write re-enters this handler with a null
					// value.
					if (deviceExpGridView[e.ColumnIndex, e.RowIndex].Value != null)
					{
						// if set, see if any other rows have the same set value.  If so, null it because only one
						// default is allowed to be selected
						String defSelected = deviceExpGridView[e.ColumnIndex, e.RowIndex].Value.ToString();
						for (int i = 0; i < deviceExpGridView.RowCount; i++)
						{
							if (i != e.RowIndex)
							{
								if ((deviceExpGridView[e.ColumnIndex, i].Value != null) && (deviceExpGridView[e.ColumnIndex, i].Value.ToString() == defSelected))
									deviceExpGridView[e.ColumnIndex, i].Value = null;
							}
						}
					}
				}
				else if (e.ColumnIndex == deviceExpRCPButtonNameColumn.Index)
				{
					// The RCP button name column acts only on LED expressions, and only when the
					// row index is within LEDControlExpList. The expression at that index is
					// compared by reference with each button's LED output across every RCP
					// layout's panel objects.
					if (type == (int) StatusDeviceType.LED)
					{	
						if (e.RowIndex < Tables.LEDControlExpList.Count)
						{
							ControlExpression origExpr = Tables.LEDControlExpList[e.RowIndex];
							foreach (RCPLayout rcpl in Tables.RCPLayoutList)
							{
								if (rcpl.Layout != null)
								{
									foreach (LayoutObject lo in rcpl.Layout.GridObjects)
									{
										if (lo is RCPPanelObject)
										{
											RCPPanelObject rcpObject = (RCPPanelObject)lo;
											List<RCPButton> buttonList = rcpObject.GetRCPButtons();
											foreach (RCPButton rcpBttn in buttonList)
											{
												// A matching button takes the expression's text and
												// its secondary description.
												if ((rcpBttn.LEDOutputEntry != null) && (rcpBttn.LEDOutputEntry.GetControlExpression() == origExpr))
												{
													rcpBttn.LEDOutputEntry.ControlExpression = origExpr.Expression;
													rcpBttn.LEDOutputEntry.SecondaryControlDescription = origExpr.SecondaryDescription;
												}
											}
										}
									}
								}
							}
						}
					}
				}
				
				// Cell-change logic and validation run for every column, including when type
				// matched no list.
				DeviceExpGridView_CellChangeLogic(sdce, e.RowIndex);
				DeviceExpGridView_PassiveValidation(sender, e.RowIndex);
				SetModifiedSession(true);
			}
		}

		private void deviceExpGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			if (deviceExpGridView.LastRowDeleted != null)
			{
				// As for output control expressions, the availability list is refreshed before the
				// removed style is taken off its users.
				ControlExpression dce = (ControlExpression) deviceExpGridView.LastRowDeleted;
				availableTallyMapInputStyles.UpdateAvailabilityList();
				RemoveControlExpressionStyle(dce);
			}
	
		}

		
		private void GPIOutGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// Passive row validation only; e.Cancel is not touched.
			GPIOutGridView_PassiveValidation(sender, e.RowIndex); 
		}

		private void ParallelDeviceGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// Passive row validation only; e.Cancel is not touched.
			ParallelDeviceGridView_PassiveValidation(sender, e.RowIndex);
		}
        #endregion

        /// <summary>
        /// Scans the wall's layout objects in order and returns the first display object whose
        /// referenced UMD has the same Port (compared with ==), SerialID and Section. A null wall
        /// or no match returns null, and referenced objects are cast to UMDDevice.
        /// </summary>
        private DisplayObject FindDisplayObjectInMonitorWall(PortDevice umdPort, String serialID,  int section, MonitorWall mw)
        {
            if (mw != null)
            {
                for (int i = 0; i < mw.Layout.GridObjects.Count; i++)
                {
                    LayoutObject lo = mw.Layout.GridObjects[i];
                    if (lo is DisplayObject)
                    {
                        DisplayObject labelDisplay = (DisplayObject)lo;
                        UMDDevice tempUmd = (UMDDevice)(labelDisplay.ReferencedObject);
                        if (tempUmd != null)
                        {
                            if ((tempUmd.Port == umdPort))
                            {
                                if ((tempUmd.SerialID == serialID) && (tempUmd.Section == section))
                                {
                                    return labelDisplay;
                                }
                            }
                        }
                    }
                    else if (lo is Quad16x9Object)
                    {
						// A quad container holds up to TotalObjects slots, and empty slots with no
						// display object are skipped.
						for (int j = 0; j < ((Quad16x9Object)lo).TotalObjects; j++)
						{
							ContainerItem cItem = ((Quad16x9Object)lo).GetContainerItem(j);
							if (cItem.displayObject != null)
							{
								UMDDevice tempUmd = (UMDDevice)(cItem.displayObject.ReferencedObject);
								if (tempUmd != null)
								{
									if ((tempUmd.Port == umdPort))
									{
										if ((tempUmd.SerialID == serialID) && (tempUmd.Section == section))
										{
											return cItem.displayObject;
										}
									}
								}
							}
						} 
                    }
                }
            }
            return null;
        }
	}
}
