using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// An object placed on a layout grid (a display, a quad of displays, an RCP panel...), in
    /// virtual coordinates. Its layers are positioned in the same coordinates, so moving the object
    /// moves every layer by the same amount; sizing is left to the subclasses, whose layers may
    /// cover only part of the object.
    /// </summary>
    public abstract class LayoutObject
    {
        /// <summary>
        /// Side of the square at the lower right corner that resizes a selected, resizable object.
        /// </summary>
        public const int RESIZE_GRIP_SIZE = 8;

        protected Rectangle _area;
        protected List<ObjectOverlay> _layers = new List<ObjectOverlay>();

        private bool _selected;
        private LayoutGrid _parentGrid;
        private object _referencedObject;

        public bool Resizable { get; set; }
        public bool Selectable { get; set; }
        public bool DragSelectable { get; set; }
        public LayoutObjectType LayoutObjectType { get; set; }

        /// <summary>
        /// The table entry the object shows (a UMDDevice for displays).
        /// </summary>
        public virtual object ReferencedObject
        {
            get { return _referencedObject; }
            set { _referencedObject = value; }
        }

        public virtual LayoutGrid ParentGrid
        {
            get { return _parentGrid; }
            set { _parentGrid = value; }
        }

        public virtual bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        public virtual int Top
        {
            get { return _area.Y; }
            set
            {
                int offset = value - _area.Y;
                _area.Y = value;
                foreach (ObjectOverlay o in _layers)
                    o.Top += offset;
            }
        }

        public virtual int Left
        {
            get { return _area.X; }
            set
            {
                int offset = value - _area.X;
                _area.X = value;
                foreach (ObjectOverlay o in _layers)
                    o.Left += offset;
            }
        }

        public virtual int Width
        {
            get { return _area.Width; }
            set { _area.Width = value; }
        }

        public virtual int Height
        {
            get { return _area.Height; }
            set { _area.Height = value; }
        }

        public Rectangle Boundary
        {
            get { return _area; }
        }

        public bool Contains(Point p)
        {
            return _area.Contains(p);
        }

        /// <summary>
        /// True when the point is on the resize grip of a selected, resizable object.
        /// </summary>
        public bool OnResizeGrip(Point p)
        {
            if (!Resizable || !Selected)
                return false;
            Rectangle grip = new Rectangle(_area.Right - RESIZE_GRIP_SIZE, _area.Bottom - RESIZE_GRIP_SIZE, RESIZE_GRIP_SIZE, RESIZE_GRIP_SIZE);
            return grip.Contains(p);
        }

        /// <summary>
        /// Lets every layer recompute what it derives from its boundary, after the object has been
        /// moved or sized.
        /// </summary>
        public virtual void UpdatePosition()
        {
            foreach (ObjectOverlay o in _layers)
                o.OnBoundaryChanged();
        }

        /// <summary>
        /// Paints the body, the layers in order, and the selection frame.
        /// </summary>
        public virtual void Paint(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush body = new SolidBrush(Color.FromArgb(60, 60, 66)))
            using (Pen edge = new Pen(Color.FromArgb(110, 110, 120)))
                UIGraphics.DrawFilledRoundRect(g, edge, body, _area.X, _area.Y, _area.Width - 1, _area.Height - 1, 3);
            PaintLayers(g);
            if (Selected)
            {
                using (Pen frame = new Pen(Color.Orange, 2))
                    g.DrawRectangle(frame, _area.X, _area.Y, _area.Width, _area.Height);
                if (Resizable)
                {
                    Point[] grip = { new Point(_area.Right, _area.Bottom - RESIZE_GRIP_SIZE),
                        new Point(_area.Right, _area.Bottom), new Point(_area.Right - RESIZE_GRIP_SIZE, _area.Bottom) };
                    g.FillPolygon(Brushes.Orange, grip);
                }
            }
        }

        protected virtual void PaintLayers(Graphics g)
        {
            foreach (ObjectOverlay o in _layers)
                o.Paint(g);
        }

        /// <summary>
        /// Called while items are dragged over the object, at a virtual point.
        /// </summary>
        public virtual void OnDragOver(object sender, int x, int y, DragDropObject ddObject)
        {
        }

        public virtual void OnDragLeave(object sender, int x, int y)
        {
        }

        /// <summary>
        /// A dropped display unit becomes the referenced object. Returns true when the drop
        /// changed the object; updateObject may be set to the entry that changed.
        /// </summary>
        public virtual bool OnDragDrop(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            if (ddObject.ObjectCount > 0 && ddObject.Reference[0].type == DragDropObjectType.DISPLAY_UNIT)
            {
                ReferencedObject = ddObject.Reference[0].reference;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A drop onto a selection of sub-components; by default the same as a plain drop.
        /// </summary>
        public virtual bool OnDragDropToSelectedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            return OnDragDrop(sender, x, y, ddObject, ref updateObject);
        }

        /// <summary>
        /// A drop onto a grouped sub-component; by default the same as a plain drop.
        /// </summary>
        public virtual bool OnDragDropToGroupedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            return OnDragDrop(sender, x, y, ddObject, ref updateObject);
        }

        public virtual bool HasUMDDeviceReference(UMDDevice umdDevice)
        {
            return false;
        }

        /// <summary>
        /// True when the virtual point is on a part of the object that handles the mouse itself
        /// (such as the buttons of a panel); the layout control then neither selects nor moves
        /// the object on a press there.
        /// </summary>
        public virtual bool SelectedSubComponents(Point p)
        {
            return false;
        }

        public virtual void OnMouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Called before the object is deleted from its layout, to release what it holds.
        /// </summary>
        public virtual void OnRemove()
        {
        }

        /// <summary>
        /// Moves the object from its grid to the layout of another table entry.
        /// </summary>
        public virtual void MoveToLayout(LayoutTable layoutWall)
        {
            LayoutGrid previous = ParentGrid;
            layoutWall.Layout.AddLayoutObject(this, null);
            if (previous != null && previous != layoutWall.Layout)
                previous.Remove(this);
        }
    }
}
