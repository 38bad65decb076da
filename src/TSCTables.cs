/*
 * Converts parsed TSC import tables, held in static lists, into the application's session tables
 * (port devices, switcher/router entries, destinations, sources, signal paths, UMD devices, GPI
 * outputs, monitor walls and global expressions). Each public Map method reads one of the static
 * lists and finds or creates matching objects in Tables and PortDeviceList, usually reusing an
 * existing object with the same name, address or port. It then refreshes the related trees on the
 * main form. Every Map method re-invokes itself through the main form's Invoke when called off the
 * UI thread, so all table changes happen on that thread. Several methods look up what earlier ones
 * added, so call order matters: monitor walls before display units, and resource devices before
 * resource items, outputs and interconnects.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Parsed data lives in static lists, while the link to the main form lives in an instance
    /// field. Construct one instance to create the lists, then call SetMainForm before running any
    /// Map method.
    /// </summary>
    public class TSCTables
    {

        /// <summary>
        /// Main form that receives tree, grid and port-name refreshes. It stays null until
        /// SetMainForm is called. Any Map or Add helper that reaches it before then throws a
        /// NullReferenceException, which the Map methods' catch blocks log, so the rest of that
        /// pass is skipped.
        /// </summary>
        frmTallySystem _mainForm;

        // Display device table containing infos about tally screens
        public static List<DisplayUnitDefinition> displayUnits;

        // Resource device table containing infos about switchers and routers used for tallying
        public static List<ResourceDeviceDefinition> resourceDevices;

        // Resource items table containing inputs and outputs
        public static List<ResourceItemDefinition> resourceItems;

        // Resource switcher and router output controls
        public static List<ResourceOutputDefinition> resourceOutputs;

        // Table containing signal path information
        public static List<SignalPathDefinition> signalPaths;

        // Table containing Contact Closure outputs
        public static List<GPIOutputDefinition> gpiOutputs;

        // Table containing Contact Closure inputs
        public static List<GPIInputDefinition> gpiInputs;

        // Table containing monitor walls
        public static List<MonitorWallDefinition> monitorWalls;

        // Table containing global expressions
        public static List<VariableControlDefinition> variableControl;    


        /// <summary>
        /// Must run before the mapping methods, because AddTSISystem, AddResourcePortDevice,
        /// AddSignalPath, AddSource and every Map method call back into the form stored here.
        /// </summary>
        public void SetMainForm(frmTallySystem mainForm)
        {
            _mainForm = mainForm;
        }

        /// <summary>
        /// The constructor assigns the static lists, so every new instance replaces all nine lists
        /// for all code that reads them. Anything parsed into the previous lists is no longer
        /// reachable through the static fields.
        /// </summary>
        public TSCTables()
        {
            // Initializes the lists that store TSC import data.
            // These lists are constructed based on the type definition blocks too.

            displayUnits = new List<DisplayUnitDefinition>();
            resourceDevices = new List<ResourceDeviceDefinition>();
            resourceItems = new List<ResourceItemDefinition>();
            resourceOutputs = new List<ResourceOutputDefinition>();
            signalPaths = new List<SignalPathDefinition>();
            gpiOutputs = new List<GPIOutputDefinition>();
            gpiInputs = new List<GPIInputDefinition>();
            monitorWalls = new List<MonitorWallDefinition>();
            variableControl = new List<VariableControlDefinition>();
        }

        /// <summary>
        /// Empties all nine parse tables in place, keeping the list objects. The constructor must
        /// have run at least once first; otherwise the static fields are still null and the first
        /// Clear throws.
        /// </summary>
        public static void ClearTSCData()
        {
            displayUnits.Clear();
            resourceDevices.Clear();
            resourceItems.Clear();
            resourceOutputs.Clear();
            signalPaths.Clear();
            gpiOutputs.Clear();
            gpiInputs.Clear();
            monitorWalls.Clear();
            variableControl.Clear();
        }

        // Structs used to contain parsed TSC values

        public static string InterfaceIDList = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZghijklmnopqrstuvwxyz";
        /// <summary>
        /// Lookup used by PortDefinition.SecondaryPort. Index 0 yields 1, index 1 yields 0, and
        /// indexes 2 to 11 yield themselves. Any index outside 0 to 11 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static int[] PortIndexList = new int[] { 1, 0, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

        public struct IPAddress
        {
            public int octet1;
            public int octet2;
            public int octet3;
            public int octet4;


            public override string ToString()
            {
                return String.Format("{0}.{1}.{2}.{3}", octet1, octet2, octet3, octet4);
            }
        }

        /// <summary>
        /// Port settings parsed for one device. Map methods and the port helpers turn it into a
        /// PortDevice. InterfaceIdx selects the TSI system, the two comm indexes are zero-based COM
        /// numbers (-1 or lower means unset), and BaseAddress and Size become device or GPI
        /// addresses.
        /// </summary>
        public struct PortDefinition
        {
            public int InterfaceIdx;
            public int CommPortIdx;
            public int CommPort2Idx;
            public string CommSettings;
            public IPAddress IP1;
            public IPAddress IP2;
            public int BaseAddress;
            public int Size;

            /// <summary>
            /// Maps InterfaceIdx straight to one character of InterfaceIDList, e.g. 0 gives "0" and
            /// 10 gives "A". The string has 56 characters, so any index outside 0 to 55 throws.
            /// SetPortConfiguration only reads this when InterfaceIdx is above 0.
            /// </summary>
            public string InterfaceID
            {
                get
                {
                    return InterfaceIDList[InterfaceIdx].ToString();
                }
            }

            /// <summary>
            /// Translates CommPort2Idx through PortIndexList, e.g. CommPort2Idx 1 returns 0 and
            /// CommPort2Idx 4 returns 4. A negative index throws, unlike the comm port code
            /// elsewhere, which skips negative indexes.
            /// </summary>
            public int SecondaryPort
            {
                get
                {
                    return TSCTables.PortIndexList[CommPort2Idx];
                }
            }

            public string IPAddress1Hex
            {
                get
                {
                    string hexFormat = "{0:X2}{1:X2}{2:X2}{3:X2}";
                    return string.Format(hexFormat, IP1.octet1, IP1.octet2, IP1.octet3, IP1.octet4);
                }
            }

            /// <summary>
            /// Same eight-character hex form as IPAddress1Hex, but built from IP2.
            /// </summary>
            public string IPAddress2Hex
            {
                get
                {
                    string hexFormat = "{0:X2}{1:X2}{2:X2}{3:X2}";
                    return string.Format(hexFormat, IP2.octet1, IP2.octet2, IP2.octet3, IP2.octet4);
                }
            }

        }

        /// <summary>
        /// One switcher or router from the import. MapResourceDevices turns it into a resource port
        /// device plus either a TopologyObject or a control panel, depending on the port type the
        /// protocol resolves to.
        /// </summary>
        public struct ResourceDeviceDefinition
        {
            public string Name;
            public string ProtocolName;
            public PortDefinition Port;
            /// <summary>
            /// Fixed at 256 whatever the import says. MapResourceDevices stores it as text ("256")
            /// in MaxDeviceInputs of each new TopologyObject, and OutputCount does the same for
            /// MaxDeviceOutputs.
            /// </summary>
            public int InputCount
            {
                get
                {
                    return 256; // Default to 256 I/O for external devices
                }
            }
            public int OutputCount
            {
                get
                {
                    return 256; // Default to 256 I/O for external devices
                }
            }
        }

        /// <summary>
        /// One tally display unit. MapDisplayUnits indexes Section, SectionStart and SectionWidth
        /// with the same loop counter, so SectionStart and SectionWidth must be at least as long as
        /// Section. Section itself must not be null, because its Length is read unconditionally.
        /// Type selects the branch the unit takes.
        /// </summary>
        public struct DisplayUnitDefinition
        {
            public string Name;
            public string Serial;
            public PortDefinition Port;
            public StatusDeviceTypes Type;
            public int AddressBase;
            public int Size;
            public int Intensity;
            public int[] SectionStart;
            public int[] SectionWidth;
            public SectionDefinition[] Section;
            public LayoutDefinition Layout;
        }

        /// <summary>
        /// MapGPIInputs only uses the port. It must match an existing GPI port by interface ID and
        /// COM number, or the input is ignored.
        /// </summary>
        public struct GPIInputDefinition
        {
            public PortDefinition Port;
        }

        /// <summary>
        /// One contact-closure output. Port locates or creates the GPI port, BaseAddress and Size
        /// become the output's address and size, and a non-empty Control becomes its raw control
        /// expression after the DA name rewrite.
        /// </summary>
        public struct GPIOutputDefinition
        {
            public string Name;
            public PortDefinition Port;
            public string Control;
            public int TVar;
        }

        /// <summary>
        /// Placement on a monitor wall. LayoutIndex is a position in Tables.monitorWallList. X and
        /// Y are shifted when placed: a standard object lands at ((X + 1) * 12, Y + 2), a quad at
        /// ((X + 1) * 16, Y + 2). RackUnits is cast straight to LayoutObjectType.
        /// </summary>
        public struct LayoutDefinition
        {
            public int LayoutIndex;
            public int X;
            public int Y;
            public int RackUnits;
            public int RelativePos; // 0 = ABS; - = TL; + = BR
        }

        /// <summary>
        /// Only the name is imported. MapMonitorWalls skips entries whose name is null or empty.
        /// </summary>
        public struct MonitorWallDefinition
        {
            public string Name;
        }
        /// <summary>
        /// One switcher or router input or output. InputName may carry a level in brackets, which
        /// MapResourceItems extracts and then trims from the name. StyleA and StyleB are indexes
        /// into Constants.STYLEA_TYPES and STYLEB_TYPES and must be in range.
        /// </summary>
        public struct ResourceItemDefinition
        {
            public string InputName;
            public string ShortName;
            public string LongName;
            public string ResourceDeviceName;
            public ResourceType Type; // input, output, or inout
            public int Priority; // for router devices only
            public int StyleA;
            public int StyleB;
        }
        /// <summary>
        /// An output control. MapResourceOutputs handles it in one of two ways: as an RCP button
        /// when ResourceDeviceName matches a control panel, or as the raw control of the
        /// destination "device::output".
        /// </summary>
        public struct ResourceOutputDefinition
        {
            public string OutputName;
            public string ResourceDeviceName;
            public string Control;
            public int TVar;
        }

        /// <summary>
        /// One section of a display unit. Only a non-null, non-empty Control makes MapDisplayUnits
        /// create a separate UMD device for that section.
        /// </summary>
        public struct SectionDefinition
        {
            public string Control;
            public int Format;
            public bool Locked;
            public int TVar;
        }

        /// <summary>
        /// One destination of a complete signal path. MapInterconnects resolves DestinationResource
        /// to a switcher/router entry and reads the level from Destination.
        /// </summary>
        public struct SignalDestination
        {
            public string Destination;          //from Type Definition--from statement
            public string DestinationResource;  //from Type Definition--from statement
            public string DestinationInputName; //from Type Definition--from statement
        }
        /// <summary>
        /// IsCompletePath selects the branch in MapInterconnects. Incomplete paths only turn Origin
        /// into a tally destination. Complete paths walk Destinations, which must then be non-null.
        /// Entries with an empty OriginOutputName are skipped entirely.
        /// </summary>
        public struct SignalPathDefinition
        {
            public string Name;
            public int Type;
            public string Origin;
            public string OriginResource; // from statement
            public string OriginOutputName; // from statement
            public List<SignalDestination> Destinations;
            public SignalUsageType SignalUsage;
            public bool IsCompletePath;
        }

        /// <summary>
        /// A named expression that MapGlobalExpressions adds to the unnamed extended global table.
        /// </summary>
        public struct VariableControlDefinition
        {
            public string Name;
            public string Control;
        }

        /// <summary>
        /// Lets each Map method pass itself to Control.Invoke. Invoke waits for the UI thread to
        /// run the delegate, so the caller returns only after mapping has finished.
        /// </summary>
        private delegate void MappingDelegate();


        /// <summary>
        /// Returns the name of the TSI system whose InterfaceNumber text equals interfaceNumber,
        /// creating and registering one when none matches. Repeated calls with the same number
        /// therefore share one system.
        /// </summary>
        private string AddTSISystem(int interfaceNumber)
        {
            string systemName;

            foreach (TSISystem tsiSystem in TSISystemList.tsiSystemList)
            {
                if (tsiSystem.InterfaceNumber == interfaceNumber.ToString())
                    return tsiSystem.Name;
            }

            // The name counts existing systems, e.g. with two systems already listed the new one
            // is "TSI_3", whatever their own names are.
            systemName = "TSI_" + (TSISystemList.tsiSystemList.Count + 1).ToString();

            var tsi = new TSISystem();
            tsi.Active = true;
            tsi.Name = systemName;
            tsi.InterfaceNumber = interfaceNumber.ToString();
            Tables.Add(TSISystemList.tsiSystemList, tsi);
            // Refreshes the form's TSI name list after an addition, which needs _mainForm to be
            // set.
            _mainForm.UpdateTreeListTSINames();
            return systemName;
        }

        /// <summary>
        /// Fills portDevice from the status device library entry for sdType, overlaid with values
        /// parsed from pd. Returns false and leaves portDevice untouched when the library has no
        /// entry or the entry has no port info. Callers then return a blank PortDevice.
        /// </summary>
        private bool SetPortConfiguration(ref PortDevice portDevice, PortDefinition pd, StatusDeviceTypes sdType)
        {
            var set = frmTallySystem.mainFormControl.GetStatusDeviceLibrary();
            StatusDeviceTemplate.StatusDeviceInfo deviceInfo = set.GetStatusDeviceInfo(sdType);
            // Comm, TCP/IP and device-address settings are each applied only when the template
            // enables them, so a field the template leaves off keeps whatever portDevice already
            // held.
            if (deviceInfo != null && deviceInfo.Port != null)
            {
                if (deviceInfo.Port.UseComm)
                {
                    portDevice.BaudRate = deviceInfo.Port.DefaultBaudRate.ToString();
                    portDevice.DataBits = deviceInfo.Port.DefaultDataBits.ToString();
                    portDevice.StopBits = deviceInfo.Port.DefaultStopBits.ToString();
                    portDevice.Parity = deviceInfo.Port.DefaultParity;
                    // CommSettings overrides the template defaults only when it splits into at
                    // least three parts. For example, "9600/8/N/1" gives baud 9600, data bits 8,
                    // parity N and stop bits 1, and marks the settings as overridden. With
                    // "9600/8" the defaults stay.
                    if (pd.CommSettings != null)
                    {
                        var cs = pd.CommSettings.Split('/');
                        if (cs.Length >= 3)
                        {
                            portDevice.BaudRate = cs[0];
                            portDevice.DataBits = cs[1];
                            portDevice.Parity = cs[2];
                            portDevice.OverrideCommSettings = true;
                            if (cs.Length > 3)
                                portDevice.StopBits = cs[3];
                        }
                    }

                    // The zero-based index becomes a COM name, e.g. 0 gives "COM1" and 2 gives
                    // "COM3". A negative index leaves the current value in place.
                    if (pd.CommPortIdx >= 0)
                        portDevice.PrimaryCOMPort = "COM" + (pd.CommPortIdx + 1).ToString();
                    if (pd.CommPort2Idx >= 0)
                        portDevice.SecondaryCOMPort = "COM" + (pd.CommPort2Idx + 1).ToString();
                }
                if (deviceInfo.Port.UseTCPIP)
                {
                    portDevice.IPAddress1 = pd.IP1.ToString();
                    // Both the text address and the address object are set. The network port
                    // always comes from the template default, because the import carries only the
                    // IP.
                    portDevice.GetIPAddress1().SetAddress(pd.IP1.ToString(), deviceInfo.Port.DefaultPrimaryNetworkPort.ToString());
                    if (deviceInfo.Port.UseSecondaryTCPIP)
                    {
                        portDevice.IPAddress2 = pd.IP2.ToString();
                        portDevice.GetIPAddress2().SetAddress(pd.IP2.ToString(), deviceInfo.Port.DefaultSecondaryNetworkPort.ToString());
                    }
                }
                if (deviceInfo.Port.UseDeviceAddress)
                    portDevice.DeviceAddress = pd.BaseAddress.ToString();

                // InterfaceIdx 0 leaves TSIName as it was. For higher indexes the TSI system is
                // looked up by InterfaceID, and an unknown ID also leaves TSIName unchanged.
                if (pd.InterfaceIdx > 0)
                {
                    TSISystem ts = TSISystemList.GetTSISystemFromID(pd.InterfaceID);
                    if (ts != null)
                        portDevice.TSIName = ts.Name;
                }

                portDevice.Protocol = deviceInfo.ProtocolName;
                portDevice.deviceInfo = deviceInfo;
                portDevice.SetDefaultCommParameters(portDevice);
                portDevice.Type = deviceInfo.Type;

                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Reconfigures the UMD port whose Name equals deviceName and returns it, or returns null
        /// when no port has that name. MapDisplayUnits calls it only after PortDeviceList.Exist has
        /// found the name.
        /// </summary>
        private PortDevice UpdateStatusPortDevice(string deviceName, PortDefinition pd, StatusDeviceTypes sdType)
        {
            // Check if port already exists, which is common on pre-VERTEX configs
            for (var n = 0; n < PortDeviceList.umdPortDeviceList.Count; n++)
            {
                PortDevice p = PortDeviceList.umdPortDeviceList[n];
                if (p.Name == deviceName)
                {
                    SetPortConfiguration(ref p, pd, sdType);
                    // A UT_SMVPN port can front several IPs. Each display unit adds its IP1 text
                    // to MVPIPAddressList once, so repeated units at one address do not duplicate
                    // it.
                    if (sdType == StatusDeviceTypes.UT_SMVPN)
                    {
                        if (!p.MVPIPAddressList.Contains(pd.IP1.ToString()))
                            p.MVPIPAddressList.Add(pd.IP1.ToString());
                    }
                    // The configured value is stored back into the same list slot, so the list
                    // holds the updated port.
                    PortDeviceList.umdPortDeviceList[n] = p;
                    return p;
                }   
            }  
            return null;
        }

        /// <summary>
        /// Finds or creates the interface device bound to portDevice. Matching uses Port equality
        /// with the given port. Returns null for port types other than PARALLEL_4211 and RCP.
        /// </summary>
        private ParallelInterfaceDevice AddParallelInterfaceDevice(PortDevice portDevice)
        {
            if (portDevice.Type == PortDeviceType.PARALLEL_4211)
            {
                for (var n = 0; n < Tables.interfaceDevice4211List.Count; n++)
                {
                    if (Tables.interfaceDevice4211List[n].Port == portDevice)
                        return Tables.interfaceDevice4211List[n];
                }

                var pid = new Parallel4211Device();
                // New devices are numbered from the list size, e.g. with three 4211 devices the
                // new one is "4211-4". It gets size "40" and address "0"; RCP devices get "RCP-n",
                // size "20" and address "0".
                pid.Name = "4211-" + (Tables.interfaceDevice4211List.Count + 1).ToString();
                pid.Port = portDevice;
                pid.Size = "40";
                pid.Address = "0";
                Tables.Add(Tables.interfaceDevice4211List, pid);
                return pid;
            }
            else if (portDevice.Type == PortDeviceType.RCP)
            {
                for (var n = 0; n < Tables.interfaceDeviceRCPList.Count; n++)
                {
                    if (Tables.interfaceDeviceRCPList[n].Port == portDevice)
                        return Tables.interfaceDeviceRCPList[n];
                }
                var rcp = new RCPDevice();
                rcp.Name = "RCP-" + (Tables.interfaceDeviceRCPList.Count + 1).ToString();
                rcp.Port = portDevice;
                rcp.Size = "20";
                rcp.Address = "0";
                Tables.Add(Tables.interfaceDeviceRCPList, rcp);
                return rcp;
            }
            return null;
        }

        /// <summary>
        /// Builds a GPI port for a 4211 or RCP template. Returns an unconfigured PortDevice when
        /// the template is unknown to SetPortConfiguration. A match on TSI name and COM port
        /// returns the existing port; otherwise the new one is added to gpiPortDeviceList.
        /// </summary>
        private PortDevice AddGPIPortDevice(PortDefinition pd, StatusDeviceTypes sdType)
        {
            var pdv = new PortDevice();

            if (SetPortConfiguration(ref pdv, pd, sdType))
            {
                BindingList<PortDevice> pdInfo = null;
                string portName = "";

                var deviceInfo = frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceInfo(sdType);
                if (deviceInfo != null)
                {
                    if (deviceInfo.Type == PortDeviceType.PARALLEL_4211)
                    {
                        pdInfo = PortDeviceList.gpiPortDeviceList;
                        // Numbering starts at 1 from the current count, e.g. with two GPI ports
                        // the new name is "4211_PORT3" (or "RCP_PORT3").
                        portName = "4211_PORT" + (pdInfo.Count + 1).ToString();
                    }
                    else if (deviceInfo.Type == PortDeviceType.RCP)
                    {
                        pdInfo = PortDeviceList.gpiPortDeviceList;
                        portName = "RCP_PORT" + (pdInfo.Count + 1).ToString();
                    }

                    // Check if port already exists, which is common on pre-VERTEX configs
                    for (var n = 0; n < PortDeviceList.gpiPortDeviceList.Count; n++)
                    {
                        PortDevice p = PortDeviceList.gpiPortDeviceList[n];
                        if (p.TSIName == pdv.TSIName && p.PrimaryCOMPort == "COM" + (pd.CommPortIdx + 1).ToString())
                        {
                            return p;
                        }
                    }

                    // Ensures a TSI system exists for the interface number and names the port
                    // after it. The GPI base address starts at "0" and is set later by
                    // MapGPIInputs.
                    pdv.TSIName = AddTSISystem(pd.InterfaceIdx);
                    pdv.GPIBaseAddress = "0";
                    pdv.Name = portName;
                    Tables.Add(pdInfo, pdv);
                }
                else
                {
                    Trace.Write("AddGPIPortDevice: Unrecognized device type " + sdType.ToString());
                }

                return pdv;
            }
            else
            {
                return new PortDevice();
            }
        }

        /// <summary>
        /// Builds a UMD port from the sdType template. When a port with the chosen name already
        /// exists, that port is returned and the newly configured one is dropped. An unknown
        /// template yields a blank PortDevice.
        /// </summary>
        private PortDevice AddUMDPortDevice(string deviceName, PortDefinition pd, StatusDeviceTypes sdType)
        {
            var pdv = new PortDevice();

            if (SetPortConfiguration(ref pdv, pd, sdType))
            {
                // For UT_SMVPN the first MVP IP is recorded here; UpdateStatusPortDevice adds
                // further IPs when later units reuse the port.
                if (sdType == StatusDeviceTypes.UT_SMVPN)
                {
                    if (!pdv.MVPIPAddressList.Contains(pd.IP1.ToString())) // this will occur if duplicate MVP IP addresses are used to create MultiViewerPlusDevice objects
                        pdv.MVPIPAddressList.Add(pd.IP1.ToString());
                }

                pdv.TSIName = AddTSISystem(pd.InterfaceIdx);

                FilterBindingList<PortDevice> pdInfo = null;
                string portName = "";

                var deviceInfo = frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceInfo(sdType);
                if (deviceInfo != null && deviceInfo.Type == PortDeviceType.UMD)
                {
                    pdInfo = PortDeviceList.umdPortDeviceList;
                    // Without a name, the port is numbered from zero by the current count, e.g.
                    // with three UMD ports it becomes "UMD_Port_3". MapDisplayUnits passes "" only
                    // for units with no screen device name.
                    if (deviceName == "")
                        portName = "UMD_Port_" + pdInfo.Count.ToString();
                    else
                        portName = deviceName;
                }

                // Name lookup in the UMD list makes repeated screen device names share one port.
                var deviceExists = PortDeviceList.Exist(portName, pdInfo);
                if (deviceExists != null)
                    return deviceExists;

                pdv.Name = portName;
                Tables.Add(pdInfo, pdv);
                return pdv;
            }
            else
            {
                return new PortDevice();
            }
        }

        /// <summary>
        /// Builds a switcher, router or GPI port for a resource device resolved by protocol alias.
        /// It reuses an identical existing port, otherwise adds the new one to the list that
        /// matches the template type and refreshes that list's tree. An unknown alias yields a
        /// blank PortDevice that is not stored.
        /// </summary>
        private PortDevice AddResourcePortDevice(PortDefinition pd, string protocolName, string portName)
        {
            var rdeviceInfo = ResourceDeviceTemplate.FindResourceDeviceByAlias(protocolName);
            if (!ResourceDeviceTemplate.IsEmpty(rdeviceInfo))
            {
                var pdv = new PortDevice();

                if (rdeviceInfo.Port.UseComm)
                {
                    pdv.BaudRate = rdeviceInfo.Port.DefaultBaudRate.ToString();
                    pdv.DataBits = rdeviceInfo.Port.DefaultDataBits.ToString();
                    pdv.StopBits = rdeviceInfo.Port.DefaultStopBits.ToString();
                    pdv.Parity = rdeviceInfo.Port.DefaultParity;
                    if (pd.CommSettings != null)
                    {
                        var cs = pd.CommSettings.Split('/');
                        if (cs.Length >= 3)
                        {
                            pdv.BaudRate = cs[0];
                            pdv.DataBits = cs[1];
                            pdv.Parity = cs[2];
                            pdv.OverrideCommSettings = true;
                            if (cs.Length > 3)
                            {
                                pdv.StopBits = cs[3];
                            }
                        }
                    }

                    if (pd.CommPortIdx >= 0)
                        pdv.PrimaryCOMPort = "COM" + (pd.CommPortIdx + 1).ToString();
                    if (pd.CommPort2Idx >= 0)
                        pdv.SecondaryCOMPort = "COM" + (pd.CommPort2Idx + 1).ToString();
                }
                if (rdeviceInfo.Port.UseTCPIP)
                {
                    // Unlike SetPortConfiguration, only the address text is set here. No network
                    // port is applied.
                    pdv.IPAddress1 = pd.IP1.ToString();
                    if (rdeviceInfo.Port.UseSecondaryTCPIP)
                        pdv.IPAddress2 = pd.IP2.ToString();
                }
                if (rdeviceInfo.Port.UseDeviceAddress)
                    pdv.DeviceAddress = pd.BaseAddress.ToString();

                pdv.Protocol = rdeviceInfo.ProtocolName;
                pdv.deviceInfo = rdeviceInfo;
                pdv.SetDefaultCommParameters(pdv);
                pdv.Type = rdeviceInfo.Type;
                // The TSI system is created if needed, so every resource port is tied to a named
                // system, even interface 0.
                pdv.TSIName = AddTSISystem(pd.InterfaceIdx);

                BindingList<PortDevice> pdInfo = null;
                string interfaceName = "";

                // Switcher and router names count from zero (with two routers the default is
                // "RTR_PORT2"), while 4211 and RCP names count from one (with two GPI ports,
                // "4211_PORT3"). The default is used only when no portName is given.
                if (rdeviceInfo.Type == PortDeviceType.SWITCHER)
                {
                    pdInfo = PortDeviceList.swrPortDeviceList;
                    interfaceName = "SWR_PORT" + pdInfo.Count.ToString();
                }
                else if (rdeviceInfo.Type == PortDeviceType.ROUTER)
                {
                    pdInfo = PortDeviceList.rtrPortDeviceList;
                    interfaceName = "RTR_PORT" + pdInfo.Count.ToString();
                }
                else if (rdeviceInfo.Type == PortDeviceType.PARALLEL_4211)
                {
                    pdInfo = PortDeviceList.gpiPortDeviceList;
                    // For a 4211 interface the imported base address moves from DeviceAddress to
                    // GPIBaseAddress, so the duplicate check below compares it in the GPI field.
                    pdv.DeviceAddress = null;
                    pdv.GPIBaseAddress = pd.BaseAddress.ToString();
                    interfaceName = "4211_PORT" + (pdInfo.Count + 1).ToString();
                }
                else if (rdeviceInfo.Type == PortDeviceType.RCP)
                {
                    pdInfo = PortDeviceList.gpiPortDeviceList;
                    interfaceName = "RCP_PORT" + (pdInfo.Count + 1).ToString();
                }

                // Non-virtual ports are reused only when every setting, the TSI name and the name
                // all match. Virtual Router ports skip this check, so each one is added as a new
                // entry.
                if (pdv.Protocol != "Virtual Router")
                {
                    // Check if port already exists, which is common on pre-VERTEX configs
                    foreach (PortDevice p in pdInfo)
                    {
                        if (p.Type != pdv.Type)
                            continue;

                        if (p.Protocol != pdv.Protocol)
                            continue;

                        if (p.BaudRate != pdv.BaudRate)
                            continue;

                        if (p.DeviceAddress != pdv.DeviceAddress)
                            continue;

                        if (p.GPIBaseAddress != pdv.GPIBaseAddress)
                            continue;

                        if (p.IPAddress1 != pdv.IPAddress1)
                            continue;
                        if (p.IPAddress2 != pdv.IPAddress2)
                            continue;
                        if (p.Parity != pdv.Parity)
                            continue;
                        if (p.PrimaryCOMPort != pdv.PrimaryCOMPort)
                            continue;
                        if (p.SecondaryCOMPort != pdv.SecondaryCOMPort)
                            continue;
                        if (p.DataBits != pdv.DataBits)
                            continue;
                        if (p.StopBits != pdv.StopBits)
                            continue;
                        if (p.TSIName != pdv.TSIName)
                            continue;
                        if (p.Name != portName)
                            continue;

                        return p;
                    }
                }

                // MapResourceDevices always passes the device name, so the generated interface
                // name applies only when the caller passes null.
                if (portName == null)
                    pdv.Name = interfaceName;
                else
                    pdv.Name = portName;

                Tables.Add(pdInfo, pdv);
                _mainForm.UpdateTreeListPortNames(pdInfo);
                return pdv;
            }
            else
                return new PortDevice();
        }

        /// <summary>
        /// Adds dest to the SIGNALS grid column of the interconnect whose OriginName equals src,
        /// creating that interconnect (named signalName) when none exists. Always returns src.
        /// Errors are traced and swallowed, so one bad path does not stop the interconnect pass.
        /// </summary>
        private string AddSignalPath(string signalName, string src, string dest, SignalUsageType signalUsage)
        {
            try
            {
                for (var n = 0; n < Tables.interconnectList.Count; n++)
                {
                    var ic = Tables.interconnectList[n];
                    if (ic.OriginName == src)
                    {
                        _mainForm.AddSingleIOSpecToDynamicColumn(GridType.SIGNALS, ic.PrimaryKey, dest);
                        return src;
                    }
                }

                var pon = new Interconnect();
                pon.Name = signalName;
                pon.OriginName = src;
                Tables.Add(Tables.interconnectList, pon);

                // The import maps with the grids unbound, as a session load does, so the
                // destination is stored by the signal's row key rather than written to a grid row.
                _mainForm.AddSingleIOSpecToDynamicColumn(GridType.SIGNALS, pon.PrimaryKey, dest);
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
            }

            return src;
        }

        /// <summary>
        /// Returns sourceName after attaching ends to the SOURCE column of the matching source, or
        /// after creating a source row with the given names. The new row is registered under its
        /// UniqueID and filled at the last list index. Errors are traced and swallowed.
        /// </summary>
        private string AddSource(string sourceName, string shortName, string longName, string ends)
        {
            Source pso;
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.SOURCE);

            try
            {
                for (var n = 0; n < Tables.sourceList.Count; n++)
                {
                    pso = Tables.sourceList[n];
                    if (pso.Name == sourceName)
                    {
                        _mainForm.AddSingleIOSpecToDynamicColumn(GridType.SOURCE, pso.PrimaryKey, ends);
                        return sourceName;
                    }
                }

                Tables.Add(Tables.sourceList, new Source());
                pso = new Source();
                pso.Name = sourceName;
                pso.ShortName = shortName;
                pso.LongName = longName;

                frmTallySystem.mainFormControl.uniqueIDPKTables.sources[pso.UniqueID] = Tables.sourceList[Tables.sourceList.Count - 1];
                _mainForm.PopulateSourceTableEntry(pso, Tables.sourceList.Count - 1);
                _mainForm.AddSingleIOSpecToDynamicColumn(GridType.SOURCE, pso.PrimaryKey, ends);
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
            }

            return sourceName;
        }

        /// <summary>
        /// Sets both names on every source whose Name matches, so duplicate names all change.
        /// Nothing is added when no source matches.
        /// </summary>
        public void UpdateSourceOverride(string sourceName, string shortName, string longName)
        {
            Source pso;
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.SOURCE);
            try
            {
                for (var n = 0; n < Tables.sourceList.Count; n++)
                {
                    pso = Tables.sourceList[n];
                    if (pso.Name == sourceName)
                    {
                        pso.ShortName = shortName;
                        pso.LongName = longName;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
            }
        }

        /// <summary>
        /// Destinations are matched by DeviceOutput across the unfiltered list, so filtered-out
        /// entries are reused rather than duplicated. New ones are named from the unfiltered count,
        /// e.g. with four entries the next is "DEST_4".
        /// </summary>
        private Destination AddDestination(string destinationOutput)
        {
            Destination pdo;

            foreach (Destination dest in Tables.destList.GetUnfilteredList())
            {
                if (dest.DeviceOutput == destinationOutput)
                    return dest;
            }

            pdo = new Destination();
            pdo.Name = "DEST_" + Tables.destList.GetUnfilteredList().Count.ToString();
            pdo.DeviceOutput = destinationOutput;
            Tables.Add(Tables.destList, pdo);
            // Reapplying the filter after the add lets views built on the filtered list see the
            // new destination.
            Tables.destList.ApplyFilter();

            return pdo;
        }

        /// <summary>
        /// Creates a port and a switcher/router or control-panel entry for each imported resource
        /// device. MapResourceItems, MapResourceOutputs and MapInterconnects look these entries up
        /// by name, so this must run first.
        /// </summary>
        public void MapResourceDevices()
        {
            if (!frmTallySystem.mainFormControl.InvokeRequired)
            {
                try
                {
                    string resourceDeviceName;

                    foreach (ResourceDeviceDefinition rd in resourceDevices)
                    {
                        // The default DA import entry with protocol Virtual Router maps to the
                        // session's internal DA device instead of a new port. Other files refer to
                        // it by the session's DA device name from here on.
                        if (rd.Name == Config.DefaultDAImportName && rd.ProtocolName == "Virtual Router")
                        {
                            resourceDeviceName = Session.DADeviceName;
                            frmTallySystem.mainFormControl.AddInternalDAResourceDevice();
                        }
                        else
                        {
                            resourceDeviceName = rd.Name;
                            PortDevice pd = AddResourcePortDevice(rd.Port, rd.ProtocolName, resourceDeviceName);

                            PortDeviceType t = pd.GetPortDeviceType();

                            // Routers, and protocols whose port type is unknown, become
                            // TopologyObjects named after the device and linked to the port by
                            // name. RCP ports become control panels. Other types get only the
                            // port.
                            if (t == PortDeviceType.UNKNOWN || t == PortDeviceType.ROUTER)
                            {
                                TopologyObject t1 = new TopologyObject();
                                t1.Name = resourceDeviceName;
                                t1.PortName = pd.Name;
                                t1.MaxDeviceInputs = rd.InputCount.ToString();
                                t1.MaxDeviceOutputs = rd.OutputCount.ToString();
                                Tables.Add(Tables.switcherRouterDeviceList, t1);
                            }
                            else if (t == PortDeviceType.RCP)
                            {
                                var cp = new RCPDevice();
                                cp.Name = resourceDeviceName;
                                cp.Port = pd;
                                var cpanel = new CPanel(cp);
                                Tables.Add(Tables.controlPanelList, cpanel);
                            }
                        }
                        // The tree refresh runs once per device inside the loop, including for the
                        // DA entry.
                        _mainForm.UpdateResourceInOutTree();
                    }

                }
                catch (Exception e)
                {
                    Trace.WriteException(e);
                }
            }
            else
            {
                frmTallySystem.mainFormControl.Invoke(new MappingDelegate(MapResourceDevices));
            }
        }

        /// <summary>
        /// Adds each imported input or output to the matching switcher/router entry and grows
        /// router level lists as new levels appear. It needs MapResourceDevices to have filled
        /// switcherRouterDeviceList. An item whose device is not found is dropped without notice.
        /// </summary>
        public void MapResourceItems()
        {
            if (!frmTallySystem.mainFormControl.InvokeRequired)
            {
                bool updatedRouterLevel = false;

                try
                {
                    string interfaceName, resourceDeviceName;

                    foreach (ResourceItemDefinition ri in resourceItems)
                    {
                        for (var n = 0; n < Tables.switcherRouterDeviceList.GetUnfilteredList().Count; n++)
                        {
                            var oi = Tables.switcherRouterDeviceList.GetUnfilteredList()[n];

                            // The DA import name is swapped for the session DA device name before
                            // comparing, matching the substitution MapResourceDevices made.
                            if (ri.ResourceDeviceName == Config.DefaultDAImportName)
                                resourceDeviceName = Session.DADeviceName;
                            else
                                resourceDeviceName = ri.ResourceDeviceName;

                            if (oi.Name == resourceDeviceName)
                            {
                                // Reads the level from the item name. An empty result means no
                                // level, and the item goes to the device entry selected by the
                                // empty string.
                                interfaceName = CrossPointLevels.GetLevelFromString(ri.InputName);
                                ResourceItemIO pio = new ResourceItemIO(oi[interfaceName])
                                {
                                    Name = ri.InputName,
                                    LongName = ri.LongName,
                                    ShortName = ri.ShortName,
                                    StyleA = Constants.STYLEA_TYPES[ri.StyleA],
                                    StyleB = Constants.STYLEB_TYPES[ri.StyleB],
                                    Priority = ri.Priority.ToString()
                                };

                                if (interfaceName != string.Empty)
                                {
                                    // For routers, an unseen level is added to the entry. The
                                    // entry's LevelNames text and the RouterLevel of the router
                                    // port with the same name are kept in step, and the flag
                                    // triggers a single item-name refresh after the loop.
                                    if ((oi.GetDeviceType() == PortDeviceType.ROUTER)
                                        && (!oi.Levels.HasLevel(interfaceName)))
                                    {
                                        // If the level does not already exist...
                                        oi.Levels.Add(interfaceName);

                                        oi.LevelNames = oi.Levels.ToString();
                                        updatedRouterLevel = true;

                                        for (var k = 0; k < PortDeviceList.rtrPortDeviceList.GetUnfilteredList().Count; k++)
                                        {
                                            PortDevice pd1 = PortDeviceList.rtrPortDeviceList.GetUnfilteredList()[k];

                                            if (pd1.Name == oi.Name)
                                            {
                                                pd1.RouterLevel = oi.LevelNames;
                                                break;
                                            }
                                        }
                                    }
                                    // Trims the name at the first '[', e.g. "CAM1[VIDEO]" gives
                                    // "CAM1". A name with a level but no '[' makes Substring
                                    // throw, and the catch then ends the whole pass.
                                    pio.Name = pio.Name.Substring(0, pio.Name.IndexOf('['));
                                }

                                // An INOUT item lands in both lists. The clone before the output
                                // step gives the output list its own object, so later edits to one
                                // side do not show on the other.
                                if (ri.Type == ResourceType.INPUT || ri.Type == ResourceType.INOUT)
                                {
                                    pio.IOType = ResourceItemType.INPUT;
                                    ResourceDevice ro = oi[interfaceName];
                                    Tables.Add(ro._resourceItemInList, ro.pkInputs, ro.nameInputsHash, pio);
                                }

                                pio = pio.Clone();

                                if (ri.Type == ResourceType.OUTPUT || ri.Type == ResourceType.INOUT)
                                {
                                    pio.IOType = ResourceItemType.OUTPUT;
                                    ResourceDevice ro = oi[interfaceName];
                                    Tables.Add(ro._resourceItemOutList, ro.pkOutputs, ro.nameOutputsHash, pio);
                                }

                                // Writes the entry back into its list slot, then stops at the
                                // first device with this name.
                                Tables.switcherRouterDeviceList.GetUnfilteredList()[n] = oi;
                                break;
                            }
                        }
                    }
                    if (updatedRouterLevel)
                    {
                        _mainForm.UpdateAllResourceItemNames();
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteException(e);
                }
            }
            else
            {
                frmTallySystem.mainFormControl.Invoke(new MappingDelegate(MapResourceItems));
            }
        }

        /// <summary>
        /// Returns the existing UMD control expression whose Expression equals the given text, or
        /// adds a new one named "UMDEXPR_n" from the list count with the default type "None". The
        /// stored text has the DA import prefix replaced by the session DA device name.
        /// </summary>
        private StatusDeviceControlExpression AddUMDControlExpression(string controlExpression, string description)
        {
            StatusDeviceControlExpression pce;

            foreach (StatusDeviceControlExpression existingControl in Tables.umdControlExpList)
            {
                if (existingControl.Expression == controlExpression)
                    return existingControl;
            }

            pce = new StatusDeviceControlExpression();
            pce.Expression = controlExpression;
            pce.Description = description;
            pce.Name = "UMDEXPR_" + Tables.umdControlExpList.Count.ToString();
            pce.DefaultType = "None";

            pce.Expression = pce.Expression.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");

            Tables.Add(Tables.umdControlExpList, pce);

            return pce;
        }

        /// <summary>
        /// Same find-or-add rule as AddUMDControlExpression, for the LED expression list, naming
        /// new entries "LEDEXPR_n".
        /// </summary>
        private StatusDeviceControlExpression AddLEDControlExpression(string controlExpression, string description)
        {
            StatusDeviceControlExpression pce;

            foreach (StatusDeviceControlExpression existingControl in Tables.LEDControlExpList)
            {
                if (existingControl.Expression == controlExpression)
                    return existingControl;
            }

            pce = new StatusDeviceControlExpression();
            pce.Expression = controlExpression;
            pce.Description = description;
            pce.Name = "LEDEXPR_" + Tables.LEDControlExpList.Count.ToString();
            pce.DefaultType = "None";

            pce.Expression = pce.Expression.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");

            Tables.Add(Tables.LEDControlExpList, pce);

            return pce;
        }

        /// <summary>
        /// Same find-or-add rule as AddUMDControlExpression, for the GPI expression list, naming
        /// new entries "GPIEXPR_n".
        /// </summary>
        private StatusDeviceControlExpression AddGPIOutputControlExpression(string controlExpression, string description)
        {
            StatusDeviceControlExpression pce;

            foreach (StatusDeviceControlExpression existingControl in Tables.gpiControlExpList)
            {
                if (existingControl.Expression == controlExpression)
                    return existingControl;
            }

            pce = new StatusDeviceControlExpression();
            pce.Expression = controlExpression;
            pce.Description = description;
            pce.Name = "GPIEXPR_" + Tables.gpiControlExpList.Count.ToString();
            pce.DefaultType = "None";

            pce.Expression = pce.Expression.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");

            Tables.Add(Tables.gpiControlExpList, pce);

            return pce;
        }
        
        /// <summary>
        /// Always appends a new entry, named from the current count (e.g. the fourth becomes
        /// "OUTPUTCTRL_3"), with no duplicate check and an empty description.
        /// </summary>
        private ControlExpression AddOutputControlExpression(string controlExpression)
        {
            ControlExpression pce = new ControlExpression();
            pce.Expression = controlExpression;
            pce.Description = "";
            pce.Name = "OUTPUTCTRL_" + Tables.outputControlExpList.Count.ToString();

            pce.Expression = pce.Expression.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");

            Tables.Add(Tables.outputControlExpList, pce);

            return pce;
        }

        /// <summary>
        /// Routes each imported output control either to a new RCP button on a matching control
        /// panel or to the raw control of a destination. Destinations are created when missing.
        /// Panels must already exist from MapResourceDevices for the RCP path to apply.
        /// </summary>
        public void MapResourceOutputs()
        {
            if (!frmTallySystem.mainFormControl.InvokeRequired)
            {
                bool addedDestination = false;
                bool handledRCPDevice = false;
                bool addedRCPDevice = false;

                try
                {
                    foreach (ResourceOutputDefinition ro in resourceOutputs)
                    {
                        for (int n = 0; n < Tables.controlPanelList.Count; n++)
                        {
                            var cp = Tables.controlPanelList[n];

                            // A match creates one button named "panel-output", e.g. "PANEL1-7",
                            // carrying the output name as serial and the control text as the
                            // port's GPI base address.
                            if (cp.Name == ro.ResourceDeviceName)
                            {
                                var btn = new RCPDevice();
                                btn.Name = cp.ControlPanel.Name.ToString() + "-" + ro.OutputName.ToString();
                                btn.Serial = ro.OutputName;
                                btn.Port = cp.ControlPanel.Port;
                                btn.Port.GPIBaseAddress = ro.Control;
                                Tables.Add(Tables.interfaceDeviceRCPList, btn);
                                handledRCPDevice = true;
                                addedRCPDevice = true;
                                break;
                            }
                        }

                        // handledRCPDevice marks that this output was taken as a button. The else
                        // branch clears it so the next output is tested fresh, while
                        // addedRCPDevice stays set for the address refresh after the loop.
                        if (!handledRCPDevice)
                        {
                            bool foundDestination = false;
                            string destinationOutputName;
                            string destResourceDeviceName;

                            string srd = "";
                            string srlvl = "";
                            string sdest = "";

                            if (ro.ResourceDeviceName == Config.DefaultDAImportName)
                                destResourceDeviceName = Session.DADeviceName;
                            else
                                destResourceDeviceName = ro.ResourceDeviceName;

                            // The destination key joins device and output with "::", e.g. device
                            // "SW1" and output "PGM" give "SW1::PGM". DeviceOutput values are
                            // compared against this key.
                            destinationOutputName = destResourceDeviceName + "::" + ro.OutputName;

                            Utils.ReadSwitcherRouterName(destinationOutputName, ref srd, ref srlvl, ref sdest);

                            // An existing destination gets its raw control replaced, with the DA
                            // prefix rewritten, and its expression rebuilt. Only the first match
                            // is updated.
                            for (int n = 0; n < Tables.destList.GetUnfilteredList().Count; n++)
                            {
                                Destination dest = Tables.destList.GetUnfilteredList()[n];
                                if (dest.DeviceOutput == destinationOutputName)
                                {
                                    dest.UserDefinedRawControl = ro.Control;
                                    dest.UserDefinedRawControl = dest.UserDefinedRawControl.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");
                                    dest.UpdateRawExpression();
                                    foundDestination = true;
                                    break;
                                }
                            }

                            // A missing destination is created under the same key, so a later
                            // output with that key updates it instead of adding another.
                            if (!foundDestination)
                            {
                                Destination dest = AddDestination(destinationOutputName);
                                dest.UserDefinedRawControl = ro.Control;
                                dest.UserDefinedRawControl = dest.UserDefinedRawControl.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");
                                dest.UpdateRawExpression();
                                addedDestination = true;
                            }
                        }
                        else
                            handledRCPDevice = false;
                    }
                    // New RCP buttons change the interface address layout, so both the 4211 and
                    // RCP address maps are recalculated in their current sort order.
                    if (addedRCPDevice)
                    {
                        _mainForm.parallelAddressMap.UpdateParallelInterfaceAddress(Tables.interfaceDevice4211List, Tables.interfaceDevice4211List.CurrentSortOrder);
                        _mainForm.parallelAddressMap.UpdateParallelInterfaceAddress(Tables.interfaceDeviceRCPList, Tables.interfaceDeviceRCPList.CurrentSortOrder);
                    }
                    if (addedDestination)
                        _mainForm.UpdateTreeListDestinationNames();
                    _mainForm.UpdateTreeListOutputControlExpressions();
                    _mainForm.UpdateAllResourceItemNames();
                }
                catch (Exception e)
                {
                    Trace.WriteException(e);
                }
            }
            else
            {
                frmTallySystem.mainFormControl.Invoke(new MappingDelegate(MapResourceOutputs));
            }
        }

        /// <summary>
        /// Turns imported signal paths into interconnects, tally destinations and sources,
        /// extending router level lists as new levels appear. It needs switcher/router entries from
        /// MapResourceDevices; paths whose origin device is not found are skipped.
        /// </summary>
        public void MapInterconnects()
        {
            if (!frmTallySystem.mainFormControl.InvokeRequired)
            {
                bool addedSourceName = false;
                bool addedDestination = false;
                bool addedSignalName = false;
                bool addedTallyTypeFromSignal = false;
                bool updatedRouterLevel = false;

                try
                {
                    // Dynamic columns are rebuilt up front, and again whenever a level is added,
                    // so the IO spec columns written by AddSignalPath and AddSource exist.
                    _mainForm.UpdateSwitcherRouterDynamicColumns(GridType.SIGNALS);
                    _mainForm.UpdateSwitcherRouterDynamicColumns(GridType.SOURCE);

                    string interfaceName;
                    string resourceDeviceName;

                    foreach (SignalPathDefinition si in signalPaths)
                    {
                        if (si.OriginOutputName == null || si.OriginOutputName == "")
                        {
                            continue;
                        }
                        string srlvl = "";
                        string sdest = "";
                        string srd = "";
                        Utils.ReadSwitcherRouterName(si.OriginOutputName, ref srlvl, ref sdest, ref srd);

                        // An incomplete path only tallies its origin. Origin becomes a destination
                        // listed under the Program or Preset tally type of the default tally area.
                        if (!si.IsCompletePath)
                        {
                            if (si.Origin != null)
                            {
                                interfaceName = CrossPointLevels.GetLevelFromString(si.Origin);

                                if (si.OriginResource == Config.DefaultDAImportName)
                                    resourceDeviceName = Session.DADeviceName;
                                else
                                    resourceDeviceName = si.OriginResource;

                                TopologyObject t1 = Tables.GetSwitcherRouterEntry(resourceDeviceName);

                                if (t1 != null)
                                {
                                    if (interfaceName != string.Empty)
                                    {
                                        if ((t1.GetDeviceType() == PortDeviceType.ROUTER)
                                            && (!t1.Levels.HasLevel(interfaceName)))
                                        {
                                            // If the level does not already exist...
                                            t1.Levels.Add(interfaceName);
                                            t1.LevelNames = t1.Levels.ToString();
                                            updatedRouterLevel = true;

                                            for (int l = 0; l < PortDeviceList.rtrPortDeviceList.GetUnfilteredList().Count; l++)
                                            {
                                                PortDevice pd1 = PortDeviceList.rtrPortDeviceList.GetUnfilteredList()[l];

                                                if (pd1.Name == t1.Name)
                                                {
                                                    pd1.RouterLevel = t1.LevelNames;
                                                    break;
                                                }
                                            }
                                        }
                                        
                                    }

                                    // AddDestination reuses an existing entry for the same origin,
                                    // so the flag can be set even when nothing new was added.
                                    Destination pdo = AddDestination(si.Origin);
                                    addedDestination = true;

                                    TallyArea pTA = null;
                                    int n = 0;
                                    // After the loop, n equals the count only when no area has the
                                    // default name. In that case a new default area is created;
                                    // otherwise pTA is the matching entry.
                                    for (; n < Tables.legacyTallyAreaList.Count; n++)
                                    {
                                        pTA = Tables.legacyTallyAreaList[n];
                                        if (pTA.Name == Config.DefaultTallyArea)
                                        {
                                            break;
                                        }
                                    }
                                    // A new default tally area is created when no entry carries
                                    // the default name. Otherwise pTA is the matching entry.
                                    if (n == Tables.legacyTallyAreaList.Count)
                                    {
                                        pTA = new TallyArea();
                                        pTA.Name = Config.DefaultTallyArea;
                                        Tables.Add(Tables.legacyTallyAreaList, pTA);
                                    }

                                    // SIGNAL_ONAIR picks the predefined Program tally type and
                                    // SIGNAL_NEXTAIR the Preset one. Any other usage leaves prefix
                                    // null, so no tally entry is made.
                                    string prefix = null;
                                    frmTallySystem.TallyTypePredefStruct[] cType = frmTallySystem.mainFormControl.predefinedTallyTypes;
                                    for (int k = 0; k < cType.Length; k++)
                                    {
                                        if (si.SignalUsage == SignalUsageType.SIGNAL_ONAIR)
                                        {
                                            if (cType[k].TallyTypeIndex == TallyTypeIndex.PROGRAM_IDX)
                                            {
                                                prefix = cType[k].TallyTypeName;
                                                break;
                                            }
                                        }
                                        else if (si.SignalUsage == SignalUsageType.SIGNAL_NEXTAIR)
                                        {
                                            if (cType[k].TallyTypeIndex == TallyTypeIndex.PRESET_IDX)
                                            {
                                                prefix = cType[k].TallyTypeName;
                                                break;
                                            }
                                        }
                                    }

                                    // The tally type entry is created once per area, and the
                                    // destination is added to it once. Repeated paths therefore do
                                    // not duplicate either.
                                    if (prefix != null)
                                    {
                                        TallyAreaEntry pTAE = null;
                                        if (!pTA.pkTallyTypesHash.ContainsKey(prefix))
                                        {
                                            pTAE = new TallyAreaEntry(prefix, pTA);
                                            Tables.Add(pTA._entryTable, pTA.pkTallyTypesHash,
                                                pTA.nameTallyTypesHash, pTAE);
                                        }
                                        else
                                            pTAE = (TallyAreaEntry)pTA.pkTallyTypesHash[prefix];

                                        if (!pTAE._destinationList.Contains(pdo))
                                            pTAE._destinationList.Add(pdo);

                                        addedTallyTypeFromSignal = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A complete path is handled once per destination. Origin and
                            // destination levels are added to their router entries, and then
                            // either a signal path or a source is made.
                            foreach (SignalDestination de in si.Destinations)
                            {
                                interfaceName = CrossPointLevels.GetLevelFromString(si.Origin);

                                if (si.OriginResource == Config.DefaultDAImportName)
                                    resourceDeviceName = Session.DADeviceName;
                                else
                                    resourceDeviceName = si.OriginResource;

                                TopologyObject t1 = Tables.GetSwitcherRouterEntry(resourceDeviceName);

                                if (t1 != null)
                                {
                                    if (interfaceName != string.Empty)
                                    {
                                        if ((t1.GetDeviceType() == PortDeviceType.ROUTER)
                                            && (!t1.Levels.HasLevel(interfaceName)))
                                        {
                                            // If the level does not already exist...
                                            t1.Levels.Add(interfaceName);
                                            t1.LevelNames = t1.Levels.ToString();
                                            updatedRouterLevel = true;

                                            for (int l = 0; l < PortDeviceList.rtrPortDeviceList.GetUnfilteredList().Count; l++)
                                            {
                                                PortDevice pd1 = PortDeviceList.rtrPortDeviceList.GetUnfilteredList()[l];

                                                if (pd1.Name == t1.Name)
                                                {
                                                    pd1.RouterLevel = t1.LevelNames;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // The destination's level is read from its own name, and the
                                    // destination device must exist too. If it does not, this
                                    // destination is skipped.
                                    string deviceOutput = de.Destination;
                                    string destResourceDeviceName;
                                    interfaceName = CrossPointLevels.GetLevelFromString(deviceOutput);

                                    if (de.DestinationResource == Config.DefaultDAImportName)
                                        destResourceDeviceName = Session.DADeviceName;
                                    else
                                        destResourceDeviceName = de.DestinationResource;

                                    TopologyObject t2 = Tables.GetSwitcherRouterEntry(destResourceDeviceName);

                                    if (t2 != null)
                                    {
                                        if (interfaceName != string.Empty)
                                        {
                                            if ((t2.GetDeviceType() == PortDeviceType.ROUTER)
                                                && (!t2.Levels.HasLevel(interfaceName)))
                                            {
                                                // If the level does not already exist...
                                                t2.Levels.Add(interfaceName);
                                                t2.LevelNames = t2.Levels.ToString();
                                                updatedRouterLevel = true;

                                                for (int l = 0; l < PortDeviceList.rtrPortDeviceList.GetUnfilteredList().Count; l++)
                                                {
                                                    PortDevice pd1 = PortDeviceList.rtrPortDeviceList.GetUnfilteredList()[l];

                                                    if (pd1.Name == t2.Name)
                                                    {
                                                        pd1.RouterLevel = t2.LevelNames;
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // A newly added level rebuilds the columns and the IO tree
                                        // at once, so the following AddSignalPath or AddSource
                                        // writes into current columns. The flag is cleared so the
                                        // next destination rebuilds only if it adds a level.
                                        if (updatedRouterLevel)
                                        {
                                            _mainForm.UpdateSwitcherRouterDynamicColumns(GridType.SIGNALS);
                                            _mainForm.UpdateSwitcherRouterDynamicColumns(GridType.SOURCE);
                                            _mainForm.UpdateResourceInOutTree();
                                            updatedRouterLevel = false;
                                        }
                                        // A path whose origin is not the DA device becomes an
                                        // interconnect, and for on-air or next-air usage it also
                                        // tallies the origin as in the incomplete branch.
                                        if (resourceDeviceName != Session.DADeviceName)
                                        {
                                            AddSignalPath(si.Name, si.Origin, deviceOutput, si.SignalUsage);

                                            if ((si.SignalUsage == SignalUsageType.SIGNAL_ONAIR) || (si.SignalUsage == SignalUsageType.SIGNAL_NEXTAIR))
                                            {
                                                Destination pdo = AddDestination(si.Origin);
                                                addedDestination = true;

                                                TallyArea pTA = null;
                                                int m = 0;
                                                for (; m < Tables.legacyTallyAreaList.Count; m++)
                                                {
                                                    pTA = Tables.legacyTallyAreaList[m];
                                                    if (pTA.Name == Config.DefaultTallyArea)
                                                    {
                                                        break;
                                                    }
                                                }
                                                if (m == Tables.legacyTallyAreaList.Count)
                                                {
                                                    pTA = new TallyArea();
                                                    pTA.Name = Config.DefaultTallyArea;
                                                    Tables.Add(Tables.legacyTallyAreaList, pTA);
                                                }

                                                string prefix = null;
                                                frmTallySystem.TallyTypePredefStruct[] cType = frmTallySystem.mainFormControl.predefinedTallyTypes;
                                                for (int k = 0; k < cType.Length; k++)
                                                {
                                                    if (si.SignalUsage == SignalUsageType.SIGNAL_ONAIR)
                                                    {
                                                        if (cType[k].TallyTypeIndex == TallyTypeIndex.PROGRAM_IDX)
                                                        {
                                                            prefix = cType[k].TallyTypeName;
                                                            break;
                                                        }
                                                    }
                                                    else if (si.SignalUsage == SignalUsageType.SIGNAL_NEXTAIR)
                                                    {
                                                        if (cType[k].TallyTypeIndex == TallyTypeIndex.PRESET_IDX)
                                                        {
                                                            prefix = cType[k].TallyTypeName;
                                                            break;
                                                        }
                                                    }
                                                }

                                                if (prefix != null)
                                                {
                                                    TallyAreaEntry pTAE = null;
                                                    if (!pTA.pkTallyTypesHash.ContainsKey(prefix))
                                                    {
                                                        pTAE = new TallyAreaEntry(prefix, pTA);
                                                        Tables.Add(pTA._entryTable, pTA.pkTallyTypesHash,
                                                            pTA.nameTallyTypesHash, pTAE);
                                                    }
                                                    else
                                                        pTAE = (TallyAreaEntry)pTA.pkTallyTypesHash[prefix];

                                                    if (!pTAE._destinationList.Contains(pdo))
                                                        pTAE._destinationList.Add(pdo);

                                                    addedTallyTypeFromSignal = true;
                                                }
                                            }
                                            addedSignalName = true;
                                        }
                                        else
                                        {
                                            // A path from the DA device becomes a source named
                                            // after the signal, taking its short and long names
                                            // from the origin input item when one is found (null
                                            // otherwise).
                                            string srcShortName = null;
                                            string srcLongName = null;

                                            ResourceItemIO rio = Tables.GetResourceInputItem(t1[null], si.OriginOutputName);
                                            if (rio != null)
                                            {
                                                srcShortName = rio.ShortName;
                                                srcLongName = rio.LongName;
                                            }
                                            // The merge mode is forced to OVERWRITE around
                                            // AddSource and then set to ASK_USER, not to whatever
                                            // value it held before.
                                            frmTallySystem.currentMergeMode = MergeType.OVERWRITE;
                                            AddSource(si.Name, srcShortName, srcLongName, deviceOutput);
                                            addedSourceName = true;
                                            frmTallySystem.currentMergeMode = MergeType.ASK_USER;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Tree refreshes run once after all paths. The tally area loop refreshes every
                    // area's entries, not only those touched by this pass.
                    if (addedDestination)
                        _mainForm.UpdateTreeListDestinationNames();

                    if (addedSourceName)
                    {
                        _mainForm.UpdateTreeListSourceNames();
                    }
                    if (addedTallyTypeFromSignal)
                    {
                        _mainForm.UpdateTreeListLegacyTallyAreaNames();
                        foreach (TallyArea pTA in Tables.legacyTallyAreaList)
                        {
                            foreach (TallyAreaEntry pTAE in pTA._entryTable)
                                _mainForm.UpdateTreeListTallyDestinations(pTA, new TallyType(pTAE.TallyTypeName));
                        }
                    }
                    if (addedSignalName)
                        _mainForm.UpdateTreeListSignalNames();
                }
                catch (Exception e)
                {
                    Trace.WriteException(e);
                }
            }
            else
            {
                frmTallySystem.mainFormControl.Invoke(new MappingDelegate(MapInterconnects));
            }
        }

        /// <summary>
        /// Appends one monitor wall per named entry, in import order. MapDisplayUnits uses
        /// Layout.LayoutIndex as a position in monitorWallList, so walls must be mapped first.
        /// Indexes line up with the import only when the list was empty before.
        /// </summary>
        public void MapMonitorWalls()
        {
            if (!frmTallySystem.mainFormControl.InvokeRequired)
            {
                try
                {
                    foreach (MonitorWallDefinition mw in monitorWalls)
                    {
                        if (!string.IsNullOrEmpty(mw.Name))
                        {
                            var newMonitorWall = new MonitorWall();
                            newMonitorWall.Name = mw.Name;
                            Tables.Add(Tables.monitorWallList, newMonitorWall);
                        }
                    }
                    _mainForm.UpdateTreeListMonitorWalls();
                }
                catch (Exception e)
                {
                    Trace.WriteException(e);
                }
            }
            else
            {
                frmTallySystem.mainFormControl.Invoke(new MappingDelegate(MapMonitorWalls));
            }
        }

        /// <summary>
        /// Creates UMD ports and UMD devices for each display unit and places them on monitor
        /// walls. The branch depends on whether the template is a screen device, is associated with
        /// a screen device, or is a stand-alone unit. Changes to du only persist where written back
        /// to displayUnits[n], because the definition is a struct.
        /// </summary>
        public void MapDisplayUnits()
        {
            if (!frmTallySystem.mainFormControl.InvokeRequired)
            {
                bool addedDisplayUnitName = false;
                bool addedUMDExpression = false;
                PortDevice pd;
                DisplayObject objectAdded = null;
                LayoutObject objectFound = null;

                try
                {
                    for (var n = 0; n < displayUnits.Count; n++)
                    {
                        DisplayUnitDefinition du = displayUnits[n];
                        string screenDeviceName = null;
                        pd = null;

                        // UT_DVIPN units never get a screen device name, so they always take the
                        // stand-alone branch when their template is neither kind of screen device.
                        if (du.Type != StatusDeviceTypes.UT_DVIPN)
                            screenDeviceName = StatusDeviceTemplate.GetScreenDeviceName(du.Name);
                        var deviceInfo = frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceInfo(du.Type);
                        if (deviceInfo != null)
                        {
                            // A screen device only creates or updates its UMD port. Its tally
                            // sections arrive as separate units of an associated type.
                            if (deviceInfo.IsScreenDevice)
                            {
                                if (!string.IsNullOrEmpty(screenDeviceName))
                                {
                                    if (du.Type == StatusDeviceTypes.UT_SMVPN)
                                    {
                                        // For UT_SMVPN the screen name is cut at the first '/',
                                        // e.g. "MV1/3" gives "MV1", so all heads of one device
                                        // share a port.
                                        int n1 = screenDeviceName.IndexOf('/');
                                        if (n1 > 0 && n1 < screenDeviceName.Length)
                                            screenDeviceName = screenDeviceName.Substring(0, n1);
                                    }
                                    // An existing port is reconfigured in place, which for
                                    // UT_SMVPN also records the unit's IP. Otherwise a new port is
                                    // created and the port tree refresh is requested.
                                    if (PortDeviceList.Exist(screenDeviceName, PortDeviceList.umdPortDeviceList) != null)
                                        pd = UpdateStatusPortDevice(screenDeviceName, du.Port, du.Type);
                                    else
                                    {
                                        pd = AddUMDPortDevice(screenDeviceName, du.Port, du.Type);
                                        addedDisplayUnitName = true;
                                    }
                                }
                            }
                            else if (deviceInfo.IsAssociatedWithScreenDevice)
                            {
                                // Note that this mechanism used to identify screen device names does not work when color of UMD includes information about
                                // the orientation of color components and when pre-defined screen names do not match the TSC screen name patterns.
                                // The default mechanism for APIs that identify screen devices will be to specify the screen device name
                                // as a separate parameter.
                                // For legacy purposes, this support will be retained here for pre-VERTEX TSP files.
                                if (!string.IsNullOrEmpty(screenDeviceName))
                                {
                                    // Associated units reuse their screen device's port. When it
                                    // is missing, a port is created using the legacy screen type
                                    // mapped from this unit's type.
                                    pd = PortDeviceList.Exist(screenDeviceName, PortDeviceList.umdPortDeviceList);
                                    if (pd == null)
                                    {
                                        StatusDeviceTypes screenDeviceType = StatusDeviceTemplate.GetAssociatedLegacyScreenType(du.Type);
                                        pd = AddUMDPortDevice(screenDeviceName, du.Port, screenDeviceType);
                                        addedDisplayUnitName = true;
                                    }

                                    // The screen prefix is removed from the unit name, e.g.
                                    // "MV1::UMD4" gives "UMD4".
                                    if (du.Name.StartsWith(screenDeviceName + "::"))
                                    {
                                        du.Name = du.Name.Substring(du.Name.IndexOf("::") + 2);
                                    }
                                    var umdDev = new UMDDevice();
                                    umdDev.Name = du.Name;
                                    umdDev.PortName = pd.Name;

                                    if (du.Type == StatusDeviceTypes.UT_DMVP)
                                    {
                                        // DMVP serials are reduced to a plain number, e.g. "E0012"
                                        // gives "12" and "E123456" gives "3456" (last four
                                        // digits). Non-numeric text makes Convert.ToInt32 throw,
                                        // ending the pass in the catch.
                                        if (du.Serial.Length > 0)
                                        {
                                            // TSC DMVP monikers are specified as E####
                                            if (du.Serial[0] == 'E')
                                                du.Serial = du.Serial.Substring(1);
                                            if (du.Serial.Length > 4)
                                                du.Serial = du.Serial.Substring(du.Serial.Length - 4);
                                            du.Serial = Convert.ToInt32(du.Serial).ToString();
                                        }
                                    }

                                    umdDev.SerialID = du.Serial;
                                    // For UT_DVXV the section number comes from the unit name
                                    // itself, e.g. name "3" gives Section 3. A non-numeric name
                                    // throws.
                                    if (du.Type != StatusDeviceTypes.UT_DVXV)
                                        umdDev.Section = 1;        //Divides the device into above and below the red line.
                                    else
                                        umdDev.Section = Convert.ToInt32(du.Name); //Divides the device into sections - sections are Name dependent.
                                    umdDev.SectionWidth = 160;
                                    umdDev.SectionStart = 0;
                                    bool addedDisplayObject = false;
                                    // Each section with control text becomes its own cloned UMD
                                    // device with its own width, start and rewritten raw control.
                                    // Non-DVXV clones are numbered f + 1, so the second section
                                    // gets Section 2.
                                    for (var f = 0; f < du.Section.Length; f++)
                                    {
                                        if (du.Section[f].Control != null && du.Section[f].Control.Length > 0)
                                        {
                                            var umdDev1 = umdDev.Clone();
                                            if (du.Type != StatusDeviceTypes.UT_DVXV)
                                                umdDev1.Section = f + 1;                    //Divides the device into above and below the red line.

                                            umdDev1.SectionCount = du.Section.Length;
                                            umdDev1.SectionWidth = du.SectionWidth[f];
                                            umdDev1.SectionStart = du.SectionStart[f];
                                            umdDev1.UserDefinedRawControl = du.Section[f].Control;
                                            umdDev1.UserDefinedRawControl = umdDev1.UserDefinedRawControl.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");
                                            umdDev1.UpdateRawExpression();
                                            Tables.Add(Tables.umdDeviceList, umdDev1);

                                            // Placement happens only when LayoutIndex names an
                                            // existing wall and the wall has no object referencing
                                            // this device. Without the walls, the device is still
                                            // added but not placed.
                                            if (du.Layout.LayoutIndex < Tables.monitorWallList.Count)
                                            {
                                                var monitorWall = Tables.monitorWallList[du.Layout.LayoutIndex];
                                                objectFound = monitorWall.Layout.FindUMDDeviceReference(umdDev1);
                                                if (objectFound == null)
                                                {
                                                    if (du.Type != StatusDeviceTypes.UT_DVXV)
                                                    {
                                                        // Coordinates are derived from the layout, e.g. X =
                                                        // 3, Y = 5 places the object at (48, 7). A
                                                        // RelativePos of 0 passes true for absolute
                                                        // positioning.
                                                        objectAdded = monitorWall.Layout.AddDisplayObject((du.Layout.X + 1) * 12, du.Layout.Y + 2, (LayoutObjectType)du.Layout.RackUnits, du.Layout.RelativePos == 0,
                                                            (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize, umdDev1);
                                                    }
                                                    else
                                                    {
                                                        objectAdded = monitorWall.Layout.AddDisplayObject((du.Layout.X + 1) * 12, du.Layout.Y + 2, LayoutObjectType.UMD_VXV16_4x3, du.Layout.RelativePos == 0,
                                                            (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize, umdDev1);
                                                    }
                                                }
                                            }
                                            // objectAdded is cleared after use so the next section
                                            // does not attach to this section's object.
                                            if (objectAdded != null)
                                            {
                                                objectAdded.AssignDisplaySectionReferences(umdDev1);
                                                objectAdded = null;
                                            }

                                            addedDisplayObject = true;
                                            addedUMDExpression = true;

                                        }
                                    }
                                    // When no section has control text, the base device (one
                                    // section, width 160, start 0) is added once and placed the
                                    // same way.
                                    if (!addedDisplayObject)
                                    {
                                        if (du.Layout.LayoutIndex < Tables.monitorWallList.Count)
                                        {
                                            if (du.Type != StatusDeviceTypes.UT_DVXV)
                                            {
                                                objectAdded = Tables.monitorWallList[du.Layout.LayoutIndex].Layout.AddDisplayObject((du.Layout.X + 1) * 12, du.Layout.Y + 2, (LayoutObjectType)du.Layout.RackUnits, du.Layout.RelativePos == 0,
                                                    (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize, umdDev);
                                            }
                                            else
                                            {
                                                objectAdded = Tables.monitorWallList[du.Layout.LayoutIndex].Layout.AddDisplayObject((du.Layout.X + 1) * 12, du.Layout.Y + 2, LayoutObjectType.UMD_VXV16_4x3, du.Layout.RelativePos == 0,
                                                    (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize, umdDev);
                                            }
                                        }
                                        Tables.Add(Tables.umdDeviceList, umdDev);
                                        if (objectAdded != null)
                                        {
                                            objectAdded.AssignDisplaySectionReferences(umdDev);
                                            objectAdded = null;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string interfaceName;
                                // The stand-alone branch looks the interface name up with
                                // InterfaceIdx - 1, e.g. InterfaceIdx 1 gives "0" and 11 gives
                                // "A". Index 0 gives the text "-1".
                                int iInterfaceIdx = du.Port.InterfaceIdx - 1;
                                if (iInterfaceIdx >= 0 && iInterfaceIdx < InterfaceIDList.Length)
                                    interfaceName = InterfaceIDList[iInterfaceIdx].ToString();
                                else
                                    interfaceName = iInterfaceIdx.ToString();

                                if ((pd = PortDeviceList.Exist((du.Port.CommPortIdx + 1).ToString(),
                                    du.Port.IP1.ToString(), interfaceName, PortDeviceList.umdPortDeviceList)) == null)
                                {
                                    // A UT_D3C1 unit whose serial starts with 'E' becomes
                                    // UT_EVERTZ_RDU1100 and is written back before the port is
                                    // created, so the port uses that template.
                                    if (du.Type == StatusDeviceTypes.UT_D3C1)
                                    {
                                        if (!string.IsNullOrEmpty(du.Serial))
                                        {
                                            if (du.Serial[0] == 'E')
                                            {
                                                du.Type = StatusDeviceTypes.UT_EVERTZ_RDU1100;
                                                displayUnits[n] = du;
                                            }
                                        }
                                    }

                                    pd = AddUMDPortDevice("", du.Port, du.Type);
                                    addedDisplayUnitName = true;
                                }
                                var umdDev = new UMDDevice();
                                umdDev.Name = du.Name;
                                umdDev.PortName = pd.Name;
                                umdDev.Section = 1;        //Divides the device into above and below the red line.
                                umdDev.SectionWidth = 160;
                                umdDev.SectionStart = 0;

                                // Both types end up as UT_EVERTZ_RDU1100 with a numeric serial,
                                // e.g. "E0042" gives "42". The change is written back to
                                // displayUnits[n].
                                if (du.Type == StatusDeviceTypes.UT_D3C1 || du.Type == StatusDeviceTypes.UT_EVERTZ_RDU1100)
                                {
                                    if (!string.IsNullOrEmpty(du.Serial))
                                    {
                                        string serialOffset = du.Serial;

                                        // TSC Evertz RDU1100 monikers are specified as E####
                                        du.Type = StatusDeviceTypes.UT_EVERTZ_RDU1100;
                                        if (du.Serial[0] == 'E')
                                            serialOffset = serialOffset.Substring(1);
                                        if (serialOffset.Length > 4)
                                            serialOffset = serialOffset.Substring(serialOffset.Length - 4);
                                        serialOffset = Convert.ToInt32(serialOffset).ToString();
                                        du.Serial = serialOffset;
                                        displayUnits[n] = du;
                                    }
                                }
                                else if (du.Type == StatusDeviceTypes.UT_DVXV4)
                                {
                                    if (!string.IsNullOrEmpty(du.Serial) && du.Serial.Length >= 2)
                                    {
                                        // The trailing letter A-D selects the quadrant
                                        char quadrant = du.Serial[du.Serial.Length - 1];
                                        if ((quadrant >= 'A' && quadrant <= 'D') || (quadrant >= 'a' && quadrant <= 'd'))
                                        {
                                            quadrant = quadrant.ToString().ToUpper()[0];
                                            du.Serial = du.Serial.Substring(0, du.Serial.Length - 1);
                                            // The quadrant letter, either case, sets the section
                                            // and is removed from the serial, e.g. "12b" gives
                                            // serial "12" and Section 2. Other final characters
                                            // leave both unchanged.
                                            umdDev.Section = quadrant - 'A' + 1;
                                        }
                                    }
                                }
                                else if (du.Type == StatusDeviceTypes.UT_DVIPN)
                                {
                                    if (!string.IsNullOrEmpty(du.Serial))
                                    {
                                        string serialOffset = du.Serial;
                                        if (du.Serial[0] == 'E')
                                            serialOffset = serialOffset.Substring(1);
                                        if (serialOffset.Length > 4)
                                            serialOffset = serialOffset.Substring(serialOffset.Length - 4);
                                        serialOffset = Convert.ToInt32(serialOffset).ToString();
                                        du.Serial = serialOffset;
                                    }
                                    // A name such as "GROUP1::UMD2" sets the port's VIPGroupName
                                    // to "GROUP1" and the device name to "UMD2". Unique port
                                    // indexes are assigned when the port has none yet.
                                    if (screenDeviceName == null)
                                    {
                                        int separatorIdx = du.Name.IndexOf("::");
                                        if (separatorIdx > 0)
                                        {
                                            umdDev.Port.VIPGroupName = du.Name.Substring(0, separatorIdx);
                                            du.Name = du.Name.Substring(du.Name.IndexOf("::") + 2);
                                            if (string.IsNullOrEmpty(umdDev.Port.UniqueIndex))
                                                PortDeviceList.AssignUniqueIndexToPorts(PortDeviceList.umdPortDeviceList);
                                        }
                                        umdDev.Name = du.Name;
                                    }
                                }

                                umdDev.SerialID = du.Serial;
                                bool addedDisplayObject = false;
                                // A UT_DVXV4 unit maps only its first section, with SectionCount
                                // 1, and keeps the quadrant section chosen above.
                                int sectionCount = du.Section.Length;
                                if (du.Type == StatusDeviceTypes.UT_DVXV4)
                                {
                                    sectionCount = 1;
                                    umdDev.SectionCount = 1;
                                }
                                for (var f = 0; f < sectionCount; f++)
                                {
                                    if (du.Section[f].Control != null && du.Section[f].Control.Length > 0)
                                    {
                                        var umdDev1 = umdDev.Clone();
                                        if (du.Type != StatusDeviceTypes.UT_DVXV4)
                                        {
                                            umdDev1.SectionCount = du.Section.Length;
                                            umdDev1.Section = f + 1;
                                        }
                                        umdDev1.SectionWidth = du.SectionWidth[f];
                                        umdDev1.SectionStart = du.SectionStart[f];
                                        umdDev1.UserDefinedRawControl = du.Section[f].Control;
                                        umdDev1.UserDefinedRawControl = umdDev1.UserDefinedRawControl.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");
                                        umdDev1.UpdateRawExpression();

                                        if (du.Layout.LayoutIndex < Tables.monitorWallList.Count)
                                        {
                                            objectFound = Tables.monitorWallList[du.Layout.LayoutIndex].Layout.FindUMDDeviceReference(umdDev1);
                                            if (objectFound == null)
                                            {
                                                if (du.Type != StatusDeviceTypes.UT_DVXV4)
                                                {
                                                    objectAdded = Tables.monitorWallList[du.Layout.LayoutIndex].Layout.AddDisplayObject((du.Layout.X + 1) * 12, du.Layout.Y + 2, (LayoutObjectType)du.Layout.RackUnits, du.Layout.RelativePos == 0,
                                                        (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize, umdDev1);
                                                }
                                                else
                                                {
                                                    // The first UT_DVXV4 unit at a spot creates a quad
                                                    // object at ((X + 1) * 16, Y + 2) and assigns
                                                    // itself. Later quadrants find that object and are
                                                    // assigned to it in the else branch.
                                                    LayoutGrid layout = Tables.monitorWallList[du.Layout.LayoutIndex].Layout;
                                                    var quadObject = new Quad16x9Object((du.Layout.X + 1) * 16, du.Layout.Y + 2);
                                                    layout.AddLayoutObject(quadObject, null);
                                                    quadObject.AssignDisplay(umdDev1);
                                                    objectFound = quadObject;
                                                }
                                            }
                                            else
                                            {
                                                // An existing DisplayObject gets this section's
                                                // references below, while an existing quad takes the
                                                // device directly.
                                                if (objectFound is DisplayObject)
                                                    objectAdded = (DisplayObject)objectFound;
                                                else if (objectFound is Quad16x9Object)
                                                    ((Quad16x9Object)objectFound).AssignDisplay(umdDev1);
                                            }
                                        }
                                        Tables.Add(Tables.umdDeviceList, umdDev1);
                                        // Both references are cleared after each section so a
                                        // later section without a wall does not reuse them.
                                        if (objectAdded != null)
                                        {
                                            objectAdded.AssignDisplaySectionReferences(umdDev1);
                                            objectAdded = null;
                                        }
                                        else if (objectFound != null)
                                        {
                                            objectFound = null;
                                        }

                                        addedDisplayObject = true;
                                        addedUMDExpression = true;
                                    }
                                }
                                // With no section control, the base device is added once and
                                // placed as a standard object, even for UT_DVXV4.
                                if (!addedDisplayObject)
                                {
                                    if (du.Layout.LayoutIndex < Tables.monitorWallList.Count)
                                    {
                                        objectAdded = Tables.monitorWallList[du.Layout.LayoutIndex].Layout.AddDisplayObject((du.Layout.X + 1) * 12, du.Layout.Y + 2, (LayoutObjectType)du.Layout.RackUnits, du.Layout.RelativePos == 0,
                                            (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize, umdDev);
                                    }
                                    Tables.Add(Tables.umdDeviceList, umdDev);
                                    if (objectAdded != null)
                                    {
                                        objectAdded.AssignDisplaySectionReferences(umdDev);
                                        objectAdded = null;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Trace.Write("MapDisplayUnits: StatusDeviceType=" + du.Type.ToString() + " was not recognized in the device table");
                        }
                    }
                    // Tree refreshes run once after all units. The UMD name tree is refreshed even
                    // when nothing was added.
                    if (addedDisplayUnitName)
                    {
                        _mainForm.UpdateTreeListPortNames(PortDeviceList.umdPortDeviceList);
                    }
                    if (addedUMDExpression)
                    {
                        _mainForm.UpdateTreeListUMDExpressions();
                    }
                    _mainForm.UpdateTreeListUMDNames();
                }
                catch (Exception e)
                {
                    Trace.WriteException(e);
                }
            }
            else
            {
                frmTallySystem.mainFormControl.Invoke(new MappingDelegate(MapDisplayUnits));
            }
        }

        /// <summary>
        /// Sets the GPI base address on the GPI port matching each input's interface ID and COM
        /// port, and adds a 4211 interface device named from the list count, e.g. "4211-3", with
        /// size "40". Inputs without a matching port are ignored.
        /// </summary>
        public void MapGPIInputs()
        {
            if (frmTallySystem.mainFormControl.InvokeRequired)
            {
                frmTallySystem.mainFormControl.Invoke(new MappingDelegate(MapGPIInputs));
            }
            else
            {
                PortDevice gpiPort = null;
                try
                {
                    foreach (GPIInputDefinition gi in gpiInputs)
                    {
                        gpiPort = null;
                        foreach (PortDevice p in PortDeviceList.gpiPortDeviceList)
                        {
                            // Ports without a TSI system never match, so the port must have been
                            // created with a known interface first.
                            if (p.TSISystem != null && gi.Port.InterfaceID == p.TSISystem.InterfaceID
                                && "COM" + (gi.Port.CommPortIdx + 1).ToString() == p.PrimaryCOMPort)
                            {
                                gpiPort = p;
                                gpiPort.GPIBaseAddress = gi.Port.BaseAddress.ToString();
                                break;
                            }
                        }

                        if (gpiPort != null)
                        {
                            if (gpiPort.Type == PortDeviceType.PARALLEL_4211)
                            {
                                var pid = new Parallel4211Device();
                                pid.Port = gpiPort;
                                pid.PortName = gpiPort.Name;
                                pid.Name = "4211-" + (Tables.interfaceDevice4211List.Count + 1).ToString();
                                pid.Size = "40";
                                Tables.Add(Tables.interfaceDevice4211List, pid);
                            }
                        }
                    }
                    _mainForm.UpdateTreeListPortNames(PortDeviceList.gpiPortDeviceList);
                    _mainForm.UpdateTreeList4211InterfaceDevice();
                    // The 4211 address map is recalculated after the additions so new devices get
                    // addresses.
                    _mainForm.parallelAddressMap.UpdateParallelInterfaceAddress(Tables.interfaceDevice4211List, Tables.interfaceDevice4211List.CurrentSortOrder);
                    _mainForm.UpdateTreeListGPIInputUnits();
                }
                catch (Exception e)
                {
                    Trace.WriteException(e);
                }
            }
        }

        /// <summary>
        /// Creates a GPI output or RCP LED for each imported output, finding or creating the port,
        /// the interface device and, for 4211, the output unit on the way.
        /// </summary>
        public void MapGPIOutputs()
        {
            if (!frmTallySystem.mainFormControl.InvokeRequired)
            {
                PortDevice gpiPort = null;
                ParallelInterfaceDevice interfaceDevice = null;

                try
                {
                    foreach (GPIOutputDefinition go in gpiOutputs)
                    {
                        gpiPort = null;
                        // The TSI system is ensured for every output, even when an existing port
                        // is found below.
                        string tsiName = AddTSISystem(go.Port.InterfaceIdx);

                        foreach (PortDevice p in PortDeviceList.gpiPortDeviceList)
                        {
                            if (p.TSISystem != null && go.Port.InterfaceID == p.TSISystem.InterfaceID
                                && "COM" + (go.Port.CommPortIdx + 1).ToString() == p.PrimaryCOMPort)
                            {
                                gpiPort = p;
                                break;
                            }
                        }

                        // Without a matching port, a 4211 parallel port is created from the
                        // library's 4211 template, named from the list count (e.g. "4211_PORT2"),
                        // with base address "0".
                        if (gpiPort == null)
                        {
                            gpiPort = new PortDevice();
                            gpiPort.Protocol = "4211 Parallel Interface";
                            gpiPort.deviceInfo = (DeviceTemplateInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()["4211_PARALLEL_INTERFACE"];
                            gpiPort.SetDefaultCommParameters(gpiPort);
                            gpiPort.Name = "4211_PORT" + (PortDeviceList.gpiPortDeviceList.Count + 1).ToString();
                            gpiPort.TSIName = tsiName;
                            gpiPort.PrimaryCOMPort = "COM" + (go.Port.CommPortIdx + 1).ToString();
                            gpiPort.Type = PortDeviceType.PARALLEL_4211;
                            gpiPort.GPIBaseAddress = "0";
                            Tables.Add(PortDeviceList.gpiPortDeviceList, gpiPort);
                        }

                        // Reuses or creates the 4211 or RCP interface device bound to this port.
                        // Other port types return null and get no output below.
                        interfaceDevice = AddParallelInterfaceDevice(gpiPort);

                        if (gpiPort.Type == PortDeviceType.PARALLEL_4211)
                        {
                            // Output units are keyed by interface device name, so all outputs on
                            // one port share a unit.
                            GPIOutputUnit outputUnit = Tables.GetGPIOutputUnit(interfaceDevice.Name);
                            if (outputUnit == null)
                            {
                                outputUnit = new GPIOutputUnit(interfaceDevice);
                                Tables.Add(Tables.gpiOutList, outputUnit);
                            }

                            var gpiOutput = new GPIOutput(outputUnit);
                            gpiOutput.Name = go.Name;
                            gpiOutput.Address = go.Port.BaseAddress.ToString();
                            gpiOutput.Size = go.Port.Size.ToString();
                            if (!string.IsNullOrEmpty(go.Control))
                            {
                                gpiOutput.UserDefinedRawControl = go.Control;
                                gpiOutput.UserDefinedRawControl = gpiOutput.UserDefinedRawControl.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");
                                gpiOutput.UpdateRawExpression();
                            }
                            // The output is registered in the unit's list and in its primary-key
                            // hash, and both must stay in step for later lookups.
                            outputUnit.GPIOutput.Add(gpiOutput);
                            outputUnit.pkGPIOutputHash[gpiOutput.PrimaryKey] = gpiOutput;
                        }
                        else if (gpiPort.Type == PortDeviceType.RCP)
                        {
                            // An RCP port needs a control panel already linked to it, from
                            // MapResourceDevices. Without one, the output is dropped.
                            CPanel panel = Tables.GetControlPanel(gpiPort);
                            if (panel != null)
                            {
                                var led = new CPanelLED(panel);
                                led.Name = go.Name;
                                led.Address = go.Port.BaseAddress.ToString();
                                led.Size = go.Port.Size.ToString();
                                if (!string.IsNullOrEmpty(go.Control))
                                {
                                    led.UserDefinedRawControl = go.Control;
                                    led.UserDefinedRawControl = led.UserDefinedRawControl.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");
                                    led.UpdateRawExpression();
                                }
                                panel.PanelLEDs.Add(led);
                                panel.pkCPanelLEDHash[led.PrimaryKey] = led;
                            }
                        }
                    }
                    // All GPI-related trees are refreshed once after the loop, whether or not
                    // anything was added.
                    _mainForm.UpdateTreeListPortNames(PortDeviceList.gpiPortDeviceList);
                    _mainForm.UpdateTreeList4211InterfaceDevice();
                    _mainForm.UpdateTreeListRCPInterfaceDevice();
                    _mainForm.UpdateTreeListGPIOutputUnits();
                    _mainForm.UpdateTreeListGPIExpressions();
                    _mainForm.UpdateTreeListGPIInputUnits();
                }
                catch (Exception e)
                {
                    Trace.WriteException(e);
                }
            }
            else
            {
                frmTallySystem.mainFormControl.Invoke(new MappingDelegate(MapGPIOutputs));
            }
        }

        /// <summary>
        /// Adds the expression, with the DA prefix rewritten, to the unnamed extended global table.
        /// The table is created if missing. A name already found in the filtered global table is
        /// skipped, so the first definition wins.
        /// </summary>
        private void AddGlobalExpression(string name, string expression)
        {
            var globalExpression = new GlobalExpression();
            globalExpression.Name = name;
            globalExpression.Expression = expression;
            globalExpression.Expression = globalExpression.Expression.Replace(Config.DefaultDAImportName + "::", Session.DADeviceName + "::");

            // Imported subroutines go to the unnamed global table, created when the session has none.
            if (Tables.GetExtendedGlobalTable("") == null)
                Tables.Add(Tables.extendedGlobalExpList, new ExtendedGlobalTable(""));

            if (Tables.GetGlobalExpressionFromFilteredTable(globalExpression.Name) == null)
                Tables.Add(Tables.GetExtendedGlobalTable("").globalExpressionTableEntries, globalExpression);
        }

        /// <summary>
        /// Feeds every imported variable control through AddGlobalExpression in import order, then
        /// refreshes the global expression tree once.
        /// </summary>
        public void MapGlobalExpressions()
        {
            if (!frmTallySystem.mainFormControl.InvokeRequired)
            {
                try
                {
                    foreach (VariableControlDefinition vc in variableControl)
                    {
                        AddGlobalExpression(vc.Name, vc.Control);
                    }
                    _mainForm.UpdateTreeListExtendedGlobalExpressions();
                }
                catch (Exception e)
                {
                    Trace.WriteException(e);
                }
            }
            else
            {
                frmTallySystem.mainFormControl.Invoke(new MappingDelegate(MapGlobalExpressions));
            }
        }
    }
}
