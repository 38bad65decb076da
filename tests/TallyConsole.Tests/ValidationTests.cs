using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The checks of the table rows, the cell logic of the port rows and the display
    /// tree.
    /// </summary>
    [Collection("MainForm")]
    public class ValidationTests
    {
        private readonly MainForm ui;
        public ValidationTests(MainForm ui) { this.ui = ui; }

        /// <summary>The columns of the row's cells that show an error, with their texts.</summary>
        private static string[] Errors(DataGridView grid, int row)
        {
            return grid.Rows[row].Cells.Cast<DataGridViewCell>().Where(c => !string.IsNullOrEmpty(c.ErrorText))
                .Select(c => c.OwningColumn.Name + ": " + c.ErrorText).ToArray();
        }

        [Fact]
        public void ADuplicateSourceAndADestinationWithoutOutputEachShowOneErrorAtTheirCell()
        {
            Sessions.Open(ui, Sessions.Data("duplicate.tc2"));
            ui.Run(() =>
            {
                // Opening a table checks its rows.
                ui.Form.NavigateToTable(TableType.SOURCES, null, true);
                DynamicTableGridView sources = frmTallySystem.GetGridView(GridType.SOURCE);
                Assert.Equal(new[] { "SourceNameColumn: Duplicate source name was found for row index 1 and 0" }, Errors(sources, 1));
                Assert.Equal(new[] { "SourceNameColumn: Duplicate source name was found for row index 1 and 0" }, Errors(sources, 0));

                // A destination the user gives a device but no output yet.
                ui.Form.NavigateToTable(TableType.DESTINATIONS, null, true);
                DynamicTableGridView dests = frmTallySystem.GetGridView(GridType.DESTINATION);
                var before = Tables.destList.ToList();
                dests.CurrentCell = dests[dests.PrimaryColumnIndex, 0];
                Private.Click(ui.Form, "rowsToolStripMenuItem");
                int row = Tables.destList.IndexOf(Tables.destList.Single(d => !before.Contains(d)));
                int device = dests.Columns["DestDeviceOutputColumn"].Index;
                dests.CurrentCell = dests[device, row];
                dests[device, row].Value = "SW1";
                Assert.Equal(new[] { "DestDeviceOutputIOColumn: No device IO specified for destination output" }, Errors(dests, row));
                Assert.Empty(Errors(dests, Tables.destList.IndexOf(before[0])));
            });
        }

        [Fact]
        public void ANumberAsTheOutputOfASwitcherWithNamedOutputsIsAnInvalidOutput()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                // PGM_OUT's device is SW1, whose outputs are PGM, PST, AUX1-4.
                ui.Form.NavigateToTable(TableType.DESTINATIONS, null, true);
                DynamicTableGridView dests = frmTallySystem.GetGridView(GridType.DESTINATION);
                int io = dests.Columns["DestDeviceOutputIOColumn"].Index;
                dests.CurrentCell = dests[io, 0];
                dests[io, 0].Value = "2";
                // Opening the table again checks its rows again.
                ui.Form.NavigateToTable(TableType.DESTINATIONS, null, true);
                Assert.Equal("2", Tables.destList[0].AvailableDeviceIO);
                Assert.Equal(new[] { "DestDeviceOutputIOColumn: Invalid output IO entered for this device.  Format not recognized" }, Errors(dests, 0));
            });
        }

        private static bool Editable(DataGridView grid, string column, int row)
        {
            return !grid[grid.Columns[column].Index, row].ReadOnly;
        }

        [Fact]
        public void ANewPortKeepsItsTypeOpenUntilChosenAndTheTypeOpensItsColumns()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                ui.Form.NavigateToTable(TableType.PARALLEL_INTERFACE_PORTS, null, true);
                DynamicTableGridView ports = frmTallySystem.GetGridView(GridType.PORT_DEVICE);
                var before = PortDeviceList.gpiPortDeviceList.ToList();
                ports.CurrentCell = ports[ports.PrimaryColumnIndex, 0];
                Private.Click(ui.Form, "rowsToolStripMenuItem");
                PortDevice port = PortDeviceList.gpiPortDeviceList.Single(p => !before.Contains(p));
                int row = PortDeviceList.gpiPortDeviceList.IndexOf(port);
                // The user names the new port first: its type stays open until a kind is chosen.
                ports.CurrentCell = ports[ports.PrimaryColumnIndex, row];
                ports[ports.PrimaryColumnIndex, row].Value = "RCP_PORT2";
                Assert.True(Editable(ports, "PortTypeColumn", row));

                int type = ports.Columns["PortTypeColumn"].Index;
                ports.CurrentCell = ports[type, row];
                ports[type, row].Value = "RCP";
                Assert.Equal(PortDeviceType.RCP, port.Type);
                Assert.True(Editable(ports, "ParallelPortColumn", row));
                Assert.True(Editable(ports, "ParallelAddressColumn", row));
                Assert.False(Editable(ports, "RouterLevelColumn", row));
                Assert.False(Editable(ports, "UMDGroupNameColumn", row));

                // A router port opens its levels, a display port its group.
                ui.Form.NavigateToTable(TableType.RTR_PORTS, null, true);
                Assert.True(Editable(ports, "RouterLevelColumn", 0));
                Assert.False(Editable(ports, "ParallelPortColumn", 0));
                ui.Form.NavigateToTable(TableType.UMD_PORTS, null, true);
                Assert.True(Editable(ports, "UMDGroupNameColumn", 0));
                Assert.False(Editable(ports, "RouterLevelColumn", 0));
            });
        }

        [Fact]
        public void TheDisplayTreeListsTheDisplayUnitsOfTheTable()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                TreeNode umds = ui.Find<MultiselectTreeView>("displaysTree").Nodes["UMDNode"];
                Func<string[]> listed = () => umds.Nodes.Cast<TreeNode>().Select(n => n.Text + "=" + NodeName.Read(n.Name).destNodeName).ToArray();
                Assert.Equal(new[] { "MON1=UMD_PORT1/1/1", "MON2=UMD_PORT1/2/1" }, listed());
                TreeNode mon1 = umds.Nodes[0];

                // A renamed and a moved unit: the tree follows the table, and keeps the node of a
                // unit that stays.
                UMDDevice second = Tables.umdDeviceList[1];
                second.Name = "MON_B";
                Tables.umdDeviceList.RemoveAt(1);
                Tables.umdDeviceList.Insert(0, second);
                ui.Form.UpdateTreeListUMDNames();
                Assert.Equal(new[] { "MON_B=UMD_PORT1/2/1", "MON1=UMD_PORT1/1/1" }, listed());
                Assert.Same(mon1, umds.Nodes[1]);
            });
        }
    }
}
