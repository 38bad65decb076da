using System;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The tool bar of the tally-map designer: pan (from the base strip), flip axis (inputs and
    /// outputs swap between rows and columns; checked while the inputs run across the top) and
    /// freeze axis. The base strip's zoom items are taken off: the grid is always drawn at full
    /// size in its own scroll control, so a zoomed canvas would no longer line up with it.
    /// </summary>
    public class TallyMapLayoutEditorControlStrip : LayoutEditorToolStripControl
    {
        private TallyMapControl _tallyMapControl;
        private readonly ToolStripButton _flipAxisButton;
        private readonly ToolStripButton _freezeAxisButton;

        public TallyMapLayoutEditorControlStrip()
        {
            // The zoom items come before the base strip's first separator, which goes with them.
            while (Items.Count > 0)
            {
                bool separator = Items[0] is ToolStripSeparator;
                Items.RemoveAt(0);
                if (separator)
                    break;
            }

            _flipAxisButton = new ToolStripButton("&Flip Axis", null, delegate { ToggleFlipAxisButton(); });
            _flipAxisButton.ToolTipText = "Switch the input and output axes";
            _freezeAxisButton = new ToolStripButton("F&reeze Axis", null, FreezeAxisButton_Click);
            _freezeAxisButton.ToolTipText = "Keep the axes in place while the grid scrolls";
            Items.AddRange(new ToolStripItem[] { new ToolStripSeparator(), _flipAxisButton, _freezeAxisButton });
            UpdateButtons();
        }

        public override void SetParentMonitorWallControl(MonitorWallControl control)
        {
            base.SetParentMonitorWallControl(control);
            _tallyMapControl = control as TallyMapControl;
            UpdateButtons();
        }

        /// <summary>
        /// Flips the axes of the map shown and the button with them.
        /// </summary>
        public void ToggleFlipAxisButton()
        {
            if (_tallyMapControl == null || _tallyMapControl.TallyMap == null)
                return;
            _tallyMapControl.FlipAxis();
            frmTallySystem.SetModifiedSession(true);
            UpdateButtons();
        }

        private void FreezeAxisButton_Click(object sender, EventArgs e)
        {
            if (_tallyMapControl == null || _tallyMapControl.TallyMap == null)
                return;
            _tallyMapControl.FreezeAxis(!_tallyMapControl.FreezeAxisFlag);
            frmTallySystem.SetModifiedSession(true);
            UpdateButtons();
        }

        /// <summary>
        /// The buttons show the state of the map shown, and are off with no map.
        /// </summary>
        private void UpdateButtons()
        {
            bool hasMap = (_tallyMapControl != null && _tallyMapControl.TallyMap != null);
            _flipAxisButton.Enabled = hasMap;
            _freezeAxisButton.Enabled = hasMap;
            _flipAxisButton.Checked = hasMap &&
                _tallyMapControl.GetInputAxisOverlay().AxisOrientation == TallyMapAxisOverlay.Orientation.HORIZONTAL;
            _freezeAxisButton.Checked = hasMap && _tallyMapControl.FreezeAxisFlag;
        }
    }
}
