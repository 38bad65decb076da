using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One button slot of an RCP panel, in virtual coordinates. It holds the assigned RCPButton
    /// (null for an empty slot) and paints the slot: its number, the label of its LED style,
    /// whether it is assigned, selected, highlighted as part of a group or under the mouse, and
    /// its place while its group is being re-ordered. A right click on it opens the button menu.
    /// </summary>
    public class RCPButtonOverlay : ObjectOverlay
    {
        /// <summary>
        /// Side of a slot in virtual pixels.
        /// </summary>
        public const int BUTTON_SIZE = 45;

        private static readonly Font NumberFont = new Font("Arial", 7);
        private static readonly Font LabelFont = new Font("Arial", 7, FontStyle.Bold);

        private readonly RCPPanelObject _panel;
        private readonly int _index;
        private bool _assigned;

        public RCPButtonOverlay(RCPPanelObject panel, int x, int y, int index)
        {
            _panel = panel;
            _index = index;
            _boundary = new Rectangle(x, y, BUTTON_SIZE, BUTTON_SIZE);
        }

        /// <summary>
        /// The button assigned to the slot, or null.
        /// </summary>
        public RCPButton RCPButton { get; set; }

        /// <summary>
        /// The slot, counted from 0.
        /// </summary>
        public int Index
        {
            get { return _index; }
        }

        public bool Selected { get; set; }

        /// <summary>
        /// Set while the slot's button belongs to the group being pointed at.
        /// </summary>
        public bool SelectedGroup { get; set; }

        public bool MouseOverButton { get; private set; }

        /// <summary>
        /// A caption of the slot, shown when the LED style gives no button label.
        /// </summary>
        public string Text { get; set; }

        public void MouseOverHighlightButton()
        {
            MouseOverButton = true;
        }

        public void MouseOverUnhighlightButton()
        {
            MouseOverButton = false;
        }

        /// <summary>
        /// Marks the slot as holding a button.
        /// </summary>
        public void AssignButton()
        {
            _assigned = true;
        }

        /// <summary>
        /// Marks the slot as empty. The RCPButton reference is left for the caller to clear,
        /// which still needs it to switch the LED off.
        /// </summary>
        public void UnassignButton()
        {
            _assigned = false;
            Selected = false;
        }

        public override void Paint(Graphics g)
        {
            bool assigned = _assigned && RCPButton != null;
            Rectangle r = _boundary;
            r.Inflate(-3, -3);

            Color body = assigned ? Color.FromArgb(70, 100, 140) : Color.FromArgb(48, 48, 54);
            if (MouseOverButton)
                body = ControlPaint.Light(body);
            Color edge = Color.FromArgb(110, 110, 120);
            float edgeWidth = 1;
            if (Selected)
            {
                edge = Color.Orange;
                edgeWidth = 2;
            }
            else if (SelectedGroup)
            {
                edge = Color.Yellow;
                edgeWidth = 2;
            }

            using (SolidBrush fill = new SolidBrush(body))
            using (Pen pen = new Pen(edge, edgeWidth))
                UIGraphics.DrawFilledRoundRect(g, pen, fill, r.X, r.Y, r.Width, r.Height, 4);

            using (SolidBrush grey = new SolidBrush(Color.FromArgb(170, 170, 180)))
                g.DrawString((_index + 1).ToString(), NumberFont, grey, r.X + 1, r.Y + 1);

            if (!assigned)
                return;

            // While the button's group is re-ordered, its place (counted from 1) is shown.
            RCPLayoutControl control = _panel.rcpLayoutControl;
            if (control != null && control.ReOrderGroupFlag && RCPButton.Group != null && RCPButton.Group == control.ReOrderGroup)
            {
                using (StringFormat centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                using (Font orderFont = new Font("Arial", 12, FontStyle.Bold))
                    g.DrawString((RCPButton.PhysicalPendingOrderIndex + 1).ToString(), orderFont, Brushes.Yellow, r, centre);
                return;
            }

            string label = (RCPButton.LEDOutputEntry != null) ? RCPButton.LEDOutputEntry.SecondaryControlDescription : null;
            if (string.IsNullOrEmpty(label))
                label = Text;
            if (!string.IsNullOrEmpty(label))
            {
                RectangleF labelArea = new RectangleF(r.X + 1, r.Y + 10, r.Width - 2, r.Height - 11);
                using (StringFormat centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                    g.DrawString(label, LabelFont, Brushes.White, labelArea, centre);
            }
        }

        /// <summary>
        /// A right click opens the button menu: properties, select the group, re-order the group,
        /// and unassign the selected buttons.
        /// </summary>
        public void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.BackColor = Color.GhostWhite;
            menu.ShowCheckMargin = false;
            menu.ShowImageMargin = false;

            menu.Items.Add("Button #" + (_index + 1).ToString());
            menu.Items.Add(new ToolStripSeparator());
            ToolStripItem properties = menu.Items.Add("&Properties...", null, Properties_Click);
            properties.Enabled = (RCPButton != null);
            bool grouped = (RCPButton != null && RCPButton.Group != null);
            ToolStripItem selectGroup = menu.Items.Add("Select &Group", null, SelectGroup_Click);
            selectGroup.Enabled = grouped;
            ToolStripItem reorder = menu.Items.Add("Re-&order Group Buttons", null, ReOrderGroup_Click);
            reorder.Enabled = grouped;
            menu.Items.Add(new ToolStripSeparator());
            ToolStripItem unassign = menu.Items.Add("&Unassign Selected Buttons", null, Unassign_Click);
            unassign.Enabled = (RCPButton != null);

            menu.Show((Control)sender, new Point(e.X, e.Y));
        }

        private void Properties_Click(object sender, EventArgs e)
        {
            if (RCPButton == null)
                return;
            using (frmRCPButtonProperties form = new frmRCPButtonProperties(RCPButton))
            {
                if (form.ShowDialog() == DialogResult.Yes)
                    frmTallySystem.SetModifiedSession(true);
            }
        }

        /// <summary>
        /// Selects the buttons of the group on every panel of the layout, and nothing else.
        /// </summary>
        private void SelectGroup_Click(object sender, EventArgs e)
        {
            RCPLayoutControl control = _panel.rcpLayoutControl;
            if (RCPButton == null || RCPButton.Group == null || control.LayoutSource == null)
                return;
            control.UnselectAll();
            foreach (LayoutObject lo in control.LayoutSource.GridObjects)
                if (lo is RCPPanelObject)
                    ((RCPPanelObject)lo).SelectGroup(RCPButton.Group);
            control.Invalidate();
        }

        private void ReOrderGroup_Click(object sender, EventArgs e)
        {
            if (RCPButton != null && RCPButton.Group != null)
                _panel.rcpLayoutControl.StartGroupReOrder(RCPButton.Group);
        }

        private void Unassign_Click(object sender, EventArgs e)
        {
            RCPLayoutControl control = _panel.rcpLayoutControl;
            control.UnassignSelectedButtons();
            frmTallySystem.SetModifiedSession(true);
            control.Invalidate();
        }
    }
}
