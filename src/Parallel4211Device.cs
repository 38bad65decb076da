/*
 * Models a 4211 parallel interface device, which has no serial number, IP address, TXI type or TCP
 * mode: those properties read as null or false, and their setters discard the value. Its port is
 * resolved by name from PortDeviceList, among 4211 port devices only.
 */
namespace TallyConsoleApplication
{
    public class Parallel4211Device : ParallelInterfaceDevice
    {
        public Parallel4211Device() : base()
        {
            _deviceType = ParallelInterfaceDeviceType.PARALLEL_4211;
        }

        public override string Serial
        {
            get
            {
                return null;
            }
            set
            {
            }
        }


        public override string ParallelIPAddress
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override string ParallelTXIType
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override bool IsTCP
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        public override string PortName
        {
            get
            {
                if(_port != null)
                {
                    // The port is looked up by name again on every read, so a port no longer
                    // listed returns an empty name and clears the stored reference.
                    _port = PortDeviceList.GetPortDevice(_port.Name, PortDeviceType.PARALLEL_4211);
                    if (_port != null)
                        return _port.Name;
                    else
                        return "";
                }
                else
                    return "";
            }
            set
            {
                _port = PortDeviceList.GetPortDevice(value, PortDeviceType.PARALLEL_4211);
                // Ranges are recalculated after every assignment, even when the lookup finds no
                // device.
                CalculateRanges();
            }
        }

    }

}
