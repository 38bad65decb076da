/*
 * Parses a GPI specification string, either port::offset or port::physical:logical, and resolves
 * the named port device through PortDeviceList. With an offset, both addresses are derived from
 * the port's parallel address block each time an address property is read, so a later change of
 * that block is followed. A spec counts as valid when the port resolved and the physical address
 * is not -1.
 */
using System;
using System.Linq;

namespace TallyConsoleApplication
{
    public class GPISpec
    {
        private bool _valid;
        private int _physicalAddress;
        private int _logicalAddress;
        private int _offsetFromPort;
        private bool _explicitAddress;
        private PortDevice _gpiPortDevice;

        /// <summary>
        /// The validity flag set here is refreshed by later reads of LogicalInput or
        /// PhysicalAddress.
        /// </summary>
        public GPISpec(string gpispec)
        {
            _valid = Parse(gpispec);
        }

        /// <summary>
        /// Recomputes the address from the port's current parallel address block on every read and
        /// updates the validity flag. Explicit addresses given in the three-part form are kept
        /// as given. Example: block 16, offset 3 gives
        /// physical 19 and logical 20.
        /// </summary>
        public int LogicalInput
        {
            get
            {
                CalculateCurrentAddress();
                _valid = GPISpecIsValid();
                return _logicalAddress;
            }
        }

        /// <summary>
        /// Performs the same recompute-and-validate step as LogicalInput; in the offset form the
        /// result is one less than LogicalInput.
        /// </summary>
        public int PhysicalAddress
        {
            get
            {
                CalculateCurrentAddress();
                _valid = GPISpecIsValid();
                return _physicalAddress;

            }
        }
        public PortDevice GPIPortDevice
        {
            get
            {
                return _gpiPortDevice;
            }
        }

        /// <summary>
        /// The logical address is not checked here, only the port and the physical address.
        /// </summary>
        private bool GPISpecIsValid()
        {
            if ((_gpiPortDevice != null) && (_physicalAddress != -1))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Without a port the physical address becomes -1 and the logical one 0, so the spec is
        /// invalid. A conversion failure is logged and leaves the previous values untouched.
        /// </summary>
        private void CalculateCurrentAddress()
        {
            if (_explicitAddress)
                return;
            try
            {
                if (_gpiPortDevice != null)
                    _physicalAddress = Convert.ToInt32(_gpiPortDevice.ParallelAddressBlock) + _offsetFromPort;
                else
                    _physicalAddress = -1;
                _logicalAddress = _physicalAddress + 1;
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
            }
        }

        /// <summary>
        /// Requires the :: separator after a non-empty port name. Example: X::5:6 gives physical 5
        /// and logical 6 with no port arithmetic, while X::3 stores offset 3 and derives both
        /// addresses from the port. A missing separator or any parse exception falls through to
        /// reset both addresses to -1 and the port to null.
        /// </summary>
        private bool Parse(string gpispec)
        {
            int n = gpispec.IndexOf("::");
            bool rv = false;
            if (n > 0)
            {
                string gpiNumbers = gpispec.Substring(n + 2);
                int n2 = gpiNumbers.IndexOf(":");
                if (n2 > 0)  // We have a specification containing logical and physical addresses
                {

                    try
                    {
                        // The text before the single colon is the physical address and the text
                        // after it the logical one.
                        _physicalAddress = Convert.ToInt32(gpiNumbers.Substring(0, n2));
                        _logicalAddress = Convert.ToInt32(gpiNumbers.Substring(n2 + 1));
                        _explicitAddress = true;
                        _gpiPortDevice = PortDeviceList.GetPortDevice(gpispec.Substring(0, n));
                        // Both explicit numbers must differ from -1 and the port must exist.
                        if ((_gpiPortDevice != null) && (_physicalAddress != -1) && (_logicalAddress != -1))
                            rv = true;
                        else
                            rv = false;
                        return rv;
                    }
                    catch
                    {
                    }
                }
                else  // Parse using offsets from base of the port
                {
                    try
                    {
                        _gpiPortDevice = PortDeviceList.GetPortDevice(gpispec.Substring(0, n));
                        _offsetFromPort = Convert.ToInt32(gpiNumbers);
                        CalculateCurrentAddress();
                        rv = GPISpecIsValid();
                        return rv;
                    }
                    catch
                    {
                    }
                }

            }
            _physicalAddress = -1;
            _logicalAddress = -1;
            _gpiPortDevice = null;
            return rv;
        }

        /// <summary>
        /// Reports the flag as last set by the constructor or by an address property read.
        /// </summary>
        public bool IsValidFormat()
        {
            return _valid;
        }
    }
}
