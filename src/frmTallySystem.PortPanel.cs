using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The port tables and the port configuration panel beside them. UpdateDeviceConfigurationPanel
    /// (frmTallySystem.GridEvents.cs) clears and disables the panel, points bs at the selected port and
    /// calls UpdateDevicePortBindings, which binds and enables the controls the port's device
    /// template uses. The portDeviceConfigPanel_*_CellChangeLogic methods colour a panel field
    /// green or pink by whether its value is usable, as the IP address boxes do.
    /// </summary>
    partial class frmTallySystem
    {
        #region Port tables

        /// <summary>
        /// Binds the port grid to the list of one port type, with that type's protocols, the TSIs
        /// and the columns the type uses, then opens the configuration panel.
        /// </summary>
        private void SetupPortTable(TableType t)
        {
            FilterBindingList<PortDevice> portList;
            string title;
            List<DeviceTemplateInfo> deviceTemplateList = new List<DeviceTemplateInfo>();
            DataGridViewColumn[] shown;
            if (t == TableType.SWR_PORTS)
            {
                portList = PortDeviceList.swrPortDeviceList;
                title = "Comm Port Setup - Production & M/C Switchers";
                deviceTemplateList.AddRange(ResourceDeviceTemplate.RDSwitcherList);
                shown = new DataGridViewColumn[0];
            }
            else if (t == TableType.RTR_PORTS)
            {
                portList = PortDeviceList.rtrPortDeviceList;
                title = "Comm Port Setup - Routers";
                deviceTemplateList.AddRange(ResourceDeviceTemplate.RDRouterList);
                shown = new DataGridViewColumn[] { RouterLevelColumn };
            }
            else if (t == TableType.UMD_PORTS)
            {
                portList = PortDeviceList.umdPortDeviceList;
                title = "Comm Port Setup - Displays";
                deviceTemplateList.AddRange(StatusDeviceTemplate.umdDeviceList);
                shown = new DataGridViewColumn[] { UMDGroupNameColumn, UMDPrimaryIPColumn };
            }
            else
            {
                // The GPI table holds 4211, TXI, control panel and virtual GPI ports, so it is the
                // only one that shows the port type.
                portList = PortDeviceList.gpiPortDeviceList;
                title = "Comm Port Setup - Parallel Interface Ports";
                deviceTemplateList.AddRange(StatusDeviceTemplate.parallelInterfaceList);
                deviceTemplateList.AddRange(ResourceDeviceTemplate.RDCPanelList);
                deviceTemplateList.AddRange(StatusDeviceTemplate.otherDevicesList);
                shown = new DataGridViewColumn[] { PortTypeColumn, ParallelPortColumn, ParallelAddressColumn };
            }

            // As for the parallel devices, the grid is unbound while the drop-down lists change,
            // so the rows of the previous port type are not checked against the new lists.
            paintTree = false;
            portDeviceGridView.UpdateTree = false;
            portDeviceGridView.DataSource = null;
            PortProtocolColumn.DataSource = deviceTemplateList;
            // TSIName is a string, so the TSI column lists names (as the overview does).
            PortTSIColumn.DataSource = null;
            PortTSIColumn.Items.Clear();
            foreach (TSISystem tsi in TSISystemList.tsiSystemList)
                SafeGridComboBoxAdd(ref PortTSIColumn, tsi.Name);
            PortTypeColumn.Items.Clear();
            PortTypeColumn.Items.AddRange(PortDevice.GetPortTypeList());
            portDeviceGridView.DataSource = portList;
            LockPortColumns(false);
            if (!portDeviceGridView.ColumnVisibilityOverride)
            {
                DataGridViewColumn[] typeColumns = { PortTypeColumn, RouterLevelColumn, ParallelPortColumn, UMDGroupNameColumn, ParallelAddressColumn, UMDPrimaryIPColumn };
                List<DataGridViewColumn> hidden = new List<DataGridViewColumn>(typeColumns);
                hidden.RemoveAll(c => Array.IndexOf(shown, c) >= 0);
                portDeviceGridView.ShowColumns(PortNameColumn, PortTSIColumn, PortProtocolColumn);
                portDeviceGridView.ShowColumns(shown);
                portDeviceGridView.HideColumns(hidden.ToArray());
            }
            portDeviceGridView.UpdateTree = true;
            paintTree = true;

            if (portDeviceGridView.AccessToTable && resourceTableTab.SelectedIndex == PORTS_TAB)
                TitleText = title;
            portsSplitContainer.Panel2Collapsed = false;
            UpdateDeviceConfigurationPanel(portDeviceGridView.CurrentRow);
        }

        /// <summary>
        /// Locks the port grid for the read-only overview of all ports (no rows added or deleted,
        /// data columns read-only) or unlocks it for the per-type tables.
        /// </summary>
        private void LockPortColumns(bool lockColumns)
        {
            portDeviceGridView.AllowUserToAddRows = !lockColumns;
            portDeviceGridView.AllowUserToDeleteRows = !lockColumns;
            // UMDPrimaryIPColumn is left alone: it only shows an address the panel edits.
            DataGridViewColumn[] dataColumns = { PortNameColumn, PortTSIColumn, PortTypeColumn, RouterLevelColumn, PortProtocolColumn,
                                                 ParallelPortColumn, UMDGroupNameColumn, ParallelAddressColumn };
            foreach (DataGridViewColumn c in dataColumns)
            {
                if (lockColumns)
                    portDeviceGridView.MakeColumnReadOnly(c.Index);
                else
                    portDeviceGridView.MakeColumnNormal(c.Index);
            }
        }

        /// <summary>
        /// Appends the ports of one type to the overview list, through its key tables.
        /// </summary>
        private void AddPortDeviceToAllPortsTable(BindingList<PortDevice> portList)
        {
            foreach (PortDevice pd in portList)
                Tables.Add(PortDeviceList.allPortDeviceList, pd);
        }

        #endregion

        #region Configuration panel bindings

        /// <summary>
        /// Binds the panel controls that the port's device template uses (usage) to the port held
        /// by bs, and enables them when the port can be edited. Controls the template does not use
        /// stay cleared and disabled.
        /// </summary>
        private void UpdateDevicePortBindings(PortUsage usage, bool editable)
        {
            ResetPortDropDownSelection();
            ResetTextEntries();
            if (usage == null)
                return;

            if (usage.UseDeviceAddress)
                BindPanelControl(portDeviceAddress, "Text", "DeviceAddress", editable);
            if (usage.UseTCPIP)
            {
                BindPanelControl(portIP1, "Text", "IPAddress1", editable && usage.PrimaryIPFieldEnable);
                BindPanelControl(overridePort1Box, "Checked", "OverridePrimaryIPPort", editable && usage.AllowPrimaryPortOverride);
                BindPanelControl(portPortNum1, "Text", "PrimaryOverridePort", editable && usage.AllowPrimaryPortOverride);
            }
            if (usage.UseSecondaryTCPIP)
            {
                BindPanelControl(portIP2, "Text", "IPAddress2", editable && usage.SecondaryIPFieldEnable);
                BindPanelControl(overridePort2Box, "Checked", "OverrideSecondaryIPPort", editable && usage.AllowSecondaryPortOverride);
                BindPanelControl(portPortNum2, "Text", "SecondaryOverridePort", editable && usage.AllowSecondaryPortOverride);
            }
            if (usage.UseComm)
            {
                BindPanelControl(portPrimaryCOM, "Text", "PrimaryCOMPort", editable);
                BindPanelControl(overrideCommBox, "Checked", "OverrideCommSettings", editable);
                BindPanelControl(portBaud, "Text", "BaudRate", editable);
                BindPanelControl(portDataBits, "Text", "DataBits", editable);
                BindPanelControl(portStopBits, "Text", "StopBits", editable);
                BindPanelControl(portParity, "Text", "Parity", editable);
            }
            if (usage.UseSecondaryComm)
                BindPanelControl(portSecondaryCOM, "Text", "SecondaryCOMPort", editable);

            // Router and switcher options the device supports.
            if (usage.SupportsNameSource)
                BindPanelControl(nameSourceCheckBox, "Checked", "UsedAsNameSource", editable);
            if (usage.HasDefaultReEntries)
                BindPanelControl(reentryCheckBox, "Checked", "UseDefaultReEntries", editable);
            if (usage.SupportsRouterCreateAllInputs)
                BindPanelControl(routerCreateAllInputsCheckBox, "Checked", "CreatesAllInputs", editable);
            if (usage.SupportsRouterCreateAllOutputs)
                BindPanelControl(routerCreateAllOutputsCheckBox, "Checked", "CreatesAllOutputs", editable);
            if (usage.SupportsRouterNonVolatileXpt)
                BindPanelControl(routerNonVolatileXptCheckBox, "Checked", "NonVolatile", editable);
        }

        /// <summary>
        /// Enables the control first, so the TextChanged colouring that the binding sets off sees
        /// it enabled, then binds it like the COM port binding in UpdateDeviceConfigurationPanel.
        /// </summary>
        private void BindPanelControl(Control control, string controlProperty, string portProperty, bool enable)
        {
            if (enable)
            {
                control.Enabled = true;
                control.BackColor = Color.Empty;
            }
            control.DataBindings.Add(controlProperty, bs, portProperty, true, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// Clears the selection of every drop-down of the panel. Mono keeps cleared bindings
        /// listening to bs, which already holds the port, so bs is suspended meanwhile.
        /// </summary>
        private void ResetPortDropDownSelection()
        {
            bs.SuspendBinding();
            foreach (ComboBox combo in new ComboBox[] { portPrimaryCOM, portSecondaryCOM, portBaud, portDataBits, portStopBits, portParity })
            {
                combo.SelectedIndex = -1;
                combo.Text = "";
            }
            bs.ResumeBinding();
        }

        /// <summary>
        /// Empties every text box of the panel (bs suspended, as above).
        /// </summary>
        private void ResetTextEntries()
        {
            bs.SuspendBinding();
            foreach (TextBox box in new TextBox[] { portDeviceAddress, portIP1, portIP2, portPortNum1, portPortNum2 })
                box.Text = "";
            bs.ResumeBinding();
        }

        #endregion

        #region Configuration panel field logic

        /// <summary>
        /// Green for a usable value, pink otherwise; a disabled field goes back to the control
        /// colour, as in portIP1_TextChanged.
        /// </summary>
        private static void ColourPanelField(Control field, bool valid)
        {
            if (field.Enabled)
                field.BackColor = valid ? Color.PaleGreen : Color.Pink;
            else
                field.BackColor = Color.FromKnownColor(KnownColor.Control);
        }

        /// <summary>
        /// Runs on each change of the device address text. The text also changes when a port is
        /// bound, so only typing (the box has the focus) marks the session modified.
        /// </summary>
        private void portDeviceConfigPanel_DeviceAddress_CellChangeLogic()
        {
            ColourPanelField(portDeviceAddress, Utils.IsNumeric(portDeviceAddress.Text));
            if (portDeviceAddress.Focused)
                SetModifiedSession(true);
        }

        private void portDeviceConfigPanel_PrimaryCOM_CellChangeLogic()
        {
            ColourPanelField(portPrimaryCOM, !string.IsNullOrEmpty(portPrimaryCOM.Text));
        }

        private void portDeviceConfigPanel_SecondaryCOM_CellChangeLogic()
        {
            PortDevice pd = bs.DataSource as PortDevice;
            bool optional = pd != null && pd.PortUsage != null && pd.PortUsage.IsSecondaryCommOptional;
            ColourPanelField(portSecondaryCOM, optional || !string.IsNullOrEmpty(portSecondaryCOM.Text));
        }

        private void portDeviceConfigPanel_PrimaryIP_CellChangeLogic()
        {
            portIP1_TextChanged(portIP1, EventArgs.Empty);
            portPortNum1_TextChanged(portPortNum1, EventArgs.Empty);
        }

        private void portDeviceConfigPanel_SecondaryIP_CellChangeLogic()
        {
            portIP2_TextChanged(portIP2, EventArgs.Empty);
            portPortNum2_TextChanged(portPortNum2, EventArgs.Empty);
        }

        /// <summary>
        /// A multiviewer port needs at least one address, and every address must be valid.
        /// </summary>
        private void portDeviceConfigPanel_MVPList_CellChangeLogic()
        {
            PortDevice pd = bs.DataSource as PortDevice;
            bool valid = pd != null && pd.MVPIPAddressList.Count > 0;
            if (valid)
                foreach (string ip in pd.MVPIPAddressList)
                    valid &= new IPAddress(ip).IsValidAddress();
            ColourPanelField(mvpIPListBox, valid);
        }

        #endregion

        #region Multiviewer address list

        /// <summary>
        /// A ListBox does not follow changes to a List it is bound to, so it is bound again.
        /// </summary>
        private void RefreshMVPList(PortDevice pd)
        {
            mvpIPListBox.DataSource = null;
            mvpIPListBox.DataSource = pd.MVPIPAddressList;
            portDeviceConfigPanel_MVPList_CellChangeLogic();
            SetModifiedSession(true);
        }

        /// <summary>
        /// Adds the address typed in the edit box to the selected multiviewer port.
        /// </summary>
        private void mvpIPAddButton_Click(object sender, EventArgs e)
        {
            PortDevice pd = bs.DataSource as PortDevice;
            string ip = mvpIPEditBox.Text.Trim();
            if (pd == null)
                return;
            if (!new IPAddress(ip).IsValidAddress())
            {
                MessageBox.Show("'" + ip + "' is not a valid IP address", "Multiviewer IP Address", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (!pd.MVPIPAddressList.Contains(ip))
                pd.MVPIPAddressList.Add(ip);
            RefreshMVPList(pd);
        }

        private void mvpIPRemoveButton_Click(object sender, EventArgs e)
        {
            PortDevice pd = bs.DataSource as PortDevice;
            if (pd == null || mvpIPListBox.SelectedItem == null)
                return;
            pd.MVPIPAddressList.Remove((string)mvpIPListBox.SelectedItem);
            RefreshMVPList(pd);
        }

        /// <summary>
        /// Puts the address after the last one of the list (last octet + 1) in the edit box, for
        /// multiviewers on consecutive addresses.
        /// </summary>
        private void mvpIPIncrementButton_Click(object sender, EventArgs e)
        {
            PortDevice pd = bs.DataSource as PortDevice;
            if (pd == null || pd.MVPIPAddressList.Count == 0)
                return;
            string last = pd.MVPIPAddressList[pd.MVPIPAddressList.Count - 1];
            int dot = last.LastIndexOf('.');
            int octet;
            if (dot > 0 && int.TryParse(last.Substring(dot + 1), out octet) && octet < 255)
                mvpIPEditBox.Text = last.Substring(0, dot + 1) + (octet + 1).ToString();
        }

        /// <summary>
        /// Adds every valid address found in the clipboard text (one per line, or separated by
        /// spaces, commas or semicolons).
        /// </summary>
        private void mvpIPPasteButton_Click(object sender, EventArgs e)
        {
            PortDevice pd = bs.DataSource as PortDevice;
            if (pd == null || !Clipboard.ContainsText())
                return;
            foreach (string ip in Clipboard.GetText().Split(new char[] { '\r', '\n', '\t', ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                if (new IPAddress(ip).IsValidAddress() && !pd.MVPIPAddressList.Contains(ip))
                    pd.MVPIPAddressList.Add(ip);
            RefreshMVPList(pd);
        }

        #endregion
    }
}
