/*
 * Keeps one static binding list per configuration table and keeps each list in step with two hash
 * tables: one keyed by primary key, and one keyed by name that holds NameKey records.
 * GetAssociatedHashTable finds a list's pair of tables by comparing references. For top-level
 * lists the pair comes from the main form's uniqueIDPKTables and namePKTables; for nested lists it
 * comes from the owner of the list's first row. Add, Insert, Merge, Remove, RemoveAt and Clear use
 * that pair so that list rows and key entries change together. Merge tags names with an owner
 * string and records every name table it touches, so ResetAccessedNameHashTables must run once a
 * merge finishes. The remaining methods are linear searches of the lists by name, key or serial.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// This class contains hash tables that are used to aid in the task of handling 
    /// tables and primary keys in the main table lists.
    /// </summary>
    public class Tables
    {
        // This is the hash table that is used to track all tables that have been merged during a merge operation
        private static System.Collections.Hashtable accessedHashTable = new System.Collections.Hashtable();

        // The BindingLists only reference entries - editing via one reference effectively causes
        // the changes to be global - so any HashTable can be referenced since changes to objects
        // through any of the references act globally.
        public static FilterBindingList<TopologyObject> switcherRouterDeviceList;
        /// <summary>
        /// Each list here is matched by reference in TableDescription and GetAssociatedHashTable.
        /// The Filter lists are listed there twice: once as the bound list and once through
        /// GetUnfilteredList(). Either view of a Filter list therefore resolves to the same pair of
        /// key tables, while the Sortable and plain lists are listed once.
        /// </summary>
        public static SortableBindingList<Source> sourceList;
        public static FilterBindingList<Destination> destList;
        public static FilterBindingList<Interconnect> interconnectList;
        public static SortableBindingList<UMDDevice> umdDeviceList;
        public static SortableBindingList<InputDefinition> inputDefinitionList;
        public static SortableBindingList<RCPButtonGroup> RCPButtonGroupList;
        public static FilterBindingList<ControlExpression> outputControlExpList;
        public static FilterBindingList<UMDControlExpression> umdControlExpList;
        public static FilterBindingList<GPIOutputControlExpression> gpiControlExpList;
        public static FilterBindingList<LEDControlExpression> LEDControlExpList;
        public static SortableBindingList<Parallel4211Device> interfaceDevice4211List;
        public static SortableBindingList<Parallel4212Device> interfaceDevice4212List;
        public static SortableBindingList<RCPDevice> interfaceDeviceRCPList;
        public static SortableBindingList<VirtualGPIDevice> interfaceDeviceVGPIList;
        /// <summary>
        /// Besides its own tables, this list is searched by Remove and RemoveAt to reach the
        /// virtual GPI interface units through each unit's InterfaceUnit.
        /// </summary>
        public static BindingList<GPIOutputUnit> gpiOutList;
        public static BindingList<CPanel> controlPanelList;
        public static BindingList<TallyType> tallyTypeList;
        /// <summary>
        /// The multiple control room areas pair with the newTallyAreas key tables, while the list
        /// below pairs with legacyTallyAreas.
        /// </summary>
        public static SortableBindingList<TallyArea> multiCRTallyAreaList;
        public static SortableBindingList<TallyArea> legacyTallyAreaList;
        public static SortableBindingList<MonitorWall> monitorWallList;
        public static SortableBindingList<RCPLayout> RCPLayoutList;
        public static SortableBindingList<TallyMap> tallyMapList;
        /// <summary>
        /// Each ExtendedGlobalTable holds its own list of GlobalExpression rows. The global
        /// expression lookups and the Merge fallback for global expressions search those inner
        /// lists.
        /// </summary>
        public static SortableBindingList<ExtendedGlobalTable> extendedGlobalExpList;

        /// <summary>
        /// Pair returned by GetAssociatedHashTable. Both fields are null when the list is not
        /// recognized, and callers test only PrimaryKey to decide whether the lookup worked.
        /// </summary>
        public class KeyHTStruct
        {
            /// <summary>
            /// Maps a primary key string to the list entry object itself, so a lookup returns the
            /// same instance that the binding list shows.
            /// </summary>
            public System.Collections.Hashtable PrimaryKey;
            /// <summary>
            /// Maps a primary name to a NameKey record rather than directly to the entry.
            /// </summary>
            public System.Collections.Hashtable Name;
        }

        /// <summary>
        /// Value stored in every name table. OwnerID is set only by Merge; Add, Insert, Remove and
        /// the source re-linking in Merge build records with OwnerID left null.
        /// </summary>
        public class NameKey
        {
            public string Name;
            public string OwnerID;
            /// <summary>
            /// The list row that owns the name. Merge reads it when it overwrites an entry, to find
            /// the existing row by IndexOf.
            /// </summary>
            public Object Entry;
        }

        /////////////////HASH TABLE MANIPULATION
        /// <summary>  Resets the accessed name hash tables.  After a merge operation has completed,
        /// the remaining entries in the name hash table are still marked as being accessed and
        /// they must be unmarked for the next operation.
        /// </summary>
        public static void ResetAccessedNameHashTables()
        {
            // Merge stores each name table it touches as both key and value, so each key here is a
            // name table and each table is visited once however many entries were merged into it.
            System.Collections.IDictionaryEnumerator e = accessedHashTable.GetEnumerator();

            while (e.MoveNext())
            {
                System.Collections.Hashtable ht = (System.Collections.Hashtable)e.Key;

                System.Collections.IDictionaryEnumerator ne = ht.GetEnumerator();

                while (ne.MoveNext())
                {
                    // The as-cast skips any value that is not a NameKey instead of throwing.
                    NameKey ownerEnv = ne.Value as NameKey;

                    if (ownerEnv != null)
                    {
                        // Only the owner tag is cleared, and the name entry itself stays. After
                        // the reset, a later Merge under the same owner string finds OwnerID null,
                        // not equal to the owner, so the name is treated as a duplicate rather
                        // than as another row from the same source.
                        ownerEnv.OwnerID = null;
                    }
                }
            }

            // Emptying the registry means the next reset visits only name tables touched by merges
            // after this point.
            accessedHashTable.Clear();
        }


        /// <summary>
        /// One row of the GetAssociatedHashTable lookup: T is the list, P its primary-key table and
        /// M its name table.
        /// </summary>
        private class HT
        {
            public Object T;
            public System.Collections.Hashtable P;
            public System.Collections.Hashtable M;
        }

        /// <summary>
        /// Returns the label shown in the duplicate dialog for a list. Callers are Merge, Add and
        /// Insert, through SetDuplicateDescriptionText.
        /// </summary>
        public static string TableDescription(Object table)
        {
            // The array alternates list and label, so every odd index holds a string.
            // GetUnfilteredList is called on each Filter list while the array is built, so those
            // fields must be set before this method runs, or the call throws
            // NullReferenceException.
            Object[] TableArray = {switcherRouterDeviceList, "Switcher/Router", 
                      switcherRouterDeviceList.GetUnfilteredList(), "Switcher/Router", 
                      sourceList, "Source Definitions",
                      inputDefinitionList, "Input Definitions",
                      destList, "Destination Definitions",
                      destList.GetUnfilteredList(), "Destination Definitions",
                      interconnectList, "Interconnects",
                      interconnectList.GetUnfilteredList(), "Interconnects",
                      umdDeviceList, "UMD Devices",
                      outputControlExpList, "Output Control Expressions", 
                      outputControlExpList.GetUnfilteredList(), "Output Control Expressions", 
                      umdControlExpList, "UMD Control Expressions",
                      umdControlExpList.GetUnfilteredList(), "UMD Control Expressions",
                      gpiControlExpList, "GPI Control Expressions",
                      gpiControlExpList.GetUnfilteredList(), "GPI Control Expressions",
                      LEDControlExpList, "LED Control Expressions",
                      LEDControlExpList.GetUnfilteredList(), "LED Control Expressions",
                      interfaceDevice4211List, "4211 Interfaces",
                      interfaceDevice4212List, "TXI Interfaces",
                      interfaceDeviceRCPList, "RCP Interfaces",
                      interfaceDeviceVGPIList, "Virtual GPI Receivers",
                      gpiOutList, "GPI Output Units",
                      tallyTypeList, "Tally Types", 
                      legacyTallyAreaList, "Single Control Room",
                      multiCRTallyAreaList, "Multiple Control Rooms",
                      monitorWallList, "Monitor Wall Layouts",
                      RCPLayoutList, "RCP Layouts",
                      controlPanelList, "Control Panels",
                      TSISystemList.tsiSystemList, "TSI Systems",
                      PortDeviceList.umdPortDeviceList, "UMD Display Ports",
                      PortDeviceList.gpiPortDeviceList, "GPI Ports",
                      PortDeviceList.rtrPortDeviceList, "Router Ports",
                      PortDeviceList.swrPortDeviceList, "Switcher Ports",
                      PortDeviceList.allPortDeviceList, "All Ports",
                      RCPButtonGroupList, "RCP Button Groups",
                      tallyMapList, "Tally Maps",
                      extendedGlobalExpList, "Global Subroutines"};
            Object gexp = null;
            string gname = "<unknown>";

            // The loop steps by two over the list slots. For example, passing sourceList matches
            // at index 4 and returns the label at index 5, "Source Definitions".
            for (int idx = 0; idx < TableArray.Length; idx += 2)
            {
                // This is reference equality on object, so only the very list instance held in a
                // field matches; a copy with the same rows does not.
                if (table == TableArray[idx])
                {
                    gexp = TableArray[idx];
                    gname = (string)TableArray[idx + 1];
                    break;
                }
            }

            // Nested lists held inside other entries are not in any field, so their label is
            // chosen from the element type. Note that a TallyAreaEntry list is labelled "Tally
            // Types".
            if (gexp == null)
            {
                // Check for various tables where the type can be identified (probably do not want to copy
                // entire list above to avoid the possibility that it changes.
                if (table is BindingList<GlobalExpression>) return "Global Subroutines";
                else if (table is BindingList<TallyAreaEntry>) return "Tally Types";
                else if (table is BindingList<GPIOutput>) return "GPI Outputs";
                else if (table is BindingList<CPanelLED>) return "LED Outputs";
                else if (table is BindingList<TallyMapInput>) return "Tally Map Inputs";
            }

            // Returns "<unknown>" when no list matched and no element-type case applied.
            return gname;
        }

        /// <summary>
        /// Resolves a list object to the key and name tables that must change with it. Every
        /// mutating method here, except the nested-type branches of Remove and RemoveAt, depends on
        /// this lookup.
        /// </summary>
        public static KeyHTStruct GetAssociatedHashTable(Object table)
        {
            System.Collections.Hashtable pk = null;
            System.Collections.Hashtable nm = null;

            // Both table sets live on the main form, so the main form must be constructed before
            // any table operation runs.
            PrimaryKeyTables pkt = frmTallySystem.mainFormControl.uniqueIDPKTables;
            PrimaryKeyTables nmt = frmTallySystem.mainFormControl.namePKTables;

            // This array has the same layout as the one in TableDescription. A filtered list and
            // its unfiltered list share one P and one M, so rows added through either view are
            // keyed in the same tables. The array is rebuilt on each call, so it always reads the
            // current field values.
            HT[] TableArray ={new HT{T = switcherRouterDeviceList, P = pkt.switcherRouterDevices, M = nmt.switcherRouterDevices},
                              new HT{T = switcherRouterDeviceList.GetUnfilteredList(), P = pkt.switcherRouterDevices, M = nmt.switcherRouterDevices},
                              new HT{T = sourceList, P = pkt.sources, M = nmt.sources},
                              new HT{T = inputDefinitionList, P = pkt.inputDefinitions, M = nmt.inputDefinitions},
                              new HT{T = destList, P = pkt.destinations, M = nmt.destinations},
                              new HT{T = destList.GetUnfilteredList(), P = pkt.destinations, M = nmt.destinations},
                              new HT{T = interconnectList, P = pkt.interconnects, M = nmt.interconnects},
                              new HT{T = interconnectList.GetUnfilteredList(), P = pkt.interconnects, M = nmt.interconnects},
                              new HT{T = umdDeviceList, P = pkt.displayUnits, M = nmt.displayUnits},
                              new HT{T = outputControlExpList, P = pkt.outputControlExp, M = nmt.outputControlExp},
                              new HT{T = outputControlExpList.GetUnfilteredList(), P = pkt.outputControlExp, M = nmt.outputControlExp},
                              new HT{T = umdControlExpList, P = pkt.umdControlExp, M = nmt.umdControlExp},
                              new HT{T = umdControlExpList.GetUnfilteredList(), P = pkt.umdControlExp, M = nmt.umdControlExp},
                              new HT{T = gpiControlExpList, P = pkt.gpiControlExp, M = nmt.gpiControlExp},
                              new HT{T = gpiControlExpList.GetUnfilteredList(), P = pkt.gpiControlExp, M = nmt.gpiControlExp},
                              new HT{T = LEDControlExpList, P = pkt.LEDControlExp, M = nmt.LEDControlExp},
                              new HT{T = LEDControlExpList.GetUnfilteredList(), P = pkt.LEDControlExp, M = nmt.LEDControlExp},
                              new HT{T = interfaceDevice4211List, P = pkt.interfaceDevice4211, M = nmt.interfaceDevice4211},
                              new HT{T = interfaceDevice4212List, P = pkt.interfaceDevice4212, M = nmt.interfaceDevice4212},
                              new HT{T = interfaceDeviceRCPList, P = pkt.interfaceDeviceRCP, M = nmt.interfaceDeviceRCP},
                              new HT{T = interfaceDeviceVGPIList, P = pkt.interfaceDeviceVGPI, M = nmt.interfaceDeviceVGPI},
                              new HT{T = gpiOutList, P = pkt.gpiOutputs, M = nmt.gpiOutputs},
                              new HT{T = tallyTypeList, P = pkt.tallyTypes, M = nmt.tallyTypes},
                              new HT{T = legacyTallyAreaList, P = pkt.legacyTallyAreas, M = nmt.legacyTallyAreas},
                              new HT{T = multiCRTallyAreaList, P = pkt.newTallyAreas, M = nmt.newTallyAreas},
                              new HT{T = monitorWallList, P = pkt.monitorWalls, M = nmt.monitorWalls},
                              new HT{T = RCPLayoutList, P = pkt.RCPLayouts, M = nmt.RCPLayouts},
                              new HT{T = controlPanelList, P = pkt.controlPanels, M = nmt.controlPanels},
                              new HT{T = TSISystemList.tsiSystemList, P = pkt.tsiSystems, M = nmt.tsiSystems},
                              new HT{T = PortDeviceList.umdPortDeviceList, P = pkt.portDisplays, M = nmt.portDisplays},
                              new HT{T = PortDeviceList.gpiPortDeviceList, P = pkt.portGPIs, M = nmt.portGPIs},
                              new HT{T = PortDeviceList.rtrPortDeviceList, P = pkt.portRouters, M = nmt.portRouters},
                              new HT{T = PortDeviceList.swrPortDeviceList, P = pkt.portSwitchers, M = nmt.portSwitchers},
                              new HT{T = PortDeviceList.allPortDeviceList, P = pkt.portAll, M = nmt.portAll},
                              new HT{T = RCPButtonGroupList, P = pkt.RCPButtonGroups, M = nmt.RCPButtonGroups},
                              new HT{T = tallyMapList, P = pkt.tallyMaps, M = nmt.tallyMaps},
                              new HT{T = extendedGlobalExpList, P = pkt.extendedGlobalTables, M = nmt.extendedGlobalTables}};

            // Look through deterministic tables
            foreach (HT t in TableArray)
            {
                // The first matching row wins, and the search stops there.
                if (table == t.T)
                {
                    pk = t.P;
                    nm = t.M;
                    break;
                }
            }

            // No match yet - try special cases
            if (pk == null)
            {
                // Every GlobalExpression list, whichever ExtendedGlobalTable holds it, resolves to
                // the single globalControlExp pair. Names and keys of global expressions are
                // therefore shared across all global tables.
                if (table is BindingList<GlobalExpression>)
                {
                    pk = pkt.globalControlExp;
                    nm = nmt.globalControlExp;
                }
                else 
                {
                    // No entries are needed in the table above for BindingList<TallyAreaEntry>, BindingList<GPIOutput>, BindingList<CPanelLED>
                    // or BindingList<TallyMapInput>, since they are containers for tables in the bulk classes.  The controller
                    // must verify via the tables it contains.  If the table is empty, a cleanup would have either occurred when the last one was removed
                    // or else the table is not considered associated with the bulk table.
                    if (((System.Collections.IList)table).Count > 0)
                    {
                        // For these nested types, the owner is read from the first row. For
                        // example, a BindingList<GPIOutput> whose row 0 belongs to unit U returns
                        // U.pkGPIOutputHash and U.nameGPIOutputHash. An empty list, or a first row
                        // with no owner, leaves both tables null, which callers report as
                        // unrecognized.
                        if (table is BindingList<TallyAreaEntry>)
                        {
                            if (((TallyAreaEntry)((BindingList<TallyAreaEntry>)table)[0]).TallyArea != null)
                            {
                                // The TallyArea that owns the first entry holds the tally-type key
                                // tables for its whole entry list.
                                pk = ((TallyAreaEntry)((BindingList<TallyAreaEntry>)table)[0]).TallyArea.pkTallyTypesHash;
                                nm = ((TallyAreaEntry)((BindingList<TallyAreaEntry>)table)[0]).TallyArea.nameTallyTypesHash;
                            }
                        }
                        else if (table is BindingList<GPIOutput>)
                        {
                            if (((GPIOutput)((BindingList<GPIOutput>)table)[0]).GPIOutputUnit != null)
                            {
                                // The GPIOutputUnit keys its outputs in pkGPIOutputHash, which
                                // GetGPIOutput also reads when it resolves a "unit::bit" target.
                                pk = ((GPIOutput)((BindingList<GPIOutput>)table)[0]).GPIOutputUnit.pkGPIOutputHash;
                                nm = ((GPIOutput)((BindingList<GPIOutput>)table)[0]).GPIOutputUnit.nameGPIOutputHash;
                            }
                        }
                        else if (table is BindingList<CPanelLED>)
                        {
                            if (((CPanelLED)((BindingList<CPanelLED>)table)[0]).ControlPanel != null)
                            {
                                // The CPanel's LED tables are the same ones GetLEDOutput reads
                                // when it resolves a "panel::button" target.
                                pk = ((CPanelLED)((BindingList<CPanelLED>)table)[0]).ControlPanel.pkCPanelLEDHash;
                                nm = ((CPanelLED)((BindingList<CPanelLED>)table)[0]).ControlPanel.nameCPanelLEDHash;
                            }
                        }
                        else if (table is BindingList<TallyMapInput>)
                        {
                            if (((TallyMapInput)((BindingList<TallyMapInput>)table)[0]).TallyMap != null)
                            {
                                // The TallyMap owns the key tables for its inputs.
                                pk = ((TallyMapInput)((BindingList<TallyMapInput>)table)[0]).TallyMap.pkTallyMapHash;
                                nm = ((TallyMapInput)((BindingList<TallyMapInput>)table)[0]).TallyMap.nameTallyMapHash;
                            }
                        }
                    }
                }
            }

            // Both fields may be null, and callers check only PrimaryKey.
            return new KeyHTStruct { PrimaryKey = pk, Name = nm };
        }

        /// <summary>
        /// Empties a recognized list together with its key and name tables. It returns false,
        /// changing nothing, when the list is not recognized.
        /// </summary>
        public static Boolean Clear(Object table)
        {
            KeyHTStruct PKHash = GetAssociatedHashTable(table);

            if (PKHash.PrimaryKey == null)
            {
                Trace.Write("Cannot clear table.  Unrecognized object type " + table.GetType().ToString());
                return false;
            }

            else
            {
                // Do NOT use AllowUserToDeleteRows = false.  That will break the logic in MainForm
                // and the code to clear table entries will not get hit
                // Also this clears the entire list on purpose. If filter is to be used in the future
                // (currently its set to null) the caller function should policate based on filter set
                System.Collections.IList IList = (System.Collections.IList)table;
                // The list is cleared before the tables, so any handler reacting to the list
                // change still finds the old keys in the tables.
                IList.Clear();
                PKHash.PrimaryKey.Clear();
                PKHash.Name.Clear();
                Trace.Write("Cleared tables and PK hash for " + table.ToString());
                return true;
            }
        }

        /// <summary>
        /// Resolves the tables, then hands the work to the four-argument Add. It returns FAILED
        /// without touching the list when the tables cannot be found.
        /// </summary>
        public static TableOperationResult Add(Object table, Object entryToAdd)
        {
            KeyHTStruct PKHash = GetAssociatedHashTable(table);

            if (PKHash.PrimaryKey == null)
            {
                Trace.Write("Cannot add table.  Unrecognized object type " + table.GetType().ToString());
                return TableOperationResult.FAILED;
            }
            return Add(table, PKHash.PrimaryKey, PKHash.Name, entryToAdd);
        }

        /// <summary>
        /// Resolves the tables, then hands the work to the five-argument Merge, which detects
        /// duplicates by name and tags entries with the owner string. It returns FAILED for an
        /// unrecognized list.
        /// </summary>
        public static TableOperationResult Merge(string owner, Object table, Object entryToAdd)
        {
            KeyHTStruct PKHash = GetAssociatedHashTable(table);

            if (PKHash.PrimaryKey == null)
            {
                Trace.Write("Cannot merge to table.  Unrecognized object type " + table.GetType().ToString());
                return TableOperationResult.FAILED;
            }

            return Merge(owner, table, PKHash.PrimaryKey, PKHash.Name, entryToAdd);
        }

        /// <summary>
        /// Resolves the tables, then hands the work to the five-argument Insert. It returns false
        /// for an unrecognized list.
        /// </summary>
        public static bool Insert(int rowIndex, Object table, Object entryToAdd)
        {
            KeyHTStruct PKHash = GetAssociatedHashTable(table);

            if (PKHash.PrimaryKey == null)
            {
                Trace.Write("Cannot insert to table.  Unrecognized object type " + table.GetType().ToString());
                return false;
            }

            return Insert(rowIndex, table, PKHash.PrimaryKey, PKHash.Name, entryToAdd);
        }

        // Merge with handling duplicates
        public static TableOperationResult Merge(string owner, Object table, System.Collections.Hashtable pkHash, 
                                                    System.Collections.Hashtable _nameHash, Object entryToAdd)
        {
            // Unlike Add, this detects duplicates by primary name rather than by primary key, and
            // it records the owner of each name. Results: ADDED for a new, same-owner or
            // overwritten entry; IGNORED when skipped; CANCELLED when neither replace nor skip
            // applies; FAILED when the row to overwrite cannot be found.
            System.Collections.Hashtable pk = pkHash;

            // The entry must implement ITableEntry and the table must implement IList; otherwise
            // these casts throw InvalidCastException.
            ITableEntry tableEntry = (ITableEntry)entryToAdd;

            System.Collections.IList tableList = (System.Collections.IList)table;

            // CANCEL is the starting value, so in ASK_USER mode the outcome stays CANCELLED unless
            // a flag or the dialog sets another value.
            DuplicateDialogResultTypes appliedMode = DuplicateDialogResultTypes.CANCEL;

            // The name table is registered before any early return, so even a merge that later
            // fails has its owner tags cleared by ResetAccessedNameHashTables.
            accessedHashTable[_nameHash] = _nameHash;

            // Handle entries whose name already exists
            if (!string.IsNullOrEmpty(tableEntry.PrimaryName) && _nameHash.ContainsKey(tableEntry.PrimaryName))
            {
                // The name already exists, and the stored record tells whether this merge's owner
                // created it.
                NameKey ownerEnv = (NameKey)_nameHash[tableEntry.PrimaryName];

                // A matching owner means the same source added this name earlier in this merge.
                // The new entry is appended as a further row, and the name record moves to it. For
                // example, two interface rows named alike from one source both stay in the list,
                // and the name table refers to the second.
                if (ownerEnv.OwnerID == owner)
                {
                    // The currently added file "owns" this object
                    // which means that it was added earlier by the same file,
                    // this indicates that multiple parallel interfaces are being defined
                    tableList.Add(entryToAdd);

                    // Keyed by the new entry's own primary key. An older entry with the same key
                    // is displaced in the table but stays in the list.
                    pk[tableEntry.PrimaryKey] = entryToAdd;

                    NameKey ne = new NameKey { Name = tableEntry.PrimaryName, OwnerID = owner, Entry = entryToAdd };

                    _nameHash[tableEntry.PrimaryName] = ne;
                }
                else
                {
                    // Possible that this handling needs to work differently for Multiple Tally Mapping - 
                    // For example if the name stays the same but only the id changes between merges, do we prompt the user?
                    // How is a true duplicate entry is defined..need to do further analysis.
                    if (frmTallySystem.currentMergeMode == MergeType.ASK_USER)
                    {
                        // Note that this may be closed already when IgnoreDuplicates/ReplaceDuplicates is set - depends on implementation.
                        if (frmTallySystem.duplicateDialog.ApplyReplaceToAll)
                            appliedMode = DuplicateDialogResultTypes.REPLACE_ALL;
                        else if (frmTallySystem.duplicateDialog.ApplySkipToAll)
                            appliedMode = DuplicateDialogResultTypes.SKIP_ALL;

                        // The dialog is shown when no apply-to-all flag is set. It is also shown
                        // when ApplyToCurrentTable is set and this list differs from LastTable.
                        // For example, with replace-all and per-table scope chosen for sourceList,
                        // the first duplicate in destList shows the dialog again; later duplicates
                        // in destList reuse the choice silently while the flags stay set.
                        if ((appliedMode != DuplicateDialogResultTypes.REPLACE_ALL
                                && appliedMode != DuplicateDialogResultTypes.SKIP_ALL)
                            || (frmTallySystem.duplicateDialog.ApplyToCurrentTable
                                && table != frmTallySystem.duplicateDialog.LastTable))
                        {
                            // The resulting dialog can return IGNORE, REPLACE values based on buttons clicked 
                            // or can return CANCELLED if user clicks "Cancel merge"
                            frmTallySystem.duplicateDialog.SetDuplicateDescriptionText(TableDescription(table), tableEntry.PrimaryName);
                            // The dialog compares the existing entry, found through the name
                            // record, with the incoming one. Both must be TableEntry instances for
                            // these casts.
                            frmTallySystem.duplicateDialog.PopulateEntryInfo(((TableEntry)ownerEnv.Entry).EntryInfo,
                                ((TableEntry)entryToAdd).EntryInfo);
                            // LastTable is updated before the modal dialog opens, so the per-table
                            // check above compares against this list on the next duplicate.
                            frmTallySystem.duplicateDialog.LastTable = table;
                            DialogResult ret = frmTallySystem.duplicateDialog.ShowDialog();
                            // The user's choice is read from the dialog's DuplicateDialogResult
                            // property after the modal call returns.
                            appliedMode = frmTallySystem.duplicateDialog.DuplicateDialogResult;
                        }
                    }

                    // Replace when the mode is OVERWRITE, or when it is ASK_USER and the choice is
                    // ORIGINAL or REPLACE_ALL. Both of those values lead to replacement here.
                    if (frmTallySystem.currentMergeMode == MergeType.OVERWRITE ||
                        (frmTallySystem.currentMergeMode == MergeType.ASK_USER &&
                            (appliedMode == DuplicateDialogResultTypes.ORIGINAL
                                || appliedMode == DuplicateDialogResultTypes.REPLACE_ALL)))
                    {
                        // This is the same record already read into ownerEnv, and its Entry is the
                        // row that will be overwritten.
                        NameKey ne = (NameKey)_nameHash[tableEntry.PrimaryName];

                        Object tableEnt = ne.Entry;

                        // The old key is read before CopyTo runs, because after copying, the row
                        // carries the new values and its old key can no longer be read from it.
                        string oldKey = ((ITableEntry)tableEnt).PrimaryKey;

                        // The old entry has to be found in the current table and then copied with a CopyTo so that references are handled correctly.
                        // Otherwise, references to the object can become separated, which causes errors later.

                        int oldIdx = tableList.IndexOf(tableEnt);

                        // IndexOf compares against the given list, so a row hidden by a filter or
                        // held in another list gives -1.
                        if (oldIdx < 0)
                        {
                            string msg = @"Unable to replace item - item in originating table cannot be found (table is filtered?)";

                            // If I didnt find it in the ordinary table replacement list, maybe its a global expression in which case I need to replace
                            // it in a different list - this is the containing global table count in the global expression list..
                            if (table is BindingList<GlobalExpression>)
                            {
                                // The search covers every ExtendedGlobalTable's unfiltered
                                // expressions for one whose Name equals the incoming entry's
                                // PrimaryKey. On success, the container's list replaces tableList
                                // for the copy below.
                                ExtendedGlobalTable ge = GetGlobalExpressionTableContainingStyle(tableEntry.PrimaryKey);
                                if (ge == null)
                                {
                                    Trace.Write(msg);
                                    frmTallySystem.mainFormControl.ShowMessageBox(msg, @"Add Entry Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return TableOperationResult.FAILED;
                                }
                                // From here on, oldIdx and the CopyTo target refer to the
                                // container's list, not to the list passed in.
                                tableList = ge.globalExpressionTableEntries;
                                oldIdx = tableList.IndexOf(tableEnt);
                            }
                            else
                            {
                                Trace.Write(msg);
                                frmTallySystem.mainFormControl.ShowMessageBox(msg, @"Add Entry Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return TableOperationResult.FAILED;
                            }
                        }

                        // A source is linked to an interconnect, a destination and a resource
                        // item. The existing links must absorb the incoming linked objects, so
                        // that everything referring to the old links stays valid after the merge.
                        if (table == sourceList)
                        {
                            string newKey = ((Source)entryToAdd).PrimaryKey;

                            // Special case for sources - the references are not merely ended up unhandled - they have
                            // different primaries which will break in the CopyTo.  These sources do share names, which are
                            // generated names from an auto-generated case and they must match between the overwrite source.
                            // Part of the replacement process has to handle copying the comparable entries in referenced tables
                            // (such as destinations, interconnects, and resource items)

                            Source oldSource = (Source)tableEnt;

                            // An index stays -1 when the old source has no link of that kind or
                            // the link cannot be found. A -1 index skips the matching block below.
                            int refIntIdx = -1;
                            int refDestIdx = -1;
                            int refRIIdx = -1;

                            if (oldSource.referencedInterconnect != null)
                            {
                                // The index is taken from the view selected by
                                // Config.FilterDADevice. ilist1 and ilist2 below are chosen by the
                                // same flag, so the index refers to the same list it was read
                                // from.
                                if (!Config.FilterDADevice)
                                    refIntIdx = interconnectList.IndexOf(oldSource.referencedInterconnect);
                                else
                                    refIntIdx = interconnectList.GetUnfilteredList().IndexOf(oldSource.referencedInterconnect);
                            }

                            if (oldSource.referencedDestination != null)
                            {
                                if (!Config.FilterDADevice)
                                    refDestIdx = destList.IndexOf(oldSource.referencedDestination);
                                else
                                    refDestIdx = destList.GetUnfilteredList().IndexOf(oldSource.referencedDestination);
                            }

                            if (oldSource.referencedResourceItem != null)
                            {
                                // Slightly different handling for RIs..they go into a BindingList
                                // which needs different handling than the throughput lists.  RI list may go away in the future
                                TopologyObject to = GetSwitcherRouterEntry(Session.DADeviceName);
                                // The resource item is searched only in the input list of the
                                // device named Session.DADeviceName, at its unnamed level
                                // (to[null]). If that device is missing, refRIIdx stays -1.
                                if (to != null)
                                {
                                    BindingList<ResourceItemIO> table1 = to[null]._resourceItemInList;

                                    for (int k = 0; k < table1.Count; k++)
                                    {
                                        ResourceItemIO ri = table1[k];

                                        // This compares references, so only the exact object the
                                        // old source links to matches.
                                        if (ri == oldSource.referencedResourceItem)
                                        {
                                            refRIIdx = k;
                                            break;
                                        }
                                    }
                                }
                            }

                            DynamicTableGridView source = frmTallySystem.GetGridView(GridType.SOURCE);
                            DynamicTableGridView apt = frmTallySystem.GetGridView(GridType.SIGNALS);

                            // Grid rows are keyed by primary key, so they are removed under the
                            // old keys before the keys change below.
                            source.RemoveRowKey(oldKey);
                            // The signals grid row is keyed by the old interconnect's primary key,
                            // and only a source with a linked interconnect has one to remove.
                            if (oldSource.referencedInterconnect != null)
                                apt.RemoveRowKey(oldSource.referencedInterconnect.PrimaryKey);
                            System.Collections.IList ilist1;
                            System.Collections.IList ilist2;
                            System.Collections.IList ilist3;
                            // The same flag that chose the search view chooses the lists edited
                            // here, so each saved index refers to the list it came from.
                            if (!Config.FilterDADevice)
                            {
                                ilist1 = interconnectList;
                                ilist2 = destList;
                            }
                            else
                            {
                                ilist1 = interconnectList.GetUnfilteredList();
                                ilist2 = destList.GetUnfilteredList();
                            }

                            // The order matters. The incoming interconnect is first removed from
                            // the list, and then the index is read. The source is re-pointed at
                            // the existing object, its old key is dropped before the new values
                            // (the key among them) are copied into it, and the key tables are
                            // re-keyed to the new key. This step assumes the incoming
                            // interconnect sat after refIntIdx in the list, or was absent, so
                            // removing it does not shift the existing row.
                            if (refIntIdx >= 0)
                            {
                                // This is the interconnect that arrived with the incoming source.
                                // Its values survive, but the object itself is dropped from the
                                // list.
                                Interconnect intToRemove = ((Source)entryToAdd).referencedInterconnect;

                                ilist1.Remove(intToRemove);
                                ((Source)entryToAdd).referencedInterconnect = (Interconnect)ilist1[refIntIdx];

                                // Suppose the old key is "I1" and the incoming key is "I2". The I1
                                // entry is removed, CopyTo writes I2 into the existing row, and
                                // then I2 maps to that row. If both keys are equal, the later
                                // assignment restores the entry.
                                frmTallySystem.mainFormControl.uniqueIDPKTables.interconnects.Remove(oldSource.referencedInterconnect.PrimaryKey);
                                // And copy the new to the old 
                                intToRemove.CopyTo((Interconnect)ilist1[refIntIdx]);

                                // and swap keys..
                                // The key and name tables hold the surviving list entry, which
                                // the rest of the session references. The name entry is written
                                // with no owner.
                                frmTallySystem.mainFormControl.uniqueIDPKTables.interconnects[intToRemove.PrimaryKey] = ilist1[refIntIdx];
                                frmTallySystem.mainFormControl.namePKTables.interconnects[intToRemove.PrimaryName] = new Tables.NameKey
                                    { Name = intToRemove.PrimaryName, OwnerID = null, Entry = ilist1[refIntIdx] };
                            }

                            if (refDestIdx >= 0)
                            {
                                // Same steps as for the interconnect, applied to the destination
                                // list view and the destinations tables.
                                Destination destToRemove = ((Source)entryToAdd).referencedDestination;

                                ilist2.Remove(destToRemove);
                                ((Source)entryToAdd).referencedDestination = (Destination)ilist2[refDestIdx];

                                // The old destination's key is dropped before CopyTo overwrites
                                // the existing destination row with the incoming values.
                                frmTallySystem.mainFormControl.uniqueIDPKTables.destinations.Remove(oldSource.referencedDestination.PrimaryKey);
                                // And copy the new to the old 
                                destToRemove.CopyTo((Destination)ilist2[refDestIdx]);

                                // and swap keys..
                                frmTallySystem.mainFormControl.uniqueIDPKTables.destinations[destToRemove.PrimaryKey] = ilist2[refDestIdx];
                                frmTallySystem.mainFormControl.namePKTables.destinations[destToRemove.PrimaryName] = new Tables.NameKey
                                    { Name = destToRemove.PrimaryName, OwnerID = null, Entry = ilist2[refDestIdx] };
                            }

                            if (refRIIdx >= 0)
                            {
                                ResourceItemIO item = ((Source)entryToAdd).referencedResourceItem;

                                // The device is looked up again by the same name. refRIIdx is only
                                // non-negative when that lookup succeeded earlier, so the device
                                // is found here.
                                TopologyObject to = GetSwitcherRouterEntry(Session.DADeviceName);
                                ResourceItemIO oldRef = to[null]._resourceItemInList[refRIIdx];

                                // The unnamed-level input list is edited directly; its key tables
                                // are pkInputs and nameInputsHash on the same ResourceDevice.
                                ilist3 = to[null]._resourceItemInList;

                                ilist3.Remove(item);
                                ((Source)entryToAdd).referencedResourceItem = (ResourceItemIO)(ilist3[refRIIdx]);

                                // As with the other links: drop the old key, copy the values into
                                // the surviving item, then key it under the incoming key and name
                                // with no owner.
                                to[null].pkInputs.Remove(oldSource.referencedResourceItem.PrimaryKey);
                                // And copy the new to the old 
                                item.CopyTo((ResourceItemIO)(ilist3[refRIIdx]));

                                // and swap keys..
                                to[null].pkInputs[item.PrimaryKey] = ilist3[refRIIdx];
                                to[null].nameInputsHash[item.PrimaryName] = new Tables.NameKey
                                    { Name = item.PrimaryName, OwnerID = null, Entry = ilist3[refRIIdx] };

                            }

                            ((Source)entryToAdd).CopyTo((Source)tableList[oldIdx]);
                            // The source's name record needs no change: the match was made by
                            // name, and its Entry is this same row. Only the primary key moves
                            // from the old value to the new one.
                            pk.Remove(oldKey);
                            pk[newKey] = tableList[oldIdx];
                        }
                        else
                        {
                            ((ITableEntry)entryToAdd).CopyTo((TableEntry)tableList[oldIdx]);
                            // For every list other than sourceList, the entry's values are copied
                            // into the existing row, and only the primary key is re-pointed. The
                            // row object, and every reference to it, stays the same.
                            pk.Remove(oldKey);
                            pk[tableEntry.PrimaryKey] = tableList[oldIdx];
                        }

                        // Update the availability list so it shows newly added tally map entries as unavailable.  This is needed internally also for usage/ref counts
                        frmTallySystem.availableResourceDevices.UpdateAvailabilityList();
                        // Both availability lists are refreshed after any replacement so that
                        // usage counts take in the copied values.
                        frmTallySystem.availableTallyMapInputStyles.UpdateAvailabilityList();
                    }
                    else if (frmTallySystem.currentMergeMode == MergeType.LEAVE ||
                                (frmTallySystem.currentMergeMode == MergeType.ASK_USER &&
                                  (appliedMode == DuplicateDialogResultTypes.SKIP ||
                                    appliedMode == DuplicateDialogResultTypes.SKIP_ALL)))
                    {
                        // The incoming entry is dropped, and the list and tables are unchanged.
                        return TableOperationResult.IGNORED;
                    }
                    else
                    {
                        // This is reached in ASK_USER mode when the choice is neither replace nor
                        // skip, such as the default CANCEL, and for any merge mode other than the
                        // three named here.
                        return TableOperationResult.CANCELLED;
                    }
                }
            }
            else
            {
                // The name is new, or empty, so the entry is appended.
                tableList.Add(entryToAdd);

                // An entry with a null key or a null name is appended to the list but entered in
                // neither table, so lookups through the tables will not find it.
                if (tableEntry.PrimaryKey != null && tableEntry.PrimaryName != null)
                {
                    pk[tableEntry.PrimaryKey] = entryToAdd;

                    // The owner tag lets later entries of the same name from this owner take the
                    // append branch above instead of the duplicate handling.
                    NameKey ne = new NameKey { Name = tableEntry.PrimaryName, OwnerID = owner, Entry = entryToAdd };

                    _nameHash[tableEntry.PrimaryName] = ne;
                }
            }

            return TableOperationResult.ADDED;
        }

        /// <summary>
        /// Unlike Merge, duplicates here are found by primary key, no owner is recorded, and the
        /// name table is not registered for reset. It returns ADDED, IGNORED or CANCELLED.
        /// </summary>
        public static TableOperationResult Add(Object table, System.Collections.Hashtable pkHash,
                                                 System.Collections.Hashtable _nameHash, Object entryToAdd)
        {
            System.Collections.Hashtable pk = pkHash;

            ITableEntry tableEntry = (ITableEntry)entryToAdd;

            System.Collections.IList tableList = (System.Collections.IList)table;

            // CANCEL is the starting value, so in ASK_USER mode the result is CANCELLED unless a
            // flag or the dialog sets a replace or skip choice.
            DuplicateDialogResultTypes appliedMode = DuplicateDialogResultTypes.CANCEL;

            // Handle entries that already exist..does not handle if the name exists.. need to do that and add it to name hash table..
            if (!string.IsNullOrEmpty(tableEntry.PrimaryKey) && pk.ContainsKey(tableEntry.PrimaryKey))
            {
                // The dialog flags are consulted only in ASK_USER mode. OVERWRITE and LEAVE decide
                // without asking.
                if (frmTallySystem.currentMergeMode == MergeType.ASK_USER)
                {
                    // Note that this may be closed already when IgnoreDuplicates/ReplaceDuplicates is set - depends on implementation.
                    if (frmTallySystem.duplicateDialog.ApplyReplaceToAll)
                        appliedMode = DuplicateDialogResultTypes.REPLACE_ALL;
                    else if (frmTallySystem.duplicateDialog.ApplySkipToAll)
                        appliedMode = DuplicateDialogResultTypes.SKIP_ALL;

                    // This uses the same show-or-reuse rule as Merge: ask unless an apply-to-all
                    // choice is set and still in scope for this list.
                    if ((appliedMode != DuplicateDialogResultTypes.REPLACE_ALL
                            && appliedMode != DuplicateDialogResultTypes.SKIP_ALL)
                        || (frmTallySystem.duplicateDialog.ApplyToCurrentTable
                            && table != frmTallySystem.duplicateDialog.LastTable))
                    {
                        // The resulting dialog can return IGNORE, REPLACE values based on buttons clicked or can return CANCELLED if user clicks "Cancel merge"
                        frmTallySystem.duplicateDialog.SetDuplicateDescriptionText(TableDescription(table), tableEntry.PrimaryName);
                        // The existing entry is taken from the key table, because the duplicate
                        // was found by key.
                        frmTallySystem.duplicateDialog.PopulateEntryInfo(((TableEntry)pk[tableEntry.PrimaryKey]).EntryInfo,
                            ((TableEntry)entryToAdd).EntryInfo);
                        frmTallySystem.duplicateDialog.LastTable = table;
                        DialogResult ret = frmTallySystem.duplicateDialog.ShowDialog();
                        appliedMode = frmTallySystem.duplicateDialog.DuplicateDialogResult;
                    }
                }

                // Replace when the mode is OVERWRITE, or when it is ASK_USER and the choice is
                // ORIGINAL or REPLACE_ALL.
                if (frmTallySystem.currentMergeMode == MergeType.OVERWRITE ||
                    (frmTallySystem.currentMergeMode == MergeType.ASK_USER &&
                        (appliedMode == DuplicateDialogResultTypes.ORIGINAL
                            || appliedMode == DuplicateDialogResultTypes.REPLACE_ALL)))
                {
                    // The old entry has to be found in the current table and then copied with a CopyTo so that references are handled correctly.
                    // Otherwise, references to the object can become separated, which causes errors later.

                    int oldIdx = tableList.IndexOf(pk[tableEntry.PrimaryKey]);

                    // When the row is not in this list view, only a trace is written. Nothing
                    // changes, and the method still returns ADDED.
                    if (oldIdx < 0)
                    {
                        Trace.Write(@"Unable to replace item - item in bindTable cannot be found (row is filtered?)");
                    }
                    else
                    {
                        // As in Merge, the new values are copied into the existing row, which stays
                        // in the list and the tables, so that the old reference remains valid.
                        tableEntry.CopyTo((TableEntry)tableList[oldIdx]);
                        // The key is unchanged, because the match was made by key, so this
                        // re-stores the same row under it.
                        pk[tableEntry.PrimaryKey] = tableList[oldIdx];

                        // The name record is rebuilt with OwnerID left null, so any owner tag a
                        // merge set for this name is dropped.
                        NameKey ne = new NameKey { Name = tableEntry.PrimaryName, Entry = tableList[oldIdx] };

                        _nameHash[tableEntry.PrimaryName] = ne;
                    }
                }
                else if (frmTallySystem.currentMergeMode == MergeType.LEAVE ||
                            (frmTallySystem.currentMergeMode == MergeType.ASK_USER &&
                              (appliedMode == DuplicateDialogResultTypes.SKIP ||
                                appliedMode == DuplicateDialogResultTypes.SKIP_ALL)))
                {
                    return TableOperationResult.IGNORED;
                }
                else
                {
                    return TableOperationResult.CANCELLED;
                }
            }
            else
            {
                // The key is new or empty, so the entry goes to the end of the list.
                tableList.Add(entryToAdd);

                // Entries with a null key or a null name are listed but not keyed.
                if (tableEntry.PrimaryKey != null && tableEntry.PrimaryName != null)
                {
                    pk[tableEntry.PrimaryKey] = entryToAdd;

                    NameKey ne = new NameKey { Name = tableEntry.PrimaryName, Entry = entryToAdd };

                    _nameHash[tableEntry.PrimaryName] = ne;
                }
            }
            return TableOperationResult.ADDED;
        }

        /// <summary>
        /// Like Add, but ignores currentMergeMode and always decides duplicates through the dialog
        /// flags or the dialog. A new entry is placed at rowIndex. It returns true for added,
        /// replaced or skipped entries, and false when the choice is neither replace nor skip.
        /// </summary>
        public static Boolean Insert(int rowIndex, Object table, System.Collections.Hashtable pkHash,
                                        System.Collections.Hashtable _nameHash, Object entryToAdd)
        {
            System.Collections.Hashtable pk = pkHash;

            ITableEntry tableEntry = (ITableEntry)entryToAdd;

            System.Collections.IList tableList = (System.Collections.IList)table;

            DuplicateDialogResultTypes appliedMode = DuplicateDialogResultTypes.CANCEL;

            // Handle entries that already exist..does not handle if the name exists.. need to do that and add it to name hash table..
            if (!string.IsNullOrEmpty(tableEntry.PrimaryKey) && pk.ContainsKey(tableEntry.PrimaryKey))
            {
                if (frmTallySystem.duplicateDialog.ApplyReplaceToAll) // Note that this may be closed already when IgnoreDuplicates/ReplaceDuplicates is set - depends on implemetation.
                    appliedMode = DuplicateDialogResultTypes.REPLACE_ALL;
                else if (frmTallySystem.duplicateDialog.ApplySkipToAll)
                    appliedMode = DuplicateDialogResultTypes.SKIP_ALL;

                // This uses the same show-or-reuse rule as Merge and Add, but without the ASK_USER
                // check, so the dialog can appear whatever the merge mode.
                if ((appliedMode != DuplicateDialogResultTypes.REPLACE_ALL && appliedMode != DuplicateDialogResultTypes.SKIP_ALL) ||
                        (frmTallySystem.duplicateDialog.ApplyToCurrentTable && table != frmTallySystem.duplicateDialog.LastTable))
                {
                    // The resulting dialog can return IGNORE, REPLACE values based on buttons clicked or can return CANCELLED if user clicks "Cancel merge"
                    frmTallySystem.duplicateDialog.SetDuplicateDescriptionText(TableDescription(table), tableEntry.PrimaryName);
                    frmTallySystem.duplicateDialog.PopulateEntryInfo(((TableEntry)pk[tableEntry.PrimaryKey]).EntryInfo,
                        ((TableEntry)entryToAdd).EntryInfo);
                    frmTallySystem.duplicateDialog.LastTable = table;
                    DialogResult ret = frmTallySystem.duplicateDialog.ShowDialog();
                    appliedMode = frmTallySystem.duplicateDialog.DuplicateDialogResult;
                }

                // Only ORIGINAL and REPLACE_ALL replace the existing row.
                if (appliedMode == DuplicateDialogResultTypes.ORIGINAL || appliedMode == DuplicateDialogResultTypes.REPLACE_ALL)
                {
                    // The old entry has to be found in the current table and then copied with a CopyTo so that references are handled correctly.
                    // Otherwise, references to the object can become separated, which causes errors later.

                    int oldIdx = tableList.IndexOf(pk[tableEntry.PrimaryKey]);

                    // A row missing from this view is only traced, and the method returns true
                    // without changing anything.
                    if (oldIdx < 0)
                    {
                        Trace.Write(@"Unable to replace item - item in bindTable cannot be found (row is filtered?)");
                    }
                    else
                    {
                        tableEntry.CopyTo((TableEntry)tableList[oldIdx]); // copied into the old reference, as in Merge, so that the old reference remains valid
                        pk[tableEntry.PrimaryKey] = tableList[oldIdx];

                        NameKey ne = new NameKey { Name = tableEntry.PrimaryName, Entry = tableList[oldIdx] };

                        _nameHash[tableEntry.PrimaryName] = ne;
                    }
                }
                else if (appliedMode == DuplicateDialogResultTypes.SKIP || appliedMode == DuplicateDialogResultTypes.SKIP_ALL)
                {
                    // Skipping counts as success for the caller: the list is unchanged and the
                    // result is true.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // IList.Insert on a binding list throws ArgumentOutOfRangeException when rowIndex
                // is negative or greater than Count.
                tableList.Insert(rowIndex, entryToAdd);

                if (tableEntry.PrimaryKey != null && tableEntry.PrimaryName != null)
                {
                    pk[tableEntry.PrimaryKey] = entryToAdd;

                    NameKey ne = new NameKey { Name = tableEntry.PrimaryName, Entry = entryToAdd };

                    _nameHash[tableEntry.PrimaryName] = ne;

                    Trace.Write("Added PK hash, key = " + tableEntry.PrimaryKey + " for table " + table.ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// Removes one entry and its key and name records. Nested lists are resolved here before
        /// falling back to GetAssociatedHashTable. An empty list returns true at once.
        /// </summary>
        public static Boolean Remove(Object table, Object entryToRemove)
        {
            System.Collections.Hashtable pk = null;
            System.Collections.Hashtable nm = null;

            // Every owner below is read from row 0, so the list must have at least one row before
            // any table can be resolved.
            if (((System.Collections.IList)table).Count > 0)
            {
                if (table is BindingList<GPIOutput>)
                {
                    // The GPIOutputUnit will always be non-null in this case since there will exist an entry
                    GPIOutputUnit gpou = ((BindingList<GPIOutput>)table)[0].GPIOutputUnit;

                    // Unlike RemoveAt, this branch reads the unit's tables without a null check on
                    // the owner.
                    pk = gpou.pkGPIOutputHash;
                    nm = gpou.nameGPIOutputHash;
                }
                else if (table is BindingList<CPanelLED>)
                {
                    // The CPanel will always be non-null in this case since there will exist an entry
                    CPanel cp = ((BindingList<CPanelLED>)table)[0].ControlPanel;

                    pk = cp.pkCPanelLEDHash;
                    nm = cp.nameCPanelLEDHash;
                }
                else if (table is BindingList<ResourceItemIO>)
                {
                    // The Resource Device will always be non-null in this case since there will exist an entry
                    ResourceItemType rit = ((BindingList<ResourceItemIO>)table)[0].IOType;
                    ResourceDevice rd = ((BindingList<ResourceItemIO>)table)[0].ResourceDevice;

                    // The first row's IOType decides between the input and output tables for the
                    // whole list.
                    if (rit == ResourceItemType.INPUT)
                    {
                        pk = rd.pkInputs;
                        nm = rd.nameInputsHash;
                    }
                    else
                    {
                        pk = rd.pkOutputs;
                        nm = rd.nameOutputsHash;
                    }
                }
                else if (table is BindingList<GPIInputDefinition>)
                {
                    // This could be one of several interfaces - try each one in turn.
                    for (int p = 0; p < interfaceDevice4211List.Count; p++)
                    {
                        // GPI input definition lists are matched by reference against each
                        // interface's GPIInputDefTable. The search order is the 4211 list, then
                        // the 4212 list, then the RCP list, and finally virtual GPI units reached
                        // through gpiOutList.
                        if (interfaceDevice4211List[p].GPIInputDefTable == table)
                        {
                            pk = interfaceDevice4211List[p].GetGPIInputDefHash();
                            nm = interfaceDevice4211List[p].GetGPIInputDefNameHash();
                            break;
                        }
                    }

                    if (pk == null)
                    {
                        for (int q = 0; q < interfaceDevice4212List.Count; q++)
                        {
                            if (interfaceDevice4212List[q].GPIInputDefTable == table)
                            {
                                pk = interfaceDevice4212List[q].GetGPIInputDefHash();
                                nm = interfaceDevice4212List[q].GetGPIInputDefNameHash();
                                break;
                            }
                        }
                    }

                    if (pk == null)
                    {
                        for (int head = 0; head < interfaceDeviceRCPList.Count; head++)
                        {
                            if (interfaceDeviceRCPList[head].GPIInputDefTable == table)
                            {
                                pk = interfaceDeviceRCPList[head].GetGPIInputDefHash();
                                nm = interfaceDeviceRCPList[head].GetGPIInputDefNameHash();
                                break;
                            }
                        }
                    }

                    if (pk == null)
                    {
                        for (int head = 0; head < gpiOutList.Count; head++)
                        {
                            // Only interface units of type VIRTUAL_GPI are compared.
                            // interfaceDeviceVGPIList itself is not searched here.
                            if (gpiOutList[head].InterfaceUnit.DeviceType == ParallelInterfaceDeviceType.VIRTUAL_GPI && gpiOutList[head].InterfaceUnit.GPIInputDefTable == table)
                            {
                                pk = gpiOutList[head].InterfaceUnit.GetGPIInputDefHash();
                                nm = gpiOutList[head].InterfaceUnit.GetGPIInputDefNameHash();
                                break;
                            }
                        }
                    }

                    // No owner matched, so false is returned and the list is unchanged.
                    if (pk == null)
                    {
                        Trace.Write("Cannot remove table.  Unrecognized table");
                        return false;
                    }
                }
                else
                {
                    // Top-level lists, and nested types resolved there, use the shared lookup.
                    KeyHTStruct PKHash = GetAssociatedHashTable(table);

                    if (PKHash.PrimaryKey == null)
                    {
                        Trace.Write("Cannot remove table.  Unrecognized object type " + table.GetType().ToString());
                        return false;
                    }

                    pk = PKHash.PrimaryKey;
                    nm = PKHash.Name;
                }

                ITableEntry tableEntry = (ITableEntry)entryToRemove;

                // An entry with an empty key leaves both tables untouched, but it is still removed
                // from the list below.
                if (!string.IsNullOrEmpty(tableEntry.PrimaryKey))
                {
                    if (pk != null)
                    {
                        pk.Remove(tableEntry.PrimaryKey);

                        Trace.Write("Removed PK hash, key = " + tableEntry.PrimaryKey + " for table " + table.ToString());
                    }

                    if (nm != null)
                    {
                        // The name is removed first, then restored below if another row still
                        // carries it.
                        nm.Remove(tableEntry.PrimaryName);

                        // Does this name exist in list - this is to handle the
                        // case when its being removed from the underlying list
                        // and the list is shared, since its then possible for
                        // allocation navingation entries to not get hit
                        foreach (ITableEntry te in (System.Collections.IList)table)
                        {
                            // For example, if rows X and Y are both named "Cam 1" and X is
                            // removed, the name record is rewritten to point at Y, with no owner.
                            // Rows are compared by reference, so X itself is skipped while it is
                            // still in the list.
                            if (tableEntry != te && te.PrimaryName == tableEntry.PrimaryName)
                            {
                                nm[tableEntry.PrimaryName] = new NameKey { Name = te.PrimaryName, Entry = te };
                                break;
                            }
                        }
                    }
                }

                System.Collections.IList listTable = (System.Collections.IList)table;

                // The row is removed last, after the tables are settled. IList.Remove does nothing
                // when the entry is absent.
                listTable.Remove(entryToRemove);
            }

            return true;
        }

        /// <summary>
        /// Same table resolution as Remove, plus RCP macro lists. Here a null owner is tolerated:
        /// the tables are then left alone and only the row is removed. It returns false when idx is
        /// past the end.
        /// </summary>
        public static Boolean RemoveAt(Object table, int idx)
        {
            System.Collections.Hashtable pk = null;
            System.Collections.Hashtable nm = null;

            if (((System.Collections.IList)table).Count > 0)
            {
                if (table is BindingList<GPIOutput>)
                {
                    GPIOutputUnit gpou = ((BindingList<GPIOutput>)table)[0].GPIOutputUnit;

                    // A null unit leaves pk and nm null, so the removal below touches only the
                    // list.
                    if (gpou != null)
                    {
                        pk = gpou.pkGPIOutputHash;
                        nm = gpou.nameGPIOutputHash;
                    }
                }
                else if (table is BindingList<CPanelLED>)
                {
                    // The CPanel will always be non-null in this case since there will exist an entry
                    CPanel cp = ((BindingList<CPanelLED>)table)[0].ControlPanel;

                    if (cp != null)
                    {
                        pk = cp.pkCPanelLEDHash;
                        nm = cp.nameCPanelLEDHash;
                    }
                }
                else if (table is BindingList<ResourceItemIO>)
                {
                    // The Resource Device will always be non-null in this case since there will exist an entry
                    ResourceItemType rit = ((BindingList<ResourceItemIO>)table)[0].IOType;
                    ResourceDevice rd = ((BindingList<ResourceItemIO>)table)[0].ResourceDevice;

                    if (rd != null)
                    {
                        if (rit == ResourceItemType.INPUT)
                        {
                            pk = rd.pkInputs;
                            nm = rd.nameInputsHash;

                        }
                        else
                        {
                            pk = rd.pkOutputs;
                            nm = rd.nameOutputsHash;
                        }
                    }
                }
                else if (table is BindingList<GPIInputDefinition>)
                {
                    // This could be one of several interfaces - try each one in turn.
                    for (int p = 0; p < interfaceDevice4211List.Count; p++)
                    {
                        if (interfaceDevice4211List[p].GPIInputDefTable == table)
                        {
                            pk = interfaceDevice4211List[p].GetGPIInputDefHash();
                            nm = interfaceDevice4211List[p].GetGPIInputDefNameHash();
                            break;
                        }
                    }

                    if (pk == null)
                    {
                        for (int q = 0; q < interfaceDevice4212List.Count; q++)
                        {
                            if (interfaceDevice4212List[q].GPIInputDefTable == table)
                            {
                                pk = interfaceDevice4212List[q].GetGPIInputDefHash();
                                nm = interfaceDevice4212List[q].GetGPIInputDefNameHash();
                                break;
                            }
                        }
                    }

                    if (pk == null)
                    {
                        for (int head = 0; head < interfaceDeviceRCPList.Count; head++)
                        {
                            if (interfaceDeviceRCPList[head].GPIInputDefTable == table)
                            {
                                pk = interfaceDeviceRCPList[head].GetGPIInputDefHash();
                                nm = interfaceDeviceRCPList[head].GetGPIInputDefNameHash();
                                break;
                            }
                        }
                    }

                    if (pk == null)
                    {
                        for (int head = 0; head < gpiOutList.Count; head++)
                        {
                            if (gpiOutList[head].InterfaceUnit.DeviceType == ParallelInterfaceDeviceType.VIRTUAL_GPI && gpiOutList[head].InterfaceUnit.GPIInputDefTable == table)
                            {
                                pk = gpiOutList[head].InterfaceUnit.GetGPIInputDefHash();
                                nm = gpiOutList[head].InterfaceUnit.GetGPIInputDefNameHash();
                                break;
                            }
                        }
                    }

                    if (pk == null)
                    {
                        Trace.Write("Cannot remove table.  Unrecognized table");
                        return false;
                    }
                }
                else if (table is BindingList<RCPMacroDefinition>)
                {
                    if (pk == null)
                    {
                        // This could be one of several button groups - try each one in turn.
                        for (int p = 0; p < RCPButtonGroupList.Count; p++)
                        {
                            // Macro lists are matched by reference against each button group's
                            // assigned macro list, and that group's macro tables are used.
                            if (RCPButtonGroupList[p].GetAssignedMacroList() == table)
                            {
                                pk = RCPButtonGroupList[p].GetAssignedMacroHash();
                                nm = RCPButtonGroupList[p].GetAssignedMacroNameHash();
                                break;
                            }
                        }
                    }

                    if (pk == null)
                    {
                        Trace.Write("Cannot remove table.  Unrecognized table");
                        return false;
                    }
                }
                else
                {
                    KeyHTStruct PKHash = GetAssociatedHashTable(table);

                    if (PKHash.PrimaryKey == null)
                    {
                        Trace.Write("Cannot remove table.  Unrecognized object type " + table.GetType().ToString());
                        return false;
                    }

                    pk = PKHash.PrimaryKey;
                    nm = PKHash.Name;
                }

                System.Collections.IList listTable = (System.Collections.IList)table;

                // An index at or past Count returns false. A negative index reaches the indexer,
                // which throws ArgumentOutOfRangeException on a binding list.
                if (idx < listTable.Count)
                {
                    Object rte = listTable[idx];
                    ITableEntry tableEntry = (ITableEntry)rte;

                    if (!string.IsNullOrEmpty(tableEntry.PrimaryKey))
                    {
                        if (pk != null)
                        {
                            pk.Remove(tableEntry.PrimaryKey);

                            Trace.Write("Removed PK hash, key = " + tableEntry.PrimaryKey + " for table " + table.ToString());
                        }

                        if (nm != null)
                        {
                            // Unlike Remove, the name table is touched only when the entry has a
                            // non-empty name.
                            if (!string.IsNullOrEmpty(tableEntry.PrimaryName))
                            {
                                nm.Remove(tableEntry.PrimaryName);

                                // Does this name exist in list - this is to handle the 
                                // case when its being removed from the underlying
                                // list and the list is shared, since its then possible
                                // for all navigational entries to not get hit correctly
                                foreach (ITableEntry te in (System.Collections.IList)table)
                                {
                                    // If another row still carries the same name, the name record
                                    // is rewritten to point at that row.
                                    if (tableEntry != te && te.PrimaryName == tableEntry.PrimaryName)
                                    {
                                        nm[tableEntry.PrimaryName] = new NameKey { Name = te.PrimaryName, Entry = te };
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    ((System.Collections.IList)table).RemoveAt(idx);

                    return true;
                }

                return false;
            }

            // An empty list counts as success and nothing is done.
            return true;
        }

        /// <summary>
        /// Returns the first panel in list order whose Name matches, or null when none does.
        /// </summary>
        public static CPanel GetControlPanel(string cpanelName)
        {
            foreach (CPanel cp in controlPanelList)
            {
                if (cp.Name == cpanelName) return cp;
            }
            return null;
        }

        /// <summary>
        /// Matches on the panel's ControlPanel.PortName against the port device's Name, and returns
        /// the first hit.
        /// </summary>
        public static CPanel GetControlPanel(PortDevice pd)
        {
            foreach (CPanel cp in controlPanelList)
            {
                if (cp.ControlPanel.PortName == pd.Name) return cp;
            }
            return null;
        }

        /// <summary>
        /// This enumerates the bound Filter list, so expressions hidden by the current filter are
        /// not found. The Unfiltered variant below searches every row.
        /// </summary>
        public static StatusDeviceControlExpression GetGPIControlExpressionFromFilteredTable(string styleName)
        {
            foreach (StatusDeviceControlExpression ce in gpiControlExpList)
            {
                if (ce.Name == styleName) return ce;
            }
            return null;
        }

        public static StatusDeviceControlExpression GetUMDControlExpressionFromFilteredTable(string styleName)
        {
            foreach (StatusDeviceControlExpression ce in umdControlExpList)
            {
                if (ce.Name == styleName) return ce;
            }
            return null;
        }

        public static StatusDeviceControlExpression GetLEDControlExpressionFromFilteredTable(string styleName)
        {
            foreach (StatusDeviceControlExpression ce in LEDControlExpList)
            {
                if (ce.Name == styleName) return ce;
            }
            return null;
        }

        public static ControlExpression GetOutputControlExpressionFromUnfilteredTable(string styleName)
        {
            // Enumerates GetUnfilteredList(), so filtered-out output expressions are also found.
            foreach (ControlExpression ce in outputControlExpList.GetUnfilteredList())
            {
                if (ce.Name == styleName) return ce;
            }
            return null;
        }

        public static ControlExpression GetOutputControlExpressionFromFilteredTable(string styleName)
        {
            foreach (ControlExpression ce in outputControlExpList)
            {
                if (ce.Name == styleName) return ce;
            }
            return null;
        }

        /// <summary>
        /// Search order is UMD, GPI, LED, then output expressions, all in their bound (filtered)
        /// views. For example, a name present in both the GPI and LED lists returns the GPI
        /// expression.
        /// </summary>
        public static ControlExpression GetAnyControlExpressionsForTallyMapInputs(string styleName)
        {
            ControlExpression ce;
            ce = GetUMDControlExpressionFromFilteredTable(styleName);
            if (ce == null) ce = GetGPIControlExpressionFromFilteredTable(styleName);
            if (ce == null) ce = GetLEDControlExpressionFromFilteredTable(styleName);
            if (ce == null) ce = GetOutputControlExpressionFromFilteredTable(styleName);
            return ce;
        }

        /// <summary>
        /// Each inner list is enumerated as bound, and the first expression with the name is
        /// returned.
        /// </summary>
        public static GlobalExpression GetGlobalExpressionFromFilteredTable(string styleName)
        {
            foreach (ExtendedGlobalTable et in extendedGlobalExpList)
            {
                foreach (GlobalExpression ge in et.globalExpressionTableEntries)
                {
                    if (ge.Name == styleName) return ge;
                }
            }

            return null;
        }

        // This is similar to GetGlobalExpressionFromFilteredTable, but has to return the original containing global expression
        // in the multi-dimensional structure
        public static ExtendedGlobalTable GetGlobalExpressionTableContainingStyle(string styleName)
        {
            // Searches each inner list's unfiltered view and returns the containing table rather
            // than the expression. Merge uses it to find the list to overwrite in.
            foreach (ExtendedGlobalTable et in extendedGlobalExpList)
            {
                foreach (GlobalExpression ge in et.globalExpressionTableEntries.GetUnfilteredList())
                {
                    if (ge.Name == styleName) return et;
                }
            }

            return null;
        }

        /// <summary>
        /// Found by key in the extendedGlobalTables key table rather than by scanning the list.
        /// </summary>
        public static ExtendedGlobalTable GetExtendedGlobalTable(string tableName)
        {
            if (frmTallySystem.mainFormControl.uniqueIDPKTables.extendedGlobalTables.ContainsKey(tableName))
                return (ExtendedGlobalTable)frmTallySystem.mainFormControl.uniqueIDPKTables.extendedGlobalTables[tableName];

            return null;
        }

        public static MonitorWall GetMonitorWall(string wallName)
        {
            foreach (MonitorWall wall in monitorWallList)
            {
                if (wall.Name == wallName) return wall;
            }
            return null;
        }

        public static RCPLayout GetRCPLayout(string layoutName)
        {
            foreach (RCPLayout lay in RCPLayoutList)
            {
                if (lay.Name == layoutName) return lay;
            }
            return null;
        }

        public static TallyArea GetMultiCRTallyArea(string tallyAreaName)
        {
            foreach (TallyArea ta in multiCRTallyAreaList)
            {
                if (ta.Name == tallyAreaName) return ta;
            }
            return null;
        }

        public static TallyArea GetLegacyTallyArea(string tallyAreaName)
        {
            foreach (TallyArea ta in legacyTallyAreaList)
            {
                if (ta.Name == tallyAreaName) return ta;
            }
            return null;
        }

        /// <summary>
        /// Returns the tally type with this Name, or null. GetTallyTypeIndex gives its position
        /// instead.
        /// </summary>
        public static TallyType GetTallyType(string tallyTypeName)
        {
            for (int i = 0; i < tallyTypeList.Count; i++)
            {
                if (tallyTypeList[i].Name == tallyTypeName)
                {
                    return tallyTypeList[i];
                }
            }
            return null;

        }

        /// <summary>
        /// Returns the position in tallyTypeList, or -1 when no type has the name.
        /// </summary>
        public static int GetTallyTypeIndex(string tallyTypeName)
        {
            for (int i = 0; i < tallyTypeList.Count; i++)
            {
                if (tallyTypeList[i].Name == tallyTypeName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static UMDDevice GetUMDDevice(string umdDeviceName)
        {
            foreach (UMDDevice umd in umdDeviceList)
            {
                if (umd.Name == umdDeviceName) return umd;
            }
            return null;
        }

        /// <summary>
        /// A device matches only when the name, the formatted TSI serial and the section all agree.
        /// </summary>
        public static UMDDevice GetUMDDevice(string displayName, string formattedSerialID, int section)
        {
            foreach (UMDDevice umd in umdDeviceList)
            {
                if (umd.Name == displayName && umd.SerialNumberOnTSI == formattedSerialID && umd.Section == section) return umd;
            }
            return null;
        }

        public static UMDDevice GetUMDDevice(PortDevice portDevice, string formattedSerialID, int section)
        {
            foreach (UMDDevice umd in umdDeviceList)
            {
                if (umd.Port == portDevice && umd.SerialNumberOnTSI == formattedSerialID && umd.Section == section) return umd;
            }
            return null;
        }

        /// <summary>
        /// Compares SerialID, the unformatted serial, instead of SerialNumberOnTSI, together with
        /// the port and the section.
        /// </summary>
        public static UMDDevice GetUMDDeviceByUnformattedSerial(PortDevice portDevice, string unformattedSerialNumber, int section)
        {
            foreach (UMDDevice umd in umdDeviceList)
            {
                if (umd.Port == portDevice && umd.SerialID == unformattedSerialNumber && umd.Section == section) return umd;
            }
            return null;
        }

        private static StatusDeviceControlExpression GetUMDExpressionByDefaultType(ExpressionDefaultType defaultType)
        {
            // Get the rule if this entry was created by a system level rule
            foreach (StatusDeviceControlExpression ue in umdControlExpList)
            {
                // Each expression computes the type name for the requested default kind and
                // compares it with its own DefaultType string. The first expression that matches
                // is returned.
                string defTypeName = ue.GetDefaultTypeName(defaultType);
                if (ue.DefaultType == defTypeName)
                    return ue;
            }

            return null;
        }

        private static StatusDeviceControlExpression GetGPIExpressionByDefaultType(ExpressionDefaultType defaultType)
        {
            // Get the rule if this entry was created by a system level rule
            foreach (StatusDeviceControlExpression ge in gpiControlExpList)
            {
                string defTypeName = ge.GetDefaultTypeName(defaultType);
                if (ge.DefaultType == defTypeName)
                    return ge;
            }

            return null;
        }

        private static StatusDeviceControlExpression GetLEDExpressionByDefaultType(ExpressionDefaultType defaultType)
        {
            // Get the rule if this entry was created by a system level rule
            foreach (StatusDeviceControlExpression le in LEDControlExpList)
            {
                string defTypeName = le.GetDefaultTypeName(defaultType);
                if (le.DefaultType == defTypeName)
                    return le;
            }

            return null;
        }

        private static ControlExpression GetOutputControlExpressionByDefaultType(ExpressionDefaultType defaultType)
        {
            // Get the rule if this entry was created by a system level rule
            foreach (ControlExpression oe in outputControlExpList)
            {
                string defTypeName = oe.GetDefaultTypeName(defaultType);
                if (oe.DefaultType == defTypeName)
                    return oe;
            }

            return null;
        }

        /// <summary>
        /// Lets GetDefaultExpression share one mapping from drag-drop type to default kind across
        /// the four expression lists.
        /// </summary>
        private delegate ControlExpression GetExpressionByDefaultType(ExpressionDefaultType defaultType);

        /// <summary>
        /// Maps a drag-drop type to a default kind. Sources, input definitions and input IO specs
        /// take RESOURCE_INPUT; destinations, signals and output IO specs take RESOURCE_OUTPUT; GPI
        /// inputs, tally areas and tally map inputs take their own kinds. Any other type returns
        /// null without calling the handler.
        /// </summary>
        private static ControlExpression GetDefaultExpression(GetExpressionByDefaultType GetExpressionHandler, DragDropObjectType dragDropType)
        {
            ControlExpression defExp = null;

            // Get the default expression type for the current dropped type - Outputs only need to use outputControlExp
            if (dragDropType == DragDropObjectType.SOURCE ||
                dragDropType == DragDropObjectType.INPUT_DEVICE_DEFINITION ||
                dragDropType == DragDropObjectType.RESOURCE_IN_IOSPEC)
            {
                // Find the Resource Input Default Expression  - the type is fixed, so go for pre-defined enum instead of calc type
                defExp = GetExpressionHandler(ExpressionDefaultType.RESOURCE_INPUT);
            }
            else if (dragDropType == DragDropObjectType.DESTINATION ||
                     dragDropType == DragDropObjectType.SIGNAL ||
                     dragDropType == DragDropObjectType.RESOURCE_OUT_IOSPEC)
            {
                // Find the Resource Output Default Expression
                defExp = GetExpressionHandler(ExpressionDefaultType.RESOURCE_OUTPUT);
            }
            else if (dragDropType == DragDropObjectType.GPI_INPUTS)
            {
                // Find the GPI Input Default Expression
                defExp = GetExpressionHandler(ExpressionDefaultType.GPI_INPUT);
            }
            else if (dragDropType == DragDropObjectType.TALLY_AREA)
            {
                // Find the Tally Area Default Expression
                defExp = GetExpressionHandler(ExpressionDefaultType.TALLY_AREA);
            }
            else if (dragDropType == DragDropObjectType.TALLY_MAP_INPUTS)
            {
                // Find the Tally Map Default Expression
                defExp = GetExpressionHandler(ExpressionDefaultType.TALLY_MAP);
            }
            return defExp;
        }


        // Similar to the filtered tables, on the GetUMD.. and the others..
        // This also allows defaults for lists to not be filtered if the read in list is
        // to directly bind to entries
        public static ControlExpression GetDefaultOutputControlExpression(DragDropObjectType dragDropType)
        {
            GetExpressionByDefaultType handler = GetOutputControlExpressionByDefaultType;
            return GetDefaultExpression(handler, dragDropType);
        }

        public static StatusDeviceControlExpression GetDefaultLEDExpression(DragDropObjectType dragDropType)
        {
            // The handler returns StatusDeviceControlExpression, which the delegate's
            // ControlExpression return type accepts through method group covariance. The cast back
            // succeeds because these handlers return only that type or null.
            GetExpressionByDefaultType handler = GetLEDExpressionByDefaultType;
            return (StatusDeviceControlExpression)GetDefaultExpression(handler, dragDropType);
        }

        public static StatusDeviceControlExpression GetDefaultGPIExpression(DragDropObjectType dragDropType)
        {
            GetExpressionByDefaultType handler = GetGPIExpressionByDefaultType;
            return (StatusDeviceControlExpression)GetDefaultExpression(handler, dragDropType);
        }

        public static StatusDeviceControlExpression GetDefaultUMDExpression(DragDropObjectType dragDropType)
        {
            GetExpressionByDefaultType handler = GetUMDExpressionByDefaultType;
            return (StatusDeviceControlExpression)GetDefaultExpression(handler, dragDropType);
        }

        /// <summary>
        /// Returns the largest Section among devices with this SerialID. For example, sections 1, 2
        /// and 3 give 3. It returns 0 when no device matches.
        /// </summary>
        public static int GetMaxSectionsInUMDDevice(string umdSerial)
        {
            int maxSection = 0;

            foreach (UMDDevice umd in umdDeviceList)
            {
                if (umd.SerialID == umdSerial && umd.Section > maxSection)
                {
                    maxSection = umd.Section;
                }
            }
            return maxSection;
        }

        public static UMDDevice GetUMDDeviceByUniqueID(string umdDeviceName)
        {
            foreach (UMDDevice umd in umdDeviceList)
            {
                // Compares UniqueID, not Name, and returns the first match.
                if (umd.UniqueID == umdDeviceName) return umd;
            }
            return null;
        }

        public static TopologyObject GetSwitcherRouterEntry(string deviceName)
        {
            // Searches the unfiltered list, so devices hidden by the filter are found as well.
            foreach (TopologyObject swrd in switcherRouterDeviceList.GetUnfilteredList())
            {
                if (swrd.Name == deviceName) return swrd;
            }
            return null;
        }

        public static TopologyObject GetSwitcherRouterEntry(BindingList<ResourceItemIO> itemTable)
        {
            foreach (TopologyObject swrd in switcherRouterDeviceList.GetUnfilteredList())
            {
                // A device with no levels keeps its items under the null level; one with levels is
                // checked level by level, on both its input and output lists.
                if (swrd.Levels.Count == 0)
                {
                    if (swrd[null]._resourceItemInList == itemTable
                        || swrd[null]._resourceItemOutList == itemTable) return swrd;
                }
                else
                {
                    foreach (string lvl in swrd.Levels.GetLevels())
                    {
                        if (swrd[lvl]._resourceItemInList == itemTable
                            || swrd[lvl]._resourceItemOutList == itemTable) return swrd;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The ref outputs are set only when a match is found. On a null return they keep whatever
        /// values the caller passed in.
        /// </summary>
        public static TopologyObject GetSwitcherRouterEntry(BindingList<ResourceItemIO> itemTable, ref string levelName, ref IOTreeNodeType nodeType)
        {
            foreach (TopologyObject swrd in switcherRouterDeviceList.GetUnfilteredList())
            {
                // A device without levels keeps its items under the unnamed level; one with
                // levels, router or switcher, keeps them per level (as TopologyObject stores them).
                if (swrd.Levels.Count == 0)
                {
                    if (swrd[null]._resourceItemInList == itemTable)
                    {
                        levelName = null;
                        nodeType = IOTreeNodeType.INPUT;
                        return swrd;
                    }
                    else if (swrd[null]._resourceItemOutList == itemTable)
                    {
                        levelName = null;
                        nodeType = IOTreeNodeType.OUTPUT;
                        return swrd;
                    }
                }
                else
                {
                    foreach (string lvl in swrd.Levels.GetLevels())
                    {
                        if (swrd[lvl]._resourceItemInList == itemTable)
                        {
                            levelName = lvl;
                            nodeType = IOTreeNodeType.INPUT;
                            return swrd;
                        }
                        else if (swrd[lvl]._resourceItemOutList == itemTable)
                        {
                            levelName = lvl;
                            nodeType = IOTreeNodeType.OUTPUT;
                            return swrd;
                        }
                    }
                }
            }
            return null;
        }

        public static Interconnect GetSignalEntry(string signalName)
        {
            // interconnectList is a Filter list, so this sees only rows visible through the
            // current filter.
            foreach (Interconnect bind in interconnectList)
            {
                if (bind.Name == signalName) return bind;
            }
            return null;
        }

        public static Source GetSourceEntry(string sourceName)
        {
            // sourceList is a Sortable list with no filter view, so every source is searched.
            foreach (Source bind in sourceList)
            {
                if (bind.Name == sourceName) return bind;
            }
            return null;
        }

        public static Destination GetDestinationEntry(string destName)
        {
            // This enumerates the bound Filter list, so filtered-out destinations are not found.
            foreach (Destination bind in destList)
            {
                if (bind.Name == destName) return bind;
            }
            return null;
        }

        /// <summary>
        /// Input definitions are keyed by alias in the key table, so this is a direct lookup rather
        /// than a list scan.
        /// </summary>
        public static InputDefinition GetInputDefinitionEntry(string aliasName)
        {
            // Can be any value - but a map for speed makes sense..
            if (frmTallySystem.mainFormControl.uniqueIDPKTables.inputDefinitions.ContainsKey(aliasName))
                return (InputDefinition)frmTallySystem.mainFormControl.uniqueIDPKTables.inputDefinitions[aliasName];

            return null;
        }

        public static GPIOutputUnit GetGPIOutputUnit(string gpiOutUnitName)
        {
            foreach (GPIOutputUnit gpiOutUnit in gpiOutList)
            {
                if (gpiOutUnit.Name == gpiOutUnitName) return gpiOutUnit;
            }
            return null;
        }

        public static GPIOutput GetGPIOutput(string gpioTarget)
        {
            // A target has the form "unit::bit". It splits at the first "::", and idx > 0 rejects
            // strings with no "::" or one at position 0. For example, "Unit A::3" gives unit "Unit
            // A" and key "3".
            int idx = gpioTarget.IndexOf("::");

            if (idx > 0)
            {
                string unitName = gpioTarget.Substring(0, idx);

                string bitNum = gpioTarget.Substring(idx + 2);

                foreach (GPIOutputUnit gpu in gpiOutList)
                {
                    // If several units share the name, the search continues to the next one when
                    // this unit lacks the key.
                    if (gpu.Name == unitName)
                    {
                        if (gpu.pkGPIOutputHash.ContainsKey(bitNum))
                            return (GPIOutput)gpu.pkGPIOutputHash[bitNum];
                    }
                }
            }

            return null;
        }

        public static CPanelLED GetLEDOutput(string ledTarget)
        {
            // A target has the form "panel::button"; it splits at the first "::" and reads the
            // panel's LED key table.
            int idx = ledTarget.IndexOf("::");

            if (idx > 0)
            {
                string panelName = ledTarget.Substring(0, idx);

                string buttonUmdName = ledTarget.Substring(idx + 2);

                foreach (CPanel cp in controlPanelList)
                {
                    if (cp.Name == panelName)
                    {
                        if (cp.pkCPanelLEDHash.ContainsKey(buttonUmdName))
                            return (CPanelLED)cp.pkCPanelLEDHash[buttonUmdName];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Counts name matches across the 4211, 4212 and RCP lists. Virtual GPI devices are not
        /// counted.
        /// </summary>
        public static int TotalCountOfInterfaceDevice(string interfaceName)
        {
            int count = 0;

            foreach (Parallel4211Device pd in interfaceDevice4211List)
            {
                if (pd.Name == interfaceName)
                    count++;
            }

            foreach (Parallel4212Device pd in interfaceDevice4212List)
            {
                if (pd.Name == interfaceName)
                    count++;
            }

            foreach (RCPDevice pd in interfaceDeviceRCPList)
            {
                if (pd.Name == interfaceName)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Returns the first device with the name, searching 4212, then 4211, then RCP, and null
        /// when none has it.
        /// </summary>
        public static ParallelInterfaceDevice GetFirstInterfaceDevice(string interfaceName)
        {
            // 4212 first, since its likely most common
            ParallelInterfaceDevice pid = Get4212InterfaceDevice(interfaceName);

            if (pid != null)
                return pid;

            pid = Get4211InterfaceDevice(interfaceName);

            if (pid != null)
                return pid;

            pid = GetRCPInterfaceDevice(interfaceName);

            if (pid != null)
                return pid;

            return null;
        }

        public static ParallelInterfaceDevice Get4211InterfaceDevice(string interfaceName)
        {
            foreach (ParallelInterfaceDevice p4211 in interfaceDevice4211List)
            {
                if (p4211.Name == interfaceName) return p4211;
            }

            return null;
        }

        public static ParallelInterfaceDevice Get4212InterfaceDevice(string interfaceName)
        {
            foreach (ParallelInterfaceDevice p4212 in interfaceDevice4212List)
            {
                if (p4212.Name == interfaceName) return p4212;
            }

            return null;
        }

        public static ParallelInterfaceDevice GetRCPInterfaceDevice(string interfaceName)
        {
            foreach (ParallelInterfaceDevice rcpid in interfaceDeviceRCPList)
            {
                if (rcpid.Name == interfaceName) return rcpid;
            }

            return null;
        }

        public static ParallelInterfaceDevice GetVGPIInterfaceDevice(string interfaceName)
        {
            foreach (ParallelInterfaceDevice vgpipd in interfaceDeviceVGPIList)
            {
                if (vgpipd.Name == interfaceName) return vgpipd;
            }

            return null;
        }

        public static ResourceItemIO GetResourceInputItem(ResourceDevice rd, string ioName)
        {
            // Matches on DisplayedName and returns the first input item that has it.
            foreach (ResourceItemIO rii in rd._resourceItemInList)
            {
                if (rii.DisplayedName == ioName) return rii;
            }

            return null;
        }

        public static ResourceItemIO GetResourceOutputItem(ResourceDevice rd, string ioName)
        {
            foreach (ResourceItemIO roi in rd._resourceItemOutList)
            {
                if (roi.DisplayedName == ioName) return roi;
            }

            return null;
        }

        /// <summary>
        /// The level is passed straight to the device indexer, where a null level selects the
        /// level-less device, as elsewhere in this class. It returns null for an empty device name
        /// or an unknown device.
        /// </summary>
        public static BindingList<ResourceItemIO> GetResourceInputs(string deviceName, string level)
        {
            if (!string.IsNullOrEmpty(deviceName))
            {
                TopologyObject tgt = GetSwitcherRouterEntry(deviceName);

                if (tgt != null)
                {
                    ResourceDevice rd = tgt[level];

                    if (rd != null)
                    {
                        return rd._resourceItemInList;
                    }
                }
            }
            return null;
        }

        public static BindingList<ResourceItemIO> GetResourceOutputs(string deviceName, string level)
        {
            if (!string.IsNullOrEmpty(deviceName))
            {
                TopologyObject tgt = GetSwitcherRouterEntry(deviceName);

                if (tgt != null)
                {
                    ResourceDevice rd = tgt[level];

                    if (rd != null)
                    {
                        return rd._resourceItemOutList;
                    }
                }
            }
            return null;
        }

        /// <summary>GenerateDisplayEntry
        /// This function finds a UMD with the same display name is inside the UMD device list and creates a new object containing the settings. This is used for alias target logic.
        /// </summary>
        /// <param name="displayTarget">Target display name found in a targetObject UMD</param>
        /// <param name="idx">The index to continue searching the UMD device list from.. this is important since
        /// there can be more than one UMD with the same name, with different resoures..online etc..</param>
        /// <returns>UMDDevice</returns>
        public static UMDDevice GenerateTargetDisplayObject(string displayTarget, ref int idx)
        {
            UMDDevice umd = null;

            // Retain the index of the last UMD we found so that if we found more than one with the same name, it wont break
            for (int i = idx; i < umdDeviceList.Count; i++)
            {
                umd = umdDeviceList[i];

                if (umd.Name == displayTarget)
                {
                    idx = i + 1;
                    return umd;
                }
            }
            return null;
        }

        public static RCPMacroDefinition GetRCPMacro(string macroTarget)
        {
            // A target has the form "group::macroID" and is split at the first "::". The ID is
            // looked up in the matching group's assigned macro key table.
            int idx = macroTarget.IndexOf("::");

            if (idx > 0)
            {
                string groupName = macroTarget.Substring(0, idx);

                string macroID = macroTarget.Substring(idx + 2);

                foreach (RCPButtonGroup bg in RCPButtonGroupList)
                {
                    if (bg.Name == groupName)
                    {
                        if (bg.GetAssignedMacroHash().ContainsKey(macroID))
                            return (RCPMacroDefinition)(bg.GetAssignedMacroHash()[macroID]);
                    }
                }
            }

            return null;
        }

        public static RCPMacroDefinition GetRCPMacro(string groupName, string macroID)
        {
            // Joins the parts with "::". A group name that itself contains "::" would be split at
            // its first occurrence when parsed.
            return GetRCPMacro(groupName + "::" + macroID);
        }

        public static RCPButtonGroup GetRCPButtonGroup(string groupName)
        {
            foreach (RCPButtonGroup rcpdev in RCPButtonGroupList)
            {
                if (rcpdev.Name == groupName) return rcpdev;
            }
            return null;
        }

        /// <summary>
        /// Returns the first tally map with this Name, or null.
        /// </summary>
        public static TallyMap GetTallyMap(string tallyMapName)
        {
            foreach (TallyMap tm in tallyMapList)
            {
                if (tm.Name == tallyMapName) return tm;
            }
            return null;
        }

        /// <summary>
        /// Scans the inputs of every tally map and compares each PrimaryKey with the given string,
        /// returning the first match.
        /// </summary>
        public static TallyMapInput GetTallyMapInput(string inputGUID)
        {
            foreach (TallyMap tm in tallyMapList)
            {
                foreach (TallyMapInput tmi in tm.GetTallyMapInputs())
                {
                    if (tmi.PrimaryKey == inputGUID) return tmi;
                }
            }
            return null;
        }

    }
}
