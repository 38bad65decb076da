using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The tables and their key and name tables, natural sort and the
    /// port fields the TSI frames carry.
    /// </summary>
    [Collection("MainForm")]
    public class ModelTests
    {
        private readonly MainForm ui;
        public ModelTests(MainForm ui) { this.ui = ui; }

        private static object NameEntry(Hashtable names, string name)
        {
            Tables.NameKey key = names[name] as Tables.NameKey;
            return key == null ? null : key.Entry;
        }

        [Fact]
        public void AddRenameAndRemoveKeepTheKeyAndNameTablesRight()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                Hashtable keys = ui.Form.uniqueIDPKTables.destinations, names = ui.Form.namePKTables.destinations;
                ui.Form.NavigateToTable(TableType.DESTINATIONS, null, true);
                DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.DESTINATION);

                // Insert - Row on the first row: the new row gets the table's default name and is
                // filed under its key and name.
                var before = Tables.destList.ToList();
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, 0];
                Private.Click(ui.Form, "rowsToolStripMenuItem");
                Destination added = Tables.destList.Single(d => !before.Contains(d));
                Assert.Equal("DEST_1", added.Name);
                Assert.Same(added, keys[added.PrimaryKey]);
                Assert.Same(added, NameEntry(names, "DEST_1"));

                // The user renames it: the key stays, the name moves.
                int row = Tables.destList.IndexOf(added);
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, row];
                grid[grid.PrimaryColumnIndex, row].Value = "MON_OUT";
                Assert.Equal("MON_OUT", added.Name);
                Assert.False(names.ContainsKey("DEST_1"));
                Assert.Same(added, NameEntry(names, "MON_OUT"));
                Assert.Same(added, keys[added.PrimaryKey]);

                // Removed, it leaves both tables; the other rows stay filed.
                grid.CurrentCell = null;
                Assert.True(Tables.Remove(Tables.destList, added));
                Assert.Equal(before, Tables.destList.ToList());
                Assert.Equal(before.Count, keys.Count);
                Assert.Equal(before.Count, names.Count);
                foreach (Destination d in before)
                {
                    Assert.Same(d, keys[d.PrimaryKey]);
                    Assert.Same(d, NameEntry(names, d.Name));
                }
            });
        }

        [Fact]
        public void RowsOfOneMergedFileMayShareAName()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                Hashtable names = ui.Form.namePKTables.destinations;
                try
                {
                    // Rows of one file may share a name: both are kept. The merge modes between
                    // files are tested through File - Merge (SessionFileTests).
                    Destination first = new Destination { Name = "D" }, twin = new Destination { Name = "D" };
                    Assert.Equal(TableOperationResult.ADDED, Tables.Merge("file1", Tables.destList, first));
                    Assert.Equal(TableOperationResult.ADDED, Tables.Merge("file1", Tables.destList, twin));
                    Assert.Equal(2, Tables.destList.Count(d => d.Name == "D"));
                    // Removing one leaves the name to the other.
                    Assert.True(Tables.Remove(Tables.destList, twin));
                    Assert.Same(first, NameEntry(names, "D"));
                }
                finally
                {
                    Tables.ResetAccessedNameHashTables();
                }
            });
        }

        [Fact]
        public void SortingANameColumnIsNaturalAndKeepsTheSavedOrder()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                ui.Form.NavigateToTable(TableType.SOURCES, null, true);
                foreach (string n in new[] { "CAM10", "CAM3" })
                    Tables.Add(Tables.sourceList, new Source { Name = n });
                DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.SOURCE);
                object method = Private.Config("TableSortMethod");
                try
                {
                    foreach (TableSortMethods m in Enum.GetValues(typeof(TableSortMethods)))
                    {
                        Private.Config("TableSortMethod", m);
                        grid.Sort(grid.Columns[grid.PrimaryColumnIndex], ListSortDirection.Ascending);
                        Assert.Equal(new[] { "CAM1", "CAM2", "CAM3", "CAM10" }, Tables.sourceList.Select(s => s.Name));
                    }
                    grid.Sort(grid.Columns[grid.PrimaryColumnIndex], ListSortDirection.Descending);
                    Assert.Equal(new[] { "CAM10", "CAM3", "CAM2", "CAM1" }, Tables.sourceList.Select(s => s.Name));
                    // The tree follows the grid; the file keeps the order the rows were made in.
                    TreeNode sources = ui.Find<MultiselectTreeView>("sourceSignalTree").Nodes["SourcesNode"];
                    Assert.Equal(new[] { "CAM10", "CAM3", "CAM2", "CAM1" }, sources.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal(new[] { "CAM1", "CAM2", "CAM10", "CAM3" }, Tables.sourceList.GetUnsortedList().Select(s => s.Name));
                }
                finally
                {
                    Private.Config("TableSortMethod", method);
                    // The sort stays with the table across sessions: leave none to the next test.
                    ((IBindingList)Tables.sourceList).RemoveSort();
                }
            });
        }

        private static string Frame(string method, params object[] args)
        {
            object protocol = Activator.CreateInstance(typeof(frmTallySystem).Assembly.GetType("TallyConsoleApplication.Communication.TSIProtocol"), true);
            return Encoding.Default.GetString((byte[])Private.Call(protocol, method, args));
        }

        [Fact]
        public void PortAddressesAndSerialSettingsGoIntoTheTSIFramesAsTheyNeedThem()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                // A network router on its template's default port 5000: the frame carries the
                // address in hex, and no port of its own.
                PortDevice router = PortDeviceList.GetPortDevice("RTR_PORT1", PortDeviceType.ROUTER);
                Assert.Equal("Encore Router (network)", router.Protocol);
                Assert.Equal("DR017F0000010000000002800800RTR_PORT1\0::\0\x03", Frame("UpdateResourceDevice", router));
                router.OverridePrimaryIPPort = true;
                router.PrimaryOverridePort = "5001";
                Assert.Equal("127.0.0.1:5001", router.IPAddress1);
                Assert.Equal("DR017F0000010000000002800800RTR_PORT1\0:5001:\0\x03", Frame("UpdateResourceDevice", router));

                // A serial switcher on COM1 sends the serial settings of its template.
                PortDevice switcher = PortDeviceList.GetPortDevice("SW_PORT1", PortDeviceType.SWITCHER);
                Assert.Equal("DR01000000000000000003800800SW_PORT1\038400/8/None/1\0\x03", Frame("UpdateResourceDevice", switcher));

                // A display on a network UMD port is named on the TSI after the port's address,
                // with the port in hex only when it is not the default.
                UMDDevice umd = Tables.umdDeviceList.First(u => u.Name == "MON1");
                Assert.Equal("7F000001MON1", umd.StatusDeviceNameOnTSI);
                umd.Port.OverridePrimaryIPPort = true;
                umd.Port.PrimaryOverridePort = "4002";
                Assert.Equal("7F000001:0FA2MON1", umd.StatusDeviceNameOnTSI);
            });
        }
    }
}
