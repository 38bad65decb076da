/*
 * Holds the application's settings in static fields and moves them between built-in defaults, the
 * Windows registry and an XML file. Two groups of settings share one registry key.
 * DefaultAppConfig, SaveAppRegistrySettings and LoadAppRegistrySettings handle folders, timeouts,
 * connect ports and the recent-file list. DefaultConfig, SaveConfigRegistrySettings and
 * LoadConfigRegistrySettings handle user preferences, and each loader calls its defaults method
 * first, so a value missing from the registry keeps its default. Reads look under LocalMachine and
 * fall back to CurrentUser only when the key is absent there, while the group saves go through
 * OpenSubKeyForWrite, which falls back to CurrentUser when LocalMachine cannot be written. The
 * network list goes to and from Configuration.xml in SavedCfgFolder, and the library list lives in
 * its own subkey under numbered value names.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Apart from the empty constructor and the nested SaveToReg, every member is static, so all
    /// callers read and change one shared set of values.
    /// </summary>
    class Config
    {
        #region Reg setting Constants
        /// <summary>
        /// Registry path, relative to a hive, under which the settings of this class are stored. It
        /// is public, so other classes can open the same key. The loaders try it under LocalMachine
        /// before CurrentUser.
        /// </summary>
        public const string SUBKEY = @"Software\Brightfield Systems\Tally Console 2";
        /// <summary>
        /// Separate key for the active library list. Its values are named by position, "0", "1" and
        /// so on, as SaveActiveLibraries writes them.
        /// </summary>
        private const string LIBRARY_SUBKEY = @"Software\Brightfield Systems\Tally Console 2\Library Files";
        /// <summary>
        /// Registry value names for the recent-file slots, in order: entry i of MRUList is stored
        /// under MRUConfigStrings[i], so index 0 holds the newest file. The four names bound the
        /// list at four entries, the length that AddMRUItem trims to.
        /// </summary>
        private static readonly string[] MRUConfigStrings = new string[]{"MRU1","MRU2","MRU3","MRU4"};

        #region constant default values
        /// <summary>
        /// Port defaults copied into the port fields by DefaultAppConfig (TSI and TSCNET) and by
        /// DefaultConfig (license and UDP). A value stored in the registry replaces a default on
        /// load where a loader reads it.
        /// </summary>
        private const int DEFAULT_TSI_PORT=10014;
        private const int DEFAULT_TSCNET_PORT=10015;
        private const int DEFAULT_LICENSE_PORT=10002;
        private const int DEFAULT_UDP_PORT=10021;
        public const int DEFAULT_TCPIP_PORT=10023;
        public const int DEFAULT_WHOISONLINE_QUERY_INTERVAL=1000;
        #endregion
        //Application Constants 
        private const String TSI_CONNECT_PORT="TSIConnectPort";
        /// <summary>
        /// From here on the constants are registry value names, not values. Renaming one hides
        /// settings saved earlier from the loaders, which then keep the defaults.
        /// </summary>
        private const String TSCNET_CONNECT_PORT="TSCNETConnectPort";

        //Config Constants
        private const String AUTOCONNECT="AutoConnect";  //REGISTRY DWORD - whether tsc application should autoconnect on startup or not
        private const String DEFINITION_FOLDER="DefinitionsFolder";
        private const String LIBRARY_FOLDER="LibraryFolder";
        private const String SAVE_CONFIG_FOLDER="SavedConfigFolder";
        private const String INSTALL_FOLDER="InstallFolder";
        private const String WIZARD_FOLDER="WizardsFolder";
        private const String REMOTE_TEMP_FOLDER=" RemoteTempFolder ";
        
        /// <summary>
        /// Value names for the application group: these timeouts and the delay are written by
        /// SaveAppRegistrySettings and read back by LoadAppRegistrySettings.
        /// </summary>
        private const String CONNECT_TIMEOUT="ConnectionTimeout";
        private const String LICENSE_TIMEOUT="LicenseTimeout";
        private const String LOGIN_TIMEOUT="LoginTimeout";
        private const String MESSAGE_DELAY="MessageDelay";
        private const String GPI_INPUT_START_ZERO="GPIInputBeginZero";
        /// <summary>
        /// These three strings serve twice, as registry value names and as the default contents of
        /// DefinedTallyTypePGM, DefinedTallyTypePST and DefinedTallyTypeNORMAL. A fresh save
        /// therefore stores "PGM" under the name "PGM".
        /// </summary>
        private const string PREDEFINED_TALLY_TYPE_PROGRAM="PGM";
        private const string PREDEFINED_TALLY_TYPE_PRESET="PST";
        private const string PREDEFINED_TALLY_TYPE_NORMAL="NORMAL";
        /// <summary>
        /// Also used both as a value name and as the default of DefaultTallyArea, so a save with
        /// defaults stores TALLY_AREA_1 under the name TALLY_AREA_1.
        /// </summary>
        private const string DEFAULT_TALLY_AREA="TALLY_AREA_1";
        private const string FILTER_DA_DEVICE="FilterDADevice";  //filter device type "DA"
        private const string DA_INTERFACE_ACTIVE = "UseActiveTSIForDAInterface";  // when TSI file is imported into Tally console, auto-create "DA" interface
        private const string DA_INTERFACE_ID = "TSIInterfaceForDA";
        private const string INCREMENTAL_TSI_UPDATE="IncrementalTSIUpdate";
        private const string VALIDATE_TABLES="ValidateTables";
        private const string SHOW_FULL_SESSION_PATH="ShowFullSessionPath";	
        private const string STYLEA_DEFAULT="StyleADefault";
        private const string STYLEB_DEFAULT="StyleBDefault";
        private const string CUSTOM_INTERFACE="CustomInterface";
        private const string STARTUP_SESSION="StartupSession";
        private const string STARTUP_SESSION_TSINAME = "StartupSessionTsiName";
        private const string ADD_STATUS_DEVICE_PREFIX="AddStatusDevicePrefixInTSI";
        private const string SELECT_DEFAULT_STYLE_ON_DRAGDROP="SelectDefaultStyleOnDragDrop";
        private const string DEFAULT_DA_IMPORT_NAME="DefaultDAImportName";
        private const string OPEN_FOLDER="DefaultOpenFolder";	
        private const string DISPLAY_OBJ_OVERRIDE_METHOD="DisplayObjectOverrideMethod";
        private const string ADD_DEFAULT_IO_NAME="AddIONameToTableWhenUsed";
        private const string NAME_COLUMN_READONLY="NameColumnReadOnly";
        /// <summary>
        /// Older value name. LoadConfigRegistrySettings reads it into
        /// ShowSetDefaultConfigOnExitPrompt only when PromptSetDefaultConfigOnExit is absent, and
        /// no save method here writes it.
        /// </summary>
        private const string PROMPT_OPEN_SESSION_NEXT_TIME="PromptOpenSessionNextTime";
        private const string IGNORE_OLDER_BUILD_DATE="IgnoreOlderSavedBuildDate";
        private const string TSI_DIRECT_COMM_MODE="TSIDirectCommunicationMode";
        private const string DEFAULT_TALLY_TEXT_SIZE="TallyTextSize";
        private const string DIRECTED_NIC_BROADCAST_ON_DISCOVERY = "DirectedNICBroadcastOnDiscovery";
        private const string DEFAULT_CUSTOM_TALLY_FONT_SIZE="CustomTallyTextFontSize";
        private const string AUTOMATIC_CREATE_SWITCHER_BUS="AutomaticCreateSwitcherBus";
        private const string USE_MIN_BACKUP_FREESPACE="UseMinimumBackupFreeSpace";
        private const string USE_MAX_BACKUP_SIZE="UseMaximumBackupSize";
        private const string MINIMUM_BACKUP_FREESPACE="MinimumBackupFreeSpace";
        private const string MAXIMUM_BACKUP_SIZE="MaximumBackupSize";
        private const string USE_UDP_QUERY_INTERVAL="UseUdpQueryInterval";
        private const string UDP_QUERY_INTERVAL="UdpQueryInterval";
        private const string LOCAL_BACKUP_FOLDER="LocalBackupFolder";
        private const string TABLE_SORT_METHOD="TableSortMethod";	
        private const string XMIT_READONLY_ENTRIES="TransmitReadOnlyEntries";
        private const string VGPI_DEFAULT_PREFIX="VirtualGPIOutputPrefix";
        public const string PROMPT_SAVE_ON_EXIT="PromptSaveConfigOnExit";  //DWORD - whether to save config on exit
        private const string AUTO_SAVE_ON_EXIT="AutoSaveConfigOnExit";
        public const string PROMPT_SET_DEFAULT_CFG_ON_EXIT="PromptSetDefaultConfigOnExit";    //Whether to prompt user on exit if want to set current environment as default
        private const string AUTO_SET_DEFAULT_CFG_ON_EXIT="AutoSetDefaultConfigOnExit";
        private const string DISABLE_IO_SELECTION="DisableIOSelection";
        private const string MERGE_BACKUP="MergeBackup";
        private const string NORMAL_BACKUP="NormalBackup";
        /// <summary>
        /// Read by GetDevRegKeys, and created there when missing. Neither group save nor group load
        /// touches it.
        /// </summary>
        private const string DEV_FORCE_BACKUP = "DevForceBackup";
        private const string SEND_ONLY_SRC_SHORTLONGNAME="SendSrcWithShortLongName";
        private const string TSI_CONFIG_AUTO_SELECT = " TSIConfigAutoSelect ";
        public const string TSIOPEN_WIDTH=" TSIOpenWidth";
        public const string TSIOPEN_ADVANCED=" TSIOpenAdvanced";
        private const string LEGACY_GPI_DT_SPEC = "LegacyGPIDTSpec";
        private const string CONFIG_OPEN_CLOSE_MESSAGES = "ConfigOpenCloseMessages";

        // MRU List
        private const string MRU1="MRU1";
        private const string MRU2="MRU2";
        private const string MRU3="MRU3";
        private const string MRU4="MRU4";
        #endregion
        #region Configuration variables
        /// <summary>
        /// Networks saved to and loaded from Configuration.xml. As a BindingList it raises
        /// ListChanged on Clear and Add, so controls bound to it follow the changes the loader
        /// makes.
        /// </summary>
        public static BindingList<TSINetwork> networkList = new BindingList<TSINetwork>();
        public static bool AutoConnect;
        public static int ConnectTimeout;
        public static int LicenseTimeout;
        public static int LoginTimeout;
        public static int MessageDelay;
        public static int TSIConnectPort;
        public static int TSCNetConnectPort;
        public static int LicensePort;
        public static int UDPPort;
        public static string InstallFolder;
        public static string DefinitionsFolder;
        public static string LibraryFolder;
        public static string WizardsFolder;
        public static string RemoteTempFolder;
        public static string SavedCfgFolder;
        public static bool GPIInputBeginAtZero;
        public static string DefinedTallyTypePGM;
        public static string DefinedTallyTypePST;
        public static string DefinedTallyTypeNORMAL;
        public static string DefaultTallyArea;
        public static bool FilterDADevice;
        public static bool UseActiveTSIForDAInterface;
        /// <summary>
        /// Defaults to 2 in DefaultConfig and is stored as a DWORD under TSIInterfaceForDA.
        /// </summary>
        public static int DAInterfaceNumber;
        public static bool IncrementalTSIUpdate;
        public static bool ValidateTables;
        public static bool ShowFullSessionPath;
        public static int StyleADefaultIdx;
        public static int StyleBDefaultIdx;
        public static string CustomInterfaceFile;
        public static string StartupSessionFile;
        public static string StartupSessionTsiName;
        public static bool AddStatusDevicePrefix;
        public static bool SelectDefaultStyleOnDragDrop;
        public static string DefaultDAImportName;
        public static string OpenFolder;
        /// <summary>
        /// Recent files, newest first, with at most four entries after AddMRUItem.
        /// LoadAppRegistrySettings fills it from the MRU value names and skips any that are missing
        /// or empty.
        /// </summary>
        public static List<string> MRUList=new List<string>();
        /// <summary>
        /// Stored in the registry as its integer value and cast back on load. The cast accepts any
        /// stored integer.
        /// </summary>
        public static DisplayObjectOverrideTypes DisplayObjectOverrideMethod;
        public static bool AddDefaultIONameWhenUsed;
        public static bool NameColumnReadOnly;  //prevent Name column from showing edit text dialog
        public static bool PromptOpenSessionNextTime;
        public static bool IgnoreOlderSavedBuildDate;
        public static int DefaultTallyTextSize;
        public static int CustomTallyFontSize;
        public static bool TSIDirectCommunicationMode;
        public static bool DirectedNICBroadcastDiscovery;
        public static bool CreateSwitcherBus;
        public static bool UseMinBackupFreeSpace;
        public static bool UseMaxBackupSize;
        public static bool UseUdpQueryIntval;
        public static int MinBackupFreeSpace;
        public static int MaxBackupSize;
        public static int UdpQueryInterval;
        public static string LocalBackupFolder;
        /// <summary>
        /// Saved and loaded like DisplayObjectOverrideMethod, as an integer cast to and from the
        /// enum.
        /// </summary>
        public static TableSortMethods TableSortMethod;
        public static bool TransmitReadOnlyEntries;
        public static bool PrecheckCableChange;
        public static string VGPIOutputDefaultPrefix;
        public static bool ShowSaveConfigOnExitPrompt;
        public static bool AutoSaveConfigOnExit;
        public static bool ShowSetDefaultConfigOnExitPrompt;
        public static bool AutoSetDefaultConfigOnExit;
        // upload backup parameters
        public static bool uploadDestinationDef;
        public static bool uploadInputNames;
        public static bool uploadOutputNames;
        public static bool autoBackupQuery;
        public static bool UDPBackupQuery;
        public static bool TCPBackupQuery;
        public static bool DisableIOSelection;
        public static bool MergeBkup;
        public static bool NormalBkup;
        public static bool DeveloperForceBkup;
        public static bool SendOnlySrcWithShortLongName;
        public static bool TSIConfigAutoSelect;
        public static bool LegacyGPIDTSpec;
        public static bool ConfigOpenCloseMsgs;
        public static bool DisableSaveInMenu;
        public static bool ReplaceTSIIP=false;   // when swapping between setups - for "safe" IP addresses
        #endregion

        /// <summary>
        /// Member order fixes the integers kept in StyleADefaultIdx and StyleBDefaultIdx: PRIMARY
        /// 0, SECONDARY 1, SHORT 2, LONG 3, OTHER_STYLE 4. Reordering the members changes what
        /// saved indexes mean.
        /// </summary>
        public enum StyleTypes
        {
            PRIMARY=0,
            SECONDARY,
            SHORT,
            LONG,
            OTHER_STYLE  //used for user-defined styles
        };

        /// <summary>
        /// An instance carries no state, since every setting is a static member used through the
        /// class name.
        /// </summary>
        public Config()
        {
            
        }

        /// <summary>
        /// load default application settings
        /// </summary>
        public static void DefaultAppConfig()
        {
            // Defaults for the application group. LoadAppRegistrySettings calls this first, so
            // these values stand wherever the registry has no entry. The timeouts and the delay
            // are plain integers whose unit is set by the code that uses them.
            ConnectTimeout = 4000;
            LicenseTimeout = 5000;
            LoginTimeout = 3000;
            MessageDelay = 10;
            DefinedTallyTypeNORMAL=PREDEFINED_TALLY_TYPE_NORMAL;
            // Folder holding the first module of the running assembly, with a trailing backslash
            // so file names can be appended directly, as SavedCfgFolder + "Configuration.xml"
            // does. A module at C:\App\tc.exe gives C:\App\. The open, backup and saved-config
            // folders start from this value.
            InstallFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + "\\";
            OpenFolder = InstallFolder;
            LocalBackupFolder=InstallFolder;
            SavedCfgFolder=InstallFolder;
            // Only the two connect ports are defaulted here, and they are the ports
            // SaveAppRegistrySettings writes.
            TSIConnectPort=DEFAULT_TSI_PORT;
            TSCNetConnectPort=DEFAULT_TSCNET_PORT;
        }
        /// <summary>
        /// load default settings per user preferences
        /// </summary>
        public static void DefaultConfig()
        {
            // Recomputed here rather than read from the registry. LoadConfigRegistrySettings calls
            // this method but never reads INSTALL_FOLDER, so running it after
            // LoadAppRegistrySettings resets InstallFolder to the module folder even when a
            // different folder was stored.
            InstallFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + "\\";
            DefinitionsFolder = InstallFolder;
            LibraryFolder =  InstallFolder;
            RemoteTempFolder = InstallFolder;
            // Only the wizards folder is a subfolder. The other three folders equal InstallFolder
            // and keep its trailing backslash.
            WizardsFolder = InstallFolder + "Wizards\\";
            AutoConnect = false;
            // No method in this class saves or loads LicensePort or UDPPort, so each
            // LoadConfigRegistrySettings call puts them back to 10002 and 10021.
            LicensePort = DEFAULT_LICENSE_PORT;
            UDPPort = DEFAULT_UDP_PORT;
            GPIInputBeginAtZero=false;
            DefinedTallyTypePGM=PREDEFINED_TALLY_TYPE_PROGRAM;
            DefinedTallyTypePST=PREDEFINED_TALLY_TYPE_PRESET;
            DefaultTallyArea=DEFAULT_TALLY_AREA;
            FilterDADevice=true;
            UseActiveTSIForDAInterface=true;
            DAInterfaceNumber=2;
            IncrementalTSIUpdate=true;
            ValidateTables=true;
            ShowFullSessionPath=false;
            // Stored as indexes into StyleTypes: LONG gives 3 and OTHER_STYLE gives 4.
            StyleADefaultIdx=(int) StyleTypes.LONG;
            StyleBDefaultIdx=(int) StyleTypes.OTHER_STYLE;
            AddStatusDevicePrefix=false;
            SelectDefaultStyleOnDragDrop=true;
            DefaultDAImportName="*DA";
            DisplayObjectOverrideMethod=DisplayObjectOverrideTypes.TEXT_OVERRIDE;
            AddDefaultIONameWhenUsed=false;
            NameColumnReadOnly=false;
            PromptOpenSessionNextTime=true;
            IgnoreOlderSavedBuildDate=false;
            DefaultTallyTextSize=0;
            CustomTallyFontSize=8;
            TSIDirectCommunicationMode=false;
            DirectedNICBroadcastDiscovery = false;
            CreateSwitcherBus=true;
            UseMinBackupFreeSpace=true;
            UseMaxBackupSize=true;
            UseUdpQueryIntval=true;
            // These two sizes go with the UseMinBackupFreeSpace and UseMaxBackupSize switches,
            // which are both on by default. The code that reads the sizes decides their units.
            MinBackupFreeSpace=2048;
            MaxBackupSize=2048;
            UdpQueryInterval=1;
            TableSortMethod=TableSortMethods.BY_ORDERED_SEQUENCE;
            TransmitReadOnlyEntries=true;
            VGPIOutputDefaultPrefix="V_";
            ShowSaveConfigOnExitPrompt=true;
            AutoSaveConfigOnExit=false;
            ShowSetDefaultConfigOnExitPrompt=true;
            AutoSetDefaultConfigOnExit=false;
            DisableIOSelection=false;
            MergeBkup=false;
            NormalBkup=true;
            SendOnlySrcWithShortLongName=false;
            LegacyGPIDTSpec=false;
            // Fields this method leaves out, such as TSIConfigAutoSelect, DeveloperForceBkup and
            // the upload flags, keep whatever value they already had, which is false until
            // something sets them.
            ConfigOpenCloseMsgs=true;
        }
        /// <summary>
        /// Opens a settings key for writing, created when missing: under LocalMachine, or under
        /// CurrentUser when LocalMachine may not be written (a user who is not an administrator;
        /// Mono keeps LocalMachine in a system folder), the hive the loads fall back to.
        /// </summary>
        private static RegistryKey OpenSubKeyForWrite(string subkey)
        {
            // Only the two permission exceptions switch to CurrentUser. Any other failure
            // propagates to the catch of the calling save method.
            try
            {
                return Registry.LocalMachine.CreateSubKey(subkey);
            }
            catch (System.Security.SecurityException)
            {
                return Registry.CurrentUser.CreateSubKey(subkey);
            }
            catch (UnauthorizedAccessException)
            {
                return Registry.CurrentUser.CreateSubKey(subkey);
            }
        }
        /// <summary>
        /// Writes the application group plus the two startup session values, which
        /// SaveConfigRegistrySettings also writes. Returns true on success, and false after showing
        /// a warning and logging the exception.
        /// </summary>
        public static bool SaveAppRegistrySettings()
        {
            RegistryKey key = null;


            try
			{
				// CreateSubKey opens the key when it already exists, so repeated saves overwrite
				// values in place.
				key = OpenSubKeyForWrite(SUBKEY);

                // important to save startup session info
                Utils.WriteDebugOutput01(string.Format("StartupSessionTSI {0} {1} {2} {3} ", StartupSessionTsiName, Session.RemoteSessionTSIName, Utils.__LINE__(), Utils.__FUNCTION__("SaveAppRegistrySettings")));
                // RegistryKey.SetValue throws on a null value. Neither defaults method sets the
                // two session strings, so a null is stored as an empty string instead.
                key.SetValue(STARTUP_SESSION, StartupSessionFile == null ? "" : StartupSessionFile, RegistryValueKind.String);
                key.SetValue(STARTUP_SESSION_TSINAME, StartupSessionTsiName == null ? "" : StartupSessionTsiName, RegistryValueKind.String);

                // The folder strings below are not null-guarded and rely on DefaultAppConfig or
                // LoadAppRegistrySettings having run. A null one throws and lands in the catch:
                // earlier values are already written and later ones are not.
                key.SetValue(SAVE_CONFIG_FOLDER, SavedCfgFolder, RegistryValueKind.String);
                key.SetValue(INSTALL_FOLDER, InstallFolder, RegistryValueKind.String);
				key.SetValue(LOCAL_BACKUP_FOLDER, LocalBackupFolder, RegistryValueKind.String);
                key.SetValue(CONNECT_TIMEOUT,ConnectTimeout, RegistryValueKind.DWord);
                key.SetValue(LICENSE_TIMEOUT,LicenseTimeout,RegistryValueKind.DWord);
                key.SetValue(LOGIN_TIMEOUT,LoginTimeout,RegistryValueKind.DWord);
                key.SetValue(MESSAGE_DELAY,MessageDelay,RegistryValueKind.DWord);
                key.SetValue(PREDEFINED_TALLY_TYPE_NORMAL,DefinedTallyTypeNORMAL,RegistryValueKind.String);
                key.SetValue(TSI_CONNECT_PORT,TSIConnectPort,RegistryValueKind.DWord);
                key.SetValue(TSCNET_CONNECT_PORT,TSCNetConnectPort,RegistryValueKind.DWord);
                key.SetValue(OPEN_FOLDER,OpenFolder,RegistryValueKind.String);
                // Writes one value per list entry under MRU1, MRU2 and so on. Slots beyond the
                // list's count keep whatever the registry already held.
                for (int i = 0; i < MRUList.Count; i++)
                {
                    key.SetValue(MRUConfigStrings[i], MRUList[i], RegistryValueKind.String);
                }
                // This Close runs only when every write succeeded. When a write fails after the
                // key was opened, the catch closes the key.
                key.Close();
                Trace.Write("saved to registry(startup session info) before closing application");
                return true;
            }
            catch (Exception exc)
            {
                // key is still null when OpenSubKeyForWrite itself failed, and this guard stops a
                // second exception inside the handler.
                if (key != null)
					key.Close();

                MessageBox.Show("Error while saving registry settings to HKEY_LOCAL_MACHINE\\Software\\Brightfield Systems\\Tally Console 2","Save Configuration",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }
            return false;
        }
        /// <summary>
        /// Writes the preference group to the same key as SaveAppRegistrySettings and handles
        /// failure the same way: a warning box, a logged exception and a return of false.
        /// </summary>
        public static bool SaveConfigRegistrySettings()
        {
			RegistryKey key = null;
			try
			{
				key = OpenSubKeyForWrite(SUBKEY);
                // Booleans passed with the DWord kind are turned into 0 or 1 by RegistryKey, and
                // later lines do the same conversion explicitly with ?1:0. Both forms load back
                // through Convert.ToBoolean, which treats any nonzero integer as true.
                key.SetValue(AUTOCONNECT,AutoConnect,RegistryValueKind.DWord);
                key.SetValue(DEFINITION_FOLDER, DefinitionsFolder, RegistryValueKind.String);
                key.SetValue(LIBRARY_FOLDER,LibraryFolder,RegistryValueKind.String);
                key.SetValue(WIZARD_FOLDER,WizardsFolder, RegistryValueKind.String);
                key.SetValue(REMOTE_TEMP_FOLDER,RemoteTempFolder,RegistryValueKind.String);
                key.SetValue(GPI_INPUT_START_ZERO,GPIInputBeginAtZero,RegistryValueKind.DWord);
                key.SetValue(PREDEFINED_TALLY_TYPE_PROGRAM,DefinedTallyTypePGM,RegistryValueKind.String);
	            key.SetValue(PREDEFINED_TALLY_TYPE_PRESET,DefinedTallyTypePST,RegistryValueKind.String);
                key.SetValue(DEFAULT_TALLY_AREA,DefaultTallyArea,RegistryValueKind.String);
                key.SetValue(FILTER_DA_DEVICE,FilterDADevice,RegistryValueKind.DWord);
                key.SetValue(DA_INTERFACE_ACTIVE,UseActiveTSIForDAInterface,RegistryValueKind.DWord);
                key.SetValue(DA_INTERFACE_ID,DAInterfaceNumber,RegistryValueKind.DWord);
                key.SetValue(INCREMENTAL_TSI_UPDATE,IncrementalTSIUpdate,RegistryValueKind.DWord);
                key.SetValue(VALIDATE_TABLES,ValidateTables,RegistryValueKind.DWord);
                key.SetValue(SHOW_FULL_SESSION_PATH,ShowFullSessionPath,RegistryValueKind.DWord);
                key.SetValue(STYLEA_DEFAULT,StyleADefaultIdx,RegistryValueKind.DWord);
                key.SetValue(STYLEB_DEFAULT,StyleBDefaultIdx,RegistryValueKind.DWord);
                // DefaultConfig gives CustomInterfaceFile no default, so it stays null until it is
                // loaded and is then written as an empty string.
                key.SetValue(CUSTOM_INTERFACE,CustomInterfaceFile==null?"":CustomInterfaceFile,RegistryValueKind.String);
                key.SetValue(STARTUP_SESSION,StartupSessionFile==null?"":StartupSessionFile,RegistryValueKind.String);
                key.SetValue(STARTUP_SESSION_TSINAME, StartupSessionTsiName == null ? "" : StartupSessionTsiName, RegistryValueKind.String);
                key.SetValue(ADD_STATUS_DEVICE_PREFIX,AddStatusDevicePrefix,RegistryValueKind.DWord);
                key.SetValue(SELECT_DEFAULT_STYLE_ON_DRAGDROP,SelectDefaultStyleOnDragDrop,RegistryValueKind.DWord);
                key.SetValue(DEFAULT_DA_IMPORT_NAME,DefaultDAImportName,RegistryValueKind.String);
                // Enums are stored as their integer value, and LoadConfigRegistrySettings casts
                // the integer back.
                key.SetValue(DISPLAY_OBJ_OVERRIDE_METHOD,(int)DisplayObjectOverrideMethod,RegistryValueKind.DWord);
                key.SetValue(ADD_DEFAULT_IO_NAME,AddDefaultIONameWhenUsed,RegistryValueKind.DWord);
                key.SetValue(NAME_COLUMN_READONLY,NameColumnReadOnly,RegistryValueKind.DWord);
                key.SetValue(IGNORE_OLDER_BUILD_DATE,IgnoreOlderSavedBuildDate,RegistryValueKind.DWord);
                key.SetValue(DEFAULT_TALLY_TEXT_SIZE,DefaultTallyTextSize, RegistryValueKind.DWord);
                key.SetValue(DEFAULT_CUSTOM_TALLY_FONT_SIZE,CustomTallyFontSize,RegistryValueKind.DWord);
                key.SetValue(TSI_DIRECT_COMM_MODE,TSIDirectCommunicationMode?1:0,RegistryValueKind.DWord);
                key.SetValue(DIRECTED_NIC_BROADCAST_ON_DISCOVERY,DirectedNICBroadcastDiscovery?1:0,RegistryValueKind.DWord);
                key.SetValue(AUTOMATIC_CREATE_SWITCHER_BUS,CreateSwitcherBus?1:0,RegistryValueKind.DWord);
                key.SetValue(USE_MIN_BACKUP_FREESPACE,UseMinBackupFreeSpace?1:0,RegistryValueKind.DWord);
                key.SetValue(USE_MAX_BACKUP_SIZE,UseMaxBackupSize?1:0,RegistryValueKind.DWord);
                key.SetValue(MINIMUM_BACKUP_FREESPACE,MinBackupFreeSpace,RegistryValueKind.DWord);
                key.SetValue(MAXIMUM_BACKUP_SIZE,MaxBackupSize,RegistryValueKind.DWord);
                key.SetValue(USE_UDP_QUERY_INTERVAL,UseUdpQueryIntval?1:0,RegistryValueKind.DWord);
                key.SetValue(UDP_QUERY_INTERVAL,UdpQueryInterval,RegistryValueKind.DWord);
                key.SetValue(TABLE_SORT_METHOD,(int)TableSortMethod,RegistryValueKind.DWord);
                key.SetValue(XMIT_READONLY_ENTRIES,TransmitReadOnlyEntries?1:0,RegistryValueKind.DWord);
                key.SetValue(VGPI_DEFAULT_PREFIX,VGPIOutputDefaultPrefix,RegistryValueKind.String);
                key.SetValue(PROMPT_SAVE_ON_EXIT,ShowSaveConfigOnExitPrompt?1:0,RegistryValueKind.DWord);
                key.SetValue(AUTO_SAVE_ON_EXIT,AutoSaveConfigOnExit?1:0,RegistryValueKind.DWord);
                key.SetValue(PROMPT_SET_DEFAULT_CFG_ON_EXIT,ShowSetDefaultConfigOnExitPrompt?1:0,RegistryValueKind.DWord);
                key.SetValue(AUTO_SET_DEFAULT_CFG_ON_EXIT,AutoSetDefaultConfigOnExit?1:0,RegistryValueKind.DWord);
                key.SetValue(DISABLE_IO_SELECTION,DisableIOSelection?1:0,RegistryValueKind.DWord);
                key.SetValue(MERGE_BACKUP, MergeBkup ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue(NORMAL_BACKUP, NormalBkup ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue(SEND_ONLY_SRC_SHORTLONGNAME, SendOnlySrcWithShortLongName ? 1 : 0, RegistryValueKind.DWord);
                // Also written alone by SetTSIConfigAutoSelect, which writes only under
                // LocalMachine.
                key.SetValue(TSI_CONFIG_AUTO_SELECT, TSIConfigAutoSelect ? 1 : 0, RegistryValueKind.DWord);
                Utils.WriteDebugOutput01(string.Format("StartupSessionTSI {0} {1} {2} {3} ", StartupSessionTsiName, Session.RemoteSessionTSIName, Utils.__LINE__(), Utils.__FUNCTION__("SaveConfigRegistrySettings")));
                key.SetValue(LEGACY_GPI_DT_SPEC, LegacyGPIDTSpec ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue(CONFIG_OPEN_CLOSE_MESSAGES, ConfigOpenCloseMsgs ? 1 : 0, RegistryValueKind.DWord);

                key.Close();
                Trace.Write("Saved configuration to registry.");
                return true;
            }
            catch (Exception exc)
            {
                if (key != null)
					key.Close();

                MessageBox.Show("Error while saving registry settings to HKEY_LOCAL_MACHINE\\Software\\Brightfield Systems\\Tally Console 2","Save Configuration",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }
            return false;
        }

        /// <summary>
        /// Persists only the recent-file slots, and AddMRUItem calls it after each change. Returns
        /// false after a warning when the key cannot be opened or written.
        /// </summary>
        public static bool SaveMRUListRegSetting()
        {
            RegistryKey key=null;
            try
            {
                key = OpenSubKeyForWrite(SUBKEY);
                for (int i = 0; i < MRUList.Count; i++)
                    key.SetValue(MRUConfigStrings[i], MRUList[i], RegistryValueKind.String);
                key.Close();
                Trace.Write("MRU List is saved to registry");
                return true;
             }
            catch (Exception exc)
            {
                if (key != null)
                    key.Close();
                MessageBox.Show("Error while saving MRU List to registry", "Save Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }
            return false;
        }
        /// <summary>
        /// Loads the preference group. Defaults are set first, then each value found in the
        /// registry overwrites its field, so a missing value keeps its default.
        /// </summary>
        public static void LoadConfigRegistrySettings()
		{
            RegistryKey key = null;
			
			// Must come before the registry reads. It also recomputes InstallFolder and the
			// folders derived from it and resets every preference, so anything a caller set
			// beforehand is lost.
			DefaultConfig();

            try
            {
                // A key under LocalMachine wins outright. CurrentUser is read only when
                // LocalMachine has no such key, even if some values exist only under CurrentUser.
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, false);  //first look into local machine
                if(key == null) //then look into current user
					key = Registry.CurrentUser.OpenSubKey(SUBKEY, false);

                // With no key in either hive the defaults set above remain, and only Trace.Write
                // is called.
                if (key != null)
                {
                    object v;
                    // Each value is read into v and converted only when present. Convert.ToBoolean
                    // turns a DWORD into false for 0 and true otherwise, and it throws on a string
                    // other than "True" or "False"; Convert.ToInt32 throws on a non-numeric
                    // string.
                    if ((v = key.GetValue(AUTOCONNECT)) != null)
                        AutoConnect = Convert.ToBoolean(v);
                    if ((v = key.GetValue(LIBRARY_FOLDER)) != null)
						LibraryFolder = v.ToString();
                    if ((v = key.GetValue(DEFINITION_FOLDER)) != null)
						DefinitionsFolder = v.ToString();
                    if ((v = key.GetValue(WIZARD_FOLDER)) != null)
						WizardsFolder = v.ToString();
                    if ((v = key.GetValue(REMOTE_TEMP_FOLDER)) != null)
						RemoteTempFolder= v.ToString();
                    if ((v = key.GetValue(GPI_INPUT_START_ZERO)) != null)
						GPIInputBeginAtZero = Convert.ToBoolean(v);
                    if ((v = key.GetValue(PREDEFINED_TALLY_TYPE_PROGRAM)) != null)
						DefinedTallyTypePGM=v.ToString();
                    if ((v = key.GetValue(PREDEFINED_TALLY_TYPE_PRESET)) != null)
						DefinedTallyTypePST=v.ToString();
                    if ((v = key.GetValue(DEFAULT_TALLY_AREA)) != null)
						DefaultTallyArea=v.ToString();
                    if((v=key.GetValue(FILTER_DA_DEVICE))!=null)
						FilterDADevice=Convert.ToBoolean(v);
                    if((v=key.GetValue(DA_INTERFACE_ACTIVE))!=null)
						UseActiveTSIForDAInterface=Convert.ToBoolean(v);
                    if((v=key.GetValue(DA_INTERFACE_ID))!=null)
						DAInterfaceNumber=Convert.ToInt32(v);
                    if((v=key.GetValue(INCREMENTAL_TSI_UPDATE))!=null)
						IncrementalTSIUpdate=Convert.ToBoolean(v);
                    if((v=key.GetValue(VALIDATE_TABLES))!=null)
						ValidateTables=Convert.ToBoolean(v);
                    if((v=key.GetValue(SHOW_FULL_SESSION_PATH))!=null)
						ShowFullSessionPath=Convert.ToBoolean(v);
                    // Style indexes are taken as stored, with no check that they fall within
                    // StyleTypes.
                    if((v=key.GetValue(STYLEA_DEFAULT))!=null)
						StyleADefaultIdx=Convert.ToInt32(v);
                    if((v=key.GetValue(STYLEB_DEFAULT))!=null)
						StyleBDefaultIdx=Convert.ToInt32(v);
                    if((v=key.GetValue(CUSTOM_INTERFACE))!=null)
						CustomInterfaceFile=v.ToString();
                    if((v=key.GetValue(STARTUP_SESSION))!=null)
						StartupSessionFile=v.ToString();
                    if ((v = key.GetValue(STARTUP_SESSION_TSINAME)) != null)
                        StartupSessionTsiName = v.ToString();
                    Utils.WriteDebugOutput01(string.Format("StartupSessionTSI {0} {1} {2} {3} ", StartupSessionTsiName, Session.RemoteSessionTSIName, Utils.__LINE__(), Utils.__FUNCTION__("LoadConfigRegistrySettings")));
                    if((v=key.GetValue(ADD_STATUS_DEVICE_PREFIX))!=null)
						AddStatusDevicePrefix=Convert.ToBoolean(v);
                    if((v=key.GetValue(SELECT_DEFAULT_STYLE_ON_DRAGDROP))!=null)
						SelectDefaultStyleOnDragDrop=Convert.ToBoolean(v);
                    if((v=key.GetValue(DEFAULT_DA_IMPORT_NAME))!=null)
						DefaultDAImportName=v.ToString();
                    if((v=key.GetValue(DISPLAY_OBJ_OVERRIDE_METHOD))!=null)
						DisplayObjectOverrideMethod=(DisplayObjectOverrideTypes)(Convert.ToInt32(v));
                    if((v=key.GetValue(ADD_DEFAULT_IO_NAME))!=null)
						AddDefaultIONameWhenUsed=Convert.ToBoolean(v);
                    if((v=key.GetValue(NAME_COLUMN_READONLY))!=null)
						NameColumnReadOnly=Convert.ToBoolean(v);
                    if((v=key.GetValue(IGNORE_OLDER_BUILD_DATE))!=null)
						IgnoreOlderSavedBuildDate=Convert.ToBoolean(v);
                    if((v=key.GetValue(DEFAULT_TALLY_TEXT_SIZE))!=null)
						DefaultTallyTextSize=Convert.ToInt32(v);
                    if((v=key.GetValue(DEFAULT_CUSTOM_TALLY_FONT_SIZE))!=null)
						CustomTallyFontSize=Convert.ToInt32(v);
                    if((v=key.GetValue(TSI_DIRECT_COMM_MODE))!=null)
						TSIDirectCommunicationMode=Convert.ToBoolean(v);
                    if((v=key.GetValue(DIRECTED_NIC_BROADCAST_ON_DISCOVERY))!=null)
						DirectedNICBroadcastDiscovery=Convert.ToBoolean(v);
                    if((v=key.GetValue(USE_MIN_BACKUP_FREESPACE))!=null)
						UseMinBackupFreeSpace=Convert.ToBoolean(v);
                    if((v=key.GetValue(USE_MAX_BACKUP_SIZE))!=null)
						UseMaxBackupSize=Convert.ToBoolean(v);
                    if((v=key.GetValue(USE_UDP_QUERY_INTERVAL))!=null)
						UseUdpQueryIntval=Convert.ToBoolean(v);
                    if((v=key.GetValue(AUTOMATIC_CREATE_SWITCHER_BUS))!=null)
						CreateSwitcherBus=Convert.ToBoolean(v);
                    if((v=key.GetValue(MINIMUM_BACKUP_FREESPACE))!=null)
						MinBackupFreeSpace=Convert.ToInt32(v);
                    if((v=key.GetValue(MAXIMUM_BACKUP_SIZE))!=null)
						MaxBackupSize=Convert.ToInt32(v);
                    if((v=key.GetValue(UDP_QUERY_INTERVAL))!=null)
						UdpQueryInterval=Convert.ToInt32(v);
                    if((v=key.GetValue(TABLE_SORT_METHOD))!=null)
						TableSortMethod=(TableSortMethods)(Convert.ToInt32(v));
                    if((v=key.GetValue(XMIT_READONLY_ENTRIES))!=null)
						TransmitReadOnlyEntries=Convert.ToBoolean(v);
                    if((v=key.GetValue(VGPI_DEFAULT_PREFIX))!=null)
						VGPIOutputDefaultPrefix=v.ToString();
                    if((v=key.GetValue(PROMPT_SAVE_ON_EXIT))!=null)
						ShowSaveConfigOnExitPrompt=Convert.ToBoolean(v);
                    if((v=key.GetValue(AUTO_SAVE_ON_EXIT))!=null)
						AutoSaveConfigOnExit=Convert.ToBoolean(v);
                    // to prevent breaking older configs
                    if ((v = key.GetValue(PROMPT_SET_DEFAULT_CFG_ON_EXIT)) != null)
                        ShowSetDefaultConfigOnExitPrompt = Convert.ToBoolean(v);
                    else
                    {
                        // Reached only when PromptSetDefaultConfigOnExit is absent. The older
                        // PromptOpenSessionNextTime value then feeds the same field, and with
                        // neither present the default of true from DefaultConfig stays.
                        if((v=key.GetValue(PROMPT_OPEN_SESSION_NEXT_TIME))!=null)
						    ShowSetDefaultConfigOnExitPrompt=Convert.ToBoolean(v);
                    }	
                    if((v=key.GetValue(AUTO_SET_DEFAULT_CFG_ON_EXIT))!=null)
						AutoSetDefaultConfigOnExit=Convert.ToBoolean(v);
                    if((v=key.GetValue(DISABLE_IO_SELECTION))!=null)
						DisableIOSelection=Convert.ToBoolean(v);
                    if ((v = key.GetValue(MERGE_BACKUP)) != null)
                        MergeBkup = Convert.ToBoolean(v);
                    if ((v = key.GetValue(NORMAL_BACKUP)) != null)
                        NormalBkup = Convert.ToBoolean(v);
                    if ((v = key.GetValue(SEND_ONLY_SRC_SHORTLONGNAME)) != null)
                        SendOnlySrcWithShortLongName = Convert.ToBoolean(v);
                    if ((v = key.GetValue(LEGACY_GPI_DT_SPEC)) != null)
                        LegacyGPIDTSpec = Convert.ToBoolean(v);
                    if ((v = key.GetValue(CONFIG_OPEN_CLOSE_MESSAGES)) != null)
                        ConfigOpenCloseMsgs = Convert.ToBoolean(v);
                    if ((v = key.GetValue(TSI_CONFIG_AUTO_SELECT)) != null)
                        TSIConfigAutoSelect = Convert.ToBoolean(v);
                    // Skipped when a conversion throws, in which case the catch closes the key.
                    // Fields read before the failure keep their loaded values and later ones keep
                    // their defaults.
                    key.Close();
                    Trace.Write("Loaded configuration from registry.");
                }
                else
                {
                    Trace.Write("No configuration found in registry.  Using default settings.");
                }
            }
            catch (Exception exc)
            {
                if (key != null)
					key.Close();

                // A load failure is shown and logged but not rethrown, so the caller carries on
                // with a mix of default and loaded values.
                MessageBox.Show("Error while loading configuration from registry","Load Configuration",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }
        }
        /// <summary>
        /// returns a single registry value, or null if it is not found
        /// </summary>
        public static object LoadConfigRegSetting_Bool(string regSetName)
        {
            // Despite the name, the stored object is returned unconverted, for example a boxed int
            // for a DWORD, and callers must convert it. Null means the key or the value is missing
            // or reading failed; a failure is logged without a message box.
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, false);  //first look into local machine
                if (key == null) //then look into current user
                    key = Registry.CurrentUser.OpenSubKey(SUBKEY, false);

                object v;
                if (key != null)
                {
                    v = key.GetValue(regSetName);
                    key.Close();
                    return v;
                }
                
            }
            catch (Exception exc)
            {
                if (key != null)
                    key.Close();
                Trace.WriteException(exc);
            }
            return null;
        }
        /// <summary>
        /// Loads the application group, including the recent-file list, and pairs with
        /// SaveAppRegistrySettings. Like LoadConfigRegistrySettings, it starts from defaults and
        /// keeps them for absent values.
        /// </summary>
        public static void LoadAppRegistrySettings()
		{
			RegistryKey key = null;
			// Resets the application group before the stored values are applied, including
			// InstallFolder and the three folders copied from it. MRUList is not touched by this
			// call.
			DefaultAppConfig();

            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, false);
                if (key == null) //then try to read from current user
                    key = Registry.CurrentUser.OpenSubKey(SUBKEY, false);

                if (key != null)
                {
                    object v;
                    if ((v = key.GetValue(STARTUP_SESSION)) != null)
						StartupSessionFile=v.ToString();
                    if ((v = key.GetValue(STARTUP_SESSION_TSINAME)) != null)
                        StartupSessionTsiName = v.ToString();
                    Utils.WriteDebugOutput01(string.Format("StartupSessionTSI {0} {1} {2} {3} ", StartupSessionTsiName, Session.RemoteSessionTSIName, Utils.__LINE__(), Utils.__FUNCTION__("LoadAppRegistrySettings")));
                    if ((v = key.GetValue(SAVE_CONFIG_FOLDER)) != null)
						SavedCfgFolder = v.ToString();
                    // A stored InstallFolder replaces the computed module folder. OpenFolder,
                    // LocalBackupFolder and SavedCfgFolder were already defaulted from the
                    // computed folder, so they differ from it only when stored separately.
                    if ((v = key.GetValue(INSTALL_FOLDER)) != null)
						InstallFolder = v.ToString();
					if ((v = key.GetValue(LOCAL_BACKUP_FOLDER)) != null)
						LocalBackupFolder = v.ToString();
                    if ((v = key.GetValue(CONNECT_TIMEOUT)) != null)
						ConnectTimeout = Convert.ToInt32(v);
                    if ((v = key.GetValue(LICENSE_TIMEOUT)) != null)
						LicenseTimeout = Convert.ToInt32(v);
                    if ((v = key.GetValue(LOGIN_TIMEOUT)) != null)
						LoginTimeout = Convert.ToInt32(v);
                    if ((v = key.GetValue(MESSAGE_DELAY)) != null)
						MessageDelay = Convert.ToInt32(v);
                    if ((v = key.GetValue(PREDEFINED_TALLY_TYPE_NORMAL)) != null)
						DefinedTallyTypeNORMAL = v.ToString();
                    if ((v = key.GetValue(TSI_CONNECT_PORT)) != null)
						TSIConnectPort = Convert.ToInt32(v);
                    if ((v = key.GetValue(TSCNET_CONNECT_PORT)) != null)
						TSCNetConnectPort = Convert.ToInt32(v);
					if((v=key.GetValue(OPEN_FOLDER))!=null)
						OpenFolder=v.ToString();
                    // Cleared only when the key exists. With no key in either hive, MRUList keeps
                    // whatever entries it already held.
                    MRUList.Clear();
                    foreach (string s in MRUConfigStrings)
                    {
                        if ((v = key.GetValue(s)) != null)
                        {
                            // Empty strings are skipped, so later entries move up to close gaps:
                            // stored values "a", "", "c" give the list a, c.
                            if (!string.IsNullOrEmpty(v.ToString()))
                                MRUList.Add(v.ToString());
                        }
                    }
                    key.Close();
                    Trace.Write("Loaded configuration from registry.");
                }
                else
                {
                    Trace.Write("No configuration found in registry.  Using default settings.");
                }
            }
            catch (Exception exc)
            {
                if (key != null)
					key.Close();

                MessageBox.Show("Error while loading configuration from registry","Load Configuration",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }
        }
        /// <summary>
        /// create a file to export the config as a file
        /// </summary>
        public static void SaveConfigurationXML()
        {
            XmlTextWriter configWriter=null;
            try
            {
                // The path is built by plain concatenation, so SavedCfgFolder must end in a
                // separator, as its defaults do. StreamWriter creates the file or overwrites an
                // existing one.
                configWriter=new XmlTextWriter(new StreamWriter(SavedCfgFolder + "Configuration.xml"));
                configWriter.Formatting=System.Xml.Formatting.Indented;
                configWriter.WriteStartDocument();
                configWriter.WriteStartElement("Configuration");
                // Each network becomes a network element holding a name element and then a type
                // element inside the Configuration root. LoadConfigurationXML expects exactly this
                // child order.
                for (int i=0;i<networkList.Count;i++)
                {
                    configWriter.WriteStartElement("network");
                    configWriter.WriteStartElement("name");
                    configWriter.WriteString(networkList[i].Name);
                    configWriter.WriteEndElement();
                    configWriter.WriteStartElement("type");
                    configWriter.WriteString(networkList[i].NetworkType);
                    configWriter.WriteEndElement();
                    configWriter.WriteEndElement();
                }
                configWriter.WriteEndElement();
                Trace.Write("Saved configuration file.");
            }
            catch (Exception exc)
            {
                Trace.WriteException(exc);
            }
            // Runs after both success and failure, so a writer opened before an exception is still
            // closed. When the StreamWriter cannot be created, configWriter is still null and
            // nothing is closed.
            if (configWriter != null)
                configWriter.Close();
        }
        /// <summary>
        /// Rebuilds networkList from Configuration.xml in SavedCfgFolder. When the file does not
        /// exist nothing happens, and the list keeps its current entries.
        /// </summary>
        public static void LoadConfigurationXML()
        {
            FileInfo info = new FileInfo(SavedCfgFolder + "Configuration.xml");
            XmlTextReader configReader = null;
            if (info.Exists)
            {
                try
                {
                    configReader = new XmlTextReader(SavedCfgFolder + "Configuration.xml");
                    // A null resolver stops the reader from fetching external resources, such as a
                    // DTD named in the file.
                    configReader.XmlResolver = null;
                    // Dropping whitespace nodes lets the ReadStartElement calls and Name checks
                    // below land directly on elements in indented files like those
                    // SaveConfigurationXML writes.
                    configReader.WhitespaceHandling=System.Xml.WhitespaceHandling.None;
                    configReader.MoveToContent();
                    // Throws when the root is not Configuration. That happens before the Clear
                    // below, so a wrong file leaves networkList untouched.
                    configReader.ReadStartElement("Configuration");
                    networkList.Clear();
                    // After each ReadEndElement the reader sits on the next node, and the loop
                    // ends at the first one not named network, normally the closing Configuration
                    // tag. A malformed network, such as one with type before name, throws midway
                    // and leaves the networks already added in the list.
                    while ((!configReader.EOF) && (configReader.Name == "network"))
                    {
                        configReader.ReadStartElement("network");
                        TSINetwork network = new TSINetwork();
                        configReader.ReadStartElement("name");
                        network.Name = configReader.ReadString();
                        configReader.ReadEndElement();
                        configReader.ReadStartElement("type");
                        network.NetworkType = configReader.ReadString();
                        configReader.ReadEndElement();
                        networkList.Add(network);
                        configReader.ReadEndElement();
                    }
                    Trace.Write("Loaded configuration XML.");
                }
                catch (Exception exc)
                {
                    Trace.WriteException(exc);
                }
				// Closed after the try whether loading succeeded or failed.
				if(configReader != null)
					configReader.Close();
            }
        }
        /// <summary>
        /// Returns the values of the library subkey as an array, in the order GetValueNames lists
        /// them. The array is empty when neither hive has the subkey.
        /// </summary>
        public static string[] GetActiveLibraries()
        {
            RegistryKey key;
            List<string> newList = new List<string>();
            try
            {
                key = Registry.LocalMachine.OpenSubKey(LIBRARY_SUBKEY, false);
                if (key == null)
                    key = Registry.CurrentUser.OpenSubKey(LIBRARY_SUBKEY, false);
                if (key != null)
                {
                    string[]subkeyNames = key.GetValueNames();
                    foreach (string s in subkeyNames)
                    {
                        // The cast assumes string values. Any exception, a failed cast included,
                        // is swallowed by the empty catch, and the entries collected so far are
                        // returned.
                        newList.Add((string)key.GetValue(s));
                    }
                    key.Close();
                }
            }
            catch
            { }
            string[] libraryList = new string[newList.Count];
            for (int i = 0; i < newList.Count; i++)
                libraryList[i] = newList[i];
            return libraryList;
        }
        /// <summary>
        /// Replaces the whole library list: every existing value is deleted before the new entries
        /// are written under their indexes. For example, ["a.lib", "b.lib"] leaves exactly "0" =
        /// a.lib and "1" = b.lib.
        /// </summary>
        public static void SaveActiveLibraries(string[] libraryList)
        {
            RegistryKey key = null;
            try
            {
                // Goes through OpenSubKeyForWrite, so the list may land under CurrentUser.
                // GetActiveLibraries reads CurrentUser only when LocalMachine lacks the subkey.
                key = OpenSubKeyForWrite(LIBRARY_SUBKEY);
                if (key != null)
                {
                    // Deleting first matters when the new list is shorter. Otherwise numbered
                    // values past the new length would remain and be read back by
                    // GetActiveLibraries.
                    foreach (string s in key.GetValueNames())
                        key.DeleteValue(s);
                    // SetValue without a kind stores these strings as ordinary string values. A
                    // null libraryList throws here, and the catch logs it.
                    for (int i = 0; i < libraryList.Length; i++)
                        key.SetValue(i.ToString(), libraryList[i]);
                    key.Close();
                }
                else
                {
                    Trace.Write("Cannot open library subkey - no permission?");
                }
            }
            catch (Exception exc)
            {
                Trace.WriteException(exc);
            }
            finally
            {
				if(key != null)
					key.Close();
            }
        }
        /// <summary>
        /// Puts a file at the top of the recent list and then saves the list. The name is first
        /// passed through PhysicalSessionFile.GetLocalOrRemoteFileInfo, and only that result is
        /// stored and compared.
        /// </summary>
        public static void AddMRUItem(string filename)
        {
            if (MRUList.Count > 0)
            {
                // Only the top entry is compared. Adding the current top changes nothing, while a
                // file already lower in the list gets a second entry at the top; MoveMRUItemToTop
                // is the method that reorders without adding.
                if (MRUList[0] != PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename))
                {
                    Utils.WriteDebugOutput02(string.Format("MRU add {0} {1} {2} {3} ", filename, PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename), Utils.__FUNCTION__("AddMRUItem"), Utils.__LINE__()));
                    MRUList.Insert(0, PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename));
                    // Trims to four after an insert: with a, b, c, d stored, adding e gives e, a,
                    // b, c and drops d.
                    if (MRUList.Count > 4)
                        MRUList.RemoveAt(4);
                }
            }
            else
            {
                Utils.WriteDebugOutput02(string.Format("MRU add {0} {1} {2} ", PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename), Utils.__FUNCTION__("AddMRUItem"), Utils.__LINE__()));
                MRUList.Insert(0, PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename));
            }
            // MRUList[0] is the entry just inserted, or the unchanged top when nothing was added.
            // Its folder, with a trailing backslash, is compared as an exact string with
            // RemoteTempFolder, which also ends in a backslash by default.
            if (Utils.GetDirectoryWithTrailingBackslash(MRUList[0]) == RemoteTempFolder)
            {
                MessageBox.Show("Remote temp folder assigned to MRU list", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // save to registry
            SaveMRUListRegSetting();
        }
        /// <summary>
        /// Moves the first entry equal to filename, compared as an exact string, to index 0, and
        /// leaves the list unchanged when none matches. Unlike AddMRUItem it neither converts the
        /// name nor saves, so the new order persists only when a later save writes the list.
        /// </summary>
        public static void MoveMRUItemToTop(string filename)
        {
            for (int i = 0; i < MRUList.Count; i++)
            {
                if (MRUList[i] == filename)
                {
                    MRUList.RemoveAt(i);
                    Utils.WriteDebugOutput02(string.Format("MRU move {0} {1} {2} ", filename, Utils.__FUNCTION__("MoveMRUItemToTop"), Utils.__LINE__()));
                    MRUList.Insert(0, filename);
                    break;
                }
            }
        }
        /// <summary>
        /// Reads the developer backup flag through a writable key and writes false as a default
        /// when the flag is missing, so the value exists next time. The flag is reset to false
        /// first, so any failure leaves it false.
        /// </summary>
        public static void GetDevRegKeys()
        {
            RegistryKey key = null;
            DeveloperForceBkup = false;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);  //first look into local machine

                if (key == null)
                {
                    key = Registry.CurrentUser.OpenSubKey(SUBKEY, true);

                    // Neither hive has the key, so it is created under LocalMachine and reopened,
                    // because the SetValue below needs a writable handle.
                    if (key == null)
                    {
                        Registry.LocalMachine.CreateSubKey(SUBKEY);
                        key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                    }
                }

                if (key != null)
                {
                    object v;

                    // check if there is any setting.  If not, create default setting
                    if ((v = key.GetValue(DEV_FORCE_BACKUP)) != null)
                        DeveloperForceBkup = Convert.ToBoolean(v);
                    else
                        key.SetValue(DEV_FORCE_BACKUP, DeveloperForceBkup, RegistryValueKind.DWord);
                }
                key.Close();
            }
            catch (Exception exc)
            {
                if (key != null)
                    key.Close();

                MessageBox.Show("Error while loading configuration from registry", "Load Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }
        }
        /// <summary>
        /// Writes the single TSIConfigAutoSelect value under LocalMachine, creating the key when
        /// missing. Unlike the group saves it has no CurrentUser fallback, so a permission failure
        /// ends in the warning box.
        /// </summary>
        public static void SetTSIConfigAutoSelect()
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);

                if (key == null)
                {
                    Registry.LocalMachine.CreateSubKey(SUBKEY);
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                }
                key.SetValue(TSI_CONFIG_AUTO_SELECT, TSIConfigAutoSelect, RegistryValueKind.DWord);
                
                key.Close();
            }
            catch (Exception exc)
            {
                if (key != null)
                    key.Close();
                MessageBox.Show("Error while saving TSI Auto Select to registry", "Save Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }
        }
        #region class SaveLastOpenSessionToReg
        /// <summary>
        /// stores and retrieves a single named registry value
        /// </summary>
        public class SaveToReg
        {
            /// <summary>
            /// Registry value name under SUBKEY that this instance reads and writes; each instance
            /// handles exactly one value.
            /// </summary>
            private string KeyName;
            /// <summary>
            /// The name stays fixed for the life of the instance, and both Store and Retreive use
            /// it.
            /// </summary>
            public SaveToReg(string keyName)
            {
                KeyName = keyName;
            }
            /// <summary>
            /// Writes KeyValue as a string under LocalMachine only, creating the key when needed. A
            /// failure shows a warning box and is logged, not thrown.
            /// </summary>
            public void Store(string KeyValue)
            {
                RegistryKey key = null;
                try
                {
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);

                    if (key == null)
                    {
                        Registry.LocalMachine.CreateSubKey(SUBKEY);
                        key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                    }
                    key.SetValue(KeyName, KeyValue, RegistryValueKind.String);

                    key.Close();
                }
                catch (Exception exc)
                {
                    if (key != null)
                        key.Close();
                    MessageBox.Show("Error while saving TSI Auto Select to registry", "Save Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Trace.WriteException(exc);
                }
            }
            /// <summary>
            /// Returns the stored value as a string, "0" when the value is missing, and null when
            /// opening or reading fails. The key is opened writable and created when missing, so
            /// even a read needs write access to LocalMachine.
            /// </summary>
            public string Retreive()
            {
                string retrieved=null;
                RegistryKey key = null;
                try
                {
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);

                    if (key == null)
                    {
                        Registry.LocalMachine.CreateSubKey(SUBKEY);
                        key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                    }
                    // The "0" default applies only to a missing value. A stored value of any kind
                    // is turned into text by ToString.
                    retrieved = key.GetValue(KeyName, "0").ToString();

                    key.Close();
                }
                catch (Exception exc)
                {
                    if (key != null)
                        key.Close();
                    MessageBox.Show("Error while saving TSI Auto Select to registry", "Save Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Trace.WriteException(exc);
                }
                return retrieved;
            }
        }
        #endregion
    }
}
