using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The File menu's jobs after their file dialogs: open, save as, new, reopen from the
    /// recent files, merge (with its duplicate question), merge as read-only, import of a .tsc
    /// file and the session's properties.
    /// </summary>
    [Collection("MainForm")]
    public class FileMenuTests
    {
        private readonly MainForm ui;
        public FileMenuTests(MainForm ui) { this.ui = ui; }

        /// <summary>
        /// Runs work on a worker thread, as the menu queues it, and answers each duplicate question
        /// it asks (frmDuplicateDialog) with the given button; returns the questions.
        /// </summary>
        private List<string> Answering(string button, Action work)
        {
            List<string> asked = new List<string>();
            Exception error = null;
            Thread t = new Thread(() => { try { work(); } catch (Exception e) { error = e; } }) { IsBackground = true };
            t.Start();
            DateTime until = DateTime.Now.AddSeconds(60);
            while (!t.Join(100))
            {
                Assert.True(DateTime.Now < until, "the work did not end");
                ui.Run(() =>
                {
                    frmDuplicateDialog dialog = frmTallySystem.duplicateDialog;
                    if (!dialog.Visible) return;
                    asked.Add(Private.Get<Label>(dialog, "descriptionLabel").Text);
                    Private.Get<Button>(dialog, button).PerformClick();
                });
            }
            if (error != null) throw error;
            ui.Run(() => { });
            return asked;
        }

        private List<string> Merge(string file, bool readOnly, string answer)
        {
            List<MergeSessionInfo> files = new List<MergeSessionInfo> { new MergeSessionInfo(file, readOnly, MergeType.ASK_USER) };
            return Answering(answer, () => ui.Form.MergeSessionsIntoExistingAsReadOnly(files));
        }

        private static string MergeFile { get { return Path.Combine(Path.GetDirectoryName(Sessions.Example), "merge.tc2"); } }

        private static Source Source(string name) { return Tables.sourceList.SingleOrDefault(s => s.Name == name); }

        /// <summary>
        /// The load ends on its thread after the progress form has closed: it is over when the file
        /// is the active, unmodified session.
        /// </summary>
        private void Loaded(string file)
        {
            Assert.True(Poll.Until(() => TallyConsoleApplication.Session.Filename == file && !TallyConsoleApplication.Session.Modified),
                "the session is not " + file + ", unmodified");
            ui.Run(() => { });
        }

        [Fact]
        public void AnEditMadeInAGridIsKeptThroughSaveAsNewAndReopening()
        {
            string file = Sessions.Temp("edited.tc2");
            ui.Run(() =>
            {
                // File - Open (after its dialog): the progress form stays up while the file loads.
                typeof(frmTallySystem).GetMethod("InitializeSessionLoad", BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new[] { typeof(string), typeof(string), typeof(bool) }, null).Invoke(ui.Form, new object[] { "", Sessions.Example, false });
            });
            Loaded(Sessions.Example);
            ui.Run(() =>
            {
                ui.Form.NavigateToTable(TableType.SOURCES, null, true);
                DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.SOURCE);
                int row = Tables.sourceList.IndexOf(Source("CAM2"));
                grid.CurrentCell = grid[grid.Columns["SourceLongNameColumn"].Index, row];
                grid.CurrentCell.Value = "Jib camera";
                Assert.True(TallyConsoleApplication.Session.Modified);

                // File - Save As (after its dialog), then File - New.
                ui.Form.TallySystemSessionSave(file);
                Assert.False(TallyConsoleApplication.Session.Modified);
                Private.Click(ui.Form, "newToolStripMenuItem");
                Assert.Equal(Constants.NEW_SESSION, TallyConsoleApplication.Session.Filename);
                Assert.Empty(Tables.sourceList);
            });

            // File - 1 (the first recent file) opens it again as File - Open does.
            ui.Run(() =>
            {
                ToolStripMenuItem fileMenu = Private.Get<ToolStripMenuItem>(ui.Form, "fileToolStripMenuItem");
                fileMenu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("&1 ")).PerformClick();
            });
            Loaded(file);
            ui.Run(() =>
            {
                Assert.Equal("Jib camera", Source("CAM2").LongName);
                Assert.Equal("Camera 1", Source("CAM1").LongName);
            });
        }

        [Fact]
        public void MergingAsksAboutADuplicateAndAddsTheNewRows()
        {
            Sessions.Open(ui, Sessions.Example);
            List<string> asked = Merge(MergeFile, false, "replaceButton");
            string question = Assert.Single(asked);
            Assert.Contains("\"CAM2\"", question);
            ui.Run(() =>
            {
                // The answer (Replace) is applied; the other rows are added.
                Assert.Equal("Camera 2 (merged)", Source("CAM2").LongName);
                Assert.Equal("Camera 1", Source("CAM1").LongName);
                Assert.NotNull(Source("CAM3"));
                Assert.Contains(Tables.monitorWallList, w => w.Name == "WALL_2");
                Assert.False(Source("CAM3").ReadOnly);
                Assert.True(TallyConsoleApplication.Session.Modified);
            });
        }

        [Fact]
        public void RowsMergedAsReadOnlyAreNotSavedButComeBackReadOnlyFromTheMergedFile()
        {
            Sessions.Open(ui, Sessions.Example);
            Merge(MergeFile, true, "skipButton");
            ui.Run(() =>
            {
                Assert.True(Source("CAM3").ReadOnly);
                Assert.True(Tables.monitorWallList.Single(w => w.Name == "WALL_2").ReadOnly);
                Assert.False(Source("CAM1").ReadOnly);
            });

            string file = Sessions.Temp("with-merge.tc2");
            ui.Run(() => ui.Form.TallySystemSessionSave(file));
            string saved = File.ReadAllText(file);
            Assert.DoesNotContain("CAM3", saved);
            Assert.Contains("<merge_file>", saved);

            Sessions.New(ui);
            // The session's CAM2 loads after the merged file's and is asked about again.
            Answering("skipButton", () => Private.Call(ui.Form, "LoadSession", (object)file));
            ui.Run(() =>
            {
                Assert.True(Source("CAM3").ReadOnly);
                Assert.True(Tables.monitorWallList.Single(w => w.Name == "WALL_2").ReadOnly);
                Assert.False(Source("CAM1").ReadOnly);
                Assert.Equal(file, TallyConsoleApplication.Session.Filename);
            });
        }

        [Fact]
        public void ImportingATscFileMapsItIntoTheTables()
        {
            Sessions.New(ui);
            // The example with a GPI input section before its units, imported beside a tally area
            // that is not the default one.
            string tsc = Sessions.Temp("gpi-input.tsc");
            File.WriteAllText(tsc, File.ReadAllText(Path.Combine(Path.GetDirectoryName(Sessions.Example), "example.tsc"))
                .Replace("GPIOutputs=1", "GPIOutputs=1\nGPIInputs=1").Replace("[Unit1]", "[GPIInput1]\nBase1=9 9 0\n[Unit1]"));
            ui.Run(() => Tables.Add(Tables.legacyTallyAreaList, new TallyArea { Name = "OTHER" }));
            // File - Import (after its dialog): the progress form, then the reading on a thread.
            ui.Run(() => frmTallySystem.progressForm.ShowProgressForm());
            Answering("skipButton", () => Private.Call(ui.Form, "LoadTSCConfiguration", (object)tsc));
            ui.Run(() =>
            {
                List<string> t = new List<string>();
                foreach (TSISystem s in TSISystemList.tsiSystemList)
                    t.Add("TSI " + s.Name);
                foreach (var list in new[] { PortDeviceList.gpiPortDeviceList, PortDeviceList.swrPortDeviceList, PortDeviceList.rtrPortDeviceList, PortDeviceList.umdPortDeviceList })
                    foreach (PortDevice p in list.GetUnfilteredList())
                        t.Add(string.Join(" ", "PORT", p.Name, p.Type, p.TSIName, p.IPAddress1).Trim());
                foreach (TopologyObject d in Tables.switcherRouterDeviceList.GetUnfilteredList())
                    foreach (ResourceItemIO io in d[null]._resourceItemInList.Concat(d[null]._resourceItemOutList))
                        t.Add(string.Join(" ", "IO", d.Name, io.IOType, io.Name, io.ShortName, io.LongName).Trim());
                foreach (Interconnect i in Tables.interconnectList.GetUnfilteredList())
                    t.Add("SIGNAL " + i.Name);
                foreach (Destination d in Tables.destList.GetUnfilteredList())
                    t.Add("DEST " + d.DeviceOutput);
                foreach (UMDDevice u in Tables.umdDeviceList)
                    t.Add(string.Join(" ", "UMD", u.Name, u.PortName, string.Join(",", Tables.monitorWallList.Where(w => w.Layout.GridObjects.Any(o => o.HasUMDDeviceReference(u))).Select(w => w.Name))));
                foreach (var d in Tables.interfaceDevice4211List)
                    t.Add("4211 " + d.Name);
                foreach (GPIOutputUnit g in Tables.gpiOutList)
                    t.Add(string.Join(" ", "GPO", g.Name, string.Join(",", g.GPIOutput.Select(o => o.Name))));
                foreach (ExtendedGlobalTable g in Tables.extendedGlobalExpList)
                    foreach (GlobalExpression e in g.globalExpressionTableEntries)
                        t.Add("SUB " + e.Name);
                Assert.Equal(new[]
                {
                    "TSI TSI_1",
                    "PORT 4211_PORT1 PARALLEL_4211 TSI_1", "PORT TSC_RTR1 ROUTER TSI_1 127.0.0.1", "PORT TSC_RTR2 ROUTER TSI_1", "PORT UMD_Port_0 UMD TSI_1",
                    "IO TSC_RTR1 INPUT IN1 VTR1 Tape 1", "IO TSC_RTR1 INPUT IN2 VTR2 Tape 2", "IO TSC_RTR1 OUTPUT OUT1", "IO TSC_RTR1 OUTPUT OUT2",
                    "IO TSC_RTR2 INPUT IN1 LINE1 Line 1",
                    "SIGNAL LINK1",
                    "DEST TSC_RTR1::OUT1", "DEST TSC_RTR1::OUT2",
                    "UMD TSC_UMD1 UMD_Port_0 TSC_WALL",
                    "4211 4211-1",
                    "GPO 4211-1 TSC_GPO1",
                    "SUB TSC_SUB",
                }, t);
                Assert.NotEmpty(Tables.multiCRTallyAreaList.Concat(Tables.legacyTallyAreaList));
                Assert.Equal(new[] { "OTHER", "TALLY_AREA_1" }, Tables.legacyTallyAreaList.Select(a => a.Name));
                Assert.Empty(Tables.legacyTallyAreaList[0]._entryTable);
                Assert.True(TallyConsoleApplication.Session.Modified);
                Assert.False(frmTallySystem.progressForm.Visible);
            });
        }

        [Fact]
        public void APropertyGivenInSessionPropertiesIsSavedWithTheSession()
        {
            Sessions.Open(ui, Sessions.Example);
            string file = Sessions.Temp("properties.tc2");
            ui.Run(() =>
            {
                // File - Properties: a property picked in the new row (under DA_device_name), its value typed, then OK.
                using (frmSessionProperties properties = new frmSessionProperties())
                {
                    properties.Show(ui.Form);
                    DataGridView grid = Private.Get<DataGridView>(properties, "propertiesGridView");
                    int row = grid.NewRowIndex;
                    grid.CurrentCell = grid[0, row];
                    grid.BeginEdit(true);
                    ((ComboBox)grid.EditingControl).SelectedItem = "lib_notes";
                    grid.CurrentCell = grid[1, row];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = "Studio A, spring";
                    Private.Call(properties, "okButton_Click", null, EventArgs.Empty);
                }
                ui.Form.TallySystemSessionSave(file);
            });
            Sessions.Open(ui, file);
            ui.Run(() =>
            {
                Assert.Equal(new[] { "DA_device_name *_DA", "lib_notes Studio A, spring" },
                    TallyConsoleApplication.Session.metadataEntries.Select(m => m.FieldName + " " + m.Value));
            });
        }
    }
}
