using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace MultiLevelHashTable
{
    /// <summary>
    /// Two-level table in which each first-level key maps to an inner Hashtable of second-level
    /// keys and values. The row and column methods treat the first level as the column and the
    /// second level as the row.
    /// </summary>
    public class L2Hashtable
    {
        public void Clear()
        {
            _hash.Clear();
        }

        /// <summary>
        /// Reads and writes the outer table directly. Anything stored here must be a Hashtable or
        /// null, because the other methods cast every first-level value to Hashtable.
        /// </summary>
        public object this[object key]
        {
            get
            {
                return _hash[key];
            }
            set
            {
                _hash[key] = value;
            }
        }

        /// <summary>
        /// Creates the inner table for the first-level key on first use, and overwrites any
        /// existing value for the same key pair. Neither key may be null, since Hashtable rejects
        /// null keys.
        /// </summary>
        public void Add(object firstLevelKey, object secondLevelKey, object value)
        {
            var keys = new[] { firstLevelKey, };
            var hash = _hash;

            foreach (var key in keys)
            {
                if (hash.ContainsKey(key))
                    hash = (Hashtable)hash[key];
                else
                {
                    hash[key] = new Hashtable();
                    hash = (Hashtable)hash[key];
                }
            }
            hash[secondLevelKey] = value;
        }

        /// <summary>
        /// The comparison uses object ==, so it is by reference. Equal boxed numbers, or equal
        /// strings built separately, do not count as a match.
        /// </summary>
        public bool ContainsValue(object firstLevelKey, object secondLevelKey, object value)
        {
            var hash = _hash;

            if (firstLevelKey != null && hash.ContainsKey(firstLevelKey))
            {
                hash = (Hashtable)hash[firstLevelKey];
                if (secondLevelKey != null && hash.ContainsKey(secondLevelKey))
                    return (hash[secondLevelKey] == value);
            }
            return false;
        }

        public bool ContainsKey(object firstLevelKey)
        {
            if (firstLevelKey != null)
                return _hash.ContainsKey(firstLevelKey);
            return false;
        }

        public bool ContainsKey(object firstLevelKey, object secondLevelKey)
        {
            var hash = _hash;

            if (firstLevelKey != null && hash.ContainsKey(firstLevelKey))
            {
                hash = (Hashtable)hash[firstLevelKey];
                if (secondLevelKey != null)
                    return hash.ContainsKey(secondLevelKey);
            }
            return false;
        }

        public void RemoveRowColValue(object rowKey, object columnKey)
        {
            RemoveLevel2Key(columnKey, rowKey);
        }

        /// <summary>
        /// The column is the first-level key, so the arguments are passed in swapped order. A
        /// missing cell or a stored null comes back as an empty string, never as null.
        /// </summary>
        public object GetRowColValue(object rowKey, object columnKey)
        {
            var val = GetLevel2Value(columnKey, rowKey);
            if (val == null)
                return "";
            return val;
        }

        public object GetLevel1Value(object firstLevelKey)
        {
            if ((firstLevelKey != null) && (_hash.ContainsKey(firstLevelKey)))
            {
                return _hash[firstLevelKey];
            }
            return null;
        }

        public object GetLevel2Value(object firstLevelKey, object secondLevelKey)
        {
            if (firstLevelKey != null)
            {
                // The Hashtable indexer returns null for an absent key, so no ContainsKey check is
                // needed here.
                Hashtable hash = (Hashtable)_hash[firstLevelKey];
                if (hash != null && secondLevelKey != null)
                {
                    if (hash.ContainsKey(secondLevelKey))
                        return hash[secondLevelKey];
                }
            }
            return null;
        }

        /// <summary>
        /// Rows are second-level keys, so the row is removed from the inner table of every column.
        /// </summary>
        public void RemoveRowKey(object rowKey)
        {
            RemoveLevel2Key(rowKey);
        }

        public void RemoveColKey(object colKey)
        {
            RemoveLevel1Key(colKey);
        }

        public void RemoveLevel1Key(object key)
        {
            if (key != null)
                _hash.Remove(key);
        }

        public void RemoveLevel2Key(object secondLevelKey)
        {
            if (secondLevelKey != null)
            {
                // Only the inner tables change and _hash itself never does, so removing entries
                // while enumerating _hash is allowed.
                foreach (DictionaryEntry one in _hash)
                {
                    Hashtable two = (Hashtable)one.Value;
                    if (two != null)
                        two.Remove(secondLevelKey);
                }
            }
        }

        public void RemoveLevel2Key(object firstLevelKey, object secondLevelKey)
        {
            if (firstLevelKey != null)
            {
                Hashtable two = (Hashtable)_hash[firstLevelKey];
                if (two != null && secondLevelKey != null)
                    two.Remove(secondLevelKey);
            }
        }

        /// <summary>
        /// Counts the columns that hold a value for the row; nulls and empty strings are not
        /// counted. For example, columns A = "x", B = "" and C = 0 give a count of 2.
        /// </summary>
        public int GetValueCountForRow(object rowKey)
        {
            int count = 0;
            if (rowKey != null)
            {
                foreach (DictionaryEntry one in _hash)
                {
                    Hashtable two = (Hashtable)one.Value;
                    if (two != null && two.ContainsKey(rowKey))
                    {
                        if (two[rowKey] != null)
                        {
                            if (two[rowKey] is string)
                            {
                                if (!string.IsNullOrEmpty((string)two[rowKey]))
                                    count++;
                            }
                            else
                                count++;
                        }
                    }
                }
            }

            return count;
        }

        public void RenameRowKey(object oldRowKey, object newRowKey)
        {
            RenameLevel2Key(oldRowKey, newRowKey);
        }

        public void RenameColKey(object oldColKey, object newColKey)
        {
            RenameLevel1Key(oldColKey, newColKey);
        }

        public void RenameLevel1Key(object oldKey, object newKey)
        {
            if (oldKey != null && newKey != null)
            {
                // Only string keys are renamed, and other key types are ignored silently. A rename
                // to the same text is skipped, because copy-then-remove on a single key would
                // delete the entry.
                if (((oldKey as string) != null) && ((newKey as string) != null))
                    if (oldKey.ToString() != newKey.ToString())
                    {
                        if (_hash.ContainsKey(oldKey))
                        {
                            // The copy must come before the removal. An existing entry under
                            // newKey is replaced, not merged.
                            _hash[newKey] = _hash[oldKey];
                            _hash.Remove(oldKey);
                            Trace.Write("Dynamic column: Rename col from " + oldKey + " -> " + newKey);
                        }
                    }
            }
        }

        public void RenameLevel2Key(object oldKey, object newKey)
        {
            if (oldKey != null && newKey != null)
            {
                if (((oldKey as string) != null) && ((newKey as string) != null))
                    if (oldKey.ToString() != newKey.ToString())
                    {
                        // Renames the row in every column. The trace is written even when no
                        // column held the old key.
                        foreach (DictionaryEntry one in _hash)
                        {
                            Hashtable two = (Hashtable)one.Value;
                            if (two != null)
                            {
                                if (two.ContainsKey(oldKey))
                                {
                                    two[newKey] = two[oldKey];
                                    two.Remove(oldKey);
                                }
                            }
                        }
                        Trace.Write("Dynamic table: Renamed row key from " + oldKey + " to " + newKey);
                    }
            }
        }

        protected Hashtable _hash = new Hashtable();
    }

    /// <summary>
    /// Three-level variant that shares the same outer table. Here the second-level values must be
    /// Hashtables, so one instance should not mix the two-key Add with the three-key methods.
    /// </summary>
    public class L3Hashtable : L2Hashtable
    {
        public void Add(object firstLevelKey, object secondLevelKey, object thirdLevelKey, object value)
        {
            // A null third-level key makes the call do nothing. A null first- or second-level key
            // throws from Hashtable.
            if (thirdLevelKey != null)
            {
                var keys = new[] { firstLevelKey, secondLevelKey };
                var hash = _hash;

                foreach (var key in keys)
                {
                    if (hash.ContainsKey(key))
                        hash = (Hashtable)hash[key];
                    else
                    {
                        hash[key] = new Hashtable();
                        hash = (Hashtable)hash[key];
                    }
                }
                hash[thirdLevelKey] = value;
            }
        }

        public void RemoveLevel3Key(object thirdLevelKey)
        {
            if (thirdLevelKey != null)
            {
                foreach (DictionaryEntry one in _hash)
                {
                    Hashtable two = (Hashtable)one.Value;
                    if (two != null)
                    {
                        foreach (DictionaryEntry three in two)
                        {
                            Hashtable four = (Hashtable)three.Value;
                            if (four != null)
                                four.Remove(thirdLevelKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the third-level key under the given second-level key, in every first-level
        /// table.
        /// </summary>
        public void RemoveLevel3Key(object secondLevelKey, object thirdLevelKey)
        {
            if (thirdLevelKey != null)
            {
                foreach (DictionaryEntry one in _hash)
                {
                    Hashtable two = (Hashtable)one.Value;
                    if (two != null && secondLevelKey != null)
                    {
                        Hashtable three = (Hashtable)two[secondLevelKey];
                        if (three != null)
                            three.Remove(thirdLevelKey);
                    }
                }
            }
        }

        public void RemoveLevel3Key(object firstLevelKey, object secondLevelKey, object thirdLevelKey)
        {
            if (firstLevelKey != null && thirdLevelKey != null)
            {
                Hashtable two = (Hashtable)_hash[firstLevelKey];
                if (two != null && secondLevelKey != null)
                {
                    Hashtable three = (Hashtable)two[secondLevelKey];
                    if (three != null)
                        three.Remove(thirdLevelKey);
                }
            }
        }

        public object GetLevel3Value(object firstLevelKey, object secondLevelKey, object thirdLevelKey)
        {
            if (firstLevelKey != null && thirdLevelKey != null)
            {
                Hashtable two = (Hashtable)_hash[firstLevelKey];
                if (two != null && secondLevelKey != null)
                {
                    if (two.ContainsKey(secondLevelKey))
                    {
                        Hashtable three = (Hashtable)two[secondLevelKey];
                        if (three.ContainsKey(thirdLevelKey))
                            return three[thirdLevelKey];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the same rules as the two-level rename and applies them to every innermost
        /// table. No trace is written.
        /// </summary>
        public void RenameLevel3Key(object oldKey, object newKey)
        {
            if (oldKey != null && newKey != null)
            {
                if (((oldKey as string) != null) && ((newKey as string) != null))
                    if (oldKey.ToString() != newKey.ToString())
                    {
                        foreach (DictionaryEntry one in _hash)
                        {
                            Hashtable two = (Hashtable)one.Value;
                            if (two != null)
                            {
                                foreach (DictionaryEntry three in two)
                                {
                                    Hashtable four = (Hashtable)three.Value;
                                    if (four != null)
                                    {
                                        if (four.ContainsKey(oldKey))
                                        {
                                            four[newKey] = four[oldKey];
                                            four.Remove(oldKey);
                                        }
                                    }
                                }
                            }
                        }
                    }
            }
        }

    }
}
