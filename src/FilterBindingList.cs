using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A sortable list that shows only the rows a filter lets through. All rows, the hidden ones
    /// too, are kept in the unfiltered list; rows added, inserted or removed through this view
    /// are added to or removed from the unfiltered list as well. Rows put straight into the
    /// unfiltered list show up here at the next ApplyFilter.
    /// </summary>
    public class FilterBindingList<T> : SortableBindingList<T>
    {
        private readonly SortableBindingList<T> _unfiltered = new SortableBindingList<T>();
        private Predicate<T> _filter;
        private bool _filterEnabled;
        private bool _rebuilding;

        /// <summary>
        /// Installs the filter; it takes effect once enabled with SetFilterEnable.
        /// </summary>
        public void Filter(Predicate<T> filter)
        {
            _filter = filter;
        }

        public void SetFilterEnable(bool enable)
        {
            _filterEnabled = enable;
            ApplyFilter();
        }

        /// <summary>
        /// Rebuilds the view from the unfiltered list, in its order, then applies this view's
        /// own sort, if any.
        /// </summary>
        public void ApplyFilter()
        {
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            _rebuilding = true;
            try
            {
                Clear();
                foreach (T item in _unfiltered)
                {
                    if (!_filterEnabled || _filter == null || _filter(item))
                        Add(item);
                }
            }
            finally
            {
                _rebuilding = false;
                RaiseListChangedEvents = raise;
            }
            Reorder();
        }

        public SortableBindingList<T> GetUnfilteredList()
        {
            return _unfiltered;
        }

        protected override void InsertItem(int index, T item)
        {
            if (!_rebuilding)
            {
                // The new row goes before the row it now precedes in the view, or last.
                int masterIndex = index < Count ? _unfiltered.IndexOf(this[index]) : -1;
                if (masterIndex >= 0)
                    _unfiltered.Insert(masterIndex, item);
                else
                    _unfiltered.Add(item);
            }
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (!_rebuilding)
                _unfiltered.Remove(this[index]);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            if (!_rebuilding)
            {
                int masterIndex = _unfiltered.IndexOf(this[index]);
                if (masterIndex >= 0)
                    _unfiltered[masterIndex] = item;
                else
                    _unfiltered.Add(item);
            }
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            if (!_rebuilding)
            {
                _unfiltered.Clear();
                base.ClearItems();
                return;
            }
            // Rebuilding the view keeps its sort.
            bool sorted = IsSortedCore;
            PropertyDescriptor prop = SortPropertyCore;
            ListSortDirection direction = SortDirectionCore;
            base.ClearItems();
            if (sorted)
                ApplySortCore(prop, direction);
        }
    }
}
