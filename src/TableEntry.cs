using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A row of one of the program's tables. The tables index their rows by PrimaryKey and by
    /// PrimaryName (Tables.Add, Merge, Remove).
    /// </summary>
    public interface ITableEntry
    {
        string Name { get; set; }
        string UniqueID { get; }
        string PrimaryKey { get; set; }
        string PrimaryName { get; }
        string DisplayedName { get; }
        bool ReadOnly { get; set; }
        string EntryInfo { get; }
        void CopyTo(TableEntry e);
    }

    /// <summary>
    /// A row whose table can be put back in the order of a saved temporary sort index.
    /// </summary>
    public interface ITempSortIndex
    {
        string TempSortIndex { get; set; }
    }

    /// <summary>
    /// Base of every table row. By default the row is keyed and named by Name; rows identified by
    /// a GUID override UniqueID, and PrimaryKey follows it.
    /// </summary>
    public class TableEntry : ITableEntry
    {
        protected string _name;
        private bool _readOnly;

        public TableEntry()
        {
        }

        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public virtual string UniqueID
        {
            get { return Name; }
        }

        /// <summary>
        /// The key of the row in its primary-key table. Assigning it does nothing unless a row
        /// type keys itself by a value it can set.
        /// </summary>
        public virtual string PrimaryKey
        {
            get { return UniqueID; }
            set { }
        }

        /// <summary>
        /// The key of the row in its name table.
        /// </summary>
        public virtual string PrimaryName
        {
            get { return Name; }
        }

        public virtual string DisplayedName
        {
            get { return Name; }
        }

        /// <summary>
        /// Rows merged from a read-only session or library are locked in the grids and not saved.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        /// <summary>
        /// The text the duplicate dialog shows for the row; subclasses add their lines after it.
        /// </summary>
        public virtual string EntryInfo
        {
            get { return "Name: " + Name; }
        }

        public virtual void CopyTo(TableEntry e)
        {
            e._name = _name;
            e._readOnly = _readOnly;
        }
    }
}
