using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace TallyConsoleApplication
{
	/// <summary>
	/// Collects cell errors from a table check; any added error marks the result invalid for good,
	/// since nothing clears it.
	/// </summary>
	public class ValidationResult
	{
		public class ErrorEntry
		{
			public int _errPage;
			public int _errColIdx;
			public int _errRowIdx;
			public int _displayedErrColIdx;
			public string _reason;

            public ErrorEntry(int page, int colIdx, int rowIdx, int dispColIdx, string errDescription)
            {
                _errPage = page;
                _errColIdx = colIdx;
                _errRowIdx = rowIdx;
                _displayedErrColIdx = dispColIdx;
                _reason = errDescription;
            }

            public ErrorEntry(int page, int colIdx, int rowIdx, int dispColIdx)
                : this(page, colIdx, rowIdx, dispColIdx, null)
            {
            }

            /// <summary>
            /// Row-only error; -1 marks page and column as not applying.
            /// </summary>
            public ErrorEntry(int rowIdx, string errDescription)
                : this(-1, -1, rowIdx, -1, errDescription)
            {
            }
		}

        // Variables
        bool _valid;
		List<ErrorEntry> _errorEntryList;
        DynamicTableGridView _gridView;
        IList _datasource;
        string _tableParams;

        public ValidationResult()
		{
            _datasource = null;
            _tableParams = null;
            _valid = true;
            _errorEntryList = new List<ErrorEntry>();
        }

		public void AddError(int page, int colIndex, int rowIndex, int dispColIndex, string errDescription)
		{
			_valid = false;
			_errorEntryList.Add(new ErrorEntry(page, colIndex, rowIndex, dispColIndex, errDescription));
		}
		/// <summary>
		/// Goes through AddError, so a non-empty list also clears IsValid; a null list is ignored.
		/// </summary>
		public void AppendListOfErrors(List<ErrorEntry> _errorList)
		{
			if (_errorList != null)
			{
				foreach (ErrorEntry error in _errorList)
					AddError(error._errPage, error._errColIdx, error._errRowIdx, error._displayedErrColIdx, error._reason);
			}
		}

		/// <summary>
		/// Returns the live list, so changes the caller makes to it do not update IsValid.
		/// </summary>
		public List<ErrorEntry> GetErrorList()
		{
			return _errorEntryList;
		}

        public bool IsValid
        {
            get { return _valid; }
        }

        public IList DataSource
        {
            get
            {
                return _datasource;
            }

            set
            {
                _datasource = value;
            }
        }

        public DynamicTableGridView GridView
        {
            get
            {
                return _gridView;
            }

            set
            {
                _gridView = value;
            }
        }

        public string TableParams
        {
            get
            {
                return _tableParams;
            }

            set
            {
                _tableParams = value;
            }
        }
    }
}
