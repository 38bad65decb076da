using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// Session files: open, save, merge, and hand-edited files.
    /// </summary>
    [Collection("MainForm")]
    public class SessionFileTests
    {
        private readonly MainForm ui;
        public SessionFileTests(MainForm ui) { this.ui = ui; }

        /// <summary>Every table of the session as lines of text, to compare two loads.</summary>
        private string[] Tables_()
        {
            List<string> t = new List<string>();
            ui.Run(() =>
            {
                foreach (TSISystem s in TSISystemList.tsiSystemList)
                    t.Add(string.Join("|", "TSI", s.Name, s.IPAddress, s.InterfaceNumber, s.Active));
                foreach (var list in new[] { PortDeviceList.gpiPortDeviceList, PortDeviceList.swrPortDeviceList, PortDeviceList.rtrPortDeviceList, PortDeviceList.umdPortDeviceList })
                    foreach (PortDevice p in list.GetUnfilteredList())
                        t.Add(string.Join("|", "PORT", p.Name, p.Type, p.Protocol, p.TSIName, p.PrimaryCOMPort, p.IPAddress1, p.GPIBaseAddress, p.CommSettings));
                foreach (TopologyObject d in Tables.switcherRouterDeviceList.GetUnfilteredList())
                {
                    t.Add(string.Join("|", "DEVICE", d.Name, d.PortName, d.MaxDeviceInputs, d.MaxDeviceOutputs));
                    foreach (ResourceItemIO io in d[null]._resourceItemInList.Concat(d[null]._resourceItemOutList))
                        t.Add(string.Join("|", "IO", d.Name, io.IOType, io.Name, io.ShortName, io.LongName));
                }
                DynamicTableGridView sources = frmTallySystem.GetGridView(GridType.SOURCE);
                foreach (Source s in Tables.sourceList)
                    t.Add(string.Join("|", "SOURCE", s.Name, s.ShortName, s.LongName, s.Priority,
                        string.Join(",", sources.dynamicColumnList.Select(c => c.Target + "=" + sources.GetValue(s.PrimaryKey, c.Name)))));
                foreach (Destination d in Tables.destList.GetUnfilteredList())
                    t.Add(string.Join("|", "DEST", d.Name, d.DeviceOutput, d.ControlStyleName));
                foreach (MonitorWall w in Tables.monitorWallList)
                    t.Add(string.Join("|", "WALL", w.Name, w.Layout.GridObjects.Count));
                foreach (TallyArea a in Tables.multiCRTallyAreaList.Concat(Tables.legacyTallyAreaList))
                    foreach (TallyAreaEntry e in a._entryTable)
                        t.Add(string.Join("|", "AREA", a.Name, e.TallyTypeName, string.Join(",", e._destinationList.Select(d => d.Name))));
                foreach (UMDDevice u in Tables.umdDeviceList)
                    t.Add(string.Join("|", "UMD", u.Name, u.PortName, u.SerialID, u.Section, u.SectionWidth, u.TallyArea));
            });
            return t.ToArray();
        }

        private void Merge(string file, MergeType mode)
        {
            List<MergeSessionInfo> files = new List<MergeSessionInfo> { new MergeSessionInfo(file, false, mode) };
            Thread t = new Thread(() => ui.Form.MergeSessionsIntoExistingAsReadOnly(files)) { IsBackground = true };
            t.Start();
            Assert.True(t.Join(TimeSpan.FromSeconds(60)), "the merge did not end");
            ui.Run(() => { });
        }

        [Fact]
        public void MergingAFileWithDuplicateNamesFollowsLeaveAndOverwrite()
        {
            Sessions.Open(ui, Sessions.Example);
            Merge(Sessions.Data("merge.tc2"), MergeType.LEAVE);
            string[] left = Tables_();
            Assert.Contains("SOURCE|CAM1|CAM1|Camera 1|1|SW1=IN1", left);
            Assert.Contains("DEST|PGM_OUT|SW1::PGM|", left);
            Assert.Single(left, l => l.StartsWith("SOURCE|CAM3|"));
            Assert.Single(left, l => l.StartsWith("SOURCE|CAM1|"));

            Sessions.Open(ui, Sessions.Example);
            Source cam1 = null;
            Destination pgm = null;
            ui.Run(() =>
            {
                cam1 = Tables.sourceList.First(s => s.Name == "CAM1");
                pgm = Tables.destList.First(d => d.Name == "PGM_OUT");
            });
            Merge(Sessions.Data("merge.tc2"), MergeType.OVERWRITE);
            string[] overwritten = Tables_();
            Assert.Contains("SOURCE|CAM1|C-1|Camera One|2|SW1=IN3", overwritten);
            Assert.Contains("DEST|PGM_OUT|SW1::PST|", overwritten);
            Assert.Single(overwritten, l => l.StartsWith("SOURCE|CAM3|"));
            Assert.Single(overwritten, l => l.StartsWith("SOURCE|CAM1|"));
            // The rows the rest of the session holds are the ones overwritten.
            ui.Run(() =>
            {
                Assert.Same(cam1, Tables.sourceList.First(s => s.Name == "CAM1"));
                Assert.Same(pgm, Tables.destList.First(d => d.Name == "PGM_OUT"));
            });
        }

        [Fact]
        public void MergingAFileThatNamesAnotherLoadsBothFiles()
        {
            Func<string, string, string> session = (metadata, source) =>
                "<TallyConsoleApplication><version>1.1</version><session>" + metadata + "<source><source_entry><name>" + source +
                "</name><priority>1</priority></source_entry></source></session></TallyConsoleApplication>";
            string other = Sessions.Temp("other.tc2"), lib = Sessions.Temp("lib.tc2");
            File.WriteAllText(other, session("<session_metadata />", "OTHERCAM"));
            File.WriteAllText(lib, session("<session_metadata><merge_file>" + other + ";False;LEAVE</merge_file></session_metadata>", "LIBCAM"));
            Sessions.Open(ui, Sessions.Example);
            Merge(lib, MergeType.LEAVE);
            string[] merged = Tables_();
            Assert.Single(merged, l => l.StartsWith("SOURCE|OTHERCAM|"));
            Assert.Single(merged, l => l.StartsWith("SOURCE|LIBCAM|"));
        }

        [Fact]
        public void CancellingAtADuplicateEndsTheMergeOnceAsCancelled()
        {
            Sessions.Open(ui, Sessions.Example);
            List<ReadStatus> ends = new List<ReadStatus>();
            bool loaded = true;
            Thread t = new Thread(() =>
            {
                TallyConsoleApplication.Session merge = new TallyConsoleApplication.Session(ui.Form);
                merge.FinishedLoad += (s, e) => ends.Add(e.Status);
                frmTallySystem.currentMergeMode = MergeType.ASK_USER;
                loaded = merge.LoadSession(Sessions.Data("merge.tc2"), false, false, false, true);
            }) { IsBackground = true };
            t.Start();
            // CAM1 is asked about, and the user cancels the merge.
            bool asked = false;
            Assert.True(Poll.Until(() => { ui.Run(() => asked = frmTallySystem.duplicateDialog.Visible); return asked; }), "no duplicate was asked about");
            ui.Run(() => Private.Get<System.Windows.Forms.Button>(frmTallySystem.duplicateDialog, "cancelButton").PerformClick());
            Assert.True(t.Join(TimeSpan.FromSeconds(60)), "the merge did not end");
            Assert.False(loaded);
            Assert.Equal(ReadStatus.CANCELLED, Assert.Single(ends));
        }

        [Fact]
        public void TheExampleAndACopyWithCommentsInsideItsSectionsLoadTheSameTables()
        {
            Sessions.Open(ui, Sessions.Example);
            string[] example = Tables_();
            Assert.Contains("TSI|TSI_1|127.0.0.1|1|True", example);
            Assert.Contains("SOURCE|CAM1|CAM1|Camera 1|1|SW1=IN1", example);
            Assert.Contains("DEST|PST_OUT|SW1::PST|", example);
            Assert.Contains("AREA|STUDIO_A|PGM|PGM_OUT", example);
            Assert.Equal(2, example.Count(l => l.StartsWith("UMD|")));
            Assert.Equal(4, example.Count(l => l.StartsWith("PORT|")));
            // File - Save As and reopening are tested through the File menu (FileMenuTests).
            Sessions.Open(ui, Sessions.Data("comment.tc2"));
            Assert.Equal(example, Tables_());
        }
    }
}
