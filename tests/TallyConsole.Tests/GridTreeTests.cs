using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The table grids (dynamic columns, row deletion, column pages) and the trees'
    /// multi-selection, on the real window.
    /// </summary>
    [Collection("MainForm")]
    public class GridTreeTests
    {
        private readonly MainForm ui;
        public GridTreeTests(MainForm ui) { this.ui = ui; }

        private DynamicTableGridView ShowSources()
        {
            ui.Form.NavigateToTable(TableType.SOURCES, null, true);
            DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.SOURCE);
            grid.UpdateCellValuesForDynamicColumns();
            return grid;
        }

        private static int Row(string source)
        {
            return Tables.sourceList.IndexOf(Tables.sourceList.First(s => s.Name == source));
        }

        [Fact]
        public void ASourceGridAddsADynamicColumnAndFillsItsCells()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                DynamicTableGridView grid = ShowSources();
                Assert.IsAssignableFrom<ISortableBindingList>(grid.DataSource);
                // The switcher's inputs of the sources are shown in a column of their own.
                DynamicColumnInfo sw1 = grid.dynamicColumnList.Single();
                Assert.Equal("SW1", sw1.Target);
                Assert.Equal("IN1", grid[sw1.ColumnIndex, Row("CAM1")].Value);
                Assert.Equal("IN2", grid[sw1.ColumnIndex, Row("CAM2")].Value);

                // Insert - Column on it adds a second column for the same switcher.
                grid.CurrentCell = grid[sw1.ColumnIndex, Row("CAM1")];
                Private.Click(ui.Form, "columnsToolStripMenuItem");
                Assert.Equal(2, grid.dynamicColumnList.Count);
                DynamicColumnInfo added = grid.dynamicColumnList.Single(i => i != sw1);
                Assert.Equal("SW1", added.Target);

                // A value typed in it stays with its row through a sort.
                grid.CurrentCell = grid[added.ColumnIndex, Row("CAM1")];
                grid[added.ColumnIndex, Row("CAM1")].Value = "IN5";
                try
                {
                    grid.Sort(grid.Columns[grid.PrimaryColumnIndex], ListSortDirection.Descending);
                    grid.UpdateCellValuesForDynamicColumns();
                    Assert.Equal("IN5", grid[added.ColumnIndex, Row("CAM1")].Value);
                    Assert.Null(grid[added.ColumnIndex, Row("CAM2")].Value);
                    Assert.Equal("IN2", grid[sw1.ColumnIndex, Row("CAM2")].Value);
                }
                finally { ((IBindingList)Tables.sourceList).RemoveSort(); }
            });
        }

        [Fact]
        public void DeletingARowInItsGridTakesItOutOfTheKeyTablesAndTheTree()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                DynamicTableGridView grid = ShowSources();
                Source cam2 = Tables.sourceList.First(s => s.Name == "CAM2");
                string key = cam2.PrimaryKey;
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, Row("CAM2")];
                User.Key(grid, Keys.Delete);

                Assert.DoesNotContain(cam2, Tables.sourceList);
                Assert.False(ui.Form.uniqueIDPKTables.sources.ContainsKey(key));
                Assert.False(ui.Form.namePKTables.sources.ContainsKey("CAM2"));
                Assert.Null(grid.GetValue(key, grid.dynamicColumnList[0].Name));
                Source cam1 = Tables.sourceList.Single();
                Assert.Same(cam1, ui.Form.uniqueIDPKTables.sources[cam1.PrimaryKey]);
                TreeNode sources = ui.Find<MultiselectTreeView>("sourceSignalTree").Nodes["SourcesNode"];
                Assert.Equal(new[] { "CAM1" }, sources.Nodes.Cast<TreeNode>().Select(n => n.Text));
            });
        }

        [Fact]
        public void ASelectedRowDeletedWithTheDeleteKeyTakesItsNodeOutOfTheTree()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                // The row header clicked selects the row; Mono's own Delete would skip the delete path.
                DynamicTableGridView grid = ShowSources();
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, Row("CAM2")];
                grid.Rows[Row("CAM2")].Selected = true;
                User.Key(grid, Keys.Delete);

                Assert.Equal(new[] { "CAM1" }, Tables.sourceList.Select(s => s.Name));
                TreeNode sources = ui.Find<MultiselectTreeView>("sourceSignalTree").Nodes["SourcesNode"];
                Assert.Equal(new[] { "CAM1" }, sources.Nodes.Cast<TreeNode>().Select(n => n.Text));
            });
        }

        /// <summary>Types each value into the current cell and goes on with Tab, as the user does.</summary>
        private static void Type(DynamicTableGridView grid, params string[] values)
        {
            foreach (string value in values)
            {
                grid.BeginEdit(true);
                grid.EditingControl.Text = value;
                User.Key(grid, Keys.Tab);
            }
        }

        [Fact]
        public void TheFirstRowTypedIntoAnEmptyOutputTableKeepsEachValueInItsCell()
        {
            Sessions.Open(ui, Sessions.Data("editing.tc2"));
            DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            // A 4211 unit's outputs: the send virtual column comes before the name.
            ui.Run(() =>
            {
                ui.Form.NavigateToTable(TableType.GPI_OUTPUTS, "GPI_4211", true);
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
                Type(grid, "GOUT1", "1", "1");
            });
            // A control panel's LEDs: a new LED belongs to its panel, which its address is checked against.
            ui.Run(() =>
            {
                GPIOutput output = Tables.GetGPIOutputUnit("GPI_4211").GPIOutput[0];
                Assert.Equal(new[] { "GOUT1", "1", "1" }, new[] { output.Name, output.Address, output.Size });
                grid.CurrentCell = null;
                ui.Form.NavigateToTable(TableType.LED_OUTPUTS, "RCP1", true);
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
                Type(grid, "RLED1", "3", "1");
            });
            ui.Run(() =>
            {
                CPanel panel = Tables.GetControlPanel("RCP1");
                CPanelLED led = panel.PanelLEDs[0];
                Assert.Same(panel, led.ControlPanel);
                Assert.Equal(new[] { "RLED1", "3", "1" }, new[] { led.Name, led.Address, led.Size });
            });
        }

        [Fact]
        public void InsertRowOnTheNewRowOfAnEmptyTableAddsOneRow()
        {
            Sessions.New(ui);
            ui.Run(() =>
            {
                DynamicTableGridView grid = ShowSources();
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
                Private.Click(ui.Form, "rowsToolStripMenuItem");
                Assert.Equal(new[] { "SOURCE_1" }, Tables.sourceList.Select(s => s.Name));
            });
        }

        [Fact]
        public void AnUntouchedNewRowLeftByFileSaveIsNotSaved()
        {
            Sessions.Open(ui, Sessions.Example);
            string file = Sessions.Temp("untouched.tc2");
            ui.Run(() =>
            {
                // The cursor put in the empty new row adds its item at once.
                DynamicTableGridView grid = ShowSources();
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
                Assert.Equal(3, Tables.sourceList.Count);
            });
            // File - Save sets the current cell of every grid to null, then writes.
            Sessions.Save(ui, file);
            Sessions.Open(ui, file);
            ui.Run(() => Assert.Equal(new[] { "CAM1", "CAM2" }, Tables.sourceList.Select(s => s.Name)));
        }

        [Fact]
        public void AnUntouchedNewRowGoesWhenAnotherRowIsDeletedOrAnEmptyEditOnItEnds()
        {
            Sessions.Open(ui, Sessions.Example);
            DynamicTableGridView grid = null;
            ui.Run(() =>
            {
                // Enter commits the name and enters the next new row; the row's header is then clicked.
                grid = ShowSources();
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "CAM3";
                User.Key(grid, Keys.Enter);
                ClickCell(grid, -1, Row("CAM3"));
                User.Key(grid, Keys.Delete);
            });
            ui.Run(() =>
            {
                Assert.Equal(new[] { "CAM1", "CAM2" }, Tables.sourceList.Select(s => s.Name));
                // Empty edits on the new row ended by Enter, then by Tab, then a click on CAM1, each
                // after the grid's posted work has run.
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
            });
            foreach (Keys key in new[] { Keys.Enter, Keys.Tab })
                ui.Run(() => { grid.BeginEdit(true); User.Key(grid, key); });
            ui.Run(() => ClickCell(grid, grid.PrimaryColumnIndex, Row("CAM1")));
            ui.Run(() =>
            {
                Assert.Equal(new[] { "CAM1", "CAM2" }, Tables.sourceList.Select(s => s.Name));
                TreeNode sources = ui.Find<MultiselectTreeView>("sourceSignalTree").Nodes["SourcesNode"];
                Assert.Equal(new[] { "CAM1", "CAM2" }, sources.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // The new row's cell clicked again starts an edit, which Insert > Row ends empty.
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
                grid.BeginEdit(true);
                Private.Click(ui.Form, "rowsToolStripMenuItem");
            });
            ui.Run(() => Assert.DoesNotContain(Tables.sourceList, s => s.Name == ""));
        }

        [Fact]
        public void EditingTheLevelOfARouterPortReadFromAFileWithoutItsNameStarts()
        {
            string noName = Sessions.Temp("noname.tc2");
            System.IO.File.WriteAllText(noName, System.IO.File.ReadAllText(Sessions.Example).Replace("<name>RTR_PORT1</name>", ""));
            Sessions.Open(ui, noName);
            ui.Run(() =>
            {
                ui.Form.NavigateToTable(TableType.RTR_PORTS, null, true);
                DataGridView grid = Private.Get<DataGridView>(ui.Form, "portDeviceGridView");
                grid.CurrentCell = grid[Private.Get<DataGridViewColumn>(ui.Form, "RouterLevelColumn").Index, 0];
                Assert.True(grid.BeginEdit(true));
                grid.CancelEdit();
            });
        }

        [Fact]
        public void ASourceNameTypedTwiceInTheGridGetsOneNodeAndTheRowsAfterItTheirs()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                DynamicTableGridView grid = ShowSources();
                // Each typed into the new row and committed with Enter, which enters the next new row.
                foreach (string name in new[] { "CAM3", "CAM1" })
                {
                    grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = name;
                    User.Key(grid, Keys.Enter);
                }
                Assert.Equal(2, Tables.sourceList.Count(s => s.Name == "CAM1"));
                // One node per name, in the order of the rows.
                TreeNode sources = ui.Find<MultiselectTreeView>("sourceSignalTree").Nodes["SourcesNode"];
                Assert.Equal(Tables.sourceList.Select(s => s.Name).Distinct(), sources.Nodes.Cast<TreeNode>().Select(n => n.Text));
            });
        }

        [Fact]
        public void MoreColumnsShowsEachPageOfColumnsInTurn()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                DynamicTableGridView grid = ShowSources();
                DataGridViewColumn id = grid.Columns["SourceUniqueIDColumn"], name = grid.Columns["SourceNameColumn"],
                    shortName = grid.Columns["SourceShortNameColumn"], styleA = grid.Columns["SourceStyleAColumn"];
                DataGridViewColumn dynamic = grid.dynamicColumnList[0].Column;
                Assert.Equal(0, grid.CurrentPageIndex);
                Assert.Equal(2, grid.PageCount);
                Button more = ui.Find<Button>("moreColumnsButton");
                foreach (int page in new[] { 0, 1, 0 })
                {
                    Assert.Equal(page, grid.CurrentPageIndex);
                    Assert.False(id.Visible);
                    Assert.True(name.Visible);
                    Assert.Equal(page == 0, shortName.Visible);
                    Assert.Equal(page == 1, styleA.Visible);
                    Assert.True(dynamic.Visible);
                    Private.Call(more, "OnClick", EventArgs.Empty);
                }
            });
        }

        private static void ClickCell(DataGridView grid, int column, int row)
        {
            Rectangle r = grid.GetCellDisplayRectangle(column, row, false);
            User.Click(grid, new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
        }

        /// <summary>
        /// The page button clicked twice (each page painted as it is shown), then Insert > Column
        /// on a cell of the dynamic column. The cells are clicked: setting the current cell in
        /// code scrolls the same way.
        /// </summary>
        private void PageTwiceThenInsertColumn(DynamicTableGridView grid)
        {
            Button more = ui.Find<Button>("moreColumnsButton");
            for (int page = 0; page < 2; page++)
            {
                Private.Call(more, "OnClick", EventArgs.Empty);
                grid.Refresh();
            }
            ClickCell(grid, grid.dynamicColumnList.Single().ColumnIndex, 0);
            Private.Click(ui.Form, "columnsToolStripMenuItem");
        }

        [Fact]
        public void RemoveColumnAfterThePageButtonLeavesTheFirstColumnsInView()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                // A window narrower than the columns of page 2.
                DynamicTableGridView grid = ShowSources();
                Size size = ui.Form.Size;
                ui.Form.Size = new Size(900, 700);
                try
                {
                    PageTwiceThenInsertColumn(grid);
                    ClickCell(grid, grid.dynamicColumnList[1].ColumnIndex, 0);
                    Private.Click(ui.Form, "removeColumnToolStripMenuItem");

                    Assert.Single(grid.dynamicColumnList);
                    Assert.Equal(grid.Columns[grid.PrimaryColumnIndex].Width, grid.GetColumnDisplayRectangle(grid.PrimaryColumnIndex, true).Width);
                }
                finally { ui.Form.Size = size; }
            });
        }

        [Fact]
        public void AValueEnteredInANewColumnAfterThePageButtonLeavesNameInView()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                // Every column fits in the window, on either page.
                DynamicTableGridView grid = ShowSources();
                PageTwiceThenInsertColumn(grid);
                grid.Refresh();
                ClickCell(grid, grid.dynamicColumnList[1].ColumnIndex, 1);
                grid.BeginEdit(true);
                grid.EditingControl.Text = "IN6";
                User.Key(grid, Keys.Enter);
                Assert.Equal(0, grid.HorizontalScrollingOffset);
            });
        }

        [Fact]
        public void ANamedInputsNodeFollowsItsLongNameAndInputType()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                MultiselectTreeView tree = ui.Find<MultiselectTreeView>("sourceSignalTree");
                TreeNode device = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "SW1 - Input Names");
                ui.Form.NavigateToTable(TableType.RESOURCE_INPUT_ITEMS, device.Name, true);
                DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.RESOURCE_IO_ITEMS);
                int row = grid.NewRowIndex;
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, row];
                Type(grid, "IN6");
                TreeNode named = device.Nodes["Named Inputs Node"];
                TreeNode in6 = named.Nodes.Cast<TreeNode>().Single(n => n.Text == "IN6");

                grid.CurrentCell = grid[grid.Columns["ResourceIOLongNameColumn"].Index, row];
                Type(grid, "Graphics");
                Assert.Equal("Graphics", in6.Text);
                // A second row under the name (a duplicate) leaves the node as it is.
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, grid.NewRowIndex];
                Type(grid, "IN6", "DUP");
                Assert.Equal("Graphics", in6.Text);
                grid[grid.Columns["ResourceIOReentryColumn"].Index, row].Value = "Re-entry";
                Assert.Equal(2, in6.ImageIndex);
            });
        }

        [Fact]
        public void TheTreeGivesTheNodesSelectedWithCtrlClickInClickOrder()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                ShowSources();
                MultiselectTreeView tree = ui.Find<MultiselectTreeView>("sourceSignalTree");
                TreeNode sources = tree.Nodes["SourcesNode"];
                sources.Expand();
                TreeNode cam1 = sources.Nodes[0], cam2 = sources.Nodes[1];
                Assert.Equal(new[] { "CAM1", "CAM2" }, new[] { cam1.Text, cam2.Text });

                tree.UnselectAll();
                User.HoldingCtrl(() => User.Click(cam2));
                User.HoldingCtrl(() => User.Click(cam1));
                Assert.Equal(new[] { cam2, cam1 }, tree.GetSelectedNodes());
                // A second Ctrl-click takes a node out again.
                User.HoldingCtrl(() => User.Click(cam2));
                Assert.Equal(new[] { cam1 }, tree.GetSelectedNodes());
            });
        }
    }
}
