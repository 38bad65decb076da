using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Represents a TallyIO Duet RCP Macro definition
    /// </summary>
    public class RCPMacroDefinition : TableEntry, ITableEntry
    {
        PrimaryKeyType _pkType = PrimaryKeyType.NAME;
        /// <summary>
        /// Starts null; EntryInfo then shows an empty "Macro Value:" line, because String.Format
        /// writes null as empty.
        /// </summary>
        private string _macroValue = null;
        private string _comment = null;

        /// <summary>
        /// Copies the values of this RCPMacroDefinition object to another one
        /// </summary>
        /// <param name="e">RCPMacroDefinition object to copy to</param>
        public override void CopyTo(TableEntry e)
        {
            // The target must be an RCPMacroDefinition; the casts below throw InvalidCastException
            // for any other TableEntry type. The base part is copied first, then this class's own
            // fields.
            base.CopyTo(e);

            ((RCPMacroDefinition)e)._macroValue = _macroValue;
            ((RCPMacroDefinition)e)._comment = _comment;
	    ((RCPMacroDefinition)e)._pkType = _pkType;
        }

        /// <summary>
        /// Returns or sets the primary key for this object
        /// </summary>
        public override string PrimaryKey { get => Name; set => Name = value; }

        /// <summary>
        /// Returns the primary key type for this object
        /// </summary>
        public PrimaryKeyType PrimaryKeyType => _pkType;

        /// <summary>
        /// Returns or sets the string value of this object
        /// </summary>
        public string Value { get => _macroValue; set => _macroValue = value; }

        /// <summary>
        /// Returns or sets the comment value of this object
        /// </summary>
        public string Comment { get => _comment; set => _comment = value; }

        /// <summary>
        /// Create a new RCPMacroDefinition object
        /// </summary>
        public RCPMacroDefinition() : base() { }

        /// <summary>
        /// Returns the string representation for this object
        /// </summary>
        /// <returns>The string value representation of this object</returns>
        public override string ToString()
        {
            // A null or empty Value gives the bare Name; otherwise the value is added in
            // parentheses, e.g. Name "Iris" with Value "5" gives "Iris (5)".
            if (!string.IsNullOrEmpty(Value))
                return Name + " (" + Value + ")";
            else
                return Name;
        }


        /// <summary>
        /// Returns the formatted table entry information for this object
        /// </summary>
        public override string EntryInfo => String.Format(
                        "{0}\r\n" +
                        "Macro Value: {1}\r\n" +
                        "Comment: {2}\r\n", base.EntryInfo, Value, Comment);

    }
}
