using System.Collections;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Passive (design-time) validation: the grids call these for the row being edited (they are
    /// registered with SetRowOperationCallbackFunctions) and NavigateToTable calls them for every
    /// row. Each runs the table's session checks on the grid's bound list, keeps the errors that
    /// concern the row, shows them as the row's cell error texts and returns them; callers send a
    /// row to the TSIs only when the result is valid.
    /// </summary>
    partial class frmTallySystem
    {
        /// <summary>
        /// Turns design-time validation on or off in every grid, for example while a session
        /// loads. Safe to call from any thread.
        /// </summary>
        public void SetCellContentValidation(bool on)
        {
            if (!InvokeRequired)
            {
                foreach (DynamicTableGridView gv in gridViewList)
                    gv.CellContentValidate = on;
            }
            else
                Invoke(new MethodInvoker(() => SetCellContentValidation(on)));
        }

        /// <summary>
        /// Tells whether row is a row of the grid's bound list (the new-row placeholder is not)
        /// and, while design-time validation is on, clears the error texts the checks put on the
        /// row. With validation off (a session validation runs, on its own thread) the grid is not
        /// touched.
        /// </summary>
        private void InitializePassiveValidation(DynamicTableGridView gv, int row, out bool rowValid)
        {
            IList table = gv.DataSource as IList;
            rowValid = table != null && row >= 0 && row < table.Count;
            if (rowValid && gv.CellContentValidate && row < gv.RowCount)
            {
                DataGridViewRow gridRow = gv.Rows[row];
                gridRow.ErrorText = "";
                // Dynamic cells keep the IO check the grid itself puts on them.
                foreach (DataGridViewCell cell in gridRow.Cells)
                    if (!gv.dynamicColumnList.Exists(c => c.ColumnIndex == cell.ColumnIndex))
                        cell.ErrorText = "";
            }
        }

        /// <summary>
        /// The common body of the passive validations: row checks on the row, the unique check
        /// over the list with only this row's errors kept, then the errors shown on the row (a
        /// column of -1 marks the whole row).
        /// </summary>
        private ValidationResult RunPassiveValidation(object sender, int row, SessionVerifyFullTable uniqueCheck, params SessionVerifyRow[] rowChecks)
        {
            ValidationResult result = new ValidationResult();
            DynamicTableGridView gv = sender as DynamicTableGridView;
            if (gv == null || !gv.CellContentValidate)
                return result;

            InitializePassiveValidation(gv, row, out bool rowValid);
            if (!rowValid)
                return result;

            IList table = (IList)gv.DataSource;
            result.GridView = gv;
            result.DataSource = table;
            foreach (SessionVerifyRow check in rowChecks)
                result.AppendListOfErrors(check(table, row).GetErrorList());
            if (uniqueCheck != null)
                foreach (ValidationResult.ErrorEntry e in uniqueCheck(table).GetErrorList())
                    if (e._errRowIdx == row)
                        result.AddError(e._errPage, e._errColIdx, e._errRowIdx, e._displayedErrColIdx, e._reason);

            if (row < gv.RowCount)
            {
                DataGridViewRow gridRow = gv.Rows[row];
                foreach (ValidationResult.ErrorEntry e in result.GetErrorList())
                {
                    if (e._errColIdx >= 0 && e._errColIdx < gridRow.Cells.Count)
                        gridRow.Cells[e._errColIdx].ErrorText = JoinErrorText(gridRow.Cells[e._errColIdx].ErrorText, e._reason);
                    else
                        gridRow.ErrorText = JoinErrorText(gridRow.ErrorText, e._reason);
                }
            }
            return result;
        }

        private static string JoinErrorText(string current, string reason)
        {
            return string.IsNullOrEmpty(current) ? reason : current + "\r\n" + reason;
        }

        private ValidationResult portDeviceGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_PortDeviceTable_UniqueCheck, SessionValidate_PortDeviceTable, SessionValidate_PortConfigPanel);
        }

        private ValidationResult sourceGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_SourceTable_UniqueCheck, SessionValidate_SourceTable);
        }

        private ValidationResult destGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_DestinationTable_UniqueCheck, SessionValidate_DestinationTable);
        }

        private ValidationResult UMDGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_UMDDeviceTable_UniqueCheck, SessionValidate_UMDDeviceTable);
        }

        private ValidationResult GPIOutGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_GPIOutputTable_UniqueCheck, SessionValidate_GPIOutputTable);
        }

        private ValidationResult InputDefnGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_InputDefinitionTable_UniqueCheck, SessionValidate_InputDefinitionTable);
        }

        private ValidationResult DeviceExpGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_StatusDeviceControlExpressionsTable_UniqueCheck, SessionValidate_StatusDeviceControlExpressionsTable);
        }

        private ValidationResult OutputCtrlExpGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_OutputControlExpressionsTable_UniqueCheck, SessionValidate_OutputControlExpressionsTable);
        }

        private ValidationResult GlobalExpGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_GlobalExpressionsTable_UniqueCheck, SessionValidate_GlobalExpressionsTable);
        }

        private ValidationResult TSIGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_TSISystemsTable_UniqueCheck, SessionValidate_TSISystemsTable);
        }

        private ValidationResult signalGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_InterconnectTable_UniqueCheck, SessionValidate_InterconnectTable);
        }

        private ValidationResult ParallelDeviceGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_ParallelInterfaceTable_UniqueCheck, SessionValidate_ParallelInterfaceTable);
        }

        /// <summary>
        /// The grid lists monitor walls, RCP layouts or tally maps; tally maps take the monitor
        /// wall (name) checks.
        /// </summary>
        private ValidationResult MonitorWallGridView_PassiveValidation(object sender, int row)
        {
            if (((DataGridView)sender).DataSource == Tables.RCPLayoutList)
                return RunPassiveValidation(sender, row, SessionValidate_RCPLayoutsTable_UniqueCheck, SessionValidate_RCPLayoutsTable);
            return RunPassiveValidation(sender, row, SessionValidate_MonitorWallTable_UniqueCheck, SessionValidate_MonitorWallTable);
        }

        private ValidationResult GPIInputDefnGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_GPIInputDefinitionTable_UniqueCheck, SessionValidate_GPIInputDefinitionTable);
        }

        private ValidationResult RCPMacroDefnGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_RCPMacroDefinitionTable_UniqueCheck, SessionValidate_RCPMacroDefinitionTable);
        }

        /// <summary>
        /// Button groups have no session check of their own; their names follow the same rules.
        /// </summary>
        private ValidationResult RCPButtonGroupsGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row,
                t => CheckUniqueKey(t, RCPButtonGroupsGridView, RCPButtonGroupsGridView.PrimaryColumnIndex, EntryName, "button group name"),
                (t, r) =>
                {
                    ValidationResult val_result = new ValidationResult();
                    CheckEntryName(val_result, RCPButtonGroupsGridView, RCPButtonGroupsGridView.PrimaryColumnIndex, r, EntryName(t[r]), "button group");
                    return val_result;
                });
        }

        private ValidationResult TallyMapInputsGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_TallyMapInputTable_UniqueCheck);
        }

        private ValidationResult TallyAreasListGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_TallyAreasListTable_UniqueCheck);
        }

        private ValidationResult TallyAreaEntryGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_TallyAreaEntryTable_UniqueCheck, SessionValidate_TallyAreaEntryTable);
        }

        private ValidationResult ResourceIOGridView_PassiveValidation(object sender, int row)
        {
            return RunPassiveValidation(sender, row, SessionValidate_ResourceIOTable_UniqueCheck, SessionValidate_ResourceIOTable);
        }
    }
}
