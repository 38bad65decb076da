using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Utility class to handle the continuous assignment of addresses in the parallel
    /// device hierarchy.
    /// </summary>
    public class ParallelInterfaceAddressMap
    {
        /// <summary>
        /// Hash table used for address tracking.
        /// </summary>
        private Hashtable _deviceHash = new Hashtable();

        /// <summary>
        /// Device list used to populate the device hash table.
        /// </summary>
        private BindingList<PortDevice> _deviceList;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceList">BindingList of PortDevice objects to use to refresh the device hash.</param>
        public ParallelInterfaceAddressMap(BindingList<PortDevice> deviceList)
        {
            _deviceList = deviceList;
        }

        /// <summary>
        /// Method to refresh de device hash table.
        /// </summary>
        private void DetermineStartAddresses()
        {
            // The table is rebuilt from the port list on each update, so addresses always restart
            // from each port's base block.
            _deviceHash.Clear();

            if (_deviceList != null)
            {
                foreach (PortDevice port in _deviceList)
                {
                    // Ports without a name are left out, so devices on them fall through to
                    // address "0".
                    if (!string.IsNullOrEmpty(port.Name))
                    {
                        if (!string.IsNullOrEmpty(port.ParallelAddressBlock))
                        {
                            try
                            {
                                int address = Convert.ToInt32(port.ParallelAddressBlock);

                                _deviceHash[port.Name] = address;
                            }
                            catch
                            {
                                // A base block that is not a valid integer, or is too large for
                                // Int32, falls back to zero instead of failing the update.
                                _deviceHash[port.Name] = 0;
                            }
                        }
                        else
                            _deviceHash[port.Name] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Method to update the addresses for all the items in a parallel ports interface list.
        /// </summary>
        /// <param name="deviceTable">BindingList of ParallelInterfaceDevice objects.</param>
        /// <param name="sortOrder">Sort order to use for the list.</param>
        public void UpdateParallelInterfaceAddress(IList deviceTable, SortOrder sortOrder)
        {
            DetermineStartAddresses();

            for (int i = 0; i < deviceTable.Count; i++)
            {
                ParallelInterfaceDevice parallelDevice;

                // In descending order the list is walked from its end, so the last device receives
                // the port's base address.
                if (sortOrder == SortOrder.Descending)
                    parallelDevice = (ParallelInterfaceDevice)deviceTable[deviceTable.Count - i - 1];
                else
                    parallelDevice = (ParallelInterfaceDevice)deviceTable[i];

                if (_deviceHash.Contains(parallelDevice.PortName))
                {
                    if (!string.IsNullOrEmpty(parallelDevice.Size))
                    {
                        try
                        {
                            int relativeSize = Convert.ToInt32(parallelDevice.Size);
                       
                            // The device receives the current running address before it is
                            // advanced, e.g. base 100 with sizes 8 and 4 gives addresses 100 and
                            // 108.
                            parallelDevice.Address = _deviceHash[parallelDevice.PortName].ToString();

                            // Virtual GPI devices share the current address and do not advance it
                            // for the next device.
                            if (parallelDevice is VirtualGPIDevice)
                                _deviceHash[parallelDevice.PortName] = (int)_deviceHash[parallelDevice.PortName];
                            else
                                _deviceHash[parallelDevice.PortName] = (int)_deviceHash[parallelDevice.PortName] + relativeSize;
                        }
                        catch
                        {
                            // A size that cannot be parsed still gets the current address but
                            // leaves the running address unchanged.
                            parallelDevice.Address = ((int)_deviceHash[parallelDevice.PortName]).ToString();
                        }
                    }
                    else
                    {
                        parallelDevice.Address = ((int)_deviceHash[parallelDevice.PortName]).ToString();
                    }
                }
                else
                    parallelDevice.Address = "0";
            }
        }
    }
}
