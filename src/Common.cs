/*
 * Keeps a static registry of configured port devices, split by kind, with lookups by name, port or
 * type. It also hands out alphanumeric unique port indexes and builds a table of GPI base
 * addresses per TSI and port. PortUsage records what a device's connections support and their
 * default settings. ResourceDevice holds the editable input and output item lists of one device
 * level. ResourceDeviceTemplate reads device definitions from an XML file into static router,
 * switcher and panel lists and into a per-instance table keyed by device ID. The PortDeviceList
 * lists are not created here, so they must be assigned before any of its helpers run, and a
 * template must be constructed before LoadXMLDefinition or FindResourceDeviceByAlias is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Every member is static, so all callers share one set of lists and one address table.
    /// </summary>
    public class PortDeviceList
    {
        public static FilterBindingList<PortDevice> allPortDeviceList;
        /// <summary>
        /// GetPortDevice(name, type) picks one of these by PortDeviceType: SWITCHER, ROUTER and UMD
        /// each have their own list, and every other type is looked up in gpiPortDeviceList.
        /// </summary>
        public static FilterBindingList<PortDevice> swrPortDeviceList;
        public static FilterBindingList<PortDevice> rtrPortDeviceList;
        public static FilterBindingList<PortDevice> umdPortDeviceList;
        public static FilterBindingList<PortDevice> gpiPortDeviceList;
        /// <summary>
        /// Stays null until BuildBasePortAddress first runs, and is then rebuilt by each call.
        /// </summary>
        public static PortAddressMapper basePortAddressTable;

        /// <summary>
        /// Checks if the specified port name is already used in the given list
        /// </summary>
        /// <returns>
        /// Port device using this port name, otherwise null
        /// </returns>
        public static PortDevice Exist(string devicePortName, FilterBindingList<PortDevice> portList)
        {
            // A linear scan that enumerates portList directly and returns the first device whose
            // Name equals devicePortName exactly (case-sensitive); it returns null when none does.
            foreach (PortDevice pd in portList)
            {
                if (pd.Name == devicePortName)
                    return pd;
            }
            return null;
        }

        /// <summary>
        /// Checks if the specified COM port or IP address is already used 
        /// by a port device of the given TSI
        /// </summary>
        /// <returns>
        /// Port device using this port, otherwise null
        /// </returns>
        public static PortDevice Exist(string primaryPort, string ip, string tsiID, FilterBindingList<PortDevice> portList)
        {
            foreach (PortDevice pd in portList)
            {
                // The TSI is resolved again on every pass. If no TSI has tsiID, every device is
                // skipped and the result is null.
                TSISystem tsi = TSISystemList.GetTSISystemFromID(tsiID);
                if (tsi == null)
                    continue;
                if (pd.TSIName == tsi.Name)
                {
                    // A device with a primary COM port is matched on that port alone and its IP
                    // address is not looked at. The caller passes the bare number, so primaryPort
                    // "3" matches a device whose PrimaryCOMPort is "COM3".
                    if (pd.PrimaryCOMPort != null && pd.PrimaryCOMPort != "")
                    {
                        if (pd.PrimaryCOMPort == "COM" + primaryPort)
                            return pd;
                    }
                    else
                    {
                        // IP address?
                        if (pd.IPAddress1 != null && pd.IPAddress1 != "")
                        {
                            // The addresses are compared as plain strings, so two different
                            // spellings of the same address do not match.
                            if (pd.IPAddress1 == ip)
                                return pd;
                        }
                    }
                }
            }

            return null;
        }

        public static PortDevice GetPortDevice(string devicePortName, PortDeviceType pdType)
        {
            FilterBindingList<PortDevice> list;
            // Any type other than SWITCHER, ROUTER or UMD (PARALLEL_4211, RCP or a virtual GPI
            // type, for example) selects gpiPortDeviceList.
            if (pdType == PortDeviceType.SWITCHER)
                list = swrPortDeviceList;
            else if(pdType == PortDeviceType.ROUTER)
                list = rtrPortDeviceList;
            else if(pdType == PortDeviceType.UMD)
                list = umdPortDeviceList;                               
            else
                list = gpiPortDeviceList;
            
            // Searching the unfiltered list finds a device even when the list's current filter
            // hides it from the bound view.
            BindingList<PortDevice> blist = list.GetUnfilteredList();

            for (int i = 0; i < blist.Count; i++)
            {
                if (blist[i].Name == devicePortName)
                {
                    // The name must match and the device's own Type must equal pdType. A device
                    // with the same name but another type in the chosen list is passed over, and
                    // the search goes on.
                    if (pdType == blist[i].Type)
                        return blist[i];
                }
            }
            return null;
        }

        public static PortDevice GetPortDevice(string devicePortName)
        {
            // Searches the four typed lists in this order and returns the first match by name,
            // whatever its type. A name present in both the switcher and GPI lists therefore
            // yields the switcher device. allPortDeviceList is not part of the search.
            FilterBindingList<PortDevice>[] lists = new FilterBindingList<PortDevice>[]{swrPortDeviceList,rtrPortDeviceList, umdPortDeviceList, gpiPortDeviceList};
            int i;

            foreach (FilterBindingList<PortDevice> list in lists)
            {
                // GetUnfilteredList is called for each test and access, so entries hidden by a
                // filter are found here as in the typed overload.
                for (i = 0; i < list.GetUnfilteredList().Count; i++)
                {
                    if (list.GetUnfilteredList()[i].Name == devicePortName)
                        return list.GetUnfilteredList()[i];
                }
            }
            return null;
        }

        // answers whether the port device is held in any of the port device lists
        public static bool Contains(PortDevice portDevice)
        {
            // The same four lists are checked, using each list's own Contains on the object rather
            // than comparing names.
            FilterBindingList<PortDevice>[] lists = new FilterBindingList<PortDevice>[] { swrPortDeviceList, rtrPortDeviceList, umdPortDeviceList, gpiPortDeviceList };

            foreach (FilterBindingList<PortDevice> list in lists)
            {
                if (list.Contains(portDevice))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the names of the PARALLEL_4211 devices in gpiPortDeviceList order and returns
        /// an empty array when there are none. It enumerates gpiPortDeviceList directly rather than
        /// through GetUnfilteredList.
        /// </summary>
        public static string[] Parallel4211Ports()
        {
            List<PortDevice> port4211List = new List<PortDevice>();

            foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList)
            {
                if (pd.Type == PortDeviceType.PARALLEL_4211)
                    port4211List.Add(pd);
            }
            string[] names = new string[port4211List.Count];
            for (int i = 0; i < port4211List.Count; i++)
                names[i] = port4211List[i].Name;

            return names;
        }

        /// <summary>
        /// Same as Parallel4211Ports, but for PARALLEL_4212 devices.
        /// </summary>
        public static string[] Parallel4212Ports()
        {
            List<PortDevice> port4212List = new List<PortDevice>();

            foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList)
            {
                if (pd.Type == PortDeviceType.PARALLEL_4212)
                    port4212List.Add(pd);
            }
            string[] names = new string[port4212List.Count];
            for (int i = 0; i < port4212List.Count; i++)
                names[i] = port4212List[i].Name;

            return names;
        }

        /// <summary>
        /// Same pattern, returning the names of devices of type RCP.
        /// </summary>
        public static string[] ControlPanelPorts()
        {
            List<PortDevice> cpList = new List<PortDevice>();

            foreach (PortDevice pd in gpiPortDeviceList)
            {
                if (pd.Type == PortDeviceType.RCP)
                    cpList.Add(pd);
            }
            string[] names = new string[cpList.Count];
            for (int i = 0; i < cpList.Count; i++)
                names[i] = cpList[i].Name;

            return names;
        }

        /// <summary>
        /// TCP/IP and serial virtual GPI devices are combined into one array, in their order in the
        /// list.
        /// </summary>
        public static string[] VirtualGPIPorts()
        {
            List<PortDevice> vpdList = new List<PortDevice>();

            foreach (PortDevice pd in gpiPortDeviceList)
            {
                if (pd.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || pd.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                    vpdList.Add(pd);
            }
            string[] names = new string[vpdList.Count];
            for (int i = 0; i < vpdList.Count; i++)
                names[i] = vpdList[i].Name;

            return names;
        }

        /// <summary>
        /// Only entries with a null or empty UniqueIndex get a value; existing ones are kept. Each
        /// value is computed after the previous assignment, so it counts as used: with "10", "", ""
        /// the two empty entries get "11" and then "12".
        /// </summary>
        public static void AssignUniqueIndexToPorts(FilterBindingList<PortDevice> portDeviceList)
        {
            for (int i = 0; i < portDeviceList.Count; i++)
            {
                if (String.IsNullOrEmpty(portDeviceList[i].UniqueIndex))
                {
                    // GetNextLowestIndexValue already returns a string, so ToString hands it back
                    // unchanged.
                    portDeviceList[i].UniqueIndex = GetNextLowestIndexValue(portDeviceList).ToString();
                }
            }
        }

        /// <summary>
        /// Returns the lowest value of 10 or more that no port in the list uses, in the index form
        /// produced by ConvertValueToIndex. Values below 10 are never handed out.
        /// </summary>
        private static string GetNextLowestIndexValue(FilterBindingList<PortDevice> portDeviceList)
        {
            // with the new port index scheme, this function needs to work for mixed number-letter unique alphanumeric index
            int maxValue = -1;
            // maxValue stays -1 when no port has an index yet, so the first index handed out is
            // "10".
            foreach (PortDevice pd in portDeviceList)
            {
                if (!String.IsNullOrEmpty(pd.UniqueIndex))
                {
                    int idxValue = ConvertIndexToValue(pd.UniqueIndex);
                    if (idxValue > maxValue)
                        maxValue = idxValue;
                }
            }
            if (maxValue == -1)
                return "10";


            // There is one slot per value from 0 to maxValue, plus one spare at maxValue+1. The
            // spare is never marked, so when maxValue is 9 or more the scan below always finds a
            // free slot.
            int[] valArray = new int[maxValue + 1 + 1];

            // establish baseline
            for (int i = 0; i < valArray.Length; i++)
                valArray[i] = i;

            // fill gaps
            foreach (PortDevice pd in portDeviceList)
            {
                // Used values are marked -1; unmarked slots still hold their own value. For
                // example, indexes "10", "11" and "13" give maxValue 13 and a 15-slot array with
                // 10, 11 and 13 marked, so the scan returns "12".
                if (!String.IsNullOrEmpty(pd.UniqueIndex))
                    valArray[ConvertIndexToValue(pd.UniqueIndex)] = -1;
            }

            // The scan starts at 10. If every existing index is below 9, the array ends before
            // slot 10, the loop does not run, and the final "10" is returned.
            for (int i = 10; i < valArray.Length; i++)
            {
                if (valArray[i] >= 0)
                {
                    return (ConvertValueToIndex(valArray[i]));
                }
            }
            return "10";    // this should never have be reached but let's have it anyway
        }

        /// <summary>
        /// Turns an index string into its ordering value. A string Utils.IsNumeric accepts is
        /// parsed as a decimal. Otherwise the first character is read by its character code minus
        /// 65 ('A') plus 10, taken as the tens, and the second character as a digit: "A3" gives
        /// (65−65+10)*10+3 = 103, and "B0" gives 110. Null or empty gives 0.
        /// </summary>
        private static int ConvertIndexToValue(String idx)
        {
            int n = 0;
            if (String.IsNullOrEmpty(idx))
                return 0;

            if (TallyConsoleApplication.Utils.IsNumeric(idx))
            {
                return Convert.ToInt32(idx);
            }
            else
            {
                // Only the first two characters are read, so the letter form is always one letter
                // followed by one digit.
                n = n + (idx[0] - 65 + 10) * 10;
                n = n + Convert.ToInt32(idx[1].ToString());
                return n;
            }
        }

        /// <summary>
        /// The inverse of ConvertIndexToValue. Values below 100 stay plain decimal, and from 100
        /// the tens become a letter: 103 gives a=10, b=3 and then "A3"; 259 gives a=25, the
        /// character 25−10+65 ('P'), and then "P9". Values 100 to 359 cover "A0" to "Z9".
        /// </summary>
        private static string ConvertValueToIndex(int idxVal)
        {
            if (idxVal < 100)
            {
                return idxVal.ToString();
            }
            else
            {
                int a = idxVal / 10;
                // b is the units digit, idxVal mod 10.
                int b = idxVal - a * 10;
                String idx = ((char)(a - 10 + 65)).ToString();
                idx += b.ToString();
                return idx;
            }
        }

        /// <summary>
        /// Rebuilds the table from gpiPortDeviceList, keyed by TSI name and primary port index,
        /// with each device's GPI base address as an int. An existing PortAddressMapper is cleared
        /// and refilled rather than replaced, so the same object is kept across rebuilds.
        /// </summary>
        public static void BuildBasePortAddress()
        {
            if (basePortAddressTable == null)
                basePortAddressTable = new PortAddressMapper();
            else
                basePortAddressTable.Clear();
            foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList)
            {
                // Devices not assigned to a TSI have no TSIName and are left out silently, unlike
                // the traced skip below.
                if (String.IsNullOrEmpty(pd.TSIName))
                    continue;
                if (pd.PrimaryPortIdx < 0)      // skip port device ports not added to a TSI
                {
                    Trace.Write("UpdateParallelPortAddresses(): Skipping port device " + pd.Name + " because invalid primary port");
                    continue;
                }

                // If Convert.ToInt32 cannot convert a GPIBaseAddress, it throws out of this method
                // and leaves the entries added so far in the table.
                basePortAddressTable.Add(pd.TSIName, pd.PrimaryPortIdx, Convert.ToInt32(pd.GPIBaseAddress));
            }
        }
    }


    /// <summary>
    /// Holds a device's connection capabilities and default settings, filled field by field by
    /// LoadXMLDefinition from the device's definition. The field initializers are what a device
    /// gets when its definition leaves an element out.
    /// </summary>
    public class PortUsage
    {
        private bool usePrimaryTCPIP = false;
        private bool useSecondaryTCPIP = false;
        private bool usePrimaryComPort = false;
        private bool useSecondaryComPort = false;
        private bool useDeviceAddress = false;
        private bool isSecondaryComPortOptional = false;
        private bool isSecondaryTCPIPOptional = false;
        /// <summary>
        /// Both IP port fields start OPTIONAL; the loader sets REQUIRED only for the text
        /// "required".
        /// </summary>
        private PortValueState primaryIPPortValueState = PortValueState.OPTIONAL;
        private PortValueState secondaryIPPortValueState = PortValueState.OPTIONAL;
        /// <summary>
        /// TCP applies when the definition has no network_protocol element, but an unrecognized
        /// value in that element gives NONE.
        /// </summary>
        private NetworkProtocol supportedNetworkProtocol = NetworkProtocol.TCP;	// TCP or UDP or none
        private bool supportsNameSource = false;
        private bool supportsRouterCreateAllInputs = false;
        private bool supportsRouterCreateAllOutputs = false;
        private bool supportsRouterNonVolatileXpt = false;
        private bool hasDefaultReEntries = false;
        /// <summary>
        /// Overriding either network port is allowed unless the definition turns it off.
        /// </summary>
        private bool allowPrimaryPortOverride = true;
        private bool allowSecondaryPortOverride = true;
        private bool primaryIPFieldEnable = true;
        private bool secondaryIPFieldEnable = true;
        /// <summary>
        /// Zero and empty mean unset. A default_comm_settings element fills all four serial values
        /// together and also sets PreDefinedComSettings.
        /// </summary>
        private int defaultBaudRate = 0;
        private int defaultDataBits = 0;
        private int defaultStopBits = 0;
        private int defaultPrimaryNetworkPort = 0;
        private int defaultSecondaryNetworkPort = 0;
        private string defaultParity = "";
        public bool PreDefinedComSettings;   // true if com port comm setting is predefined in device template

        public PortUsage()
        {
            PreDefinedComSettings = false;
        }

        /// <summary>
        /// UseTCPIP and UseComm are the primary-port flags; their names drop the word Primary that
        /// the backing fields carry.
        /// </summary>
        public bool UseTCPIP
        {
            get
            {
                return usePrimaryTCPIP;
            }
            set
            {
                usePrimaryTCPIP = value;
            }
        }

        public bool UseSecondaryTCPIP
        {
            get
            {
                return useSecondaryTCPIP;
            }
            set
            {
                useSecondaryTCPIP = value;
            }
        }

        public bool UseComm
        {
            get
            {
                return usePrimaryComPort;
            }
            set
            {
                usePrimaryComPort = value;
            }
        }

        public bool UseSecondaryComm
        {
            get
            {
                return useSecondaryComPort;
            }
            set
            {
                useSecondaryComPort = value;
            }
        }

        public bool UseDeviceAddress
        {
            get
            {
                return useDeviceAddress;
            }
            set
            {
                useDeviceAddress = value;
            }
        }

        public bool IsSecondaryCommOptional
        {
            get
            {
                return isSecondaryComPortOptional;
            }
            set
            {
                isSecondaryComPortOptional = value;
            }
        }

        public bool IsSecondaryTCPIPOptional
        {
            get
            {
                return isSecondaryTCPIPOptional;
            }
            set
            {
                isSecondaryTCPIPOptional = value;
            }
        }

        public int DefaultBaudRate
        {
            get
            {
                return defaultBaudRate;
            }
            set
            {
                defaultBaudRate = value;
            }
        }
        public int DefaultDataBits
        {
            get
            {
                return defaultDataBits;
            }
            set
            {
                defaultDataBits = value;
            }
        }

        public int DefaultStopBits
        {
            get
            {
                return defaultStopBits;
            }
            set
            {
                defaultStopBits = value;
            }
        }

        public string DefaultParity
        {
            get
            {
                return defaultParity;
            }
            set
            {
                defaultParity = value;
            }
        }

        public int DefaultPrimaryNetworkPort
        {
            get
            {
                return defaultPrimaryNetworkPort;
            }
            set
            {
                defaultPrimaryNetworkPort = value;
            }
        }

        public int DefaultSecondaryNetworkPort
        {
            get
            {
                return defaultSecondaryNetworkPort;
            }
            set
            {
                defaultSecondaryNetworkPort = value;
            }
        }

        public bool SupportsRouterCreateAllInputs
        {
            get
            {
                return supportsRouterCreateAllInputs;
            }
            set
            {
                supportsRouterCreateAllInputs = value;
            }
        }

        public bool SupportsRouterCreateAllOutputs
        {
            get
            {
                return supportsRouterCreateAllOutputs;
            }
            set
            {
                supportsRouterCreateAllOutputs = value;
            }
        }

        public bool SupportsRouterNonVolatileXpt
        {
            get
            {
                return supportsRouterNonVolatileXpt;
            }
            set
            {
                supportsRouterNonVolatileXpt = value;
            }
        }

        public bool SupportsNameSource
        {
            get
            {
                return supportsNameSource;
            }
            set
            {
                supportsNameSource = value;
            }
        }
        public bool HasDefaultReEntries
        {
            get
            {
                return hasDefaultReEntries;
            }
            set
            {
                hasDefaultReEntries = value;
            }
        }
        public PortValueState PrimaryIPPortValueState
        {
            get
            {
                return primaryIPPortValueState;
            }
            set
            {
                primaryIPPortValueState = value;
            }
        }
        public PortValueState SecondaryIPPortValueState
        {
            get
            {
                return secondaryIPPortValueState;
            }
            set
            {
                secondaryIPPortValueState = value;
            }
        }

        public NetworkProtocol SupportedNetworkProtocol
        {
            get
            {
                return supportedNetworkProtocol;
            }
            set
            {
                supportedNetworkProtocol = value;
            }
        }
        public bool AllowPrimaryPortOverride
        {
            get
            {
                return allowPrimaryPortOverride;
            }
            set
            {
                allowPrimaryPortOverride = value;
            }
        }
        public bool AllowSecondaryPortOverride
        {
            get
            {
                return allowSecondaryPortOverride;
            }
            set
            {
                allowSecondaryPortOverride = value;
            }
        }
        public bool PrimaryIPFieldEnable
        {
            get
            {
                return primaryIPFieldEnable;
            }
            set
            {
                primaryIPFieldEnable = value;
            }
        }
        public bool SecondaryIPFieldEnable
        {
            get
            {
                return secondaryIPFieldEnable;
            }
            set
            {
                secondaryIPFieldEnable = value;
            }
        }

        /// <summary>
        /// Says whether a network port field must be filled in. The loader maps only "required", in
        /// any case, to REQUIRED.
        /// </summary>
        public enum PortValueState
        {
            OPTIONAL,
            REQUIRED
        }

        /// <summary>
        /// NONE comes from an unrecognized network_protocol value, not from omitting the element.
        /// </summary>
        public enum NetworkProtocol
        {
            NONE,
            TCP,
            UDP
        }
    }


    /// <summary>
    /// Contains information for configured resource devices (physical switchers/routers)
    /// that are allocated instances downloaded to each TSI
    /// </summary>
    public class ResourceDevice
    {
        /// <summary>
        /// The input and output items of this device level. Both lists allow editing, adding and
        /// removing, and the AddingNew handlers make each new row an item tied to this instance
        /// with the list's direction.
        /// </summary>
        public SortableBindingList<ResourceItemIO> _resourceItemInList;
        public SortableBindingList<ResourceItemIO> _resourceItemOutList;
        /// <summary>
        /// These four lookup tables are created empty by Initialize. ContainsInputName and
        /// ContainsOutputName go through Tables rather than reading them directly.
        /// </summary>
        public Hashtable pkInputs; // primary key lookup
        public Hashtable nameInputsHash;
        public Hashtable pkOutputs; // primary key lookup
        public Hashtable nameOutputsHash;
        private string _level;
        /// <summary>
        /// The topology object this level belongs to. Only the constructors set it, and
        /// ResourceDeviceObject exposes it read-only.
        /// </summary>
        private TopologyObject _resourceDevice;

        public ResourceDevice(TopologyObject rd)
        {
            // Initialize runs first in both constructors so the lists, tables and AddingNew
            // handlers exist before the device and level are stored.
            Initialize();
            _resourceDevice = rd;
        }

        /// <summary>
        /// With the one-argument constructor, Level stays null until it is set.
        /// </summary>
        public ResourceDevice(TopologyObject rd, String level)
        {
            Initialize();
            _resourceDevice = rd;
            _level = level;
        }

        private void Initialize()
        {
            _resourceItemInList = new SortableBindingList<ResourceItemIO>();
            _resourceItemOutList = new SortableBindingList<ResourceItemIO>();
            pkInputs = new Hashtable();
            pkOutputs = new Hashtable();
            nameInputsHash = new Hashtable();
            nameOutputsHash = new Hashtable();
            _resourceItemInList.AllowEdit = true;
            _resourceItemInList.AllowNew = true;
            _resourceItemInList.AllowRemove = true;
            _resourceItemOutList.AllowEdit = true;
            _resourceItemOutList.AllowNew = true;
            _resourceItemOutList.AllowRemove = true;
            // A row added in the grid is an item of this device level, of its list's direction.
            _resourceItemInList.AddingNew += delegate (object sender, AddingNewEventArgs e) { e.NewObject = new ResourceItemIO(this) { IOType = ResourceItemType.INPUT }; };
            // The handler captures this, so every row a bound grid adds refers back to this device
            // level.
            _resourceItemOutList.AddingNew += delegate (object sender, AddingNewEventArgs e) { e.NewObject = new ResourceItemIO(this) { IOType = ResourceItemType.OUTPUT }; };
        }

        public String Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }
        // readonly
        public TopologyObject ResourceDeviceObject
        {
            get
            {
                return _resourceDevice;
            }
        }

        /// <summary>
        /// True when Tables.GetResourceInputItem finds an input with that name for this device.
        /// </summary>
        public bool ContainsInputName(string ioName)
        {
            return (Tables.GetResourceInputItem(this, ioName) != null);
        }

        /// <summary>
        /// Same as ContainsInputName, for outputs via Tables.GetResourceOutputItem.
        /// </summary>
        public bool ContainsOutputName(string ioName)
        {
            return (Tables.GetResourceOutputItem(this, ioName) != null);
        }

    }

    /// <summary>
    /// A catalog of device definitions read from XML. The three definition lists are static and
    /// shared by all instances, and each constructor replaces them; the device-ID table belongs to
    /// the instance.
    /// </summary>
    public class ResourceDeviceTemplate
    {
        private Hashtable _resourceDevicesTable;
        public const String KAYAK_ACOS_RCVR_ID = "GVG_KAYAK_ACOS_RECEIVER_COM";
        public const String GVG_ENCORE_COM_ID = "GVG_ENCORE_RTR_COM";
        public const String GVG_ENCORE_IP_ID = "GVG_ENCORE_RTR_IP";
        public const String IMAGE_VIDEO_RCP_ID = "IMAGE_VIDEO_RCP_COM";		// switcher PFILE specific

        /// <summary>
        /// One device's definition as read by LoadXMLDefinition. DeviceID, ProtocolName, Port, Type
        /// and the index fields it uses are inherited from DeviceTemplateInfo.
        /// </summary>
        public class ResourceDeviceInfo : DeviceTemplateInfo
        {
            public string InputIORegExFilter;
            public string OutputIORegExFilter;
            public string LevelRegExFilter;
            /// <summary>
            /// The loader sets NUMERIC only for the io_type text "numeric", in any case; any other
            /// text gives MNEMONIC.
            /// </summary>
            public IOFormatType IOType;	// 0 - MNEMONIC, 1 - NUMERIC
            public bool PortSharing;
            public string DefaultProgramBus;
            public string DefaultPresetBus;
            public string DefaultExternalBus;  // switcher PFILE specific

            /// <summary>
            /// Either "io_display_format" or "io_start" can be singly defined within each 
            /// resource device definition - default would be "io_display_format"
            /// There can be another device attribute entry with 'io_display_prefix"
            /// </summary>

            public List<string> IODisplayFormat;
            /// <summary>
            /// Stays 0 when the definition has no io_start element. IODisplayFormat stays null
            /// until the first io_display_format element and then gains one entry per occurrence,
            /// in file order.
            /// </summary>
            public int IOStartValue;
            public string IODisplayPrefix;
            public bool OptionalLevel;
            /// <summary>
            /// Filled from device_attrib elements. It is created with each instance, so it is never
            /// null, and a repeated attribute name within one device makes the load fail.
            /// </summary>
            public Dictionary<string, string> DeviceAttribList = new Dictionary<string, string>();
        }

        public enum IOFormatType
        {
            MNEMONIC,
            NUMERIC
        }





        // router definition
        public static List<ResourceDeviceInfo> RDRouterList;

        // switcher definition
        public static List<ResourceDeviceInfo> RDSwitcherList;
        /// <summary>
        /// RCP definitions go here, routers to RDRouterList and switchers to RDSwitcherList. All
        /// three are static, replaced by each constructor and appended to by LoadXMLDefinition.
        /// </summary>
        public static List<ResourceDeviceInfo> RDCPanelList;

        /// <summary>
        /// Returns the instance's own table object, not a copy, so changes made through it affect
        /// later lookups.
        /// </summary>
        public Hashtable GetResourceDeviceTable()
        {
            return _resourceDevicesTable;
        }

        /// <summary>
        /// True only when LegacyDeviceIndex is 0 and DeviceID, ProtocolName and Port are all null.
        /// Every loaded device is given a Port in LoadXMLDefinition, so this is false for any of
        /// them; it serves to recognize the not-found result of FindResourceDeviceByAlias.
        /// </summary>
        public static bool IsEmpty(ResourceDeviceInfo rdi)
        {
            if (rdi.LegacyDeviceIndex == 0 && rdi.DeviceID == null && rdi.ProtocolName == null && rdi.Port == null)
                return true;
            return false;
        }

        /// <summary>
        /// Matches ProtocolName (the definition's "name" element) exactly, in the switcher, router
        /// and panel lists in that order, and the first match wins. It never returns null: with no
        /// match it returns a new ResourceDeviceInfo, which callers test with IsEmpty. Being
        /// static, it sees whatever the most recently constructed template loaded.
        /// </summary>
        public static ResourceDeviceInfo FindResourceDeviceByAlias(string protocolName)
        {
            foreach (ResourceDeviceInfo rdi in RDSwitcherList)
            {
                if (rdi.ProtocolName == protocolName)
                    return rdi;
            }

            foreach (ResourceDeviceInfo rdi in RDRouterList)
            {
                if (rdi.ProtocolName == protocolName)
                    return rdi;
            }

            foreach (ResourceDeviceInfo rdi in RDCPanelList)
            {
                if (rdi.ProtocolName == protocolName)
                    return rdi;
            }

            return new ResourceDeviceInfo();
        }


        /// <summary>
        /// Scans the table's values rather than indexing by key. The table holds only devices with
        /// a non-null DeviceID, and a repeated ID replaces the earlier entry, so the result is the
        /// last loaded device with that ID; null means none.
        /// </summary>
        public ResourceDeviceInfo GetResourceDeviceInfoByDeviceID(string deviceID)
        {
            IDictionaryEnumerator itr = _resourceDevicesTable.GetEnumerator();
            while (itr.MoveNext())
            {
                ResourceDeviceInfo rdi = (ResourceDeviceInfo)itr.Value;
                if (rdi.DeviceID == deviceID)
                    return rdi;
            }
            return null;
        }

        // this routine added to make publish names to work
        public ResourceDeviceInfo GetResourceDeviceInfoByAlias(string deviceAlias)
        {
            // The same scan, matching ProtocolName. Hashtable order is not defined, so if several
            // devices share a name, which one is returned is not fixed. Devices without a DeviceID
            // are not in the table and are missed here, although FindResourceDeviceByAlias finds
            // them.
            IDictionaryEnumerator itr = _resourceDevicesTable.GetEnumerator();
            while (itr.MoveNext())
            {
                ResourceDeviceInfo rdi = (ResourceDeviceInfo)itr.Value;
                if (rdi.ProtocolName == deviceAlias)
                    return rdi;
            }
            return null;
        }
        public ResourceDeviceTemplate()
        {
            RDSwitcherList = new List<ResourceDeviceInfo>();
            RDRouterList = new List<ResourceDeviceInfo>();
            RDCPanelList = new List<ResourceDeviceInfo>();
            _resourceDevicesTable = new Hashtable(); // hashtable keyed off device ID
        }

        /// <summary>
        /// Expects a ResourceDevices root holding a version element and then device elements with
        /// one child element per setting. It returns FILE_MISSING without a message when the file
        /// is absent, OK after reading every device, and PARSE_ERROR after showing a message for
        /// any exception. Results are appended to the static lists without clearing them first.
        /// </summary>
        public LoadDefinitionResult LoadXMLDefinition(string templateFile)
        {
            FileInfo fi;
            ResourceDeviceInfo rdi;
            String deviceType;
            int numResourceDevices = 0;
            int configFileVersion = 0;
            XmlTextReader reader = null;
            try
            {
                fi = new FileInfo(templateFile);
                if (fi.Exists)
                {
                    reader = new XmlTextReader(templateFile);
                    // With no resolver, the reader does not fetch external resources, such as
                    // DTDs, that the file refers to.
                    reader.XmlResolver = null;
                    // Dropping whitespace nodes lets the ReadStartElement and ReadEndElement calls
                    // land directly on elements.
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    reader.MoveToContent();

                    // The root, then a version element, must come first; any other layout throws
                    // an XmlException, which is handled by the catch below.
                    reader.ReadStartElement("ResourceDevices");
                    reader.ReadStartElement("version");
                    configFileVersion = reader.ReadContentAsInt();
                    reader.ReadEndElement();

                    // Only version 1 is accepted; any other value fails the whole load as a parse
                    // error.
                    if (configFileVersion != 1)
                        throw new Exception("Unrecognized/unsupported version " + configFileVersion.ToString());

                    // Runs once per device element and stops when the current node is no longer a
                    // device tag, such as the closing ResourceDevices tag after the last device.
                    while (!reader.EOF && reader.Name == "device")
                    {
                        reader.ReadStartElement("device");
                        rdi = new ResourceDeviceInfo();
                        // Each device gets a fresh PortUsage, so its field initializers supply the
                        // values for any elements the definition leaves out.
                        rdi.Port = new PortUsage();     // will be recreated and added to portlist
                        do
                        {
                            // Each child is handled in the same way: its lowercased name picks the
                            // case, so element names match regardless of case; the start tag is
                            // consumed; the case reads the content; and the end tag is consumed
                            // after the switch.
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name.ToLower();
                                reader.ReadStartElement(reader.Name);
                                switch (name)
                                {
                                    #region "process XML"
                                    case "device_id":
                                        rdi.DeviceID = reader.ReadString();
                                        break;
                                    case "device_index":
                                    // Both spellings set LegacyDeviceIndex and TSIDeviceIndex,
                                    // while tsi_device_index sets only TSIDeviceIndex, so file
                                    // order decides. Legacy 5 followed by tsi 7 leaves the TSI
                                    // index at 7, but tsi 7 followed by legacy 5 leaves both at 5.
                                    case "legacy_device_index":
                                        rdi.LegacyDeviceIndex = Convert.ToInt32(reader.ReadString());
                                        rdi.TSIDeviceIndex = rdi.LegacyDeviceIndex;
                                        break;
                                    case "tsi_device_index":
                                        rdi.TSIDeviceIndex = reader.ReadContentAsInt();
                                        break;
                                    case "name":
                                        rdi.ProtocolName = reader.ReadString();
                                        break;
                                    case "use_tcpip":
                                        rdi.Port.UseTCPIP = reader.ReadContentAsBoolean();
                                        break;
                                    case "use_secondary_ip":
                                        rdi.Port.UseSecondaryTCPIP = reader.ReadContentAsBoolean();
                                        break;
                                    case "use_comport":
                                        rdi.Port.UseComm = reader.ReadContentAsBoolean();
                                        break;
                                    case "use_secondary_comport":
                                        rdi.Port.UseSecondaryComm = reader.ReadContentAsBoolean();
                                        break;
                                    case "use_device_address":
                                        rdi.Port.UseDeviceAddress = reader.ReadContentAsBoolean();
                                        break;
                                    case "type":
                                        // An unrecognized type throws, which ends the whole load
                                        // as PARSE_ERROR, not just this device.
                                        deviceType = reader.ReadString().ToLower();
                                        if (deviceType == "router")
                                            rdi.Type = PortDeviceType.ROUTER;
                                        else if (deviceType == "switcher")
                                            rdi.Type = PortDeviceType.SWITCHER;
										else if (deviceType == "rcp")
											rdi.Type = PortDeviceType.RCP;
                                        else
                                            throw new Exception("Unrecognized port device type: " + deviceType);
                                        break;
                                    case "default_comm_settings":
                                        // The children are read in a fixed order: baud, data bits,
                                        // parity, then stopbits. The data-bits element may be
                                        // named either databits or startbits, and any other order
                                        // throws.
                                        reader.ReadStartElement("baud");
                                        rdi.Port.DefaultBaudRate = reader.ReadContentAsInt();
                                        reader.ReadEndElement();
                                        if (reader.Name == "startbits" || reader.Name == "databits")
                                            reader.ReadStartElement(reader.Name);
                                        rdi.Port.DefaultDataBits = reader.ReadContentAsInt();
                                        reader.ReadEndElement();
                                        reader.ReadStartElement("parity");
                                        rdi.Port.DefaultParity = reader.ReadString();
                                        reader.ReadEndElement();
                                        reader.ReadStartElement("stopbits");
                                        rdi.Port.DefaultStopBits = reader.ReadContentAsInt();
                                        reader.ReadEndElement();
                                        // Set only after all four serial values have been read.
                                        rdi.Port.PreDefinedComSettings = true;
                                        break;
                                    case "input_regex_format":
                                        rdi.InputIORegExFilter = reader.ReadString();
                                        break;
                                    case "output_regex_format":
                                        rdi.OutputIORegExFilter = reader.ReadString();
                                        break;
                                    case "level_regex_format":
                                        rdi.LevelRegExFilter = reader.ReadString();
                                        break;
                                    // The list is created on the first io_display_format and gains
                                    // one entry per repeat.
                                    case "io_display_format":
                                        if(rdi.IODisplayFormat == null)
                                            rdi.IODisplayFormat = new List<string>();

                                        rdi.IODisplayFormat.Add(reader.ReadString());
                                        break;
                                    case "io_start": 
                                        rdi.IOStartValue = reader.ReadContentAsInt(); 
                                        break;
                                    case "io_display_prefix": 
                                        rdi.IODisplayPrefix = reader.ReadString(); 
                                        break;
                                    case "io_type":
                                        // Matched case-insensitively; any text other than
                                        // "numeric" gives MNEMONIC.
                                        if (reader.ReadString().ToLower() == "numeric")
                                            rdi.IOType = IOFormatType.NUMERIC;
                                        else
                                            rdi.IOType = IOFormatType.MNEMONIC;
                                        break;
                                    case "level_optional":
                                        rdi.OptionalLevel = reader.ReadContentAsBoolean();
                                        break;
                                    case "supported_io_msg":
                                        // deprecated
                                        reader.ReadString();
                                        break;
                                    case "primary_ip_port_field":
                                        // deviceType is reused as a scratch string here. Only
                                        // "required", in any case, gives REQUIRED; everything else
                                        // gives OPTIONAL.
                                        deviceType = reader.ReadString().ToLower();
                                        if (deviceType == "required")
                                            rdi.Port.PrimaryIPPortValueState = PortUsage.PortValueState.REQUIRED;
                                        else
                                            rdi.Port.PrimaryIPPortValueState = PortUsage.PortValueState.OPTIONAL;
                                        break;
                                    case "secondary_ip_port_field":
                                        deviceType = reader.ReadString().ToLower();
                                        if (deviceType == "required")
                                            rdi.Port.SecondaryIPPortValueState = PortUsage.PortValueState.REQUIRED;
                                        else
                                            rdi.Port.SecondaryIPPortValueState = PortUsage.PortValueState.OPTIONAL;
                                        break;
                                    case "default_primary_network_port":
                                        rdi.Port.DefaultPrimaryNetworkPort = reader.ReadContentAsInt();
                                        break;
                                    case "default_secondary_network_port":
                                        rdi.Port.DefaultSecondaryNetworkPort = reader.ReadContentAsInt();
                                        break;
                                    case "allow_primary_network_port_override":
                                        rdi.Port.AllowPrimaryPortOverride = reader.ReadContentAsBoolean();
                                        break;
                                    case "allow_secondary_network_port_override":
                                        rdi.Port.AllowSecondaryPortOverride = reader.ReadContentAsBoolean();
                                        break;
                                    case "network_protocol":
                                        // An unrecognized protocol gives NONE, whereas leaving the
                                        // element out keeps PortUsage's TCP default.
                                        deviceType = reader.ReadString().ToLower();
                                        if (deviceType == "tcp")
                                            rdi.Port.SupportedNetworkProtocol = PortUsage.NetworkProtocol.TCP;
                                        else if (deviceType == "udp")
                                            rdi.Port.SupportedNetworkProtocol = PortUsage.NetworkProtocol.UDP;
                                        else
                                            rdi.Port.SupportedNetworkProtocol = PortUsage.NetworkProtocol.NONE;
                                        break;
                                    case "allow_port_sharing":
                                        rdi.PortSharing = reader.ReadContentAsBoolean();
                                        break;
                                    case "secondary_comport_optional":
                                        rdi.Port.IsSecondaryCommOptional  = reader.ReadContentAsBoolean();
                                        break;
                                    case "secondary_ip_optional":
                                        rdi.Port.IsSecondaryTCPIPOptional = reader.ReadContentAsBoolean();
                                        break;
                                    case "use_as_name_source":
                                        rdi.Port.SupportsNameSource = reader.ReadContentAsBoolean();
                                        break;
                                    case "always_create_inputs":
                                        rdi.Port.SupportsRouterCreateAllInputs = reader.ReadContentAsBoolean();
                                        break;
                                    case "always_create_outputs":
                                        rdi.Port.SupportsRouterCreateAllOutputs = reader.ReadContentAsBoolean();
                                        break;
                                    case "non_volatile":
                                        rdi.Port.SupportsRouterNonVolatileXpt = reader.ReadContentAsBoolean();
                                        break;
                                    case "default_program_bus":
                                        rdi.DefaultProgramBus = reader.ReadString();
                                        break;
                                    case "default_preset_bus":
                                        rdi.DefaultPresetBus = reader.ReadString();
                                        break;
                                    case "default_external_bus":
                                        rdi.DefaultExternalBus = reader.ReadString();
                                        break;
                                    case "device_attrib":
                                        // Expects a name child followed by a value child.
                                        reader.ReadStartElement("name");
                                        String rcDevAttrName = reader.ReadString();
                                        reader.ReadEndElement();
                                        reader.ReadStartElement("value");
                                        String rcDevAttrValue = reader.ReadString();
                                        reader.ReadEndElement();

                                        // Dictionary.Add throws when the same attribute name
                                        // appears twice within one device, which fails the load.
                                        rdi.DeviceAttribList.Add(rcDevAttrName, rcDevAttrValue);
                                        break;
                                    #endregion
                                    default:
                                        reader.Read();      // unrecognized element -progress the reader, and throw away
                                        break;
                                }

                                // Consumes the end tag of the child just handled, pairing with the
                                // ReadStartElement before the switch.
                                reader.ReadEndElement();
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // A closing device tag completes the current definition; any other
                                // end tag is stepped over.
                                if (reader.Name == "device")
                                {
                                    // For a router or switcher with a DeviceID, the ResourceIO
                                    // spec for that ID is checked, and HasDefaultReEntries is set
                                    // when its ReEntryList is non-empty. Without a DeviceID, the
                                    // flag stays false.
                                    if (rdi.Type == PortDeviceType.ROUTER)
                                    {
                                        if (!String.IsNullOrEmpty(rdi.DeviceID))
                                        {
                                            // verify if re-entries are supported by this router
                                            ResourceIO.ResourceIOSpec resourceIoSpec = ResourceIO.GetResourceIOSpec(rdi.DeviceID);
                                            if (resourceIoSpec.ReEntryList != null && resourceIoSpec.ReEntryList.Length > 0)
                                                rdi.Port.HasDefaultReEntries = true;
                                        }
                                        RDRouterList.Add(rdi);
                                    }
                                    else if (rdi.Type == PortDeviceType.SWITCHER)
                                    {
                                        if (!String.IsNullOrEmpty(rdi.DeviceID))
                                        {
                                            // verify if re-entries are supported by this switcher
                                            ResourceIO.ResourceIOSpec resourceIoSpec = ResourceIO.GetResourceIOSpec(rdi.DeviceID);
                                            if (resourceIoSpec.ReEntryList != null && resourceIoSpec.ReEntryList.Length > 0)
                                                rdi.Port.HasDefaultReEntries = true;
                                        }
                                        RDSwitcherList.Add(rdi);
                                    }
                                    else if (rdi.Type == PortDeviceType.RCP)
                                    {
                                        // Panel definitions skip the re-entry check.
                                        RDCPanelList.Add(rdi);
                                    }
                                    else
                                    {
                                        // This is reached only when no type element set Type,
                                        // because unknown type text throws earlier, and Type's
                                        // default is none of the three kinds; such a device is
                                        // filed as a router.
                                        RDRouterList.Add(rdi);
                                        Trace.Write("Device type " + rdi.Type.ToString() + " not a switcher or router.  Assume type router.");
                                    }
                                    // add to hash table for quick lookup by device ID
                                    if (rdi.DeviceID != null)
                                        _resourceDevicesTable[rdi.DeviceID] = rdi;
                                    // A device without a DeviceID is in its list but not in the
                                    // table. A repeated ID replaces the earlier table entry, while
                                    // both definitions stay in the lists.
                                    Trace.Write("ResourceDevice: Added device ID: " + rdi.DeviceID + "  Protocol: " + rdi.ProtocolName + "  Uses TCP/IP? " + rdi.Port.UseTCPIP.ToString());

                                    numResourceDevices++;
                                    // Consumes the device end tag; break then leaves the inner
                                    // loop so the outer loop can check for the next device.
                                    reader.ReadEndElement();
                                    break;
                                }
                                else
                                    reader.Read();
                            }
                            else
                                reader.Read();
                        } while (!reader.EOF);
                    }
                    // On success the reader is closed here; on failure the catch closes it.
                    reader.Close();

                    return LoadDefinitionResult.OK;
                }
                else
                {
                    return LoadDefinitionResult.FILE_MISSING;
                }

            }
            catch (Exception e)
            {
                // The message box blocks until it is dismissed. The line number is where the
                // reader stopped, or "?" when the reader was never created, for example if
                // FileInfo threw on the path.
                MessageBox.Show("Problem encountered while reading definition file: " + templateFile + "\nLine #: " + (reader !=null ? reader.LineNumber.ToString() : "?") + "\nException: " + e.Message,
                    "Device definition XML parse error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteException(e);
                if (reader != null)
                    reader.Close();
                // Devices added before the failure stay in the static lists and the table.
                return LoadDefinitionResult.PARSE_ERROR;
            }
        }

    }

}
