/*
 * Sets up the main window when it loads. It reads the registry and XML configuration and builds
 * the wizard menu from navigation files. It loads the device, status-device and function
 * definitions, falling back to the application folder, and wires the table grids to their
 * tree-list refresh and row-validation callbacks. Command-line arguments are read in order,
 * collecting merge options, TSI changes, a custom interface file and session files, and any
 * session files are merged on a thread-pool thread behind a modal progress dialog. Without such
 * files, a configured startup session is loaded, or else an empty session is built from the active
 * libraries. TSI active states from the command line and the custom interface are applied after
 * that load.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Timers;
using System.Threading.Tasks;
using Renci.SshNet;
using System.Reflection;

namespace TallyConsoleApplication
{
	/// <summary>
	/// This is the startup form.
	/// </summary>
	public partial class frmTallySystem : Form
	{
		/// <summary>
		/// Replaces the caller's variable with a new, empty list that allows edit, add and remove,
		/// and hooks both list events to this form. The list the variable held before keeps
		/// whatever handlers it had. The overload below does the same for a plain BindingList.
		/// </summary>
		private void InitializeBindingList<T>(ref SortableBindingList<T> l)
		{
			l = new SortableBindingList<T>();
			l.AllowEdit = true;
			l.AllowNew = true;
			l.AllowRemove = true;
			l.AddingNew += new AddingNewEventHandler(l_AddingNew);
			l.ListChanged += new ListChangedEventHandler(l_ListChanged);
		}

		private void InitializeBindingList<T>(ref BindingList<T> l)
		{
			l = new BindingList<T>();
			l.AllowEdit = true;
			l.AllowNew = true;
			l.AllowRemove = true;
			l.AddingNew += new AddingNewEventHandler(l_AddingNew);
			l.ListChanged += new ListChangedEventHandler(l_ListChanged);
		}

		private void l_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemDeleted)
			{
			}
			else if (e.ListChangedType == ListChangedType.Reset)
			{
			}
			else if (e.ListChangedType == ListChangedType.ItemAdded)
			{
			}
			else if (e.ListChangedType == ListChangedType.ItemChanged)
			{
			}
		}

		private void l_AddingNew(object sender, AddingNewEventArgs e)
		{
			Object obj = e.NewObject;
		}

		/// <summary>
		/// Works like InitializeBindingList, but the new filter list gets no AddingNew or
		/// ListChanged handlers.
		/// </summary>
		private void InitializeFilterBindingList<T>(ref FilterBindingList<T> l)
		{
			l = new FilterBindingList<T>();
			l.AllowEdit = true;
			l.AllowNew = true;
			l.AllowRemove = true;
		}

		/// <summary>
		/// Handles dynamic column header text for switcher inputs such as,
		///     "C1 Inputs (1) (C1-IS-1)"
		/// </summary>
		private string DynamicColumnHeaderTextIOSpec(DynamicTableGridView tgv, string columnName)
		{
			// Returns columnName unchanged unless it parses as a dynamic column with this grid's
			// prefix and its underlying name also parses as a switcher or router source. The three
			// values below are filled by the first parse.
			int suffixNumber = 0;
			int outputNumber = 0;
			string underlyingColumnName = "";

			if (Utils.ReadDynamicColumnName(columnName, tgv.DynamicColumnPrefix, ref outputNumber, ref suffixNumber, ref underlyingColumnName))
			{
				// The passed in name was a dynamic source column
				string srcDevName = "";
				string levName = "";
				string inpName = "";

				if (Utils.ReadSwitcherRouterName(underlyingColumnName, ref srcDevName, ref levName, ref inpName))
				{
					// Check if the source is a routing switcher
					string nextSrcColumnName = Utils.MakeDynamicColumnName(tgv.DynamicColumnPrefix, outputNumber, suffixNumber + 1, srcDevName + (levName == "" ? "" : "[" + levName + "]"));
					bool nextSrcColumnIsPresent = false;

					// check for the next available dynamic column of the same type

					foreach (DynamicColumnInfo info in tgv.dynamicColumnList)
					{
						if (info.Name == nextSrcColumnName)
						{
							nextSrcColumnIsPresent = true;
							break;
						}
					}

					// For device C1 with no level, suffix 0 and a second column present, this
					// yields "C1 Inputs (1) (" + columnName + ")". With level V it reads "C1 Level
					// V Inputs ...". A lone column with suffix 0 gets no number, so numbering
					// appears only when there are several columns.
					string srcHeaderText = srcDevName;
					if (levName != "")
						srcHeaderText += " Level " + levName;
					srcHeaderText += " Inputs";
					if (suffixNumber > 0 | nextSrcColumnIsPresent)
						srcHeaderText += " (" + (suffixNumber + 1).ToString() + ")";

					srcHeaderText += " (" + columnName + ")";

					return srcHeaderText;

				}
			}

			return columnName;
		}

		/// <summary>
		/// Handles dynamic column header text for tally area destinations such as,
		///     "Destinations (1)"
		/// </summary>
		private string DynamicColumnHeaderTextTallyArea(DynamicTableGridView tgv, string columnName)
		{
			// Any dynamic column with this grid's prefix is headed by its suffix plus one, so
			// suffix 0 gives "Destinations (1)" and suffix 2 gives "Destinations (3)". Other names
			// come back unchanged.
			int suffixNumber = 0;
			int outputNumber = 0;
			string underlyingColumnName = "";

			if (Utils.ReadDynamicColumnName(columnName, tgv.DynamicColumnPrefix, ref outputNumber, ref suffixNumber, ref underlyingColumnName))
			{
				// The passed in name was a dynamic destination column
				return "Destinations (" + (suffixNumber + 1).ToString() + ")";
			}

			return columnName;
		}

		public static DynamicTableGridView[] GetGridViewList()
		{
			// Hands out the shared static array itself, so changes made through it are seen by
			// every caller.
			return gridViewList;
		}

		private void frmTallySystem_Load(object sender, EventArgs e)
		{
			// Stored so that the progress dialog placement and the library loading further down
			// can reach this instance.
			mainFormControl = this;
			tscTables.SetMainForm(this);
			bool loadSavedSessionIsCalledInitially = false;
			List<TSIActiveMergeEntry> tsiActiveSettings = new List<TSIActiveMergeEntry>();
			// Push the console region down a bit to prevent it being obscured by site messages.
			splitContainerConsole.Height = ClientSize.Height - 55;
			// The folders and startup session values read later in this method come from these two
			// loads, so they must stay ahead of everything else.
			LoadRegistrySettings();
			Config.LoadConfigurationXML();

			wiz = new WizardNavigation();

			DirectoryInfo di = new DirectoryInfo(Config.WizardsFolder);
			if (di.Exists)
			{
				// On Windows, a three-letter extension pattern also matches longer extensions such
				// as .navx, so each name is checked again below and such files are only logged.
				FileInfo[] fiList = di.GetFiles("*.nav", SearchOption.AllDirectories);
				foreach (FileInfo fi in fiList)
				{

					if (!fi.Name.EndsWith(".nav", StringComparison.OrdinalIgnoreCase))
						Trace.Write("Searching for navigation files.  Ignoring: " + fi.FullName);
					else
					{
						Trace.Write("Loading wizard navigation file: " + fi.FullName);
						LoadDefinitionResult r = wiz.LoadNavigationDefinition(fi.FullName);
						// A parse error is shown for that file and the remaining files still load;
						// any other result passes without a message.
						if (r == LoadDefinitionResult.PARSE_ERROR)
							MessageBox.Show("Error while parsing wizard navigation file " + fi.Name, "Parse Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

				// Populate the wizard drop down list.
				List<WizardNavigation.WizardEntry> entries = wiz.GetWizards();

				// Menu items are added in ascending title order.
				var sortedWizardList = from entry in entries orderby entry.wizardTitle ascending select entry;

				// An exception from any entry stops the menu build for the entries after it, but
				// startup carries on.
				try
				{
					foreach (WizardNavigation.WizardEntry e2 in sortedWizardList)
					{
						// Entries whose HTML file is not resolved get no menu item.
						FileInfo fi = GetWizardFileInfo(e2.wizardHTMLFile);
						if (fi != null)
						{
							ToolStripMenuItem newMenuItem = new ToolStripMenuItem();
							// A title "02-Port-Setup" splits into three fragments and becomes
							// "Port Setup"; a title with no dash is used as it is.
							string[] titleFragments = e2.wizardTitle.Split('-');
							if (titleFragments.Length > 1)
							{
								// ignore the first element (it's a number)
								string sep = " ";
								newMenuItem.Text = String.Join(sep, titleFragments, 1, titleFragments.Length - 1);
							}
							else
								newMenuItem.Text = e2.wizardTitle;
							// All items share one Click handler, so the entry travels in Tag.
							newMenuItem.Tag = e2;
							newMenuItem.Click += new EventHandler(Wiz_Entry_Click);


							wizardToolStripMenuItem.DropDownItems.Add(newMenuItem);
						}
					}
				}
				catch (Exception ex)
				{
					Trace.WriteException(ex);
				}
			}
			else
				Trace.Write("No wizard files found within " + Config.WizardsFolder);

			NavigateToTable(TableType.NONE, null, true);
			// Fixed size mode with a one-pixel-high item size collapses the tab headers, leaving
			// the pages to be chosen from code such as NavigateToTable above.
			resourceTableTab.SizeMode = TabSizeMode.Fixed;
			resourceTableTab.ItemSize = new Size(0, 1);
			resourceTableTab.Visible = true;
			MVPConfigurationPanel.Visible = false;
			portConfigurationPanel.Visible = true;
			// Both panels are placed at the same position, with the MVP panel starting hidden.
			MVPConfigurationPanel.Top = portConfigurationPanel.Top;
			// The layout and tally-map controls kept here are wired to their tool strips at the
			// end of this method, which needs these assignments to have run first.
			rcpLayoutControl = RCPLayoutWall;
			tallyMapControl = tallyMapWall;

			pasteOperationActive = false;

			Config.PrecheckCableChange = true;

			// Both types are added to the tally type table further down, so the array must exist
			// before that loop.
			predefinedTallyTypes = new TallyTypePredefStruct[] {
				new TallyTypePredefStruct(Config.DefinedTallyTypePGM, TallyTypeIndex.PROGRAM_IDX),
				new TallyTypePredefStruct(Config.DefinedTallyTypePST, TallyTypeIndex.PRESET_IDX)
			};

			rIO = new ResourceIO();

			Trace.Write("Loading " + Config.DefinitionsFolder + resourceIOListTemplateDefinition);
			// Only FILE_MISSING leads to the retry in the application folder, and only a second
			// FILE_MISSING shows a message. The resource device and status device templates below
			// follow the same pattern.
			LoadDefinitionResult r2 = rIO.LoadXMLDefinition(Config.DefinitionsFolder + resourceIOListTemplateDefinition);
			if (r2 == LoadDefinitionResult.FILE_MISSING)
			{
				Trace.Write("Could not locate definition file in " + Config.DefinitionsFolder + ".  Falling back to application folder " + Application.StartupPath);
				Trace.Write("Loading " + Application.StartupPath + "\\DeviceIOList.dev");
				r2 = rIO.LoadXMLDefinition(Application.StartupPath + "\\DeviceIOList.dev");
				if (r2 == LoadDefinitionResult.FILE_MISSING)
					MessageBox.Show("Unable to locate definition file: DeviceIOList.dev\nPlease make sure this file exists in " + Config.DefinitionsFolder, "Load Definitions", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			rd = new ResourceDeviceTemplate();
			Trace.Write("Loading " + Config.DefinitionsFolder + resourceDevTemplateDefinition);
			LoadDefinitionResult r3 = rd.LoadXMLDefinition(Config.DefinitionsFolder + resourceDevTemplateDefinition);
			if (r3 == LoadDefinitionResult.FILE_MISSING)
			{
				Trace.Write("Could not locate definition file in " + Config.DefinitionsFolder + ".  Falling back to application folder " + Application.StartupPath);
				Trace.Write("Loading " + Application.StartupPath + "\\ResourceDevices.dev");
				r3 = rd.LoadXMLDefinition(Application.StartupPath + "\\ResourceDevices.dev");
				if (r3 == LoadDefinitionResult.FILE_MISSING)
					MessageBox.Show("Unable to locate definition file: ResourceDevices.dev\n" +
						"Please change the Definitions Folder in the Configuration page to the correct location and restart the application.",
						"Load Definitions", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			sd = new StatusDeviceTemplate();
			Trace.Write("Loading " + Config.DefinitionsFolder + statusDevTemplateDefinition);
			LoadDefinitionResult r4 = sd.LoadXMLDefinition(Config.DefinitionsFolder + statusDevTemplateDefinition);
			if (r4 == LoadDefinitionResult.FILE_MISSING)
			{
				Trace.Write("Could not locate definition file in " + Config.DefinitionsFolder + ".  Falling back to application folder " + Application.StartupPath);
				Trace.Write("Loading " + Application.StartupPath + "\\StatusDevices.dev");
				r4 = sd.LoadXMLDefinition(Application.StartupPath + "\\StatusDevices.dev");
				if (r4 == LoadDefinitionResult.FILE_MISSING)
					MessageBox.Show("Unable to locate definition file: StatusDevices.dev\nPlease make sure this file exists in " + Config.DefinitionsFolder, "Load Definitions", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}


			Trace.Write("Loading Functions.def");
			// Functions.def is handled differently: a parse error at the first path is reported,
			// and the function assistant gets its list after an OK load from either path. A
			// fallback result other than OK or FILE_MISSING leaves the assistant without a list
			// and shows nothing.
			LoadDefinitionResult r5 = expressionDefinition.LoadDefinition(Config.DefinitionsFolder + functionsDefinition);
			if (r5 == LoadDefinitionResult.FILE_MISSING)
			{
				Trace.Write("Could not locate function definition file in " + Config.DefinitionsFolder + ".  Falling back to application folder " + Application.StartupPath);
				Trace.Write("Loading " + Application.StartupPath + "\\Functions.def");
				r5 = expressionDefinition.LoadDefinition(Application.StartupPath + "\\Functions.def");
				if (r5 == LoadDefinitionResult.FILE_MISSING)
					MessageBox.Show("Unable to locate definition file: Functions.def\nPlease make sure this file exists in " + Config.DefinitionsFolder, "Load Definitions", MessageBoxButtons.OK, MessageBoxIcon.Error);
				else if (r5 == LoadDefinitionResult.OK)
					funcAssist.SetFuncList(expressionDefinition.GetFunctionDefinitionList());
			}
			else if (r5 == LoadDefinitionResult.PARSE_ERROR)
				MessageBox.Show("Parse error with definition file: Functions.def.  File may be corrupted.", "Load Definitions", MessageBoxButtons.OK, MessageBoxIcon.Error);
			else
			{
				funcAssist.SetFuncList(expressionDefinition.GetFunctionDefinitionList());
			}

			for (int i = 0; i < predefinedTallyTypes.Length; i++)
			{
				TallyTypePredefStruct tlStruct = predefinedTallyTypes[i];
				// Each predefined type becomes a table entry under its configured name, in array
				// order.
				Tables.Add(Tables.tallyTypeList, new TallyType(tlStruct.TallyTypeName));
			}

			// This timer polls every 500 ms from load onward. The status label timer below is set
			// to 1000 ms but is not started here.
			tmr_CheckMenuColumns.Elapsed += new ElapsedEventHandler(tmr_CheckMenuColumns_Elapsed);
			tmr_CheckMenuColumns.Interval = 500;
			tmr_CheckMenuColumns.Start();

			tmr_UpdateDataComStatusLbl.Elapsed += new ElapsedEventHandler(tmr_UpdateDataComStatusLbl_Elapsed);
			tmr_UpdateDataComStatusLbl.Interval = 1000;

			restoreProcess.FailedFTPDownload += restore_FailedFTPDownload;
			restoreProcess.FailedRestore += restore_FailedRestore;
			restoreProcess.FinishedRestore += restore_FinishedRestore;

			// Each grid is given the array of tree-list refresh routines it calls back, and some
			// grids get several. The source grid, for example, is given the source, signal and
			// destination name refreshes.
			portDeviceGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListAllPortNames });
			TSIGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListTSINames });
			sourceGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListSourceNames, UpdateTreeListSignalNames, UpdateTreeListDestinationNames });
			inputDefnGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListInputDefinitionNames });
			destGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListDestinationNames });
			signalGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListSignalNames });
			ParallelDeviceGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListInterfaceDeviceNames });
			UMDGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListUMDNames });
			monitorWallGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListMonitorWalls, UpdateTreeListRCPLayouts, UpdateTreeListTallyMaps });
			GPIOutGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListGPIOutputNames });
			GPIInputDefinitionGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListGPIInputUnits });
			macroEditorGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListRCPButtonGroupProperties, UpdateTreeListRCPMacroDefinitionNames });
			deviceExpGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListStatusDeviceExpressions });
			outCtrlGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListOutputControlExpressions });
			globExpGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListExtendedGlobalExpressions });
			resIOGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListNamedIONames });
			RCPButtonGroupsGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListRCPButtonGroups, UpdateTreeListRCPButtonGroupProperties, UpdateTreeListRCPMacroDefinitionNames});

			// Each grid gets a passive validation routine and a cell change routine. From
			// TSIGridView on, the grids pass null in place of the cell change routine.
			portDeviceGridView.SetRowOperationCallbackFunctions(portDeviceGridView_PassiveValidation, portDeviceGridView_CellChangeLogic);
			sourceGridView.SetRowOperationCallbackFunctions(sourceGridView_PassiveValidation, sourceGridView_CellChangeLogic);
			destGridView.SetRowOperationCallbackFunctions(destGridView_PassiveValidation, destGridView_CellChangeLogic);
			UMDGridView.SetRowOperationCallbackFunctions(UMDGridView_PassiveValidation, UMDGridView_CellChangeLogic);
			GPIOutGridView.SetRowOperationCallbackFunctions(GPIOutGridView_PassiveValidation, GPIOutGridView_CellChangeLogic);
			deviceExpGridView.SetRowOperationCallbackFunctions(DeviceExpGridView_PassiveValidation, DeviceExpGridView_CellChangeLogic);
			outCtrlGridView.SetRowOperationCallbackFunctions(OutputCtrlExpGridView_PassiveValidation, OutputCtrlGridView_CellChangeLogic);
			globExpGridView.SetRowOperationCallbackFunctions(GlobalExpGridView_PassiveValidation, GlobalExpGridView_CellChangeLogic);
			resIOGridView.SetRowOperationCallbackFunctions(ResourceIOGridView_PassiveValidation, resIOGridView_CellChangeLogic);
			TSIGridView.SetRowOperationCallbackFunctions(TSIGridView_PassiveValidation, null);
			inputDefnGridView.SetRowOperationCallbackFunctions(InputDefnGridView_PassiveValidation, null);
			signalGridView.SetRowOperationCallbackFunctions(signalGridView_PassiveValidation, null);
			ParallelDeviceGridView.SetRowOperationCallbackFunctions(ParallelDeviceGridView_PassiveValidation, null);
			monitorWallGridView.SetRowOperationCallbackFunctions(MonitorWallGridView_PassiveValidation, null);
			GPIInputDefinitionGridView.SetRowOperationCallbackFunctions(GPIInputDefnGridView_PassiveValidation, null);
			macroEditorGridView.SetRowOperationCallbackFunctions(RCPMacroDefnGridView_PassiveValidation, null);
			RCPButtonGroupsGridView.SetRowOperationCallbackFunctions(RCPButtonGroupsGridView_PassiveValidation, null);
			tallyMapInputsGridView.SetRowOperationCallbackFunctions(TallyMapInputsGridView_PassiveValidation, null);
			tallyAreasListGridView.SetRowOperationCallbackFunctions(TallyAreasListGridView_PassiveValidation, null);
			tallyAreaGridView.SetRowOperationCallbackFunctions(TallyAreaEntryGridView_PassiveValidation, null);

			Trace.Write("Tally System Console 2 application started");
			Trace.Write("Build date: 01-11-2018 (" + 647 + ")");

			// Element 0 is the program path, so a count above 1 means there are real arguments,
			// and the loop starts at 1.
			if (Environment.GetCommandLineArgs().Length > 1)
			{
				// Process command line parameters.  Create a command line info structure to hold all the data and parameters.
				List<MergeSessionInfo> fNames = new List<MergeSessionInfo>();
				MergeType mergeTypeOverride = MergeType.ASK_USER;
				bool readOnlySess = false;
				// Arguments are read left to right. The merge type and read-only flag in force are
				// copied into each session file as it is met, so "-ro a.ses -rw b.ses" loads a
				// read-only and b read-write. Switches after the last file reach no file.
				for (int elem = 1; elem < Environment.GetCommandLineArgs().Length; elem++)
				{
					string param = Environment.GetCommandLineArgs()[elem];
					Trace.Write("Command line: Found parameter '" + param + "'");
					// A switch needs at least two characters after the prefix, so a lone "-x" is
					// not a switch and falls through to the file branch, as does an existing file
					// (an absolute path starts with '/' under Mono).
					if (param.Length > 2 && (param[0] == '/' || param[0] == '-' ) && !File.Exists(param))
					{
						// First character indicates this is some type of switch
						string s = param.Substring(1).ToLower();
						if (s == "mo")
							mergeTypeOverride = MergeType.OVERWRITE;
						else if (s == "ml")
							mergeTypeOverride = MergeType.LEAVE;
						else if (s == "ma")
							mergeTypeOverride = MergeType.ASK_USER;
						else if (s == "ns")
						{
							// Don't allow the current session to be overwritten remotely
							saveToolStripMenuItem.Enabled = false;
							Config.DisableSaveInMenu = true;
						}
						else if (s.StartsWith("set_tsi_ip:"))
						{
							// Update this TSI's IP address
							string setTSIIP_Params = param.Substring(1).Substring(s.IndexOf(':') + 1);
							// Expects a name and an address separated by a comma. Anything after
							// the second part is ignored, and fewer than two parts is only logged.
							string[] tsiname_ip = setTSIIP_Params.Split(',');
							if (tsiname_ip.Length >= 2)
							{
								IPAddress newIP = new IPAddress(tsiname_ip[1]);
								if (String.IsNullOrEmpty(tsiname_ip[0]) || !newIP.IsValidAddress())
									Trace.Write("'set_tsi_ip' command line switch contains invalid parameters");
								else
								{
									// Schedule a change of TSI IP after the session merge completes
									Config.ReplaceTSIIP = true;
									cmdLineReplaceTSIName = tsiname_ip[0];
									cmdLineReplaceTSIIP = tsiname_ip[1];
								}
							}
							else
								Trace.Write("'set_tsi_ip' command line switch contains invalid parameters");
						}
						else if (s.StartsWith("set_tsi_active:"))
						{
							// Update a TSI's active in the current MVP session
							string setTSIIP_Params = param.Substring(1).Substring(s.IndexOf(':') + 1);
							// Each comma-separated entry is a sign followed by a name, so
							// "/set_tsi_active:+A,-B" queues A to become active and B to become
							// inactive. Entries shorter than two characters or without a leading +
							// or - are skipped silently.
							string[] tsiActive = setTSIIP_Params.Split(',');

							foreach (string tsiEntry in tsiActive)
							{
								if (tsiEntry.Length >= 2 && (tsiEntry[0] == '+' || tsiEntry[0] == '-'))
								{
									string tsiName = tsiEntry.Substring(1);
									TSIActiveMergeEntry.TSIActiveStates act;
									if (tsiEntry[0] == '+')
										act = TSIActiveMergeEntry.TSIActiveStates.SET_ACTIVE;
									else
										act = TSIActiveMergeEntry.TSIActiveStates.SET_INACTIVE;
									// The entries are only recorded here. They are applied after
									// the session loads below, so they override the loaded state.
									tsiActiveSettings.Add(new TSIActiveMergeEntry(tsiName, act));
								}
							}
						}
						else if (s == "ro")
							readOnlySess = true;
						else if (s == "rw")
							readOnlySess = false;
						else
						{
							Trace.Write("Unrecognized switch on the command line: " + param);
						}
					}
					else
					{
						// Not a switch, so assume this is a file
						int separator = param.LastIndexOf('.');
						if (separator > 0)
						{
							// extension found
							string ext = param.Substring(separator).ToLower();
							if (ext == ".ini")
							{
								// The first .ini wins; later ones are logged and ignored.
								if (String.IsNullOrEmpty(customInterfaceFile))
								{
									customInterfaceFile = param;
								}
								else
									Trace.Write("A previous custom interface file has already been applied.  Ignoring parameter '" + param + "'");
							}
							else
							{
								// Save the parameter and merge options for use during the for loop.
								// Delay the actual load until the end after the loop completes.
								MergeSessionInfo sess = new MergeSessionInfo(param, readOnlySess, mergeTypeOverride);
								fNames.Add(sess);
							}
						}
					}
				}

				// All collected files are merged together once parsing ends, starting from a
				// cleared session. This flag keeps the startup session and library loading below
				// from running.
				if (fNames.Count > 0)
				{
					loadSavedSessionIsCalledInitially = true;
					ClearSessionData();


					sessionLoadForm = new frmSessionLoadProgress();
					sessionLoadForm.Top = (mainFormControl.Height - sessionLoadForm.Height) / 2;
					sessionLoadForm.Left = (mainFormControl.Width - sessionLoadForm.Width) / 2;

					// The merge runs on a thread-pool thread while ShowDialog below runs the
					// dialog's own message loop on this thread.
					ThreadPool.QueueUserWorkItem(new WaitCallback(MergeMultipleSessionsCmdLine), fNames);

					// Blocking call, will return when either the app merges all sessions
					// or if the user presses Cancel
					sessionLoadForm.ShowDialog();

					// LoadLibraries also clears this field, and then calls the same merge method
					// directly on the UI thread.
					sessionLoadForm = null; 
				}
			}

			

			// Without an .ini on the command line, the interface chosen with "Use on startup" in
			// Customize Interface is the one applied.
			if (String.IsNullOrEmpty(customInterfaceFile))
				customInterfaceFile = Config.CustomInterfaceFile;

			// Marks the session as unmodified after any command-line merges and before the startup
			// session load.
			SetModifiedSession(false);
			// With no command-line session, a startup session on a TSI takes precedence over a
			// local startup file. With neither, an empty session is built from the active
			// libraries.
			if (!loadSavedSessionIsCalledInitially)
			{
				if (!string.IsNullOrEmpty(Config.StartupSessionTsiName))
				{
					string remoteSessionInfo = "";
					// On success, the Session remote path, file and IP fields are filled by
					// reference, and the load path is the returned info followed by the remote
					// file name. On failure, nothing is loaded here.
					if (TSIRemoteSession.LoadRemoteSessionPath(Config.StartupSessionTsiName, ref Session.RemoteSessionPath, ref Session.RemoteSessionFile, ref Session.RemoteSessionIP, ref remoteSessionInfo, this))
					{
						Session.RemoteSessionTSIName = Config.StartupSessionTsiName;
						Utils.WriteDebugOutput01($"Calling InitSessionLoad {Utils.__LINE__()} {Utils.__FUNCTION__()} ");
						InitializeSessionLoad(remoteSessionInfo + Session.RemoteSessionFile, "", true);
					}
				}
				else if (!string.IsNullOrEmpty(Config.StartupSessionFile))
				{
					if (!string.IsNullOrEmpty(Config.StartupSessionTsiName))
					{
						// This is a remote session.
						string remoteSessionInfo = "";
						if (TSIRemoteSession.LoadRemoteSessionPath(Config.StartupSessionTsiName, ref Session.RemoteSessionPath, ref Session.RemoteSessionFile, ref Session.RemoteSessionIP, ref remoteSessionInfo, this))
						{
							Utils.WriteDebugOutput01($"Calling InitSessionLoad {Utils.__LINE__()} {Utils.__FUNCTION__()} ");
							InitializeSessionLoad(remoteSessionInfo + Session.RemoteSessionFile, "", true);
						}
					}
					else
					{
						Utils.WriteDebugOutput01($"Calling InitSessionLoad {Utils.__LINE__()} {Utils.__FUNCTION__()} ");
						// A local file is loaded with the last argument false, where both remote
						// loads pass true.
						InitializeSessionLoad(Config.StartupSessionFile, "", false);
					}
				}
				else
				{
					// The session is cleared before LoadLibraries so that the library contents
					// merge into an empty session.
					ClearSessionData();
					// Load the library if there's at least one library that's active
					LoadLibraries();


					SetActiveSession("<New Unsaved Session>");
					UpdateConnectionMenu();
				}
			}

			// set any active session settings brought in by command line parameters
			if (tsiActiveSettings.Count > 0)
			{
				// Names not found in TSISystemList are skipped. Because this runs after the loads
				// above, these settings override what the loaded sessions set.
				foreach (TSIActiveMergeEntry t in tsiActiveSettings)
				{
					TSISystem tsi = TSISystemList.GetTSISystem(t.TSIName);
					if (tsi != null)
					{
						TSIActiveMergeEntry.TSIActiveStates act = TSIActiveMergeEntry.GetActiveSetting(t.ActiveSetting);
						if (act == TSIActiveMergeEntry.TSIActiveStates.SET_ACTIVE)
							tsi.Active = true;
						else
							tsi.Active = false;
					}
				}
			}

			// A session load applies the interface file too; this covers a start with no session.
			if (!String.IsNullOrEmpty(customInterfaceFile))
				LoadCustomInterfaceFile(customInterfaceFile);
			RefreshMRUItemsInMenu();

			monitorWallToolStripControl.SetParentMonitorWallControl(monitorWallControl);
			RCPLayoutEditorToolStripControl.SetParentMonitorWallControl(rcpLayoutControl);
			GetTallyMapLayoutEditorControlStrip().SetParentMonitorWallControl(tallyMapControl);

			ShowBackupSessionToTSIToolStripMenuItem();
		}

		public void ShutdownApplication()
		{
			// Close must run on the UI thread. From another thread, the call is posted back to
			// itself and returns at once without waiting for the window to close.
			if (!InvokeRequired)
				Close();
			else
				BeginInvoke(new MethodInvoker(ShutdownApplication));
		}

		public void SetCfgFormUDPShutdownTask(Task t)
		{
			// Only stores the task; nothing in this method waits on it.
			cfgFormUDPShutdownTask = t;
		}

		public bool ResourceInputTableSelected
		{
			get
			{
				return resIOSelectedInput;
			}
		}

		public StatusDeviceTemplate GetStatusDeviceLibrary()
		{
			return sd;
		}

		public ResourceDeviceTemplate GetResourceDeviceLibrary()
		{
			return rd;
		}

		private void LoadLibraries()
		{
			// Each active library name is looked up under the library folder, and missing files
			// are skipped without a message. The rest are merged in the order given, read-write
			// and with OVERWRITE.
			List<MergeSessionInfo> libraryFiles = new List<MergeSessionInfo>();
			string[] libs = Config.GetActiveLibraries();
			foreach (string libName in libs)
			{
				FileInfo fi = new FileInfo(Config.LibraryFolder + libName);

				if (fi.Exists)
				{
					Trace.Write("Discovered library: " + fi.FullName);
					libraryFiles.Add(new MergeSessionInfo(fi.FullName, false, MergeType.OVERWRITE));
				}

			}

			if (libraryFiles.Count > 0)
			{
				// With no progress dialog, the merge is called directly on this thread rather than
				// queued to the thread pool as the command-line path does.
				mainFormControl.sessionLoadForm = null;
				MergeMultipleSessionsCmdLine(libraryFiles);
			}
			// Clear out metadata and options so that they can't be saved in the main session.
			Session.metadataEntries.Clear();
			Session.optionEntries.Clear();

		}

	}
}
