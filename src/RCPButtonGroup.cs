/*
 * Groups RCP buttons and macros under one named table entry and keeps each button's display
 * position in its PhysicalOrderIndex. Assigning and removing buttons shift the others, so indexes
 * that were consecutive stay consecutive. A separate pending list lets a new order be built one
 * button at a time into each button's pending index, which ApplyPendingOrderIndexes then commits.
 * Setting StyleName raises StyleChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;


namespace TallyConsoleApplication
{
    public class RCPButtonGroup : TableEntry, ITableEntry
    {
        public delegate void ChangeStyleEventHandler(object sender, EventArgs e);
        public event ChangeStyleEventHandler StyleChanged;

        private PrimaryKeyType _pkType = PrimaryKeyType.NAME;

        private string _styleName;
        private string _comments;
        private SortableBindingList<RCPMacroDefinition> _assignedMacros;
        private Hashtable _assignedMacrosHash;
        private Hashtable _assignedMacrosNameHash;
        private List<RCPButton> _assignedButtons;
        private List<RCPButton> _pendingOrderAssignment;

        public RCPButtonGroup()
        {
            _assignedButtons = new List<RCPButton>();
            _assignedMacros = new SortableBindingList<RCPMacroDefinition>();
            _assignedMacrosHash = new Hashtable();
            _assignedMacrosNameHash = new Hashtable();
            _pendingOrderAssignment = new List<RCPButton>();
        }

        /// <summary>
        /// Copies by reference: the macro list, both hashtables, both button lists and the
        /// StyleChanged subscribers end up shared, so a button assigned to one group shows up in
        /// the other. e must be an RCPButtonGroup; otherwise the cast throws after base.CopyTo has
        /// already run.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);

            ((RCPButtonGroup)e)._styleName = _styleName;
            ((RCPButtonGroup)e)._comments = _comments;
            ((RCPButtonGroup)e)._assignedMacros = _assignedMacros;
            ((RCPButtonGroup)e)._assignedMacrosHash = _assignedMacrosHash;
            ((RCPButtonGroup)e)._assignedMacrosNameHash = _assignedMacrosNameHash;
            ((RCPButtonGroup)e)._assignedButtons = _assignedButtons;
            ((RCPButtonGroup)e)._pendingOrderAssignment = _pendingOrderAssignment;
            ((RCPButtonGroup)e)._pkType = _pkType;
            ((RCPButtonGroup)e).StyleChanged = StyleChanged;
        }

        public override string PrimaryKey
        {
            get { return this.Name; }
            set { this.Name = value; }
        }
        /// <summary>
        /// Always NAME: there is no setter, and only CopyTo writes _pkType, copying it from another
        /// group.
        /// </summary>
        public PrimaryKeyType PrimaryKeyType
        {
            get { return _pkType; }
        }
        
        public string StyleName
        {
            get { return _styleName; }
            // The event fires on every assignment, even when the value has not changed.
            set { _styleName = value; OnChangedStyle(EventArgs.Empty); }
        }

        public string Comments
        {
            get { return _comments; }
            set { _comments = value; }
        }

        protected virtual void OnChangedStyle(EventArgs e)
        {
            if (this.StyleChanged != null)
                this.StyleChanged(this, e);
        }


        public override string ToString()
        {
            if (Name != null) return Name;
            else return "";
        }
        public SortableBindingList<RCPMacroDefinition> GetAssignedMacroList()
        {
            return _assignedMacros;
        }
        public SortableBindingList<RCPMacroDefinition> AssignedMacrosList
        {
            get { return _assignedMacros; }
            set { _assignedMacros = value; }
        }
        public List<RCPButton> GetAssignedButtons()
        {
            return _assignedButtons;
        }
        public Hashtable GetAssignedMacroHash()
        {
            return _assignedMacrosHash;
        }
        public Hashtable GetAssignedMacroNameHash()
        {
            return _assignedMacrosNameHash;
        }
        public void AssignButton(RCPButton b)
        {
            bool found = false;
            for (int i = 0; i < _assignedButtons.Count; i++)
            {
                if (_assignedButtons[i] == b)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // Appends after the current last position. In an empty group GetLargestOrderIndex
                // gives -1, so the first button gets 0; with indexes 0, 1, 2 the new button gets
                // 3.
                b.SetOrderIndex(GetLargestOrderIndex() + 1);
                _assignedButtons.Add(b);
            }
        }
        public void AssignButton(RCPButton b, int orderIdx)
        {
            bool found = false;
            for (int i = 0; i < _assignedButtons.Count; i++)
            {
                if (_assignedButtons[i] == b)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // The shift runs before b is added, so b itself is never moved. With 0, 1, 2 and
                // orderIdx 1, the old 1 and 2 become 2 and 3 and b takes 1; with orderIdx 5
                // nothing shifts and a gap is left.
                InsertAndUpdateOrderIndex(orderIdx);
                b.SetOrderIndex(orderIdx);
                _assignedButtons.Add(b);
            }
        }
        public void RemoveButton(RCPButton b)
        {
            if (_assignedButtons.Contains(b))
            {
                // Runs while b is still in the list, so b's own index is found, and b is not moved
                // because its index is equal to idx, not greater. Removing the button at 1 from 0,
                // 1, 2, 3 turns 2 and 3 into 1 and 2.
                RemoveAndUpdateOrderIndex(b.PhysicalOrderIndex);
                _assignedButtons.Remove(b);
            }
        }
        public int GetLargestOrderIndex()
        {
            int largest = -1;
            for (int i = 0; i < _assignedButtons.Count; i++)
            {
                if (_assignedButtons[i].PhysicalOrderIndex > largest) largest = _assignedButtons[i].PhysicalOrderIndex;
            }
            return largest;
        }
        public int GetSmallestOrderIndex()
        {
            int smallest = int.MaxValue;
            for (int i = 0; i < _assignedButtons.Count; i++)
            {
                if (_assignedButtons[i].PhysicalOrderIndex < smallest) smallest = _assignedButtons[i].PhysicalOrderIndex;
            }
            if (smallest == int.MaxValue) return -1;
            else return smallest;
        }
        private void RemoveAndUpdateOrderIndex(int idx)
        {
            bool found = false;
            for (int i = 0; i < _assignedButtons.Count; i++)
            {
                if (_assignedButtons[i].PhysicalOrderIndex == idx)
                {
                    found = true;
                    break;
                }
            }
            if (found)
            {
                for (int i = 0; i < _assignedButtons.Count; i++)
                {
                    if (_assignedButtons[i].PhysicalOrderIndex > idx) _assignedButtons[i].SetOrderIndex(_assignedButtons[i].PhysicalOrderIndex - 1);
                }
            }
        }
        private void InsertAndUpdateOrderIndex(int idx)
        {
            bool found = false;
            for (int i = 0; i < _assignedButtons.Count; i++)
            {
                if (_assignedButtons[i].PhysicalOrderIndex == idx)
                {
                    found = true;
                    break;
                }
            }
            // Buttons are moved up by one only when idx is already taken; a free idx is used
            // without moving anything.
            if (found)
            {
                for (int i = 0; i < _assignedButtons.Count; i++)
                {
                    if (_assignedButtons[i].PhysicalOrderIndex >= idx) _assignedButtons[i].SetOrderIndex(_assignedButtons[i].PhysicalOrderIndex + 1);
                }
            }
        }
        public void AddToPendingOrder(RCPButton button)
        {
            // Pending buttons take positions from 0 upward in the order they were added, and the
            // group's other buttons on the same layout follow, sorted by their current order
            // index. For example, pending X with A at 0 and B at 2 gives X 0, A 1, B 2. Buttons on
            // other layouts keep their pending index.
            _pendingOrderAssignment.Add(button);
            List<RCPButton> internalButtons = new List<RCPButton>();
            foreach (RCPButton b in this.GetAssignedButtons())
            {
                // The layout is reached through each button's panel, so every button involved
                // needs its Panel and RCPLayoutWall set.
                if (!_pendingOrderAssignment.Contains(b) && b.Panel.RCPLayoutWall.Layout == button.Panel.RCPLayoutWall.Layout)  {
                    internalButtons.Add(b);
                }
            }
            internalButtons.Sort(RCPButton.CompareRCPButtonOrderIndex);
            for (int i = 0; i < _pendingOrderAssignment.Count; i++) _pendingOrderAssignment[i].SetPendingOrderIndex(i);
            for (int i = 0; i < internalButtons.Count; i++) internalButtons[i].SetPendingOrderIndex(_pendingOrderAssignment.Count + i);
            internalButtons.Clear();
        }
        public void RemoveFromPendingOrder(RCPButton button)
        {
            // Once removed, the button counts as non-pending again; if it is assigned and on the
            // same layout, it is placed after the pending buttons according to its current order
            // index.
            _pendingOrderAssignment.Remove(button);
            List<RCPButton> internalButtons = new List<RCPButton>();
            foreach (RCPButton b in this.GetAssignedButtons())
            {
                if (!_pendingOrderAssignment.Contains(b) && b.Panel.RCPLayoutWall.Layout == button.Panel.RCPLayoutWall.Layout)
                {
                    internalButtons.Add(b);
                }
            }
            internalButtons.Sort(RCPButton.CompareRCPButtonOrderIndex);
            for (int i = 0; i < _pendingOrderAssignment.Count; i++) _pendingOrderAssignment[i].SetPendingOrderIndex(i);
            for (int i = 0; i < internalButtons.Count; i++) internalButtons[i].SetPendingOrderIndex(_pendingOrderAssignment.Count + i);
            internalButtons.Clear();
        }
        public void ClearPendingOrderIndexes()
        {
            // Only empties the list; pending indexes already written to buttons stay on them.
            _pendingOrderAssignment.Clear();
        }
        public void ApplyPendingOrderIndexes()
        {
            // Does nothing while the pending list is empty. Otherwise every assigned button,
            // including those on other layouts, takes its pending index as its order index, and
            // the pending list is left as it is.
            if (_pendingOrderAssignment != null && _pendingOrderAssignment.Count > 0) {
                foreach (RCPButton b in _assignedButtons) b.SetOrderIndex(b.PhysicalPendingOrderIndex);
            }
        }
        public string AssignedMacros
        {
            get {
                // Joins macro names with ", ", giving for example "A, B, C"; an empty list gives
                // "".
                string retVal = "";
                for (int i = 0; i < _assignedMacros.Count; i++)
                {
                    if (i > 0) retVal += ", " + _assignedMacros[i].Name;
                    else retVal = _assignedMacros[i].Name;
                }
                return retVal;
            }
        }
        public void NormalizeOrderIndexes()
        {
            int smallest = GetSmallestOrderIndex();
            if (smallest > -1)
            {
                // Shifts all indexes so that the smallest becomes 0, without closing gaps: 3, 5, 6
                // becomes 0, 2, 3. An empty group is left alone because GetSmallestOrderIndex
                // returns -1.
                foreach (RCPButton b in _assignedButtons) b.SetOrderIndex(b.PhysicalOrderIndex - smallest);
            }
        }
        public override string EntryInfo
        {
            get
            {
                // Appends Style and Comment lines, separated by CRLF, to the base entry text.
                return base.EntryInfo + String.Format("\r\nStyle: {0}\r\nComment: {1}\r\n", this.StyleName, this.Comments);
            }
        }
    }
}
