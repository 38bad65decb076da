/*
 * Holds the identity, per-interface indexes, port, type and protocol names of one device template.
 * The constructor leaves no port and type NONE, starts the GPIO and TCP indexes at -1 and leaves
 * the legacy and TSI indexes at the int default of 0. ProtocolName and RelatedProtocolNames share
 * one list: each name assigned through ProtocolName is appended to it, while the returned name
 * stays the first one set.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    #region Device Template Information Class
    public class DeviceTemplateInfo
    {
        private string _deviceID;
        private int _legacyDeviceIndex;
        private int _TSIDeviceIndex;
        private int _TCPDeviceIndex;
        private int _GPIODeviceIndex;
        private string _alias;
        private PortUsage _portUsage;
        private PortDeviceType _portDeviceType;

        //
        // Constructor
        //
        public DeviceTemplateInfo()
        {
            Port = null;
            Type = PortDeviceType.NONE;
            _GPIODeviceIndex = -1;
            _TCPDeviceIndex = -1;
            _relatedAliasList = new List<string>();
        }

        //Getter and Setter functions for this class

        public string ProtocolName
        {
            get
            {
                return _alias;
            }

            set
            {
                // The first non-empty value sticks as the name. For example, setting "A" and then
                // "B" leaves ProtocolName "A" and the list ["A", "B"]. Assigning the same value
                // twice adds it to the list twice.
                if (string.IsNullOrEmpty(_alias))
                {
                    _alias = value;
                }

                // The list is recreated here if RelatedProtocolNames was set to null, so adding a
                // name never hits a null list.
                if (_relatedAliasList == null)
                {
                    _relatedAliasList = new List<string>();
                }

                _relatedAliasList.Add(value);
            }
        }

        public List<String> RelatedProtocolNames
        {
            get
            {
                return _relatedAliasList;
            }

            // This replaces the whole list without changing ProtocolName, so the current name may
            // no longer appear in the new list.
            set
            {
                _relatedAliasList = value;
            }
        }

        public string DeviceID
        {
            get
            {
                return _deviceID;
            }
            set
            {
                _deviceID = value;
            }
        }

        public int LegacyDeviceIndex
        {
            get
            {
                return _legacyDeviceIndex;
            }
            set
            {
                _legacyDeviceIndex = value;
            }
        }

        public int TSIDeviceIndex
        {
            get
            {
                return _TSIDeviceIndex;
            }

            set
            {
                _TSIDeviceIndex = value;
            }
        }

        public int TCPDeviceIndex
        {
            get
            {
                return _TCPDeviceIndex;
            }

            set
            {
                _TCPDeviceIndex = value;
            }
        }

        public int GPIODeviceIndex
        {
            get
            {
                return _GPIODeviceIndex;
            }

            set
            {
                _GPIODeviceIndex = value;
            }
        }

        public PortUsage Port
        {
            get
            {
                return _portUsage;
            }
            set
            {
                _portUsage = value;
            }
        }

        public PortDeviceType Type
        {
            get
            {
                return _portDeviceType;
            }
            set
            {
                _portDeviceType = value;
            }
        }

        /// <summary>
        /// The getter returns the instance itself, and assigned values are ignored.
        /// </summary>
        public DeviceTemplateInfo Device
        {
            get
            {
                return this;
            }

            set
            {
            }
        }

        /// <summary>
        /// DeviceID is the display text, so a template with no DeviceID set returns null.
        /// </summary>
        public override string ToString()
        {
            return DeviceID;
        }

        private List<string> _relatedAliasList;
    }
    #endregion 
}
