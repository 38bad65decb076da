using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The tally-map designer canvas of one map. Its layout holds a TallyMapObject with the input
    /// axis, the output axis and the output drop target; the crosspoint grid is shown by a
    /// TallyMapScrollControl placed right of the VERTICAL axis and below the HORIZONTAL one. The
    /// inputs start on the VERTICAL axis (rows) and the outputs on the HORIZONTAL one (columns);
    /// FlipAxis swaps them. With frozen axes the axes stay in place and the grid pans inside the
    /// scroll control (the axes follow its position); otherwise the whole map scrolls in this
    /// control. Outputs dragged from the trees are added at the end of the output axis.
    /// </summary>
    public class TallyMapControl : MonitorWallControl
    {
        /// <summary>
        /// What an input's label on the axis shows. Saved as its number, so the values must not
        /// change.
        /// </summary>
        public enum InputLabelingType
        {
            INPUT_NAME = 0,
            TALLY_MAP_INPUT_LABEL = 1,
            DESCRIPTION = 2
        }

        /// <summary>
        /// The labeling chosen for the inputs of one name.
        /// </summary>
        public class InputAxisLabeling
        {
            public string _inputName;
            public InputLabelingType _labelType;

            public InputAxisLabeling(string inputName, InputLabelingType labelType)
            {
                _inputName = inputName;
                _labelType = labelType;
            }

            public string InputName
            {
                get { return _inputName; }
            }
        }

        private TallyMap _tallyMap;
        private int _originX;
        private int _originY;
        private TallyMapAxisOverlay _inputAxisOverlay;
        private TallyMapAxisOverlay _outputAxisOverlay;
        private TallyMapGridOverlay _gridOverlay;
        private TallyMapDragDropOverlay _dragDropOverlay;
        private TallyMapScrollControl _scrollControl;
        private TallyMapObject _tallyMapObject;
        private readonly List<InputAxisLabeling> _inputLabelingTable = new List<InputAxisLabeling>();
        private bool _freezeAxis = true;
        private DragDropEffects _dragEffect = DragDropEffects.None;

        public TallyMapControl()
        {
        }

        public TallyMapControl(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The map shown, or null before Initialize.
        /// </summary>
        public TallyMap TallyMap
        {
            get { return _tallyMap; }
        }

        public bool FreezeAxisFlag
        {
            get { return _freezeAxis; }
        }

        /// <summary>
        /// Prepares the canvas: an empty layout, axes frozen.
        /// </summary>
        public void InitializeControl()
        {
            LayoutSource = new LayoutGrid();
            _freezeAxis = true;
        }

        /// <summary>
        /// Builds the designer of a map, with the input axis in the given orientation and the
        /// corner of the axes at (x, y). The outputs are added after this, and
        /// AddTallyControlsToLayout puts the parts on the canvas.
        /// </summary>
        public void Initialize(TallyMap tallyMap, TallyMapAxisOverlay.Orientation inputOrientation, int x, int y, int width, int height)
        {
            Size = new Size(width, height);
            _tallyMap = tallyMap;
            _originX = x;
            _originY = y;
            if (LayoutSource == null)
                LayoutSource = new LayoutGrid();

            TallyMapAxisOverlay.Orientation outputOrientation = (inputOrientation == TallyMapAxisOverlay.Orientation.VERTICAL)
                ? TallyMapAxisOverlay.Orientation.HORIZONTAL : TallyMapAxisOverlay.Orientation.VERTICAL;
            _inputAxisOverlay = new TallyMapAxisOverlay(this, TallyMapAxisOverlay.IOType.INPUT, inputOrientation);
            _outputAxisOverlay = new TallyMapAxisOverlay(this, TallyMapAxisOverlay.IOType.OUTPUT, outputOrientation);
            _gridOverlay = new TallyMapGridOverlay(this, x, y, GetVerticalAxisOverlay(), GetHorizontalAxisOverlay());
            _scrollControl = new TallyMapScrollControl(this, _gridOverlay);
            _tallyMapObject = new TallyMapObject(this);
            _dragDropOverlay = new TallyMapDragDropOverlay(_tallyMapObject, _outputAxisOverlay);
            _tallyMapObject.AddOverlay(_inputAxisOverlay);
            _tallyMapObject.AddOverlay(_outputAxisOverlay);
            _tallyMapObject.AddOverlay(_dragDropOverlay);

            tallyMap.GetTallyMapInputs().ListChanged += TallyMapInputs_ListChanged;
            UpdateTallyMapLayout();
        }

        /// <summary>
        /// Puts the map object on the canvas and the grid's scroll control in this control, and
        /// lays them out. Calling it again only lays them out.
        /// </summary>
        public void AddTallyControlsToLayout()
        {
            if (_tallyMap == null)
                return;
            if (!LayoutSource.GridObjects.Contains(_tallyMapObject))
                LayoutSource.AddLayoutObject(_tallyMapObject, _tallyMap);
            if (!Controls.Contains(_scrollControl))
                Controls.Add(_scrollControl);
            UpdateTallyMapLayout();
        }

        public TallyMapAxisOverlay GetInputAxisOverlay()
        {
            return _inputAxisOverlay;
        }

        public TallyMapAxisOverlay GetOutputAxisOverlay()
        {
            return _outputAxisOverlay;
        }

        public TallyMapGridOverlay GetGridOverlay()
        {
            return _gridOverlay;
        }

        public List<InputAxisLabeling> GetInputLabelingTable()
        {
            return _inputLabelingTable;
        }

        private TallyMapAxisOverlay GetVerticalAxisOverlay()
        {
            return (_inputAxisOverlay.AxisOrientation == TallyMapAxisOverlay.Orientation.VERTICAL) ? _inputAxisOverlay : _outputAxisOverlay;
        }

        private TallyMapAxisOverlay GetHorizontalAxisOverlay()
        {
            return (_inputAxisOverlay.AxisOrientation == TallyMapAxisOverlay.Orientation.VERTICAL) ? _outputAxisOverlay : _inputAxisOverlay;
        }

        /// <summary>
        /// The grid's pan inside its scroll control (zero or negative); zero while the axes are
        /// not frozen.
        /// </summary>
        public Point GetGridScrollPos()
        {
            return (_scrollControl != null) ? _scrollControl.ScrollPos : Point.Empty;
        }

        /// <summary>
        /// Swaps the orientations of the input and output axes, so rows become columns.
        /// </summary>
        public void FlipAxis()
        {
            if (_tallyMap == null)
                return;
            TallyMapAxisOverlay.Orientation inputOrientation = _inputAxisOverlay.AxisOrientation;
            _inputAxisOverlay.AxisOrientation = _outputAxisOverlay.AxisOrientation;
            _outputAxisOverlay.AxisOrientation = inputOrientation;
            _gridOverlay.Unselect();
            UpdateTallyMapLayout();
        }

        /// <summary>
        /// Freezes the axes (the grid pans under them) or lets the whole map scroll.
        /// </summary>
        public void FreezeAxis(bool freeze)
        {
            _freezeAxis = freeze;
            AutoScrollPosition = Point.Empty;
            UpdateTallyMapLayout();
        }

        /// <summary>
        /// Places the axes around the grid, sizes the grid and its scroll control, and fits the
        /// canvas. Run after any change of the items, the orientation or the freeze mode.
        /// </summary>
        public void UpdateTallyMapLayout()
        {
            if (_tallyMapObject == null)
                return;

            TallyMapAxisOverlay vertical = GetVerticalAxisOverlay();
            TallyMapAxisOverlay horizontal = GetHorizontalAxisOverlay();
            int gridX = _originX + vertical.V_ITEM_WIDTH;
            int gridY = _originY + horizontal.SlantHeight;

            vertical.Left = _originX;
            vertical.Top = gridY;
            vertical.BuildShapeCache(false);
            horizontal.Left = gridX - horizontal.SlantWidth;
            horizontal.Top = _originY;
            horizontal.BuildShapeCache(false);
            _gridOverlay.SetGridAxis(horizontal, vertical);
            _dragDropOverlay.SetOutputAxisOverlay(_outputAxisOverlay);

            Rectangle area = Rectangle.Union(Rectangle.Union(vertical.Boundary, horizontal.Boundary), _dragDropOverlay.Boundary);
            area = Rectangle.Union(area, new Rectangle(gridX, gridY, _gridOverlay.Width, _gridOverlay.Height));
            _tallyMapObject.SetArea(area);
            UpdateTotalControlSize();

            if (_freezeAxis)
                _scrollControl.Bounds = new Rectangle(gridX, gridY, Math.Max(1, ClientSize.Width - gridX), Math.Max(1, ClientSize.Height - gridY));
            else
                _scrollControl.Bounds = new Rectangle(gridX + AutoScrollPosition.X, gridY + AutoScrollPosition.Y, _gridOverlay.Width, _gridOverlay.Height);
            _gridOverlay.UpdateGridDimensions();
            _scrollControl.SetScrollRange(_freezeAxis);
            RefreshTallyMap();
        }

        /// <summary>
        /// Repaints the axes and the grid.
        /// </summary>
        public void RefreshTallyMap()
        {
            Invalidate();
            if (_scrollControl != null)
                _scrollControl.Invalidate();
        }

        /// <summary>
        /// Marks the axis items of the grid cell under the pointer (-1 for none).
        /// </summary>
        public void HighlightAxisItems(int row, int col)
        {
            if (_tallyMap == null)
                return;
            GetVerticalAxisOverlay().HighlightItem(row);
            GetHorizontalAxisOverlay().HighlightItem(col);
            Invalidate();
        }

        /// <summary>
        /// With frozen axes the canvas does not scroll: the grid scrolls in its own control.
        /// </summary>
        public override void UpdateTotalControlSize()
        {
            if (_freezeAxis && _tallyMap != null)
                AutoScrollMinSize = Size.Empty;
            else
                base.UpdateTotalControlSize();
        }

        private void TallyMapInputs_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(new MethodInvoker(UpdateTallyMapLayout));
            else
                UpdateTallyMapLayout();
        }

        /// <summary>
        /// No zoom: the grid is drawn at full size in its own control.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (_freezeAxis && _scrollControl != null)
                _scrollControl.ScrollByWheel(e.Delta);
            else if ((ModifierKeys & Keys.Control) != Keys.Control)
                base.OnMouseWheel(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (_freezeAxis)
                UpdateTallyMapLayout();
        }

        /// <summary>
        /// The canvas has nothing to select, so a press on empty space starts no selection
        /// rectangle.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (LayoutSource != null)
                LayoutSource.DragSelectMode = false;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (_tallyMap == null)
                return;
            _inputAxisOverlay.OnMouseClick(e);
            _outputAxisOverlay.OnMouseClick(e);
            if (_dragDropOverlay.GetHitPointIndex(GetVirtualMouseLocation(e)) >= 0)
                _dragDropOverlay.OnMouseClick(e);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            ProcessDragEnter(drgevent);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            ProcessDragOver(drgevent);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            ProcessDragLeave();
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            ProcessDragDrop(drgevent);
        }

        private Point GetVirtualDragLocation(DragEventArgs drgevent)
        {
            Point client = PointToClient(new Point(drgevent.X, drgevent.Y));
            return GetVirtualMouseLocation(client.X, client.Y);
        }

        /// <summary>
        /// Tree drags of outputs (UMDs, GPI outputs, RCP LED outputs, output controls) are taken;
        /// the drop target shows while they are over the map. Also used by the scroll control.
        /// </summary>
        public void ProcessDragEnter(DragEventArgs drgevent)
        {
            if (_tallyMap == null || frmTallySystem.mainFormControl == null)
            {
                drgevent.Effect = DragDropEffects.None;
                return;
            }
            frmTallySystem.mainFormControl.DoDragAcceptance(ref drgevent, "UMD", "GPIOUT", "CPanelLED", "Destination");
            _dragEffect = drgevent.Effect;
            _dragDropOverlay.ShowOverlay(_dragEffect != DragDropEffects.None);
            Invalidate();
        }

        public void ProcessDragOver(DragEventArgs drgevent)
        {
            drgevent.Effect = _dragEffect;
            if (_tallyMap != null && _dragEffect != DragDropEffects.None)
                _dragDropOverlay.OnDragOver(GetVirtualDragLocation(drgevent), null);
        }

        public void ProcessDragLeave()
        {
            if (_tallyMap == null)
                return;
            _dragDropOverlay.OnDragLeave();
            Invalidate();
        }

        /// <summary>
        /// Adds the dropped outputs at the end of the output axis, wherever they are dropped on the
        /// map.
        /// </summary>
        public void ProcessDragDrop(DragEventArgs drgevent)
        {
            if (_tallyMap == null || _dragEffect == DragDropEffects.None)
                return;
            string[] formats = drgevent.Data.GetFormats();
            if (formats.Length == 0 || !drgevent.Data.GetDataPresent(formats[0], false))
                return;
            List<TreeNode> nodes = drgevent.Data.GetData(formats[0]) as List<TreeNode>;
            DragDropObject ddObject = frmTallySystem.mainFormControl.BuildDragDropRequest(nodes);
            if (ddObject != null)
                _dragDropOverlay.OnDragDrop(GetVirtualDragLocation(drgevent), ddObject);
            _dragEffect = DragDropEffects.None;
        }
    }
}
