/*
 * Draws one info panel for each info area reported by the parent display overlay. Each panel is a
 * mostly opaque dark box with text about the UMD device in the matching section slot of the
 * display object. The constructor fixes the panel's source size from the layout type. Paint then
 * draws each panel at that fixed size in a bitmap and stretches it into its area.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Encapsulates the drawing of non-standard tile member attributes.
    /// </summary>
    public class UMDInfoOverlay : ObjectOverlay
    {
        protected DisplayObject _displayObject = null;
        protected DisplayOverlay _displayOverlay = null;
        protected Rectangle _initialDisplayArea;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="display">display object</param>
        /// <param name="displayOverlay">parent display overlay</param>
        public UMDInfoOverlay(DisplayObject display, DisplayOverlay displayOverlay)
        {
            _displayObject = display;
            _displayOverlay = displayOverlay;

            Rectangle[] displayAreas = _displayOverlay.GetInfoDisplayAreas();

            // With no info areas, a 1 by 1 box keeps the source size non-zero, since a zero-size
            // Bitmap throws.
            if (displayAreas.Length > 0)
            {
                // 4:3 displays get a 120 by 90 box; the 16:9 display gets 160 by 90.
                if (_displayObject.LayoutObjectType != LayoutObjectType.UMD_SINGLE_16x9)
                    _initialDisplayArea = new Rectangle(0, 0, 120, 90);
                else
                    _initialDisplayArea = new Rectangle(0, 0, 160, 90);
            }
            else
                _initialDisplayArea = new Rectangle(0, 0, 1, 1);
        }

        /// <summary>
        /// Paints text area boxes.
        /// </summary>
        /// <param name="g">graphics object for display overlay</param>
        public override void Paint(Graphics g)
        {
            // The areas are fetched again on each paint, so layout changes made after construction
            // are used.
            Rectangle[] displayAreas = _displayOverlay.GetInfoDisplayAreas();
            // Alpha 200 of 255 lets a little of the tile show through the dark grey.
            SolidBrush transBrush = new SolidBrush(Color.FromArgb(200, 30, 30, 30));
            SolidBrush textBrush = new SolidBrush(Color.GhostWhite);

            // Bicubic interpolation smooths the text when the fixed-size bitmap is scaled.
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            for (int i = 0; i < displayAreas.Length; i++)
            {
                Rectangle displayArea = displayAreas[i];

                // Areas with no width or height are skipped, and no bitmap is made for them.
                if ((displayArea.Width > 0) && (displayArea.Height > 0))
                {
                    Bitmap infoBitmap = new Bitmap(_initialDisplayArea.Width, _initialDisplayArea.Height);
                    Graphics gInfo = Graphics.FromImage(infoBitmap);
                    
                    gInfo.FillRectangle(transBrush, _initialDisplayArea);

                    // Area i is paired with section i by index; a null entry leaves the panel
                    // blank.
                    UMDDevice umdDevice = (UMDDevice)_displayObject.SectionReference[i];

                    if (umdDevice != null)
                    {
                        RectangleF rectangle = new RectangleF();

                        rectangle.X = 0;
                        rectangle.Y = 0;
                        rectangle.Width = _initialDisplayArea.Width;
                        rectangle.Height = _initialDisplayArea.Height;

                        using (Font infoFont = new Font("Arial", 8))
                            gInfo.DrawString(umdDevice.Name + "\nSection #" + umdDevice.Section + "\nStyle: " + umdDevice.ControlStyleName + "\n" + umdDevice.ControlDescription, 
                                infoFont, textBrush, rectangle);
                    }

                    // Stretching changes the text size: a 120 by 90 panel drawn into 240 by 180
                    // doubles it.
                    g.DrawImage(infoBitmap, displayArea.X, displayArea.Y, displayArea.Width, displayArea.Height);
                    gInfo.Dispose();
                    infoBitmap.Dispose();
                }
            }
            transBrush.Dispose();
            textBrush.Dispose();
        }
    }
}
