/*
 * Presents a PortDevice as a DEobject with its name, TSI name, TSI ID and a comma-separated list
 * of the connectors it uses. The getters other than Name first check that the device is still in
 * PortDeviceList and return null or empty text otherwise. Connector picks its source by device
 * type: resource device info for routers and switchers, status device info for UMDs, and the 4211
 * interface device table for parallel and RCP ports. It then maps PortUsage flags to COM port
 * names or "Ethernet".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEport : DEobject
    {
        PortDevice _portDevice;

        public DEport(PortDevice portDevice) :  base()
        {
            _portDevice = portDevice;
        }

        public override string Name { 
            get {
                if (_portDevice != null) return _portDevice.Name;
                return null;
            } 
        }

        public override string TSIName { 
            get {
                if (_portDevice != null && PortDeviceList.Contains(_portDevice)) {
                    return _portDevice.TSIName;
                }
                return null;
            } 
        }

        public override string TSIID
        {
            get
            {
                if (_portDevice != null && PortDeviceList.Contains(_portDevice))
                {
                    // The ID is the TSI system's interface number, given only when that system is
                    // non-null and still listed in TSISystemList.
                    if (_portDevice.TSISystem != null && TSISystemList.Contains(_portDevice.TSISystem))
                        return _portDevice.TSISystem.InterfaceNumber;
                }
                return null;
            }
        }

        public override string Connector
        {
            get
            {
                List<string> connectorList = new List<string>();
                if (_portDevice != null && PortDeviceList.Contains(_portDevice))
                {
                    PortDeviceType type = _portDevice.GetPortDeviceType();
                    if (type == PortDeviceType.ROUTER || type == PortDeviceType.SWITCHER)
                    {
                        ResourceDeviceTemplate.ResourceDeviceInfo rdi = _portDevice.GetResourceDeviceInfo();
                        if (rdi != null)
                        {
                            PortUsage pu = rdi.Port;
                            PortUsageToConnectorList(pu, connectorList);
                        }
                    }
                    else if (type == PortDeviceType.UMD)
                    {
                        StatusDeviceTemplate.StatusDeviceInfo sdi = _portDevice.GetStatusDeviceInfo();
                        if (sdi != null)
                        {
                            PortUsage pu = sdi.Port;
                            PortUsageToConnectorList(pu, connectorList);
                        }
                    }
                    else if (type == PortDeviceType.PARALLEL_4211 || type == PortDeviceType.RCP)
                    {
                        // Sizes of all matching interface devices are summed. A Size that fails to
                        // convert counts as zero, because s keeps its initial 0 and the finally
                        // block adds that.
                        int size = 0;
                        foreach (ParallelInterfaceDevice pid in Tables.interfaceDevice4211List)
                        {
                            if (pid.Port == _portDevice)
                            {
                                // pid.Port equals _portDevice here, so this reads the device's own
                                // PortUsage.
                                PortUsageToConnectorList(pid.Port.PortUsage, connectorList);
                                int s = 0;
                                try { s = Convert.ToInt32(pid.Size); }
                                catch { }
                                finally { size += s; }
                            }
                        }
                        // Adds one IOn entry per started block of 8; size 20 gives i = 0, 8 and
                        // 16, so IO1, IO2 and IO3.
                        for (int i = 0, n = 1; i < size; i+= 8, n++)
                        {
                            // Use IOn
                            connectorList.Add("IO" + n.ToString());
                        }
                    }
                }
                // Joins the entries with ", ". A missing or unlisted device, an unhandled type or
                // no usage gives an empty string, not null.
                string s1 = "";
                foreach (string s2 in connectorList)
                {
                    if (s1 != "") s1 += ", ";
                    s1 += s2;
                }
                return s1;
            }
        }

        /// <summary>
        /// Adds a connector for each set usage flag and skips duplicates, so repeated calls from
        /// several matching interface devices list each connector once. Both TCP/IP flags map to a
        /// single "Ethernet" entry, and a null usage adds nothing.
        /// </summary>
        private void PortUsageToConnectorList(PortUsage pu, List<String> connectorList)
        {
            if (pu != null)
            {
                if (pu.UseComm)
                {
                    if (!connectorList.Contains(_portDevice.PrimaryCOMPort))
                        connectorList.Add(_portDevice.PrimaryCOMPort);
                }
                if (pu.UseSecondaryComm)
                {
                    if (!connectorList.Contains(_portDevice.SecondaryCOMPort))
                        connectorList.Add(_portDevice.SecondaryCOMPort);
                }
                if (pu.UseTCPIP || pu.UseSecondaryTCPIP)
                {
                    if (!connectorList.Contains("Ethernet"))
                        connectorList.Add("Ethernet");
                }
            }
        }

        public override string DefaultEvaluation { 
            get { return Name; } 
        }
 }
}
