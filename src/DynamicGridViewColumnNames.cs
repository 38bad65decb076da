/*
 * Builds a lookup table that ties string keys to the actual DataGridViewColumn objects of the
 * application's table grids, so other code can find a column by key instead of by its designer
 * name. The constructor asks frmTallySystem for each grid by GridType and captures column
 * references once. After that, every query scans the same array: GetColumnProperty finds an entry
 * by key, and GetColumn and GetColumnIndex build on it. GetColumns, GetVisibleColumns and
 * GetInvisibleColumns gather one grid's columns in table order. Several keys can share one column,
 * so the list methods drop repeats.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace TallyConsoleApplication
{
    /// <summary>
    /// The grids must already exist and hold their columns when an instance is built, because
    /// references are taken only in the constructor. Columns added to a grid later are never picked
    /// up. If a grid's columns are rebuilt, the table keeps pointing at the old column objects.
    /// </summary>
    public class DynamicGridViewColumnNames
    {
        /// <summary>
        /// One row of the lookup table: a grid, the string key that names the entry, a column of
        /// that grid, and a flag that sorts the column into the visible or invisible list. All
        /// fields are public and mutable, and ColumnNameList exposes the live array. Changing a
        /// field therefore changes what every later lookup returns.
        /// </summary>
        public class GridViewColumnStruct
        {
            /// <summary>
            /// The list methods compare this field against their argument with ==, so only entries
            /// built from that same grid are returned.
            /// </summary>
            public DynamicTableGridView _gridView;
            /// <summary>
            /// The lookup key. GetColumnProperty matches it with string ==, which is ordinal and
            /// case-sensitive, and the first entry with an equal key wins.
            /// </summary>
            public string _customInterfaceNodeName;
            /// <summary>
            /// The column itself, resolved by its Name when the table is built. Its Index is used
            /// both for GetColumnIndex and to re-read the column from _gridView in the list
            /// methods.
            /// </summary>
            public DataGridViewColumn _column;
            /// <summary>
            /// This flag belongs to the table only: nothing here reads or sets
            /// DataGridViewColumn.Visible. It decides which of GetVisibleColumns and
            /// GetInvisibleColumns returns the column.
            /// </summary>
            public bool _visible;

            /// <summary>
            /// Convenience overload for the common case: the entry counts as visible. Most table
            /// rows use it.
            /// </summary>
            public GridViewColumnStruct(DynamicTableGridView gridview, string interfaceNodeName, DataGridViewColumn col)
            {
                this._gridView = gridview;
                this._customInterfaceNodeName = interfaceNodeName;
                this._column = col;
                // Defaulting to true means only rows that pass false explicitly, such as the
                // unique-ID and sort-index columns, end up in GetInvisibleColumns.
                this._visible = true;
            }

            /// <summary>
            /// Full overload, used where a column must be reported as invisible, for example the ID
            /// and sort-index entries of the port, display, signal, source, destination and
            /// resource I/O grids.
            /// </summary>
            public GridViewColumnStruct(DynamicTableGridView gridview, string interfaceNodeName, DataGridViewColumn col, bool visible)
            {
                this._gridView = gridview;
                this._customInterfaceNodeName = interfaceNodeName;
                this._column = col;
                this._visible = visible;
            }
        }

        /// <summary>
        /// Filled once by the constructor and only read afterwards by the lookup methods. Array
        /// order matters: the list methods return columns in the order their first matching entry
        /// appears here, and GetColumnProperty returns the first entry whose key matches.
        /// </summary>
        private GridViewColumnStruct[] gridViewColumnTable;

        /// <summary>
        /// Gathers every grid first so each table row can refer to it by a local variable. The grid
        /// references are then held in the entries, which compare them by == later.
        /// </summary>
        public DynamicGridViewColumnNames()
        {
            // Each GetGridView call selects one grid by its GridType value. The local names below
            // only serve the table rows that follow.
            DynamicTableGridView tsiGridView = frmTallySystem.GetGridView(GridType.TSI_SYSTEMS);
            DynamicTableGridView commPortGridView = frmTallySystem.GetGridView(GridType.PORT_DEVICE);
            DynamicTableGridView resourceIOGridView = frmTallySystem.GetGridView(GridType.RESOURCE_IO_ITEMS);
            DynamicTableGridView displayGridView = frmTallySystem.GetGridView(GridType.UMD_DEVICE);
            DynamicTableGridView parallelGridView = frmTallySystem.GetGridView(GridType.PARALLEL_DEVICE_INTERFACE);
            DynamicTableGridView gpiInputGridView = frmTallySystem.GetGridView(GridType.GPI_INPUT_DEFINITIONS);
            DynamicTableGridView gpiOutputGridView = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            DynamicTableGridView signalsGridView = frmTallySystem.GetGridView(GridType.SIGNALS);
            DynamicTableGridView sourceGridView = frmTallySystem.GetGridView(GridType.SOURCE); 
            DynamicTableGridView inputDefGridView = frmTallySystem.GetGridView(GridType.INPUT_DEFINITIONS);
            DynamicTableGridView destGridView = frmTallySystem.GetGridView(GridType.DESTINATION);
            DynamicTableGridView tallyMapsGridView = frmTallySystem.GetGridView(GridType.TALLY_AREAS_LIST);
            DynamicTableGridView tallyMapGridView = frmTallySystem.GetGridView(GridType.TALLY_AREA);
            DynamicTableGridView monitorWallGridView = frmTallySystem.GetGridView(GridType.MONITOR_WALL);
            // The status-expression grid backs three groups of keys, UMD, GPI and RCP, which point
            // at the same underlying columns.
            DynamicTableGridView umdExpGridView = frmTallySystem.GetGridView(GridType.STATUS_DEVICE_EXPRESSION);
            DynamicTableGridView outCtrlGridView = frmTallySystem.GetGridView(GridType.OUTPUT_CONTROL);
            // The subroutine entries at the end of the table are built on the grid returned for
            // GridType.GLOBAL_EXPRESSION.
            DynamicTableGridView subroutineGridView = frmTallySystem.GetGridView(GridType.GLOBAL_EXPRESSION);
            DynamicTableGridView rcpMacroGridView = frmTallySystem.GetGridView(GridType.RCP_MACRO_DEFINITIONS);
            DynamicTableGridView rcpButtonGroupsGridView = frmTallySystem.GetGridView(GridType.RCP_BUTTON_GROUPS);
            DynamicTableGridView tallyMapInputsGridView = frmTallySystem.GetGridView(GridType.TALLY_MAP_INPUTS);
            
            // Each row pairs a key with a column looked up by its designer Name in the matching
            // grid's Columns collection. The same column can appear under several keys. For
            // example, deviceExpNameColumn is stored under UMDStatusExpName, GPIStatusExpName and
            // RCPStatusExpName. All three lookups return one object, and
            // GetColumns(umdExpGridView) lists it once. Rows are grouped by grid, and the order
            // within a group is the order the list methods return.
            this.gridViewColumnTable = new GridViewColumnStruct[]
            {
                new GridViewColumnStruct(tsiGridView, "TSISystemColActive", tsiGridView.Columns["ActiveTSIColumn"]),
                new GridViewColumnStruct(tsiGridView, "TSISystemColBackup", tsiGridView.Columns["BackupTSIColumn"]),
                new GridViewColumnStruct(tsiGridView, "TSISystemColName", tsiGridView.Columns["TSINameColumn"]),
                new GridViewColumnStruct(tsiGridView, "TSISystemColInterfaceNum", tsiGridView.Columns["TSIInterfaceColumn"]),
                new GridViewColumnStruct(tsiGridView, "TSISystemColIPAddress", tsiGridView.Columns["TSIAddressColumn"]),
                new GridViewColumnStruct(tsiGridView, "TSISystemColNetworkName", tsiGridView.Columns["TSINetworksColumn"]),

                new GridViewColumnStruct(commPortGridView, "CommPortColID", commPortGridView.Columns["PortUniqueIDColumn"],false),
                new GridViewColumnStruct(commPortGridView, "CommPortColName", commPortGridView.Columns["PortNameColumn"]),
                new GridViewColumnStruct(commPortGridView, "CommPortColTSI", commPortGridView.Columns["PortTSIColumn"]),
                new GridViewColumnStruct(commPortGridView, "CommPortColType", commPortGridView.Columns["PortTypeColumn"]),
                new GridViewColumnStruct(commPortGridView, "CommPortColLevel", commPortGridView.Columns["RouterLevelColumn"]),
                new GridViewColumnStruct(commPortGridView, "CommPortColProtocol", commPortGridView.Columns["PortProtocolColumn"]),
                new GridViewColumnStruct(commPortGridView, "CommPortColPortName", commPortGridView.Columns["ParallelPortColumn"]),
                new GridViewColumnStruct(commPortGridView, "CommPortColUMDGroupName", commPortGridView.Columns["UMDGroupNameColumn"]),
                new GridViewColumnStruct(commPortGridView, "CommPortColAddress", commPortGridView.Columns["ParallelAddressColumn"]),
                new GridViewColumnStruct(commPortGridView, "CommPortColPrimaryIP", commPortGridView.Columns["UMDPrimaryIPColumn"]),

                new GridViewColumnStruct(displayGridView, "DisplayColID", displayGridView.Columns["UMDUniqueID"],false),
                new GridViewColumnStruct(displayGridView, "DisplayColName", displayGridView.Columns["UMDDeviceNameColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColPort", displayGridView.Columns["UMDDevicePortColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColSerial", displayGridView.Columns["UMDSerialIDColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColSection", displayGridView.Columns["UMDSectionColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColTallyArea", displayGridView.Columns["UMDTallyAreaColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColMonitoringStyle", displayGridView.Columns["UMDControlStyleColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColMonitoringDesc", displayGridView.Columns["UMDStyleDescColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColTextOverride", displayGridView.Columns["UMDStyleOverrideColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColLiveView", displayGridView.Columns["UMDSRDisplayColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColRawControl", displayGridView.Columns["UMDRawControlColumn"]),
                new GridViewColumnStruct(displayGridView, "DisplayColRawExpression", displayGridView.Columns["UMDRawExpressionColumn"]),

                new GridViewColumnStruct(parallelGridView, "ParallelColName", parallelGridView.Columns["ParallelDeviceNameColumn"]),
                new GridViewColumnStruct(parallelGridView, "ParallelColPort", parallelGridView.Columns["ParallelDevicePortColumn"]),
                new GridViewColumnStruct(parallelGridView, "ParallelColType", parallelGridView.Columns["ParallelDeviceTXITypeColumn"]), 
                new GridViewColumnStruct(parallelGridView, "ParallelColIPAddress", parallelGridView.Columns["ParallelDeviceIPAddressColumn"]),
                new GridViewColumnStruct(parallelGridView, "ParallelColSerial", parallelGridView.Columns["ParallelDeviceRCPSerialColumn"]),
                new GridViewColumnStruct(parallelGridView, "ParallelColSize", parallelGridView.Columns["ParallelDeviceSizeColumn"]),
                new GridViewColumnStruct(parallelGridView, "ParallelColAddress", parallelGridView.Columns["ParallelDeviceAddressColumn"]),

                new GridViewColumnStruct(gpiInputGridView, "GPIInputColAlias", gpiInputGridView.Columns["gpiInputAliasColumn"]),
                new GridViewColumnStruct(gpiInputGridView, "GPIInputColNumber", gpiInputGridView.Columns["gpiInputNumberColumn"]),
                new GridViewColumnStruct(gpiInputGridView, "GPIInputColAddress", gpiInputGridView.Columns["gpiInputAddressColumn"]),
                new GridViewColumnStruct(gpiInputGridView, "GPIInputColLiveDisp", gpiInputGridView.Columns["gpiInputLiveDispColumn"]),
                new GridViewColumnStruct(gpiInputGridView, "GPIInputColColor", gpiInputGridView.Columns["gpiInputColorSelectColumn"]),

                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColSendVirtual", gpiOutputGridView.Columns["GPIOutSendVirtualColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColName", gpiOutputGridView.Columns["GPIOutNameColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColAddress", gpiOutputGridView.Columns["GPIOutAddressColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColSize", gpiOutputGridView.Columns["GPIOutSizeColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColMonitoringStyle", gpiOutputGridView.Columns["GPIOutStyleColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColMonitoringDesc", gpiOutputGridView.Columns["GPIOutStyleDescColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColTallyArea", gpiOutputGridView.Columns["GPIOutTallyAreaColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColLiveDisp", gpiOutputGridView.Columns["GPIOutLiveDispColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColColor", gpiOutputGridView.Columns["GPIOutColorColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColRawControl", gpiOutputGridView.Columns["GPIOutRawControlColumn"]),
                new GridViewColumnStruct(gpiOutputGridView, "GPIOutputColRawExpression", gpiOutputGridView.Columns["GPIOutRawExpressionColumn"]),

                new GridViewColumnStruct(signalsGridView, "SignalColID", signalsGridView.Columns["SignalUniqueIDColumn"], false),
                new GridViewColumnStruct(signalsGridView, "SignalColName", signalsGridView.Columns["SignalNameColumn"]),
                new GridViewColumnStruct(signalsGridView, "SignalColOriginDevice", signalsGridView.Columns["SignalOriginDeviceColumn"]),
                new GridViewColumnStruct(signalsGridView, "SignalColOriginIO", signalsGridView.Columns["SignalOriginIOColumn"]),
                new GridViewColumnStruct(signalsGridView, "SignalColSortIdx", signalsGridView.Columns["SignalSortIndexColumn"], false),

                new GridViewColumnStruct(sourceGridView, "SourceColID", sourceGridView.Columns["SourceUniqueIDColumn"], false),
                new GridViewColumnStruct(sourceGridView, "SourceColName", sourceGridView.Columns["SourceNameColumn"]),
                new GridViewColumnStruct(sourceGridView, "SourceColShort", sourceGridView.Columns["SourceShortNameColumn"]),
                new GridViewColumnStruct(sourceGridView, "SourceColLong", sourceGridView.Columns["SourceLongNameColumn"]),
                new GridViewColumnStruct(sourceGridView, "SourceColStyleA", sourceGridView.Columns["SourceStyleAColumn"]),
                new GridViewColumnStruct(sourceGridView, "SourceColStyleB", sourceGridView.Columns["SourceStyleBColumn"]),
                new GridViewColumnStruct(sourceGridView, "SourceColRedirect", sourceGridView.Columns["SourceRedirectColumn"]),
                new GridViewColumnStruct(sourceGridView, "SourceColPriority", sourceGridView.Columns["SourcePriorityColumn"]),
                new GridViewColumnStruct(sourceGridView, "SourceColSortIdx", sourceGridView.Columns["SourceSortIndexColumn"], false),

                new GridViewColumnStruct(inputDefGridView, "InputDefColAlias", inputDefGridView.Columns["inputDefnAliasColumn"]),
                new GridViewColumnStruct(inputDefGridView, "InputDefColDevice", inputDefGridView.Columns["inputDefnDeviceColumn"]),
                new GridViewColumnStruct(inputDefGridView, "InputDefColDeviceIO", inputDefGridView.Columns["inputDefnDeviceIOColumn"]),
                

                new GridViewColumnStruct(destGridView, "DestColID", destGridView.Columns["DestinationUniqueIDColumn"], false),
                new GridViewColumnStruct(destGridView, "DestColName", destGridView.Columns["DestinationNameColumn"]),
                new GridViewColumnStruct(destGridView, "DestColOutputDevice", destGridView.Columns["DestDeviceOutputColumn"]),
                new GridViewColumnStruct(destGridView, "DestColOutputIO", destGridView.Columns["DestDeviceOutputIOColumn"]),
                new GridViewColumnStruct(destGridView, "DestColStyle", destGridView.Columns["DestControlStyleColumn"]),
                new GridViewColumnStruct(destGridView, "DestColStyleDesc", destGridView.Columns["DestStyleDescColumn"]),
                new GridViewColumnStruct(destGridView, "DestColRawControl", destGridView.Columns["DestRawControlColumn"]),
                new GridViewColumnStruct(destGridView, "DestColRawExpression", destGridView.Columns["DestRawExpressionColumn"]),


                new GridViewColumnStruct(resourceIOGridView, "ResIOColID", resourceIOGridView.Columns["ResourceIOUniqueIDColumn"], false),
                new GridViewColumnStruct(resourceIOGridView, "ResIOColName", resourceIOGridView.Columns["ResourceIONameColumn"]),
                new GridViewColumnStruct(resourceIOGridView, "ResIOColShort", resourceIOGridView.Columns["ResourceIOShortNameColumn"]),
                new GridViewColumnStruct(resourceIOGridView, "ResIOColLong", resourceIOGridView.Columns["ResourceIOLongNameColumn"]),
                new GridViewColumnStruct(resourceIOGridView, "ResIOColStyleA", resourceIOGridView.Columns["ResourceIOStyleAColumn"]),
                new GridViewColumnStruct(resourceIOGridView, "ResIOColStyleB", resourceIOGridView.Columns["ResourceIOStyleBColumn"]),
                new GridViewColumnStruct(resourceIOGridView, "ResIOColInputType", resourceIOGridView.Columns["ResourceIOReentryColumn"]),
                new GridViewColumnStruct(resourceIOGridView, "ResIOColRedirect", resourceIOGridView.Columns["ResourceIORedirectColumn"]),
                new GridViewColumnStruct(resourceIOGridView, "ResIOColPriority", resourceIOGridView.Columns["ResourceIOPriorityColumn"]),

                new GridViewColumnStruct(tallyMapsGridView, "TallyAreasListColName", tallyMapsGridView.Columns["taNameColumn"]),
                new GridViewColumnStruct(tallyMapGridView, "TallyAreaColTypeName", tallyMapGridView.Columns["TallyTypeColumn"]),

                new GridViewColumnStruct(monitorWallGridView, "MonitorWallColName", monitorWallGridView.Columns["MonitorWallNameColumn"]),
                new GridViewColumnStruct(monitorWallGridView, "MonitorWallColStatus", monitorWallGridView.Columns["MonitorWallViewButtonColumn"]),

                new GridViewColumnStruct(rcpButtonGroupsGridView, "RCPGroupColName", rcpButtonGroupsGridView.Columns["RCPBtnGroupsNameColumn"]),
                new GridViewColumnStruct(rcpButtonGroupsGridView, "RCPGroupColStyle", rcpButtonGroupsGridView.Columns["RCPBtnGroupsControlStyleColumn"]),
                new GridViewColumnStruct(rcpButtonGroupsGridView, "RCPGroupColAssigned", rcpButtonGroupsGridView.Columns["RCPBtnGroupsMacrosColumn"]),
                new GridViewColumnStruct(rcpButtonGroupsGridView, "RCPGroupColComments", rcpButtonGroupsGridView.Columns["RCPBtnGroupsCommentColumn"]),

                new GridViewColumnStruct(rcpMacroGridView, "MacroDefColName", rcpMacroGridView.Columns["RCPMacroNameColumn"]),
                new GridViewColumnStruct(rcpMacroGridView, "MacroDefColValue", rcpMacroGridView.Columns["RCPMacroValueColumn"]),
                new GridViewColumnStruct(rcpMacroGridView, "MacroDefColComment", rcpMacroGridView.Columns["RCPMacroCommentColumn"]),

                new GridViewColumnStruct(tallyMapInputsGridView, "TallyMapInputsColName", tallyMapInputsGridView.Columns["tallyMapNameColumn"]),
                new GridViewColumnStruct(tallyMapInputsGridView, "TallyMapInputsColStyle", tallyMapInputsGridView.Columns["tallyMapControlStyleColumn"]),
                new GridViewColumnStruct(tallyMapInputsGridView, "TallyMapInputsColDesc", tallyMapInputsGridView.Columns["tallyMapInputObjectsColumn"]),
                new GridViewColumnStruct(tallyMapInputsGridView, "TallyMapInputsColOutDevType", tallyMapInputsGridView.Columns["tallyMapOutputTypeColumn"]),
                new GridViewColumnStruct(tallyMapInputsGridView, "TallyMapInputsColRawControl", tallyMapInputsGridView.Columns["tallyMapRawControlColumn"]),
                new GridViewColumnStruct(tallyMapInputsGridView, "TallyMapInputsColRawExpression", tallyMapInputsGridView.Columns["tallyMapRawExpressionColumn"]),

                #region UMD/GPI/RCP Status Exp
                new GridViewColumnStruct(umdExpGridView, "UMDStatusExpName", umdExpGridView.Columns["deviceExpNameColumn"]),
                new GridViewColumnStruct(umdExpGridView, "UMDStatusExpStyleType", umdExpGridView.Columns["deviceExpStyleTypeColumn"]),
                new GridViewColumnStruct(umdExpGridView, "UMDStatusExpDefault", umdExpGridView.Columns["deviceExpDefaultColumn"]),
                new GridViewColumnStruct(umdExpGridView, "UMDStatusExpControlExp", umdExpGridView.Columns["deviceExpControlColumn"]),
                new GridViewColumnStruct(umdExpGridView, "UMDStatusExpTallyMapExp", umdExpGridView.Columns["deviceExpTallyMapCtrlColumn"]),
                new GridViewColumnStruct(umdExpGridView, "UMDStatusExpDesc", umdExpGridView.Columns["deviceExpDescColumn"]),
                new GridViewColumnStruct(umdExpGridView, "UMDStatusExpComment", umdExpGridView.Columns["deviceExpCommentColumn"]),

                new GridViewColumnStruct(umdExpGridView, "GPIStatusExpName", umdExpGridView.Columns["deviceExpNameColumn"]),
                new GridViewColumnStruct(umdExpGridView, "GPIStatusExpStyleType", umdExpGridView.Columns["deviceExpStyleTypeColumn"]),
                new GridViewColumnStruct(umdExpGridView, "GPIStatusExpDefault", umdExpGridView.Columns["deviceExpDefaultColumn"]),
                new GridViewColumnStruct(umdExpGridView, "GPIStatusExpControlExp", umdExpGridView.Columns["deviceExpControlColumn"]),
                new GridViewColumnStruct(umdExpGridView, "GPIStatusExpTallyMapExp", umdExpGridView.Columns["deviceExpTallyMapCtrlColumn"]),
                new GridViewColumnStruct(umdExpGridView, "GPIStatusExpDesc", umdExpGridView.Columns["deviceExpDescColumn"]),
                new GridViewColumnStruct(umdExpGridView, "GPIStatusExpTallyMapInputLbl", umdExpGridView.Columns["deviceExpTallyMapInputLabelColumn"]),
                new GridViewColumnStruct(umdExpGridView, "GPIStatusExpComment", umdExpGridView.Columns["deviceExpCommentColumn"]),

                new GridViewColumnStruct(umdExpGridView, "RCPStatusExpName", umdExpGridView.Columns["deviceExpNameColumn"]),
                new GridViewColumnStruct(umdExpGridView, "RCPStatusExpStyleType", umdExpGridView.Columns["deviceExpStyleTypeColumn"]),
                new GridViewColumnStruct(umdExpGridView, "RCPStatusExpDefault", umdExpGridView.Columns["deviceExpDefaultColumn"]),
                new GridViewColumnStruct(umdExpGridView, "RCPStatusExpControlExp", umdExpGridView.Columns["deviceExpControlColumn"]),
                new GridViewColumnStruct(umdExpGridView, "RCPStatusExpTallyMapExp", umdExpGridView.Columns["deviceExpTallyMapCtrlColumn"]),
                new GridViewColumnStruct(umdExpGridView, "RCPStatusExpDesc", umdExpGridView.Columns["deviceExpDescColumn"]),
                new GridViewColumnStruct(umdExpGridView, "RCPStatusExpTallyMapInputLbl", umdExpGridView.Columns["deviceExpTallyMapInputLabelColumn"]),
                new GridViewColumnStruct(umdExpGridView, "RCPStatusExpBtnLbl", umdExpGridView.Columns["deviceExpRCPButtonNameColumn"]),
                new GridViewColumnStruct(umdExpGridView, "RCPStatusExpComment", umdExpGridView.Columns["deviceExpCommentColumn"]),
                #endregion

                new GridViewColumnStruct(outCtrlGridView, "CrosspointColName", outCtrlGridView.Columns["outCtrlStyleColumn"]),
                new GridViewColumnStruct(outCtrlGridView, "CrosspointColDefault", outCtrlGridView.Columns["outCtrlDefaultColumn"]),
                new GridViewColumnStruct(outCtrlGridView, "CrosspointColExpression", outCtrlGridView.Columns["outCtrlControlColumn"]),
                new GridViewColumnStruct(outCtrlGridView, "CrosspointColTallyMapExp", outCtrlGridView.Columns["outCtrlTallyMapCtrlColumn"]),
                new GridViewColumnStruct(outCtrlGridView, "CrosspointColDesc", outCtrlGridView.Columns["outCtrlDescColumn"]),
                new GridViewColumnStruct(outCtrlGridView, "CrosspointColComment", outCtrlGridView.Columns["outCtrlCommentColumn"]),

                new GridViewColumnStruct(subroutineGridView, "SubroutineColName", subroutineGridView.Columns["SubroutineNameColumn"]),
                new GridViewColumnStruct(subroutineGridView, "SubroutineColExpression", subroutineGridView.Columns["SubroutineExpressionColumn"]),
                new GridViewColumnStruct(subroutineGridView, "SubroutineColComment", subroutineGridView.Columns["SubroutineCommentColumn"]),
            };
        }

        /// <summary>
        /// Thin wrapper over GetColumnProperty that returns just the column. For example,
        /// GetColumn("SourceColName") yields the SourceNameColumn of the source grid. An unknown
        /// key yields null rather than throwing.
        /// </summary>
        public DataGridViewColumn GetColumn(string customInterfaceNodeName)
        {
            // The linear search happens here. This method only unwraps the result.
            GridViewColumnStruct gvTypes = this.GetColumnProperty(customInterfaceNodeName);

            if(gvTypes != null)
            {
                return gvTypes._column;
            }
            else
            {
                // Callers must check for null. GetColumnIndex relies on this value to return -1.
                return null;
            }
        }

        /// <summary>
        /// Sequential scan of the whole table. The cost grows with the number of entries on every
        /// call, and nothing is cached. Passing null finds nothing, since every key in the table is
        /// a non-null literal, so the result is null.
        /// </summary>
        public GridViewColumnStruct GetColumnProperty(string customInterfaceNodeName)
        {
            for (int i = 0; i < this.gridViewColumnTable.Length; i++)
            {
                GridViewColumnStruct gvType = this.gridViewColumnTable[i];

                // String == compares content, not reference, so a key built at runtime still
                // matches. Case must match exactly: "sourcecolname" finds nothing.
                if (gvType._customInterfaceNodeName == customInterfaceNodeName)
                {
                    // An early return means that if two entries ever shared a key, the later one
                    // could never be reached through this method.
                    return gvType;
                }
            }

            // Reached when no key matches. Both GetColumn and GetColumnIndex turn this into their
            // own "not found" value.
            return null;
        }

        /// <summary>
        /// Translates a key to the column's position in its grid's Columns collection, read live
        /// from DataGridViewColumn.Index. The result follows any later reordering of that
        /// collection. For example, if SourceNameColumn is at position 2,
        /// GetColumnIndex("SourceColName") returns 2.
        /// </summary>
        public int GetColumnIndex(string customInterfaceNodeName)
        {
            // The null check below depends on GetColumn passing through the null from
            // GetColumnProperty.
            DataGridViewColumn col = this.GetColumn(customInterfaceNodeName);

            if(col != null)
            {
                // Index comes from the column itself. A column that is not attached to a
                // DataGridView reports -1 there too, so -1 cannot tell "unknown key" from
                // "detached column".
                return col.Index;
            }
            
            // -1 is the "not found" value, so callers must test it before using the result as an
            // index.
            return -1;
        }

        /// <summary>
        /// Returns every column the table knows for one grid, in table order, whatever their
        /// visibility flag. A grid that appears in no entry, or a null argument, gives an empty
        /// list rather than null. Each call builds a new list.
        /// </summary>
        public List<DataGridViewColumn> GetColumns(DynamicTableGridView dgv)
        {
            // A new list per call, so callers may change it freely without affecting the table.
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();

            for (int i = 0; i < this.gridViewColumnTable.Length; i++)
            {
                GridViewColumnStruct gvType = this.gridViewColumnTable[i];

                // Reference comparison on the grid: passing a different instance of the same kind
                // of grid matches nothing.
                if (gvType._gridView == dgv)
                {
                    // The column is read back from the grid through its current Index instead of
                    // using _column directly, so the list holds whatever column sits at that
                    // position now. Contains removes duplicates from shared keys. For example, the
                    // three status-expression groups all name deviceExpNameColumn, and the first
                    // occurrence is the only one added.
                    if (!cols.Contains(gvType._gridView.Columns[gvType._column.Index]))
                    {
                        // The same indexed read as the check above, so the object added is the one
                        // just tested for presence.
                        cols.Add(gvType._gridView.Columns[gvType._column.Index]);
                    }
                }
            }

            // Ordered by first appearance in the table. For the signals grid that is ID, name,
            // origin device, origin I/O, then sort index.
            return cols;
        }

        /// <summary>
        /// Same scan as GetColumns, limited to entries whose _visible flag is true. It reads only
        /// the table's flag and never DataGridViewColumn.Visible. For the source grid, this drops
        /// SourceUniqueIDColumn and SourceSortIndexColumn and keeps the other source columns in
        /// table order.
        /// </summary>
        public List<DataGridViewColumn> GetVisibleColumns(DynamicTableGridView dgv)
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();

            for (int i = 0; i < this.gridViewColumnTable.Length; i++)
            {
                GridViewColumnStruct gvType = this.gridViewColumnTable[i];

                // Both conditions must hold. The grid test comes first, so entries for other grids
                // are skipped whatever their flag.
                if (gvType._gridView == dgv && gvType._visible)
                {
                    // This duplicate check matters for the status-expression grid, where up to
                    // three entries point at the same column. Those entries all use the default
                    // visible flag, so each shared column lands here once.
                    if (!cols.Contains(gvType._gridView.Columns[gvType._column.Index]))
                    {
                        cols.Add(gvType._gridView.Columns[gvType._column.Index]);
                    }
                }
            }

            // May be empty, for example for a grid whose entries are all marked invisible, or one
            // that has no entries.
            return cols;
        }

        /// <summary>
        /// Mirror of GetVisibleColumns, keeping only entries built with visible set to false. For
        /// the signals grid, this returns SignalUniqueIDColumn and then SignalSortIndexColumn. A
        /// column listed under two keys with different flags would appear in both lists, since each
        /// method filters entries, not columns.
        /// </summary>
        public List<DataGridViewColumn> GetInvisibleColumns(DynamicTableGridView dgv)
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();

            for (int i = 0; i < this.gridViewColumnTable.Length; i++)
            {
                GridViewColumnStruct gvType = this.gridViewColumnTable[i];

                // The negated flag is the only difference from GetVisibleColumns. The grid test
                // still limits the result to one grid.
                if (gvType._gridView == dgv && !gvType._visible)
                {
                    // Same index-based re-read and duplicate check as the other list methods, so
                    // the order and the handling of repeats match them.
                    if (!cols.Contains(gvType._gridView.Columns[gvType._column.Index]))
                    {
                        cols.Add(gvType._gridView.Columns[gvType._column.Index]);
                    }
                }
            }

            // Often empty. Grids such as the TSI or parallel grid have no entry with the flag set
            // to false.
            return cols;
        }


        /// <summary>
        /// Exposes the backing array itself, not a copy. Replacing an element or editing an entry's
        /// fields changes what every lookup and list method returns afterwards.
        /// </summary>
        public GridViewColumnStruct[] ColumnNameList { get { return this.gridViewColumnTable; } }
    }
}
