/*
 * Holds the level names of a crosspoint device, and a parsed input/output specification that names
 * a switcher or router, an IO line and an optional level. CrossPointLevels keeps a plain name list
 * matched to a list of LevelNode objects when either list is assigned as a whole. IOSpec resolves
 * the device through Tables when set and looks it up again by name when read. It renders itself as
 * device::io[level], and UpdateLeveList follows level renames recorded in the device's LevelNode
 * names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallyConsoleApplication
{
    public class CrossPointLevels
    {
        private List<string> _levelList = null;
        private List<LevelNode> _uniqueLevelList = null;

        public CrossPointLevels()
        {
            _levelList = new List<string>();
            _uniqueLevelList = new List<LevelNode>();
        }

        public List<string> GetLevels()
        {
            return _levelList;
        }
        public int Count
        {
            get
            {
                return _levelList.Count;
            }
        }
        /// <summary>
        /// A null or empty name matches only a device with no levels, so a spec without a level
        /// fits a level-less device; a named level must appear in the list, compared
        /// case-sensitively.
        /// </summary>
        public bool HasLevel(string levelName)
        {
            if (String.IsNullOrEmpty(levelName))
            {
                if (_levelList.Count == 0)
                    return true;
            }
            else
                return _levelList.Contains(levelName);

            return false;
        }

        /// <summary>
        /// Ignores a name already present; only the name list is extended, not the LevelNode list.
        /// </summary>
        public void Add(string levelName)
        {
            if (!_levelList.Contains(levelName))
                _levelList.Add(levelName);
        }

        public string Levels
        {
            get
            {
                return ToString();
            }
            set
            {
                if ((value == null) || (value.Trim() == ""))
                    _levelList.Clear();
                else
                {

                    // Example: "Video, Audio1" becomes Video and Audio1 after trimming.
                    string[] levels = value.Split(',');
                    _levelList.Clear();
                    foreach (string level in levels)
                        _levelList.Add(level.Trim());
                    // The LevelNode list is rebuilt from the same trimmed names, one node per
                    // name.
                    _uniqueLevelList = new List<LevelNode>();
                    foreach (string level in _levelList)
                        _uniqueLevelList.Add(new LevelNode(level));
                }
            }
        }

        public override string ToString()
        {
            string rv = "";
            foreach (string s in _levelList)
            {
                if (rv != "")
                    rv += ",";
                rv += s;
            }
            return rv;
        }

        /// <summary>
        /// Extracts the text between the first '[' and a trailing ']'. Example: Router[Video] gives
        /// Video. A string that starts with '[', does not end in ']', or is under three characters
        /// gives an empty string.
        /// </summary>
        public static string GetLevelFromString(string s)
        {
            if ((s != null) && (s.Length > 2))
            {
                int n = s.IndexOf('[');
                if (((s[s.Length - 1] == ']')) && (n > 0))
                    return s.Substring(n + 1, s.Length - n - 2);
            }
            return string.Empty;
        }

        public List<LevelNode> UniqueLevelList
        {
            get
            {
                return _uniqueLevelList;
            }
            set
            {
                // Assigning nodes rewrites the name list from their Name values; assigning null
                // leaves the name list as it was.
                _uniqueLevelList = value;
                if (_uniqueLevelList != null)
                {
                    _levelList = new List<string>();
                    foreach (LevelNode s in _uniqueLevelList)
                        _levelList.Add(s.Name);
                }
            }
        }

        /// <summary>
        /// Calls InitLevelNode on each node, and does nothing when the node list is null.
        /// </summary>
        public void InitUniqueLevelList()
        {
            if (_uniqueLevelList == null)
                return;
            foreach (LevelNode s in _uniqueLevelList)
            {
                s.InitLevelNode();
            }
        }
    }
    /// <summary>
    /// For parsing and the single-field setters, valid means the device resolved in Tables and the
    /// IO text is non-empty.
    /// </summary>
    public class IOSpec
    {
        protected string _io;
        protected string _level;
        protected bool _valid;
        protected string _originalString;
        protected TopologyObject _resourceDevice = null;

        public IOSpec()
        {
            _valid = false;
        }

        public IOSpec(string iospec)
        {
            _originalString = iospec;
            SetIOSpec(iospec);
        }

        public void SetIOSpec(string iospec)
        {
            // Keeps the raw string so ToString can return it when no device resolves.
            _originalString = iospec;
            _valid = Parse(iospec);
        }

        /// <summary>
        /// Builds the spec from parts with no source string; validity here depends only on the
        /// device lookup.
        /// </summary>
        public void SetIOSpec(string resourceDevice, string io, string level)
        {
            _originalString = "";
            _resourceDevice = Tables.GetSwitcherRouterEntry(resourceDevice);
            _io = io;
            _level = level;
            _valid = _resourceDevice != null;
        }
        /// <summary>
        /// Reads look the device up again by its stored name. They return an empty string if the
        /// device is no longer in Tables or no longer offers the stored level, so callers see
        /// removed devices and levels as unset.
        /// </summary>
        public string ResourceDevice
        {
            get
            {
                if (_resourceDevice != null)
                {
                    TopologyObject tp = Tables.GetSwitcherRouterEntry(_resourceDevice.Name);
                    if (tp != null)
                    {
                        if (!string.IsNullOrEmpty(_level))
                        {
                            if (tp.Levels.HasLevel(_level))
                                return tp.Name;
                        }
                        else 
                            return tp.Name;
                    }
                }
                return "";
            }

            set
            {
                _resourceDevice = Tables.GetSwitcherRouterEntry(value);
                if ((_resourceDevice != null) && (!string.IsNullOrEmpty(_io)))
                    _valid = true;
                else
                    _valid = false;
            }
        }

        /// <summary>
        /// Setting Level or IO rechecks validity against the stored device reference, not a fresh
        /// lookup.
        /// </summary>
        public string Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
                if ((_resourceDevice != null) && (!string.IsNullOrEmpty(_io)))
                    _valid = true;
                else
                    _valid = false;
            }
        }
        public string IO
        {
            get
            {
                return _io;
            }
            set
            {
                _io = value;
                if ((_resourceDevice != null) && (!string.IsNullOrEmpty(_io)))
                    _valid = true;
                else
                    _valid = false;
            }
        }

        private bool Parse(string iospec)
        {
            string deviceName = "";
            string levelName = "";
            string inputLine = "";
            // The utility splits the text into device, level and input line; the spec is valid
            // only if that succeeds, the device resolves and the input line is non-empty.
            if (Utils.ReadSwitcherRouterName(iospec, ref deviceName, ref levelName, ref inputLine))
            {
                _resourceDevice = Tables.GetSwitcherRouterEntry(deviceName);
                _io = inputLine;
                _level = levelName;
                if ((_resourceDevice != null) && (!string.IsNullOrEmpty(_io)))
                    return true;
            }
            return false;
        }

        public bool IsValidFormat()
        {
            return _valid;
        }
        /// <summary>
        /// Example: device R, IO 5 and level Video give R::5[Video]; without a level the brackets
        /// are left out.
        /// </summary>
        public override string ToString()
        {
            if (_resourceDevice != null)
            {
                string s = _resourceDevice.Name + "::" + _io;
                if (!string.IsNullOrEmpty(_level))
                    s += "[" + _level + "]";
                return s;
            }
            else
                return _originalString;
        }

        /// <summary>
        /// Returns early unless the given device has the stored device's name and lacks the stored
        /// level. It reads the stored device's Name, so the spec must already hold a device.
        /// </summary>
        public void UpdateLeveList(TopologyObject to)
        {
            if (to == null)
                return;
            if (to.Name == null)
                return;
            if (to.Name != _resourceDevice.Name)
                return;
            if (to.Levels.HasLevel(_level))
                return;
            // Any LevelNode whose OldName equals the stored level supplies its new Name.
            foreach (LevelNode n in to.LevelNodeNames)
            {
                if (_level == n.OldName)
                {
                    _level = n.Name;
                }
            }
        }
    }
}
