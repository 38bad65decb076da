using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The RCP layout designer. styles.tc2 has the RCP device RCP1 (40 buttons, on a
    /// port whose GPI block starts at 100), the LED style TALLY ("x%BT") and the empty layout
    /// RCP_LAYOUT.
    /// </summary>
    [Collection("MainForm")]
    public class RcpTests
    {
        private readonly MainForm ui;
        public RcpTests(MainForm ui) { this.ui = ui; }

        /// <summary>RCP_LAYOUT in its designer, with RCP1 dropped on it.</summary>
        private RCPPanelObject DropPanel(out RCPLayoutControl designer)
        {
            ui.Form.ShowRCPLayout("RCP_LAYOUT");
            designer = ui.Form.rcpLayoutControl;
            Drag.Drop(designer, new Point(30, 30), Drag.Node(ui.Find<MultiselectTreeView>("GPIInputTree"), "RCPDevice", "RCP1"));
            return (RCPPanelObject)Tables.GetRCPLayout("RCP_LAYOUT").Layout.GridObjects.Single();
        }

        private static void DropOnButton(RCPLayoutControl designer, RCPPanelObject panel, int slot, TreeNode node)
        {
            Rectangle b = panel.GetButtonOverlays()[slot].Boundary;
            Drag.Drop(designer, new Point(b.X + 5 + designer.AutoScrollPosition.X, b.Y + 5 + designer.AutoScrollPosition.Y), node);
        }

        private TreeNode LEDStyle(string name)
        {
            return Drag.Node(ui.Find<MultiselectTreeView>("expressionTree"), "RCPLEDExpression", name);
        }

        private static CPanelLED LED(string name)
        {
            return Tables.GetControlPanel("RCP1").PanelLEDs.Single(l => l.Name == name);
        }

        [Fact]
        public void DroppingAnRCPDeviceMakesItsPanelWithItsButtons()
        {
            Sessions.Open(ui, Sessions.Data("styles.tc2"));
            ui.Run(() =>
            {
                RCPLayoutControl designer;
                RCPPanelObject panel = DropPanel(out designer);
                Assert.Same(Tables.interfaceDeviceRCPList.Single(d => d.Name == "RCP1"), panel.GetRCPPanel());
                Assert.Equal(40, panel.GetButtonOverlays().Length);
                Assert.Equal(new Point(30, 30), new Point(panel.Left, panel.Top));
                Assert.True(panel.GetButtonOverlays().All(o => panel.Boundary.Contains(o.Boundary)));
                Assert.True(TallyConsoleApplication.Session.Modified);
            });
        }

        [Fact]
        public void AnLEDStyleDroppedOnAButtonGivesItsLEDTheRawExpressionOfThatButton()
        {
            Sessions.Open(ui, Sessions.Data("styles.tc2"));
            ui.Run(() =>
            {
                RCPLayoutControl designer;
                RCPPanelObject panel = DropPanel(out designer);
                DropOnButton(designer, panel, 2, LEDStyle("TALLY"));

                RCPButton button = panel.GetButtonOverlays()[2].RCPButton;
                Assert.NotNull(button);
                CPanelLED led = button.LEDOutputEntry;
                Assert.Same(led, LED("P0-BTN3"));
                Assert.Equal("2", led.Address);
                Assert.Equal("TALLY", led.ControlStyleName);
                // %BT: the panel's first address (100) plus the button's slot.
                Assert.Equal("x102", led.RawExpression);
            });
        }

        [Fact]
        public void AnRCPLayoutSavesAndLoadsTheSame()
        {
            Sessions.Open(ui, Sessions.Data("styles.tc2"));
            Func<string> describe = () =>
            {
                RCPPanelObject p = (RCPPanelObject)Tables.GetRCPLayout("RCP_LAYOUT").Layout.GridObjects.Single();
                return string.Format("{0} #{1} at {2},{3} {4}x{5} buttons {6}", p.GetRCPPanel().Name, p.PanelID, p.Left, p.Top, p.Width, p.Height,
                    string.Join(";", p.GetButtonOverlays().Where(o => o.RCPButton != null).Select(o =>
                        o.RCPButton.Index + ":" + o.RCPButton.RCPButtonStyleName + ":" + o.RCPButton.LEDOutputEntry.Name + "=" + o.RCPButton.LEDOutputEntry.RawExpression)));
            };
            string before = null;
            ui.Run(() =>
            {
                RCPLayoutControl designer;
                RCPPanelObject panel = DropPanel(out designer);
                DropOnButton(designer, panel, 2, LEDStyle("TALLY"));
                DropOnButton(designer, panel, 5, LEDStyle("TALLY"));
                before = describe();
            });
            Assert.Equal("RCP1 #0 at 30,30 945x105 buttons 2:TALLY:P0-BTN3=x102;5:TALLY:P0-BTN6=x105", before);

            string file = Sessions.Temp("rcp.tc2");
            Sessions.Save(ui, file);
            Sessions.Open(ui, file);
            ui.Run(() => Assert.Equal(before, describe()));
        }
    }
}
