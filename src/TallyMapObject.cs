using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The one layout object of a tally-map designer. It holds the two axis overlays and the
    /// output drop target; the crosspoint grid lives in the control's TallyMapScrollControl. The
    /// TallyMapControl places the overlays and gives the object the area they cover, so the object
    /// is neither selected, moved nor sized on the canvas.
    /// </summary>
    public class TallyMapObject : LayoutObject
    {
        private readonly TallyMapControl _tallyMapControl;

        public TallyMapObject(TallyMapControl tallyMapControl)
        {
            _tallyMapControl = tallyMapControl;
            Selectable = false;
            DragSelectable = false;
            Resizable = false;
        }

        public TallyMapControl TallyMapControl
        {
            get { return _tallyMapControl; }
        }

        public void AddOverlay(ObjectOverlay overlay)
        {
            _layers.Add(overlay);
        }

        /// <summary>
        /// Sets the area covered by the overlays, which are already in place (they are not moved).
        /// </summary>
        public void SetArea(Rectangle area)
        {
            _area = area;
        }

        /// <summary>
        /// Only the overlays are painted: the object has no body or selection frame.
        /// </summary>
        public override void Paint(Graphics g)
        {
            PaintLayers(g);
        }
    }
}
