/*
 * Turns one or more GPISpec entries into text, replacing each physical address with an alias when
 * a device on the same port supplies one. Devices are searched in a fixed order across the shared
 * Tables lists: 4211 devices, then 4212 devices, then RCP devices. The first device that returns a
 * non-null alias is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEgpiname : DEobject
    {
        private List<GPISpec> _gpiList;

        /// <summary>
        /// Keeps a reference to the caller's list without copying it, so later changes to that list
        /// show up in ToString.
        /// </summary>
        public DEgpiname(List<GPISpec> gpiList)
        {
            _gpiList = gpiList;
        }

        public DEgpiname(GPISpec gpispec)
        {
            _gpiList = new List<GPISpec>();
            _gpiList.Add(gpispec);
        }

        /// <summary>
        /// Returns a new single-spec object for the entry at idx, or null when idx is outside
        /// 0..Count-1 instead of throwing.
        /// </summary>
        public override DEobject this[int idx]
        {
            get
            {
                if (idx >= 0 && idx < _gpiList.Count)
                {
                    return new DEgpiname(_gpiList[idx]);
                }
                else
                    return null;
            }
        }

        public override string ToString()
        {
            string retval = "";
            string a = null;
            ParallelInterfaceDevice tempDevice;



            foreach (GPISpec spec in _gpiList)
            {
                tempDevice = null;

                // A device on the right port that returns null for this address does not end the
                // search; the loop goes on to later devices on the same port that might hold the
                // alias.
                foreach (Parallel4211Device gpidevice in Tables.interfaceDevice4211List)
                {
                    if (gpidevice.Port == spec.GPIPortDevice)
                    {
                        a = gpidevice.GetGPIInputAlias(spec.PhysicalAddress);
                        if (a == null)
                        {
                            continue;
                        }
                        tempDevice = gpidevice;
                        break;
                    }
                }

                if (tempDevice == null)
                {
                    foreach (Parallel4212Device gpidevice in Tables.interfaceDevice4212List)
                    {
                        if (gpidevice.Port == spec.GPIPortDevice)
                        {
                            a = gpidevice.GetGPIInputAlias(spec.PhysicalAddress);
                            if (a == null)
                            {
                                continue;
                            }
                            tempDevice = gpidevice;
                            break;
                        }
                    }
                }
                if (tempDevice == null)
                {
                    foreach (RCPDevice rcpdevice in Tables.interfaceDeviceRCPList)
                    {
                        if (rcpdevice.Port == spec.GPIPortDevice)
                        {
                            a = rcpdevice.GetGPIInputAlias(spec.PhysicalAddress);
                            if (a == null)
                            {
                                continue;
                            }
                            tempDevice = rcpdevice;
                            break;
                        }
                    }
                }



                // Entries are joined with commas and no spaces; an empty list gives an empty
                // string.
                if (retval.Length > 0)
                    retval += ",";

                if (tempDevice != null)
                {
                    // A device found with an empty alias still falls back to the address, so no
                    // slot in the output is left empty. Example: addresses 3 and 5, with alias
                    // "CAM1" for 3 and none for 5, give "CAM1,5".
                    if (string.IsNullOrEmpty(a))
                    {
                        retval += spec.PhysicalAddress.ToString();
                    }
                    else
                    {
                        retval += a;
                    }
                }
                else
                    retval += spec.PhysicalAddress.ToString();
            }


            return retval;
        }
    }
}
