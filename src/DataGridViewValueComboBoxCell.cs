using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A combo box cell whose DisplayMember differs from its ValueMember. Mono's cell shows the
    /// value and commits the text chosen; this one shows the item's display text and commits its
    /// value, as the column's members say.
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
            if (key == null || items == null || string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
                return null;
            foreach (object item in items)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                if (properties[from] != null && properties[to] != null && Equals(properties[from].GetValue(item), key))
                    return properties[to].GetValue(item);
            }
            return null;
        }
    }
}
