using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// Styles, the objects dropped on their parameters, the raw expressions sent to the
    /// TSI, and the definition files.
    /// </summary>
    [Collection("MainForm")]
    public class ExpressionTests
    {
        private readonly MainForm ui;
        public ExpressionTests(MainForm ui) { this.ui = ui; }

        private TreeNode SourceNode(string name)
        {
            return Drag.Node(ui.Find<MultiselectTreeView>("sourceSignalTree"), "Source", name);
        }

        /// <summary>PGM_OUT of styles.tc2 shown in its grid, styled as the user picks a style in its cell.</summary>
        private Destination StyledDestination(out DynamicTableGridView grid, string style)
        {
            ui.Form.NavigateToTable(TableType.DESTINATIONS, null, true);
            grid = frmTallySystem.GetGridView(GridType.DESTINATION);
            Destination dest = Tables.destList.First(d => d.Name == "PGM_OUT");
            int row = Tables.destList.IndexOf(dest);
            int styleColumn = grid.Columns["DestControlStyleColumn"].Index;
            grid.CurrentCell = grid[styleColumn, row];
            grid[styleColumn, row].Value = style;
            return dest;
        }

        [Fact]
        public void SourcesDroppedOnADestinationStyleFillItsParametersInOrderAndAStyleChangeKeepsThem()
        {
            Sessions.Open(ui, Sessions.Data("styles.tc2"));
            ui.Run(() =>
            {
                DynamicTableGridView grid;
                Destination dest = StyledDestination(out grid, "OC_TWO");
                Assert.Equal("on()|on()", dest.RawExpression);
                int row = Tables.destList.IndexOf(dest), column = grid.Columns["DestStyleDescColumn"].Index;
                Drag.DropOnCell(grid, column, row, SourceNode("CAM1"));
                Drag.DropOnCell(grid, column, row, SourceNode("CAM2"));
                // Sources are tallied through the inputs of the session's DA device.
                Assert.Equal("on(*_DA::CAM1)|on(*_DA::CAM2)", dest.RawExpression);
                Assert.Equal("Two sources", dest.ControlDescription);

                // A style with one parameter keeps the first object, in the new text.
                StyledDestination(out grid, "OC_ONE");
                Assert.Equal("on(*_DA::CAM1)", dest.RawExpression);
                Assert.Equal("One source", dest.ControlDescription);
                // Back to two parameters: the object kept stays first, the second is open.
                StyledDestination(out grid, "OC_TWO");
                Assert.Equal("on(*_DA::CAM1)|on()", dest.RawExpression);
            });
        }

        [Fact]
        public void ASourceDroppedOnADisplayWithoutStyleTakesTheDefaultStyle()
        {
            Sessions.Open(ui, Sessions.Data("styles.tc2"));
            ui.Run(() =>
            {
                ui.Form.NavigateToTable(TableType.DISPLAYS, null, true);
                DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.UMD_DEVICE);
                grid.SelectPage(0);
                UMDDevice umd = Tables.umdDeviceList.First(u => u.Name == "MON1");
                Assert.Null(umd.ControlStyleName);
                Drag.DropOnCell(grid, grid.Columns["UMDStyleDescColumn"].Index, Tables.umdDeviceList.IndexOf(umd), SourceNode("CAM2"));
                // UMD_SRC is the default style for router inputs: "ac(1)$1.Long" with the long name.
                Assert.Equal("UMD_SRC", umd.ControlStyleName);
                Assert.Equal("ac(1)Camera 2", umd.RawExpression);
                Assert.Equal("Name of *_DA::CAM2", umd.ControlDescription);

                // With no default style for what is dropped, a display with a tally map style
                // keeps its style and takes the object.
                Tables.umdControlExpList.First(x => x.Name == "UMD_SRC").DefaultType = "None";
                Tables.umdControlExpList.First(x => x.Name == "UMD_TM").Name = "UMD Tally Map";
                UMDDevice mon2 = Tables.umdDeviceList.First(u => u.Name == "MON2");
                mon2.ControlStyleName = "UMD Tally Map";
                Drag.DropOnCell(grid, grid.Columns["UMDStyleDescColumn"].Index, Tables.umdDeviceList.IndexOf(mon2), SourceNode("CAM2"));
                Assert.Equal("UMD Tally Map", mon2.ControlStyleName);
                Assert.Equal("tm(*_DA::CAM2)", mon2.RawExpression);
            });
        }

        [Fact]
        public void DefinitionFilesLoadWithTheirCountsAndAMissingFileIsReported()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            Func<string, XElement[]> devices = f => XDocument.Load(Path.Combine(dir, f)).Root.Elements("device").ToArray();
            Func<XElement[], string, int> ofType = (d, t) => d.Count(e => (string)e.Element("type") == t);
            ui.Run(() =>
            {
                // What the window loaded at start from the files beside the program.
                XElement[] resource = devices("ResourceDevices.dev");
                Assert.Equal(resource.Length, ui.Form.GetResourceDeviceLibrary().GetResourceDeviceTable().Count);
                Assert.Equal(ofType(resource, "router"), ResourceDeviceTemplate.RDRouterList.Count);
                Assert.Equal(ofType(resource, "switcher"), ResourceDeviceTemplate.RDSwitcherList.Count);
                Assert.Equal(ofType(resource, "rcp"), ResourceDeviceTemplate.RDCPanelList.Count);

                XElement[] status = devices("StatusDevices.dev");
                Assert.Equal(status.Length, ui.Form.GetStatusDeviceLibrary().GetStatusDeviceTable().Count);
                Assert.Equal(ofType(status, "umd"), StatusDeviceTemplate.umdDeviceList.Count);
                Assert.Equal(status.Length - ofType(status, "umd"),
                    StatusDeviceTemplate.parallelInterfaceList.Count + StatusDeviceTemplate.otherDevicesList.Count);

                XElement[] io = devices("DeviceIOList.dev");
                Type resourceIO = typeof(frmTallySystem).Assembly.GetType("TallyConsoleApplication.ResourceIO");
                Assert.Equal(io.Length, Private.Get<Hashtable>(resourceIO, "RIOListLookup").Count);
                XElement kayak = io.First(d => (string)d.Element("device_id") == "GVG_KAYAK_ACOS_RECEIVER_COM");
                object spec = Private.Call(resourceIO, "GetResourceIOSpec", "GVG_KAYAK_ACOS_RECEIVER_COM");
                Assert.Equal(((string)kayak.Element("outputs")).Split(','), (string[])spec.GetType().GetField("OutputList").GetValue(spec));
                Assert.Equal(((string)kayak.Element("reentries")).Split(','), (string[])spec.GetType().GetField("ReEntryList").GetValue(spec));

                XElement[] functions = XDocument.Load(Path.Combine(dir, "Functions.def")).Root.Elements("function").ToArray();
                Assert.Equal(functions.Select(f => (string)f.Element("name")), ui.Form.expressionDefinition.GetFunctionDefinitionList().Select(f => f.FunctionName));

                // A missing file is reported as such and leaves what was loaded.
                string missing = Path.Combine(dir, "missing.dev");
                Assert.Equal(LoadDefinitionResult.FILE_MISSING, ui.Form.GetResourceDeviceLibrary().LoadXMLDefinition(missing));
                Assert.Equal(LoadDefinitionResult.FILE_MISSING, ui.Form.GetStatusDeviceLibrary().LoadXMLDefinition(missing));
                Assert.Equal(LoadDefinitionResult.FILE_MISSING, Private.Call(Private.Get<object>(ui.Form, "rIO"), "LoadXMLDefinition", missing));
                Assert.Equal(LoadDefinitionResult.FILE_MISSING, ui.Form.expressionDefinition.LoadDefinition(missing));
                Assert.Equal(resource.Length, ui.Form.GetResourceDeviceLibrary().GetResourceDeviceTable().Count);
                Assert.Equal(functions.Length, ui.Form.expressionDefinition.GetFunctionDefinitionList().Count);

                // A note (an XML comment) written inside a device of an edited file is read past;
                // the device read is taken out again afterwards. DeviceIOList's devices have no type
                // and the file no version.
                string noted = Path.Combine(dir, "noted.dev");
                Func<string, string, Func<string, LoadDefinitionResult>, LoadDefinitionResult> loadNoted = (root, type, load) =>
                {
                    File.WriteAllText(noted, "<" + root + ">" + (type == "" ? "" : "<version>1</version>") + "<device><!-- edited --><device_id>NOTED</device_id><name>Noted</name>" + type + "</device></" + root + ">");
                    var loading = System.Threading.Tasks.Task.Run(() => load(noted));
                    Assert.True(loading.Wait(TimeSpan.FromSeconds(30)), root + " did not load");
                    return loading.Result;
                };
                Assert.Equal(LoadDefinitionResult.OK, loadNoted("ResourceDevices", "<type>router</type>", ui.Form.GetResourceDeviceLibrary().LoadXMLDefinition));
                ResourceDeviceTemplate.RDRouterList.RemoveAt(ResourceDeviceTemplate.RDRouterList.Count - 1);
                ui.Form.GetResourceDeviceLibrary().GetResourceDeviceTable().Remove("NOTED");
                Assert.Equal(LoadDefinitionResult.OK, loadNoted("StatusDevices", "<type>umd</type>", ui.Form.GetStatusDeviceLibrary().LoadXMLDefinition));
                StatusDeviceTemplate.umdDeviceList.RemoveAt(StatusDeviceTemplate.umdDeviceList.Count - 1);
                ui.Form.GetStatusDeviceLibrary().GetStatusDeviceTable().Remove("NOTED");
                Assert.Equal(LoadDefinitionResult.OK, loadNoted("DeviceIOList", "", f => (LoadDefinitionResult)Private.Call(Private.Get<object>(ui.Form, "rIO"), "LoadXMLDefinition", f)));
                Private.Get<Hashtable>(resourceIO, "RIOListLookup").Remove("NOTED");
            });
        }
    }
}
