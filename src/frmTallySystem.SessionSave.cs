using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Drawing2D;
using Newtonsoft.Json;
using TallyConsoleApplication.Properties;
using Renci.SshNet;
using Renci.SshNet.Common;
using TallyConsoleApplication.SSH_handler;
using System.Threading.Tasks;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
#if true // RemoteSession XML file as found on the Tsi server

        public void TallySystemSessionSave(string FileName) {
            if (PhysicalSessionFile.ValidIPv4String(Utils.GetFileName(FileName))) // strip off path and extension
            {
                frmTSIOpen.SaveTSI(Utils.GetFileName(FileName), Utils.GetFileName(FileName), "");
                //
                // ====================================================
                //  Sets all the remote session file locations
                // ====================================================
                Session.Filename = Config.RemoteTempFolder + TsiSSH.default_tsi_config_file;
                Config.OpenFolder = Config.RemoteTempFolder;

                Session.RemoteSessionTSIName = Utils.GetFileName(FileName);

                Session.RemoteSessionPath = TsiSSH.default_tsiroot_directory;
                Session.RemoteSessionFile = TsiSSH.default_tsi_config_file;
            } else {
                Session.Filename = FileName;
                Config.OpenFolder = Path.GetDirectoryName(FileName);
            }
            // ------------------------------------------------------------------
            Session currentSession = new Session(mainFormControl);
            // ------------------------------------------------------------------
            foreach (DynamicTableGridView dtgv in gridViewList)
                // -------------------------------------------------------------
                dtgv.CurrentCell = null;

            Exception ex = null; // tracks specific exceptions
            if (!currentSession.SaveSession(Session.Filename, ref ex)) {
                // ------------------------------------------------------------------
                // ****  save session exception handling (Remote session types)
                // ------------------------------------------------------------------
                if (ex is IOException) MessageBox.Show("IO exception occurred while saving file " + Session.Filename + ".  File might be locked or in use.", "Save File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else MessageBox.Show("An unknown exception occurred while saving file " + Session.Filename + ".", "Save File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                // ------------------------------------------------------------------
                // ****  Saved file successfully!
                // ------------------------------------------------------------------
                SetActiveSession(Session.Filename);

                string FileInfo = PhysicalSessionFile.GetLocalOrRemoteFileInfo(Session.Filename);

                // -----------------------------------------------------
                // ****  Update the MRU Items in the Menu Bar
                // -----------------------------------------------------
                Config.MoveMRUItemToTop(FileInfo);

                Utils.WriteDebugOutput02(String.Format("call AddMRUItem {0} {1} {2} ",
                    FileInfo, Utils.__FUNCTION__("TallySystemSessionSave"), Utils.__LINE__()));

                Config.AddMRUItem(FileInfo);
                RefreshMRUItemsInMenu();
            }
        }
#endif

        // ---------------------------------------------------------------------------
        //   File -> "Save"  Menu item control method.
        // ---------------------------------------------------------------------------
        private void saveToolStripMenuItem_Click(object sender, EventArgs e) {
            if (Session.Filename == "<New Unsaved Session>" || String.IsNullOrEmpty(Session.Filename)) {
                ShowSaveSessionDialog();
            } else {
                foreach (DynamicTableGridView dtgv in gridViewList) {
                    dtgv.CurrentCell = null;
                }

                Session currentSession = new Session(mainFormControl);

                Exception ex = null; // tracks specific exceptions
                if (!currentSession.SaveSession(Session.Filename, ref ex)) {
                    if (ex is IOException) MessageBox.Show("IO exception occurred while saving file " + Session.Filename + ".  File might be locked or in use.", "Save File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else MessageBox.Show("An unknown exception occurred while saving file " + Session.Filename + ".", "Save File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                } else {
                    SetModifiedSession(false);

                    List<TSISystem> CurrentConnections = currentTSIConnections.GetCurrentConnections();

                    foreach (TSISystem tsi in CurrentConnections) {
                        Task newTask = Task.Factory.StartNew(() => CompareBackupFileWithCurrent(tsi));
                    }
                }

                if (PhysicalSessionFile.ValidIPv4String(Session.RemoteSessionTSIName)) {
                    TSIRemoteSession.SaveRemoteSessionFileToIP(Session.RemoteSessionTSIName, Session.RemoteSessionPath, Session.RemoteSessionFile);
                } else if (Utils.StringIsPopulated(Session.RemoteSessionTSIName)) {
                    TSIRemoteSession.SaveRemoteSessionFileToTSI(Session.RemoteSessionTSIName, Session.RemoteSessionPath, Session.RemoteSessionFile);
                }
            }
        }

        public bool ShowSaveSessionDialog() {
            if (!this.InvokeRequired) {
                saveDialog.InitialDirectory = Config.OpenFolder;
                if (Session.Filename != "<New Unsaved Session>")
                    saveDialog.FileName = Session.Filename;
                // -----------------------------------------------------------------------
                DialogResult result = saveDialog.ShowDialog();
                if (result == DialogResult.OK) {
                    TallySystemSessionSave(saveDialog.FileName);
                    return true;
                } else return false;
            } else {
                return (bool)this.Invoke(new Func<bool>(ShowSaveSessionDialog));
            }
        }

        // ---------------------------------------------------------------------------
        //   File -> "Save As ..."  Menu item control method.
        // ---------------------------------------------------------------------------
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e) {
            ShowSaveSessionDialog();
        }

        private void removeColumnToolStripMenuItem_Click(object sender, EventArgs e) {
            currentGridView.removeColumn_Click(sender, e);
        }

        private void insertColumnToolStripMenuItem_Click(object sender, EventArgs e) {
            currentGridView.insertColumn_Click(sender, e);
        }

        private void signalGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
            signalGridView_PassiveValidation(sender, e.RowIndex);
        }

        private void sourceGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
            sourceGridView_PassiveValidation(sender, e.RowIndex);
        }

        public void UpdateAvailabilityResourceDeviceList() {
            if (mainFormControl != null) {
                if (!mainFormControl.InvokeRequired) availableResourceDevices.UpdateAvailabilityList();
                else mainFormControl.BeginInvoke(new MethodInvoker(UpdateAvailabilityResourceDeviceList));
            }
        }

        public void UpdateAvailabilityTallyMapInputStyles() {
            if (!mainFormControl.InvokeRequired) availableTallyMapInputStyles.UpdateAvailabilityList();
            else mainFormControl.BeginInvoke(new MethodInvoker(UpdateAvailabilityTallyMapInputStyles));
        }

        private void destGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
            destGridView_PassiveValidation(sender, e.RowIndex);
        }

        public void UpdateUIAfterSessionLoad() {
            if (!mainFormControl.InvokeRequired) {
                ReassignDataSources();

                // Prevent the source pool and dest pool from getting special D(A) routes
                Tables.interconnectList.Filter(delegate (Interconnect path) {
                    if (!String.IsNullOrEmpty(path.OriginName) && path.OriginName.StartsWith(Session.DADeviceName + "::")) return false;
                    return true;
                });
                Predicate<PortDevice> DevNameFunc = delegate (PortDevice portDevice) {
                    if (portDevice.Name == Session.DADeviceName)
                        return false;
                    return true;
                };
                PortDeviceList.allPortDeviceList.Filter(DevNameFunc);
                PortDeviceList.rtrPortDeviceList.Filter(DevNameFunc);
                PortDeviceList.swrPortDeviceList.Filter(DevNameFunc);
                PortDeviceList.umdPortDeviceList.Filter(DevNameFunc);
                PortDeviceList.gpiPortDeviceList.Filter(DevNameFunc);
                Tables.switcherRouterDeviceList.Filter(delegate (TopologyObject swr_rtr) {
                    if (swr_rtr.Name == Session.DADeviceName)
                        return false;
                    return true;
                });
                Tables.destList.Filter(delegate (Destination dest) {
                    if (!String.IsNullOrEmpty(dest.DeviceOutput) && dest.DeviceOutput.StartsWith(Session.DADeviceName + "::")) return false;
                    return true;
                });
                UpdateTreeListTSINames();

                Tables.gpiControlExpList.SetFilterEnable(true);
                UpdateTreeListGPIExpressions();

                Tables.umdControlExpList.SetFilterEnable(true);
                UpdateTreeListUMDExpressions();

                Tables.LEDControlExpList.SetFilterEnable(true);
                UpdateTreeListLEDExpressions();

                foreach (ExtendedGlobalTable tbl in Tables.extendedGlobalExpList)
                    tbl.globalExpressionTableEntries.SetFilterEnable(true);
                UpdateTreeListExtendedGlobalExpressionTableNames();
                UpdateTreeListExtendedGlobalExpressions();

                Tables.outputControlExpList.SetFilterEnable(true);
                UpdateTreeListOutputControlExpressions();

                availableResourceDevices.UpdateAvailabilityList();
                availableTallyMapInputStyles.UpdateAvailabilityList();
                UpdateTreeListSourceNames();
                UpdateTreeListInputDefinitionNames();
                UpdateTreeListDestinationNames();
                UpdateTreeListSignalNames();
                UpdateTreeListMonitorWalls();
                UpdateTreeListRCPLayouts();
                UpdateTreeListRCPMacroDefinitionNames();
                UpdateTreeListTallyMaps();
                foreach (TallyMap map in Tables.tallyMapList)
                    UpdateTreeListTallyMapInputs(map);
                UpdateTreeListUMDNames();

                // Update the GPI/O device port sizes to accommodate the number of ports used in outputs
                SetVirtualGPIOutputSizes();

                UpdateTreeListInterfaceDeviceNames();
                // Loads exact raw expressions to expressions and propagates to sub-expressions in order
                // to load predefined operators.
                //  NOTE: the sort order might be messy because ApplyPredefinedObjectParameters() might
                //      call GetMonitorControl() whose sub-expressions have not yet been Built/Propagated.
                //      Consequently, the target objects may not have default parameters set on their first
                //      instance of being propagated.  Use GUI and select all table items to force propagate.
                foreach (Destination dest in Tables.destList) {
                    dest.ApplyPredefinedObjectParameters(dest.GetMonitorControl());
                    dest.GetMonitorControl().PropagateExpressionParameters();
                    dest.UpdateRawExpression();
                }
                foreach (UMDDevice dev in Tables.umdDeviceList) {
                    dev.ApplyPredefinedObjectParameters(dev.GetMonitorControl());
                    dev.GetMonitorControl().PropagateExpressionParameters();
                    dev.UpdateRawExpression();
                }
                foreach (GPIOutputUnit gpi in Tables.gpiOutList) {
                    foreach (GPIOutput outp in gpi.GPIOutput) {
                        // Add default target variables for undefined/empty GPIOutput parameters.
                        outp.ApplyPredefinedObjectParameters(outp.GetMonitorControl());
                        outp.GetMonitorControl().PropagateExpressionParameters();
                        outp.UpdateRawExpression(); // sets raw expressions
                    }
                }
                foreach (CPanel panel in Tables.controlPanelList) {
                    foreach (CPanelLED led in panel.PanelLEDs) {
                        led.ApplyPredefinedObjectParameters(led.GetMonitorControl());
                        led.ApplyPanelAndButtonObjectParameters();
                        led.GetMonitorControl().PropagateExpressionParameters();
                        led.UpdateRawExpression();
                    }
                }

                UpdateConnectionMenu();
                Tables.switcherRouterDeviceList.SetFilterEnable(Config.FilterDADevice);
                UpdateAvailabilityResourceDeviceList();

                Tables.destList.SetFilterEnable(Config.FilterDADevice);
                Tables.interconnectList.SetFilterEnable(Config.FilterDADevice);
                PortDeviceList.allPortDeviceList.SetFilterEnable(Config.FilterDADevice);
                PortDeviceList.rtrPortDeviceList.SetFilterEnable(Config.FilterDADevice);
                PortDeviceList.swrPortDeviceList.SetFilterEnable(Config.FilterDADevice);
                PortDeviceList.umdPortDeviceList.SetFilterEnable(Config.FilterDADevice);
                PortDeviceList.gpiPortDeviceList.SetFilterEnable(Config.FilterDADevice);
                UpdateTreeListPortNames(PortDeviceList.allPortDeviceList);
                UpdateTreeListPortNames(PortDeviceList.rtrPortDeviceList);
                UpdateTreeListPortNames(PortDeviceList.swrPortDeviceList);
                UpdateTreeListPortNames(PortDeviceList.gpiPortDeviceList);
                UpdateTreeListPortNames(PortDeviceList.umdPortDeviceList);

                PortDeviceList.AssignUniqueIndexToPorts(PortDeviceList.umdPortDeviceList); // make sure GPI indiced are good for sorting.

                UpdateSwitcherRouterDynamicColumns(GridType.SIGNALS);
                UpdateSwitcherRouterDynamicColumns(GridType.SOURCE);

                UpdateResourceInOutTree();
                UpdateAllResourceItemNames();
                signalGridView.SetPendingDynamicColumnValueUpdate(true);
                signalGridView.UpdateCellValuesForDynamicColumns();
                sourceGridView.SetPendingDynamicColumnValueUpdate(true);
                sourceGridView.UpdateCellValuesForDynamicColumns();

                foreach (TopologyObject dev in Tables.switcherRouterDeviceList)
                    if (dev.GetDeviceType() == PortDeviceType.SWITCHER)
                        dev.AssignDefaultSwitcherBusFromNames();

                // update legacy tally areas with IP filter
                UpdateTreeListLegacyTallyAreaNames();

                foreach (TallyArea area in Tables.legacyTallyAreaList)
                    foreach (TallyAreaEntry entry in area._entryTable)
                        UpdateTreeListTallyDestinations(area, new TallyType(entry.TallyTypeName));

                UpdateTreeListMultiCRTallyAreaNames();

                foreach (TallyArea area in Tables.multiCRTallyAreaList)
                    foreach (TallyAreaEntry entry in area._entryTable)
                        UpdateTreeListTallyDestinations(area, new TallyType(entry.TallyTypeName));

                for (int i = 0; i < Tables.umdDeviceList.Count; i++)
                    UMDGridView_CellChangeLogic(Tables.umdDeviceList[i], i);
                for (int i = 0; i < Tables.destList.Count; i++)
                    destGridView_CellChangeLogic(Tables.destList[i], i);
                for (int i = 0; i < Tables.sourceList.Count; i++)
                    sourceGridView_CellChangeLogic(Tables.sourceList[i], i);

                if (!String.IsNullOrEmpty(customInterfaceFile))
                    LoadCustomInterfaceFile(customInterfaceFile);
                if (Config.DisableSaveInMenu)
                    saveToolStripMenuItem.Enabled = false;
                RefreshFunctionKeyButtons();

                // Resize the columns since they were created by the setup process
                if (Session.ColumnsToResize != null) {
                    if (Session.ColumnsToResize.Count > 0) {
                        IDictionaryEnumerator iEnum = Session.ColumnsToResize.GetEnumerator();
                        while (iEnum.MoveNext()) {
                            DynamicTableGridView gridView = GetGridView((GridType)Enum.Parse(typeof(GridType), (string)iEnum.Key));
                            string[] widthStrArr = ((string)iEnum.Value).Split(new char[] { ',' });
                            for (int x = 0; x < widthStrArr.Length && x < gridView.Columns.Count; x++) {
                                gridView.Columns[x].Width = Convert.ToInt32(widthStrArr[x]);
                            }
                        }
                    }
                    Session.ColumnsToResize = null;
                }

                // Hide all of the hidden source columns
                if (Session.HiddenSourceDynamicColList != null && Session.HiddenSourceDynamicColList.Count > 0) {
                    if (sourceGridView.HasDynamicColumns()) {
                        for (int i = 0; i < Session.HiddenSourceDynamicColList.Count; i++) {
                            string[] hiddenColArray = Session.HiddenSourceDynamicColList[i];
                            if (hiddenColArray != null) {
                                foreach (string colName in hiddenColArray) {
                                    foreach (DynamicColumnInfo dynamicColInfo in sourceGridView.dynamicColumnList) {
                                        if (dynamicColInfo.Target == colName && dynamicColInfo.Column.Visible) {
                                            sourceGridView.HideColumns(new DataGridViewColumn[] { dynamicColInfo.Column });
                                            sourceGridView.IncludeColumnToExclusionPage(dynamicColInfo.ColumnIndex, i);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    Session.HiddenSourceDynamicColList.Clear();
                }

                // Hide all of the hidden signals columns
                if (Session.HiddenSignalsDynamicColList != null && Session.HiddenSignalsDynamicColList.Count > 0) {
                    if (signalGridView.HasDynamicColumns()) {
                        for (int i = 0; i < Session.HiddenSignalsDynamicColList.Count; i++) {
                            string[] hiddenColArray = Session.HiddenSignalsDynamicColList[i];
                            if (hiddenColArray != null) {
                                foreach (string colName in hiddenColArray) {
                                    foreach (DynamicColumnInfo dynamicColInfo in signalGridView.dynamicColumnList) {
                                        if (dynamicColInfo.Target == colName && dynamicColInfo.Column.Visible) {
                                            signalGridView.HideColumns(new DataGridViewColumn[] { dynamicColInfo.Column });
                                            signalGridView.IncludeColumnToExclusionPage(dynamicColInfo.ColumnIndex, i);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    Session.HiddenSignalsDynamicColList.Clear();
                }

                // Apply the sorting order that they define
                ApplyPendingSortsToTables(); // applies any pending sorts to GridView's lists

                // Refresh any EditRanges that had ALL checked (because there may be new objects that fit a "live" filter)
                foreach (DynamicTableGridView dtgv in GetGridViewList()) {
                    if (dtgv != null) dtgv.ClearAndUpdateTreeListOnSort();
                }
                // --------------------------------------------------------------------------
                //  Setup automatic initiate a TSI connect if auto-start by configuration.
                // --------------------------------------------------------------------------
                if (Config.AutoConnect) {
                    connectTSIMenuItem_Click(this, null);
                }
            }
            else this.Invoke(new MethodInvoker(UpdateUIAfterSessionLoad));
        }
        // ==========================================================================================
        //                ****       START SORT APPLY METHODS (modular)      ****
        // ==========================================================================================
        private void ApplyPendingSortsToTables() {
            // A list of all of the tables in the tallysystem
            ISortableBindingList[] allLists = new ISortableBindingList[] {
                Tables.switcherRouterDeviceList,Tables.sourceList,Tables.destList,Tables.interconnectList, Tables.umdDeviceList,
                Tables.inputDefinitionList, Tables.RCPButtonGroupList, Tables.outputControlExpList, Tables.umdControlExpList, Tables.gpiControlExpList,
                Tables.LEDControlExpList, Tables.interfaceDevice4211List, Tables.interfaceDevice4212List, Tables.interfaceDeviceRCPList,
                Tables.interfaceDeviceVGPIList, Tables.legacyTallyAreaList, Tables.multiCRTallyAreaList, Tables.monitorWallList, Tables.RCPLayoutList,
                Tables.RCPButtonGroupList, Tables.tallyMapList, Tables.extendedGlobalExpList,
                PortDeviceList.allPortDeviceList, PortDeviceList.rtrPortDeviceList, PortDeviceList.swrPortDeviceList,
                PortDeviceList.umdPortDeviceList, PortDeviceList.gpiPortDeviceList, TSISystemList.tsiSystemList
            };
            ISortableBindingList unfilteredList = null;
            // loop through the lists and apply the pending sorts
            foreach (ISortableBindingList list in allLists) {
                if (list.HasPendingSortProperties()) list.ApplyPendingSort();

                // get the unfiltered lists from filter binding lists
                if (list == Tables.umdControlExpList)
                    unfilteredList = ((FilterBindingList<UMDControlExpression>)list).GetUnfilteredList();
                else if (list == Tables.gpiControlExpList)
                    unfilteredList = ((FilterBindingList<GPIOutputControlExpression>)list).GetUnfilteredList();
                else if (list == Tables.LEDControlExpList)
                    unfilteredList = ((FilterBindingList<LEDControlExpression>)list).GetUnfilteredList();
                else if (list == Tables.outputControlExpList)
                    unfilteredList = ((FilterBindingList<ControlExpression>)list).GetUnfilteredList();

                if (unfilteredList != null) {
                    if (unfilteredList.HasPendingSortProperties())
                        unfilteredList.ApplyPendingSort();

                    unfilteredList = null;
                }
            }

            // Apply pending sorts to interface device tables
            IList[] allDevices = new IList[] { Tables.interfaceDevice4211List, Tables.interfaceDevice4212List, Tables.interfaceDeviceRCPList, Tables.interfaceDeviceVGPIList };
            foreach (IList iList in allDevices) {
                foreach (ParallelInterfaceDevice dev in iList) {
                    ISortableBindingList list = dev.GPIInputDefTable;
                    if (list != null && list.HasPendingSortProperties())
                        list.ApplyPendingSort();
                }
            }

            // Apply pending sorts to GPO outputs
            foreach (GPIOutputUnit gpio in Tables.gpiOutList) {
                ISortableBindingList list = gpio.GPIOutput;
                if (list != null && list.HasPendingSortProperties())
                    list.ApplyPendingSort();
            }

            // Apply pending sorts to resources
            foreach (TopologyObject device in Tables.switcherRouterDeviceList) {
                if (device.Levels.Count > 0) {
                    foreach (string level in device.Levels.GetLevels()) {
                        ISortableBindingList listIn = device[level]._resourceItemInList;
                        ISortableBindingList listOut = device[level]._resourceItemOutList;
                        if (listIn != null && listIn.HasPendingSortProperties())
                            listIn.ApplyPendingSort();
                        if (listOut != null && listOut.HasPendingSortProperties())
                            listOut.ApplyPendingSort();
                    }
                } else {
                    ISortableBindingList listIn = device[null]._resourceItemInList;
                    ISortableBindingList listOut = device[null]._resourceItemOutList;
                    if (listIn != null && listIn.HasPendingSortProperties())
                        listIn.ApplyPendingSort();
                    if (listOut != null && listOut.HasPendingSortProperties())
                        listOut.ApplyPendingSort();
                }
            }

            // Apply pending sorts to tally areas
            foreach (TallyArea area in Tables.legacyTallyAreaList) {
                ISortableBindingList list = area._entryTable;
                if (list != null && list.HasPendingSortProperties())
                    list.ApplyPendingSort();
            }
            foreach (TallyArea area in Tables.multiCRTallyAreaList) {
                ISortableBindingList list = area._entryTable;
                if (list != null && list.HasPendingSortProperties())
                    list.ApplyPendingSort();
            }

            // Apply pendings sorts to rcp button groups
            foreach (RCPButtonGroup btnGroup in Tables.RCPButtonGroupList) {
                ISortableBindingList list = btnGroup.GetAssignedMacroList();
                if (list != null && list.HasPendingSortProperties())
                    list.ApplyPendingSort();
            }

            // Apply pending sorts to tally maps
            foreach (TallyMap map in Tables.tallyMapList) {
                ISortableBindingList list = map.GetTallyMapInputs();
                if (list != null && list.HasPendingSortProperties())
                    list.ApplyPendingSort();
            }

            // Apply pending sorts to extended global expressions
            foreach (ExtendedGlobalTable gTable in Tables.extendedGlobalExpList) {
                ISortableBindingList list = gTable.globalExpressionTableEntries.GetUnfilteredList();
                if (list != null && list.HasPendingSortProperties())
                    list.ApplyPendingSort();
            }

            // Apply pending sorts to any tables that have dynamic sort column indices
            Dictionary<ISortableBindingList, DynamicTableGridView> dynamicDict = new Dictionary<ISortableBindingList, DynamicTableGridView>();
            dynamicDict.Add(Tables.sourceList, sourceGridView);
            dynamicDict.Add(Tables.interconnectList, signalGridView);

            foreach (KeyValuePair<ISortableBindingList, DynamicTableGridView> kvp in dynamicDict) {
                ISortableBindingList iList = kvp.Key;
                DynamicTableGridView dtgv = kvp.Value;
                if (iList != null && iList.HasPendingDynamicSortProperties) {
                    if (dtgv != null) {
                        if (iList.DynamicColSortPropIndex < dtgv.Columns.Count) {
                            DataGridViewColumn dynamicCol = dtgv.Columns[iList.DynamicColSortPropIndex];
                            ListSortDirection listDir = iList.DynamicColSortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                            dtgv.SortDynamicColumnManually(dynamicCol, listDir);
                        }
                    }
                }
            }
        }

        // ==========================================================================================
        //                ****       END SORT APPLY METHODS (modular)      ****
        // ==========================================================================================

        private void resourceTreeTab_SelectedIndexChanged(object sender, EventArgs e) {

        }

        private void signalGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            signalGridView.Refresh();
            if (signalGridView.SelectedRows.Count > 0)
                signalGridView.SelectedRows[0].Selected = false;
        }

        private void tallyAreaGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            tallyAreaGridView.Refresh();
            if (tallyAreaGridView.SelectedRows.Count > 0)
                tallyAreaGridView.SelectedRows[0].Selected = false;
        }

        // A destination picked or dropped in a tally type's row becomes the entry's destination list.
        private void tallyAreaGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            IList entries = tallyAreaGridView.DataSource as IList;
            if (e.RowIndex < 0 || entries == null || e.RowIndex >= entries.Count || e.ColumnIndex < tallyAreaGridView.DynamicColumnIndex)
                return;
            TallyAreaEntry entry = (TallyAreaEntry)entries[e.RowIndex];
            entry._destinationList = new List<Destination>();
            foreach (DynamicColumnInfo info in tallyAreaGridView.dynamicColumnList) {
                Destination dest = tallyAreaGridView[info.ColumnIndex, e.RowIndex].Value as Destination;
                if (dest != null)
                    entry._destinationList.Add(dest);
            }
            if (allowTallyAreaUpdateOfRawExpressions) {
                UpdateAllGridViewRawExpressions();
                UpdateTallyAreaTree();
            }
        }

        private void sourceGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            sourceGridView.Refresh();
            if (sourceGridView.SelectedRows.Count > 0)
                sourceGridView.SelectedRows[0].Selected = false;
        }

        // Manually/Ownerdraw the nodes on the tree to create a unified title look
        private void DrawNodesForTrees(MultiselectTreeView mtv, DrawTreeNodeEventArgs e) {
            if (!e.Bounds.IsEmpty) {
                if (mtv.IsHeaderNode(e.Node)) {
                    HeaderNode headerNode = mtv.GetHeaderNode(e.Node);
                    int lvlMove = e.Node.Level * HeaderNode.LevelIndent;

                    // make sure we don't draw hidden nodes
                    if (!mtv.NodeIsHidden(e.Node)) {
                        Rectangle bounds = NodeBounds(mtv, e.Node);
                        bounds.X = 0;
                        bounds.Y = e.Bounds.Y;
                        bounds.Width = mtv.Width - 5;
                        bounds.Height = mtv.ItemHeight - 2;
                        if (e.Node.Parent == null) {
                            if (!mtv.NodeIsSelected(e.Node))
                                e.Graphics.FillRectangle(new LinearGradientBrush(bounds, Color.LightGray, Color.DarkGray, LinearGradientMode.Vertical), bounds);
                            else
                                e.Graphics.FillRectangle(new LinearGradientBrush(bounds, Color.SandyBrown, Color.PeachPuff, LinearGradientMode.Vertical), bounds);
                        } else {
                            if (!mtv.NodeIsSelected(e.Node))
                                e.Graphics.FillRectangle(new LinearGradientBrush(bounds, Color.WhiteSmoke, Color.LightGray, LinearGradientMode.Horizontal), bounds);
                            else
                                e.Graphics.FillRectangle(new LinearGradientBrush(bounds, Color.Bisque, Color.Tan, LinearGradientMode.Horizontal), bounds);
                        }

                        e.Graphics.DrawRectangle(new Pen(Color.Black), bounds);

                        Font NodeFont = e.Node.NodeFont ?? mtv.Font;

                        // Draw a knob on the upper left for the glyph
                        if (e.Node.Nodes.Count > 0) {
                            if (e.Node.IsExpanded)
                                e.Graphics.DrawImage(Resources.TreeGlyphOpened,
                                    new Point(
                                        headerNode.GlyphPosition.X,
                                        bounds.Y + (5)));
                            else
                                e.Graphics.DrawImage(Resources.TreeGlyphClosed,
                                    new Point(
                                        headerNode.GlyphPosition.X,
                                        bounds.Y + (5)));
                        }

                        // Draw the text
                        Rectangle nb = e.Bounds;
                        nb.Y += 2;
                        nb.X += (headerNode.GlyphPosition.X + headerNode.GlyphPosition.Width + 7);
                        e.Graphics.DrawString(e.Node.Text, NodeFont, Brushes.Black, nb);
                    } else {
                        Rectangle bounds = NodeBounds(mtv, e.Node);
                        bounds.X = 0;
                        bounds.Y = e.Bounds.Y;
                        bounds.Width = mtv.Width - 5;
                        bounds.Height = mtv.ItemHeight - 2;

                        e.Graphics.FillRectangle(new SolidBrush(Color.Gainsboro), bounds);
                        e.Graphics.DrawRectangle(new Pen(Color.Black), bounds);
                    }
                }
                else { // use default drawing for root nodes
                    // Mono's default drawing leaves out the node's own back colour, which shows
                    // the multi-selection (the text is drawn in the selected colour).
                    if (!e.Node.BackColor.IsEmpty)
                        e.Graphics.FillRectangle(new SolidBrush(e.Node.BackColor), e.Bounds);
                    e.DrawDefault = true;
                }
            }
        }

        private Rectangle NodeBounds(MultiselectTreeView mtv, TreeNode node) {
            Rectangle nodeBounds = node.Bounds;
            Font headerFont = new Font("Helvetica", 8, FontStyle.Bold);
            if (node.Tag != null) {
                Graphics g = mtv.CreateGraphics();
                int labelWidth = (int)g.MeasureString(node.Tag.ToString(), headerFont).Width + 6;
                nodeBounds.Offset(labelWidth / 2, 0);
                nodeBounds = Rectangle.Inflate(nodeBounds, labelWidth / 2, 0);
                g.Dispose();
            }
            return nodeBounds;
        }

        private void hardwareTree_DrawNode(object sender, DrawTreeNodeEventArgs e) {
            if (paintTree)
                DrawNodesForTrees(hardwareTree, e);
        }

        private void sourceSignalTree_DrawNode(object sender, DrawTreeNodeEventArgs e) {
            if (paintTree)
                DrawNodesForTrees(sourceSignalTree, e);
        }

        private void GPIInputTree_DrawNode(object sender, DrawTreeNodeEventArgs e) {
            if (paintTree) {
                DrawNodesForTrees(GPIInputTree, e);
            }
        }

        private void expressionTree_DrawNode(object sender, DrawTreeNodeEventArgs e) {
            if (paintTree)
                DrawNodesForTrees(expressionTree, e);
        }

        private void resIOGridView_DragDrop(object sender, DragEventArgs e) {
            Point p = resIOGridView.PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hit = resIOGridView.HitTest(p.X, p.Y);
            string[] formats = e.Data.GetFormats();

            if (hit.Type == DataGridViewHitTestType.Cell) {
                if (e.Data.GetDataPresent(formats[0], false)) {
                    List<TreeNode> nodeList = (List<TreeNode>)e.Data.GetData(formats[0]);
                    DragDropObject request = BuildDragDropRequest(nodeList);

                    if (request != null) {
                        if (hit.ColumnIndex == ResourceIOShortNameColumn.Index || hit.ColumnIndex == ResourceIOLongNameColumn.Index) {
                            DragDrop_IOSpecAsVerbatim(resIOGridView, hit.RowIndex, hit.ColumnIndex, request);
                        } else {
                            if (resIOSelectedInput) {
                                if (ValidateDraggedNodeSource(nodeList, new string[] { "ResourceItemIn" })) {
                                    if (hit.ColumnIndex == resIOGridView.PrimaryColumnIndex) {
                                        DragDrop_IOSpecObjectToIOName(resIOGridView, hit.RowIndex, hit.ColumnIndex, request, true);
                                    }
                                } else {
                                    MessageBox.Show("Unable to perform drag and drop operation.  Column only accepts resource device inputs.",
                                        "Drag Drop Operation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            } else {
                                if (ValidateDraggedNodeSource(nodeList, new string[] { "ResourceItemOut" })) {
                                    if (hit.ColumnIndex == resIOGridView.PrimaryColumnIndex) {
                                        DragDrop_IOSpecObjectToIOName(resIOGridView, hit.RowIndex, hit.ColumnIndex, request, true);
                                    }
                                } else {
                                    MessageBox.Show("Unable to perform drag and drop operation.  Column only accepts resource device outputs.",
                                        "Drag Drop Operation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void resIOGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
            ResourceIOGridView_PassiveValidation(sender, e.RowIndex);
        }

        /// <summary>A named item's node follows its names, a named input's icon its input type.</summary>
        private void resIOGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            IList rows = resIOGridView.DataSource as IList;
            if (rows == null || e.RowIndex < 0 || e.RowIndex >= rows.Count)
                return;
            // A row under a name another row holds (a duplicate) has no node of its own.
            ResourceItemIO item = (ResourceItemIO)rows[e.RowIndex];
            Tables.NameKey key = (resIOGridView.nameKeyHashTable != null) ? resIOGridView.nameKeyHashTable[item.PrimaryName ?? ""] as Tables.NameKey : null;
            if (key == null || key.Entry != item)
                return;
            if (e.ColumnIndex == ResourceIOReentryColumn.Index)
                UpdateTreeListResourceInputIcon(item);
            else if (e.ColumnIndex <= ResourceIOLongNameColumn.Index)
                UpdateTreeListResourceItemDisplayedText(item);
        }
    }
}
