/*
 * Draws the info panel of a 16-section display. The name, section, style and description of the
 * first section holding a device are written into an offscreen bitmap at the initial display
 * area's size, and the bitmap is then scaled into the current first display area.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TallyConsoleApplication
{
    public class VxV16InfoOverlay : UMDInfoOverlay
    {

        public VxV16InfoOverlay(DisplayObject display, DisplayOverlay displayOverlay) : base(display, displayOverlay) { }

        public override void Paint(Graphics g)
        {
            Rectangle[] rects = _displayOverlay.GetDisplayAreas();
            // Alpha 200 makes the dark backdrop partly transparent.
            SolidBrush brush = new SolidBrush(Color.FromArgb(200, 30, 30, 30));
            SolidBrush textBrush = new SolidBrush(Color.GhostWhite);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Rectangle r = rects[0];

            Bitmap b = new Bitmap(_initialDisplayArea.Width, _initialDisplayArea.Height);
            Graphics bg = Graphics.FromImage(b);
            bg.FillRectangle(brush, _initialDisplayArea);

            // Only the first occupied section is described, since break stops the loop after it.
            // With no occupied section the panel stays an empty backdrop.
            for (int i = 0; i < 16; i++)
            {
                UMDDevice umd = (UMDDevice)_displayObject.SectionReference[i];
                if (umd != null)
                {
                    RectangleF textRect = new RectangleF();
                    textRect.X = 0;
                    textRect.Y = 0;
                    textRect.Width = _initialDisplayArea.Width;
                    textRect.Height = _initialDisplayArea.Height;
                    using (Font font = new Font("Arial", 8))
                        bg.DrawString(umd.Name + "\nSection #" + umd.Section + "\nStyle: " + umd.ControlStyleName + "\n" + umd.ControlDescription, font, textBrush, textRect);
                    break;
                }
            }

            // The bicubic interpolation set above smooths the scaling whenever the current area
            // differs from the initial one.
            g.DrawImage(b, r.X, r.Y, r.Width, r.Height);
            bg.Dispose();
            b.Dispose();
            brush.Dispose();
            textBrush.Dispose();
        }
    }

}
