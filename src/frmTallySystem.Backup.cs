using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The menu items of the TSI backups (FTP) and of the sessions kept on a TSI (SFTP).
    /// </summary>
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// The TSIs a backup goes to: the active ones with backup on.
        /// </summary>
        private List<TSISystem> GetBackupTSIs()
        {
            List<TSISystem> list = new List<TSISystem>();
            foreach (TSISystem tsi in TSISystemList.tsiSystemList)
            {
                if (tsi.Active && tsi.Backup && !string.IsNullOrEmpty(tsi.IPAddress))
                    list.Add(tsi);
            }
            if (list.Count == 0)
                ShowMessageBox("No active TSI of the session has backup on.", "TSI Backup", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return list;
        }

        /// <summary>
        /// Tools > Backup Session to TSI: the saved session file goes to each backup TSI, as after
        /// an upload.
        /// </summary>
        private void backupSessionToTSIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (TSISystem tsi in GetBackupTSIs())
                tsi.BackupConfiguration();
        }

        /// <summary>
        /// Tools > Clear TSI Backup Directory: empties the backup folder of each backup TSI, off the
        /// UI thread.
        /// </summary>
        private void clearTSIBackupDirectoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<TSISystem> tsis = GetBackupTSIs();
            if (tsis.Count == 0)
                return;
            TSIBackup clear = new TSIBackup();
            clear.FailedBackup += backup_FailedBackup;
            clear.FinishedBackup += backup_FinishedBackup;
            Task.Factory.StartNew(() => clear.ClearFilesFromTSI(tsis));
        }

        /// <summary>
        /// File > Open Backup On TSI: the backup of the TSI at the address given (the first backup
        /// TSI of the session is offered) is rebuilt in the local backup folder and opened by
        /// restore_FinishedRestore.
        /// </summary>
        private void openFromFTPBackupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string suggested = "";
            foreach (TSISystem tsi in TSISystemList.tsiSystemList)
            {
                if (tsi.Active && tsi.Backup && !string.IsNullOrEmpty(tsi.IPAddress))
                {
                    suggested = tsi.IPAddress;
                    break;
                }
            }
            string ip = new InputBox().Show(this, "Open Backup On TSI", "IP address of the TSI:", suggested).Trim();
            if (ip.Length == 0 || !SaveModifiedSessionPrompt("Save changes to current session before opening configuration file?"))
                return;
            StartRestore(restoreProcess.Start(ip, Config.LocalBackupFolder, progressForm), "Restoring the backup on TSI " + ip);
        }

        /// <summary>
        /// File > Open Downloaded Backup File: the backup whose metadata file (.txt) is chosen is
        /// rebuilt from the files beside it, in the local backup folder.
        /// </summary>
        private void openLocalBackupFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Open Downloaded Backup File";
                dialog.Filter = "Backup metadata files (*.txt)|*.txt|All files (*.*)|*.*";
                dialog.InitialDirectory = Config.LocalBackupFolder;
                if (dialog.ShowDialog(this) != DialogResult.OK || !SaveModifiedSessionPrompt("Save changes to current session before opening configuration file?"))
                    return;
                StartRestore(restoreProcess.StartLocalRestore(Path.GetDirectoryName(dialog.FileName), Config.LocalBackupFolder, progressForm),
                    "Restoring the backup in " + Path.GetDirectoryName(dialog.FileName));
            }
        }

        /// <summary>
        /// The progress form stays up until a restore_* handler hides it.
        /// </summary>
        private void StartRestore(bool started, string message)
        {
            if (!started)
            {
                ShowMessageBox("A restore is already running.", "Restore Backup", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            progressForm.ProgressIsSendingMode = false;
            progressForm.Text = "Restore Backup";
            progressForm.SetGenericMessage(message);
            progressForm.SetStatusMessage("");
            progressForm.ShowProgressForm();
        }

        /// <summary>
        /// File > Open from TSI: the SFTP browser of the TSIs in RemoteTSIs.json; a file it opens
        /// is loaded as a remote session, which Save uploads back.
        /// </summary>
        private void openFromTsiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frmTSIOpen dialog = new frmTSIOpen(InitializeSessionLoad, this))
                dialog.ShowDialog(this);
        }
    }
}
