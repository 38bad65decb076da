using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The edge of its layout object that an overlay keeps to.
    /// </summary>
    public enum Anchor
    {
        TOP,
        BOTTOM,
        NONE
    }

    /// <summary>
    /// One drawing layer of a layout object, in virtual coordinates (the layout at zoom 1.0). The
    /// owning object moves its layers with it. Every change of position, size or anchor calls
    /// OnBoundaryChanged, so a layer that derives areas from its boundary can recompute them.
    /// </summary>
    public abstract class ObjectOverlay
    {
        protected Rectangle _boundary;
        private Anchor _anchor = Anchor.NONE;

        public virtual int Top
        {
            get { return _boundary.Y; }
            set { _boundary.Y = value; OnBoundaryChanged(); }
        }

        public virtual int Left
        {
            get { return _boundary.X; }
            set { _boundary.X = value; OnBoundaryChanged(); }
        }

        public virtual int Width
        {
            get { return _boundary.Width; }
            set { _boundary.Width = value; OnBoundaryChanged(); }
        }

        public virtual int Height
        {
            get { return _boundary.Height; }
            set { _boundary.Height = value; OnBoundaryChanged(); }
        }

        public virtual Rectangle Boundary
        {
            get { return _boundary; }
            set { _boundary = value; OnBoundaryChanged(); }
        }

        public virtual Anchor Anchor
        {
            get { return _anchor; }
            set { _anchor = value; OnBoundaryChanged(); }
        }

        /// <summary>
        /// Called after the boundary or the anchor changed, and by LayoutObject.UpdatePosition.
        /// </summary>
        protected internal virtual void OnBoundaryChanged()
        {
        }

        public virtual void Paint(Graphics g)
        {
        }
    }
}
