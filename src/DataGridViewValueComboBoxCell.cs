using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A combo box cell whose DisplayMember differs from its ValueMember (none: the item itself).
    /// Mono's cell shows the value and commits the text chosen; this one shows the item's display
    /// text and commits its value, as the column's members say.
    /// </summary>
    public class DataGridViewValueComboBoxCell : DataGridViewComboBoxCell
    {
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            object shown = Lookup(value, ValueMember, DisplayMember);
            return base.GetFormattedValue(shown ?? value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            return Lookup(formattedValue, DisplayMember, ValueMember)
                ?? base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        /// <summary>Mono binds the editing control to the list at its first item; it is set to the cell's item.</summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ComboBox combo = DataGridView.EditingControl as ComboBox;
            int index = (combo != null && DataSource != null) ? combo.FindStringExact(initialFormattedValue as string) : -1;
            if (index >= 0)
                combo.SelectedIndex = index;
        }

        /// <summary>The member "to" of the item whose member "from" is key; null when none is.</summary>
        private object Lookup(object key, string from, string to)
        {
            IList items = DataSource as IList;
            if (key == null || items == null || from == to)
                return null;
            foreach (object item in items)
            {
                if (Equals(Member(item, from), key))
                    return Member(item, to);
            }
            return null;
        }

        /// <summary>The named member of the item; the item itself for no name.</summary>
        private static object Member(object item, string name)
        {
            if (string.IsNullOrEmpty(name))
                return item;
            PropertyDescriptor property = TypeDescriptor.GetProperties(item)[name];
            return (property != null) ? property.GetValue(item) : null;
        }
    }
}
