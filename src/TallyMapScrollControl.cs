using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The child control of a TallyMapControl that shows the crosspoint grid. With frozen axes it
    /// fills the control right of and below the axes and pans the grid with its scroll bars, the
    /// mouse wheel or a drag; otherwise it is as large as the grid and the whole map scrolls in the
    /// TallyMapControl (a drag then scrolls that). It passes the mouse to the grid overlay (hover
    /// shows the cell's row, column and names; a click sets or clears a crosspoint; a right click
    /// opens the grid menu) and drag-and-drop to the TallyMapControl.
    /// </summary>
    public class TallyMapScrollControl : ScrollableControl
    {
        /// <summary>
        /// A grid cell: column x, row y.
        /// </summary>
        public class XYPair
        {
            public int x;
            public int y;

            public XYPair(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// The edges of the grid a pan ran into.
        /// </summary>
        [Flags]
        public enum MoveResultFlags
        {
            NONE = 0,
            BOUNDARY_LEFT = 1,
            BOUNDARY_TOP = 2,
            BOUNDARY_RIGHT = 4,
            BOUNDARY_BOTTOM = 8
        }

        public class MoveResult
        {
            public MoveResultFlags moveResult = MoveResultFlags.NONE;
        }

        /// <summary>
        /// Mouse travel, in pixels, after which a press pans instead of clicking.
        /// </summary>
        private const int PAN_THRESHOLD = 4;

        private readonly TallyMapControl _parentTallyMapControl;
        private readonly TallyMapGridOverlay _gridOverlay;
        private Point _scrollPos;
        private bool _panGrid;
        private bool _mouseDown;
        private bool _panned;
        private Point _panStartMouse;
        private Point _panStartScroll;
        private TallyMapScrollControl.XYPair _hoverCell;

        public TallyMapScrollControl(TallyMapControl parentTallyMapControl, TallyMapGridOverlay gridOverlay)
        {
            _parentTallyMapControl = parentTallyMapControl;
            _gridOverlay = gridOverlay;
            _gridOverlay.SetParentControl(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.Selectable, false);
            AllowDrop = true;
            BackColor = parentTallyMapControl.BackColor;
        }

        /// <summary>
        /// The grid's pan (zero or negative): the grid point at the control's top left is
        /// (-X, -Y).
        /// </summary>
        public Point ScrollPos
        {
            get { return _scrollPos; }
        }

        /// <summary>
        /// With panGrid the scroll range is the grid's size; otherwise the control shows the grid
        /// unpanned.
        /// </summary>
        public void SetScrollRange(bool panGrid)
        {
            _panGrid = panGrid;
            AutoScroll = panGrid;
            if (panGrid)
                AutoScrollMinSize = new Size(_gridOverlay.Width, _gridOverlay.Height);
            else
            {
                AutoScrollMinSize = Size.Empty;
                AutoScrollPosition = Point.Empty;
            }
            SyncGridPosition();
        }

        /// <summary>
        /// Scrolls the grid by a mouse-wheel movement.
        /// </summary>
        public void ScrollByWheel(int delta)
        {
            if (!_panGrid)
                return;
            AutoScrollPosition = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y - delta / 120 * 3 * TallyMapGridOverlay.TALLYMAP_GRID_HEIGHT);
            SyncGridPosition();
            Invalidate();
        }

        /// <summary>
        /// Moves the grid's view to the scroll position; the axes follow it.
        /// </summary>
        private void SyncGridPosition()
        {
            Point scroll = _panGrid ? AutoScrollPosition : Point.Empty;
            Point pos = _gridOverlay.MoveViewingWindow(scroll.X, scroll.Y, true);
            if (pos != _scrollPos)
            {
                _scrollPos = pos;
                _parentTallyMapControl.Invalidate();
            }
        }

        /// <summary>
        /// A point of this control as the grid overlay's hit test takes it.
        /// </summary>
        private Point ToGridPoint(Point p)
        {
            return new Point(p.X - _scrollPos.X + _gridOverlay.Left, p.Y - _scrollPos.Y + _gridOverlay.Top);
        }

        private void SetHoverCell(TallyMapScrollControl.XYPair cell)
        {
            if (cell == null && _hoverCell == null)
                return;
            if (cell != null && _hoverCell != null && cell.x == _hoverCell.x && cell.y == _hoverCell.y)
                return;
            _hoverCell = cell;
            if (cell != null)
                _gridOverlay.SelectRowCol(cell.y, cell.x);
            else
                _gridOverlay.Unhighlight();
            _parentTallyMapControl.HighlightAxisItems(cell != null ? cell.y : -1, cell != null ? cell.x : -1);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            SyncGridPosition();
            _gridOverlay.Paint(e.Graphics);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            SyncGridPosition();
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            SyncGridPosition();
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _parentTallyMapControl.Focus();
            _gridOverlay.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                ScrollableControl target = _panGrid ? (ScrollableControl)this : _parentTallyMapControl;
                _mouseDown = true;
                _panned = false;
                _panStartMouse = Control.MousePosition;
                _panStartScroll = new Point(-target.AutoScrollPosition.X, -target.AutoScrollPosition.Y);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_mouseDown)
            {
                Point mouse = Control.MousePosition;
                int dx = mouse.X - _panStartMouse.X;
                int dy = mouse.Y - _panStartMouse.Y;
                if (_panned || Math.Abs(dx) > PAN_THRESHOLD || Math.Abs(dy) > PAN_THRESHOLD)
                {
                    _panned = true;
                    ScrollableControl target = _panGrid ? (ScrollableControl)this : _parentTallyMapControl;
                    target.AutoScrollPosition = new Point(_panStartScroll.X - dx, _panStartScroll.Y - dy);
                    SyncGridPosition();
                    Invalidate();
                    _parentTallyMapControl.Invalidate();
                }
                return;
            }
            SetHoverCell(_gridOverlay.GetHitPointIndexes(ToGridPoint(e.Location)));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _mouseDown = false;
            // The grid shows the hand cursor on the main form while the button is down.
            if (frmTallySystem.mainFormControl != null)
                frmTallySystem.mainFormControl.Cursor = Cursors.Default;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!_panned)
                _gridOverlay.OnMouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            _gridOverlay.OnMouseDoubleClick(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHoverCell(null);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            _parentTallyMapControl.ProcessDragEnter(drgevent);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            SetHoverCell(null);
            _gridOverlay.OnDragOver(Point.Empty, null);
            _parentTallyMapControl.ProcessDragOver(drgevent);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            _parentTallyMapControl.ProcessDragLeave();
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            _parentTallyMapControl.ProcessDragDrop(drgevent);
            Invalidate();
        }
    }
}
