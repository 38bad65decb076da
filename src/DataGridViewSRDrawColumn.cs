/*
 * Declares a read-only grid column that uses a new DataGridViewSRDrawCell as its template and
 * refuses any other template type.
 */
using System;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class DataGridViewSRDrawColumn : DataGridViewColumn
    {
        public DataGridViewSRDrawColumn()
            : base(new DataGridViewSRDrawCell())
        {
            this.ReadOnly = true;
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            // A null template or another cell type throws ArgumentException before the base
            // template is replaced.
            set
            {
                // Ensure that the cell used for the template is a DataGridViewSRDrawCell. 
                if (value == null ||
                    !(value is DataGridViewSRDrawCell))
                {
                    throw new ArgumentException("Invalid cell type, DataGridViewSRDrawColumn can only contain DataGridViewSRDrawCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
