/*
 * Event data that carries a file name, a read status and an exception, fixed at construction and
 * exposed through read-only properties.
 */
using System;
namespace TallyConsoleApplication
{
    public class SessionEventArgs:EventArgs
    {
        private ReadStatus _readStatus;
        private string _filename;
        private Exception _exception;
        /// <summary>
        /// Values are stored as passed, without checks, so a null argument comes back unchanged
        /// from its property.
        /// </summary>
        public SessionEventArgs(string filename,ReadStatus status,Exception ex)
        {
            _filename = filename;
            _readStatus = status;
            _exception = ex;
        }
        public ReadStatus Status
        {
            get { return _readStatus; }
        }
        public string Filename
        {
            get { return _filename; }
        }
        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
