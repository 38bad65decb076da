using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One axis of the tally-map designer: the inputs of the map, or the output devices dropped on
    /// the map. A VERTICAL axis lists its items down the left of the grid (they are the rows), a
    /// HORIZONTAL axis lists them across the top as slanted labels (the columns). Item i sits on
    /// grid row or column i. While the grid is panned inside its scroll control (frozen axes) the
    /// items follow the grid's scroll position and are clipped to the axis band.
    /// </summary>
    public class TallyMapAxisOverlay : ObjectOverlay, ITallyMapComponent
    {
        public enum Orientation
        {
            VERTICAL,
            HORIZONTAL
        }

        public enum IOType
        {
            INPUT,
            OUTPUT
        }

        /// <summary>
        /// What the map keeps for an output on its axis: a locked output's crosspoints cannot be
        /// changed from the grid.
        /// </summary>
        public class OutputItemProperties
        {
            public bool Locked;

            public bool IsLocked()
            {
                return Locked;
            }
        }

        /// <summary>
        /// Slant of the HORIZONTAL labels, in degrees from the horizontal.
        /// </summary>
        public const double SLANT_ANGLE = 60.0;

        public readonly int V_ITEM_WIDTH = 160;
        public readonly int V_ITEM_HEIGHT = TallyMapGridOverlay.TALLYMAP_GRID_HEIGHT;
        public readonly int H_ITEM_WIDTH = TallyMapGridOverlay.TALLYMAP_GRID_WIDTH;
        /// <summary>
        /// Length of a HORIZONTAL label along its slant.
        /// </summary>
        public readonly int H_ITEM_HEIGHT = 160;

        private const int FAR = 1 << 20;

        private readonly TallyMapControl _parentControl;
        private readonly IOType _ioType;
        private Orientation _orientation;
        private readonly ArrayList _outputItems = new ArrayList();
        private readonly Hashtable _outputItemProperties = new Hashtable();
        private readonly List<GraphicsPath> _itemShapes = new List<GraphicsPath>();
        private int _highlightIndex = -1;
        private ContextMenuStrip _rightClickMenu;
        private readonly Pen _itemBorder = new Pen(Color.FromArgb(20, 20, 20));

        public TallyMapAxisOverlay(TallyMapControl parentControl, IOType ioType, Orientation orientation)
        {
            _parentControl = parentControl;
            _ioType = ioType;
            _orientation = orientation;
        }

        public Orientation AxisOrientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        public IOType AxisIOType
        {
            get { return _ioType; }
        }

        /// <summary>
        /// Set by the grid while rows are scrolled out above it; shown on the HORIZONTAL axis.
        /// </summary>
        public bool ShowScrollUpArrows { get; set; }

        /// <summary>
        /// Set by the grid while columns are scrolled out to its left; shown on the VERTICAL axis.
        /// </summary>
        public bool ShowScrollLeftArrows { get; set; }

        /// <summary>
        /// Horizontal shift of a slanted label's foot from its head.
        /// </summary>
        public int SlantWidth
        {
            get { return (int)Math.Round(H_ITEM_HEIGHT * Math.Cos(SLANT_ANGLE * Math.PI / 180.0)); }
        }

        /// <summary>
        /// Height of the band of slanted labels.
        /// </summary>
        public int SlantHeight
        {
            get { return (int)Math.Round(H_ITEM_HEIGHT * Math.Sin(SLANT_ANGLE * Math.PI / 180.0)); }
        }

        public Control GetParentControl()
        {
            return _parentControl;
        }

        /// <summary>
        /// The items in axis order. Inputs are the map's inputs, one per name (the first of each
        /// name in the order they were added, which is the order they are saved in); outputs are
        /// UMDDevice, GPIOutput, CPanelLED or Destination entries.
        /// </summary>
        public IList GetItems()
        {
            if (_ioType == IOType.OUTPUT)
                return _outputItems;

            List<TallyMapInput> inputs = new List<TallyMapInput>();
            TallyMap map = _parentControl.TallyMap;
            if (map != null)
            {
                HashSet<string> names = new HashSet<string>();
                foreach (TallyMapInput input in map.GetTallyMapInputs().GetUnsortedList())
                {
                    if (!string.IsNullOrEmpty(input.Name) && names.Add(input.Name))
                        inputs.Add(input);
                }
            }
            return inputs;
        }

        /// <summary>
        /// Adds an output at the end of the axis, unlocked. An output already on the axis is left
        /// as it is.
        /// </summary>
        public void AddItem(object item)
        {
            if (_ioType == IOType.OUTPUT && !_outputItems.Contains(item))
            {
                _outputItems.Add(item);
                _outputItemProperties[item] = new OutputItemProperties();
            }
        }

        /// <summary>
        /// Takes an output off the axis (when it is deleted, for instance).
        /// </summary>
        public void RemoveItem(object item)
        {
            if (_outputItems.Contains(item))
            {
                _outputItems.Remove(item);
                _outputItemProperties.Remove(item);
                _parentControl.UpdateTallyMapLayout();
            }
        }

        /// <summary>
        /// Inserts the dropped outputs at index, in drop order, skipping those already on the axis.
        /// Returns false when an item is not an output (UMD, GPI output, RCP LED output or output
        /// control); the others are still inserted.
        /// </summary>
        public bool InsertItemsToOutputAxis(int index, DragDropObject ddObject)
        {
            if (_ioType != IOType.OUTPUT)
                return false;

            bool allAccepted = true;
            bool inserted = false;
            index = Math.Max(0, Math.Min(index, _outputItems.Count));
            foreach (TargetReferenceObject target in ddObject.Reference)
            {
                object item = target.reference;
                if (item is UMDDevice || item is GPIOutput || item is CPanelLED || item is Destination)
                {
                    if (!_outputItems.Contains(item))
                    {
                        _outputItems.Insert(index++, item);
                        _outputItemProperties[item] = new OutputItemProperties();
                        inserted = true;
                    }
                }
                else
                    allAccepted = false;
            }

            if (inserted)
            {
                _parentControl.UpdateTallyMapLayout();
                frmTallySystem.SetModifiedSession(true);
            }
            return allAccepted;
        }

        /// <summary>
        /// The properties of an output on the axis, or null for any other object.
        /// </summary>
        public OutputItemProperties GetOutputItemProperty(object item)
        {
            return (OutputItemProperties)_outputItemProperties[item];
        }

        /// <summary>
        /// Sizes the axis to its items and rebuilds their outlines at their unscrolled places;
        /// Left and Top must be set first.
        /// </summary>
        public void BuildShapeCache(bool invalidate)
        {
            foreach (GraphicsPath path in _itemShapes)
                path.Dispose();
            _itemShapes.Clear();

            int count = GetItems().Count;
            if (_orientation == Orientation.VERTICAL)
            {
                _boundary.Width = V_ITEM_WIDTH;
                _boundary.Height = count * V_ITEM_HEIGHT;
                for (int i = 0; i < count; i++)
                    _itemShapes.Add(UIGraphics.MakeChippedRect(Left, Top + i * V_ITEM_HEIGHT, V_ITEM_WIDTH, V_ITEM_HEIGHT));
            }
            else
            {
                _boundary.Width = count * H_ITEM_WIDTH + SlantWidth;
                _boundary.Height = SlantHeight;
                for (int i = 0; i < count; i++)
                    _itemShapes.Add(UIGraphics.MakeSlantedChippedRect(Left + i * H_ITEM_WIDTH, Top, H_ITEM_WIDTH, H_ITEM_HEIGHT, SLANT_ANGLE));
            }

            if (invalidate)
                _parentControl.Invalidate();
        }

        /// <summary>
        /// The band the items are drawn in: from the axis start to far past its end.
        /// </summary>
        private Rectangle GetBand()
        {
            if (_orientation == Orientation.VERTICAL)
                return new Rectangle(Left, Top, V_ITEM_WIDTH + 1, FAR);
            return new Rectangle(Left, Top, FAR, SlantHeight + 1);
        }

        /// <summary>
        /// How far the items are moved by the grid's scroll position.
        /// </summary>
        private Point GetItemShift()
        {
            Point scroll = _parentControl.GetGridScrollPos();
            return (_orientation == Orientation.VERTICAL) ? new Point(0, scroll.Y) : new Point(scroll.X, 0);
        }

        /// <summary>
        /// The index of the item under a virtual point of the tally-map control, or -1.
        /// </summary>
        public int GetHitPointIndex(Point mousePosition)
        {
            if (GetItems().Count != _itemShapes.Count)
                BuildShapeCache(false);
            if (!GetBand().Contains(mousePosition))
                return -1;
            Point shift = GetItemShift();
            PointF p = new PointF(mousePosition.X - shift.X, mousePosition.Y - shift.Y);
            for (int i = 0; i < _itemShapes.Count; i++)
            {
                if (UIGraphics.PointInPoly(_itemShapes[i].PathPoints, p))
                    return i;
            }
            return -1;
        }

        public void HighlightItem(int i)
        {
            _highlightIndex = i;
        }

        public void Unhighlight()
        {
            _highlightIndex = -1;
        }

        public ContextMenuStrip RightClickMenu
        {
            get { return _rightClickMenu; }
        }

        /// <summary>
        /// The text shown for an item: an input as its labeling choice says, an output by its
        /// displayed name.
        /// </summary>
        private string GetItemText(object item)
        {
            TallyMapInput input = item as TallyMapInput;
            if (input == null)
                return ((ITableEntry)item).DisplayedName ?? "";

            string text = null;
            switch (GetLabelType(input.Name))
            {
                case TallyMapControl.InputLabelingType.TALLY_MAP_INPUT_LABEL:
                    text = input.GetMonitorControl().TallyMapInputLabel;
                    break;
                case TallyMapControl.InputLabelingType.DESCRIPTION:
                    text = input.ControlDescription;
                    break;
            }
            return string.IsNullOrEmpty(text) ? input.Name : text;
        }

        private TallyMapControl.InputLabelingType GetLabelType(string inputName)
        {
            foreach (TallyMapControl.InputAxisLabeling label in _parentControl.GetInputLabelingTable())
            {
                if (label._inputName == inputName)
                    return label._labelType;
            }
            return TallyMapControl.InputLabelingType.INPUT_NAME;
        }

        private void SetLabelType(string inputName, TallyMapControl.InputLabelingType labelType)
        {
            List<TallyMapControl.InputAxisLabeling> table = _parentControl.GetInputLabelingTable();
            TallyMapControl.InputAxisLabeling entry = table.Find(l => l._inputName == inputName);
            if (entry != null)
                entry._labelType = labelType;
            else
                table.Add(new TallyMapControl.InputAxisLabeling(inputName, labelType));
            frmTallySystem.SetModifiedSession(true);
            _parentControl.Invalidate();
        }

        /// <summary>
        /// A right click on an item opens its menu: the labeling of an input, or lock and remove
        /// for an output.
        /// </summary>
        public void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            int index = GetHitPointIndex(_parentControl.GetVirtualMouseLocation(e));
            if (index < 0)
                return;

            object item = GetItems()[index];
            _rightClickMenu = new ContextMenuStrip();
            if (_ioType == IOType.INPUT)
            {
                string name = ((TallyMapInput)item).Name;
                TallyMapControl.InputLabelingType current = GetLabelType(name);
                AddLabelMenuItem("Label with Input &Name", name, TallyMapControl.InputLabelingType.INPUT_NAME, current);
                AddLabelMenuItem("Label with Tally Map Input &Label", name, TallyMapControl.InputLabelingType.TALLY_MAP_INPUT_LABEL, current);
                AddLabelMenuItem("Label with &Description", name, TallyMapControl.InputLabelingType.DESCRIPTION, current);
            }
            else
            {
                OutputItemProperties properties = GetOutputItemProperty(item);
                ToolStripMenuItem lockItem = new ToolStripMenuItem("&Lock Output", null, delegate
                {
                    properties.Locked = !properties.Locked;
                    frmTallySystem.SetModifiedSession(true);
                    _parentControl.RefreshTallyMap();
                });
                lockItem.Checked = properties.IsLocked();
                ToolStripMenuItem removeItem = new ToolStripMenuItem("&Remove Output from Axis", null, delegate { RemoveOutputFromAxis(item); });
                removeItem.Enabled = !properties.IsLocked();
                _rightClickMenu.Items.Add(lockItem);
                _rightClickMenu.Items.Add(removeItem);
            }
            _rightClickMenu.Show(_parentControl, e.Location);
        }

        private void AddLabelMenuItem(string text, string inputName, TallyMapControl.InputLabelingType labelType, TallyMapControl.InputLabelingType current)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text, null, delegate { SetLabelType(inputName, labelType); });
            menuItem.Checked = (labelType == current);
            _rightClickMenu.Items.Add(menuItem);
        }

        /// <summary>
        /// Clears the output's crosspoints (which restores its own style), then takes it off the
        /// axis.
        /// </summary>
        private void RemoveOutputFromAxis(object item)
        {
            int outputIndex = _outputItems.IndexOf(item);
            TallyMapGridOverlay grid = _parentControl.GetGridOverlay();
            int inputCount = _parentControl.GetInputAxisOverlay().GetItems().Count;
            for (int i = 0; i < inputCount; i++)
            {
                int row = (_orientation == Orientation.VERTICAL) ? outputIndex : i;
                int col = (_orientation == Orientation.VERTICAL) ? i : outputIndex;
                if (grid.CrosspointSelected(row, col))
                    grid.SelectCrossPoint(row, col);
            }
            RemoveItem(item);
            frmTallySystem.SetModifiedSession(true);
        }

        public void OnMouseDoubleClick(MouseEventArgs e)
        {
        }

        public void OnMouseDown(MouseEventArgs e)
        {
        }

        public void OnDragEnter(DragEventArgs drgevent)
        {
        }

        public void OnDragOver(DragEventArgs drgevent)
        {
        }

        public void OnDragOver(Point mousePosition, object dragDropObject)
        {
        }

        public void OnDragLeave(EventArgs e)
        {
        }

        public void OnDragDrop(DragEventArgs drgevent)
        {
        }

        /// <summary>
        /// Paints the items in the axis band (moved by the grid's scroll position) and the scroll
        /// arrows; an empty input axis says where inputs come from.
        /// </summary>
        public override void Paint(Graphics g)
        {
            IList items = GetItems();
            if (items.Count != _itemShapes.Count)
                BuildShapeCache(false);

            TallyMap map = _parentControl.TallyMap;
            string fontName = "Arial";
            int fontSize = 9;
            if (map != null)
            {
                fontName = (_ioType == IOType.INPUT) ? map.InputAxisFontName : map.OutputAxisFontName;
                fontSize = (_ioType == IOType.INPUT) ? map.InputAxisFontSize : map.OutputAxisFontSize;
            }

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            using (Font font = new Font(fontName, fontSize))
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;

                if (items.Count == 0 && _ioType == IOType.INPUT)
                {
                    RectangleF notice = (_orientation == Orientation.VERTICAL)
                        ? new RectangleF(Left, Top, V_ITEM_WIDTH, V_ITEM_HEIGHT)
                        : new RectangleF(Left + SlantWidth, Top + SlantHeight - V_ITEM_HEIGHT, 2 * V_ITEM_WIDTH, V_ITEM_HEIGHT);
                    g.DrawString("No inputs: add them in the Tally Map Inputs table", font, Brushes.Gray, notice, format);
                }

                GraphicsState state = g.Save();
                g.IntersectClip(GetBand());
                Point shift = GetItemShift();
                g.TranslateTransform(shift.X, shift.Y);
                for (int i = 0; i < items.Count; i++)
                    PaintItem(g, font, format, i, items[i]);
                g.Restore(state);
            }

            using (SolidBrush arrowBrush = new SolidBrush(Color.FromArgb(200, 230, 230, 240)))
            {
                if (ShowScrollUpArrows && _orientation == Orientation.HORIZONTAL)
                    UIGraphics.DrawFilledTriangle(g, _itemBorder, arrowBrush, Left + SlantWidth - 16, Top + SlantHeight - 12, 10, UIGraphics.TriangleDirection.UP);
                if (ShowScrollLeftArrows && _orientation == Orientation.VERTICAL)
                    UIGraphics.DrawFilledTriangle(g, _itemBorder, arrowBrush, Left + V_ITEM_WIDTH - 12, Top - 14, 10, UIGraphics.TriangleDirection.LEFT);
            }
        }

        private void PaintItem(Graphics g, Font font, StringFormat format, int index, object item)
        {
            OutputItemProperties properties = GetOutputItemProperty(item);
            Color fill;
            if (index == _highlightIndex)
                fill = Color.FromArgb(230, 110, 120, 150);
            else if (properties != null && properties.IsLocked())
                fill = Color.FromArgb(220, 40, 50, 80);
            else if (_ioType == IOType.INPUT)
                fill = Color.FromArgb(200, 70, 90, 110);
            else
                fill = Color.FromArgb(200, 90, 80, 70);

            GraphicsPath shape = _itemShapes[index];
            using (SolidBrush brush = new SolidBrush(fill))
                g.FillPath(brush, shape);
            g.DrawPath(_itemBorder, shape);

            string text = GetItemText(item);
            if (_orientation == Orientation.VERTICAL)
            {
                RectangleF textArea = new RectangleF(Left + 8, Top + index * V_ITEM_HEIGHT, V_ITEM_WIDTH - 12, V_ITEM_HEIGHT);
                g.DrawString(text, font, Brushes.White, textArea, format);
            }
            else
            {
                // Along the slant from the head of the label, as the drop target's notice.
                text = FitText(g, font, text, H_ITEM_HEIGHT - 12);
                UIGraphics.RotateText(g, font, text, (float)SLANT_ANGLE, Brushes.White, Left + index * H_ITEM_WIDTH + 26, Top + 4);
            }
        }

        /// <summary>
        /// The text, shortened with an ellipsis to fit the width.
        /// </summary>
        private static string FitText(Graphics g, Font font, string text, int width)
        {
            if (g.MeasureString(text, font).Width <= width)
                return text;
            while (text.Length > 0 && g.MeasureString(text + "…", font).Width > width)
                text = text.Substring(0, text.Length - 1);
            return text + "…";
        }
    }
}
