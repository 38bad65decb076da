using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The trees open the tables of their nodes, the Edit and Insert menus, the
    /// function keys, the search box, drops from the I/O-and-Signals tree onto the grids, and
    /// Validate Configuration.
    /// </summary>
    [Collection("MainForm")]
    public class EditingTests
    {
        private readonly MainForm ui;
        public EditingTests(MainForm ui) { this.ui = ui; }

        private DynamicTableGridView ShowSources()
        {
            ui.Form.NavigateToTable(TableType.SOURCES, null, true);
            return frmTallySystem.GetGridView(GridType.SOURCE);
        }

        private string[] SourceNames()
        {
            return Tables.sourceList.Select(s => s.Name).ToArray();
        }

        [Fact]
        public void EachKindOfTreeNodeOpensItsTableWhenClicked()
        {
            // The tree, the node's name, and the title of the table a click on it shows.
            string[][] nodes =
            {
                new[] { "hardwareTree", "TSISystemsNode", "Tally System Interface Units" },
                new[] { "hardwareTree", "PortsNode", "Comm Port Configuration Overview" },
                new[] { "hardwareTree", "swrPorts", "Comm Port Setup - Production & M/C Switchers" },
                new[] { "hardwareTree", "rtrPorts", "Comm Port Setup - Routers" },
                new[] { "hardwareTree", "umdPorts", "Comm Port Setup - Displays" },
                new[] { "hardwareTree", "gpiPorts", "Comm Port Setup - Parallel Interface Ports" },
                new[] { "hardwareTree", "Hardware|PortsSWR|SW_PORT1", "Comm Port Setup - Production & M/C Switchers" },
                new[] { "displaysTree", "UMDNode", "Display Devices (UMDs)" },
                new[] { "GPIInputTree", "device4211", "Parallel Interface Device - 4211" },
                new[] { "GPIInputTree", "device4212", "Parallel Interface Device - TXI-Series" },
                new[] { "GPIInputTree", "deviceRCP", "Remote Control Panels" },
                new[] { "GPIInputTree", "deviceVGPI", "Virtual GPI Receivers" },
                new[] { "GPIInputTree", "ParallelInputs|Parallel4211Device|GPI_4211", "Parallel Interface Device - 4211" },
                new[] { "GPIInputTree", "ParallelInputs|GPI|GPI_4211", "GPI Input Definitions - GPI_4211" },
                new[] { "GPIInputTree", "Hardware|GPIOUT|GPI_4211", "GPI Outputs - GPI_4211" },
                new[] { "GPIInputTree", "Hardware|GPIOUT|RCP1", "Control Panel LEDs - RCP1" },
                new[] { "sourceSignalTree", "SignalNode", "Signal Paths" },
                new[] { "sourceSignalTree", "SourcesNode", "Source Definitions" },
                new[] { "sourceSignalTree", "InputDefsNode", "Input Definitions" },
                new[] { "sourceSignalTree", "DestinationsNode", "Destination Definitions" },
                new[] { "sourceSignalTree", "Signals&Sources|Source|CAM1", "Source Definitions" },
                new[] { "sourceSignalTree", "Inputs&Outputs|ResourceItemIn|SW1::IN3", "Resource Input - SW1" },
                new[] { "sourceSignalTree", "Inputs&Outputs|ResourceItemOut|SW1::PGM", "Resource Output - SW1" },
                new[] { "layoutTree", "singleCRNode", "Tally Areas - Single Control Room" },
                new[] { "layoutTree", "multiCRNode", "Tally Areas - Multiple Control Rooms" },
                new[] { "layoutTree", "MonitorWallNode", "Monitor Walls" },
                new[] { "layoutTree", "RCPNode", "Remote Control Panel Layouts" },
                new[] { "layoutTree", "RCPGroupsNode", "RCP Button Groups" },
                new[] { "layoutTree", "RCPGroupPropNode", "RCP Button Groups" },
                new[] { "layoutTree", "tallyMapsNode", "Tally Maps" },
                new[] { "layoutTree", "tallyMapsInputNode", "Tally Maps" },
                new[] { "layoutTree", "Layout|TallyArea|CR1", "Tally Area - CR1" },
                new[] { "layoutTree", "Layout|TallyType|STUDIO_A::PGM", "Tally Area - STUDIO_A" },
                new[] { "layoutTree", "Layout|MonitorWall|WALL_1", "Monitor Wall Layout: WALL_1" },
                new[] { "layoutTree", "Layout|RCPLayout|RCP_LAYOUT", "RCP Layout: RCP_LAYOUT" },
                new[] { "layoutTree", "Layout|RCPButtonGroups|GROUP1", "RCP Button Groups" },
                new[] { "layoutTree", "Layout|RCPMacro|GROUP1::M1", "RCP Macro Definitions - GROUP1" },
                new[] { "layoutTree", "Layout|TallyMap|TM1", "Tally Map Layout: TM1" },
                new[] { "layoutTree", "Layout|TallyMapInputs|8d3c8a52-1f7e-4c55-9a7e-0d6a1f7b1a01", "Tally Map Inputs - TM1" },
                new[] { "expressionTree", "umdControlNode", "UMD Control Expressions" },
                new[] { "expressionTree", "gpiControlNode", "GPI Control Expressions" },
                new[] { "expressionTree", "LEDControlNode", "RCP LED Control Expressions" },
                new[] { "expressionTree", "outputControlNode", "Crosspoint Control Expressions" },
                new[] { "expressionTree", "globalControlNode", "Subroutines" },
                new[] { "expressionTree", "globalControlNode:MAIN", "MAIN" },
            };
            Sessions.Open(ui, Sessions.Data("editing.tc2"));
            ui.Run(() =>
            {
                TabControl tables = Private.Get<TabControl>(ui.Form, "resourceTableTab");
                List<string> wrong = new List<string>();
                foreach (string[] n in nodes)
                {
                    ui.Form.NavigateToTable(TableType.NONE, null, true);
                    int blank = tables.SelectedIndex;
                    TreeNode[] found = ui.Find<MultiselectTreeView>(n[0]).Nodes.Find(n[1], true);
                    string shown = "no such node";
                    if (found.Length > 0)
                    {
                        TreeNode node = found[0];
                        // The user sees the node: its tree's tab is on top, the node scrolled to.
                        Private.Call(ui.Form, "SelectAreaTabPage", (TabPage)node.TreeView.Parent);
                        node.EnsureVisible();
                        node.TreeView.Update();
                        try
                        {
                            User.Click(node);
                            shown = (tables.SelectedIndex == blank) ? "no table" : ui.Form.TitleText;
                        }
                        catch (Exception e) { shown = e.Message; }
                    }
                    if (shown != n[2])
                        wrong.Add(n[0] + " " + n[1] + ": " + shown + " instead of " + n[2]);
                }
                Assert.True(wrong.Count == 0, string.Join("\n", wrong));
            });
        }

        [Fact]
        public void InsertRowReplicatedRowsAndRemoveRowChangeTheRowsAtTheCurrentRow()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                DynamicTableGridView grid = ShowSources();
                int name = grid.PrimaryColumnIndex;

                // Insert - Row puts a new row at the current row; Edit - Remove Row takes it out.
                grid.CurrentCell = grid[name, 1];
                Private.Click(ui.Form, "rowsToolStripMenuItem");
                Assert.Equal(new[] { "CAM1", "SOURCE_1", "CAM2" }, SourceNames());
                Private.Click(ui.Form, "removeRowToolStripMenuItem");
                Assert.Equal(new[] { "CAM1", "CAM2" }, SourceNames());

                // Insert - Replicated Row copies the row above into a new row at the current row,
                // with the name counted on.
                grid.CurrentCell = grid[name, 1];
                Private.Click(ui.Form, "replicatedRowToolStripMenuItem");
                Assert.Equal(new[] { "CAM1", "CAM3", "CAM2" }, SourceNames());
                Source cam3 = Tables.sourceList[1];
                Assert.Equal("Camera 1", cam3.LongName);
                Assert.Equal("IN1", grid.GetValue(cam3.PrimaryKey, grid.dynamicColumnList[0].Name));

                // Insert - Replicated Rows (n) makes the number of copies typed into its box.
                grid.CurrentCell = grid[name, 2];
                Private.Call(ui.Form, "ReplicateRow", 2);
                Assert.Equal(new[] { "CAM1", "CAM3", "CAM4", "CAM5", "CAM2" }, SourceNames());
            });
        }

        [Fact]
        public void CopyAndPasteCarryTheSelectedCellsAndSelectAllTakesTheTable()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                DynamicTableGridView grid = ShowSources();
                int shortName = grid.Columns["SourceShortNameColumn"].Index, longName = grid.Columns["SourceLongNameColumn"].Index;
                // The user clicks CAM1's short name and Ctrl-clicks its long name.
                grid.CurrentCell = grid[shortName, 0];
                Rectangle cell = grid.GetCellDisplayRectangle(longName, 0, false);
                User.HoldingCtrl(() => User.Click(grid, new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2)));
                Private.Click(ui.Form, "copyToolStripMenuItem");
                Assert.Equal("CAM1\tCamera 1\r\n", Clipboard.GetText());

                grid.CurrentCell = grid[shortName, 1];
                Private.Click(ui.Form, "pasteToolStripMenuItem");
                Assert.Equal("CAM1", Tables.sourceList[1].ShortName);
                Assert.Equal("Camera 1", Tables.sourceList[1].LongName);

                // Edit - Select All, then Copy: every row, the visible cells of each.
                Private.Click(ui.Form, "selectAllToolStripMenuItem");
                Private.Click(ui.Form, "copyToolStripMenuItem");
                string table = Clipboard.GetText();
                Assert.StartsWith("CAM1\tCAM1\tCamera 1\t", table);
                Assert.Contains("\r\nCAM2\tCAM1\tCamera 1\t", table);
            });
        }

        /// <summary>
        /// Picks an item of the function keys' menu, opened on the button as a right click opens
        /// it (the window system's WM_CONTEXTMENU).
        /// </summary>
        private void FunctionKeyMenu(Control button, string item)
        {
            const int WM_CONTEXTMENU = 0x7B;
            ContextMenuStrip menu = Private.Get<ContextMenuStrip>(ui.Form, "contMenuFuncKeys");
            Private.Call(button, "WndProc", Message.Create(button.Handle, WM_CONTEXTMENU, button.Handle, new IntPtr(-1)));
            Assert.True(menu.Visible);
            Private.Get<ToolStripItem>(ui.Form, item).PerformClick();
            menu.Close();
        }

        [Fact]
        public void AFunctionKeyAssignedToATableBringsItBackUntilUnassigned()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                Control f6 = ui.Find<Control>("F6Button");
                ui.Form.NavigateToTable(TableType.MULTI_TALLY_AREAS, "STUDIO_A", true);
                FunctionKeyMenu(f6, "ContMenuItemAssignKey");
                Assert.Equal("Tally Area - STUDIO_A", f6.Text);

                ShowSources();
                Assert.True((bool)Private.Call(ui.Form, "ProcessCmdKey", new Message(), Keys.F6));
                Assert.Equal("Tally Area - STUDIO_A", ui.Form.TitleText);

                FunctionKeyMenu(f6, "ContMenuItemUnassignKey");
                Assert.Equal("F6", f6.Text);
                ShowSources();
                Private.Call(ui.Form, "ProcessCmdKey", new Message(), Keys.F6);
                Assert.Equal("Source Definitions", ui.Form.TitleText);
            });
        }

        [Fact]
        public void TheSearchBoxShowsTheNextNodeThatHoldsItsText()
        {
            Sessions.Open(ui, Sessions.Example);
            ui.Run(() =>
            {
                MultiselectTreeView tree = ui.Find<MultiselectTreeView>("sourceSignalTree");
                TabControl areas = ui.Find<TabControl>("areaSelectionTab");
                ui.Form.NavigateToTable(TableType.TSI_SYSTEMS, null, true);
                TextBox box = ui.Find<TextBox>("searchBox");
                box.Text = "cam";
                User.Key(box, Keys.Enter);
                Assert.Same(tree.Parent, areas.SelectedTab);
                Assert.Equal(new[] { "CAM1" }, tree.GetSelectedNodes().Select(n => n.Text));
                // The search button goes on from the node found last.
                Private.Call(ui.Find<Control>("searchButton"), "OnClick", EventArgs.Empty);
                Assert.Equal(new[] { "CAM2" }, tree.GetSelectedNodes().Select(n => n.Text));
            });
        }

        [Fact]
        public void ASwitcherInputDroppedOnASourceOrAnInputDefinitionBecomesItsInput()
        {
            Sessions.Open(ui, Sessions.Data("editing.tc2"));
            ui.Run(() =>
            {
                TreeNode in3 = Drag.Node(ui.Find<MultiselectTreeView>("sourceSignalTree"), "ResourceItemIn", "SW1::IN3");
                DynamicTableGridView sources = ShowSources();
                sources.UpdateCellValuesForDynamicColumns();
                DynamicColumnInfo sw1 = sources.dynamicColumnList.Single();
                // CAM1 has an input of the switcher already, so the dropped one gets a column of its own.
                Drag.DropOnCell(sources, sw1.ColumnIndex, 0, in3);
                string cam1 = Tables.sourceList[0].PrimaryKey;
                Assert.Equal(new object[] { "IN1", "IN3" }, sources.dynamicColumnList.Select(c => sources.GetValue(cam1, c.Name)));

                ui.Form.NavigateToTable(TableType.INPUT_DEFINITIONS, null, true);
                DynamicTableGridView defs = frmTallySystem.GetGridView(GridType.INPUT_DEFINITIONS);
                Drag.DropOnCell(defs, defs.Columns["inputDefnDeviceColumn"].Index, 0, in3);
                Assert.Equal("SW1::IN3", Tables.inputDefinitionList[0].DeviceInput);
            });
        }

        [Fact]
        public void ADestinationPickedInATallyAreaIsKeptThroughSaveAndReopening()
        {
            Sessions.Open(ui, Sessions.Example);
            string file = Sessions.Temp("area.tc2");
            ui.Run(() =>
            {
                ui.Form.NavigateToTable(TableType.MULTI_TALLY_AREAS, "STUDIO_A", true);
                DynamicTableGridView grid = Private.Get<DynamicTableGridView>(ui.Form, "tallyAreaGridView");
                // The user picks PST_OUT in the Destinations cell of the PGM row.
                grid.CurrentCell = grid[grid.dynamicColumnList[0].ColumnIndex, 0];
                grid.BeginEdit(true);
                ComboBox pick = (ComboBox)grid.EditingControl;
                pick.SelectedIndex = pick.FindStringExact("PST_OUT");
                grid.EndEdit();
            });
            Sessions.Save(ui, file);
            Sessions.Open(ui, file);
            ui.Run(() => Assert.Equal(new[] { "PST_OUT" },
                Tables.GetMultiCRTallyArea("STUDIO_A").GetTallyType("PGM")._destinationList.Select(d => d.Name)));
        }

        [Fact]
        public void ValidateConfigurationListsATypedDuplicateAndAClickOnItShowsItsCell()
        {
            Sessions.Open(ui, Sessions.Example);
            frmSessionValidate dialog = null;
            ui.Run(() =>
            {
                DynamicTableGridView grid = ShowSources();
                grid.CurrentCell = grid[grid.PrimaryColumnIndex, 1];
                grid[grid.PrimaryColumnIndex, 1].Value = "CAM1";
                ui.Form.NavigateToTable(TableType.TSI_SYSTEMS, null, true);
                // The dialog the menu item opens, without its modal loop: the worker checks the
                // tables once it is open.
                dialog = new frmSessionValidate(ui.Form);
                ui.Form.sessionValidationForm = dialog;
                dialog.Show(ui.Form);
            });
            Thread validation = new Thread(() => Private.Call(ui.Form, "StartSessionValidation", ui.Form));
            validation.IsBackground = true;
            validation.Start();
            Assert.True(validation.Join(TimeSpan.FromSeconds(30)), "the validation did not end");
            ui.Run(() =>
            {
                try
                {
                    DataGridView errors = (DataGridView)dialog.Controls.Find("errorGrid", true)[0];
                    string[] listed = errors.Rows.Cast<DataGridViewRow>()
                        .Select(r => string.Join(" | ", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray();
                    Assert.Equal(new[]
                    {
                        "2 | Name | Duplicate source name was found for row index 1 and 0",
                        "1 | Name | Duplicate source name was found for row index 1 and 0",
                    }, listed);
                    // A click on the first error shows the sources with its cell current.
                    Private.Call(errors, "OnCellClick", new DataGridViewCellEventArgs(0, 0));
                    DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.SOURCE);
                    Assert.Equal("Source Definitions", ui.Form.TitleText);
                    Assert.Same(grid[grid.PrimaryColumnIndex, 1], grid.CurrentCell);
                }
                finally { dialog.Close(); }
            });
        }
    }
}
