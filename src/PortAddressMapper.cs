/*
 * Records, for each TSI name and port index, the lowest address seen, and reads it back as a base
 * address. Add keeps one inner Hashtable per TSI, keyed by the port index as a string, and
 * GetBaseAddress builds the same string key, so lookups only find entries written through Add.
 */
using System.Collections;

namespace TallyConsoleApplication
{
    public class PortAddressMapper
    {
        /// <summary>
        /// Scratch reference to the inner table that Add last touched; the stored tables themselves
        /// live in _tsi.
        /// </summary>
        Hashtable _device;
        Hashtable _tsi;

        public PortAddressMapper()
        {
            _tsi = new Hashtable();
        }
        public void Add(string tsiName, int portIndex, int address)
        {
            string pKey = portIndex.ToString();
            int tmp;
            if (!_tsi.ContainsKey(tsiName))//first time for this TSI, add it
            {
                _device = new Hashtable();
                _device[pKey] = address;
            }
            else //get the already added tsi device
            {
                _device = (Hashtable)_tsi[tsiName];
                if (!_device.ContainsKey(pKey))
                {
                    _device[pKey] = address;
                }
                else
                {
                    // Keeps the minimum: Add("A", 1, 40) then Add("A", 1, 32) stores 32, and a
                    // later Add("A", 1, 50) still leaves 32.
                    tmp = (int)_device[pKey];
                    if (address < tmp)  _device[pKey] = address;
                }
            }
            _tsi[tsiName] = _device;
        }
        public Hashtable TSIMap
        {
            get { return _tsi; }
        }
        public int GetBaseAddress(string tsiName, int primaryPortIdx)
        {
            if (_tsi.ContainsKey(tsiName))
            {
                Hashtable tmp = (Hashtable)_tsi[tsiName];
                if (tmp.ContainsKey(primaryPortIdx.ToString())) return (int)tmp[primaryPortIdx.ToString()];
            }
            // Returns 0 for an unknown TSI and for an unknown port alike, so a stored address of 0
            // cannot be told apart from a missing one.
            return 0;
        }
        public int GetBaseAddress(TSISystem tsi, int primaryPortIdx)
        {
            if (tsi != null) return GetBaseAddress(tsi.Name, primaryPortIdx);
            else return 0;
        }
        public void Clear()
        {
            _tsi.Clear();
        }
    }
}
