using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Mouse and keys on the buttons of the RCP panels. The base control leaves presses on a
    /// panel's button area to the panel (SelectedSubComponents); here they select buttons:
    /// a click selects one button, Ctrl+click toggles one, dragging from an unselected button
    /// selects the buttons the dragged rectangle touches, and dragging from a selected button
    /// moves the panel's selected buttons to the slot (of any panel) where it is released.
    /// The button under the mouse is highlighted, which shows its details box. While a group is
    /// re-ordered, clicks on its buttons give them their new places in turn, ENTER applies the
    /// order and ESC cancels it.
    /// </summary>
    public partial class RCPLayoutControl
    {
        private RCPPanelObject _dragSelectPanel;
        private readonly List<RCPButton> _reorderClicked = new List<RCPButton>();

        /// <summary>
        /// Starts re-ordering the group's buttons: each shows its present place until clicked.
        /// </summary>
        public void StartGroupReOrder(RCPButtonGroup group)
        {
            UnselectAll();
            _reorderClicked.Clear();
            group.ClearPendingOrderIndexes();
            foreach (RCPButton b in group.GetAssignedButtons())
                b.SetPendingOrderIndex(b.PhysicalOrderIndex);
            ReOrderGroup = group;
            ReOrderGroupFlag = true;
            Focus();
            Invalidate();
        }

        /// <summary>
        /// Ends re-ordering. Applying gives the group's buttons their new places and sends
        /// their LED outputs to the TSIs again, since expressions may use the places.
        /// </summary>
        private void EndGroupReOrder(bool apply)
        {
            RCPButtonGroup group = ReOrderGroup;
            if (apply && _reorderClicked.Count > 0)
            {
                group.ApplyPendingOrderIndexes();
                foreach (RCPButton b in group.GetAssignedButtons())
                {
                    if (b.LEDOutputEntry != null)
                    {
                        b.LEDOutputEntry.UpdateRawExpression();
                        frmTallySystem.mainFormControl.UpdateTSIConfiguration(b.LEDOutputEntry);
                    }
                }
                frmTallySystem.SetModifiedSession(true);
            }
            group.ClearPendingOrderIndexes();
            _reorderClicked.Clear();
            ReOrderGroupFlag = false;
            ReOrderGroup = null;
            Invalidate();
        }

        /// <summary>
        /// ENTER and ESC while a group is re-ordered; returns true when the key was used.
        /// </summary>
        private bool ReOrderKeyDown(KeyEventArgs e)
        {
            if (!ReOrderGroupFlag || (e.KeyCode != Keys.Enter && e.KeyCode != Keys.Escape))
                return false;
            EndGroupReOrder(e.KeyCode == Keys.Enter);
            e.Handled = true;
            return true;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (ReOrderGroupFlag && (keyData == Keys.Enter || keyData == Keys.Escape))
                return true;
            return base.IsInputKey(keyData);
        }

        private RCPPanelObject GetButtonAreaPanel(Point p)
        {
            RCPPanelObject panel = (LayoutSource == null) ? null : LayoutSource.Contains(p) as RCPPanelObject;
            return (panel != null && panel.SelectedSubComponents(p)) ? panel : null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Point p = GetVirtualMouseLocation(e);
            RCPPanelObject panel = (PanLayout || e.Button != MouseButtons.Left) ? null : GetButtonAreaPanel(p);
            RCPButtonOverlay overlay = (panel == null) ? null : panel.GetRCPButtonOverlay(p);

            if (ReOrderGroupFlag)
            {
                // Only the group's buttons take part; panels are neither selected nor moved.
                Focus();
                if (overlay != null && overlay.RCPButton != null && overlay.RCPButton.Group == ReOrderGroup)
                {
                    if (_reorderClicked.Remove(overlay.RCPButton))
                        ReOrderGroup.RemoveFromPendingOrder(overlay.RCPButton);
                    else
                    {
                        _reorderClicked.Add(overlay.RCPButton);
                        ReOrderGroup.AddToPendingOrder(overlay.RCPButton);
                    }
                    Invalidate();
                }
                return;
            }

            base.OnMouseDown(e);
            if (overlay == null)
                return;

            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                panel.FlipSelectionOnButton(p);
            }
            else if (overlay.Selected && overlay.RCPButton != null)
            {
                InDraggingButtonsMode = true;
                MoveButtonsFromPanel = panel;
                MoveButtonsFromOverlay = overlay;
                MoveButtonsToPanel = panel;
                MoveButtonsToOverlay = overlay;
                MoveMouseLocation = p;
                panel.DragMoveSubComponents = true;
                panel.MoveFromOverlay = overlay;
            }
            else
            {
                UnselectAll();
                panel.SelectButton(overlay);
                _dragSelectPanel = panel;
                panel.DragSelectSubComponents = true;
                panel.StartDragSelectSubComponentPos = p;
                panel.EndDragSelectSubComponentPos = p;
            }
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (LayoutSource == null)
                return;
            Point p = GetVirtualMouseLocation(e);
            RCPPanelObject panel = GetButtonAreaPanel(p);
            RCPButtonOverlay overlay = (panel == null) ? null : panel.GetRCPButtonOverlay(p);
            bool repaint = SetMouseOverOverlay(overlay);

            if (_dragSelectPanel != null)
            {
                // The selection follows the rectangle, within the panel the drag began on.
                _dragSelectPanel.EndDragSelectSubComponentPos = p;
                Point start = _dragSelectPanel.StartDragSelectSubComponentPos;
                Rectangle area = Rectangle.FromLTRB(System.Math.Min(start.X, p.X), System.Math.Min(start.Y, p.Y),
                    System.Math.Max(start.X, p.X) + 1, System.Math.Max(start.Y, p.Y) + 1);
                _dragSelectPanel.UnselectButtons();
                foreach (RCPButtonOverlay bo in _dragSelectPanel.GetButtonOverlays())
                    if (bo.Boundary.IntersectsWith(area))
                        _dragSelectPanel.SelectButton(bo);
                repaint = true;
            }
            else if (InDraggingButtonsMode)
            {
                MoveMouseLocation = p;
                MoveButtonsToPanel = panel;
                MoveButtonsToOverlay = overlay;
                MoveButtonsFromPanel.MoveToPanel = panel;
                MoveButtonsFromPanel.MoveToOverlay = overlay;
                MoveButtonsFromPanel.MoveMouseLocation = p;
                repaint = true;
            }
            if (repaint)
                Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_dragSelectPanel != null)
            {
                _dragSelectPanel.DragSelectSubComponents = false;
                _dragSelectPanel = null;
            }
            else if (InDraggingButtonsMode)
            {
                RCPPanelObject fromPanel = MoveButtonsFromPanel;
                RCPButtonOverlay fromOverlay = MoveButtonsFromOverlay;
                fromPanel.DragMoveSubComponents = false;
                fromPanel.MoveToPanel = null;
                fromPanel.MoveFromOverlay = null;
                fromPanel.MoveToOverlay = null;
                if (MoveButtonsToOverlay == fromOverlay)
                {
                    // A click on a selected button without a move selects that button alone.
                    UnselectAll();
                    fromPanel.SelectButton(fromOverlay);
                }
                else if (MoveButtonsToOverlay != null)
                {
                    fromPanel.MoveButtonPosition(this, fromOverlay, MoveButtonsToPanel, MoveButtonsToOverlay);
                }
                InDraggingButtonsMode = false;
                MoveButtonsFromPanel = MoveButtonsToPanel = null;
                MoveButtonsFromOverlay = MoveButtonsToOverlay = null;
                Invalidate();
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            if (SetMouseOverOverlay(null))
                Invalidate();
        }

        /// <summary>
        /// Highlights the overlay (null for none) as the one under the mouse, and no other;
        /// returns true when any highlight changed.
        /// </summary>
        private bool SetMouseOverOverlay(RCPButtonOverlay overlay)
        {
            bool changed = false;
            if (LayoutSource == null)
                return false;
            foreach (LayoutObject lo in LayoutSource.GridObjects)
            {
                if (!(lo is RCPPanelObject))
                    continue;
                foreach (RCPButtonOverlay bo in ((RCPPanelObject)lo).GetButtonOverlays())
                {
                    if (bo.MouseOverButton == (bo == overlay))
                        continue;
                    if (bo == overlay)
                        bo.MouseOverHighlightButton();
                    else
                        bo.MouseOverUnhighlightButton();
                    changed = true;
                }
            }
            return changed;
        }
    }
}
