using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The tool bar above a layout designer: zoom in, zoom out, actual size, the zoom shown as a
    /// percentage, and pan mode. It is drawn by LayoutEditorStripRenderer, which takes every item
    /// with a button background to be a ToolStripButton, so buttons, labels and separators are
    /// the only items to add.
    /// </summary>
    public class LayoutEditorToolStripControl : ToolStrip
    {
        private MonitorWallControl _parentControl;
        private readonly ToolStripButton _zoomInButton;
        private readonly ToolStripButton _zoomOutButton;
        private readonly ToolStripButton _actualSizeButton;
        private readonly ToolStripButton _panButton;
        private readonly ToolStripLabel _zoomLabel;

        public LayoutEditorToolStripControl()
        {
            Renderer = new LayoutEditorStripRenderer();
            GripStyle = ToolStripGripStyle.Hidden;
            ForeColor = Color.White;

            _zoomInButton = new ToolStripButton("Zoom &In", null, delegate { if (_parentControl != null) _parentControl.ZoomIn(); });
            _zoomOutButton = new ToolStripButton("Zoom &Out", null, delegate { if (_parentControl != null) _parentControl.ZoomOut(); });
            _actualSizeButton = new ToolStripButton("&Actual Size", null, delegate { if (_parentControl != null) _parentControl.ResetZoom(); });
            _zoomLabel = new ToolStripLabel("100%");
            _panButton = new ToolStripButton("&Pan", null, PanButton_Click);
            _panButton.CheckOnClick = true;
            _panButton.ToolTipText = "Drag the layout to scroll it";

            Items.AddRange(new ToolStripItem[] { _zoomInButton, _zoomOutButton, _actualSizeButton, _zoomLabel, new ToolStripSeparator(), _panButton });
            EnableButtons();
        }

        /// <summary>
        /// The designer canvas the buttons act on.
        /// </summary>
        protected MonitorWallControl ParentMonitorWallControl
        {
            get { return _parentControl; }
        }

        public virtual void SetParentMonitorWallControl(MonitorWallControl control)
        {
            if (_parentControl != null)
                _parentControl.ZoomChanged -= ParentControl_ZoomChanged;
            _parentControl = control;
            if (_parentControl != null)
            {
                _parentControl.ZoomChanged += ParentControl_ZoomChanged;
                _panButton.Checked = _parentControl.PanLayout;
            }
            ShowZoom();
            EnableButtons();
        }

        private void EnableButtons()
        {
            foreach (ToolStripItem item in Items)
                item.Enabled = (_parentControl != null);
        }

        private void PanButton_Click(object sender, EventArgs e)
        {
            if (_parentControl != null)
                _parentControl.PanLayout = _panButton.Checked;
        }

        private void ParentControl_ZoomChanged(object sender, EventArgs e)
        {
            ShowZoom();
        }

        private void ShowZoom()
        {
            float zoom = (_parentControl != null) ? _parentControl.ZoomFactor : 1.0f;
            _zoomLabel.Text = ((int)Math.Round(zoom * 100)).ToString() + "%";
        }
    }
}
