using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The canvas of the layout designers. It shows a LayoutGrid on a grid of
    /// LayoutGrid.GRID_UNIT pixels, zoomed and scrolled; the grid's objects are in virtual
    /// coordinates (zoom 1.0, no scrolling). With the left button it selects (Ctrl toggles),
    /// drags the selected objects (snapped to the grid), resizes a selected resizable object by
    /// its lower right grip, and drags a selection rectangle from empty space; in pan mode it
    /// scrolls instead. The right button selects the object under it. Delete removes the
    /// selection, the arrow keys move it one grid unit, Escape clears it, Ctrl+A selects all, and
    /// Ctrl with the wheel zooms. Drops and clicks are left to the form's event handlers; the
    /// control only tells an object, through OnDragLeave, that a drag has left it.
    /// </summary>
    public class MonitorWallControl : UserControl
    {
        public const float MIN_ZOOM = 0.25f;
        public const float MAX_ZOOM = 4.0f;
        public const float ZOOM_STEP = 1.25f;

        /// <summary>
        /// Free space, in grid units, kept right of and below the objects for scrolling and drops.
        /// </summary>
        private const int MARGIN_UNITS = 10;

        private LayoutGrid _layoutSource;
        private float _zoomFactor = 1.0f;
        private bool _panLayout;

        private Point _mouseDownLocation;                 // virtual
        private Point _panClientLocation;
        private bool _panning;
        private LayoutObject _resizeObject;
        private bool _changed;
        private Rectangle _dragSelectRectangle;
        private readonly Dictionary<LayoutObject, Point> _dragOrigins = new Dictionary<LayoutObject, Point>();
        private LayoutObject _dragOverObject;

        /// <summary>
        /// Raised when ZoomFactor changes.
        /// </summary>
        public event EventHandler ZoomChanged;

        public MonitorWallControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                ControlStyles.UserPaint | ControlStyles.Selectable, true);
            AutoScroll = true;
            AllowDrop = true;
            BackColor = Color.FromArgb(36, 36, 40);
        }

        public MonitorWallControl(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// The layout shown; setting it clears any drag in progress and fits the scroll area.
        /// </summary>
        public LayoutGrid LayoutSource
        {
            get { return _layoutSource; }
            set
            {
                EndMouseOperation();
                _layoutSource = value;
                UpdateTotalControlSize();
                Invalidate();
            }
        }

        public float ZoomFactor
        {
            get { return _zoomFactor; }
            set
            {
                float zoom = Math.Max(MIN_ZOOM, Math.Min(MAX_ZOOM, value));
                if (zoom == _zoomFactor)
                    return;
                // The virtual point at the centre of the view stays at the centre.
                Point centre = GetVirtualMouseLocation(ClientSize.Width / 2, ClientSize.Height / 2);
                _zoomFactor = zoom;
                UpdateTotalControlSize();
                AutoScrollPosition = new Point((int)(centre.X * zoom) - ClientSize.Width / 2, (int)(centre.Y * zoom) - ClientSize.Height / 2);
                Invalidate();
                if (ZoomChanged != null)
                    ZoomChanged(this, EventArgs.Empty);
            }
        }

        public void ZoomIn()
        {
            ZoomFactor = _zoomFactor * ZOOM_STEP;
        }

        public void ZoomOut()
        {
            ZoomFactor = _zoomFactor / ZOOM_STEP;
        }

        public void ResetZoom()
        {
            ZoomFactor = 1.0f;
        }

        /// <summary>
        /// When set, dragging with the left button scrolls the view and objects are not edited.
        /// </summary>
        public bool PanLayout
        {
            get { return _panLayout; }
            set
            {
                _panLayout = value;
                EndMouseOperation();
                Cursor = value ? Cursors.Hand : Cursors.Default;
            }
        }

        /// <summary>
        /// The virtual point under the mouse.
        /// </summary>
        public Point GetVirtualMouseLocation(MouseEventArgs e)
        {
            return GetVirtualMouseLocation(e.X, e.Y);
        }

        /// <summary>
        /// The virtual point (zoom 1.0, unscrolled) under a client point.
        /// </summary>
        public Point GetVirtualMouseLocation(int x, int y)
        {
            return new Point((int)Math.Floor((x - AutoScrollPosition.X) / _zoomFactor), (int)Math.Floor((y - AutoScrollPosition.Y) / _zoomFactor));
        }

        /// <summary>
        /// Fits the scroll area to the objects of the layout plus a margin, at the present zoom.
        /// </summary>
        public virtual void UpdateTotalControlSize()
        {
            int right = 0, bottom = 0;
            if (_layoutSource != null)
            {
                foreach (LayoutObject lo in _layoutSource.GridObjects)
                {
                    right = Math.Max(right, lo.Left + lo.Width);
                    bottom = Math.Max(bottom, lo.Top + lo.Height);
                }
            }
            int margin = MARGIN_UNITS * LayoutGrid.GRID_UNIT;
            AutoScrollMinSize = new Size((int)((right + margin) * _zoomFactor), (int)((bottom + margin) * _zoomFactor));
        }

        private static int Snap(int value)
        {
            return Math.Max(0, (int)Math.Round(value / (double)LayoutGrid.GRID_UNIT) * LayoutGrid.GRID_UNIT);
        }

        private void EndMouseOperation()
        {
            _panning = false;
            _resizeObject = null;
            _dragOrigins.Clear();
            if (_layoutSource != null)
            {
                _layoutSource.DragObjectsMode = false;
                _layoutSource.DragSelectMode = false;
            }
        }

        /// <summary>
        /// Marks the session modified and refits the scroll area after the layout was edited.
        /// </summary>
        private void LayoutEdited()
        {
            UpdateTotalControlSize();
            frmTallySystem.SetModifiedSession(true);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            if (_layoutSource == null)
                return;
            EndMouseOperation();
            Point p = GetVirtualMouseLocation(e);
            _mouseDownLocation = p;
            _changed = false;
            LayoutObject obj = _layoutSource.Contains(p);

            if (e.Button == MouseButtons.Right)
            {
                if (obj != null && obj.Selectable && !obj.Selected && !obj.SelectedSubComponents(p))
                {
                    _layoutSource.UnselectAll();
                    _layoutSource.SelectObject(obj);
                    Invalidate();
                }
                return;
            }
            if (e.Button != MouseButtons.Left)
                return;

            if (_panLayout)
            {
                _panning = true;
                _panClientLocation = e.Location;
                return;
            }

            bool toggle = (ModifierKeys & Keys.Control) == Keys.Control;
            if (obj != null && obj.OnResizeGrip(p))
            {
                _resizeObject = obj;
            }
            else if (obj != null && obj.SelectedSubComponents(p))
            {
                // The object handles presses on its own parts.
            }
            else if (obj != null && obj.Selectable)
            {
                if (toggle && obj.Selected)
                    _layoutSource.UnSelectObject(obj);
                else
                {
                    if (!toggle && !obj.Selected)
                        _layoutSource.UnselectAll();
                    _layoutSource.SelectObject(obj);
                    _layoutSource.DragObjectsMode = true;
                    foreach (LayoutObject selected in _layoutSource.SelectedObjects)
                        _dragOrigins[selected] = new Point(selected.Left, selected.Top);
                }
            }
            else if (obj == null)
            {
                if (!toggle)
                    _layoutSource.UnselectAll();
                _layoutSource.DragSelectMode = true;
                _dragSelectRectangle = new Rectangle(p, Size.Empty);
            }
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_layoutSource == null)
                return;
            Point p = GetVirtualMouseLocation(e);

            if (_panning)
            {
                Point scroll = new Point(-AutoScrollPosition.X - (e.X - _panClientLocation.X), -AutoScrollPosition.Y - (e.Y - _panClientLocation.Y));
                _panClientLocation = e.Location;
                AutoScrollPosition = scroll;
                Invalidate();
            }
            else if (_resizeObject != null)
            {
                int width = Math.Max(LayoutGrid.GRID_UNIT, Snap(p.X - _resizeObject.Left));
                int height = Math.Max(LayoutGrid.GRID_UNIT, Snap(p.Y - _resizeObject.Top));
                if (width != _resizeObject.Width || height != _resizeObject.Height)
                {
                    _resizeObject.Width = width;
                    _resizeObject.Height = height;
                    _resizeObject.UpdatePosition();
                    _changed = true;
                    Invalidate();
                }
            }
            else if (_layoutSource.DragObjectsMode && e.Button == MouseButtons.Left)
            {
                int dx = p.X - _mouseDownLocation.X;
                int dy = p.Y - _mouseDownLocation.Y;
                foreach (KeyValuePair<LayoutObject, Point> origin in _dragOrigins)
                {
                    int left = Snap(origin.Value.X + dx);
                    int top = Snap(origin.Value.Y + dy);
                    if (left != origin.Key.Left || top != origin.Key.Top)
                    {
                        origin.Key.Left = left;
                        origin.Key.Top = top;
                        _changed = true;
                    }
                }
                Invalidate();
            }
            else if (_layoutSource.DragSelectMode && e.Button == MouseButtons.Left)
            {
                _dragSelectRectangle = Rectangle.FromLTRB(Math.Min(p.X, _mouseDownLocation.X), Math.Min(p.Y, _mouseDownLocation.Y),
                    Math.Max(p.X, _mouseDownLocation.X), Math.Max(p.Y, _mouseDownLocation.Y));
                Invalidate();
            }
            else if (!_panLayout)
            {
                LayoutObject obj = _layoutSource.Contains(p);
                Cursor = (obj != null && obj.OnResizeGrip(p)) ? Cursors.SizeNWSE : Cursors.Default;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_layoutSource != null && e.Button == MouseButtons.Left)
            {
                if (_layoutSource.DragSelectMode)
                {
                    foreach (LayoutObject lo in _layoutSource.GridObjects)
                        if (lo.DragSelectable && lo.Boundary.IntersectsWith(_dragSelectRectangle))
                            _layoutSource.AddToSelectedObjects(lo);
                }
                if (_changed)
                    LayoutEdited();
                EndMouseOperation();
                Invalidate();
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (e.Delta > 0)
                    ZoomIn();
                else if (e.Delta < 0)
                    ZoomOut();
            }
            else
            {
                base.OnMouseWheel(e);
                Invalidate();
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            LayoutObject obj = null;
            if (_layoutSource != null)
            {
                Point client = PointToClient(new Point(drgevent.X, drgevent.Y));
                obj = _layoutSource.Contains(GetVirtualMouseLocation(client.X, client.Y));
            }
            if (obj != _dragOverObject)
                EndDragOver();
            _dragOverObject = obj;
            base.OnDragOver(drgevent);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            EndDragOver();
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            EndDragOver();
            Invalidate();
        }

        /// <summary>
        /// Tells the object last dragged over that the drag has left it.
        /// </summary>
        private void EndDragOver()
        {
            if (_dragOverObject != null)
            {
                Point p = GetVirtualMouseLocation(PointToClient(MousePosition).X, PointToClient(MousePosition).Y);
                _dragOverObject.OnDragLeave(this, p.X, p.Y);
                _dragOverObject = null;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (_layoutSource == null || e.Handled)
                return;
            int dx = 0, dy = 0;
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    if (_layoutSource.SelectedCount > 0)
                    {
                        foreach (LayoutObject lo in new List<LayoutObject>(_layoutSource.SelectedObjects))
                        {
                            lo.OnRemove();
                            _layoutSource.Remove(lo);
                        }
                        LayoutEdited();
                    }
                    break;
                case Keys.Escape:
                    _layoutSource.UnselectAll();
                    break;
                case Keys.A:
                    if (e.Control)
                        foreach (LayoutObject lo in _layoutSource.GridObjects)
                            if (lo.Selectable)
                                _layoutSource.AddToSelectedObjects(lo);
                    break;
                case Keys.Left:
                    dx = -LayoutGrid.GRID_UNIT;
                    break;
                case Keys.Right:
                    dx = LayoutGrid.GRID_UNIT;
                    break;
                case Keys.Up:
                    dy = -LayoutGrid.GRID_UNIT;
                    break;
                case Keys.Down:
                    dy = LayoutGrid.GRID_UNIT;
                    break;
                default:
                    return;
            }
            if (dx != 0 || dy != 0)
            {
                bool moved = false;
                foreach (LayoutObject lo in _layoutSource.SelectedObjects)
                {
                    if (lo.Left + dx >= 0 && lo.Top + dy >= 0)
                    {
                        lo.Left += dx;
                        lo.Top += dy;
                        moved = true;
                    }
                }
                if (moved)
                    LayoutEdited();
                e.Handled = true;
            }
            Invalidate();
        }

        /// <summary>
        /// Paints the grid, the objects and the selection rectangle. The graphics are left in
        /// virtual coordinates, so an override that paints after base.OnPaint draws in the same
        /// coordinates as the objects.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            g.ScaleTransform(_zoomFactor, _zoomFactor);
            RectangleF visible = g.VisibleClipBounds;
            PaintGrid(g, visible);
            if (_layoutSource == null)
                return;

            Rectangle clip = Rectangle.Ceiling(visible);
            clip.Inflate(4, 4);
            foreach (LayoutObject lo in _layoutSource.GridObjects)
                if (lo.Boundary.IntersectsWith(clip))
                    lo.Paint(g);

            if (_layoutSource.DragSelectMode && _dragSelectRectangle.Width > 0 && _dragSelectRectangle.Height > 0)
            {
                using (SolidBrush fill = new SolidBrush(Color.FromArgb(40, Color.DeepSkyBlue)))
                    g.FillRectangle(fill, _dragSelectRectangle);
                using (Pen edge = new Pen(Color.DeepSkyBlue) { DashStyle = DashStyle.Dash })
                    g.DrawRectangle(edge, _dragSelectRectangle);
            }
        }

        /// <summary>
        /// Grid lines every unit, stronger every ten units, over the visible virtual area.
        /// </summary>
        private void PaintGrid(Graphics g, RectangleF visible)
        {
            int unit = LayoutGrid.GRID_UNIT;
            int first = Math.Max(0, (int)(visible.Left / unit));
            int last = (int)(visible.Right / unit) + 1;
            int top = Math.Max(0, (int)(visible.Top / unit));
            int bottom = (int)(visible.Bottom / unit) + 1;
            using (Pen minor = new Pen(Color.FromArgb(48, 48, 54)))
            using (Pen major = new Pen(Color.FromArgb(64, 64, 72)))
            {
                for (int i = first; i <= last; i++)
                    g.DrawLine((i % 10 == 0) ? major : minor, i * unit, top * unit, i * unit, bottom * unit);
                for (int j = top; j <= bottom; j++)
                    g.DrawLine((j % 10 == 0) ? major : minor, first * unit, j * unit, last * unit, j * unit);
            }
        }
    }
}
