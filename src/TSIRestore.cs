/*
 * Restores backed-up files on a background task, either over FTP from the TSIBCKUP folder of a
 * given IP address or from a local folder, into a target folder. Each .txt file found there is
 * parsed as key=value metadata that names a session file, its timestamps, its compressed size and
 * an ordered list of part files. The parts are joined into one gzip file in the temp folder, which
 * is then decompressed to the target file and stamped with the metadata times. Start and
 * StartLocalRestore fill the shared fields that the worker reads. Results come back only as
 * events, raised on the worker thread.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Net;
using System.Net.NetworkInformation;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using TallyConsoleApplication;

namespace TallyConsoleApplication
{
    // ----------------------------------------
    // TSIRestore
    // ----------------------------------------
    public class TSIRestore
    {
        #region "Class Constants & Declarations"

        private enum RestoreMode
        {
            REMOTE = 0, LOCAL = 1
        }

        /// <summary>
        /// Carried by FTPFailedDownloadEventArgs to choose its message text; the remote restore
        /// reports METADATA for every WebException.
        /// </summary>
        public enum RestoreType
        {
            METADATA = 0, CONFIG = 1
        }

        #endregion

        #region "Local Variables and Properties"

        private Form _progressForm = null;
        private string _tsiIP;
        private string _localRestoreFolder = null;
        /// <summary>
        /// Kept with a trailing backslash so that file paths can be built by plain concatenation;
        /// CheckFileExist may replace it during a run.
        /// </summary>
        private string _restoreFolder;

        /// <summary>
        /// Set along with _restoreFileList and _restoreFileInfo by each ReadBackupMetaDataFile
        /// call, so they describe only the metadata file currently being processed.
        /// </summary>
        private string _restoreFilename = null;
        private List<string> _restoreFileList;
        private Hashtable _restoreFileInfo;
        /// <summary>
        /// Set only on the FailedRestore path and not cleared by Start, so it keeps the last
        /// failure until another failure replaces it.
        /// </summary>
        private Exception _ex = null;
        private Task _restoreTask = null;

        #endregion

        #region "Event Declarations"

        public event FTPFailedDownloadHandler FailedFTPDownload;
        public event FailedRestoreHandler FailedRestore;
        public event FinishedRestoreHandler FinishedRestore;

        #endregion

        public string GetRestoreFilename()
        {
            return _restoreFilename;
        }

        public Form GetProgressForm()
        {
            return _progressForm;
        }

        public Exception GetException()
        {
            return _ex;
        }

        /// <summary>
        /// True while a task exists that is neither cancelled nor completed; Start and
        /// StartLocalRestore use it so that one instance runs at most one restore at a time.
        /// </summary>
        public bool IsRestoreRunning()
        {
            if (_restoreTask != null)
            {
                return !_restoreTask.IsCanceled && !_restoreTask.IsCompleted && !_restoreTask.IsCompleted;
            }
            else
                return false;
        }

        public Task GetRestoreTask()
        {
            return _restoreTask;
        }

        /// <summary>
        /// Returns false and changes nothing while a restore is running; otherwise it stores the
        /// inputs and queues RestoreProcess, returning before any transfer happens. For example, a
        /// restoreFolder of "C:\Restore" is stored as "C:\Restore\".
        /// </summary>
        public bool Start(string tsiIP, string restoreFolder, Form progressForm)
        {
            if (IsRestoreRunning())
                return false;

            _tsiIP = tsiIP;
            _localRestoreFolder = null;

            _restoreFolder = FolderPathValidation(restoreFolder);

            _progressForm = progressForm;

            _restoreTask = Task.Factory.StartNew(() => RestoreProcess());
            return true;
        }

        /// <summary>
        /// Same contract as Start, but clears the IP address and normalises both folders, because
        /// RestoreProcessLocal builds part-file paths as _localRestoreFolder + name.
        /// </summary>
        public bool StartLocalRestore(string localRestoreFolder, string restoreFolder, Form progressForm)
        {
            if (IsRestoreRunning())
                return false;

            _tsiIP = null;
            _localRestoreFolder = FolderPathValidation(localRestoreFolder);
            _restoreFolder = FolderPathValidation(restoreFolder);
            _progressForm = progressForm;

            _restoreTask = Task.Factory.StartNew(() => RestoreProcessLocal());
            return true;
        }

        /// <summary>
        /// Runs on the worker task: lists TSIBCKUP, downloads and parses each .txt metadata file,
        /// then fetches its parts and decompresses them. A failure stops the whole run, so later
        /// metadata files are not processed.
        /// </summary>
        private void RestoreProcess()
        {
            long ctRestoreFile, mtRestoreFile, fSize = 0;

            try
            {
                ctRestoreFile = DateTime.Now.ToFileTimeUtc();
                mtRestoreFile = ctRestoreFile;

                string ftpFolder = "ftp://" + _tsiIP + "/";

                FTPHelper reqFTP = new FTPHelper();
                List<FTPFileProperty> fileList = new List<FTPFileProperty>();

                reqFTP.FTPFileOrDirectoryList(ftpFolder, "TSIBCKUP", fileList, false);

                string TCC2BackupFolder = "TSIBCKUP";

                foreach (FTPFileProperty file in fileList)
                {
                    MemoryStream ms = new MemoryStream();
                    if (!Path.GetExtension(file.name).Equals(".txt", StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    reqFTP.FTPDownload("ftp://" + _tsiIP + "/" + TCC2BackupFolder + "/", file.name, ms);

                    // False means no session_filename line was seen, and the file is skipped
                    // without error. The call also disposes ms through its StreamReader.
                    if (!ReadBackupMetaDataFile(ms))
                    {
                        continue;
                    }
                    // A missing key yields null from the Hashtable, which Convert.ToInt64 turns
                    // into 0, so missing compressed_filesize leads to the exception below.
                    // Non-numeric text throws a FormatException, which ends in FailedRestore.
                    ctRestoreFile = Convert.ToInt64(_restoreFileInfo["ct"]);
                    mtRestoreFile = Convert.ToInt64(_restoreFileInfo["mt"]);
                    fSize = Convert.ToInt64(_restoreFileInfo["fc"]);

                    // Catches a line such as "session_filename=" with nothing after it:
                    // ReadBackupMetaDataFile returns true, but the name is empty.
                    if (!String.IsNullOrEmpty(_restoreFilename) && fSize > 0)
                    {
                        // Rejects names that leave the target folder; for example, "..\x.cfg"
                        // resolves above the folder and aborts the run.
                        if (!IsPathInFolder(_restoreFolder, _restoreFilename))
                            throw new Exception("Backup metadata " + file.name + " has an invalid session filename: " + _restoreFilename);

                        // Must come before DecompressFiles, because the prompt can change
                        // _restoreFolder and _restoreFilename, which decide where the output is
                        // written.
                        CheckFileExist();

                        // Download the backup file parts in the listed order
                        using (FileStream fss = new FileStream(Path.GetTempPath() + "tc2bckup.gz", FileMode.Create))
                        {
                            // The parts are appended in the metadata's bkpfile order into a single
                            // temp file; FileMode.Create has already truncated any earlier temp
                            // file.
                            using (MemoryStream msm = new MemoryStream())
                            {
                                foreach (string f in _restoreFileList)
                                {
                                    // The reused buffer is emptied so that each write carries only
                                    // the current part. GetBuffer can return a larger array than
                                    // Length, which is why only Length bytes are written.
                                    msm.SetLength(0);
                                    msm.Position = 0;

                                    reqFTP.FTPDownload("ftp://" + _tsiIP + "/" + TCC2BackupFolder + "/", f, msm);
                                    fss.Write(msm.GetBuffer(), 0, (int)msm.Length);
                                }
                            }
                        }


                        // The argument order is mt then ct, matching the DecompressFiles
                        // signature.
                        DecompressFiles(mtRestoreFile, ctRestoreFile);
                    }
                    else
                        throw new Exception("Backup metadata " + file.name + " is missing session filename or has invalid compressed filesize.");
                }

                // Raised once after the loop, including when the listing holds no .txt files, so
                // "finished" does not by itself mean that a file was restored.
                OnFinishedRestore(new FinishedRestoreEventArgs(_restoreFolder));
            }
            catch (WebException wex)
            {
                // Every WebException from listing or downloading, part downloads included, is
                // reported as METADATA and does not set _ex.
                OnFTPFailedDownload(new FTPFailedDownloadEventArgs(wex, RestoreType.METADATA));
                return;
            }
            catch (Exception ex)
            {
                _ex = ex;
                OnFailedRestore(new FailedRestoreEventArgs(_ex));
                return;
            }
        }

        /// <summary>
        /// Mirrors RestoreProcess, but reads the metadata and parts from disk; every exception, I/O
        /// errors included, is reported through FailedRestore.
        /// </summary>
        private void RestoreProcessLocal()
        {
            long ctRestoreFile, mtRestoreFile, fSize = 0;

            try
            {
                ctRestoreFile = DateTime.Now.ToFileTimeUtc();
                mtRestoreFile = ctRestoreFile;

                DirectoryInfo dirInfo = new DirectoryInfo(_localRestoreFolder);

                foreach (FileInfo localFile in dirInfo.GetFiles())
                {
                    MemoryStream msDat = new MemoryStream();

                    if (!Path.GetExtension(localFile.Name).Equals(".txt", StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    if (localFile.Exists)
                    {
                        byte[] buffer = new byte[4096];

                        FileStream sourceStream = localFile.OpenRead();
                        int read;
                        // Copies the whole metadata file into memory so that
                        // ReadBackupMetaDataFile can read it the same way as a download.
                        while ((read = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                            msDat.Write(buffer, 0, read);

                        sourceStream.Close();
                        sourceStream.Dispose();
                        sourceStream = null;
                    }
                    else
                    {
                        throw new Exception("Unable to locate required backup file: " + _localRestoreFolder + localFile.Name);
                    }

                    if (!ReadBackupMetaDataFile(msDat))
                    {
                        continue;
                    }

                    ctRestoreFile = Convert.ToInt64(_restoreFileInfo["ct"]);
                    mtRestoreFile = Convert.ToInt64(_restoreFileInfo["mt"]);
                    fSize = Convert.ToInt64(_restoreFileInfo["fc"]);

                    if (!String.IsNullOrEmpty(_restoreFilename) && fSize > 0)
                    {
                        if (!IsPathInFolder(_restoreFolder, _restoreFilename))
                            throw new Exception("Backup metadata " + localFile.Name + " has an invalid session filename: " + _restoreFilename);

                        CheckFileExist();

                        using (FileStream fss = new FileStream(Path.GetTempPath() + "tc2bckup.gz", FileMode.Create))
                        {
                            using (MemoryStream msm = new MemoryStream())
                            {
                                foreach (string f in _restoreFileList)
                                {
                                    msm.SetLength(0);
                                    msm.Position = 0;

                                    // Each listed part is checked against the source folder before
                                    // it is opened, so "..\"-style entries stop the restore.
                                    if (!IsPathInFolder(_localRestoreFolder, f))
                                        throw new Exception("Backup metadata " + localFile.Name + " lists an invalid backup file: " + f);

                                    FileInfo file = new FileInfo(_localRestoreFolder + f);
                                    if (file.Exists)
                                    {
                                        FileStream cfgFile = file.OpenRead();
                                        // Appends the raw part bytes in listed order, the same
                                        // layout the remote path builds.
                                        cfgFile.CopyTo(fss);
                                        cfgFile.Close();
                                        cfgFile.Dispose();
                                        cfgFile = null;
                                    }
                                    else
                                    {
                                        throw new Exception("Unable to locate required backup file: " + _localRestoreFolder + f);
                                    }
                                }
                            }
                        }

                        DecompressFiles(mtRestoreFile, ctRestoreFile);
                    }
                    else
                        throw new Exception("Backup metadata " + localFile.Name + " is missing session filename or has invalid compressed filesize.");
                }
                OnFinishedRestore(new FinishedRestoreEventArgs(_restoreFolder));
            }
            catch (Exception ex)
            {
                _ex = ex;
                OnFailedRestore(new FailedRestoreEventArgs(_ex));
                return;
            }
        }

        /// <summary>
        /// Parses key=value lines. Lines starting with ';' are skipped, and so are lines with no
        /// '=' or with '=' as the first character. Keys are lowercased, and any key containing
        /// "bkpfile" (such as "BkpFile1") becomes a part entry. For those entries only the text
        /// before the first comma is kept, so "part01.gz,1234" adds "part01.gz". Returns true if
        /// any session_filename line appeared; a later one overwrites an earlier one.
        /// </summary>
        private bool ReadBackupMetaDataFile(MemoryStream ms)
        {
            bool fnameMatched = false;

            ms.Position = 0;
            // Fresh containers on every call stop values from a previous metadata file from
            // carrying over.
            _restoreFileInfo = new Hashtable();
            _restoreFilename = "";
            _restoreFileList = new List<string>();

            using (StreamReader sr = new StreamReader(ms))
            {
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine().Trim();
                    string name = "";
                    string value = "";

                    if (line.StartsWith(";"))
                        continue;

                    int i = line.IndexOf('=');

                    if (i > 0)
                    {
                        name = line.Substring(0, i).ToLower();
                        if (name.Contains("bkpfile") == true)
                        {
                            name = "bkpfile";
                        }
                        value = line.Substring(i + 1);
                    }

                    if (!String.IsNullOrEmpty(name))
                    {
                        switch (name)
                        {
                            case "session_filename":
                                _restoreFilename = value;
                                fnameMatched = true;
                                break;
                            case "create_timestamp":
                                // Hashtable.Add throws ArgumentException on a repeated key, so a
                                // duplicated timestamp or size line aborts the restore.
                                _restoreFileInfo.Add("ct", value);
                                break;
                            case "modified_timestamp":
                                _restoreFileInfo.Add("mt", value);
                                break;
                            case "compressed_filesize":
                                _restoreFileInfo.Add("fc", value);
                                break;
                            case "bkpfile":
                                string[] sa = value.Split(',');
                                _restoreFileList.Add(sa[0]);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            return fnameMatched;
        }

        /// <summary>
        /// Handles an existing target file. Yes overwrites it. No asks for a new path and adopts
        /// its name and folder. Cancel, or an empty dialog result, throws, and that exception ends
        /// the run through FailedRestore.
        /// </summary>
        private void CheckFileExist()
        {
            //Prompt user if backup file already exists in local folder, if select to restore with a different file name.
            FileInfo fi = new FileInfo(_restoreFolder + _restoreFilename);
            if (fi.Exists)
            {
                DialogResult answer;
                answer = frmTallySystem.mainFormControl.ShowMessageBox(
                    "File to restore already exists in selected folder.  Overwrite existing configuration?", "Restoring " + _restoreFilename, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                if (answer == DialogResult.No)
                {
                    string restoreFilePath = frmTallySystem.mainFormControl.ShowSaveRestoreFileDialog(_restoreFolder + _restoreFilename);
                    if (!String.IsNullOrEmpty(restoreFilePath))
                    {
                        _restoreFilename = Path.GetFileName(restoreFilePath);
                        // The trailing backslash keeps _restoreFolder + _restoreFilename a valid
                        // path for DecompressFiles.
                        _restoreFolder = Path.GetDirectoryName(restoreFilePath) + "\\";
                    }
                    else
                        throw new Exception("User requested to cancel restore to local file: " + _restoreFolder + _restoreFilename);
                }
                else if (answer == DialogResult.Cancel)
                    throw new Exception("User requested to cancel restore to local file: " + _restoreFolder + _restoreFilename);
            }
        }

        /// <summary>
        /// Both paths are resolved and the file must lie strictly below the folder, compared
        /// without regard to case. Because baseDir keeps its trailing backslash, "C:\Restore\" does
        /// not accept "..\Restore2\a", which resolves to "C:\Restore2\a". A name that resolves to
        /// the folder itself fails the length test.
        /// </summary>
        private bool IsPathInFolder(string folder, string fileName)
        {
            if (String.IsNullOrEmpty(fileName) || Path.IsPathRooted(fileName))
                return false;
            string baseDir = Path.GetFullPath(folder);
            string fullPath = Path.GetFullPath(folder + fileName);
            return fullPath.Length > baseDir.Length && fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Appends a backslash only when one is missing; a null argument throws
        /// NullReferenceException on the thread that called Start.
        /// </summary>
        private string FolderPathValidation(string pathName)
        {
            if (!pathName.EndsWith("\\"))
                pathName += "\\";
            return pathName;
        }

        /// <summary>
        /// Decompresses the temp gzip over the target file, then applies the metadata's UTC file
        /// times. The times are set only after the output stream is closed, so the write cannot
        /// overwrite the last-write time afterwards.
        /// </summary>
        private void DecompressFiles(long mt, long ct)
        {
            using (FileStream fss = new FileStream(Path.GetTempPath() + "tc2bckup.gz", FileMode.Open))
            {
                using (FileStream fs = new FileStream(_restoreFolder + _restoreFilename, FileMode.Create))
                {
                    using (GZipStream inputStream = new GZipStream(fss, CompressionMode.Decompress))
                    {
                        inputStream.CopyTo(fs);
                    }
                }
                DateTime mTime = DateTime.FromFileTimeUtc(mt);
                DateTime cTime = DateTime.FromFileTimeUtc(ct);

                FileInfo fInfo = new FileInfo(_restoreFolder + _restoreFilename);

                fInfo.CreationTimeUtc = cTime;
                fInfo.LastWriteTimeUtc = mTime;
            }
        }

        /// <summary>
        /// These raisers call the handlers synchronously on the worker thread; with no subscribers,
        /// nothing happens.
        /// </summary>
        protected virtual void OnFTPFailedDownload(FTPFailedDownloadEventArgs e)
        {
            if (FailedFTPDownload != null)
                FailedFTPDownload(this, e);
        }

        protected virtual void OnFailedRestore(FailedRestoreEventArgs e)
        {
            if (FailedRestore != null)
                FailedRestore(this, e);
        }

        protected virtual void OnFinishedRestore(FinishedRestoreEventArgs e)
        {
            if (FinishedRestore != null)
                FinishedRestore(this, e);
        }
    }

    // ----------------------------------------
    // Failed Restore Events
    // ----------------------------------------
    public class FailedRestoreEventArgs : EventArgs
    {
        private Exception _ex;

        public FailedRestoreEventArgs(Exception e)
        {
            _ex = e;
        }

        public Exception Exception
        {
            get
            {
                return _ex;
            }
        }
    }

    public class FTPFailedDownloadEventArgs : EventArgs
    {
        private Exception _ex;
        private TSIRestore.RestoreType _restoreType;

        public FTPFailedDownloadEventArgs(Exception e, TSIRestore.RestoreType restoreType)
        {
            _ex = e;
            _restoreType = restoreType;
        }

        public string FailedDescription
        {
            get
            {
                // This assumes the stored exception is a WebException. When its Response is not
                // an FtpWebResponse, the exception message is returned.
                WebException wex = (WebException)_ex;
                FtpWebResponse fsp = wex.Response as FtpWebResponse;

                // A 550 "file unavailable" reply is mapped to a fixed message chosen by restore
                // type; any other reply, or none, falls back to the exception text.
                if (fsp != null && fsp.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    if (_restoreType == TSIRestore.RestoreType.METADATA)
                        return "No backup information was found or backup metadata file missing";
                    else
                        return "Expected backup file(s) could not be found on TSI";
                }
                else
                {
                    return wex.Message;
                }
            }
        }
    }

    /// <summary>
    /// Carries the folder given when the event is raised, which reflects any change CheckFileExist
    /// made during the run.
    /// </summary>
    public class FinishedRestoreEventArgs : EventArgs
    {
        private string _restoreFolder;

        public FinishedRestoreEventArgs(string restoreFolder)
        {
            _restoreFolder = restoreFolder;
        }

        public string RestoreFolder
        {
            get
            {
                return _restoreFolder;
            }
        }
    }
}
