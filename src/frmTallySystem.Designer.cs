using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : System.Windows.Forms.Form
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Tally System Interface Units");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Production & M/C Switchers");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Routers");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Displays");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Parallel Interface Ports");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Comm Port Setup", new System.Windows.Forms.TreeNode[] {
                        treeNode2, treeNode3, treeNode4, treeNode5});
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Display Devices (UMDs)");
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Model 4211");
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("TXI-Series");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("Remote Control Panels");
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Virtual GPI Receivers");
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("Parallel Interface Devices", new System.Windows.Forms.TreeNode[] {
                        treeNode8, treeNode9, treeNode10, treeNode11});
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("GPI and RCP Inputs");
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("GPI and RCP LED Outputs");
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("Signal Paths");
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("Source Definitions");
            System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode("Input Definitions");
            System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("Destination Definitions");
            System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode("Single Control Rooms");
            System.Windows.Forms.TreeNode treeNode20 = new System.Windows.Forms.TreeNode("Multiple Control Rooms");
            System.Windows.Forms.TreeNode treeNode21 = new System.Windows.Forms.TreeNode("Tally Areas", new System.Windows.Forms.TreeNode[] {
                        treeNode19, treeNode20});
            System.Windows.Forms.TreeNode treeNode22 = new System.Windows.Forms.TreeNode("Monitor Walls");
            System.Windows.Forms.TreeNode treeNode23 = new System.Windows.Forms.TreeNode("Remote Control Panels");
            System.Windows.Forms.TreeNode treeNode24 = new System.Windows.Forms.TreeNode("RCP Button Groups");
            System.Windows.Forms.TreeNode treeNode25 = new System.Windows.Forms.TreeNode("RCP Button Group Properties");
            System.Windows.Forms.TreeNode treeNode26 = new System.Windows.Forms.TreeNode("Tally Maps");
            System.Windows.Forms.TreeNode treeNode27 = new System.Windows.Forms.TreeNode("Tally Map Inputs");
            System.Windows.Forms.TreeNode treeNode28 = new System.Windows.Forms.TreeNode("UMD Control Expressions");
            System.Windows.Forms.TreeNode treeNode29 = new System.Windows.Forms.TreeNode("GPI Control Expressions");
            System.Windows.Forms.TreeNode treeNode30 = new System.Windows.Forms.TreeNode("LED Control Expressions");
            System.Windows.Forms.TreeNode treeNode31 = new System.Windows.Forms.TreeNode("Crosspoint Control Expressions");
            System.Windows.Forms.TreeNode treeNode32 = new System.Windows.Forms.TreeNode("Subroutines");
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectTSIMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.managementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainerConsole = new System.Windows.Forms.SplitContainer();
            this.areaSelectionTab = new System.Windows.Forms.TabControl();
            this.hardwareTabPage = new System.Windows.Forms.TabPage();
            this.hardwareTree = new MultiselectTreeView();
            this.sourceSignalsTabPage = new System.Windows.Forms.TabPage();
            this.sourceSignalTree = new MultiselectTreeView();
            this.GPIsTabPage = new System.Windows.Forms.TabPage();
            this.expressionsTabPage = new System.Windows.Forms.TabPage();
            this.layoutTabPage = new System.Windows.Forms.TabPage();
            this.layoutTree = new MultiselectTreeView();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFromTsiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.inOutContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.RenameInOutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GPIInputTree = new MultiselectTreeView();
            this.expressionTree = new MultiselectTreeView();
            this.sendTSIMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveDialog = new System.Windows.Forms.SaveFileDialog();
            this.importDialog = new System.Windows.Forms.OpenFileDialog();
            this.displaysTabPage = new System.Windows.Forms.TabPage();
            this.displaysTree = new MultiselectTreeView();
            this.customizeInterfaceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.licenseActivationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.mergeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dropTargetMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.assignAsParametersToThisRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.assignAsSingleParameterToEveryRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.usingCommandWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replicatedRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.currentCellToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.navigateToLeftControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigateToRightControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigateToUpperControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigateToLowerControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.directSendToUMDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.layoutContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uMDToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.NoDisplayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisplayQuad16x9MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Display16x9MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisplaySingle4x3MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisplayDual4x3MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisplayTriple4x3MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayUnitContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.displayNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.displayTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noneDisplayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quad16x9DisplayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.single16x9DisplayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.singleDisplayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dualDisplayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tripleDisplayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tallyPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboveDisplayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.belowDisplayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.unassignUMDMonitorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteUMDMonitorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableControlPanel = new System.Windows.Forms.Panel();
            this.titlePanel = new System.Windows.Forms.Panel();
            this.nReplicatedRowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mergeAsReadOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tallySizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.setCustomFontSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RCPButtonContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.assignRCPControlRoomButton = new System.Windows.Forms.ToolStripMenuItem();
            this.IOImageList = new System.Windows.Forms.ImageList(this.components);
            this.assignRCPCameraButton = new System.Windows.Forms.ToolStripMenuItem();
            this.validateConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mergeLibrariesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backupProgressLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.openFromFTPBackupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TSIBackupStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.SSHStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.openLocalBackupFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.moreColumnsButton = new Glass.GlassButton();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableHelpButton = new Glass.GlassButton();
            this.resourceTableTab = new System.Windows.Forms.TabControl();
            this.signalPathTab = new System.Windows.Forms.TabPage();
            this.signalGridView = new DynamicTableGridView();
            this.portsTab = new System.Windows.Forms.TabPage();
            this.portsSplitContainer = new System.Windows.Forms.SplitContainer();
            this.portDeviceGridView = new DynamicTableGridView();
            this.deviceConfigLabel = new Glass.GlassButton();
            this.portConfigurationPanel = new System.Windows.Forms.Panel();
            this.RDOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.reentryCheckBox = new System.Windows.Forms.CheckBox();
            this.nameSourceCheckBox = new System.Windows.Forms.CheckBox();
            this.routerCreateAllInputsCheckBox = new System.Windows.Forms.CheckBox();
            this.routerCreateAllOutputsCheckBox = new System.Windows.Forms.CheckBox();
            this.routerNonVolatileXptCheckBox = new System.Windows.Forms.CheckBox();
            this.CommGroupBox = new System.Windows.Forms.GroupBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.overrideCommBox = new System.Windows.Forms.CheckBox();
            this.portParity = new System.Windows.Forms.ComboBox();
            this.portStopBits = new System.Windows.Forms.ComboBox();
            this.portDataBits = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.portBaud = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.portPrimaryCOM = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.portSecondaryCOM = new System.Windows.Forms.ComboBox();
            this.TCPIPGroupBox = new System.Windows.Forms.GroupBox();
            this.overridePort2Box = new System.Windows.Forms.CheckBox();
            this.overridePort1Box = new System.Windows.Forms.CheckBox();
            this.portPortNum2 = new System.Windows.Forms.TextBox();
            this.portPortNum1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.portIP2 = new System.Windows.Forms.TextBox();
            this.portIP1 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.deviceAddrLabel = new System.Windows.Forms.Label();
            this.portDeviceAddress = new System.Windows.Forms.TextBox();
            this.MVPConfigurationPanel = new System.Windows.Forms.Panel();
            this.MVPGroupBox = new System.Windows.Forms.GroupBox();
            this.mvpIPRemoveButton = new System.Windows.Forms.Button();
            this.mvpIPAddButton = new System.Windows.Forms.Button();
            this.mvpIPListBox = new System.Windows.Forms.ListBox();
            this.label8 = new System.Windows.Forms.Label();
            this.mvpIPEditBox = new System.Windows.Forms.TextBox();
            this.resourceGridView2 = new System.Windows.Forms.DataGridView();
            this.UMDTab = new System.Windows.Forms.TabPage();
            this.UMDGridView = new DynamicTableGridView();
            this.GPITab = new System.Windows.Forms.TabPage();
            this.tallyAreaTab = new System.Windows.Forms.TabPage();
            this.tallyAreaGridView = new DynamicTableGridView();
            this.TallyTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sourceTab = new System.Windows.Forms.TabPage();
            this.monitorWallTab = new System.Windows.Forms.TabPage();
            this.monitorWallGridView = new DynamicTableGridView();
            this.GPI4211Tab = new System.Windows.Forms.TabPage();
            this.ParallelDeviceGridView = new DynamicTableGridView();
            this.deviceExprTab = new System.Windows.Forms.TabPage();
            this.deviceExpGridView = new DynamicTableGridView();
            this.globExprTab = new System.Windows.Forms.TabPage();
            this.globExpGridView = new DynamicTableGridView();
            this.blankTabPage = new System.Windows.Forms.TabPage();
            this.TSISystemsTab = new System.Windows.Forms.TabPage();
            this.TSIGridView = new DynamicTableGridView();
            this.ActiveTSIColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.BackupTSIColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.TSINameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TSIInterfaceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TSIAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TSINetworksColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.TSIFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.destinationsTab = new System.Windows.Forms.TabPage();
            this.outputCtrlTab = new System.Windows.Forms.TabPage();
            this.outCtrlGridView = new DynamicTableGridView();
            this.resourceIOTab = new System.Windows.Forms.TabPage();
            this.resIOGridView = new DynamicTableGridView();
            this.macroEditorTab = new System.Windows.Forms.TabPage();
            this.macroEditorGridView = new DynamicTableGridView();
            this.RCPMacroNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RCPMacroValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RCPMacroCommentColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RCPMacroFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.monWallGridTab = new System.Windows.Forms.TabPage();
            this.monitorWallToolStripControl = new LayoutEditorToolStripControl();
            this.monitorWallControl = new MonitorWallControl();
            this.inputDefinitionTab = new System.Windows.Forms.TabPage();
            this.inputDefnGridView = new DynamicTableGridView();
            this.inputDefnAliasColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.inputDefnDeviceColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.inputDefnDeviceIOColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.inputDefnFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tallyAreasListTab = new System.Windows.Forms.TabPage();
            this.tallyAreasListGridView = new DynamicTableGridView();
            this.GPIInputDefTab = new System.Windows.Forms.TabPage();
            this.GPIInputDefinitionGridView = new DynamicTableGridView();
            this.RCPLayoutGridTab = new System.Windows.Forms.TabPage();
            this.RCPLayoutEditorToolStripControl = new LayoutEditorToolStripControl();
            this.RCPLayoutWall = new RCPLayoutControl();
            this.RCPButtonGroupsTab = new System.Windows.Forms.TabPage();
            this.RCPButtonGroupsGridView = new DynamicTableGridView();
            this.RCPBtnGroupsNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RCPBtnGroupsControlStyleColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.RCPBtnGroupsMacrosColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RCPBtnGroupsCommentColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RCPBtnGroupsFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tallyMapGridTab = new System.Windows.Forms.TabPage();
            this.tallyMapLayoutEditorControlStrip = new TallyMapLayoutEditorControlStrip();
            this.tallyMapWall = new TallyMapControl();
            this.tallyMapProfileControl = new TallyMapProfileControl();
            this.tallyMapInputsTab = new System.Windows.Forms.TabPage();
            this.tallyMapInputsGridView = new DynamicTableGridView();
            this.GPIOutGridView = new DynamicTableGridView();
            this.sourceGridView = new DynamicTableGridView();
            this.destGridView = new DynamicTableGridView();
            this.taNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.taFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deviceExpNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deviceExpStyleTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.deviceExpDefaultColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.deviceExpControlColumn = new DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.deviceExpTallyMapCtrlColumn = new DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.deviceExpDescColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deviceExpTallyMapInputLabelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deviceExpRCPButtonNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deviceExpCommentColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deviceExpFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.outCtrlStyleColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.outCtrlStyleTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.outCtrlDefaultColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.outCtrlControlColumn = new DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.outCtrlTallyMapCtrlColumn = new DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.outCtrlDescColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.outCtrlTallyMapInputLabelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.outCtrlCommentColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.outCtrlFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mvpIPIncrementButton = new System.Windows.Forms.Button();
            this.mvpIPPasteButton = new System.Windows.Forms.Button();
            this.searchBox = new System.Windows.Forms.TextBox();
            this.searchButton = new System.Windows.Forms.Button();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.MonitorWallNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MonitorWallViewButtonColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.MonitorWallFilterColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubroutineNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubroutineExpressionColumn = new DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.SubroutineCommentColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.globExpFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tallyMapNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tallyMapControlStyleColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tallyMapInputObjectsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tallyMapOutputTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tallyMapRawControlColumn = new DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.tallyMapRawExpressionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tallyMapFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PortUniqueIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PortNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PortTSIColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.PortTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.RouterLevelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PortProtocolColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ParallelPortColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.UMDGroupNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParallelAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UMDPrimaryIPColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PortFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SourceUniqueIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SourceNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SourceShortNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SourceLongNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SourceStyleAColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.SourceStyleBColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.SourceRedirectColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.SourcePriorityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SourceSortIndexColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SourceFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DestinationUniqueIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DestinationNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DestDeviceOutputColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.DestDeviceOutputIOColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DestControlStyleColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.DestStyleDescColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DestRawControlColumn = new DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.DestRawExpressionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DestFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ResourceIOUniqueIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ResourceIONameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ResourceIOShortNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ResourceIOLongNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ResourceIOStyleAColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ResourceIOStyleBColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ResourceIOReentryColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ResourceIORedirectColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ResourceIOPriorityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ResourceIOFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.label9 = new System.Windows.Forms.Label();
            this.wizflowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.wizardTitleLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.closeWizardButton = new Glass.GlassButton();
            this.wizPageNumLabel = new System.Windows.Forms.Label();
            this.SignalUniqueIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SignalNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SignalOriginDeviceColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.SignalOriginIOColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SignalSortIndexColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SignalFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.wizardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshWizardButton = new Glass.GlassButton();
            this.GPIOutSendVirtualColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.GPIOutNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GPIOutAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GPIOutSizeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GPIOutStyleColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.GPIOutStyleDescColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GPIOutTallyAreaColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.GPIOutLiveDispColumn = new DataGridViewGPIOStatusColumn();
            this.GPIOutColorColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.GPIOutRawControlColumn = new DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.GPIOutRawExpressionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GPIOutFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gpiInputAliasColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gpiInputNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gpiInputAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gpiInputLiveDispColumn = new DataGridViewGPIOStatusColumn();
            this.gpiInputColorSelectColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.gpiInputDefFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.selectiveSendTSIMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.functionKeyPanel = new System.Windows.Forms.Panel();
            this.contMenuFuncKeys = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ContMenuItemAssignKey = new System.Windows.Forms.ToolStripMenuItem();
            this.ContMenuItemUnassignKey = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            this.F9Button = new Glass.GlassButton();
            this.F8Button = new Glass.GlassButton();
            this.F7Button = new Glass.GlassButton();
            this.F6Button = new Glass.GlassButton();
            this.F5Button = new Glass.GlassButton();
            this.F10Button = new Glass.GlassButton();
            this.UMDUniqueID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UMDDeviceNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UMDDevicePortColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.UMDSerialIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UMDSectionColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.UMDControlStyleColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.UMDStyleDescColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UMDStyleOverrideColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UMDTallyAreaColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.UMDSRDisplayColumn = new DataGridViewSRDrawColumn();
            this.UMDRawControlColumn = new DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.UMDRawExpressionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UMDFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TSIBackupComsLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.clearTSIBackupDirectoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backupSessionToTSIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rightAlignHelper = new System.Windows.Forms.ToolStripStatusLabel();
            this.RxDataComsLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.TxDataComsLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.HBDataComsLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.selectConfigDirectOnTSITSMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ParallelDeviceNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParallelDevicePortColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ParallelDeviceTXITypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ParallelDeviceTCPColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ParallelDeviceIPAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParallelDeviceRCPSerialColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParallelDeviceSizeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ParallelDeviceAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParallelDeviceFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.licensesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenu.SuspendLayout();
            this.layoutContextMenu.SuspendLayout();
            this.displayUnitContextMenu.SuspendLayout();
            this.inOutContextMenu.SuspendLayout();
            this.dropTargetMenu.SuspendLayout();
            this.RCPButtonContextMenu.SuspendLayout();
            this.contMenuFuncKeys.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.hardwareTabPage.SuspendLayout();
            this.displaysTabPage.SuspendLayout();
            this.GPIsTabPage.SuspendLayout();
            this.sourceSignalsTabPage.SuspendLayout();
            this.layoutTabPage.SuspendLayout();
            this.expressionsTabPage.SuspendLayout();
            this.CommGroupBox.SuspendLayout();
            this.TCPIPGroupBox.SuspendLayout();
            this.RDOptionsGroupBox.SuspendLayout();
            this.portConfigurationPanel.SuspendLayout();
            this.MVPGroupBox.SuspendLayout();
            this.MVPConfigurationPanel.SuspendLayout();
            this.portsSplitContainer.Panel1.SuspendLayout();
            this.portsSplitContainer.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portsSplitContainer)).BeginInit();
            this.portsSplitContainer.SuspendLayout();
            this.signalPathTab.SuspendLayout();
            this.portsTab.SuspendLayout();
            this.UMDTab.SuspendLayout();
            this.GPITab.SuspendLayout();
            this.tallyAreaTab.SuspendLayout();
            this.sourceTab.SuspendLayout();
            this.monitorWallTab.SuspendLayout();
            this.GPI4211Tab.SuspendLayout();
            this.deviceExprTab.SuspendLayout();
            this.globExprTab.SuspendLayout();
            this.blankTabPage.SuspendLayout();
            this.TSISystemsTab.SuspendLayout();
            this.destinationsTab.SuspendLayout();
            this.outputCtrlTab.SuspendLayout();
            this.resourceIOTab.SuspendLayout();
            this.macroEditorTab.SuspendLayout();
            this.monWallGridTab.SuspendLayout();
            this.inputDefinitionTab.SuspendLayout();
            this.tallyAreasListTab.SuspendLayout();
            this.GPIInputDefTab.SuspendLayout();
            this.RCPLayoutGridTab.SuspendLayout();
            this.RCPButtonGroupsTab.SuspendLayout();
            this.tallyMapGridTab.SuspendLayout();
            this.tallyMapInputsTab.SuspendLayout();
            this.resourceTableTab.SuspendLayout();
            this.areaSelectionTab.SuspendLayout();
            this.titlePanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.tableControlPanel.SuspendLayout();
            this.functionKeyPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainerConsole.Panel1.SuspendLayout();
            this.splitContainerConsole.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerConsole)).BeginInit();
            this.splitContainerConsole.SuspendLayout();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.signalGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.portDeviceGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UMDGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GPIOutGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tallyAreaGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sourceGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitorWallGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ParallelDeviceGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deviceExpGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.globExpGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TSIGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.destGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.outCtrlGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resIOGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.macroEditorGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.inputDefnGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tallyAreasListGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GPIInputDefinitionGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RCPButtonGroupsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tallyMapInputsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resourceGridView2)).BeginInit();
            this.SuspendLayout();
            // newToolStripMenuItem
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // openToolStripMenuItem
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // openFromTsiToolStripMenuItem
            this.openFromTsiToolStripMenuItem.Name = "openFromTsiToolStripMenuItem";
            this.openFromTsiToolStripMenuItem.Text = "Open from &TSI...";
            this.openFromTsiToolStripMenuItem.Click += new System.EventHandler(this.openFromTsiToolStripMenuItem_Click);
            // openFromFTPBackupToolStripMenuItem
            this.openFromFTPBackupToolStripMenuItem.Name = "openFromFTPBackupToolStripMenuItem";
            this.openFromFTPBackupToolStripMenuItem.Text = "Open &Backup On TSI...";
            this.openFromFTPBackupToolStripMenuItem.Click += new System.EventHandler(this.openFromFTPBackupToolStripMenuItem_Click);
            // openLocalBackupFileToolStripMenuItem
            this.openLocalBackupFileToolStripMenuItem.Name = "openLocalBackupFileToolStripMenuItem";
            this.openLocalBackupFileToolStripMenuItem.Text = "Open &Downloaded Backup File...";
            this.openLocalBackupFileToolStripMenuItem.Click += new System.EventHandler(this.openLocalBackupFileToolStripMenuItem_Click);
            // toolStripSeparator1
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // mergeToolStripMenuItem
            this.mergeToolStripMenuItem.Name = "mergeToolStripMenuItem";
            this.mergeToolStripMenuItem.Text = "&Merge...";
            this.mergeToolStripMenuItem.Click += new System.EventHandler(this.mergeToolStripMenuItem_Click);
            // mergeAsReadOnlyToolStripMenuItem
            this.mergeAsReadOnlyToolStripMenuItem.Name = "mergeAsReadOnlyToolStripMenuItem";
            this.mergeAsReadOnlyToolStripMenuItem.Text = "Merge As &Read-Only...";
            this.mergeAsReadOnlyToolStripMenuItem.Click += new System.EventHandler(this.mergeAsReadOnlyToolStripMenuItem_Click);
            // mergeLibrariesToolStripMenuItem
            this.mergeLibrariesToolStripMenuItem.Name = "mergeLibrariesToolStripMenuItem";
            this.mergeLibrariesToolStripMenuItem.Text = "Merge &Libraries";
            this.mergeLibrariesToolStripMenuItem.Click += new System.EventHandler(this.mergeLibrariesToolStripMenuItem_Click);
            // importToolStripMenuItem
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Text = "&Import...";
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
            // toolStripSeparator2
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // saveToolStripMenuItem
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // saveAsToolStripMenuItem
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // toolStripSeparator3
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // connectTSIMenuItem
            this.connectTSIMenuItem.Name = "connectTSIMenuItem";
            this.connectTSIMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.K)));
            this.connectTSIMenuItem.Text = "&Connect to TSI System(s)";
            this.connectTSIMenuItem.Click += new System.EventHandler(this.connectTSIMenuItem_Click);
            // sendTSIMenuItem
            this.sendTSIMenuItem.Name = "sendTSIMenuItem";
            this.sendTSIMenuItem.Text = "&Update TSI Configuration";
            this.sendTSIMenuItem.Click += new System.EventHandler(this.sendTSIMenuItem_Click);
            // selectiveSendTSIMenuItem
            this.selectiveSendTSIMenuItem.Name = "selectiveSendTSIMenuItem";
            this.selectiveSendTSIMenuItem.Text = "Update Selected TSI Configuration";
            this.selectiveSendTSIMenuItem.Click += new System.EventHandler(this.selectiveSendTSIMenuItem_Click);
            // toolStripMenuItem4
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            // validateConfigurationToolStripMenuItem
            this.validateConfigurationToolStripMenuItem.Name = "validateConfigurationToolStripMenuItem";
            this.validateConfigurationToolStripMenuItem.Text = "&Validate Configuration";
            this.validateConfigurationToolStripMenuItem.Click += new System.EventHandler(this.validateConfigurationToolStripMenuItem_Click);
            // toolStripMenuItem5
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            // propertiesToolStripMenuItem
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Text = "&Properties...";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // toolStripMenuItem2
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            // exitToolStripMenuItem
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // fileToolStripMenuItem
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.newToolStripMenuItem, this.openToolStripMenuItem, this.openFromTsiToolStripMenuItem,
                        this.openFromFTPBackupToolStripMenuItem, this.openLocalBackupFileToolStripMenuItem,
                        this.toolStripSeparator1, this.mergeToolStripMenuItem, this.mergeAsReadOnlyToolStripMenuItem,
                        this.mergeLibrariesToolStripMenuItem, this.importToolStripMenuItem, this.toolStripSeparator2,
                        this.saveToolStripMenuItem, this.saveAsToolStripMenuItem, this.toolStripSeparator3,
                        this.connectTSIMenuItem, this.sendTSIMenuItem, this.selectiveSendTSIMenuItem, this.toolStripMenuItem4,
                        this.validateConfigurationToolStripMenuItem, this.toolStripMenuItem5, this.propertiesToolStripMenuItem,
                        this.toolStripMenuItem2, this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // currentCellToolStripMenuItem
            this.currentCellToolStripMenuItem.Name = "currentCellToolStripMenuItem";
            this.currentCellToolStripMenuItem.Text = "C&ell";
            this.currentCellToolStripMenuItem.Click += new System.EventHandler(this.currentCellToolStripMenuItem_Click);
            // copyToolStripMenuItem
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // pasteToolStripMenuItem
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Text = "&Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // toolStripMenuItem6
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            // removeRowToolStripMenuItem
            this.removeRowToolStripMenuItem.Name = "removeRowToolStripMenuItem";
            this.removeRowToolStripMenuItem.Text = "Remove &Row";
            this.removeRowToolStripMenuItem.Click += new System.EventHandler(this.removeRowToolStripMenuItem_Click);
            // removeColumnToolStripMenuItem
            this.removeColumnToolStripMenuItem.Name = "removeColumnToolStripMenuItem";
            this.removeColumnToolStripMenuItem.Text = "Remove C&olumn";
            this.removeColumnToolStripMenuItem.Click += new System.EventHandler(this.removeColumnToolStripMenuItem_Click);
            // selectAllToolStripMenuItem
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Text = "Select &All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // editStripMenuItem
            this.editStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.currentCellToolStripMenuItem, this.copyToolStripMenuItem, this.pasteToolStripMenuItem,
                        this.toolStripMenuItem6, this.removeRowToolStripMenuItem, this.removeColumnToolStripMenuItem,
                        this.selectAllToolStripMenuItem});
            this.editStripMenuItem.Name = "editStripMenuItem";
            this.editStripMenuItem.Text = "&Edit";
            // rowsToolStripMenuItem
            this.rowsToolStripMenuItem.Name = "rowsToolStripMenuItem";
            this.rowsToolStripMenuItem.Text = "&Row";
            this.rowsToolStripMenuItem.Click += new System.EventHandler(this.rowsToolStripMenuItem_Click);
            // columnsToolStripMenuItem
            this.columnsToolStripMenuItem.Name = "columnsToolStripMenuItem";
            this.columnsToolStripMenuItem.Text = "&Column";
            this.columnsToolStripMenuItem.Click += new System.EventHandler(this.insertColumnToolStripMenuItem_Click);
            // replicatedRowToolStripMenuItem
            this.replicatedRowToolStripMenuItem.Name = "replicatedRowToolStripMenuItem";
            this.replicatedRowToolStripMenuItem.Text = "Re&plicated Row";
            this.replicatedRowToolStripMenuItem.Click += new System.EventHandler(this.replicatedRowToolStripMenuItem_Click);
            // nReplicatedRowsToolStripMenuItem
            this.nReplicatedRowsToolStripMenuItem.Name = "nReplicatedRowsToolStripMenuItem";
            this.nReplicatedRowsToolStripMenuItem.Text = "Replicated Rows (&n) Times...";
            this.nReplicatedRowsToolStripMenuItem.Click += new System.EventHandler(this.nReplicatedRowsToolStripMenuItem_Click);
            // toolStripMenuItem7
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            // usingCommandWindowToolStripMenuItem
            this.usingCommandWindowToolStripMenuItem.Name = "usingCommandWindowToolStripMenuItem";
            this.usingCommandWindowToolStripMenuItem.Text = "Use Command &Window...";
            this.usingCommandWindowToolStripMenuItem.Click += new System.EventHandler(this.usingCommandWindowToolStripMenuItem_Click);
            // insertToolStripMenuItem
            this.insertToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.rowsToolStripMenuItem, this.columnsToolStripMenuItem, this.replicatedRowToolStripMenuItem,
                        this.nReplicatedRowsToolStripMenuItem, this.toolStripMenuItem7,
                        this.usingCommandWindowToolStripMenuItem});
            this.insertToolStripMenuItem.Name = "insertToolStripMenuItem";
            this.insertToolStripMenuItem.Text = "&Insert";
            // navigateToLeftControlToolStripMenuItem
            this.navigateToLeftControlToolStripMenuItem.Name = "navigateToLeftControlToolStripMenuItem";
            this.navigateToLeftControlToolStripMenuItem.Text = "Navigate to &Left Control";
            this.navigateToLeftControlToolStripMenuItem.Click += new System.EventHandler(this.navigateToLeftControlToolStripMenuItem_Click);
            // navigateToRightControlToolStripMenuItem
            this.navigateToRightControlToolStripMenuItem.Name = "navigateToRightControlToolStripMenuItem";
            this.navigateToRightControlToolStripMenuItem.Text = "Navigate to &Right Control";
            this.navigateToRightControlToolStripMenuItem.Click += new System.EventHandler(this.navigateToRightControlToolStripMenuItem_Click);
            // toolStripMenuItem8
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            // navigateToUpperControlToolStripMenuItem
            this.navigateToUpperControlToolStripMenuItem.Name = "navigateToUpperControlToolStripMenuItem";
            this.navigateToUpperControlToolStripMenuItem.Text = "Navigate to &Upper Control";
            this.navigateToUpperControlToolStripMenuItem.Click += new System.EventHandler(this.navigateToUpperControlToolStripMenuItem_Click);
            // navigateToLowerControlToolStripMenuItem
            this.navigateToLowerControlToolStripMenuItem.Name = "navigateToLowerControlToolStripMenuItem";
            this.navigateToLowerControlToolStripMenuItem.Text = "Navigate to Lo&wer Control";
            this.navigateToLowerControlToolStripMenuItem.Click += new System.EventHandler(this.navigateToLowerControlToolStripMenuItem_Click);
            // viewToolStripMenuItem
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.navigateToLeftControlToolStripMenuItem, this.navigateToRightControlToolStripMenuItem,
                        this.toolStripMenuItem8, this.navigateToUpperControlToolStripMenuItem,
                        this.navigateToLowerControlToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Text = "&View";
            // directSendToUMDToolStripMenuItem
            this.directSendToUMDToolStripMenuItem.Name = "directSendToUMDToolStripMenuItem";
            this.directSendToUMDToolStripMenuItem.Text = "&UMD Direct Entry...";
            this.directSendToUMDToolStripMenuItem.Click += new System.EventHandler(this.directSendToUMDToolStripMenuItem_Click);
            // toolStripMenuItem10
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            // clearTSIBackupDirectoryToolStripMenuItem
            this.clearTSIBackupDirectoryToolStripMenuItem.Name = "clearTSIBackupDirectoryToolStripMenuItem";
            this.clearTSIBackupDirectoryToolStripMenuItem.Text = "&Clear TSI Backup Directory";
            this.clearTSIBackupDirectoryToolStripMenuItem.Click += new System.EventHandler(this.clearTSIBackupDirectoryToolStripMenuItem_Click);
            // backupSessionToTSIToolStripMenuItem
            this.backupSessionToTSIToolStripMenuItem.Name = "backupSessionToTSIToolStripMenuItem";
            this.backupSessionToTSIToolStripMenuItem.Text = "&Backup Session to TSI";
            this.backupSessionToTSIToolStripMenuItem.Click += new System.EventHandler(this.backupSessionToTSIToolStripMenuItem_Click);
            // selectConfigDirectOnTSITSMenuItem
            this.selectConfigDirectOnTSITSMenuItem.Name = "selectConfigDirectOnTSITSMenuItem";
            this.selectConfigDirectOnTSITSMenuItem.Text = "Select Config Directory on TSI...";
            this.selectConfigDirectOnTSITSMenuItem.Visible = false;
            // testToolStripMenuItem
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Text = "Test";
            this.testToolStripMenuItem.Visible = false;
            // toolsToolStripMenuItem
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.directSendToUMDToolStripMenuItem, this.toolStripMenuItem10,
                        this.clearTSIBackupDirectoryToolStripMenuItem, this.backupSessionToTSIToolStripMenuItem,
                        this.selectConfigDirectOnTSITSMenuItem, this.testToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Text = "&Tools";
            // customizeInterfaceToolStripMenuItem
            this.customizeInterfaceToolStripMenuItem.Name = "customizeInterfaceToolStripMenuItem";
            this.customizeInterfaceToolStripMenuItem.Text = "Customize &Interface...";
            this.customizeInterfaceToolStripMenuItem.Click += new System.EventHandler(this.customizeInterfaceToolStripMenuItem_Click);
            // configurationToolStripMenuItem
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Text = "&Configuration...";
            this.configurationToolStripMenuItem.Click += new System.EventHandler(this.configurationToolStripMenuItem_Click);
            // managementToolStripMenuItem
            this.managementToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.customizeInterfaceToolStripMenuItem, this.configurationToolStripMenuItem});
            this.managementToolStripMenuItem.Name = "managementToolStripMenuItem";
            this.managementToolStripMenuItem.Text = "&Management";
            // helpMenuItem
            this.helpMenuItem.Name = "helpMenuItem";
            this.helpMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.helpMenuItem.Text = "Tally System Console 2 &Help";
            this.helpMenuItem.Click += new System.EventHandler(this.helpMenuItem_Click);
            // wizardToolStripMenuItem
            this.wizardToolStripMenuItem.Name = "wizardToolStripMenuItem";
            this.wizardToolStripMenuItem.Text = "&Wizards";
            // licenseActivationMenuItem
            this.licenseActivationMenuItem.Name = "licenseActivationMenuItem";
            this.licenseActivationMenuItem.Text = "TSI &License Activation...";
            // licensesToolStripMenuItem
            this.licensesToolStripMenuItem.Name = "licensesToolStripMenuItem";
            this.licensesToolStripMenuItem.Text = "Licenses";
            this.licensesToolStripMenuItem.Visible = false;
            // aboutMenuItem
            this.aboutMenuItem.Name = "aboutMenuItem";
            this.aboutMenuItem.Text = "&About...";
            this.aboutMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // helpToolStripMenuItem
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.helpMenuItem, this.wizardToolStripMenuItem, this.licenseActivationMenuItem,
                        this.licensesToolStripMenuItem, this.aboutMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "&Help";
            // mainMenu
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.fileToolStripMenuItem, this.editStripMenuItem, this.insertToolStripMenuItem,
                        this.viewToolStripMenuItem, this.toolsToolStripMenuItem, this.managementToolStripMenuItem,
                        this.helpToolStripMenuItem});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(1200, 24);
            // NoDisplayMenuItem
            this.NoDisplayMenuItem.Name = "NoDisplayMenuItem";
            this.NoDisplayMenuItem.Text = "No Display";
            this.NoDisplayMenuItem.Click += new System.EventHandler(this.NoDisplayMenuItem_Click);
            // DisplayQuad16x9MenuItem
            this.DisplayQuad16x9MenuItem.Name = "DisplayQuad16x9MenuItem";
            this.DisplayQuad16x9MenuItem.Text = "Quad 16:9";
            this.DisplayQuad16x9MenuItem.Click += new System.EventHandler(this.DisplayQuad16x9MenuItem_Click);
            // Display16x9MenuItem
            this.Display16x9MenuItem.Name = "Display16x9MenuItem";
            this.Display16x9MenuItem.Text = "Single 16:9";
            this.Display16x9MenuItem.Click += new System.EventHandler(this.Display16x9MenuItem_Click);
            // DisplaySingle4x3MenuItem
            this.DisplaySingle4x3MenuItem.Name = "DisplaySingle4x3MenuItem";
            this.DisplaySingle4x3MenuItem.Text = "Single 4:3";
            this.DisplaySingle4x3MenuItem.Click += new System.EventHandler(this.DisplaySingle4x3MenuItem_Click);
            // DisplayDual4x3MenuItem
            this.DisplayDual4x3MenuItem.Name = "DisplayDual4x3MenuItem";
            this.DisplayDual4x3MenuItem.Text = "Dual 4:3";
            this.DisplayDual4x3MenuItem.Click += new System.EventHandler(this.DisplayDual4x3MenuItem_Click);
            // DisplayTriple4x3MenuItem
            this.DisplayTriple4x3MenuItem.Name = "DisplayTriple4x3MenuItem";
            this.DisplayTriple4x3MenuItem.Text = "Triple 4:3";
            this.DisplayTriple4x3MenuItem.Click += new System.EventHandler(this.DisplayTriple4x3MenuItem_Click);
            // uMDToolStripMenuItem1
            this.uMDToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.NoDisplayMenuItem, this.DisplayQuad16x9MenuItem, this.Display16x9MenuItem,
                        this.DisplaySingle4x3MenuItem, this.DisplayDual4x3MenuItem, this.DisplayTriple4x3MenuItem});
            this.uMDToolStripMenuItem1.Name = "uMDToolStripMenuItem1";
            this.uMDToolStripMenuItem1.Text = "UMD";
            // addToolStripMenuItem
            this.addToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.uMDToolStripMenuItem1});
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Text = "Add";
            // layoutContextMenu
            this.layoutContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.addToolStripMenuItem});
            this.layoutContextMenu.Name = "layoutContextMenu";
            // displayNameMenuItem
            this.displayNameMenuItem.Name = "displayNameMenuItem";
            this.displayNameMenuItem.Text = "Display";
            // toolStripMenuItem1
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            // noneDisplayMenuItem
            this.noneDisplayMenuItem.Name = "noneDisplayMenuItem";
            this.noneDisplayMenuItem.Text = "No Display";
            this.noneDisplayMenuItem.Click += new System.EventHandler(this.noneDisplayMenuItem_Click);
            // quad16x9DisplayMenuItem
            this.quad16x9DisplayMenuItem.Name = "quad16x9DisplayMenuItem";
            this.quad16x9DisplayMenuItem.Text = "Quad 16:9";
            this.quad16x9DisplayMenuItem.Click += new System.EventHandler(this.quad16x9DisplayMenuItem_Click);
            // single16x9DisplayMenuItem
            this.single16x9DisplayMenuItem.Name = "single16x9DisplayMenuItem";
            this.single16x9DisplayMenuItem.Text = "Single 16:9";
            this.single16x9DisplayMenuItem.Click += new System.EventHandler(this.single16x9DisplayMenuItem_Click);
            // singleDisplayMenuItem
            this.singleDisplayMenuItem.Name = "singleDisplayMenuItem";
            this.singleDisplayMenuItem.Text = "Single 4:3";
            this.singleDisplayMenuItem.Click += new System.EventHandler(this.singleDisplayMenuItem_Click);
            // dualDisplayMenuItem
            this.dualDisplayMenuItem.Name = "dualDisplayMenuItem";
            this.dualDisplayMenuItem.Text = "Dual 4:3";
            this.dualDisplayMenuItem.Click += new System.EventHandler(this.dualDisplayMenuItem_Click);
            // tripleDisplayMenuItem
            this.tripleDisplayMenuItem.Name = "tripleDisplayMenuItem";
            this.tripleDisplayMenuItem.Text = "Triple 4:3";
            this.tripleDisplayMenuItem.Click += new System.EventHandler(this.tripleDisplayMenuItem_Click);
            // displayTypeToolStripMenuItem
            this.displayTypeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.noneDisplayMenuItem, this.quad16x9DisplayMenuItem, this.single16x9DisplayMenuItem,
                        this.singleDisplayMenuItem, this.dualDisplayMenuItem, this.tripleDisplayMenuItem});
            this.displayTypeToolStripMenuItem.Name = "displayTypeToolStripMenuItem";
            this.displayTypeToolStripMenuItem.Text = "Display Type";
            // aboveDisplayMenuItem
            this.aboveDisplayMenuItem.Name = "aboveDisplayMenuItem";
            this.aboveDisplayMenuItem.Text = "Above Display";
            this.aboveDisplayMenuItem.Click += new System.EventHandler(this.aboveDisplayMenuItem_Click);
            // belowDisplayMenuItem
            this.belowDisplayMenuItem.Name = "belowDisplayMenuItem";
            this.belowDisplayMenuItem.Text = "Below Display";
            this.belowDisplayMenuItem.Click += new System.EventHandler(this.belowDisplayMenuItem_Click);
            // tallyPositionToolStripMenuItem
            this.tallyPositionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.aboveDisplayMenuItem, this.belowDisplayMenuItem});
            this.tallyPositionToolStripMenuItem.Name = "tallyPositionToolStripMenuItem";
            this.tallyPositionToolStripMenuItem.Text = "Tally Text Position";
            // normalToolStripMenuItem
            this.normalToolStripMenuItem.Name = "normalToolStripMenuItem";
            this.normalToolStripMenuItem.Text = "Normal";
            this.normalToolStripMenuItem.Click += new System.EventHandler(this.normalToolStripMenuItem_Click);
            // largerToolStripMenuItem
            this.largerToolStripMenuItem.Name = "largerToolStripMenuItem";
            this.largerToolStripMenuItem.Text = "Larger";
            this.largerToolStripMenuItem.Click += new System.EventHandler(this.largerToolStripMenuItem_Click);
            // largestToolStripMenuItem
            this.largestToolStripMenuItem.Name = "largestToolStripMenuItem";
            this.largestToolStripMenuItem.Text = "Largest";
            this.largestToolStripMenuItem.Click += new System.EventHandler(this.largestToolStripMenuItem_Click);
            // customToolStripMenuItem
            this.customToolStripMenuItem.Name = "customToolStripMenuItem";
            this.customToolStripMenuItem.Text = "Custom";
            this.customToolStripMenuItem.Click += new System.EventHandler(this.customToolStripMenuItem_Click);
            // tallySizeToolStripMenuItem
            this.tallySizeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.normalToolStripMenuItem, this.largerToolStripMenuItem, this.largestToolStripMenuItem,
                        this.customToolStripMenuItem});
            this.tallySizeToolStripMenuItem.Name = "tallySizeToolStripMenuItem";
            this.tallySizeToolStripMenuItem.Text = "Tally Text Size";
            // toolStripMenuItem9
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            // setCustomFontSizeToolStripMenuItem
            this.setCustomFontSizeToolStripMenuItem.Name = "setCustomFontSizeToolStripMenuItem";
            this.setCustomFontSizeToolStripMenuItem.Text = "Set Custom Font Size...";
            this.setCustomFontSizeToolStripMenuItem.Click += new System.EventHandler(this.setCustomFontSizeToolStripMenuItem_Click);
            // toolStripMenuItem3
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            // unassignUMDMonitorMenuItem
            this.unassignUMDMonitorMenuItem.Name = "unassignUMDMonitorMenuItem";
            this.unassignUMDMonitorMenuItem.Text = "Unassign UMD";
            this.unassignUMDMonitorMenuItem.Click += new System.EventHandler(this.unassignUMDMonitorMenuItem_Click);
            // deleteUMDMonitorMenuItem
            this.deleteUMDMonitorMenuItem.Name = "deleteUMDMonitorMenuItem";
            this.deleteUMDMonitorMenuItem.Text = "Delete";
            this.deleteUMDMonitorMenuItem.Click += new System.EventHandler(this.deleteUMDMonitorMenuItem_Click);
            // displayUnitContextMenu
            this.displayUnitContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.displayNameMenuItem, this.toolStripMenuItem1, this.displayTypeToolStripMenuItem,
                        this.tallyPositionToolStripMenuItem, this.tallySizeToolStripMenuItem, this.toolStripMenuItem9,
                        this.setCustomFontSizeToolStripMenuItem, this.toolStripMenuItem3, this.unassignUMDMonitorMenuItem,
                        this.deleteUMDMonitorMenuItem});
            this.displayUnitContextMenu.Name = "displayUnitContextMenu";
            // RenameInOutMenuItem
            this.RenameInOutMenuItem.Name = "RenameInOutMenuItem";
            this.RenameInOutMenuItem.Text = "Rename";
            // inOutContextMenu
            this.inOutContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.RenameInOutMenuItem});
            this.inOutContextMenu.Name = "inOutContextMenu";
            // assignAsParametersToThisRowToolStripMenuItem
            this.assignAsParametersToThisRowToolStripMenuItem.Name = "assignAsParametersToThisRowToolStripMenuItem";
            this.assignAsParametersToThisRowToolStripMenuItem.Text = "Assign as parameters to this row";
            this.assignAsParametersToThisRowToolStripMenuItem.Click += new System.EventHandler(this.assignAsParametersToThisRowToolStripMenuItem_Click);
            // assignAsSingleParameterToEveryRowToolStripMenuItem
            this.assignAsSingleParameterToEveryRowToolStripMenuItem.Name = "assignAsSingleParameterToEveryRowToolStripMenuItem";
            this.assignAsSingleParameterToEveryRowToolStripMenuItem.Text = "Assign as a single parameter to every row";
            this.assignAsSingleParameterToEveryRowToolStripMenuItem.Click += new System.EventHandler(this.assignAsSingleParameterToEveryRowToolStripMenuItem_Click);
            // dropTargetMenu
            this.dropTargetMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.assignAsParametersToThisRowToolStripMenuItem,
                        this.assignAsSingleParameterToEveryRowToolStripMenuItem});
            this.dropTargetMenu.Name = "dropTargetMenu";
            // assignRCPControlRoomButton
            this.assignRCPControlRoomButton.Name = "assignRCPControlRoomButton";
            this.assignRCPControlRoomButton.Text = "Assign Control Room Button";
            // assignRCPCameraButton
            this.assignRCPCameraButton.Name = "assignRCPCameraButton";
            this.assignRCPCameraButton.Text = "Assign Camera Button";
            // RCPButtonContextMenu
            this.RCPButtonContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.assignRCPControlRoomButton, this.assignRCPCameraButton});
            this.RCPButtonContextMenu.Name = "RCPButtonContextMenu";
            // ContMenuItemAssignKey
            this.ContMenuItemAssignKey.Name = "ContMenuItemAssignKey";
            this.ContMenuItemAssignKey.Text = "Assign Current Table to Key";
            this.ContMenuItemAssignKey.Click += new System.EventHandler(this.ContMenuItemAssignKey_Click);
            // ContMenuItemUnassignKey
            this.ContMenuItemUnassignKey.Name = "ContMenuItemUnassignKey";
            this.ContMenuItemUnassignKey.Text = "Unassign Key";
            this.ContMenuItemUnassignKey.Click += new System.EventHandler(this.ContMenuItemUnassignKey_Click);
            // contMenuFuncKeys
            this.contMenuFuncKeys.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.ContMenuItemAssignKey, this.ContMenuItemUnassignKey});
            this.contMenuFuncKeys.Name = "contMenuFuncKeys";
            // statusLabel
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Text = "No connection to TSI System(s)";
            // rightAlignHelper
            this.rightAlignHelper.Name = "rightAlignHelper";
            this.rightAlignHelper.Spring = true;
            // TSIBackupComsLabel
            this.TSIBackupComsLabel.Name = "TSIBackupComsLabel";
            // TSIBackupStatusLabel
            this.TSIBackupStatusLabel.Name = "TSIBackupStatusLabel";
            // backupProgressLabel
            this.backupProgressLabel.Name = "backupProgressLabel";
            // SSHStatusLabel
            this.SSHStatusLabel.Name = "SSHStatusLabel";
            // RxDataComsLabel
            this.RxDataComsLabel.Name = "RxDataComsLabel";
            this.RxDataComsLabel.Text = "Rx";
            // TxDataComsLabel
            this.TxDataComsLabel.Name = "TxDataComsLabel";
            this.TxDataComsLabel.Text = "Tx";
            // HBDataComsLabel
            this.HBDataComsLabel.Name = "HBDataComsLabel";
            this.HBDataComsLabel.Text = "HB";
            // statusStrip
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.statusLabel, this.rightAlignHelper, this.TSIBackupComsLabel, this.TSIBackupStatusLabel,
                        this.backupProgressLabel, this.SSHStatusLabel, this.RxDataComsLabel, this.TxDataComsLabel,
                        this.HBDataComsLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 738);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1200, 22);
            // IOImageList
            this.IOImageList.Images.AddRange(new System.Drawing.Image[] {
                        new System.Drawing.Bitmap(16, 16),
                        new System.Drawing.Bitmap(16, 16),
                        new System.Drawing.Bitmap(16, 16),
                        new System.Drawing.Bitmap(16, 16)});
            // saveDialog
            this.saveDialog.DefaultExt = "tc2";
            this.saveDialog.Filter = "Tally Console 2 Session (*.tc2)|*.tc2|All files (*.*)|*.*";
            // importDialog
            this.importDialog.DefaultExt = "tsc";
            this.importDialog.Filter = "Tally System Console Files (*.tsc)|*.tsc|All files (*.*)|*.*";
            // printPreviewDialog1
            this.printPreviewDialog1.Name = "printPreviewDialog1";
            // hardwareTree
            this.hardwareTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hardwareTree.ItemHeight = 20;
            this.hardwareTree.Name = "hardwareTree";
            treeNode1.Name = "TSISystemsNode";
            treeNode6.Name = "PortsNode";
            treeNode2.Name = "swrPorts";
            treeNode3.Name = "rtrPorts";
            treeNode4.Name = "umdPorts";
            treeNode5.Name = "gpiPorts";
            this.hardwareTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
                        treeNode1, treeNode6});
            this.hardwareTree.AddHeaderNode(treeNode1);
            this.hardwareTree.AddHeaderNode(treeNode6);
            this.hardwareTree.AddHeaderNode(treeNode2);
            this.hardwareTree.AddHeaderNode(treeNode3);
            this.hardwareTree.AddHeaderNode(treeNode4);
            this.hardwareTree.AddHeaderNode(treeNode5);
            this.hardwareTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.resourceList_ItemDrag);
            this.hardwareTree.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.hardwareTree_DrawNode);
            this.hardwareTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.hardwareTree_MouseClick);
            this.hardwareTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.hardwareTree_MouseDown);
            // displaysTree
            this.displaysTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.displaysTree.ItemHeight = 20;
            this.displaysTree.Name = "displaysTree";
            treeNode7.Name = "UMDNode";
            this.displaysTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
                        treeNode7});
            this.displaysTree.AddHeaderNode(treeNode7);
            this.displaysTree.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.displaysTree_DrawNode);
            this.displaysTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.displaysTree_ItemDrag);
            this.displaysTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.displaysTree_MouseClick);
            this.displaysTree.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.displaysTree_MouseDoubleClick);
            this.displaysTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.displaysTree_MouseDown);
            // GPIInputTree
            this.GPIInputTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GPIInputTree.ItemHeight = 20;
            this.GPIInputTree.Name = "GPIInputTree";
            treeNode12.Name = "parallelDevices";
            treeNode8.Name = "device4211";
            treeNode9.Name = "device4212";
            treeNode10.Name = "deviceRCP";
            treeNode11.Name = "deviceVGPI";
            treeNode13.Name = "GPIInNode";
            treeNode14.Name = "GPIOutNode";
            this.GPIInputTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
                        treeNode12, treeNode13, treeNode14});
            this.GPIInputTree.AddHeaderNode(treeNode12);
            this.GPIInputTree.AddHeaderNode(treeNode8);
            this.GPIInputTree.AddHeaderNode(treeNode9);
            this.GPIInputTree.AddHeaderNode(treeNode10);
            this.GPIInputTree.AddHeaderNode(treeNode11);
            this.GPIInputTree.AddHeaderNode(treeNode13);
            this.GPIInputTree.AddHeaderNode(treeNode14);
            this.GPIInputTree.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.GPIInputTree_DrawNode);
            this.GPIInputTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.GPIInputTree_ItemDrag);
            this.GPIInputTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.GPIInputTree_MouseClick);
            this.GPIInputTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GPIInputTree_MouseDown);
            // sourceSignalTree
            this.sourceSignalTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourceSignalTree.ImageList = this.IOImageList;
            this.sourceSignalTree.ItemHeight = 20;
            this.sourceSignalTree.Name = "sourceSignalTree";
            treeNode15.Name = "SignalNode";
            treeNode16.Name = "SourcesNode";
            treeNode17.Name = "InputDefsNode";
            treeNode18.Name = "DestinationsNode";
            this.sourceSignalTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
                        treeNode15, treeNode16, treeNode17, treeNode18});
            this.sourceSignalTree.AddHeaderNode(treeNode15);
            this.sourceSignalTree.AddHeaderNode(treeNode16);
            this.sourceSignalTree.AddHeaderNode(treeNode17);
            this.sourceSignalTree.AddHeaderNode(treeNode18);
            this.sourceSignalTree.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.sourceSignalTree_DrawNode);
            this.sourceSignalTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.sourceSignalTree_ItemDrag);
            this.sourceSignalTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.sourceSignalTree_MouseClick);
            this.sourceSignalTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.sourceSignalTree_MouseDown);
            // layoutTree
            this.layoutTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutTree.ItemHeight = 20;
            this.layoutTree.Name = "layoutTree";
            treeNode21.Name = "TallyNode";
            treeNode19.Name = "singleCRNode";
            treeNode20.Name = "multiCRNode";
            treeNode22.Name = "MonitorWallNode";
            treeNode23.Name = "RCPNode";
            treeNode24.Name = "RCPGroupsNode";
            treeNode25.Name = "RCPGroupPropNode";
            treeNode26.Name = "tallyMapsNode";
            treeNode27.Name = "tallyMapsInputNode";
            this.layoutTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
                        treeNode21, treeNode22, treeNode23, treeNode24, treeNode25, treeNode26, treeNode27});
            this.layoutTree.AddHeaderNode(treeNode21);
            this.layoutTree.AddHeaderNode(treeNode19);
            this.layoutTree.AddHeaderNode(treeNode20);
            this.layoutTree.AddHeaderNode(treeNode22);
            this.layoutTree.AddHeaderNode(treeNode23);
            this.layoutTree.AddHeaderNode(treeNode24);
            this.layoutTree.AddHeaderNode(treeNode25);
            this.layoutTree.AddHeaderNode(treeNode26);
            this.layoutTree.AddHeaderNode(treeNode27);
            this.layoutTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.layoutTree_ItemDrag);
            this.layoutTree.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.layoutTree_DrawNode);
            this.layoutTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.layoutTree_MouseDown);
            this.layoutTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.layoutTree_MouseClick);
            // expressionTree
            this.expressionTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expressionTree.ItemHeight = 20;
            this.expressionTree.Name = "expressionTree";
            treeNode28.Name = "umdControlNode";
            treeNode29.Name = "gpiControlNode";
            treeNode30.Name = "LEDControlNode";
            treeNode31.Name = "outputControlNode";
            treeNode32.Name = "globalControlNode";
            this.expressionTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
                        treeNode28, treeNode29, treeNode30, treeNode31, treeNode32});
            this.expressionTree.AddHeaderNode(treeNode28);
            this.expressionTree.AddHeaderNode(treeNode29);
            this.expressionTree.AddHeaderNode(treeNode30);
            this.expressionTree.AddHeaderNode(treeNode31);
            this.expressionTree.AddHeaderNode(treeNode32);
            this.expressionTree.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.expressionTree_DrawNode);
            this.expressionTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.expressionTree_ItemDrag);
            this.expressionTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.expressionTree_MouseClick);
            this.expressionTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.expressionTree_MouseDown);
            // hardwareTabPage
            this.hardwareTabPage.Controls.Add(this.hardwareTree);
            this.hardwareTabPage.Name = "hardwareTabPage";
            this.hardwareTabPage.Text = "Hardware";
            // displaysTabPage
            this.displaysTabPage.Controls.Add(this.displaysTree);
            this.displaysTabPage.Name = "displaysTabPage";
            this.displaysTabPage.Text = "UMDs";
            // GPIsTabPage
            this.GPIsTabPage.Controls.Add(this.GPIInputTree);
            this.GPIsTabPage.Name = "GPIsTabPage";
            this.GPIsTabPage.Text = "GPIs";
            // sourceSignalsTabPage
            this.sourceSignalsTabPage.Controls.Add(this.sourceSignalTree);
            this.sourceSignalsTabPage.Name = "sourceSignalsTabPage";
            this.sourceSignalsTabPage.Text = "I/O and Signals";
            // layoutTabPage
            this.layoutTabPage.Controls.Add(this.layoutTree);
            this.layoutTabPage.Name = "layoutTabPage";
            this.layoutTabPage.Text = "Plant Layout";
            // expressionsTabPage
            this.expressionsTabPage.Controls.Add(this.expressionTree);
            this.expressionsTabPage.Name = "expressionsTabPage";
            this.expressionsTabPage.Text = "Tally Logic";
            // SignalUniqueIDColumn
            this.SignalUniqueIDColumn.HeaderText = "ID";
            this.SignalUniqueIDColumn.Name = "SignalUniqueIDColumn";
            this.SignalUniqueIDColumn.Visible = false;
            // SignalNameColumn
            this.SignalNameColumn.HeaderText = "Name";
            this.SignalNameColumn.Name = "SignalNameColumn";
            this.SignalNameColumn.Width = 150;
            // SignalOriginDeviceColumn
            this.SignalOriginDeviceColumn.HeaderText = "Origin Device";
            this.SignalOriginDeviceColumn.Name = "SignalOriginDeviceColumn";
            this.SignalOriginDeviceColumn.Width = 150;
            // SignalOriginIOColumn
            this.SignalOriginIOColumn.HeaderText = "Origin IO";
            this.SignalOriginIOColumn.Name = "SignalOriginIOColumn";
            // SignalSortIndexColumn
            this.SignalSortIndexColumn.HeaderText = "Sort Index";
            this.SignalSortIndexColumn.Name = "SignalSortIndexColumn";
            this.SignalSortIndexColumn.Visible = false;
            // SignalFillerColumn
            this.SignalFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SignalFillerColumn.HeaderText = "";
            this.SignalFillerColumn.Name = "SignalFillerColumn";
            this.SignalFillerColumn.ReadOnly = true;
            // signalGridView
            this.signalGridView.AllowDrop = true;
            this.signalGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.SignalUniqueIDColumn, this.SignalNameColumn, this.SignalOriginDeviceColumn,
                        this.SignalOriginIOColumn, this.SignalSortIndexColumn, this.SignalFillerColumn});
            this.signalGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.signalGridView.Name = "signalGridView";
            this.signalGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.signalGridView_CellValidating);
            this.signalGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.TSIRowGridView_CellValueChanged);
            this.signalGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.signalGridView_ColumnHeaderMouseClick);
            this.signalGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.signalGridView_DragDrop);
            this.signalGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.signalGridView_DragOver);
            // PortUniqueIDColumn
            this.PortUniqueIDColumn.HeaderText = "ID";
            this.PortUniqueIDColumn.Name = "PortUniqueIDColumn";
            this.PortUniqueIDColumn.Visible = false;
            // PortNameColumn
            this.PortNameColumn.HeaderText = "Device Name";
            this.PortNameColumn.Name = "PortNameColumn";
            this.PortNameColumn.Width = 150;
            // PortTSIColumn
            this.PortTSIColumn.HeaderText = "TSI Tally Controller Unit";
            this.PortTSIColumn.Name = "PortTSIColumn";
            this.PortTSIColumn.Width = 150;
            // PortTypeColumn
            this.PortTypeColumn.HeaderText = "Type";
            this.PortTypeColumn.Name = "PortTypeColumn";
            // RouterLevelColumn
            this.RouterLevelColumn.HeaderText = "Level";
            this.RouterLevelColumn.Name = "RouterLevelColumn";
            // PortProtocolColumn
            this.PortProtocolColumn.HeaderText = "Protocol";
            this.PortProtocolColumn.CellTemplate = new DataGridViewValueComboBoxCell();
            this.PortProtocolColumn.Name = "PortProtocolColumn";
            this.PortProtocolColumn.Width = 200;
            // ParallelPortColumn
            this.ParallelPortColumn.HeaderText = "Port Name";
            this.ParallelPortColumn.Items.AddRange(new object[] {
                        "COM1", "COM2", "COM3", "COM4", "COM5", "COM6", "COM7", "COM8", "COM9", "COM10", "COM11", "COM12"});
            this.ParallelPortColumn.Name = "ParallelPortColumn";
            // UMDGroupNameColumn
            this.UMDGroupNameColumn.HeaderText = "UMD Group Name (VIP)";
            this.UMDGroupNameColumn.Name = "UMDGroupNameColumn";
            // ParallelAddressColumn
            this.ParallelAddressColumn.HeaderText = "Address Block";
            this.ParallelAddressColumn.Name = "ParallelAddressColumn";
            // UMDPrimaryIPColumn
            this.UMDPrimaryIPColumn.HeaderText = "IP Address";
            this.UMDPrimaryIPColumn.Name = "UMDPrimaryIPColumn";
            // PortFillerColumn
            this.PortFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.PortFillerColumn.HeaderText = "";
            this.PortFillerColumn.Name = "PortFillerColumn";
            this.PortFillerColumn.ReadOnly = true;
            // portDeviceGridView
            this.portDeviceGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.PortUniqueIDColumn, this.PortNameColumn, this.PortTSIColumn, this.PortTypeColumn,
                        this.RouterLevelColumn, this.PortProtocolColumn, this.ParallelPortColumn, this.UMDGroupNameColumn,
                        this.ParallelAddressColumn, this.UMDPrimaryIPColumn, this.PortFillerColumn});
            this.portDeviceGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portDeviceGridView.Name = "portDeviceGridView";
            this.portDeviceGridView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.portDeviceGridView_CellBeginEdit);
            this.portDeviceGridView.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.portDeviceGridView_CellEnter);
            this.portDeviceGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.portDeviceGridView_CurrentCellDirtyStateChanged);
            this.portDeviceGridView.SelectionChanged += new System.EventHandler(this.portDeviceGridView_SelectionChanged);
            // UMDUniqueID
            this.UMDUniqueID.HeaderText = "ID";
            this.UMDUniqueID.Name = "UMDUniqueID";
            this.UMDUniqueID.Visible = false;
            // UMDDeviceNameColumn
            this.UMDDeviceNameColumn.HeaderText = "Display Name";
            this.UMDDeviceNameColumn.Name = "UMDDeviceNameColumn";
            this.UMDDeviceNameColumn.Width = 150;
            // UMDDevicePortColumn
            this.UMDDevicePortColumn.HeaderText = "Device Port";
            this.UMDDevicePortColumn.Name = "UMDDevicePortColumn";
            // UMDSerialIDColumn
            this.UMDSerialIDColumn.HeaderText = "ID/Serial #";
            this.UMDSerialIDColumn.Name = "UMDSerialIDColumn";
            // UMDSectionColumn
            this.UMDSectionColumn.HeaderText = "Section #";
            this.UMDSectionColumn.Items.AddRange(new object[] {
                        "1", "2", "3", "4"});
            this.UMDSectionColumn.Name = "UMDSectionColumn";
            // UMDControlStyleColumn
            this.UMDControlStyleColumn.HeaderText = "Monitoring Style";
            this.UMDControlStyleColumn.Name = "UMDControlStyleColumn";
            this.UMDControlStyleColumn.Width = 150;
            // UMDStyleDescColumn
            this.UMDStyleDescColumn.HeaderText = "Monitoring Description";
            this.UMDStyleDescColumn.Name = "UMDStyleDescColumn";
            this.UMDStyleDescColumn.Width = 200;
            // UMDStyleOverrideColumn
            this.UMDStyleOverrideColumn.HeaderText = "Text Override";
            this.UMDStyleOverrideColumn.Name = "UMDStyleOverrideColumn";
            // UMDTallyAreaColumn
            this.UMDTallyAreaColumn.HeaderText = "Tally Area";
            this.UMDTallyAreaColumn.Name = "UMDTallyAreaColumn";
            // UMDSRDisplayColumn
            this.UMDSRDisplayColumn.HeaderText = "Live Display";
            this.UMDSRDisplayColumn.Name = "UMDSRDisplayColumn";
            // UMDRawControlColumn
            this.UMDRawControlColumn.HeaderText = "Raw Control";
            this.UMDRawControlColumn.Name = "UMDRawControlColumn";
            this.UMDRawControlColumn.Width = 200;
            // UMDRawExpressionColumn
            this.UMDRawExpressionColumn.HeaderText = "Raw Expression";
            this.UMDRawExpressionColumn.Name = "UMDRawExpressionColumn";
            this.UMDRawExpressionColumn.Width = 200;
            // UMDFillerColumn
            this.UMDFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.UMDFillerColumn.HeaderText = "";
            this.UMDFillerColumn.Name = "UMDFillerColumn";
            this.UMDFillerColumn.ReadOnly = true;
            // UMDGridView
            this.UMDGridView.AllowDrop = true;
            this.UMDGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.UMDUniqueID, this.UMDDeviceNameColumn, this.UMDDevicePortColumn, this.UMDSerialIDColumn,
                        this.UMDSectionColumn, this.UMDControlStyleColumn, this.UMDStyleDescColumn, this.UMDStyleOverrideColumn,
                        this.UMDTallyAreaColumn, this.UMDSRDisplayColumn, this.UMDRawControlColumn, this.UMDRawExpressionColumn,
                        this.UMDFillerColumn});
            this.UMDGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UMDGridView.Name = "UMDGridView";
            this.UMDGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.UMDGridView_CellValidating);
            this.UMDGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.TSIRowGridView_CellValueChanged);
            this.UMDGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.UMDGridView_DragDrop);
            this.UMDGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.UMDGridView_DragOver);
            this.UMDGridView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.UMDGridView_MouseDoubleClick);
            this.UMDGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.UMDGridView_RowsRemoved);
            // GPIOutSendVirtualColumn
            this.GPIOutSendVirtualColumn.HeaderText = "Send Virtual GPI Output";
            this.GPIOutSendVirtualColumn.Name = "GPIOutSendVirtualColumn";
            // GPIOutNameColumn
            this.GPIOutNameColumn.HeaderText = "Name";
            this.GPIOutNameColumn.Name = "GPIOutNameColumn";
            this.GPIOutNameColumn.Width = 150;
            // GPIOutAddressColumn
            this.GPIOutAddressColumn.HeaderText = "Address";
            this.GPIOutAddressColumn.Name = "GPIOutAddressColumn";
            // GPIOutSizeColumn
            this.GPIOutSizeColumn.HeaderText = "Size";
            this.GPIOutSizeColumn.Name = "GPIOutSizeColumn";
            // GPIOutStyleColumn
            this.GPIOutStyleColumn.HeaderText = "Monitoring Style";
            this.GPIOutStyleColumn.Name = "GPIOutStyleColumn";
            this.GPIOutStyleColumn.Width = 150;
            // GPIOutStyleDescColumn
            this.GPIOutStyleDescColumn.HeaderText = "Monitoring Description";
            this.GPIOutStyleDescColumn.Name = "GPIOutStyleDescColumn";
            this.GPIOutStyleDescColumn.Width = 200;
            // GPIOutTallyAreaColumn
            this.GPIOutTallyAreaColumn.HeaderText = "Tally Area";
            this.GPIOutTallyAreaColumn.Name = "GPIOutTallyAreaColumn";
            // GPIOutLiveDispColumn
            this.GPIOutLiveDispColumn.HeaderText = "Live Display";
            this.GPIOutLiveDispColumn.Name = "GPIOutLiveDispColumn";
            // GPIOutColorColumn
            this.GPIOutColorColumn.HeaderText = "Color";
            this.GPIOutColorColumn.Items.AddRange(new object[] {
                        "Red", "Green", "Amber"});
            this.GPIOutColorColumn.Name = "GPIOutColorColumn";
            // GPIOutRawControlColumn
            this.GPIOutRawControlColumn.HeaderText = "Raw Control";
            this.GPIOutRawControlColumn.Name = "GPIOutRawControlColumn";
            this.GPIOutRawControlColumn.Width = 200;
            // GPIOutRawExpressionColumn
            this.GPIOutRawExpressionColumn.HeaderText = "Raw Expression";
            this.GPIOutRawExpressionColumn.Name = "GPIOutRawExpressionColumn";
            this.GPIOutRawExpressionColumn.Width = 200;
            // GPIOutFillerColumn
            this.GPIOutFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.GPIOutFillerColumn.HeaderText = "";
            this.GPIOutFillerColumn.Name = "GPIOutFillerColumn";
            this.GPIOutFillerColumn.ReadOnly = true;
            // GPIOutGridView
            this.GPIOutGridView.AllowDrop = true;
            this.GPIOutGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.GPIOutSendVirtualColumn, this.GPIOutNameColumn, this.GPIOutAddressColumn, this.GPIOutSizeColumn,
                        this.GPIOutStyleColumn, this.GPIOutStyleDescColumn, this.GPIOutTallyAreaColumn,
                        this.GPIOutLiveDispColumn, this.GPIOutColorColumn, this.GPIOutRawControlColumn,
                        this.GPIOutRawExpressionColumn, this.GPIOutFillerColumn});
            this.GPIOutGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GPIOutGridView.Name = "GPIOutGridView";
            this.GPIOutGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.GPIOutGridView_CellValidating);
            this.GPIOutGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.TSIRowGridView_CellValueChanged);
            this.GPIOutGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.GPIOutGridView_DragDrop);
            this.GPIOutGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.GPIOutGridView_DragOver);
            // TallyTypeColumn
            this.TallyTypeColumn.HeaderText = "Tally Type";
            this.TallyTypeColumn.Name = "TallyTypeColumn";
            this.TallyTypeColumn.Width = 150;
            // tallyAreaGridView
            this.tallyAreaGridView.AllowDrop = true;
            this.tallyAreaGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.TallyTypeColumn});
            this.tallyAreaGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tallyAreaGridView.Name = "tallyAreaGridView";
            this.tallyAreaGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.tallyAreaGridView_ColumnHeaderMouseClick);
            this.tallyAreaGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.tallyAreaGridView_CellValueChanged);
            this.tallyAreaGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.tallyAreaGridView_DragDrop);
            this.tallyAreaGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.tallyAreaGridView_DragOver);
            // SourceUniqueIDColumn
            this.SourceUniqueIDColumn.HeaderText = "ID";
            this.SourceUniqueIDColumn.Name = "SourceUniqueIDColumn";
            this.SourceUniqueIDColumn.Visible = false;
            // SourceNameColumn
            this.SourceNameColumn.HeaderText = "Name";
            this.SourceNameColumn.Name = "SourceNameColumn";
            this.SourceNameColumn.Width = 150;
            // SourceShortNameColumn
            this.SourceShortNameColumn.HeaderText = "Short Name";
            this.SourceShortNameColumn.Name = "SourceShortNameColumn";
            // SourceLongNameColumn
            this.SourceLongNameColumn.HeaderText = "Long Name";
            this.SourceLongNameColumn.Name = "SourceLongNameColumn";
            // SourceStyleAColumn
            this.SourceStyleAColumn.HeaderText = "Style A";
            this.SourceStyleAColumn.Items.AddRange(Constants.STYLEA_TYPES);
            this.SourceStyleAColumn.Name = "SourceStyleAColumn";
            // SourceStyleBColumn
            this.SourceStyleBColumn.HeaderText = "Style B";
            this.SourceStyleBColumn.Items.AddRange(Constants.STYLEB_TYPES);
            this.SourceStyleBColumn.Name = "SourceStyleBColumn";
            // SourceRedirectColumn
            this.SourceRedirectColumn.HeaderText = "Redirect";
            this.SourceRedirectColumn.Items.AddRange(Constants.REDIRECT_TYPES);
            this.SourceRedirectColumn.Name = "SourceRedirectColumn";
            // SourcePriorityColumn
            this.SourcePriorityColumn.HeaderText = "Priority";
            this.SourcePriorityColumn.Name = "SourcePriorityColumn";
            // SourceSortIndexColumn
            this.SourceSortIndexColumn.HeaderText = "Sort Index";
            this.SourceSortIndexColumn.Name = "SourceSortIndexColumn";
            this.SourceSortIndexColumn.Visible = false;
            // SourceFillerColumn
            this.SourceFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SourceFillerColumn.HeaderText = "";
            this.SourceFillerColumn.Name = "SourceFillerColumn";
            this.SourceFillerColumn.ReadOnly = true;
            // sourceGridView
            this.sourceGridView.AllowDrop = true;
            this.sourceGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.SourceUniqueIDColumn, this.SourceNameColumn, this.SourceShortNameColumn, this.SourceLongNameColumn,
                        this.SourceStyleAColumn, this.SourceStyleBColumn, this.SourceRedirectColumn, this.SourcePriorityColumn,
                        this.SourceSortIndexColumn, this.SourceFillerColumn});
            this.sourceGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourceGridView.Name = "sourceGridView";
            this.sourceGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.sourceGridView_CellValidating);
            this.sourceGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.sourceGridView_ColumnHeaderMouseClick);
            this.sourceGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.sourceGridView_DragOver);
            this.sourceGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.sourceGridView_DragDrop);
            // MonitorWallNameColumn
            this.MonitorWallNameColumn.HeaderText = "Name";
            this.MonitorWallNameColumn.Name = "MonitorWallNameColumn";
            this.MonitorWallNameColumn.Width = 150;
            // MonitorWallViewButtonColumn
            this.MonitorWallViewButtonColumn.HeaderText = "Status";
            this.MonitorWallViewButtonColumn.Name = "MonitorWallViewButtonColumn";
            // MonitorWallFilterColumn
            this.MonitorWallFilterColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.MonitorWallFilterColumn.HeaderText = "";
            this.MonitorWallFilterColumn.Name = "MonitorWallFilterColumn";
            this.MonitorWallFilterColumn.ReadOnly = true;
            // monitorWallGridView
            this.monitorWallGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.MonitorWallNameColumn, this.MonitorWallViewButtonColumn, this.MonitorWallFilterColumn});
            this.monitorWallGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.monitorWallGridView.Name = "monitorWallGridView";
            this.monitorWallGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.monitorWallGridView_CellContentClick);
            // ParallelDeviceNameColumn
            this.ParallelDeviceNameColumn.HeaderText = "Device Name";
            this.ParallelDeviceNameColumn.Name = "ParallelDeviceNameColumn";
            this.ParallelDeviceNameColumn.Width = 150;
            // ParallelDevicePortColumn
            this.ParallelDevicePortColumn.HeaderText = "Device Port";
            this.ParallelDevicePortColumn.Name = "ParallelDevicePortColumn";
            // ParallelDeviceTXITypeColumn
            this.ParallelDeviceTXITypeColumn.HeaderText = "Type";
            this.ParallelDeviceTXITypeColumn.Items.AddRange(new object[] {
                        "TXI-16", "TXI-48", "TXI-80"});
            this.ParallelDeviceTXITypeColumn.Name = "ParallelDeviceTXITypeColumn";
            // ParallelDeviceTCPColumn
            this.ParallelDeviceTCPColumn.HeaderText = "TCP/IP";
            this.ParallelDeviceTCPColumn.Name = "ParallelDeviceTCPColumn";
            // ParallelDeviceIPAddressColumn
            this.ParallelDeviceIPAddressColumn.HeaderText = "IP Address";
            this.ParallelDeviceIPAddressColumn.Name = "ParallelDeviceIPAddressColumn";
            // ParallelDeviceRCPSerialColumn
            this.ParallelDeviceRCPSerialColumn.HeaderText = "Serial #";
            this.ParallelDeviceRCPSerialColumn.Name = "ParallelDeviceRCPSerialColumn";
            // ParallelDeviceSizeColumn
            this.ParallelDeviceSizeColumn.HeaderText = "Size";
            this.ParallelDeviceSizeColumn.Name = "ParallelDeviceSizeColumn";
            // ParallelDeviceAddressColumn
            this.ParallelDeviceAddressColumn.HeaderText = "Address";
            this.ParallelDeviceAddressColumn.Name = "ParallelDeviceAddressColumn";
            // ParallelDeviceFillerColumn
            this.ParallelDeviceFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ParallelDeviceFillerColumn.HeaderText = "";
            this.ParallelDeviceFillerColumn.Name = "ParallelDeviceFillerColumn";
            this.ParallelDeviceFillerColumn.ReadOnly = true;
            // ParallelDeviceGridView
            this.ParallelDeviceGridView.AllowDrop = true;
            this.ParallelDeviceGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.ParallelDeviceNameColumn, this.ParallelDevicePortColumn, this.ParallelDeviceTXITypeColumn,
                        this.ParallelDeviceTCPColumn, this.ParallelDeviceIPAddressColumn, this.ParallelDeviceRCPSerialColumn,
                        this.ParallelDeviceSizeColumn, this.ParallelDeviceAddressColumn, this.ParallelDeviceFillerColumn});
            this.ParallelDeviceGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ParallelDeviceGridView.Name = "ParallelDeviceGridView";
            this.ParallelDeviceGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.ParallelDeviceGridView_CellValidating);
            this.ParallelDeviceGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.ParallelDeviceGridView_DragOver);
            this.ParallelDeviceGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.ParallelDeviceGridView_DragDrop);
            // deviceExpNameColumn
            this.deviceExpNameColumn.HeaderText = "Style Name";
            this.deviceExpNameColumn.Name = "deviceExpNameColumn";
            this.deviceExpNameColumn.Width = 150;
            // deviceExpStyleTypeColumn
            this.deviceExpStyleTypeColumn.HeaderText = "Style Type";
            this.deviceExpStyleTypeColumn.Items.AddRange(new object[] {
                        "Standard", "Tally Map Output"});
            this.deviceExpStyleTypeColumn.Name = "deviceExpStyleTypeColumn";
            // deviceExpDefaultColumn
            this.deviceExpDefaultColumn.HeaderText = "Default For";
            this.deviceExpDefaultColumn.Items.AddRange(new object[] {
                        "None", "Resource Input", "Resource Output", "GPI Input", "Tally Area", "Tally Map"});
            this.deviceExpDefaultColumn.Name = "deviceExpDefaultColumn";
            // deviceExpControlColumn
            this.deviceExpControlColumn.HeaderText = "Control Expression";
            this.deviceExpControlColumn.Name = "deviceExpControlColumn";
            this.deviceExpControlColumn.Width = 250;
            // deviceExpTallyMapCtrlColumn
            this.deviceExpTallyMapCtrlColumn.HeaderText = "Tally Mapper Control Expression";
            this.deviceExpTallyMapCtrlColumn.Name = "deviceExpTallyMapCtrlColumn";
            this.deviceExpTallyMapCtrlColumn.Width = 250;
            // deviceExpDescColumn
            this.deviceExpDescColumn.HeaderText = "Description";
            this.deviceExpDescColumn.Name = "deviceExpDescColumn";
            this.deviceExpDescColumn.Width = 150;
            // deviceExpTallyMapInputLabelColumn
            this.deviceExpTallyMapInputLabelColumn.HeaderText = "Tally Mapper Input Label";
            this.deviceExpTallyMapInputLabelColumn.Name = "deviceExpTallyMapInputLabelColumn";
            // deviceExpRCPButtonNameColumn
            this.deviceExpRCPButtonNameColumn.HeaderText = "RCP Button Label";
            this.deviceExpRCPButtonNameColumn.Name = "deviceExpRCPButtonNameColumn";
            // deviceExpCommentColumn
            this.deviceExpCommentColumn.HeaderText = "Comment";
            this.deviceExpCommentColumn.Name = "deviceExpCommentColumn";
            this.deviceExpCommentColumn.Width = 150;
            // deviceExpFillerColumn
            this.deviceExpFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.deviceExpFillerColumn.HeaderText = "";
            this.deviceExpFillerColumn.Name = "deviceExpFillerColumn";
            this.deviceExpFillerColumn.ReadOnly = true;
            // deviceExpGridView
            this.deviceExpGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.deviceExpNameColumn, this.deviceExpStyleTypeColumn, this.deviceExpDefaultColumn,
                        this.deviceExpControlColumn, this.deviceExpTallyMapCtrlColumn, this.deviceExpDescColumn,
                        this.deviceExpTallyMapInputLabelColumn, this.deviceExpRCPButtonNameColumn, this.deviceExpCommentColumn,
                        this.deviceExpFillerColumn});
            this.deviceExpGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deviceExpGridView.Name = "deviceExpGridView";
            this.deviceExpGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.deviceExpGridView_CellValidating);
            this.deviceExpGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.deviceExpGridView_CellValueChanged);
            this.deviceExpGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.deviceExpGridView_RowsRemoved);
            // SubroutineNameColumn
            this.SubroutineNameColumn.HeaderText = "Name";
            this.SubroutineNameColumn.Name = "SubroutineNameColumn";
            this.SubroutineNameColumn.Width = 150;
            // SubroutineExpressionColumn
            this.SubroutineExpressionColumn.HeaderText = "Control Expression";
            this.SubroutineExpressionColumn.Name = "SubroutineExpressionColumn";
            this.SubroutineExpressionColumn.Width = 300;
            // SubroutineCommentColumn
            this.SubroutineCommentColumn.HeaderText = "Comment";
            this.SubroutineCommentColumn.Name = "SubroutineCommentColumn";
            this.SubroutineCommentColumn.Width = 150;
            // globExpFillerColumn
            this.globExpFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.globExpFillerColumn.HeaderText = "";
            this.globExpFillerColumn.Name = "globExpFillerColumn";
            this.globExpFillerColumn.ReadOnly = true;
            // globExpGridView
            this.globExpGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.SubroutineNameColumn, this.SubroutineExpressionColumn, this.SubroutineCommentColumn,
                        this.globExpFillerColumn});
            this.globExpGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.globExpGridView.Name = "globExpGridView";
            this.globExpGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.globExpGridView_CellValidating);
            this.globExpGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.globExpGridView_CellValueChanged);
            this.globExpGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.globExpGridView_RowsRemoved);
            // ActiveTSIColumn
            this.ActiveTSIColumn.HeaderText = "Active";
            this.ActiveTSIColumn.Name = "ActiveTSIColumn";
            // BackupTSIColumn
            this.BackupTSIColumn.HeaderText = "Backup Config";
            this.BackupTSIColumn.Name = "BackupTSIColumn";
            // TSINameColumn
            this.TSINameColumn.HeaderText = "Name";
            this.TSINameColumn.Name = "TSINameColumn";
            this.TSINameColumn.Width = 150;
            // TSIInterfaceColumn
            this.TSIInterfaceColumn.HeaderText = "Interface #";
            this.TSIInterfaceColumn.Name = "TSIInterfaceColumn";
            // TSIAddressColumn
            this.TSIAddressColumn.HeaderText = "IP Address";
            this.TSIAddressColumn.Name = "TSIAddressColumn";
            // TSINetworksColumn
            this.TSINetworksColumn.HeaderText = "Network Name";
            this.TSINetworksColumn.Name = "TSINetworksColumn";
            this.TSINetworksColumn.Width = 150;
            // TSIFillerColumn
            this.TSIFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.TSIFillerColumn.HeaderText = "";
            this.TSIFillerColumn.Name = "TSIFillerColumn";
            this.TSIFillerColumn.ReadOnly = true;
            // TSIGridView
            this.TSIGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.ActiveTSIColumn, this.BackupTSIColumn, this.TSINameColumn, this.TSIInterfaceColumn,
                        this.TSIAddressColumn, this.TSINetworksColumn, this.TSIFillerColumn});
            this.TSIGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TSIGridView.Name = "TSIGridView";
            this.TSIGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.TSIGridView_CellValidating);
            this.TSIGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.TSIGridView_CellValueChanged);
            this.TSIGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.TSIGridView_CurrentCellDirtyStateChanged);
            this.TSIGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.TSIGridView_RowsRemoved);
            // DestinationUniqueIDColumn
            this.DestinationUniqueIDColumn.HeaderText = "ID";
            this.DestinationUniqueIDColumn.Name = "DestinationUniqueIDColumn";
            this.DestinationUniqueIDColumn.Visible = false;
            // DestinationNameColumn
            this.DestinationNameColumn.HeaderText = "Name";
            this.DestinationNameColumn.Name = "DestinationNameColumn";
            this.DestinationNameColumn.Width = 150;
            // DestDeviceOutputColumn
            this.DestDeviceOutputColumn.HeaderText = "Output Device";
            this.DestDeviceOutputColumn.Name = "DestDeviceOutputColumn";
            this.DestDeviceOutputColumn.Width = 150;
            // DestDeviceOutputIOColumn
            this.DestDeviceOutputIOColumn.HeaderText = "Output Device IO";
            this.DestDeviceOutputIOColumn.Name = "DestDeviceOutputIOColumn";
            // DestControlStyleColumn
            this.DestControlStyleColumn.HeaderText = "Control Style";
            this.DestControlStyleColumn.Name = "DestControlStyleColumn";
            this.DestControlStyleColumn.Width = 150;
            // DestStyleDescColumn
            this.DestStyleDescColumn.HeaderText = "Control Style Description";
            this.DestStyleDescColumn.Name = "DestStyleDescColumn";
            this.DestStyleDescColumn.Width = 200;
            // DestRawControlColumn
            this.DestRawControlColumn.HeaderText = "Raw Control";
            this.DestRawControlColumn.Name = "DestRawControlColumn";
            this.DestRawControlColumn.Width = 200;
            // DestRawExpressionColumn
            this.DestRawExpressionColumn.HeaderText = "Raw Expression";
            this.DestRawExpressionColumn.Name = "DestRawExpressionColumn";
            this.DestRawExpressionColumn.Width = 200;
            // DestFillerColumn
            this.DestFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.DestFillerColumn.HeaderText = "";
            this.DestFillerColumn.Name = "DestFillerColumn";
            this.DestFillerColumn.ReadOnly = true;
            // destGridView
            this.destGridView.AllowDrop = true;
            this.destGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.DestinationUniqueIDColumn, this.DestinationNameColumn, this.DestDeviceOutputColumn,
                        this.DestDeviceOutputIOColumn, this.DestControlStyleColumn, this.DestStyleDescColumn,
                        this.DestRawControlColumn, this.DestRawExpressionColumn, this.DestFillerColumn});
            this.destGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.destGridView.Name = "destGridView";
            this.destGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.destGridView_CellValidating);
            this.destGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.TSIRowGridView_CellValueChanged);
            this.destGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.destGridView_DragDrop);
            this.destGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.destGridView_DragOver);
            this.destGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.destGridView_RowsAdded);
            this.destGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.destGridView_RowsRemoved);
            // outCtrlStyleColumn
            this.outCtrlStyleColumn.HeaderText = "Style Name";
            this.outCtrlStyleColumn.Name = "outCtrlStyleColumn";
            this.outCtrlStyleColumn.Width = 150;
            // outCtrlStyleTypeColumn
            this.outCtrlStyleTypeColumn.HeaderText = "Style Type";
            this.outCtrlStyleTypeColumn.Items.AddRange(new object[] {
                        "Standard", "Tally Map Output"});
            this.outCtrlStyleTypeColumn.Name = "outCtrlStyleTypeColumn";
            // outCtrlDefaultColumn
            this.outCtrlDefaultColumn.HeaderText = "Default For";
            this.outCtrlDefaultColumn.Items.AddRange(new object[] {
                        "None", "Resource Input", "Resource Output", "GPI Input", "Tally Area", "Tally Map"});
            this.outCtrlDefaultColumn.Name = "outCtrlDefaultColumn";
            // outCtrlControlColumn
            this.outCtrlControlColumn.HeaderText = "Control Expression";
            this.outCtrlControlColumn.Name = "outCtrlControlColumn";
            this.outCtrlControlColumn.Width = 250;
            // outCtrlTallyMapCtrlColumn
            this.outCtrlTallyMapCtrlColumn.HeaderText = "Tally Mapper Control Expression";
            this.outCtrlTallyMapCtrlColumn.Name = "outCtrlTallyMapCtrlColumn";
            this.outCtrlTallyMapCtrlColumn.Width = 250;
            // outCtrlDescColumn
            this.outCtrlDescColumn.HeaderText = "Description";
            this.outCtrlDescColumn.Name = "outCtrlDescColumn";
            this.outCtrlDescColumn.Width = 150;
            // outCtrlTallyMapInputLabelColumn
            this.outCtrlTallyMapInputLabelColumn.HeaderText = "Tally Mapper Input Label";
            this.outCtrlTallyMapInputLabelColumn.Name = "outCtrlTallyMapInputLabelColumn";
            // outCtrlCommentColumn
            this.outCtrlCommentColumn.HeaderText = "Comment";
            this.outCtrlCommentColumn.Name = "outCtrlCommentColumn";
            this.outCtrlCommentColumn.Width = 150;
            // outCtrlFillerColumn
            this.outCtrlFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.outCtrlFillerColumn.HeaderText = "";
            this.outCtrlFillerColumn.Name = "outCtrlFillerColumn";
            this.outCtrlFillerColumn.ReadOnly = true;
            // outCtrlGridView
            this.outCtrlGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.outCtrlStyleColumn, this.outCtrlStyleTypeColumn, this.outCtrlDefaultColumn,
                        this.outCtrlControlColumn, this.outCtrlTallyMapCtrlColumn, this.outCtrlDescColumn,
                        this.outCtrlTallyMapInputLabelColumn, this.outCtrlCommentColumn, this.outCtrlFillerColumn});
            this.outCtrlGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outCtrlGridView.Name = "outCtrlGridView";
            this.outCtrlGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.outCtrlGridView_CellValidating);
            this.outCtrlGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.outCtrlGridView_CellValueChanged);
            this.outCtrlGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.outCtrlGridView_RowsRemoved);
            // ResourceIOUniqueIDColumn
            this.ResourceIOUniqueIDColumn.HeaderText = "ID";
            this.ResourceIOUniqueIDColumn.Name = "ResourceIOUniqueIDColumn";
            this.ResourceIOUniqueIDColumn.Visible = false;
            // ResourceIONameColumn
            this.ResourceIONameColumn.HeaderText = "I/O Name";
            this.ResourceIONameColumn.Name = "ResourceIONameColumn";
            this.ResourceIONameColumn.Width = 150;
            // ResourceIOShortNameColumn
            this.ResourceIOShortNameColumn.HeaderText = "Short Name";
            this.ResourceIOShortNameColumn.Name = "ResourceIOShortNameColumn";
            // ResourceIOLongNameColumn
            this.ResourceIOLongNameColumn.HeaderText = "Long Name";
            this.ResourceIOLongNameColumn.Name = "ResourceIOLongNameColumn";
            // ResourceIOStyleAColumn
            this.ResourceIOStyleAColumn.HeaderText = "Style A";
            this.ResourceIOStyleAColumn.Items.AddRange(Constants.STYLEA_TYPES);
            this.ResourceIOStyleAColumn.Name = "ResourceIOStyleAColumn";
            // ResourceIOStyleBColumn
            this.ResourceIOStyleBColumn.HeaderText = "Style B";
            this.ResourceIOStyleBColumn.Items.AddRange(Constants.STYLEB_TYPES);
            this.ResourceIOStyleBColumn.Name = "ResourceIOStyleBColumn";
            // ResourceIOReentryColumn
            this.ResourceIOReentryColumn.HeaderText = "Input Type";
            this.ResourceIOReentryColumn.Items.AddRange(Constants.INPUT_TYPES);
            this.ResourceIOReentryColumn.Name = "ResourceIOReentryColumn";
            // ResourceIORedirectColumn
            this.ResourceIORedirectColumn.HeaderText = "Redirect";
            this.ResourceIORedirectColumn.Items.AddRange(Constants.REDIRECT_TYPES);
            this.ResourceIORedirectColumn.Name = "ResourceIORedirectColumn";
            // ResourceIOPriorityColumn
            this.ResourceIOPriorityColumn.HeaderText = "Priority";
            this.ResourceIOPriorityColumn.Name = "ResourceIOPriorityColumn";
            // ResourceIOFillerColumn
            this.ResourceIOFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ResourceIOFillerColumn.HeaderText = "";
            this.ResourceIOFillerColumn.Name = "ResourceIOFillerColumn";
            this.ResourceIOFillerColumn.ReadOnly = true;
            // resIOGridView
            this.resIOGridView.AllowDrop = true;
            this.resIOGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.ResourceIOUniqueIDColumn, this.ResourceIONameColumn, this.ResourceIOShortNameColumn,
                        this.ResourceIOLongNameColumn, this.ResourceIOStyleAColumn, this.ResourceIOStyleBColumn,
                        this.ResourceIOReentryColumn, this.ResourceIORedirectColumn, this.ResourceIOPriorityColumn,
                        this.ResourceIOFillerColumn});
            this.resIOGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resIOGridView.Name = "resIOGridView";
            this.resIOGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.resIOGridView_CellValidating);
            this.resIOGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.resIOGridView_CellValueChanged);
            this.resIOGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.resIOGridView_DragDrop);
            this.resIOGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.resIOGridView_DragOver);
            // RCPMacroNameColumn
            this.RCPMacroNameColumn.HeaderText = "Name";
            this.RCPMacroNameColumn.Name = "RCPMacroNameColumn";
            this.RCPMacroNameColumn.Width = 150;
            // RCPMacroValueColumn
            this.RCPMacroValueColumn.HeaderText = "Value";
            this.RCPMacroValueColumn.Name = "RCPMacroValueColumn";
            this.RCPMacroValueColumn.Width = 150;
            // RCPMacroCommentColumn
            this.RCPMacroCommentColumn.HeaderText = "Comment";
            this.RCPMacroCommentColumn.Name = "RCPMacroCommentColumn";
            this.RCPMacroCommentColumn.Width = 150;
            // RCPMacroFillerColumn
            this.RCPMacroFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.RCPMacroFillerColumn.HeaderText = "";
            this.RCPMacroFillerColumn.Name = "RCPMacroFillerColumn";
            this.RCPMacroFillerColumn.ReadOnly = true;
            // macroEditorGridView
            this.macroEditorGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.RCPMacroNameColumn, this.RCPMacroValueColumn, this.RCPMacroCommentColumn,
                        this.RCPMacroFillerColumn});
            this.macroEditorGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.macroEditorGridView.Name = "macroEditorGridView";
            // inputDefnAliasColumn
            this.inputDefnAliasColumn.HeaderText = "Alias";
            this.inputDefnAliasColumn.Name = "inputDefnAliasColumn";
            this.inputDefnAliasColumn.Width = 150;
            // inputDefnDeviceColumn
            this.inputDefnDeviceColumn.HeaderText = "Input Device";
            this.inputDefnDeviceColumn.Name = "inputDefnDeviceColumn";
            this.inputDefnDeviceColumn.Width = 150;
            // inputDefnDeviceIOColumn
            this.inputDefnDeviceIOColumn.HeaderText = "Input Device IO";
            this.inputDefnDeviceIOColumn.Name = "inputDefnDeviceIOColumn";
            // inputDefnFillerColumn
            this.inputDefnFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.inputDefnFillerColumn.HeaderText = "";
            this.inputDefnFillerColumn.Name = "inputDefnFillerColumn";
            this.inputDefnFillerColumn.ReadOnly = true;
            // inputDefnGridView
            this.inputDefnGridView.AllowDrop = true;
            this.inputDefnGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.inputDefnGridView_DragDrop);
            this.inputDefnGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.inputDefnGridView_DragOver);
            this.inputDefnGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.inputDefnAliasColumn, this.inputDefnDeviceColumn, this.inputDefnDeviceIOColumn,
                        this.inputDefnFillerColumn});
            this.inputDefnGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inputDefnGridView.Name = "inputDefnGridView";
            // taNameColumn
            this.taNameColumn.HeaderText = "Name";
            this.taNameColumn.Name = "taNameColumn";
            this.taNameColumn.Width = 150;
            // taFillerColumn
            this.taFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.taFillerColumn.HeaderText = "";
            this.taFillerColumn.Name = "taFillerColumn";
            this.taFillerColumn.ReadOnly = true;
            // tallyAreasListGridView
            this.tallyAreasListGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.taNameColumn, this.taFillerColumn});
            this.tallyAreasListGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tallyAreasListGridView.Name = "tallyAreasListGridView";
            // gpiInputAliasColumn
            this.gpiInputAliasColumn.HeaderText = "Name";
            this.gpiInputAliasColumn.Name = "gpiInputAliasColumn";
            this.gpiInputAliasColumn.Width = 150;
            // gpiInputNumberColumn
            this.gpiInputNumberColumn.HeaderText = "Input #";
            this.gpiInputNumberColumn.Name = "gpiInputNumberColumn";
            // gpiInputAddressColumn
            this.gpiInputAddressColumn.HeaderText = "Address";
            this.gpiInputAddressColumn.Name = "gpiInputAddressColumn";
            // gpiInputLiveDispColumn
            this.gpiInputLiveDispColumn.HeaderText = "Live Display";
            this.gpiInputLiveDispColumn.Name = "gpiInputLiveDispColumn";
            // gpiInputColorSelectColumn
            this.gpiInputColorSelectColumn.HeaderText = "Color";
            this.gpiInputColorSelectColumn.Items.AddRange(new object[] {
                        "Red", "Green", "Amber"});
            this.gpiInputColorSelectColumn.Name = "gpiInputColorSelectColumn";
            // gpiInputDefFillerColumn
            this.gpiInputDefFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.gpiInputDefFillerColumn.HeaderText = "";
            this.gpiInputDefFillerColumn.Name = "gpiInputDefFillerColumn";
            this.gpiInputDefFillerColumn.ReadOnly = true;
            // GPIInputDefinitionGridView
            this.GPIInputDefinitionGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.gpiInputAliasColumn, this.gpiInputNumberColumn, this.gpiInputAddressColumn,
                        this.gpiInputLiveDispColumn, this.gpiInputColorSelectColumn, this.gpiInputDefFillerColumn});
            this.GPIInputDefinitionGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GPIInputDefinitionGridView.Name = "GPIInputDefinitionGridView";
            // RCPBtnGroupsNameColumn
            this.RCPBtnGroupsNameColumn.HeaderText = "Name";
            this.RCPBtnGroupsNameColumn.Name = "RCPBtnGroupsNameColumn";
            this.RCPBtnGroupsNameColumn.Width = 150;
            // RCPBtnGroupsControlStyleColumn
            this.RCPBtnGroupsControlStyleColumn.HeaderText = "Monitoring Style";
            this.RCPBtnGroupsControlStyleColumn.Name = "RCPBtnGroupsControlStyleColumn";
            this.RCPBtnGroupsControlStyleColumn.Width = 150;
            // RCPBtnGroupsMacrosColumn
            this.RCPBtnGroupsMacrosColumn.HeaderText = "Assigned Macros";
            this.RCPBtnGroupsMacrosColumn.Name = "RCPBtnGroupsMacrosColumn";
            this.RCPBtnGroupsMacrosColumn.Width = 200;
            // RCPBtnGroupsCommentColumn
            this.RCPBtnGroupsCommentColumn.HeaderText = "Comments";
            this.RCPBtnGroupsCommentColumn.Name = "RCPBtnGroupsCommentColumn";
            this.RCPBtnGroupsCommentColumn.Width = 150;
            // RCPBtnGroupsFillerColumn
            this.RCPBtnGroupsFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.RCPBtnGroupsFillerColumn.HeaderText = "";
            this.RCPBtnGroupsFillerColumn.Name = "RCPBtnGroupsFillerColumn";
            this.RCPBtnGroupsFillerColumn.ReadOnly = true;
            // RCPButtonGroupsGridView
            this.RCPButtonGroupsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.RCPBtnGroupsNameColumn, this.RCPBtnGroupsControlStyleColumn, this.RCPBtnGroupsMacrosColumn,
                        this.RCPBtnGroupsCommentColumn, this.RCPBtnGroupsFillerColumn});
            this.RCPButtonGroupsGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RCPButtonGroupsGridView.Name = "RCPButtonGroupsGridView";
            // tallyMapNameColumn
            this.tallyMapNameColumn.HeaderText = "Input Name";
            this.tallyMapNameColumn.Name = "tallyMapNameColumn";
            this.tallyMapNameColumn.Width = 150;
            // tallyMapControlStyleColumn
            this.tallyMapControlStyleColumn.HeaderText = "Control Style";
            this.tallyMapControlStyleColumn.CellTemplate = new DataGridViewValueComboBoxCell();
            this.tallyMapControlStyleColumn.Name = "tallyMapControlStyleColumn";
            this.tallyMapControlStyleColumn.Width = 150;
            // tallyMapInputObjectsColumn
            this.tallyMapInputObjectsColumn.HeaderText = "Description";
            this.tallyMapInputObjectsColumn.Name = "tallyMapInputObjectsColumn";
            this.tallyMapInputObjectsColumn.Width = 200;
            // tallyMapOutputTypeColumn
            this.tallyMapOutputTypeColumn.HeaderText = "Assigned Output Device Type";
            this.tallyMapOutputTypeColumn.Items.AddRange(new object[] {
                        "UMD_DEVICE", "GPI_OUTPUT", "LED_OUTPUT", "OUTPUT_CTRL"});
            this.tallyMapOutputTypeColumn.Name = "tallyMapOutputTypeColumn";
            this.tallyMapOutputTypeColumn.Width = 150;
            // tallyMapRawControlColumn
            this.tallyMapRawControlColumn.HeaderText = "Raw Control";
            this.tallyMapRawControlColumn.Name = "tallyMapRawControlColumn";
            this.tallyMapRawControlColumn.Width = 200;
            // tallyMapRawExpressionColumn
            this.tallyMapRawExpressionColumn.HeaderText = "Raw Expression";
            this.tallyMapRawExpressionColumn.Name = "tallyMapRawExpressionColumn";
            this.tallyMapRawExpressionColumn.Width = 200;
            // tallyMapFillerColumn
            this.tallyMapFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.tallyMapFillerColumn.HeaderText = "";
            this.tallyMapFillerColumn.Name = "tallyMapFillerColumn";
            this.tallyMapFillerColumn.ReadOnly = true;
            // tallyMapInputsGridView
            this.tallyMapInputsGridView.AllowDrop = true;
            this.tallyMapInputsGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.tallyMapInputsGridView_DragDrop);
            this.tallyMapInputsGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.tallyMapInputsGridView_DragOver);
            this.tallyMapInputsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.tallyMapNameColumn, this.tallyMapControlStyleColumn, this.tallyMapInputObjectsColumn,
                        this.tallyMapOutputTypeColumn, this.tallyMapRawControlColumn, this.tallyMapRawExpressionColumn,
                        this.tallyMapFillerColumn});
            this.tallyMapInputsGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tallyMapInputsGridView.Name = "tallyMapInputsGridView";
            // dataGridViewImageColumn1
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            // resourceGridView2
            this.resourceGridView2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.dataGridViewImageColumn1});
            this.resourceGridView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resourceGridView2.Name = "resourceGridView2";
            this.resourceGridView2.Visible = false;
            // overrideCommBox
            this.overrideCommBox.AutoSize = true;
            this.overrideCommBox.Location = new System.Drawing.Point(10, 18);
            this.overrideCommBox.Name = "overrideCommBox";
            this.overrideCommBox.Text = "Override default comm settings";
            // label4
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 46);
            this.label4.Name = "label4";
            this.label4.Text = "Primary COM:";
            // portPrimaryCOM
            this.portPrimaryCOM.Items.AddRange(new object[] {
                        "COM1", "COM2", "COM3", "COM4", "COM5", "COM6", "COM7", "COM8", "COM9", "COM10", "COM11", "COM12"});
            this.portPrimaryCOM.Location = new System.Drawing.Point(92, 43);
            this.portPrimaryCOM.Name = "portPrimaryCOM";
            this.portPrimaryCOM.Size = new System.Drawing.Size(70, 21);
            // label5
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(170, 46);
            this.label5.Name = "label5";
            this.label5.Text = "Secondary COM:";
            // portSecondaryCOM
            this.portSecondaryCOM.Items.AddRange(new object[] {
                        "COM1", "COM2", "COM3", "COM4", "COM5", "COM6", "COM7", "COM8", "COM9", "COM10", "COM11", "COM12"});
            this.portSecondaryCOM.Location = new System.Drawing.Point(262, 43);
            this.portSecondaryCOM.Name = "portSecondaryCOM";
            this.portSecondaryCOM.Size = new System.Drawing.Size(70, 21);
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 74);
            this.label1.Name = "label1";
            this.label1.Text = "Baud:";
            // portBaud
            this.portBaud.Items.AddRange(new object[] {
                        "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200"});
            this.portBaud.Location = new System.Drawing.Point(92, 71);
            this.portBaud.Name = "portBaud";
            this.portBaud.Size = new System.Drawing.Size(70, 21);
            // label7
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(170, 74);
            this.label7.Name = "label7";
            this.label7.Text = "Data Bits:";
            // portDataBits
            this.portDataBits.Items.AddRange(new object[] {
                        "7", "8"});
            this.portDataBits.Location = new System.Drawing.Point(262, 71);
            this.portDataBits.Name = "portDataBits";
            this.portDataBits.Size = new System.Drawing.Size(70, 21);
            // label12
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(8, 102);
            this.label12.Name = "label12";
            this.label12.Text = "Stop Bits:";
            // portStopBits
            this.portStopBits.Items.AddRange(new object[] {
                        "1", "2"});
            this.portStopBits.Location = new System.Drawing.Point(92, 99);
            this.portStopBits.Name = "portStopBits";
            this.portStopBits.Size = new System.Drawing.Size(70, 21);
            // label14
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(170, 102);
            this.label14.Name = "label14";
            this.label14.Text = "Parity:";
            // portParity
            this.portParity.Items.AddRange(new object[] {
                        "None", "Odd", "Even"});
            this.portParity.Location = new System.Drawing.Point(262, 99);
            this.portParity.Name = "portParity";
            this.portParity.Size = new System.Drawing.Size(70, 21);
            // CommGroupBox
            this.CommGroupBox.Controls.Add(this.overrideCommBox);
            this.CommGroupBox.Controls.Add(this.label4);
            this.CommGroupBox.Controls.Add(this.portPrimaryCOM);
            this.CommGroupBox.Controls.Add(this.label5);
            this.CommGroupBox.Controls.Add(this.portSecondaryCOM);
            this.CommGroupBox.Controls.Add(this.label1);
            this.CommGroupBox.Controls.Add(this.portBaud);
            this.CommGroupBox.Controls.Add(this.label7);
            this.CommGroupBox.Controls.Add(this.portDataBits);
            this.CommGroupBox.Controls.Add(this.label12);
            this.CommGroupBox.Controls.Add(this.portStopBits);
            this.CommGroupBox.Controls.Add(this.label14);
            this.CommGroupBox.Controls.Add(this.portParity);
            this.CommGroupBox.Location = new System.Drawing.Point(3, 3);
            this.CommGroupBox.Name = "CommGroupBox";
            this.CommGroupBox.Size = new System.Drawing.Size(345, 135);
            this.CommGroupBox.Text = "Serial Communication";
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 24);
            this.label2.Name = "label2";
            this.label2.Text = "Primary IP / Port:";
            // portIP1
            this.portIP1.Location = new System.Drawing.Point(124, 21);
            this.portIP1.Name = "portIP1";
            this.portIP1.Size = new System.Drawing.Size(110, 20);
            this.portIP1.TextChanged += new System.EventHandler(this.portIP1_TextChanged);
            // portPortNum1
            this.portPortNum1.Location = new System.Drawing.Point(240, 21);
            this.portPortNum1.Name = "portPortNum1";
            this.portPortNum1.Size = new System.Drawing.Size(50, 20);
            this.portPortNum1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.portPortNum1_KeyPress);
            this.portPortNum1.TextChanged += new System.EventHandler(this.portPortNum1_TextChanged);
            // overridePort1Box
            this.overridePort1Box.AutoSize = true;
            this.overridePort1Box.Location = new System.Drawing.Point(296, 23);
            this.overridePort1Box.Name = "overridePort1Box";
            this.overridePort1Box.Text = "Override";
            // label3
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 52);
            this.label3.Name = "label3";
            this.label3.Text = "Secondary IP / Port:";
            // portIP2
            this.portIP2.Location = new System.Drawing.Point(124, 49);
            this.portIP2.Name = "portIP2";
            this.portIP2.Size = new System.Drawing.Size(110, 20);
            this.portIP2.TextChanged += new System.EventHandler(this.portIP2_TextChanged);
            // portPortNum2
            this.portPortNum2.Location = new System.Drawing.Point(240, 49);
            this.portPortNum2.Name = "portPortNum2";
            this.portPortNum2.Size = new System.Drawing.Size(50, 20);
            this.portPortNum2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.portPortNum2_KeyPress);
            this.portPortNum2.TextChanged += new System.EventHandler(this.portPortNum2_TextChanged);
            // overridePort2Box
            this.overridePort2Box.AutoSize = true;
            this.overridePort2Box.Location = new System.Drawing.Point(296, 51);
            this.overridePort2Box.Name = "overridePort2Box";
            this.overridePort2Box.Text = "Override";
            // TCPIPGroupBox
            this.TCPIPGroupBox.Controls.Add(this.label2);
            this.TCPIPGroupBox.Controls.Add(this.portIP1);
            this.TCPIPGroupBox.Controls.Add(this.portPortNum1);
            this.TCPIPGroupBox.Controls.Add(this.overridePort1Box);
            this.TCPIPGroupBox.Controls.Add(this.label3);
            this.TCPIPGroupBox.Controls.Add(this.portIP2);
            this.TCPIPGroupBox.Controls.Add(this.portPortNum2);
            this.TCPIPGroupBox.Controls.Add(this.overridePort2Box);
            this.TCPIPGroupBox.Location = new System.Drawing.Point(354, 3);
            this.TCPIPGroupBox.Name = "TCPIPGroupBox";
            this.TCPIPGroupBox.Size = new System.Drawing.Size(380, 85);
            this.TCPIPGroupBox.Text = "TCP/IP Network";
            // deviceAddrLabel
            this.deviceAddrLabel.AutoSize = true;
            this.deviceAddrLabel.Location = new System.Drawing.Point(362, 102);
            this.deviceAddrLabel.Name = "deviceAddrLabel";
            this.deviceAddrLabel.Text = "Device Address:";
            // portDeviceAddress
            this.portDeviceAddress.Location = new System.Drawing.Point(478, 99);
            this.portDeviceAddress.Name = "portDeviceAddress";
            this.portDeviceAddress.Size = new System.Drawing.Size(80, 20);
            this.portDeviceAddress.TextChanged += new System.EventHandler(this.portDeviceAddress_TextChanged);
            // reentryCheckBox
            this.reentryCheckBox.AutoSize = true;
            this.reentryCheckBox.Location = new System.Drawing.Point(10, 18);
            this.reentryCheckBox.Name = "reentryCheckBox";
            this.reentryCheckBox.Text = "Use Default Re-entries List";
            // nameSourceCheckBox
            this.nameSourceCheckBox.AutoSize = true;
            this.nameSourceCheckBox.Location = new System.Drawing.Point(10, 40);
            this.nameSourceCheckBox.Name = "nameSourceCheckBox";
            this.nameSourceCheckBox.Text = "Use As Name Source";
            // routerCreateAllInputsCheckBox
            this.routerCreateAllInputsCheckBox.AutoSize = true;
            this.routerCreateAllInputsCheckBox.Location = new System.Drawing.Point(10, 62);
            this.routerCreateAllInputsCheckBox.Name = "routerCreateAllInputsCheckBox";
            this.routerCreateAllInputsCheckBox.Text = "Router Creates All Inputs";
            // routerCreateAllOutputsCheckBox
            this.routerCreateAllOutputsCheckBox.AutoSize = true;
            this.routerCreateAllOutputsCheckBox.Location = new System.Drawing.Point(10, 84);
            this.routerCreateAllOutputsCheckBox.Name = "routerCreateAllOutputsCheckBox";
            this.routerCreateAllOutputsCheckBox.Text = "Router Creates All Outputs";
            // routerNonVolatileXptCheckBox
            this.routerNonVolatileXptCheckBox.AutoSize = true;
            this.routerNonVolatileXptCheckBox.Location = new System.Drawing.Point(10, 106);
            this.routerNonVolatileXptCheckBox.Name = "routerNonVolatileXptCheckBox";
            this.routerNonVolatileXptCheckBox.Text = "Non-Volatile Crosspoints";
            // RDOptionsGroupBox
            this.RDOptionsGroupBox.Controls.Add(this.reentryCheckBox);
            this.RDOptionsGroupBox.Controls.Add(this.nameSourceCheckBox);
            this.RDOptionsGroupBox.Controls.Add(this.routerCreateAllInputsCheckBox);
            this.RDOptionsGroupBox.Controls.Add(this.routerCreateAllOutputsCheckBox);
            this.RDOptionsGroupBox.Controls.Add(this.routerNonVolatileXptCheckBox);
            this.RDOptionsGroupBox.Location = new System.Drawing.Point(740, 3);
            this.RDOptionsGroupBox.Name = "RDOptionsGroupBox";
            this.RDOptionsGroupBox.Size = new System.Drawing.Size(210, 135);
            this.RDOptionsGroupBox.Text = "Device Options";
            // portConfigurationPanel
            this.portConfigurationPanel.Controls.Add(this.CommGroupBox);
            this.portConfigurationPanel.Controls.Add(this.TCPIPGroupBox);
            this.portConfigurationPanel.Controls.Add(this.deviceAddrLabel);
            this.portConfigurationPanel.Controls.Add(this.portDeviceAddress);
            this.portConfigurationPanel.Controls.Add(this.RDOptionsGroupBox);
            this.portConfigurationPanel.Location = new System.Drawing.Point(0, 24);
            this.portConfigurationPanel.Name = "portConfigurationPanel";
            this.portConfigurationPanel.Size = new System.Drawing.Size(955, 142);
            // label8
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 24);
            this.label8.Name = "label8";
            this.label8.Text = "IP Address:";
            // mvpIPEditBox
            this.mvpIPEditBox.Location = new System.Drawing.Point(80, 21);
            this.mvpIPEditBox.Name = "mvpIPEditBox";
            this.mvpIPEditBox.Size = new System.Drawing.Size(120, 20);
            // mvpIPAddButton
            this.mvpIPAddButton.Location = new System.Drawing.Point(206, 19);
            this.mvpIPAddButton.Name = "mvpIPAddButton";
            this.mvpIPAddButton.Size = new System.Drawing.Size(75, 23);
            this.mvpIPAddButton.Text = "Add";
            this.mvpIPAddButton.Click += new System.EventHandler(this.mvpIPAddButton_Click);
            // mvpIPRemoveButton
            this.mvpIPRemoveButton.Location = new System.Drawing.Point(206, 48);
            this.mvpIPRemoveButton.Name = "mvpIPRemoveButton";
            this.mvpIPRemoveButton.Size = new System.Drawing.Size(75, 23);
            this.mvpIPRemoveButton.Text = "Remove";
            this.mvpIPRemoveButton.Click += new System.EventHandler(this.mvpIPRemoveButton_Click);
            // mvpIPIncrementButton
            this.mvpIPIncrementButton.Location = new System.Drawing.Point(206, 77);
            this.mvpIPIncrementButton.Name = "mvpIPIncrementButton";
            this.mvpIPIncrementButton.Size = new System.Drawing.Size(75, 23);
            this.mvpIPIncrementButton.Text = "Increment";
            this.mvpIPIncrementButton.Click += new System.EventHandler(this.mvpIPIncrementButton_Click);
            // mvpIPPasteButton
            this.mvpIPPasteButton.Location = new System.Drawing.Point(206, 106);
            this.mvpIPPasteButton.Name = "mvpIPPasteButton";
            this.mvpIPPasteButton.Size = new System.Drawing.Size(75, 23);
            this.mvpIPPasteButton.Text = "Paste";
            this.mvpIPPasteButton.Click += new System.EventHandler(this.mvpIPPasteButton_Click);
            // mvpIPListBox
            this.mvpIPListBox.Location = new System.Drawing.Point(80, 48);
            this.mvpIPListBox.Name = "mvpIPListBox";
            this.mvpIPListBox.Size = new System.Drawing.Size(120, 82);
            // MVPGroupBox
            this.MVPGroupBox.Controls.Add(this.label8);
            this.MVPGroupBox.Controls.Add(this.mvpIPEditBox);
            this.MVPGroupBox.Controls.Add(this.mvpIPAddButton);
            this.MVPGroupBox.Controls.Add(this.mvpIPRemoveButton);
            this.MVPGroupBox.Controls.Add(this.mvpIPIncrementButton);
            this.MVPGroupBox.Controls.Add(this.mvpIPPasteButton);
            this.MVPGroupBox.Controls.Add(this.mvpIPListBox);
            this.MVPGroupBox.Location = new System.Drawing.Point(3, 3);
            this.MVPGroupBox.Name = "MVPGroupBox";
            this.MVPGroupBox.Size = new System.Drawing.Size(290, 135);
            this.MVPGroupBox.Text = "Multiviewer IP Addresses";
            // MVPConfigurationPanel
            this.MVPConfigurationPanel.Controls.Add(this.MVPGroupBox);
            this.MVPConfigurationPanel.Location = new System.Drawing.Point(0, 24);
            this.MVPConfigurationPanel.Name = "MVPConfigurationPanel";
            this.MVPConfigurationPanel.Size = new System.Drawing.Size(955, 142);
            // deviceConfigLabel
            this.deviceConfigLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.deviceConfigLabel.Name = "deviceConfigLabel";
            this.deviceConfigLabel.Size = new System.Drawing.Size(935, 24);
            this.deviceConfigLabel.Text = "Port Configuration";
            // portsSplitContainer
            this.portsSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portsSplitContainer.Name = "portsSplitContainer";
            this.portsSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.portsSplitContainer.Panel1.Controls.Add(this.portDeviceGridView);
            this.portsSplitContainer.Panel2.Controls.Add(this.portConfigurationPanel);
            this.portsSplitContainer.Panel2.Controls.Add(this.MVPConfigurationPanel);
            this.portsSplitContainer.Panel2.Controls.Add(this.deviceConfigLabel);
            this.portsSplitContainer.Size = new System.Drawing.Size(935, 600);
            this.portsSplitContainer.SplitterDistance = 420;
            // monitorWallToolStripControl
            this.monitorWallToolStripControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.monitorWallToolStripControl.Name = "monitorWallToolStripControl";
            // monitorWallControl
            this.monitorWallControl.AllowDrop = true;
            this.monitorWallControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.monitorWallControl.Name = "monitorWallControl";
            this.monitorWallControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.monitorWallControl_DragDrop);
            this.monitorWallControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.monitorWallControl_DragEnter);
            this.monitorWallControl.DragLeave += new System.EventHandler(this.monitorWallControl_DragLeave);
            this.monitorWallControl.DragOver += new System.Windows.Forms.DragEventHandler(this.monitorWallControl_DragOver);
            this.monitorWallControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.monitorWallControl_MouseDoubleClick);
            this.monitorWallControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.monitorWallControl_MouseUp);
            // RCPLayoutEditorToolStripControl
            this.RCPLayoutEditorToolStripControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.RCPLayoutEditorToolStripControl.Name = "RCPLayoutEditorToolStripControl";
            // RCPLayoutWall
            this.RCPLayoutWall.AllowDrop = true;
            this.RCPLayoutWall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RCPLayoutWall.Name = "RCPLayoutWall";
            this.RCPLayoutWall.DragDrop += new System.Windows.Forms.DragEventHandler(this.RCPLayoutWall_DragDrop);
            this.RCPLayoutWall.DragEnter += new System.Windows.Forms.DragEventHandler(this.RCPLayoutWall_DragEnter);
            this.RCPLayoutWall.DragLeave += new System.EventHandler(this.RCPLayoutWall_DragLeave);
            this.RCPLayoutWall.DragOver += new System.Windows.Forms.DragEventHandler(this.RCPLayoutWall_DragOver);
            this.RCPLayoutWall.MouseClick += new System.Windows.Forms.MouseEventHandler(this.RCPLayoutWall_MouseClick);
            this.RCPLayoutWall.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.RCPLayoutWall_MouseDoubleClick);
            // tallyMapLayoutEditorControlStrip
            this.tallyMapLayoutEditorControlStrip.Dock = System.Windows.Forms.DockStyle.Top;
            this.tallyMapLayoutEditorControlStrip.Name = "tallyMapLayoutEditorControlStrip";
            // tallyMapProfileControl
            this.tallyMapProfileControl.Dock = System.Windows.Forms.DockStyle.Right;
            this.tallyMapProfileControl.Name = "tallyMapProfileControl";
            this.tallyMapProfileControl.Size = new System.Drawing.Size(220, 600);
            // tallyMapWall
            this.tallyMapWall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tallyMapWall.Name = "tallyMapWall";
            // signalPathTab
            this.signalPathTab.Controls.Add(this.signalGridView);
            this.signalPathTab.Name = "signalPathTab";
            this.signalPathTab.Text = "Signal Paths";
            // portsTab
            this.portsTab.Controls.Add(this.portsSplitContainer);
            this.portsTab.Name = "portsTab";
            this.portsTab.Text = "Comm Ports";
            // UMDTab
            this.UMDTab.Controls.Add(this.UMDGridView);
            this.UMDTab.Name = "UMDTab";
            this.UMDTab.Text = "Display Devices";
            // GPITab
            this.GPITab.Controls.Add(this.GPIOutGridView);
            this.GPITab.Name = "GPITab";
            this.GPITab.Text = "GPI Outputs";
            // tallyAreaTab
            this.tallyAreaTab.Controls.Add(this.tallyAreaGridView);
            this.tallyAreaTab.Name = "tallyAreaTab";
            this.tallyAreaTab.Text = "Tally Area";
            // sourceTab
            this.sourceTab.Controls.Add(this.sourceGridView);
            this.sourceTab.Name = "sourceTab";
            this.sourceTab.Text = "Source Definitions";
            // monitorWallTab
            this.monitorWallTab.Controls.Add(this.monitorWallGridView);
            this.monitorWallTab.Name = "monitorWallTab";
            this.monitorWallTab.Text = "Layouts";
            // GPI4211Tab
            this.GPI4211Tab.Controls.Add(this.ParallelDeviceGridView);
            this.GPI4211Tab.Name = "GPI4211Tab";
            this.GPI4211Tab.Text = "Parallel Interface Devices";
            // deviceExprTab
            this.deviceExprTab.Controls.Add(this.deviceExpGridView);
            this.deviceExprTab.Name = "deviceExprTab";
            this.deviceExprTab.Text = "Control Expressions";
            // globExprTab
            this.globExprTab.Controls.Add(this.globExpGridView);
            this.globExprTab.Name = "globExprTab";
            this.globExprTab.Text = "Subroutines";
            // blankTabPage
            this.blankTabPage.Controls.Add(this.resourceGridView2);
            this.blankTabPage.Name = "blankTabPage";
            // TSISystemsTab
            this.TSISystemsTab.Controls.Add(this.TSIGridView);
            this.TSISystemsTab.Name = "TSISystemsTab";
            this.TSISystemsTab.Text = "Tally System Interface Units";
            // destinationsTab
            this.destinationsTab.Controls.Add(this.destGridView);
            this.destinationsTab.Name = "destinationsTab";
            this.destinationsTab.Text = "Destination Definitions";
            // outputCtrlTab
            this.outputCtrlTab.Controls.Add(this.outCtrlGridView);
            this.outputCtrlTab.Name = "outputCtrlTab";
            this.outputCtrlTab.Text = "Crosspoint Control Expressions";
            // resourceIOTab
            this.resourceIOTab.Controls.Add(this.resIOGridView);
            this.resourceIOTab.Name = "resourceIOTab";
            this.resourceIOTab.Text = "I/O Names";
            // macroEditorTab
            this.macroEditorTab.Controls.Add(this.macroEditorGridView);
            this.macroEditorTab.Name = "macroEditorTab";
            this.macroEditorTab.Text = "RCP Button Group Properties";
            // monWallGridTab
            this.monWallGridTab.Controls.Add(this.monitorWallControl);
            this.monWallGridTab.Controls.Add(this.monitorWallToolStripControl);
            this.monWallGridTab.Name = "monWallGridTab";
            this.monWallGridTab.Text = "Monitor Wall Layout";
            // inputDefinitionTab
            this.inputDefinitionTab.Controls.Add(this.inputDefnGridView);
            this.inputDefinitionTab.Name = "inputDefinitionTab";
            this.inputDefinitionTab.Text = "Input Definitions";
            // tallyAreasListTab
            this.tallyAreasListTab.Controls.Add(this.tallyAreasListGridView);
            this.tallyAreasListTab.Name = "tallyAreasListTab";
            this.tallyAreasListTab.Text = "Tally Areas";
            // GPIInputDefTab
            this.GPIInputDefTab.Controls.Add(this.GPIInputDefinitionGridView);
            this.GPIInputDefTab.Name = "GPIInputDefTab";
            this.GPIInputDefTab.Text = "GPI Inputs";
            // RCPLayoutGridTab
            this.RCPLayoutGridTab.Controls.Add(this.RCPLayoutWall);
            this.RCPLayoutGridTab.Controls.Add(this.RCPLayoutEditorToolStripControl);
            this.RCPLayoutGridTab.Name = "RCPLayoutGridTab";
            this.RCPLayoutGridTab.Text = "RCP Layout";
            // RCPButtonGroupsTab
            this.RCPButtonGroupsTab.Controls.Add(this.RCPButtonGroupsGridView);
            this.RCPButtonGroupsTab.Name = "RCPButtonGroupsTab";
            this.RCPButtonGroupsTab.Text = "RCP Button Groups";
            // tallyMapGridTab
            this.tallyMapGridTab.Controls.Add(this.tallyMapWall);
            this.tallyMapGridTab.Controls.Add(this.tallyMapProfileControl);
            this.tallyMapGridTab.Controls.Add(this.tallyMapLayoutEditorControlStrip);
            this.tallyMapGridTab.Name = "tallyMapGridTab";
            this.tallyMapGridTab.Text = "Tally Map Layout";
            // tallyMapInputsTab
            this.tallyMapInputsTab.Controls.Add(this.tallyMapInputsGridView);
            this.tallyMapInputsTab.Name = "tallyMapInputsTab";
            this.tallyMapInputsTab.Text = "Tally Map Inputs";
            // resourceTableTab
            this.resourceTableTab.Controls.Add(this.signalPathTab);
            this.resourceTableTab.Controls.Add(this.portsTab);
            this.resourceTableTab.Controls.Add(this.UMDTab);
            this.resourceTableTab.Controls.Add(this.GPITab);
            this.resourceTableTab.Controls.Add(this.tallyAreaTab);
            this.resourceTableTab.Controls.Add(this.sourceTab);
            this.resourceTableTab.Controls.Add(this.monitorWallTab);
            this.resourceTableTab.Controls.Add(this.GPI4211Tab);
            this.resourceTableTab.Controls.Add(this.deviceExprTab);
            this.resourceTableTab.Controls.Add(this.globExprTab);
            this.resourceTableTab.Controls.Add(this.blankTabPage);
            this.resourceTableTab.Controls.Add(this.TSISystemsTab);
            this.resourceTableTab.Controls.Add(this.destinationsTab);
            this.resourceTableTab.Controls.Add(this.outputCtrlTab);
            this.resourceTableTab.Controls.Add(this.resourceIOTab);
            this.resourceTableTab.Controls.Add(this.macroEditorTab);
            this.resourceTableTab.Controls.Add(this.monWallGridTab);
            this.resourceTableTab.Controls.Add(this.inputDefinitionTab);
            this.resourceTableTab.Controls.Add(this.tallyAreasListTab);
            this.resourceTableTab.Controls.Add(this.GPIInputDefTab);
            this.resourceTableTab.Controls.Add(this.RCPLayoutGridTab);
            this.resourceTableTab.Controls.Add(this.RCPButtonGroupsTab);
            this.resourceTableTab.Controls.Add(this.tallyMapGridTab);
            this.resourceTableTab.Controls.Add(this.tallyMapInputsTab);
            this.resourceTableTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resourceTableTab.Name = "resourceTableTab";
            // areaSelectionTab
            this.areaSelectionTab.Controls.Add(this.hardwareTabPage);
            this.areaSelectionTab.Controls.Add(this.displaysTabPage);
            this.areaSelectionTab.Controls.Add(this.GPIsTabPage);
            this.areaSelectionTab.Controls.Add(this.sourceSignalsTabPage);
            this.areaSelectionTab.Controls.Add(this.layoutTabPage);
            this.areaSelectionTab.Controls.Add(this.expressionsTabPage);
            this.areaSelectionTab.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.areaSelectionTab.Location = new System.Drawing.Point(0, 28);
            this.areaSelectionTab.Name = "areaSelectionTab";
            this.areaSelectionTab.Size = new System.Drawing.Size(280, 677);
            this.areaSelectionTab.SelectedIndexChanged += new System.EventHandler(this.resourceTreeTab_SelectedIndexChanged);
            // searchBox
            this.searchBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.searchBox.Location = new System.Drawing.Point(3, 4);
            this.searchBox.Name = "searchBox";
            this.searchBox.Size = new System.Drawing.Size(212, 20);
            this.searchBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchBox_KeyDown);
            // searchButton
            this.searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.searchButton.Location = new System.Drawing.Point(219, 2);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(58, 23);
            this.searchButton.Text = "Search";
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // label10
            this.label10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.label10.Name = "label10";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // label11
            this.label11.Dock = System.Windows.Forms.DockStyle.Right;
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(10, 28);
            // titlePanel
            this.titlePanel.Controls.Add(this.label10);
            this.titlePanel.Controls.Add(this.label11);
            this.titlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.titlePanel.Name = "titlePanel";
            this.titlePanel.Size = new System.Drawing.Size(596, 28);
            // moreColumnsButton
            this.moreColumnsButton.Name = "moreColumnsButton";
            this.moreColumnsButton.Size = new System.Drawing.Size(110, 24);
            this.moreColumnsButton.Text = "Page 1 of 1";
            this.moreColumnsButton.Click += new System.EventHandler(this.moreColumnsButton_Click);
            // tableHelpButton
            this.tableHelpButton.Name = "tableHelpButton";
            this.tableHelpButton.Size = new System.Drawing.Size(30, 24);
            this.tableHelpButton.Text = "?";
            this.tableHelpButton.Click += new System.EventHandler(this.tableHelpButton_Click);
            // flowLayoutPanel1
            this.flowLayoutPanel1.Controls.Add(this.moreColumnsButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // flowLayoutPanel2
            this.flowLayoutPanel2.Controls.Add(this.tableHelpButton);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(40, 30);
            // tableControlPanel
            this.tableControlPanel.Controls.Add(this.flowLayoutPanel1);
            this.tableControlPanel.Controls.Add(this.flowLayoutPanel2);
            this.tableControlPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableControlPanel.Name = "tableControlPanel";
            this.tableControlPanel.Size = new System.Drawing.Size(596, 30);
            // F5Button
            this.F5Button.ContextMenuStrip = this.contMenuFuncKeys;
            this.F5Button.Location = new System.Drawing.Point(3, 4);
            this.F5Button.Name = "F5Button";
            this.F5Button.Size = new System.Drawing.Size(94, 24);
            this.F5Button.Text = "F5";
            this.F5Button.Click += new System.EventHandler(this.FunctionKeyButton_Click);
            // F6Button
            this.F6Button.ContextMenuStrip = this.contMenuFuncKeys;
            this.F6Button.Location = new System.Drawing.Point(101, 4);
            this.F6Button.Name = "F6Button";
            this.F6Button.Size = new System.Drawing.Size(94, 24);
            this.F6Button.Text = "F6";
            this.F6Button.Click += new System.EventHandler(this.FunctionKeyButton_Click);
            // F7Button
            this.F7Button.ContextMenuStrip = this.contMenuFuncKeys;
            this.F7Button.Location = new System.Drawing.Point(199, 4);
            this.F7Button.Name = "F7Button";
            this.F7Button.Size = new System.Drawing.Size(94, 24);
            this.F7Button.Text = "F7";
            this.F7Button.Click += new System.EventHandler(this.FunctionKeyButton_Click);
            // F8Button
            this.F8Button.ContextMenuStrip = this.contMenuFuncKeys;
            this.F8Button.Location = new System.Drawing.Point(297, 4);
            this.F8Button.Name = "F8Button";
            this.F8Button.Size = new System.Drawing.Size(94, 24);
            this.F8Button.Text = "F8";
            this.F8Button.Click += new System.EventHandler(this.FunctionKeyButton_Click);
            // F9Button
            this.F9Button.ContextMenuStrip = this.contMenuFuncKeys;
            this.F9Button.Location = new System.Drawing.Point(395, 4);
            this.F9Button.Name = "F9Button";
            this.F9Button.Size = new System.Drawing.Size(94, 24);
            this.F9Button.Text = "F9";
            this.F9Button.Click += new System.EventHandler(this.FunctionKeyButton_Click);
            // F10Button
            this.F10Button.ContextMenuStrip = this.contMenuFuncKeys;
            this.F10Button.Location = new System.Drawing.Point(493, 4);
            this.F10Button.Name = "F10Button";
            this.F10Button.Size = new System.Drawing.Size(94, 24);
            this.F10Button.Text = "F10";
            this.F10Button.Click += new System.EventHandler(this.FunctionKeyButton_Click);
            // functionKeyPanel
            this.functionKeyPanel.Controls.Add(this.F5Button);
            this.functionKeyPanel.Controls.Add(this.F6Button);
            this.functionKeyPanel.Controls.Add(this.F7Button);
            this.functionKeyPanel.Controls.Add(this.F8Button);
            this.functionKeyPanel.Controls.Add(this.F9Button);
            this.functionKeyPanel.Controls.Add(this.F10Button);
            this.functionKeyPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.functionKeyPanel.Name = "functionKeyPanel";
            this.functionKeyPanel.Size = new System.Drawing.Size(596, 32);
            // wizardTitleLabel
            this.wizardTitleLabel.AutoSize = true;
            this.wizardTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.wizardTitleLabel.Location = new System.Drawing.Point(3, 6);
            this.wizardTitleLabel.Name = "wizardTitleLabel";
            // wizPageNumLabel
            this.wizPageNumLabel.AutoSize = true;
            this.wizPageNumLabel.Location = new System.Drawing.Point(3, 30);
            this.wizPageNumLabel.Name = "wizPageNumLabel";
            // refreshWizardButton
            this.refreshWizardButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.refreshWizardButton.Location = new System.Drawing.Point(170, 3);
            this.refreshWizardButton.Name = "refreshWizardButton";
            this.refreshWizardButton.Size = new System.Drawing.Size(70, 24);
            this.refreshWizardButton.Text = "Refresh";
            this.refreshWizardButton.Click += new System.EventHandler(this.refreshWizardButton_Click);
            // closeWizardButton
            this.closeWizardButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeWizardButton.Location = new System.Drawing.Point(244, 3);
            this.closeWizardButton.Name = "closeWizardButton";
            this.closeWizardButton.Size = new System.Drawing.Size(66, 24);
            this.closeWizardButton.Text = "Close";
            this.closeWizardButton.Click += new System.EventHandler(this.closeWizardButton_Click);
            // panel1
            this.panel1.Controls.Add(this.wizardTitleLabel);
            this.panel1.Controls.Add(this.wizPageNumLabel);
            this.panel1.Controls.Add(this.refreshWizardButton);
            this.panel1.Controls.Add(this.closeWizardButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(316, 50);
            // label9
            this.label9.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label9.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(316, 2);
            // wizflowLayoutPanel
            this.wizflowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.wizflowLayoutPanel.Name = "wizflowLayoutPanel";
            this.wizflowLayoutPanel.Size = new System.Drawing.Size(316, 34);
            // webBrowser1
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Name = "webBrowser1";
            // splitContainerConsole
            this.splitContainerConsole.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerConsole.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerConsole.Location = new System.Drawing.Point(0, 0);
            this.splitContainerConsole.Name = "splitContainerConsole";
            this.splitContainerConsole.Panel1.Controls.Add(this.searchBox);
            this.splitContainerConsole.Panel1.Controls.Add(this.searchButton);
            this.splitContainerConsole.Panel1.Controls.Add(this.areaSelectionTab);
            this.splitContainerConsole.Panel2.Controls.Add(this.resourceTableTab);
            this.splitContainerConsole.Panel2.Controls.Add(this.functionKeyPanel);
            this.splitContainerConsole.Panel2.Controls.Add(this.tableControlPanel);
            this.splitContainerConsole.Panel2.Controls.Add(this.titlePanel);
            this.splitContainerConsole.Size = new System.Drawing.Size(880, 705);
            this.splitContainerConsole.SplitterDistance = 280;
            // mainSplitContainer
            this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.mainSplitContainer.Location = new System.Drawing.Point(0, 24);
            this.mainSplitContainer.Name = "mainSplitContainer";
            this.mainSplitContainer.Panel1.Controls.Add(this.splitContainerConsole);
            this.mainSplitContainer.Panel2.Controls.Add(this.webBrowser1);
            this.mainSplitContainer.Panel2.Controls.Add(this.wizflowLayoutPanel);
            this.mainSplitContainer.Panel2.Controls.Add(this.label9);
            this.mainSplitContainer.Panel2.Controls.Add(this.panel1);
            this.mainSplitContainer.Size = new System.Drawing.Size(1200, 714);
            this.mainSplitContainer.SplitterDistance = 880;
            // frmTallySystem
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 760);
            this.Controls.Add(this.mainSplitContainer);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.mainMenu);
            this.KeyPreview = true;
            this.MainMenuStrip = this.mainMenu;
            this.Name = "frmTallySystem";
            this.Text = Constants.APPLICATION_TITLE;
            this.Load += new System.EventHandler(this.frmTallySystem_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTallySystem_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.signalGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.portDeviceGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UMDGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GPIOutGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tallyAreaGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sourceGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitorWallGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ParallelDeviceGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deviceExpGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.globExpGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TSIGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.destGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.outCtrlGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resIOGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.macroEditorGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.inputDefnGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tallyAreasListGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GPIInputDefinitionGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RCPButtonGroupsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tallyMapInputsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resourceGridView2)).EndInit();
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.layoutContextMenu.ResumeLayout(false);
            this.displayUnitContextMenu.ResumeLayout(false);
            this.inOutContextMenu.ResumeLayout(false);
            this.dropTargetMenu.ResumeLayout(false);
            this.RCPButtonContextMenu.ResumeLayout(false);
            this.contMenuFuncKeys.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.hardwareTabPage.ResumeLayout(false);
            this.displaysTabPage.ResumeLayout(false);
            this.GPIsTabPage.ResumeLayout(false);
            this.sourceSignalsTabPage.ResumeLayout(false);
            this.layoutTabPage.ResumeLayout(false);
            this.expressionsTabPage.ResumeLayout(false);
            this.CommGroupBox.ResumeLayout(false);
            this.CommGroupBox.PerformLayout();
            this.TCPIPGroupBox.ResumeLayout(false);
            this.TCPIPGroupBox.PerformLayout();
            this.RDOptionsGroupBox.ResumeLayout(false);
            this.RDOptionsGroupBox.PerformLayout();
            this.portConfigurationPanel.ResumeLayout(false);
            this.portConfigurationPanel.PerformLayout();
            this.MVPGroupBox.ResumeLayout(false);
            this.MVPGroupBox.PerformLayout();
            this.MVPConfigurationPanel.ResumeLayout(false);
            this.portsSplitContainer.Panel1.ResumeLayout(false);
            this.portsSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.portsSplitContainer)).EndInit();
            this.portsSplitContainer.ResumeLayout(false);
            this.signalPathTab.ResumeLayout(false);
            this.portsTab.ResumeLayout(false);
            this.UMDTab.ResumeLayout(false);
            this.GPITab.ResumeLayout(false);
            this.tallyAreaTab.ResumeLayout(false);
            this.sourceTab.ResumeLayout(false);
            this.monitorWallTab.ResumeLayout(false);
            this.GPI4211Tab.ResumeLayout(false);
            this.deviceExprTab.ResumeLayout(false);
            this.globExprTab.ResumeLayout(false);
            this.blankTabPage.ResumeLayout(false);
            this.TSISystemsTab.ResumeLayout(false);
            this.destinationsTab.ResumeLayout(false);
            this.outputCtrlTab.ResumeLayout(false);
            this.resourceIOTab.ResumeLayout(false);
            this.macroEditorTab.ResumeLayout(false);
            this.monWallGridTab.ResumeLayout(false);
            this.inputDefinitionTab.ResumeLayout(false);
            this.tallyAreasListTab.ResumeLayout(false);
            this.GPIInputDefTab.ResumeLayout(false);
            this.RCPLayoutGridTab.ResumeLayout(false);
            this.RCPButtonGroupsTab.ResumeLayout(false);
            this.tallyMapGridTab.ResumeLayout(false);
            this.tallyMapInputsTab.ResumeLayout(false);
            this.resourceTableTab.ResumeLayout(false);
            this.areaSelectionTab.ResumeLayout(false);
            this.titlePanel.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.tableControlPanel.ResumeLayout(false);
            this.functionKeyPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.splitContainerConsole.Panel1.ResumeLayout(false);
            this.splitContainerConsole.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerConsole)).EndInit();
            this.splitContainerConsole.ResumeLayout(false);
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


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
            isFullTSIUpdate = true;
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
            ParallelDeviceGridView.DragDropColumnIndexList.AddRange(new int[] { ParallelDevicePortColumn.Index });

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
            // a style change rebuilds an output row's raw expression; a double click on an expression cell opens its editor
            foreach (DynamicTableGridView gv in gridViewList)
            {
                if (gv.DescriptionColumnIndex >= 0) gv.CellValueChanged += new DataGridViewCellEventHandler(this.OutputGridView_CellValueChanged);
                if (gv.DescriptionColumnIndex >= 0 || gv.ExpressionColumns.Count > 0) gv.CellDoubleClick += new DataGridViewCellEventHandler(this.TableGridView_CellDoubleClick);
            }

            InitFuncKeyAssignment();
            ResetSelectiveTSIUpdateVars();
            ShowBackupSessionToTSIToolStripMenuItem();

            // initial state of comm status box
            DataComsStatusVisible(false);
        }

        #endregion
    }
}
