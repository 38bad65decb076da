using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// Issue 5: the table grids (dynamic columns, row deletion, column pages) and the trees'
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
