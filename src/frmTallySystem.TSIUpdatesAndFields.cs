using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Media;
using System.Net;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Xsl;
using TallyConsoleApplication;
using TallyConsoleApplication.Communication;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Form representing the Tallyman "Master Control" window
    /// </summary>
    public partial class frmTallySystem : System.Windows.Forms.Form
    {
        #region TSI Fucntion Update
        /// <summary>
        /// Delegate to execute TSI function.
        /// </summary>
        /// <param name="tsi">Target specific TSI.</param>
        /// <param name="args">Paramemters used by target function.</param>
        private delegate void UpdateTSIFunctionDelegate(TSISystem tsi, params object[] args);

        /// <summary>
        /// Update function invocation structure.
        /// </summary>
        private struct TSIUpdate
        {
            public UpdateTSIFunctionDelegate UpdateFunction;
            public object[] updateFunctionArgs;
            /// <summary>
            /// The arguments are stored as one array and later handed to UpdateFunction as its
            /// params array, so each element arrives as a separate entry of args.
            /// </summary>
            public TSIUpdate(UpdateTSIFunctionDelegate _updateFunction, params object[] arrayArgs) { UpdateFunction = _updateFunction; updateFunctionArgs = arrayArgs; }
        }

        /// <summary>
        /// Temporary function but can be used for upgrading strategy.
        /// Source code: Common structure variable for use in StatusDeviceView.Designer.cs.
        /// </summary>
        /// <param name="tsi"></param>
        /// <param name="args"></param>
        private void UpdateTSIStatusDeviceStaticVariables(TSISystem tsi, params object[] args)
        {
            UMDDevice umd = null;
            // Nothing is scheduled unless exactly three arguments are given: the device, the
            // command string and the border command string, in that order.
            if (args.Length == 3)
            {
                umd = (UMDDevice)args[0];
                string command = (string)args[1];
                string cmdborder = (string)args[2];

                tsi.scheduler.ScheduleUpdateStatusDeviceStaticVariables(umd, command, cmdborder, 1, 1);
            }
        }

        /// <summary>
        /// Updates the TSI for a computer screen device.  
        /// One cannot call a device that takes an IP address ScreenCmd as a standard display command (D command), 
        /// so we must separate these commands.
        /// </summary>
        /// <param name="tsi"></param>
        /// <param name="args"></param>
        private void UpdateTSIScreenDevice(TSISystem tsi, params object[] args)
        {
            PortDevice port = (PortDevice)args[0];
            // The "as object" step lets deviceInfo be cast to StatusDeviceInfo. A null deviceInfo
            // gives null here, but a non-null value of another type throws an
            // InvalidCastException.
            StatusDeviceTemplate.StatusDeviceInfo umdInfo = (StatusDeviceTemplate.StatusDeviceInfo)(port.deviceInfo as object);
            int statusCounter = (int)args[1];
            int numUMDs = (int)args[2];

            // Only TCP/IP ports get commands from this method. A missing device info, a missing
            // port or a serial port schedules nothing.
            if (umdInfo != null && umdInfo.Port != null && umdInfo.Port.UseTCPIP)
            {
                UMDDevice umd = new UMDDevice();
                umd.Name = port.Name;
                umd.Port = port;
                // With index 0 the D3 format gives the serial ID "B000".
                umd.SerialID = string.Format("B{0:D3}", 0);

                if (umdInfo.IsScreenDevice)
                {
                    // For Tally Map Inputs with separate list scrolling and thumbnail windows.
                    if (umdInfo.LegacyDeviceIndex == (int)StatusDeviceTypes.UT_SMVPN)
                    {
                        // Each multiviewer address gets its own name and serial ID. The first
                        // address gives "Name/1" with "B000", the second "Name/2" with "B001".
                        for (int i = 0; i < port.MVPIPAddressList.Count; i++) // IP address
                        {
                            // Section 1 is the list scrolling area, starting at 0 with width 160.
                            // Sections 2 and 3 are the thumbnail windows, starting at 160 with
                            // width 0.
                            for (int j = 0; j < 3; j++)  // Three defined sections
                            {
                                // Each section is sent from a fresh clone so the section fields
                                // set below do not leak into the next command.
                                UMDDevice tmpUMD = umd.Clone();
                                tmpUMD.Name = port.Name + "/" + (i + 1);
                                tmpUMD.SerialID = string.Format("B{0:D3}", i);
                                tmpUMD.Section = j + 1;

                                if (j == 0)
                                {
                                    tmpUMD.SectionStart = 0;
                                    tmpUMD.SectionWidth = 160;
                                }
                                else // two for Thumbnails
                                {
                                    tmpUMD.SectionStart = 160;
                                    tmpUMD.SectionWidth = 0;
                                }

                                // Create "D" command for Tally Map Inputs
                                tsi.scheduler.ScheduleUpdateDisplayUnitIP(tmpUMD, false, new IPAddress(tmpUMD.Port.MVPIPAddressList[i]), true, statusCounter, numUMDs);
                            }
                        }
                    }
                    else
                    {
                        // Outside Tally Map Inputs all three sections go to the port's single
                        // address IPAddress1, and the clone keeps the "B000" serial ID and the
                        // port name.
                        for (int j = 0; j < 3; j++)  // Three defined sections
                        {
                            UMDDevice tmpUMD = umd.Clone();
                            tmpUMD.Section = j + 1;

                            if (j == 0)
                            {
                                tmpUMD.SectionStart = 0;
                                tmpUMD.SectionWidth = 160;
                            }
                            else // two for Thumbnails
                            {
                                tmpUMD.SectionStart = 160;
                                tmpUMD.SectionWidth = 0;
                            }

                            // Create "D" command for other Context Scrolling section
                            tsi.scheduler.ScheduleUpdateDisplayUnitIP(tmpUMD, false, new IPAddress(tmpUMD.Port.IPAddress1), true, statusCounter, numUMDs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update a destination with a legacy tally area.
        /// </summary>
        /// <param name="tsi">Current TSI to update.</param>
        /// <param name="args">Arguments passed into the TSI function object (e.g. legacy tally area name {'A', 'B', 'C', ..}).</param>
        private void UpdateTSIRemoveLegacyTallyArea(TSISystem tsi, params object[] args)
        {
            // Create device signal input records.
            for (int i = 0; i < args.Length; i++)
            {
                // Destination list non 'rng/src' list defs.
                // Array of destinations ({A, B, C, ..}, {PGM, PST}).
                string destinationName = (string)args[i];
                // Detination to destinationObject.
                tsi.scheduler.ScheduleUpdateTallyDestination(null, destinationName, TallyTypeIndex.NORMAL_IDX);
            }
        }

        /// <summary>
        /// Update all multi-cr combination entries for given/specified tally areas.
        /// </summary>
        /// <param name="tsi">Current TSI to update.</param>
        /// <param name="args">Arguments passed into the TSI function object (e.g. destination object, legacy tally type ({ PGM, PST, A, B, C, ..}).</param>
        private void UpdateTSIMultiTallyTypeEntry(TSISystem tsi, params object[] args)
        {
            // Create device signal input records.
            for (int i = 0; i < args.Length; i++)
            {
                // Every argument must be an UpdateMultiTallyTypeWrapper, or the cast throws.
                var argument = (UpdateMultiTallyTypeWrapper)args[i];
                // The stored index is zero based, so 1 is added when it is sent. The first call
                // uses entry 1 with the flag set to true, and is always sent, even when the area
                // is null.
                tsi.scheduler.ScheduleUpdateTallyArea(tsi, argument.tallyAreaIdx + 1, 1, argument.tallyArea, true, 0, 1);

                // A null area sends only the call above. Otherwise each entry is then sent again
                // as entry j + 1 with the flag set to false, so entry numbers run from 1 to Count.
                if (argument.tallyArea != null)
                {
                    for (int j = 0; j < argument.tallyArea._entryTable.Count; j++)
                    {
                        // Destination list non 'rng/src' list defs.
                        // Given destination object (using multi-cr definition method).
                        // Detination multi-cr records to destinationObject.
                        tsi.scheduler.ScheduleUpdateTallyArea(tsi, argument.tallyAreaIdx + 1, j + 1, argument.tallyArea, false, 0, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Clear specified multi-cr combination.
        /// </summary>
        /// <param name="tsi">Current TSI to update.</param>
        /// <param name="args">Arguments passed into the TSI function object (e.g. destination object, legacy tally type ({ PGM, PST, A, B, C, ..}).</param>
        private void ClearTSITallyArea(TSISystem tsi, params object[] args)
        {
            // Create device signal input records.
            for (int i = 0; i < args.Length; i++)
            {
                // Every argument must be an UpdateMultiTallyTypeWrapper, or the cast throws.
                var argument = (UpdateMultiTallyTypeWrapper)args[i];
                // Clearing sends only the flagged first-entry call, with whatever area the wrapper
                // holds, which is null when it comes from UpdateTSIRemoveTallyArea.
                tsi.scheduler.ScheduleUpdateTallyArea(tsi, argument.tallyAreaIdx + 1, 1, argument.tallyArea, true, 0, 1);
            }
        }

        /// <summary>
        /// Every argument must be a UMDDevice. One status request is scheduled per device, in
        /// argument order.
        /// </summary>
        private void GetTSIStatusDeviceRequestMessage(TSISystem tsi, params object[] args)
        {
            for (int i = 0; i < args.Length; i++)
                tsi.scheduler.ScheduleGetStatusRequest((UMDDevice)args[i]);
        }

        /// <summary>
        /// Create and broadcast status device initialization message to a TSI for a specified number of status devices.
        /// </summary>
        /// <param name="tsi">TSI to be updated.</param>
        /// <param name="args">Arguments passed into the TSI function object.</param>
        private void UpdateTSIDisplayUnitStatusDeviceMessage(TSISystem tsi, params object[] args)
        {
            // The defaults are used when fewer than two arguments are given.
            StatusDeviceControlSelection statusDeviceAttr = StatusDeviceControlSelection.NoSelection;
            bool b_clear_displays = false;

            // Argument layout: args[0] is the clear flag, args[1] is the control selection, and
            // every later argument is an object[] of UMDDevice.
            for (int k = 0; k < args.Length; k++)
            {
                if (k == 0)
                    b_clear_displays = (bool)args[0]; // New if command to clear status devices that are no longer needed
                else if (k == 1)
                    statusDeviceAttr = (StatusDeviceControlSelection)args[1];
                else
                {
                    object[] umds = (object[])args[k];
                    for (int i = 0; i < umds.Length; i++)
                    {
                        UMDDevice umd = (UMDDevice)umds[i];

                        // UMD port desginated?
                        if (umd.Port != null)
                        {
                            // Get MVP1RU port info.
                            StatusDeviceTemplate.StatusDeviceInfo port = (StatusDeviceTemplate.StatusDeviceInfo)(umd.Port.deviceInfo as object);

                            // UMD port info exists?
                            if (port != null)
                            {
                                // UMD port designated as a status device?
                                if (port.IsScreenDevice)
                                {
                                    // A screen device takes its settings from the status device
                                    // table entry chosen by its DynamicDisplayID, so the TCP/IP
                                    // check below uses that entry's port, not the display's own
                                    // port.
                                    port = (StatusDeviceTemplate.StatusDeviceInfo)sd.GetStatusDeviceTable()[port.DynamicDisplayID];
                                }

                                if (port == null || port.Port == null)
                                    continue;

                                // Displays with no port or no device info are skipped, so nothing
                                // is scheduled for them.
                                Trace.Write("Schedule Update TSI DisplayUnit Status Device Message");
                                // The count passed here is args.Length, the number of arguments
                                // including the flag and the selection, not the number of
                                // displays.
                                if (port.Port.UseTCPIP) // Just in case a 3000 series port is in T-bar mode
                                    tsi.scheduler.ScheduleUpdateDisplayUnitIP(umd, b_clear_displays, new IPAddress(umd.Port.IPAddress1), false, 1, args.Length);
                                else
                                    tsi.scheduler.ScheduleUpdateDisplayUnit(umd, b_clear_displays, false, 1, args.Length);

                                // These attributes can not be set during screen kick from a 6211 device.
                                if (!b_clear_displays)
                                {
                                    // Set umd control information.
                                    tsi.scheduler.ScheduleUpdateDisplayUnitControl(umd, statusDeviceAttr, 1, args.Length);

                                    // Create umd attribute record.
                                    tsi.scheduler.ScheduleUpdateDisplayUnitAttribute(umd, 1, args.Length);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The args are not used. Every resource device is scanned, and only ports flagged
        /// ModifiedDefaultReEntries are processed.
        /// </summary>
        private void UpdateTSIDefaultReEntryList(TSISystem tsi, params object[] args)
        {
            foreach (var resourceDevice in Tables.switcherRouterDeviceList.GetUnfilteredList())
            {
                if (resourceDevice.Port != null && resourceDevice.Port.ModifiedDefaultReEntries)
                {
                    // Get resource device port info.
                    ResourceDeviceTemplate.ResourceDeviceInfo deviceInfo = (ResourceDeviceTemplate.ResourceDeviceInfo)(resourceDevice.Port.deviceInfo as object);

                    // Make sure that customer selected a resource device from device manager.
                    if (deviceInfo != null)
                    {
                        // Devices whose spec lists no re-entry names are skipped.
                        ResourceIO.ResourceIOSpec resSpecs = ResourceIO.GetResourceIOSpec(deviceInfo.DeviceID);
                        if (resSpecs.ReEntryList != null && resSpecs.ReEntryList.Length > 0)
                        {
                            List<string> levelKeys = null;

                            // A device with no levels still gets one pass, using the empty level
                            // name as its key.
                            if (resourceDevice.Levels.Count == 0)
                            {
                                levelKeys = new List<string>();
                                levelKeys.Add("");
                            }
                            else
                                levelKeys = resourceDevice.Levels.GetLevels();

                            foreach (string levelName in levelKeys)
                            {
                                // The progress values are the one-based position i + 1 out of the
                                // length of the re-entry list. With four names the third is sent
                                // as 3 of 4.
                                for (int i = 0; i < resSpecs.ReEntryList.Length; i++)
                                {
                                    string reEntryName = resSpecs.ReEntryList[i];

                                    // Input entry with 'reEntryName' exsists?
                                    ResourceItemIO ioRecord = Tables.GetResourceInputItem(resourceDevice[levelName], reEntryName);
                                    // An existing record is sent again only when it is writable
                                    // and neither its re-entry nor its redirect has been modified.
                                    // Read-only or modified records are left as they are.
                                    if (ioRecord != null)
                                    {
                                        // Protentially read-only record?
                                        if (!ioRecord.ReadOnly)
                                        {
                                            // Have these entires been modified from defaults?
                                            if (ioRecord.ReentryModified || ioRecord.RedirectModified)
                                                continue;
                                            else
                                            {
                                                // Create Input/Reentry record.
                                                ioRecord = new ResourceItemIO(resourceDevice[levelName]);
                                                // The existing record is replaced by a fresh
                                                // STANDARD input with the same name, marked as
                                                // re-entry modified.
                                                ioRecord.IOType = ResourceItemType.INPUT;
                                                ioRecord.InputType = ResourceItem.GetInputType(ItemInputType.STANDARD);
                                                ioRecord.ReentryModified = true;
                                                ioRecord.Name = reEntryName;
                                                tsi.scheduler.ScheduleUpdatePropertiesIO(ResourceItemType.INPUT, ioRecord, resourceDevice.Name, levelName, false, i + 1, resSpecs.ReEntryList.Length);
                                                continue;
                                            }
                                        }
                                        else
                                            continue;
                                    }
                                    else
                                    {
                                        // Create Input/Reentry record.
                                        ioRecord = new ResourceItemIO(resourceDevice[levelName]);
                                        // A missing record is created as a REENTRY input when the
                                        // port uses default re-entries, and as a STANDARD input
                                        // otherwise.
                                        ioRecord.IOType = ResourceItemType.INPUT;

                                        if (resourceDevice.Port.UseDefaultReEntries)
                                            ioRecord.InputType = ResourceItem.GetInputType(ItemInputType.REENTRY);
                                        else
                                            ioRecord.InputType = ResourceItem.GetInputType(ItemInputType.STANDARD);

                                        ioRecord.ReentryModified = true;
                                        ioRecord.Name = reEntryName;
                                        tsi.scheduler.ScheduleUpdatePropertiesIO(ResourceItemType.INPUT, ioRecord, resourceDevice.Name, levelName, false, i + 1, resSpecs.ReEntryList.Length);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update all multi-cr combination entries for given/specified tally areas.
        /// </summary>
        /// <param name="tsi">Current TSI to update.</param>
        /// <param name="args">Arguments passed into the TSI function object (e.g. destination object, legacy tally type ({ PGM, PST, A, B, C, ..}).</param>
        private void UpdateTSISingleTallyArea(TSISystem tsi, params object[] args)
        {
            // Create device signal input records.
            for (int i = 0; i < args.Length; i++)
            {
                // Legacy tally area name ({PGM, PST, A, B, C, ..}.
                string legacyTallyAreaName = (string)args[i];

                // Get destination list from tally area.
                List<Destination> destinationList = new List<Destination>();

                // Destinations are collected from every legacy tally area whose entry has this
                // type name, in table order. Duplicates are kept.
                foreach (var tallyArea in Tables.legacyTallyAreaList)
                {
                    foreach (var entry in tallyArea._entryTable)
                    {
                        if (entry.TallyTypeName == legacyTallyAreaName)
                        {
                            foreach (var dest in entry._destinationList)
                                destinationList.Add(dest);
                        }
                    }
                }

                // The suffix is the position in the combined list, not within one area. The third
                // "PGM" destination becomes "_PGM2".
                for (int j = 0; j < destinationList.Count; j++)
                {
                    // Destination list.
                    Destination dest = destinationList[j];

                    // Correct device output name and index.
                    string deviceOutputName;
                    TallyTypeIndex tallyIndex;
                    // Any name other than "PGM" or "PST" is sent as a normal tally with the "_NML"
                    // prefix.
                    if (legacyTallyAreaName == "PGM") // Program
                    {
                        deviceOutputName = "_PGM" + j;
                        tallyIndex = TallyTypeIndex.PROGRAM_IDX;
                    }
                    else if (legacyTallyAreaName == "PST")
                    {
                        deviceOutputName = "_PST" + j;
                        tallyIndex = TallyTypeIndex.PRESET_IDX;
                    }
                    else
                    {
                        deviceOutputName = "_NML" + j;
                        tallyIndex = TallyTypeIndex.NORMAL_IDX;
                    }

                    // Update tsi.
                    tsi.scheduler.ScheduleUpdateTallyDestination(dest, deviceOutputName, tallyIndex);
                }
            }
        }

        /// <summary>
        /// Update all multi-cr combination entries for given/specified tally areas.
        /// </summary>
        /// <param name="tallyArea">Tally area whose entries are sent to the TSIs.</param>
        private void UpdateTSIMultiTallyAreaEntries(TallyArea tallyArea)
        {
            // A null area sends nothing.
            if (tallyArea != null)
            {
                UpdateMultiTallyTypeWrapper arg;
                arg = default(UpdateMultiTallyTypeWrapper);

                // The position in multiCRTallyAreaList is matched by reference. If the area is not
                // found, the index stays 0 from the default and the area is sent as area 1.
                for (int i = 0; i < Tables.multiCRTallyAreaList.Count; i++)
                {
                    if (Tables.multiCRTallyAreaList[i] == tallyArea)
                    {
                        arg.tallyAreaIdx = i;
                        break;
                    }
                }

                arg.tallyArea = tallyArea;

                // Update TSI with designated destinations.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIMultiTallyTypeEntry, arg));
            }
        }

        /// <summary>
        /// Clear all entries of a specified multi-cr tally area.
        /// </summary>
        /// <param name="tallyAreaIdx">Index of the tally area to be cleared.</param>
        private void UpdateTSIRemoveTallyArea(int tallyAreaIdx)
        {
            // With a null area, the clear call only sends the index.
            UpdateMultiTallyTypeWrapper arg;
            arg = default(UpdateMultiTallyTypeWrapper);

            arg.tallyArea = null;
            arg.tallyAreaIdx = tallyAreaIdx;

            // Clear all entries of a specified tally area.
            UpdateTSIConfiguration(false, new TSIUpdate(ClearTSITallyArea, arg));
        }

        /// <summary>
        /// Common base function for updating TSIs with input parameters.
        /// </summary>
        /// <param name="visible">Operator notifiaction flag.</param>
        /// <param name="functionParameterStruct">Functions and their arguments used to update each TSI.</param>
        private void UpdateTSIConfiguration(bool visible, params TSIUpdate[] functionParameterStruct)
        {
            // When incremental updates are turned off, no TSI is sent anything from this method.
            if (Config.IncrementalTSIUpdate)
            {
                // Get current connection list for update.
                List<TSISystem> tsiList = currentTSIConnections.GetCurrentConnections();

                // Update each connection with function and arguments.
                foreach (var tsi in tsiList)
                {
                    // If connection is login-in, update TSI.
                    if (tsi.TSISocket.IsLoggedIn())
                    {
                        // Array of function structures.
                        foreach (var f in functionParameterStruct)
                        {
                            // For each TSI the functions run in the order given, so the commands
                            // for one change stay grouped per unit.
                            f.UpdateFunction(tsi, f.updateFunctionArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the TSI configuration with the specified object.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public void UpdateTSIConfiguration(object entry)
        {
            // The checks are done in order and the first type that matches wins. An entry of any
            // other type sends nothing.
            if (entry is Interconnect)
            {
                #region Interconnect-related updates
                // Update interconnect destination/source name with source port index.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIInterconnect, false, (Interconnect)entry));
                #endregion
            }
            else if (entry is Destination)
            {
                #region Destintion-related updates
                // Update interconnect destination/source name with source port index.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIOutputControl, (Destination)entry));
                #endregion
            }
            else if (entry is UMDDevice)
            {
                #region UMD-related updates
                // Update TSI with 'D' command strings.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIDisplayUnitStatusDeviceMessage, false, StatusDeviceControlSelection.NoSelection, new object[] { (UMDDevice)entry }));
                #endregion
            }
            else if (entry is UpdateStatusOutputControlWrapper)
            {
                #region Status Output Control update
                // Update TSI for 'S' commands related to output device attribute.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIStatusOutputControl, (UpdateStatusOutputControlWrapper)entry));
                #endregion
            }
            else if (entry is GlobalExpression)
            {
                #region GlobalExpression-related updates
                // Update TSI with global event expression.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIVariableControl, (GlobalExpression)entry));
                #endregion
            }
            else if (entry is GPIOutput)
            {
                #region GPIOutput-related updates

                // The device must be physically assigned to a GPI output port.

                // Update TSI with 'S' command.
                if (((GPIOutput)entry).GPIOutputUnit != null)
                {
                    UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIStatusOutputMessages, (GPIOutput)entry));
                }

                #endregion
            }
            else if (entry is CPanelLED)
            {
                #region CPanelLED-related updates

                // Update TSI with 'S' command.
                if (((CPanelLED)entry).ControlPanel != null)
                {
                    UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIStatusOutputMessages, (CPanelLED)entry));
                }

                #endregion
            }
            else if (entry is Parallel4212Device)
            {
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIParallelDevice, (Parallel4212Device)entry));
            }
            else if (entry is UpdateVirtualGPIOutputWrapper)
            {
                // The wrapper is passed as the object itself, without a cast.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIVirtualGPIDevice, entry));
            }
        }

        /// <summary>
        /// Removes the TSI configuration.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public void RemoveTSIConfiguration(object entry)
        {
            if (entry is UMDDevice)
            {
                #region UMD-related removal
                // Remove TSI with 'D' command strings.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIDisplayUnitStatusDeviceMessage, true, StatusDeviceControlSelection.NoSelection, new object[] { (UMDDevice)entry }));
                #endregion
            }
            else if (entry is StatusIndicatorOutputs)
            {
                #region Status Output-related removal
                StatusIndicatorOutputs statusRecord = (StatusIndicatorOutputs)entry;

                // Remove TSI with '#' command strings.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIStatusOutput, true, new object[] { statusRecord }));
                #endregion
            }
            else if (entry is Interconnect)
            {
                #region Interconnect-related removal
                // Update interconnect destination/source name with source port index.
                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIInterconnect, true, (Interconnect)entry));
                #endregion
            }
            else if (entry is Destination)
            {
                #region Destintion-related removal
                // Update interconnect destination/source name with source port index.

                // From destination only have name and device output.  All device inputs & interconnects will still be in file and rebuilt at start up.
                Destination dest = new Destination();
                dest.Name = ((Destination)entry).Name;
                dest.DeviceOutput = ((Destination)entry).DeviceOutput;

                UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIOutputControl, dest));
                #endregion
            }
        }
        #endregion

        #region Backup Global Variables
        /// <summary>
        /// This lock guards backupStatusBarItemCount when it is updated from more than one thread.
        /// </summary>
        object updateBackupStatusBarLock = new object();
        int backupStatusBarItemCount = 0;
        #endregion

        #region Database Changed & Databse Unchanged Event Arrays & Structures
        /// <summary>
        /// Structure used to contain help option and page link.
        /// </summary>
        private struct HelpTopicItem
        {
            public TableType _tableType;
            public String _helpPage;

            /// <summary>
            /// Several table types share a page, such as the three expression tables, so each table
            /// type maps to its page by its own entry in the array.
            /// </summary>
            public HelpTopicItem(TableType tableType, String helpPage)
            {
                _tableType = tableType;
                _helpPage = helpPage;
            }
        }

        /// <summary>
        /// Array for help tab items.
        /// </summary>
        private HelpTopicItem[] helpTopicItems = new HelpTopicItem[]{
                new HelpTopicItem(TableType.TSI_SYSTEMS, "Hardware-Tally System Interface Units.html"), 
                new HelpTopicItem(TableType.SIGNALS, "I-O and Signals-Signal Paths.html"), 
                new HelpTopicItem(TableType.ALL_PORTS, "Hardware-Comm Port Setup.html"), 
                new HelpTopicItem(TableType.SWR_PORTS, "Hardware-Comm Port Setup-Production & M-C Switchers.html"), 
                new HelpTopicItem(TableType.RTR_PORTS, "Hardware-Comm Port Setup-Routers.html"), 
                new HelpTopicItem(TableType.UMD_PORTS, "Hardware-Comm Port Setup-Displays.html"), 
                new HelpTopicItem(TableType.PARALLEL_INTERFACE_PORTS, "Hardware-Comm Port Setup-Parallel Interface Ports.html"), 
                new HelpTopicItem(TableType.DISPLAYS, "UMDs-Display Devices (UMDs).html"), 
                new HelpTopicItem(TableType.GPI_OUTPUTS, "GPIs-GPI Outputs for TXI-Series or Model 4211 Parallel Interface Devices.html"),  
                new HelpTopicItem(TableType.LED_OUTPUTS, "GPIs-GPI Outputs for Control Panel LEDs.html"),  
                new HelpTopicItem(TableType.LEGACY_TALLY_AREAS, "Plant Layout-Tally Areas-Single-Multiple Control Rooms.html"),  
                new HelpTopicItem(TableType.MULTI_TALLY_AREAS, "Plant Layout-Tally Areas-Single-Multiple Control Rooms.html"),  
                new HelpTopicItem(TableType.SINGLE_CR_TALLY_AREA_LIST, "Plant Layout-Tally Areas-Single Control Rooms-[Tally Area].html"),  
                new HelpTopicItem(TableType.MULTI_CR_TALLY_AREA_LIST, "Plant Layout-Tally Areas-Multiple Control Rooms-[Tally Area].html"), 
                new HelpTopicItem(TableType.SOURCES, "I-O and Signals-Source Definitions.html"), 
                new HelpTopicItem(TableType.MONITOR_WALLS, "Plant Layout-Monitor Walls.html"),
                new HelpTopicItem(TableType.RCP_LAYOUTS, "Plant Layout-Remote Control Panels.html"), 
                new HelpTopicItem(TableType.RCP_BUTTON_GROUPS, "Plant Layout-RCP Button Groups.html"), 
                new HelpTopicItem(TableType.RCP_MACROS, "Plant Layout-RCP Button Group Properties.html"), 
                new HelpTopicItem(TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES, "GPIs-Parallel Interface Devices-4211.html"), 
                new HelpTopicItem(TableType.TXI_PARALLEL_INTERFACE_DEVICES, "GPIs-Parallel Interface Devices-TXI-Series.html"), 
                new HelpTopicItem(TableType.RCP_DEVICES, "GPIs-Parallel Interface Devices-RCP.html"),
                new HelpTopicItem(TableType.UMD_EXPRESSIONS, "Tally Logic-UMD-GPI-LED Control Expressions.html"), 
                new HelpTopicItem(TableType.GPI_EXPRESSIONS, "Tally Logic-UMD-GPI-LED Control Expressions.html"), 
                new HelpTopicItem(TableType.LED_EXPRESSIONS, "Tally Logic-UMD-GPI-LED Control Expressions.html"), 
                new HelpTopicItem(TableType.GLOBAL_EXPRESSIONS, "Tally Logic-Subroutines.html"), 
                new HelpTopicItem(TableType.CROSSPOINT_EXPRESSIONS, "Tally Logic-Crosspoint Control Expressions.html"), 
                new HelpTopicItem(TableType.DESTINATIONS, "I-O and Signals-Destination Definitions.html"),
                new HelpTopicItem(TableType.RESOURCE_INPUT_ITEMS, "I-O and Signals-[Router or Switcher]-Input Names.html"),
                new HelpTopicItem(TableType.RESOURCE_OUTPUT_ITEMS, "I-O and Signals-[Router or Switcher]-Output Names.html"),
                new HelpTopicItem(TableType.INPUT_DEFINITIONS, "I-O and Signals-Input Definitions.html"),
                new HelpTopicItem(TableType.MONITOR_WALL_LAYOUT, "Working with the Layout Designer.html"), 
                new HelpTopicItem(TableType.RCP_PANEL_LAYOUT, "Working with the RCP Layout Designer.html"),
                new HelpTopicItem(TableType.TALLY_MAPS_LAYOUT, "Tally Map Layout Editor.html"),
                new HelpTopicItem(TableType.TALLY_MAPS, "Plant Layout-Tally Maps.html"),
                new HelpTopicItem(TableType.TALLY_MAP_INPUTS, "Plant Layout-Tally Map Inputs.html")
            };
        #endregion

        #region Help Forms
        private frmUMDOverride rawOverrideForm = null;
        public frmFuncAssist funcAssist = new frmFuncAssist();
        #endregion

        #region Data Member Variables
        /// <summary>
        /// List of current TSI connections.  
        /// A copy of this list is contained in an incremental scheuler instance for data coherancey for switching.
        /// </summary>
        public TSIConnections currentTSIConnections = new TSIConnections();

        /// <summary>
        /// Tally System Interface Communciations Protocol.
        /// </summary>
        TallyConsoleApplication.Communication.TSIProtocol tsiProtocol = new TallyConsoleApplication.Communication.TSIProtocol();

        /// <summary>
        /// Primary key table for matching unique serial IDs to indexes.
        /// </summary>
        public PrimaryKeyTables uniqueIDPKTables = new PrimaryKeyTables();

        /// <summary>
        /// Primary key table for matching object names to serial IDs.
        /// </summary>
        public PrimaryKeyTables namePKTables = new PrimaryKeyTables();
        #endregion

        /// <summary>
        /// Object with current focus (context-tab combination).
        /// </summary>
        public DynamicTableGridView currentGridView = null;

        /// <summary>
        /// Description: Default Constructor
        /// Calling method(s): none
        /// </summary>
        public frmTallySystem()
        {
            // Required designer variable.
            InitializeComponent();

            // The second panel starts collapsed before InitializeVariables runs.
            mainSplitContainer.Panel2Collapsed = true;

            InitializeVariables();
        }

        /// <summary>
        /// Title text for the system tree.
        /// </summary>
        string _titleText = "";

        /// <summary>
        /// Override flag for the port configuration panel.
        /// </summary>
        bool overrideShowPortConfigurationPanel = false;

        /// <summary>
        /// Paint system tree flag.
        /// </summary>
        private bool paintTree = true;

        /// <summary>
        /// The show MRU intems flag.
        /// </summary>
        private bool showMRUItems = true;

        /// <summary>
        /// Flag allowing tally area updates of raw expressions.
        /// </summary>
        private bool allowTallyAreaUpdateOfRawExpressions = true;

        /// <summary>
        /// Flag to determine if system tree search text is on focus.
        /// </summary>
        bool isSearchTextOnFocus = false;

        /// <summary>
        /// Wizard navigation object
        /// </summary>
        WizardNavigation wiz = null;

        public string customInterfaceFile = null;

        #region Layout Designer Variables
        /// <summary>
        /// Current RCP Layout Control.
        /// </summary>
        public RCPLayoutControl rcpLayoutControl = null;
        /// <summary>
        /// Current TallyMap Control.
        /// </summary>
        public TallyMapControl tallyMapControl = null;
        #endregion //Layout Designer Variables

        #region Web Browser Related Variables
        /// <summary>
        /// Helper wizard navigation browser.
        /// </summary>
        WebBrowser wizardBrowser = new WebBrowser();

        /// <summary>
        /// Object to hold a webbrowser URLs and section ids the user visits in the wizard
        /// </summary>
        List<WizardNavigation.WizardHistory> wizardIDHistory = new List<WizardNavigation.WizardHistory>();
        #endregion Web Browser Related Variables

        #region Right-side Control Panel Variables
        /// <summary>
        /// Current context item highlighted.
        /// </summary>
        TreeNode _currentSelectedTreeNode = null;

        /// <summary>
        /// Currect GPI output unit being configured.
        /// </summary>
        GPIOutputUnit currentGPIOutputUnit = null;

        /// <summary>
        /// Current parallel control port.
        /// </summary>
        ParallelInterfaceDevice currentParallelInterfaceDevice = null;

        /// <summary>
        /// Current remote control panel being configured.
        /// </summary>
        CPanel currentRCP = null;

        /// <summary>
        /// Current resource device (i.e. routers and switchers)
        /// </summary>
        ResourceDevice currentResourceDevice = null;

        /// <summary>
        /// Current monitor wall being configured.
        /// </summary>
        MonitorWall currentMonitorWall = null;

        /// <summary>
        /// Current Tally Map being configured.
        /// </summary>
        TallyMap currentTallyMap = null;

        /// <summary>
        /// Temporary reference.
        /// </summary>
        object tempObject = null;
        #endregion //Right-side Control Panel Variables

        /// <summary>
        /// MRU menu index.
        /// </summary>
        private int MRUMenuIndex = -1;

        #region Backup/Restore Related Variables
        /// <summary>
        /// Log buffer for the backup process.
        /// </summary>
        StringBuilder backupSessionLog = new StringBuilder();

        /// <summary>
        /// Object containing methods for the restore process.
        /// </summary>
        TSIRestore restoreProcess = new TSIRestore();
        #endregion Backup/Restore Related Variables

        #region Column Width Timer Variables
        /// <summary>
        /// Column insert position.
        /// </summary>
        public ColumnInsertPosition defaultColumnInsertPos = ColumnInsertPosition.RIGHT;

        /// <summary>
        /// Timer for checking if MRU menu is activated.
        /// </summary>
        System.Timers.Timer tmr_CheckMenuColumns = new System.Timers.Timer();
        #endregion Column Width Timer Variables

        #region TSI Communication Monitor Variables
        /// <summary>
        /// Data coms timer for checking Tx/Rx.
        /// </summary>
        System.Timers.Timer tmr_UpdateDataComStatusLbl = new System.Timers.Timer();

        /// <summary>
        /// Shutdown task for UDP comm of config form
        /// </summary>
        Task cfgFormUDPShutdownTask = null;

        /// <summary>
        /// Original expre value.
        /// </summary>
        object orignalExprValue = null;

        /// <summary>
        /// Rx data coms counter.
        /// </summary>
        int rxDataComsCount = 0;

        /// <summary>
        /// Tx data coms counter.
        /// </summary>
        int txDataComsCount = 0;

        /// <summary>
        /// Heartbeat data coms counter.
        /// </summary>
        int hbDataComsCount = 0;

        /// <summary>
        /// Flag to indicate current comms status indicator label.
        /// </summary>
        bool currentComsLblStatus = true;
        #endregion TSI Communication Monitor Variables

        /// <summary>
        /// Flag for system error detection.
        /// </summary>
        public bool isAppError = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
