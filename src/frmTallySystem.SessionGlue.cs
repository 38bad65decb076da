using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Session, TSI, backup and restore glue of the main window, and the table edits other code
    /// asks the form for (internal DA device, imported sources, virtual GPI sizes, removed styles,
    /// UMD overrides).
    /// </summary>
    public partial class frmTallySystem : Form
    {
        #region Session

        /// <summary>
        /// Empties the session: every table with its key tables, the session settings
        /// (Session.Reset), the switcher/router columns and the tree nodes; the predefined tally
        /// types PGM and PST are added again. The grids are unbound meanwhile and bound again to
        /// the emptied tables.
        /// </summary>
        private void ClearSessionData()
        {
            RemoveDataSources();
            NavigateToTable(TableType.NONE, null, false);

            // The TSIs go with the table: their backup queries stop as on a disconnect.
            foreach (TSISystem tsi in TSISystemList.tsiSystemList)
            {
                tsi.StopTSIDiscoveryProcess();
                tsi.StopTcpBackupQueryProcess();
            }

            object[] tables = {
                TSISystemList.tsiSystemList, PortDeviceList.allPortDeviceList, PortDeviceList.swrPortDeviceList,
                PortDeviceList.rtrPortDeviceList, PortDeviceList.umdPortDeviceList, PortDeviceList.gpiPortDeviceList,
                Tables.switcherRouterDeviceList, Tables.sourceList, Tables.destList, Tables.interconnectList,
                Tables.umdDeviceList, Tables.inputDefinitionList, Tables.RCPButtonGroupList, Tables.outputControlExpList,
                Tables.umdControlExpList, Tables.gpiControlExpList, Tables.LEDControlExpList, Tables.interfaceDevice4211List,
                Tables.interfaceDevice4212List, Tables.interfaceDeviceRCPList, Tables.interfaceDeviceVGPIList, Tables.gpiOutList,
                Tables.controlPanelList, Tables.tallyTypeList, Tables.multiCRTallyAreaList, Tables.legacyTallyAreaList,
                Tables.monitorWallList, Tables.RCPLayoutList, Tables.tallyMapList, Tables.extendedGlobalExpList };
            foreach (object table in tables)
                Tables.Clear(table);
            // The subroutines of all global tables share one pair of key tables.
            uniqueIDPKTables.globalControlExp.Clear();
            namePKTables.globalControlExp.Clear();

            Session.Reset();
            // The function key assignments belong to the session.
            FuncKeyLookup.Clear();
            RefreshFunctionKeyButtons();
            // The query types are the session's; the next session's own are read after its TSIs.
            Config.autoBackupQuery = Config.UDPBackupQuery = Config.TCPBackupQuery = false;
            // The status strip shows the backup state of the TSIs there are now.
            UpdateConnectedTSIBackupStateToolbar();

            if (predefinedTallyTypes != null)
            {
                foreach (TallyTypePredefStruct tallyType in predefinedTallyTypes)
                    Tables.Add(Tables.tallyTypeList, new TallyType(tallyType.TallyTypeName));
            }
            availableResourceDevices.UpdateAvailabilityList();
            availableTallyMapInputStyles.UpdateAvailabilityList();

            UpdateSwitcherRouterDynamicColumns(GridType.SIGNALS);
            UpdateSwitcherRouterDynamicColumns(GridType.SOURCE);
            UpdateTreeListTSINames();
            UpdateTreeListAllPortNames();
            UpdateTreeListUMDNames();
            UpdateTreeListInterfaceDeviceNames();
            UpdateTreeListGPIInputUnits();
            UpdateTreeListGPIOutputUnits();
            UpdateTreeListSignalNames();
            UpdateTreeListSourceNames();
            UpdateTreeListInputDefinitionNames();
            UpdateTreeListDestinationNames();
            UpdateResourceInOutTree();
            UpdateTreeListLegacyTallyAreaNames();
            UpdateTreeListMultiCRTallyAreaNames();
            UpdateTreeListMonitorWalls();
            UpdateTreeListRCPLayouts();
            UpdateTreeListTallyMaps();
            UpdateTreeListRCPButtonGroups();
            UpdateTreeListRCPButtonGroupProperties();
            UpdateTreeListStatusDeviceExpressions();
            UpdateTreeListOutputControlExpressions();
            UpdateTreeListExtendedGlobalExpressionTableNames();
            ReassignDataSources();
        }

        /// <summary>
        /// Disconnects every connected TSI and stops its backup.
        /// </summary>
        private void DisconnectSession()
        {
            foreach (TSISystem tsi in currentTSIConnections.GetCurrentConnections())
            {
                tsi.Disconnect();
                tsi.StopBackupProcess();
                currentTSIConnections.RemoveConnection(tsi);
            }
            UpdateConnectionMenu();
            UpdateConnectedTSIBackupStateToolbar();
        }

        /// <summary>
        /// Gives a TSI of the session another IP address (the /set_tsi_ip command line switch,
        /// applied once after the load). From any thread.
        /// </summary>
        private void SetCurrentSessionTSIIP(string tsiName, string ip)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => SetCurrentSessionTSIIP(tsiName, ip)));
                return;
            }

            TSISystem tsi = TSISystemList.GetTSISystem(tsiName);
            if (tsi != null)
            {
                tsi.IPAddress = ip;
                TSIGridView.Refresh();
                SetModifiedSession(true);
            }
            else
                Trace.Write("set_tsi_ip: no TSI named '" + tsiName + "' in the session");
            Config.ReplaceTSIIP = false;
        }

        #endregion

        #region Backup and restore

        /// <summary>
        /// Backs the session file up to one TSI over FTP (after a configuration upload or from the
        /// menu). The files go under their bare names, as the restore expects: the session file
        /// and the files it merges (merge_file entries, relative to the session's folder). Progress
        /// and results go to the status strip and the backup log. Returns the running backup.
        /// </summary>
        public TSIBackup StartBackupAfterUpload(TSISystem tsi)
        {
            OrderedDictionary files = new OrderedDictionary();
            if (!string.IsNullOrEmpty(Session.Filename) && Session.Filename != Constants.NEW_SESSION && File.Exists(Session.Filename))
            {
                files[Path.GetFileName(Session.Filename)] = Session.Filename;
                foreach (SessionMetadataEntry entry in Session.metadataEntries)
                {
                    if (entry.FieldName != Session.GetPropertyName(Session.SessionPropertyType.AUTOMERGE))
                        continue;
                    MergeSessionInfo merge = MergeSessionInfo.ToMergeSessionInfoObject(entry.Value);
                    if (merge == null || string.IsNullOrEmpty(merge.Filename))
                        continue;
                    string path = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Session.Filename)), merge.Filename);
                    if (File.Exists(path) && !files.Contains(Path.GetFileName(path)))
                        files[Path.GetFileName(path)] = path;
                }
            }

            TSIBackup backup = new TSIBackup();
            if (files.Count == 0)
            {
                backupSessionLog.AppendLine(DateTime.Now + " " + tsi.Name + ": no saved session file to back up");
                return backup;
            }
            backup.BackupConnect += backup_BackupConnect;
            backup.ProgressChanged += backup_ProgressChanged;
            backup.FailedBackup += backup_FailedBackup;
            backup.FinishedBackup += backup_FinishedBackup;

            TSIBackup.BackupState state = backup.Start(new List<TSISystem> { tsi }, files);
            if (state == TSIBackup.BackupState.OK)
            {
                lock (updateBackupStatusBarLock)
                    backupStatusBarItemCount++;
            }
            else
            {
                backupSessionLog.AppendLine(DateTime.Now + " " + tsi.Name + ": backup not started (" + state + ")");
                SetBackupProgressText("Backup to " + tsi.Name + " not started: " + state);
            }
            return backup;
        }

        private void SetBackupProgressText(string text)
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => SetBackupProgressText(text)));
            else
                backupProgressLabel.Text = text;
        }

        /// <summary>
        /// One backup less is running; the progress text is cleared when none is left.
        /// </summary>
        private void EndBackupOnStatusBar(string text)
        {
            bool last;
            lock (updateBackupStatusBarLock)
            {
                if (backupStatusBarItemCount > 0)
                    backupStatusBarItemCount--;
                last = (backupStatusBarItemCount == 0);
            }
            if (last)
                SetBackupProgressText(text);
        }

        private void backup_BackupConnect(object sender, BackupConnectEventArgs e)
        {
            SetBackupProgressText("Backup: connecting to " + e.TSIName + " (" + e.TSIIPAddress + ")");
        }

        private void backup_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SetBackupProgressText("Backup to " + e.TSIName + ": " + e.Progress + "%");
        }

        private void backup_FailedBackup(object sender, FailedBackupEventArgs e)
        {
            backupSessionLog.AppendLine(DateTime.Now + " " + e.TSIName + ": backup failed (" + e.BackupStateDescription + "): " + e.FailedDescription);
            EndBackupOnStatusBar("Backup to " + e.TSIName + " failed");
            UpdateConnectedTSIBackupStateToolbar();
        }

        /// <summary>
        /// The TSIs are asked again which backup they hold, so the toolbar shows the new state.
        /// </summary>
        private void backup_FinishedBackup(object sender, FinishedBackupEventArgs e)
        {
            backupSessionLog.AppendLine(DateTime.Now + " " + (e.FinishedBackupInfo ?? "Backup finished"));
            EndBackupOnStatusBar("");
            foreach (TSISystem tsi in e.TSISystem)
                tsi.RunBackupQuery();
            UpdateConnectedTSIBackupStateToolbar();
        }

        /// <summary>
        /// Asks where to restore a backup to, from any thread; null when cancelled.
        /// </summary>
        public string ShowSaveRestoreFileDialog(string suggestedPath)
        {
            if (InvokeRequired)
                return (string)Invoke(new Func<string, string>(ShowSaveRestoreFileDialog), suggestedPath);

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "Restore Backup As";
                dialog.Filter = Constants.DIALOG_FILE_FILTER;
                dialog.InitialDirectory = Utils.GetDirectory(suggestedPath);
                dialog.FileName = Utils.GetFileName(suggestedPath);
                return (dialog.ShowDialog(this) == DialogResult.OK) ? dialog.FileName : null;
            }
        }

        /// <summary>
        /// The restore events come from the restore task; they are handled on the UI thread,
        /// where the progress form given to the restore is hidden first.
        /// </summary>
        private void restore_FailedFTPDownload(object sender, FTPFailedDownloadEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new FTPFailedDownloadHandler(restore_FailedFTPDownload), sender, e);
                return;
            }
            HideRestoreProgressForm();
            ShowMessageBox(e.FailedDescription, "Restore Backup", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void restore_FailedRestore(object sender, FailedRestoreEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new FailedRestoreHandler(restore_FailedRestore), sender, e);
                return;
            }
            HideRestoreProgressForm();
            ShowMessageBox("Unable to restore the backup: " + e.Exception.Message, "Restore Backup", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Opens the restored session file. A backup folder without a metadata file finishes with
        /// no file restored.
        /// </summary>
        private void restore_FinishedRestore(object sender, FinishedRestoreEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new FinishedRestoreHandler(restore_FinishedRestore), sender, e);
                return;
            }
            HideRestoreProgressForm();
            if (string.IsNullOrEmpty(restoreProcess.GetRestoreFilename()))
            {
                ShowMessageBox("No backup information was found or backup metadata file missing", "Restore Backup", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            InitializeSessionLoad(e.RestoreFolder, restoreProcess.GetRestoreFilename(), false);
        }

        private void HideRestoreProgressForm()
        {
            Form progress = restoreProcess.GetProgressForm();
            if (progress != null && !progress.IsDisposed)
                progress.Hide();
        }

        /// <summary>
        /// The Backup Session to TSI item is shown while a backup mode is set (normal or merge) or
        /// backups are forced.
        /// </summary>
        private void ShowBackupSessionToTSIToolStripMenuItem()
        {
            backupSessionToTSIToolStripMenuItem.Visible = Config.NormalBkup || Config.MergeBkup || Config.DeveloperForceBkup;
        }

        #endregion

        #region Table edits for other code

        /// <summary>
        /// Creates the session's internal DA device (a virtual router named Session.DADeviceName on
        /// a router port of the same name) when an imported file has one and it does not exist yet.
        /// The port goes to the first active TSI, or with UseActiveTSIForDAInterface off to the TSI
        /// of interface number DAInterfaceNumber.
        /// </summary>
        public void AddInternalDAResourceDevice()
        {
            if (Tables.GetSwitcherRouterEntry(Session.DADeviceName) != null)
                return;

            PortDevice port = PortDeviceList.GetPortDevice(Session.DADeviceName, PortDeviceType.ROUTER);
            if (port == null)
            {
                port = new PortDevice();
                port.Name = Session.DADeviceName;
                port.Type = PortDeviceType.ROUTER;
                port.Protocol = "Virtual Router";
                ResourceDeviceTemplate.ResourceDeviceInfo info = ResourceDeviceTemplate.FindResourceDeviceByAlias(port.Protocol);
                if (!ResourceDeviceTemplate.IsEmpty(info))
                    port.deviceInfo = info;
                foreach (TSISystem tsi in TSISystemList.tsiSystemList)
                {
                    if (Config.UseActiveTSIForDAInterface ? tsi.Active : tsi.InterfaceNumber == Config.DAInterfaceNumber.ToString())
                    {
                        port.TSIName = tsi.Name;
                        break;
                    }
                }
                Tables.Add(PortDeviceList.rtrPortDeviceList, port);
            }

            TopologyObject device = new TopologyObject();
            device.Name = Session.DADeviceName;
            device.PortName = port.Name;
            Tables.Add(Tables.switcherRouterDeviceList, device);
        }

        /// <summary>
        /// Fills the source row just appended at row (an imported source) from source, taking the
        /// default styles, redirect and priority for the values the import did not give. The row
        /// takes the imported source's unique ID, so its key table entries are moved along.
        /// </summary>
        public void PopulateSourceTableEntry(Source source, int row)
        {
            Source entry = Tables.sourceList[row];
            string oldKey = entry.UniqueID;

            if (source.StyleA == null) source.StyleA = Constants.STYLEA_TYPES[Config.StyleADefaultIdx];
            if (source.StyleB == null) source.StyleB = Constants.STYLEB_TYPES[Config.StyleBDefaultIdx];
            if (source.RedirectStyle == null) source.RedirectStyle = Constants.REDIRECT_TYPES[0];
            if (source.InputType == null) source.InputType = Constants.INPUT_TYPES[0];
            if (source.Priority == null) source.Priority = "1";
            source.CopyTo(entry);

            if (oldKey != entry.UniqueID && uniqueIDPKTables.sources[oldKey] == entry)
                uniqueIDPKTables.sources.Remove(oldKey);
            uniqueIDPKTables.sources[entry.UniqueID] = entry;
            if (!string.IsNullOrEmpty(entry.Name))
                namePKTables.sources[entry.Name] = new Tables.NameKey { Name = entry.Name, Entry = entry };
        }

        /// <summary>
        /// Sizes the device of each virtual GPI output unit to the outputs it uses (addresses are
        /// zero based: the highest address plus the output's size), so its inputs and outputs
        /// cover them.
        /// </summary>
        private void SetVirtualGPIOutputSizes()
        {
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                if (!(unit.InterfaceUnit is VirtualGPIDevice))
                    continue;
                int used = 0;
                foreach (GPIOutput output in unit.GPIOutput)
                {
                    if (Utils.IsNumeric(output.Address) && Utils.IsNumeric(output.Size))
                        used = Math.Max(used, Convert.ToInt32(output.Address) + Convert.ToInt32(output.Size));
                }
                if (used > 0)
                    unit.InterfaceUnit.Size = used.ToString();
            }
        }

        /// <summary>
        /// A control expression was deleted: every destination, UMD, GPI output, LED and tally map
        /// input styled by it loses the style, gets its raw expression rebuilt and is sent to the
        /// TSIs again.
        /// </summary>
        private void RemoveControlExpressionStyle(ControlExpression expression)
        {
            List<IMonitorControl> users = new List<IMonitorControl>();
            foreach (Destination dest in Tables.destList.GetUnfilteredList())
                users.Add(dest);
            foreach (UMDDevice umd in Tables.umdDeviceList)
                users.Add(umd);
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
                users.AddRange(unit.GPIOutput);
            foreach (CPanel panel in Tables.controlPanelList)
                users.AddRange(panel.PanelLEDs);
            foreach (TallyMap map in Tables.tallyMapList)
                users.AddRange(map.GetTallyMapInputs());

            foreach (IMonitorControl user in users)
            {
                if (user.GetMonitorControl().GetControlExpressionObject() != expression)
                    continue;
                user.ControlStyleName = null;
                ((IRawExpression)user).UpdateRawExpression();
                UpdateTSIConfiguration(user);
                SetModifiedSession(true);
            }
            destGridView.Refresh();
            UMDGridView.Refresh();
            GPIOutGridView.Refresh();
            tallyMapInputsGridView.Refresh();
        }

        /// <summary>
        /// Sets a UMD's override text (from the monitor wall) and sends it to the TSIs.
        /// </summary>
        private void ApplyTextOverrideAndUpdateTSI(UMDDevice umd, string text)
        {
            umd.ControlOverride = text;
            UMDGridView.Refresh();
            UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIStatusDeviceOverride, umd));
            SetModifiedSession(true);
        }

        /// <summary>
        /// Sets a UMD's user raw control (from the monitor wall), which rebuilds its raw
        /// expression, and sends the UMD to the TSIs.
        /// </summary>
        private void ApplyRawControlAndUpdateTSI(UMDDevice umd, string rawControl)
        {
            umd.UserDefinedRawControl = rawControl;
            UMDGridView.Refresh();
            UpdateTSIConfiguration(umd);
            SetModifiedSession(true);
        }

        /// <summary>
        /// Puts the text of ns into the dynamic column of the given target, whatever device the
        /// text names: into its first column when that cell is free, else into a new column of its
        /// group, or into a new group when the target has no column.
        /// </summary>
        private bool AddIOSpecToDynamicTableNoMatch(DynamicTableGridView tgv, string targetColumnID, int rowIndex, NodeName.NodeNameStruct ns)
        {
            return AddDragDropObjectToDynamicTable(tgv, targetColumnID, rowIndex, ns.destNodeName);
        }

        #endregion
    }
}
