/*
 * Defines a table entry keyed by its name: PrimaryKey reads and writes Name, and the key kind
 * stays NAME, which CopyTo carries over to the target.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace TallyConsoleApplication
{
    public class TallyType : TableEntry, ITableEntry
    {
        private PrimaryKeyType _pkType = PrimaryKeyType.NAME;

        public TallyType() { }

        public TallyType(string tallyTypeName)
        {
            Name = tallyTypeName;
        }
        /// <summary>
        /// The target must be a TallyType, or the cast throws after the base copy has already run.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);

            ((TallyType)e)._pkType = _pkType;
        }

        public override string PrimaryKey
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        public PrimaryKeyType PrimaryKeyType
        {
            get { return _pkType; }
        }
    }
}
