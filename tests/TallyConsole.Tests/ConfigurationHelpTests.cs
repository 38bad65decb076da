using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The configuration page, the help pages and wizards, the custom interface file
    /// and the About box.
    /// </summary>
    [Collection("MainForm")]
    public class ConfigurationHelpTests
    {
        private readonly MainForm ui;
        public ConfigurationHelpTests(MainForm ui) { this.ui = ui; }

        /// <summary>The folder of the program (TallyConsole.exe) and what it ships beside it.</summary>
        private static string ProgramFolder { get { return Path.GetDirectoryName(typeof(frmTallySystem).Assembly.Location); } }

        [Fact]
        public void ASettingChangedOnTheConfigurationPageIsSavedAndReadBack()
        {
            object size = Private.Config("CustomTallyFontSize"), folder = Private.Config("SavedCfgFolder");
            // OK also writes the TSI networks (Configuration.xml) there.
            Private.Config("SavedCfgFolder", Directory.CreateDirectory(Sessions.Temp("config")).FullName + "/");
            try
            {
                ui.Run(() =>
                {
                    // Management - Configuration: the setting's editor, then OK (which saves).
                    frmConfiguration page = new frmConfiguration();
                    object setting = Private.Get<Array>(page, "settings").Cast<object>()
                        .Single(s => Private.Get<string>(s, "Field") == "CustomTallyFontSize");
                    ((NumericUpDown)Private.Get<Control>(setting, "Editor")).Value = 13;
                    Private.Call(page, "okButton_Click", null, EventArgs.Empty);
                    page.Dispose();
                    Assert.Equal(13, Private.Config("CustomTallyFontSize"));

                    // After the page, the window reads the settings back from where they were saved.
                    Private.Config("CustomTallyFontSize", 8);
                    Private.Call(ui.Form, "LoadRegistrySettings");
                    Assert.Equal(13, Private.Config("CustomTallyFontSize"));
                });
            }
            finally
            {
                Private.Config("CustomTallyFontSize", size);
                Private.Config("SavedCfgFolder", folder);
                Type config = typeof(frmTallySystem).Assembly.GetType("TallyConsoleApplication.Config");
                Private.Call(config, "SaveConfigRegistrySettings");
                Private.Call(config, "SaveAppRegistrySettings");
            }
        }

        [Fact]
        public void TheWizardsOfTheWizardsFolderAreInTheHelpMenu()
        {
            string nav = Path.Combine(ProgramFolder, "Wizards", "01-Getting-Started.nav");
            WizardNavigation wizards = new WizardNavigation();
            Assert.Equal(LoadDefinitionResult.OK, wizards.LoadNavigationDefinition(nav));
            WizardNavigation.WizardEntry entry = wizards.GetWizards().Single();
            Assert.Equal("01-Getting-Started", entry.wizardTitle);
            Assert.Equal(Path.Combine(ProgramFolder, "Wizards", "01-Getting-Started.html"), entry.wizardHTMLFile);

            // A line that is no "title = page" spoils the file.
            string bad = Sessions.Temp("bad.nav");
            File.WriteAllLines(bad, new[] { "# a wizard", "01-Getting-Started" });
            Assert.Equal(LoadDefinitionResult.PARSE_ERROR, new WizardNavigation().LoadNavigationDefinition(bad));

            // At start-up the window lists them in Help - Wizards, without the number.
            ui.Run(() =>
            {
                ToolStripMenuItem menu = Private.Get<ToolStripMenuItem>(ui.Form, "wizardToolStripMenuItem");
                ToolStripItem item = menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Getting Started");
                Assert.Equal("01-Getting-Started", ((WizardNavigation.WizardEntry)item.Tag).wizardTitle);
            });
        }

        [Fact]
        public void EveryTablesHelpPageIsShippedAndAboutShowsTheBuild()
        {
            ui.Run(() =>
            {
                string help = Path.Combine(ProgramFolder, "Help");
                Assert.True(File.Exists(Path.Combine(help, "index.html")), "no index.html");
                foreach (object item in Private.Get<Array>(ui.Form, "helpTopicItems"))
                {
                    string page = Private.Get<string>(item, "_helpPage");
                    Assert.True(File.Exists(Path.Combine(help, page)), "no help page " + page);
                }

                using (frmAbout about = new frmAbout())
                    Assert.EndsWith("01-11-2018 (647)", Private.Get<Label>(about, "buildLabel").Text);
            });
        }

        [Fact]
        public void ACustomInterfaceFileHidesAMenuItem()
        {
            string file = Sessions.Temp("custom.ini");
            File.WriteAllLines(file, new[] { "[Tally Console Custom Interface]", "[menu]", "importToolStripMenuItem=False" });
            ui.Run(() =>
            {
                ToolStripMenuItem fileMenu = Private.Get<ToolStripMenuItem>(ui.Form, "fileToolStripMenuItem");
                ToolStripItem import = Private.Get<ToolStripItem>(ui.Form, "importToolStripMenuItem");
                int index = fileMenu.DropDownItems.IndexOf(import);
                Assert.True(index >= 0);
                try
                {
                    Assert.True((bool)Private.Call(ui.Form, "LoadCustomInterfaceFile", file));
                    Assert.DoesNotContain(import, fileMenu.DropDownItems.Cast<ToolStripItem>());
                }
                finally
                {
                    // The file takes the item out for the rest of the run: it is put back.
                    if (!fileMenu.DropDownItems.Contains(import))
                        fileMenu.DropDownItems.Insert(index, import);
                }
            });
        }
    }
}
