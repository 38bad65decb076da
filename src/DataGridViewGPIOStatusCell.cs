/*
 * Paints a DataGridView cell as a small lamp image that shows a LiveStatus value. The lamp is grey
 * when the status is off or its colour is not recognised, and red, green or amber otherwise. Null
 * values are replaced by an off, grey status when they are set, and each repaint centres the lamp
 * and outlines the cell.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;




namespace TallyConsoleApplication
{
    class DataGridViewGPIOStatusCell : DataGridViewCell
    {


        /// <summary>
        /// This field is shared by all instances and returned by the ValueType getter. The reported
        /// value type is therefore always LiveStatus, whatever the constructor assigns.
        /// </summary>
        private static System.Type _defaultType = typeof(LiveStatus);

        /// <summary>
        /// Constructs a new DataGridViewGPIOStatusCell with default configuration
        /// </summary>
        public DataGridViewGPIOStatusCell()
            : base()
        {
            // set type
            ValueType = typeof(LiveStatus);

            // set default value
            Value = new LiveStatus(false,"grey");
        }

        public override System.Type ValueType
        {
            get
            {
                return _defaultType;
            }
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            // null values are bad
            if (value == null)
            {
                value = new LiveStatus(false, "grey");
            }
            return base.SetValue(rowIndex, value);
        }

        public override System.Type FormattedValueType
        {
            get
            {
                return typeof(LiveStatus);
            }
        }


        public bool DesignMode
        {
            // True only when the current process is named devenv.
            get { return Process.GetCurrentProcess().ProcessName == "devenv"; }
        }


        /// <summary>
        /// paintParts and cellState are not consulted, so only the lamp and a dim grey border are
        /// drawn. For example, a 40-pixel-wide cell with a 12-pixel image places the lamp 14 pixels
        /// in, raised by one pixel.
        /// </summary>
        protected override void Paint(System.Drawing.Graphics graphics,
           System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value,
           object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
           DataGridViewAdvancedBorderStyle advancedBorderStyle,
           DataGridViewPaintParts paintParts)
        {
            // Grey is the fallback for a null value, an off status, or any colour other than the
            // three matched below.
            Bitmap lampImage = Properties.Resources.small_grey_circle;

            Pen borderPen = new Pen(Color.DimGray);


            graphics.PageUnit = GraphicsUnit.Pixel;

            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;


            if (value != null)
            {
                // A non-null value that is not a LiveStatus makes this cast throw.
                LiveStatus status = (LiveStatus)value;
                if (status.IsOn)
                {
                    if (string.IsNullOrEmpty(status.Color))
                    {
                        // An on status with no colour is drawn as red. The match below is
                        // case-sensitive, so "red" stays grey.
                        status.Color = "Red";
                    }
                    switch (status.Color)
                    {
                        case "Red":
                            lampImage = Properties.Resources.small_red_circle;
                            break;
                        case "Green":
                            lampImage = Properties.Resources.small_green_circle;
                            break;
                        case "Amber":
                            lampImage = Properties.Resources.small_amber_circle;
                            break;
                    }
                }
            }

            // draw the lamp

            graphics.DrawImage(lampImage,
                cellBounds.X + (cellBounds.Width - lampImage.Width) / 2,
                cellBounds.Y - 1 + (cellBounds.Height - lampImage.Height) / 2,
                lampImage.Width,
                lampImage.Height);

            // draw the border
            graphics.DrawRectangle(borderPen, cellBounds);

            // The pen and the bitmap are disposed at the end of every paint, so each call works
            // with fresh ones.
            borderPen.Dispose();
            lampImage.Dispose();
           

            
        }
    }
}
