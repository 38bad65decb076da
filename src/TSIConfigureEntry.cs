/*
 * Holds one configuration record as plain strings (name, interface number, IP address, subnet
 * mask, gateway, network name, MAC address), plus a list of NetInfoType entries and a liveness
 * flag; each property except the list is a get/set over a private field with no validation.
 */
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    public class TSIConfigureEntry
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _interfaceNumber;

        public string InterfaceNumber
        {
            get { return _interfaceNumber; }
            set { _interfaceNumber = value; }
        }

        private string _ipAddress;
        public string IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }
        private string _subnetMask;
        private string _gateway;
        private string _networkName;

        public string NetworkName
        {
            get { return _networkName; }
            set { _networkName = value; }
        }
        private string _MACAddress;

        public string SubnetMask
        {
            get { return _subnetMask; }
            set { _subnetMask = value; }
        }

        public string Gateway
        {
            get { return _gateway; }
            set { _gateway = value; }
        }
        public string MACAddress
        {
            get { return _MACAddress; }
            set { _MACAddress = value; }
        }
        private List<NetInfoType> _networkedTSIs = new List<NetInfoType>();

        /// <summary>
        /// There is no setter, so the list created with the object is never replaced; callers add
        /// or remove entries on this same instance, and it starts empty rather than null.
        /// </summary>
        public List<NetInfoType> NetworkedTSIs
        {
            get { return _networkedTSIs; }
        }

        /// <summary>
        /// Starts false until a caller sets it.
        /// </summary>
        private bool _alive;
        public bool Alive
        {
            get { return _alive; }
            set { _alive = value; }
        }

    }
}
