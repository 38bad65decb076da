using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Management > Configuration: edits the Config settings, the TSI networks and the active
    /// libraries. OK writes them to the Config fields and saves them (SaveConfigRegistrySettings,
    /// SaveAppRegistrySettings, SaveConfigurationXML, SaveActiveLibraries), so the main window's
    /// LoadRegistrySettings reads them back; Cancel changes nothing.
    /// </summary>
    public class frmConfiguration : Form
    {
        /// <summary>
        /// One setting: the static Config field it edits (bool, int, string or enum) and the page
        /// and label it is shown with. A folder gets a browse button and always ends in a path
        /// separator; an index setting with choices is picked from them by name.
        /// </summary>
        private class Setting
        {
            public string Page, Label, Field;
            public bool Folder;
            public string[] Choices;
            public Control Editor;

            public Setting(string page, string label, string field)
            {
                Page = page;
                Label = label;
                Field = field;
            }

            public FieldInfo Info
            {
                get { return typeof(Config).GetField(Field, BindingFlags.Public | BindingFlags.Static); }
            }
        }

        private readonly Setting[] settings = {
            new Setting("Folders", "Definitions folder", "DefinitionsFolder") { Folder = true },
            new Setting("Folders", "Library folder", "LibraryFolder") { Folder = true },
            new Setting("Folders", "Wizards folder", "WizardsFolder") { Folder = true },
            new Setting("Folders", "Remote session temporary folder", "RemoteTempFolder") { Folder = true },
            new Setting("Folders", "Local backup folder", "LocalBackupFolder") { Folder = true },
            new Setting("Folders", "Saved configuration folder", "SavedCfgFolder") { Folder = true },
            new Setting("Folders", "Default open folder", "OpenFolder") { Folder = true },
            new Setting("Folders", "Startup session file", "StartupSessionFile"),
            new Setting("Folders", "Startup session TSI name", "StartupSessionTsiName"),
            new Setting("Folders", "Custom interface file", "CustomInterfaceFile"),

            new Setting("Tally", "Program tally type", "DefinedTallyTypePGM"),
            new Setting("Tally", "Preset tally type", "DefinedTallyTypePST"),
            new Setting("Tally", "Default tally area", "DefaultTallyArea"),
            new Setting("Tally", "GPI inputs begin at zero", "GPIInputBeginAtZero"),
            new Setting("Tally", "Default style A", "StyleADefaultIdx") { Choices = Constants.STYLEA_TYPES },
            new Setting("Tally", "Default style B", "StyleBDefaultIdx") { Choices = Constants.STYLEB_TYPES },
            new Setting("Tally", "Select default style on drag and drop", "SelectDefaultStyleOnDragDrop"),
            new Setting("Tally", "Add I/O name to table when used", "AddDefaultIONameWhenUsed"),
            new Setting("Tally", "Create switcher bus automatically", "CreateSwitcherBus"),
            new Setting("Tally", "UMD override from monitor wall", "DisplayObjectOverrideMethod"),
            new Setting("Tally", "Default tally text size", "DefaultTallyTextSize"),
            new Setting("Tally", "Custom tally font size", "CustomTallyFontSize"),
            new Setting("Tally", "Virtual GPI output prefix", "VGPIOutputDefaultPrefix"),
            new Setting("Tally", "Table sort method", "TableSortMethod"),
            new Setting("Tally", "Filter DA device", "FilterDADevice"),
            new Setting("Tally", "Default DA import name", "DefaultDAImportName"),
            new Setting("Tally", "Use active TSI for DA interface", "UseActiveTSIForDAInterface"),
            new Setting("Tally", "TSI interface number for DA", "DAInterfaceNumber"),

            new Setting("Communication", "Connect to TSIs after loading", "AutoConnect"),
            new Setting("Communication", "Update TSIs on each edit", "IncrementalTSIUpdate"),
            new Setting("Communication", "TSI connect port", "TSIConnectPort"),
            new Setting("Communication", "Console connect port", "TSCNetConnectPort"),
            new Setting("Communication", "Connect timeout (ms)", "ConnectTimeout"),
            new Setting("Communication", "Login timeout (ms)", "LoginTimeout"),
            new Setting("Communication", "License timeout (ms)", "LicenseTimeout"),
            new Setting("Communication", "Message delay (ms)", "MessageDelay"),
            new Setting("Communication", "TSI direct communication mode", "TSIDirectCommunicationMode"),
            new Setting("Communication", "Directed NIC broadcast on discovery", "DirectedNICBroadcastDiscovery"),
            new Setting("Communication", "Add status device prefix in TSI", "AddStatusDevicePrefix"),
            new Setting("Communication", "Transmit read-only entries", "TransmitReadOnlyEntries"),
            new Setting("Communication", "Send only sources with short or long name", "SendOnlySrcWithShortLongName"),
            new Setting("Communication", "Legacy GPI device type specification", "LegacyGPIDTSpec"),
            new Setting("Communication", "Select TSI configuration automatically", "TSIConfigAutoSelect"),

            new Setting("Backup", "Normal backup (replaces the backups on the TSI)", "NormalBkup"),
            new Setting("Backup", "Merge backup", "MergeBkup"),
            new Setting("Backup", "Check minimum free space on the TSI", "UseMinBackupFreeSpace"),
            new Setting("Backup", "Minimum free space (KB)", "MinBackupFreeSpace"),
            new Setting("Backup", "Check maximum backup size", "UseMaxBackupSize"),
            new Setting("Backup", "Maximum backup size (KB)", "MaxBackupSize"),
            new Setting("Backup", "Repeat UDP backup queries", "UseUdpQueryIntval"),
            new Setting("Backup", "UDP query interval (s)", "UdpQueryInterval"),

            new Setting("Options", "Validate tables while editing", "ValidateTables"),
            new Setting("Options", "Show full session path in title", "ShowFullSessionPath"),
            new Setting("Options", "Name columns read-only", "NameColumnReadOnly"),
            new Setting("Options", "Ignore older saved build date", "IgnoreOlderSavedBuildDate"),
            new Setting("Options", "Disable I/O selection", "DisableIOSelection"),
            new Setting("Options", "Ask to save configuration on exit", "ShowSaveConfigOnExitPrompt"),
            new Setting("Options", "Save configuration on exit", "AutoSaveConfigOnExit"),
            new Setting("Options", "Ask to set default configuration on exit", "ShowSetDefaultConfigOnExitPrompt"),
            new Setting("Options", "Set default configuration on exit", "AutoSetDefaultConfigOnExit"),
            new Setting("Options", "Configuration open/close messages", "ConfigOpenCloseMsgs"),
        };

        private readonly BindingList<TSINetwork> networks = new BindingList<TSINetwork>();

        private TabControl pagesTab;
        private DataGridView networkGridView;
        private CheckedListBox libraryListBox;
        private Button okButton;
        private Button cancelButton;

        public frmConfiguration()
        {
            InitializeComponent();

            foreach (Setting setting in settings)
                AddSettingEditor(setting);

            foreach (TSINetwork network in Config.networkList)
                networks.Add(new TSINetwork { Name = network.Name, NetworkType = network.NetworkType });
            networkGridView.DataSource = networks;

            // The library files of the library folder; the active ones are checked.
            List<string> active = new List<string>(Config.GetActiveLibraries());
            if (!string.IsNullOrEmpty(Config.LibraryFolder) && Directory.Exists(Config.LibraryFolder))
            {
                foreach (string file in Directory.GetFiles(Config.LibraryFolder, "*.tc2"))
                {
                    string name = Path.GetFileName(file);
                    libraryListBox.Items.Add(name, active.Contains(name));
                    active.Remove(name);
                }
            }
            foreach (string name in active)
                libraryListBox.Items.Add(name, true);
        }

        /// <summary>
        /// The page of a setting's group, made on first use: a two-column table of labels and
        /// editors (and browse buttons).
        /// </summary>
        private TableLayoutPanel SettingsPage(string title)
        {
            foreach (TabPage existing in pagesTab.TabPages)
            {
                if (existing.Text == title)
                    return (TableLayoutPanel)existing.Controls[0];
            }
            TabPage page = new TabPage(title);
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 3, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            page.Controls.Add(table);
            pagesTab.TabPages.Insert(pagesTab.TabPages.Count - 2, page);
            return table;
        }

        private void AddSettingEditor(Setting setting)
        {
            FieldInfo info = setting.Info;
            object value = info.GetValue(null);
            Control editor;
            if (info.FieldType == typeof(bool))
                editor = new CheckBox { Checked = (bool)value, AutoSize = true };
            else if (info.FieldType.IsEnum || setting.Choices != null)
            {
                ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
                if (info.FieldType.IsEnum)
                {
                    combo.Items.AddRange(Enum.GetNames(info.FieldType));
                    combo.SelectedItem = value.ToString();
                }
                else
                {
                    combo.Items.AddRange(setting.Choices);
                    if ((int)value >= 0 && (int)value < setting.Choices.Length)
                        combo.SelectedIndex = (int)value;
                }
                editor = combo;
            }
            else if (info.FieldType == typeof(int))
                editor = new NumericUpDown { Minimum = 0, Maximum = int.MaxValue, Value = Math.Max(0, (int)value), Width = 100 };
            else
                editor = new TextBox { Text = (string)value ?? "", Dock = DockStyle.Fill };
            setting.Editor = editor;

            TableLayoutPanel table = SettingsPage(setting.Page);
            int row = table.RowCount++;
            // Top-aligned: the last row takes the page's spare height, and a centred label would
            // drift away from its editor.
            table.Controls.Add(new Label { Text = setting.Label, AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top, Margin = new Padding(3, 6, 3, 3) }, 0, row);
            table.Controls.Add(editor, 1, row);
            if (setting.Folder)
            {
                Button browse = new Button { Text = "...", Width = 30, Tag = editor };
                browse.Click += browseButton_Click;
                table.Controls.Add(browse, 2, row);
            }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            TextBox folderBox = (TextBox)((Button)sender).Tag;
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = folderBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    folderBox.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Writes the settings, networks and libraries and saves them.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            networkGridView.EndEdit();
            foreach (Setting setting in settings)
            {
                FieldInfo info = setting.Info;
                if (setting.Editor is CheckBox)
                    info.SetValue(null, ((CheckBox)setting.Editor).Checked);
                else if (setting.Editor is ComboBox)
                {
                    ComboBox combo = (ComboBox)setting.Editor;
                    if (combo.SelectedIndex < 0)
                        continue;
                    info.SetValue(null, info.FieldType.IsEnum ? Enum.Parse(info.FieldType, (string)combo.SelectedItem) : (object)combo.SelectedIndex);
                }
                else if (setting.Editor is NumericUpDown)
                    info.SetValue(null, (int)((NumericUpDown)setting.Editor).Value);
                else
                {
                    string text = setting.Editor.Text.Trim();
                    if (setting.Folder && text.Length > 0 && !text.EndsWith("\\") && !text.EndsWith("/"))
                        text += Path.DirectorySeparatorChar;
                    info.SetValue(null, text);
                }
            }

            Config.networkList.Clear();
            foreach (TSINetwork network in networks)
            {
                if (!string.IsNullOrEmpty(network.Name))
                    Config.networkList.Add(network);
            }

            List<string> libraries = new List<string>();
            foreach (object item in libraryListBox.CheckedItems)
                libraries.Add((string)item);

            Config.SaveConfigRegistrySettings();
            Config.SaveAppRegistrySettings();
            Config.SaveConfigurationXML();
            Config.SaveActiveLibraries(libraries.ToArray());
        }

        private void InitializeComponent()
        {
            pagesTab = new TabControl();
            networkGridView = new DataGridView();
            libraryListBox = new CheckedListBox();
            okButton = new Button();
            cancelButton = new Button();
            Panel buttonPanel = new Panel();
            TabPage networksPage = new TabPage("Networks");
            TabPage librariesPage = new TabPage("Libraries");
            ((ISupportInitialize)networkGridView).BeginInit();
            SuspendLayout();

            networkGridView.AutoGenerateColumns = false;
            networkGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "networkNameColumn", HeaderText = "Network", DataPropertyName = "Name", Width = 200 });
            networkGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "networkTypeColumn", HeaderText = "Type", DataPropertyName = "NetworkType", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            networkGridView.Dock = DockStyle.Fill;
            networkGridView.Name = "networkGridView";
            networksPage.Controls.Add(networkGridView);

            libraryListBox.CheckOnClick = true;
            libraryListBox.Dock = DockStyle.Fill;
            libraryListBox.Name = "libraryListBox";
            librariesPage.Controls.Add(libraryListBox);

            pagesTab.Dock = DockStyle.Fill;
            pagesTab.Name = "pagesTab";
            pagesTab.TabPages.Add(networksPage);
            pagesTab.TabPages.Add(librariesPage);

            okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(398, 8);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 24);
            okButton.Text = "OK";
            okButton.Click += okButton_Click;

            cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(479, 8);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 24);
            cancelButton.Text = "Cancel";

            // The panel has its width before the buttons are anchored to its right edge.
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Size = new Size(564, 40);
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Controls.Add(cancelButton);

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(564, 480);
            Controls.Add(pagesTab);
            Controls.Add(buttonPanel);
            MinimizeBox = false;
            Name = "frmConfiguration";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Configuration";
            ((ISupportInitialize)networkGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
