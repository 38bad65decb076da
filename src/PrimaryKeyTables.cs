/*
 * Holds one public Hashtable per kind of table entry, from switcher and router devices to tally
 * maps, each created empty along with the object. It also has a Rename helper that moves a value
 * to a new key in any Hashtable. Nothing here fills the tables or links them; callers read, write
 * or replace the fields directly.
 */
using System.Collections.Generic;
using System.Collections;

namespace TallyConsoleApplication
{
    public class PrimaryKeyTables
    {
        /// <summary>
        /// An entry missing under oldKey is stored under newKey as null. If newKey equals oldKey,
        /// the entry is kept.
        /// </summary>
        public void Rename(Hashtable hash, object oldKey, object newKey) 
        {
            // The value is read before Remove because removing first would lose it. Hashtable's
            // indexer returns null for a missing key rather than throwing, but throws
            // ArgumentNullException for a null key.
            object value = hash[oldKey];
            hash.Remove(oldKey);
            // Assigning through the indexer overwrites any value already under newKey, where Add
            // would throw instead.
            hash[newKey] = value;
        }

        public Hashtable switcherRouterDevices = new Hashtable();
        public Hashtable sources = new Hashtable();
        public Hashtable inputDefinitions = new Hashtable();
        public Hashtable destinations = new Hashtable();
        public Hashtable interconnects = new Hashtable();
        public Hashtable displayUnits = new Hashtable();
        public Hashtable outputControlExp = new Hashtable();
        public Hashtable umdControlExp = new Hashtable();
        public Hashtable gpiControlExp = new Hashtable();
        public Hashtable LEDControlExp = new Hashtable();
        public Hashtable interfaceDevice4211 = new Hashtable();
        public Hashtable interfaceDevice4212 = new Hashtable();
        public Hashtable interfaceDeviceRCP = new Hashtable();
        public Hashtable interfaceDeviceVGPI = new Hashtable();
        public Hashtable gpiOutputs = new Hashtable();
        public Hashtable globalControlExp = new Hashtable();
        public Hashtable tallyTypes = new Hashtable();
        public Hashtable legacyTallyAreas = new Hashtable();
        public Hashtable newTallyAreas = new Hashtable();
        public Hashtable monitorWalls = new Hashtable();
        public Hashtable RCPLayouts = new Hashtable();
        public Hashtable controlPanels = new Hashtable();
        public Hashtable tsiSystems = new Hashtable();
        public Hashtable portSwitchers = new Hashtable();
        public Hashtable portRouters = new Hashtable();
        public Hashtable portDisplays = new Hashtable();
        public Hashtable portGPIs = new Hashtable();
        public Hashtable portAll = new Hashtable();
        public Hashtable RCPButtonGroups = new Hashtable();
        public Hashtable tallyMaps = new Hashtable();
        public Hashtable extendedGlobalTables = new Hashtable();

    }
}
