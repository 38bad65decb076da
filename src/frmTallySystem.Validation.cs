using System;
using System.Collections;
using System.ComponentModel;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The table checks that frmTallySystem.TableValidation.cs does not hold. Each row check
    /// returns the errors of one row; each unique check returns every duplicate in the table,
    /// flagged on both rows as the source check does. StartSessionValidation runs them over the
    /// whole session and the *_PassiveValidation methods run them on the row being edited.
    /// </summary>
    partial class frmTallySystem
    {
        #region Helpers

        /// <summary>
        /// Adds an error on one cell of the grid, in the form the checks of
        /// frmTallySystem.TableValidation.cs use.
        /// </summary>
        private static void AddCellError(ValidationResult result, DynamicTableGridView gv, int col, int row, string msg)
        {
            result.AddError(gv.GetExclusionPageWithColumn(col), col, row, gv._mappedColumn.DisplayedColumnIndex(col), msg);
        }

        /// <summary>
        /// Adds an error on the whole row with page and column -1 (ErrorEntry(row, msg)); used for
        /// settings that live in the port configuration panel rather than in a grid cell.
        /// </summary>
        private static void AddRowError(ValidationResult result, int row, string msg)
        {
            result.AddError(-1, -1, row, -1, msg);
        }

        /// <summary>
        /// The "no name" and "ends with a space" rules every table applies to its name column.
        /// </summary>
        private static void CheckEntryName(ValidationResult result, DynamicTableGridView gv, int col, int row, string name, string entryKind)
        {
            if (string.IsNullOrEmpty(name))
                AddCellError(result, gv, col, row, "No name assigned to " + entryKind);
            else if (name.EndsWith(" "))
                AddCellError(result, gv, col, row, "Name cannot end with a space");
        }

        /// <summary>
        /// A text that must be empty or a whole number from min to max.
        /// </summary>
        private static void CheckOptionalNumber(ValidationResult result, DynamicTableGridView gv, int col, int row, string value, int min, int max)
        {
            int n;
            if (!string.IsNullOrEmpty(value) && (!Utils.IsNumeric(value) || !int.TryParse(value, out n) || n < min || n > max))
                AddCellError(result, gv, col, row, "Numerical value from " + min + " to " + max + " expected");
        }

        /// <summary>
        /// Same scheme as SessionValidate_SourceTable_UniqueCheck for any key: rows with an empty
        /// key are skipped, keys compare ordinally, and each later duplicate is flagged together
        /// with the first row that holds the key.
        /// </summary>
        private static ValidationResult CheckUniqueKey(IList table, DynamicTableGridView gv, int col, Func<object, string> key, string duplicateWhat)
        {
            ValidationResult val_result = new ValidationResult();
            Hashtable hash = new Hashtable();
            for (int i = 0; i < table.Count; i++)
            {
                string k = key(table[i]);
                if (string.IsNullOrEmpty(k))
                    continue;
                if (hash.ContainsKey(k))
                {
                    int row = (int)hash[k];
                    string msg = "Duplicate " + duplicateWhat + " was found for row index " + i.ToString() + " and " + row.ToString();
                    AddCellError(val_result, gv, col, i, msg);
                    AddCellError(val_result, gv, col, row, msg);
                }
                else
                    hash[k] = i;
            }
            return val_result;
        }

        private static string EntryName(object entry)
        {
            return ((ITableEntry)entry).Name;
        }

        /// <summary>
        /// The GPI port kinds: only these use the parallel port and address block columns, and
        /// the GPI port table is the only one holding several kinds.
        /// </summary>
        private static bool IsParallelPortType(PortDeviceType type)
        {
            return type == PortDeviceType.PARALLEL_4211 || type == PortDeviceType.PARALLEL_4212 || type == PortDeviceType.RCP
                || type == PortDeviceType.VIRTUAL_GPI_TCPIP || type == PortDeviceType.VIRTUAL_GPI_SERIAL;
        }

        #endregion

        #region TSI systems

        private ValidationResult SessionValidate_TSISystemsTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            TSISystem tsi = (TSISystem)table[row];

            CheckEntryName(val_result, TSIGridView, TSIGridView.PrimaryColumnIndex, row, tsi.Name, "TSI");

            // The interface number picks the unit's ID character in TSCTables.InterfaceIDList:
            // TSIProtocol reads entry number - 1 and TSISystem.InterfaceID entry number, so both
            // stay within the list from 1 to its length - 1.
            int number;
            int maxNumber = TSCTables.InterfaceIDList.Length - 1;
            if (string.IsNullOrEmpty(tsi.InterfaceNumber))
                AddCellError(val_result, TSIGridView, TSIInterfaceColumn.Index, row, "No interface # assigned to TSI");
            else if (!Utils.IsNumeric(tsi.InterfaceNumber) || !int.TryParse(tsi.InterfaceNumber, out number) || number < 1 || number > maxNumber)
                AddCellError(val_result, TSIGridView, TSIInterfaceColumn.Index, row, "Interface # must be a number from 1 to " + maxNumber);

            // Only active units are connected, so only they need an address.
            if (string.IsNullOrEmpty(tsi.IPAddress))
            {
                if (tsi.Active)
                    AddCellError(val_result, TSIGridView, TSIAddressColumn.Index, row, "No IP address assigned to active TSI");
            }
            else if (!new IPAddress(tsi.IPAddress).IsValidAddress())
                AddCellError(val_result, TSIGridView, TSIAddressColumn.Index, row, "Invalid IP address");

            return val_result;
        }

        /// <summary>
        /// Names and interface numbers must both be unique: the interface number gives the ID that
        /// every message to a unit carries. Numbers are compared without leading zeros.
        /// </summary>
        private ValidationResult SessionValidate_TSISystemsTable_UniqueCheck(IList table)
        {
            ValidationResult val_result = CheckUniqueKey(table, TSIGridView, TSIGridView.PrimaryColumnIndex, EntryName, "TSI name");
            val_result.AppendListOfErrors(CheckUniqueKey(table, TSIGridView, TSIInterfaceColumn.Index, e => Utils.RemoveLeadingZeros(((TSISystem)e).InterfaceNumber), "TSI interface #").GetErrorList());
            return val_result;
        }

        #endregion

        #region Ports

        private ValidationResult SessionValidate_PortDeviceTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            PortDevice pd = (PortDevice)table[row];

            CheckEntryName(val_result, portDeviceGridView, portDeviceGridView.PrimaryColumnIndex, row, pd.Name, "port");

            if (string.IsNullOrEmpty(pd.TSIName))
                AddCellError(val_result, portDeviceGridView, PortTSIColumn.Index, row, "No TSI assigned to port");
            else if (TSISystemList.GetTSISystem(pd.TSIName) == null)
                AddCellError(val_result, portDeviceGridView, PortTSIColumn.Index, row, "TSI '" + pd.TSIName + "' does not exist");

            if (pd.deviceInfo == null)
                AddCellError(val_result, portDeviceGridView, PortProtocolColumn.Index, row, "No protocol selected for port");

            if (IsParallelPortType(pd.Type) && !string.IsNullOrEmpty(pd.ParallelAddressBlock) && !Utils.IsNumeric(pd.ParallelAddressBlock))
                AddCellError(val_result, portDeviceGridView, ParallelAddressColumn.Index, row, "Numerical value expected");

            return val_result;
        }

        /// <summary>
        /// Besides duplicate names, two ports of one TSI cannot share a primary COM port. That
        /// setting lives in the configuration panel, so the clash is reported on the whole row.
        /// </summary>
        private ValidationResult SessionValidate_PortDeviceTable_UniqueCheck(IList table)
        {
            ValidationResult val_result = CheckUniqueKey(table, portDeviceGridView, portDeviceGridView.PrimaryColumnIndex, EntryName, "port name");

            Hashtable hash_com = new Hashtable();
            for (int i = 0; i < table.Count; i++)
            {
                PortDevice pd = (PortDevice)table[i];
                if (string.IsNullOrEmpty(pd.TSIName) || string.IsNullOrEmpty(pd.PrimaryCOMPort))
                    continue;
                string key = pd.TSIName + "::" + pd.PrimaryCOMPort;
                if (hash_com.ContainsKey(key))
                {
                    int row = (int)hash_com[key];
                    string msg = pd.PrimaryCOMPort + " of TSI " + pd.TSIName + " is used by row index " + i.ToString() + " and " + row.ToString();
                    AddRowError(val_result, i, msg);
                    AddRowError(val_result, row, msg);
                }
                else
                    hash_com[key] = i;
            }
            return val_result;
        }

        /// <summary>
        /// Checks the settings the port configuration panel edits, as the port's device template
        /// asks for them (PortUsage). Errors are row errors: SessionValidationNavigate then opens
        /// the panel of that row. Multiviewer UMD ports use the MVP panel, whose only setting is
        /// the list of multiviewer addresses.
        /// </summary>
        private ValidationResult SessionValidate_PortConfigPanel(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            PortDevice pd = (PortDevice)table[row];
            PortUsage usage = pd.PortUsage;
            if (pd.deviceInfo == null || usage == null)
                return val_result;

            if (pd.Type == PortDeviceType.UMD && pd.GetStatusDeviceInfo() != null && pd.GetStatusDeviceInfo().LegacyDeviceIndex == (int)StatusDeviceTypes.UT_SMVPN)
            {
                if (pd.MVPIPAddressList.Count == 0)
                    AddRowError(val_result, row, "No multiviewer IP address assigned to port " + pd.Name);
                foreach (string ip in pd.MVPIPAddressList)
                    if (!new IPAddress(ip).IsValidAddress())
                        AddRowError(val_result, row, "Invalid multiviewer IP address '" + ip + "' on port " + pd.Name);
                return val_result;
            }

            if (usage.UseDeviceAddress && !Utils.IsNumeric(pd.DeviceAddress))
                AddRowError(val_result, row, "Numerical device address expected for port " + pd.Name);

            if (usage.UseComm && string.IsNullOrEmpty(pd.PrimaryCOMPort))
                AddRowError(val_result, row, "No primary COM port assigned to port " + pd.Name);
            if (usage.UseSecondaryComm && !usage.IsSecondaryCommOptional && string.IsNullOrEmpty(pd.SecondaryCOMPort))
                AddRowError(val_result, row, "No secondary COM port assigned to port " + pd.Name);

            // The address is checked with its override port when one is set, as the panel colours
            // it (portIP1_TextChanged).
            if (usage.UseTCPIP && usage.PrimaryIPFieldEnable && !IsValidPortAddress(pd.PrimaryIPOctets, pd.OverridePrimaryIPPort, pd.PrimaryOverridePort))
                AddRowError(val_result, row, "Invalid primary IP address for port " + pd.Name);
            if (usage.UseSecondaryTCPIP && usage.SecondaryIPFieldEnable
                && !(usage.IsSecondaryTCPIPOptional && string.IsNullOrEmpty(pd.SecondaryIPOctets))
                && !IsValidPortAddress(pd.SecondaryIPOctets, pd.OverrideSecondaryIPPort, pd.SecondaryOverridePort))
                AddRowError(val_result, row, "Invalid secondary IP address for port " + pd.Name);

            return val_result;
        }

        private static bool IsValidPortAddress(string octets, bool overridePort, string port)
        {
            IPAddress ipaddr = new IPAddress();
            if (overridePort)
                ipaddr.SetAddress(octets, port);
            else
                ipaddr.SetAddress(octets);
            return !string.IsNullOrEmpty(octets) && ipaddr.IsValidAddress();
        }

        #endregion

        #region Parallel interface devices and GPI inputs

        /// <summary>
        /// The four parallel device lists share one grid; each kind is checked only on the columns
        /// NavigateToTable shows for it.
        /// </summary>
        private ValidationResult SessionValidate_ParallelInterfaceTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            ParallelInterfaceDevice dev = (ParallelInterfaceDevice)table[row];
            ParallelInterfaceDeviceType type = dev.DeviceType;

            CheckEntryName(val_result, ParallelDeviceGridView, ParallelDeviceGridView.PrimaryColumnIndex, row, dev.Name, "parallel interface device");

            if (string.IsNullOrEmpty(dev.PortName))
                AddCellError(val_result, ParallelDeviceGridView, ParallelDevicePortColumn.Index, row, "No port assigned to device");

            if ((type == ParallelInterfaceDeviceType.PARALLEL_4211 || type == ParallelInterfaceDeviceType.RCP) && !Utils.IsNumeric(dev.Size))
                AddCellError(val_result, ParallelDeviceGridView, ParallelDeviceSizeColumn.Index, row, "No size assigned to device");

            if (!string.IsNullOrEmpty(dev.Address) && !Utils.IsNumeric(dev.Address))
                AddCellError(val_result, ParallelDeviceGridView, ParallelDeviceAddressColumn.Index, row, "Numerical value expected");

            if (type == ParallelInterfaceDeviceType.RCP && string.IsNullOrEmpty(dev.Serial))
                AddCellError(val_result, ParallelDeviceGridView, ParallelDeviceRCPSerialColumn.Index, row, "No serial # assigned to control panel");

            if (type == ParallelInterfaceDeviceType.PARALLEL_4212 && string.IsNullOrEmpty(dev.ParallelTXIType))
                AddCellError(val_result, ParallelDeviceGridView, ParallelDeviceTXITypeColumn.Index, row, "No TXI type selected");

            // TXI units are addressed over the network only when set to TCP; virtual GPI
            // receivers only on a TCP/IP port.
            bool usesIP = (type == ParallelInterfaceDeviceType.PARALLEL_4212 && dev.IsTCP)
                || (type == ParallelInterfaceDeviceType.VIRTUAL_GPI && dev.Port != null && dev.Port.Type == PortDeviceType.VIRTUAL_GPI_TCPIP);
            if (usesIP && !new IPAddress(dev.ParallelIPAddress).IsValidAddress())
                AddCellError(val_result, ParallelDeviceGridView, ParallelDeviceIPAddressColumn.Index, row, "Invalid IP address");

            return val_result;
        }

        /// <summary>
        /// Duplicate names, and devices on the same port whose address blocks (address to address
        /// + size - 1) overlap.
        /// </summary>
        private ValidationResult SessionValidate_ParallelInterfaceTable_UniqueCheck(IList table)
        {
            ValidationResult val_result = CheckUniqueKey(table, ParallelDeviceGridView, ParallelDeviceGridView.PrimaryColumnIndex, EntryName, "device name");

            for (int i = 0; i < table.Count; i++)
            {
                ParallelInterfaceDevice a = (ParallelInterfaceDevice)table[i];
                int aStart, aSize;
                if (a.Port == null || !TryGetAddressBlock(a, out aStart, out aSize))
                    continue;
                for (int j = 0; j < i; j++)
                {
                    ParallelInterfaceDevice b = (ParallelInterfaceDevice)table[j];
                    int bStart, bSize;
                    if (b.Port != a.Port || !TryGetAddressBlock(b, out bStart, out bSize))
                        continue;
                    if (aStart < bStart + bSize && bStart < aStart + aSize)
                    {
                        string msg = "Address range overlaps on port " + a.PortName + " for row index " + i.ToString() + " and " + j.ToString();
                        AddCellError(val_result, ParallelDeviceGridView, ParallelDeviceAddressColumn.Index, i, msg);
                        AddCellError(val_result, ParallelDeviceGridView, ParallelDeviceAddressColumn.Index, j, msg);
                    }
                }
            }
            return val_result;
        }

        private static bool TryGetAddressBlock(ParallelInterfaceDevice dev, out int start, out int size)
        {
            start = 0;
            size = 0;
            string address = string.IsNullOrEmpty(dev.Address) ? "0" : dev.Address;
            return Utils.IsNumeric(address) && Utils.IsNumeric(dev.Size) && int.TryParse(address, out start) && int.TryParse(dev.Size, out size) && size > 0;
        }

        /// <summary>
        /// The parallel device that owns a GPI input definition list, found by reference.
        /// </summary>
        private static ParallelInterfaceDevice FindGPIInputDefinitionOwner(IList table)
        {
            IList[] deviceLists = { Tables.interfaceDevice4211List, Tables.interfaceDevice4212List, Tables.interfaceDeviceRCPList };
            foreach (IList list in deviceLists)
                foreach (ParallelInterfaceDevice dev in list)
                    if (dev.GPIInputDefTable == table)
                        return dev;
            return null;
        }

        /// <summary>
        /// Value is the 1-based input number on the owning device, so it cannot exceed the
        /// device's size.
        /// </summary>
        private ValidationResult SessionValidate_GPIInputDefinitionTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            GPIInputDefinition def = (GPIInputDefinition)table[row];

            CheckEntryName(val_result, GPIInputDefinitionGridView, GPIInputDefinitionGridView.PrimaryColumnIndex, row, def.Name, "GPI input");

            int number, size;
            ParallelInterfaceDevice owner = FindGPIInputDefinitionOwner(table);
            if (string.IsNullOrEmpty(def.Value))
                AddCellError(val_result, GPIInputDefinitionGridView, gpiInputNumberColumn.Index, row, "No GPI input # assigned");
            else if (!Utils.IsNumeric(def.Value) || !int.TryParse(def.Value, out number))
                AddCellError(val_result, GPIInputDefinitionGridView, gpiInputNumberColumn.Index, row, "Numerical value expected");
            else if (owner != null && Utils.IsNumeric(owner.Size) && int.TryParse(owner.Size, out size) && (number < 1 || number > size))
                AddCellError(val_result, GPIInputDefinitionGridView, gpiInputNumberColumn.Index, row, "GPI input # must be from 1 to " + size + " on device " + owner.Name);

            return val_result;
        }

        private ValidationResult SessionValidate_GPIInputDefinitionTable_UniqueCheck(IList table)
        {
            ValidationResult val_result = CheckUniqueKey(table, GPIInputDefinitionGridView, GPIInputDefinitionGridView.PrimaryColumnIndex, EntryName, "GPI input name");
            val_result.AppendListOfErrors(CheckUniqueKey(table, GPIInputDefinitionGridView, gpiInputNumberColumn.Index, e => Utils.RemoveLeadingZeros(((GPIInputDefinition)e).Value), "GPI input #").GetErrorList());
            return val_result;
        }

        #endregion

        #region Signals, sources and switcher/router IO names

        private ValidationResult SessionValidate_InterconnectTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            Interconnect ic = (Interconnect)table[row];

            CheckEntryName(val_result, signalGridView, signalGridView.PrimaryColumnIndex, row, ic.Name, "signal path");

            if (string.IsNullOrEmpty(ic.AvailableDeviceName))
                AddCellError(val_result, signalGridView, SignalOriginDeviceColumn.Index, row, "No origin device specified for signal path");

            if (string.IsNullOrEmpty(ic.AvailableDeviceIO))
                AddCellError(val_result, signalGridView, SignalOriginIOColumn.Index, row, "No origin IO specified for signal path");
            else
            {
                // The origin is a device output; as for destinations, the format is checked only
                // when the device name can be read.
                string devName = "";
                string errMsg = "";
                if (Utils.ReadSwitcherRouterDeviceName(ic.OriginName, ref devName) && !new IONameCheck().ValidDeviceOutput(devName, ic.AvailableDeviceIO, ref errMsg))
                    AddCellError(val_result, signalGridView, SignalOriginIOColumn.Index, row, "Invalid output IO entered for this device.  Format not recognized");
            }

            return val_result;
        }

        private ValidationResult SessionValidate_InterconnectTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, signalGridView, signalGridView.PrimaryColumnIndex, EntryName, "signal path name");
        }

        /// <summary>
        /// The priority is sent to the TSI as two hex digits (TSIProtocol), so it is 0 to 255;
        /// empty sends 0.
        /// </summary>
        private ValidationResult SessionValidate_SourceTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            Source src = (Source)table[row];

            CheckEntryName(val_result, sourceGridView, sourceGridView.PrimaryColumnIndex, row, src.Name, "source");
            CheckOptionalNumber(val_result, sourceGridView, SourcePriorityColumn.Index, row, src.Priority, 0, 255);

            return val_result;
        }

        /// <summary>
        /// An IO name of a switcher or router level; its format is checked against the device's IO
        /// list, as an input or an output by the list it sits in.
        /// </summary>
        private ValidationResult SessionValidate_ResourceIOTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            ResourceItemIO item = (ResourceItemIO)table[row];

            if (string.IsNullOrEmpty(item.Name))
                AddCellError(val_result, resIOGridView, resIOGridView.PrimaryColumnIndex, row, "No IO name assigned");
            else
            {
                TopologyObject dev = Tables.GetSwitcherRouterEntry((BindingList<ResourceItemIO>)table);
                if (dev != null)
                {
                    bool isInput = false;
                    if (dev.Levels.Count == 0)
                        isInput = dev[null]._resourceItemInList == table;
                    else
                        foreach (string lvl in dev.Levels.GetLevels())
                            isInput |= dev[lvl]._resourceItemInList == table;

                    string errMsg = "";
                    IONameCheck ck = new IONameCheck();
                    if (isInput ? !ck.ValidDeviceInput(dev.Name, item.Name, ref errMsg) : !ck.ValidDeviceOutput(dev.Name, item.Name, ref errMsg))
                        AddCellError(val_result, resIOGridView, resIOGridView.PrimaryColumnIndex, row, "Invalid " + (isInput ? "input" : "output") + " IO entered for this device.  Format not recognized");
                }
            }
            CheckOptionalNumber(val_result, resIOGridView, ResourceIOPriorityColumn.Index, row, item.Priority, 0, 255);

            return val_result;
        }

        private ValidationResult SessionValidate_ResourceIOTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, resIOGridView, resIOGridView.PrimaryColumnIndex, EntryName, "IO name");
        }

        #endregion

        #region Tally areas

        private ValidationResult SessionValidate_TallyAreasListTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, tallyAreasListGridView, tallyAreasListGridView.PrimaryColumnIndex, EntryName, "tally area name");
        }

        private ValidationResult SessionValidate_TallyAreaEntryTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            TallyAreaEntry entry = (TallyAreaEntry)table[row];

            if (string.IsNullOrEmpty(entry.TallyTypeName))
                AddCellError(val_result, tallyAreaGridView, tallyAreaGridView.PrimaryColumnIndex, row, "No tally type assigned to tally area entry");
            else if (entry.TallyTypeName.EndsWith(" "))
                AddCellError(val_result, tallyAreaGridView, tallyAreaGridView.PrimaryColumnIndex, row, "Name cannot end with a space");

            return val_result;
        }

        private ValidationResult SessionValidate_TallyAreaEntryTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, tallyAreaGridView, tallyAreaGridView.PrimaryColumnIndex, e => ((TallyAreaEntry)e).TallyTypeName, "tally type");
        }

        #endregion

        #region Layouts, RCP macros and tally map inputs

        /// <summary>
        /// Monitor walls, and the tally maps that share their grid, are checked by name only.
        /// </summary>
        private ValidationResult SessionValidate_MonitorWallTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            CheckEntryName(val_result, monitorWallGridView, monitorWallGridView.PrimaryColumnIndex, row, EntryName(table[row]), "monitor wall");
            return val_result;
        }

        private ValidationResult SessionValidate_MonitorWallTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, monitorWallGridView, monitorWallGridView.PrimaryColumnIndex, EntryName, "monitor wall name");
        }

        private ValidationResult SessionValidate_RCPLayoutsTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            CheckEntryName(val_result, monitorWallGridView, monitorWallGridView.PrimaryColumnIndex, row, EntryName(table[row]), "RCP layout");
            return val_result;
        }

        private ValidationResult SessionValidate_RCPLayoutsTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, monitorWallGridView, monitorWallGridView.PrimaryColumnIndex, EntryName, "RCP layout name");
        }

        private ValidationResult SessionValidate_RCPMacroDefinitionTable(IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            RCPMacroDefinition macro = (RCPMacroDefinition)table[row];

            CheckEntryName(val_result, macroEditorGridView, macroEditorGridView.PrimaryColumnIndex, row, macro.Name, "macro");
            if (string.IsNullOrEmpty(macro.Value))
                AddCellError(val_result, macroEditorGridView, RCPMacroValueColumn.Index, row, "No value assigned to macro");

            return val_result;
        }

        private ValidationResult SessionValidate_RCPMacroDefinitionTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, macroEditorGridView, macroEditorGridView.PrimaryColumnIndex, EntryName, "macro name");
        }

        /// <summary>
        /// A tally map may hold one input of a name per output device type (see
        /// TallyMap.FindTallyMapInput), so name and type together must be unique.
        /// </summary>
        private ValidationResult SessionValidate_TallyMapInputTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, tallyMapInputsGridView, tallyMapInputsGridView.PrimaryColumnIndex,
                e => string.IsNullOrEmpty(((TallyMapInput)e).Name) ? null : ((TallyMapInput)e).Name + "::" + ((TallyMapInput)e).GetOutputDeviceType(),
                "tally map input name and I/O type");
        }

        #endregion

        #region Expressions

        /// <summary>
        /// Name rules, and an expression (or a tally map control expression) for every row that is
        /// not a comment row (a name starting with Constants.COMMENT_SYMBOL). An empty expression is
        /// what the TSI receives to delete one, so such a row cannot be sent.
        /// </summary>
        private static ValidationResult CheckExpressionRow(IList table, int row, DynamicTableGridView gv, int expressionCol, string entryKind)
        {
            ValidationResult val_result = new ValidationResult();
            ControlExpression ce = (ControlExpression)table[row];

            CheckEntryName(val_result, gv, gv.PrimaryColumnIndex, row, ce.Name, entryKind);
            if (!string.IsNullOrEmpty(ce.Name) && !ce.Name.StartsWith(Constants.COMMENT_SYMBOL) && string.IsNullOrEmpty(ce.Expression) && string.IsNullOrEmpty(ce.SecondaryExpression))
                AddCellError(val_result, gv, expressionCol, row, "No expression assigned to " + entryKind);

            return val_result;
        }

        private ValidationResult SessionValidate_StatusDeviceControlExpressionsTable(IList table, int row)
        {
            return CheckExpressionRow(table, row, deviceExpGridView, deviceExpControlColumn.Index, "control expression");
        }

        private ValidationResult SessionValidate_StatusDeviceControlExpressionsTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, deviceExpGridView, deviceExpGridView.PrimaryColumnIndex, EntryName, "control expression name");
        }

        private ValidationResult SessionValidate_OutputControlExpressionsTable(IList table, int row)
        {
            return CheckExpressionRow(table, row, outCtrlGridView, outCtrlControlColumn.Index, "crosspoint control expression");
        }

        private ValidationResult SessionValidate_OutputControlExpressionsTable_UniqueCheck(IList table)
        {
            return CheckUniqueKey(table, outCtrlGridView, outCtrlGridView.PrimaryColumnIndex, EntryName, "crosspoint control expression name");
        }

        private ValidationResult SessionValidate_GlobalExpressionsTable(IList table, int row)
        {
            return CheckExpressionRow(table, row, globExpGridView, SubroutineExpressionColumn.Index, "subroutine");
        }

        /// <summary>
        /// All subroutine tables share one key table (Tables.GetAssociatedHashTable), so a name
        /// must also be unused in every other subroutine table; such a clash is flagged on this
        /// table's row only, since the other row lives in another table.
        /// </summary>
        private ValidationResult SessionValidate_GlobalExpressionsTable_UniqueCheck(IList table)
        {
            ValidationResult val_result = CheckUniqueKey(table, globExpGridView, globExpGridView.PrimaryColumnIndex, EntryName, "subroutine name");

            Hashtable seen = new Hashtable();
            for (int i = 0; i < table.Count; i++)
            {
                string name = EntryName(table[i]);
                if (string.IsNullOrEmpty(name) || seen.ContainsKey(name))
                    continue;
                seen[name] = i;
                foreach (ExtendedGlobalTable other in Tables.extendedGlobalExpList)
                {
                    if (other.globalExpressionTableEntries.GetUnfilteredList() == table)
                        continue;
                    foreach (GlobalExpression ge in other.globalExpressionTableEntries.GetUnfilteredList())
                    {
                        if (ge.Name == name)
                        {
                            AddCellError(val_result, globExpGridView, globExpGridView.PrimaryColumnIndex, i, "Duplicate subroutine name for row index " + i.ToString() + " found in subroutine table " + other.Name);
                            break;
                        }
                    }
                }
            }
            return val_result;
        }

        #endregion
    }
}
