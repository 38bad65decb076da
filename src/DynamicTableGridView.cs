using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MultiLevelHashTable;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The table control of every list in the console. It is bound to a list of TableEntry rows
    /// and adds, on top of DataGridView:
    /// - the two key tables of the bound list (primaryKeyHashTable by PrimaryKey,
    ///   nameKeyHashTable by PrimaryName, values as Tables.Add stores them), kept in step with
    ///   rows the user adds, renames and deletes (a duplicate name is kept, and the form's
    ///   passive validation marks it); new rows get the name PrefixKey + number;
    /// - the tree refresh callbacks and the per-row validation / cell logic callbacks;
    /// - column pages: each page is a list of column indexes hidden on that page, on top of the
    ///   columns hidden with HideColumns (or by the designer);
    /// - dynamic columns: unbound columns added at run time per target (see DynamicColumnInfo),
    ///   whose values live in multiKeyTable under (column name, row PrimaryKey) so that they
    ///   follow their rows through sorting and rebinding;
    /// - read-only (locked) rows for entries with TableEntry.ReadOnly, the delete column, and a
    ///   mark on the cell a dragged object can be dropped on.
    /// </summary>
    public class DynamicTableGridView : DataGridView
    {
        public delegate void UpdateTreeListDelegate();
        public delegate string ColumnHeaderTextDelegate(DynamicTableGridView tgv, string columnName);
        /// <summary>Passive validation of one row; the form marks the cells itself.</summary>
        public delegate ValidationResult RowValidationDelegate(object sender, int row);
        /// <summary>Per-row cell state logic; rowItem is the bound entry of the row.</summary>
        public delegate void RowChangeLogicDelegate(object rowItem, int row);

        private static readonly Point NoCell = new Point(-1, -1);

        public Hashtable primaryKeyHashTable;
        public Hashtable nameKeyHashTable;
        /// <summary>Dynamic column values: first level the column Name, second the row PrimaryKey.</summary>
        public L2Hashtable multiKeyTable = new L2Hashtable();
        /// <summary>Rebuilt whenever a column is added, removed, moved, shown or hidden.</summary>
        public MappedColumn _mappedColumn = new MappedColumn();
        /// <summary>The dynamic columns in column order; they are contiguous.</summary>
        public List<DynamicColumnInfo> dynamicColumnList = new List<DynamicColumnInfo>();
        /// <summary>Top-left and bottom-right cells of the last cell selection (copy, paste, fill).</summary>
        public DataGridViewCell selectedCellGroupStart;
        public DataGridViewCell selectedCellGroupEnd;

        private UpdateTreeListDelegate[] _treeCallbacks = new UpdateTreeListDelegate[0];
        private RowValidationDelegate _passiveValidation;
        private RowChangeLogicDelegate _cellChangeLogic;
        private ColumnHeaderTextDelegate _headerTextCallback;
        private DataGridViewColumn _fillerColumn;
        private readonly List<List<int>> _hiddenPages = new List<List<int>>();
        private readonly List<DataGridViewColumn> _hiddenColumns = new List<DataGridViewColumn>();
        private int _currentPage;
        private bool _settingVisibility;
        private bool _allDynamicColumnsVisible = true;
        private bool _pendingDynamicValueUpdate;
        private bool _refreshingDynamicValues;
        private string _sortedDynamicColumnName;
        private IBindingList _boundList;
        private object _lastAddedItem;
        private Point _dropCell = NoCell;
        private bool _addingUserRow;
        private object _untouchedUserRow;
        private int _userRowColumn = -1;
        // Mono's grid adds the item of a new row as soon as the new row is entered; these let the
        // row it adds be kept apart (see OnUserAddedRow). They are null elsewhere.
        private static readonly FieldInfo MonoNewRowEditing = typeof(DataGridView).GetField("new_row_editing", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly MethodInfo MonoPrepareEditingRow = typeof(DataGridView).GetMethod("PrepareEditingRow", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly MethodInfo MonoRemoveEditingRow = typeof(DataGridView).GetMethod("RemoveEditingRow", BindingFlags.Instance | BindingFlags.NonPublic);

        public DynamicTableGridView()
        {
            PrimaryColumnIndex = 0;
            DeleteColumnIndex = 0;
            DescriptionColumnIndex = -1;
            UpdateTree = true;
            AccessToTable = true;
            CellContentValidate = true;
            ExpressionColumns = new List<DataGridViewColumn>();
            DragDropColumnIndexList = new List<int>();
            DynamicColumnPrefix = "";
            DynamicColumnType = DynamicColumnType.TEXT;
            PasteCellValidationType = DynamicColumnCellValidationType.NONE;
        }

        #region Properties set by the form

        /// <summary>The key column (Name or unique ID); its edits are checked against nameKeyHashTable.</summary>
        public int PrimaryColumnIndex { get; set; }

        /// <summary>Pressing Delete on cells of this column removes their rows.</summary>
        public int DeleteColumnIndex { get; set; }

        /// <summary>The style description column of the output tables (-1 when none).</summary>
        public int DescriptionColumnIndex { get; set; }

        /// <summary>Prefix of the default name given to a new row ("SOURCE_" gives "SOURCE_1").</summary>
        public string PrefixKey { get; set; }

        /// <summary>The tree branch that lists this table's rows.</summary>
        public TreeNode ParentTreeListNode { get; set; }

        /// <summary>False holds off the tree callbacks, for example while the grid is rebound.</summary>
        public bool UpdateTree { get; set; }

        /// <summary>False when a custom interface denies the user this table.</summary>
        public bool AccessToTable { get; set; }

        /// <summary>True when a custom interface fixes the column visibility.</summary>
        public bool ColumnVisibilityOverride { get; set; }

        /// <summary>False stops the row callbacks the grid runs after edits (during loads and validation).</summary>
        public bool CellContentValidate { get; set; }

        /// <summary>The RTF expression and raw-control columns of the table.</summary>
        public List<DataGridViewColumn> ExpressionColumns { get; private set; }

        /// <summary>Columns that accept objects dragged from the trees.</summary>
        public List<int> DragDropColumnIndexList { get; private set; }

        /// <summary>The column bound to TempSortIndex, used to sort by a dynamic column.</summary>
        public DataGridViewColumn SortIndexColumn { get; set; }

        /// <summary>The last column, which takes up the remaining width; dynamic columns go before it.</summary>
        public DataGridViewColumn FillerColumn
        {
            get { return _fillerColumn; }
            set
            {
                _fillerColumn = value;
                if (value != null)
                    value.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
        }

        public string DynamicColumnPrefix { get; set; }

        public DynamicColumnType DynamicColumnType { get; set; }

        /// <summary>What a value entered or pasted into a dynamic column is checked against.</summary>
        public DynamicColumnCellValidationType PasteCellValidationType { get; set; }

        /// <summary>The entry of the row the user deleted last; the RowsRemoved handlers read it.</summary>
        public object LastRowDeleted { get; private set; }

        /// <summary>The primary cell's value when its edit began.</summary>
        public object OriginalValue { get; private set; }

        public void ClearLastDeletedRow()
        {
            LastRowDeleted = null;
        }

        public void ClearOriginalValue()
        {
            OriginalValue = null;
        }

        /// <summary>The column of the current cell, or of the selected cell group.</summary>
        public int SelectedColumnIndex
        {
            get
            {
                if (CurrentCell != null) return CurrentCell.ColumnIndex;
                if (selectedCellGroupStart != null) return selectedCellGroupStart.ColumnIndex;
                return -1;
            }
        }

        /// <summary>Replaces the tree refresh callbacks run when rows are added, renamed, deleted or sorted.</summary>
        public void SetUpdatetreeListCallback(params UpdateTreeListDelegate[] callbacks)
        {
            _treeCallbacks = callbacks ?? new UpdateTreeListDelegate[0];
        }

        /// <summary>changeLogic may be null.</summary>
        public void SetRowOperationCallbackFunctions(RowValidationDelegate passiveValidation, RowChangeLogicDelegate changeLogic)
        {
            _passiveValidation = passiveValidation;
            _cellChangeLogic = changeLogic;
        }

        public void SetDynamicColumnHeaderTextCallback(ColumnHeaderTextDelegate callback)
        {
            _headerTextCallback = callback;
            RefreshDynamicColumnHeaders();
        }

        #endregion

        #region Cell states

        public void MakeColumnReadOnly(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= ColumnCount) return;
            Columns[columnIndex].ReadOnly = true;
            Columns[columnIndex].DefaultCellStyle.BackColor = Color.Gainsboro;
        }

        public void MakeColumnNormal(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= ColumnCount) return;
            Columns[columnIndex].ReadOnly = false;
            Columns[columnIndex].DefaultCellStyle.BackColor = Color.Empty;
        }

        public void DisableCell(DataGridViewCell cell)
        {
            cell.ReadOnly = true;
            cell.Style.BackColor = Color.Gainsboro;
            cell.Style.ForeColor = Color.DimGray;
        }

        #endregion

        #region Column pages

        public int CurrentPageIndex
        {
            get { return _currentPage; }
        }

        public int PageCount
        {
            get { return Math.Max(1, _hiddenPages.Count); }
        }

        /// <summary>Adds a page on which the given columns are hidden.</summary>
        public void AddHiddenColumnPage(int[] hiddenColumnIndexes)
        {
            _hiddenPages.Add(new List<int>(hiddenColumnIndexes));
        }

        public List<List<int>> GetHiddenColumnPages()
        {
            return _hiddenPages;
        }

        public void ClearHiddenPages()
        {
            _hiddenPages.Clear();
            _currentPage = 0;
            ApplyColumnVisibility();
        }

        /// <summary>Shows the columns of the page (clamped to the pages there are).</summary>
        public void SelectPage(int page)
        {
            _currentPage = Math.Max(0, Math.Min(page, PageCount - 1));
            ApplyColumnVisibility();
        }

        /// <summary>The first page on which the column is shown (0 when it is hidden on all).</summary>
        public int GetExclusionPageWithColumn(int columnIndex)
        {
            for (int p = 0; p < _hiddenPages.Count; p++)
            {
                if (!_hiddenPages[p].Contains(columnIndex))
                    return p;
            }
            return 0;
        }

        /// <summary>
        /// Hides the column on the given page (pages are added up to it); from then on the pages,
        /// not HideColumns, decide where the column is shown.
        /// </summary>
        public void IncludeColumnToExclusionPage(int columnIndex, int page)
        {
            while (_hiddenPages.Count <= page)
                _hiddenPages.Add(new List<int>());
            if (!_hiddenPages[page].Contains(columnIndex))
                _hiddenPages[page].Add(columnIndex);
            if (columnIndex >= 0 && columnIndex < ColumnCount)
                _hiddenColumns.Remove(Columns[columnIndex]);
            ApplyColumnVisibility();
        }

        /// <summary>Hides the columns on every page.</summary>
        public void HideColumns(params DataGridViewColumn[] columns)
        {
            foreach (DataGridViewColumn c in columns)
            {
                if (c != null && !_hiddenColumns.Contains(c))
                    _hiddenColumns.Add(c);
            }
            ApplyColumnVisibility();
        }

        /// <summary>Undoes HideColumns; the pages still apply.</summary>
        public void ShowColumns(params DataGridViewColumn[] columns)
        {
            foreach (DataGridViewColumn c in columns)
                _hiddenColumns.Remove(c);
            ApplyColumnVisibility();
        }

        public void UnhideNonDynamicColumns()
        {
            _hiddenColumns.RemoveAll(c => FindDynamicColumn(c) == null);
            ApplyColumnVisibility();
        }

        /// <summary>
        /// Setting it (even to its own value) re-applies the dynamic column headers and visibility.
        /// </summary>
        public bool AllDynamicColumnsVisible
        {
            get { return _allDynamicColumnsVisible; }
            set
            {
                _allDynamicColumnsVisible = value;
                if (InvokeRequired)
                    Invoke(new MethodInvoker(ApplyDynamicColumnState));
                else
                    ApplyDynamicColumnState();
            }
        }

        private void ApplyDynamicColumnState()
        {
            RefreshDynamicColumnHeaders();
            ApplyColumnVisibility();
        }

        private void ApplyColumnVisibility()
        {
            List<int> page = (_currentPage < _hiddenPages.Count) ? _hiddenPages[_currentPage] : null;
            _settingVisibility = true;
            try
            {
                foreach (DataGridViewColumn c in Columns)
                {
                    bool visible = !_hiddenColumns.Contains(c) && (page == null || !page.Contains(c.Index));
                    if (!_allDynamicColumnsVisible && FindDynamicColumn(c) != null)
                        visible = false;
                    if (c.Visible != visible)
                        c.Visible = visible;
                }
            }
            finally
            {
                _settingVisibility = false;
            }
            _mappedColumn.BuildMap(this);
        }

        protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
        {
            // Columns the designer adds hidden stay hidden on every page.
            if (!e.Column.Visible && !_settingVisibility && !_hiddenColumns.Contains(e.Column))
                _hiddenColumns.Add(e.Column);
            base.OnColumnAdded(e);
            _mappedColumn.BuildMap(this);
        }

        protected override void OnColumnRemoved(DataGridViewColumnEventArgs e)
        {
            _hiddenColumns.Remove(e.Column);
            base.OnColumnRemoved(e);
            _mappedColumn.BuildMap(this);
        }

        protected override void OnColumnStateChanged(DataGridViewColumnStateChangedEventArgs e)
        {
            // Visibility set from outside the pages is remembered like HideColumns/ShowColumns.
            if (e.StateChanged == DataGridViewElementStates.Visible && !_settingVisibility)
            {
                if (e.Column.Visible)
                    _hiddenColumns.Remove(e.Column);
                else if (!_hiddenColumns.Contains(e.Column))
                    _hiddenColumns.Add(e.Column);
            }
            base.OnColumnStateChanged(e);
            if (e.StateChanged == DataGridViewElementStates.Visible)
                _mappedColumn.BuildMap(this);
        }

        protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnDisplayIndexChanged(e);
            _mappedColumn.BuildMap(this);
        }

        #endregion

        #region Dynamic columns

        /// <summary>Index of the first dynamic column, or where the first one would go.</summary>
        public int DynamicColumnIndex
        {
            get
            {
                if (dynamicColumnList.Count > 0)
                    return dynamicColumnList[0].ColumnIndex;
                if (_fillerColumn != null && _fillerColumn.DataGridView == this)
                    return _fillerColumn.Index;
                return ColumnCount;
            }
        }

        public int DynamicColumnCount
        {
            get { return dynamicColumnList.Count; }
        }

        public bool HasDynamicColumns()
        {
            return dynamicColumnList.Count > 0;
        }

        /// <summary>
        /// Returns the first column of the target's subgroup, creating the subgroup (with a new
        /// base index) when there is none.
        /// </summary>
        public string AddDynamicColumn(string prefix, string target)
        {
            DynamicColumnInfo existing = FindDynamicColumnTarget(target);
            if (existing != null)
                return existing.Name;
            int baseIndex = 0;
            foreach (DynamicColumnInfo info in dynamicColumnList)
                baseIndex = Math.Max(baseIndex, info.BaseIndex + 1);
            return AddDynamicColumn(prefix, target, baseIndex);
        }

        /// <summary>Adds a column at the end of the subgroup baseIndex and returns its name.</summary>
        public string AddDynamicColumn(string prefix, string target, int baseIndex)
        {
            // The session loader adds columns from its own thread.
            if (InvokeRequired)
                return (string)Invoke(new Func<string, string, int, string>(AddDynamicColumn), prefix, target, baseIndex);
            DynamicColumnInfo last = FindLargestChildIndexCol(baseIndex);
            if (last == null)
                return CreateDynamicColumn(prefix, target, baseIndex, 0, EndOfDynamicColumns());
            return CreateDynamicColumn(prefix, target, baseIndex, last.ChildIndex + 1, last.ColumnIndex + 1);
        }

        /// <summary>Removes a dynamic column with its values; the rest of its subgroup is renumbered.</summary>
        public void RemoveDynamicColumn(int columnIndex)
        {
            DynamicColumnInfo info = FindDynamicColumn(columnIndex);
            if (info == null) return;

            multiKeyTable.RemoveColKey(info.Name);
            if (info.Name == _sortedDynamicColumnName)
                _sortedDynamicColumnName = null;
            dynamicColumnList.Remove(info);
            // Mono moves the current cell off a removed column with a scroll that counts the
            // hidden columns' widths, which takes the first columns out of view.
            if (CurrentCell != null && CurrentCell.ColumnIndex == columnIndex)
                CurrentCell = null;
            Columns.Remove(info.Column);

            // Ascending, so each new name is free by the time it is taken.
            List<DynamicColumnInfo> group = GetSubgroup(info.BaseIndex);
            for (int i = 0; i < group.Count; i++)
            {
                if (group[i].ChildIndex != i)
                {
                    string oldName = group[i].Name;
                    multiKeyTable.RenameColKey(oldName, group[i].Renumber(i));
                }
            }
            RefreshDynamicColumnHeaders();
            ApplyColumnVisibility();
        }

        /// <summary>A dynamic column can go unless it is the last one of its subgroup.</summary>
        public bool CanRemoveDynamicColumn(int columnIndex)
        {
            DynamicColumnInfo info = FindDynamicColumn(columnIndex);
            return info != null && GetSubgroup(info.BaseIndex).Count > 1;
        }

        public DynamicColumnInfo FindDynamicColumnName(string columnName)
        {
            return dynamicColumnList.Find(i => i.Name == columnName);
        }

        public DynamicColumnInfo FindDynamicColumnTarget(string target)
        {
            return dynamicColumnList.Find(i => i.Target == target);
        }

        public DynamicColumnInfo FindDynamicColumnTarget(string target, int childIndex)
        {
            return dynamicColumnList.Find(i => i.Target == target && i.ChildIndex == childIndex);
        }

        /// <summary>The last column of the subgroup, or null when there is none.</summary>
        public DynamicColumnInfo FindLargestChildIndexCol(int baseIndex)
        {
            DynamicColumnInfo largest = null;
            foreach (DynamicColumnInfo info in dynamicColumnList)
            {
                if (info.BaseIndex == baseIndex && (largest == null || info.ChildIndex > largest.ChildIndex))
                    largest = info;
            }
            return largest;
        }

        /// <summary>Edit - Insert - Column: a new column next to the selected one, in its subgroup.</summary>
        public void insertColumn_Click(object sender, EventArgs e)
        {
            DynamicColumnInfo info = FindDynamicColumn(SelectedColumnIndex);
            if (info == null) return;

            ColumnInsertPosition position = ColumnInsertPosition.RIGHT;
            if (frmTallySystem.mainFormControl != null)
                position = frmTallySystem.mainFormControl.defaultColumnInsertPos;
            int childIndex = (position == ColumnInsertPosition.LEFT) ? info.ChildIndex : info.ChildIndex + 1;
            int columnIndex = (position == ColumnInsertPosition.LEFT) ? info.ColumnIndex : info.ColumnIndex + 1;

            // Descending, so the columns after the new one move up without a name clash.
            List<DynamicColumnInfo> group = GetSubgroup(info.BaseIndex);
            for (int i = group.Count - 1; i >= 0 && group[i].ChildIndex >= childIndex; i--)
            {
                string oldName = group[i].Name;
                multiKeyTable.RenameColKey(oldName, group[i].Renumber(group[i].ChildIndex + 1));
            }
            CreateDynamicColumn(info.Prefix, info.Target, info.BaseIndex, childIndex, columnIndex);
            frmTallySystem.SetModifiedSession(true);
        }

        /// <summary>Edit - Remove - Column: removes the selected dynamic column.</summary>
        public void removeColumn_Click(object sender, EventArgs e)
        {
            if (CanRemoveDynamicColumn(SelectedColumnIndex))
            {
                RemoveDynamicColumn(SelectedColumnIndex);
                frmTallySystem.SetModifiedSession(true);
            }
        }

        /// <summary>Stores a dynamic value; the cells show it at the next refresh.</summary>
        public void AddKeyValue(string rowKey, string columnName, object value)
        {
            multiKeyTable.Add(columnName, rowKey, value);
            SetPendingDynamicColumnValueUpdate(true);
        }

        /// <summary>The value of the row in the dynamic column, or null.</summary>
        public object GetValue(string rowKey, string columnName)
        {
            return multiKeyTable.GetLevel2Value(columnName, rowKey);
        }

        /// <summary>How many dynamic columns hold a (non-empty) value for the row.</summary>
        public int GetValueCount(string rowKey)
        {
            return multiKeyTable.GetValueCountForRow(rowKey);
        }

        public void RemoveRowKey(string rowKey)
        {
            multiKeyTable.RemoveRowKey(rowKey);
            SetPendingDynamicColumnValueUpdate(true);
        }

        /// <summary>Empties every dynamic cell holding the value (for example a deleted destination).</summary>
        public void RemoveAllWithValue(object value)
        {
            foreach (DynamicColumnInfo info in dynamicColumnList.ToArray())
            {
                for (int row = 0; row < RowCount; row++)
                {
                    if (!Rows[row].IsNewRow && this[info.ColumnIndex, row].Value == value)
                        this[info.ColumnIndex, row].Value = null;
                }
            }
        }

        public void SetPendingDynamicColumnValueUpdate(bool pending)
        {
            _pendingDynamicValueUpdate = pending;
            if (pending && IsHandleCreated && !InvokeRequired)
                Invalidate();
        }

        /// <summary>
        /// When an update is pending, copies the stored dynamic values into the cells of the
        /// bound rows. It also runs before the grid paints.
        /// </summary>
        public void UpdateCellValuesForDynamicColumns()
        {
            if (!_pendingDynamicValueUpdate) return;
            _pendingDynamicValueUpdate = false;
            if (dynamicColumnList.Count == 0 || !(DataSource is IList)) return;

            _refreshingDynamicValues = true;
            try
            {
                for (int row = 0; row < RowCount; row++)
                {
                    if (Rows[row].IsNewRow) continue;
                    ITableEntry item = RowItem(row);
                    foreach (DynamicColumnInfo info in dynamicColumnList)
                    {
                        object value = (item == null || item.PrimaryKey == null) ? null : GetValue(item.PrimaryKey, info.Name);
                        DataGridViewCell cell = this[info.ColumnIndex, row];
                        if (!Equals(cell.Value, value))
                            cell.Value = value;
                    }
                }
            }
            finally
            {
                _refreshingDynamicValues = false;
            }
        }

        /// <summary>True while the bound list is sorted by a dynamic column.</summary>
        public bool IsDynamicColumnSorted
        {
            get
            {
                ISortableBindingList list = DataSource as ISortableBindingList;
                return _sortedDynamicColumnName != null && SortIndexColumn != null && list != null
                    && list.CurrentSortOrder != SortOrder.None && list.SortPropertyName == SortIndexColumn.DataPropertyName;
            }
        }

        public string SortedDynamicColumnName
        {
            get { return _sortedDynamicColumnName; }
        }

        /// <summary>
        /// Sorts the bound list by a dynamic column: each row's value is copied into its
        /// TempSortIndex (the SortIndexColumn) and the list is sorted by that.
        /// </summary>
        public void SortDynamicColumnManually(DataGridViewColumn column, ListSortDirection direction)
        {
            DynamicColumnInfo info = FindDynamicColumn(column);
            IBindingList list = DataSource as IBindingList;
            if (info == null || list == null || SortIndexColumn == null || list.Count == 0 || !list.SupportsSorting)
                return;

            foreach (object o in list)
            {
                ITempSortIndex sortRow = o as ITempSortIndex;
                ITableEntry entry = o as ITableEntry;
                if (sortRow != null && entry != null)
                {
                    object value = GetValue(entry.PrimaryKey, info.Name);
                    sortRow.TempSortIndex = (value == null) ? "" : value.ToString();
                }
            }
            PropertyDescriptor property = TypeDescriptor.GetProperties(list[0]).Find(SortIndexColumn.DataPropertyName, false);
            if (property == null) return;

            list.ApplySort(property, direction);
            _sortedDynamicColumnName = info.Name;
            foreach (DataGridViewColumn c in Columns)
            {
                if (c.SortMode != DataGridViewColumnSortMode.NotSortable)
                    c.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
            column.HeaderCell.SortGlyphDirection = (direction == ListSortDirection.Ascending) ? SortOrder.Ascending : SortOrder.Descending;
            ISortableBindingList sortable = list as ISortableBindingList;
            if (sortable != null)
                sortable.HasPendingDynamicSortProperties = false;
            AfterSort();
        }

        /// <summary>
        /// The tree callbacks match the table's branch to the rows by position, so after a sort
        /// the branch's nodes of the rows (found by their text, the row name) are first put in
        /// the new row order; nodes that are not rows stay after them.
        /// </summary>
        public void ClearAndUpdateTreeListOnSort()
        {
            IList list = DataSource as IList;
            if (ParentTreeListNode == null || !UpdateTree || list == null)
                return;

            TreeNodeCollection nodes = ParentTreeListNode.Nodes;
            Dictionary<string, Queue<TreeNode>> byText = new Dictionary<string, Queue<TreeNode>>();
            foreach (TreeNode node in nodes)
            {
                if (!byText.ContainsKey(node.Text))
                    byText[node.Text] = new Queue<TreeNode>();
                byText[node.Text].Enqueue(node);
            }
            List<TreeNode> order = new List<TreeNode>();
            foreach (object o in list)
            {
                ITableEntry entry = o as ITableEntry;
                Queue<TreeNode> match;
                if (entry != null && entry.Name != null && byText.TryGetValue(entry.Name, out match) && match.Count > 0)
                    order.Add(match.Dequeue());
            }
            bool inOrder = true;
            for (int i = 0; i < order.Count && inOrder; i++)
                inOrder = (nodes[i] == order[i]);
            if (!inOrder)
            {
                TreeView tree = ParentTreeListNode.TreeView;
                if (tree != null) tree.BeginUpdate();
                foreach (TreeNode node in order)
                    nodes.Remove(node);
                for (int i = 0; i < order.Count; i++)
                    nodes.Insert(i, order[i]);
                if (tree != null) tree.EndUpdate();
            }
            UpdateTreeList();
        }

        private string CreateDynamicColumn(string prefix, string target, int baseIndex, int childIndex, int position)
        {
            DataGridViewColumn column;
            if (DynamicColumnType == DynamicColumnType.DROPDOWN)
            {
                // The tally area columns pick a destination; the cell value is the Destination.
                DataGridViewComboBoxColumn combo = new DataGridViewComboBoxColumn();
                combo.CellTemplate = new DataGridViewValueComboBoxCell();
                combo.DataSource = Tables.destList;
                combo.DisplayMember = "Name";
                column = combo;
            }
            else
                column = new DataGridViewTextBoxColumn();

            column.Name = Utils.MakeDynamicColumnName(prefix, baseIndex, childIndex, target);
            column.SortMode = DataGridViewColumnSortMode.Programmatic;
            DynamicColumnInfo info = new DynamicColumnInfo(column, prefix, target, baseIndex, childIndex);

            Columns.Insert(Math.Min(position, ColumnCount), column);
            dynamicColumnList.Add(info);
            dynamicColumnList.Sort((a, b) => a.ColumnIndex.CompareTo(b.ColumnIndex));
            RefreshDynamicColumnHeaders();
            ApplyColumnVisibility();
            SetPendingDynamicColumnValueUpdate(true);
            return column.Name;
        }

        private int EndOfDynamicColumns()
        {
            if (dynamicColumnList.Count > 0)
                return dynamicColumnList[dynamicColumnList.Count - 1].ColumnIndex + 1;
            return DynamicColumnIndex;
        }

        /// <summary>The columns of the subgroup in column order.</summary>
        private List<DynamicColumnInfo> GetSubgroup(int baseIndex)
        {
            return dynamicColumnList.FindAll(i => i.BaseIndex == baseIndex);
        }

        private DynamicColumnInfo FindDynamicColumn(int columnIndex)
        {
            return dynamicColumnList.Find(i => i.ColumnIndex == columnIndex);
        }

        private DynamicColumnInfo FindDynamicColumn(DataGridViewColumn column)
        {
            return dynamicColumnList.Find(i => i.Column == column);
        }

        private void RefreshDynamicColumnHeaders()
        {
            foreach (DynamicColumnInfo info in dynamicColumnList)
                info.Column.HeaderText = (_headerTextCallback != null) ? _headerTextCallback(this, info.Name) : info.Target;
        }

        /// <summary>Keeps an edited dynamic cell in multiKeyTable and checks it against its device.</summary>
        private void StoreDynamicValue(DynamicColumnInfo info, ITableEntry item, int row)
        {
            if (item.PrimaryKey == null) return;
            DataGridViewCell cell = this[info.ColumnIndex, row];
            object value = cell.Value;
            if (value == null || (value is string && (string)value == ""))
                multiKeyTable.RemoveRowColValue(item.PrimaryKey, info.Name);
            else
                multiKeyTable.Add(info.Name, item.PrimaryKey, value);

            string device = "", level = "", io = "", errorMessage = "";
            string text = value as string;
            bool valid = true;
            if (!string.IsNullOrEmpty(text) && PasteCellValidationType != DynamicColumnCellValidationType.NONE
                && Utils.ReadSwitcherRouterName(info.Target, ref device, ref level, ref io))
            {
                IONameCheck check = new IONameCheck();
                if (PasteCellValidationType == DynamicColumnCellValidationType.INPUT)
                    valid = check.ValidDeviceInput(device, text, ref errorMessage);
                else
                    valid = check.ValidDeviceOutput(device, text, ref errorMessage);
                if (!valid && string.IsNullOrEmpty(errorMessage))
                    errorMessage = "\"" + text + "\" is not a valid " + (PasteCellValidationType == DynamicColumnCellValidationType.INPUT ? "input" : "output") + " of " + device;
            }
            cell.ErrorText = valid ? "" : errorMessage;
        }

        #endregion

        #region Keys, rows and callbacks

        private ITableEntry RowItem(int row)
        {
            IList list = DataSource as IList;
            if (list == null || row < 0 || row >= list.Count) return null;
            return list[row] as ITableEntry;
        }

        private static object EntryOf(object keyValue)
        {
            Tables.NameKey nameKey = keyValue as Tables.NameKey;
            return (nameKey != null) ? nameKey.Entry : keyValue;
        }

        /// <summary>
        /// Files the entry under newKey (null: nowhere) in the key table. oldKey is the key it was
        /// filed under before, if that differs; returns true when anything changed.
        /// </summary>
        private static bool Rekey(Hashtable table, ITableEntry item, string newKey, object value, out string oldKey)
        {
            oldKey = null;
            if (table == null || (newKey != null && EntryOf(table[newKey]) == item)) return false;

            foreach (DictionaryEntry d in table)
            {
                if (EntryOf(d.Value) == item)
                {
                    oldKey = d.Key as string;
                    break;
                }
            }
            bool changed = false;
            if (oldKey != null)
            {
                table.Remove(oldKey);
                changed = true;
            }
            // A key held by another entry (duplicates merged from files) is not taken over.
            if (!string.IsNullOrEmpty(newKey) && !table.ContainsKey(newKey))
            {
                table[newKey] = value;
                changed = true;
            }
            return changed;
        }

        /// <summary>Brings both key tables (and the dynamic values) in line with the entry; true when a key moved.</summary>
        private bool UpdateKeys(ITableEntry item)
        {
            string oldKey, oldName;
            string name = item.PrimaryName;
            bool changed = Rekey(primaryKeyHashTable, item, item.PrimaryKey, item, out oldKey);
            changed |= Rekey(nameKeyHashTable, item, name, new Tables.NameKey { Name = name, Entry = item }, out oldName);
            // Under a key another row holds (a duplicate name) the values stay where they are.
            if (oldKey != null && item.PrimaryKey != null && EntryOf(primaryKeyHashTable[item.PrimaryKey]) == item)
                multiKeyTable.RenameRowKey(oldKey, item.PrimaryKey);
            return changed;
        }

        private void RemoveKeys(ITableEntry item)
        {
            string oldKey;
            Rekey(primaryKeyHashTable, item, null, null, out oldKey);
            Rekey(nameKeyHashTable, item, null, null, out oldKey);
        }

        private void UpdateTreeList()
        {
            if (!UpdateTree) return;
            foreach (UpdateTreeListDelegate callback in _treeCallbacks)
            {
                if (callback != null)
                    callback();
            }
        }

        private void RunRowCallbacks(int row)
        {
            ITableEntry item = RowItem(row);
            if (item == null) return;
            if (_cellChangeLogic != null)
                _cellChangeLogic(item, row);
            if (_passiveValidation != null)
                _passiveValidation(this, row);
        }

        private void AfterSort()
        {
            ClearAndUpdateTreeListOnSort();
            if (CellContentValidate)
            {
                for (int row = 0; row < RowCount; row++)
                    RunRowCallbacks(row);
            }
        }

        /// <summary>Gives a new row of the bound list its default name and keys.</summary>
        private void BoundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            IList list = sender as IList;
            if (e.ListChangedType == ListChangedType.ItemAdded && list != null && e.NewIndex >= 0 && e.NewIndex < list.Count)
            {
                ITableEntry item = list[e.NewIndex] as ITableEntry;
                if (item == null) return;
                _lastAddedItem = item;
                if (string.IsNullOrEmpty(item.Name) && !string.IsNullOrEmpty(PrefixKey))
                    item.Name = NextDefaultName(list);
                UpdateKeys(item);
                UpdateTreeList();
            }
            else if (e.ListChangedType == ListChangedType.ItemDeleted && list != null)
            {
                // A new row the user gave up on (Esc) leaves the list again.
                ITableEntry item = _lastAddedItem as ITableEntry;
                if (item != null && !list.Contains(item))
                {
                    RemoveKeys(item);
                    _lastAddedItem = null;
                    UpdateTreeList();
                }
            }
            // Rows added, removed or moved: the dynamic cells are filled again from their rows' keys.
            if (e.ListChangedType != ListChangedType.ItemChanged)
                SetPendingDynamicColumnValueUpdate(true);
        }

        private string NextDefaultName(IList list)
        {
            HashSet<string> names = new HashSet<string>();
            foreach (object o in list)
            {
                ITableEntry entry = o as ITableEntry;
                if (entry != null && entry.Name != null)
                    names.Add(entry.Name);
            }
            int n = 1;
            while (names.Contains(PrefixKey + n) || (nameKeyHashTable != null && nameKeyHashTable.ContainsKey(PrefixKey + n)))
                n++;
            return PrefixKey + n;
        }

        /// <summary>Deletes the rows of the selected cells (Edit > Remove Row), as the user's Delete would.</summary>
        public void RemoveSelectedRows()
        {
            if (AllowUserToDeleteRows && !ReadOnly)
                DeleteSelectedRows(-1);
        }

        /// <summary>
        /// Runs the row's cell logic and passive validation, as an edit of the row does; false
        /// when the validation finds errors.
        /// </summary>
        public bool ValidateRow(int row)
        {
            ITableEntry item = RowItem(row);
            if (item == null || !CellContentValidate) return true;
            if (_cellChangeLogic != null)
                _cellChangeLogic(item, row);
            return _passiveValidation == null || _passiveValidation(this, row).IsValid;
        }

        /// <summary>Deletes the rows of the selected cells of the column (-1: of any column), as the user's Delete would.</summary>
        private void DeleteSelectedRows(int column)
        {
            IList list = DataSource as IList;
            if (list == null) return;
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewCell cell in SelectedCells)
            {
                if ((column < 0 || cell.ColumnIndex == column) && !rows.Contains(cell.OwningRow))
                    rows.Add(cell.OwningRow);
            }
            if (rows.Count == 0 && CurrentRow != null)
                rows.Add(CurrentRow);
            rows.Sort((a, b) => b.Index.CompareTo(a.Index));
            // Mono loses track of an untouched new row once another row goes: it goes first.
            LeaveUntouchedRow();

            // The current cell is moved to a row that stays (the one above, else below), so the
            // grid does not start a new row in place of the deleted one.
            if (CurrentCell != null && rows.Contains(CurrentRow))
            {
                int keep = rows[rows.Count - 1].Index - 1;
                for (int i = rows[0].Index + 1; keep < 0 && i < RowCount; i++)
                {
                    if (!Rows[i].IsNewRow)
                        keep = i;
                }
                CurrentCell = (keep >= 0) ? this[CurrentCell.ColumnIndex, keep] : null;
            }

            foreach (DataGridViewRow row in rows)
            {
                if (row.IsNewRow || row.DataBoundItem == null) continue;
                DataGridViewRowCancelEventArgs args = new DataGridViewRowCancelEventArgs(row);
                OnUserDeletingRow(args);
                if (args.Cancel) continue;
                list.Remove(row.DataBoundItem);
                OnUserDeletedRow(new DataGridViewRowEventArgs(row));
            }
        }

        protected override void OnDataSourceChanged(EventArgs e)
        {
            if (_untouchedUserRow != null && _boundList != null)
                Tables.Remove(_boundList, _untouchedUserRow);
            _untouchedUserRow = null;
            if (_boundList != null)
                _boundList.ListChanged -= BoundList_ListChanged;
            _boundList = DataSource as IBindingList;
            if (_boundList != null)
                _boundList.ListChanged += BoundList_ListChanged;
            _lastAddedItem = null;
            base.OnDataSourceChanged(e);
        }

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            SetPendingDynamicColumnValueUpdate(true);
            // Mono adds the rows of a new data source without OnRowsAdded.
            LockReadOnlyRows(0, RowCount);
            base.OnDataBindingComplete(e);
        }

        protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
        {
            LockReadOnlyRows(e.RowIndex, e.RowCount);
            base.OnRowsAdded(e);
        }

        /// <summary>Entries from read-only sessions and libraries are locked.</summary>
        private void LockReadOnlyRows(int first, int count)
        {
            for (int row = first; row < first + count && row < RowCount; row++)
            {
                ITableEntry item = RowItem(row);
                if (item != null && item.ReadOnly)
                {
                    Rows[row].ReadOnly = true;
                    Rows[row].DefaultCellStyle.ForeColor = Color.DimGray;
                }
            }
        }

        /// <summary>
        /// Mono adds the item of the new row when the new row is entered, and enters it again
        /// from inside that addition (which would add a second item); the inner call only marks
        /// the new row as being edited. The item is committed at once, so that adding the next
        /// one does not cancel it after the user filled it in; when the user leaves it untouched
        /// it is taken out again (OnCellEnter, SetCurrentCellAddressCore). The column entered is
        /// kept: in an empty list Mono takes the only row away first and then puts the current
        /// cell in the first visible column.
        /// </summary>
        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            if (_addingUserRow)
            {
                if (MonoNewRowEditing != null)
                    MonoNewRowEditing.SetValue(this, true);
                return;
            }
            IList list = DataSource as IList;
            // The first item the program adds to an empty list moves the current cell into the
            // new row before the grid has a row for the item: no row the user adds.
            if (list != null && list.Count >= RowCount)
                return;
            int count = (list != null) ? list.Count : 0;
            _userRowColumn = CurrentCellAddress.X;
            _addingUserRow = true;
            try
            {
                base.OnUserAddedRow(e);
            }
            finally
            {
                _addingUserRow = false;
                _userRowColumn = -1;
            }
            if (list != null && list.Count > count)
            {
                _untouchedUserRow = list[list.Count - 1];
                if (list is ICancelAddNew)
                    ((ICancelAddNew)list).EndNew(list.Count - 1);
            }
        }

        /// <summary>A new row left without a value typed in it is removed.</summary>
        protected override void OnCellEnter(DataGridViewCellEventArgs e)
        {
            base.OnCellEnter(e);
            object item = _untouchedUserRow;
            if (item != null && !_addingUserRow && RowItem(e.RowIndex) != item)
            {
                _untouchedUserRow = null;
                BeginInvoke(new MethodInvoker(() => RemoveUntouchedRow(item)));
            }
        }

        /// <summary>
        /// A new row left untouched with the current cell set to null (as File > Save does) is
        /// taken out too. Mono cancels the row and starts a new one in its place, which (as the
        /// inner call of OnUserAddedRow) only marks the new row. A cell whose edit is refused
        /// keeps the current cell, and the row stays; one whose edit ends now fills the row in.
        /// </summary>
        protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            if (_addingUserRow && rowIndex >= 0 && CurrentCellAddress.X < 0 && _userRowColumn >= 0 && Columns[_userRowColumn].Visible)
                columnIndex = _userRowColumn;
            object item = _untouchedUserRow;
            if (item == null || _addingUserRow || CurrentRow == null || CurrentRow.DataBoundItem != item)
                return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
            // Mono ends or cancels an untouched new row (Enter, Tab, a click away) by starting another
            // under it and moving there: the one started goes, and the untouched row stays the new row.
            if (rowIndex >= 0 && rowIndex == NewRowIndex && rowIndex != CurrentRow.Index && MonoRemoveEditingRow != null)
            {
                MonoRemoveEditingRow.Invoke(this, null);
                MonoNewRowEditing.SetValue(this, true);
                return false;
            }
            if (rowIndex >= 0)
                return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
            _addingUserRow = true;
            try
            {
                if (!base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick))
                    return false;
            }
            finally
            {
                _addingUserRow = false;
            }
            if (_untouchedUserRow == item)
            {
                _untouchedUserRow = null;
                RemoveUntouchedRow(item);
            }
            else
                PrepareNewRow();
            return true;
        }

        /// <summary>The grid left for another control (a tree node) leaves the new row too.</summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            LeaveUntouchedRow();
        }

        /// <summary>An untouched new row the current cell is on is left, which takes it out.</summary>
        private void LeaveUntouchedRow()
        {
            if (_untouchedUserRow != null && CurrentRow != null && CurrentRow.DataBoundItem == _untouchedUserRow)
                CurrentCell = null;
        }

        private void RemoveUntouchedRow(object item)
        {
            IList list = DataSource as IList;
            if (list == null || !list.Contains(item) || (CurrentRow != null && CurrentRow.DataBoundItem == item))
                return;
            list.Remove(item);
            RemoveKeys((ITableEntry)item);
            UpdateTreeList();
            PrepareNewRow();
        }

        /// <summary>Mono still takes the removed (or left) row for the new row: it is prepared again.</summary>
        private void PrepareNewRow()
        {
            if (MonoNewRowEditing != null && MonoPrepareEditingRow != null && (bool)MonoNewRowEditing.GetValue(this))
            {
                MonoNewRowEditing.SetValue(this, false);
                MonoPrepareEditingRow.Invoke(this, new object[] { false, false });
            }
        }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            if (e.ColumnIndex == PrimaryColumnIndex && e.RowIndex >= 0)
                OriginalValue = this[e.ColumnIndex, e.RowIndex].Value;
            base.OnCellBeginEdit(e);
        }

        /// <summary>
        /// Keys and dynamic values are updated before the form's handlers run (they read the key
        /// tables); the row callbacks run after them.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            ITableEntry item = (e.RowIndex >= 0 && e.ColumnIndex >= 0 && !_refreshingDynamicValues) ? RowItem(e.RowIndex) : null;
            // The new row's cells read empty (Value too): only the user's edit that leaves a value is a change.
            if (item != null && item == _untouchedUserRow && IsCurrentCellInEditMode && CurrentCellAddress == new Point(e.ColumnIndex, e.RowIndex)
                && !string.IsNullOrEmpty(Convert.ToString(CurrentCell.EditedFormattedValue)))
                _untouchedUserRow = null;
            if (item != null)
            {
                DynamicColumnInfo info = FindDynamicColumn(e.ColumnIndex);
                if (info != null)
                    StoreDynamicValue(info, item, e.RowIndex);
                bool keysMoved = UpdateKeys(item);
                if (keysMoved || e.ColumnIndex == PrimaryColumnIndex || e.ColumnIndex == DeleteColumnIndex)
                    UpdateTreeList();
            }
            // Refreshing the cells from multiKeyTable is not a change of value.
            if (!_refreshingDynamicValues)
                base.OnCellValueChanged(e);
            if (item != null)
            {
                if (CellContentValidate)
                    RunRowCallbacks(e.RowIndex);
                // An edit (or drop) in the current cell changes the session; cells the form
                // fills while it shows a table do not.
                if (CurrentCellAddress.X == e.ColumnIndex && CurrentCellAddress.Y == e.RowIndex)
                    frmTallySystem.SetModifiedSession(true);
            }
        }

        protected override void OnUserDeletingRow(DataGridViewRowCancelEventArgs e)
        {
            ITableEntry item = e.Row.DataBoundItem as ITableEntry;
            if (item != null && item.ReadOnly)
                e.Cancel = true;
            if (!e.Cancel)
                base.OnUserDeletingRow(e);
            if (!e.Cancel && item != null)
            {
                LastRowDeleted = item;
                RemoveKeys(item);
                if (item.PrimaryKey != null)
                    multiKeyTable.RemoveRowKey(item.PrimaryKey);
            }
        }

        /// <summary>The RowsRemoved handlers have read LastRowDeleted by now.</summary>
        protected override void OnUserDeletedRow(DataGridViewRowEventArgs e)
        {
            base.OnUserDeletedRow(e);
            LastRowDeleted = null;
            UpdateTreeList();
            frmTallySystem.SetModifiedSession(true);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && e.Modifiers == Keys.None && !IsCurrentCellInEditMode && AllowUserToDeleteRows && !ReadOnly
                && (SelectedRows.Count > 0 || CurrentCell != null && CurrentCell.ColumnIndex == DeleteColumnIndex))
            {
                // Mono removes selected rows without OnUserDeletingRow: they take the Remove Row path too.
                DeleteSelectedRows(SelectedRows.Count > 0 ? -1 : DeleteColumnIndex);
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Mono raises no SelectionChanged for SelectAll, so the copy range is taken here too.
        /// </summary>
        public new void SelectAll()
        {
            base.SelectAll();
            OnSelectionChanged(EventArgs.Empty);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            if (SelectedCells.Count > 0)
            {
                int top = int.MaxValue, left = int.MaxValue, bottom = -1, right = -1;
                foreach (DataGridViewCell cell in SelectedCells)
                {
                    top = Math.Min(top, cell.RowIndex);
                    left = Math.Min(left, cell.ColumnIndex);
                    bottom = Math.Max(bottom, cell.RowIndex);
                    right = Math.Max(right, cell.ColumnIndex);
                }
                selectedCellGroupStart = this[left, top];
                selectedCellGroupEnd = this[right, bottom];
            }
            base.OnSelectionChanged(e);
        }

        /// <summary>A click on a dynamic column header sorts by it; bound columns sort as usual.</summary>
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            DynamicColumnInfo info = FindDynamicColumn(e.ColumnIndex);
            if (info != null && e.Button == MouseButtons.Left)
            {
                ListSortDirection direction = ListSortDirection.Ascending;
                if (IsDynamicColumnSorted && _sortedDynamicColumnName == info.Name
                    && info.Column.HeaderCell.SortGlyphDirection == SortOrder.Ascending)
                    direction = ListSortDirection.Descending;
                SortDynamicColumnManually(info.Column, direction);
            }
            base.OnColumnHeaderMouseClick(e);
        }

        protected override void OnSorted(EventArgs e)
        {
            _sortedDynamicColumnName = null;
            foreach (DynamicColumnInfo info in dynamicColumnList)
                info.Column.HeaderCell.SortGlyphDirection = SortOrder.None;
            base.OnSorted(e);
            AfterSort();
        }

        /// <summary>Combo values missing from their lists are logged instead of shown in a dialog.</summary>
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            Trace.Write(Name + ": data error at column " + e.ColumnIndex + ", row " + e.RowIndex + ": "
                + (e.Exception != null ? e.Exception.Message : ""));
            base.OnDataError(false, e);
        }

        #endregion

        #region Drop mark and painting

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            Point p = PointToClient(new Point(e.X, e.Y));
            HitTestInfo hit = HitTest(p.X, p.Y);
            if (e.Effect != DragDropEffects.None && hit.Type == DataGridViewHitTestType.Cell)
                SetDropCell(new Point(hit.ColumnIndex, hit.RowIndex));
            else
                SetDropCell(NoCell);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            SetDropCell(NoCell);
            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            SetDropCell(NoCell);
            base.OnDragDrop(e);
        }

        private bool DropCellValid
        {
            get { return _dropCell.X >= 0 && _dropCell.X < ColumnCount && _dropCell.Y >= 0 && _dropCell.Y < RowCount; }
        }

        private void SetDropCell(Point cell)
        {
            if (cell == _dropCell) return;
            if (DropCellValid) InvalidateCell(_dropCell.X, _dropCell.Y);
            _dropCell = cell;
            if (DropCellValid) InvalidateCell(_dropCell.X, _dropCell.Y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            UpdateCellValuesForDynamicColumns();
            base.OnPaint(e);
            // Mono keeps the range of a horizontal scroll bar it hides (after a wider page of
            // columns) and scrolls the current cell within it: a hidden bar gets none.
            if (!HorizontalScrollBar.Visible)
                HorizontalScrollBar.Maximum = 0;
            if (DropCellValid)
            {
                Rectangle r = GetCellDisplayRectangle(_dropCell.X, _dropCell.Y, false);
                if (r.Width > 3 && r.Height > 3)
                {
                    using (Pen pen = new Pen(SystemColors.Highlight, 2))
                        e.Graphics.DrawRectangle(pen, r.X + 1, r.Y + 1, r.Width - 3, r.Height - 3);
                }
            }
        }

        #endregion
    }
}
