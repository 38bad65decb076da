using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Result of a TSC file read, passed to TSCReader.Finished listeners.
    /// </summary>
    public class TSCReaderEventArgs : EventArgs
    {
        private ReadStatus _readStatus;

        public TSCReaderEventArgs(ReadStatus status)
        {
            _readStatus = status;
        }

        public ReadStatus Status
        {
            get { return _readStatus; }
        }
    }
}
