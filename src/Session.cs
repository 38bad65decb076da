/*
 * Keeps application-wide session state in static members: the current file name, modification and
 * upload flags, remote-session details, and lists of metadata and option entries with
 * add-or-replace helpers. The DADeviceName property does more than store a value. Assigning it
 * renames matching devices in the switcher/router table, refreshes the form's resource list and
 * records the name in metadata. AddParallelDeviceEntry inserts a parallel interface device through
 * the InsertTableMethod delegate. For some device types it also inserts a paired GPI output unit
 * or control panel, then rebuilds that list's address map.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TallyConsoleApplication
{
    public partial class Session
    {
        private frmTallySystem _mainForm;
        /// <summary>
        /// Section identifiers run from 1 to 25 without gaps, so TOTAL_SECTION_COUNT equals the
        /// highest identifier.
        /// </summary>
        private const int SECTION_METADATA = 1;
        private const int SECTION_OPTIONDATA = 2;
        private const int SECTION_TSI_SYSTEMS = 3;
        private const int SECTION_INTERFACE = 4;
        private const int SECTION_PORT = 5;
        private const int SECTION_STATUS_EXPRESSIONS = 6;
        private const int SECTION_GLOBAL_EXPRESSIONS = 7;
        private const int SECTION_OC_EXPRESSIONS = 8;
        private const int SECTION_RESOURCE_DEVICES = 9;
        private const int SECTION_SOURCES = 10;
        private const int SECTION_DESTINATION = 11;
        private const int SECTION_INTERCONNECTS = 12;
        private const int SECTION_MONITOR_WALL = 13;
        private const int SECTION_RCP_LAYOUTS = 14;
        private const int SECTION_TALLY_AREAS = 15;
        private const int SECTION_DISPLAY_UNITS = 16;
        private const int SECTION_MONITOR_WALL_LAYOUTS = 17;
        private const int SECTION_RCP_PANEL_LAYOUTS = 18;
        private const int SECTION_RCP_BUTTON_GROUPS = 19;
        private const int SECTION_INTERFACE_DEVICES = 20;
        private const int SECTION_CONTROL_PANELS = 21;
        private const int SECTION_GPI_OUTPUTS = 22;
        private const int SECTION_INPUT_DEFINITIONS = 23;
        private const int SECTION_DESCRIPTIONS = 24;
        private const int SECTION_POPULATING_TABLES = 25;
        private const int TOTAL_SECTION_COUNT = 25;

        /// <summary>
        /// AddParallelDeviceEntry calls InsertTableMethod directly, so a delegate must be assigned
        /// before that method runs, or the call throws NullReferenceException.
        /// </summary>
        private Session.TableOperation InsertTableMethod;
        private Session.TableOperationEx InsertTableMethodEx;

        public event Session.SessionEndEventHandler FinishedLoad;

        private System.Exception _exception;

        private static Hashtable _columnWidthTable;
        private static List<string[]> _hiddenSrcDynamicCol;
        private static List<string[]> _hiddenSigDynamicCol;

        /// <summary>
        /// RemoteSession is static, so constructing any Session clears the remote flag for the
        /// whole application.
        /// </summary>
        public Session(frmTallySystem mainForm)
        {
            _mainForm = mainForm;
            RemoteSession = false;
        }
        
        public static string Filename;
        private static bool _modified;
        public static string Version;
        public static bool ModifiedToday;
        public static bool UploadedToTSIToday;
        public static bool LastUploadSuccessful;

        /// <summary>
        /// Setting true also latches ModifiedToday; setting false leaves ModifiedToday set, and
        /// only Reset clears it.
        /// </summary>
        public static bool Modified
        {
            get { return _modified; }
            set 
            { 
                _modified = value;
                if (_modified) ModifiedToday = true;                    
            }
        }

        public static bool RemoteSession;
        public static string RemoteSessionTSIName = "";
        public static string RemoteSessionIP;
        public static string RemoteSessionPath;
        public static string RemoteSessionFile;

        public static void Reset()
        {
            ModifiedToday = false;
            UploadedToTSIToday = false;
            LastUploadSuccessful = false;
            Filename = "";
            // This runs the DADeviceName setter, which renames devices carrying the current DA
            // name back to "*_DA" and writes a DA_NAME metadata entry; the Clear below then
            // discards that entry, so metadata ends up empty.
            DADeviceName = "*_DA";
            tsiActiveEntryAfterMerge.Clear();

            metadataEntries.Clear();

            optionEntries.Clear();
            
            // The hidden-column lists are not created in this class and may still be null, hence
            // the guards.
            if (_hiddenSrcDynamicCol != null)
                _hiddenSrcDynamicCol.Clear();
            if (_hiddenSigDynamicCol != null)
                _hiddenSigDynamicCol.Clear();
        }

        /// <summary>
        /// FinishedLoad is null when nothing has subscribed, so the check avoids invoking a null
        /// delegate.
        /// </summary>
        protected virtual void OnFinishedLoad(SessionEventArgs e)
        {
            if (FinishedLoad != null)
            {
                FinishedLoad(this, e);
            }
            
        }

        /// <summary>
        /// List of session property names 
        /// </summary>
        /// <returns> string[] </returns>
        public static string [] GetSessionPropertyList()
        {
            return propertyNames;
        }

        /// <summary>
        /// Get session property name of the associated session property type
        /// </summary>
        /// <param name="sessionProperty">TallyConsoleApplication.Session.SessionPropertyType</param>
        /// <returns>string</returns>

        public static string GetPropertyName(SessionPropertyType sessionProperty)
        {
            // An out-of-range enum value falls back to the first name; for example, a value equal
            // to propertyNames.Length returns propertyNames[0].
            if ((int)sessionProperty >= 0 && (int)sessionProperty < propertyNames.Length)
                return propertyNames[(int)sessionProperty];
            
            return propertyNames[0];
        }

        public static string DADeviceName
        {
            get
            {
                // A null or empty backing field reports the default "*_DA", so callers never see
                // an empty DA name.
                if (!string.IsNullOrEmpty(_DADeviceName))
                    return _DADeviceName;

                return "*_DA";
            }
            set
            {
                // For setting DA name
                // Change all DA device names and DA Server port names on tables
                string oldName = DADeviceName;
                string newName = value;
                if (string.IsNullOrEmpty(value))
                    newName = "*_DA";
                // Only entries whose name equals the old DA name are renamed; a device's port is
                // renamed only if its name also matches.
                foreach (TopologyObject entry in Tables.switcherRouterDeviceList)
                {
                    if (entry != null && entry.Name == oldName)
                    {
                        if (entry.Port != null && entry.Port.Name == oldName)
                            entry.Port.Name = newName;
                        entry.Name = newName;
                    }
                }

                frmTallySystem.mainFormControl.UpdateAvailabilityResourceDeviceList();
                // The backing field changes only after the renaming loop, which relied on oldName
                // captured beforehand.
                _DADeviceName = newName;

                // Metadata receives value as given rather than newName, so assigning an empty
                // string records it empty while the getter returns "*_DA".
                for (int i = 0; i < metadataEntries.Count; ++i)
                {
                    if (metadataEntries[i].FieldName == GetPropertyName(SessionPropertyType.DA_NAME))
                    {
                        metadataEntries[i].Value = value;
                        return;
                    }
                }
                metadataEntries.Add(new SessionMetadataEntry(GetPropertyName(SessionPropertyType.DA_NAME), value));
            }
        }

        /// <summary>
        /// There is no default table; the getter returns null until something assigns one.
        /// </summary>
        public static Hashtable ColumnsToResize
        {
            get { return _columnWidthTable; }
            set { _columnWidthTable = value; }
        }

        public static List<string[]> HiddenSourceDynamicColList
        {
            get { return _hiddenSrcDynamicCol; }
        }

        public static List<string[]> HiddenSignalsDynamicColList
        {
            get { return _hiddenSigDynamicCol; }
        }

        /// <summary>
        /// Returns the result of inserting the device into its own list; the result of any paired
        /// insertion is not returned.
        /// </summary>
        private TableOperationResult AddParallelDeviceEntry(string s, ParallelInterfaceDeviceType deviceType, ParallelInterfaceDevice t, bool readOnlyFlag)
        {
            TableOperationResult result = TableOperationResult.NONE;
            // Virtual GPI devices get no companion entry, only the device list insertion and the
            // address refresh.
            if (deviceType == ParallelInterfaceDeviceType.VIRTUAL_GPI)
            {
                result = InsertTableMethod(s, Tables.interfaceDeviceVGPIList, t);
                frmTallySystem.mainFormControl.parallelAddressMap.UpdateParallelInterfaceAddress(Tables.interfaceDeviceVGPIList, Tables.interfaceDeviceVGPIList.CurrentSortOrder);
            }
            else if (deviceType == ParallelInterfaceDeviceType.PARALLEL_4212)
            {
                // The paired GPIOutputUnit takes the same read-only flag and goes into gpiOutList;
                // its insertion result is discarded.
                result = InsertTableMethod(s, Tables.interfaceDevice4212List, t);
                GPIOutputUnit gpi = new GPIOutputUnit(t);
                gpi.ReadOnly = readOnlyFlag;
                InsertTableMethod(s, Tables.gpiOutList, gpi);
                frmTallySystem.mainFormControl.parallelAddressMap.UpdateParallelInterfaceAddress(Tables.interfaceDevice4212List, Tables.interfaceDevice4212List.CurrentSortOrder);
            }
            else if (deviceType == ParallelInterfaceDeviceType.PARALLEL_4211)
            {
                result = InsertTableMethod(s, Tables.interfaceDevice4211List, t);
                GPIOutputUnit gpi = new GPIOutputUnit(t);
                gpi.ReadOnly = readOnlyFlag;
                InsertTableMethod(s, Tables.gpiOutList, gpi);
                frmTallySystem.mainFormControl.parallelAddressMap.UpdateParallelInterfaceAddress(Tables.interfaceDevice4211List, Tables.interfaceDevice4211List.CurrentSortOrder);
            }
            else if (deviceType == ParallelInterfaceDeviceType.RCP)
            {
                result = InsertTableMethod(s, Tables.interfaceDeviceRCPList, t);
                // t must actually be an RCPDevice here, or the cast throws InvalidCastException
                // before the control panel is built.
                CPanel cp = new CPanel((RCPDevice)t);
                cp.ReadOnly = readOnlyFlag;
                InsertTableMethod(s, Tables.controlPanelList, cp);
                // Addresses are recomputed in the list's current sort order after each insertion.
                frmTallySystem.mainFormControl.parallelAddressMap.UpdateParallelInterfaceAddress(Tables.interfaceDeviceRCPList, Tables.interfaceDeviceRCPList.CurrentSortOrder);
            }
            // A device type not handled above inserts nothing and returns
            // TableOperationResult.NONE.
            return result;
        }

        /// <summary>
        /// Matching is by FieldName against the first equal entry; on a match only Value is copied
        /// into the existing object and the passed entry is not stored.
        /// </summary>
        public static void AddReplaceSessionMetadata(SessionMetadataEntry entry)
        {
            foreach (SessionMetadataEntry e in metadataEntries)
            {
                if (e.FieldName == entry.FieldName)
                {
                    e.Value = entry.Value;
                    return;
                }
            }
            metadataEntries.Add(entry);
        }

        /// <summary>
        /// Matching is by Key; on a match Value and Description are copied into the existing entry,
        /// otherwise the passed entry itself is appended.
        /// </summary>
        public static void AddReplaceOptionData(OptionParameterEntry entry)
        {
            foreach(OptionParameterEntry e in optionEntries)
            {
                if (e.Key == entry.Key)
                {
                    e.Value = entry.Value;
                    e.Description = entry.Description;
                    return;
                }
            }
            optionEntries.Add(entry);
        }
    }
}
