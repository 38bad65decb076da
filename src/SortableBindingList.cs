using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public enum CharacterType
    {
        NONE,
        ALPHA,
        NUMERIC
    }

    /// <summary>
    /// A table that the grids can sort by a column. A sort read from a session file is held as
    /// pending until the whole file is loaded, then applied.
    /// </summary>
    public interface ISortableBindingList : IBindingList
    {
        SortOrder CurrentSortOrder { get; }
        string SortPropertyName { get; }
        void SetPendingSortProperties(string propertyName, SortOrder order);
        bool HasPendingSortProperties();
        void ApplyPendingSort();
        bool HasPendingDynamicSortProperties { get; set; }
        SortOrder DynamicColSortOrder { get; set; }
        int DynamicColSortPropIndex { get; set; }
        IList GetUnsortedList();
    }

    /// <summary>
    /// A binding list sorted by the natural order of TokenSort ("CAM2" before "CAM10"). It also
    /// keeps the rows in the order they were added, which is the order they are saved in.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>, ISortableBindingList
    {
        private readonly List<T> _unsorted = new List<T>();
        private bool _isSorted;
        private ListSortDirection _sortDirection = ListSortDirection.Ascending;
        private PropertyDescriptor _sortProperty;
        private string _pendingSortProperty;
        private SortOrder _pendingSortOrder = SortOrder.None;

        public SortableBindingList()
        {
        }

        public SortableBindingList(IList<T> list)
        {
            foreach (T item in list)
                Add(item);
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            Reorder();
        }

        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortProperty = null;
            Reorder();
        }

        /// <summary>
        /// Puts the rows in sorted order, or back in the order they were added. A stable sort, so
        /// equal values keep the order they were added in.
        /// </summary>
        protected void Reorder()
        {
            List<T> rows = new List<T>(_unsorted);
            if (_isSorted && _sortProperty != null)
            {
                PropertyDescriptor prop = _sortProperty;
                int sign = _sortDirection == ListSortDirection.Ascending ? 1 : -1;
                List<KeyValuePair<int, T>> indexed = new List<KeyValuePair<int, T>>();
                for (int i = 0; i < rows.Count; i++)
                    indexed.Add(new KeyValuePair<int, T>(i, rows[i]));
                indexed.Sort(delegate (KeyValuePair<int, T> a, KeyValuePair<int, T> b)
                {
                    int c = sign * TokenSort.Compare(prop.GetValue(a.Value), prop.GetValue(b.Value));
                    return c != 0 ? c : a.Key.CompareTo(b.Key);
                });
                rows = indexed.ConvertAll(p => p.Value);
            }

            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            for (int i = 0; i < rows.Count && i < Items.Count; i++)
                Items[i] = rows[i];
            RaiseListChangedEvents = raise;
            if (raise)
                OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void InsertItem(int index, T item)
        {
            // While unsorted the two orders are the same; while sorted a new row goes last.
            if (!_isSorted && index <= _unsorted.Count)
                _unsorted.Insert(index, item);
            else
                _unsorted.Add(item);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            _unsorted.Remove(this[index]);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            int i = _unsorted.IndexOf(this[index]);
            if (i >= 0)
                _unsorted[i] = item;
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            // An emptied table has no order left to keep, so it is no longer sorted.
            _unsorted.Clear();
            _isSorted = false;
            _sortProperty = null;
            base.ClearItems();
        }

        /// <summary>
        /// The rows in the order they were added, whatever the current sort.
        /// </summary>
        public T[] GetUnsortedList()
        {
            return _unsorted.ToArray();
        }

        IList ISortableBindingList.GetUnsortedList()
        {
            return GetUnsortedList();
        }

        public SortOrder CurrentSortOrder
        {
            get
            {
                if (!_isSorted)
                    return SortOrder.None;
                return _sortDirection == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
            }
        }

        public string SortPropertyName
        {
            get { return _isSorted && _sortProperty != null ? _sortProperty.Name : null; }
        }

        public void SetPendingSortProperties(string propertyName, SortOrder order)
        {
            _pendingSortProperty = propertyName;
            _pendingSortOrder = order;
        }

        public bool HasPendingSortProperties()
        {
            return !String.IsNullOrEmpty(_pendingSortProperty) && _pendingSortOrder != SortOrder.None;
        }

        public void ApplyPendingSort()
        {
            if (HasPendingSortProperties())
            {
                PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(T)).Find(_pendingSortProperty, false);
                if (prop != null)
                    ApplySortCore(prop, _pendingSortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
            }
            _pendingSortProperty = null;
            _pendingSortOrder = SortOrder.None;
        }

        public bool HasPendingDynamicSortProperties { get; set; }

        public SortOrder DynamicColSortOrder { get; set; }

        public int DynamicColSortPropIndex { get; set; }
    }
}
