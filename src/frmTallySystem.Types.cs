using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Media;
using System.Linq;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
		 
		#region declarations
		 /// <summary>
		 /// Untyped list, so every item read from it must be cast back to the type it was stored
		 /// as.
		 /// </summary>
		 internal static System.Collections.ArrayList myProcessArray = new System.Collections.ArrayList();
		 public static AvailableResourceDevices availableResourceDevices = new AvailableResourceDevices();
		public static AvailableTallyMapInputStyles availableTallyMapInputStyles = new AvailableTallyMapInputStyles();
		/// <summary>
		/// These dialogs are created once, when the class is first used, and every caller shares
		/// that same instance. Code that shows one must not dispose it, or later callers will get a
		/// disposed form.
		/// </summary>
		public static frmTSCProgress progressForm = new frmTSCProgress();
		public static frmDuplicateDialog duplicateDialog = new frmDuplicateDialog();
		public static TSCTables tscTables = new TSCTables(); // this is the global references to the left hand topology panel items
		/// <summary>
		/// Static flag shared by every thread. Background work can check it to avoid touching forms
		/// while the application is closing.
		/// </summary>
		public static bool applicationShuttingDown = false;



		/// <summary>
		/// Fields are set only by the constructor and the properties have no setters, so a value
		/// never changes after it is created.
		/// </summary>
		public struct TallyTypePredefStruct // predefined tally type
		{
			private String _tallyType;
			private TallyTypeIndex _tallyTypeIdx;

			public TallyTypePredefStruct (String tt, TallyTypeIndex tti)
			{
				_tallyType = tt;
				_tallyTypeIdx = tti;
			}

			public String TallyTypeName
			{
				get {return _tallyType;} 
			}

			public TallyTypeIndex TallyTypeIndex
			{
				get {return _tallyTypeIdx;} 
			}
		};

		/// <summary>
		/// Only VALID and INVALID come from a collected backup. A single INVALID result is meant to
		/// end the comparison, while COMS_ERROR means the TSI could not be reached and says nothing
		/// about whether its backup matches.
		/// </summary>
		public enum TSIBackupValidationStatus // used in the backup validation to compare each TSI's backup 
		{
			NONE	= 0,	// default	all TSI's remain yellow in LH tree
			VALID	= 1,	// from any TSI collected, matches. set to Green in LH Tree
			INVALID	= 2,	// from any TSI collected, doesn't match. set to Red in LH tree and abort.
			COMS_ERROR = 3	// may return COMS error (can't connect to TSI: timeout, or TSI offline) 
		};

		/// <summary>
		/// One shared instance for the whole process, since the field is static. Session Save and
		/// Load should lock on this same object so that one cannot start while the other is still
		/// running, or start again inside itself.
		/// </summary>
		private static object lockObject = new object ();       // locks preventing concurrent re-start of session Save and Load and re-enter
		public static bool deviceExpGridViewEnterKeyPress = false;
		#endregion

		#region delegates


		// used in coms debug window
		public delegate void SSHStatusToolbarUpdateDelegate(String message);
		//local function used for sub-thread updates
		private delegate void SetModifiedSessionDelegate(bool modifiedState);
		//local function used for sub-thread updates
		private delegate void DisplayExceptionErrorDelegate(Exception e);
		//local function used for sub-thread updates
		private delegate void InitializeSessionLoadDelegate(String folder, String file, bool remote);
		//local function used for sub-thread updates
		private delegate void UpdatePortNameDelegate(BindingList<PortDevice> pd);

		private delegate void AddSwrRtrColumnsDelegate(GridType gridType);

		private delegate void CollapseLeftHandTreeViewDelegate(bool collapse);

		private delegate void NamedIONotInIOTreeDelegate(BindingList<ResourceItemIO> resourceItemList);
		
		private delegate void SessionValidationNavigateDelegate(ValidationResult result, int errorItemIdx);

		private delegate void AddNamedIOToTreeDelegate(TopologyObject device, string level, ResourceItemIO itemIO);

		private delegate void SetColoursValidDelegate(bool valid);
		//local function used for sub-thread updates
		private delegate DialogResult ShowMessageBoxDelegate(string msg, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);


		private delegate ValidationResult SessionVerifyFullTable(IList table);

		private delegate ValidationResult SessionVerifyRow(IList table, int row);


        // used for drag and drop nodes on tree list to a datagrid
		private struct DragDropNodes
		{
			public object datasource;		// data source of the tree
			public object dragDropList;		// list of nodes or items to drag and drop
			/// <summary>
			/// Row in the target grid that the dragged items are dropped onto.
			/// </summary>
			public int dropRowIndex;
			public DragDropNodes(object dsrc, object nodeList, int rowIndex)
			{
				datasource = dsrc;
				dragDropList = nodeList;
				dropRowIndex = rowIndex;
			}
		};

		/// <summary>
		/// Each validation section carries two checks: one for a single row and one for the whole
		/// table. Both act on the same table and show their results in the same grid view.
		/// </summary>
		private struct SessionVerifyItem
		{
			public ValidationSection validationSection;
			public SessionVerifyRow verifyRowFunction;
			public SessionVerifyFullTable verifyFullTableFunction;
			public IList table;
			public DynamicTableGridView gridView;

			public SessionVerifyItem(ValidationSection vs, SessionVerifyRow vr, SessionVerifyFullTable vu, IList t, DynamicTableGridView g)
			{
				validationSection = vs;
				verifyRowFunction = vr;
				verifyFullTableFunction = vu;
				table = t;
				gridView = g;
			}
		};

		// must match display string in the cboTsiMsgType combo box
		public enum MsgGroups
		{
			/// <summary>
			/// The numeric values double as positions in the cboTsiMsgType list, so adding,
			/// removing or reordering a member shifts every later group out of step with the combo
			/// box.
			/// </summary>
			DESTINATION_DEFINTIONS = 0,
			SOURCE_DEFINITIONS,
			GPI_OUTPUTS,
			UMDS,
			TALLY_AREA,
			VARIABLES_SUBROUTINES,
			DEVICE_DEFINITIONS,
			INPUT_OUTPUT_NAMES,
			TEXT_OVERRIDES,
			SIGNAL_INTERCONNECT,
			OUTPUT_CONTROLS
		};
		#endregion method delegates (thread safe methods) 

		#region Multi delegate functions
		/// <summary>
		/// These wrappers are structs, so they are copied when passed or stored. Changing a copy
		/// does not change the original.
		/// </summary>
		public struct UpdateResourceItemWrapper
		{
			public ResourceItemType ioType;
			public ResourceItemIO item;
			public TopologyObject resourceDevice;
			public string level;
		};
		public struct UpdateMultiTallyAreaWrapper
		{
			public TallyArea tallyArea;
			public int tallyAreaIdx;
		};
		/// <summary>
		/// Identifies one tally type by two indexes: the tally area, then the type within that
		/// area.
		/// </summary>
		public struct UpdateMultiTallyTypeWrapper
		{
			public TallyArea tallyArea;
			public int tallyAreaIdx;
			public int tallyTypeIdx;
		};

		public struct UpdateStatusOutputControlWrapper
		{
			public ParallelInterfaceDevice device;
			public StatusIndicatorOutputs statusOutput;
		};

		public struct UpdateVirtualGPIOutputWrapper
		{
			public ParallelInterfaceDevice device;

			public int deviceIndex;
		};

		private delegate void UpdateTreeListResourceItemDelegate(ResourceItemIO item);

		private delegate void UpdateTreeListTallyAreaNamesDelegate(BindingList<TallyArea> tallyAreaDataSource, TreeNode parentTreeNode);

		private delegate void UpdateTreeListAllResourceItemsDelegate(TopologyObject rtr_swr, ResourceItemType ioType);

		private delegate void UpdateTreeListTallyTypesForTallyAreaDelegate(TallyArea tallyArea);

		private delegate void UpdateTreeListTallyMapInputsDelegate(TallyMap mainTallyMap);

		private delegate void UpdateTreeListTallyDestinationsForTallyAreaDelegate(TallyArea tallyArea, TallyType tallyType);

		private delegate void UpdateTreeListGPIInputValuesDelegate(TreeNode parentGPIUnitNode);

		private delegate void UpdateTreeListRCPMacroDefinitionNamesDelegate(RCPButtonGroup group);
		#endregion
	}

    //lookup for table type, parameters and table title
    public class FuncKeyLookupValue
    {
        private TableType _typeTable;   
        private String _parameters;
        private String _tableTitle;

        public TableType TypeTable
        {
            get { return _typeTable; }
            set { _typeTable = value; }
        }

        public String Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        public String TableTitle
        {
            get { return _tableTitle; }
            set { _tableTitle = value; }
        }

        /// <summary>
        /// Stores the three values exactly as given. No argument is checked for null.
        /// </summary>
        public FuncKeyLookupValue(TableType tb, String pam, String title)
        {
            _typeTable = tb;
            _parameters = pam;
            _tableTitle = title;
        }
    }
}
