using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A control connection defined on a TSI: the serial or network port through which a router,
    /// switcher, UMD, GPI interface, RCP or virtual GPI is driven. Rows are keyed by a GUID and
    /// named by Name.
    /// <para>
    /// Network ports: the session keeps only the address octets (ip_address1/2) plus the override
    /// flags and ports. GetIPAddress1/2 give the octets with the port in use (the override port when
    /// overridden, else the template's default port, if any); IPAddress1/2 give the octets with the
    /// port only when it is overridden, so a default port is never sent twice.
    /// CommSettings is "baud/data bits/parity/stop bits", e.g. "9600/8/None/1", as in TSC files.
    /// </para>
    /// </summary>
    public class PortDevice : TableEntry, ITableEntry, ICloneable
    {
        /// <summary>
        /// The template of the device on this port: a ResourceDeviceTemplate.ResourceDeviceInfo for
        /// routers, switchers and RCPs, a StatusDeviceTemplate.StatusDeviceInfo for the others.
        /// </summary>
        public DeviceTemplateInfo deviceInfo;

        private Guid _uniqueID;
        private PortDeviceType _type;
        private string _protocol;
        private string _tsiName;
        private string _ip1, _ip2;
        private bool _overridePrimaryIPPort, _overrideSecondaryIPPort;
        private string _primaryOverridePort, _secondaryOverridePort;
        private string _primaryCOMPort, _secondaryCOMPort;
        private bool _overrideCommSettings;
        private string _baudRate, _dataBits, _stopBits, _parity;
        private string _deviceAddress;
        private string _gpiBaseAddress;
        private string _uniqueIndex;
        private string _routerLevel;
        private string _vipGroupName;
        private List<string> _mvpIPAddressList;
        private bool _usedAsNameSource, _createsAllInputs, _createsAllOutputs, _nonVolatile;
        private bool _useDefaultReEntries, _modifiedDefaultReEntries;

        public PortDevice()
        {
            _uniqueID = Guid.NewGuid();
            _type = PortDeviceType.NONE;
            _mvpIPAddressList = new List<string>();
        }

        object ICloneable.Clone() { return this.Clone(); }

        /// <summary>
        /// A copy with its own MVP address list; it keeps the unique ID and the template.
        /// </summary>
        public virtual PortDevice Clone()
        {
            PortDevice clone = (PortDevice)this.MemberwiseClone();
            clone._mvpIPAddressList = new List<string>(_mvpIPAddressList);
            return clone;
        }

        /// <summary>
        /// Copies every value, the unique ID included; the MVP address list is shared.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            PortDevice p = (PortDevice)e;
            p.deviceInfo = deviceInfo;
            p._uniqueID = _uniqueID;
            p._type = _type;
            p._protocol = _protocol;
            p._tsiName = _tsiName;
            p._ip1 = _ip1;
            p._ip2 = _ip2;
            p._overridePrimaryIPPort = _overridePrimaryIPPort;
            p._overrideSecondaryIPPort = _overrideSecondaryIPPort;
            p._primaryOverridePort = _primaryOverridePort;
            p._secondaryOverridePort = _secondaryOverridePort;
            p._primaryCOMPort = _primaryCOMPort;
            p._secondaryCOMPort = _secondaryCOMPort;
            p._overrideCommSettings = _overrideCommSettings;
            p._baudRate = _baudRate;
            p._dataBits = _dataBits;
            p._stopBits = _stopBits;
            p._parity = _parity;
            p._deviceAddress = _deviceAddress;
            p._gpiBaseAddress = _gpiBaseAddress;
            p._uniqueIndex = _uniqueIndex;
            p._routerLevel = _routerLevel;
            p._vipGroupName = _vipGroupName;
            p._mvpIPAddressList = _mvpIPAddressList;
            p._usedAsNameSource = _usedAsNameSource;
            p._createsAllInputs = _createsAllInputs;
            p._createsAllOutputs = _createsAllOutputs;
            p._nonVolatile = _nonVolatile;
            p._useDefaultReEntries = _useDefaultReEntries;
            p._modifiedDefaultReEntries = _modifiedDefaultReEntries;
        }

        public override string UniqueID
        {
            get { return _uniqueID.ToString(); }
        }

        #region Type and template

        public PortDeviceType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// The type as the port type column shows it: the PortDeviceType name.
        /// </summary>
        public string TypeName
        {
            get { return _type.ToString(); }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    _type = (PortDeviceType)Enum.Parse(typeof(PortDeviceType), value);
            }
        }

        /// <summary>
        /// The items of the port type column, in PortDeviceType order.
        /// </summary>
        public static object[] GetPortTypeList()
        {
            return Enum.GetNames(typeof(PortDeviceType));
        }

        public PortDeviceType GetPortDeviceType()
        {
            return _type;
        }

        /// <summary>
        /// The template chosen in the protocol column. Choosing one also takes its protocol name and,
        /// unless overridden, its default serial settings.
        /// </summary>
        public DeviceTemplateInfo Device
        {
            get { return deviceInfo; }
            set
            {
                deviceInfo = value;
                Protocol = (value != null) ? value.ProtocolName : null;
                SetDefaultCommParameters(this);
            }
        }

        public string Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        public StatusDeviceTemplate.StatusDeviceInfo GetStatusDeviceInfo()
        {
            return deviceInfo as StatusDeviceTemplate.StatusDeviceInfo;
        }

        public ResourceDeviceTemplate.ResourceDeviceInfo GetResourceDeviceInfo()
        {
            return deviceInfo as ResourceDeviceTemplate.ResourceDeviceInfo;
        }

        /// <summary>
        /// How the template connects; null while no template is chosen.
        /// </summary>
        public PortUsage PortUsage
        {
            get { return (deviceInfo != null) ? deviceInfo.Port : null; }
        }

        #endregion

        #region TSI

        public string TSIName
        {
            get { return _tsiName; }
            set { _tsiName = value; }
        }

        public TSISystem TSISystem
        {
            get { return TSISystemList.GetTSISystem(_tsiName); }
        }

        #endregion

        #region Network

        /// <summary>
        /// The primary address octets, with ":port" only when the port is overridden. Setting it
        /// keeps the octets of the value.
        /// </summary>
        public string IPAddress1
        {
            get { return WithOverridePort(_ip1, _overridePrimaryIPPort, _primaryOverridePort); }
            set { _ip1 = Octets(value); }
        }

        public string IPAddress2
        {
            get { return WithOverridePort(_ip2, _overrideSecondaryIPPort, _secondaryOverridePort); }
            set { _ip2 = Octets(value); }
        }

        public string PrimaryIPOctets
        {
            get { return _ip1; }
        }

        public string SecondaryIPOctets
        {
            get { return _ip2; }
        }

        /// <summary>
        /// The primary address with the port in use (see the class remarks).
        /// </summary>
        public IPAddress GetIPAddress1()
        {
            IPAddress ip = new IPAddress();
            ip.SetAddress(_ip1, PrimaryIPPort);
            return ip;
        }

        public IPAddress GetIPAddress2()
        {
            IPAddress ip = new IPAddress();
            ip.SetAddress(_ip2, SecondaryIPPort);
            return ip;
        }

        public bool OverridePrimaryIPPort
        {
            get { return _overridePrimaryIPPort; }
            set { _overridePrimaryIPPort = value; }
        }

        public bool OverrideSecondaryIPPort
        {
            get { return _overrideSecondaryIPPort; }
            set { _overrideSecondaryIPPort = value; }
        }

        public string PrimaryOverridePort
        {
            get { return _primaryOverridePort; }
            set { _primaryOverridePort = value; }
        }

        public string SecondaryOverridePort
        {
            get { return _secondaryOverridePort; }
            set { _secondaryOverridePort = value; }
        }

        /// <summary>
        /// The network port in use: the override port when overridden, else the template's default
        /// port, else "".
        /// </summary>
        public string PrimaryIPPort
        {
            get { return PortInUse(_overridePrimaryIPPort, _primaryOverridePort, PortUsage != null ? PortUsage.DefaultPrimaryNetworkPort : 0); }
        }

        public string SecondaryIPPort
        {
            get { return PortInUse(_overrideSecondaryIPPort, _secondaryOverridePort, PortUsage != null ? PortUsage.DefaultSecondaryNetworkPort : 0); }
        }

        /// <summary>
        /// True unless an override port other than the template's default is set.
        /// </summary>
        public bool IsUsingDefaultPrimaryNetworkPort
        {
            get
            {
                return !_overridePrimaryIPPort || string.IsNullOrEmpty(_primaryOverridePort)
                    || (PortUsage != null && _primaryOverridePort == PortUsage.DefaultPrimaryNetworkPort.ToString());
            }
        }

        /// <summary>
        /// The addresses of the multiviewer units that share this UMD port.
        /// </summary>
        public List<string> MVPIPAddressList
        {
            get { return _mvpIPAddressList; }
        }

        private static string Octets(string address)
        {
            if (string.IsNullOrEmpty(address))
                return address;
            int n = address.LastIndexOf(':');
            return (n >= 0) ? address.Substring(0, n) : address;
        }

        private static string WithOverridePort(string octets, bool overridden, string port)
        {
            if (!string.IsNullOrEmpty(octets) && overridden && !string.IsNullOrEmpty(port))
                return octets + ":" + port;
            return octets;
        }

        private static string PortInUse(bool overridden, string overridePort, int defaultPort)
        {
            if (overridden && !string.IsNullOrEmpty(overridePort))
                return overridePort;
            return (defaultPort > 0) ? defaultPort.ToString() : "";
        }

        #endregion

        #region Serial

        /// <summary>
        /// "COMn", or empty when the port uses no COM port.
        /// </summary>
        public string PrimaryCOMPort
        {
            get { return _primaryCOMPort; }
            set { _primaryCOMPort = value; }
        }

        public string SecondaryCOMPort
        {
            get { return _secondaryCOMPort; }
            set { _secondaryCOMPort = value; }
        }

        /// <summary>
        /// The COM port of a GPI or RCP interface, as the port column shows it.
        /// </summary>
        public string ParallelPort
        {
            get { return _primaryCOMPort; }
            set { _primaryCOMPort = value; }
        }

        /// <summary>
        /// The zero-based index of the primary COM port ("COM3" gives 2), or -1 without one.
        /// </summary>
        public int PrimaryPortIdx
        {
            get
            {
                int n;
                if (!string.IsNullOrEmpty(_primaryCOMPort) && _primaryCOMPort.StartsWith("COM") && int.TryParse(_primaryCOMPort.Substring(3), out n))
                    return n - 1;
                return -1;
            }
        }

        public bool OverrideCommSettings
        {
            get { return _overrideCommSettings; }
            set { _overrideCommSettings = value; }
        }

        public string BaudRate
        {
            get { return _baudRate; }
            set { _baudRate = value; }
        }

        public string DataBits
        {
            get { return _dataBits; }
            set { _dataBits = value; }
        }

        public string StopBits
        {
            get { return _stopBits; }
            set { _stopBits = value; }
        }

        public string Parity
        {
            get { return _parity; }
            set { _parity = value; }
        }

        /// <summary>
        /// "baud/data bits/parity/stop bits", e.g. "9600/8/None/1".
        /// </summary>
        public string CommSettings
        {
            get { return string.Format("{0}/{1}/{2}/{3}", _baudRate, _dataBits, _parity, _stopBits); }
        }

        /// <summary>
        /// Unless p overrides its serial settings, gives p the defaults of its template, or the
        /// program's defaults when the template defines none.
        /// </summary>
        public void SetDefaultCommParameters(PortDevice p)
        {
            if (p.OverrideCommSettings)
                return;
            PortUsage usage = p.PortUsage;
            if (usage != null && usage.PreDefinedComSettings)
            {
                p.BaudRate = usage.DefaultBaudRate.ToString();
                p.DataBits = usage.DefaultDataBits.ToString();
                p.Parity = usage.DefaultParity;
                p.StopBits = usage.DefaultStopBits.ToString();
            }
            else
            {
                p.BaudRate = Constants.DEFAULT_COMM_BAUD;
                p.DataBits = Constants.DEFAULT_COMM_DATA;
                p.Parity = Constants.DEFAULT_COMM_PARITY;
                p.StopBits = Constants.DEFAULT_COMM_STOP;
            }
        }

        #endregion

        #region Addresses and options

        public string DeviceAddress
        {
            get { return _deviceAddress; }
            set { _deviceAddress = value; }
        }

        /// <summary>
        /// The first GPI address of a GPI port.
        /// </summary>
        public string GPIBaseAddress
        {
            get { return _gpiBaseAddress; }
            set { _gpiBaseAddress = value; }
        }

        /// <summary>
        /// The GPI base address as the port table shows it.
        /// </summary>
        public string ParallelAddressBlock
        {
            get { return _gpiBaseAddress; }
            set { _gpiBaseAddress = value; }
        }

        /// <summary>
        /// The port's index on its TSI: "10".."99", then "A0".. (PortDeviceList.AssignUniqueIndexToPorts).
        /// </summary>
        public string UniqueIndex
        {
            get { return _uniqueIndex; }
            set { _uniqueIndex = value; }
        }

        /// <summary>
        /// The comma-separated levels of the router on this port, a copy of TopologyObject.LevelNames.
        /// </summary>
        public string RouterLevel
        {
            get { return _routerLevel; }
            set { _routerLevel = value; }
        }

        public string VIPGroupName
        {
            get { return _vipGroupName; }
            set { _vipGroupName = value; }
        }

        public bool UsedAsNameSource
        {
            get { return _usedAsNameSource; }
            set { _usedAsNameSource = value; }
        }

        public bool CreatesAllInputs
        {
            get { return _createsAllInputs; }
            set { _createsAllInputs = value; }
        }

        public bool CreatesAllOutputs
        {
            get { return _createsAllOutputs; }
            set { _createsAllOutputs = value; }
        }

        public bool NonVolatile
        {
            get { return _nonVolatile; }
            set { _nonVolatile = value; }
        }

        public bool UseDefaultReEntries
        {
            get { return _useDefaultReEntries; }
            set { _useDefaultReEntries = value; }
        }

        public bool ModifiedDefaultReEntries
        {
            get { return _modifiedDefaultReEntries; }
            set { _modifiedDefaultReEntries = value; }
        }

        #endregion

        public override string EntryInfo
        {
            get
            {
                return string.Format("{0}\r\nType: {1}\r\nProtocol: {2}\r\nTSI: {3}\r\nCOM Port: {4}\r\nIP Address: {5}\r\nDevice Address: {6}\r\n",
                    base.EntryInfo, _type, _protocol, _tsiName, _primaryCOMPort, IPAddress1, _deviceAddress);
            }
        }
    }
}
