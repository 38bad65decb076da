/*
 * Declares a read-only grid column whose template is a new DataGridViewGPIOStatusCell and which
 * refuses any other template type.
 */
using System;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class DataGridViewGPIOStatusColumn : DataGridViewColumn
    {
        public DataGridViewGPIOStatusColumn()
            : base(new DataGridViewGPIOStatusCell())
        {
            this.ReadOnly = true;
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            // Null and any other cell type are rejected with ArgumentException, so every cell
            // created from the template is a DataGridViewGPIOStatusCell.
            set
            {
                // Ensure that the cell used for the template is a DataGridViewGPIOStatusCell. 
                if (value == null ||
                    !(value is DataGridViewGPIOStatusCell))
                {
                    throw new ArgumentException("Invalid cell type, DataGridViewGPIOStatusColumn can only contain DataGridViewGPIOStatusCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
