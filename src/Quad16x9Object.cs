using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One 16:9 monitor split into a 2x2 block of 16:9 displays, for VxV-4 units: slot n (0 to 3)
    /// shows section n+1 of the unit. The quad is 16 by 9 grid units; resizing it resizes the four
    /// slots. Drops and live text go to the slot displays.
    /// </summary>
    public class Quad16x9Object : LayoutObject
    {
        public const int INITIAL_WIDTH = DisplayObject.DEFAULT_16x9_WIDTH_UNITS * LayoutGrid.GRID_UNIT;
        public const int INITIAL_HEIGHT = DisplayObject.DEFAULT_16x9_HEIGHT_UNITS * LayoutGrid.GRID_UNIT;

        private readonly ContainerItem[] _items = new ContainerItem[4];

        public Quad16x9Object(int xUnits, int yUnits)
        {
            LayoutObjectType = LayoutObjectType.UMD_QUAD_16x9;
            Resizable = true;
            Selectable = true;
            DragSelectable = true;
            for (int i = 0; i < _items.Length; i++)
                _items[i] = new ContainerItem(0, 0, new SlotDisplay());
            _area = new Rectangle(xUnits * LayoutGrid.GRID_UNIT, yUnits * LayoutGrid.GRID_UNIT, INITIAL_WIDTH, INITIAL_HEIGHT);
            ArrangeSlots();
        }

        public int TotalObjects
        {
            get { return _items.Length; }
        }

        public ContainerItem GetContainerItem(int index)
        {
            return _items[index];
        }

        public override LayoutGrid ParentGrid
        {
            get { return base.ParentGrid; }
            set
            {
                base.ParentGrid = value;
                foreach (ContainerItem item in _items)
                    item.displayObject.ParentGrid = value;
            }
        }

        public override int Top
        {
            get { return base.Top; }
            set { base.Top = value; ArrangeSlots(); }
        }

        public override int Left
        {
            get { return base.Left; }
            set { base.Left = value; ArrangeSlots(); }
        }

        public override int Width
        {
            get { return base.Width; }
            set { base.Width = value; ArrangeSlots(); }
        }

        public override int Height
        {
            get { return base.Height; }
            set { base.Height = value; ArrangeSlots(); }
        }

        /// <summary>
        /// Sizes the slots to a quarter of the quad each and puts them in their corners.
        /// </summary>
        private void ArrangeSlots()
        {
            int slotWidth = Width / 2;
            int slotHeight = Height / 2;
            for (int i = 0; i < _items.Length; i++)
            {
                ContainerItem item = _items[i];
                item.relativeX = (i % 2) * slotWidth;
                item.relativeY = (i / 2) * slotHeight;
                item.displayObject.Width = slotWidth;
                item.displayObject.Height = slotHeight;
                item.displayObject.Left = Left + item.relativeX;
                item.displayObject.Top = Top + item.relativeY;
            }
        }

        public override void UpdatePosition()
        {
            ArrangeSlots();
            foreach (ContainerItem item in _items)
                item.displayObject.UpdatePosition();
        }

        protected override void PaintLayers(Graphics g)
        {
            foreach (ContainerItem item in _items)
                item.displayObject.Paint(g);
        }

        /// <summary>
        /// The slot display containing the virtual point, or null.
        /// </summary>
        private DisplayObject GetSlotDisplay(int x, int y)
        {
            foreach (ContainerItem item in _items)
                if (item.displayObject.Contains(new Point(x, y)))
                    return item.displayObject;
            return null;
        }

        /// <summary>
        /// Puts the device in the slot of its section (1 to 4); other sections are ignored.
        /// </summary>
        public void AssignDisplay(UMDDevice umd)
        {
            int index = umd.Section - 1;
            if (index >= 0 && index < _items.Length)
            {
                _items[index].displayObject.ReferencedObject = umd;
                _items[index].displayObject.SectionReference[0] = umd;
            }
        }

        public void UnassignDisplay(UMDDevice umd)
        {
            foreach (ContainerItem item in _items)
            {
                if (item.displayObject.ReferencedObject == umd)
                {
                    item.displayObject.ReferencedObject = null;
                    item.displayObject.ClearSectionReferences();
                }
            }
        }

        /// <summary>
        /// Sets the live text of slot 1 to 4.
        /// </summary>
        public void SetSectionText(int slot, string text)
        {
            if (slot >= 1 && slot <= _items.Length)
                _items[slot - 1].displayObject.Section1Text = text;
        }

        public override bool HasUMDDeviceReference(UMDDevice umdDevice)
        {
            foreach (ContainerItem item in _items)
                if (item.displayObject.HasUMDDeviceReference(umdDevice))
                    return true;
            return false;
        }

        public override void OnDragOver(object sender, int x, int y, DragDropObject ddObject)
        {
            DisplayObject slot = GetSlotDisplay(x, y);
            foreach (ContainerItem item in _items)
                if (item.displayObject != slot)
                    item.displayObject.OnDragLeave(sender, x, y);
            if (slot != null)
                slot.OnDragOver(sender, x, y, ddObject);
        }

        public override void OnDragLeave(object sender, int x, int y)
        {
            foreach (ContainerItem item in _items)
                item.displayObject.OnDragLeave(sender, x, y);
        }

        /// <summary>
        /// Dropped display units go to the slots of their sections; anything else goes to the slot
        /// under the drop point.
        /// </summary>
        public override bool OnDragDrop(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            if (ddObject.ObjectCount == 0)
                return false;
            if (ddObject.Reference[0].type == DragDropObjectType.DISPLAY_UNIT)
            {
                foreach (TargetReferenceObject target in ddObject.Reference)
                    if (target.type == DragDropObjectType.DISPLAY_UNIT && target.reference is UMDDevice)
                        AssignDisplay((UMDDevice)target.reference);
                return true;
            }
            DisplayObject slot = GetSlotDisplay(x, y);
            return (slot != null) && slot.OnDragDrop(sender, x, y, ddObject, ref updateObject);
        }

        /// <summary>
        /// A one-section 16:9 display used as a slot; unlike Single16x9Display it does not change
        /// the size of the next new 16:9 display.
        /// </summary>
        private class SlotDisplay : DisplayObject
        {
            private const double ASPECT_RATIO = 16.0 / 9.0;

            public SlotDisplay()
            {
                LayoutObjectType = LayoutObjectType.UMD_SINGLE_16x9;
                Resizable = false;
                Selectable = false;
                DragSelectable = false;
                _textIsBelow = true;
                _tallySize = (TallySize)Config.DefaultTallyTextSize;
                _customFontSize = Config.CustomTallyFontSize;
                InitializeLayers();
            }

            public override int MaxSections
            {
                get { return 1; }
            }

            public override Rectangle Section1Area
            {
                get { return _displayOverlay.GetDisplayAreas()[0]; }
            }

            public override void InitializeLayers()
            {
                _sectionReference = new object[MaxSections];
                _displayOverlay = new UMDSingleDisplayOverlay(ASPECT_RATIO, this);
                _textOverlay = new UMDTextOverlay(this);
                _displayOverlay.Boundary = Boundary;
                _displayOverlay.Anchor = _textIsBelow ? Anchor.TOP : Anchor.BOTTOM;
                _textOverlay.Boundary = Boundary;
                _textOverlay.ResizeOnHeight = true;
                _textOverlay.Anchor = _textIsBelow ? Anchor.BOTTOM : Anchor.TOP;
                _layers.Add(_displayOverlay);
                _infoOverlay = new UMDInfoOverlay(this, _displayOverlay);
                _layers.Add(_infoOverlay);
                _layers.Add(_textOverlay);
            }
        }
    }
}
