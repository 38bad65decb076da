using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// Tally maps. styles.tc2 has TM1 with the inputs IN_A (style UMD_MAP, whose
    /// tally-map expression is "map($1)") and IN_B (UMD_SRC, "ac(1)$1.Long"), for displays, and
    /// UMD_TM ("tm($1)") as its default display style.
    /// </summary>
    [Collection("MainForm")]
    public class TallyMapTests
    {
        private readonly MainForm ui;
        public TallyMapTests(MainForm ui) { this.ui = ui; }

        private TallyMapControl ShowMap()
        {
            ui.Form.ShowTallyMapLayout("TM1");
            TallyMapControl map = Tables.GetTallyMap("TM1").GetTallyMapControl();
            Assert.NotNull(map);
            return map;
        }

        private static string Names(IList items)
        {
            return string.Join(",", items.Cast<object>().Select(i => i is UMDDevice ? ((UMDDevice)i).Name : ((ITableEntry)i).Name));
        }

        private static string Describe(TallyMapControl map)
        {
            TallyMapGridOverlay grid = map.GetGridOverlay();
            string crosspoints = "";
            for (int y = 0; y < grid.GetRowItems().Count; y++)
                for (int x = 0; x < grid.GetColumnItems().Count; x++)
                    if (grid.CrosspointSelected(y, x))
                        crosspoints += " " + y + "," + x;
            return string.Format("inputs {0} {1}; outputs {2} {3}; crosspoints{4}; {5}",
                map.GetInputAxisOverlay().AxisOrientation, Names(map.GetInputAxisOverlay().GetItems()),
                map.GetOutputAxisOverlay().AxisOrientation, Names(map.GetOutputAxisOverlay().GetItems()),
                crosspoints, string.Join(" ", Tables.umdDeviceList.Select(u => u.Name + "=" + u.RawExpression)));
        }

        [Fact]
        public void ATallyMapWithItemsOnBothAxesSavesAndLoadsTheSame()
        {
            Sessions.Open(ui, Sessions.Data("styles.tc2"));
            string before = null;
            ui.Run(() =>
            {
                TallyMapControl map = ShowMap();
                MultiselectTreeView displays = ui.Find<MultiselectTreeView>("displaysTree");
                Drag.Drop(map, new Point(300, 40), Tables.umdDeviceList.Select(u => Drag.Node(displays, "UMD", u.UniqueID)).ToArray());
                TallyMapGridOverlay grid = map.GetGridOverlay();
                grid.SelectCrossPoint(0, 0);   // IN_A to MON1
                grid.SelectCrossPoint(1, 1);   // IN_B to MON2
                map.FlipAxis();
                before = Describe(map);
            });
            Assert.Equal("inputs HORIZONTAL IN_A,IN_B; outputs VERTICAL MON1,MON2; crosspoints 0,0 1,1; MON1=tm(map()) MON2=tm(ac(1))", before);

            string file = Sessions.Temp("map.tc2");
            Sessions.Save(ui, file);
            Sessions.Open(ui, file);
            ui.Run(() => Assert.Equal(before, Describe(ShowMap())));
        }

        [Fact]
        public void TwoInputsOnOneOutputBothShowAndRemovingBothRestoresItsStyle()
        {
            Sessions.Open(ui, Sessions.Data("styles.tc2"));
            ui.Run(() =>
            {
                TallyMapControl map = ShowMap();
                Drag.Drop(map, new Point(300, 40), Drag.Node(ui.Find<MultiselectTreeView>("displaysTree"), "UMD", Tables.umdDeviceList[0].UniqueID));
                TallyMapGridOverlay grid = map.GetGridOverlay();
                grid.SelectCrossPoint(0, 0);   // IN_A to MON1
                grid.SelectCrossPoint(1, 0);   // IN_B to MON1
                Assert.Equal("inputs VERTICAL IN_A,IN_B; outputs HORIZONTAL MON1; crosspoints 0,0 1,0; MON1=tm(map())tm(ac(1)) MON2=", Describe(map));
                grid.SelectCrossPoint(0, 0);
                grid.SelectCrossPoint(1, 0);
                Assert.Equal("inputs VERTICAL IN_A,IN_B; outputs HORIZONTAL MON1; crosspoints; MON1= MON2=", Describe(map));
                Assert.Null(Tables.umdDeviceList[0].ControlStyleName);
            });
        }

        [Fact]
        public void ACrosspointTheDefaultStyleHasNoInputForLeavesTheOutputAsItWas()
        {
            // editing.tc2 has a third input, IN_C, and UMD_TM2 ("tm($1)/tm($2)").
            Sessions.Open(ui, Sessions.Data("editing.tc2"));
            ui.Run(() =>
            {
                TallyMapControl map = ShowMap();
                UMDDevice mon1 = Tables.umdDeviceList[0];
                Drag.Drop(map, new Point(300, 40), Drag.Node(ui.Find<MultiselectTreeView>("displaysTree"), "UMD", mon1.UniqueID));
                TallyMapGridOverlay grid = map.GetGridOverlay();
                for (int input = 0; input < 3; input++)
                    grid.SelectCrossPoint(input, 0);
                Tables.GetTallyMap("TM1").DefaultUMDTallyMapStyle = Tables.GetUMDControlExpressionFromFilteredTable("UMD_TM2");
                grid.SelectCrossPoint(2, 0);
                string before = mon1.ControlStyleName + " " + mon1.ControlDescription + " " + mon1.RawExpression;

                // The refusal's message box is closed as it shows.
                ui.Form.BeginInvoke((MethodInvoker)delegate
                {
                    foreach (Form f in new ArrayList(Application.OpenForms))
                        if (f != ui.Form) f.Close();
                });
                grid.SelectCrossPoint(2, 0);
                Assert.False(grid.CrosspointSelected(2, 0));
                Assert.Equal("UMD_TM Tally map tm(map())tm(ac(1))", before);
                Assert.Equal(before, mon1.ControlStyleName + " " + mon1.ControlDescription + " " + mon1.RawExpression);
            });
        }

        [Fact]
        public void AnInputsRawExpressionFollowsItsStyleAndTheObjectsDroppedOnIt()
        {
            Sessions.Open(ui, Sessions.Data("styles.tc2"));
            ui.Run(() =>
            {
                ui.Form.NavigateToTable(TableType.TALLY_MAP_INPUTS, "TM1", true);
                DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.TALLY_MAP_INPUTS);
                TallyMapInput input = Tables.GetTallyMap("TM1").GetTallyMapInputs().First(i => i.Name == "IN_A");
                int row = ((IList)grid.DataSource).IndexOf(input);
                // The tally-map expression of UMD_MAP, not its display expression.
                Assert.Equal("map()", input.RawExpression);

                Drag.DropOnCell(grid, grid.Columns["tallyMapInputObjectsColumn"].Index, row,
                    Drag.Node(ui.Find<MultiselectTreeView>("sourceSignalTree"), "Source", "CAM1"));
                Assert.Equal("map(*_DA::CAM1)", input.RawExpression);

                // UMD_SRC has no tally-map expression: its display expression is used, with the
                // object dropped before.
                int style = grid.Columns["tallyMapControlStyleColumn"].Index;
                grid.CurrentCell = grid[style, row];
                grid[style, row].Value = "UMD_SRC";
                Assert.Equal("ac(1)Camera 1", input.RawExpression);
            });
        }
    }
}
