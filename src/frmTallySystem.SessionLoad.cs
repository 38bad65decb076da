/*
 * Loads one session file, or merges a list of session files into the current one, on a worker
 * thread while a modal progress form runs, then binds the tables back to the grids and sets up
 * their column pages. InitializeSessionLoad runs on the UI thread: it clears the current session,
 * updates the MRU list, queues LoadSession on the thread pool and shows the progress form until it
 * is closed. LoadSession and the two merge methods share one loop. Each entry is peeked for
 * metadata, the files it lists are inserted right after it as support files, and it is re-queued
 * at the end, so every entry is loaded in turn through a single Session object. Metadata, options
 * and TSI states gathered while peeking are kept on Session and read once the loop ends. The grid
 * helpers re-run themselves on the UI thread through Invoke, so the worker can call them directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// Merges each listed file into the session now open, without clearing it first. The
        /// argument is typed object and cast to List&lt;MergeSessionInfo&gt;; any other type throws
        /// InvalidCastException at the cast. The list is changed in place while it is walked, so
        /// the caller's list grows by every inserted and re-queued entry.
        /// </summary>
        public void MergeSessionsIntoExistingAsReadOnly(object sessionList)
        {
            List<MergeSessionInfo> sessions = (List<MergeSessionInfo>)sessionList;
            // Compares against the same placeholder name that InitializeSessionLoad sets, so true
            // means the console holds a new unsaved session. It only affects the last LoadSession
            // argument for the entry at index 0.
            bool originalNew = (Session.Filename == "<New Unsaved Session>");
            bool success;
            // One Session object loads every entry in turn. Its handler closes the progress form
            // and shows the exception when a load ends with a status other than FINISHED.
            Session session = new Session(mainFormControl);
            session.FinishedLoad += new Session.SessionEndEventHandler(session_FinishedLoadMultiple);
            // Cell validation stays off for the whole loop and is switched back on after it, also
            // when a failed load breaks out early.
            mainFormControl.SetCellContentValidation(false);
            string origSessionFilename = Session.Filename;

            // sessions.Count is read again on each pass, because entries are inserted after the
            // current one and appended at the end while the loop runs.
            for (int sessionIdx = 0; sessionIdx < sessions.Count; sessionIdx++)
            {
                // Every grid is unbound before each file is loaded. RemoveDataSources uses Invoke,
                // so this worker waits until the grids are detached before it goes on.
                RemoveDataSources();

                string fullPath = sessions[sessionIdx].Filename;
                // currentMergeMode holds this entry's merge type during its load and is set back
                // to ASK_USER after the loop.
                currentMergeMode = sessions[sessionIdx].MergeType;
                // Reset on every pass, so a failed load removes only the reference made for this
                // file.
                SessionMetadataEntry mergeFileEntry = null;

                // Only entries that arrive without the support flag are peeked. Every entry this
                // loop adds carries that flag, so the lists inside listed files are never
                // expanded.
                if (!sessions[sessionIdx].IsSupportFile)
                {
                    SessionProperties header = new SessionProperties();
                    // When the peek returns false, the entry goes straight to LoadSession with its
                    // flags unchanged.
                    if (Session.PeekSessionMetadata(fullPath, ref header))
                    {
                        // add anything with a description to the library
                        if (!(string.IsNullOrEmpty(header.name) && string.IsNullOrEmpty(header.description)
                            && string.IsNullOrEmpty(header.notes)) || !string.IsNullOrEmpty(header.version))
                        {
                            // The entry counts as a library when any of name, description or notes
                            // is set, or when a version is set. For example, a header with only a
                            // version still marks the file as a library.
                            sessions[sessionIdx].IsLibraryFile = true;
                        }

                        if (header.pendingToMergeFileList.Count > 0)
                        {
                            // Listed files go right after the current entry, in the order they are
                            // listed, so they load before any entry the caller queued later.
                            int idx = sessionIdx + 1;
                            foreach (MergeSessionInfo addlSessInfo in header.pendingToMergeFileList)
                            {
                                addlSessInfo.IsSupportFile = true;
                                // A relative name is resolved against the folder of the file that
                                // lists it. GetFullPath uses the process-wide current directory,
                                // so that is switched to the folder and restored straight after.
                                // For example, ..\lib\b listed in C:\s\main\a becomes C:\s\lib\b.
                                if (!System.IO.Path.IsPathRooted(addlSessInfo.Filename))
                                {
                                    string curdir = System.IO.Directory.GetCurrentDirectory();
                                    System.IO.FileInfo fi = new System.IO.FileInfo(fullPath);
                                    System.IO.Directory.SetCurrentDirectory(fi.DirectoryName);
                                    string newFilename = System.IO.Path.GetFullPath(addlSessInfo.Filename);
                                    addlSessInfo.Filename = newFilename;
                                    System.IO.Directory.SetCurrentDirectory(curdir);
                                }
                                // Example for sessions = [A], where A lists B and C: B goes in at
                                // 1 and C at 2, then A is appended, giving [A, B, C, A]. Passes 1
                                // and 2 load B and C, and pass 3 loads A as the last entry.
                                sessions.Insert(idx, addlSessInfo);
                                Trace.Write("Inserted additional session for " + addlSessInfo.Filename + " " + addlSessInfo.ReadOnly.ToString() + " at idx " + idx.ToString());
                                idx++;
                            }
                            foreach (OptionParameterEntry opt in header.optionEntries)
                                Session.optionEntries.Add(opt);
                            // include as metadata, is is so when we save out a session 
                            //  we can dig in and find these
                            foreach (MergeSessionInfo addlSessInfo in header.pendingToMergeFileList)
                            {
                                SessionMetadataEntry mentry = new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.AUTOMERGE),
                                    MergeSessionInfo.ToMetadataStringExpression(addlSessInfo));
                                Session.metadataEntries.Add(mentry);
                            }
                            // Each TSI state is both queued for the pass after the loop and stored
                            // as an ACTIVE_TSI_MERGE metadata entry.
                            foreach (TSIActiveMergeEntry tsiAMEntry in header.tsiActiveAfterMerge)
                            {
                                Session.tsiActiveEntryAfterMerge.Add(tsiAMEntry);
                                SessionMetadataEntry mentry = new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.ACTIVE_TSI_MERGE),
                                    TSIActiveMergeEntry.ToMetadataStringExpression(tsiAMEntry));
                                Session.metadataEntries.Add(mentry);
                            }
                            // Files it lists are flagged as support files, so they are loaded
                            // without being peeked and their own merge lists are never expanded.
                            // The file that names them is re-queued at the end as a support file,
                            // as in the other loaders, so its own tables load after them.
                            MergeSessionInfo info = sessions[sessionIdx];
                            // info is the same object as sessions[sessionIdx], since
                            // MergeSessionInfo is a class (the foreach above sets fields on its
                            // items). The list therefore holds it twice, and continue skips
                            // LoadSession on this pass.
                            info.IsSupportFile = true;
                            sessions.Add(info);
                            continue;
                        }
                        else
                        {
                            foreach (OptionParameterEntry opt in header.optionEntries)
                                Session.optionEntries.Add(opt);
                            // Built for each peeked file that lists no other files. That file then
                            // loads on this same pass.
                            SessionMetadataEntry mentry = new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.AUTOMERGE),
                                    MergeSessionInfo.ToMetadataStringExpression(sessions[sessionIdx]));
                            // Only a read-only merge is kept as a merge_file reference: its rows are
                            // not saved, while the rows of a plain merge are saved with the session.
                            // A load that fails or is cancelled takes the reference out again.
                            if (sessions[sessionIdx].ReadOnly)
                            {
                                mergeFileEntry = mentry;
                                Session.metadataEntries.Add(mentry);
                            }
                            foreach (TSIActiveMergeEntry tsiAMEntry in header.tsiActiveAfterMerge)
                            {
                                Session.tsiActiveEntryAfterMerge.Add(tsiAMEntry);
                                mentry = new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.ACTIVE_TSI_MERGE),
                                    TSIActiveMergeEntry.ToMetadataStringExpression(tsiAMEntry));
                                Session.metadataEntries.Add(mentry);
                            }
                        }
                    }
                }
                // The last argument is false only for the entry at index 0, when the console held
                // a new unsaved session and that entry is not a support file. On a new console [A]
                // loads A with false; on a saved session every entry gets true.
                success = session.LoadSession(fullPath, sessions[sessionIdx].ReadOnly, sessions[sessionIdx].IsSupportFile, sessions[sessionIdx].IsLibraryFile,
                    !(originalNew && (sessionIdx == 0)) || (sessions[sessionIdx].IsSupportFile));
                if (success)
                {
                    // Only the entry at the current last index finishes the UI. Because the list
                    // can grow, this is checked after every load rather than once.
                    if (sessionIdx == sessions.Count - 1)
                    {
                        // reset editors
                        if (mainFormControl.sessionLoadForm != null && mainFormControl.sessionLoadForm.IsFormOpen()) 
                        { 
                            // Progress is set to 100 before UpdateUIAfterSessionLoad runs, and the
                            // form is closed only after it returns.
                            mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.POPULATING);
                            mainFormControl.sessionLoadForm.SetProgress(100);
                        }
                        mainFormControl.UpdateUIAfterSessionLoad();
                        if (mainFormControl.sessionLoadForm != null && mainFormControl.sessionLoadForm.IsFormOpen()) 
                            mainFormControl.sessionLoadForm.CrossThreadSafeClose();
                    }
                }
                else
                {
                    // Only the reference added on this pass is taken out; merge_file references
                    // from earlier passes stay.
                    Session.metadataEntries.Remove(mergeFileEntry);
                    // reset editors
                    mainFormControl.UpdateUIAfterSessionLoad();

                    MessageBox.Show("Session was not successful in loading completely.  Some errors were found.", "Load Session",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // break skips the remaining entries, but the steps after the loop still run.
                    // TSI states gathered so far are applied and the session is still marked
                    // modified.
                    break;
                }
            }   // end of sessions loop

            // set states of TSIs after all additional sessions have been loaded.
            if (Session.tsiActiveEntryAfterMerge.Count > 0)
            {
                foreach (TSIActiveMergeEntry e in Session.tsiActiveEntryAfterMerge)
                {
                    // IGNORE leaves a TSI as it is. Any other setting sets Active to whether the
                    // setting is SET_ACTIVE, and a name with no matching TSI is skipped.
                    TSIActiveMergeEntry.TSIActiveStates setting = TSIActiveMergeEntry.GetActiveSetting(e.ActiveSetting);
                    if (setting != TSIActiveMergeEntry.TSIActiveStates.IGNORE)
                    {
                        TSISystem s = TSISystemList.GetTSISystem(e.TSIName);
                        if (s != null)
                            s.Active = (setting == TSIActiveMergeEntry.TSIActiveStates.SET_ACTIVE);
                    }
                }
            }
            // Each grid goes back to page 0 before validation is switched on again.
            mainFormControl.ResetCurrentColumnPageForGridViews();

            mainFormControl.SetCellContentValidation(true);
            currentMergeMode = MergeType.ASK_USER;
            // force active session to establish the current writeable session
            SetActiveSession(Session.Filename);
            // A merge always leaves the session marked modified, whether or not every file loaded.
            SetModifiedSession(true);

            // Duplicate-dialog flags are cleared only after all entries are done, so whatever they
            // were set to lasts across the whole merge.
            duplicateDialog.ResetAllFlags();
            // With Config.ReplaceTSIIP set, the TSI named on the command line is given the
            // command-line IP in the current session.
            if (Config.ReplaceTSIIP)
                SetCurrentSessionTSIIP(cmdLineReplaceTSIName, cmdLineReplaceTSIIP);
        }

        /// <summary>
        /// Loads the files given on the command line. Paths are made absolute against the current
        /// directory, and the directory follows each file. Library data and TSI states are recorded
        /// only when exactly one file was given. The first writable entry that loads becomes
        /// active, and the session is marked modified only for more than one file.
        /// </summary>
        public void MergeMultipleSessionsCmdLine(object sessionList)
        {
            List<MergeSessionInfo> sessions = (List<MergeSessionInfo>)sessionList;
            bool originalNew = (Session.Filename == "<New Unsaved Session>");
            string firstWritableSession = null;
            bool success;
            Session session = new Session(mainFormControl);
            session.FinishedLoad += new Session.SessionEndEventHandler(session_FinishedLoadMultiple);
            // Counts the caller's entries before any are inserted. Library metadata, the merge
            // argument and the modified flag depend on how many files were given, not on how many
            // the lists add.
            int origNumSessions = sessions.Count;
            mainFormControl.SetCellContentValidation(false);
            for (int sessionIdx = 0; sessionIdx < sessions.Count; sessionIdx++)
            {
                RemoveDataSources();

                // A relative name resolves against the current directory, which the previous pass
                // set to its own file's folder. For example, with [C:\s\a] where a lists b, b is
                // resolved on pass 1 with C:\s current and becomes C:\s\b.
                string fullPath = System.IO.Path.GetFullPath(sessions[sessionIdx].Filename);
                // when we merge multiple sessions the current directory needs to be set correctly otherwise
                // we try to read in sub-sessions using the current directory, which is what we don't want 
                // to happen
                int sepidx = fullPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                // The change is skipped only when no separator is found. Config.OpenFolder is
                // updated too, so it ends as the folder of the last entry reached.
                if (sepidx >= 0)
                {
                    Config.OpenFolder = fullPath.Substring(0, sepidx);                    
                    System.IO.Directory.SetCurrentDirectory(Config.OpenFolder);
                }
                currentMergeMode = sessions[sessionIdx].MergeType;

                if (!sessions[sessionIdx].IsSupportFile)
                {
                    SessionProperties header = new SessionProperties();
                    if (Session.PeekSessionMetadata(fullPath, ref header))
                    {
                        // add anything with a description to the library
                        if (!(string.IsNullOrEmpty(header.name) && string.IsNullOrEmpty(header.description) 
                            && string.IsNullOrEmpty(header.notes)) || !string.IsNullOrEmpty(header.version))
                        {
                            sessions[sessionIdx].IsLibraryFile = true;
                        }

                        if (header.pendingToMergeFileList.Count > 0)
                        {
                            int idx = sessionIdx + 1;
                            foreach (MergeSessionInfo addlSessInfo in header.pendingToMergeFileList)
                            {
                                addlSessInfo.IsSupportFile = true;
                                sessions.Insert(idx, addlSessInfo);
                                Trace.Write("Inserted additional session for " + addlSessInfo.Filename + " " + addlSessInfo.ReadOnly.ToString() + " at idx " + idx.ToString());
                                idx++;
                            }
                            // With more than one caller file, no library fields, options,
                            // AUTOMERGE or TSI entries from this header are recorded, so its TSI
                            // states are not applied after the loop. The listed files are still
                            // inserted and loaded.
                            if (origNumSessions == 1)
                            {
                                if (!string.IsNullOrEmpty(header.name))
                                    Session.metadataEntries.Add(new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.LIB_NAME), header.name));
                                if (!string.IsNullOrEmpty(header.version))
                                    Session.metadataEntries.Add(new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.LIB_VERSION), header.version));
                                if (!string.IsNullOrEmpty(header.description))
                                    Session.metadataEntries.Add(new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.LIB_DESCRIPTION), header.description));
                                if (!string.IsNullOrEmpty(header.notes))
                                    Session.metadataEntries.Add(new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.LIB_NOTES), header.notes));
                                if (!string.IsNullOrEmpty(header.DAName))
                                    Session.metadataEntries.Add(new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.DA_NAME), header.DAName));

                                foreach (OptionParameterEntry opt in header.optionEntries)
                                    Session.optionEntries.Add(opt);
                                // include as metadata, is is so when we save out a session 
                                //  we can dig in and find these
                                foreach (MergeSessionInfo addlSessInfo in header.pendingToMergeFileList)
                                {
                                    SessionMetadataEntry mentry = new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.AUTOMERGE),
                                    MergeSessionInfo.ToMetadataStringExpression(addlSessInfo));
                                    Session.metadataEntries.Add(mentry);
                                }
                                foreach (TSIActiveMergeEntry tsiAMEntry in header.tsiActiveAfterMerge)
                                {
                                    Session.tsiActiveEntryAfterMerge.Add(tsiAMEntry);
                                    SessionMetadataEntry mentry = new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.ACTIVE_TSI_MERGE),
                                        TSIActiveMergeEntry.ToMetadataStringExpression(tsiAMEntry));
                                    Session.metadataEntries.Add(mentry);
                                }
                            }
                            // As in the merge above, the peeked entry is appended as a support
                            // file, and this pass loads nothing.
                            MergeSessionInfo info = sessions[sessionIdx];
                            info.IsSupportFile = true;
                            sessions.Add(info);
                            continue;
                        }
                    }
                }
                // With one caller file the last argument is always false, because origNumSessions
                // > 1 fails. With two or more it follows the merge rule: [A, B] on a new console
                // gives false for A at index 0 and true for B.
                success = session.LoadSession(fullPath, sessions[sessionIdx].ReadOnly, sessions[sessionIdx].IsSupportFile, sessions[sessionIdx].IsLibraryFile,
                    origNumSessions > 1 && (!(originalNew && (sessionIdx == 0)) || (sessions[sessionIdx].IsSupportFile)));
                if (success)
                {
                    // SetActiveSession runs at once for the first writable entry that loads, with
                    // the name as stored in the list, not the absolute path. Later entries and
                    // read-only entries do not change it.
                    if (string.IsNullOrEmpty(firstWritableSession) && !sessions[sessionIdx].ReadOnly)
                    {
                        firstWritableSession = sessions[sessionIdx].Filename;
                        SetActiveSession(sessions[sessionIdx].Filename);
                    }
                    if (sessionIdx == sessions.Count - 1)
                    {
                        // reset editors
                        if (mainFormControl.sessionLoadForm != null && mainFormControl.sessionLoadForm.IsFormOpen()) 
                        {
                            mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.POPULATING);
                            mainFormControl.sessionLoadForm.SetProgress(100);
                        }
                        mainFormControl.UpdateUIAfterSessionLoad();
                        if (mainFormControl.sessionLoadForm != null && mainFormControl.sessionLoadForm.IsFormOpen()) 
                            mainFormControl.sessionLoadForm.CrossThreadSafeClose();
                    }
                }
                else
                {
                    // reset editors
                    mainFormControl.UpdateUIAfterSessionLoad();

                    MessageBox.Show("Session was not successful in loading completely.  Some errors were found.", "Load Session",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The steps after the loop still run after this break, with validation
                    // switched back on and the merge mode reset.
                    break;
                }
            }   // end of sessions loop
            if (Session.tsiActiveEntryAfterMerge.Count > 0)
            {
                foreach (TSIActiveMergeEntry e in Session.tsiActiveEntryAfterMerge)
                {
                    TSIActiveMergeEntry.TSIActiveStates setting = TSIActiveMergeEntry.GetActiveSetting(e.ActiveSetting);
                    if (setting != TSIActiveMergeEntry.TSIActiveStates.IGNORE)
                    {
                        TSISystem s = TSISystemList.GetTSISystem(e.TSIName);
                        if (s != null)
                            s.Active = (setting == TSIActiveMergeEntry.TSIActiveStates.SET_ACTIVE);
                    }
                }
            }
            mainFormControl.ResetCurrentColumnPageForGridViews();
            mainFormControl.SetCellContentValidation(true);
            // A single command-line file, even one that lists others, leaves the modified flag as
            // it is here.
            if (origNumSessions > 1)
                SetModifiedSession(true);
            currentMergeMode = MergeType.ASK_USER;
            duplicateDialog.ResetAllFlags();
            if (Config.ReplaceTSIIP)
                SetCurrentSessionTSIIP(cmdLineReplaceTSIName, cmdLineReplaceTSIIP);
        }

        private void InitializeSessionLoad(string folder, string file, string TsiName)
        {
        }

        /// <summary>
        /// Stores the remote TSI and file details on Session before calling the shared overload.
        /// Its remote branch reads RemoteSessionTSIName and RemoteSessionFile to build the MRU
        /// entry.
        /// </summary>
        private void InitializeSessionLoad(string folder, string file, string TSIName, string RemoteIP, string RemotePath, string RemoteFile)
        {
            Session.RemoteSessionTSIName = TSIName;
            Session.RemoteSessionIP = RemoteIP;
            Session.RemoteSessionPath = RemotePath;
            Session.RemoteSessionFile = RemoteFile;
            InitializeSessionLoad(folder, file, true);
            // This logs after the load: the shared overload returns only once the progress dialog
            // has closed.
            Utils.WriteDebugOutput01(string.Format("StartupSessionTSI {0} {1} {2} {3} ",
                Config.StartupSessionTsiName, Session.RemoteSessionTSIName, Utils.__LINE__(), Utils.__FUNCTION__()));
        }

        /// <summary>
        /// Runs on the UI thread; from another thread it calls itself through Invoke and waits.
        /// folder and file are joined without a separator, so folder must already end with one.
        /// </summary>
        private void InitializeSessionLoad(string folder, string file, bool remote)
        {
            if (!InvokeRequired)
            {
                // The open session is discarded and the placeholder name set before anything
                // loads. LoadSession then finds originalNew true and loads the first file as the
                // base.
                DisconnectSession();
                ClearSessionData();
                SetActiveSession("<New Unsaved Session>");
                SetCellContentValidation(false);

                // The combined name is moved to the top of the MRU list first. A name whose last
                // part reads as an IPv4 string is also added below, even though it is not a local
                // file.
                Config.MoveMRUItemToTop(folder + file);

                DialogResult result;

                if (!remote)
                {
                    Utils.WriteDebugOutput02(string.Format("call AddMRUItem {0} {1} {2} ", folder + file, Utils.__FUNCTION__(), Utils.__LINE__()));
                    // A file that does not exist is not added: its load reports it missing.
                    if (PhysicalSessionFile.ValidLocalFile(folder + file) || PhysicalSessionFile.ValidIPv4String(System.IO.Path.GetFileName(folder + file)))
                        Config.AddMRUItem(folder + file);
                    RefreshMRUItemsInMenu();
                }
                else
                {
                    // A remote load takes its MRU entry from SetRemoteFileInfo, not from folder +
                    // file. An empty result is reported in a message box but is still added.
                    string rname = PhysicalSessionFile.SetRemoteFileInfo(Session.RemoteSessionTSIName, Session.RemoteSessionFile);
                    if (rname.Length == 0)
                    {
                        Utils.Breakpoint();
                        MessageBox.Show(
                            "zero-length filename assigned to MRU list (2) ",
                            "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    Utils.WriteDebugOutput02(string.Format("call AddMRUItem {0} {1} {2} {3} {4} ",
                        Session.RemoteSessionTSIName, Session.RemoteSessionFile, rname,
                        Utils.__FUNCTION__(), Utils.__LINE__()));

                    Config.AddMRUItem(rname);
                    RefreshMRUItemsInMenu();
                }

                RemoveDataSources();
                NavigateToTable(TableType.NONE, null, false);
                sessionLoadForm = new frmSessionLoadProgress();
                // Top and Left are half the size difference. A main form 600 high with a dialog
                // 200 high gives Top = 200.
                sessionLoadForm.Top = (mainFormControl.Height - sessionLoadForm.Height) / 2;
                sessionLoadForm.Left = (mainFormControl.Width - sessionLoadForm.Width) / 2;
                // The worker is queued before ShowDialog. ShowDialog then blocks here in a modal
                // message loop, which still serves the worker's Invoke calls, and returns once the
                // form is closed.
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(LoadSession), folder + file);
                result = sessionLoadForm.ShowDialog();
                // Cleared after the dialog closes, so later null checks on this field find no
                // form.
                sessionLoadForm = null;

                if (!remote)
                {
                    Utils.WriteDebugOutput01(string.Format("StartupSessionTSI {0} {1} {2} {3} ",
                       Config.StartupSessionTsiName, Session.RemoteSessionTSIName, Utils.__LINE__(),
                       Utils.__FUNCTION__()));
                    // Only a local load clears the remote session details. A remote load keeps the
                    // ones set by the six-argument overload.
                    TSIRemoteSession.ClearRemoteSession();
                }
            }
            else
            {
                Invoke(new InitializeSessionLoadDelegate(this.InitializeSessionLoad), new object[] { folder, file, remote });
            }
        }

        /// <summary>
        /// Thread-pool worker queued by InitializeSessionLoad, receiving the combined folder and
        /// file name; a null name does nothing.
        /// </summary>
        private void LoadSession(object fileName)
        {
            bool originalNew = (Session.Filename == "<New Unsaved Session>");
            bool success = false;
            // Stays the placeholder name when every loaded entry is read-only, so the session then
            // becomes the new unsaved one.
            string firstWritableSession = "<New Unsaved Session>";

            if (fileName != null)
            {
                Trace.Write("Loading session...");
                Session session = new Session(mainFormControl);
                session.FinishedLoad += new Session.SessionEndEventHandler(session_FinishedLoad);
                mainFormControl.SetCellContentValidation(false);

                // using multiple sessions now, create a library if supported
                List<MergeSessionInfo> sessionList = new List<MergeSessionInfo>();
                // The single starting entry is writable and uses ASK_USER. Any files it lists are
                // added as the loop expands it.
                sessionList.Add(new MergeSessionInfo(fileName.ToString(), false, MergeType.ASK_USER));

                for (int i = 0; i < sessionList.Count; i++)
                {
                    RemoveDataSources();
                    string fullPath = sessionList[i].Filename;
                    currentMergeMode = sessionList[i].MergeType;
                    // Unlike the merge methods, no library flag is set from the header, so
                    // IsLibraryFile keeps whatever each entry carries.
                    if (!sessionList[i].IsSupportFile)
                    {
                        SessionProperties header = new SessionProperties();
                        if (Session.PeekSessionMetadata(fullPath, ref header))
                        {
                            if (header.pendingToMergeFileList.Count > 0)
                            {
                                int idx = i + 1;
                                foreach (MergeSessionInfo addlSessInfo in header.pendingToMergeFileList)
                                {
                                    addlSessInfo.IsSupportFile = true;
                                    if (!System.IO.Path.IsPathRooted(addlSessInfo.Filename))
                                    {
                                        string curdir = System.IO.Directory.GetCurrentDirectory();
                                        System.IO.FileInfo fi = new System.IO.FileInfo(fullPath);
                                        System.IO.Directory.SetCurrentDirectory(fi.DirectoryName);
                                        string newFilename = System.IO.Path.GetFullPath(addlSessInfo.Filename);
                                        addlSessInfo.Filename = newFilename;
                                        System.IO.Directory.SetCurrentDirectory(curdir);
                                    }
                                    sessionList.Insert(idx, addlSessInfo);
                                    Trace.Write("Inserted additional session for " + addlSessInfo.Filename + " " + addlSessInfo.ReadOnly.ToString() + " at idx " + idx.ToString());
                                    idx++;
                                }
                                // Library name, version, description and DA name are recorded
                                // here, but notes are not, unlike in the command-line merge.
                                if (!string.IsNullOrEmpty(header.name))
                                    Session.metadataEntries.Add(new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.LIB_NAME), header.name));
                                if (!string.IsNullOrEmpty(header.version))
                                    Session.metadataEntries.Add(new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.LIB_VERSION), header.version));
                                if (!string.IsNullOrEmpty(header.description))
                                    Session.metadataEntries.Add(new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.LIB_DESCRIPTION), header.description));
                                if (!string.IsNullOrEmpty(header.DAName))
                                    Session.metadataEntries.Add(new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.DA_NAME), header.DAName));

                                foreach (OptionParameterEntry opt in header.optionEntries)
                                    Session.optionEntries.Add(opt);
                                // include as metadata, is is so when we save out a session 
                                //  we can dig in and find these
                                foreach (MergeSessionInfo addlSessInfo in header.pendingToMergeFileList)
                                {
                                    SessionMetadataEntry mentry = new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.AUTOMERGE),
                                    MergeSessionInfo.ToMetadataStringExpression(addlSessInfo));
                                    Session.metadataEntries.Add(mentry);
                                }
                                foreach (TSIActiveMergeEntry tsiAMEntry in header.tsiActiveAfterMerge)
                                {
                                    Session.tsiActiveEntryAfterMerge.Add(tsiAMEntry);
                                    SessionMetadataEntry mentry = new SessionMetadataEntry(Session.GetPropertyName(Session.SessionPropertyType.ACTIVE_TSI_MERGE),
                                        TSIActiveMergeEntry.ToMetadataStringExpression(tsiAMEntry));
                                    Session.metadataEntries.Add(mentry);
                                }
                                MergeSessionInfo info = sessionList[i];
                                info.IsSupportFile = true;
                                sessionList.Add(info);
                                continue;
                            }
                        }
                    }
                    // Set before the load, so it names the first writable entry reached even if
                    // that load then fails. After a failure the closing steps below are skipped.
                    if (!sessionList[i].ReadOnly && firstWritableSession == "<New Unsaved Session>")
                        firstWritableSession = sessionList[i].Filename;
                    // The arguments are in the same order as in the merge methods: library flag,
                    // then merge rule. The first file of a new unsaved console loads as the base,
                    // and support files load as merges.
                    success = session.LoadSession(fullPath, sessionList[i].ReadOnly, sessionList[i].IsSupportFile, sessionList[i].IsLibraryFile, !(originalNew && (i == 0)) || sessionList[i].IsSupportFile);
                    if (success)
                    {
                        if (i == sessionList.Count - 1)
                        {
                            // reset editors
                            if (mainFormControl.sessionLoadForm != null && mainFormControl.sessionLoadForm.IsFormOpen()) 
                            {
                                mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.POPULATING);
                                mainFormControl.sessionLoadForm.SetProgress(100);
                            }
                            mainFormControl.UpdateUIAfterSessionLoad();
                            if (mainFormControl.sessionLoadForm != null && mainFormControl.sessionLoadForm.IsFormOpen()) 
                                mainFormControl.sessionLoadForm.CrossThreadSafeClose();
                        }
                    }
                    else
                    {
                        // reset editors
                        mainFormControl.UpdateUIAfterSessionLoad();

                        MessageBox.Show("Session was not successful in loading completely.  Some errors were found.", "Load Session",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    }
                }

                // success holds the result of the last load. It is true only when the loop ran to
                // the end and false after a break. Validation, the active session and the merge
                // mode are reset only in the true case.
                if (success)
                {
                    // set states of TSIs after all additional sessions have been loaded.
                    if (Session.tsiActiveEntryAfterMerge.Count > 0)
                    {
                        foreach (TSIActiveMergeEntry e in Session.tsiActiveEntryAfterMerge)
                        {
                            TSIActiveMergeEntry.TSIActiveStates setting = TSIActiveMergeEntry.GetActiveSetting(e.ActiveSetting);
                            if (setting != TSIActiveMergeEntry.TSIActiveStates.IGNORE)
                            {
                                TSISystem s = TSISystemList.GetTSISystem(e.TSIName);
                                if (s != null)
                                    s.Active = (setting == TSIActiveMergeEntry.TSIActiveStates.SET_ACTIVE);
                            }
                        }
                    }

                    // Every TSI flagged Backup runs its backup query once all entries have loaded
                    // and the TSI states are set.
                    foreach (TSISystem s in TSISystemList.tsiSystemList)
                    {
                        if (s.Backup)
                            s.RunBackupQuery();
                    }

                    mainFormControl.ResetCurrentColumnPageForGridViews();
                    mainFormControl.SetCellContentValidation(true);
                    SetActiveSession(firstWritableSession.ToString());
                    // A fresh load is left unmodified, unlike the two merges.
                    SetModifiedSession(false);
                    duplicateDialog.ResetAllFlags();
                    currentMergeMode = MergeType.ASK_USER;
                    if (Config.ReplaceTSIIP)
                        SetCurrentSessionTSIIP(cmdLineReplaceTSIName, cmdLineReplaceTSIIP);
                }
            }
        }

        /// <summary>
        /// Any status other than FINISHED closes the progress form. FAILED and EXCEPTION (the
        /// reader's status for an exception, such as a missing file) also show the exception.
        /// </summary>
        private static void session_FinishedLoad(object sender, SessionEventArgs e)
        {
            if (e.Status == ReadStatus.FINISHED)
            {
            }
            else
            {
                if (mainFormControl.sessionLoadForm != null && mainFormControl.sessionLoadForm.IsFormOpen()) 
                    mainFormControl.sessionLoadForm.CrossThreadSafeClose();
                if (e.Status == ReadStatus.FAILED || e.Status == ReadStatus.EXCEPTION)
                    mainFormControl.DisplayExceptionError(e.Exception);
            }
        }

        /// <summary>
        /// Used by both merge methods and behaves the same as session_FinishedLoad, so a change to
        /// one handler does not reach the other.
        /// </summary>
        private static void session_FinishedLoadMultiple(object sender, SessionEventArgs e)
        {
            if (e.Status == ReadStatus.FINISHED)
            {
            }
            else
            {
                if (mainFormControl.sessionLoadForm != null && mainFormControl.sessionLoadForm.IsFormOpen()) 
                    mainFormControl.sessionLoadForm.CrossThreadSafeClose();
                if (e.Status == ReadStatus.FAILED || e.Status == ReadStatus.EXCEPTION)
                    mainFormControl.DisplayExceptionError(e.Exception);
            }
        }

        /// <summary>
        /// From another thread it runs itself again through Invoke. Each grid drops its
        /// hidden-column pages, then every column that DynamicGridViewColumnNames lists as visible
        /// for that grid is shown again. One lookup object serves all the grids.
        /// </summary>
        public void ClearColumnPagesForAllGridViews()
        {
            if (!this.InvokeRequired)
            {
                DynamicGridViewColumnNames columnNames = new DynamicGridViewColumnNames();
                foreach (DynamicTableGridView gv in gridViewList)
                {
                    gv.ClearHiddenPages();

                    // now restore any columns that are hidden that are visible on this grid
                    List<DataGridViewColumn> visColumns = columnNames.GetVisibleColumns(gv);
                    foreach (DataGridViewColumn c in visColumns)
                        gv.ShowColumns(c);
                }
            }
            else
                Invoke(new MethodInvoker(this.ClearColumnPagesForAllGridViews));
        }

        /// <summary>
        /// Selects page 0 on every grid in gridViewList and skips null slots. From another thread
        /// it runs itself through Invoke and waits.
        /// </summary>
        public void ResetCurrentColumnPageForGridViews()
        {
            if (!this.InvokeRequired)
            {
                foreach (DynamicTableGridView gv in gridViewList)
                {
                    if (gv != null)
                        gv.SelectPage(0);
                }
            }
            else
                Invoke(new MethodInvoker(this.ResetCurrentColumnPageForGridViews));
        }

        /// <summary>
        /// ClearColumnPagesForAllGridViews runs first, so each grid starts with no hidden pages.
        /// Each array then lists column positions taken from the columns' Index at call time, and
        /// finally page 0 is selected. The helpers marshal to the UI thread, but the
        /// AddHiddenColumnPage calls run on the calling thread.
        /// </summary>
        private void ResetDefaultColumnPagesForGridViews()
        {
            DynamicGridViewColumnNames columnNames = new DynamicGridViewColumnNames();

            ClearColumnPagesForAllGridViews();
            // --- reset output table's columns to speicfic columns for pages
            UMDGridView.AddHiddenColumnPage(new int[] { UMDUniqueID.Index, UMDSRDisplayColumn.Index, UMDRawControlColumn.Index,
                                UMDRawExpressionColumn.Index});
            // A column can appear on more than one page of a grid; for example, UMDUniqueID is on
            // both UMD pages.
            UMDGridView.AddHiddenColumnPage(new int[] { UMDUniqueID.Index, UMDDevicePortColumn.Index, UMDSerialIDColumn.Index, 
                                UMDControlStyleColumn.Index, UMDStyleDescColumn.Index, UMDStyleOverrideColumn.Index, UMDTallyAreaColumn.Index});

            // --- reset GPI Out table's columns to specific columns for pages
            GPIOutGridView.AddHiddenColumnPage(new int[] { GPIOutLiveDispColumn.Index, GPIOutColorColumn.Index,
                            GPIOutRawControlColumn.Index, GPIOutRawExpressionColumn.Index });
            GPIOutGridView.AddHiddenColumnPage(new int[] { GPIOutSizeColumn.Index, GPIOutAddressColumn.Index, GPIOutStyleColumn.Index, GPIOutStyleDescColumn.Index, GPIOutTallyAreaColumn.Index });

            // --- reset sources table's columns to specific columns for pages
            sourceGridView.AddHiddenColumnPage(new int[] { SourceUniqueIDColumn.Index, SourceStyleAColumn.Index,
                                SourceStyleBColumn.Index, SourceRedirectColumn.Index, SourcePriorityColumn.Index });
            sourceGridView.AddHiddenColumnPage(new int[] {SourceUniqueIDColumn.Index, SourceShortNameColumn.Index, SourceLongNameColumn.Index});

            // --- reset destinations table's columns to specific columns for pages
            destGridView.AddHiddenColumnPage(new int[] { DestinationUniqueIDColumn.Index,
                                DestRawControlColumn.Index, DestRawExpressionColumn.Index });
            destGridView.AddHiddenColumnPage(new int[] { DestinationUniqueIDColumn.Index, DestDeviceOutputColumn.Index,
                                DestDeviceOutputIOColumn.Index, DestControlStyleColumn.Index, DestStyleDescColumn.Index, 
                                DestFillerColumn.Index});

            // --- reset resource io table's columns to specific columns for pages
            resIOGridView.AddHiddenColumnPage(new int[] { ResourceIOUniqueIDColumn.Index});

            // --- reset signals table's columns to specific columns for pages
            signalGridView.AddHiddenColumnPage(new int[] { SignalUniqueIDColumn.Index});

            // --- reset port device table's columns to specific columns for pages
            portDeviceGridView.AddHiddenColumnPage(new int[] { PortUniqueIDColumn.Index});


            GPIInputDefinitionGridView.AddHiddenColumnPage(new int[] {gpiInputLiveDispColumn.Index, gpiInputColorSelectColumn.Index});
            GPIInputDefinitionGridView.AddHiddenColumnPage(new int[] { gpiInputAliasColumn.Index, gpiInputNumberColumn.Index, gpiInputAddressColumn.Index });

            // Re-select the page views to show all the columns
            ResetCurrentColumnPageForGridViews();
        }

        /// <summary>
        /// Displays an exception message box with given Exception.  This method
        /// is thread safe.
        /// </summary>
        /// <param name="e">Exception to inform user of</param>
        public void DisplayExceptionError(Exception e)
        {
            // The check is made on mainFormControl, but the call is posted with BeginInvoke on
            // this form. BeginInvoke does not wait, so a worker carries on while the box is open.
            // A null exception is neither logged nor shown.
            if (!mainFormControl.InvokeRequired)
            {
                if (e != null)
                {
                    Trace.WriteException(e);
                    MessageBox.Show("An error has occurred for this reason: \n\n" + e.Message, "Tally System Console 2",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
                BeginInvoke(new DisplayExceptionErrorDelegate(this.DisplayExceptionError), new object[] {e});
        }

        /// <summary>
        /// Reassignes default sessions' tables to their respective datagridview tables.  
        /// This method is thread safe.
        /// </summary>
        public void ReassignDataSources()
        {
            // Invoke waits, so a worker that calls this goes on only after every grid is bound.
            // The signal and destination lists get their filter set from Config.FilterDADevice
            // each time they are bound. The output-control grid is bound to the unfiltered list,
            // and all grids return to page 0.
            if (!mainFormControl.InvokeRequired)
            {
                GetGridView(GridType.INPUT_DEFINITIONS).DataSource = Tables.inputDefinitionList;
                GetGridView(GridType.MONITOR_WALL).DataSource = Tables.monitorWallList;
                GetGridView(GridType.SIGNALS).DataSource = Tables.interconnectList;
                Tables.interconnectList.SetFilterEnable(Config.FilterDADevice);
                GetGridView(GridType.SOURCE).DataSource = Tables.sourceList;
                GetGridView(GridType.DESTINATION).DataSource = Tables.destList;
                Tables.destList.SetFilterEnable(Config.FilterDADevice);
                GetGridView(GridType.TSI_SYSTEMS).DataSource = TSISystemList.tsiSystemList;
                GetGridView(GridType.UMD_DEVICE).DataSource = Tables.umdDeviceList;
                GetGridView(GridType.RCP_BUTTON_GROUPS).DataSource = Tables.RCPButtonGroupList;
                GetGridView(GridType.OUTPUT_CONTROL).DataSource = Tables.outputControlExpList.GetUnfilteredList();
                ResetCurrentColumnPageForGridViews();
            }
            else
                Invoke(new MethodInvoker(this.ReassignDataSources));
        }

        /// <summary>
        /// Removes the sessions' data sources from their respective datagridview tables.
        /// This method is thread safe.
        /// </summary>
        public void RemoveDataSources()
        {
            // Detaches the nineteen grids below. The loading loops call it at the start of each
            // pass, and because it uses Invoke the worker waits until every grid is unbound before
            // the next file loads.
            if (!this.InvokeRequired)
            {
                TSIGridView.DataSource = null;
                portDeviceGridView.DataSource = null;
                ParallelDeviceGridView.DataSource = null;
                signalGridView.DataSource = null;
                sourceGridView.DataSource = null;
                destGridView.DataSource = null;
                inputDefnGridView.DataSource = null;
                resIOGridView.DataSource = null;
                GPIOutGridView.DataSource = null;
                UMDGridView.DataSource = null;
                monitorWallGridView.DataSource = null;
                tallyAreasListGridView.DataSource = null;
                tallyAreaGridView.DataSource = null;
                deviceExpGridView.DataSource = null;
                globExpGridView.DataSource = null;
                outCtrlGridView.DataSource = null;
                RCPButtonGroupsGridView.DataSource = null;
                macroEditorGridView.DataSource = null;
                tallyMapInputsGridView.DataSource = null;
            }
            else
                Invoke(new MethodInvoker(this.RemoveDataSources));
        }
    }
}
