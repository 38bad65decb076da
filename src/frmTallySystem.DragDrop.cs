/*
 * Handles drops of dragged tree nodes onto the form's grids. Each grid handler hit-tests the mouse
 * position, takes the List<TreeNode> from the drop's first data format, checks that the hit cell
 * or bound row is writable and, for most grids, that the dragged nodes suit the column. It then
 * either writes node names into fixed columns, or turns the nodes through BuildDragDropRequest and
 * GenerateTargetObject into referenced objects that are placed in dynamic columns or bound as
 * style parameters. Drops of several objects onto a style column are parked in the dragDropNodes
 * field while dropTargetMenu is shown, and its menu items later call AssignDroppedObjects, which
 * reads that field back. Several handlers then run the grid's passive validation and mark the
 * session modified.
 */
using System;
using System.IO.Ports;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Renci.SshNet;
using Renci.SshNet.Sftp;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// Writes the names of dragged router-input nodes into DeviceInput of consecutive input
        /// definitions starting at rowIndex. When it reaches the grid's new-row placeholder it
        /// appends rows to the bound list. Nodes of any other source are skipped without taking a
        /// row: nodes [input A, output B, input C] dropped on row 3 fill rows 3 and 4 with A and C.
        /// The caller validates only the first node, so this per-node source test is what keeps the
        /// other nodes out.
        /// </summary>
        private void DragDrop_IOSpecToInputDefn(int rowIndex, DragEventArgs e)
        {
            // The dragged data is read from the first format the data object reports, and the cast
            // below relies on it holding a List<TreeNode>.
            string[] formats = e.Data.GetFormats();
            if (e.Data.GetDataPresent(formats[0], false))
            {
                List<TreeNode> nodeList = (List<TreeNode>)e.Data.GetData(formats[0]);
                int row = rowIndex;

                for (int i = 0; i < nodeList.Count; i++)
                {
                    NodeName.NodeNameStruct ns = NodeName.Read(nodeList[i].Name);
                    if (ns.source == NodeName.nodeType.ResourceItemIn.ToString())
                    {
                        // The placeholder row has no list item behind it, so one must be added
                        // through the bound IBindingList before Tables.inputDefinitionList[row]
                        // can be indexed. Once an append happens, every later accepted node lands
                        // on the new placeholder and appends again, so long drops grow the table.
                        if (inputDefnGridView.Rows[row].IsNewRow)
                        {
                            if (row > 0)
                            {
                                // The current cell is moved off the placeholder to the previous
                                // row before AddNew, then to row + 1, which is where the
                                // placeholder sits after the list has grown by one.
                                inputDefnGridView.CurrentCell = inputDefnGridView[0, row - 1];
                                IBindingList dGrid2 = (IBindingList)inputDefnGridView.DataSource;
                                dGrid2.AddNew();
                                inputDefnGridView.CurrentCell = inputDefnGridView[0, row + 1];
                            }
                            else
                            {
                                // On row 0 there is no row above to move to, so the current cell
                                // is cleared instead before the add.
                                inputDefnGridView.CurrentCell = null;
                                IBindingList dGrid2 = (IBindingList)inputDefnGridView.DataSource;
                                dGrid2.AddNew();
                            }
                        }

                        // The grid row index is used directly as the list index, so the grid's row
                        // order must match Tables.inputDefinitionList.
                        InputDefinition d = Tables.inputDefinitionList[row];
                        d.DeviceInput = ns.destNodeName;
                        // Only accepted inputs move to the next row, so they land on consecutive
                        // rows starting at the drop row.
                        ++row;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same scheme as DragDrop_IOSpecToInputDefn, applied to destGridView.
        /// Router-output nodes set DeviceOutput of Tables.destList entries from rowIndex on, one
        /// row per accepted node. When the placeholder row is reached, rows are appended through
        /// the bound IBindingList.
        /// </summary>
        private void DragDrop_IOSpecToDestinationOutput(int rowIndex, DragEventArgs e)
        {
            string[] formats = e.Data.GetFormats();

            if (e.Data.GetDataPresent(formats[0], false))
            {
                List<TreeNode> nodeList = (List<TreeNode>)e.Data.GetData(formats[0]);
                int row = rowIndex;

                for (int i = 0; i < nodeList.Count; i++)
                {
                    NodeName.NodeNameStruct ns = NodeName.Read(nodeList[i].Name);
                    if (ns.source == NodeName.nodeType.ResourceItemOut.ToString())
                    {
                        // Hitting the placeholder row means Tables.destList has no entry at this
                        // index yet, so AddNew creates one. During the add, the current cell is
                        // parked on the previous row, or cleared on row 0. Afterwards it moves to
                        // row + 1, the placeholder's new position.
                        if (destGridView.Rows[row].IsNewRow)
                        {
                            if (row > 0)
                            {
                                destGridView.CurrentCell = destGridView[0, row - 1];
                                IBindingList dGrid2 = (IBindingList)destGridView.DataSource;
                                dGrid2.AddNew();
                                destGridView.CurrentCell = destGridView[0, row + 1];
                            }
                            else
                            {
                                destGridView.CurrentCell = null;
                                IBindingList dGrid2 = (IBindingList)destGridView.DataSource;
                                dGrid2.AddNew();
                            }
                        }

                        // The grid row is used as the list index, as for input definitions, so
                        // grid and list order must agree.
                        Destination d = Tables.destList[row];
                        d.DeviceOutput = ns.destNodeName;
                        // Only accepted outputs move to the next row; other nodes do not use up one.
                        ++row;
                    }
                }
            }
        }

        /// <summary>
        /// Places each object of ddObject into the dynamic column columnIndex, one grid row per
        /// object starting at rowIndex. With Shift held, the drop column itself receives the value.
        /// Without Shift, the column is chosen from the object when matchTargetDevice is set, or
        /// from the drop column's target otherwise. The signal and source grids pass true and the
        /// tally area grid passes false.
        /// </summary>
        private void DragDrop_ObjectToDynamicColumn(DynamicTableGridView tgv, int rowIndex, int columnIndex, DragDropObject ddObject, bool matchTargetDevice)
        {
            // These are filled by reference through Utils.ReadSwitcherRouterName in the Shift
            // branch, and only switcherName is read afterwards.
            string switcherName = "";
            string resourceName = "";
            string levelName = "";
            int row = rowIndex;
            for (int c = 0; c < ddObject.ObjectCount; c++)
            {
                // columnIndex never changes inside the loop, so this test passes or fails for
                // every object alike. A drop on a fixed column writes nothing, though row still
                // advances.
                if (tgv.HasDynamicColumns() && !(columnIndex < tgv.DynamicColumnIndex))
                {
                    tgv.CurrentCell = tgv[columnIndex, row];
                    // As in the fixed-column helpers, a drop on the placeholder row first commits
                    // a new item through AddNew so the row exists before a cell is written. During
                    // the add the current cell is moved to the row above, or cleared on row 0, and
                    // it is moved back down after.
                    if (tgv.Rows[row].IsNewRow)
                    {
                        if (row > 0)
                        {
                            // CurrentCell was just set to (columnIndex, row), so this moves to the
                            // same column one row up.
                            tgv.CurrentCell = tgv[tgv.CurrentCell.ColumnIndex, tgv.CurrentCell.RowIndex - 1];
                            IBindingList dataTable = (IBindingList)tgv.DataSource;
                            dataTable.AddNew();
                            tgv.CurrentCell = tgv[tgv.CurrentCell.ColumnIndex, tgv.CurrentCell.RowIndex + 1];
                        }
                        else
                        {
                            tgv.CurrentCell = null;
                            IBindingList dataTable = (IBindingList)tgv.DataSource;
                            dataTable.AddNew();
                        }
                    }

                    // The dynamic column's info supplies its Target text. It is used both for the
                    // Shift device match and as the column key in AddDragDropObjectToDynamicTable.
                    DynamicColumnInfo dynInfo = tgv.FindDynamicColumnName(tgv.Columns[columnIndex].Name);

                    // Shift is read from the keyboard state at drop time through
                    // Control.ModifierKeys, not from the drag event.
                    if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        if (matchTargetDevice)
                        {
                            // The column's target is parsed to get its device name. An IOSpec
                            // object is written only when its ResourceDevice equals that name, so
                            // with Shift a mismatched input leaves its row untouched and objects
                            // that are not IOSpecs are ignored.
                            Utils.ReadSwitcherRouterName(dynInfo.Target, ref switcherName, ref resourceName, ref levelName);
                            if (ddObject.Reference[c].reference.GetType() == typeof(IOSpec))
                            {
                                IOSpec iospecReference = (IOSpec)(ddObject.Reference[c].reference);
                                if (switcherName == iospecReference.ResourceDevice)
                                {
                                    tgv[columnIndex, row].Value = iospecReference.IO;
                                }
                            }
                        }
                        else
                        {
                            // Without device matching, Shift writes the referenced object itself
                            // into the drop column.
                            tgv[columnIndex, row].Value = ddObject.Reference[c].reference;
                        }
                    }
                    else
                    {
                        // Without Shift and with device matching, only IOSpec and input definition
                        // objects are placed and other kinds are skipped. Without matching, any
                        // object goes to the column whose target equals the drop column's target.
                        if (matchTargetDevice)
                        {
                            // Router input or output IOSpecs pick their column from their own
                            // device and level, not from the drop column.
                            if (ddObject.Reference[c].type == DragDropObjectType.RESOURCE_IN_IOSPEC ||
                                ddObject.Reference[c].type == DragDropObjectType.RESOURCE_OUT_IOSPEC)
                            {
                                AddIOSpecToDynamicTable(tgv, row, (IOSpec)ddObject.Reference[c].reference);
                            }
                            else if (ddObject.Reference[c].type == DragDropObjectType.INPUT_DEVICE_DEFINITION)
                            {
                                // An input definition is turned into an IOSpec from its
                                // DeviceInput string, so it is placed the same way as a dragged
                                // router input.
                                InputDefinition inDefItem = (InputDefinition)ddObject.Reference[c].reference;
                                IOSpec iosItem = new IOSpec(inDefItem.DeviceInput);
                                AddIOSpecToDynamicTable(tgv, row, iosItem);
                            }
                        }
                        else
                            AddDragDropObjectToDynamicTable(tgv, dynInfo.Target, row, ddObject.Reference[c].reference);
                    }
                }
                // row advances for every object, placed or not, so object c always aims at
                // rowIndex + c. Three objects dropped on row 2 go to rows 2, 3 and 4.
                ++row;
            }
        }

        // Dynamic Column Functions
        /// <summary>
        /// This method calls the DynamicColumnInfo.AddDynamicColumn function.  The baseIndex used for the new dynamic column is 0 (i.e. the table never looks for an
        /// existing column subgroup to group togther.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string AddDynamicColumnToTable(GridType g, string columnName)
        {
            // GetGridView maps the GridType to its grid. Callers index tgv.Columns with the name
            // returned here, not with columnName.
            DynamicTableGridView tgv = GetGridView(g);
            return tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, columnName);
        }

        /// <summary>
        /// This method adds a new dynamic column with 'columnName' and 'baseIndex'
        /// </summary>
        /// <param name="g"></param>
        /// <param name="columnName"></param>
        /// <param name="baseIndex"></param>
        /// <returns></returns>
        public string AddDynamicColumnToTable(GridType g, string columnName, int baseIndex)
        {
            DynamicTableGridView tgv = GetGridView(g);
            // baseIndex puts the new column into an existing subgroup. Callers take it from the
            // DynamicColumnInfo of a column already in that subgroup.
            return tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, columnName, baseIndex);
        }

        /// <summary>
        /// The destination passed into this function SHOULD be unique; the only resolution to match duplicates upon
        /// a transfer into the actual table is at the device level (i.e. if two +INC destinations are available for transfer
        /// into the Tally Area table, the system will not know which destination to select; hence, only the first will be selected)
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rowIndex"></param>
		/// <param name="dest"></param>
		/// <param name="targetColumnID"></param>
        /// <returns></returns>
        public bool AddDestinationToDynamicColumn(GridType g, int rowIndex, Destination dest, string targetColumnID)
        {
            string newColName;

            DynamicTableGridView tgv = GetGridView(g);
            // Looks for a column already bound to targetColumnID. That column only supplies the
            // subgroup's BaseIndex: a new column is added in both branches, and the destination
            // goes into that new column.
            DynamicColumnInfo dInfo = tgv.FindDynamicColumnTarget(targetColumnID);

            if (dInfo == null)
            {
                // No target found - assign to new base;
                newColName = AddDynamicColumnToTable(g, targetColumnID);
            }
            else
            {
                newColName = AddDynamicColumnToTable(g, targetColumnID, dInfo.BaseIndex);
            }
            DataGridViewColumn dgvc = tgv.Columns[newColName];
            // The Destination object itself is stored in the cell at rowIndex of the new column,
            // and every path that returns gives true.
            tgv[dgvc.Index, rowIndex].Value = dest;

            return true;
        }

        /// <summary>
        /// The iospec passed into this function SHOULD match a column that is already within the dynamic table (if no column
        /// subgroup has room for the value, a new column is added to the subgroup)
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rowKey"></param>
        /// <param name="iospec"></param>
        /// <returns></returns>
        public bool AddSingleIOSpecToDynamicColumn(GridType g, string rowKey, string iospec)
        {
            string tableColumnName;
            string switcherName;
            string resourceName;
            string levelName;

            DynamicTableGridView tgv = GetGridView(g);

            NodeName.NodeNameStruct ns = new NodeName.NodeNameStruct();
            ns.destNodeName = iospec;

            switcherName = "";
            resourceName = "";
            levelName = "";

            // ReadSwitcherRouterName splits iospec into switcher, resource and level by reference.
            // When it reports failure, nothing is added and the method returns false.
            if (Utils.ReadSwitcherRouterName(iospec, ref switcherName, ref resourceName, ref levelName))
            {
                // The subgroup key is the switcher name, with the resource in brackets when there
                // is one. Switcher SW and resource R give "SW[R]"; an empty resource leaves just
                // "SW".
                if (resourceName != "") switcherName = switcherName + "[" + resourceName + "]";

                // The column name returned for this key is looked up to learn the subgroup's base
                // index. FindLargestChildIndexCol then gives the subgroup's last column, so
                // columns dInfo.ColumnIndex through largestChild.ColumnIndex are scanned as the
                // subgroup.
                tableColumnName = tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, switcherName);
                DynamicColumnInfo dInfo = tgv.FindDynamicColumnName(tableColumnName);
                DynamicColumnInfo largestChild = tgv.FindLargestChildIndexCol(dInfo.BaseIndex);

                //Check to see if there is space for value.
                bool emptyColFound = false;
                for (int i = dInfo.ColumnIndex; i <= largestChild.ColumnIndex; i++)
                {
                    tableColumnName = tgv.Columns[i].Name;
                    // This overload addresses the row by key in tgv.multiKeyTable rather than by
                    // grid row. A column counts as free when the text of its stored value is
                    // empty.
                    if (string.IsNullOrEmpty(tgv.multiKeyTable.GetRowColValue(rowKey, tableColumnName).ToString()))
                    {
                        // Only the level name is stored, because the switcher and resource are
                        // carried by the column's subgroup.
                        tgv.AddKeyValue(rowKey, tableColumnName, levelName);
                        emptyColFound = true;
                        break;
                    }
                }

                // Every column of the subgroup already holds a value for this row, so another
                // column is added to the subgroup with the last column's base index and the level
                // goes there.
                if (!emptyColFound)
                {
                    //Create a new dynamic column at the specified location.
                    tableColumnName = tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, switcherName, largestChild.BaseIndex);
                    tgv.AddKeyValue(rowKey, tableColumnName, levelName);
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Grid-row version of the keyed overload above. With no targetColumnID, it fills the first
        /// empty cell of the switcher[resource] subgroup in grid row rowIndex, adding a subgroup
        /// column when all are taken. With a targetColumnID, the work goes to
        /// AddIOSpecToDynamicTableNoMatch.
        /// </summary>
        public bool AddSingleIOSpecToDynamicColumn(GridType g, int rowIndex, string iospec, string targetColumnID)
        {
            DynamicTableGridView tgv = GetGridView(g);

            // ns carries iospec to AddIOSpecToDynamicTableNoMatch in the targetColumnID branch.
            NodeName.NodeNameStruct ns = new NodeName.NodeNameStruct();
            ns.destNodeName = iospec;

            if (targetColumnID == null)
            {
                string switcherName;
                string resourceName;
                string levelName;
                string tableColumnName;

                switcherName = "";
                resourceName = "";
                levelName = "";

                if (Utils.ReadSwitcherRouterName(iospec, ref switcherName, ref resourceName, ref levelName))
                {
                    if (resourceName != "") switcherName = switcherName + "[" + resourceName + "]";

                    tableColumnName = tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, switcherName);
                    DynamicColumnInfo dInfo = tgv.FindDynamicColumnName(tableColumnName);
                    DynamicColumnInfo largestChild = tgv.FindLargestChildIndexCol(dInfo.BaseIndex);

                    //Check to see if there is space for value.
                    bool emptyColFound = false;
                    for (int i = dInfo.ColumnIndex; i <= largestChild.ColumnIndex; i++)
                    {
                        tableColumnName = tgv.Columns[i].Name;
                        // Grid cells are read directly here, and a null value and empty text both
                        // count as free.
                        if ((tgv[i, rowIndex].Value == null) || string.IsNullOrEmpty(tgv[i, rowIndex].Value.ToString()))
                        {
                            tgv[i, rowIndex].Value = levelName;
                            emptyColFound = true;
                            break;
                        }
                    }

                    if (!emptyColFound)
                    {
                        //Create a new dynamic column at the specified location.
                        tableColumnName = tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, switcherName, largestChild.BaseIndex);
                        // The new column's index comes from looking up the name that
                        // AddDynamicColumn returned.
                        dInfo = tgv.FindDynamicColumnName(tableColumnName);
                        tgv[dInfo.ColumnIndex, rowIndex].Value = levelName;
                    }
                    return true;
                }
                else return false;
            }
            else return AddIOSpecToDynamicTableNoMatch(tgv, targetColumnID, rowIndex, ns);
        }

        /// <summary>
        /// This method generates a masterobject  target reference object, which is based off the
        /// object type and the target string that is passed to the method.
        /// </summary>
        /// <param name="targetString"></param>
        /// <param name="ddObjectType"></param>
        /// <returns></returns>
        public static object GenerateTargetObject(string targetString, DragDropObjectType ddObjectType)
        {
            // Maps a target string and an object kind to the object a drag stands for. Some kinds
            // build a new value from the string (IOSpec, TallyTypeSpec, GPIGroupSpec), and the
            // rest are looked up in Tables or PortDeviceList. rtnObject stays null for a kind with
            // no branch here, and BuildDragDropRequest then leaves that node out.
            object rtnObject = null;
            if (ddObjectType == DragDropObjectType.RESOURCE_IN_IOSPEC ||
                ddObjectType == DragDropObjectType.RESOURCE_OUT_IOSPEC)
            {
                rtnObject = new IOSpec(targetString);
            }
            else if (ddObjectType == DragDropObjectType.SOURCE)
            {
                rtnObject = Tables.GetSourceEntry(targetString);
            }
            else if (ddObjectType == DragDropObjectType.INPUT_DEVICE_DEFINITION)
            {
                rtnObject = Tables.GetInputDefinitionEntry(targetString);
            }
            else if (ddObjectType == DragDropObjectType.DESTINATION)
            {
                rtnObject = Tables.GetDestinationEntry(targetString);
            }
            else if (ddObjectType == DragDropObjectType.SIGNAL)
            {
                // A signal resolves to its origin IOSpec when a signal of that name exists.
                // Otherwise the string itself is parsed as an IOSpec.
                Interconnect sig = Tables.GetSignalEntry(targetString);
                if (sig != null)
                    rtnObject = sig.OriginIOSpec;
                else
                    rtnObject = new IOSpec(targetString);
            }
            else if (ddObjectType == DragDropObjectType.TALLY_AREA)
            {
                //Check for Legacy TallyArea object
                rtnObject = Tables.GetLegacyTallyArea(targetString);
                //Other choice is a TallyArea built from MultiCR
                if (rtnObject == null)
                    rtnObject = Tables.GetMultiCRTallyArea(targetString);
            }
            else if (ddObjectType == DragDropObjectType.TALLY_TYPE)
            {
                rtnObject = new TallyTypeSpec(targetString);
            }
            else if (ddObjectType == DragDropObjectType.CPANEL_DEVICE_PORT)
                rtnObject = PortDeviceList.GetPortDevice(targetString, PortDeviceType.RCP);
            else if (ddObjectType == DragDropObjectType.GPI_DEVICE_PORT)
            {
                // A GPI port name is first looked up as a 4211 parallel port and, when that gives
                // null, as a 4212 one.
                rtnObject = PortDeviceList.GetPortDevice(targetString, PortDeviceType.PARALLEL_4211);
                if (rtnObject == null)
                    rtnObject = PortDeviceList.GetPortDevice(targetString, PortDeviceType.PARALLEL_4212);
            }
            else if (ddObjectType == DragDropObjectType.ROUTER_DEVICE_PORT)
                rtnObject = PortDeviceList.GetPortDevice(targetString, PortDeviceType.ROUTER);
            else if (ddObjectType == DragDropObjectType.SWITCHER_DEVICE_PORT)
                rtnObject = PortDeviceList.GetPortDevice(targetString, PortDeviceType.SWITCHER);
            else if (ddObjectType == DragDropObjectType.UMD_DEVICE_PORT)
            {
                rtnObject = PortDeviceList.GetPortDevice(targetString, PortDeviceType.UMD);
            }
            else if (ddObjectType == DragDropObjectType.GPI_INPUTS)
            {
                rtnObject = new GPIGroupSpec(targetString);
            }
            else if (ddObjectType == DragDropObjectType.GPI_OUTPUTS)
            {
                rtnObject = Tables.GetGPIOutput(targetString);
            }
            else if (ddObjectType == DragDropObjectType.LED_OUTPUTS)
            {
                rtnObject = Tables.GetLEDOutput(targetString);
            }
            else if (ddObjectType == DragDropObjectType.SUBROUTINE)
            {
                rtnObject = Tables.GetGlobalExpressionFromFilteredTable(targetString);
            }
            else if (ddObjectType == DragDropObjectType.OUTPUT_CTL_EXPRESSION)
            {
                rtnObject = Tables.GetOutputControlExpressionFromFilteredTable(targetString);
            }
            else if (ddObjectType == DragDropObjectType.GPI_EXPRESSION)
            {
                rtnObject = Tables.GetGPIControlExpressionFromFilteredTable(targetString);
            }
            else if (ddObjectType == DragDropObjectType.UMD_EXPRESSION)
            {
                rtnObject = Tables.GetUMDControlExpressionFromFilteredTable(targetString);
            }
            else if (ddObjectType == DragDropObjectType.LED_EXPRESSION)
            {
                rtnObject = Tables.GetLEDControlExpressionFromFilteredTable(targetString);
            }
            else if (ddObjectType == DragDropObjectType.DISPLAY_UNIT)
            {
                // Display units are keyed by a unique ID, from which UMDDevice helpers extract the
                // port, serial and section used for the lookup.
                rtnObject = Tables.GetUMDDeviceByUnformattedSerial(UMDDevice.GetPortFromUniqueID(targetString),
                    UMDDevice.GetSerialFromUniqueID(targetString),
                    UMDDevice.GetSectionFromUniqueID(targetString));
            }
            else if (ddObjectType == DragDropObjectType.RCP_DEVICE)
            {
                rtnObject = Tables.GetRCPInterfaceDevice(targetString);
            }
            else if (ddObjectType == DragDropObjectType.PARALLEL_4211_DEVICE)
            {
                rtnObject = Tables.Get4211InterfaceDevice(targetString);
            }
            else if (ddObjectType == DragDropObjectType.PARALLEL_4212_DEVICE)
            {
                rtnObject = Tables.Get4212InterfaceDevice(targetString);
            }
            else if (ddObjectType == DragDropObjectType.RCP_MACRO)
            {
                rtnObject = Tables.GetRCPMacro(targetString);
            }
            else if (ddObjectType == DragDropObjectType.RCP_BUTTON_GROUP)
                rtnObject = Tables.GetRCPButtonGroup(targetString);
            return rtnObject;
        }

        /// <summary>
        /// This method will take a list of tree nodes in the 'nodeList' object and return
        /// a DragDropObject data that consists of a cumulative reference object list.
        /// Each of the objects will be generated from the GenerateTargetObject() method.
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        public DragDropObject BuildDragDropRequest(List<TreeNode> nodeList)
        {
            // Returns null only when nodeList is null; an empty list gives an empty request. Each
            // node name is split by NodeName.Read into a source, which is converted to a
            // DragDropObjectType, and a target name, which GenerateTargetObject resolves.
            object obj = null;
            DragDropObject ddObject = null;
            if (nodeList != null)
            {
                ddObject = new DragDropObject();
                foreach (TreeNode node in nodeList)
                {
                    NodeName.NodeNameStruct ns = NodeName.Read(node.Name);
                    DragDropObjectType type = NodeName.ConvertToDragDropType(ns.source);

                    obj = GenerateTargetObject(ns.destNodeName, type);

                    // Nodes that resolve to null are left out. ObjectCount can therefore be
                    // smaller than nodeList.Count, and Reference[i] need not belong to
                    // nodeList[i].
                    if (obj != null)
                    {
                        ddObject.AddObjectReference(obj, ns.destNodeName, type);
                        obj = null;
                    }
                }
            }
            return ddObject;
        }

        private void signalGridView_DragDrop(object sender, DragEventArgs e)
        {
            // The drop point is taken from the current screen mouse position and converted to grid
            // coordinates before hit testing, and drops outside a cell are ignored.
            Point point = ((DataGridView)sender).PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hittest = ((DataGridView)sender).HitTest(point.X, point.Y);
            string[] formats = e.Data.GetFormats();

            if (hittest.Type == DataGridViewHitTestType.Cell)
            {
                if (e.Data.GetDataPresent(formats[0], false))
                {
                    List<TreeNode> nodeList = (List<TreeNode>)e.Data.GetData(formats[0]);
                    DragDropObject ddObject = BuildDragDropRequest(nodeList);

                    if (ddObject != null)
                    {
                        // Read-only is checked on the hit cell here, whereas the GPI output and
                        // destination grids check the bound row's ITableEntry instead.
                        if (signalGridView[hittest.ColumnIndex, hittest.RowIndex].ReadOnly == false)
                        {
                            // Origin columns accept router outputs or destinations, judged by the
                            // first node only.
                            if (hittest.ColumnIndex == SignalOriginDeviceColumn.Index ||
                                hittest.ColumnIndex == SignalOriginIOColumn.Index)
                            {
                                if (ValidateDraggedNodeSource(nodeList, NodeName.nodeType.ResourceItemOut.ToString(), NodeName.nodeType.Destination.ToString()))
                                    DragDrop_IOSpecToSignalOrigin(hittest.RowIndex, e);
                                else
                                    MessageBox.Show("Unable to perform drag and drop operation.  Node(s) are not compatible with the column type",
                                        "Drag Drop Operation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            else if (signalGridView.HasDynamicColumns() && !(hittest.ColumnIndex < signalGridView.DynamicColumnIndex))
                            {
                                // Dynamic columns accept router inputs, which are placed by
                                // matching the column's device.
                                if (ValidateDraggedNodeSource(nodeList, NodeName.nodeType.ResourceItemIn.ToString()))
                                    DragDrop_ObjectToDynamicColumn(signalGridView, hittest.RowIndex, hittest.ColumnIndex, ddObject, true);
                                else
                                    MessageBox.Show("Unable to perform drag and drop operation.  Node(s) are not compatible with the column type.", 
                                        "Drag Drop Operation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            // Validation runs for any writable cell, including columns that match
                            // neither branch.
                            signalGridView_PassiveValidation(sender, hittest.RowIndex);
                        }
                        else
                            MessageBox.Show("Cannot assign/drop object(s) into a row that is read-only", 
                                "Cannot Assign/Drop Object(s)",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the source of the first dragged node matches one of the given conditions.
        /// </summary>
        /// <param name="draggedNodes"></param>
        /// <param name="conditions"></param>
        private bool ValidateDraggedNodeSource(List<TreeNode> draggedNodes, params string[] conditions)
        {
            bool satisfiedCondition;
            // The loop returns on its first pass, so only the first node's source is tested and
            // the rest may be of any kind. Nodes [Destination, ResourceItemIn] pass when
            // Destination is allowed. The fixed-column drop helpers test each node's source again.
            foreach(TreeNode node in draggedNodes)
            {
                NodeName.NodeNameStruct ns = NodeName.Read(node.Name);
                satisfiedCondition = false;
                for (int i = 0; i < conditions.Length && !satisfiedCondition; ++i)
                {
                    if (ns.source == conditions[i]) satisfiedCondition = true;
                }

                return satisfiedCondition;
            }
            // Reached only when draggedNodes is empty.
            return false;
        }

        private void GPIOutGridView_DragDrop(object sender, DragEventArgs e)
        {
            Point point = GPIOutGridView.PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hittest = GPIOutGridView.HitTest(point.X, point.Y);
            string[] formats = e.Data.GetFormats();
            StatusIndicatorOutputs OutputEntry = null;

            if (hittest.Type == DataGridViewHitTestType.Cell)
            {
                if (e.Data.GetDataPresent(formats[0], false))
                {
                    List<TreeNode> nodeList = (List<TreeNode>)e.Data.GetData(formats[0]);
                    DragDropObject ddObject = BuildDragDropRequest(nodeList);
                    if (ddObject != null)
                    {
                        // The bound row item is cast to ITableEntry to read its ReadOnly flag, so
                        // every item of the grid's data source must implement it.
                        if (((ITableEntry)((IList)((DataGridView)sender).DataSource)[hittest.RowIndex]).ReadOnly == false)
                        {
                            if (hittest.ColumnIndex == GPIOutStyleDescColumn.Index)
                            {
                                UpdateStatusOutputControlWrapper updateWrapper = new UpdateStatusOutputControlWrapper();
                                // The grid shows either GPI outputs or panel LEDs. The owning GPI
                                // unit is found by searching each unit's outputs for the row's
                                // entry, and it fills updateWrapper so UpdateTSIConfiguration
                                // knows which device and output changed. With no owner found, the
                                // wrapper's fields stay unset.
                                if (GPIOutGridView.DataSource is BindingList<GPIOutput>)
                                {
                                    OutputEntry = ((BindingList<GPIOutput>)GPIOutGridView.DataSource)[hittest.RowIndex];

                                    foreach (GPIOutputUnit gpiTable in Tables.gpiOutList)
                                        if (gpiTable.GPIOutput.Contains((GPIOutput)OutputEntry))
                                        {
                                            updateWrapper.device = gpiTable.InterfaceUnit;
                                            updateWrapper.statusOutput = OutputEntry;
                                            break;
                                        }
                                }
                                else if (GPIOutGridView.DataSource is BindingList<CPanelLED>)
                                {
                                    // LED rows are matched to their control panel through
                                    // PanelLEDs in the same way.
                                    OutputEntry = ((BindingList<CPanelLED>)GPIOutGridView.DataSource)[hittest.RowIndex];

                                    foreach (CPanel cPanel in Tables.controlPanelList)
                                        if (cPanel.PanelLEDs.Contains((CPanelLED)OutputEntry))
                                        {
                                            updateWrapper.device = cPanel.ControlPanel;
                                            updateWrapper.statusOutput = OutputEntry;
                                            break;
                                        }
                                }

                                // A single object is bound at once. Any other count parks the
                                // nodes in dragDropNodes and lets dropTargetMenu decide how to
                                // assign them.
                                if (ddObject.ObjectCount == 1)
                                {
                                    // nodeList[0] supplies the parameter's source text, which is
                                    // paired with ddObject.Reference[0].
                                    NodeName.NodeNameStruct ns = NodeName.Read(nodeList[0].Name);
                                    // The default GPI expression depends on the dragged object's
                                    // kind. Without one, the row must already have a style to take
                                    // the parameter. Otherwise the drop stops here with an error
                                    // and skips the passive validation at the end.
                                    StatusDeviceControlExpression defaultGPIExpression = Tables.GetDefaultGPIExpression(ddObject.Reference[0].type);
                                    if (defaultGPIExpression == null)
                                    {
                                        if (string.IsNullOrEmpty(OutputEntry.GetMonitorControl().ControlStyleName))
                                        {
                                            MessageBox.Show("Unable to associate output with dragged object because no control expression was selected or no control expression with Default field set was found",
                                                "Set Output Expression Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return;
                                        }
                                    }

                                    //Only update the control expression if there was none established or the current one is a Tally Map.
                                    string controlStyleName = OutputEntry.GetMonitorControl().ControlStyleName;
                                    // The style is replaced by the default only when it is empty
                                    // or contains "Tally Map". An empty style becomes the default
                                    // name, a Tally Map style is replaced, and a custom style
                                    // stays and just gains the parameter.
                                    if (defaultGPIExpression != null &&
                                        ((string.IsNullOrEmpty(controlStyleName) && controlStyleName != defaultGPIExpression.Name) ||
                                        (controlStyleName != null && controlStyleName.Contains("Tally Map"))))
                                    {
                                        OutputEntry.GetMonitorControl().ControlStyleName = defaultGPIExpression.Name;
                                    }

                                    OutputEntry.GetMonitorControl().AddParameter(ddObject.Reference[0], ns.source);
                                    OutputEntry.UpdateRawExpression();
                                    GPIOutGridView.Refresh();

                                    // The wrapper found above names the device and output for the
                                    // TSI update, and the session is then marked modified.
                                    UpdateTSIConfiguration(updateWrapper);
                                    SetModifiedSession(true);
                                }
                                else
                                {
                                    if (GPIOutGridView.DataSource is BindingList<GPIOutput>)
                                    {
                                        // The data source, nodes and drop row are kept in
                                        // dragDropNodes. The menu opens at the drop's screen
                                        // coordinates, and its items call AssignDroppedObjects,
                                        // which reads that state back.
                                        dragDropNodes = new DragDropNodes((BindingList<GPIOutput>)GPIOutGridView.DataSource, nodeList, hittest.RowIndex);
                                        dropTargetMenu.Show(e.X, e.Y);
                                    }
                                    else if (GPIOutGridView.DataSource is BindingList<CPanelLED>)
                                    {
                                        dragDropNodes = new DragDropNodes((BindingList<CPanelLED>)GPIOutGridView.DataSource, nodeList, hittest.RowIndex);
                                        dropTargetMenu.Show(e.X, e.Y);
                                    }
                                }
                            }
                            // Validation runs for every writable cell, but not after the no-style
                            // error return above.
                            GPIOutGridView_PassiveValidation(sender, hittest.RowIndex);
                        }
                        else
                            MessageBox.Show("Cannot assign/drop object(s) into a row that is read-only", "Cannot Assign/Drop Object(s)", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first TallyMapInput object matched to the provided name.
        /// </summary>
        /// <param name="inputName">Name of the input</param>
        /// <returns></returns>
        private TallyMapInput FindMatchingTallyMapInput(string inputName)
        {
            // Starts with a new, empty TallyMapInput, so a name with no match returns that object
            // rather than null. The loops do not stop on a match, so when several maps hold an
            // input of the same name, the last one found is returned.
            TallyMapInput mapInput = new TallyMapInput();
            foreach (TallyMap myMap in Tables.tallyMapList.GetUnsortedList())
            {
                foreach (TallyMapInput input in myMap.GetTallyMapInputs())
                {
                    if (input.Name == inputName)
                    {
                        mapInput = input;
                    }
                }

            }
            return mapInput;
        }

        private void destGridView_DragDrop(object sender, DragEventArgs e)
        {
            Point point = destGridView.PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hittest = destGridView.HitTest(point.X, point.Y);
            string[] formats = e.Data.GetFormats();
            // vr stays null unless the single-object style path ran its validation, which tells
            // the end of the handler whether validation still has to run.
            ValidationResult vr = null;

            if (hittest.Type == DataGridViewHitTestType.Cell)
            {
                if (e.Data.GetDataPresent(formats[0], false))
                {
                    List<TreeNode> nodeList = (List<TreeNode>)e.Data.GetData(formats[0]);
                    DragDropObject ddObject = BuildDragDropRequest(nodeList);

                    if (ddObject != null)
                    {
                        if (((ITableEntry)((IList)((DataGridView)sender).DataSource)[hittest.RowIndex]).ReadOnly == false)
                        {
                            // Device output columns take router outputs, judged by the first node,
                            // and DragDrop_IOSpecToDestinationOutput then skips any later node of
                            // another kind.
                            if (hittest.ColumnIndex == DestDeviceOutputColumn.Index ||
                                hittest.ColumnIndex == DestDeviceOutputIOColumn.Index)
                            {
                                if (ValidateDraggedNodeSource(nodeList, NodeName.nodeType.ResourceItemOut.ToString()))
                                    DragDrop_IOSpecToDestinationOutput(hittest.RowIndex, e);
                                else
                                    MessageBox.Show("Unable to perform drag and drop operation.  Node(s) are not compatible with the column type.", 
                                        "Drag Drop Operation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            else if (hittest.ColumnIndex == DestStyleDescColumn.Index)
                            {
                                if (ddObject.ObjectCount == 1)
                                {
                                    // The first node's source becomes the parameter's source text.
                                    NodeName.NodeNameStruct ns = NodeName.Read(nodeList[0].Name);

                                    // The default output control expression is chosen by the
                                    // dragged object's kind. If there is none, the row must
                                    // already have a style; otherwise the drop is refused and the
                                    // handler returns without validating.
                                    ControlExpression defaultOutputExpression = Tables.GetDefaultOutputControlExpression(ddObject.Reference[0].type);
                                    if (defaultOutputExpression == null)
                                    {
                                        if (string.IsNullOrEmpty(Tables.destList[hittest.RowIndex].GetMonitorControl().ControlStyleName))
                                        {
                                            MessageBox.Show("Unable to associate Destination with dragged object because no control expression was selected or no control expression with Default field set was found",
                                                "Set Destination Expression Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return;
                                        }
                                    }

                                    // The same style rule as for GPI outputs applies: the style is
                                    // replaced by the default only when it is empty or contains
                                    // "Tally Map", and kept otherwise.
                                    string controlStyleName = Tables.destList[hittest.RowIndex].GetMonitorControl().ControlStyleName;
                                    if (defaultOutputExpression != null &&
                                        ((string.IsNullOrEmpty(controlStyleName) && controlStyleName != defaultOutputExpression.Name) ||
                                        (controlStyleName != null && controlStyleName.Contains("Tally Map"))))
                                    {
                                        Tables.destList[hittest.RowIndex].GetMonitorControl().ControlStyleName = defaultOutputExpression.Name;
                                    }

                                    Tables.destList[hittest.RowIndex].GetMonitorControl().AddParameter(ddObject.Reference[0], ns.source);
                                    Tables.destList[hittest.RowIndex].UpdateRawExpression();
                                    Tables.destList[hittest.RowIndex].UpdateRawExpression();
                                    destGridView.Refresh();

                                    // Only a row that passes validation is sent to the TSI
                                    // configuration, but the session is marked modified either
                                    // way.
                                    vr = destGridView_PassiveValidation(sender, hittest.RowIndex);
                                    if (vr.IsValid)
                                    {
                                        UpdateTSIConfiguration(Tables.destList[hittest.RowIndex]);
                                    }
                                    SetModifiedSession(true);
                                }
                                else
                                {
                                    // Tables.destList is stored as the data source, so the menu's
                                    // AssignDroppedObjects indexes it by the drop row.
                                    dragDropNodes = new DragDropNodes(Tables.destList, nodeList, hittest.RowIndex);
                                    dropTargetMenu.Show(e.X, e.Y);
                                }
                            }
                            // This covers drops on device columns, multi-object drops and other
                            // columns, where no validation has run yet.
                            if (vr == null) destGridView_PassiveValidation(sender, hittest.RowIndex);
                        }
                        else
                            MessageBox.Show("Cannot assign/drop object(s) into a row that is read-only", "Cannot Assign/Drop Object(s)", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        private void tallyAreaGridView_DragDrop(object sender, DragEventArgs e)
        {
            Point point = tallyAreaGridView.PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hittest = tallyAreaGridView.HitTest(point.X, point.Y);
            string[] formats = e.Data.GetFormats();

            if (hittest.Type == DataGridViewHitTestType.Cell)
            {
                if (e.Data.GetDataPresent(formats[0], false))
                {
                    List<TreeNode> nodeList = (List<TreeNode>)e.Data.GetData(formats[0]);
                    DragDropObject ddObject = BuildDragDropRequest(nodeList);

                    if (ddObject != null)
                    {
                        // Read-only is checked on the hit cell.
                        if (tallyAreaGridView[hittest.ColumnIndex, hittest.RowIndex].ReadOnly == false)
                        {
                            // Only dynamic columns take drops, and fixed columns are ignored
                            // without a message. The first node must be a destination, and objects
                            // are placed without device matching, keyed by the column's target.
                            if (!(hittest.ColumnIndex < tallyAreaGridView.DynamicColumnIndex))
                            {
                                DynamicColumnInfo dynInfo = tallyAreaGridView.FindDynamicColumnName(tallyAreaGridView.Columns[hittest.ColumnIndex].Name);
                                TallyType tt = Tables.GetTallyType(dynInfo.Target);
                                 if (ValidateDraggedNodeSource(nodeList, NodeName.nodeType.Destination.ToString()))
                                    DragDrop_ObjectToDynamicColumn(tallyAreaGridView, hittest.RowIndex, hittest.ColumnIndex, ddObject, false);
                                else
                                    MessageBox.Show("Unable to perform drag and drop operation.  Node(s) are not compatible with the column type.",
                                       "Drag Drop Operation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        else
                            MessageBox.Show("Cannot assign/drop object(s) into a row that is read-only", 
                                "Cannot Assign/Drop Object(s)", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the tree nodes of a drop on a cell of the grid: false when the drop is not on a
        /// cell or carries no nodes, and, with a message, when the cell's row is read-only.
        /// </summary>
        private bool ReadGridDrop(DynamicTableGridView tgv, DragEventArgs e, out DataGridView.HitTestInfo hittest, out List<TreeNode> nodeList)
        {
            // nodeList stays null when the drop is not on a cell or lacks the first format. On a
            // read-only cell nodeList is already set but false is returned, so callers must not
            // use it after false.
            Point point = tgv.PointToClient(Control.MousePosition);
            hittest = tgv.HitTest(point.X, point.Y);
            string[] formats = e.Data.GetFormats();
            nodeList = null;
            if (hittest.Type != DataGridViewHitTestType.Cell || !e.Data.GetDataPresent(formats[0], false))
                return false;
            nodeList = (List<TreeNode>)e.Data.GetData(formats[0]);
            // The hit cell's ReadOnly flag is what is tested, and the message is shown here so
            // callers only return.
            if (tgv[hittest.ColumnIndex, hittest.RowIndex].ReadOnly)
            {
                MessageBox.Show("Cannot assign/drop object(s) into a row that is read-only", "Cannot Assign/Drop Object(s)", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private static void ShowIncompatibleDropMessage()
        {
            MessageBox.Show("Unable to perform drag and drop operation.  Node(s) are not compatible with the column type.",
                "Drag Drop Operation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Router inputs and input definitions: on the short or long name they become its
        /// redirect text, on a device column the input of that device.
        /// </summary>
        private void sourceGridView_DragDrop(object sender, DragEventArgs e)
        {
            DataGridView.HitTestInfo hittest;
            List<TreeNode> nodeList;
            // Drops outside a cell, without nodes or on a read-only cell stop here.
            if (!ReadGridDrop(sourceGridView, e, out hittest, out nodeList))
                return;
            // The first node must be a router input or an input definition, and the request is
            // built only after this check.
            if (!ValidateDraggedNodeSource(nodeList, NodeName.nodeType.ResourceItemIn.ToString(), NodeName.nodeType.InputDefinition.ToString()))
            {
                ShowIncompatibleDropMessage();
                return;
            }
            DragDropObject ddObject = BuildDragDropRequest(nodeList);
            // Name columns get the objects through DragDrop_IOSpecAsVerbatim, while dynamic
            // columns place them by device match. Passive validation runs whichever column was
            // hit.
            if (hittest.ColumnIndex == SourceShortNameColumn.Index || hittest.ColumnIndex == SourceLongNameColumn.Index)
                DragDrop_IOSpecAsVerbatim(sourceGridView, hittest.RowIndex, hittest.ColumnIndex, ddObject);
            else if (sourceGridView.HasDynamicColumns() && !(hittest.ColumnIndex < sourceGridView.DynamicColumnIndex))
                DragDrop_ObjectToDynamicColumn(sourceGridView, hittest.RowIndex, hittest.ColumnIndex, ddObject, true);
            sourceGridView_PassiveValidation(sender, hittest.RowIndex);
        }

        /// <summary>
        /// GPI ports dropped on the port column go to the devices from the drop row on, one each.
        /// </summary>
        private void ParallelDeviceGridView_DragDrop(object sender, DragEventArgs e)
        {
            DataGridView.HitTestInfo hittest;
            List<TreeNode> nodeList;
            // Only the port column takes drops.
            if (!ReadGridDrop(ParallelDeviceGridView, e, out hittest, out nodeList) || hittest.ColumnIndex != ParallelDevicePortColumn.Index)
                return;
            // row advances only when a port is written, so ports fill consecutive rows from the
            // drop row.
            int row = hittest.RowIndex;
            foreach (TreeNode node in nodeList)
            {
                NodeName.NodeNameStruct ns = NodeName.Read(node.Name);
                // Nodes other than GPI ports are skipped without using a row, and rows past the
                // last data row are never created. With three data rows, four ports dropped on row
                // 1 fill rows 1 and 2, and the rest are ignored because row 3 is the placeholder.
                if (ns.source != NodeName.nodeType.PortsGPI.ToString() || row >= ParallelDeviceGridView.RowCount || ParallelDeviceGridView.Rows[row].IsNewRow)
                    continue;
                // The current cell follows each written row before its value is set.
                ParallelDeviceGridView.CurrentCell = ParallelDeviceGridView[hittest.ColumnIndex, row];
                ParallelDeviceGridView[hittest.ColumnIndex, row].Value = ns.destNodeName;
                row++;
            }
        }

        /// <summary>
        /// Router inputs dropped on the device or IO column become the inputs of the definitions
        /// from the drop row on.
        /// </summary>
        private void inputDefnGridView_DragDrop(object sender, DragEventArgs e)
        {
            DataGridView.HitTestInfo hittest;
            List<TreeNode> nodeList;
            if (!ReadGridDrop(inputDefnGridView, e, out hittest, out nodeList))
                return;
            // Only the first node is checked here; DragDrop_IOSpecToInputDefn filters the rest.
            if (!ValidateDraggedNodeSource(nodeList, NodeName.nodeType.ResourceItemIn.ToString()))
            {
                ShowIncompatibleDropMessage();
                return;
            }
            // The helper reads the nodes from e again and may append rows to
            // Tables.inputDefinitionList.
            DragDrop_IOSpecToInputDefn(hittest.RowIndex, e);
            // Validates nodeList.Count rows from the drop row, capped at the list's size after any
            // appends. Skipped nodes mean a few unchanged rows may be validated too: 3 nodes on
            // row 4 validate rows 4 to 6.
            for (int row = hittest.RowIndex; row < hittest.RowIndex + nodeList.Count && row < Tables.inputDefinitionList.Count; row++)
                InputDefnGridView_PassiveValidation(sender, row);
            inputDefnGridView.Refresh();
            SetModifiedSession(true);
        }

        /// <summary>
        /// Objects dropped on the objects column of a tally map input become parameters of its
        /// style; several ask first how to assign them.
        /// </summary>
        private void tallyMapInputsGridView_DragDrop(object sender, DragEventArgs e)
        {
            DataGridView.HitTestInfo hittest;
            List<TreeNode> nodeList;
            // Only the objects column of an existing row is accepted.
            if (!ReadGridDrop(tallyMapInputsGridView, e, out hittest, out nodeList) || hittest.ColumnIndex != tallyMapInputObjectsColumn.Index
                || tallyMapInputsGridView.Rows[hittest.RowIndex].IsNewRow)
                return;
            // The drop is always parked in dragDropNodes, even for one node, because
            // AssignDroppedObjects reads it from there. One node is assigned at once, while
            // several open the menu.
            dragDropNodes = new DragDropNodes(tallyMapInputsGridView.DataSource, nodeList, hittest.RowIndex);
            if (nodeList.Count == 1)
                AssignDroppedObjects(false);
            else
                dropTargetMenu.Show(e.X, e.Y);
        }

        /// <summary>
        /// Shared by the drop menus of several grids, this assigns every parked object as a
        /// parameter of the single drop row.
        /// </summary>
        private void assignAsParametersToThisRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AssignDroppedObjects(false);
        }

        /// <summary>
        /// Assigns the parked objects one per row, starting at the drop row.
        /// </summary>
        private void assignAsSingleParameterToEveryRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AssignDroppedObjects(true);
        }

        /// <summary>
        /// The objects of the drop kept in dragDropNodes become parameters of the row they were
        /// dropped on, or one of each row from it on (as far as the table goes); the rows are
        /// validated, and sent to the TSIs.
        /// </summary>
        private void AssignDroppedObjects(bool onePerRow)
        {
            // dragDropNodes must have been set by a drop before this runs. Its node list is
            // resolved into objects now, so the lookups reflect the tables at click time.
            IList list = (IList)dragDropNodes.datasource;
            DragDropObject request = BuildDragDropRequest((List<TreeNode>)dragDropNodes.dragDropList);
            List<int> rows = new List<int>();
            int row = dragDropNodes.dropRowIndex;
            // The loop ends when the objects run out or the row passes the list's end. Without
            // onePerRow every object goes to the drop row; with it, object i goes to drop row + i.
            // For three objects, drop row 5 and seven items, rows 5 and 6 get one each and the
            // third is left out.
            for (int i = 0; i < request.ObjectCount && row < list.Count; i++)
            {
                // Read-only rows and refused assignments are skipped, but with onePerRow they
                // still use up their object. rows collects each changed row once, even when
                // several objects went to it.
                if (!((ITableEntry)list[row]).ReadOnly && AssignDroppedObject(list[row], request.Reference[i]) && !rows.Contains(row))
                    rows.Add(row);
                if (onePerRow)
                    row++;
            }
            foreach (int r in rows)
            {
                // A row is validated only when currentGridView shows this very list. Otherwise it
                // is sent to the TSI configuration without validation.
                if (currentGridView == null || currentGridView.DataSource != list || currentGridView.ValidateRow(r))
                    UpdateTSIConfiguration(list[r]);
            }
            if (currentGridView != null)
                currentGridView.Refresh();
            // The session is marked modified only when at least one row changed.
            if (rows.Count > 0)
                SetModifiedSession(true);
        }

        /// <summary>
        /// Binds a dropped object to the style parameters of an output row (display, GPI output,
        /// panel LED, destination, tally map input) as a single drop on its style description
        /// does: a row without a style, or with a tally map one, takes the default style of the
        /// object's kind. False, with a message, when it has no style and there is no default.
        /// </summary>
        private bool AssignDroppedObject(object entry, TargetReferenceObject reference)
        {
            // entry must implement IMonitorControl and IRawExpression, as both casts require.
            MonitorControl control = ((IMonitorControl)entry).GetMonitorControl();
            ControlExpression defaultStyle = null;
            // The default style is chosen by the entry's type and the dragged object's kind. Entry
            // types outside this chain get no default, so they must already have a style.
            if (entry is UMDDevice)
                defaultStyle = Tables.GetDefaultUMDExpression(reference.type);
            else if (entry is GPIOutput)
                defaultStyle = Tables.GetDefaultGPIExpression(reference.type);
            else if (entry is CPanelLED)
                defaultStyle = Tables.GetDefaultLEDExpression(reference.type);
            else if (entry is Destination)
                defaultStyle = Tables.GetDefaultOutputControlExpression(reference.type);
            string style = control.ControlStyleName;
            // With no default and no style, the row is refused with a message and false, so
            // AssignDroppedObjects neither validates nor sends it.
            if (defaultStyle == null && string.IsNullOrEmpty(style))
            {
                MessageBox.Show("Unable to associate the row with the dragged object because no control expression was selected or no control expression with Default field set was found",
                    "Set Expression Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // As in the single-drop handlers, a default replaces an empty style or one containing
            // "Tally Map", and any other style is kept.
            if (defaultStyle != null && (string.IsNullOrEmpty(style) || style.Contains("Tally Map")))
                control.ControlStyleName = defaultStyle.Name;
            // The parameter's source text is derived back from the object's kind, since no tree
            // node is at hand here.
            control.AddParameter(reference, NodeName.ConvertFromDragDropType(reference.type));
            ((IRawExpression)entry).UpdateRawExpression();
            return true;
        }

        /// <summary>
        /// This method adds an IOSpec object to a column designated by the IOSpec (i.e. ResourceDevice + Level will match a switcher/level combination)
        /// or place the value into the first available combination that is found
        /// </summary>
        /// <param name="tgv"></param>
        /// <param name="rowIndex"></param>
        /// <param name="iospecObject"></param>
        /// <returns></returns>
        private bool AddIOSpecToDynamicTable(DynamicTableGridView tgv, int rowIndex, IOSpec iospecObject)
        {
            // The column target is the IOSpec's device, with the level in brackets when it has
            // one. Device D with level L gives "D[L]", and no level gives "D".
            string tableColumnName = iospecObject.ResourceDevice;
            if (!string.IsNullOrEmpty(iospecObject.Level)) tableColumnName = tableColumnName + "[" + iospecObject.Level + "]";

            DynamicColumnInfo dInfo = null;
            // Only the one column found for this target is tried. When its cell in this row is
            // empty, the IO goes there; when it is taken, a new column joins that column's
            // subgroup. When no column has the target, nothing is written and true is still
            // returned.
            DynamicColumnInfo dInfoPtr = tgv.FindDynamicColumnTarget(tableColumnName);
            if (dInfoPtr != null)
            {
                dInfo = dInfoPtr;
                if ((tgv[dInfoPtr.ColumnIndex, rowIndex].Value == null) || (tgv[dInfoPtr.ColumnIndex, rowIndex].Value.ToString() == ""))
                {
                    tgv[dInfoPtr.ColumnIndex, rowIndex].Value = iospecObject.IO;
                    return true;
                }
            }

            if (dInfo != null)
            {
                //Create a new dynamic column at the specified location.
                DynamicColumnInfo dynInfo = tgv.FindDynamicColumnName(tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, tableColumnName, dInfo.BaseIndex));
                tgv[dynInfo.ColumnIndex, rowIndex].Value = iospecObject.IO;
            }
            return true;
        }

        /// <summary>
        /// Works like AddIOSpecToDynamicTable, but stores the object itself and keys the column by
        /// columnTarget. Every path writes the object somewhere.
        /// </summary>
        private bool AddDragDropObjectToDynamicTable(DynamicTableGridView tgv, string columnTarget, int rowIndex, object dragDropObject)
        {
            DynamicColumnInfo dInfo = null;
            DynamicColumnInfo dInfoPtr = tgv.FindDynamicColumnTarget(columnTarget);
            if (dInfoPtr != null)
            {
                dInfo = dInfoPtr;
                if ((tgv[dInfoPtr.ColumnIndex, rowIndex].Value == null) || (tgv[dInfoPtr.ColumnIndex, rowIndex].Value.ToString() == ""))
                {
                    tgv[dInfoPtr.ColumnIndex, rowIndex].Value = dragDropObject;
                    return true;
                }
            }

            // An occupied cell extends the target's subgroup. A missing target starts a new column
            // without a subgroup base, as AddDynamicColumnToTable does.
            if (dInfo != null)
            {
                DynamicColumnInfo dynInfo = tgv.FindDynamicColumnName(tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, columnTarget, dInfo.BaseIndex));
                tgv[dynInfo.ColumnIndex, rowIndex].Value = dragDropObject;
            }
            else
            {
                DynamicColumnInfo dynInfo = tgv.FindDynamicColumnName(tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, columnTarget));
                tgv[dynInfo.ColumnIndex, rowIndex].Value = dragDropObject;
            }
            return true;
        }

        /// <summary>
        /// Parses ns.destNodeName and places one of its parts into a column built from the other
        /// two, with the same fill-or-extend rule as the IOSpec overload.
        /// </summary>
        private bool AddIOSpecToDynamicTable(DynamicTableGridView tgv, int rowIndex, NodeName.NodeNameStruct ns)
        {
            string levelName = "";
            string switcherName = "";
            string resourceName = "";

            // The ref arguments go in a different order from the other ReadSwitcherRouterName
            // calls here: resourceName gets the first part, levelName the second and switcherName
            // the third. A failed parse returns false with nothing written.
            if (!Utils.ReadSwitcherRouterName(ns.destNodeName, ref resourceName, ref levelName, ref switcherName))
                return false;
            else
            {
                string tableColumnName = resourceName;
                // The column target is therefore first[second], or just first when the second part
                // is empty, and the cell value is the third part.
                if (levelName != "") tableColumnName = tableColumnName + "[" + levelName + "]";

                DynamicColumnInfo dInfo = null;
                DynamicColumnInfo dInfoPtr = tgv.FindDynamicColumnTarget(tableColumnName);
                if (dInfoPtr != null)
                {
                    dInfo = dInfoPtr;
                    if ((tgv[dInfoPtr.ColumnIndex, rowIndex].Value == null) || (tgv[dInfoPtr.ColumnIndex, rowIndex].Value.ToString() == ""))
                    {
                        tgv[dInfoPtr.ColumnIndex, rowIndex].Value = switcherName;
                        return true;
                    }
                }

                if (dInfo != null)
                {
                    //Create a new dynamic column at the specified location.
                    DynamicColumnInfo dynInfo = tgv.FindDynamicColumnName(tgv.AddDynamicColumn(tgv.DynamicColumnPrefix, tableColumnName, dInfo.BaseIndex));
                    tgv[dynInfo.ColumnIndex, rowIndex].Value = switcherName;
                }
                return true;
            }
        }
    }
}
