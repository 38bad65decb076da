/*
 * Parses and holds an IPv4 address with an optional port, and tracks the validity of the address
 * and of the port separately. Both constructors and the two-argument SetAddress hand their input
 * to the single-string SetAddress. That method splits off the port at the last colon and checks it
 * against 0 to 65535. It then requires four numeric octets in 0 to 255, storing them for the Hex
 * form.
 */
using System;

namespace TallyConsoleApplication
{
    public class IPAddress : ICloneable
    {
        private string _ipaddress;
        private string _port;
        private int[] _octetValueArray;

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        public virtual IPAddress Clone()
        {
            int index = 0;
            IPAddress clone = (IPAddress)this.MemberwiseClone();
            // MemberwiseClone alone would leave both objects pointing at one array, so a fresh
            // array receives the four values.
            clone._octetValueArray = new int[4];
            foreach (int v in this._octetValueArray)
                clone._octetValueArray[index++] = v;
            return clone;
        }

        #endregion

        /// <summary>
        /// An empty instance reports both address and port invalid until SetAddress is called.
        /// </summary>
        public IPAddress()
        {
            _octetValueArray = new int[4];
            _validIPAddress = false;
            _validIPPort = false;
        }
        /// <summary>
        /// These initializers run before any constructor body; the string constructor overwrites
        /// them through SetAddress or its else branch.
        /// </summary>
        private bool _validIPAddress = true;
        private bool _validIPPort = true;
        /// <summary>
        /// A null or empty string leaves the address invalid but the port valid, and stores no
        /// address text, so ToString gives 0.0.0.0.
        /// </summary>
        public IPAddress(string ip)
        {
            _octetValueArray = new int[4];
            if (!string.IsNullOrEmpty(ip))
                SetAddress(ip);
            else
            {
                _validIPAddress = false;
                _validIPPort = true;
            }
        }
        /// <summary>
        /// An empty octet string is treated as 0.0.0.0.
        /// </summary>
        public void SetAddress(string ipOctets, string portValue)
        {
            if (string.IsNullOrEmpty(ipOctets))
                ipOctets = "0.0.0.0";


            if (!string.IsNullOrEmpty(portValue))
            {
                int n2 = ipOctets.IndexOf(':');
                if (n2 >= 0)
                    ipOctets = ipOctets.Substring(0, n2);
                SetAddress(ipOctets + ":" + portValue);
            }
            else
                SetAddress(ipOctets);
        }
        public void SetAddress(string ip)
        {

            _validIPAddress = true;
            _validIPPort = true;
            if (string.IsNullOrEmpty(ip))
            {
                _ipaddress = "0.0.0.0";
                _port = null;
                _validIPPort = false;
            }
            else
            {
                if (ip[0] == ':')
                    ip = "0.0.0.0" + ip;
                int n = ip.LastIndexOf(':');
                if (n >= 0)
                {
                    _ipaddress = ip.Substring(0, n);
                    _port = ip.Substring(n + 1);
                    // A trailing colon with nothing after it leaves the port text empty yet
                    // counted as valid, and HasPort then returns false.
                    if (!string.IsNullOrEmpty(_port))
                    {
                        if (Utils.IsNumeric(_port))
                        {
                            int n2 = Convert.ToInt32(_port);
                            if ((n2 < 0) || (n2 > 65535))
                                _validIPPort = false;
                        }
                        else
                            _validIPPort = false;
                    }
                }
                else
                {
                    _ipaddress = ip;
                    _port = null;
                    _validIPPort = true;
                }
            }
            string[] octets = _ipaddress.Split('.');
            if (octets.Length == 4)
            {
                try
                {
                    int k = 0;
                    foreach (string s in octets)
                    {
                        if (Utils.IsNumeric(s))
                        {
                            int m = Convert.ToInt32(s);
                            _octetValueArray[k++] = m;
                            // The value is stored before the range check, so an out-of-range octet
                            // still lands in the array, but Hex ignores it because the flag is
                            // cleared.
                            if ((m < 0) || (m > 255))
                                _validIPAddress = false;
                        }
                        else
                        {
                            _validIPAddress = false;
                            break;
                        }

                    }
                }
                catch
                {
                    _validIPAddress = false;
                }
            }
            else
                _validIPAddress = false;
        }

        public override string ToString()
        {
            string rv = _ipaddress;
            if (string.IsNullOrEmpty(rv))
                rv = "0.0.0.0";
            if (!string.IsNullOrEmpty(_port))
                rv = rv + ":" + _port;
            return rv;
        }
        public string GetOctetAddress()
        {
            return _ipaddress;
        }
        public bool IsValidAddress()
        {
            return _validIPAddress && _validIPPort;
        }
        public bool IsValidOctetAddress()
        {
            return _validIPAddress;
        }
        public bool IsValidPort()
        {
            return _validIPPort;
        }
        public bool HasPort()
        {
            return !string.IsNullOrEmpty(_port);
        }
        public string Hex
        {
            get
            {
                if (_validIPAddress)
                {
                    string f = "{0:X2}{1:X2}{2:X2}{3:X2}";
                    return string.Format(f, new object[] { _octetValueArray[0], _octetValueArray[1], _octetValueArray[2], _octetValueArray[3] });
                }
                else
                    return "00000000";
            }
        }
        public string PortValue
        {
            get
            {
                return _port;
            }
        }
        /// <summary>
        /// Example: port 8080 gives 1F90. Returns null when there is no port or the port is not
        /// numeric.
        /// </summary>
        public string PortValueHex
        {
            get
            {
                if (HasPort() && Utils.IsNumeric(PortValue))
                {
                    Int32 i = Convert.ToInt32(PortValue);
                    string f = "{0:X4}";
                    return (string.Format(f, i));
                }
                else
                    return null;
            }
        }
    }
}
