/*
 * Checks the rows of the form's configuration tables (sources, destinations, input definitions,
 * GPI or control-panel LED outputs, and UMD display units) and gathers each problem found into a
 * ValidationResult. There are two kinds of method. The per-row methods take a list and a row index
 * and check that one entry's fields. The UniqueCheck methods scan a whole list and use a Hashtable
 * from key to first row index to find repeated keys. Every error records a grid view's column
 * index, the row, and the column's displayed position from that grid's _mappedColumn, so the
 * message can be placed on the matching cell. The GPI output methods accept either a
 * BindingList<GPIOutput> or a BindingList<CPanelLED> and pick wording from the list's runtime
 * type, but always report against GPIOutGridView.
 */
namespace TallyConsoleApplication
{
    partial class frmTallySystem
    {
        /// <summary>
        /// Reports every source row whose non-empty Name repeats an earlier row's Name. Each clash
        /// adds two errors on the name column, one for the current row and one for the earlier row,
        /// with the same text. Example: for names A, B, A, A, row 2 clashes with row 0, and row 3
        /// also clashes with row 0 because only the first row is stored. Row 0 therefore gets two
        /// errors. Empty or null names are skipped here.
        /// </summary>
        private ValidationResult SessionValidate_SourceTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult val_result = new ValidationResult();

            // Maps each name to the index of the first row that used it. Later duplicates never
            // overwrite it, so every clash message points back to the first occurrence. Default
            // Hashtable string keys are case-sensitive, so "Cam1" and "cam1" do not clash.
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            for (int i = 0; i < table.Count; i++)
            {
                string source = ((Source)table[i]).Name;
                if (!string.IsNullOrEmpty(source))
                {
                    // A hit means an earlier row already holds this exact name. The current row i
                    // is always the later of the two indexes quoted in the message.
                    if (hash.ContainsKey(source))
                    {
                        int row = (int)hash[source];
                        val_result.AddError(sourceGridView.GetExclusionPageWithColumn(SourceNameColumn.Index), SourceNameColumn.Index, i, sourceGridView._mappedColumn.DisplayedColumnIndex(SourceNameColumn.Index), "Duplicate source name was found for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(sourceGridView.GetExclusionPageWithColumn(SourceNameColumn.Index), SourceNameColumn.Index, row, sourceGridView._mappedColumn.DisplayedColumnIndex(SourceNameColumn.Index), "Duplicate source name was found for row index " + i.ToString() + " and " + row.ToString());
                    }
                    else
                    {
                        // Only reached on first sight of a name. That is why the stored index
                        // stays the first occurrence for the rest of the scan.
                        hash[source] = i;
                    }
                }
            }

            return val_result;
        }

        /// <summary>
        /// Checks one destination row: name present and free of a trailing space, device and IO
        /// present, IO format accepted for the device, and control-style parameters complete. Each
        /// check adds its own error, so one row can collect several. The method reads table[row]
        /// with no bounds check, so the caller must pass a valid index.
        /// </summary>
        private ValidationResult SessionValidate_DestinationTable(System.Collections.IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            Destination dst = (Destination)table[row];

            // The else-if means an empty name reports only "No name", and the trailing-space test
            // runs only on a non-empty name. Only a final ' ' character is tested.
            if (string.IsNullOrEmpty(dst.Name))
                val_result.AddError(destGridView.GetExclusionPageWithColumn(destGridView.PrimaryColumnIndex), destGridView.PrimaryColumnIndex, row, destGridView._mappedColumn.DisplayedColumnIndex(destGridView.PrimaryColumnIndex), "No name assigned to destination entry");
            else if (dst.Name.EndsWith(" "))
                val_result.AddError(destGridView.GetExclusionPageWithColumn(destGridView.PrimaryColumnIndex), destGridView.PrimaryColumnIndex, row, destGridView._mappedColumn.DisplayedColumnIndex(destGridView.PrimaryColumnIndex), "Name cannot end with a space");

            // Presence is checked on AvailableDeviceName, while the IO format check below reads
            // the device name from DeviceOutput.
            if (string.IsNullOrEmpty(dst.AvailableDeviceName))
                val_result.AddError(destGridView.GetExclusionPageWithColumn(DestDeviceOutputColumn.Index), DestDeviceOutputColumn.Index, row, destGridView._mappedColumn.DisplayedColumnIndex(DestDeviceOutputColumn.Index), "No resource device specified for destination output");

            // The IO format is checked only when an IO value is present. An empty IO already has
            // its own error, so it never gets a format error too.
            if (string.IsNullOrEmpty(dst.AvailableDeviceIO))
            {
                val_result.AddError(destGridView.GetExclusionPageWithColumn(DestDeviceOutputIOColumn.Index), DestDeviceOutputIOColumn.Index, row, destGridView._mappedColumn.DisplayedColumnIndex(DestDeviceOutputIOColumn.Index), "No device IO specified for destination output");
            }
            else
            {
                string devName = "";
                string errMsg = "";
                // The format check runs only when ReadSwitcherRouterDeviceName returns true. When
                // it returns false, no format error is added for this row.
                if (Utils.ReadSwitcherRouterDeviceName(dst.DeviceOutput, ref devName))
                {
                    IONameCheck ck = new IONameCheck();
                    // IONameCheck decides whether the IO text suits this device. When it does not,
                    // the message reported is the fixed text on the next line, not errMsg.
                    if (!ck.ValidDeviceOutput(devName, dst.AvailableDeviceIO, ref errMsg))
                    {
                        val_result.AddError(destGridView.GetExclusionPageWithColumn(DestDeviceOutputIOColumn.Index), DestDeviceOutputIOColumn.Index, row, destGridView._mappedColumn.DisplayedColumnIndex(DestDeviceOutputIOColumn.Index), "Invalid output IO entered for this device.  Format not recognized");
                    }
                }
            }

            // The style parameters are checked only when a control style is set. A destination
            // with no style name skips this check.
            if (!string.IsNullOrEmpty(dst.ControlStyleName))
            {
                string desc = dst.GetExpressionLevelParameters().GetDescription();
                if (!dst.GetExpressionLevelParameters().IsComplete())
                {
                    val_result.AddError(destGridView.GetExclusionPageWithColumn(DestControlStyleColumn.Index), DestControlStyleColumn.Index, row, destGridView._mappedColumn.DisplayedColumnIndex(DestControlStyleColumn.Index), "Description parameters incomplete: referenced dragged-objects do not exist or tally area not selected");
                }
            }

            return val_result;
        }

        /// <summary>
        /// Finds repeated non-empty destination names in the same way as the source check. Each
        /// clash marks both the current row and the first row that used the name, on
        /// DestinationNameColumn, with identical text. Example: names X, X gives errors on rows 1
        /// and 0, both saying "row index 1 and 0".
        /// </summary>
        private ValidationResult SessionValidate_DestinationTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult val_result = new ValidationResult();

            // Holds each name's first row index, so three equal names give two clashes, both
            // against the first row.
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            for (int i = 0; i < table.Count; i++)
            {
                string name = ((Destination)table[i]).Name;
                if (!string.IsNullOrEmpty(name))
                {
                    if (hash.ContainsKey(name))
                    {
                        int row = (int)hash[name];
                        val_result.AddError(destGridView.GetExclusionPageWithColumn(DestinationNameColumn.Index), DestinationNameColumn.Index, i, destGridView._mappedColumn.DisplayedColumnIndex(DestinationNameColumn.Index), "Duplicate destination name was found for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(destGridView.GetExclusionPageWithColumn(DestinationNameColumn.Index), DestinationNameColumn.Index, row, destGridView._mappedColumn.DisplayedColumnIndex(DestinationNameColumn.Index), "Duplicate destination name was found for row index " + i.ToString() + " and " + row.ToString());
                    }
                    else
                    {
                        hash[name] = i;
                    }
                }
            }

            return val_result;
        }

        /// <summary>
        /// Checks one input-definition row: name (alias) present and without a trailing space,
        /// device and IO present, and IO format accepted by IONameCheck.ValidDeviceInput. This
        /// matches the destination check apart from the control-style step, and it reads the device
        /// name from DeviceInput.
        /// </summary>
        private ValidationResult SessionValidate_InputDefinitionTable(System.Collections.IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            InputDefinition inpDef = (InputDefinition)table[row];

            // An empty alias and a trailing space are mutually exclusive outcomes because of the
            // else-if chain.
            if (string.IsNullOrEmpty(inpDef.Name))
                val_result.AddError(inputDefnGridView.GetExclusionPageWithColumn(inputDefnGridView.PrimaryColumnIndex), inputDefnGridView.PrimaryColumnIndex, row, inputDefnGridView._mappedColumn.DisplayedColumnIndex(inputDefnGridView.PrimaryColumnIndex), "No alias assigned to input definition");
            else if (inpDef.Name.EndsWith(" "))
                val_result.AddError(inputDefnGridView.GetExclusionPageWithColumn(inputDefnGridView.PrimaryColumnIndex), inputDefnGridView.PrimaryColumnIndex, row, inputDefnGridView._mappedColumn.DisplayedColumnIndex(inputDefnGridView.PrimaryColumnIndex), "Name cannot end with a space");

            if (string.IsNullOrEmpty(inpDef.AvailableDeviceName))
                val_result.AddError(inputDefnGridView.GetExclusionPageWithColumn(inputDefnDeviceColumn.Index), inputDefnDeviceColumn.Index, row, inputDefnGridView._mappedColumn.DisplayedColumnIndex(inputDefnDeviceColumn.Index), "No resource device specified for input definition");

            // A missing IO is reported once. The format check in the else branch runs only for a
            // non-empty IO.
            if (string.IsNullOrEmpty(inpDef.AvailableDeviceIO))
            {
                val_result.AddError(inputDefnGridView.GetExclusionPageWithColumn(inputDefnDeviceIOColumn.Index), inputDefnDeviceIOColumn.Index, row, inputDefnGridView._mappedColumn.DisplayedColumnIndex(inputDefnDeviceIOColumn.Index), "No device IO specified for input definition");
            }
            else
            {
                string devName = "";
                string errMsg = "";
                // The device name comes from DeviceInput. If it cannot be read, the IO text is
                // left unchecked for format.
                if (Utils.ReadSwitcherRouterDeviceName(inpDef.DeviceInput, ref devName))
                {
                    IONameCheck ck = new IONameCheck();
                    if (!ck.ValidDeviceInput(devName, inpDef.AvailableDeviceIO, ref errMsg))
                    {
                        val_result.AddError(inputDefnGridView.GetExclusionPageWithColumn(inputDefnDeviceIOColumn.Index), inputDefnDeviceIOColumn.Index, row, inputDefnGridView._mappedColumn.DisplayedColumnIndex(inputDefnDeviceIOColumn.Index), "Invalid input IO entered for this device.  Format not recognized");
                    }
                }
            }

            return val_result;
        }

        /// <summary>
        /// Finds repeated non-empty input-definition names. It reports both rows of each clash on
        /// the grid's PrimaryColumnIndex rather than a named column, using the same
        /// first-occurrence Hashtable scheme as the other unique checks.
        /// </summary>
        private ValidationResult SessionValidate_InputDefinitionTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult val_result = new ValidationResult();

            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            for (int i = 0; i < table.Count; i++)
            {
                string name = ((InputDefinition)table[i]).Name;
                // Null or empty names never enter the hash. A missing alias is reported by the
                // per-row check instead.
                if (!string.IsNullOrEmpty(name))
                {
                    if (hash.ContainsKey(name))
                    {
                        int row = (int)hash[name];
                        val_result.AddError(inputDefnGridView.GetExclusionPageWithColumn(inputDefnGridView.PrimaryColumnIndex), inputDefnGridView.PrimaryColumnIndex, i, inputDefnGridView._mappedColumn.DisplayedColumnIndex(inputDefnGridView.PrimaryColumnIndex), "Duplicate input definition name was found for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(inputDefnGridView.GetExclusionPageWithColumn(inputDefnGridView.PrimaryColumnIndex), inputDefnGridView.PrimaryColumnIndex, row, inputDefnGridView._mappedColumn.DisplayedColumnIndex(inputDefnGridView.PrimaryColumnIndex), "Duplicate input definition name was found for row index " + i.ToString() + " and " + row.ToString());
                    }
                    else
                    {
                        hash[name] = i;
                    }
                }
            }

            return val_result;
        }

        /// <summary>
        /// Checks one row of a GPI output or control-panel LED list, read through the shared
        /// StatusIndicatorOutputs type. It checks the name, the virtual-output name length, the
        /// address format and range against the parent device, the size format, the style
        /// parameters, and the tally-area selection. Messages for empty fields depend on whether
        /// the list is a BindingList&lt;GPIOutput&gt; or a BindingList&lt;CPanelLED&gt;.
        /// </summary>
        private ValidationResult SessionValidate_GPIOutputTable(System.Collections.IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            StatusIndicatorOutputs gpiOut = (StatusIndicatorOutputs)table[row];

            // For a list of any other type, an empty name adds no error, because neither branch
            // matches.
            if (string.IsNullOrEmpty(gpiOut.Name))
            {
                if (table is System.ComponentModel.BindingList<GPIOutput>)
                    val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutGridView.PrimaryColumnIndex), GPIOutGridView.PrimaryColumnIndex, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutGridView.PrimaryColumnIndex), "No name assigned to GPI output");
                else if (table is System.ComponentModel.BindingList<CPanelLED>)
                    val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutGridView.PrimaryColumnIndex), GPIOutGridView.PrimaryColumnIndex, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutGridView.PrimaryColumnIndex), "No name assigned to LED output");
            }
            else if (gpiOut.Name.EndsWith(" "))
            {
                val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutGridView.PrimaryColumnIndex), GPIOutGridView.PrimaryColumnIndex, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutGridView.PrimaryColumnIndex), "Name cannot end with a space");
            }
            else if (gpiOut.SendVirtualOutput)
            {
                // The virtual output's full name is the configured prefix plus this row's name.
                // With a prefix of length p, the name may be at most MAX_STAT_DEV_NAME_LENGTH
                // minus p characters. This check is reached only when the name is non-empty and
                // has no trailing space.
                string vOutName = Config.VGPIOutputDefaultPrefix + gpiOut.Name;
                if (vOutName.Length > Constants.MAX_STAT_DEV_NAME_LENGTH)
                    val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutGridView.PrimaryColumnIndex), GPIOutGridView.PrimaryColumnIndex, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutGridView.PrimaryColumnIndex), "Name of Virtual GPI Output '" + vOutName + "' exceeds maximum length allowed.\r\nTry changing Virtual GPI Output prefix under Management > Configuration");
            }


            // The address must be present and numeric before any range check. Each of these
            // outcomes adds exactly one address error.
            if (string.IsNullOrEmpty(gpiOut.Address))
            {
                if (table is System.ComponentModel.BindingList<GPIOutput>)
                    val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index), GPIOutAddressColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index), "No GPI output address was specified");
                else if (table is System.ComponentModel.BindingList<CPanelLED>)
                    val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index), GPIOutAddressColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index), "No LED # in control panel was specified");
            }
            else if (!Utils.IsNumeric(gpiOut.Address))
            {
                val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index), GPIOutAddressColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index), "Numerical value expected");
            }
            else
            {
                // The parent device is reached through a different path for each list type: the
                // GPI output unit's InterfaceUnit, or the control panel's ControlPanel.
                int outputAddress = System.Convert.ToInt32(gpiOut.Address);
                ParallelInterfaceDevice parentInterface = null;
                if (table is System.ComponentModel.BindingList<GPIOutput>)
                    parentInterface = ((GPIOutput)gpiOut).GPIOutputUnit.InterfaceUnit;
                else if (table is System.ComponentModel.BindingList<CPanelLED>)
                    parentInterface = ((CPanelLED)gpiOut).ControlPanel.ControlPanel;

                // An address of -1 is reported as an invalid size on the parent device rather than
                // as a bad address.
                if (outputAddress == -1)
                {
                    val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index), GPIOutAddressColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index), "Invalid size set for device " + parentInterface.Name);
                }
                else if (parentInterface.DeviceType == ParallelInterfaceDeviceType.VIRTUAL_GPI)
                {
                    // maxSize stays 0 when the port is null or neither virtual GPI port type
                    // applies. In that case every address from 0 upward fails the check below.
                    int maxSize = 0;
                    // For a TCP/IP virtual GPI the limit is the size computed by the port's
                    // TSISystem. For a serial one, the limit comes from CalculateV4211Size, which
                    // is given the port itself.
                    if (parentInterface.Port != null && parentInterface.Port.Type == PortDeviceType.VIRTUAL_GPI_TCPIP)
                    {
                        maxSize = parentInterface.Port.TSISystem.CalculateVGPISize();
                    }
                    else if (parentInterface.Port != null && parentInterface.Port.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                    {
                        maxSize = parentInterface.Port.TSISystem.CalculateV4211Size(parentInterface.Port);
                    }

                    // Addresses are treated as zero-based. With maxSize 16, addresses 0 to 15 pass
                    // and 16 fails.
                    if (outputAddress >= maxSize)
                    {
                        val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index), GPIOutAddressColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index), "Output address greater than maximum available to Virtual GPI.  Max size of device is " + maxSize);
                    }
                }
                else
                {
                    // Physical devices use their Size setting, stored as text and converted here,
                    // as the exclusive upper bound. With Size "8", address 7 passes and 8 is
                    // reported.
                    if (outputAddress >= System.Convert.ToInt32(parentInterface.Size))
                    {
                        val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index), GPIOutAddressColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index), "Output address greater than maximum supported by the device.  Check size set for device " + parentInterface.Name);
                    }
                }
            }

            // Size is only checked for presence and numeric form. No upper limit is applied to it
            // here.
            if (string.IsNullOrEmpty(gpiOut.Size))
            {
                if (table is System.ComponentModel.BindingList<GPIOutput>)
                    val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutSizeColumn.Index), GPIOutSizeColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutSizeColumn.Index), "No size assigned to GPI output");
                else if (table is System.ComponentModel.BindingList<CPanelLED>)
                    val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutSizeColumn.Index), GPIOutSizeColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutSizeColumn.Index), "# of LEDs not specified");
            }
            else if (!Utils.IsNumeric(gpiOut.Size))
            {
                val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutSizeColumn.Index), GPIOutSizeColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutSizeColumn.Index), "Numerical value expected");
            }

            // Style parameters are checked only when a control style name is set, matching the
            // destination and UMD checks.
            if (!string.IsNullOrEmpty(gpiOut.ControlStyleName))
            {
                string desc = gpiOut.GetExpressionLevelParameters().GetDescription();
                if (!gpiOut.GetExpressionLevelParameters().IsComplete())
                    val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutStyleColumn.Index), GPIOutStyleColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutStyleColumn.Index), "Description parameters incomplete: referenced dragged-objects do not exist or tally area not selected");
            }

            // The tally-area check runs whether or not a style name is set. It adds an error
            // whenever the parameters contain a tally-area command with no area chosen.
            if (gpiOut.GetExpressionLevelParameters().HasTallyAreaCommand() && !gpiOut.GetExpressionLevelParameters().IsTallyAreaParameterComplete())
            {
                val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutTallyAreaColumn.Index), GPIOutTallyAreaColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutTallyAreaColumn.Index), "Tally area has not been selected");
            }

            return val_result;
        }

        /// <summary>
        /// Finds duplicate names and duplicate addresses within one GPI or LED list, and names that
        /// clash with other GPI output units or control panels on the same TSISystem. Names and
        /// addresses are tracked in separate hashes, so one row can collect both kinds of error.
        /// Addresses are compared as text, so "1" and "01" count as different.
        /// </summary>
        private ValidationResult SessionValidate_GPIOutputTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult val_result = new ValidationResult();

            System.Collections.Hashtable hash_name = new System.Collections.Hashtable();
            System.Collections.Hashtable hash_addr = new System.Collections.Hashtable();

            // row is shared by the name and address branches and is always reassigned before use,
            // so its starting value never appears in a message.
            int row = 0;
            // The message prefix stays empty for a list that is neither GPIOutput nor CPanelLED,
            // so its messages start with " for row index".
            string duplicateErrMsg = "";
            if (table is System.ComponentModel.BindingList<GPIOutput>)
                duplicateErrMsg = "Duplicate GPI output name";
            else if (table is System.ComponentModel.BindingList<CPanelLED>)
                duplicateErrMsg = "Duplicate LED output name";

            // Each row goes through the name check and then the address check. A duplicate name
            // does not stop its address from being checked.
            for (int i = 0; i < table.Count; i++)
            {
                string name = ((StatusIndicatorOutputs)table[i]).Name;
                if (!string.IsNullOrEmpty(name))
                {
                    // Within-list duplicates are reported on both rows. The cross-unit search
                    // below runs only for the first row in this list to carry a given name.
                    if (hash_name.ContainsKey(name))
                    {
                        row = (int)hash_name[name];
                        val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutNameColumn.Index), GPIOutNameColumn.Index, i, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutNameColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutNameColumn.Index), GPIOutNameColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutNameColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " and " + row.ToString());
                    }
                    else
                    {
                        // Set when another GPI output unit already uses the name. The
                        // control-panel search is then skipped, so at most one cross-unit error is
                        // added per row.
                        bool diffTallySystemFound = false;
                        ParallelInterfaceDevice parentInterface = null;
                        // The owning device is found by comparing list references. If no unit or
                        // panel owns this exact list, parentInterface stays null and the
                        // cross-unit search is skipped.
                        if (table is System.ComponentModel.BindingList<CPanelLED>)
                        {
                            // locate parent interface!
                            foreach (CPanel cp in Tables.controlPanelList)
                                if (cp.PanelLEDs == table)
                                {
                                    parentInterface = cp.ControlPanel;
                                    break;
                                }
                        }
                        else if (table is System.ComponentModel.BindingList<GPIOutput>)
                        {
                            // locate parent interface!
                            foreach (GPIOutputUnit gpi in Tables.gpiOutList)
                                if (gpi.GPIOutput == table)
                                {
                                    parentInterface = gpi.InterfaceUnit;
                                    break;
                                }
                        }

                        // The cross-unit search needs a port, because clashes count only between
                        // units whose ports share the same TSISystem.
                        if (parentInterface != null && parentInterface.Port != null)
                        {
                            // Scans every GPI output unit except the one owning this list, and
                            // stops at the first one whose pkGPIOutputHash contains the name on
                            // the same TSISystem.
                            for (int k = 0; k < Tables.gpiOutList.Count; k++)
                            {
                                if (Tables.gpiOutList[k].GPIOutput != table && parentInterface.Port != null)
                                {
                                    // Both ports must be non-null and refer to the same TSISystem.
                                    // A unit on another system may reuse the name without error.
                                    if (Tables.gpiOutList[k].pkGPIOutputHash.ContainsKey(name) && Tables.gpiOutList[k].InterfaceUnit.Port != null && Tables.gpiOutList[k].InterfaceUnit.Port.TSISystem == parentInterface.Port.TSISystem)
                                    {
                                        val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutNameColumn.Index), GPIOutNameColumn.Index, i, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutNameColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " found in GPI output unit " + Tables.gpiOutList[k].Name);
                                        diffTallySystemFound = true;
                                        break;
                                    }
                                }
                            }

                            // Control panels are searched only when no GPI unit clash was found.
                            // Their pkCPanelLEDHash is checked in the same way, and only the
                            // current row i is marked.
                            if (!diffTallySystemFound)
                            {
                                for (int k = 0; k < Tables.controlPanelList.Count; k++)
                                {
                                    if (Tables.controlPanelList[k].PanelLEDs != table && parentInterface.Port != null)
                                    {
                                        if (Tables.controlPanelList[k].pkCPanelLEDHash.ContainsKey(name) && Tables.controlPanelList[k].ControlPanel.Port != null && Tables.controlPanelList[k].ControlPanel.Port.TSISystem == parentInterface.Port.TSISystem)
                                        {
                                            val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutNameColumn.Index), GPIOutNameColumn.Index, i, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutNameColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " found in RCP device " + Tables.controlPanelList[k].Name);
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Recording the name after the cross-unit search makes later rows with
                        // this name hit the duplicate branch. They are reported against this row
                        // and not searched across units again.
                        hash_name[name] = i;
                    }
                }

                // Empty or null addresses are skipped here, since the per-row check already
                // reports them.
                string addr = ((StatusIndicatorOutputs)table[i]).Address;
                if (!string.IsNullOrEmpty(addr))
                {
                    // Both rows of an address clash are marked on the address column. The stored
                    // index stays the first row with that address text.
                    if (hash_addr.ContainsKey(addr))
                    {
                        row = (int)hash_addr[addr];
                        val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index), GPIOutAddressColumn.Index, i, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index), "Duplicate address for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index), GPIOutAddressColumn.Index, row, GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index), "Duplicate address for row index " + i.ToString() + " and " + row.ToString());
                    }
                    else
                    {
                        hash_addr[addr] = i;
                    }
                }
            }

            return val_result;
        }

        /// <summary>
        /// Checks one UMD display-unit row: name, the length of the status-device name on the TSI,
        /// serial ID presence and IP form, section count against the port's limit, port selection,
        /// style parameters, and tally area. Each check adds its own errors, so a single row can
        /// yield several.
        /// </summary>
        private ValidationResult SessionValidate_UMDDeviceTable(System.Collections.IList table, int row)
        {
            ValidationResult val_result = new ValidationResult();
            UMDDevice umd = (UMDDevice)table[row];

            // The length checks run only when the name is non-empty and has no trailing space,
            // because of the else-if chain.
            if (string.IsNullOrEmpty(umd.Name))
            {
                val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index), UMDDeviceNameColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index), "No name assigned to display unit");
            }
            else if (umd.Name.EndsWith(" "))
            {
                val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index), UMDDeviceNameColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index), "Name cannot end with a space");
            }
            else if (!string.IsNullOrEmpty(umd.StatusDeviceNameOnTSI) && umd.StatusDeviceNameOnTSI.Length > Constants.MAX_STAT_DEV_NAME_LENGTH)
            {
                // prefixLength and rem decide which label the length message uses. In every case
                // the overage is StatusDeviceNameOnTSI.Length minus MAX_STAT_DEV_NAME_LENGTH; for
                // example, a name 3 characters over the limit reports "3 character(s)".
                int prefixLength = umd.InfoStatusDeviceNameOnTSI.preFixLength;
                // rem is the room left for the other name parts after the prefix. When the prefix
                // alone fills the limit, rem is 0.
                int rem = Constants.MAX_STAT_DEV_NAME_LENGTH - prefixLength;
                // rem 0 uses a fixed "UMD Port/VIP Group Name" label. A positive rem names the
                // parts through InfoStatusDeviceNameOnTSI.components.
                if (rem == 0)
                {
                    val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index), UMDDeviceNameColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index), "UMD Port/VIP Group Name" + " exceeds length limit by " + (umd.StatusDeviceNameOnTSI.Length - Constants.MAX_STAT_DEV_NAME_LENGTH).ToString() + " character(s)");
                }
                else if (rem > 0)
                {
                    val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index), UMDDeviceNameColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index), umd.InfoStatusDeviceNameOnTSI.components.ToString() + "exceeds length limit by " + (umd.StatusDeviceNameOnTSI.Length - Constants.MAX_STAT_DEV_NAME_LENGTH).ToString() + " character(s)");
                }

                // This test is separate from the if/else-if above. A negative prefixLength with a
                // positive rem adds this message as well as the components message.
                if (rem < 0 || prefixLength < 0)
                {
                    val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index), UMDDeviceNameColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index), "DevicPortName/GroupName exceeds length limit by " + (umd.StatusDeviceNameOnTSI.Length - Constants.MAX_STAT_DEV_NAME_LENGTH).ToString() + " character(s)");
                }
            }

            // An empty serial ID is reported here, but the IP-address test below still runs if
            // IsSerialID_IPAdrs is set.
            if (string.IsNullOrEmpty(umd.SerialID))
                val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDSerialIDColumn.Index), UMDSerialIDColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSerialIDColumn.Index), "ID/Serial# for display unit has not been assigned");

            // When the serial ID is meant to be an IP address, it is parsed with the project's
            // IPAddress type and must pass IsValidAddress.
            if (umd.IsSerialID_IPAdrs)
            {
                IPAddress ipAdrs = new IPAddress(umd.SerialID);
                if (!ipAdrs.IsValidAddress())
                {
                    val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDSerialIDColumn.Index), UMDSerialIDColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSerialIDColumn.Index), "ID/Serial# for display unit must be a valid IP address");
                }
            }

            // Section limits apply only when the unit has a port that returns status-device info.
            // With no port or no info, any section value passes.
            if (umd.Port != null)
            {
                StatusDeviceTemplate.StatusDeviceInfo stats = umd.Port.GetStatusDeviceInfo();
                if (stats != null)
                {
                    // Sections above MaxSections fail, and equal passes. With MaxSections 2,
                    // Section 2 is accepted and 3 is reported.
                    if (umd.Section > stats.MaxSections)
                        val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDSectionColumn.Index), UMDSectionColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSectionColumn.Index), "Display device cannot exceed " + stats.MaxSections + " section(s)");
                }
            }

            // The port name is checked separately from the Port object, so an empty PortName is
            // reported even when the section check above ran.
            if (string.IsNullOrEmpty(umd.PortName))
                val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDDevicePortColumn.Index), UMDDevicePortColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDevicePortColumn.Index), "No UMD port has been selected");

            // Style parameters are checked only when a control style name is set.
            if (!string.IsNullOrEmpty(umd.ControlStyleName))
            {
                string desc = umd.GetExpressionLevelParameters().GetDescription();
                if (!umd.GetExpressionLevelParameters().IsComplete())
                    val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDControlStyleColumn.Index), UMDControlStyleColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDControlStyleColumn.Index), "Description parameters incomplete: referenced dragged-objects do not exist or tally area not selected");
            }

            // As in the GPI output check, a tally-area command with no area chosen is reported
            // regardless of the style name.
            if (umd.GetExpressionLevelParameters().HasTallyAreaCommand() && !umd.GetExpressionLevelParameters().IsTallyAreaParameterComplete())
            {
                val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDTallyAreaColumn.Index), UMDTallyAreaColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDTallyAreaColumn.Index), "Tally area has not been selected");
            }

            return val_result;
        }

        /// <summary>
        /// Finds display units sharing the same non-empty UniqueID. The message says this covers
        /// port, serial number and section. Each clash marks the serial ID, section and port
        /// columns on both rows, so one clash adds six errors.
        /// </summary>
        private ValidationResult SessionValidate_UMDDeviceTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult val_result = new ValidationResult();

            System.Collections.Hashtable hash_id = new System.Collections.Hashtable();
            // The same text is used for all six errors of a clash, with the later and earlier row
            // indexes appended.
            string duplicateErrMsg = "Duplicate display unit with similar port/serial #/section was found";
            for (int i = 0; i < table.Count; i++)
            {
                // Rows with an empty or null UniqueID are not compared with any other row.
                string id = ((UMDDevice)table[i]).UniqueID;
                if (!string.IsNullOrEmpty(id))
                {
                    UMDDevice umd = (UMDDevice)table[i];

                    // The hash keeps each ID's first row, so a third matching unit is reported
                    // against that first row again.
                    if (hash_id.ContainsKey(id))
                    {
                        // Marks the three columns of the current row first, then the same three
                        // columns of the earlier row.
                        int row = (int)hash_id[id];
                        val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDSerialIDColumn.Index), UMDSerialIDColumn.Index, i, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSerialIDColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDSectionColumn.Index), UMDSectionColumn.Index, i, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSectionColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDDevicePortColumn.Index), UMDDevicePortColumn.Index, i, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDevicePortColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDSerialIDColumn.Index), UMDSerialIDColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSerialIDColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDSectionColumn.Index), UMDSectionColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSectionColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " and " + row.ToString());
                        val_result.AddError(UMDGridView.GetExclusionPageWithColumn(UMDDevicePortColumn.Index), UMDDevicePortColumn.Index, row, UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDevicePortColumn.Index), duplicateErrMsg + " for row index " + i.ToString() + " and " + row.ToString());
                    }
                    else
                    {
                        hash_id[id] = i;
                    }
                }
            }
            return val_result;
        }
    }
}
