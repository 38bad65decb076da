/*
 * A table entry that records an origin device IO through an IOSpec, and is keyed by a GUID created
 * at construction. The origin can be set whole as a specification string through OriginName. It
 * can also be set piece by piece through AvailableDeviceName and AvailableDeviceIO, whose setters
 * pass the values to the IOSpec and trace the result. Level renames on a device reach the spec
 * through UpdateLevelList.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    public class Interconnect : TableEntry, ITableEntry, ITempSortIndex
    {
        private Guid _uniqueID;
        private string _tempSortIndex;
        private IOSpec _originIOSpec = new IOSpec();
        /// <summary>
        /// A public field that CopyTo carries across.
        /// </summary>
        public Source referencedSource = null;
        private PrimaryKeyType _pkType = PrimaryKeyType.UNIQUE_ID;

        public Interconnect()
            : base()
        {
            _uniqueID = Guid.NewGuid();
            _originIOSpec = new IOSpec();
        }

        public IOSpec OriginIOSpec
        {
            get
            {
                return _originIOSpec;
            }
            set
            {
                _originIOSpec = value;
            }
        }
        /// <summary>
        /// The IOSpec is copied by reference, so the target and this entry share one spec object,
        /// and a later origin edit through either changes both. The GUID is carried over too, so
        /// the copy has the same UniqueID.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((Interconnect)e)._originIOSpec = _originIOSpec;
            ((Interconnect)e).referencedSource = referencedSource;
            ((Interconnect)e)._uniqueID = _uniqueID;
            ((Interconnect)e)._tempSortIndex = _tempSortIndex;
            ((Interconnect)e)._pkType = _pkType;
        }

        public override string UniqueID
        {
            get
            {
                return _uniqueID.ToString();
            }
        }

        /// <summary>
        /// Stays UNIQUE_ID, since CopyTo only copies it from another Interconnect.
        /// </summary>
        public PrimaryKeyType PrimaryKeyType
        {
            get
            {
                return _pkType;
            }
        }

        /// <summary>
        /// Reading gives device::io[level] when the device resolved, otherwise the text last set;
        /// writing reparses the whole spec.
        /// </summary>
        public string OriginName
        {
            get
            {
                return _originIOSpec.ToString();
            }
            set
            {
                _originIOSpec.SetIOSpec(value);
            }
        }

        public void UpdateLevelList(TopologyObject to)
        {
            _originIOSpec.UpdateLeveList(to);
        }

        /// <summary>
        /// Reads join the device name with the level using the " Level " separator; the name is
        /// empty once the device or its level is gone from Tables.
        /// </summary>
        public string AvailableDeviceName  // Restrict selection to available devices - empty if no available devices
        {
            get
            {
                string deviceName = _originIOSpec.ResourceDevice;
                string level = _originIOSpec.Level; 
                if (!string.IsNullOrEmpty(deviceName))
                {
                    if (!string.IsNullOrEmpty(level))
                        return deviceName + " Level " + level;
                    else
                        return deviceName;
                }

                return "";

            }

            set
            {

                // Example: R1 Level Video splits into device R1 and level Video, where the 7 skips
                // the separator's length. Text without the separator is taken as the device alone,
                // with an empty level. The current IO is kept, and a null value reparses the spec
                // from an empty string.
                if (value != null)
                {
                    int n = value.IndexOf(" Level ");
                    string deviceName = value;
                    string level = "";
                    if (n > 0)
                    {
                        deviceName = value.Substring(0, n);
                        level = value.Substring(n+7);
                    }
                    else
                    {
                        deviceName = value;
                    }
                    _originIOSpec.SetIOSpec(deviceName, _originIOSpec.IO, level);
                }
                else
                    _originIOSpec.SetIOSpec("");
                Trace.Write("Origin device set to " + _originIOSpec.ToString());
            }
        }

        /// <summary>
        /// Writing the IO keeps the device and level and revalidates through IOSpec.IO.
        /// </summary>
        public string AvailableDeviceIO
        {
            get
            {
                return _originIOSpec.IO;
            }

            set
            {
                _originIOSpec.IO = value;
            Trace.Write("Origin device set to " + this._originIOSpec.ToString());
            }
        }

        public string TempSortIndex
        {
            get
            {
                return _tempSortIndex;
            }
            set
            {
                _tempSortIndex = value;
            }
        }
        /// <summary>
        /// Appends origin device and IO lines, each ending in CRLF, to the base entry text.
        /// </summary>
        public override string EntryInfo
        {
            get
            {
                return string.Format("{0}\r\nOrigin Device: {1}\r\nOrigin IO: {2}\r\n", base.EntryInfo, AvailableDeviceName, AvailableDeviceIO);
            }
        }
    }
}
