namespace TallyConsoleApplication
{
    /// <summary>
    /// A TXI parallel interface (listed as "TXI Interfaces"): a serial or TCP/IP unit of 16, 48 or
    /// 80 GPIs ("TXI-16", "TXI-48", "TXI-80") on a PARALLEL_4212 port.
    /// </summary>
    public class Parallel4212Device : ParallelInterfaceDevice
    {
        private IPAddress _ipAddress;
        private string _txiType;
        private bool _isTCP;

        public Parallel4212Device() : base()
        {
            _deviceType = ParallelInterfaceDeviceType.PARALLEL_4212;
        }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((Parallel4212Device)e)._ipAddress = _ipAddress;
            ((Parallel4212Device)e)._txiType = _txiType;
            ((Parallel4212Device)e)._isTCP = _isTCP;
        }

        public override string Serial
        {
            get { return _serial; }
            set { _serial = value; }
        }

        public override string ParallelIPAddress
        {
            get { if (_ipAddress != null) return _ipAddress.ToString(); else return null; }
            set { _ipAddress = new IPAddress(value); }
        }

        public override string ParallelTXIType
        {
            get { return _txiType; }
            set { _txiType = value; }
        }

        public override bool IsTCP
        {
            get { return _isTCP; }
            set { _isTCP = value; }
        }

        public override string PortName
        {
            get
            {
                // Each read looks the port up again, so a port removed from the list, or no longer
                // of the 4212 type, reads back as "" and clears the stored port.
                if (_port != null)
                {
                    _port = PortDeviceList.GetPortDevice(_port.Name, PortDeviceType.PARALLEL_4212);
                    if (_port != null)
                        return _port.Name;
                }
                return "";
            }
            set
            {
                _port = PortDeviceList.GetPortDevice(value, PortDeviceType.PARALLEL_4212);
                CalculateRanges();
            }
        }
    }
}
