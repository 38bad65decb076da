/*
 * Specialises ParallelInterfaceDevice for the RCP device type. The IP address and TXI type always
 * read as null and IsTCP as false, and their setters discard the value. The port is resolved by
 * name among RCP port devices through PortDeviceList.
 */
namespace TallyConsoleApplication
{     
    public class RCPDevice : ParallelInterfaceDevice
    {
        public RCPDevice() : base()
        {
            _deviceType = ParallelInterfaceDeviceType.RCP;
        }
        public override string Serial
        {
            get { return _serial; }
            set { _serial = value; }
        }

        public override string ParallelIPAddress
        {
            get { return null; }
            set { }
        }
        public override string ParallelTXIType
        {
            get { return null; }
            set { ; }
        }
        public override bool IsTCP
        {
            get { return false; }
            set { ; }
        }
        public override string PortName
        {
            get
            {
                // Each read looks the cached port up again by its name and replaces _port with the
                // result, so a port that is no longer found clears _port, and this read and later
                // ones return "".
                if (_port != null)
                {
                    _port = PortDeviceList.GetPortDevice(_port.Name, PortDeviceType.RCP);
                    if (_port != null) return _port.Name;
                    else return "";
                }
                else return "";
            }
            set
            {
                // CalculateRanges runs after every assignment, once the new port has been
                // resolved.
                _port = PortDeviceList.GetPortDevice(value, PortDeviceType.RCP);
                CalculateRanges();
            }
        }

        public override string Size
        {
            get { return _size; }
            set { _size = value; }
        }
    }
}
