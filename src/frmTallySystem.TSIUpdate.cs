using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using TallyConsoleApplication.Communication;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Working with the TSI units from the menus: Update (Selected) TSI Configuration, the
    /// incremental update of an edited row, and UMD Direct Entry.
    /// </summary>
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// Feeds the progress form from the sender of a TSI while a configuration goes out.
        /// </summary>
        private System.Windows.Forms.Timer tsiUploadProgressTimer;

        private void sendTSIMenuItem_Click(object sender, EventArgs e)
        {
            UpdateTSIConfigurations(true, SelectiveUpdateLookup);
        }

        /// <summary>
        /// The same update, limited to the message groups the user ticks.
        /// </summary>
        private void selectiveSendTSIMenuItem_Click(object sender, EventArgs e)
        {
            if (new frmSelectiveTSIUpdate(SelectiveUpdateLookup).ShowDialog(this) == DialogResult.OK)
            {
                isFullTSIUpdate = false;
                UpdateTSIConfigurations(isFullTSIUpdate, new Dictionary<MsgGroups, bool>(SelectiveUpdateLookup));
            }
            ResetSelectiveTSIUpdateVars();
        }

        /// <summary>
        /// Sends the configuration to every connected TSI. With none connected, the active TSIs
        /// that have an address are connected first (as Connect does) and each gets it once its
        /// TSI link is up, after its registration.
        /// </summary>
        private void UpdateTSIConfigurations(bool full, Dictionary<MsgGroups, bool> groups)
        {
            List<TSISystem> connected = currentTSIConnections.GetCurrentConnections();
            if (connected.Count > 0)
            {
                foreach (TSISystem tsi in connected)
                {
                    if (tsi.TSISocket != null && (tsi.TSISocket.IsConnected() || tsi.TSISocket.IsConnecting()))
                        ScheduleTSIConfiguration(tsi, full, groups);
                }
                return;
            }

            foreach (TSISystem tsi in TSISystemList.tsiSystemList)
            {
                if (tsi.Active && !string.IsNullOrEmpty(tsi.IPAddress))
                {
                    TSISystem unit = tsi;
                    tsi.OnConnectFailed -= this.tsi_OnConnectFailed;
                    tsi.OnConnectFailed += this.tsi_OnConnectFailed;
                    currentTSIConnections.AddConnection(tsi);
                    tsi.Connect(() => BeginInvoke(new MethodInvoker(() => ScheduleTSIConfiguration(unit, full, groups))));
                }
            }
            UpdateConnectionMenu();
            UpdateConnectedTSIBackupStateToolbar();
        }

        /// <summary>
        /// Queues the whole configuration on one TSI in the order the unit needs it, between
        /// ZCFG:START and ZCFG:END, then its backup. A selective update (full false) sends only the
        /// groups ticked in groups, and START and END go empty.
        /// </summary>
        private void ScheduleTSIConfiguration(TSISystem tsi, bool full, Dictionary<MsgGroups, bool> groups)
        {
            MessageScheduler s = tsi.scheduler;
            if (s == null)
                return;
            s.allMsgSend = full;
            s.selectedMsgLookup = groups;
            StartTSIUploadProgress(s);
            s.ScheduleStartTSIConfiguration();

            // Ports and devices: GPI device types per unit, parallel port addresses, switcher and
            // router ports with their properties.
            foreach (TSISystem unit in TSISystemList.tsiSystemList)
            {
                List<PortDevice> gpiPorts = new List<PortDevice>();
                foreach (PortDevice port in PortDeviceList.gpiPortDeviceList)
                {
                    if (port.TSISystem == unit)
                        gpiPorts.Add(port);
                }
                if (gpiPorts.Count > 0)
                    s.ScheduleUpdateGPIODeviceTypes(gpiPorts);
            }
            PortDeviceList.BuildBasePortAddress();
            PortAddressMapper baseAddresses = PortDeviceList.basePortAddressTable;
            s.ScheduleUpdateParallelPortAddresses(baseAddresses);
            List<PortDevice> resourcePorts = new List<PortDevice>(PortDeviceList.swrPortDeviceList.GetUnfilteredList());
            resourcePorts.AddRange(PortDeviceList.rtrPortDeviceList.GetUnfilteredList());
            for (int i = 0; i < resourcePorts.Count; i++)
            {
                PortDevice port = resourcePorts[i];
                s.ScheduleUpdateResourceDevice(port, i + 1, resourcePorts.Count);
                s.ScheduleUpdatePropertiesRouter(port, false, port.UsedAsNameSource, port.CreatesAllInputs, port.CreatesAllOutputs, port.NonVolatile, i + 1, resourcePorts.Count);
            }

            // Input and output names and properties of every switcher and router level.
            List<object> items = new List<object>();
            foreach (TopologyObject device in Tables.switcherRouterDeviceList.GetUnfilteredList())
            {
                foreach (string level in (device.Levels.Count == 0) ? new List<string> { "" } : device.Levels.GetLevels())
                {
                    ResourceDevice levelDevice = device[level];
                    if (levelDevice == null)
                        continue;
                    foreach (ResourceItemIO item in levelDevice._resourceItemInList)
                        items.Add(new UpdateResourceItemWrapper { ioType = ResourceItemType.INPUT, item = item, resourceDevice = device, level = level });
                    foreach (ResourceItemIO item in levelDevice._resourceItemOutList)
                        items.Add(new UpdateResourceItemWrapper { ioType = ResourceItemType.OUTPUT, item = item, resourceDevice = device, level = level });
                }
            }
            UpdateTSIResourceItem(tsi, items.ToArray());
            UpdateTSIPropertiesInput(tsi, items.ToArray());
            UpdateTSIDefaultReEntryList(tsi);

            // Signal paths, then destinations with their output control.
            List<Interconnect> signals = new List<Interconnect>(Tables.interconnectList.GetUnfilteredList());
            for (int i = 0; i < signals.Count; i++)
                s.ScheduleUpdateInterconnect(signals[i], false, i + 1, signals.Count);
            List<Destination> destinations = new List<Destination>(Tables.destList.GetUnfilteredList());
            for (int i = 0; i < destinations.Count; i++)
                s.ScheduleUpdateResourceOutputControl(destinations[i], i + 1, destinations.Count);

            // UMDs, screen devices and the UMD text overrides.
            object[] umds = new object[Tables.umdDeviceList.Count];
            for (int i = 0; i < umds.Length; i++)
                umds[i] = Tables.umdDeviceList[i];
            UpdateTSIDisplayUnitStatusDeviceMessage(tsi, false, StatusDeviceControlSelection.NoSelection, umds);
            for (int i = 0; i < PortDeviceList.umdPortDeviceList.Count; i++)
                UpdateTSIScreenDevice(tsi, PortDeviceList.umdPortDeviceList[i], i + 1, PortDeviceList.umdPortDeviceList.Count);
            for (int i = 0; i < umds.Length; i++)
                s.ScheduleUpdateStatusDeviceTextOverride((UMDDevice)umds[i], i + 1, umds.Length);

            // GPI outputs and control panel LEDs, with their controls.
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                s.ScheduleUpdateGPIOut(unit, false, baseAddresses);
                s.ScheduleUpdateGPIOutControl(unit, baseAddresses);
            }
            foreach (CPanel panel in Tables.controlPanelList)
            {
                foreach (CPanelLED led in panel.PanelLEDs)
                {
                    s.ScheduleUpdateRCPLED(led, false, baseAddresses);
                    if (full || groups[MsgGroups.GPI_OUTPUTS])
                        s.ScheduleUpdateStatusOutputControl(led, panel.ControlPanel, baseAddresses);
                }
            }

            // Parallel (4212) and virtual GPI devices.
            for (int i = 0; i < Tables.interfaceDevice4212List.Count; i++)
                s.ScheduleUpdateParallel4212Device(Tables.interfaceDevice4212List[i], baseAddresses, i + 1, Tables.interfaceDevice4212List.Count);
            for (int i = 0; i < Tables.interfaceDeviceVGPIList.Count; i++)
                s.ScheduleUpdateVirtualGPIDevice(Tables.interfaceDeviceVGPIList[i], baseAddresses, i + 1, Tables.interfaceDeviceVGPIList.Count);

            // Subroutines of every global expression table.
            foreach (ExtendedGlobalTable table in Tables.extendedGlobalExpList)
            {
                List<GlobalExpression> subroutines = new List<GlobalExpression>(table.globalExpressionTableEntries.GetUnfilteredList());
                for (int i = 0; i < subroutines.Count; i++)
                    s.ScheduleUpdateGlobalExpression(subroutines[i], i + 1, subroutines.Count);
            }

            // Tally areas: the multiple control room areas, then the single control room types.
            for (int i = 0; i < Tables.multiCRTallyAreaList.Count; i++)
                UpdateTSIMultiTallyTypeEntry(tsi, new UpdateMultiTallyTypeWrapper { tallyArea = Tables.multiCRTallyAreaList[i], tallyAreaIdx = i });
            List<object> tallyTypes = new List<object>();
            foreach (TallyArea area in Tables.legacyTallyAreaList)
            {
                foreach (TallyAreaEntry entry in area._entryTable)
                {
                    if (!tallyTypes.Contains(entry.TallyTypeName))
                        tallyTypes.Add(entry.TallyTypeName);
                }
            }
            UpdateTSISingleTallyArea(tsi, tallyTypes.ToArray());

            s.ScheduleEndTSIConfiguration();
            s.ScheduleBackupConfiguration(tsi);
            // Edits sent later (incremental update) are not filtered.
            s.allMsgSend = true;
        }

        /// <summary>
        /// Shows the progress form and, from a timer on this (UI) thread, the progress of the
        /// sender of s; the form is hidden once the configuration is sent or the link is lost. (The
        /// scheduler's SHOW/CLOSE_PROGRESS_BAR would block its thread on Invoke.)
        /// </summary>
        private void StartTSIUploadProgress(MessageScheduler s)
        {
            MessageSend sender = s.GetInitObject().messageSender;
            sender.progressState = ProgressState.NONE;
            progressForm.ProgressIsSendingMode = true;
            progressForm.SetGenericMessage("TSI: " + s.GetTSISystem().Name);
            progressForm.DisplayProgress(ProgressState.CONNECT_TSI, 0, 1);
            progressForm.ShowProgressForm();
            if (tsiUploadProgressTimer != null)
                tsiUploadProgressTimer.Dispose();
            tsiUploadProgressTimer = new System.Windows.Forms.Timer();
            tsiUploadProgressTimer.Interval = 250;
            tsiUploadProgressTimer.Tick += delegate
            {
                ProgressState state = sender.progressState;
                if (sender.sendTSIConfiguration && state != ProgressState.NONE)
                    progressForm.DisplayProgress(state, sender.progressPercent, 100);
                else if (state == ProgressState.COMPLETED || state == ProgressState.DISCONNECTED || currentTSIConnections.GetCurrentConnections().Count == 0)
                {
                    progressForm.HideProgressForm();
                    tsiUploadProgressTimer.Stop();
                }
            };
            tsiUploadProgressTimer.Start();
        }

        /// <summary>
        /// Incremental update: an edited row of the displays, destinations, signals or GPI outputs
        /// goes to the logged-in TSIs at once when it is valid (UpdateTSIConfiguration sends only
        /// with Config.IncrementalTSIUpdate on). A UMD's override column sends its text override.
        /// </summary>
        private void TSIRowGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DynamicTableGridView gv = (DynamicTableGridView)sender;
            IList rows = gv.DataSource as IList;
            if (rows == null || e.RowIndex < 0 || e.RowIndex >= rows.Count || gv.CurrentCellAddress.Y != e.RowIndex)
                return;
            ValidationResult check = (gv == UMDGridView) ? UMDGridView_PassiveValidation(gv, e.RowIndex)
                : (gv == destGridView) ? destGridView_PassiveValidation(gv, e.RowIndex)
                : (gv == signalGridView) ? signalGridView_PassiveValidation(gv, e.RowIndex)
                : GPIOutGridView_PassiveValidation(gv, e.RowIndex);
            if (!check.IsValid)
                return;
            if (gv == UMDGridView && e.ColumnIndex == UMDStyleOverrideColumn.Index)
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIStatusDeviceOverride, rows[e.RowIndex]));
            else
                UpdateTSIConfiguration(rows[e.RowIndex]);
        }

        /// <summary>
        /// The dialog connects the TSIs of the UMDs picked in it; a unit that fails to connect is
        /// dropped from the connections as on Connect.
        /// </summary>
        private void directSendToUMDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (TSISystem tsi in TSISystemList.tsiSystemList)
            {
                tsi.OnConnectFailed -= this.tsi_OnConnectFailed;
                tsi.OnConnectFailed += this.tsi_OnConnectFailed;
            }
            using (frmUMDDirectControl dialog = new frmUMDDirectControl())
                dialog.ShowDialog(this);
            UpdateConnectionMenu();
        }
    }
}
