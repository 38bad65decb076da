using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    [Collection("MainForm")]
    public class MainWindowTests
    {
        private readonly MainForm ui;
        public MainWindowTests(MainForm ui) { this.ui = ui; }

        [Fact]
        public void MainWindowHasEveryGridAndTheTreeNodesTheCodeLooksUp()
        {
            ui.Run(() =>
            {
                Assert.Same(ui.Form, frmTallySystem.mainFormControl);
                foreach (GridType g in System.Enum.GetValues(typeof(GridType)))
                {
                    DynamicTableGridView grid = frmTallySystem.GetGridView(g);
                    Assert.NotNull(grid);
                    Assert.Same(grid, frmTallySystem.GetGridViewList()[(int)g]);
                }
                string[][] trees =
                {
                    new[] { "hardwareTree", "TSISystemsNode", "PortsNode", "swrPorts", "rtrPorts", "umdPorts", "gpiPorts" },
                    new[] { "displaysTree", "UMDNode" },
                    new[] { "GPIInputTree", "parallelDevices", "device4211", "device4212", "deviceRCP", "deviceVGPI", "GPIInNode", "GPIOutNode" },
                    new[] { "sourceSignalTree", "SignalNode", "SourcesNode", "InputDefsNode", "DestinationsNode" },
                    new[] { "layoutTree", "TallyNode", "singleCRNode", "multiCRNode", "MonitorWallNode", "RCPNode", "RCPGroupsNode", "RCPGroupPropNode", "tallyMapsNode", "tallyMapsInputNode" },
                    new[] { "expressionTree", "umdControlNode", "gpiControlNode", "LEDControlNode", "outputControlNode", "globalControlNode" },
                };
                foreach (string[] t in trees)
                {
                    MultiselectTreeView tree = ui.Find<MultiselectTreeView>(t[0]);
                    for (int i = 1; i < t.Length; i++)
                        Assert.True(tree.Nodes.Find(t[i], true).Length == 1, t[0] + " lacks " + t[i]);
                }
                Assert.Equal("TSISystemsNode", ui.Find<MultiselectTreeView>("hardwareTree").Nodes[0].Name);
                Assert.Equal("SourcesNode", ui.Find<MultiselectTreeView>("sourceSignalTree").Nodes[1].Name);
            });
        }

        [Fact]
        public void FileNewLeavesNoBackupStateOnTheStatusStrip()
        {
            Sessions.Open(ui, Sessions.Example);
            ToolStripStatusLabel state = null;
            ui.Run(() =>
            {
                // Backup Config ticked on the session's TSI puts its backup state on the strip.
                TSISystemList.tsiSystemList[0].Backup = true;
                state = Private.Get<ToolStripStatusLabel>(ui.Form, "TSIBackupStatusLabel");
                Assert.NotEqual("", state.Text);
            });
            Sessions.New(ui);
            ui.Run(() => Assert.Equal("", state.Text));
        }

        [Fact]
        public void TheTitleOfASessionFetchedFromATsiShowsItsFileName()
        {
            Sessions.New(ui);
            ui.Run(() =>
            {
                // A fetched session lies in the remote temporary folder, whose path ends in a backslash.
                Session.Filename = Private.Config("RemoteTempFolder") + "REMOTE_E.tc2";
                Session.RemoteSessionTSIName = "LOOP_OK";
                try
                {
                    frmTallySystem.SetModifiedSession(false);
                    Assert.EndsWith(" - LOOP_OK: REMOTE_E.tc2", ui.Form.Text);
                }
                finally { Session.RemoteSessionTSIName = ""; }
            });
        }
    }
}
