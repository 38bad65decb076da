/*
 * Keeps a shared, sortable binding list of TSI systems, with static lookups by name or interface
 * ID and a count of active systems. It also tracks one TSI's upload progress for a busy panel.
 * Every static member reads tsiSystemList directly and none checks it for null, so the list must
 * be assigned before any of them runs. GetTSISystemFromID turns each system's InterfaceNumber into
 * an index into TSCTables.InterfaceIDList and compares that entry with the ID's first character.
 * TSIUploadEntry holds a system, its current ProgressState and a percentage, and turns the state
 * into display text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Net.Sockets;
using System.Threading;

namespace TallyConsoleApplication
{
    // The list of TSI systems in the data model.
    public class TSISystemList
    {
        /// <summary>
        /// Shared by all members of this class; it holds whatever list the rest of the program
        /// assigns to it.
        /// </summary>
        public static SortableBindingList<TSISystem> tsiSystemList;

        // Get the instrance of tsiSystem that has the specified name, or return null
        public static TSISystem GetTSISystem(String tsiName)
        {
            for (int i = 0; i < tsiSystemList.Count; i++)
            {
                // Linear scan using exact, case-sensitive string equality; the first match wins,
                // so later systems with the same name are never returned.
                if (tsiSystemList[i].Name == tsiName) return tsiSystemList[i];
            }
            return null;
        }

        // Search all systems for a matching interface id
        public static TSISystem GetTSISystemFromID(String interfaceID)
        {
            // A null or empty ID returns null at once, which also keeps interfaceID[0] from being
            // read on an empty string.
            if (!(String.IsNullOrEmpty(interfaceID)))
            {
                for (int i = 0; i < tsiSystemList.Count; i++)
                {
                    // InterfaceNumber is treated as one-based, so a number of 3 selects index 2 of
                    // the interface ID table.
                    int ifnIx = Convert.ToInt32(tsiSystemList[i].InterfaceNumber) - 1;

                    // not expecting this to happen, but we are checking anyway
                    if ((ifnIx >= 0) && (ifnIx < TSCTables.InterfaceIDList.Length))
                    {
                        // Only the first character of interfaceID is compared, so "A" and "AB"
                        // find the same system.
                        if (TSCTables.InterfaceIDList[ifnIx] == interfaceID[0])
                            return tsiSystemList[i];
                    }
                }
            }

            return null;
        }

        // Works just like List<TSISystem> method of the same name
        public static Boolean Contains(TSISystem tsi)
        {
            return tsiSystemList.Contains(tsi);
        }

        // Return the number of active systems in the list
        public static int ActiveCount
        {
            get
            {
                // Recounted on every read by walking the whole list, so the value always reflects
                // the current Active flags.
                int count = 0;
                foreach (TSISystem tsi in tsiSystemList)
                {
                    if (tsi.Active) count++;
                }
                return count;
            }
        }
    }

    // Keep track of a TSI while its settings are being uploaded, and we show the "busy uploading" panel
    public class TSIUploadEntry
    {
        /// <summary>
        /// Stays null until a system is assigned; TSIName then returns null instead of throwing.
        /// </summary>
        private TSISystem _tsi = null;
        private ProgressState _state;
        private int _percent = 0;

        public String TSIName		{ get { if (_tsi != null) return _tsi.Name; else return null; } }
        public TSISystem TSISystem	{ get { return _tsi; } set { _tsi = value; } }
        public ProgressState ProgressState { get { return _state; } set { _state = value; } }
        public String ProgressStateString
        {
            get
            {
                switch (_state)
                {
                    case ProgressState.NONE: return "None";
                    case ProgressState.RESOURCE_DEVICE: return "Resource Devices";
                    case ProgressState.INTERCONNECT: return "Interconnects";
                    case ProgressState.RESOURCE_ITEM_NAME: return "Resource I/O Items";
                    case ProgressState.RESOURCE_OUTPUT_CONTROL: return "Output Controls";
                    case ProgressState.DISPLAY_UNIT: return "Display Units";
                    case ProgressState.GPIOUT: return "GPI Outputs";
                    case ProgressState.GPIINPUT: return "GPI Inputs";
                    case ProgressState.PARALLEL_4212: return "Parallel Interface Devices";
                    case ProgressState.TALLY_AREAS: return "Tally Areas";
                    case ProgressState.GLOBAL_VARS: return "Subroutines";
                    case ProgressState.STATIC_VARS: return "Static Variables";
                    case ProgressState.MONITOR_WALLS: return "Monitor Walls";
                    case ProgressState.RCP: return "Remote Control Panels";
                    case ProgressState.DISCONNECTED: return "Connection Lost";
                    case ProgressState.CONNECT_TSI: return "Connecting...";
                    case ProgressState.COMPLETED: return "Completed";
                    case ProgressState.CANCELLED: return "Cancelled";
                    case ProgressState.CONNECT_REGISTER_TIMEOUT: return "Timeout Registering Connection";
                    case ProgressState.CONNECT_TIMEOUT: return "Connect Timeout";
                    case ProgressState.LICENSE_TIMEOUT: return "License Check Timeout";
                    case ProgressState.BACKUP_CONNECT: return "Backup Connecting...";
                    case ProgressState.BACKUP_FAILED: return "Backup Failed";
                    case ProgressState.BACKUP_IN_PROGRESS: return "Backing Up...";
                    case ProgressState.GPIO_DEVICE_TYPES: return "GPI/O Device Types";
                    default:
                        // Any state without its own label falls back to "State=" followed by the
                        // enum member's name.
                        return "State=" + _state.ToString();
                };
            }
        }
        /// <summary>
        /// Stored exactly as given; nothing here limits it to 0 through 100.
        /// </summary>
        public int PercentCompleted { get { return _percent; } set { _percent = value; } }

    }
}
