using System.Collections.Generic;
using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The content of a layout: its objects in paint order (the last is on top), the selection,
    /// and placement on a grid of GRID_UNIT pixels.
    /// </summary>
    public class LayoutGrid
    {
        /// <summary>
        /// Size of one grid cell in virtual pixels; positions given in units are multiplied by it.
        /// </summary>
        public const int GRID_UNIT = 15;

        private List<LayoutObject> _gridObjects = new List<LayoutObject>();
        private List<LayoutObject> _selectedObjects = new List<LayoutObject>();
        private LayoutObject _mainSelectedObject;

        public List<LayoutObject> GridObjects
        {
            get { return _gridObjects; }
        }

        public List<LayoutObject> SelectedObjects
        {
            get { return _selectedObjects; }
        }

        /// <summary>
        /// The object most recently selected; the context-menu commands act on it.
        /// </summary>
        public LayoutObject MainSelectedObject
        {
            get { return _mainSelectedObject; }
        }

        public int SelectedCount
        {
            get { return _selectedObjects.Count; }
        }

        /// <summary>
        /// Set while a selection rectangle is being dragged.
        /// </summary>
        public bool DragSelectMode { get; set; }

        /// <summary>
        /// Set while the selected objects are being dragged.
        /// </summary>
        public bool DragObjectsMode { get; set; }

        /// <summary>
        /// The topmost object containing the virtual point, or null.
        /// </summary>
        public LayoutObject Contains(Point p)
        {
            for (int i = _gridObjects.Count - 1; i >= 0; i--)
                if (_gridObjects[i].Contains(p))
                    return _gridObjects[i];
            return null;
        }

        /// <summary>
        /// Adds the object on top of the others. A reference, when given, becomes the object's
        /// referenced entry.
        /// </summary>
        public void AddLayoutObject(LayoutObject obj, object reference)
        {
            obj.ParentGrid = this;
            if (reference != null)
                obj.ReferencedObject = reference;
            _gridObjects.Add(obj);
        }

        /// <summary>
        /// Takes the object off the grid and out of the selection.
        /// </summary>
        public void Remove(LayoutObject obj)
        {
            UnSelectObject(obj);
            _gridObjects.Remove(obj);
        }

        /// <summary>
        /// Makes a display of the given type at the grid origin, with its text settings, for this
        /// grid; the caller places it and adds it. Returns null for a type that is not a display.
        /// </summary>
        public DisplayObject CreateDisplayLayoutObject(LayoutObjectType type, bool textIsBelow, DisplayObject.TallySize tallySize, int customFontSize)
        {
            DisplayObject display;
            switch (type)
            {
                case LayoutObjectType.UMD_NONE:
                    display = new NoDisplay(0, 0);
                    break;
                case LayoutObjectType.UMD_SINGLE_16x9:
                    display = new Single16x9Display(0, 0, textIsBelow);
                    break;
                case LayoutObjectType.UMD_SINGLE_4x3:
                    display = new Single4x3Display(0, 0, textIsBelow);
                    break;
                case LayoutObjectType.UMD_DUAL_4x3:
                    display = new Dual4x3Display(0, 0, textIsBelow);
                    break;
                case LayoutObjectType.UMD_TRIPLE_4x3:
                    display = new Triple4x3Display(0, 0, textIsBelow);
                    break;
                case LayoutObjectType.UMD_VXV16_4x3:
                    display = new VxV16Display(0, 0, textIsBelow);
                    break;
                default:
                    return null;
            }
            display.TextIsBelow = textIsBelow;
            display.CustomFontSize = customFontSize;
            display.TallyTextSize = tallySize;
            display.ParentGrid = this;
            return display;
        }

        /// <summary>
        /// Makes a display at a grid position (in units) and adds it with the device as its
        /// reference. Returns null, adding nothing, for a type that is not a display.
        /// </summary>
        public DisplayObject AddDisplayObject(int xUnits, int yUnits, LayoutObjectType type, bool textIsBelow, DisplayObject.TallySize tallySize, int fontSize, UMDDevice umd)
        {
            DisplayObject display = CreateDisplayLayoutObject(type, textIsBelow, tallySize, fontSize);
            if (display != null)
            {
                display.Left = xUnits * GRID_UNIT;
                display.Top = yUnits * GRID_UNIT;
                AddLayoutObject(display, umd);
            }
            return display;
        }

        /// <summary>
        /// The first object that shows the device, or null.
        /// </summary>
        public LayoutObject FindUMDDeviceReference(UMDDevice umd)
        {
            foreach (LayoutObject lo in _gridObjects)
                if (lo.HasUMDDeviceReference(umd))
                    return lo;
            return null;
        }

        /// <summary>
        /// True when the rectangle overlaps any object other than the given one.
        /// </summary>
        public bool IntersectsWith(Rectangle r, LayoutObject except)
        {
            foreach (LayoutObject lo in _gridObjects)
                if (lo != except && lo.Boundary.IntersectsWith(r))
                    return true;
            return false;
        }

        /// <summary>
        /// The first place, in grid units, in the object's column at or below its present row
        /// where it overlaps no other object.
        /// </summary>
        public Point FindFreeVerticalSpot(LayoutObject obj)
        {
            int x = obj.Left / GRID_UNIT;
            int y = obj.Top / GRID_UNIT;
            Rectangle r = new Rectangle(x * GRID_UNIT, y * GRID_UNIT, obj.Width, obj.Height);
            while (IntersectsWith(r, obj))
            {
                y++;
                r.Y = y * GRID_UNIT;
            }
            return new Point(x, y);
        }

        /// <summary>
        /// Adds the object to the selection and makes it the main selected object.
        /// </summary>
        public void SelectObject(LayoutObject obj)
        {
            AddToSelectedObjects(obj);
            _mainSelectedObject = obj;
        }

        /// <summary>
        /// Adds the object to the selection; it becomes the main selected object only when there
        /// was none.
        /// </summary>
        public void AddToSelectedObjects(LayoutObject obj)
        {
            if (!_selectedObjects.Contains(obj))
                _selectedObjects.Add(obj);
            obj.Selected = true;
            if (_mainSelectedObject == null)
                _mainSelectedObject = obj;
        }

        public void UnSelectObject(LayoutObject obj)
        {
            if (_selectedObjects.Remove(obj))
                obj.Selected = false;
            if (_mainSelectedObject == obj)
                _mainSelectedObject = (_selectedObjects.Count > 0) ? _selectedObjects[_selectedObjects.Count - 1] : null;
        }

        public void UnselectAll()
        {
            foreach (LayoutObject lo in _selectedObjects)
                lo.Selected = false;
            _selectedObjects.Clear();
            _mainSelectedObject = null;
        }
    }
}
