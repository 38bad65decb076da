using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// File menu: New, Open, Merge, Merge As Read-Only, Merge Libraries, Import, Properties, Exit
    /// and the closing of the main window.
    /// </summary>
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// Asks to save a modified session (Save As when Save is disabled in the menu). Returns
        /// false when the user cancels.
        /// </summary>
        private bool SaveModifiedSessionPrompt(string question)
        {
            if (!Session.Modified)
                return true;
            DialogResult result = MessageBox.Show(question, "Save Session (" + Utils.GetFileName(Session.Filename) + ")",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
            if (result == DialogResult.Yes)
            {
                if (Config.DisableSaveInMenu)
                    saveAsToolStripMenuItem_Click(this, EventArgs.Empty);
                else
                    saveToolStripMenuItem_Click(this, EventArgs.Empty);
            }
            return result != DialogResult.Cancel;
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!SaveModifiedSessionPrompt("Save changes to current session before creating a new session?"))
                return;
            DisconnectSession();
            ClearSessionData();
            TSIRemoteSession.ClearRemoteSession();
            SetModifiedSession(false);
            LoadLibraries();
            SetActiveSession(Constants.NEW_SESSION);
            UpdateConnectionMenu();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!SaveModifiedSessionPrompt("Save changes to current session before opening configuration file?"))
                return;
            OpenFileDialog dialog = new OpenFileDialog { Filter = Constants.DIALOG_FILE_FILTER, InitialDirectory = Config.OpenFolder };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                InitializeSessionLoad("", dialog.FileName, false);
        }

        private void mergeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MergeSessionFiles(false);
        }

        private void mergeAsReadOnlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MergeSessionFiles(true);
        }

        /// <summary>
        /// Merges the chosen session files into the open session on a pool thread while the load
        /// progress form blocks here; duplicates are asked about (frmDuplicateDialog).
        /// </summary>
        private void MergeSessionFiles(bool readOnly)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = Constants.DIALOG_FILE_FILTER, InitialDirectory = Config.OpenFolder, Multiselect = true };
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            List<MergeSessionInfo> files = new List<MergeSessionInfo>();
            foreach (string file in dialog.FileNames)
                files.Add(new MergeSessionInfo(file, readOnly, MergeType.ASK_USER));

            sessionLoadForm = new frmSessionLoadProgress();
            sessionLoadForm.Top = (mainFormControl.Height - sessionLoadForm.Height) / 2;
            sessionLoadForm.Left = (mainFormControl.Width - sessionLoadForm.Width) / 2;
            ThreadPool.QueueUserWorkItem(new WaitCallback(MergeSessionsIntoExistingAsReadOnly), files);
            sessionLoadForm.ShowDialog();
            sessionLoadForm = null;
        }

        /// <summary>
        /// Merges the active libraries into the open session, which keeps its name, metadata and
        /// options (LoadLibraries clears those it read from the libraries).
        /// </summary>
        private void mergeLibrariesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Config.GetActiveLibraries().Length == 0)
            {
                MessageBox.Show("No active libraries.  Choose them in the Configuration page.", "Merge Libraries", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string filename = Session.Filename;
            List<SessionMetadataEntry> metadata = new List<SessionMetadataEntry>(Session.metadataEntries);
            List<OptionParameterEntry> options = new List<OptionParameterEntry>(Session.optionEntries);
            LoadLibraries();
            metadata.ForEach(Session.metadataEntries.Add);
            options.ForEach(Session.optionEntries.Add);
            SetActiveSession(filename);
            SetModifiedSession(true);
        }

        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            importDialog.InitialDirectory = Config.OpenFolder;
            if (importDialog.ShowDialog(this) != DialogResult.OK)
                return;
            progressForm.ShowProgressForm();
            t_LoadTSCConfiguration = new Thread(new ParameterizedThreadStart(LoadTSCConfiguration));
            t_LoadTSCConfiguration.Start(importDialog.FileName);
        }

        /// <summary>
        /// Reads a .tsc file (on t_LoadTSCConfiguration) and maps what it read into the session.
        /// </summary>
        private void LoadTSCConfiguration(object file)
        {
            TSCReader reader = new TSCReader();
            reader.Finished += new TSCReaderEndEventHandler(tscReader_Finished);
            reader.ReadTSCConfigFile((string)file);
        }

        private void tscReader_Finished(object sender, TSCReaderEventArgs e)
        {
            if (e.Status == ReadStatus.FINISHED)
            {
                // As for a session load, the grids are unbound while the tables change.
                RemoveDataSources();
                MethodInvoker[] maps = { tscTables.MapResourceDevices, tscTables.MapResourceItems, tscTables.MapResourceOutputs,
                    tscTables.MapInterconnects, tscTables.MapMonitorWalls, tscTables.MapDisplayUnits, tscTables.MapGPIInputs,
                    tscTables.MapGPIOutputs, tscTables.MapGlobalExpressions };
                for (int i = 0; i < maps.Length; i++)
                {
                    maps[i]();
                    progressForm.DisplayProgress(ProgressState.MAPPING, i + 1, maps.Length);
                }
                UpdateUIAfterSessionLoad();
                SetModifiedSession(true);
            }
            progressForm.HideProgressForm();
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (new frmSessionProperties().ShowDialog(this) == DialogResult.OK)
                SetModifiedSession(true);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShutdownApplication();
        }

        /// <summary>
        /// After the crash dialog's Abort, offers Save As. Otherwise a modified session is saved as
        /// the configuration asks (prompt, or automatic); Cancel keeps the window open. Then the
        /// TSIs are disconnected and the configuration and application settings saved.
        /// </summary>
        private void frmTallySystem_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (isAppError)
            {
                if (MessageBox.Show("Save the current session before exiting?", "Tally System Console 2", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                    ShowSaveSessionDialog();
            }
            else if (Config.ShowSaveConfigOnExitPrompt)
            {
                if (!SaveModifiedSessionPrompt("Save changes to current session before exiting?"))
                {
                    e.Cancel = true;
                    return;
                }
            }
            else if (Config.AutoSaveConfigOnExit && Session.Modified)
                saveToolStripMenuItem_Click(this, EventArgs.Empty);

            DisconnectSession();
            if (cfgFormUDPShutdownTask != null)
                cfgFormUDPShutdownTask.Wait();
            Config.SaveConfigRegistrySettings();
            Config.SaveAppRegistrySettings();
        }
    }
}
