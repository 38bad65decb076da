using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The kind of cell a grid's dynamic columns get.
    /// </summary>
    public enum DynamicColumnType
    {
        /// <summary>Free text (switcher inputs of the signal and source tables).</summary>
        TEXT,
        /// <summary>A choice of the destinations (tally area destination columns).</summary>
        DROPDOWN
    }

    /// <summary>
    /// What a value typed or pasted into a dynamic column is checked against: an input or an
    /// output of the column's target device, or nothing.
    /// </summary>
    public enum DynamicColumnCellValidationType
    {
        NONE,
        INPUT,
        OUTPUT
    }

    /// <summary>
    /// Side of the selected dynamic column on which Insert - Column puts the new column.
    /// </summary>
    public enum ColumnInsertPosition
    {
        LEFT,
        RIGHT
    }

    /// <summary>
    /// One dynamic column of a DynamicTableGridView. Columns of one target (a device, or a
    /// device level, written "device[level]") form a subgroup that shares BaseIndex; ChildIndex
    /// numbers the columns of the subgroup from 0 in display order and is saved as the
    /// device instance. The column Name is Utils.MakeDynamicColumnName(prefix, BaseIndex,
    /// ChildIndex, Target), for example "Destination2-0:SW1[A]". The values are kept by the
    /// grid under (row key, Name), not in the bound rows.
    /// </summary>
    public class DynamicColumnInfo
    {
        internal DynamicColumnInfo(DataGridViewColumn column, string prefix, string target, int baseIndex, int childIndex)
        {
            Column = column;
            Prefix = prefix;
            Target = target;
            BaseIndex = baseIndex;
            ChildIndex = childIndex;
        }

        public DataGridViewColumn Column { get; private set; }

        public string Target { get; private set; }

        public int BaseIndex { get; private set; }

        public int ChildIndex { get; private set; }

        internal string Prefix { get; private set; }

        public string Name
        {
            get { return Column.Name; }
        }

        /// <summary>
        /// The column's current index in the grid; it moves when columns are inserted before it.
        /// </summary>
        public int ColumnIndex
        {
            get { return Column.Index; }
        }

        /// <summary>
        /// Gives the column its place in the subgroup and renames it to match; returns the new name.
        /// </summary>
        internal string Renumber(int childIndex)
        {
            ChildIndex = childIndex;
            Column.Name = Utils.MakeDynamicColumnName(Prefix, BaseIndex, ChildIndex, Target);
            return Column.Name;
        }
    }
}
