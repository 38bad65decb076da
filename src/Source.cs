/*
 * Extends a resource item with a priority string, a sort key and references to a related
 * interconnect, destination and resource I/O object. CopyTo chains to the ResourceItem copy and
 * then shares the same referenced objects with the target rather than duplicating them. ToString
 * and EntryInfo supply display text built from the inherited fields plus Priority.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication 
{
    public class Source : ResourceItem, ITableEntry, ITempSortIndex
    {
        private String _priority;
        private String _tempSortIndex;
        public Interconnect referencedInterconnect = null; 
        public Destination referencedDestination = null;
        public ResourceItemIO referencedResourceItem = null;

        public Source()
        {
            
        }

        /// <summary>
        /// The cast throws InvalidCastException for targets that are not Source, after the base
        /// levels have already been copied. The three references are assigned, so source and copy
        /// point at the same objects.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((Source)e)._priority = _priority;
            ((Source)e).referencedInterconnect = referencedInterconnect;
            ((Source)e).referencedDestination = referencedDestination;
            ((Source)e).referencedResourceItem = referencedResourceItem;
        }



        public String Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        /// <summary>
        /// Maps a null Name to an empty string, so callers such as list displays never receive
        /// null.
        /// </summary>
        public override string ToString()
        {
            if (Name != null)
                return Name;
            else
                return "";
        }

        #region ITempSortIndex Members

        public String TempSortIndex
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

        #endregion
        public override string EntryInfo
        {
            get {
                // Adds a CRLF-terminated Priority line after the inherited entry text; a null
                // Priority shows as empty.
                return String.Format("{0}\r\nPriority: {1}\r\n",
                    base.EntryInfo,
                    Priority);

            }
        }
    }
}
