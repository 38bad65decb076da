namespace TallyConsoleApplication
{
    /// <summary>
    /// A button assigned on an RCP panel: the slot it sits in (its overlay), the panel, the LED
    /// output that drives its lamp, its group with its place in the group's order, and an optional
    /// style of its own that overrides the group's style.
    /// </summary>
    public class RCPButton
    {
        private readonly RCPPanelObject _panel;
        private RCPButtonOverlay _overlay;
        private RCPButtonGroup _group;
        private CPanelLED _ledOutputEntry;
        private string _styleName;
        private int _physicalOrderIndex = -1;
        private int _physicalPendingOrderIndex = -1;

        /// <summary>
        /// A button of the panel at the overlay's slot; a group, when given, takes the button as
        /// its last one.
        /// </summary>
        public RCPButton(RCPPanelObject panel, RCPButtonOverlay overlay, RCPButtonGroup group)
        {
            _panel = panel;
            _overlay = overlay;
            AddToGroup(group);
        }

        /// <summary>
        /// The slot of the button on its panel, counted from 0.
        /// </summary>
        public int Index
        {
            get { return _overlay.Index; }
        }

        public RCPButtonOverlay RCPButtonOverlay
        {
            get { return _overlay; }
            set { _overlay = value; }
        }

        public RCPPanelObject Panel
        {
            get { return _panel; }
        }

        public RCPButtonGroup Group
        {
            get { return _group; }
        }

        public CPanelLED LEDOutputEntry
        {
            get { return _ledOutputEntry; }
            set { _ledOutputEntry = value; }
        }

        /// <summary>
        /// The button's own style name; null when it follows its group's style.
        /// </summary>
        public string RCPButtonStyleName
        {
            get { return _styleName; }
            set { _styleName = value; }
        }

        /// <summary>
        /// The style in force: the button's own, else its group's.
        /// </summary>
        public string StyleName
        {
            get
            {
                if (string.IsNullOrEmpty(_styleName) && _group != null)
                    return _group.StyleName;
                return _styleName;
            }
        }

        /// <summary>
        /// The place of the button in its group's order (-1 with no group). Objects dropped on
        /// a group go to its buttons in this order.
        /// </summary>
        public int PhysicalOrderIndex
        {
            get { return _physicalOrderIndex; }
        }

        /// <summary>
        /// The place being given to the button while its group is re-ordered.
        /// </summary>
        public int PhysicalPendingOrderIndex
        {
            get { return _physicalPendingOrderIndex; }
        }

        /// <summary>
        /// The rank of the button among the buttons of its group, counting from 0 without the
        /// gaps the order indexes may have; -1 with no group.
        /// </summary>
        public int LogicalOrderIndex
        {
            get
            {
                if (_group == null)
                    return -1;
                int rank = 0;
                foreach (RCPButton b in _group.GetAssignedButtons())
                    if (b != this && b.PhysicalOrderIndex < _physicalOrderIndex)
                        rank++;
                return rank;
            }
        }

        /// <summary>
        /// The GPI input address of the button: the panel device's first (physical) address plus
        /// the button's slot. A bare button reference in an expression evaluates to it.
        /// </summary>
        public int GPIInputAddress
        {
            get { return _panel.GetRCPPanel().MinAddressRange + Index; }
        }

        /// <summary>
        /// The button's slot as a bit: slot 3 gives 8.
        /// </summary>
        public long IndexBitmap
        {
            get { return 1L << Index; }
        }

        /// <summary>
        /// The button's place in its group as a bit: place 2 gives 4; 0 with no place.
        /// </summary>
        public long OrderBitmap
        {
            get { return (_physicalOrderIndex < 0) ? 0 : 1L << _physicalOrderIndex; }
        }

        public void SetOrderIndex(int index)
        {
            _physicalOrderIndex = index;
        }

        public void SetPendingOrderIndex(int index)
        {
            _physicalPendingOrderIndex = index;
        }

        public static int CompareRCPButtonOrderIndex(RCPButton a, RCPButton b)
        {
            return a.PhysicalOrderIndex.CompareTo(b.PhysicalOrderIndex);
        }

        /// <summary>
        /// Joins the group as its last button; a null group does nothing.
        /// </summary>
        public void AddToGroup(RCPButtonGroup group)
        {
            if (group != null)
            {
                _group = group;
                group.AssignButton(this);
            }
        }

        /// <summary>
        /// Joins the group at the given place, moving the buttons from that place on up by one;
        /// a null group does nothing.
        /// </summary>
        public void InsertIntoGroup(RCPButtonGroup group, int orderIndex)
        {
            if (group != null)
            {
                _group = group;
                group.AssignButton(this, orderIndex);
            }
        }

        /// <summary>
        /// Leaves the group, whose later buttons move down by one, and loses its place.
        /// </summary>
        public void RemoveFromGroup()
        {
            if (_group != null)
            {
                _group.RemoveButton(this);
                _group = null;
                _physicalOrderIndex = -1;
            }
        }

        /// <summary>
        /// A shallow copy: panel, overlay, group and LED output are shared.
        /// </summary>
        public RCPButton Clone()
        {
            return (RCPButton)MemberwiseClone();
        }

        public override string ToString()
        {
            return "Button: " + (Index + 1);
        }
    }
}
