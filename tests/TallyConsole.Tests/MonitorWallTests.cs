using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The monitor wall designer.
    /// </summary>
    [Collection("MainForm")]
    public class MonitorWallTests
    {
        private readonly MainForm ui;
        public MonitorWallTests(MainForm ui) { this.ui = ui; }

        private MonitorWallControl ShowWall()
        {
            ui.Form.ShowMonitorWallLayout("WALL_1");
            MonitorWallControl wall = ui.Find<MonitorWallControl>("monitorWallControl");
            Assert.Same(Tables.GetMonitorWall("WALL_1").Layout, wall.LayoutSource);
            return wall;
        }

        private void DropDisplayUnit(MonitorWallControl wall, string umdName, Point at)
        {
            UMDDevice umd = Tables.umdDeviceList.First(u => u.Name == umdName);
            Drag.Drop(wall, at, Drag.Node(ui.Find<MultiselectTreeView>("displaysTree"), "UMD", umd.UniqueID));
        }

        private static string[] Describe(LayoutGrid layout)
        {
            return layout.GridObjects.Cast<DisplayObject>().Select(d => string.Format("{0} {1} at {2},{3} text {4}",
                ((UMDDevice)d.ReferencedObject).Name, d.LayoutObjectType, d.Left, d.Top, d.TextIsBelow ? "below" : "above")).ToArray();
        }

        [Fact]
        public void AWallWithTwoDisplaysSavesAndLoadsTheSame()
        {
            Sessions.Open(ui, Sessions.Example);
            string[] before = null;
            ui.Run(() =>
            {
                MonitorWallControl wall = ShowWall();
                DropDisplayUnit(wall, "MON1", new Point(50, 50));
                DropDisplayUnit(wall, "MON2", new Point(400, 50));
                Assert.Equal(2, wall.LayoutSource.GridObjects.Count);

                // The second becomes a 4x3 display with its tally text above, from its menu.
                LayoutObject mon2 = wall.LayoutSource.GridObjects[1];
                User.Click(wall, new Point(mon2.Left + 5, mon2.Top + 5));
                Assert.Same(mon2, wall.LayoutSource.MainSelectedObject);
                Private.Click(ui.Form, "singleDisplayMenuItem");
                Private.Click(ui.Form, "aboveDisplayMenuItem");
                before = Describe(wall.LayoutSource);
            });
            Assert.Equal(new[] { "MON1 UMD_SINGLE_16x9 at 45,45 text below", "MON2 UMD_SINGLE_4x3 at 390,45 text above" }, before);

            string file = Sessions.Temp("wall.tc2");
            Sessions.Save(ui, file);
            Sessions.Open(ui, file);
            ui.Run(() => Assert.Equal(before, Describe(ShowWall().LayoutSource)));
        }

        [Fact]
        public void MovingADisplaySnapsItToTheGrid()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                MonitorWallControl wall = ShowWall();
                DropDisplayUnit(wall, "MON1", new Point(50, 50));
                LayoutObject display = wall.LayoutSource.GridObjects.Single();
                int left = display.Left, top = display.Top;
                Assert.Equal(0, left % LayoutGrid.GRID_UNIT);
                frmTallySystem.SetModifiedSession(false);

                // Dragged 40 px right and 7 px down: 2.7 and 0.5 grid units, so 3 and 0.
                Point from = new Point(left + 5 + wall.AutoScrollPosition.X, top + 5 + wall.AutoScrollPosition.Y);
                Point to = new Point(from.X + 40, from.Y + 7);
                Private.Call(wall, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                Private.Call(wall, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, from.X + 20, from.Y + 3, 0));
                Private.Call(wall, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                Private.Call(wall, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));

                Assert.Equal(left + 3 * LayoutGrid.GRID_UNIT, display.Left);
                Assert.Equal(top, display.Top);
                Assert.True(TallyConsoleApplication.Session.Modified);
            });
        }
    }
}
