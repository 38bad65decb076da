/*
 * Compresses session files into temporary gzip files and uploads them over FTP to a TSIBCKUP
 * folder on each TSI system, raising events for connection, progress, failure and completion.
 * Start compresses every listed file on the caller's thread and then starts MainBackupProcess on a
 * task. For each system and file, that task creates the folder, optionally empties it, checks free
 * space, uploads the file in numbered parts and uploads a text metadata file listing each part
 * with its size and CRC16. The shared _running flag is checked between steps, so Stop and
 * ClearFilesFromTSI can end the loop; Stop then waits for the task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Specialized;

namespace TallyConsoleApplication
{
    /// <summary>
    /// These are the signatures of the four events TSIBackup raises; each one passes the backup
    /// instance as the sender.
    /// </summary>
    public delegate void ProgressChangedHandler(object sender, ProgressChangedEventArgs e);
    public delegate void BackupConnectHandler(object sender, BackupConnectEventArgs e);
    public delegate void FailedBackupHandler(object sender, FailedBackupEventArgs e);
    public delegate void FinishedBackupHandler(object sender, FinishedBackupEventArgs e);

    #region TSIBackup Class
    /// <summary>
    /// Backup function for TSI
    /// </summary>
    public class TSIBackup
    {
        /// <summary>
        /// Start returns OK or one of the ERROR values. MAKE_FOLDER, LIST_FOLDER, CHECK_DISK_SPACE
        /// and DELETE_FILE are recorded as the step in progress and passed to
        /// FailedBackupEventArgs, which maps them to text.
        /// </summary>
        public enum BackupState
        {
            NONE = 0,
            ERROR_SAVE,
            ERROR_EXCEED_MAX_BCKUP_SIZE,
            ERROR_ALREADY_RUNNING,
            ERROR,
            OK,
            CHECK_DISK_SPACE,
            MAKE_FOLDER,
            LIST_FOLDER,
            DELETE_FILE,
            UPLOAD_FILE,
        }

        /// <summary>
        /// Event Handler for Progress Bar
        /// </summary>
        public event ProgressChangedHandler ProgressChanged;

        /// <summary>
        /// Event Handler for Backup Connect
        /// </summary>
        public event BackupConnectHandler BackupConnect;

        /// <summary>
        /// Event Handler for Failed Backup
        /// </summary>
        public event FailedBackupHandler FailedBackup;

        /// <summary>
        /// Event Handler for Finished Backup
        /// </summary>
        public event FinishedBackupHandler FinishedBackup;

        /// <summary>
        /// Start copies the caller's list into this field, so later adds or removes on the caller's
        /// list do not change which systems the running task visits.
        /// </summary>
        private List<TSISystem> _tsiList;
        /// <summary>
        /// A new stream is created for each session file; the metadata lines are written into it
        /// and then uploaded as the .txt file.
        /// </summary>
        private MemoryStream _backupMetadataMS;
        /// <summary>
        /// Start sets this flag, and Stop, ClearFilesFromTSI or a successful run clears it. The
        /// task checks it before each system, each file and after each uploaded part, and throws to
        /// abort when it is false.
        /// </summary>
        private bool _running;
        /// <summary>
        /// MainBackupProcess resets this to -1 before each file.
        /// </summary>
        private int _totalBackupFileSize;
        /// <summary>
        /// Holds the MD5 of the uncompressed session file that was last uploaded completely; it is
        /// empty until a file finishes.
        /// </summary>
        private byte[] _backupFileHashValue;
        /// <summary>
        /// True only after a file and its metadata were both uploaded; it is cleared again when the
        /// next file starts.
        /// </summary>
        private bool _backupFileInSync;
        /// <summary>
        /// Holds every metadata line written for the current file, joined without line breaks; its
        /// CRC16 becomes the ThisFileCRC line.
        /// </summary>
        private string _checkString;
      

        public int TotalBackupFileSize
        {
            get { return _totalBackupFileSize; }
            set { _totalBackupFileSize = value; }
        }

        public byte[] BackupFileHashValue
        {
            get { return _backupFileHashValue; }
            set { _backupFileHashValue = value; }
        }

        public bool BackupFileInSync
        {
            get { return _backupFileInSync; }
            set { _backupFileInSync = value; }
        }

        /// <summary>
        /// Null until Start creates the task, and null again after Stop; IsBackupRunning treats
        /// null as not running.
        /// </summary>
        private Task _backupTask = null;

        private ManualResetEvent manualReset = new ManualResetEvent(false);

        /// <summary>
        /// Constructor for TSIBackup Class
        /// </summary>
        public TSIBackup()
        {
            // -1 and an empty hash mean that no backup file has been recorded yet.
            _totalBackupFileSize = -1;
            _backupFileHashValue = new byte[0];
            _backupFileInSync = false;
        }

        /// <summary>
        /// Main function for TSI Backup
        /// tsiList -> type: List<TSISystem>, TSI data for Backup
        /// sessionFileList -> type: OrderedDictionary, session file paths
        /// </summary>
        public BackupState Start(List<TSISystem> tsiList, OrderedDictionary sessionFileList)
        {
            return StartMainBackupProc(tsiList, sessionFileList);
        }

        /// <summary>
        /// main backup procedure by adding tasks for asynchronous file uploading operation
        /// </summary>
        /// <returns>OK if the backup task was started, otherwise the reason it was not</returns>
        private BackupState StartMainBackupProc(List<TSISystem> tsiList, OrderedDictionary sessionFileList)
        {
            // A task still running makes Start return at once without touching any file; a
            // finished, faulted or cancelled task lets a new run begin.
            if (IsBackupRunning()) return BackupState.ERROR_ALREADY_RUNNING;

            // The flag is set before compression so the task's first check passes.
            _running = true;
            var errorSave = new Exception();

            _tsiList = new List<TSISystem>(tsiList);

            OrderedDictionary compressFileDict = new OrderedDictionary();
            // Each entry's value must be a string path, and its key names the session for the
            // upload file names. Entries with a null path get no compressed file, so they are
            // never uploaded.
            foreach (DictionaryEntry sessionFileEntry in sessionFileList)
            {
                string sessionFilePath = (string)sessionFileEntry.Value;
                if (sessionFilePath == null)
                    continue;

                var sessionFileInfo = new FileInfo(sessionFilePath);

                Trace.Write("Creating backup files...opening source file: " + sessionFileInfo.Name);

                using (var sessionStream = sessionFileInfo.OpenRead())
                {
                    // A fresh GUID gives each compressed copy a unique temporary name, so session
                    // files with the same name do not collide.
                    string tempTargetFile = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString() + ".gz";
                    // The key is registered before compression; a failed compression stops the
                    // backup, so no partial file is uploaded.
                    compressFileDict.Add(sessionFileEntry.Key, tempTargetFile);

                    //Create a compressed temporary fie
                    try
                    {
                        using (var compressFileTarget = new FileStream(tempTargetFile, FileMode.Create))
                        {
                            using (GZipStream gzipStream = new GZipStream(compressFileTarget, CompressionMode.Compress))
                            {
                                sessionStream.CopyTo(gzipStream);
                                Trace.WriteLine("Compressed source orig=" + sessionStream.Length.ToString() + " to compressed=" + compressFileTarget.Length.ToString());
                                //we should stop if file exceed maximum backup size
                                if (Config.UseMaxBackupSize && compressFileTarget.Length > Config.MaxBackupSize * 1024)
                                {
                                    // Returning here ends Start before any task is created, so no
                                    // system receives any file. MaxBackupSize is multiplied by
                                    // 1024 to compare with the byte length; for example, 500 gives
                                    // a limit of 512000 bytes.
                                    return BackupState.ERROR_EXCEED_MAX_BCKUP_SIZE;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.Write("Backup Process. Compressing file " + tempTargetFile + "Error:" + ex.ToString());
                        // Any compression error ends Start with ERROR, and no upload task is
                        // created.
                        return BackupState.ERROR;
                    }
                    Trace.Write("Stored compressed file for backup: " + tempTargetFile);
                }
            }

            // Only the uploads run in the background. Start blocks until every file is compressed,
            // and the task reads the temporary files later.
            _backupTask = Task.Factory.StartNew(() =>
            {
                MainBackupProcess(sessionFileList, compressFileDict);
            });

            // OK only means the task was started; success or failure is reported later through
            // FinishedBackup or FailedBackup.
            return BackupState.OK;
        }

        /// <summary>
        /// Runs on the caller's thread. It clears _running first, so a backup task in progress
        /// throws at its next check, and then deletes every file in each system's TSIBCKUP folder.
        /// The first system that fails stops the loop and is reported by FailedBackup with
        /// DELETE_FILE; otherwise one FinishedBackup event covers the whole list.
        /// </summary>
        public void ClearFilesFromTSI(List<TSISystem> tsiList)
        {
            // Tracks the system being cleared so the failure event can name it; before the first
            // system it is a new, empty TSISystem.
            TSISystem tsi = new TSISystem();
            try
            {
                _running = false;
                foreach (var t in tsiList)
                {
                    Trace.Write("Begin to remove all TC2 backup files from " + t.IPAddress);
                    tsi = t;

                    var FTPUri = "ftp://" + t.IPAddress + "/";
                    this.DeleteFilesfromDirectory(FTPUri, "TSIBCKUP");
                }
                OnFinishedBackup(new FinishedBackupEventArgs(tsiList, "Finished Clearing backup Files from TSI"));
            }
            catch (Exception ex)
            {
                OnFailedBackup(new FailedBackupEventArgs(tsi, ex, BackupState.DELETE_FILE));
            }
        }

        /// <summary>
        /// Get task for Backup Process
        /// </summary>
        /// <returns>value -> type: Task,task that contains all task to do in TSI Backup process</returns>
        public Task GetBackupTask()
        {
            return _backupTask;
        }

        /// <summary>
        /// Return TRUE is the backup task is currently running
        /// </summary>
        public bool IsBackupRunning()
        {
            // A task counts as running until it reaches any final state.
            if (_backupTask != null)
                return !_backupTask.IsCanceled && !_backupTask.IsCompleted && !_backupTask.IsFaulted;
            return false;
        }

        /// <summary>
        /// Stop backup task if running otherwise return immediately
        /// </summary>
        public void Stop()
        {
            // Clearing the flag first lets the task end at its next check, so the Wait below
            // returns once the current FTP step finishes.
            _running = false;

            if (_backupTask != null)
            {
                if (IsBackupRunning())
                {
                    Trace.Write("Stopping running backup...");
                    // This blocks the caller. Backup errors are caught inside MainBackupProcess
                    // and reported through FailedBackup rather than through this wait.
                    _backupTask.Wait();
                    Trace.Write("Backup stopped.");
                }

                // By this point the task is no longer running, which Task.Dispose requires.
                _backupTask.Dispose();
            }

            _backupTask = null;
        }

        /// <summary>
        /// Main procedure to backup TSI session to FTP
        /// </summary>
        private void MainBackupProcess(OrderedDictionary sessionFileDict, OrderedDictionary compressFileDict)
        {
            // Carries the text of the last free-space check into FinishedBackup; it stays "BackUp"
            // when no file was processed.
            var status = "BackUp";

            WebException webEx = new WebException();
            TSISystem tsi = null;
            var FTPUri = "";
            // Records the step in progress so the catch block can report it in FailedBackup.
            var backupState = BackupState.NONE;
            const string baseBckupFilesFolder = "TSIBCKUP";
            try
            {
                // Returning here raises no event at all, unlike the success and failure paths.
                if (_running == false || compressFileDict == null || compressFileDict.Count < 1) return;

                // Systems are processed one after another, and any exception also stops the
                // systems not yet reached.
                foreach (var t in _tsiList)
                {
                    FTPUri = "ftp://" + t.IPAddress + "/";

                    var fileList = new List<FTPFileProperty>();
                    var folderExist = false;

                    var helper = new FTPHelper();

                    // Cancellation is reported as a failure: the thrown exception reaches
                    // FailedBackup along with the current step.
                    if (_running == false) throw new Exception("User cancelled operation");

                    backupState = BackupState.MAKE_FOLDER;
                    helper.FTPCreateFolder(FTPUri + baseBckupFilesFolder, ref folderExist);

                    // With NormalBkup set, every file already in the folder is deleted before the
                    // uploads; otherwise existing files are left in place.
                    if (Config.NormalBkup)
                    {
                        this.DeleteFilesfromDirectory(FTPUri, baseBckupFilesFolder);
                    }
                    foreach (DictionaryEntry compressEntry in compressFileDict)
                    {
                        if (_running == false) throw new Exception("User cancelled operation");

                        // The compressed entry's key finds the uncompressed path, so both
                        // dictionaries must share keys. The uncompressed file supplies the hash
                        // and timestamps, and the compressed file is what gets uploaded.
                        var sessionFilePath = (string)sessionFileDict[(string)compressEntry.Key];

                        var compressFilePath = (string)compressEntry.Value;

                        var compressedSessionFileInfo = new FileInfo(compressFilePath);

                        // A missing temporary file is skipped without an error, so that session
                        // gets no upload or metadata on this system. The same temporary files are
                        // read again for every system.
                        if (compressedSessionFileInfo.Exists == false)
                            continue;

                        var sessionFileInfo = new FileInfo(sessionFilePath);

                        byte[] md5Hash;
                        // The hash covers the uncompressed session file and is published only
                        // after the upload and the metadata both succeed.
                        using (var hashStream = sessionFileInfo.OpenRead())
                            md5Hash = System.Security.Cryptography.MD5.Create().ComputeHash(hashStream);

                        var backupFileList = new List<FTPFileProperty>();

                        _backupMetadataMS = new MemoryStream();

                        // Parts are numbered from 1. After the upload, filePart is one past the
                        // last part, which bounds the BkpFile loop below.
                        int filePart = 1;

                        // The key's name without extension is the base for part names such as
                        // name_01.gz and for the name.txt metadata file.
                        string fName = Path.GetFileNameWithoutExtension(compressEntry.Key.ToString());

                        // tsi is set only when a file starts, so a failure while creating or
                        // emptying the folder reports null or the previous system.
                        tsi = t;
                        _checkString = "";
                        _totalBackupFileSize = -1;
                        _backupFileInSync = false;
                        _backupFileHashValue = new byte[0];
                        OnBackupConnect(new BackupConnectEventArgs(t));
                        backupState = BackupState.LIST_FOLDER;
                        fileList.Clear();
                        // The listing is taken before this file's upload and passed to the
                        // free-space check, which counts the sizes of files already in the folder.
                        helper.FTPListDirectory(FTPUri + baseBckupFilesFolder, fileList, false);
                        backupState = BackupState.CHECK_DISK_SPACE;
                        // This throws when space is short, aborting the run with CHECK_DISK_SPACE
                        // as the reported step; on success the returned text is kept for the
                        // finished event.
                        status = CheckBackupFreeSpace(t, _totalBackupFileSize, fileList);
                        //READY TO UPLOAD. UPLOAD_file
                        FTPUploadCompressedFile(t, compressedSessionFileInfo, baseBckupFilesFolder, fName, ref filePart, ref backupFileList);


                        //Create Metadata file
                        var writer = new StreamWriter(_backupMetadataMS, System.Text.Encoding.ASCII);
                        // Metadata is ASCII key=value lines, each also appended to _checkString.
                        // The timestamps are Windows file times, which count 100-nanosecond ticks
                        // in UTC.
                        AddToBackupMetadata(writer, "session_filename=" + compressEntry.Key);
                        AddToBackupMetadata(writer, "create_timestamp=" + sessionFileInfo.CreationTimeUtc.ToFileTimeUtc());
                        AddToBackupMetadata(writer, "modified_timestamp=" + sessionFileInfo.LastWriteTimeUtc.ToFileTimeUtc());
                        AddToBackupMetadata(writer, "compressed_filesize=" + compressedSessionFileInfo.Length);
                        // There is one line per uploaded part, numbered to match the _NN suffix; a
                        // file sent in three parts gives BkpFile1 to BkpFile3, each with the
                        // part's name, byte size and CRC16.
                        for (int backupIdx = 1; backupIdx < filePart; backupIdx++)
                        {
                            AddToBackupMetadata(writer, string.Format("BkpFile{0}={1},{2},{3}", backupIdx, backupFileList[backupIdx - 1].name, backupFileList[backupIdx - 1].size, backupFileList[backupIdx - 1].crc));
                        }


                        // The CRC covers all earlier lines joined without separators plus the
                        // literal "ThisFileCRC=", so a reader must rebuild the same string to
                        // check it.
                        _checkString += "ThisFileCRC=";
                        var checkCRC = CRC16.Calculate(System.Text.Encoding.ASCII.GetBytes(_checkString), _checkString.Length);
                        AddToBackupMetadata(writer, "ThisFileCRC=" + checkCRC);

                        // Flushing pushes the writer's buffered lines into the memory stream
                        // before it is uploaded.
                        writer.Flush();

                        //READ TO UPLOAD_meta
                        helper.FTPUpload(FTPUri + baseBckupFilesFolder + "/", fName + ".txt", _backupMetadataMS);

                        // Disposing the writer also closes _backupMetadataMS, which is why a new
                        // stream is made for each file.
                        writer.Dispose();
                        writer = null;

                        // These lines run only after both uploads, so InSync true means the latest
                        // file and its metadata reached the system.
                        _backupFileInSync = true;
                        _backupFileHashValue = md5Hash;
                    }
                }

                // On success _running is cleared, and the event gets the full system list and the
                // last free-space text.
                backupState = BackupState.NONE;
                _running = false;
                OnFinishedBackup(new FinishedBackupEventArgs(_tsiList, status));
            }
            catch (Exception ex)
            {
                // Every failure ends here, including user cancellation and a free-space shortage,
                // and the remaining systems are not visited.
                Trace.WriteException(ex);
                OnFailedBackup(new FailedBackupEventArgs(tsi, ex, backupState));
            }
        }

        /// <summary>
        /// Upload compressed backup file to FTP with TSIBCKUP for the TSI session files
        /// </summary>
        private void FTPUploadCompressedFile(TSISystem tsi, FileInfo compressedSessionFile, string backupFolderPath, string fName, ref int filePart, ref List<FTPFileProperty> backupFileList)
        {
            var FTPUri = "ftp://" + tsi.IPAddress + "/";

            using (var fileStream = compressedSessionFile.OpenRead())
            {
                var uploadPercentCurrent = 0;

                // The buffer size sets the part size. For example, a 70000-byte file is sent as
                // parts of 32767, 32767 and 4466 bytes, named _01 to _03.
                var byteBuffer = new byte[32767];

                var bytesReadCumulative = 0L;

                var bytesReadExpected = compressedSessionFile.Length;
                var uploadPercent = 0;
                // 0% is reported before the first part, so listeners see the upload start even if
                // the first request fails.
                OnProgressChanged(new ProgressChangedEventArgs(tsi, uploadPercent));

                // A zero-length file reads 0 bytes, so the loop never runs, filePart is unchanged
                // and the metadata lists no parts.
                var currentBytesRead = fileStream.Read(byteBuffer, 0, byteBuffer.Length);
                bytesReadCumulative += currentBytesRead;

                while (currentBytesRead != 0)
                {
                    var backupFileName = string.Format(fName + "_{0:d2}.gz", filePart);
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(string.Format(FTPUri + "{0}/{1}", backupFolderPath, backupFileName));
                    request.Method = WebRequestMethods.Ftp.UploadFile;
                    request.Credentials = new NetworkCredential("anonymous", "anonymous@anon.net");
                    request.UseBinary = true;
                    request.KeepAlive = false;
                    request.ContentLength = currentBytesRead;

                    // The part is recorded with its CRC16 before the request is sent; a failed
                    // send throws and aborts the whole run.
                    backupFileList.Add(new FTPFileProperty(backupFileName, currentBytesRead, (int)CRC16.Calculate(byteBuffer, currentBytesRead)));

                    using (Stream uploadStream = request.GetRequestStream())
                    {
                        uploadStream.Write(byteBuffer, 0, currentBytesRead);
                        // The next block is read while the upload stream is still open, so the
                        // cumulative count already includes it when the percentage is computed.
                        // For example, with 70000 bytes, 93% is reported after part 1 and 100%
                        // after part 2, and part 3 raises no new event.
                        currentBytesRead = fileStream.Read(byteBuffer, 0, byteBuffer.Length);
                        bytesReadCumulative += currentBytesRead;
                        uploadStream.Close();
                    }

                    // Long arithmetic keeps bytes times 100 from overflowing an int, and the
                    // divisor is non-zero whenever the loop runs, because a zero-length file never
                    // enters it.
                    uploadPercent = (int)((bytesReadCumulative * 100) / bytesReadExpected);

                    // An event is raised only when the whole percentage rises, so listeners get at
                    // most one event per percent value.
                    if (uploadPercent > uploadPercentCurrent)
                    {
                        OnProgressChanged(new ProgressChangedEventArgs(tsi, uploadPercent));
                        uploadPercentCurrent = uploadPercent;
                    }

                    filePart++;
                    // Cancellation is checked after each part, so a stop takes effect within one
                    // part's upload.
                    if (_running == false) throw new Exception("User cancelled operation");
                }
                fileStream.Close();
            }
        }

        //Delete files in the FTP directory
        private void DeleteFilesfromDirectory(string FTPUri, string direcName)
        {
            List<FTPFileProperty> fileList = new List<FTPFileProperty>();
            FTPHelper helper = new FTPHelper();

            try
            {
                // Each listed entry that has a name is deleted, and entries with a null name are
                // skipped.
                helper.FTPListDirectory(FTPUri + direcName, fileList, false);
                if (fileList.Count > 0)
                {
                    foreach (FTPFileProperty f in fileList)
                    {
                        if (f.name != null) helper.FTPDelete(FTPUri + direcName + "/" + f.name);
                    }
                }
            }
            catch (System.Net.WebException exn)
            {
                // WebExceptions pass through as they are, and any other exception is rethrown as a
                // WebException carrying only its message, so callers see one exception type.
                throw exn;
            }
            catch (System.Exception exn)
            {
                throw new System.Net.WebException(exn.Message);
            }
        }

        /// <summary>
        /// Consider Free Space of the TSI system to do back up
        /// </summary>
        private string CheckBackupFreeSpace(TSISystem tsi, int _totalBackupFileSize, List<FTPFileProperty> fileList)
        {
            #region Trace information
            // -1 in either value means the system did not report it.
            if (tsi.CurrentFreeSpace != -1 && tsi.CurrentTotalSpace != -1)
                Trace.Write("TSI freespace=" + tsi.CurrentFreeSpace.ToString() + "  total=" + tsi.CurrentTotalSpace.ToString());
            else
                Trace.Write("TSI does not respond with freespace/totalspace information");
            #endregion

            // The total is rebuilt from the folder listing; the incoming value is not read.
            _totalBackupFileSize = 0;
            foreach (var f in fileList)
            {
                _totalBackupFileSize += f.size;
            }

            // MinBackupFreeSpace is multiplied by 1024 to get bytes; for example, 2048 gives
            // 2097152.
            double minBytes = Config.MinBackupFreeSpace * 1024;
            string status = Environment.NewLine + "\nMinimum required disk space on TSI to backup =" + minBytes.ToString() + " bytes" + Environment.NewLine
                + "\nMaximum allowable backup file size =" + (Config.MaxBackupSize * 1024).ToString() + " bytes" + Environment.NewLine
                + "\nCurrent total space on TSI =" + tsi.CurrentTotalSpace.ToString() + " bytes" + Environment.NewLine
                + "\nCurrent free space on TSI =" + tsi.CurrentFreeSpace.ToString() + " bytes" + Environment.NewLine
                + "\nCurrent backup file size =" + _totalBackupFileSize.ToString() + " bytes";

            // When the system reported no free space (-1), the check is skipped and the backup
            // continues.
            if (Config.UseMinBackupFreeSpace && tsi.CurrentFreeSpace != -1)
            {
                // Existing backup files count as usable space. For example, with 1000000 bytes
                // free, 500000 bytes of old parts and a minimum of 1048576, the sum of 1500000
                // passes.
                if ((tsi.CurrentFreeSpace + _totalBackupFileSize) < minBytes)
                {
                    throw new Exception("Not enough required free space to perform backup procedure.  " + status);
                }
            }

            // The same report text is returned on success and included in the exception on
            // failure.
            return status;
        }

        /// <summary>
        /// Every metadata line must go through here so that _checkString matches what was written;
        /// the check string leaves out the line breaks that WriteLine adds.
        /// </summary>
        private void AddToBackupMetadata(StreamWriter writer, string s)
        {
            writer.WriteLine(s);
            _checkString += s;
        }

        /// <summary>
        /// During uploads this is called from the background task, so handlers run on that thread
        /// rather than on the caller's.
        /// </summary>
        protected virtual void OnProgressChanged(ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
                ProgressChanged(this, e);
        }

        protected virtual void OnBackupConnect(BackupConnectEventArgs e)
        {
            if (BackupConnect != null)
                BackupConnect(this, e);
        }

        /// <summary>
        /// The backup task calls this for backup failures, but ClearFilesFromTSI calls it on the
        /// caller's thread.
        /// </summary>
        protected virtual void OnFailedBackup(FailedBackupEventArgs e)
        {
            if (FailedBackup != null)
                FailedBackup(this, e);
        }

        protected virtual void OnFinishedBackup(FinishedBackupEventArgs e)
        {
            if (FinishedBackup != null)
                FinishedBackup(this, e);
        }
    }
    #endregion

    #region EventArgs Class
    //Finished Backup Event
    public class FinishedBackupEventArgs : EventArgs
    {
        private List<TSISystem> _tsiList;
        private string _finishedBackupInfo;

        /// <summary>
        /// This constructor leaves FinishedBackupInfo null.
        /// </summary>
        public FinishedBackupEventArgs(List<TSISystem> tsiList)
        {
            _tsiList = tsiList;
        }

        public FinishedBackupEventArgs(List<TSISystem> tsiList, string backupInfo)
        {
            _tsiList = tsiList;
            _finishedBackupInfo = backupInfo;
        }

        /// <summary>
        /// Returns the list the event was built with; for a completed backup that is the instance's
        /// copied list.
        /// </summary>
        public List<TSISystem> TSISystem
        {
            get
            {
                return _tsiList;
            }
        }

        public string FinishedBackupInfo
        {
            get { return _finishedBackupInfo; }
        }
    }

    //Progress Changed Event
    public class ProgressChangedEventArgs : EventArgs
    {
        private int _progress;
        private TSISystem _tsi;

        public ProgressChangedEventArgs(TSISystem tsi, int percent)
        {
            _progress = percent;
            _tsi = tsi;
        }

        public int Progress
        {
            get { return _progress; }
        }

        public string TSIName
        {
            get
            {
                if (_tsi != null) return _tsi.Name;
                return "<unknown>";
            }
        }

        public string TSIIPAddress
        {
            get
            {
                if (_tsi != null) return _tsi.IPAddress;
                return "<unknown>";
            }
        }

        public TSISystem TSISystem
        {
            get
            {
                return _tsi;
            }
        }
    }

    //BackupConnect Event
    public class BackupConnectEventArgs : EventArgs
    {
        private TSISystem _tsi;

        public BackupConnectEventArgs(TSISystem tsi)
        {
            _tsi = tsi;
        }

        public string TSIName
        {
            get
            {
                if (_tsi != null) return _tsi.Name;
                return "<unknown>";
            }
        }

        public string TSIIPAddress
        {
            get
            {
                if (_tsi != null) return _tsi.IPAddress;
                return "<unknown>";
            }
        }

        public TSISystem TSISystem
        {
            get
            {
                return _tsi;
            }
        }
    }

    //Failed Backup Event
    public class FailedBackupEventArgs : EventArgs
    {

        private TSISystem _tsi;
        private Exception _ex;
        private TSIBackup.BackupState _backupState;

        public FailedBackupEventArgs(TSISystem tsi, Exception ex, TSIBackup.BackupState backupState)
        {
            _tsi = tsi;
            _ex = ex;
            _backupState = backupState;
        }

        public string TSIName
        {
            get
            {
                if (_tsi != null) return _tsi.Name;
                return "<unknown>";
            }
        }

        public string TSIIPAddress
        {
            get
            {
                if (_tsi != null) return _tsi.IPAddress;
                return "<unknown>";
            }
        }

        /// <summary>
        /// The exception must not be null; every caller that builds these events passes the caught
        /// exception.
        /// </summary>
        public string FailedDescription
        {
            get
            {
                return _ex.Message;
            }
        }

        /// <summary>
        /// NONE, OK, ERROR and ERROR_ALREADY_RUNNING have no text of their own and give "n/a".
        /// </summary>
        public string BackupStateDescription
        {
            get
            {
                if (_backupState == TSIBackup.BackupState.MAKE_FOLDER)
                    return "Creating FTP folder";

                if (_backupState == TSIBackup.BackupState.LIST_FOLDER)
                    return "Listing files in FTP folder";

                if (_backupState == TSIBackup.BackupState.UPLOAD_FILE)
                    return "Uploading file to FTP";

                if (_backupState == TSIBackup.BackupState.DELETE_FILE)
                    return "Deleting file on FTP";

                if (_backupState == TSIBackup.BackupState.CHECK_DISK_SPACE)
                    return "Checking freespace on TSI";

                if (_backupState == TSIBackup.BackupState.ERROR_EXCEED_MAX_BCKUP_SIZE)
                    return "Validating maximum backup size";

                if (_backupState == TSIBackup.BackupState.ERROR_SAVE)
                    return "Saving session";

                return "n/a";
            }
        }

        public TSISystem TSISystem
        {
            get
            {
                return _tsi;
            }
        }
    }
    #endregion
}
