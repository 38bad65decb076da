using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Incapsulates the interface of a display overlay. Assist with encapsulating
    /// specific pixel layout types.
    /// </summary>
    public abstract class DisplayOverlay : ObjectOverlay
    {
        /// <summary>
        /// Null until a derived overlay assigns it; derived classes must set it before any area
        /// method reads from it.
        /// </summary>
        protected DisplayObject _displayObject = null;

        /// <summary>
        /// Return the display area boxes for rendering.
        /// </summary>
        public abstract Rectangle[] GetDisplayAreas();

        /// <summary>
        /// Return the drawing areas for the paint routine of the widget.
        /// </summary>
        /// <returns>Array of rectangles that describes the layout.</returns>
        public abstract Rectangle[] GetInfoDisplayAreas();

        /// <summary>
        /// Derived overlays compute their areas here, and callers expect both area arrays to
        /// reflect the latest call.
        /// </summary>
        public abstract void SetDisplayAreas();
    }
}
