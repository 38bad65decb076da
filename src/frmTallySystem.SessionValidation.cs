/*
 * Checks every configuration table of the session for errors, jumps the grid views to a reported
 * error, and rebuilds a tally area's destination columns from its entries. StartSessionValidation
 * waits for the validation form to open, then runs a fixed list of table checks in order and stops
 * at the first table that produces errors. It records that table's grid view, data list and name
 * in the ValidationResult and hands the result to the validation form. SessionValidationNavigate
 * then uses that result to open the matching table, page and cell on the UI thread. The remaining
 * handlers open the custom interface dialog, copy and paste the grid selection, and set the
 * UpdateTree flag on every grid view.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using Renci.SshNet;
using Newtonsoft.Json;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        //rebuilds a tally area's dynamic destination columns from the destination lists of its entries
        public void UpdateTallyAreaDynamicColumns(DynamicTableGridView tgv, TallyArea tallyArea)
        {
            //we need to do this to avoid setting any of the dependent column values to null
            for (int i = 0; i < tallyArea._entryTable.Count; i++)
                tallyArea._entryTable[i]._backupDestList = new List<Destination>(tallyArea._entryTable[i]._destinationList);
            // Every dynamic column is removed before any is rebuilt, so the grid ends with exactly
            // as many destination columns as the data calls for. Each entry's list is copied first
            // and the copy is put back afterwards, so the entries keep their destinations whatever
            // the removal does to them.
            while (tgv.DynamicColumnCount > 0)
                tgv.RemoveDynamicColumn(tgv.DynamicColumnIndex);
            // The backup list object itself becomes the entry's destination list, so the entry
            // keeps the contents it had before the columns were removed.
            for (int i = 0; i < tallyArea._entryTable.Count; i++)
                tallyArea._entryTable[i]._destinationList = tallyArea._entryTable[i]._backupDestList;

            //add new dynamic columns
            bool destCountIsZero = true;
            // The scan stops at the first entry that has at least one destination.
            for (int i = 0; i < tallyArea._entryTable.Count; i++)
                if (tallyArea._entryTable[i]._destinationList.Count > 0)
                    { destCountIsZero = false; break; }
            // When no entry has a destination, one Destination column is still added, so the grid
            // always shows at least one destination column.
            if(destCountIsZero)
                tgv.AddDynamicColumn("Destination", "1", 0);
            else
            {
                // The flag stays false only while the cells below are written and is set back to
                // true at the end, so any code that reads it during this fill sees false.
                allowTallyAreaUpdateOfRawExpressions = false;
                for (int i = 0; i < tallyArea._entryTable.Count; i++)
                {
                    //we need to do a copy because otherwise we will be destroying the objects being cycled through
                    var destinationListCopy = new List<Destination>(tallyArea._entryTable[i]._destinationList);
                    // Columns are added on demand, so the column count grows to the longest
                    // destination list. For example, entries with 2, 0 and 3 destinations give 3
                    // columns, and row 1 gets no destination cells.
                    for (int j = 0; j < destinationListCopy.Count; j++)
                    {
                        // The index check is against the current column count, so a column is
                        // added only when this entry needs more columns than any earlier entry
                        // did.
                        if (j >= tgv.DynamicColumnCount)
                            tgv.AddDynamicColumn("Destination", "1", 0);
                        // Destination j of entry i is written to column j + 1 of row i, one column
                        // to the right of the dynamic column index j.
                        tgv[j + 1, i].Value = destinationListCopy[j];
                    }
                }
                allowTallyAreaUpdateOfRawExpressions = true;
            }
            
            // Assigning the property to itself runs its setter, which refreshes the headers and
            // visibility of the columns just added.
            tgv.AllDynamicColumnsVisible = tgv.AllDynamicColumnsVisible; //refresh DynamicColumt state (headers and column visibility)
        }


        /// <summary>
        /// Shows the error at errorItemIdx of the result. It opens the table named by the result,
        /// selects the error's page, and either selects the failing cell or, for a row-level error,
        /// selects the row's first mapped column and refreshes the port device panels.
        /// </summary>
        public void SessionValidationNavigate(ValidationResult result, int errorItemIdx)
        {
            // When the call comes from a thread other than the UI thread, the same arguments are
            // queued with BeginInvoke and the body runs later on the UI thread.
            if (!InvokeRequired)
            {

                //first, re-set all current cells and select areas stored of all grid views
                foreach (var gv in gridViewList)
                {
                    // Every grid view's current cell and stored selection range are cleared first,
                    // so only the error's cell stays selected afterwards.
                    gv.CurrentCell = null;
                    gv.selectedCellGroupStart = gv.selectedCellGroupEnd = null;
                }


                // The index must be within the result's error list.
                ValidationResult.ErrorEntry errItem = result.GetErrorList()[errorItemIdx];
                // Both tally area table types are redirected to their list variants before
                // navigation: the legacy type goes to the single-CR list and the multi type goes
                // to the multi-CR list.
                var table = GetCurrentTableType(result.DataSource);
                if (table == TableType.LEGACY_TALLY_AREAS)
                    table = TableType.SINGLE_CR_TALLY_AREA_LIST;
                else if (table == TableType.MULTI_TALLY_AREAS)
                    table = TableType.MULTI_CR_TALLY_AREA_LIST;
                // An unknown table type is only traced, and navigation is still attempted with it.
                if (table == TableType.UNKNOWN)
                    Trace.WriteException(new Exception("Unrecognized table type in SessionValidationNavigate"));
                // TableParams holds the name set during validation, such as the GPI interface
                // unit, panel, tally area or device, so NavigateToTable can open that table.
                NavigateToTable(table, result.TableParams, true);
                currentGridView.SelectPage(errItem._errPage);
                // The page index is zero-based but is shown one-based. For example, index 0 of 3
                // pages is shown as page 1 of 3.
                ShowGridViewPageStatus(currentGridView.CurrentPageIndex + 1, currentGridView.PageCount, true);
                // A column index of -1 marks an error that belongs to the whole row rather than to
                // one cell.
                if(errItem._errColIdx != -1)
                {
                    // A cell in a hidden column cannot become the current cell, so the user gets a
                    // message box instead.
                    if(currentGridView[errItem._errColIdx, errItem._errRowIdx].Visible)
                        currentGridView.CurrentCell = currentGridView[errItem._errColIdx, errItem._errRowIdx];
                    else
                        MessageBox.Show("Cell cannot be shown because it is not visible on any page.  Please remove any applied\ncustom interfaces first or manually making the column visible in the table.", "Cell Not Accessible", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    // For a row-level error, the first mapped column of the error row is selected.
                    currentGridView.CurrentCell = currentGridView[currentGridView._mappedColumn.ToIdx(0), errItem._errRowIdx];
                    // This branch casts the grid's data source row to PortDevice, so it relies on
                    // the current grid being bound to a list of port devices.
                    PortDevice portDevice = (PortDevice)((IList)currentGridView.DataSource)[errItem._errRowIdx];
                    if (portDevice.PortUsage != null)
                    {
                        // Only a UMD device whose status device info has the UT_SMVPN legacy index
                        // gets the MVP panel. Every other device with a port usage gets the port
                        // configuration panel.
                        if (portDevice.Type == PortDeviceType.UMD && portDevice.GetStatusDeviceInfo().LegacyDeviceIndex == (int)StatusDeviceTypes.UT_SMVPN) //show the monitor selection panel, allow for MVP assignment
                        {
                            // When overrideShowPortConfigurationPanel is set, the panel visibility
                            // is left unchanged, but the panel's cell logic below still runs.
                            if (!overrideShowPortConfigurationPanel)
                            {
                                MVPConfigurationPanel.Visible = true;
                                portConfigurationPanel.Visible = false;
                            }
                            // Refreshes the MVP list for the device in the new current row.
                            portDeviceConfigPanel_MVPList_CellChangeLogic();
                        }
                        else
                        {
                            // The same override rule applies here as for the MVP panel.
                            if (!overrideShowPortConfigurationPanel)
                            {
                                MVPConfigurationPanel.Visible = false;
                                portConfigurationPanel.Visible = true;
                            }
                            // Each port usage flag that is set refreshes its own part of the
                            // panel. Flags that are clear leave their part untouched.
                            if (portDevice.PortUsage.UseDeviceAddress) portDeviceConfigPanel_DeviceAddress_CellChangeLogic();
                            if (portDevice.PortUsage.UseComm) portDeviceConfigPanel_PrimaryCOM_CellChangeLogic();
                            if (portDevice.PortUsage.UseSecondaryComm) portDeviceConfigPanel_SecondaryCOM_CellChangeLogic();
                            if (portDevice.PortUsage.UseTCPIP) portDeviceConfigPanel_PrimaryIP_CellChangeLogic();
                            if (portDevice.PortUsage.UseSecondaryTCPIP) portDeviceConfigPanel_SecondaryIP_CellChangeLogic();
                        }
                    }
                }
            }
            else
                BeginInvoke(new SessionValidationNavigateDelegate(SessionValidationNavigate), result, errorItemIdx);
        }

        /// <summary>
        /// Runs all session checks against the shared tables and reports the outcome through
        /// mainForm.sessionValidationForm. It blocks in a sleep loop until that form is open, so it
        /// must not run on the thread that creates the form.
        /// </summary>
        private void StartSessionValidation(frmTallySystem mainForm)
        {
            // The single result collects errors from every check, and its IsValid value ends both
            // the outer loop and the inner per-table loops.
            ValidationResult result = new ValidationResult();
            // The item is declared outside the loop so that, after the loop, it still refers to
            // the item that failed or to the last item checked.
            SessionVerifyItem item = default(SessionVerifyItem);
            int progress;
            int lastProgress = -1;
            
            // Polls every 100 ms until the form exists and reports itself open. With no form, this
            // loop does not end.
            while (mainForm.sessionValidationForm == null || !mainForm.sessionValidationForm.IsFormOpen())
                Thread.Sleep(100);

            // Each item pairs a section with a row check, a whole-table check, the list to check
            // and the grid view used during the check. A null list marks a section whose tables
            // are collected in its own branch below, and a null check is skipped.
            SessionVerifyItem[] items = new SessionVerifyItem[] {
                new SessionVerifyItem(ValidationSection.TSI_SYSTEMS, SessionValidate_TSISystemsTable, SessionValidate_TSISystemsTable_UniqueCheck, TSISystemList.tsiSystemList, TSIGridView),
                new SessionVerifyItem(ValidationSection.PORT_DEVICES, SessionValidate_PortDeviceTable, SessionValidate_PortDeviceTable_UniqueCheck, PortDeviceList.swrPortDeviceList, portDeviceGridView),
                new SessionVerifyItem(ValidationSection.PORT_DEVICES, SessionValidate_PortDeviceTable, SessionValidate_PortDeviceTable_UniqueCheck, PortDeviceList.rtrPortDeviceList, portDeviceGridView),
                new SessionVerifyItem(ValidationSection.PORT_DEVICES, SessionValidate_PortDeviceTable, SessionValidate_PortDeviceTable_UniqueCheck, PortDeviceList.umdPortDeviceList, portDeviceGridView),
                new SessionVerifyItem(ValidationSection.PORT_DEVICES, SessionValidate_PortDeviceTable, SessionValidate_PortDeviceTable_UniqueCheck, PortDeviceList.gpiPortDeviceList, portDeviceGridView),
                new SessionVerifyItem(ValidationSection.PORT_CONFIG_PANEL, SessionValidate_PortConfigPanel, null, PortDeviceList.rtrPortDeviceList, portDeviceGridView),
                new SessionVerifyItem(ValidationSection.PORT_CONFIG_PANEL, SessionValidate_PortConfigPanel, null, PortDeviceList.swrPortDeviceList, portDeviceGridView),
                new SessionVerifyItem(ValidationSection.PORT_CONFIG_PANEL, SessionValidate_PortConfigPanel, null, PortDeviceList.umdPortDeviceList, portDeviceGridView),
                new SessionVerifyItem(ValidationSection.PARALLEL_INTERFACE_DEVICES, SessionValidate_ParallelInterfaceTable, SessionValidate_ParallelInterfaceTable_UniqueCheck, Tables.interfaceDevice4211List, ParallelDeviceGridView),
                new SessionVerifyItem(ValidationSection.PARALLEL_INTERFACE_DEVICES, SessionValidate_ParallelInterfaceTable, SessionValidate_ParallelInterfaceTable_UniqueCheck, Tables.interfaceDevice4212List, ParallelDeviceGridView),
                new SessionVerifyItem(ValidationSection.PARALLEL_INTERFACE_DEVICES, SessionValidate_ParallelInterfaceTable, SessionValidate_ParallelInterfaceTable_UniqueCheck, Tables.interfaceDeviceRCPList, ParallelDeviceGridView),
                new SessionVerifyItem(ValidationSection.PARALLEL_INTERFACE_DEVICES, SessionValidate_ParallelInterfaceTable, SessionValidate_ParallelInterfaceTable_UniqueCheck, Tables.interfaceDeviceVGPIList, ParallelDeviceGridView),
                new SessionVerifyItem(ValidationSection.DISPLAY_UNITS, SessionValidate_UMDDeviceTable, SessionValidate_UMDDeviceTable_UniqueCheck, Tables.umdDeviceList, UMDGridView),
                new SessionVerifyItem(ValidationSection.INTERCONNECTS, SessionValidate_InterconnectTable, SessionValidate_InterconnectTable_UniqueCheck, Tables.interconnectList, signalGridView),
                new SessionVerifyItem(ValidationSection.SOURCES, SessionValidate_SourceTable, SessionValidate_SourceTable_UniqueCheck, Tables.sourceList, sourceGridView),
                new SessionVerifyItem(ValidationSection.DESTINATION_DEFINITIONS, SessionValidate_DestinationTable, SessionValidate_DestinationTable_UniqueCheck, Tables.destList, destGridView),
                new SessionVerifyItem(ValidationSection.INPUT_DEFINITIONS, SessionValidate_InputDefinitionTable, SessionValidate_InputDefinitionTable_UniqueCheck, Tables.inputDefinitionList, inputDefnGridView),
                new SessionVerifyItem(ValidationSection.RESOURCE_ITEM_INPUTS, SessionValidate_ResourceIOTable, SessionValidate_ResourceIOTable_UniqueCheck, null, resIOGridView),
                new SessionVerifyItem(ValidationSection.RESOURCE_ITEM_OUTPUTS, SessionValidate_ResourceIOTable, SessionValidate_ResourceIOTable_UniqueCheck, null, resIOGridView),
                new SessionVerifyItem(ValidationSection.GPI_INPUT_DEFINITIONS, SessionValidate_GPIInputDefinitionTable, SessionValidate_GPIInputDefinitionTable_UniqueCheck, null, GPIInputDefinitionGridView),
                new SessionVerifyItem(ValidationSection.GPI_OUTPUTS, SessionValidate_GPIOutputTable, SessionValidate_GPIOutputTable_UniqueCheck, null, GPIOutGridView),
                new SessionVerifyItem(ValidationSection.CONTROL_PANELS, SessionValidate_GPIOutputTable, SessionValidate_GPIOutputTable_UniqueCheck, null, GPIOutGridView),
                new SessionVerifyItem(ValidationSection.TALLY_AREAS_LIST, null, SessionValidate_TallyAreasListTable_UniqueCheck, Tables.legacyTallyAreaList, tallyAreasListGridView),
                new SessionVerifyItem(ValidationSection.TALLY_AREA, SessionValidate_TallyAreaEntryTable, SessionValidate_TallyAreaEntryTable_UniqueCheck, null, tallyAreaGridView),
                new SessionVerifyItem(ValidationSection.MONITOR_WALL, SessionValidate_MonitorWallTable, SessionValidate_MonitorWallTable_UniqueCheck, Tables.monitorWallList, monitorWallGridView),
                new SessionVerifyItem(ValidationSection.RCP_LAYOUT, SessionValidate_RCPLayoutsTable, SessionValidate_RCPLayoutsTable_UniqueCheck, Tables.RCPLayoutList, monitorWallGridView),
                new SessionVerifyItem(ValidationSection.RCP_MACROS, SessionValidate_RCPMacroDefinitionTable, SessionValidate_RCPMacroDefinitionTable_UniqueCheck, null, macroEditorGridView),
                new SessionVerifyItem(ValidationSection.TALLY_MAP_INPUTS, null, SessionValidate_TallyMapInputTable_UniqueCheck, null, tallyMapInputsGridView),
                new SessionVerifyItem(ValidationSection.CONTROL_EXPRESSIONS, SessionValidate_StatusDeviceControlExpressionsTable, SessionValidate_StatusDeviceControlExpressionsTable_UniqueCheck, Tables.umdControlExpList.GetUnfilteredList(), deviceExpGridView),
                new SessionVerifyItem(ValidationSection.CONTROL_EXPRESSIONS, SessionValidate_StatusDeviceControlExpressionsTable, SessionValidate_StatusDeviceControlExpressionsTable_UniqueCheck, Tables.gpiControlExpList.GetUnfilteredList(), deviceExpGridView),
                new SessionVerifyItem(ValidationSection.CONTROL_EXPRESSIONS, SessionValidate_StatusDeviceControlExpressionsTable, SessionValidate_StatusDeviceControlExpressionsTable_UniqueCheck, Tables.LEDControlExpList.GetUnfilteredList(), deviceExpGridView),
                new SessionVerifyItem(ValidationSection.OUTPUT_CONTROL_EXPRESSIONS, SessionValidate_OutputControlExpressionsTable, SessionValidate_OutputControlExpressionsTable_UniqueCheck, Tables.outputControlExpList.GetUnfilteredList(), outCtrlGridView),
                new SessionVerifyItem(ValidationSection.GLOBAL_EXPRESSIONS, SessionValidate_GlobalExpressionsTable, SessionValidate_GlobalExpressionsTable_UniqueCheck, null, globExpGridView),
            };

            // Items run in array order, and the loop stops after the first item that leaves errors
            // in the result.
            for (int k = 0; k < items.Length && result.IsValid; k++)
            {
                item = items[k];
                // Integer division gives the percentage of items done. With the 33 items above,
                // item 0 reports 1 * 100 / 33 = 3 and the last item reports 100.
                progress = (k + 1) * 100 / items.Length;

                // Switched off for the duration of one item's checks and switched back on after
                // them, so that grid view skips its own cell validation while the rows are
                // checked.
                item.gridView.CellContentValidate = false; //turn off design-time validation
                // Tells the validation form which section is being checked before the checks
                // start.
                mainForm.sessionValidationForm.SetValidationSection(item.validationSection);
            	// GPI outputs have one table per GPI output unit, so each unit with an interface
            	// unit is checked in turn.
            	if (item.validationSection == ValidationSection.GPI_OUTPUTS)
                {
                    foreach (GPIOutputUnit gpi in Tables.gpiOutList)
                    {
                        if (gpi != null && gpi.InterfaceUnit != null)
                        {
                            // item.table and TableParams are set before the checks, so a failure
                            // leaves them naming this unit's table for the error report and for
                            // navigation.
                            item.table = gpi.GPIOutput;
                            result.TableParams = gpi.InterfaceUnit.Name;
                            for (int j = 0; j < gpi.GPIOutput.Count; j++)
                            {
                                // Called before each row check with the row index; its out value
                                // is discarded.
                                InitializePassiveValidation(item.gridView, j, out bool ignored);
                                result.AppendListOfErrors(item.verifyRowFunction(gpi.GPIOutput, j).GetErrorList());
                            }
                            result.AppendListOfErrors(item.verifyFullTableFunction(gpi.GPIOutput).GetErrorList());
                            // Stops at the first unit with errors, leaving item.table on that
                            // unit's table.
                            if (!result.IsValid)
                                break;
                        }
                    }
                }
                else if (item.validationSection == ValidationSection.CONTROL_PANELS)
                {
                    // Control panels are handled like GPI outputs, one LED table per panel that
                    // has a control panel, using this item's check functions.
                    foreach (CPanel cPanel in Tables.controlPanelList)
                    {
                        if (cPanel != null && cPanel.ControlPanel != null)
                        {
                            item.table = cPanel.PanelLEDs;
                            result.TableParams = cPanel.ControlPanel.Name;
                            for (int j = 0; j < cPanel.PanelLEDs.Count; j++)
                            {
                                InitializePassiveValidation(item.gridView, j, out bool ignored);
                                result.AppendListOfErrors(item.verifyRowFunction(cPanel.PanelLEDs, j).GetErrorList());
                            }
                            result.AppendListOfErrors(item.verifyFullTableFunction(cPanel.PanelLEDs).GetErrorList());
                            if (!result.IsValid)
                                break;
                        }
                    }
            	}
            	else if (item.validationSection == ValidationSection.TALLY_AREA)
            	{
            		// Tally areas are spread over two lists, legacy and multi-CR, and both are
            		// checked with the same entry checks.
            		BindingList<TallyArea>[] talList = { Tables.legacyTallyAreaList, Tables.multiCRTallyAreaList };
            		foreach(BindingList<TallyArea> tal in talList)
                    {
                        // The inner break only leaves the tally area loop, so this check ends the
                        // walk over the lists.
                        if (!result.IsValid)
                            break;
                        item.table = tal;
                        foreach (TallyArea tallyArea in tal)
                        {
                            // Each tally area's name becomes TableParams, and its entry table is
                            // checked row by row and then as a whole.
                            result.TableParams = tallyArea.Name;
                            for (int j = 0; j < tallyArea._entryTable.Count; j++)
                            {
                                InitializePassiveValidation(item.gridView, j, out bool ignored);
                                result.AppendListOfErrors(item.verifyRowFunction(tallyArea._entryTable, j).GetErrorList());
                            }
                            result.AppendListOfErrors(item.verifyFullTableFunction(tallyArea._entryTable).GetErrorList());
                            if (!result.IsValid)
                                break;
                        }
                    }
                }
                else if (item.validationSection == ValidationSection.GPI_INPUT_DEFINITIONS)
	            {
            		// GPI input definitions live on each parallel interface device of the 4211,
            		// 4212 and RCP lists, and each device's table is checked in turn.
            		IList[] interfaceList = { Tables.interfaceDevice4211List, Tables.interfaceDevice4212List, Tables.interfaceDeviceRCPList };
            		foreach(var interfaceItemList in interfaceList)
                    {
                        if (!result.IsValid)
                            break;
                        foreach (object interfaceItem in interfaceItemList)
                        {
                            // Every element of these lists is cast to ParallelInterfaceDevice.
                            ParallelInterfaceDevice curDevice = (ParallelInterfaceDevice)interfaceItem;
                            item.table = curDevice.GPIInputDefTable;
                            result.TableParams = curDevice.Name;

                            for (int j = 0; j < curDevice.GPIInputDefTable.Count; j++)
                            {
                                InitializePassiveValidation(item.gridView, j, out bool ignored);
                                result.AppendListOfErrors(item.verifyRowFunction(curDevice.GPIInputDefTable, j).GetErrorList());
                            }
                            result.AppendListOfErrors(item.verifyFullTableFunction(curDevice.GPIInputDefTable).GetErrorList());
                            if (!result.IsValid)
                                break;
                        }
                    }
	            }
            	else if(item.validationSection == ValidationSection.RESOURCE_ITEM_INPUTS)
            	{
            		// Resource item inputs are kept per switcher/router device and, when the
            		// device has levels, per level.
            		foreach (TopologyObject curDevice in Tables.switcherRouterDeviceList)
            		{
                        // The break inside the level loop only leaves that loop, so this check
                        // stops the walk over the devices.
                        if (!result.IsValid)
                            break;
                        if (curDevice.Levels.Count > 0)
                        {
                            foreach (string sl in curDevice.Levels.GetLevels())
                            {
                                item.table = curDevice[sl]._resourceItemInList;
                                // For a device with levels, the level is added in brackets after
                                // the device name. For example, device SW1 with level A is passed
                                // as SW1[A].
                                result.TableParams = NodeName.Generate("Hardware", "ResourceItemIn", curDevice.Name + "[" + sl + "]");
                                for (int j = 0; j < curDevice[sl]._resourceItemInList.Count; j++)
                                {
                                    InitializePassiveValidation(item.gridView, j, out bool ignored);
                                    result.AppendListOfErrors(item.verifyRowFunction(curDevice[sl]._resourceItemInList, j).GetErrorList());
                                }
                                result.AppendListOfErrors(item.verifyFullTableFunction(curDevice[sl]._resourceItemInList).GetErrorList());
                                if (!result.IsValid)
                                    break;
                            }
                        }
                        else
                        {
                            // A device without levels is indexed with null. Its rows are checked
                            // here without the InitializePassiveValidation call that the other
                            // branches make.
                            item.table = curDevice[null]._resourceItemInList;
                            result.TableParams = NodeName.Generate("Hardware", "ResourceItemIn", curDevice.Name);
                            for (int j = 0; j < curDevice[null]._resourceItemInList.Count; j++)
                                result.AppendListOfErrors(item.verifyRowFunction(curDevice[null]._resourceItemInList, j).GetErrorList());
                            result.AppendListOfErrors(item.verifyFullTableFunction(curDevice[null]._resourceItemInList).GetErrorList());
                            if (!result.IsValid)
                                break;
                        }
            		}
            	}
            	else if(item.validationSection == ValidationSection.RESOURCE_ITEM_OUTPUTS)
            	{
            		// Resource item outputs are handled in the same way as the inputs above, using
            		// the output lists.
            		foreach (TopologyObject curDevice in Tables.switcherRouterDeviceList)
                    {
                        if (!result.IsValid)
                            break;
                        if (curDevice.Levels.Count > 0)
                        {
                            foreach (string sl in curDevice.Levels.GetLevels())
                            {
                                item.table = curDevice[sl]._resourceItemOutList;
                                result.TableParams = NodeName.Generate("Hardware", "ResourceItemOut", curDevice.Name + "[" + sl + "]");
                                for (int j = 0; j < curDevice[sl]._resourceItemOutList.Count; j++)
                                {
                                    InitializePassiveValidation(item.gridView, j, out bool ignored);
                                    result.AppendListOfErrors(item.verifyRowFunction(curDevice[sl]._resourceItemOutList, j).GetErrorList());
                                }
                                result.AppendListOfErrors(item.verifyFullTableFunction(curDevice[sl]._resourceItemOutList).GetErrorList());
                                if (!result.IsValid)
                                    break;
                            }
                        }
                        else
                        {
                            item.table = curDevice[null]._resourceItemOutList;
                            result.TableParams = NodeName.Generate("Hardware", "ResourceItemOut", curDevice.Name);
                            for (int j = 0; j < curDevice[null]._resourceItemOutList.Count; j++)
                                result.AppendListOfErrors(item.verifyRowFunction(curDevice[null]._resourceItemOutList, j).GetErrorList());
                            result.AppendListOfErrors(item.verifyFullTableFunction(curDevice[null]._resourceItemOutList).GetErrorList());
                            if (!result.IsValid)
                                break;
                        }
                    }
            	}
            	else if (item.validationSection == ValidationSection.GLOBAL_EXPRESSIONS)
            	{
            		foreach (ExtendedGlobalTable table in Tables.extendedGlobalExpList)
            		{
            			// Each extended global expression table is checked through its unfiltered
            			// list, which is fetched again for each check.
            			item.table = table.globalExpressionTableEntries.GetUnfilteredList();
            			result.TableParams = table.Name;
            			for (int j = 0; j < table.globalExpressionTableEntries.GetUnfilteredList().Count; j++)
            			{
            				InitializePassiveValidation(item.gridView, j, out bool ignored);
            				result.AppendListOfErrors(item.verifyRowFunction(table.globalExpressionTableEntries.GetUnfilteredList(), j).GetErrorList());
            			}
            			result.AppendListOfErrors(item.verifyFullTableFunction(table.globalExpressionTableEntries.GetUnfilteredList()).GetErrorList());
            			if (!result.IsValid)
                            break;
            		}
            	}
            	else if(item.validationSection == ValidationSection.RCP_MACROS)
            	{
            		// Each RCP button group's assigned macro list is fetched for each use and
            		// checked as that group's table.
            		foreach(RCPButtonGroup group in Tables.RCPButtonGroupList)
            		{
            			item.table = group.GetAssignedMacroList();
            			result.TableParams = group.Name;
            			for(int j = 0; j < group.GetAssignedMacroList().Count; j++)
            			{
            				InitializePassiveValidation(item.gridView, j, out bool ignored);
            				result.AppendListOfErrors(item.verifyRowFunction(group.GetAssignedMacroList(), j).GetErrorList());
            			}
            			result.AppendListOfErrors(item.verifyFullTableFunction(group.GetAssignedMacroList()).GetErrorList());
                        if (!result.IsValid)
                            break;
            		}
            	}
            	else if(item.validationSection == ValidationSection.TALLY_MAP_INPUTS)
            	{
            		// Tally map inputs have no row check, so only the whole-table check runs on
            		// each non-null map's inputs.
            		foreach(TallyMap map in Tables.tallyMapList)
            		{
            			if(map != null)
            			{
                            item.table = map.GetTallyMapInputs();
                            result.TableParams = map.Name;
                            result.AppendListOfErrors(item.verifyFullTableFunction(item.table).GetErrorList());
                            if (!result.IsValid)
                                break;
            			}
            		}
            	}
            	else
            	{
            		// Every remaining section checks the item's own list. The TALLY_AREAS_LIST
            		// item has no row check and gets only the whole-table check.
            		if(item.table != null)
            		{
            			if(item.verifyRowFunction != null)
            			{
            				for(int j = 0; j < item.table.Count; j++)
            				{
            					InitializePassiveValidation(item.gridView, j, out bool ignored);
            					result.AppendListOfErrors(item.verifyRowFunction(item.table, j).GetErrorList());
				            }
						}
                        if (item.verifyFullTableFunction != null)
                            result.AppendListOfErrors(item.verifyFullTableFunction(item.table).GetErrorList());
					}
				}
                // Sends the progress only when the value has changed. Equal values can occur only
                // when there are more than 100 items.
                if (progress != lastProgress)
                {
                    lastProgress = progress;
                    mainForm.sessionValidationForm.SetProgress(progress);
                }
                // Switches that grid view's cell validation back on once this item is finished,
                // whether or not errors were found.
                item.gridView.CellContentValidate = true; //turn design-time validation back on
            }
            
            // After an early stop, item and item.table still refer to the section and table that
            // failed, so they become the result's grid view and data source for
            // SessionValidationNavigate.
            if (!result.IsValid)
            {
                result.GridView = item.gridView;
                result.DataSource = item.table;
                // The form is left open, showing the error grid and a details button.
                mainForm.sessionValidationForm.SetAlternateText("Validation errors were found >>>");
                mainForm.sessionValidationForm.PopulateErrorGrid(result);
                mainForm.sessionValidationForm.ShowDetailsButton(true);
            }
            else
            {
                // When there are no errors, the form is closed and the field is cleared, so a
                // later run waits for a new form.
                mainForm.sessionValidationForm.CrossThreadSafeClose();
                mainForm.sessionValidationForm = null;
            }
        }

        private void customizeInterfaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the custom interface dialog modally; no result from it is read here.
            frmCustomInterface frmConfigure = new frmCustomInterface();
            frmConfigure.ShowDialog();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copies the current grid selection to the clipboard.
            CopySelectionToClipboard();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Pastes the clipboard contents into the current grid selection.
            PasteSelectionFromClipboard();
        }

        /// <summary>
        /// Applies the same UpdateTree state to every grid view in gridViewList.
        /// </summary>
        private void SetUpdateTreeForAllTables(bool state)
        {
            foreach (var gv in gridViewList)
                gv.UpdateTree = state;
        }
    }
}
