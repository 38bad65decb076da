/*
 * Holds one topology table entry that ties a router or switcher port to a set of cross-point
 * levels, with one router resource device per level and a single switcher resource device. Setting
 * LevelNames, Name or LevelNodeNames rebuilds the router device list: devices whose level is gone
 * are removed, and a device is added for each listed level that lacks one. Bus and tally area
 * names are kept as strings and turn into Destination and TallyArea objects only when
 * AssignDefaultSwitcherBusFromNames is called. The string indexer picks a router device by level,
 * or the switcher device when the level is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static TallyConsoleApplication.ResourceDeviceTemplate;

namespace TallyConsoleApplication
{
    public class TopologyObject : TableEntry, ITableEntry, IPortDevice
    {

        private PortDevice _port;
        private string _maxInputs, _maxOutputs;

        protected CrossPointLevels _crossPointLevels;   // multi-cr

        /// <summary>
        /// Router resource devices, matched to levels by their Level string; the LevelNames and
        /// LevelNodeNames setters keep this list in line with the current levels.
        /// </summary>
        public List<ResourceDevice> _rtrResourceDevices;
        /// <summary>
        /// The constructor seeds this list with one device, and the indexer reads index 0 for a
        /// null or empty level, so that first entry must stay present.
        /// </summary>
        public List<ResourceDevice> _swrResourceDevices;

        /// <summary>
        /// These are filled from the bus name strings below by AssignDefaultSwitcherBusFromNames;
        /// until then they stay null.
        /// </summary>
        private Destination _defaultProgramBusDest, _defaultPresetBusDest, _defaultExternalBusDest;
        private TallyArea _outputBusTallyArea;
        private string _pgmBusName, _pstBusName, _extBusName, _outBusTallyAreaName;

        private Guid _uniqueID;
        private PrimaryKeyType _pkType = PrimaryKeyType.UNIQUE_ID;

        //~~~~~~//~~~~~~//~~~~~~//
        //CONSTRUCTOR(S)//
        public TopologyObject()
        {
            _crossPointLevels = new CrossPointLevels();     

            _rtrResourceDevices = new List<ResourceDevice>();
            _swrResourceDevices = new List<ResourceDevice>();

            // This is the device the indexer returns for an empty level; removing it would make
            // that lookup throw.
            _swrResourceDevices.Add(new ResourceDevice(this));

            // Limits are kept as strings and default to "256"; nothing here parses or checks them.
            _maxInputs = "256";
            _maxOutputs = "256";
            _port = new PortDevice();
            _uniqueID = Guid.NewGuid();
        }
        //~~~~~~//~~~~~~//~~~~~~//

        public override void CopyTo(TableEntry e)
        {
            // Fields are assigned, not cloned, so both Lists are shared: a device added to or
            // removed from the copy's list also changes this entry's list.
            base.CopyTo(e);

            ((TopologyObject)e)._port = _port;

            ((TopologyObject)e)._maxInputs = _maxInputs;
            ((TopologyObject)e)._maxOutputs = _maxOutputs;

            ((TopologyObject)e)._crossPointLevels = _crossPointLevels;

            ((TopologyObject)e)._rtrResourceDevices = _rtrResourceDevices;
            ((TopologyObject)e)._swrResourceDevices = _swrResourceDevices;

            ((TopologyObject)e)._defaultProgramBusDest = _defaultProgramBusDest;
            ((TopologyObject)e)._defaultPresetBusDest = _defaultPresetBusDest;
            ((TopologyObject)e)._defaultExternalBusDest = _defaultExternalBusDest;
            ((TopologyObject)e)._outputBusTallyArea = _outputBusTallyArea;

            ((TopologyObject)e)._pgmBusName = _pgmBusName;
            ((TopologyObject)e)._pstBusName = _pstBusName;
            ((TopologyObject)e)._extBusName = _extBusName;
            ((TopologyObject)e)._outBusTallyAreaName = _outBusTallyAreaName;

            ((TopologyObject)e)._uniqueID = _uniqueID;
            ((TopologyObject)e)._pkType = _pkType;
        }

        //overridden for IPrimaryKey I/F
        public override string UniqueID {
            get
            {
                if (_uniqueID == null) _uniqueID = Guid.NewGuid();
                // Guid.ToString gives the hyphenated 36-character form, which serves as the
                // entry's primary key text.
                return _uniqueID.ToString();
            }
        }

        //for IPrimaryKey I/F
        public PrimaryKeyType PrimaryKeyType {
            get
            {
                return _pkType;
            }
        }

        //~~~~~~//~~~~~~//~~~~~~//

        public PortDevice Port
        {
            get
            {
                return _port;
            }
            set
            {

            }
        }


        //another cross-level member
        public virtual string LevelNames {
            get
            {
                // The levels text is whatever CrossPointLevels.ToString produces, so the getter
                // and setter only round-trip if that format matches what Levels accepts.
                return _crossPointLevels.ToString();
            }
            set
            {
                // The levels are stored at once, but resource devices are only rebuilt when both
                // the value and Name are non-empty; the Name setter later replays this setter to
                // catch up.
                _crossPointLevels.Levels = value;

                //Modifies router resource devices according to the updated levels
                if (value != null && value != "")
                {
                    if (Name != null && Name != "")
                    {

                        List<string> levels = _crossPointLevels.GetLevels();
                        //remove items not in levels
                        for (int i = 0; i < _rtrResourceDevices.Count; i++)
                        {
                            // After RemoveAt the next device slides into index i, so i is stepped
                            // back to test it too. Example: devices A,B,C with levels [C]: A is
                            // removed, then B, and C stays.
                            if (!levels.Contains(_rtrResourceDevices[i].Level))
                            {
                                _rtrResourceDevices.RemoveAt(i);
                                i--;
                            }
                        }

                        //add items not already present (by level name)
                        foreach(string level in levels)
                        {
                            // Linear check per level, so duplicate level names in the list produce
                            // only one device. Example: levels V,A1 with devices [V] gives one new
                            // device for A1.
                            bool itemAlreadyAdded = false;
                            foreach (ResourceDevice rd in _rtrResourceDevices)
                            {
                                //test if rd device exists by level
                                if (level == rd.Level)
                                {
                                    itemAlreadyAdded = true;
                                    break;
                                }
                            }

                            if (!itemAlreadyAdded)
                            {
                                ResourceDevice rd = new ResourceDevice(this, level);
                                _rtrResourceDevices.Add(rd);
                                
                            }
                        }

                        // Trace.Write adds no newline, so consecutive counts run together in the
                        // trace output.
                        System.Diagnostics.Trace.Write("Resource device count for " + Name + ": " + _rtrResourceDevices.Count);

                    }
                    
                }
            }
            
        }

        public CrossPointLevels Levels
        {
            get
            {
                return _crossPointLevels;
            }
        }

        //indexer so that calls to entity like: xxx[index] can access switcher or router resource devices
        public ResourceDevice this[string level]
        {
            get
            {
                // A named level that matches no router device returns null rather than falling
                // back to the switcher device.
                if (level != null && level != "")
                {
                    for (int i = 0; i < _rtrResourceDevices.Count; i++)
                    {
                        if (_rtrResourceDevices[i].Level == level) return _rtrResourceDevices[i];
                    }
                    return null;
                }
                else return _swrResourceDevices[0];
            }
        }


        //overridden for tbl entry cross-plat association (as in Pg Panel):
        public override string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;

                // Feeding the current levels string back through the setter builds the devices
                // that were skipped while Name was empty, so levels may be assigned before or
                // after the name.
                string ln = LevelNames;       // forces verification of the point level count, updating resource devices if necessary
                LevelNames = ln;
            }

        }

        public string PortName
        {
            get
            {
                if (_port != null)
                {
                    // The port is looked up again by name and type on every read and replaces
                    // _port. If the lookup fails, _port becomes null, and from then on this
                    // returns "" and GetDeviceType returns NONE until PortName is set again.
                    _port = PortDeviceList.GetPortDevice(_port.Name, _port.GetPortDeviceType());     //retrieves port whether it is R or S
                    if (_port != null) return _port.Name;
                }

                return "";

            }
            set
            {
                //first pass of assignment by port name only at topology table creation
                _port = PortDeviceList.GetPortDevice(value, PortDeviceType.ROUTER);
                if (_port == null) _port = PortDeviceList.GetPortDevice(value, PortDeviceType.SWITCHER);
            }
        }


        //I/F requirement for timer polling
        public PortDeviceType GetDeviceType()
        {
            // With no port resolved, NONE is reported instead of throwing.
            if (_port != null) return _port.GetPortDeviceType();
            else return PortDeviceType.NONE;
        }


        //I/F requirement for timer polling
        public ResourceDeviceInfo GetResourceDeviceInfo()
        {
            // With no port, a fresh default ResourceDeviceInfo is returned.
            if (_port != null) return _port.GetResourceDeviceInfo();
            else return new ResourceDeviceInfo();
        }

        public string MaxDeviceInputs
        {
            get
            {
                return _maxInputs;
            }
            set
            {
                _maxInputs = value;
            }

        }

        public string MaxDeviceOutputs
        {
            get
            {
                return _maxOutputs;
            }
            set
            {
                _maxOutputs = value;
            }
        }

        public Destination DefaultProgramBusDestination
        {
            get
            {
                return _defaultProgramBusDest;
            }

            set
            {
                _defaultProgramBusDest = value;
            }
        }


        public Destination DefaultPresetBusDestination
        {
            get
            {
                return _defaultPresetBusDest;
            }
            set
            {
                _defaultPresetBusDest = value;
            }
        }


        public Destination DefaultExternalBusDestination
        {
            get
            {
                return _defaultExternalBusDest;
            }

            set
            {
                _defaultExternalBusDest = value;
            }
        }


        public TallyArea OutputBusTallyArea
        {
            get
            {
                return _outputBusTallyArea;
            }

            set
            {
                _outputBusTallyArea = value;
            }
        }

        public string ProgramBusName
        {
            get
            {
                return _pgmBusName;
            }
            set
            {
                _pgmBusName = value;
            }
        }

        public string PresetBusName
        {
            get
            {
                return _pstBusName;
            }
            set
            {
                _pstBusName = value;
            }
        }

        public string ExternalBusName
        {
            get
            {
                return _extBusName;
            }
            set
            {
                _extBusName = value;
            }
        }


        public string BusTallyAreaName
        {
            get
            {
                return _outBusTallyAreaName;
            }
            set
            {
                _outBusTallyAreaName = value;
            }
        }

        public void AssignDefaultSwitcherBusFromNames()
        {
            // Each destination is resolved only when its name is non-empty; an empty name leaves
            // the earlier destination in place instead of clearing it.
            if (!string.IsNullOrEmpty(ProgramBusName)) DefaultProgramBusDestination = Tables.GetDestinationEntry(ProgramBusName);
            if (!string.IsNullOrEmpty(PresetBusName)) DefaultPresetBusDestination = Tables.GetDestinationEntry(PresetBusName);
            if (!string.IsNullOrEmpty(ExternalBusName)) DefaultExternalBusDestination = Tables.GetDestinationEntry(ExternalBusName);
            if (!string.IsNullOrEmpty(BusTallyAreaName)) OutputBusTallyArea = Tables.GetMultiCRTallyArea(BusTallyAreaName);
        }
        //for ListView Selected update - may be overridden by other entities
        public override string EntryInfo
        {
            get
            {
                // The lines are joined with CRLF and follow the base text, which gives a
                // multi-line summary of the port, levels and the three bus names.
                return string.Format("{0}\r\nPort: {1}\r\nLevels: {2}\r\nProgram Bus: {3}\r\nPreset Bus: {4}\r\nExternal Bus: {5}\r\n",
                                                    base.EntryInfo, PortName, LevelNames, ProgramBusName, PresetBusName, ExternalBusName);
            }
        }


        public void InitLevelNodeNames()
        {
            // Builds the level node list that LevelNodeNames returns and that is later passed
            // back, renames included.
            _crossPointLevels.InitUniqueLevelList();
        }

        public List<LevelNode> LevelNodeNames
        {
            get
            {
                return _crossPointLevels.UniqueLevelList;
            }

            set
            {
                _crossPointLevels.UniqueLevelList = value;
                // The nodes are stored before the devices are updated, so devices are matched
                // against the list just assigned.
                UpdateResourceDevices(value);   //update the association node names
            }
        }


        //update from new level name list: equivalent to LevelNames property
        //takes level nodes, which may have been renamed or added/deleted
        private void UpdateResourceDevices(List<LevelNode> _levelPositionList)
        {
            // For a null list the stored nodes are already replaced, but the resource devices are
            // left as they were.
            if (_levelPositionList == null) return;

            //renamed levels keep their resource device, which takes the new level name;
            //devices matching no level are removed

            //delete (first pass)
            for (int i = _rtrResourceDevices.Count - 1; i >= 0; i--)
            {
                // The loop walks from the end, so removing index i never moves a device that has
                // not been checked yet.
                bool rdFlag = false;
                foreach (LevelNode levelNode in _levelPositionList)
                {
                    // A renamed node is matched on its old name and the device is relabelled with
                    // the new one. Example: OldName "A", Name "B" turns device "A" into device
                    // "B", keeping the same object.
                    string levelName = levelNode.IsRename ? levelNode.OldName : levelNode.Name;
                    if (_rtrResourceDevices[i].Level == levelName)
                    {
                        _rtrResourceDevices[i].Level = levelNode.Name;
                        rdFlag = true;
                        break;
                    }
                }

                //no association; remove
                if (!rdFlag)
                {
                    // Remove deletes the first matching entry in the list, which is the device at
                    // i unless the same device object also appears earlier.
                    _rtrResourceDevices.Remove(_rtrResourceDevices[i]);
                }
            }


            //add levels not yet present (renamed levels were handled above)
            foreach (LevelNode levelNode in _levelPositionList)
            {
                bool existFlag = false;
                // Renamed nodes are skipped here, so if a renamed node's old name had no device,
                // no device is created for its new name.
                if (levelNode.IsRename)
                {
                }
                else
                {
                    //find node name in topology resource devices
                    foreach (ResourceDevice rd in _rtrResourceDevices)
                    {
                        if (levelNode.Name == rd.Level)
                        {
                            existFlag = true;
                            break;
                        }
                    }

                    //if not exists, add to device array
                    if (!existFlag)
                    {
                        // New devices are made only for plain nodes whose name matches no existing
                        // device's Level.
                        ResourceDevice newRD = new ResourceDevice(this, levelNode.Name);
                        _rtrResourceDevices.Add(newRD);
                    }

                }
            }

            // This writes the same trace line as the LevelNames setter, so either update path logs
            // the final device count.
            System.Diagnostics.Trace.Write("Resource device count for " + Name + ": " + _rtrResourceDevices.Count);
        } 

    }

}
