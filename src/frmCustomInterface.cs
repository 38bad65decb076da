/*
 * Provides a dialog where the user ticks which menu items, tabbed pages, tables and table columns
 * stay visible, and reads and writes those choices as an INI-style text file. Menu and tab choices
 * live in menuInterfaceTree, while table and column choices live in one or more TreeView pages
 * kept in pageList, where page i sits on tab i+1 of customInterfaceTabControl. Saving walks the
 * trees and turns each node Name into a file key through the NodeKeywordPair arrays, and turns
 * each unchecked column node into a grid column number through tableColumnTree; loading reverses
 * both lookups. The Shown handler appends per-device resource groups to page 0 and to
 * tableNodeKeywordPairs, so those groups are only known once the form has been shown. The New
 * button, the Open button, the OK button and the constructor all go through NewCustomInterface,
 * which may offer to save and then resets the trees to a single all-checked page.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;


using CSharpCustomTabControl;

namespace TallyConsoleApplication
{
	/// <summary>
	/// The trees themselves hold the user's choices; the keyword arrays and the column map only
	/// translate between tree node Names and what the file stores.
	/// </summary>
	public class frmCustomInterface : System.Windows.Forms.Form
	{
        // dgvColumnNames records the name of each column in each grid with the custom interface node name
		static private DynamicGridViewColumnNames dgvColumnNames = new DynamicGridViewColumnNames();

        /// <summary>
        /// Number of table-column pages, kept equal to pageList.Count. The constructor starts it at
        /// 1 for page0Tree, and tab index i+1 shows pageList[i] because tab 0 is the menu/interface
        /// page.
        /// </summary>
        private int     _tablePages = 0;
        /// <summary>
        /// Names of the top-level group nodes under the Menu node. This order is the order the
        /// [menu] entries are written, and loading searches the groups in this order, setting only
        /// the first match.
        /// </summary>
        private string[] menuNodes = { "FileMenu", "EditMenu", "InsertMenu", "ViewMenu", "ToolsMenu", "ManagementMenu", "HelpMenu" };
        /// <summary>
        /// Pairs a key used in the saved file (outputKeyword) with the Name of the tree node it
        /// stands for. The lookups scan linearly and return the first match, so each key and each
        /// node name should appear once per array.
        /// </summary>
        private struct NodeKeywordPair
        {
            public string outputKeyword;
            public string nodeName;
            public NodeKeywordPair(string outKey, string name) { outputKeyword = outKey; nodeName = name; }
        }

        /// <summary>
        /// Menu pairs map menu tree leaves, tab pairs map children of the TabbedPages node, and
        /// table pairs map the top-level group nodes of each table page to the bracketed section
        /// names in the file. The Shown handler replaces tableNodeKeywordPairs with a longer array.
        /// </summary>
        NodeKeywordPair[] menuNodeKeywordPairs, tabPageNodeKeywordPairs, tableNodeKeywordPairs;

        /// <summary>
        /// Ties one column node on a table page to its group node and to the index of the grid
        /// column it controls. The index, visible flag and grid view come from the static
        /// dgvColumnNames registry when it has an entry for the node name, so they reflect the
        /// grids as they were when this form was constructed.
        /// </summary>
        private class NodeNameColumnStruct
        {
            public string                   groupNodeName;
            public string                   customTreeNodeName;
            /// <summary>
            /// Stays -1 when the registry has no column for the node; GetColumnIndex passes that
            /// back, and the save path then reports that no matching column index was found.
            /// </summary>
            public int                      columnIndex = -1;
            public bool                     visible = true;
            public DynamicTableGridView     tableGridView = null;

            /// <summary>
            /// Used for groups that have no column nodes: the explicit index is kept unless the
            /// registry supplies a column for the name.
            /// </summary>
            public NodeNameColumnStruct(string groupName, string nodeName, int colIdx)
            {
                groupNodeName = groupName;
                customTreeNodeName = nodeName;
                columnIndex = colIdx;
                // A null result from the registry leaves the field defaults in place.
                DynamicGridViewColumnNames.GridViewColumnStruct col = frmCustomInterface.dgvColumnNames.GetColumnProperty((string)nodeName);
                if (col != null)
                {
                    if (col._column != null)
                        columnIndex = col._column.Index;
                    visible = col._visible;
                    tableGridView = col._gridView;
                }
            }
            /// <summary>
            /// Used for ordinary column nodes; columnIndex keeps its initializer of -1 unless the
            /// registry supplies a column.
            /// </summary>
            public NodeNameColumnStruct(string groupName, string nodeName)
            {
                groupNodeName = groupName;
                customTreeNodeName = nodeName;
                DynamicGridViewColumnNames.GridViewColumnStruct col = frmCustomInterface.dgvColumnNames.GetColumnProperty((string)nodeName);
                if (col != null)
                {
                    if (col._column != null)
                        columnIndex = col._column.Index;
                    visible = col._visible;
                    tableGridView = col._gridView;
                }
            }
		}

		/// <summary>
		/// One entry per column node of the built-in tables, grouped in the same order as
		/// tableNodeKeywordPairs. Save uses it to turn an unchecked node into a column number, and
		/// load uses it to turn a number back into a node Name within a group.
		/// </summary>
		NodeNameColumnStruct[] tableColumnTree;

		/// <summary>
		/// Table-column TreeViews in tab order; entry 0 is page0Tree and later entries are created
		/// by AddNewTablePageButton_Click.
		/// </summary>
		List<System.Windows.Forms.TreeView> pageList = new List<System.Windows.Forms.TreeView>();

        /// <summary>
        /// Collects the per-device group nodes that the Shown handler inserts into page0Tree.
        /// </summary>
        List<TreeNode> resourceDeviceList = new List<TreeNode>();

        /// <summary>
        /// The values are indexes into imageList1, whose three images are keyed as the normal,
        /// inactive and selected close icons; each table tab shows one of them as its close button.
        /// </summary>
        enum CloseButtonStyle
        {
            SELECTED = 0,
            UNSELECTED,
            HIGHLIGHTED
        }

        private System.Windows.Forms.Button OKCustomInterfaceButton;
        private System.Windows.Forms.Button AddNewTablePageButton;
        private System.Windows.Forms.Button openCustomInterfaceButton;
        private System.Windows.Forms.Button saveCustomInterfaceButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label interfaceOnStartup;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button AllVisibleButton;
        private System.Windows.Forms.Button AllHiddenButton;
        private CSharpCustomTabControl.CustomTabControl customInterfaceTabControl;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.TreeView menuInterfaceTree;
		private System.Windows.Forms.TreeView page0Tree;
		private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label notesLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button newCustomInterfaceButton;
		private System.Windows.Forms.Label fileLabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button useCustomInterfaceButton;
        private System.Windows.Forms.Label startupLabel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button clearCustomInterfaceButton;
        private System.Windows.Forms.Label label2;

		/// <summary>
		/// Set only by menuInterfaceTree_AfterCheck, and cleared by save, open and reset.
		/// NewCustomInterface reads it to decide whether to offer a save first, so changes made
		/// only on the table pages do not trigger that offer.
		/// </summary>
		bool _modified = false;
		/// <summary>
		/// Full path of the file last saved or opened, or empty after a reset; the Use button
		/// copies it into Config.CustomInterfaceFile.
		/// </summary>
		string file = "";

        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds the lookup arrays and the column map, then resets the dialog to a blank
		/// all-visible interface. The column map has to be built after the table pairs because it
		/// reads group names from them by index.
		/// </summary>
		public frmCustomInterface()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            DynamicTableGridView dgvTSISystems = frmTallySystem.GetGridView(GridType.TSI_SYSTEMS);
            DynamicTableGridView dgvCommPortSetup = frmTallySystem.GetGridView(GridType.PORT_DEVICE);
            DynamicTableGridView dgvResourceIO = frmTallySystem.GetGridView(GridType.RESOURCE_IO_ITEMS);
            DynamicTableGridView dgvDisplayUnits = frmTallySystem.GetGridView(GridType.UMD_DEVICE);
            DynamicTableGridView dgvParallelInterfaces = frmTallySystem.GetGridView(GridType.PARALLEL_DEVICE_INTERFACE);
            DynamicTableGridView dgvGPIOutput = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            DynamicTableGridView dgvInterconnects = frmTallySystem.GetGridView(GridType.SIGNALS);
            DynamicTableGridView dgvSources = frmTallySystem.GetGridView(GridType.SOURCE);
            DynamicTableGridView dgvInputDefinitions = frmTallySystem.GetGridView(GridType.INPUT_DEFINITIONS);
            DynamicTableGridView dgvDestinations = frmTallySystem.GetGridView(GridType.DESTINATION);
            DynamicTableGridView dgvTallyAreas = frmTallySystem.GetGridView(GridType.TALLY_AREAS_LIST);
            DynamicTableGridView dgvLayout = frmTallySystem.GetGridView(GridType.TALLY_AREA);
            DynamicTableGridView dgvMonitorWall = frmTallySystem.GetGridView(GridType.MONITOR_WALL);
            DynamicTableGridView dgvStatusExpressions = frmTallySystem.GetGridView(GridType.STATUS_DEVICE_EXPRESSION);
            DynamicTableGridView dgvOutputControls = frmTallySystem.GetGridView(GridType.OUTPUT_CONTROL);
            DynamicTableGridView dgvGlobalExpressions = frmTallySystem.GetGridView(GridType.GLOBAL_EXPRESSION);
            DynamicTableGridView dgvMacroDefinitions = frmTallySystem.GetGridView(GridType.RCP_MACRO_DEFINITIONS);
            DynamicTableGridView dgvRCPButtonGroup = frmTallySystem.GetGridView(GridType.RCP_BUTTON_GROUPS);
            DynamicTableGridView dgvTallyMapInputs = frmTallySystem.GetGridView(GridType.TALLY_MAP_INPUTS);

            // Registers the designer page as page 0, so pageList index i matches tab i+1.
            this._tablePages = 1;
		    this.pageList.Add(this.page0Tree);

			// The trees are shown fully expanded, and the BeforeCollapse handlers keep them that
			// way because the plus/minus glyphs are hidden.
			this.menuInterfaceTree.ExpandAll();
			this.page0Tree.ExpandAll();

            // The left string is the key written to the [menu] section and the right string is the
            // Name of the matching leaf under one of the menuNodes groups. A leaf whose Name is
            // missing here triggers a message on save and is not written.
            this.menuNodeKeywordPairs = new NodeKeywordPair[]
	        {
                new NodeKeywordPair("newToolStripMenuItem", "NewMenu"),
                new NodeKeywordPair("openToolStripMenuItem", "OpenMenu"),
                new NodeKeywordPair("openFromTsiToolStripMenuItem", "OpenFromTSIMenu"),
                new NodeKeywordPair("openFromFTPBackupToolStripMenuItem", "OpenTSIBackupMenu"),
                new NodeKeywordPair("openLocalBackupFileToolStripMenuItem", "OpenLocalBackupMenu"),
                new NodeKeywordPair("mergeToolStripMenuItem", "MergeMenu"),
                new NodeKeywordPair("mergeAsReadOnlyToolStripMenuItem", "MergeReadOnlyMenu"),
                new NodeKeywordPair("mergeLibrariesToolStripMenuItem", "MergeLibsMenu"),
                new NodeKeywordPair("importToolStripMenuItem", "ImportMenu"),
                new NodeKeywordPair("saveToolStripMenuItem", "SaveMenu"),
                new NodeKeywordPair("saveAsToolStripMenuItem", "SaveAsMenu"),
                new NodeKeywordPair("connectTSIMenuItem", "ConnectTSIMenu"),
                new NodeKeywordPair("sendTSIMenuItem", "UpdateTSIMenu"),
                new NodeKeywordPair("selectiveSendTSIMenuItem", "SelectedUpdateTSIMenu"),
                new NodeKeywordPair("propertiesToolStripMenuItem", "PropertiesMenu"),
                new NodeKeywordPair("validateConfigurationToolStripMenuItem", "ValidateConfigMenu"),
                new NodeKeywordPair("--MRUMenuItem--", "MRUMenu"),
                new NodeKeywordPair("exitToolStripMenuItem", "ExitMenu"),

                new NodeKeywordPair("currentCellToolStripMenuItem", "CurrentCellMenu"),
                new NodeKeywordPair("copyToolStripMenuItem", "CopyMenu"),
                new NodeKeywordPair("pasteToolStripMenuItem", "PasteMenu"),
                new NodeKeywordPair("removeRowToolStripMenuItem", "RemoveRowMenu"),
                new NodeKeywordPair("removeColumnToolStripMenuItem", "RemoveColumnMenu"),
                new NodeKeywordPair("selectAllToolStripMenuItem", "SelectAllMenu"),
                new NodeKeywordPair("columnsToolStripMenuItem", "InsertColumnMenu"),
                new NodeKeywordPair("rowsToolStripMenuItem", "InsertRowMenu"),
                new NodeKeywordPair("replicatedRowToolStripMenuItem", "ReplicatedRowMenu"),
                new NodeKeywordPair("nReplicatedRowsToolStripMenuItem", "ReplicatedNRowsMenu"),
                new NodeKeywordPair("usingCommandWindowToolStripMenuItem", "CmdWindowMenu"),
                new NodeKeywordPair("navigateToLeftControlToolStripMenuItem", "NavLeftMenu"),
                new NodeKeywordPair("navigateToRightControlToolStripMenuItem", "NavRightMenu"),
                new NodeKeywordPair("navigateToUpperControlToolStripMenuItem", "NavUpperMenu"),
                new NodeKeywordPair("navigateToLowerControlToolStripMenuItem", "NavLowerMenu"),

                new NodeKeywordPair("directSendToUMDToolStripMenuItem", "UMDDirectEntryMenu"),
                new NodeKeywordPair("clearTSIBackupDirectoryToolStripMenuItem", "ClearTSIBackupDirectoryMenu"),
                new NodeKeywordPair("backupSessionToTSIToolStripMenuItem", "BackupSessionMenu"),

                new NodeKeywordPair("configurationToolStripMenuItem", "ConfigMenu"),
                new NodeKeywordPair("customizeInterfaceToolStripMenuItem", "CustomizeMenu"),

                new NodeKeywordPair("helpMenuItem", "Console2HelpMenu"),
                new NodeKeywordPair("wizardToolStripMenuItem", "WizardMenu"),
                new NodeKeywordPair("licenseActivationMenuItem", "LicenseActivationMenu")
	        };

            // Keys for the [tabs] section, matched against the children of the TabbedPages node.
            this.tabPageNodeKeywordPairs = new NodeKeywordPair[]
            {
                new NodeKeywordPair("hardwareTabPage", "HardwareTab"),
                new NodeKeywordPair("displaysTabPage", "UMDTab"),
                new NodeKeywordPair("GPIsTabPage", "GPITab"),
                new NodeKeywordPair("sourceSignalsTabPage", "SignalsTab"),
                new NodeKeywordPair("layoutTabPage", "LayoutTab"),
                new NodeKeywordPair("expressionsTabPage", "TallyLogicTab")
            };

            // The left string is the section name written inside brackets, and the right string is
            // the Name of the group node on each table page. Order matters: tableColumnTree below
            // walks this array by index, and the loader reaches the comm port group as entry 1.
            this.tableNodeKeywordPairs = new NodeKeywordPair[]
            {
                new NodeKeywordPair("tally system interface units", "TSISystemTable"),
                new NodeKeywordPair("comm port setup", "CommPortTable"),
                new NodeKeywordPair("display devices", "DisplayUnitTable"),
                new NodeKeywordPair("parallel devices", "ParallelInterfaceTable"),
                new NodeKeywordPair("gpi/rcp inputs", "GPIandRCPInputTable"),
                new NodeKeywordPair("gpi/rcp outputs", "GPIandRCPOutputTable"),
                new NodeKeywordPair("interconnects", "InterconnectTable"),
                new NodeKeywordPair("sources", "SourceTable"),
                new NodeKeywordPair("input definitions", "InputDefinitionsTable"),
                new NodeKeywordPair("destinations", "DestinationTable"),
                new NodeKeywordPair("resource items", "ResourceIOTable"),
                
                new NodeKeywordPair("tally areas", "TallyAreasListTable"),
                new NodeKeywordPair("layout information", "LayoutTable"),
                new NodeKeywordPair("monitor wall layouts", "MonitorWallLayouts"),
                new NodeKeywordPair("rcp layouts", "RCPLayouts"),
                new NodeKeywordPair("rcp button groups", "RCPButtonGroupTable"),
                new NodeKeywordPair("rcp macro definitions", "RCPMacroTable"),
                new NodeKeywordPair("tally map layouts", "TallyMapLayouts"),
                new NodeKeywordPair("tally map inputs", "TallyMapInputsTable"),
                new NodeKeywordPair("umd control expressions", "UMDStatusExpressionTable"),
                new NodeKeywordPair("gpi control expressions", "GPIStatusExpressionTable"),
                new NodeKeywordPair("rcp control expressions", "RCPStatusExpressionTable"),
                new NodeKeywordPair("crosspoint control expressions", "CrosspointExpressionTable"),
                new NodeKeywordPair("subroutines", "SubroutineTable")
            };


            // k tracks the current group in tableNodeKeywordPairs, and each ++k moves to the next
            // group, so the blocks below must stay in the same order as that array. For example,
            // the fifth block's ++k reaches index 4, the GPI/RCP inputs group.
            int k = 0;
			this.tableColumnTree = new NodeNameColumnStruct[]
            {
                // TSISystemTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[0].nodeName, "TSISystemColActive"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[0].nodeName, "TSISystemColBackup"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[0].nodeName, "TSISystemColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[0].nodeName, "TSISystemColInterfaceNum"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[0].nodeName, "TSISystemColIPAddress"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[0].nodeName, "TSISystemColNetworkName"),
            
                // CommPortTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "CommPortColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CommPortColTSI"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CommPortColType"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CommPortColLevel"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CommPortColProtocol"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CommPortColPortName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CommPortColUMDGroupName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CommPortColAddress"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CommPortColPrimaryIP"),
            
                // DisplayUnitTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "DisplayColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColPort"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColSerial"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColSection"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColTallyArea"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColMonitoringStyle"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColMonitoringDesc"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColTextOverride"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColLiveView"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColRawControl"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DisplayColRawExpression"),
            
                // ParallelInterfaceTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "ParallelColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ParallelColPort"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ParallelColType"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ParallelColIPAddress"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ParallelColSerial"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ParallelColSize"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ParallelColAddress"),
                
                // GPIandRCPInputTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, null, -1),
            
                // GPIandRCPOutputTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "GPIOutputColSendVirtual"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColAddress"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColSize"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColMonitoringStyle"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColMonitoringDesc"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColTallyArea"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColLiveDisp"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColColor"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColRawControl"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIOutputColRawExpression"),
            
                // InterconnectTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "SignalColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SignalColOriginDevice"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SignalColOriginIO"),
            
                // SourceTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "SourceColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SourceColShort"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SourceColLong"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SourceColStyleA"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SourceColStyleB"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SourceColRedirect"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SourceColPriority"),

                // InputDefinitionsTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "InputDefColAlias"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "InputDefColDevice"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "InputDefColDeviceIO"),
            
                // DestinationTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "DestColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DestColOutputDevice"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DestColOutputIO"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DestColStyle"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DestColStyleDesc"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DestColRawControl"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "DestColRawExpression"),
            
                // ResourceIOTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "ResIOColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ResIOColShort"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ResIOColLong"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ResIOColStyleA"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ResIOColStyleB"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ResIOColInputType"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ResIOColRedirect"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "ResIOColPriority"),
            
                // TallyAreasListTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "TallyAreasListColName"),
                
                // LayoutTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "MonitorWallColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "MonitorWallColStatus"),
                
                // MonitorWallLayouts
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, null, -1),
                
                // RCPLayouts
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, null, -1),
                
                // RCPButtonGroupTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "RCPGroupColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPGroupColStyle"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPGroupColAssigned"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPGroupColComments"),
                
                // RCPMacroTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "MacroDefColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "MacroDefColValue"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "MacroDefColComment"),
                
                // TallyMapLayouts
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, null, -1),
                
                // TallyMapInputsTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "TallyMapInputsColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "TallyMapInputsColStyle"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "TallyMapInputsColDesc"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "TallyMapInputsColOutDevType"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "TallyMapInputsColRawControl"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "TallyMapInputsColRawExpression"),

                // UMDStatusExpressionTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "UMDStatusExpName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "UMDStatusExpStyleType"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "UMDStatusExpDefault"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "UMDStatusExpControlExp"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "UMDStatusExpTallyMapExp"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "UMDStatusExpDesc"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "UMDStatusExpComment"),

                // GPIStatusExpressionTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "GPIStatusExpName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIStatusExpStyleType"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIStatusExpDefault"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIStatusExpControlExp"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIStatusExpTallyMapExp"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIStatusExpDesc"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIStatusExpTallyMapInputLbl"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "GPIStatusExpComment"),

                // RCPStatusExpressionTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "RCPStatusExpName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPStatusExpStyleType"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPStatusExpDefault"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPStatusExpControlExp"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPStatusExpTallyMapExp"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPStatusExpDesc"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPStatusExpTallyMapInputLbl"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPStatusExpBtnLbl"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "RCPStatusExpComment"),

                // CrosspointExpressionTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "CrosspointColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CrosspointColDefault"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CrosspointColExpression"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CrosspointColTallyMapExp"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CrosspointColDesc"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "CrosspointColComment"),

                // SubroutineTable
                new NodeNameColumnStruct(tableNodeKeywordPairs[++k].nodeName, "SubroutineColName"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SubroutineColExpression"),
                new NodeNameColumnStruct(tableNodeKeywordPairs[k].nodeName, "SubroutineColComment")
            };

            // Runs the same reset as the New button. _modified is still false here, so no save
            // prompt appears, and every node starts checked with no file loaded.
            newCustomInterfaceButton_Click(this, null);
            UpdateFileName();
		}

		/// <summary>
		/// Adds one more table-column tab whose tree starts as a copy of the last existing page,
		/// check states included. Loading also calls this once for each hide_columns line in a
		/// section beyond the pages that already exist.
		/// </summary>
		private void AddNewTablePageButton_Click(object sender, System.EventArgs e)
		{
            // The title uses the 1-based page number, so with one page already present the new tab
            // reads "Page 2".
            TabPage tabPage = new TabPage("Table Columns - Page " + (this._tablePages + 1).ToString());
            TreeView newTreeView = new TreeView();
		    
		    // The tree is added to the list before the tab is added, so the pageList index and the
		    // tab position stay in step.
		    this.pageList.Add(newTreeView);
		    
            tabPage.Padding = new System.Windows.Forms.Padding(3);
            tabPage.UseVisualStyleBackColor = true;
            // Image 1 is the inactive close icon (CloseButtonStyle.UNSELECTED). A nonnegative
            // ImageIndex is also what the mouse handlers test to decide that a tab has a close
            // button.
            tabPage.ImageIndex = 1;
            
            this.customInterfaceTabControl.TabPages.Add(tabPage);

            tabPage.Controls.Add(newTreeView);

		    // Copies the last page, pageList[_tablePages-1], rather than page 0, so the new page
		    // starts with the same checks as the page before it.
		    if (this._tablePages >= 1)
		        CloneTreeView(pageList[this._tablePages-1], newTreeView);
            else
                CloneTreeView(this.page0Tree, newTreeView);
            newTreeView.ExpandAll();
		    
            newTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            newTreeView.CheckBoxes = true;
            newTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            newTreeView.Location = new System.Drawing.Point(3, 3);
            // The name uses the count before the increment, so the second page becomes
            // "page1Tree", in line with the zero-based name of page0Tree.
            newTreeView.Name = "page" + this._tablePages.ToString() + "Tree";
            newTreeView.ShowPlusMinus = false;
            newTreeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.newTreeView_BeforeCollapse);
		    
            // Incremented last, so the clone source and the tree name above both use the old
            // count.
            this._tablePages++;
		}

        /// <summary>
        /// Cancels every collapse so an added page stays fully expanded.
        /// </summary>
        private void newTreeView_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Recursively copies the children of originalNode under rootNode, depth first, keeping
        /// Text, Tag, Name and Checked; NodeFont is copied only for top-level nodes, by
        /// CloneTreeView. Selecting rootNode and then adding to SelectedNode.Nodes places each copy
        /// under rootNode.
        /// </summary>
        private void IterateTreeNodes(System.Windows.Forms.TreeNode originalNode, System.Windows.Forms.TreeNode rootNode, System.Windows.Forms.TreeView newTreeView)
        {
            foreach (TreeNode node in originalNode.Nodes)
            {
                TreeNode nuNode = new TreeNode(node.Text);
                nuNode.Tag = node.Tag;
                nuNode.Name = node.Name;
                nuNode.Checked = node.Checked;
                newTreeView.SelectedNode = rootNode;
                newTreeView.SelectedNode.Nodes.Add(nuNode);
                IterateTreeNodes(node, nuNode, newTreeView);
            }
        }

        /// <summary>
        /// Copies every top-level node of oldTreeView into newTreeView with its font, then copies
        /// its subtree. Node Names must carry over because save and load find groups and columns by
        /// Name.
        /// </summary>
        private void CloneTreeView(System.Windows.Forms.TreeView oldTreeView, System.Windows.Forms.TreeView newTreeView)
        {
            foreach (TreeNode node in oldTreeView.Nodes)
            {
                TreeNode nuNode = new TreeNode(node.Text);
                nuNode.Tag = node.Tag;
                nuNode.Name = node.Name;
                nuNode.Checked = node.Checked;
                nuNode.NodeFont = node.NodeFont;
                newTreeView.Nodes.Add(nuNode);

                IterateTreeNodes(node, nuNode, newTreeView);
            }
        }

		/// <summary>
		/// Linear search from a tree node Name to its file key. It returns null when the name is
		/// absent, and the save methods then show a message box instead of writing a line.
		/// </summary>
		private string GetOutputKeyword(string nodeName, NodeKeywordPair[] treeList)
		{
			foreach (NodeKeywordPair tn in treeList)
			{
				if (tn.nodeName == nodeName)
					return tn.outputKeyword;
			}

			return null;
		}

		/// <summary>
		/// Reverse lookup from a file key to a node Name; null means the key is unknown, and the
		/// loader ignores that line.
		/// </summary>
		private string GetNodeName(string outputKeyword, NodeKeywordPair[] treeList)
		{
			foreach (NodeKeywordPair tn in treeList)
			{
				if (tn.outputKeyword == outputKeyword)
					return tn.nodeName;
			}

			return null;
		}

		/// <summary>
		/// Finds the column node Name for a saved column number within one group. Both group and
		/// index must match because different tables reuse the same small indexes. It returns null
		/// for numbers with no node, and the loader skips those.
		/// </summary>
		private string GetNodeName(int columnIndex, string groupName, NodeNameColumnStruct[] treeList)
		{
			foreach (NodeNameColumnStruct tn in treeList)
			{
                if (tn.groupNodeName == groupName && tn.columnIndex == columnIndex)
					return tn.customTreeNodeName;
			}

			return null;
		}

		/// <summary>
		/// Returns the column index of the first entry with this node Name, or -1 if there is none.
		/// The column node names in tableColumnTree carry a per-table prefix, so the name alone
		/// identifies the entry.
		/// </summary>
		private int GetColumnIndex(string nodeName, NodeNameColumnStruct[] treeList)
		{
			foreach (NodeNameColumnStruct tn in treeList)
			{
				if (tn.customTreeNodeName == nodeName)
					return tn.columnIndex;
			}

			return -1;
		}

		/// <summary>
		/// Returns the first column entry of a group, used only to reach that group's grid view.
		/// Groups with no entries, such as the per-device groups added at Shown, give null.
		/// </summary>
		private NodeNameColumnStruct GetNodeNamePropertyFromGroupName(string groupName, NodeNameColumnStruct[] treeList)
		{
			foreach (NodeNameColumnStruct tn in treeList)
			{
				if (tn.groupNodeName == groupName)
					return tn;
			}

			return null;
		}

		/// <summary>
		/// Writes the whole file: the identifying header, the [menu] and [tabs] sections, then one
		/// section per table. A short file reads: [Tally Console Custom Interface], a blank line,
		/// [menu], newToolStripMenuItem=True and so on, [tabs], hardwareTabPage=True and so on,
		/// then for example [sources], access_table=True, hide_in_tree=False,
		/// hide_dynamic_columns=False, hide_columns=3,5.
		/// </summary>
		private void SaveCustomInterface(StreamWriter writer)
		{
			// The loader rejects a file whose first section header is anything else.
			writer.WriteLine("[Tally Console Custom Interface]");
			writer.WriteLine("");
            SaveCustomInterfaceMenus(writer);
            SaveCustomInterfaceTabs(writer);
            SaveTableAndColumns(writer);
		}

        /// <summary>
        /// Writes one key=True/False line per leaf of each menu group, with a blank line after each
        /// group. Leaves are written in tree order, not in the order of menuNodeKeywordPairs.
        /// </summary>
        private void SaveCustomInterfaceMenus(StreamWriter writer)
        {
            writer.WriteLine("[menu]");
            foreach (string menuNodeName in this.menuNodes)
            {
                // Indexing a TreeNodeCollection by string finds a node by Name and gives null when
                // none matches; that case is reported below instead of throwing.
                TreeNode menuHead = this.menuInterfaceTree.Nodes["Menu"].Nodes[menuNodeName];
                if (menuHead != null)
                {
                    foreach (TreeNode node in menuHead.Nodes)
                    {
                        string outputKW = GetOutputKeyword(node.Name, this.menuNodeKeywordPairs);
                        if (outputKW != null)
                        {
                            // bool.ToString gives "True" or "False", which Boolean.Parse accepts
                            // on load.
                            writer.WriteLine(outputKW + "=" + node.Checked.ToString());
                        }
                        else
                            MessageBox.Show("Could not find matching key.  Unrecognized tree node name: " + node.Name, "No matching key", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
                else
                    MessageBox.Show("Could not find starting interface node " + menuNodeName, "No matching node", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            
                writer.WriteLine("");
            }
        }

        /// <summary>
        /// Uses the same scheme for the children of TabbedPages, under a single [tabs] heading.
        /// </summary>
        private void SaveCustomInterfaceTabs(StreamWriter writer)
        {
            writer.WriteLine("[tabs]");
            TreeNode interfaceHead = this.menuInterfaceTree.Nodes["TabbedPages"];
            if (interfaceHead != null)
            {
                foreach (TreeNode node in interfaceHead.Nodes)
                {
                    string outputKW = GetOutputKeyword(node.Name, this.tabPageNodeKeywordPairs);
                    if (outputKW != null)
                    {
                        writer.WriteLine(outputKW + "=" + node.Checked.ToString());
                    }
                    else
                        MessageBox.Show("Could not find matching key.  Unrecognized tree node name: " + node.Name, "No matching key", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            else
                MessageBox.Show("Could not find starting Tabs node", "No matching node", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            writer.WriteLine("");
        }

        /// <summary>
        /// For each table group and each page, writes a hide_columns line. Only page 0 writes the
        /// section header and the access and hide flags, so a section with three pages holds its
        /// flags once, followed by three hide_columns lines in page order. The loader relies on
        /// that order to give the n-th hide_columns line to page n.
        /// </summary>
        private void SaveTableAndColumns(StreamWriter writer)
        {
            foreach (NodeKeywordPair name in this.tableNodeKeywordPairs)
            {
                // p runs over the pages in pageList order; page 0 is the first tab after the menu
                // tab.
                for (int p = 0; p < this._tablePages; p++)
                {
                    // Finds the group on page p by its node Name. Pages are clones, so every page
                    // is expected to hold every group.
                    TreeNode tableHead = pageList[p].Nodes[name.nodeName];

                    if (tableHead != null)
                    {
                        // The flags apply to all pages and are written only once, from page 0.
                        if (p == 0)
                        {
                            // save "access_table" value (only on first interface page)
                            string key = GetOutputKeyword(name.nodeName, this.tableNodeKeywordPairs);
                            // The key is the section name, for example "sources", since
                            // name.nodeName came from the same array.
                            writer.WriteLine("[" + key + "]");
                            // The two layout groups get only hide_in_tree, the layout information
                            // group gets only access_table, and every other group gets both, with
                            // hide_in_tree written as the negation of the checkbox.
                            if (key == "monitor wall layouts" || key == "rcp layouts")
                            {
                                writer.WriteLine("hide_in_tree=" + (!tableHead.Checked).ToString());
                            }
                            else if (key == "layout information")
                            {
                                writer.WriteLine("access_table=" + tableHead.Checked.ToString());
                            }
                            else
                            {
                                writer.WriteLine("access_table=" + tableHead.Checked.ToString());
                                writer.WriteLine("hide_in_tree=" + (!tableHead.Checked).ToString());
                            }
                        }

                        // Collects this page's hidden column numbers for the group.
                        string hiddenColNumbers = "";
                        foreach (TreeNode node in tableHead.Nodes)
                        {
                            // Three kinds of child node appear here. The comm port panel node and
                            // the three dynamic-column nodes become flags of their own, written
                            // from page 0 only. Every other child is a real column and goes into
                            // hide_columns when unchecked.
                            if (node.Name == "CommPortConfigPanel")
                            {
                                // save panel visible entry
                                if (p == 0)
                                {
                                    writer.WriteLine("hide_port_config_panel=" + (!node.Checked).ToString());
                                }
                            }
                            else if (node.Name == "SourceColDynamic" || node.Name == "SignalColDynamic" || node.Name == "TallyDestColDynamic")
                            {
                                // save "hide_dynamic_columns" value
                                if (p == 0)
                                {
                                    writer.WriteLine("hide_dynamic_columns=" + (!node.Checked).ToString());
                                }
                            }
                            else
                            {

                                // save "hide_columns" value
                                if (!node.Checked)
                                {
                                    // An unchecked column becomes its grid column number through
                                    // tableColumnTree. A result of -1 means the registry never
                                    // supplied a column for that node, so the node is reported and
                                    // left out.
                                    int cIdx = GetColumnIndex(node.Name, this.tableColumnTree);
                                    if (cIdx < 0)
                                    {
                                        MessageBox.Show("Could not find matching column index for node " + node.Name + " in page " + (p + 1).ToString(), "No matching node", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    }
                                    else
                                    {
                                        // Builds a comma list in tree order. For example,
                                        // unchecking two nodes whose registry indexes are 2 and 5
                                        // gives "2,5".
                                        if (hiddenColNumbers.Length == 0)
                                            hiddenColNumbers += (cIdx).ToString();
                                        else
                                            hiddenColNumbers += "," + (cIdx).ToString();
                                    }
                                }
                            }
                        }

                        // Adds the columns that the registry itself marks as not visible on this
                        // group's grid, so those stay hidden in the file whatever the checkboxes
                        // say.
                        NodeNameColumnStruct nodeName = GetNodeNamePropertyFromGroupName(name.nodeName, this.tableColumnTree);
                        if (nodeName != null)
                        {
                            // When the group's first entry has no grid view, a message is shown
                            // only if that entry names a column node; groups registered with a
                            // null node name stay silent.
                            if (nodeName.tableGridView == null)
                            {
                                if (!String.IsNullOrEmpty(nodeName.customTreeNodeName))
                                {
                                    MessageBox.Show("No table grid view was assigned in DynamicGridViewColumnNames class for group name " + name.nodeName, "No matching grid view", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                }
                            }
                            else
                            {
                                foreach (DynamicGridViewColumnNames.GridViewColumnStruct colProp in dgvColumnNames.ColumnNameList)
                                {
                                    if (colProp._gridView == nodeName.tableGridView)
                                        if (!colProp._visible)
                                        {
                                            // Registry-hidden columns are put in front. With "2,5"
                                            // from the checkboxes and a registry-hidden column at
                                            // index 7, the line becomes "hide_columns=7,2,5", and
                                            // a further hidden column at 9 would give "9,7,2,5".
                                            if (String.IsNullOrEmpty(hiddenColNumbers))
                                                hiddenColNumbers = colProp._column.Index.ToString();
                                            else
                                                hiddenColNumbers = colProp._column.Index.ToString() + "," + hiddenColNumbers;
                                        }
                                }
                            }
                        }

                        // Written for every page, even when empty, because the loader counts
                        // hide_columns lines to move from one page to the next.
                        writer.WriteLine("hide_columns=" + hiddenColNumbers);
                    }
                    else
                        MessageBox.Show("Could not find starting " + name.nodeName + " node in page " + (p + 1).ToString(), "No matching node", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }

		/// <summary>
		/// Parses the file line by line into the trees, which the caller has already reset. It
		/// returns false when a section header or a key line comes before the [Tally Console Custom
		/// Interface] header. Malformed booleans or numbers throw, and the caller's catch handles
		/// them.
		/// </summary>
		private bool LoadCustomInterface(StreamReader reader)
		{
            string      line;
		    // Current section name without brackets.
		    string      interfaceSection = "";
			string[]    parts;
			// Index of the page the next hide_columns line applies to; reset to 0 at every section
			// header.
			int         tablePage = 0;
            // Becomes true at the identifying header and stays true for the rest of the file.
            bool        readingCustomIniFile = false;

			while (!reader.EndOfStream)
			{
				line = reader.ReadLine();
				line = line.Trim();
				// Any trimmed line wrapped in brackets is a section header, and the text between
				// the brackets becomes the current section; for example "[sources]" gives
				// "sources".
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
				    interfaceSection = line.Substring(1, line.Length - 2);
			        if (interfaceSection == "Tally Console Custom Interface")
			            readingCustomIniFile = true;
			        else
			        {
			            // Once the identifying header has been seen, any later header is accepted;
			            // before it, any other header marks the file as foreign.
			            if (!readingCustomIniFile)
			                return false;
			        }
			        // Each new section starts applying hide_columns to page 0 again.
			        tablePage = 0;
				}
				else
				{
					if (line.Length > 0)
					{
						// Lines starting with ';' are comments, and blank lines are already
						// skipped by the length check above.
						if (line[0] == ';')
						{
							// it's a comment
							continue;
						}
                        if (!readingCustomIniFile)
                            return false;
						// Only lines with exactly one '=' are used; a value containing '=' splits
						// into three parts and is ignored.
						parts = line.Split(new char[]{'='});
						if (parts.Length == 2)
						{
						    // In [menu], the key maps to a leaf Name, and the first menu group
						    // containing that leaf gets the parsed value.
						    if (interfaceSection == "menu")
						    {
                                string nodeName = GetNodeName(parts[0], this.menuNodeKeywordPairs);
						        if (nodeName != null)
						        {
						            foreach (string trunkName in this.menuNodes)
						            {
                                        TreeNode trunkHead = this.menuInterfaceTree.Nodes["Menu"].Nodes[trunkName];
						                if (trunkHead.Nodes[nodeName] != null)
						                {
						                    this.menuInterfaceTree.Nodes["Menu"].Nodes[trunkName].Nodes[nodeName].Checked = Boolean.Parse(parts[1]);
						                    break;
						                }
						            }
						        }
						    }
						    else if (interfaceSection == "tabs")
						    {
						        // In [tabs], the key maps straight to a child of TabbedPages.
						        string nodeName = GetNodeName(parts[0], this.tabPageNodeKeywordPairs);
						        if (nodeName != null)
						        {
						            this.menuInterfaceTree.Nodes["TabbedPages"].Nodes[nodeName].Checked = Boolean.Parse(parts[1]);
						        }
						    }
						    else
						    {
						        // custom interface section is a table name
						        if (parts[0] == "hide_columns")
						        {
						            // A hide_columns line beyond the existing pages adds a page
						            // cloned from the last one. That page is then fully
						            // re-checked, so only this line's columns end up hidden on it.
						            if (tablePage >= this._tablePages)
						            {
						                this.AddNewTablePageButton_Click(this, null);
						                SetNodeChecked(this.pageList[this._tablePages-1].Nodes, true);
						            }
						            if (!String.IsNullOrEmpty(parts[1]))
						            {
						                // Each comma-separated number is trimmed and converted. A
						                // non-number throws FormatException, which aborts the load
						                // in the caller.
						                string[] colNums = parts[1].Split(new char[]{','});
						                if (colNums.Length >= 1)
						                {
						                    // The section name gives the group node Name, and
						                    // unknown sections are ignored.
						                    string groupName = GetNodeName(interfaceSection, this.tableNodeKeywordPairs);
						                    if (groupName != null)
						                    {
						                        int[] index = new int[colNums.Length];
						                        for (int i = 0; i < colNums.Length; i++)
						                        {
						                            index[i] = Convert.ToInt32(colNums[i].Trim());

                                                    TreeView page = this.pageList[tablePage];
                                                    TreeNode pageSectionHead = page.Nodes[groupName];
						                            if (pageSectionHead != null)
						                            {
						                                // Turns the saved column number back into a node
						                                // Name inside this group and unchecks that node;
						                                // numbers with no node in the group are skipped.
						                                string colName = GetNodeName(index[i], groupName, this.tableColumnTree);
						                                if (colName == null)
						                                    continue;
						                                if (pageSectionHead.Nodes[colName] != null)
						                                    pageSectionHead.Nodes[colName].Checked = false;
						                            }
                                            		else
                                    					MessageBox.Show("Unable to locate group name " + groupName + " in page " + (tablePage).ToString(), "Invalid NodeName", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						                        }
						                    }
						                }
						            }
						            // Advances even when the list is empty, so "hide_columns="
						            // still claims one page.
						            tablePage++;
						        }
						        else if (parts[0] == "hide_port_config_panel")
						        {
						            // if it's false, then unhide port configuration panel
						            if (!String.IsNullOrEmpty(parts[1]))
						            {
						                foreach (TreeView page in this.pageList)
						                {
						                    // Applied to every page. Entry 1 of
						                    // tableNodeKeywordPairs is the comm port group, and
						                    // the panel node ends up checked when the flag is
						                    // False.
						                    page.Nodes[tableNodeKeywordPairs[1].nodeName].Nodes["CommPortConfigPanel"].Checked = !Boolean.Parse(parts[1]);
						                }
						            }
						        }
						        else if (parts[0] == "hide_dynamic_columns")
						        {
						            if (!String.IsNullOrEmpty(parts[1]))
						            {
						                // The dynamic-column flag is applied to every page, and
						                // the child node to change is chosen by group name.
						                string gName = GetNodeName(interfaceSection, this.tableNodeKeywordPairs);
						                if (gName != null)
						                {
						                    foreach (TreeView page in this.pageList)
						                    {
						                        if (gName == "InterconnectTable")
                                                    page.Nodes[gName].Nodes["SignalColDynamic"].Checked = !Boolean.Parse(parts[1]);
                                                else if (gName == "SourceTable")
                                                    page.Nodes[gName].Nodes["SourceColDynamic"].Checked = !Boolean.Parse(parts[1]);
                                                else if (gName == "TallyAreaTable")
                                                    page.Nodes[gName].Nodes["TallyDestColDynamic"].Checked = !Boolean.Parse(parts[1]);
                                                else
                                                    MessageBox.Show("Unrecognized group name " + gName + " used in conjunction with hide_dynamic_column", "", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						                    }
						                }
						            }
						        }
						        else if (parts[0] == "access_table" || parts[0] == "access_page")
						        {
						            // access_page is accepted as another key for the same setting
						            // as access_table; the value sets the group node's checkbox on
						            // the current page.
						            if (!String.IsNullOrEmpty(parts[1]))
						            {
						                string gName = GetNodeName(interfaceSection, this.tableNodeKeywordPairs);
						                if (gName != null)
						                {
                                            // Flags read before this section's first hide_columns
                                            // line land on page 0, which is where save writes
                                            // them.
                                            TreeView page = this.pageList[tablePage];
						                    TreeNode pageSectionHead = page.Nodes[gName];
						                    if (pageSectionHead != null)
						                    {
						                        pageSectionHead.Checked = Boolean.Parse(parts[1]);
						                    }
						                }
						            }
						        }
						        else if (parts[0] == "hide_in_tree")
						        {
						            // hide_in_tree is the inverse of the group checkbox, so
						            // "hide_in_tree=False" checks the group.
						            if (!String.IsNullOrEmpty(parts[1]))
						            {
						                string gName = GetNodeName(interfaceSection, this.tableNodeKeywordPairs);
						                if (gName != null)
						                {
                                            TreeView page = this.pageList[tablePage];
						                    TreeNode pageSectionHead = page.Nodes[gName];
						                    if (pageSectionHead != null)
                                                pageSectionHead.Checked = !Boolean.Parse(parts[1]);
						                }
						            }
						        }
						    }
						}
					}
				}
			}
			// Reaching the end without a foreign header counts as success, even for an empty file.
			return true;
		}

        /// <summary>
        /// Asks for a target path and writes the file. On success it records the path, clears
        /// _modified, enables the Use button and returns true. A cancelled dialog or a write error
        /// returns false, which NewCustomInterface treats as not saved.
        /// </summary>
        private bool SaveCustomInterfaceFile()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Customized Interface Files (*.ini)|*.ini|All files (*.*)|*.*";
            sfd.OverwritePrompt = true;
            sfd.DefaultExt = "ini";
            sfd.AddExtension = true;
            DialogResult res = sfd.ShowDialog();
            if (res == DialogResult.OK)
            {
                StreamWriter sw;
                try
                {
                    // The dialog has already asked before overwriting, and StreamWriter replaces
                    // any existing content.
                    sw = new StreamWriter(sfd.FileName);
                    SaveCustomInterface(sw);
                    sw.Close();
                    this._modified = false;
                    this.file = sfd.FileName;
                    this.UpdateFileName();
                    useCustomInterfaceButton.Enabled = true;
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error while opening file for write!  Reason: " + ex.Message, "Open", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Trace.WriteException(ex);
                }
            }
            return false;
        }

        private void saveCustomInterfaceButton_Click(object sender, System.EventArgs e)
		{
            SaveCustomInterfaceFile();
		}

		/// <summary>
		/// Resets the dialog first, which may prompt to save and may be cancelled, then loads the
		/// chosen file into the fresh trees. A cancelled reset loads nothing.
		/// </summary>
		private void openCustomInterfaceButton_Click(object sender, System.EventArgs e)
		{
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.AutoUpgradeEnabled = true;
            ofd.AddExtension = true;
            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;
            ofd.DefaultExt = "ini";
            ofd.Filter = "Customized Interface Files (*.ini)|*.ini|All files (*.*)|*.*";
            DialogResult res = ofd.ShowDialog();
            if (res == DialogResult.OK)
            {
                if (NewCustomInterface())
                {
                    try
                    {
                        StreamReader fileIn = new StreamReader(ofd.FileName);
                        // A false result means the file lacks the identifying header. It is turned
                        // into an exception so that both kinds of failure share the message below.
                        if (!LoadCustomInterface(fileIn))
                        {
                            fileIn.Close();
                            throw new Exception("Not a valid custom interface file for the Tally System Console 2 application");
                        }
                        fileIn.Close();
                        this.file = ofd.FileName;
                        this.UpdateFileName();
                        useCustomInterfaceButton.Enabled = true;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error while opening/parsing custom interface file!\nReason: " + ex.Message, "Open Custom Interface", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        Trace.WriteException(ex);
                        // On failure, the file path stays empty from the reset, and any checks
                        // applied before the failing line remain in the trees.
                        useCustomInterfaceButton.Enabled = false;
                    }
                    // Cleared either way, so the state just loaded counts as unmodified.
                    this._modified = false;
                }
            }
		}

		/// <summary>
		/// Checks everything on the current tab. On tab 0 that means both the menu and tab-page
		/// trees, including their roots; on any other tab it means the table page shown there,
		/// pageList[index-1].
		/// </summary>
		private void AllVisibleButton_Click(object sender, System.EventArgs e)
		{
            if (this.customInterfaceTabControl.SelectedIndex == 0)
            {
                // SetNodeChecked does not touch the root nodes themselves, so the roots are set
                // separately.
                this.SetNodeChecked(this.menuInterfaceTree.Nodes["Menu"].Nodes, true);
                this.SetNodeChecked(this.menuInterfaceTree.Nodes["TabbedPages"].Nodes, true);
                this.menuInterfaceTree.Nodes["Menu"].Checked = true;
                this.menuInterfaceTree.Nodes["TabbedPages"].Checked = true;
            }
            else
            {
                int index = this.customInterfaceTabControl.SelectedIndex;
                TreeView page = this.pageList[index - 1];
                SetNodeChecked(page.Nodes, true);
            }
		}

		/// <summary>
		/// Works like AllVisibleButton_Click but unchecks. On page 0 the AfterCheck handler at once
		/// re-checks ResourceIOTable and shows its notice.
		/// </summary>
		private void AllHiddenButton_Click(object sender, System.EventArgs e)
		{
		    if (customInterfaceTabControl.SelectedIndex == 0)
            {
                this.SetNodeChecked(this.menuInterfaceTree.Nodes["Menu"].Nodes, false);
                this.SetNodeChecked(this.menuInterfaceTree.Nodes["TabbedPages"].Nodes, false);
                this.menuInterfaceTree.Nodes["Menu"].Checked = false;
                this.menuInterfaceTree.Nodes["TabbedPages"].Checked = false;
            }
            else
            {
                int index = this.customInterfaceTabControl.SelectedIndex;
                TreeView page = this.pageList[index - 1];
                SetNodeChecked(page.Nodes, false);
            }
		}

        /// <summary>
        /// Sets every node in the collection and all its descendants, children first and then the
        /// node itself. Each change raises AfterCheck, so on the menu tree checking a leaf also
        /// re-checks its parent.
        /// </summary>
        private void SetNodeChecked(System.Windows.Forms.TreeNodeCollection nodeCollection, bool state)
        {
            foreach (TreeNode node in nodeCollection)
            {
                this.SetNodeChecked(node.Nodes, state);
                node.Checked = state;
            }
        }

        /// <summary>
        /// Cancels every collapse so the menu tree stays fully expanded.
        /// </summary>
        private void menuInterfaceTree_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        private void page0Tree_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Runs the reset, which may offer to save unsaved menu changes, and closes the form only
        /// if the reset went ahead.
        /// </summary>
        private void OKCustomInterfaceButton_Click(object sender, System.EventArgs e)
		{
            if (this.NewCustomInterface())
			    Close();
		}

		/// <summary>
		/// Keeps the ResourceIOTable group checked on page 0: an uncheck is undone at once and a
		/// notice is shown. Setting Checked back to true raises AfterCheck again, and that second
		/// call does nothing because the node is now checked.
		/// </summary>
		private void page0Tree_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (e.Node.Name == "ResourceIOTable")
			{
				if (!e.Node.Checked)
				{
					e.Node.Checked = true;
					MessageBox.Show(e.Node.Text + " is mandatory and must remain checked", "Tally System Console 2", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

        /// <summary>
        /// Checking a leaf also checks its parent group, so a visible item never sits under an
        /// unchecked group; unchecking does not cascade. Setting the parent raises AfterCheck
        /// again, which stops there because the parent has children. Any check change marks the
        /// interface as modified.
        /// </summary>
        private void menuInterfaceTree_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (e.Node.Checked)
            {
                if ((e.Node.Nodes.Count == 0) && (e.Node.Parent != null))
                    e.Node.Parent.Checked = true;
            }
            this._modified = true;
        }

        /// <summary>
        /// Renumbers the table tabs after pages are removed, so the titles read Page 1 to n in
        /// order; tab i+1 holds page i.
        /// </summary>
        private void UpdateTableTabNames()
        {
            for (int i = 0; i < this._tablePages; i++)
            {
                // The menu / interface tree is on Tab 0, so all table column tabs start with Tab 1
                // So it is necessary to offset them by +1
                this.customInterfaceTabControl.TabPages[i + 1].Text = "Table Columns - Page " + (i + 1).ToString();
            }
        }

        /// <summary>
        /// Shows only the file-name part of the loaded path, the text after the last backslash, so
        /// "dir\\my.ini" gives "my.ini". The startup label shows Config.CustomInterfaceFile as
        /// stored.
        /// </summary>
        private void UpdateFileName()
		{
			this.fileLabel.Text = "Current loaded interface file: ";
			if (String.IsNullOrEmpty(this.file))
				this.fileLabel.Text += "<none>";
			else
			{
				string fileName = this.file;
				int slashIdx = fileName.LastIndexOf('\\');
				if (slashIdx >= 0)
					fileName = fileName.Substring(slashIdx + 1);
				this.fileLabel.Text += fileName;
			}
            if (!String.IsNullOrEmpty(Config.CustomInterfaceFile))
                this.interfaceOnStartup.Text = Config.CustomInterfaceFile;
            else
                this.interfaceOnStartup.Text = "<none>";
		}

        /// <summary>
        /// Marks the selected table tab's close icon as active and every other table tab's icon as
        /// inactive, and switches the hint text between menu editing and column editing.
        /// </summary>
        private void customInterfaceTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int selectedIdx = this.customInterfaceTabControl.SelectedIndex;
            // The menu tab keeps ImageIndex -1, so only table tabs change icons.
            if (this.customInterfaceTabControl.TabPages[selectedIdx].ImageIndex > -1)
            {
                this.customInterfaceTabControl.TabPages[selectedIdx].ImageIndex = (int)CloseButtonStyle.SELECTED;
            }
            for (int i = 0; i < this._tablePages; i++)
            {
                if (i+1 == selectedIdx)
                    continue;
                this.customInterfaceTabControl.TabPages[i+1].ImageIndex = (int)CloseButtonStyle.UNSELECTED;
            }
            if (selectedIdx == 0)
                this.notesLabel.Text = "Mark the menu items / tab pages that you want visible with a checkmark";
            else
                this.notesLabel.Text = "Mark the table columns that you want visible with a checkmark";
        }

        /// <summary>
        /// Resets to one all-checked table page with no file. If there are unsaved menu changes,
        /// the user can save (a failed or cancelled save aborts), discard, or cancel. Returns false
        /// when the reset did not happen.
        /// </summary>
        private bool NewCustomInterface()
        {
            if (this._modified)
            {
                DialogResult res = MessageBox.Show("Current customization was modified.  Do you wish to save this first?", "Save Customization", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    if (!SaveCustomInterfaceFile())
                    {
                        MessageBox.Show("Customized interface was not saved", "Save Customization", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
                else if (res == DialogResult.Cancel)
                    return false;
            }

            // Removes extra pages from the end. With 3 pages, the first pass drops pageList[2] and
            // tab 3, the second drops pageList[1] and tab 2, and page 0 is left on tab 1.
            while (this._tablePages > 1)
            {
                this._tablePages--;
			    this.pageList.RemoveAt(this._tablePages);
			    this.customInterfaceTabControl.Controls.Remove(this.customInterfaceTabControl.TabPages[this._tablePages+1]);
            }
            this.UpdateTableTabNames();

			this.SetNodeChecked(this.menuInterfaceTree.Nodes["Menu"].Nodes, true);
			this.SetNodeChecked(this.menuInterfaceTree.Nodes["TabbedPages"].Nodes, true);
			this.menuInterfaceTree.Nodes["Menu"].Checked = true;
			this.menuInterfaceTree.Nodes["TabbedPages"].Checked = true;
            useCustomInterfaceButton.Enabled = false;
			// Page 0 is re-checked as a whole, including the ResourceIOTable group and any device
			// groups inserted at Shown.
			this.SetNodeChecked(this.pageList[0].Nodes, true);

			// Returns to the menu tab, and the hint text follows through SelectedIndexChanged
			// whenever the index actually changes.
			this.customInterfaceTabControl.SelectedIndex = 0;
			this._modified = false;
			this.file = "";
            this.UpdateFileName();
            return true;
        }

        private void newCustomInterfaceButton_Click(object sender, System.EventArgs e)
        {
            this.NewCustomInterface();
        }

        /// <summary>
        /// Highlights the selected tab's close icon while the pointer is over it. The hot area is
        /// 14 pixels wide and ends 18 pixels before the tab's right edge: a tab at X=100 with width
        /// 120 gives X from 188 to 201.
        /// </summary>
        private void customInterfaceTabControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only the selected tab is tested, so the pointer over another tab's icon changes
            // nothing.
            int selIndex = customInterfaceTabControl.SelectedIndex;
            if (customInterfaceTabControl.TabPages[selIndex].ImageIndex > -1)
            {
                Rectangle imgRect = customInterfaceTabControl.GetTabRect(selIndex);
                imgRect.X = imgRect.X + imgRect.Width - 14 - 14 - 4;
                imgRect.Width = 14;
                if (imgRect.Contains(e.Location))
                {
                    customInterfaceTabControl.TabPages[selIndex].ImageIndex = (int)CloseButtonStyle.HIGHLIGHTED;
                }
                else
                {
                    customInterfaceTabControl.TabPages[selIndex].ImageIndex = (int)CloseButtonStyle.SELECTED;
                }
            }
        }

        /// <summary>
        /// Restores the normal icon on the selected tab when the pointer leaves the tab control.
        /// </summary>
        private void customInterfaceTabControl_MouseLeave(object sender, System.EventArgs e)
        {
            int selIndex = this.customInterfaceTabControl.SelectedIndex;
            if (this.customInterfaceTabControl.TabPages[selIndex].ImageIndex > -1)
            {
                this.customInterfaceTabControl.TabPages[selIndex].ImageIndex = (int)CloseButtonStyle.SELECTED;
            }
        }

        /// <summary>
        /// Clicking the close area of the selected table tab removes that page unless it is the
        /// last one. The page is dropped from pageList at selIndex-1 so the list stays aligned with
        /// the tabs, and the remaining tabs are renumbered.
        /// </summary>
        private void customInterfaceTabControl_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int selIndex = customInterfaceTabControl.SelectedIndex;
            if (customInterfaceTabControl.TabPages[selIndex].ImageIndex > -1)
            {
                Rectangle imgRect = customInterfaceTabControl.GetTabRect(selIndex);
                imgRect.X = imgRect.X + imgRect.Width - 14 - 14 - 4;
                imgRect.Width = 14;
                if (imgRect.Contains(e.Location))
                {
                    // At least one table page always remains.
                    if (this._tablePages > 1)
                    {
                        _tablePages--;
                        customInterfaceTabControl.Controls.Remove(customInterfaceTabControl.TabPages[selIndex]);
                        pageList.RemoveAt(selIndex - 1);
                        UpdateTableTabNames();
                    }
                }
            }
        }

        private void customInterfaceTabControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// Adds an Inputs group and an Outputs group to page 0 for each available resource device,
        /// placed right after ResourceIOTable in device order, and registers matching file section
        /// names. With ResourceIOTable at index 10, the first device takes indexes 11 and 12 and
        /// the second takes 13 and 14.
        /// </summary>
        private void frmCustomInterface_Shown(object sender, System.EventArgs e)
        {
            TreeNode newNode;
            int deviceID = 0;
            string inputDeviceName, outputDeviceName;
            int insertNodeIdx = page0Tree.Nodes["ResourceIOTable"].Index;
            int insertIndex = insertNodeIdx + 1;

            foreach (AvailableResourceDeviceInfo device in frmTallySystem.availableResourceDevices.AvailabilityList)
            {
                deviceID++;
                // Node Names are numbered per device from 1, for example "device1Inputs" and
                // "device1Outputs", and they become group names in tableNodeKeywordPairs.
                inputDeviceName = "device" + deviceID.ToString() + "Inputs";
                newNode = page0Tree.Nodes.Insert(insertIndex, inputDeviceName, device.AvailableDeviceName + " - Inputs");
                newNode.NodeFont = new Font("Microsoft Sans Serif", (float)8, FontStyle.Bold);
                newNode.Checked = true;
                resourceDeviceList.Add(newNode);

                outputDeviceName = "device" + deviceID.ToString() + "Outputs";
                // The Outputs node goes one slot after the Inputs node, and insertIndex then moves
                // past both, so later devices follow earlier ones.
                newNode = page0Tree.Nodes.Insert(insertIndex+1, outputDeviceName, device.AvailableDeviceName + " - Outputs");
                newNode.NodeFont = new Font("Microsoft Sans Serif", (float)8, FontStyle.Bold);
                newNode.Checked = true;
                resourceDeviceList.Add(newNode);

                // Grows tableNodeKeywordPairs by two per device by copying into a longer array.
                // The new sections are named "resource input items - device " plus the device
                // name, with a matching output name. These groups have no entries in
                // tableColumnTree, so saving gives them only the flag lines and an empty
                // hide_columns.
                NodeKeywordPair[] newPairs = new NodeKeywordPair[tableNodeKeywordPairs.Length+2];
                tableNodeKeywordPairs.CopyTo(newPairs, 0);
                newPairs[newPairs.Length-2] = new NodeKeywordPair("resource input items - device " + device.AvailableDeviceName, inputDeviceName);
                newPairs[newPairs.Length-1] = new NodeKeywordPair("resource output items - device " + device.AvailableDeviceName, outputDeviceName);
                tableNodeKeywordPairs = newPairs;

                insertIndex+=2;
            }
        }

        /// <summary>
        /// KeyPreview is on, so Escape closes the dialog from any focused control, without the save
        /// prompt that OK offers.
        /// </summary>
        private void frmCustomInterface_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        /// <summary>
        /// Enabled only after a successful save or load, so file holds a path here. Answering Yes
        /// stores that path as the startup interface, and the labels are refreshed either way.
        /// </summary>
        private void useCustomInterfaceButton_Click(object sender, System.EventArgs e)
        {
            DialogResult res = MessageBox.Show("Use this custom interface the next time the application is started?", "Use Custom Interface", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res == DialogResult.Yes)
                Config.CustomInterfaceFile = this.file;
            UpdateFileName();
        }

        /// <summary>
        /// Clears the startup setting; the file currently loaded in the dialog is unaffected.
        /// </summary>
        private void clearCustomInterfaceButton_Click(object sender, System.EventArgs e)
        {
            Config.CustomInterfaceFile = "";
            UpdateFileName();
        }
        
        /// <summary>
        /// Disposing the component container also disposes imageList1, which was created with that
        /// container.
        /// </summary>
        protected override void Dispose( bool disposing )
		{  
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("New");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Open");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Open Backup On TSI");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Open Downloaded Backup File");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Merge");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Merge As Read-Only");
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Merge Libraries");
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Import");
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Save");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("Save As");
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Connect to TSI System(s)");
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("Update TSI Configuration");
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("Update Selected TSI Configuration");
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("Validate Configuration");
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("Properties");
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("Most Recently Used Files");
            System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode("Exit");
            System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("File", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5,
            treeNode6,
            treeNode7,
            treeNode8,
            treeNode9,
            treeNode10,
            treeNode11,
            treeNode12,
            treeNode13,
            treeNode14,
            treeNode15,
            treeNode16,
            treeNode17});
            System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode("Cell");
            System.Windows.Forms.TreeNode treeNode20 = new System.Windows.Forms.TreeNode("Copy");
            System.Windows.Forms.TreeNode treeNode21 = new System.Windows.Forms.TreeNode("Paste");
            System.Windows.Forms.TreeNode treeNode22 = new System.Windows.Forms.TreeNode("Remove Row");
            System.Windows.Forms.TreeNode treeNode23 = new System.Windows.Forms.TreeNode("Remove Column");
            System.Windows.Forms.TreeNode treeNode24 = new System.Windows.Forms.TreeNode("Select All");
            System.Windows.Forms.TreeNode treeNode25 = new System.Windows.Forms.TreeNode("Edit", new System.Windows.Forms.TreeNode[] {
            treeNode19,
            treeNode20,
            treeNode21,
            treeNode22,
            treeNode23,
            treeNode24});
            System.Windows.Forms.TreeNode treeNode26 = new System.Windows.Forms.TreeNode("Row");
            System.Windows.Forms.TreeNode treeNode27 = new System.Windows.Forms.TreeNode("Column");
            System.Windows.Forms.TreeNode treeNode28 = new System.Windows.Forms.TreeNode("Replicated Row");
            System.Windows.Forms.TreeNode treeNode29 = new System.Windows.Forms.TreeNode("Replicated Rows (n) Times");
            System.Windows.Forms.TreeNode treeNode30 = new System.Windows.Forms.TreeNode("Use Command Window");
            System.Windows.Forms.TreeNode treeNode31 = new System.Windows.Forms.TreeNode("Insert", new System.Windows.Forms.TreeNode[] {
            treeNode26,
            treeNode27,
            treeNode28,
            treeNode29,
            treeNode30});
            System.Windows.Forms.TreeNode treeNode32 = new System.Windows.Forms.TreeNode("Navigate to Left Control");
            System.Windows.Forms.TreeNode treeNode33 = new System.Windows.Forms.TreeNode("Navigate to Right Control");
            System.Windows.Forms.TreeNode treeNode34 = new System.Windows.Forms.TreeNode("Navigate to Upper Control");
            System.Windows.Forms.TreeNode treeNode35 = new System.Windows.Forms.TreeNode("Navigate to Lower Control");
            System.Windows.Forms.TreeNode treeNode36 = new System.Windows.Forms.TreeNode("View", new System.Windows.Forms.TreeNode[] {
            treeNode32,
            treeNode33,
            treeNode34,
            treeNode35});
            System.Windows.Forms.TreeNode treeNode37 = new System.Windows.Forms.TreeNode("UMD Direct Entry");
            System.Windows.Forms.TreeNode treeNode38 = new System.Windows.Forms.TreeNode("Clear TSI Backup Directory");
            System.Windows.Forms.TreeNode treeNode39 = new System.Windows.Forms.TreeNode("Backup Session to TSI");
            System.Windows.Forms.TreeNode treeNode40 = new System.Windows.Forms.TreeNode("Tools", new System.Windows.Forms.TreeNode[] {
            treeNode37,
            treeNode38,
            treeNode39});
            System.Windows.Forms.TreeNode treeNode41 = new System.Windows.Forms.TreeNode("Customize Interface");
            System.Windows.Forms.TreeNode treeNode42 = new System.Windows.Forms.TreeNode("Configuration");
            System.Windows.Forms.TreeNode treeNode43 = new System.Windows.Forms.TreeNode("Management", new System.Windows.Forms.TreeNode[] {
            treeNode41,
            treeNode42});
            System.Windows.Forms.TreeNode treeNode44 = new System.Windows.Forms.TreeNode("Tally System Console 2 Help");
            System.Windows.Forms.TreeNode treeNode45 = new System.Windows.Forms.TreeNode("Wizards");
            System.Windows.Forms.TreeNode treeNode46 = new System.Windows.Forms.TreeNode("TSI License Activation");
            System.Windows.Forms.TreeNode treeNode47 = new System.Windows.Forms.TreeNode("Help", new System.Windows.Forms.TreeNode[] {
            treeNode44,
            treeNode45,
            treeNode46});
            System.Windows.Forms.TreeNode treeNode48 = new System.Windows.Forms.TreeNode("Menu", new System.Windows.Forms.TreeNode[] {
            treeNode18,
            treeNode25,
            treeNode31,
            treeNode36,
            treeNode40,
            treeNode43,
            treeNode47});
            System.Windows.Forms.TreeNode treeNode49 = new System.Windows.Forms.TreeNode("Hardware");
            System.Windows.Forms.TreeNode treeNode50 = new System.Windows.Forms.TreeNode("UMDs");
            System.Windows.Forms.TreeNode treeNode51 = new System.Windows.Forms.TreeNode("GPIs");
            System.Windows.Forms.TreeNode treeNode52 = new System.Windows.Forms.TreeNode("I/O and Signals");
            System.Windows.Forms.TreeNode treeNode53 = new System.Windows.Forms.TreeNode("Plant Layout");
            System.Windows.Forms.TreeNode treeNode54 = new System.Windows.Forms.TreeNode("Tally Logic");
            System.Windows.Forms.TreeNode treeNode55 = new System.Windows.Forms.TreeNode("Tabbed Pages", new System.Windows.Forms.TreeNode[] {
            treeNode49,
            treeNode50,
            treeNode51,
            treeNode52,
            treeNode53,
            treeNode54});
            System.Windows.Forms.TreeNode treeNode56 = new System.Windows.Forms.TreeNode("Active");
            System.Windows.Forms.TreeNode treeNode57 = new System.Windows.Forms.TreeNode("Backup Config");
            System.Windows.Forms.TreeNode treeNode58 = new System.Windows.Forms.TreeNode("Name");
            System.Windows.Forms.TreeNode treeNode59 = new System.Windows.Forms.TreeNode("Interface #");
            System.Windows.Forms.TreeNode treeNode60 = new System.Windows.Forms.TreeNode("IP Address");
            System.Windows.Forms.TreeNode treeNode61 = new System.Windows.Forms.TreeNode("Network Name");
            System.Windows.Forms.TreeNode treeNode62 = new System.Windows.Forms.TreeNode("Tally System Interface Units", new System.Windows.Forms.TreeNode[] {
            treeNode56,
            treeNode57,
            treeNode58,
            treeNode59,
            treeNode60,
            treeNode61});
            System.Windows.Forms.TreeNode treeNode63 = new System.Windows.Forms.TreeNode("Device Name");
            System.Windows.Forms.TreeNode treeNode64 = new System.Windows.Forms.TreeNode("TSI Tally Controller Unit");
            System.Windows.Forms.TreeNode treeNode65 = new System.Windows.Forms.TreeNode("Type");
            System.Windows.Forms.TreeNode treeNode66 = new System.Windows.Forms.TreeNode("Level");
            System.Windows.Forms.TreeNode treeNode67 = new System.Windows.Forms.TreeNode("Protocol");
            System.Windows.Forms.TreeNode treeNode68 = new System.Windows.Forms.TreeNode("Port Name");
            System.Windows.Forms.TreeNode treeNode69 = new System.Windows.Forms.TreeNode("UMD Group Name (VIP)");
            System.Windows.Forms.TreeNode treeNode70 = new System.Windows.Forms.TreeNode("Address Block");
            System.Windows.Forms.TreeNode treeNode71 = new System.Windows.Forms.TreeNode("IP Address");
            System.Windows.Forms.TreeNode treeNode72 = new System.Windows.Forms.TreeNode("{ Port Configuration Panel }");
            System.Windows.Forms.TreeNode treeNode73 = new System.Windows.Forms.TreeNode("Comm Port Setup", new System.Windows.Forms.TreeNode[] {
            treeNode63,
            treeNode64,
            treeNode65,
            treeNode66,
            treeNode67,
            treeNode68,
            treeNode69,
            treeNode70,
            treeNode71,
            treeNode72});
            System.Windows.Forms.TreeNode treeNode74 = new System.Windows.Forms.TreeNode("Display Name");
            System.Windows.Forms.TreeNode treeNode75 = new System.Windows.Forms.TreeNode("Device Port");
            System.Windows.Forms.TreeNode treeNode76 = new System.Windows.Forms.TreeNode("ID/Serial #");
            System.Windows.Forms.TreeNode treeNode77 = new System.Windows.Forms.TreeNode("Section #");
            System.Windows.Forms.TreeNode treeNode78 = new System.Windows.Forms.TreeNode("Tally Area");
            System.Windows.Forms.TreeNode treeNode79 = new System.Windows.Forms.TreeNode("Monitoring Style");
            System.Windows.Forms.TreeNode treeNode80 = new System.Windows.Forms.TreeNode("Monitoring Description");
            System.Windows.Forms.TreeNode treeNode81 = new System.Windows.Forms.TreeNode("Text Override");
            System.Windows.Forms.TreeNode treeNode82 = new System.Windows.Forms.TreeNode("Live Display");
            System.Windows.Forms.TreeNode treeNode83 = new System.Windows.Forms.TreeNode("Raw Control");
            System.Windows.Forms.TreeNode treeNode84 = new System.Windows.Forms.TreeNode("Raw Expression");
            System.Windows.Forms.TreeNode treeNode85 = new System.Windows.Forms.TreeNode("Display Units", new System.Windows.Forms.TreeNode[] {
            treeNode74,
            treeNode75,
            treeNode76,
            treeNode77,
            treeNode78,
            treeNode79,
            treeNode80,
            treeNode81,
            treeNode82,
            treeNode83,
            treeNode84});
            System.Windows.Forms.TreeNode treeNode86 = new System.Windows.Forms.TreeNode("Device Name");
            System.Windows.Forms.TreeNode treeNode87 = new System.Windows.Forms.TreeNode("Device Port");
            System.Windows.Forms.TreeNode treeNode88 = new System.Windows.Forms.TreeNode("Type");
            System.Windows.Forms.TreeNode treeNode89 = new System.Windows.Forms.TreeNode("IP Address");
            System.Windows.Forms.TreeNode treeNode90 = new System.Windows.Forms.TreeNode("Serial #");
            System.Windows.Forms.TreeNode treeNode91 = new System.Windows.Forms.TreeNode("Size");
            System.Windows.Forms.TreeNode treeNode92 = new System.Windows.Forms.TreeNode("Address");
            System.Windows.Forms.TreeNode treeNode93 = new System.Windows.Forms.TreeNode("Parallel Interface Devices", new System.Windows.Forms.TreeNode[] {
            treeNode86,
            treeNode87,
            treeNode88,
            treeNode89,
            treeNode90,
            treeNode91,
            treeNode92});
            System.Windows.Forms.TreeNode treeNode94 = new System.Windows.Forms.TreeNode("GPI and RCP Inputs");
            System.Windows.Forms.TreeNode treeNode95 = new System.Windows.Forms.TreeNode("Send Virtual GPI Output");
            System.Windows.Forms.TreeNode treeNode96 = new System.Windows.Forms.TreeNode("Name");
            System.Windows.Forms.TreeNode treeNode97 = new System.Windows.Forms.TreeNode("Address");
            System.Windows.Forms.TreeNode treeNode98 = new System.Windows.Forms.TreeNode("Size");
            System.Windows.Forms.TreeNode treeNode99 = new System.Windows.Forms.TreeNode("Monitoring Style");
            System.Windows.Forms.TreeNode treeNode100 = new System.Windows.Forms.TreeNode("Monitoring Description");
            System.Windows.Forms.TreeNode treeNode101 = new System.Windows.Forms.TreeNode("Tally Area");
            System.Windows.Forms.TreeNode treeNode102 = new System.Windows.Forms.TreeNode("Live Display");
            System.Windows.Forms.TreeNode treeNode103 = new System.Windows.Forms.TreeNode("Raw Control");
            System.Windows.Forms.TreeNode treeNode104 = new System.Windows.Forms.TreeNode("Raw Expression");
            System.Windows.Forms.TreeNode treeNode105 = new System.Windows.Forms.TreeNode("Color");
            System.Windows.Forms.TreeNode treeNode106 = new System.Windows.Forms.TreeNode("GPI and RCP LED Outputs", new System.Windows.Forms.TreeNode[] {
            treeNode95,
            treeNode96,
            treeNode97,
            treeNode98,
            treeNode99,
            treeNode100,
            treeNode101,
            treeNode102,
            treeNode103,
            treeNode104,
            treeNode105});
            System.Windows.Forms.TreeNode treeNode107 = new System.Windows.Forms.TreeNode("Name");
            System.Windows.Forms.TreeNode treeNode108 = new System.Windows.Forms.TreeNode("Origin Device");
            System.Windows.Forms.TreeNode treeNode109 = new System.Windows.Forms.TreeNode("Origin IO");
            System.Windows.Forms.TreeNode treeNode110 = new System.Windows.Forms.TreeNode("{ Signal Input Columns }");
            System.Windows.Forms.TreeNode treeNode111 = new System.Windows.Forms.TreeNode("Signal Paths", new System.Windows.Forms.TreeNode[] {
            treeNode107,
            treeNode108,
            treeNode109,
            treeNode110});
            System.Windows.Forms.TreeNode treeNode112 = new System.Windows.Forms.TreeNode("Name");
            System.Windows.Forms.TreeNode treeNode113 = new System.Windows.Forms.TreeNode("Short Name");
            System.Windows.Forms.TreeNode treeNode114 = new System.Windows.Forms.TreeNode("Long Name");
            System.Windows.Forms.TreeNode treeNode115 = new System.Windows.Forms.TreeNode("Style A");
            System.Windows.Forms.TreeNode treeNode116 = new System.Windows.Forms.TreeNode("Style B");
            System.Windows.Forms.TreeNode treeNode117 = new System.Windows.Forms.TreeNode("Redirect");
            System.Windows.Forms.TreeNode treeNode118 = new System.Windows.Forms.TreeNode("Priority");
            System.Windows.Forms.TreeNode treeNode119 = new System.Windows.Forms.TreeNode("{ Source Input Columns }");
            System.Windows.Forms.TreeNode treeNode120 = new System.Windows.Forms.TreeNode("Sources", new System.Windows.Forms.TreeNode[] {
            treeNode112,
            treeNode113,
            treeNode114,
            treeNode115,
            treeNode116,
            treeNode117,
            treeNode118,
            treeNode119});
            System.Windows.Forms.TreeNode treeNode121 = new System.Windows.Forms.TreeNode("Alias");
            System.Windows.Forms.TreeNode treeNode122 = new System.Windows.Forms.TreeNode("Input Device");
            System.Windows.Forms.TreeNode treeNode123 = new System.Windows.Forms.TreeNode("Input Device IO");
            System.Windows.Forms.TreeNode treeNode124 = new System.Windows.Forms.TreeNode("Input Definitions", new System.Windows.Forms.TreeNode[] {
            treeNode121,
            treeNode122,
            treeNode123});
            System.Windows.Forms.TreeNode treeNode125 = new System.Windows.Forms.TreeNode("Name");
            System.Windows.Forms.TreeNode treeNode126 = new System.Windows.Forms.TreeNode("Output Device");
            System.Windows.Forms.TreeNode treeNode127 = new System.Windows.Forms.TreeNode("Output Device IO");
            System.Windows.Forms.TreeNode treeNode128 = new System.Windows.Forms.TreeNode("Control Style");
            System.Windows.Forms.TreeNode treeNode129 = new System.Windows.Forms.TreeNode("Control Style Description");
            System.Windows.Forms.TreeNode treeNode130 = new System.Windows.Forms.TreeNode("Raw Control");
            System.Windows.Forms.TreeNode treeNode131 = new System.Windows.Forms.TreeNode("Raw Expression");
            System.Windows.Forms.TreeNode treeNode132 = new System.Windows.Forms.TreeNode("Destination Definitions", new System.Windows.Forms.TreeNode[] {
            treeNode125,
            treeNode126,
            treeNode127,
            treeNode128,
            treeNode129,
            treeNode130,
            treeNode131});
            System.Windows.Forms.TreeNode treeNode133 = new System.Windows.Forms.TreeNode("I/O Name");
            System.Windows.Forms.TreeNode treeNode134 = new System.Windows.Forms.TreeNode("Short Name");
            System.Windows.Forms.TreeNode treeNode135 = new System.Windows.Forms.TreeNode("Long Name");
            System.Windows.Forms.TreeNode treeNode136 = new System.Windows.Forms.TreeNode("Style A");
            System.Windows.Forms.TreeNode treeNode137 = new System.Windows.Forms.TreeNode("Style B");
            System.Windows.Forms.TreeNode treeNode138 = new System.Windows.Forms.TreeNode("Input Type");
            System.Windows.Forms.TreeNode treeNode139 = new System.Windows.Forms.TreeNode("Redirect");
            System.Windows.Forms.TreeNode treeNode140 = new System.Windows.Forms.TreeNode("Priority");
            System.Windows.Forms.TreeNode treeNode141 = new System.Windows.Forms.TreeNode("Router/Switcher IO Names", new System.Windows.Forms.TreeNode[] {
            treeNode133,
            treeNode134,
            treeNode135,
            treeNode136,
            treeNode137,
            treeNode138,
            treeNode139,
            treeNode140});
            System.Windows.Forms.TreeNode treeNode142 = new System.Windows.Forms.TreeNode("Tally Areas");
            System.Windows.Forms.TreeNode treeNode143 = new System.Windows.Forms.TreeNode("Name");
            System.Windows.Forms.TreeNode treeNode144 = new System.Windows.Forms.TreeNode("Status");
            System.Windows.Forms.TreeNode treeNode145 = new System.Windows.Forms.TreeNode("Monitor Walls/RCP Layout Info", new System.Windows.Forms.TreeNode[] {
            treeNode143,
            treeNode144});
            System.Windows.Forms.TreeNode treeNode146 = new System.Windows.Forms.TreeNode("[Layouts] Monitor Wall");
            System.Windows.Forms.TreeNode treeNode147 = new System.Windows.Forms.TreeNode("[Layouts] Remote Control Panels");
            System.Windows.Forms.TreeNode treeNode148 = new System.Windows.Forms.TreeNode("Name");
            System.Windows.Forms.TreeNode treeNode149 = new System.Windows.Forms.TreeNode("Monitoring Style");
            System.Windows.Forms.TreeNode treeNode150 = new System.Windows.Forms.TreeNode("Assigned Macros");
            System.Windows.Forms.TreeNode treeNode151 = new System.Windows.Forms.TreeNode("Comments");
            System.Windows.Forms.TreeNode treeNode152 = new System.Windows.Forms.TreeNode("RCP Button Groups", new System.Windows.Forms.TreeNode[] {
            treeNode148,
            treeNode149,
            treeNode150,
            treeNode151});
            System.Windows.Forms.TreeNode treeNode153 = new System.Windows.Forms.TreeNode("Name");
            System.Windows.Forms.TreeNode treeNode154 = new System.Windows.Forms.TreeNode("Value");
            System.Windows.Forms.TreeNode treeNode155 = new System.Windows.Forms.TreeNode("Comment");
            System.Windows.Forms.TreeNode treeNode156 = new System.Windows.Forms.TreeNode("RCP Button Group Properties", new System.Windows.Forms.TreeNode[] {
            treeNode153,
            treeNode154,
            treeNode155});
            System.Windows.Forms.TreeNode treeNode157 = new System.Windows.Forms.TreeNode("[Layouts] Tally Maps");
            System.Windows.Forms.TreeNode treeNode158 = new System.Windows.Forms.TreeNode("Input Name");
            System.Windows.Forms.TreeNode treeNode159 = new System.Windows.Forms.TreeNode("Control Style");
            System.Windows.Forms.TreeNode treeNode160 = new System.Windows.Forms.TreeNode("Description");
            System.Windows.Forms.TreeNode treeNode161 = new System.Windows.Forms.TreeNode("Assigned Output Device Type");
            System.Windows.Forms.TreeNode treeNode162 = new System.Windows.Forms.TreeNode("Raw Control");
            System.Windows.Forms.TreeNode treeNode163 = new System.Windows.Forms.TreeNode("Raw Expression");
            System.Windows.Forms.TreeNode treeNode164 = new System.Windows.Forms.TreeNode("Tally Map Inputs", new System.Windows.Forms.TreeNode[] {
            treeNode158,
            treeNode159,
            treeNode160,
            treeNode161,
            treeNode162,
            treeNode163});
            System.Windows.Forms.TreeNode treeNode165 = new System.Windows.Forms.TreeNode("Style Name");
            System.Windows.Forms.TreeNode treeNode166 = new System.Windows.Forms.TreeNode("Style Type");
            System.Windows.Forms.TreeNode treeNode167 = new System.Windows.Forms.TreeNode("Default For");
            System.Windows.Forms.TreeNode treeNode168 = new System.Windows.Forms.TreeNode("Control Expression");
            System.Windows.Forms.TreeNode treeNode169 = new System.Windows.Forms.TreeNode("Tally Mapper Control Expression");
            System.Windows.Forms.TreeNode treeNode170 = new System.Windows.Forms.TreeNode("Description");
            System.Windows.Forms.TreeNode treeNode171 = new System.Windows.Forms.TreeNode("Comment");
            System.Windows.Forms.TreeNode treeNode172 = new System.Windows.Forms.TreeNode("UMD Control Expressions", new System.Windows.Forms.TreeNode[] {
            treeNode165,
            treeNode166,
            treeNode167,
            treeNode168,
            treeNode169,
            treeNode170,
            treeNode171});
            System.Windows.Forms.TreeNode treeNode173 = new System.Windows.Forms.TreeNode("Style Name");
            System.Windows.Forms.TreeNode treeNode174 = new System.Windows.Forms.TreeNode("Style Type");
            System.Windows.Forms.TreeNode treeNode175 = new System.Windows.Forms.TreeNode("Default For");
            System.Windows.Forms.TreeNode treeNode176 = new System.Windows.Forms.TreeNode("Control Expression");
            System.Windows.Forms.TreeNode treeNode177 = new System.Windows.Forms.TreeNode("Tally Mapper Control Expression");
            System.Windows.Forms.TreeNode treeNode178 = new System.Windows.Forms.TreeNode("Description");
            System.Windows.Forms.TreeNode treeNode179 = new System.Windows.Forms.TreeNode("Tally Mapper Input Label");
            System.Windows.Forms.TreeNode treeNode180 = new System.Windows.Forms.TreeNode("Comment");
            System.Windows.Forms.TreeNode treeNode181 = new System.Windows.Forms.TreeNode("GPI Control Expressions", new System.Windows.Forms.TreeNode[] {
            treeNode173,
            treeNode174,
            treeNode175,
            treeNode176,
            treeNode177,
            treeNode178,
            treeNode179,
            treeNode180});
            System.Windows.Forms.TreeNode treeNode182 = new System.Windows.Forms.TreeNode("Style Name");
            System.Windows.Forms.TreeNode treeNode183 = new System.Windows.Forms.TreeNode("Default For");
            System.Windows.Forms.TreeNode treeNode184 = new System.Windows.Forms.TreeNode("Style Type");
            System.Windows.Forms.TreeNode treeNode185 = new System.Windows.Forms.TreeNode("Control Expression");
            System.Windows.Forms.TreeNode treeNode186 = new System.Windows.Forms.TreeNode("Tally Mapper Control Expression");
            System.Windows.Forms.TreeNode treeNode187 = new System.Windows.Forms.TreeNode("Description");
            System.Windows.Forms.TreeNode treeNode188 = new System.Windows.Forms.TreeNode("Tally Mapper Input Label");
            System.Windows.Forms.TreeNode treeNode189 = new System.Windows.Forms.TreeNode("RCP Button Label");
            System.Windows.Forms.TreeNode treeNode190 = new System.Windows.Forms.TreeNode("Comment");
            System.Windows.Forms.TreeNode treeNode191 = new System.Windows.Forms.TreeNode("LED Control Expressions", new System.Windows.Forms.TreeNode[] {
            treeNode182,
            treeNode183,
            treeNode184,
            treeNode185,
            treeNode186,
            treeNode187,
            treeNode188,
            treeNode189,
            treeNode190});
            System.Windows.Forms.TreeNode treeNode192 = new System.Windows.Forms.TreeNode("Style Name");
            System.Windows.Forms.TreeNode treeNode193 = new System.Windows.Forms.TreeNode("Control Expression");
            System.Windows.Forms.TreeNode treeNode194 = new System.Windows.Forms.TreeNode("Tally Mapper Control Expression");
            System.Windows.Forms.TreeNode treeNode195 = new System.Windows.Forms.TreeNode("Description");
            System.Windows.Forms.TreeNode treeNode196 = new System.Windows.Forms.TreeNode("Comment");
            System.Windows.Forms.TreeNode treeNode197 = new System.Windows.Forms.TreeNode("Crosspoint Control Expressions", new System.Windows.Forms.TreeNode[] {
            treeNode192,
            treeNode193,
            treeNode194,
            treeNode195,
            treeNode196});
            System.Windows.Forms.TreeNode treeNode198 = new System.Windows.Forms.TreeNode("Name");
            System.Windows.Forms.TreeNode treeNode199 = new System.Windows.Forms.TreeNode("Control Expression");
            System.Windows.Forms.TreeNode treeNode200 = new System.Windows.Forms.TreeNode("Comment");
            System.Windows.Forms.TreeNode treeNode201 = new System.Windows.Forms.TreeNode("Subroutines", new System.Windows.Forms.TreeNode[] {
            treeNode198,
            treeNode199,
            treeNode200});
            this.OKCustomInterfaceButton = new System.Windows.Forms.Button();
            this.AddNewTablePageButton = new System.Windows.Forms.Button();
            this.openCustomInterfaceButton = new System.Windows.Forms.Button();
            this.saveCustomInterfaceButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.interfaceOnStartup = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.clearCustomInterfaceButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.startupLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.useCustomInterfaceButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.newCustomInterfaceButton = new System.Windows.Forms.Button();
            this.AllVisibleButton = new System.Windows.Forms.Button();
            this.AllHiddenButton = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.notesLabel = new System.Windows.Forms.Label();
            this.fileLabel = new System.Windows.Forms.Label();
            this.customInterfaceTabControl = new CSharpCustomTabControl.CustomTabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.menuInterfaceTree = new System.Windows.Forms.TreeView();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.page0Tree = new System.Windows.Forms.TreeView();
            this.groupBox1.SuspendLayout();
            this.customInterfaceTabControl.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.SuspendLayout();
            // 
            // OKCustomInterfaceButton
            // 
            this.OKCustomInterfaceButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.OKCustomInterfaceButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.OKCustomInterfaceButton.Location = new System.Drawing.Point(185, 564);
            this.OKCustomInterfaceButton.Name = "OKCustomInterfaceButton";
            this.OKCustomInterfaceButton.Size = new System.Drawing.Size(73, 22);
            this.OKCustomInterfaceButton.TabIndex = 4;
            this.OKCustomInterfaceButton.Text = "&OK";
            this.OKCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.OKCustomInterfaceButton.Click += new System.EventHandler(this.OKCustomInterfaceButton_Click);
            // 
            // AddNewTablePageButton
            // 
            this.AddNewTablePageButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddNewTablePageButton.Location = new System.Drawing.Point(174, 523);
            this.AddNewTablePageButton.Name = "AddNewTablePageButton";
            this.AddNewTablePageButton.Size = new System.Drawing.Size(128, 21);
            this.AddNewTablePageButton.TabIndex = 7;
            this.AddNewTablePageButton.Text = "&Add New Table Page";
            this.AddNewTablePageButton.UseVisualStyleBackColor = true;
            this.AddNewTablePageButton.Click += new System.EventHandler(this.AddNewTablePageButton_Click);
            // 
            // openCustomInterfaceButton
            // 
            this.openCustomInterfaceButton.Location = new System.Drawing.Point(7, 44);
            this.openCustomInterfaceButton.Name = "openCustomInterfaceButton";
            this.openCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.openCustomInterfaceButton.TabIndex = 8;
            this.openCustomInterfaceButton.Text = "O&pen";
            this.openCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.openCustomInterfaceButton.Click += new System.EventHandler(this.openCustomInterfaceButton_Click);
            // 
            // saveCustomInterfaceButton
            // 
            this.saveCustomInterfaceButton.Location = new System.Drawing.Point(7, 69);
            this.saveCustomInterfaceButton.Name = "saveCustomInterfaceButton";
            this.saveCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.saveCustomInterfaceButton.TabIndex = 9;
            this.saveCustomInterfaceButton.Text = "Save &As...";
            this.saveCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.saveCustomInterfaceButton.Click += new System.EventHandler(this.saveCustomInterfaceButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(84, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(139, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Open a custom interface file";
            // 
            // interfaceOnStartup
            // 
            this.interfaceOnStartup.AutoSize = true;
            this.interfaceOnStartup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.interfaceOnStartup.Location = new System.Drawing.Point(6, 123);
            this.interfaceOnStartup.Name = "interfaceOnStartup";
            this.interfaceOnStartup.Size = new System.Drawing.Size(32, 13);
            this.interfaceOnStartup.TabIndex = 11;
            this.interfaceOnStartup.Text = "label:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.clearCustomInterfaceButton);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.startupLabel);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.useCustomInterfaceButton);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.newCustomInterfaceButton);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.interfaceOnStartup);
            this.groupBox1.Controls.Add(this.openCustomInterfaceButton);
            this.groupBox1.Controls.Add(this.saveCustomInterfaceButton);
            this.groupBox1.Location = new System.Drawing.Point(18, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(408, 194);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Custom Interface File Management";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(84, 145);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(162, 13);
            this.label5.TabIndex = 21;
            this.label5.Text = "Clear custom interface on startup";
            // 
            // clearCustomInterfaceButton
            // 
            this.clearCustomInterfaceButton.Location = new System.Drawing.Point(7, 139);
            this.clearCustomInterfaceButton.Name = "clearCustomInterfaceButton";
            this.clearCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.clearCustomInterfaceButton.TabIndex = 20;
            this.clearCustomInterfaceButton.Text = "&Clear";
            this.clearCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.clearCustomInterfaceButton.Click += new System.EventHandler(this.clearCustomInterfaceButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(84, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "Save custom interface to a file";
            // 
            // startupLabel
            // 
            this.startupLabel.AutoSize = true;
            this.startupLabel.BackColor = System.Drawing.Color.Transparent;
            this.startupLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startupLabel.Location = new System.Drawing.Point(6, 110);
            this.startupLabel.Name = "startupLabel";
            this.startupLabel.Size = new System.Drawing.Size(169, 13);
            this.startupLabel.TabIndex = 18;
            this.startupLabel.Text = "Custom interface on startup:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(84, 170);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(248, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Use loaded interface file on next application startup";
            // 
            // useCustomInterfaceButton
            // 
            this.useCustomInterfaceButton.Enabled = false;
            this.useCustomInterfaceButton.Location = new System.Drawing.Point(7, 164);
            this.useCustomInterfaceButton.Name = "useCustomInterfaceButton";
            this.useCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.useCustomInterfaceButton.TabIndex = 14;
            this.useCustomInterfaceButton.Text = "&Use";
            this.useCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.useCustomInterfaceButton.Click += new System.EventHandler(this.useCustomInterfaceButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(84, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(142, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Create new custom interface";
            // 
            // newCustomInterfaceButton
            // 
            this.newCustomInterfaceButton.Location = new System.Drawing.Point(7, 19);
            this.newCustomInterfaceButton.Name = "newCustomInterfaceButton";
            this.newCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.newCustomInterfaceButton.TabIndex = 12;
            this.newCustomInterfaceButton.Text = "&New";
            this.newCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.newCustomInterfaceButton.Click += new System.EventHandler(this.newCustomInterfaceButton_Click);
            // 
            // AllVisibleButton
            // 
            this.AllVisibleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AllVisibleButton.Location = new System.Drawing.Point(18, 523);
            this.AllVisibleButton.Name = "AllVisibleButton";
            this.AllVisibleButton.Size = new System.Drawing.Size(75, 21);
            this.AllVisibleButton.TabIndex = 13;
            this.AllVisibleButton.Text = "All &Visible";
            this.AllVisibleButton.UseVisualStyleBackColor = true;
            this.AllVisibleButton.Click += new System.EventHandler(this.AllVisibleButton_Click);
            // 
            // AllHiddenButton
            // 
            this.AllHiddenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AllHiddenButton.Location = new System.Drawing.Point(96, 523);
            this.AllHiddenButton.Name = "AllHiddenButton";
            this.AllHiddenButton.Size = new System.Drawing.Size(75, 21);
            this.AllHiddenButton.TabIndex = 14;
            this.AllHiddenButton.Text = "All &Hidden";
            this.AllHiddenButton.UseVisualStyleBackColor = true;
            this.AllHiddenButton.Click += new System.EventHandler(this.AllHiddenButton_Click);
            // 
            // imageList1
            // 
            this.imageList1.Images.AddRange(new System.Drawing.Image[] {
            new System.Drawing.Bitmap(16, 16),
            new System.Drawing.Bitmap(16, 16),
            new System.Drawing.Bitmap(16, 16)});
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "CloseIcon.bmp");
            this.imageList1.Images.SetKeyName(1, "CloseIcon-Inactive.bmp");
            this.imageList1.Images.SetKeyName(2, "CloseIcon-Selected.bmp");
            // 
            // notesLabel
            // 
            this.notesLabel.AutoSize = true;
            this.notesLabel.Location = new System.Drawing.Point(18, 240);
            this.notesLabel.Name = "notesLabel";
            this.notesLabel.Size = new System.Drawing.Size(349, 13);
            this.notesLabel.TabIndex = 16;
            this.notesLabel.Text = "Mark the menu items / tab pages that you want visible with a checkmark";
            // 
            // fileLabel
            // 
            this.fileLabel.AutoSize = true;
            this.fileLabel.BackColor = System.Drawing.Color.Transparent;
            this.fileLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fileLabel.Location = new System.Drawing.Point(18, 219);
            this.fileLabel.Name = "fileLabel";
            this.fileLabel.Size = new System.Drawing.Size(167, 13);
            this.fileLabel.TabIndex = 17;
            this.fileLabel.Text = "Current loaded inferface file:";
            // 
            // customInterfaceTabControl
            // 
            this.customInterfaceTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customInterfaceTabControl.Controls.Add(this.tabPage3);
            this.customInterfaceTabControl.Controls.Add(this.tabPage4);
            this.customInterfaceTabControl.ImageList = this.imageList1;
            this.customInterfaceTabControl.ItemSize = new System.Drawing.Size(0, 18);
            this.customInterfaceTabControl.Location = new System.Drawing.Point(14, 264);
            this.customInterfaceTabControl.Name = "customInterfaceTabControl";
            this.customInterfaceTabControl.Padding = new System.Drawing.Point(9, 0);
            this.customInterfaceTabControl.SelectedIndex = 0;
            this.customInterfaceTabControl.Size = new System.Drawing.Size(412, 257);
            this.customInterfaceTabControl.TabIndex = 15;
            this.customInterfaceTabControl.SelectedIndexChanged += new System.EventHandler(this.customInterfaceTabControl_SelectedIndexChanged);
            this.customInterfaceTabControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.customInterfaceTabControl_MouseClick);
            this.customInterfaceTabControl.MouseLeave += new System.EventHandler(this.customInterfaceTabControl_MouseLeave);
            this.customInterfaceTabControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.customInterfaceTabControl_MouseMove);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.menuInterfaceTree);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(404, 231);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "Menu / Interface";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // menuInterfaceTree
            // 
            this.menuInterfaceTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.menuInterfaceTree.CheckBoxes = true;
            this.menuInterfaceTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.menuInterfaceTree.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuInterfaceTree.Location = new System.Drawing.Point(3, 3);
            this.menuInterfaceTree.Margin = new System.Windows.Forms.Padding(0);
            this.menuInterfaceTree.Name = "menuInterfaceTree";
            treeNode1.Name = "NewMenu";
            treeNode1.Text = "New";
            treeNode2.Name = "OpenMenu";
            treeNode2.Text = "Open";
            treeNode3.Name = "OpenTSIBackupMenu";
            treeNode3.Text = "Open Backup On TSI";
            treeNode4.Name = "OpenLocalBackupMenu";
            treeNode4.Text = "Open Downloaded Backup File";
            treeNode5.Name = "MergeMenu";
            treeNode5.Text = "Merge";
            treeNode6.Name = "MergeReadOnlyMenu";
            treeNode6.Text = "Merge As Read-Only";
            treeNode7.Name = "MergeLibsMenu";
            treeNode7.Text = "Merge Libraries";
            treeNode8.Name = "ImportMenu";
            treeNode8.Text = "Import";
            treeNode9.Name = "SaveMenu";
            treeNode9.Text = "Save";
            treeNode10.Name = "SaveAsMenu";
            treeNode10.Text = "Save As";
            treeNode11.Name = "ConnectTSIMenu";
            treeNode11.Text = "Connect to TSI System(s)";
            treeNode12.Name = "UpdateTSIMenu";
            treeNode12.Text = "Update TSI Configuration";
            treeNode13.Name = "SelectedUpdateTSIMenu";
            treeNode13.Text = "Update Selected TSI Configuration";
            treeNode14.Name = "ValidateConfigMenu";
            treeNode14.Text = "Validate Configuration";
            treeNode15.Name = "PropertiesMenu";
            treeNode15.Text = "Properties";
            treeNode16.Name = "MRUMenu";
            treeNode16.Text = "Most Recently Used Files";
            treeNode17.Name = "ExitMenu";
            treeNode17.Text = "Exit";
            treeNode18.Name = "FileMenu";
            treeNode18.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode18.Text = "File";
            treeNode19.Name = "CurrentCellMenu";
            treeNode19.Text = "Cell";
            treeNode20.Name = "CopyMenu";
            treeNode20.Text = "Copy";
            treeNode21.Name = "PasteMenu";
            treeNode21.Text = "Paste";
            treeNode22.Name = "RemoveRowMenu";
            treeNode22.Text = "Remove Row";
            treeNode23.Name = "RemoveColumnMenu";
            treeNode23.Text = "Remove Column";
            treeNode24.Name = "SelectAllMenu";
            treeNode24.Text = "Select All";
            treeNode25.Name = "EditMenu";
            treeNode25.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode25.Text = "Edit";
            treeNode26.Name = "InsertRowMenu";
            treeNode26.Text = "Row";
            treeNode27.Name = "InsertColumnMenu";
            treeNode27.Text = "Column";
            treeNode28.Name = "ReplicatedRowMenu";
            treeNode28.Text = "Replicated Row";
            treeNode29.Name = "ReplicatedNRowsMenu";
            treeNode29.Text = "Replicated Rows (n) Times";
            treeNode30.Name = "CmdWindowMenu";
            treeNode30.Text = "Use Command Window";
            treeNode31.Name = "InsertMenu";
            treeNode31.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode31.Text = "Insert";
            treeNode32.Name = "NavLeftMenu";
            treeNode32.Text = "Navigate to Left Control";
            treeNode33.Name = "NavRightMenu";
            treeNode33.Text = "Navigate to Right Control";
            treeNode34.Name = "NavUpperMenu";
            treeNode34.Text = "Navigate to Upper Control";
            treeNode35.Name = "NavLowerMenu";
            treeNode35.Text = "Navigate to Lower Control";
            treeNode36.Name = "ViewMenu";
            treeNode36.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode36.Text = "View";
            treeNode37.Name = "UMDDirectEntryMenu";
            treeNode37.Text = "UMD Direct Entry";
            treeNode38.Name = "ClearTSIBackupDirectoryMenu";
            treeNode38.Text = "Clear TSI Backup Directory";
            treeNode39.Name = "BackupSessionMenu";
            treeNode39.Text = "Backup Session to TSI";
            treeNode40.Name = "ToolsMenu";
            treeNode40.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode40.Text = "Tools";
            treeNode41.Name = "CustomizeMenu";
            treeNode41.Text = "Customize Interface";
            treeNode42.Name = "ConfigMenu";
            treeNode42.Text = "Configuration";
            treeNode43.Name = "ManagementMenu";
            treeNode43.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode43.Text = "Management";
            treeNode44.Name = "Console2HelpMenu";
            treeNode44.Text = "Tally System Console 2 Help";
            treeNode45.Name = "WizardMenu";
            treeNode45.Text = "Wizards";
            treeNode46.Name = "LicenseActivationMenu";
            treeNode46.Text = "TSI License Activation";
            treeNode47.Name = "HelpMenu";
            treeNode47.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            treeNode47.Text = "Help";
            treeNode48.Name = "Menu";
            treeNode48.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode48.Text = "Menu";
            treeNode49.Name = "HardwareTab";
            treeNode49.Text = "Hardware";
            treeNode50.Name = "UMDTab";
            treeNode50.Text = "UMDs";
            treeNode51.Name = "GPITab";
            treeNode51.Text = "GPIs";
            treeNode52.Name = "SignalsTab";
            treeNode52.Text = "I/O and Signals";
            treeNode53.Name = "LayoutTab";
            treeNode53.Text = "Plant Layout";
            treeNode54.Name = "TallyLogicTab";
            treeNode54.Text = "Tally Logic";
            treeNode55.Name = "TabbedPages";
            treeNode55.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode55.Text = "Tabbed Pages";
            this.menuInterfaceTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode48,
            treeNode55});
            this.menuInterfaceTree.ShowPlusMinus = false;
            this.menuInterfaceTree.Size = new System.Drawing.Size(398, 225);
            this.menuInterfaceTree.TabIndex = 8;
            this.menuInterfaceTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.menuInterfaceTree_AfterCheck);
            this.menuInterfaceTree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.menuInterfaceTree_BeforeCollapse);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.page0Tree);
            this.tabPage4.ImageIndex = 1;
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(404, 231);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "Table Columns - Page 1";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // page0Tree
            // 
            this.page0Tree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.page0Tree.CheckBoxes = true;
            this.page0Tree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.page0Tree.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.page0Tree.Location = new System.Drawing.Point(3, 3);
            this.page0Tree.Name = "page0Tree";
            treeNode56.Name = "TSISystemColActive";
            treeNode56.Text = "Active";
            treeNode57.Name = "TSISystemColBackup";
            treeNode57.Text = "Backup Config";
            treeNode58.Name = "TSISystemColName";
            treeNode58.Text = "Name";
            treeNode59.Name = "TSISystemColInterfaceNum";
            treeNode59.Text = "Interface #";
            treeNode60.Name = "TSISystemColIPAddress";
            treeNode60.Text = "IP Address";
            treeNode61.Name = "TSISystemColNetworkName";
            treeNode61.Text = "Network Name";
            treeNode62.Name = "TSISystemTable";
            treeNode62.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode62.Text = "Tally System Interface Units";
            treeNode63.Name = "CommPortColName";
            treeNode63.Text = "Device Name";
            treeNode64.Name = "CommPortColTSI";
            treeNode64.Text = "TSI Tally Controller Unit";
            treeNode65.Name = "CommPortColType";
            treeNode65.Text = "Type";
            treeNode66.Name = "CommPortColLevel";
            treeNode66.Text = "Level";
            treeNode67.Name = "CommPortColProtocol";
            treeNode67.Text = "Protocol";
            treeNode68.Name = "CommPortColPortName";
            treeNode68.Text = "Port Name";
            treeNode69.Name = "CommPortColUMDGroupName";
            treeNode69.Text = "UMD Group Name (VIP)";
            treeNode70.Name = "CommPortColAddress";
            treeNode70.Text = "Address Block";
            treeNode71.Name = "CommPortColPrimaryIP";
            treeNode71.Text = "IP Address";
            treeNode72.Name = "CommPortConfigPanel";
            treeNode72.Text = "{ Port Configuration Panel }";
            treeNode73.Name = "CommPortTable";
            treeNode73.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode73.Text = "Comm Port Setup";
            treeNode74.Name = "DisplayColName";
            treeNode74.Text = "Display Name";
            treeNode75.Name = "DisplayColPort";
            treeNode75.Text = "Device Port";
            treeNode76.Name = "DisplayColSerial";
            treeNode76.Text = "ID/Serial #";
            treeNode77.Name = "DisplayColSection";
            treeNode77.Text = "Section #";
            treeNode78.Name = "DisplayColTallyArea";
            treeNode78.Text = "Tally Area";
            treeNode79.Name = "DisplayColMonitoringStyle";
            treeNode79.Text = "Monitoring Style";
            treeNode80.Name = "DisplayColMonitoringDesc";
            treeNode80.Text = "Monitoring Description";
            treeNode81.Name = "DisplayColTextOverride";
            treeNode81.Text = "Text Override";
            treeNode82.Name = "DisplayColLiveView";
            treeNode82.Text = "Live Display";
            treeNode83.Name = "DisplayColRawControl";
            treeNode83.Text = "Raw Control";
            treeNode84.Name = "DisplayColRawExpression";
            treeNode84.Text = "Raw Expression";
            treeNode85.Name = "DisplayUnitTable";
            treeNode85.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode85.Text = "Display Units";
            treeNode86.Name = "ParallelColName";
            treeNode86.Text = "Device Name";
            treeNode87.Name = "ParallelColPort";
            treeNode87.Text = "Device Port";
            treeNode88.Name = "ParallelColType";
            treeNode88.Text = "Type";
            treeNode89.Name = "ParallelColIPAddress";
            treeNode89.Text = "IP Address";
            treeNode90.Name = "ParallelColSerial";
            treeNode90.Text = "Serial #";
            treeNode91.Name = "ParallelColSize";
            treeNode91.Text = "Size";
            treeNode92.Name = "ParallelColAddress";
            treeNode92.Text = "Address";
            treeNode93.Name = "ParallelInterfaceTable";
            treeNode93.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode93.Text = "Parallel Interface Devices";
            treeNode94.Name = "GPIandRCPInputTable";
            treeNode94.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode94.Text = "GPI and RCP Inputs";
            treeNode95.Name = "GPIOutputColSendVirtual";
            treeNode95.Text = "Send Virtual GPI Output";
            treeNode96.Name = "GPIOutputColName";
            treeNode96.Text = "Name";
            treeNode97.Name = "GPIOutputColAddress";
            treeNode97.Text = "Address";
            treeNode98.Name = "GPIOutputColSize";
            treeNode98.Text = "Size";
            treeNode99.Name = "GPIOutputColMonitoringStyle";
            treeNode99.Text = "Monitoring Style";
            treeNode100.Name = "GPIOutputColMonitoringDesc";
            treeNode100.Text = "Monitoring Description";
            treeNode101.Name = "GPIOutputColTallyArea";
            treeNode101.Text = "Tally Area";
            treeNode102.Name = "GPIOutputColLiveDisp";
            treeNode102.Text = "Live Display";
            treeNode103.Name = "GPIOutputColRawControl";
            treeNode103.Text = "Raw Control";
            treeNode104.Name = "GPIOutputColRawExpression";
            treeNode104.Text = "Raw Expression";
            treeNode105.Name = "GPIOutputColColor";
            treeNode105.Text = "Color";
            treeNode106.Name = "GPIandRCPOutputTable";
            treeNode106.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode106.Text = "GPI and RCP LED Outputs";
            treeNode107.Name = "SignalColName";
            treeNode107.Text = "Name";
            treeNode108.Name = "SignalColOriginDevice";
            treeNode108.Text = "Origin Device";
            treeNode109.Name = "SignalColOriginIO";
            treeNode109.Text = "Origin IO";
            treeNode110.Name = "SignalColDynamic";
            treeNode110.Text = "{ Signal Input Columns }";
            treeNode111.Name = "InterconnectTable";
            treeNode111.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode111.Text = "Signal Paths";
            treeNode112.Name = "SourceColName";
            treeNode112.Text = "Name";
            treeNode113.Name = "SourceColShort";
            treeNode113.Text = "Short Name";
            treeNode114.Name = "SourceColLong";
            treeNode114.Text = "Long Name";
            treeNode115.Name = "SourceColStyleA";
            treeNode115.Text = "Style A";
            treeNode116.Name = "SourceColStyleB";
            treeNode116.Text = "Style B";
            treeNode117.Name = "SourceColRedirect";
            treeNode117.Text = "Redirect";
            treeNode118.Name = "SourceColPriority";
            treeNode118.Text = "Priority";
            treeNode119.Name = "SourceColDynamic";
            treeNode119.Text = "{ Source Input Columns }";
            treeNode120.Name = "SourceTable";
            treeNode120.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode120.Text = "Sources";
            treeNode121.Name = "InputDefColAlias";
            treeNode121.Text = "Alias";
            treeNode122.Name = "InputDefColDevice";
            treeNode122.Text = "Input Device";
            treeNode123.Name = "InputDefColDeviceIO";
            treeNode123.Text = "Input Device IO";
            treeNode124.Name = "InputDefinitionsTable";
            treeNode124.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode124.Text = "Input Definitions";
            treeNode125.Name = "DestColName";
            treeNode125.Text = "Name";
            treeNode126.Name = "DestColOutputDevice";
            treeNode126.Text = "Output Device";
            treeNode127.Name = "DestColOutputIO";
            treeNode127.Text = "Output Device IO";
            treeNode128.Name = "DestColStyle";
            treeNode128.Text = "Control Style";
            treeNode129.Name = "DestColStyleDesc";
            treeNode129.Text = "Control Style Description";
            treeNode130.Name = "DestColRawControl";
            treeNode130.Text = "Raw Control";
            treeNode131.Name = "DestColRawExpression";
            treeNode131.Text = "Raw Expression";
            treeNode132.Name = "DestinationTable";
            treeNode132.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode132.Text = "Destination Definitions";
            treeNode133.Name = "ResIOColName";
            treeNode133.Text = "I/O Name";
            treeNode134.Name = "ResIOColShort";
            treeNode134.Text = "Short Name";
            treeNode135.Name = "ResIOColLong";
            treeNode135.Text = "Long Name";
            treeNode136.Name = "ResIOColStyleA";
            treeNode136.Text = "Style A";
            treeNode137.Name = "ResIOColStyleB";
            treeNode137.Text = "Style B";
            treeNode138.Name = "ResIOColInputType";
            treeNode138.Text = "Input Type";
            treeNode139.Name = "ResIOColRedirect";
            treeNode139.Text = "Redirect";
            treeNode140.Name = "ResIOColPriority";
            treeNode140.Text = "Priority";
            treeNode141.Name = "ResourceIOTable";
            treeNode141.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode141.Text = "Router/Switcher IO Names";
            treeNode142.Name = "TallyAreasListTable";
            treeNode142.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode142.Text = "Tally Areas";
            treeNode143.Name = "MonitorWallColName";
            treeNode143.Text = "Name";
            treeNode144.Name = "MonitorWallColStatus";
            treeNode144.Text = "Status";
            treeNode145.Name = "LayoutTable";
            treeNode145.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode145.Text = "Monitor Walls/RCP Layout Info";
            treeNode146.Name = "MonitorWallLayouts";
            treeNode146.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode146.Text = "[Layouts] Monitor Wall";
            treeNode147.Name = "RCPLayouts";
            treeNode147.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode147.Text = "[Layouts] Remote Control Panels";
            treeNode148.Name = "RCPGroupColName";
            treeNode148.Text = "Name";
            treeNode149.Name = "RCPGroupColStyle";
            treeNode149.Text = "Monitoring Style";
            treeNode150.Name = "RCPGroupColAssigned";
            treeNode150.Text = "Assigned Macros";
            treeNode151.Name = "RCPGroupColComments";
            treeNode151.Text = "Comments";
            treeNode152.Name = "RCPButtonGroupTable";
            treeNode152.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode152.Text = "RCP Button Groups";
            treeNode153.Name = "MacroDefColName";
            treeNode153.Text = "Name";
            treeNode154.Name = "MacroDefColValue";
            treeNode154.Text = "Value";
            treeNode155.Name = "MacroDefColComment";
            treeNode155.Text = "Comment";
            treeNode156.Name = "RCPMacroTable";
            treeNode156.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode156.Text = "RCP Button Group Properties";
            treeNode157.Name = "TallyMapLayouts";
            treeNode157.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode157.Text = "[Layouts] Tally Maps";
            treeNode158.Name = "TallyMapInputsColName";
            treeNode158.Text = "Input Name";
            treeNode159.Name = "TallyMapInputsColStyle";
            treeNode159.Text = "Control Style";
            treeNode160.Name = "TallyMapInputsColDesc";
            treeNode160.Text = "Description";
            treeNode161.Name = "TallyMapInputsColOutDevType";
            treeNode161.Text = "Assigned Output Device Type";
            treeNode162.Name = "TallyMapInputsColRawControl";
            treeNode162.Text = "Raw Control";
            treeNode163.Name = "TallyMapInputsColRawExpression";
            treeNode163.Text = "Raw Expression";
            treeNode164.Name = "TallyMapInputsTable";
            treeNode164.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode164.Text = "Tally Map Inputs";
            treeNode165.Name = "UMDStatusExpName";
            treeNode165.Text = "Style Name";
            treeNode166.Name = "UMDStatusExpStyleType";
            treeNode166.Text = "Style Type";
            treeNode167.Name = "UMDStatusExpDefault";
            treeNode167.Text = "Default For";
            treeNode168.Name = "UMDStatusExpControlExp";
            treeNode168.Text = "Control Expression";
            treeNode169.Name = "UMDStatusExpTallyMapExp";
            treeNode169.Text = "Tally Mapper Control Expression";
            treeNode170.Name = "UMDStatusExpDesc";
            treeNode170.Text = "Description";
            treeNode171.Name = "UMDStatusExpComment";
            treeNode171.Text = "Comment";
            treeNode172.Name = "UMDStatusExpressionTable";
            treeNode172.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode172.Text = "UMD Control Expressions";
            treeNode173.Name = "GPIStatusExpName";
            treeNode173.Text = "Style Name";
            treeNode174.Name = "GPIStatusExpStyleType";
            treeNode174.Text = "Style Type";
            treeNode175.Name = "GPIStatusExpDefault";
            treeNode175.Text = "Default For";
            treeNode176.Name = "GPIStatusExpControlExp";
            treeNode176.Text = "Control Expression";
            treeNode177.Name = "GPIStatusExpTallyMapExp";
            treeNode177.Text = "Tally Mapper Control Expression";
            treeNode178.Name = "GPIStatusExpDesc";
            treeNode178.Text = "Description";
            treeNode179.Name = "GPIStatusExpTallyMapInputLbl";
            treeNode179.Text = "Tally Mapper Input Label";
            treeNode180.Name = "GPIStatusExpComment";
            treeNode180.Text = "Comment";
            treeNode181.Name = "GPIStatusExpressionTable";
            treeNode181.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode181.Text = "GPI Control Expressions";
            treeNode182.Name = "RCPStatusExpName";
            treeNode182.Text = "Style Name";
            treeNode183.Name = "RCPStatusExpDefault";
            treeNode183.Text = "Default For";
            treeNode184.Name = "RCPStatusExpStyleType";
            treeNode184.Text = "Style Type";
            treeNode185.Name = "RCPStatusExpControlExp";
            treeNode185.Text = "Control Expression";
            treeNode186.Name = "RCPStatusExpTallyMapExp";
            treeNode186.Text = "Tally Mapper Control Expression";
            treeNode187.Name = "RCPStatusExpDesc";
            treeNode187.Text = "Description";
            treeNode188.Name = "RCPStatusExpTallyMapInputLbl";
            treeNode188.Text = "Tally Mapper Input Label";
            treeNode189.Name = "RCPStatusExpBtnLbl";
            treeNode189.Text = "RCP Button Label";
            treeNode190.Name = "RCPStatusExpComment";
            treeNode190.Text = "Comment";
            treeNode191.Name = "RCPStatusExpressionTable";
            treeNode191.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode191.Text = "LED Control Expressions";
            treeNode192.Name = "CrosspointColName";
            treeNode192.Text = "Style Name";
            treeNode193.Name = "CrosspointColExpression";
            treeNode193.Text = "Control Expression";
            treeNode194.Name = "CrosspointColTallyMapExp";
            treeNode194.Text = "Tally Mapper Control Expression";
            treeNode195.Name = "CrosspointColDesc";
            treeNode195.Text = "Description";
            treeNode196.Name = "CrosspointColComment";
            treeNode196.Text = "Comment";
            treeNode197.Name = "CrosspointExpressionTable";
            treeNode197.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode197.Text = "Crosspoint Control Expressions";
            treeNode198.Name = "SubroutineColName";
            treeNode198.Text = "Name";
            treeNode199.Name = "SubroutineColExpression";
            treeNode199.Text = "Control Expression";
            treeNode200.Name = "SubroutineColComment";
            treeNode200.Text = "Comment";
            treeNode201.Name = "SubroutineTable";
            treeNode201.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode201.Text = "Subroutines";
            this.page0Tree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode62,
            treeNode73,
            treeNode85,
            treeNode93,
            treeNode94,
            treeNode106,
            treeNode111,
            treeNode120,
            treeNode124,
            treeNode132,
            treeNode141,
            treeNode142,
            treeNode145,
            treeNode146,
            treeNode147,
            treeNode152,
            treeNode156,
            treeNode157,
            treeNode164,
            treeNode172,
            treeNode181,
            treeNode191,
            treeNode197,
            treeNode201});
            this.page0Tree.ShowPlusMinus = false;
            this.page0Tree.Size = new System.Drawing.Size(398, 225);
            this.page0Tree.TabIndex = 7;
            this.page0Tree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.page0Tree_AfterCheck);
            this.page0Tree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.page0Tree_BeforeCollapse);
            // 
            // frmCustomInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(442, 598);
            this.Controls.Add(this.fileLabel);
            this.Controls.Add(this.notesLabel);
            this.Controls.Add(this.customInterfaceTabControl);
            this.Controls.Add(this.AllHiddenButton);
            this.Controls.Add(this.AllVisibleButton);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.AddNewTablePageButton);
            this.Controls.Add(this.OKCustomInterfaceButton);
            this.KeyPreview = true;
            this.Name = "frmCustomInterface";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Custom Interface Manager";
            this.Shown += new System.EventHandler(this.frmCustomInterface_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmCustomInterface_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.customInterfaceTabControl.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
