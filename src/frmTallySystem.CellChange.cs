using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Cell-change logic: after a row's values change (and for every row when a table opens or a
    /// session has loaded) these set which of the row's cells can be edited, from the row's own
    /// values. Sending to the TSIs and validation are left to the callers (the grid runs the
    /// passive validation right after).
    /// </summary>
    partial class frmTallySystem
    {
        /// <summary>
        /// Unlocks a cell, or locks it with the grid's disabled look. Cells of a read-only column,
        /// and cells already in the wanted state, are left alone (so other cell styling stays).
        /// </summary>
        private static void SetCellEditable(DynamicTableGridView gv, DataGridViewCell cell, bool editable)
        {
            if (cell.OwningColumn.ReadOnly || cell.ReadOnly == !editable)
                return;
            if (editable)
            {
                cell.ReadOnly = false;
                cell.Style.BackColor = Color.Empty;
                cell.Style.ForeColor = Color.Empty;
            }
            else
                gv.DisableCell(cell);
        }

        /// <summary>
        /// The grid locks the rows of read-only entries; their cells also get the disabled look.
        /// Returns the row when its entry can be edited, else null (also for an index that is not
        /// a row of the grid).
        /// </summary>
        private static DataGridViewRow EditableRow(DynamicTableGridView gv, object rowEntry, int row)
        {
            if (row < 0 || row >= gv.RowCount)
                return null;
            DataGridViewRow gridRow = gv.Rows[row];
            if (!((ITableEntry)rowEntry).ReadOnly)
                return gridRow;
            foreach (DataGridViewCell cell in gridRow.Cells)
                gv.DisableCell(cell);
            return null;
        }

        /// <summary>
        /// A port row gets the columns of its port type: the router level for routers, the VIP
        /// group for UMD ports, the port type, parallel port and address block for GPI ports. The
        /// overview of all ports stays locked.
        /// </summary>
        private void portDeviceGridView_CellChangeLogic(object rowEntry, int row)
        {
            PortDevice pd = rowEntry as PortDevice;
            if (pd == null || portDeviceGridView.DataSource == PortDeviceList.allPortDeviceList)
                return;
            DataGridViewRow gridRow = EditableRow(portDeviceGridView, pd, row);
            if (gridRow == null)
                return;

            bool gpi = IsParallelPortType(pd.Type);
            // A new row of the GPI ports table has no type yet: its type cell stays open to choose one.
            SetCellEditable(portDeviceGridView, gridRow.Cells[PortTypeColumn.Index],
                gpi || (pd.Type == PortDeviceType.NONE && portDeviceGridView.DataSource == PortDeviceList.gpiPortDeviceList));
            SetCellEditable(portDeviceGridView, gridRow.Cells[RouterLevelColumn.Index], pd.Type == PortDeviceType.ROUTER);
            SetCellEditable(portDeviceGridView, gridRow.Cells[UMDGroupNameColumn.Index], pd.Type == PortDeviceType.UMD);
            // The primary IP column only shows the address (PrimaryIPOctets has no setter); the
            // configuration panel edits it.
            SetCellEditable(portDeviceGridView, gridRow.Cells[UMDPrimaryIPColumn.Index], false);
            SetCellEditable(portDeviceGridView, gridRow.Cells[ParallelPortColumn.Index], gpi);
            SetCellEditable(portDeviceGridView, gridRow.Cells[ParallelAddressColumn.Index], gpi);
        }

        private void sourceGridView_CellChangeLogic(object rowEntry, int row)
        {
            EditableRow(sourceGridView, rowEntry, row);
        }

        /// <summary>
        /// The output IO is picked within a device, so it opens once a device is chosen.
        /// </summary>
        private void destGridView_CellChangeLogic(object rowEntry, int row)
        {
            Destination dst = (Destination)rowEntry;
            DataGridViewRow gridRow = EditableRow(destGridView, dst, row);
            if (gridRow != null)
                SetCellEditable(destGridView, gridRow.Cells[DestDeviceOutputIOColumn.Index], !string.IsNullOrEmpty(dst.AvailableDeviceName));
        }

        /// <summary>
        /// The section list follows the display port's device (1 to MaxSections); the current
        /// section stays in the list even when out of range, so the grid shows it and validation
        /// reports it. The tally area opens only when the style's expression uses one.
        /// </summary>
        private void UMDGridView_CellChangeLogic(object rowEntry, int row)
        {
            UMDDevice umd = (UMDDevice)rowEntry;
            DataGridViewRow gridRow = EditableRow(UMDGridView, umd, row);
            if (gridRow == null)
                return;

            DataGridViewComboBoxCell sectionCell = gridRow.Cells[UMDSectionColumn.Index] as DataGridViewComboBoxCell;
            StatusDeviceTemplate.StatusDeviceInfo info = (umd.Port != null) ? umd.Port.GetStatusDeviceInfo() : null;
            if (sectionCell != null && info != null)
            {
                sectionCell.Items.Clear();
                for (int s = 1; s <= info.MaxSections; s++)
                    sectionCell.Items.Add(s.ToString());
                if (!sectionCell.Items.Contains(umd.SectionString))
                    sectionCell.Items.Add(umd.SectionString);
            }

            SetCellEditable(UMDGridView, gridRow.Cells[UMDTallyAreaColumn.Index], umd.GetExpressionLevelParameters().HasTallyAreaCommand());
        }

        private void GPIOutGridView_CellChangeLogic(object rowEntry, int row)
        {
            StatusIndicatorOutputs output = (StatusIndicatorOutputs)rowEntry;
            DataGridViewRow gridRow = EditableRow(GPIOutGridView, output, row);
            if (gridRow != null)
                SetCellEditable(GPIOutGridView, gridRow.Cells[GPIOutTallyAreaColumn.Index], output.GetExpressionLevelParameters().HasTallyAreaCommand());
        }

        private void resIOGridView_CellChangeLogic(object rowEntry, int row)
        {
            EditableRow(resIOGridView, rowEntry, row);
        }

        /// <summary>
        /// The RCP button name (SecondaryDescription) applies to LED expressions only.
        /// </summary>
        private void DeviceExpGridView_CellChangeLogic(object rowEntry, int row)
        {
            DataGridViewRow gridRow = EditableRow(deviceExpGridView, rowEntry, row);
            if (gridRow != null)
                SetCellEditable(deviceExpGridView, gridRow.Cells[deviceExpRCPButtonNameColumn.Index], rowEntry is LEDControlExpression);
        }

        private void OutputCtrlGridView_CellChangeLogic(object rowEntry, int row)
        {
            EditableRow(outCtrlGridView, rowEntry, row);
        }

        private void GlobalExpGridView_CellChangeLogic(object rowEntry, int row)
        {
            EditableRow(globExpGridView, rowEntry, row);
        }
    }
}
