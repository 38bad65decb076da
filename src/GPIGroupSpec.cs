/*
 * Holds a group of GPI inputs on one port device, both as a spec string of the form
 * device::index|index and as a list of GPISpec objects parsed from it. The string drives
 * everything: the constructor and AddGPISpec both rewrite it and call Parse, which rebuilds the
 * list and the device. ToString then builds a spec from the parsed physical addresses.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    public class GPIGroupSpec
    {
        private string _gpiGroupSpec;
        List<GPISpec> _gpiSpecList = new List<GPISpec>();
        private PortDevice _gpiPortDevice;
        private bool _valid = false;

        public GPIGroupSpec(string gpigroupspec)
        {
            _gpiGroupSpec = gpigroupspec;
            _valid = Parse(gpigroupspec);
        }

        public void AddGPISpec(string gpispec)
        {
            GPISpec gpis = new GPISpec(gpispec);
            if(gpis.IsValidFormat())
            {
                // An input from a different port device is dropped without notice, because the
                // group string carries only one device name.
                if(_gpiPortDevice == gpis.GPIPortDevice)
                {
                    // The new input is stored as an offset from the device base: physical address
                    // 19 with base 16 appends "|3", so "Dev::0|1" becomes "Dev::0|1|3".
                    int offset = (int)gpis.PhysicalAddress - Convert.ToInt32(gpis.GPIPortDevice.GPIBaseAddress);
                    _gpiGroupSpec += "|" + (offset).ToString();
                    // Reparsing the whole string rebuilds every GPISpec rather than appending one.
                    _valid = Parse(_gpiGroupSpec);
                }
            }
        }


        public int InputCount
        {
            get
            {
                return _gpiSpecList.Count;
            }
        }

        public List<GPISpec> Input
        {
            get
            {
                // Returns the live list, which Parse clears and refills in place, so a held
                // reference changes whenever the spec is reparsed.
                return _gpiSpecList;
            }
        }

        public PortDevice GPIPortDevice
        {
            get
            {
                return _gpiPortDevice;
            }
        }
               
        private bool Parse(string gpispec)
        {
            bool status = false;
            //gpispec format is <gpidevicename>::<gpiindex> | <gpiindex> | <gpi index>
            int pos = gpispec.IndexOf("::");
            // The list is cleared before the format check, so a string without "::", or with it at
            // position 0, leaves the list empty and the device unchanged, and Parse returns false.
            _gpiSpecList.Clear();
            if (pos > 0)
            {
                string plist = gpispec.Substring(pos + 2);
                string gpiportname = gpispec.Substring(0, pos);
                string[] portlist = plist.Split('|');
                foreach (string s in portlist)
                {
                    // Each index becomes its own full device::index spec; an empty piece, as in
                    // "Dev::" or "Dev::1||2", still yields a GPISpec.
                    _gpiSpecList.Add(new GPISpec(gpiportname + "::" + s));
                }
                _gpiPortDevice = PortDeviceList.GetPortDevice(gpiportname);
                status = true;
            }
            return status;
        }

        public override string ToString()
        {
            string gpispec = "";
            int baseaddress = 0;
            if(_gpiPortDevice != null)
            {
                if(_gpiSpecList.Count > 0)
                {
                    gpispec += _gpiPortDevice.Name + "::";
                    // Indices are written relative to ParallelAddressBlock: a block of 16 with
                    // physical addresses 16 and 18 gives "Dev::0|2".
                    if(Utils.IsNumeric(_gpiPortDevice.ParallelAddressBlock))
                    {
                        baseaddress = Convert.ToInt32(_gpiPortDevice.ParallelAddressBlock);
                        for (int i = 0; i < _gpiSpecList.Count; i++)
                        {
                            if (i > 0) gpispec += "|";
                            gpispec += (_gpiSpecList[i].PhysicalAddress - baseaddress);
                        }
                    }
                    else
                    {
                        // A non-numeric address block yields the single index 0, whatever the list
                        // holds.
                        gpispec += "0";
                    }
                }
            }
            return gpispec;
        }
    }

}
