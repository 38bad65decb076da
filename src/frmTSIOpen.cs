/*
 * A dialog that keeps a local list of remote units, each with up to two IPv4 addresses and stored
 * as JSON, and works on session files on the selected unit over SSH through TsiSSH. Picking an
 * entry in the left tree downloads the remote selector file into SelectedConfig (GetCurrentConfig)
 * and then fills the file tree from the first valid address. Open, copy, rename, delete, select
 * and upload act on that unit, refresh the file tree, and for units with two valid addresses
 * compare both directory listings. Support files named in a session's pendingToMergeFileList move
 * with the session file through Config.RemoteTempFolder. The static Settings list is shared by
 * every instance, and dialog width and basic/advanced mode are kept through Config.SaveToReg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using TallyConsoleApplication.SSH_handler;
using Newtonsoft.Json;
using Renci.SshNet;
using Renci.SshNet.Sftp;



namespace TallyConsoleApplication
{
    public partial class frmTSIOpen : Form
    {
        /// <summary>
        /// Used by the instance methods for listing, renaming, copying, deleting, uploading and
        /// downloading; the static helpers further down create their own TsiSSH objects instead.
        /// </summary>
        private TsiSSH RemoteInterface;

        /// <summary>
        /// Static, so it is shared across instances; each constructor replaces it with a new empty
        /// list before loading from disk, so a second dialog resets the list object the first one
        /// holds.
        /// </summary>
        private static TSIOpenSettingsList Settings { get; set; }

        /// <summary>
        /// Called by frmTSIRemoteFileOpen after a download, with the local folder, file name, unit
        /// name, the address used, the remote directory and the file name again. Only the
        /// two-argument constructor sets it.
        /// </summary>
        private dlgInitializeSessionLoad LoadSession;

        /// <summary>
        /// Passed to ListDirectory, TSIFilesRead and CheckTSIConfigs, and used by the upload
        /// handler to save the session; it stays null when the parameterless constructor is used.
        /// </summary>
        private frmTallySystem TallySystem;

        /// <summary>
        /// Set to true after each remote file change made from this dialog.
        /// </summary>
        private bool Modified { get; set; }

        /// <summary>
        /// Width used in advanced mode. RetrieveProperty loads it, the ResizeEnd handler updates
        /// it, and ToggleAdvancedMode applies it.
        /// </summary>
        static FormSize FormWidth = FormSize.ADVANCED_WIDTH;
        /// <summary>
        /// Caption of the expand button while in advanced mode; BasicButtonText is shown in basic
        /// mode.
        /// </summary>
        static string AdvancedButtonText = "<";
        static string BasicButtonText = ">";

        /// <summary>
        /// Pixel dimensions of the dialog. Widths are also cast from arbitrary integers, so a
        /// FormSize can hold a value with no named member, for example (FormSize)450, which
        /// DialogSize turns into 450×360.
        /// </summary>
        private enum FormSize
        {
            HEIGHT = 360,
            BASIC_WIDTH = 200,
            ADVANCED_WIDTH = 390,
            MAX_WIDTH = 500
        };

        /// <summary>
        /// Order matters: the settings list and SSH object exist before anything reads them, and
        /// RetrieveProperty, the checkbox assignment and LoadTSISettings all touch controls, so
        /// they must come after InitializeComponent.
        /// </summary>
        public frmTSIOpen()
        {
            Settings = new TSIOpenSettingsList();
            RemoteInterface = new TsiSSH();

            Modified = false;
            InitializeComponent();
            RetrieveProperty();
            // Assigning Checked raises CheckedChanged only when it differs from the designer
            // default of unchecked; in that case TSIConfigAutoSelect_Checkbox_Changed runs and
            // writes the same value back through Config.
            TSIConfigAutoSelect_Checkbox.Checked = Config.TSIConfigAutoSelect;
            // A button with DialogResult OK closes a modal form when clicked, so with auto-select
            // off an upload closes the dialog, and with it on the dialog stays open.
            frmTsiLoadUpload_Button.DialogResult = Config.TSIConfigAutoSelect ? DialogResult.None : DialogResult.OK; // set default button
            frmTsiLoadUpload_Button.Enabled = true; // always enabled to allow Home File configuration .. which is sent
            LoadTSISettings();
        }

        /// <summary>
        /// Sets LoadSession and TallySystem, which the open and upload paths need. Unlike the other
        /// constructor it does not assign the upload button's DialogResult directly; that only
        /// happens through the checkbox handler when Checked changes to true. Otherwise the
        /// designer default of None stays, so uploading does not close the dialog.
        /// </summary>
        public frmTSIOpen(dlgInitializeSessionLoad load, frmTallySystem system)
        {
            Settings = new TSIOpenSettingsList();
            RemoteInterface = new TsiSSH();

            Modified = false;
            LoadSession    = load;
            TallySystem    = system;
            InitializeComponent();
            RetrieveProperty();
            TSIConfigAutoSelect_Checkbox.Checked = Config.TSIConfigAutoSelect;
            frmTsiLoadUpload_Button.Enabled = true; // always enabled to allow Home File configuration .. which is sent
            LoadTSISettings();
        }

        /// <summary>
        /// Maps the selected left-tree node to its settings entry by comparing node text with
        /// TSIName; List.Find returns the first match. With no node selected it shows an error box
        /// and returns null; with no matching entry it returns null without a message.
        /// </summary>
        private TSIOpenSettings SelectedTSI()
        {
            if( frmTSIListView.SelectedNode == null )
            {
                System.Windows.Forms.MessageBox.Show("", "TSI not selected", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            TSIOpenSettings TSI = Settings.List.Find(item => item.TSIName == frmTSIListView.SelectedNode.Text);
            return TSI;
        }

        /// <summary>
        /// The settings dialog fills entry1 through the ref parameter. On OK the entry is added
        /// only if no entry with the same TSIName exists, so a duplicate name is dropped without a
        /// message; if the lookup throws, the entry is added anyway.
        /// </summary>
        private void frmTSIOpenAddButton_Click(object sender, EventArgs e)
        {
            TSIOpenSettings entry1 = new TSIOpenSettings("");
            TSIOpenSettings entry2;

            // Add the entity by collecting data from the user
            frmTsiOpenSettings TSISettingsDialog = new frmTsiOpenSettings(ref entry1);
            DialogResult addResult  = TSISettingsDialog.ShowDialog();

            // Add to the collection if we selected OK
            if (addResult == System.Windows.Forms.DialogResult.OK)
            {
                // add only if the entry is not already there
                try
                {
                  entry2 = Settings.List.Find(item => item.TSIName == entry1.TSIName);

                  if (entry2 == null)
                  {
                     // new entry
                     Settings.List.Add(entry1);
                  }

                }
                catch
                {
                  // new entry
                  Settings.List.Add(entry1);
                }
            }

            // The tree rebuild and the save to disk run whether the dialog returned OK or not.
            PopulateTSIView();

            // Store settings
            StoreTSISettings();
        }

        /// <summary>
        /// Removes the entry only from the local list and the JSON file; nothing on the remote unit
        /// is changed.
        /// </summary>
        private void frmTSIOpenDeleteButton_Click(object sender, EventArgs e)
        {
            TSIOpenSettings entry1 = SelectedTSI();

            if( entry1 != null )
            {
                frmTSIListView.SelectedNode.Remove();
                Settings.List.Remove(entry1);

                PopulateTSIView();

                // Store settings
                StoreTSISettings();
            }

        }

         /// <summary>
         /// Edits the selected entry in place: the dialog receives the same object as both source
         /// and ref target. The Renamed check runs before ShowDialog; the PopulateTSIView call
         /// afterwards rebuilds every node from TSIName, which is what shows a name changed in the
         /// dialog.
         /// </summary>
         private void frmTSIOpenSettingsButton_Click(object sender, EventArgs e)
        {
            TreeNode node = frmTSIListView.SelectedNode;
            if (node == null) return;

            // Edit the entity by collecting data from the user
            
            TSIOpenSettings entry1 = Settings.List.Find(item => item.TSIName == node.Text);
            if (entry1 == null) return;


            frmTsiOpenSettings TSISettingsDialog = new frmTsiOpenSettings(entry1, ref entry1);

            // Rename node if name has changed
            if (entry1.Renamed)
                frmTSIListView.SelectedNode.Text = entry1.TSIName;

            // Display dialog modally
            DialogResult addResult = TSISettingsDialog.ShowDialog();

            // Refresh window
            PopulateTSIView();

            // Store settings
            StoreTSISettings();
        }

        /// <summary>
        /// Rebuilds the left tree with one node per entry. The tree has Sorted set, so nodes appear
        /// alphabetically whatever the list order. Each listed entry gets Listed set to true.
        /// </summary>
        private void PopulateTSIView()
        {
            frmTSIListView.Nodes.Clear();

            foreach (TSIOpenSettings entry in Settings.List)
            {
                TreeNode node = frmTSIListView.Nodes.Add(entry.TSIName);
                entry.Listed = true;
            }
        }

        /// <summary>
        /// Lists the remote directory without a TallySystem reference.
        /// </summary>
        private void PopulateFileView()
        {
            PopulateFileView(null);
        }

        /// <summary>
        /// Needs a selected left-tree node with a matching entry. Only one address is listed:
        /// IPAddress1 when it is a valid IPv4 string, otherwise IPAddress2; when neither is valid
        /// the file tree stays empty. SelectedConfig is passed on to ListDirectory.
        /// </summary>
        private void PopulateFileView(frmTallySystem TallySystem)
        {
            frmTSIFileView.Nodes.Clear();

            TreeNode selected_node = frmTSIListView.SelectedNode;

            TSIOpenSettings entry = Settings.List.Find( item => item.TSIName == selected_node.Text );

            if( PhysicalSessionFile.ValidIPv4String( entry.IPAddress1) ) RemoteInterface.ListDirectory(entry.IPAddress1, TsiSSH.default_tc2_directory, ref frmTSIFileView, entry.SelectedConfig, TallySystem);
            else if( PhysicalSessionFile.ValidIPv4String( entry.IPAddress2) ) RemoteInterface.ListDirectory(entry.IPAddress2, TsiSSH.default_tc2_directory, ref frmTSIFileView, entry.SelectedConfig, TallySystem);

            // Rename and Copy stay disabled until the rename box text changes again.
            frmTSIRename_Button.Enabled = false;
            frmTSICopyAs_Button.Enabled = false;
        }

        private void frmTSIOpenOKButton_Click(object sender, EventArgs e)
        {

        }

        private void frmTSIOpenCancelButton_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Saves the shared list and rebuilds the left tree only when the write succeeded.
        /// </summary>
        private void StoreTSISettings( )
        {
            if( StoreTSISettings(Settings) )
            {
                PopulateTSIView();
            }
        }

        /// <summary>
        /// Overwrites the list file in the install folder (FileMode.Create) with the JSON of the
        /// list. ASCII encoding gives one byte per character, so settings.Length matches the byte
        /// count. Any exception, including a failed open, makes it return false.
        /// </summary>
        private static bool StoreTSISettings( TSIOpenSettingsList LocalSettings )
        {
            // This is the stream end point to respective file
            try
            {
                Stream file = new FileStream(Config.InstallFolder + TsiSSH.default_tsiview_list, FileMode.Create, FileAccess.Write, FileShare.None);
                string settings = JsonConvert.SerializeObject(LocalSettings.List);
                file.Write(Encoding.ASCII.GetBytes(settings), 0, settings.Length);
                file.Close();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds or keeps an entry by name without a dialog instance: it loads the stored list into
        /// a fresh object, creates an entry only when no entry has that name, passes it to the
        /// list's Add method, and writes the list back.
        /// </summary>
        public static void SaveTSI(string Name, string IPAddress1, string IPAddress2)
        {
            TSIOpenSettingsList LocalSettings = new TSIOpenSettingsList();
            LoadTSISettings(ref LocalSettings);

            TSIOpenSettings Settings = LocalSettings.List.Find(item => item.TSIName == Name);

            if (Settings == null)
            {
                Settings = new TSIOpenSettings(Name, IPAddress1, IPAddress2);
                LocalSettings.List.Add(Settings);
            }
            LocalSettings.Add(Settings);

            // Store settings
            StoreTSISettings( LocalSettings );
        }

        /// <summary>
        /// On a successful load the loaded list replaces the shared Settings and the tree is
        /// rebuilt; on failure Settings keeps the empty list the constructor created.
        /// </summary>
        private void LoadTSISettings( )
        {
            TSIOpenSettingsList LocalSettings = Settings;

            if( LoadTSISettings( ref LocalSettings ) )
            {
                Settings = LocalSettings;
                PopulateTSIView();
            }
        }

        private static bool LoadTSISettings( ref TSIOpenSettingsList LocalSettings )
        {
            return TSIOpenSettings.LoadTSISettings(ref LocalSettings);
        }

        private void frmTSIOpen_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Open, Select and Delete stay disabled until a file is picked in the right tree. The
        /// download button is first set from the SelectedConfig already held, and then again inside
        /// GetCurrentConfig if the remote selector file is read. That read comes before
        /// PopulateFileView so the listing receives the current SelectedConfig.
        /// </summary>
        private void frmTSIOpenTSINode_Selected(object sender, TreeViewEventArgs e)
        {
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;

            // print download button status!
            frmTSIDownloadButtonEnable(TSI);

            frmTSIOpenButton.Enabled  = false;
            frmTSISelect_Button.Enabled = false;
            frmTSIDelete_Button.Enabled = false;
            GetCurrentConfig(TallySystem);
            PopulateFileView(TallySystem);
        }

        /// <summary>
        /// Enabled only when SelectedConfig has a non-empty first line: null, an empty array,
        /// {null} or {""} disable it, while {"show.tc2"} enables it.
        /// </summary>
        private void frmTSIDownloadButtonEnable( TSIOpenSettings TSI )
        {
            if( (TSI.SelectedConfig == null) ||
                (TSI.SelectedConfig.Length == 0) ||
                (TSI.SelectedConfig[0] == null) ||
                (TSI.SelectedConfig[0].Length == 0) )
            {
                frmTsiLoadDownload_Button.Enabled = false;
            }
            else
            {
                frmTsiLoadDownload_Button.Enabled = true;
            }
        }

        /// <summary>
        /// Copies a remote file to the name typed in the rename box. TSIFilesWrite applies the
        /// TsiSSHcopy delegate with the remote tc2 directory and the local temp folder. The file
        /// tree is then relisted and the two addresses of a pair are compared.
        /// </summary>
        private void frmTSICopyAsButton_Click(object sender, EventArgs e)
        {
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if( TSI == null ) return;
            if (frmTSIFileView.SelectedNode == null) return;

            string fromFilename = frmTSIFileView.SelectedNode.Text;
            string toFilename = frmTSIFileRename_TextBox.Text;

            TSIOpenSettings.UpdateAction1 action = new TSIOpenSettings.UpdateAction1(RemoteInterface.TsiSSHcopy);
            TSI.TSIFilesWrite(TSI, TsiSSH.default_tc2_directory, fromFilename, Config.RemoteTempFolder, toFilename, ref action);

            PopulateFileView();
            Modified = true;
            // Check for consistency in tSI pair file contents
            CheckTSIConfigs(TSI);
        }

        /// <summary>
        /// Unlike the listing, which uses the first valid address, the rename is applied to every
        /// valid address, so both units of a pair get the same new name. The new name comes from
        /// the rename box, and this handler only runs when that box is non-empty.
        /// </summary>
        private void frmTSIRenameButton_Click(object sender, EventArgs e)
        {
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            if (frmTSIFileView.SelectedNode == null) return;

            string fromFilename = frmTSIFileView.SelectedNode.Text;
            string toFilename = frmTSIFileRename_TextBox.Text;

            if( PhysicalSessionFile.ValidIPv4String( TSI.IPAddress1) ) 
            {
                RemoteInterface.TsiSSHrename(TSI.IPAddress1, TsiSSH.default_tc2_directory, fromFilename, toFilename );
            }
            if( PhysicalSessionFile.ValidIPv4String( TSI.IPAddress2) ) 
            {
                RemoteInterface.TsiSSHrename(TSI.IPAddress2, TsiSSH.default_tc2_directory, fromFilename, toFilename );
            }
            PopulateFileView();
            Modified = true;
            // Check for consistency in tSI pair file contents
            CheckTSIConfigs(TSI);
        }

        /// <summary>
        /// Both buttons need non-empty text and a selected unit. A file selection in the right tree
        /// is not checked here; the click handlers return early when none is selected.
        /// </summary>
        private void frmTSIFileRename_TextBox_Changed(object sender, EventArgs e)
        {
            bool valid = ((frmTSIFileRename_TextBox.TextLength > 0) && (frmTSIListView.SelectedNode != null));
            frmTSIRename_Button.Enabled = valid;
            frmTSICopyAs_Button.Enabled = valid;
        }

        /// <summary>
        /// SelectedTSI shows an error box if no unit is selected. Delete is disabled for the file
        /// named on the first selector line, so the active configuration cannot be deleted from
        /// here. Copying the file name into the rename box raises TextChanged, which enables Rename
        /// and Copy.
        /// </summary>
        private void frmTSIFileView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;

            if (frmTSIListView.SelectedNode != null)
            {
                frmTSIOpenButton.Enabled = (TSI != null);
                frmTSISelect_Button.Enabled = (TSI != null);
                frmTSIDelete_Button.Enabled = ((TSI != null) && ( !IsSelectedConfig(TSI, frmTSIFileView.SelectedNode.Text) ) );

                frmTSIFileRename_TextBox.Text = frmTSIFileView.SelectedNode.Text;
            }
        }

        /// <summary>
        /// Returns true only when the first selector line equals ConfigName exactly; the string
        /// comparison is ordinal and case-sensitive, and an empty or missing selector never
        /// matches.
        /// </summary>
        private bool IsSelectedConfig(TSIOpenSettings TSI, string ConfigName)
        {
            if( (TSI.SelectedConfig == null) ||
                (TSI.SelectedConfig.Length == 0) ||
                (TSI.SelectedConfig[0] == null) ||
                (TSI.SelectedConfig[0].Length == 0) )
            {
               return false;
            }

            if( (TSI.SelectedConfig[0] == ConfigName) ) return true;

            return false;
        }


        /// <summary>
        /// TSIFilesWrite applies the TsiSSHdelete delegate to the selected file in the remote tc2
        /// directory; the file tree is then relisted and a pair is checked for consistency.
        /// </summary>
        private void frmTSIFileDelete_Button_Click(object sender, EventArgs e)
        {
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            string Filename = frmTSIFileView.SelectedNode.Text;

            TSIOpenSettings.UpdateAction2 action = new TSIOpenSettings.UpdateAction2(RemoteInterface.TsiSSHdelete);
            TSI.TSIFilesWrite(TSI,TsiSSH.default_tc2_directory, Filename, ref action);
            PopulateFileView();
            Modified = true;
            // Check for consistency in tSI pair file contents
            CheckTSIConfigs(TSI);
        }

        /// <summary>
        /// Toggles the remote selection. Picking a file other than the current one makes it the
        /// selection, and picking the current one clears it; for example, {"a.tc2"} with a.tc2
        /// picked becomes {""}, which also disables the download button.
        /// </summary>
        private void frmTSISelect_Button_Click(object sender, EventArgs e)
        {
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;

            // Toggle the selected config
            if( TSI.SelectedConfig[0] != frmTSIFileView.SelectedNode.Text)
                TSI.SelectedConfig[0] = frmTSIFileView.SelectedNode.Text;
            else TSI.SelectedConfig[0] = "";

            // print download button status!
            frmTSIDownloadButtonEnable(TSI);

            // The selector lines are written to the temp folder first, and the upload below then
            // sends that file by name to the tsiroot directory.
            File.WriteAllLines( Config.RemoteTempFolder + TsiSSH.default_tsiroot_file, TSI.SelectedConfig);

            TSIOpenSettings.UpdateAction2 action = new TSIOpenSettings.UpdateAction2(RemoteInterface.TsiSSHupload);
            TSI.TSIFilesWrite(TSI, TsiSSH.default_tsiroot_directory, TsiSSH.default_tsiroot_file, ref action);
            PopulateFileView();
            Modified = true;
            // Check for consistency in tSI pair file contents
            CheckTSIConfigs( TSI );

        }

        /// <summary>
        /// Downloads the remote selector file into the temp folder through the TsiSSHdownload
        /// delegate. SelectedConfig is replaced with the file's lines only when the read reports
        /// success; otherwise it keeps its previous value.
        /// </summary>
        private void GetCurrentConfig(frmTallySystem TallySystem)
        {
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;

            TSIOpenSettings.UpdateAction2 action = new TSIOpenSettings.UpdateAction2(RemoteInterface.TsiSSHdownload);
            if (  TSI.TSIFilesRead(TSI,TsiSSH.default_tsiroot_directory, TsiSSH.default_tsiroot_file, ref action, TallySystem) )
            {
                TSI.SelectedConfig = File.ReadAllLines(Config.RemoteTempFolder + TsiSSH.default_tsiroot_file);

                // print download button status
                frmTSIDownloadButtonEnable(TSI);
            }
        }

        private void SaveCurrentSessionToTSI()
        {

        }

        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {
            this.Text = "test";
        }

        /// <summary>
        /// The session is always sent from the temp folder. An unsaved session is saved there under
        /// the default config name. A session saved elsewhere has its support files copied there
        /// and a copy saved there. A session already in that folder is uploaded as it is. The
        /// session is marked as remote when either address string is non-empty; this is a length
        /// check, not IPv4 validation.
        /// </summary>
        private void frmTSIUploadButton_Click(object sender, EventArgs e)
        {
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;

            // This literal placeholder name marks a session that has never been saved.
            if (Session.Filename == "<New Unsaved Session>")
            {
                // No file name, because we are working with a new unsaved session
                // create a new session with a default filename
                frmTallySystem.SetActiveSession(TsiSSH.default_tsi_config_file);
            }

            // Modify the session to make it the remote session to be loaded
            if (TSI.IPAddress1.Length > 0 || TSI.IPAddress2.Length > 0)
            {
                Session.RemoteSession = true;
                Session.RemoteSessionIP = "";
                Session.RemoteSessionPath = TsiSSH.default_tc2_directory;
                Session.RemoteSessionFile = Path.GetFileName(Session.Filename);
                Session.RemoteSessionTSIName = TSI.TSIName;
            }

            if (Session.Filename == "<New Unsaved Session>")
            {
                TallySystem.TallySystemSessionSave(Config.RemoteTempFolder + TsiSSH.default_tsi_config_file);
            }
            else
            {
                // The directory name from Path.GetDirectoryName has no trailing separator, so one
                // is appended before comparing. The comparison is literal and case-sensitive, so
                // RemoteTempFolder must be written the same way, including its trailing backslash,
                // for an already-local session to be detected.
                if ((Path.GetDirectoryName(Session.Filename) + "\\") != Config.RemoteTempFolder)
                {
                    // Ensure the supporting files are copied to remote session folder, if they aren't already there
                    CopySupportFiles(Session.Filename);
                    TallySystem.TallySystemSessionSave(Config.RemoteTempFolder + Path.GetFileName(Session.Filename));
                }
            }

            // Upload the new Config File and all its support files
            frmTSIRemoteFileUpload(TSI, Session.Filename);

            // With auto-select on, the uploaded file also becomes the remote selection.
            if (Config.TSIConfigAutoSelect)
            {
                SetSelectedConfig(TSI, Session.Filename); // write it onto the remote configuration selector
            }

            PopulateFileView();

            // Check for consistency in tSI pair file contents
            Modified = true;
            CheckTSIConfigs(TSI);
        }

        // Download selected config
        private void frmTSIDownloadButton_Click(object sender, EventArgs e)
        {
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;

            // Let's check if any file was downloaded
            if( (TSI.SelectedConfig != null) && 
                (TSI.SelectedConfig.Length > 0) && 
                (TSI.SelectedConfig[0].Length > 0))
            {
                // Opens the file named on the first selector line, which GetCurrentConfig or a
                // selection change last set.
                frmTSIRemoteFileOpen(TSI, TSI.SelectedConfig[0]);
            }
        }

        /// <summary>
        /// Opens the file currently selected in the right tree.
        /// </summary>
        private void frmTSIOpenButton_Click(object sender, EventArgs e)
        {
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            string File = frmTSIFileView.SelectedNode.Text;

            frmTSIRemoteFileOpen(TSI, File);

        }

        /// <summary>
        /// Downloads the file from the first valid address into the temp folder under the same
        /// name, then downloads the support files listed in its metadata, and finally hands the
        /// session to LoadSession together with the address that was used. Nothing happens when
        /// neither address is valid.
        /// </summary>
        private void frmTSIRemoteFileOpen( TSIOpenSettings TSI, string File )
        {
            if( PhysicalSessionFile.ValidIPv4String( TSI.IPAddress1) )
            {
                RemoteInterface.TsiSSHdownload(TSI.IPAddress1, TsiSSH.default_tc2_directory,File, Config.RemoteTempFolder, File, null );

                DownloadSupportFiles(TSI, Config.RemoteTempFolder + File);
                LoadSession(Config.RemoteTempFolder, File, TSI.TSIName, TSI.IPAddress1, TsiSSH.default_tc2_directory, File);
            }
            else if( PhysicalSessionFile.ValidIPv4String( TSI.IPAddress2) )
            {
                RemoteInterface.TsiSSHdownload(TSI.IPAddress2, TsiSSH.default_tc2_directory, File, Config.RemoteTempFolder, File, null);

                DownloadSupportFiles(TSI, Config.RemoteTempFolder + File);
                LoadSession(Config.RemoteTempFolder, File, TSI.TSIName, TSI.IPAddress2, TsiSSH.default_tc2_directory, File);
            }
        }
        private void frmTSIRemoteFileUpload( TSIOpenSettings TSI, string PathAndFilename )
        {
            // Upload it and its support files
            UploadSupportFiles(TSI, PathAndFilename);

            string Filename = Path.GetFileName(PathAndFilename);
            TSIOpenSettings.UpdateAction1 action = new TSIOpenSettings.UpdateAction1(RemoteInterface.TsiSSHupload);
            TSI.TSIFilesWrite(TSI, TsiSSH.default_tc2_directory, Filename, Config.RemoteTempFolder, Filename, ref action );
            Modified = true;
      
            // Check for consistency in tSI pair file contents
            CheckTSIConfigs( TSI );
        }

        // Download support files out of a session
        public static void DownloadSupportFiles(TSIOpenSettings TSI,string sessionFileName )
        {
            // Reads the downloaded session's metadata without loading the session. Each pending
            // merge file is reduced to its file name and downloaded from the remote tc2 directory
            // into the temp folder, using a new TsiSSH per file.
            SessionProperties props = new SessionProperties();
            if (Session.PeekSessionMetadata(sessionFileName, ref props))
            {
                if(props.pendingToMergeFileList.Count > 0)
                {
                    foreach(MergeSessionInfo mergeSessionInfo in props.pendingToMergeFileList)
                    {
                        string Filename = Path.GetFileName(mergeSessionInfo.Filename);
                        TsiSSH ssh = new TsiSSH();
                        TSIOpenSettings.UpdateAction1 action = new TSIOpenSettings.UpdateAction1(ssh.TsiSSHdownload);
                        TSI.TSIFilesRead(TSI, TsiSSH.default_tc2_directory, Filename, Config.RemoteTempFolder, Filename, ref action, null);
                    }
                }
            }
        }

        // Upload support files associated with a tc2 file
        public static void UploadSupportFiles(TSIOpenSettings TSI, string sessionFileName )
        {
            // Sends each support file listed in the session metadata from the temp folder to the
            // remote tc2 directory through TSIFilesWrite. The files must already be in the temp
            // folder; the upload button places them there with CopySupportFiles.
            SessionProperties props = new SessionProperties();
            if (Session.PeekSessionMetadata(sessionFileName, ref props))
            {
                if(props.pendingToMergeFileList.Count > 0)
                {
                    foreach(MergeSessionInfo mergeSessionInfo in props.pendingToMergeFileList)
                    {
                        string Filename = Path.GetFileName(mergeSessionInfo.Filename);
                        TsiSSH ssh = new TsiSSH();
                        TSIOpenSettings.UpdateAction1 action = new TSIOpenSettings.UpdateAction1(ssh.TsiSSHupload);
                        TSI.TSIFilesWrite(TSI, TsiSSH.default_tc2_directory, Filename, Config.RemoteTempFolder, Filename, ref action);
                    }
                }
            }
        }
        // Upload support files associated with a tc2 file
        public static void UploadSupportFiles(string TsiIPAddress, string sessionFileName)
        {
            // Unlike the overload above, this one uploads each support file from the folder
            // recorded in the metadata rather than from the temp folder. It targets a single
            // address and calls TsiSSHupload directly with no TallySystem reference.
            SessionProperties props = new SessionProperties();
            if (Session.PeekSessionMetadata(sessionFileName, ref props))
            {
                if (props.pendingToMergeFileList.Count > 0)
                {
                    foreach (MergeSessionInfo mergeSessionInfo in props.pendingToMergeFileList)
                    {
                        string Filename = Path.GetFileName(mergeSessionInfo.Filename);
                        string LocalFilePath = Utils.GetDirectoryWithTrailingBackslash(mergeSessionInfo.Filename);
                        TsiSSH ssh = new TsiSSH();
                        ssh.TsiSSHupload(TsiIPAddress, TsiSSH.default_tc2_directory, Filename, LocalFilePath, Filename, null);
                    }
                }
            }
        }

        // Copy support files associated with a tc2 file
        private void CopySupportFiles(string sessionFileName )
        {
            // Copies each listed support file from the session file's own folder, not from the
            // path recorded in the metadata, into the temp folder. An existing copy is deleted
            // first. A failed copy shows an error box and the loop goes on with the next file.
            SessionProperties props = new SessionProperties();
            if (Session.PeekSessionMetadata(sessionFileName, ref props))
            {
                if(props.pendingToMergeFileList.Count > 0)
                {
                    foreach(MergeSessionInfo mergeSessionInfo in props.pendingToMergeFileList)
                    {
                        string Filename = Path.GetFileName(mergeSessionInfo.Filename);

                        string filename = Config.RemoteTempFolder + Filename;

                        if (File.Exists(filename))
                        {
                            File.Delete(filename);
                        }

                        try
                        {
                            File.Copy(Path.GetDirectoryName(sessionFileName) + "\\" + Filename, filename, true);
                        }
                        catch (Exception Excep)
                        {
                            System.Windows.Forms.MessageBox.Show(Excep.ToString(), "Copyinging support files", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }
        // Upload an extension file associated with a tc2 file
        public static void UploadExtensionFile(TSIOpenSettings TSI, string Tc2File, frmTallySystem ts)
        {
            // Uploads to every valid address, so both units of a pair receive the extension file.
            if( PhysicalSessionFile.ValidIPv4String( TSI.IPAddress1) )
            {
                UploadExtensionFile(TSI.IPAddress1, Tc2File, ts);
            }
            if( PhysicalSessionFile.ValidIPv4String( TSI.IPAddress2) )
            {
                UploadExtensionFile(TSI.IPAddress2, Tc2File, ts);
            }
        }

        /// <summary>
        /// The extension file name is the session's file name plus the extension constant; for
        /// example, a path ending in show.tc2 gives show.tc2 followed by that suffix. Nothing is
        /// sent unless that file exists in the temp folder.
        /// </summary>
        private static void UploadExtensionFile(string IPAddress, string Tc2File, frmTallySystem ts)
        {
            string Filename;
            string StemName = Path.GetFileName( Tc2File );
            Filename = StemName + TsiSSH.default_extension_file_extension;
            if( File.Exists( Config.RemoteTempFolder + Filename ) )
            {
                TsiSSH Sh = new TsiSSH();
                Sh.TsiSSHupload( IPAddress, TsiSSH.default_tc2_directory, Filename, Config.RemoteTempFolder, Filename, ts );
            }
        }

        // Download an extension file associated with a tc2 file
        public static bool DownloadExtensionFile(TSIOpenSettings TSI, string Tc2File, frmTallySystem ts)
        {
            // Tries IPAddress1 first and IPAddress2 only when the first is invalid or its download
            // failed. Returns false when no valid address yields the file.
            bool success = false;

            if( PhysicalSessionFile.ValidIPv4String( TSI.IPAddress1) )
            {
                success = DownloadExtensionFile(TSI.IPAddress1, Tc2File, ts);
            }
            if( success ) return true;
            if( PhysicalSessionFile.ValidIPv4String( TSI.IPAddress2) )
            {
                success = DownloadExtensionFile(TSI.IPAddress2, Tc2File, ts);
            }

            return success;
        }

        /// <summary>
        /// Returns the result of TsiSSHdownload into the temp folder and writes a trace line when
        /// the download fails.
        /// </summary>
        private static bool DownloadExtensionFile(string IPAddress, string Tc2File, frmTallySystem ts)
        {
            bool success = false;
            string Filename;
            string StemName = Path.GetFileName( Tc2File );
            Filename = StemName + TsiSSH.default_extension_file_extension;
            TsiSSH Sh = new TsiSSH();
            if( Sh.TsiSSHdownload( IPAddress, TsiSSH.default_tc2_directory, Filename, Config.RemoteTempFolder, Filename, ts ) ) 
            {
                success = true;
            }
            else
            {
                Trace.WriteLine(String.Format("Remote Extension file {0} not found ", Filename));
            }
            return success;
        }

        // Check for consistency in tSI pair file contents
        private void CheckTSIConfigs( TSIOpenSettings TSI )
        {
            // Runs only for a pair, meaning both addresses are valid IPv4 strings. Both remote tc2
            // directories are listed and sorted, and the pair is reported as inconsistent whenever
            // Utils.FindString returns a non-null string for the two lists.
            bool duplex = PhysicalSessionFile.ValidIPv4String( TSI.IPAddress1);
            duplex &= PhysicalSessionFile.ValidIPv4String( TSI.IPAddress2);
            if( !duplex ) return;

            List<string> list1 = new List<string>();
            List<string> list2 = new List<string>();

            TsiSSH Sh = new TsiSSH();

            Sh.ListDirectory(TSI.IPAddress1, TsiSSH.default_tc2_directory, ref list1, TallySystem);
            Sh.ListDirectory(TSI.IPAddress2, TsiSSH.default_tc2_directory, ref list2, TallySystem);

            list1.Sort();
            list2.Sort();

            string missing = Utils.FindString(list1,list2);
            if(missing != null )
            {
                System.Windows.Forms.MessageBox.Show("Configuration Files not consistent", "TSI Pair Configurations", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Also runs from the constructors when they set Checked to a value that differs from the
        /// current one. The new value is stored in Config, persisted with SetTSIConfigAutoSelect,
        /// and decides whether the upload button closes the dialog.
        /// </summary>
        private void TSIConfigAutoSelect_Checkbox_Changed(object sender, EventArgs e)
        {
            Config.TSIConfigAutoSelect = TSIConfigAutoSelect_Checkbox.Checked;
            frmTsiLoadUpload_Button.DialogResult = Config.TSIConfigAutoSelect ? DialogResult.None : DialogResult.OK; // set default button
            Config.SetTSIConfigAutoSelect();
        }

        /// <summary>
        /// Same remote write as the Select button, but it always sets the selection to the file
        /// name without its path, with no toggle.
        /// </summary>
        private void SetSelectedConfig( TSIOpenSettings TSI, string Filename )
        {
            TSI.SelectedConfig[0] = Path.GetFileName(Filename);

            // print download button status!
            frmTSIDownloadButtonEnable(TSI);

            File.WriteAllLines(Config.RemoteTempFolder + TsiSSH.default_tsiroot_file, TSI.SelectedConfig);

            TSIOpenSettings.UpdateAction2 action = new TSIOpenSettings.UpdateAction2(RemoteInterface.TsiSSHupload);
            TSI.TSIFilesWrite(TSI, TsiSSH.default_tsiroot_directory, TsiSSH.default_tsiroot_file, ref action);
        }

        // Toggle Expaned window size
        private void frmTSIOpenExpand_Click(object sender, EventArgs e)
        {
            ToggleAdvancedMode();
        }

        /// <summary>
        /// Keeps the advanced-mode width for the next time the dialog opens.
        /// </summary>
        private void frmTSIOpen_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveProperty();
        }

        /// <summary>
        /// ResizeEnd also fires after the form is moved. FormWidth takes whatever width the form
        /// has at that moment, and SaveProperty only stores it while in advanced mode.
        /// </summary>
        private void frmTSIOpen_resized(object sender, EventArgs e)
        {
            FormWidth = (FormSize)this.Size.Width;
            SaveProperty();
        }

        /// <summary>
        /// The width is persisted only when the stored advanced flag equals bool.ToString() of true
        /// ("True"), so widths from basic mode never overwrite the saved advanced width.
        /// </summary>
        private void SaveProperty()
        {
            // These key strings, including the leading space, must match the ones in
            // RetrieveProperty and ToggleAdvancedMode exactly, or the values are written and read
            // under different names.
            Config.SaveToReg curr_size = new Config.SaveToReg(" TSIOpenWidth");
            Config.SaveToReg advanced = new Config.SaveToReg(" TSIOpenAdvanced");

            string Advanced = advanced.Retreive();

            if (Advanced == true.ToString())
                curr_size.Store(this.Size.Width.ToString());
        }

        private void RetrieveProperty()
        {
            Config.SaveToReg curr_size = new Config.SaveToReg(" TSIOpenWidth");
            Config.SaveToReg advanced = new Config.SaveToReg(" TSIOpenAdvanced");

            // Convert.ToInt32 returns 0 for a null string and throws FormatException for
            // non-numeric text.
            int new_width = Convert.ToInt32(curr_size.Retreive());

            // For example, a stored "450" gives FormWidth 450, and in advanced mode the dialog
            // opens at 450×360.
            FormWidth = (FormSize)new_width;

            // A stored width of zero falls back to ADVANCED_WIDTH: with BASIC_WIDTH the advanced
            // button left the dialog at its basic width until it was resized by hand.
            if (new_width == 0)
                FormWidth = FormSize.ADVANCED_WIDTH;

            string Advanced = advanced.Retreive();
            // Advanced mode lets the width range from 200 to 500 and starts at the saved width.
            // Any other stored value, including none at all, fixes the dialog at 200×360.
            if (Advanced == true.ToString())
            {
                frmTSIOpenExpand_button.Text = AdvancedButtonText;
                this.MaximumSize = DialogSize(FormSize.MAX_WIDTH);
                this.MinimumSize = DialogSize(FormSize.BASIC_WIDTH);
                this.Size = DialogSize(FormWidth);
            }
            else
            {
                frmTSIOpenExpand_button.Text = BasicButtonText;
                this.Size = DialogSize(FormSize.BASIC_WIDTH);
                this.MaximumSize = DialogSize(FormSize.BASIC_WIDTH);
                this.MinimumSize = DialogSize(FormSize.BASIC_WIDTH);
            }
        }

        /// <summary>
        /// Any stored flag other than "True", including a missing one, counts as basic, so the
        /// first toggle always switches to advanced. The new mode is stored right away, before the
        /// next close or resize.
        /// </summary>
        private void ToggleAdvancedMode()
        {
            Config.SaveToReg curr_size = new Config.SaveToReg(" TSIOpenWidth");
            Config.SaveToReg advanced = new Config.SaveToReg(" TSIOpenAdvanced");

            bool toggle = advanced.Retreive() != true.ToString();

            if (toggle)
            {
                frmTSIOpenExpand_button.Text = AdvancedButtonText;
                this.MaximumSize = DialogSize(FormSize.MAX_WIDTH);
                this.MinimumSize = DialogSize(FormSize.BASIC_WIDTH);
                this.Size = DialogSize(FormWidth);
                advanced.Store(true.ToString());
            }
            else
            {
                frmTSIOpenExpand_button.Text = BasicButtonText;
                this.Size = DialogSize(FormSize.BASIC_WIDTH);
                this.MaximumSize = DialogSize(FormSize.BASIC_WIDTH);
                this.MinimumSize = DialogSize(FormSize.BASIC_WIDTH);
                advanced.Store(false.ToString());
            }
        }

        /// <summary>
        /// Turns a width into a dialog size with the fixed height; for example,
        /// DialogSize(FormSize.BASIC_WIDTH) gives 200×360.
        /// </summary>
        private Size DialogSize(FormSize Width)
        {
            return new Size((int)Width, (int)FormSize.HEIGHT);
        }
    }
}
