/*
 * Holds the state of the main configuration window's partial class: compile-time limits and tab
 * index constants, static members shared through the class name (the function key table, the grid
 * and tree arrays, the process, the merge mode and the window reference), per-window editing
 * flags, and references to the menus, trees, grids, columns, panels and status labels that make up
 * the window. No field here has an initializer, so every non-constant field starts at its type's
 * default: null for references, false for the bools, zero for numbers and enums, and empty points
 * and sizes. Static members live once per process, so a second window instance would share and
 * overwrite them rather than get its own.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Threading;


namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// At -1 this value lies outside the 0 to 23 range of the tab index constants below, so it
        /// cannot equal any of them when compared against them.
        /// </summary>
        private const int SESSION_VALIDATE_CONFIG_PANEL = -1;

        /// <summary>
        /// Table to contain TallySystemConsole key mapped to windows forms keys
        /// </summary>
        public static Dictionary<Keys, FuncKeyLookupValue> FuncKeyLookup;

        /// <summary>
        /// Static, so one Process reference is shared by every instance of the form; it is null
        /// until something assigns it.
        /// </summary>
        static Process myProcess;
        /// <summary>
        /// The default of 256 is one sixteenth of the 4096 limit declared two lines below; inputs
        /// and outputs use separate constants with equal values, so changing one pair does not
        /// change the other.
        /// </summary>
        private const int DEFAULT_MAX_INPUTS = 256;
        private const int DEFAULT_MAX_OUTPUTS = 256;
        /// <summary>
        /// Hard upper bound paired with DEFAULT_MAX_INPUTS; as a const it is compiled into each
        /// place that reads it, so changing it needs a rebuild of everything that uses it.
        /// </summary>
        private const int MAX_INPUTS = 4096;
        private const int MAX_OUTPUTS = 4096;
        /// <summary>
        /// Array of controls with no initializer, so it is null until assigned; indexing it before
        /// then throws NullReferenceException.
        /// </summary>
        private Control[] deviceConfigurationPanelControls;

        #region control index values
        /// <summary>
        /// The 24 tab constants run from 0 to 23 with no gaps and no duplicates; as plain ints
        /// nothing ties them to a control, so if they pick tab pages by position, inserting or
        /// reordering a tab means renumbering every constant after the change.
        /// </summary>
        private const int SIGNALPATH_TAB = 0;
        private const int PORTS_TAB = 1;
        private const int UMD_TAB = 2;
        private const int GPI_OUT_TAB = 3;
        private const int TALLY_TAB = 4;
        private const int SOURCES_TAB = 5;
        private const int MONITOR_TAB = 6;
        private const int GPI4211_TAB = 7;
        private const int UMDGPI_EXPR_TAB = 8;
        private const int GLOB_EXPR_TAB = 9;
        private const int BLANK_TAB = 10;
        private const int TSI_SYSTEMS_TAB = 11;
        private const int DESTINATIONS_TAB = 12;
        private const int OUTPUT_CTRL_TAB = 13;
        private const int RESOURCEIO_TAB = 14;
        private const int MACRO_EDITOR_TAB = 15;
        private const int MONITOR_WALL_LAYOUT_TAB = 16;
        private const int INPUT_DEFINITION_TAB = 17;
        private const int TALLY_AREAS_TAB = 18;
        private const int GPI_INPUT_DEFINITION_TAB = 19;
        private const int RCP_LAYOUT_TAB = 20;
        private const int RCP_BUTTON_GROUPS_TAB = 21;
        private const int TALLY_MAP_LAYOUT_TAB = 22;
        private const int TALLY_MAP_INPUTS_TAB = 23;
        #endregion

		/// <summary>
		/// predefined tally types, includes tally type, instruction and usage
		/// </summary>
		public TallyTypePredefStruct[] predefinedTallyTypes;

        /// <summary>
        /// The tally area being worked on; null until one is assigned, so readers must allow for no
        /// current area.
        /// </summary>
        private TallyArea currentTallyArea;
		private frmConfiguration newConfigForm;
        /// <summary>
        /// Public so other classes can reach the validation window directly; it is null until a
        /// form is created and assigned here.
        /// </summary>
        public frmSessionValidate sessionValidationForm;
        /// <summary>
        /// Public reference to the session load progress window, null until assigned; a closed or
        /// disposed form stays referenced here until the field is reassigned.
        /// </summary>
        public frmSessionLoadProgress sessionLoadForm;

        /// <summary>
        /// Contains configured "default" size and "default" fontsize for the function key assist
        /// dialog - these are maintained upon every show call
        /// </summary>
        public Size frmFuncAssistSize;
        /// <summary>
        /// Starts at 0f until assigned; System.Drawing.Font rejects sizes of zero or less with an
        /// ArgumentException, so this value must be set before it is used to build a font.
        /// </summary>
        public float frmFuncAssistFontSize;
		/// <summary>
		/// Array of DataGridViews for all the lists
		/// </summary>
		private static DynamicTableGridView[] gridViewList;
		/// <summary>
		/// Array of TreeViews for all the trees
		/// </summary>
		private static MultiselectTreeView[] treeViewList;

		/// <summary>
		/// cell that has been most recently clicked - used for the shortcut/context menu 
		/// </summary>
		DataGridViewCell lastCellClicked;

		/// <summary>
		/// Single BindingSource field with no initializer; bound controls only see data through it
		/// once it is created and given a DataSource.
		/// </summary>
		private BindingSource bs;

		//new json classes
		private ResourceDeviceTemplate rd; //can be resource or status devices (DEPRECATED)
        private StatusDeviceTemplate sd;
        private ResourceIO rIO;

		/// <summary>
		/// These four names carry no directory part, so each resolves against whatever folder it is
		/// combined with, or against the process's current working directory if opened as is.
		/// </summary>
		private const string resourceDevTemplateDefinition = "ResourceDevices.dev";
        private const string statusDevTemplateDefinition = "StatusDevices.dev";
        private const string resourceIOListTemplateDefinition = "DeviceIOList.dev";
        private const string functionsDefinition = "Functions.def";

        /// <summary>
        /// Keyword to minimize problems when switching between html source
        /// and a project folder
        /// </summary>
        private const string HTML_IMG_SRC_TAG = "/#absolute_root#/";

        /// <summary>
        /// Index for "None" Icon shown on the I/O List Tree List icon index for a point in the TSC
        /// </summary>
        private const int RESIO_TREE_NONE_ICON_IDX = 0;

        /// <summary>
        /// Index for "Input" Icon shown on the I/O List Tree List icon index for a point in the TSC
        /// </summary>
        private const int RESIO_TREE_INPUT_ICON_IDX = 1;

        /// <summary>
        /// Index for "Reentry" Icon shown on the I/O List Tree List icon index for a point in the TSC
        /// </summary>
        private const int RESIO_TREE_REENTRY_ICON_IDX = 2;

        /// <summary>
        /// Index for "Output" Icon shown on the I/O List Tree List icon index for a point in the TSC
        /// </summary>
        private const int RESIO_TREE_OUTPUT_ICON_IDX = 3;

		/// <summary>
		/// Variables that get updated upon mouse events so we can keep track of node
		/// drag/drop operation
		/// </summary>
		Point virtualMouseLocation, absoluteMouseLocation;
		/// <summary>
		/// Companion to the two mouse points above; it is null until a drag begins and something
		/// assigns it.
		/// </summary>
		DragDropNodes dragDropNodes;

		/// <summary>
		/// holds state of processing of updates to tally map manager for updating
		/// the gpi inputs' color/tally values based on routing destinations and reentry
		/// </summary>
		bool GPIInputTreePendingUpdate;
		/// <summary>
		/// holds state of processing updates to tally map manager or a tally type's I/O spec
		/// given a parameter update and the I/O spec is defined via an expression
		/// </summary>
		bool tallyTypeIOSpecPendingUpdate;

		/// <summary>
		/// holds state if currently selected I/O resource in I/O Tree List is an input
		/// and not an output resource
		/// </summary>
		bool resIOSelectedInput;

		/// <summary>
		/// when row data is pasted into the GUI, this boolean is used to inhibit
		/// triggering of global TSI data modified flags
		/// </summary>
		bool pasteOperationActive;

        /// <summary>
        /// Variable to contain the object at the current context menu strip
        /// invocation location. 
        /// </summary>
        LayoutObject layoutMenuObject;


		/// <summary>
		/// Public, so other classes read and replace this map directly; it is null until assigned.
		/// </summary>
		public ParallelInterfaceAddressMap parallelAddressMap;
		/// <summary>
		/// Public and null until assigned, like parallelAddressMap above.
		/// </summary>
		public FunctionDefinition expressionDefinition;

		/// <summary>
		/// Static, so one merge mode is shared across all instances and readable without a form
		/// reference; it starts at the enum's zero value until assigned.
		/// </summary>
		public static MergeType currentMergeMode;

        //command line options
        private string cmdLineReplaceTSIName;
        /// <summary>
        /// Like the name option above it, this string stays null until assigned, so null and an
        /// empty string are distinct states.
        /// </summary>
        private string cmdLineReplaceTSIIP;
		#region Thread Support
		/// <summary>
		/// A Thread object can be started only once; starting it again throws ThreadStateException,
		/// so each new load needs a new Thread assigned here.
		/// </summary>
		private Thread t_LoadTSCConfiguration;
        #endregion

		/// <summary>
		/// the window itself is tracked via this static instance. Used by invoke methods from
		/// operations like asynchronous io messages, or thread-based operations that need
		/// to be aware of the main form control on which they were invoked on. Convenient for
		/// forcing UI thread synchronization on the main form.
		/// </summary>
		public static frmTallySystem mainFormControl;

        /// <summary>
        /// lookup table to hold update state for each message group based on auto update commands.
        /// this gets populated depending on the usage of the geograph simple or series as well as
        /// whether or not the operator is editing or resequencing the configuration, which requires
        /// ALL data to be sent and updated
        /// </summary>
        public Dictionary<MsgGroups,bool> SelectiveUpdateLookup;
        /// <summary>
        /// Starts false until set; it sits beside SelectiveUpdateLookup but is a separate value, so
        /// the two must be kept consistent by whatever sets them.
        /// </summary>
        public bool isFullTSIUpdate;
        #region Mainform control - menu strip, status strip, split container, etc
        /// <summary>
        /// Control references from here on are plain fields without initializers; each is null
        /// until it is built and added to the form, so touching one earlier throws
        /// NullReferenceException.
        /// </summary>
        private MenuStrip mainMenu;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem importToolStripMenuItem;
        private ToolStripMenuItem connectTSIMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem managementToolStripMenuItem;
        private ToolStripMenuItem configurationToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem helpMenuItem;
        private ToolStripMenuItem aboutMenuItem;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        /// <summary>
        /// A SplitContainer holds exactly two panels, Panel1 and Panel2; controls placed in it go
        /// into one of those panels, not the container itself.
        /// </summary>
        private SplitContainer splitContainerConsole;
        private TabControl areaSelectionTab;
        private TabPage hardwareTabPage;
        private MultiselectTreeView hardwareTree;
        private TabPage sourceSignalsTabPage;
        private MultiselectTreeView sourceSignalTree;
        private TabPage GPIsTabPage;
        private TabPage expressionsTabPage;
        private TabPage layoutTabPage;
        private MultiselectTreeView layoutTree;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem openFromTsiToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
		#endregion
		/// <summary>
		/// Edit menu entries for removing rows and columns follow; as ToolStripMenuItems they act
		/// only through Click handlers attached to them.
		/// </summary>
		private ToolStripMenuItem editStripMenuItem;
		private ToolStripMenuItem removeRowToolStripMenuItem;
        private ToolStripMenuItem removeColumnToolStripMenuItem;
        private Label label10;
        private Label label11;
		/// <summary>
		/// A ContextMenuStrip appears only when shown explicitly or when assigned to a control's
		/// ContextMenuStrip property.
		/// </summary>
		private ContextMenuStrip inOutContextMenu;
        private ToolStripMenuItem RenameInOutMenuItem;
        private MultiselectTreeView GPIInputTree;
        private MultiselectTreeView expressionTree;
        private ToolStripMenuItem sendTSIMenuItem;
        private SaveFileDialog saveDialog;
        private OpenFileDialog importDialog;
        private TabPage displaysTabPage;
        private MultiselectTreeView displaysTree;
        private ToolStripMenuItem customizeInterfaceToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem licenseActivationMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem mergeToolStripMenuItem;
        /// <summary>
        /// Another ContextMenuStrip, holding the two parameter assignment items declared right
        /// after it.
        /// </summary>
        private ContextMenuStrip dropTargetMenu;
        private ToolStripMenuItem assignAsParametersToThisRowToolStripMenuItem;
        private ToolStripMenuItem assignAsSingleParameterToEveryRowToolStripMenuItem;
        private ToolStripMenuItem insertToolStripMenuItem;
        private ToolStripMenuItem rowsToolStripMenuItem;
        private ToolStripMenuItem columnsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem usingCommandWindowToolStripMenuItem;
        private ToolStripMenuItem replicatedRowToolStripMenuItem;
        private ToolStripMenuItem currentCellToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem8;
        private ToolStripMenuItem navigateToLeftControlToolStripMenuItem;
        private ToolStripMenuItem navigateToRightControlToolStripMenuItem;
        private ToolStripMenuItem navigateToUpperControlToolStripMenuItem;
        private ToolStripMenuItem navigateToLowerControlToolStripMenuItem;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem directSendToUMDToolStripMenuItem;
        /// <summary>
        /// Context menus for the layout view and the display units follow, each with nested menu
        /// items declared beneath it.
        /// </summary>
        private ContextMenuStrip layoutContextMenu;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem uMDToolStripMenuItem1;
        private ToolStripMenuItem NoDisplayMenuItem;
        private ToolStripMenuItem DisplayQuad16x9MenuItem;
        private ToolStripMenuItem Display16x9MenuItem;
        private ToolStripMenuItem DisplaySingle4x3MenuItem;
        private ToolStripMenuItem DisplayDual4x3MenuItem;
        private ToolStripMenuItem DisplayTriple4x3MenuItem;
        private ContextMenuStrip displayUnitContextMenu;
        private ToolStripMenuItem displayNameMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem displayTypeToolStripMenuItem;
        private ToolStripMenuItem noneDisplayMenuItem;
        private ToolStripMenuItem quad16x9DisplayMenuItem;
        private ToolStripMenuItem single16x9DisplayMenuItem;
        private ToolStripMenuItem singleDisplayMenuItem;
        private ToolStripMenuItem dualDisplayMenuItem;
        private ToolStripMenuItem tripleDisplayMenuItem;
        private ToolStripMenuItem tallyPositionToolStripMenuItem;
        private ToolStripMenuItem aboveDisplayMenuItem;
        private ToolStripMenuItem belowDisplayMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem unassignUMDMonitorMenuItem;
        private ToolStripMenuItem deleteUMDMonitorMenuItem;
        private ToolTip buttonToolTip;
        private Panel tableControlPanel;
        private Panel titlePanel;
        private ToolStripMenuItem nReplicatedRowsToolStripMenuItem;
        private ToolStripMenuItem mergeAsReadOnlyToolStripMenuItem;
        private ToolStripMenuItem tallySizeToolStripMenuItem;
        private ToolStripMenuItem normalToolStripMenuItem;
        private ToolStripMenuItem largerToolStripMenuItem;
        private ToolStripMenuItem largestToolStripMenuItem;
        private ToolStripMenuItem customToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem9;
        private ToolStripMenuItem setCustomFontSizeToolStripMenuItem;
        private ContextMenuStrip RCPButtonContextMenu;
        private ToolStripMenuItem assignRCPControlRoomButton;
        /// <summary>
        /// An ImageList addresses images by zero-based position, so any icon index used against it
        /// must be below its image count; the four RESIO_TREE icon constants above span 0 to 3.
        /// </summary>
        private ImageList IOImageList;
        private ToolStripMenuItem assignRCPCameraButton;
        private ToolStripMenuItem validateConfigurationToolStripMenuItem;
        private ToolStripMenuItem mergeLibrariesToolStripMenuItem;
        private ToolStripStatusLabel backupProgressLabel;

        private ToolStripMenuItem openFromFTPBackupToolStripMenuItem;
        private ToolStripStatusLabel TSIBackupStatusLabel;
        private ToolStripStatusLabel SSHStatusLabel;
        private ToolStripMenuItem openLocalBackupFileToolStripMenuItem;
        private FlowLayoutPanel flowLayoutPanel1;
        private Glass.GlassButton moreColumnsButton;
        private FlowLayoutPanel flowLayoutPanel2;
        private Glass.GlassButton tableHelpButton;
        /// <summary>
        /// TabControl.SelectedIndex and TabPages[i] count pages by their order in the control's
        /// TabPages collection, not by the order of the TabPage fields declared below.
        /// </summary>
        private TabControl resourceTableTab;
        private TabPage signalPathTab;
        private DynamicTableGridView signalGridView;
        private TabPage portsTab;
        private SplitContainer portsSplitContainer;
        private DynamicTableGridView portDeviceGridView;
        private Glass.GlassButton deviceConfigLabel;
        /// <summary>
        /// Panel for port settings; MVPConfigurationPanel further down is a separate Panel with its
        /// own group box and controls.
        /// </summary>
        private Panel portConfigurationPanel;
        private GroupBox RDOptionsGroupBox;
        private CheckBox reentryCheckBox;
        private CheckBox nameSourceCheckBox;
        private CheckBox routerCreateAllInputsCheckBox;
        private CheckBox routerCreateAllOutputsCheckBox;
        private CheckBox routerNonVolatileXptCheckBox;
        private GroupBox CommGroupBox;
        private Label label14;
        private Label label12;
        private Label label7;
        private CheckBox overrideCommBox;
        private ComboBox portParity;
        private ComboBox portStopBits;
        private ComboBox portDataBits;
        private Label label1;
        private ComboBox portBaud;
        private Label label4;
        private ComboBox portPrimaryCOM;
        private Label label5;
        private ComboBox portSecondaryCOM;
        private GroupBox TCPIPGroupBox;
        private CheckBox overridePort2Box;
        private CheckBox overridePort1Box;
        private TextBox portPortNum2;
        private TextBox portPortNum1;
        private Label label2;
        private TextBox portIP2;
        private TextBox portIP1;
        private Label label3;
        private Label deviceAddrLabel;
        private TextBox portDeviceAddress;
        /// <summary>
        /// Holds the MVP group box, its list box of addresses, the edit box and the add, remove,
        /// increment and paste buttons declared later.
        /// </summary>
        private Panel MVPConfigurationPanel;
        private GroupBox MVPGroupBox;
        private Button mvpIPRemoveButton;
        private Button mvpIPAddButton;
        /// <summary>
        /// A ListBox keeps its entries in its Items collection in insertion order unless Sorted is
        /// set; the buttons around it act on that collection only through their handlers.
        /// </summary>
        private ListBox mvpIPListBox;
        private Label label8;
        private TextBox mvpIPEditBox;
        private DataGridView resourceGridView2;
        private TabPage UMDTab;
        private DynamicTableGridView UMDGridView;
        private TabPage GPITab;
        private TabPage tallyAreaTab;
        private DynamicTableGridView tallyAreaGridView;
        private DataGridViewTextBoxColumn TallyTypeColumn;
        private TabPage sourceTab;
        private TabPage monitorWallTab;
        private DynamicTableGridView monitorWallGridView;
        private TabPage GPI4211Tab;
        private DynamicTableGridView ParallelDeviceGridView;
        private TabPage deviceExprTab;
        private DynamicTableGridView deviceExpGridView;
        private TabPage globExprTab;
        private DynamicTableGridView globExpGridView;
        private TabPage blankTabPage;
        private TabPage TSISystemsTab;
        private DynamicTableGridView TSIGridView;
        /// <summary>
        /// In a DataGridViewCheckBoxColumn a cell's Value can be null, such as in a new row, rather
        /// than false, so readers must treat null as unchecked.
        /// </summary>
        private DataGridViewCheckBoxColumn ActiveTSIColumn;
        private DataGridViewCheckBoxColumn BackupTSIColumn;
        private DataGridViewTextBoxColumn TSINameColumn;
        private DataGridViewTextBoxColumn TSIInterfaceColumn;
        private DataGridViewTextBoxColumn TSIAddressColumn;
        /// <summary>
        /// A DataGridViewComboBoxColumn raises the grid's DataError event when a cell's value is
        /// not among its Items, so every value loaded into this column must be present in its item
        /// list.
        /// </summary>
        private DataGridViewComboBoxColumn TSINetworksColumn;
        private DataGridViewTextBoxColumn TSIFillerColumn;
        private TabPage destinationsTab;
        private TabPage outputCtrlTab;
        private DynamicTableGridView outCtrlGridView;
        private TabPage resourceIOTab;
        private DynamicTableGridView resIOGridView;
        private TabPage macroEditorTab;
        private DynamicTableGridView macroEditorGridView;
        private DataGridViewTextBoxColumn RCPMacroNameColumn;
        private DataGridViewTextBoxColumn RCPMacroValueColumn;
        private DataGridViewTextBoxColumn RCPMacroCommentColumn;
        private DataGridViewTextBoxColumn RCPMacroFillerColumn;
        private TabPage monWallGridTab;
        private LayoutEditorToolStripControl monitorWallToolStripControl;
        private MonitorWallControl monitorWallControl;
        private TabPage inputDefinitionTab;
        private DynamicTableGridView inputDefnGridView;
        private DataGridViewTextBoxColumn inputDefnAliasColumn;
        private DataGridViewComboBoxColumn inputDefnDeviceColumn;
        private DataGridViewTextBoxColumn inputDefnDeviceIOColumn;
        private DataGridViewTextBoxColumn inputDefnFillerColumn;
        private TabPage tallyAreasListTab;
        private DynamicTableGridView tallyAreasListGridView;
        private TabPage GPIInputDefTab;
        private DynamicTableGridView GPIInputDefinitionGridView;
        private TabPage RCPLayoutGridTab;
        private LayoutEditorToolStripControl RCPLayoutEditorToolStripControl;
        private RCPLayoutControl RCPLayoutWall;
        private TabPage RCPButtonGroupsTab;
        private DynamicTableGridView RCPButtonGroupsGridView;
        private DataGridViewTextBoxColumn RCPBtnGroupsNameColumn;
        private DataGridViewComboBoxColumn RCPBtnGroupsControlStyleColumn;
        private DataGridViewTextBoxColumn RCPBtnGroupsMacrosColumn;
        private DataGridViewTextBoxColumn RCPBtnGroupsCommentColumn;
        private DataGridViewTextBoxColumn RCPBtnGroupsFillerColumn;
        private TabPage tallyMapGridTab;
        private TallyMapLayoutEditorControlStrip tallyMapLayoutEditorControlStrip;
        private TallyMapControl tallyMapWall;
        private TallyMapProfileControl tallyMapProfileControl;
        private TabPage tallyMapInputsTab;
        private DynamicTableGridView tallyMapInputsGridView;
        private DynamicTableGridView GPIOutGridView;
        private DynamicTableGridView sourceGridView;
        private DynamicTableGridView destGridView;
        private DataGridViewTextBoxColumn taNameColumn;
        private DataGridViewTextBoxColumn taFillerColumn;
        private DataGridViewTextBoxColumn deviceExpNameColumn;
        private DataGridViewComboBoxColumn deviceExpStyleTypeColumn;
        private DataGridViewComboBoxColumn deviceExpDefaultColumn;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn deviceExpControlColumn;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn deviceExpTallyMapCtrlColumn;
        private DataGridViewTextBoxColumn deviceExpDescColumn;
        private DataGridViewTextBoxColumn deviceExpTallyMapInputLabelColumn;
        private DataGridViewTextBoxColumn deviceExpRCPButtonNameColumn;
        private DataGridViewTextBoxColumn deviceExpCommentColumn;
        private DataGridViewTextBoxColumn deviceExpFillerColumn;
        private DataGridViewTextBoxColumn outCtrlStyleColumn;
        private DataGridViewComboBoxColumn outCtrlStyleTypeColumn;
        private DataGridViewComboBoxColumn outCtrlDefaultColumn;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn outCtrlControlColumn;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn outCtrlTallyMapCtrlColumn;
        private DataGridViewTextBoxColumn outCtrlDescColumn;
        private DataGridViewTextBoxColumn outCtrlTallyMapInputLabelColumn;
        private DataGridViewTextBoxColumn outCtrlCommentColumn;
        private DataGridViewTextBoxColumn outCtrlFillerColumn;
        private Button mvpIPIncrementButton;
        private Button mvpIPPasteButton;


        /// <summary>
        /// Search box and button are separate controls; the text only takes effect through the
        /// button's or box's event handlers.
        /// </summary>
        private TextBox searchBox;
        private Button searchButton;

        private DataGridViewImageColumn dataGridViewImageColumn1;
        private DataGridViewTextBoxColumn MonitorWallNameColumn;
        private DataGridViewButtonColumn MonitorWallViewButtonColumn;
        private DataGridViewTextBoxColumn MonitorWallFilterColumn;
        private DataGridViewTextBoxColumn SubroutineNameColumn;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn SubroutineExpressionColumn;
        private DataGridViewTextBoxColumn SubroutineCommentColumn;
        private DataGridViewTextBoxColumn globExpFillerColumn;
        private DataGridViewTextBoxColumn tallyMapNameColumn;
        private DataGridViewComboBoxColumn tallyMapControlStyleColumn;
        private DataGridViewTextBoxColumn tallyMapInputObjectsColumn;
        private DataGridViewComboBoxColumn tallyMapOutputTypeColumn;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn tallyMapRawControlColumn;
        private DataGridViewTextBoxColumn tallyMapRawExpressionColumn;
        private DataGridViewTextBoxColumn tallyMapFillerColumn;
        private DataGridViewTextBoxColumn PortUniqueIDColumn;
        private DataGridViewTextBoxColumn PortNameColumn;
        private DataGridViewComboBoxColumn PortTSIColumn;
        private DataGridViewComboBoxColumn PortTypeColumn;
        private DataGridViewTextBoxColumn RouterLevelColumn;
        private DataGridViewComboBoxColumn PortProtocolColumn;
        private DataGridViewComboBoxColumn ParallelPortColumn;
        private DataGridViewTextBoxColumn UMDGroupNameColumn;
        private DataGridViewTextBoxColumn ParallelAddressColumn;
        private DataGridViewTextBoxColumn UMDPrimaryIPColumn;
        private DataGridViewTextBoxColumn PortFillerColumn;
        private DataGridViewTextBoxColumn SourceUniqueIDColumn;
        private DataGridViewTextBoxColumn SourceNameColumn;
        private DataGridViewTextBoxColumn SourceShortNameColumn;
        private DataGridViewTextBoxColumn SourceLongNameColumn;
        private DataGridViewComboBoxColumn SourceStyleAColumn;
        private DataGridViewComboBoxColumn SourceStyleBColumn;
        private DataGridViewComboBoxColumn SourceRedirectColumn;
        private DataGridViewTextBoxColumn SourcePriorityColumn;
        private DataGridViewTextBoxColumn SourceSortIndexColumn;
        private DataGridViewTextBoxColumn SourceFillerColumn;
        private DataGridViewTextBoxColumn DestinationUniqueIDColumn;
        private DataGridViewTextBoxColumn DestinationNameColumn;
        private DataGridViewComboBoxColumn DestDeviceOutputColumn;
        private DataGridViewTextBoxColumn DestDeviceOutputIOColumn;
        private DataGridViewComboBoxColumn DestControlStyleColumn;
        private DataGridViewTextBoxColumn DestStyleDescColumn;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn DestRawControlColumn;
        private DataGridViewTextBoxColumn DestRawExpressionColumn;
        private DataGridViewTextBoxColumn DestFillerColumn;
        private DataGridViewTextBoxColumn ResourceIOUniqueIDColumn;
        private DataGridViewTextBoxColumn ResourceIONameColumn;
        private DataGridViewTextBoxColumn ResourceIOShortNameColumn;
        private DataGridViewTextBoxColumn ResourceIOLongNameColumn;
        private DataGridViewComboBoxColumn ResourceIOStyleAColumn;
        private DataGridViewComboBoxColumn ResourceIOStyleBColumn;
        private DataGridViewComboBoxColumn ResourceIOReentryColumn;
        private DataGridViewComboBoxColumn ResourceIORedirectColumn;
        private DataGridViewTextBoxColumn ResourceIOPriorityColumn;
        private DataGridViewTextBoxColumn ResourceIOFillerColumn;
        private SplitContainer mainSplitContainer;
        private Label label9;
        private FlowLayoutPanel wizflowLayoutPanel;
        /// <summary>
        /// The WebBrowser control needs a single-threaded apartment thread and must be used from
        /// the UI thread that created it.
        /// </summary>
        private WebBrowser webBrowser1;
        private Label wizardTitleLabel;
        private Panel panel1;
        private Glass.GlassButton closeWizardButton;
        private Label wizPageNumLabel;
        private DataGridViewTextBoxColumn SignalUniqueIDColumn;
        private DataGridViewTextBoxColumn SignalNameColumn;
        private DataGridViewComboBoxColumn SignalOriginDeviceColumn;
        private DataGridViewTextBoxColumn SignalOriginIOColumn;
        private DataGridViewTextBoxColumn SignalSortIndexColumn;
        private DataGridViewTextBoxColumn SignalFillerColumn;
        private ToolStripMenuItem wizardToolStripMenuItem;
        private Glass.GlassButton refreshWizardButton;
        private DataGridViewCheckBoxColumn GPIOutSendVirtualColumn;
        private DataGridViewTextBoxColumn GPIOutNameColumn;
        private DataGridViewTextBoxColumn GPIOutAddressColumn;
        private DataGridViewTextBoxColumn GPIOutSizeColumn;
        private DataGridViewComboBoxColumn GPIOutStyleColumn;
        private DataGridViewTextBoxColumn GPIOutStyleDescColumn;
        private DataGridViewComboBoxColumn GPIOutTallyAreaColumn;
        private DataGridViewGPIOStatusColumn GPIOutLiveDispColumn;
        private DataGridViewComboBoxColumn GPIOutColorColumn;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn GPIOutRawControlColumn;
        private DataGridViewTextBoxColumn GPIOutRawExpressionColumn;
        private DataGridViewTextBoxColumn GPIOutFillerColumn;
        private DataGridViewTextBoxColumn gpiInputAliasColumn;
        private DataGridViewTextBoxColumn gpiInputNumberColumn;
        private DataGridViewTextBoxColumn gpiInputAddressColumn;
        private DataGridViewGPIOStatusColumn gpiInputLiveDispColumn;
        private DataGridViewComboBoxColumn gpiInputColorSelectColumn;
        private DataGridViewTextBoxColumn gpiInputDefFillerColumn;
        private ToolStripMenuItem selectiveSendTSIMenuItem;

        /// <summary>
        /// Panel for the function key buttons; contMenuFuncKeys below carries the assign and
        /// unassign key items.
        /// </summary>
        private Panel functionKeyPanel;
        private ContextMenuStrip contMenuFuncKeys;
        private ToolStripMenuItem ContMenuItemAssignKey;
        private ToolStripMenuItem ContMenuItemUnassignKey;
        /// <summary>
        /// A PrintPreviewDialog shows nothing until its Document property is set to a
        /// PrintDocument.
        /// </summary>
        private PrintPreviewDialog printPreviewDialog1;
        /// <summary>
        /// Six function key buttons, F5 through F10, declared out of numeric order; FuncKeyLookup
        /// keys use the Keys flags enum, where a modifier plus a function key is a distinct key
        /// from the function key alone.
        /// </summary>
        private Glass.GlassButton F9Button;
        private Glass.GlassButton F8Button;
        private Glass.GlassButton F7Button;
        private Glass.GlassButton F6Button;
        private Glass.GlassButton F5Button;
        private Glass.GlassButton F10Button;
        private DataGridViewTextBoxColumn UMDUniqueID;
        private DataGridViewTextBoxColumn UMDDeviceNameColumn;
        private DataGridViewComboBoxColumn UMDDevicePortColumn;
        private DataGridViewTextBoxColumn UMDSerialIDColumn;
        private DataGridViewComboBoxColumn UMDSectionColumn;
        private DataGridViewComboBoxColumn UMDControlStyleColumn;
        private DataGridViewTextBoxColumn UMDStyleDescColumn;
        private DataGridViewTextBoxColumn UMDStyleOverrideColumn;
        private DataGridViewComboBoxColumn UMDTallyAreaColumn;
        private DataGridViewSRDrawColumn UMDSRDisplayColumn;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn UMDRawControlColumn;
        private DataGridViewTextBoxColumn UMDRawExpressionColumn;
        private DataGridViewTextBoxColumn UMDFillerColumn;
        /// <summary>
        /// ToolStripStatusLabel items have no Invoke method of their own, so updates from a worker
        /// thread must be marshalled through the owning StatusStrip or the form, such as
        /// mainFormControl.
        /// </summary>
        private ToolStripStatusLabel TSIBackupComsLabel;
        private ToolStripMenuItem clearTSIBackupDirectoryToolStripMenuItem;
        private ToolStripMenuItem backupSessionToTSIToolStripMenuItem;
        
        /// <summary>
        /// variables for file i/o communications
        /// </summary>
        private ToolStripStatusLabel rightAlignHelper;
        /// <summary>
        /// Receive, transmit and heartbeat labels are three separate status items; each is updated
        /// on its own, and all must be changed on the UI thread.
        /// </summary>
        private ToolStripStatusLabel RxDataComsLabel;
        private ToolStripStatusLabel TxDataComsLabel;
        private ToolStripStatusLabel HBDataComsLabel;

        private ToolStripMenuItem selectConfigDirectOnTSITSMenuItem;
        private DataGridViewTextBoxColumn ParallelDeviceNameColumn;
        private DataGridViewComboBoxColumn ParallelDevicePortColumn;
        private DataGridViewComboBoxColumn ParallelDeviceTXITypeColumn;
        private DataGridViewCheckBoxColumn ParallelDeviceTCPColumn;
        private DataGridViewTextBoxColumn ParallelDeviceIPAddressColumn;
        private DataGridViewTextBoxColumn ParallelDeviceRCPSerialColumn;
        /// <summary>
        /// As a combo box column, the size values it is given must match its Items or the grid
        /// raises DataError.
        /// </summary>
        private DataGridViewComboBoxColumn ParallelDeviceSizeColumn;
        private DataGridViewTextBoxColumn ParallelDeviceAddressColumn;
        private DataGridViewTextBoxColumn ParallelDeviceFillerColumn;
        private ToolStripMenuItem licensesToolStripMenuItem;
        private ToolStripMenuItem testToolStripMenuItem;

    }



}
