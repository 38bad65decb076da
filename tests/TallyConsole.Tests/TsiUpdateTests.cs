using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The configuration sent to a TSI unit, and what the unit sends back.
    /// </summary>
    [Collection("MainForm")]
    public class TsiUpdateTests
    {
        private readonly MainForm ui;
        public TsiUpdateTests(MainForm ui) { this.ui = ui; }

        /// <summary>The frames the stand-in logged as received on the config link, unescaped.</summary>
        private static string[] ConfigFrames(StandIn tsi)
        {
            return tsi.Text.Split('\n').Where(l => l.Contains(" 10014 < ")).Select(l => l.Substring(l.IndexOf(" 10014 < ") + 9).TrimEnd('\r')).ToArray();
        }

        /// <summary>The letters a frame starts with: its kind.</summary>
        private static string Kind(string frame)
        {
            return new string(frame.TakeWhile(char.IsUpper).ToArray());
        }

        [Fact]
        public void AFullUpdateSendsTheSessionAndTheUnitsLinksCarryEditsAndLiveText()
        {
            using (StandIn tsi = new StandIn())
            {
                Sessions.Open(ui, Sessions.Example);
                UMDDevice mon1 = null;
                ui.Run(() =>
                {
                    mon1 = Tables.GetUMDDevice("MON1");
                    TSISystemList.GetTSISystem("TSI_1").IPAddress = StandIn.Address;
                    // TSI - Send: with nothing connected it connects TSI_1 and sends after registration.
                    Private.Click(ui.Form, "sendTSIMenuItem");
                });
                try
                {
                    Assert.True(tsi.WaitFor("frames written", 30), "the configuration was not written on the TSI");
                    string[] frames = ConfigFrames(tsi);
                    int start = Array.IndexOf(frames, "ZCFG:START"), end = Array.IndexOf(frames, "ZCFG:END");
                    Assert.True(start >= 0 && end > start, "no ZCFG:START ... ZCFG:END");
                    string[] update = frames.Skip(start + 1).Take(end - start - 1).ToArray();
                    // Unit types, ports (each with its properties), inputs and outputs, the UMDs
                    // (each with its control and attributes), their texts, the tally area.
                    Assert.Equal("DT DG DR PRR DR PRR PRI PRI PRO PRO SD SC SA SD SC SA VS VS TA TA TA",
                        string.Join(" ", update.Select(Kind)));
                    Assert.Single(update, f => f.StartsWith("SD") && f.EndsWith("MON1\\0"));
                    Assert.Single(update, f => f.StartsWith("SD") && f.EndsWith("MON2\\0"));

                    // A UMD text the unit reports on the console link lands on its row.
                    tsi.Command("sr MON1 \"ON AIR\"");
                    Assert.True(Poll.Until(() => mon1.LiveDisplayContent != null && mon1.LiveDisplayContent.DisplayText == "ON AIR"),
                        "the UMD row did not get the live text");

                    // Incremental update: an edit of a UMD row goes to the unit at once.
                    Assert.True((bool)Private.Config("IncrementalTSIUpdate"));
                    ui.Run(() =>
                    {
                        ui.Form.NavigateToTable(TableType.DISPLAYS, null, true);
                        DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.UMD_DEVICE);
                        int row = Tables.umdDeviceList.IndexOf(mon1);
                        grid.CurrentCell = grid[grid.Columns["UMDSerialIDColumn"].Index, row];
                        grid.CurrentCell.Value = "3";
                    });
                    Assert.True(Poll.Until(() => ConfigFrames(tsi).Skip(Array.IndexOf(ConfigFrames(tsi), "ZCFG:END")).Any(f => f.StartsWith("SD0031") && f.EndsWith("MON1\\0"))),
                        "the edited UMD was not sent");

                    // A display deleted (its header clicked, the cursor on the new row) is taken off the unit at once: width 00.
                    ui.Run(() =>
                    {
                        DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.UMD_DEVICE);
                        grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
                        Rectangle header = grid.GetCellDisplayRectangle(-1, Tables.umdDeviceList.IndexOf(Tables.GetUMDDevice("MON2")), false);
                        User.Click(grid, new Point(header.X + header.Width / 2, header.Y + header.Height / 2));
                        User.Key(grid, Keys.Delete);
                    });
                    Assert.True(Poll.Until(() => ConfigFrames(tsi).Any(f => f.StartsWith("SD") && Regex.IsMatch(f, @"\\0.0000") && f.EndsWith("MON2\\0"))),
                        "the deleted UMD was not taken off the unit");
                }
                finally
                {
                    ui.Run(() => Private.Click(ui.Form, "connectTSIMenuItem"));
                }
                // Once disconnected, no live text is shown.
                Assert.True(Poll.Until(() => mon1.LiveDisplayContent == null), "the live text stayed after the disconnect");
            }
        }
    }
}
