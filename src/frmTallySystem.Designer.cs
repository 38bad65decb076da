using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : System.Windows.Forms.Form
    {
        #region Windows Form Designer generated code

        private void InitializeVariables()
        {
            // initialize list of all device config controls
            deviceConfigurationPanelControls = new Control[]
            {
                portDeviceAddress, 
                portIP1, portIP2, overridePort1Box, overridePort2Box, 
                portPortNum1, portPortNum2, 
                portPrimaryCOM, portSecondaryCOM, 
                portBaud, portDataBits, portStopBits, portParity,
                overrideCommBox, nameSourceCheckBox, reentryCheckBox,
                routerCreateAllInputsCheckBox, routerCreateAllOutputsCheckBox, routerNonVolatileXptCheckBox
            };

            // initialize list of all grid views
            gridViewList = new DynamicTableGridView[]
            {
                signalGridView, sourceGridView, destGridView, tallyAreaGridView, tallyAreasListGridView,
                portDeviceGridView, UMDGridView, GPIOutGridView, 
                ParallelDeviceGridView, deviceExpGridView, globExpGridView, TSIGridView,
                outCtrlGridView, monitorWallGridView, macroEditorGridView, resIOGridView, inputDefnGridView,
                GPIInputDefinitionGridView, RCPButtonGroupsGridView, tallyMapInputsGridView
             };

            // initialize the list of all expression trees
            treeViewList = new MultiselectTreeView[]
            {
                hardwareTree, displaysTree, GPIInputTree, sourceSignalTree, layoutTree, expressionTree
            };

            // initialize full TSI update to true
            isFullTSIUpldate = true;
            // initialize GPI Input tree changed flag to false
            GPIInputTreePendingUpdate = false;
            // initialize tally type io changed flag to false
            tallyTypeIOSpecPendingUpdate = false;

            Tables.controlPanelList = new System.ComponentModel.BindingList<CPanel>();
            bs = new BindingSource();

            // instantiate binding lists
            InitializeFilterBindingList<UMDControlExpression>(ref Tables.umdControlExpList);
            InitializeFilterBindingList<GPIOutputControlExpression>(ref Tables.gpiControlExpList);
            InitializeFilterBindingList<LEDControlExpression>(ref Tables.LEDControlExpList);
            deviceExpGridView.AutoGenerateColumns = false;
            deviceExpGridView.PrimaryColumnIndex = 0;
            deviceExpGridView.DeleteColumnIndex = deviceExpGridView.PrimaryColumnIndex;
            // name
            deviceExpGridView.Columns[0].DataPropertyName = "Name";
            // style type
            deviceExpGridView.Columns[1].DataPropertyName = "StyleType";
            // default type
            deviceExpGridView.Columns[2].DataPropertyName = "DefaultType";
            // primary text
            deviceExpGridView.Columns[3].DataPropertyName = "RTFPrimaryExpression";
            // second text
            deviceExpGridView.Columns[4].DataPropertyName = "RTFSecondaryExpression";
            // description
            deviceExpGridView.Columns[5].DataPropertyName = "Description";
            // tally mapper input label
            deviceExpGridView.Columns[6].DataPropertyName = "TallyMapperInputLabel";
            // secondary description
            deviceExpGridView.Columns[7].DataPropertyName = "SecondaryDescription";
            // comment
            deviceExpGridView.Columns[8].DataPropertyName = "Comment";
            deviceExpGridView.FillerColumn = deviceExpFillerColumn;
            // add the specified columns to be used as expression columns, and replacement will be done in them
            deviceExpGridView.ExpressionColumns.Add((DataGridViewColumn)deviceExpControlColumn);
            deviceExpGridView.ExpressionColumns.Add((DataGridViewColumn)deviceExpTallyMapCtrlColumn);

            Predicate<UMDControlExpression> umdCEPred = delegate(UMDControlExpression ce)
            {
                if ((ce != null) && (ce.Name != null) && (!ce.Name.StartsWith(Constants.COMMENT_SYMBOL))) return true;
                else return false;
            };

            Predicate<LEDControlExpression> rcpCEPred = delegate(LEDControlExpression ce)
            {
                if ((ce != null) && (ce.Name != null) && (!ce.Name.StartsWith(Constants.COMMENT_SYMBOL))) return true;
                else return false;
            };

            Predicate<GPIOutputControlExpression> gpiCEPred = delegate(GPIOutputControlExpression ce)
            {
                if ((ce != null) && (ce.Name != null) && (!ce.Name.StartsWith(Constants.COMMENT_SYMBOL))) return true;
                else return false;
            };

            Tables.umdControlExpList.Filter(umdCEPred);
            Tables.gpiControlExpList.Filter(gpiCEPred);
            Tables.LEDControlExpList.Filter(rcpCEPred);
            
            InitializeBindingList<ExtendedGlobalTable>(ref Tables.extendedGlobalExpList);
            globExpGridView.AutoGenerateColumns = false;
            globExpGridView.PrimaryColumnIndex = 0;    // primary
            globExpGridView.DeleteColumnIndex = globExpGridView.PrimaryColumnIndex;
            // name
            globExpGridView.Columns[0].DataPropertyName = "Name";
            // text
            globExpGridView.Columns[1].DataPropertyName = "RTFPrimaryExpression";
            // comment
            globExpGridView.Columns[2].DataPropertyName = "Comment";
            globExpGridView.ParentTreeListNode = expressionTree.Nodes["globalControlNode"];
            globExpGridView.FillerColumn = globExpFillerColumn;
            // add the specified columns to be used as expression columns, and replacement will be done in them
            globExpGridView.ExpressionColumns.Add((DataGridViewColumn)SubroutineExpressionColumn);

            InitializeFilterBindingList<ControlExpression>(ref Tables.outputControlExpList);
            outCtrlGridView.AutoGenerateColumns = false;
            outCtrlGridView.PrimaryColumnIndex = 0;
            outCtrlGridView.DeleteColumnIndex = outCtrlGridView.PrimaryColumnIndex;
            // name
            outCtrlGridView.Columns[0].DataPropertyName = "Name";
            // style type
            outCtrlGridView.Columns[1].DataPropertyName = "StyleType";
            // default type
            outCtrlGridView.Columns[2].DataPropertyName = "DefaultType";
            // primary text
            outCtrlGridView.Columns[3].DataPropertyName = "RTFPrimaryExpression";
            // second text
            outCtrlGridView.Columns[4].DataPropertyName = "RTFSecondaryExpression";
            // description
            outCtrlGridView.Columns[5].DataPropertyName = "Description";
            // tally mapper input label
            outCtrlGridView.Columns[6].DataPropertyName = "TallyMapperInputLabel";
            // comment
            outCtrlGridView.Columns[7].DataPropertyName = "Comment";
            outCtrlGridView.FillerColumn = outCtrlFillerColumn;
            // add the specified columns to be used as expression columns, and replacement will be done in them
            outCtrlGridView.ExpressionColumns.Add((DataGridViewColumn)outCtrlControlColumn);
            outCtrlGridView.ExpressionColumns.Add((DataGridViewColumn)outCtrlTallyMapCtrlColumn);
            outCtrlGridView.ParentTreeListNode = expressionTree.Nodes["outputControlNode"];

            Predicate<ControlExpression> outCEPred = delegate(ControlExpression ce)
            {
                if ((ce != null) && (ce.Name != null) && (ce.Name.StartsWith(Constants.COMMENT_SYMBOL))) return false;
                else return true;
            };

            Tables.outputControlExpList.Filter(outCEPred);

            InitializeBindingList<TallyType>(ref Tables.tallyTypeList);

            InitializeBindingList<TallyArea>(ref Tables.multiCRTallyAreaList);
            InitializeBindingList<TallyArea>(ref Tables.legacyTallyAreaList);
            tallyAreaGridView.AutoGenerateColumns = false;
            tallyAreaGridView.PrimaryColumnIndex = 0;
            tallyAreaGridView.DeleteColumnIndex = tallyAreaGridView.PrimaryColumnIndex;
            // name
            tallyAreaGridView.Columns[0].DataPropertyName = "TallyTypeName";
            tallyAreaGridView.ParentTreeListNode = layoutTree.Nodes["TallyNode"].Nodes["singleCRNode"];
            tallyAreaGridView.DynamicColumnPrefix = "Destination";
            tallyAreaGridView.DynamicColumnType = DynamicColumnType.DROPDOWN;
            tallyAreaGridView.SetDynamicColumnHeaderTextCallback(new DynamicTableGridView.ColumnHeaderTextDelegate(DynamicColumnHeaderTextTallyArea));

            tallyAreasListGridView.AutoGenerateColumns = false;
            tallyAreasListGridView.PrimaryColumnIndex = 0;
            tallyAreasListGridView.DeleteColumnIndex = tallyAreasListGridView.PrimaryColumnIndex;
            // name
            tallyAreasListGridView.Columns[0].DataPropertyName = "Name";
            tallyAreasListGridView.FillerColumn = taFillerColumn;

            // this is our RCP Layout implementation, analogous to tally type
            InitializeBindingList<RCPLayout>(ref Tables.RCPLayoutList);
            InitializeBindingList<MonitorWall>(ref Tables.monitorWallList);
            monitorWallGridView.AutoGenerateColumns = false;
            monitorWallGridView.PrimaryColumnIndex = 0;
            monitorWallGridView.DeleteColumnIndex = monitorWallGridView.PrimaryColumnIndex;
            // name
            monitorWallGridView.Columns[0].DataPropertyName = "Name";
            // cell
            monitorWallGridView.Columns[1].DataPropertyName = "Cell";
            monitorWallGridView.FillerColumn = MonitorWallFilterColumn;

            InitializeFilterBindingList<Interconnect>(ref Tables.interconnectList);
            signalGridView.AutoGenerateColumns = false;
            signalGridView.PrimaryColumnIndex = 1;
            signalGridView.DeleteColumnIndex = signalGridView.PrimaryColumnIndex;
            // ID
            signalGridView.Columns[0].DataPropertyName = "UniqueID";
            // name
            signalGridView.Columns[1].DataPropertyName = "Name";
            // sort index
            signalGridView.Columns[4].DataPropertyName = "TempSortIndex";
            // device and I/O specifications are handled dynamically
            SignalOriginDeviceColumn.DataPropertyName = "AvailableDeviceName";
            SignalOriginIOColumn.DataPropertyName = "AvailableDeviceIO";
            signalGridView.ParentTreeListNode = sourceSignalTree.Nodes["SignalNode"];
            signalGridView.DynamicColumnPrefix = "Destination";
            signalGridView.SortIndexColumn = SignalSortIndexColumn;
            signalGridView.FillerColumn = SignalFillerColumn;
            signalGridView.SetDynamicColumnHeaderTextCallback(new DynamicTableGridView.ColumnHeaderTextDelegate(DynamicColumnHeaderTextIOSpec));
            signalGridView.PasteCellValidationType = DynamicColumnCellValidationType.INPUT;
            signalGridView.DataSource = Tables.interconnectList;
            SignalOriginDeviceColumn.DisplayMember = "AvailableDeviceName";
            SignalOriginDeviceColumn.ValueMember = "AvailableDeviceName";
            SignalOriginDeviceColumn.DataSource = availableResourceDevices.AvailabilityList;

            Predicate<Interconnect> interconnectPredicate = delegate(Interconnect path)
            {
                if (!String.IsNullOrEmpty(path.OriginName) && path.OriginName.StartsWith("*_DA::")) return false;
                else return true;
            };

            Tables.interconnectList.Filter(interconnectPredicate);

            InitializeFilterBindingList<PortDevice>(ref PortDeviceList.allPortDeviceList);
            InitializeFilterBindingList<PortDevice>(ref PortDeviceList.swrPortDeviceList);
            InitializeFilterBindingList<PortDevice>(ref PortDeviceList.rtrPortDeviceList);
            InitializeFilterBindingList<PortDevice>(ref PortDeviceList.umdPortDeviceList);
            InitializeFilterBindingList<PortDevice>(ref PortDeviceList.gpiPortDeviceList);
            portDeviceGridView.AutoGenerateColumns = false;
            portDeviceGridView.PrimaryColumnIndex = 1;
            portDeviceGridView.DeleteColumnIndex = portDeviceGridView.PrimaryColumnIndex;
            // ID
            portDeviceGridView.Columns[0].DataPropertyName = "UniqueID";
            // name
            portDeviceGridView.Columns[1].DataPropertyName = "Name";
            // TSI name
            portDeviceGridView.Columns[2].DataPropertyName = "TSIName";
            // type
            portDeviceGridView.Columns[3].DataPropertyName = "TypeName";
            // router level
            portDeviceGridView.Columns[4].DataPropertyName = "RouterLevel";
            // device
            portDeviceGridView.Columns[5].DataPropertyName = "Device";
            // parallel port
            portDeviceGridView.Columns[6].DataPropertyName = "ParallelPort";
            // primary VIP
            portDeviceGridView.Columns[7].DataPropertyName = "VIPGroupName";
            // parallel address block
            portDeviceGridView.Columns[8].DataPropertyName = "ParallelAddressBlock";
            // primary IP
            portDeviceGridView.Columns[9].DataPropertyName = "PrimaryIPOctets";
            portDeviceGridView.FillerColumn = PortFillerColumn;

            
            PortTSIColumn.DisplayMember = "Name";
            PortTSIColumn.DataSource = TSISystemList.tsiSystemList;

            PortProtocolColumn.DisplayMember = "ProtocolName";
            PortProtocolColumn.ValueMember = "Device";

            Predicate<PortDevice> filterDevices11 = delegate(PortDevice portDevice)
            {
                if (portDevice.Name == "*_DA") return false;
                else return true;
            };

            PortDeviceList.allPortDeviceList.Filter(filterDevices11);
            // router dest ports - if this is empty, there are no router devices in the system
            PortDeviceList.rtrPortDeviceList.Filter(filterDevices11);
            PortDeviceList.swrPortDeviceList.Filter(filterDevices11);
            PortDeviceList.umdPortDeviceList.Filter(filterDevices11);
            PortDeviceList.gpiPortDeviceList.Filter(filterDevices11);

            InitializeFilterBindingList<TopologyObject>(ref Tables.switcherRouterDeviceList);
            Predicate<TopologyObject> filterDevices2 = delegate(TopologyObject swr_rtr)
            {
                if (swr_rtr.Name == "*_DA") return false;
                else return true;
            };

            Tables.switcherRouterDeviceList.Filter(filterDevices2);

            InitializeBindingList<UMDDevice>(ref Tables.umdDeviceList);
            UMDGridView.AutoGenerateColumns = false;

            UMDGridView.PrimaryColumnIndex = 0;
            UMDGridView.DeleteColumnIndex = UMDDeviceNameColumn.Index;
            // ID
            UMDGridView.Columns[0].DataPropertyName = "UniqueID";
            // device number
            UMDGridView.Columns[1].DataPropertyName = "Name";
            // port
            UMDGridView.Columns[2].DataPropertyName = "PortName";
            // serial ID
            UMDGridView.Columns[3].DataPropertyName = "SerialID";
            // section string
            UMDGridView.Columns[4].DataPropertyName = "SectionString";
            // control style name
            UMDGridView.Columns[5].DataPropertyName = "ControlStyleName";
            // description
            UMDGridView.Columns[6].DataPropertyName = "ControlDescription";
            // control override
            UMDGridView.Columns[7].DataPropertyName = "ControlOverride";
            // tally area
            UMDGridView.Columns[8].DataPropertyName = "TallyArea";
            // live display
            UMDGridView.Columns[9].DataPropertyName = "LiveDisplayContent";
            // user defined raw control
            UMDGridView.Columns[BLANK_TAB].DataPropertyName = "RTFUserDefinedRawControl";
            // raw expression
            UMDGridView.Columns[TSI_SYSTEMS_TAB].DataPropertyName = "RawExpression";
            UMDGridView.FillerColumn = UMDFillerColumn;
            UMDGridView.ParentTreeListNode = displaysTree.Nodes[0];

            UMDGridView.DescriptionColumnIndex = UMDStyleDescColumn.Index;
            UMDDevicePortColumn.DisplayMember = "Name";
            UMDDevicePortColumn.DataSource = PortDeviceList.umdPortDeviceList;

            UMDControlStyleColumn.DisplayMember = "Name";
            UMDControlStyleColumn.DataSource = Tables.umdControlExpList;
            
            // init tally area combobox
            UMDTallyAreaColumn.DisplayMember = "Name";

            UMDTallyAreaColumn.DataSource = Tables.multiCRTallyAreaList;

            UMDGridView.DataSource = Tables.umdDeviceList;

            UMDGridView.DragDropColumnIndexList.AddRange(new int[] { UMDStyleDescColumn.Index });

            UMDGridView.ExpressionColumns.Add((DataGridViewColumn)UMDRawControlColumn);
            UMDGridView.ExpressionColumns.Add((DataGridViewColumn)UMDRawExpressionColumn);

            // create settings for GPI Output list grid
            InitializeBindingList<GPIOutputUnit>(ref Tables.gpiOutList);
            GPIOutGridView.AutoGenerateColumns = false;
            GPIOutGridView.PrimaryColumnIndex = 1;
            GPIOutGridView.DeleteColumnIndex = GPIOutGridView.PrimaryColumnIndex;
            // virtual output
            GPIOutGridView.Columns[0].DataPropertyName = "SendVirtualOutput";
            // name
            GPIOutGridView.Columns[1].DataPropertyName = "Name";
            // address
            GPIOutGridView.Columns[2].DataPropertyName = "Address";
            // size
            GPIOutGridView.Columns[3].DataPropertyName = "Size";
            // control style name
            GPIOutGridView.Columns[4].DataPropertyName = "ControlStyleName";
            // control description
            GPIOutGridView.Columns[5].DataPropertyName = "ControlDescription";
            // tally area
            GPIOutGridView.Columns[6].DataPropertyName = "TallyArea";
            // live display
            GPIOutGridView.Columns[7].DataPropertyName = "LiveDisplay";
            // display color
            GPIOutGridView.Columns[8].DataPropertyName = "DisplayColor";
            // user defined raw control 
            GPIOutGridView.Columns[9].DataPropertyName = "RTFUserDefinedRawControl";
            // raw expression
            GPIOutGridView.Columns[BLANK_TAB].DataPropertyName = "RawExpression";

            GPIOutGridView.FillerColumn = GPIOutFillerColumn;

            GPIOutGridView.ParentTreeListNode = GPIInputTree.Nodes["GPIOutNode"];


            GPIOutGridView.DescriptionColumnIndex = GPIOutStyleDescColumn.Index;
            GPIOutTallyAreaColumn.DisplayMember = "Name";
            GPIOutTallyAreaColumn.DataSource = Tables.multiCRTallyAreaList;

            GPIOutStyleColumn.DisplayMember = "Name";

            GPIOutGridView.DragDropColumnIndexList.AddRange(new int[] { GPIOutStyleDescColumn.Index });

            GPIOutGridView.ExpressionColumns.Add((DataGridViewColumn)GPIOutRawControlColumn);
            GPIOutGridView.ExpressionColumns.Add((DataGridViewColumn)GPIOutRawExpressionColumn);

            // init the source object binding list
            InitializeBindingList<Source>(ref Tables.sourceList);
            sourceGridView.AutoGenerateColumns = false;
            sourceGridView.PrimaryColumnIndex = 1;
            sourceGridView.DeleteColumnIndex = sourceGridView.PrimaryColumnIndex;
            // ID
            sourceGridView.Columns[0].DataPropertyName = "UniqueID";
            // name
            sourceGridView.Columns[1].DataPropertyName = "Name";
            // short
            sourceGridView.Columns[2].DataPropertyName = "ShortName";
            // long
            sourceGridView.Columns[3].DataPropertyName = "LongName";
            // style a
            sourceGridView.Columns[4].DataPropertyName = "StyleA";
            // style b
            sourceGridView.Columns[5].DataPropertyName = "StyleB";
            // redirect
            sourceGridView.Columns[6].DataPropertyName = "RedirectStyle";
            // priority
            sourceGridView.Columns[7].DataPropertyName = "Priority";
            // I/O Device Temporary Sort Index
            sourceGridView.Columns[8].DataPropertyName = "TempSortIndex";

            sourceGridView.FillerColumn = SourceFillerColumn;
            sourceGridView.SortIndexColumn = SourceSortIndexColumn;
            sourceGridView.ParentTreeListNode = sourceSignalTree.Nodes[1];
            sourceGridView.DynamicColumnPrefix = "Device";
            sourceGridView.PasteCellValidationType = DynamicColumnCellValidationType.INPUT;
            sourceGridView.SetDynamicColumnHeaderTextCallback(new DynamicTableGridView.ColumnHeaderTextDelegate(DynamicColumnHeaderTextIOSpec));

            sourceGridView.DataSource = Tables.sourceList;
            sourceGridView.DragDropColumnIndexList.AddRange(new int[] { SourceShortNameColumn.Index, SourceLongNameColumn.Index });

            // input definition grid
            InitializeBindingList<InputDefinition>(ref Tables.inputDefinitionList);
            inputDefnGridView.AutoGenerateColumns = false;
            inputDefnGridView.PrimaryColumnIndex = 0;
            inputDefnGridView.DeleteColumnIndex = inputDefnGridView.PrimaryColumnIndex;
            // name
            inputDefnGridView.Columns[0].DataPropertyName = "Name";
            // device
            inputDefnDeviceColumn.DataPropertyName = "AvailableDeviceName";
            inputDefnDeviceIOColumn.DataPropertyName = "AvailableDeviceIO";
            inputDefnGridView.FillerColumn = inputDefnFillerColumn;
            inputDefnGridView.ParentTreeListNode = sourceSignalTree.Nodes["InputDefsNode"];
            inputDefnGridView.DataSource = Tables.inputDefinitionList;

            inputDefnDeviceColumn.DisplayMember = "AvailableDeviceName";
            inputDefnDeviceColumn.ValueMember = "AvailableDeviceName";
            inputDefnDeviceColumn.DataSource = availableResourceDevices.AvailabilityList;

            // Outputs - destination grid
            InitializeFilterBindingList<Destination>(ref Tables.destList);
            destGridView.AutoGenerateColumns = false;
            destGridView.PrimaryColumnIndex = 1;
            destGridView.DeleteColumnIndex = destGridView.PrimaryColumnIndex;
            // ID
            destGridView.Columns[0].DataPropertyName = "UniqueID";
            // name
            destGridView.Columns[1].DataPropertyName = "Name";
            // device
            DestDeviceOutputColumn.DataPropertyName = "AvailableDeviceName";
            DestDeviceOutputIOColumn.DataPropertyName = "AvailableDeviceIO";
            // control style name
            destGridView.Columns[4].DataPropertyName = "ControlStyleName";
            // control description
            destGridView.Columns[5].DataPropertyName = "ControlDescription";
            // user defined raw control
            destGridView.Columns[6].DataPropertyName = "RTFUserDefinedRawControl";
            // raw expression
            destGridView.Columns[7].DataPropertyName = "RawExpression";
            destGridView.FillerColumn = DestFillerColumn;
            destGridView.ParentTreeListNode = sourceSignalTree.Nodes["DestinationsNode"];

            destGridView.DescriptionColumnIndex = DestStyleDescColumn.Index;

            Predicate<Destination> filterDest = delegate(Destination dest)
            {
                if (!String.IsNullOrEmpty(dest.DeviceOutput) && dest.DeviceOutput.StartsWith("*_DA::")) return false;
                else return true;
            };

            Tables.destList.Filter(filterDest);
            
            destGridView.DataSource = Tables.destList;

            DestControlStyleColumn.DisplayMember = "Name";
            DestControlStyleColumn.ValueMember = "Name";
            DestControlStyleColumn.DataSource = Tables.outputControlExpList;

            DestDeviceOutputColumn.DisplayMember = "AvailableDeviceName";
            DestDeviceOutputColumn.ValueMember = "AvailableDeviceName";
            DestDeviceOutputColumn.DataSource = availableResourceDevices.AvailabilityList;

            destGridView.DragDropColumnIndexList.AddRange(new int[] { DestStyleDescColumn.Index });

            destGridView.ExpressionColumns.Add((DataGridViewColumn)DestRawControlColumn);
            destGridView.ExpressionColumns.Add((DataGridViewColumn)DestRawExpressionColumn);
            
            InitializeBindingList<Parallel4211Device>(ref Tables.interfaceDevice4211List);
            InitializeBindingList<Parallel4212Device>(ref Tables.interfaceDevice4212List);
            InitializeBindingList<RCPDevice>(ref Tables.interfaceDeviceRCPList);
            InitializeBindingList<VirtualGPIDevice>(ref Tables.interfaceDeviceVGPIList);
            ParallelDeviceGridView.AutoGenerateColumns = false;
            ParallelDeviceGridView.PrimaryColumnIndex = 0;
            ParallelDeviceGridView.DeleteColumnIndex = ParallelDeviceGridView.PrimaryColumnIndex;
            // Name
            ParallelDeviceGridView.Columns[0].DataPropertyName = "Name";
            // port name
            ParallelDeviceGridView.Columns[1].DataPropertyName = "PortName";
            // GPI TX Type
            ParallelDeviceGridView.Columns[2].DataPropertyName = "ParallelTXIType";
            // is TCP Port?
            ParallelDeviceGridView.Columns[3].DataPropertyName = "IsTCP";
            // IP Address
            ParallelDeviceGridView.Columns[4].DataPropertyName = "ParallelIPAddress";
            // Serial num 
            ParallelDeviceGridView.Columns[5].DataPropertyName = "Serial";
            // Size
            ParallelDeviceGridView.Columns[6].DataPropertyName = "Size";
            //  Starting Address field
            ParallelDeviceGridView.Columns[7].DataPropertyName = "Address";
            // set parent and filler column
            ParallelDeviceGridView.ParentTreeListNode = GPIInputTree.Nodes["parallelDevices"];
            ParallelDeviceGridView.FillerColumn = ParallelDeviceFillerColumn;

            InitializeBindingList<TSISystem>(ref TSISystemList.tsiSystemList);
            TSIGridView.AutoGenerateColumns = false;
            TSIGridView.PrimaryColumnIndex = 2;
            TSIGridView.DeleteColumnIndex = TSIGridView.PrimaryColumnIndex;
            // status yes/no (if conditions are met, set to yes, else no)
            TSIGridView.Columns[0].DataPropertyName = "Active";
            TSIGridView.Columns[1].DataPropertyName = "Backup";
            // name
            TSIGridView.Columns[2].DataPropertyName = "Name";
            // interface number
            TSIGridView.Columns[3].DataPropertyName = "InterfaceNumber";
            // IP address
            TSIGridView.Columns[4].DataPropertyName = "IPAddress";
            // network/subnet
            TSIGridView.Columns[5].DataPropertyName = "NetworkName";

            TSIGridView.FillerColumn = TSIFillerColumn;

            TSIGridView.ParentTreeListNode = hardwareTree.Nodes[0];

            TSIGridView.DataSource = TSISystemList.tsiSystemList;


            resIOGridView.AutoGenerateColumns = false;

            resIOGridView.PrimaryColumnIndex = 1;
            resIOGridView.DeleteColumnIndex = resIOGridView.PrimaryColumnIndex;
            // ID
            resIOGridView.Columns[0].DataPropertyName = "UniqueID";
            // name
            resIOGridView.Columns[1].DataPropertyName = "Name";
            // short
            resIOGridView.Columns[2].DataPropertyName = "ShortName";
            // long
            resIOGridView.Columns[3].DataPropertyName = "LongName";
            // style A
            resIOGridView.Columns[4].DataPropertyName = "StyleA";
            // style B
            resIOGridView.Columns[5].DataPropertyName = "StyleB";
            // input type (standard or standby)
            resIOGridView.Columns[6].DataPropertyName = "InputType";
            // redirect
            resIOGridView.Columns[7].DataPropertyName = "RedirectStyle";
            // priority
            resIOGridView.Columns[8].DataPropertyName = "Priority";

            resIOGridView.FillerColumn = ResourceIOFillerColumn;
            resIOGridView.DragDropColumnIndexList.AddRange(new int[] { ResourceIOShortNameColumn.Index, ResourceIOLongNameColumn.Index });

            GPIInputDefinitionGridView.AutoGenerateColumns = false;
            GPIInputDefinitionGridView.PrimaryColumnIndex = 0;
            GPIInputDefinitionGridView.DeleteColumnIndex = GPIInputDefinitionGridView.PrimaryColumnIndex;
            // name
            GPIInputDefinitionGridView.Columns[0].DataPropertyName = "Name";
            // value
            GPIInputDefinitionGridView.Columns[1].DataPropertyName = "Value";
            // address
            GPIInputDefinitionGridView.Columns[2].DataPropertyName = "Address";
            GPIInputDefinitionGridView.Columns[3].DataPropertyName = "TriggerLiveUpdate";
            GPIInputDefinitionGridView.Columns[4].DataPropertyName = "SelectedColor";

            GPIInputDefinitionGridView.FillerColumn = gpiInputDefFillerColumn;

            GPIInputDefinitionGridView.ParentTreeListNode = GPIInputTree.Nodes["GPIInNode"];
            
            macroEditorGridView.AutoGenerateColumns = false;
            macroEditorGridView.PrimaryColumnIndex = 0;
            macroEditorGridView.DeleteColumnIndex = macroEditorGridView.PrimaryColumnIndex;
            // name
            macroEditorGridView.Columns[0].DataPropertyName = "Name";
            // value
            macroEditorGridView.Columns[1].DataPropertyName = "Value";
            // comment
            macroEditorGridView.Columns[2].DataPropertyName = "Comment";

            macroEditorGridView.FillerColumn = RCPMacroFillerColumn;
            macroEditorGridView.ParentTreeListNode = layoutTree.Nodes["RCPGroupPropNode"];

            InitializeBindingList<RCPButtonGroup>(ref Tables.RCPButtonGroupList);
            RCPButtonGroupsGridView.AutoGenerateColumns = false;
            RCPButtonGroupsGridView.PrimaryColumnIndex = 0;
            RCPButtonGroupsGridView.DeleteColumnIndex = RCPButtonGroupsGridView.PrimaryColumnIndex;
            // name
            RCPButtonGroupsGridView.Columns[0].DataPropertyName = "Name";
            // style name
            RCPButtonGroupsGridView.Columns[1].DataPropertyName = "StyleName";
            // attached macro string
            RCPButtonGroupsGridView.Columns[2].DataPropertyName = "AssignedMacros";
            // Comments Field
            RCPButtonGroupsGridView.Columns[3].DataPropertyName = "Comments";

            RCPButtonGroupsGridView.FillerColumn = RCPBtnGroupsFillerColumn;
            RCPButtonGroupsGridView.ParentTreeListNode = layoutTree.Nodes["RCPGroupsNode"];

            RCPBtnGroupsControlStyleColumn.DisplayMember = "Name";
            RCPBtnGroupsControlStyleColumn.DataSource = Tables.LEDControlExpList;
            RCPButtonGroupsGridView.DataSource = Tables.RCPButtonGroupList;

            // TALLY MAPS -- INPUTS VIEW
            InitializeBindingList<TallyMap>(ref Tables.tallyMapList);
            tallyMapInputsGridView.AutoGenerateColumns = false;
            tallyMapInputsGridView.PrimaryColumnIndex = 0;
            tallyMapInputsGridView.DeleteColumnIndex = tallyMapInputsGridView.PrimaryColumnIndex;
            // name
            tallyMapInputsGridView.Columns[0].DataPropertyName = "Name";
            // style name
            tallyMapInputsGridView.Columns[1].DataPropertyName = "ControlStyleName";
            // description
            tallyMapInputsGridView.Columns[2].DataPropertyName = "ControlDescription";
            // I/O type
            tallyMapInputsGridView.Columns[3].DataPropertyName = "OutputDeviceType";
            // user defined raw control 
            tallyMapInputsGridView.Columns[4].DataPropertyName = "RTFUserDefinedRawControl";
            // raw expression
            tallyMapInputsGridView.Columns[5].DataPropertyName = "RawExpression";

            tallyMapInputsGridView.FillerColumn = tallyMapFillerColumn;
            tallyMapInputsGridView.ParentTreeListNode = layoutTree.Nodes["tallyMapsNode"];

            // HANDLE DESCRIPTION COLUMN ============================
            // single cell/input objects column
            tallyMapInputsGridView.DescriptionColumnIndex = tallyMapInputObjectsColumn.Index;
            // HANDLE DESCRIPTION COLUMN ============================

            tallyMapControlStyleColumn.DisplayMember = "TallyInputStyleName";
            tallyMapControlStyleColumn.ValueMember = "Name";
            tallyMapControlStyleColumn.DataSource = availableTallyMapInputStyles.AvailabilityList;

            tallyMapInputsGridView.DragDropColumnIndexList.AddRange(new int[] { tallyMapInputObjectsColumn.Index });

            tallyMapInputsGridView.ExpressionColumns.Add((DataGridViewColumn)tallyMapRawControlColumn);
            tallyMapInputsGridView.ExpressionColumns.Add((DataGridViewColumn)tallyMapRawExpressionColumn);

            // INITIALIZE GPI PARALLEL ADDRESSING ====================================
            parallelAddressMap = new ParallelInterfaceAddressMap(PortDeviceList.gpiPortDeviceList);

            // INITIALIZE FUNCTION DEFINITION OBJECT TO AVOID HAVING
            // TO DO NULL CHECKS EVERY TIME WE FORMAT AN EXPRESSION
            expressionDefinition = new FunctionDefinition();

            // INITIALIZE PAGES TO DEFAULT AND WIDTH CONSTRAINTS FOR ALL GRIDS FOR LOADING SAVED LAYOUTS
            ResetDefaultColumnPagesForGridViews();
            sourceGridView.PrefixKey = "SOURCE_";
            inputDefnGridView.PrefixKey = "INPUT_";
            destGridView.PrefixKey = "DEST_";

            signalGridView.PrefixKey = "PATH_";
            tallyAreaGridView.PrefixKey = "TALLY_";
            UMDGridView.PrefixKey = "UMD_";
            GPIOutGridView.PrefixKey = "GPIOUT_";
            ParallelDeviceGridView.PrefixKey = "GPI_";
            GPIInputDefinitionGridView.PrefixKey = "GPI_INPUT_";
            tallyMapInputsGridView.PrefixKey = "INPUT_";

            // set owner draw tree views
            foreach (MultiselectTreeView tree in treeViewList) tree.DrawMode = TreeViewDrawMode.OwnerDrawAll;

            InitFuncKeyAssignment();
            ResetSelectiveTSIUpdateVars();
            ShowBackupSessionToTSIToolStripMenuItem();

            // initial state of comm status box
            DataComsStatusVisible(false);
        }

        #endregion
    }
}
