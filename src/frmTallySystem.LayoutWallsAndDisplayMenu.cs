/*
 * Handles mouse and drag-and-drop input for two layout surfaces on the main form: a monitor wall
 * of UMD display objects and a remote control panel layout. It also handles the context-menu
 * actions that change a selected display's type, text position and tally text size.
 * Double-clicking a display on the wall finds the UMD device for the clicked section and opens
 * frmUMDOverride beside the cursor. Changed text or raw control is then pushed through
 * ApplyTextOverrideAndUpdateTSI and ApplyRawControlAndUpdateTSI. On the panel layout, clicks,
 * double-clicks and drops go to the RCPPanelObject under the cursor, and RCP devices dropped on
 * empty space become new CameraDelegationPanel objects. The double-click stores layoutMenuObject,
 * which the text-position and size menu handlers read when a quad is selected; changes are
 * reported with SetModifiedSession(true).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Timer = System.Windows.Forms.Timer;
using System.Linq.Expressions;


namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        #region Monitor Wall Layout handlers

        /// <summary>
        /// Runs only when a layout is loaded, panning is off and the left button was used. It
        /// hit-tests the point, selects the object found, then either resolves a UMD device for a
        /// plain display or searches a quad's inner displays. If a device is found, it opens the
        /// override dialog and applies whatever the user changed.
        /// </summary>
        private void monitorWallControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                if (monitorWallControl.PanLayout == false)
                {
                    LayoutGrid grid = monitorWallControl.LayoutSource;

                    if (e.Button == MouseButtons.Left)
                    {
                        // Both drag modes are switched off before the hit test, so the grid is not
                        // left in a drag-select or drag-move state by this double-click.
                        grid.DragSelectMode = false;
                        grid.DragObjectsMode = false;

                        // Two coordinate systems are kept in form fields. The virtual location is
                        // in layout coordinates and is used for every hit test below. The absolute
                        // location is the current cursor position in screen coordinates and is
                        // used only to place the dialog.
                        virtualMouseLocation = monitorWallControl.GetVirtualMouseLocation(e);
                        absoluteMouseLocation = new Point(Control.MousePosition.X, Control.MousePosition.Y);

                        // Contains returns the layout object under the virtual point, or null when
                        // the double-click landed on empty space, in which case nothing else
                        // happens.
                        LayoutObject selectedObject = grid.Contains(virtualMouseLocation);
                        if (selectedObject != null)
                        {
                            // The clicked object replaces the whole selection and is repainted
                            // before the modal dialog opens, so the highlighted display is the one
                            // being edited.
                            grid.UnselectAll();
                            grid.SelectObject(selectedObject);
                            monitorWallControl.Invalidate();

                            // Plain displays look their device up through Tables by section. Quads
                            // use the device stored on the inner display that was hit.
                            if (selectedObject is DisplayObject)
                            {
                                if (selectedObject.ReferencedObject != null)
                                {
                                    // Stored for the text-position and tally-size menu handlers.
                                    // In this branch it is the display itself.
                                    layoutMenuObject = selectedObject;
                                    DisplayObject display = (DisplayObject)selectedObject;
                                    // The section under the cursor picks which device record is
                                    // fetched. The layout's referenced device supplies only the
                                    // port and serial number for the Tables lookup, so the device
                                    // edited below is the one Tables returns, not the layout's
                                    // copy.
                                    int selectedSection =
                                        display.GetSelectedSection(virtualMouseLocation);
                                    UMDDevice umdDeviceLayout =
                                        (UMDDevice)selectedObject.ReferencedObject;
                                    UMDDevice umdDevice = Tables.GetUMDDevice(umdDeviceLayout.Port,
                                        umdDeviceLayout.SerialNumberOnTSI, selectedSection);
                                    // Fallback for NoDisplay only: when the clicked section has no
                                    // device, sections 3, 2 and 1 are tried in that order and the
                                    // first hit is used. For example, if sections 1 and 2 both
                                    // exist but 3 does not, section 2 is used. For any other
                                    // display type, a missing device means no dialog opens.
                                    if (umdDevice == null)
                                    {
                                        if (display is NoDisplay)
                                        {
                                            for (int section = 3; section >= 1; section--)
                                            {
                                                umdDevice = Tables.GetUMDDevice(umdDeviceLayout.Port,
                                                    umdDeviceLayout.SerialNumberOnTSI, section);
                                                if (umdDevice != null)
                                                {
                                                    // found valid umd device not none 
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (umdDevice != null)
                                    {
                                        // A single override dialog instance is kept in
                                        // rawOverrideForm; any earlier one still alive is disposed
                                        // before a new one is built for this device.
                                        if ((rawOverrideForm != null) && (!rawOverrideForm.IsDisposed))
                                        {
                                            rawOverrideForm.Dispose();
                                        }

                                        rawOverrideForm = new frmUMDOverride(
                                            Config.DisplayObjectOverrideMethod, umdDevice);

                                        // Manual start position is required so the Location set
                                        // below is honoured instead of a default placement.
                                        rawOverrideForm.StartPosition = FormStartPosition.Manual;
                                        // The dialog opens at the cursor. Each axis is pulled back
                                        // when the dialog's far edge would reach the form's width
                                        // or height. For example, with a form width of 1200, a
                                        // dialog width of 400 and a cursor x of 900, 1300 >= 1200,
                                        // so x becomes 1200 - 400 - MACRO_EDITOR_TAB.
                                        int x = absoluteMouseLocation.X;
                                        int y = absoluteMouseLocation.Y;

                                        // check bounds of window
                                        if ((x + rawOverrideForm.Width) >= this.Width)
                                        {
                                            // go to other side
                                            x = this.Width - rawOverrideForm.Width - MACRO_EDITOR_TAB;
                                        }

                                        // Same rule vertically: if y plus the dialog height
                                        // reaches the form height, y is set to the form height
                                        // minus the dialog height minus MACRO_EDITOR_TAB.
                                        if ((y + rawOverrideForm.Height) >= this.Height)
                                        {
                                            // go to other side
                                            y = this.Height - rawOverrideForm.Height - MACRO_EDITOR_TAB;
                                        }

                                        rawOverrideForm.Location = new Point(x, y);
                                        // ShowDialog with this form as owner blocks until the
                                        // dialog closes; its result decides whether anything is
                                        // written back.
                                        DialogResult errorResult = rawOverrideForm.ShowDialog(this);

                                        // Changes are applied only when the dialog still exists
                                        // and was not cancelled; any other result counts as
                                        // accepted. For each override method, the dialog value is
                                        // compared with the device's current value and an apply
                                        // call is made only on a difference, so closing without
                                        // edits writes nothing. An override method outside the
                                        // three handled values applies nothing.
                                        if ((!rawOverrideForm.IsDisposed) &&
                                            !(errorResult == DialogResult.Cancel))
                                        {
                                            // user override dialog result was not cancelled
                                            if (Config.DisplayObjectOverrideMethod ==
                                                DisplayObjectOverrideTypes.TEXT_OVERRIDE)
                                            {
                                                // Text-only mode: only the text value is compared,
                                                // and raw control is left alone even if the dialog
                                                // changed it.
                                                if (rawOverrideForm.UserTextOverride !=
                                                    umdDevice.ControlOverride)
                                                {
                                                    // user override text does not match existing
                                                    ApplyTextOverrideAndUpdateTSI(umdDevice,
                                                        rawOverrideForm.UserTextOverride);
                                                }
                                            }
                                            else if (Config.DisplayObjectOverrideMethod ==
                                                     DisplayObjectOverrideTypes.RAW_CONTROL)
                                            {
                                                // Raw-control-only mode: only the raw control value
                                                // is compared and applied.
                                                if (rawOverrideForm.UserRawControl !=
                                                    umdDevice.UserDefinedRawControl)
                                                {
                                                    // user override raw control does not match existing
                                                    ApplyRawControlAndUpdateTSI(umdDevice,
                                                        rawOverrideForm.UserRawControl);
                                                }
                                            }
                                            else if (Config.DisplayObjectOverrideMethod ==
                                                     DisplayObjectOverrideTypes.TEXT_AND_RAW_CONTROL)
                                            {
                                                // check for update for both
                                                if (rawOverrideForm.UserTextOverride !=
                                                    umdDevice.ControlOverride)
                                                {
                                                    // user override does not match existing
                                                    ApplyTextOverrideAndUpdateTSI(umdDevice,
                                                        rawOverrideForm.UserTextOverride);
                                                }

                                                // In combined mode the two checks are independent,
                                                // so zero, one or both apply calls can run, with
                                                // text always applied before raw control.
                                                if (rawOverrideForm.UserRawControl !=
                                                    umdDevice.UserDefinedRawControl)
                                                {
                                                    // user override does not match existing
                                                    ApplyRawControlAndUpdateTSI(umdDevice,
                                                        rawOverrideForm.UserRawControl);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (selectedObject is Quad16x9Object)
                            {
                                // Inner displays are checked in index order and the first whose
                                // area contains the virtual point is used. layoutMenuObject is set
                                // to that inner display even when it has no device, so later menu
                                // actions on the quad target it.
                                Quad16x9Object quad16x9 = (Quad16x9Object)selectedObject;
                                for (int i = 0; i < quad16x9.TotalObjects; i++)
                                {
                                    if (quad16x9.GetContainerItem(i).displayObject.Contains(
                                            virtualMouseLocation))
                                    {
                                        layoutMenuObject = quad16x9.GetContainerItem(i).displayObject;
                                        DisplayObject display =
                                            quad16x9.GetContainerItem(i).displayObject;
                                        // Unlike the plain-display branch, the device comes
                                        // straight from the inner display's ReferencedObject, with
                                        // no Tables lookup and no section selection.
                                        UMDDevice umdDevice =
                                            (UMDDevice)quad16x9.GetContainerItem(i)
                                                .displayObject.ReferencedObject;
                                        if (umdDevice != null)
                                        {
                                            // Same single-instance rule as above: any live earlier
                                            // dialog is disposed first.
                                            if ((rawOverrideForm != null) && (!rawOverrideForm.IsDisposed))
                                            {
                                                rawOverrideForm.Dispose();
                                            }

                                            // The dialog is built and placed exactly as in the
                                            // plain-display branch, at the cursor and pulled back
                                            // from the form's right and bottom edges.
                                            rawOverrideForm = new frmUMDOverride(
                                                Config.DisplayObjectOverrideMethod, umdDevice);

                                            // Manual positioning again, so the computed Location
                                            // takes effect.
                                            rawOverrideForm.StartPosition = FormStartPosition.Manual;
                                            int x = absoluteMouseLocation.X;
                                            int y = absoluteMouseLocation.Y;

                                            // check bounds of window
                                            if ((x + rawOverrideForm.Width) >= this.Width)
                                            {
                                                // go to other side
                                                x = this.Width - rawOverrideForm.Width -
                                                    MACRO_EDITOR_TAB;
                                            }

                                            // Vertical pull-back mirrors the horizontal one above.
                                            if ((y + rawOverrideForm.Height) >= this.Height)
                                            {
                                                // go to other side
                                                y = this.Height - rawOverrideForm.Height - MACRO_EDITOR_TAB;
                                            }

                                            rawOverrideForm.Location = new Point(x, y);
                                            // Modal, owned by this form; the result below gates
                                            // every write.
                                            DialogResult errorResult = rawOverrideForm.ShowDialog(this);

                                            // Same accept rule and per-method comparisons as the
                                            // plain-display branch, applied to the inner display's
                                            // device.
                                            if ((!rawOverrideForm.IsDisposed) &&
                                                !(errorResult == DialogResult.Cancel))
                                            {
                                                // user override dialog result was not cancelled
                                                if (Config.DisplayObjectOverrideMethod ==
                                                    DisplayObjectOverrideTypes.TEXT_OVERRIDE)
                                                {
                                                    // Text-only mode compares and applies just the text
                                                    // value.
                                                    if (rawOverrideForm.UserTextOverride !=
                                                        umdDevice.ControlOverride)
                                                    {
                                                        // user override text does not match existing
                                                        ApplyTextOverrideAndUpdateTSI(umdDevice,
                                                            rawOverrideForm.UserTextOverride);
                                                    }
                                                }
                                                else if (Config.DisplayObjectOverrideMethod ==
                                                    DisplayObjectOverrideTypes.RAW_CONTROL)
                                                {
                                                    // Raw-control-only mode compares and applies just
                                                    // the raw control value.
                                                    if (rawOverrideForm.UserRawControl !=
                                                        umdDevice.UserDefinedRawControl)
                                                    {
                                                        // user override raw control does not match existing
                                                        ApplyRawControlAndUpdateTSI(umdDevice,
                                                            rawOverrideForm.UserRawControl);
                                                    }
                                                }
                                                else if (Config.DisplayObjectOverrideMethod ==
                                                    DisplayObjectOverrideTypes.TEXT_AND_RAW_CONTROL)
                                                {
                                                    // check for update for both
                                                    if (rawOverrideForm.UserTextOverride !=
                                                        umdDevice.ControlOverride)
                                                    {
                                                        // user override does not match existing
                                                        ApplyTextOverrideAndUpdateTSI(umdDevice,
                                                            rawOverrideForm.UserTextOverride);
                                                    }

                                                    // Second independent check of the combined mode;
                                                    // text, if changed, has already been applied.
                                                    if (rawOverrideForm.UserRawControl !=
                                                        umdDevice.UserDefinedRawControl)
                                                    {
                                                        // user override does not match existing
                                                        ApplyRawControlAndUpdateTSI(umdDevice,
                                                            rawOverrideForm.UserRawControl);
                                                    }
                                                }
                                            }

                                            // Stops after the first inner display that had a
                                            // device, so at most one dialog opens per
                                            // double-click. If the matching inner display had no
                                            // device, the loop goes on to test the remaining
                                            // items.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
        #region Remote Control Panel Layout handlers

        /// <summary>
        /// Single clicks on the panel layout are not handled here; they are forwarded to the
        /// RCPPanelObject under the cursor, and clicks on any other object or on empty space are
        /// ignored.
        /// </summary>
        private void RCPLayoutWall_MouseClick(object sender, MouseEventArgs e)
        {
            // The point is converted to layout coordinates so it can be hit-tested against the
            // grid's objects.
            Point virtualMouseLocation = ((MonitorWallControl)sender).GetVirtualMouseLocation(e);

            if (((MonitorWallControl)sender).LayoutSource != null)
            {
                LayoutGrid grid = ((MonitorWallControl)sender).LayoutSource;
                LayoutObject selectedObject = grid.Contains(virtualMouseLocation);
                 
                if (selectedObject != null)
                {
                    if (selectedObject is RCPPanelObject)
                    {
                        // click events are processed by the RCPPanelObject
                        ((RCPPanelObject)selectedObject).OnMouseClick(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the properties dialog for the panel button under the cursor. It is ignored while
        /// groups are being reordered or for non-left buttons, and DragOverButtons is cleared first
        /// so no drag highlight stays up behind the dialog.
        /// </summary>
        private void RCPLayoutWall_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // check if form is not in reorder mode first
            if (((RCPLayoutControl)sender).ReOrderGroupFlag == false)
            {
                ((RCPLayoutControl)sender).DragOverButtons = false;

                if (e.Button == MouseButtons.Left)
                {
                    if (((RCPLayoutControl)sender).LayoutSource != null)
                    {
                        // Hit testing uses layout (virtual) coordinates, both for the panel and
                        // for the button overlay within it.
                        Point virtualMouseLocation = ((RCPLayoutControl)sender).GetVirtualMouseLocation(e);

                        LayoutObject selectedObject;
                        if ((selectedObject =
                                ((RCPLayoutControl)sender).LayoutSource.Contains(virtualMouseLocation)) !=
                            null)
                        {
                            // Only panel objects react; a double-click on any other layout object
                            // does nothing.
                            if (selectedObject is RCPPanelObject)
                            {
                                object layoutMenuObject = selectedObject.ReferencedObject;
                                RCPPanelObject panelObject = (RCPPanelObject)selectedObject;
                                RCPButtonOverlay buttonOverlay =
                                    panelObject.GetRCPButtonOverlay(virtualMouseLocation);

                                // A double-click that misses every button on the panel does
                                // nothing (there is no overlay there; it threw before).
                                if (buttonOverlay != null && buttonOverlay.RCPButton != null)
                                {
                                    // The dialog edits the RCPButton held by the overlay under the
                                    // cursor.
                                    frmRCPButtonProperties buttonPropertiesForm =
                                        new frmRCPButtonProperties(buttonOverlay.RCPButton);

                                    // Shown without an owner; only DialogResult.Yes counts as a
                                    // change, and any other result leaves the session's modified
                                    // flag as it was.
                                    DialogResult result = buttonPropertiesForm.ShowDialog();

                                    if (result == DialogResult.Yes)
                                    {
                                        SetModifiedSession(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completes a drop on the panel layout. A drop on a panel goes to that panel in one of
        /// three ways, depending on the button under the cursor. A drop of RCP devices on empty
        /// space creates new panels. Everything else is ignored. All branches report through the
        /// local modified flag, and the session is marked once at the end.
        /// </summary>
        private void RCPLayoutWall_DragDrop(object sender, DragEventArgs e)
        {
            bool modified = false;
            ((RCPLayoutControl)sender).DragOverButtons = false;

            if (((RCPLayoutControl)sender).LayoutSource != null)
            {
                // DragEventArgs carries screen coordinates, so they are converted to client
                // coordinates and then to layout coordinates. The panel drop handlers receive the
                // client values, while hit tests use the virtual ones.
                Point clientMouseLocation =
                    ((RCPLayoutControl)sender).PointToClient(new Point(e.X, e.Y));
                Point virtualMouseLocation =
                    ((RCPLayoutControl)sender).GetVirtualMouseLocation(clientMouseLocation.X,
                        clientMouseLocation.Y);

                LayoutObject selectedObject;

                // Only the first data format is read, and its payload is cast directly to a list
                // of tree nodes.
                string[] s = e.Data.GetFormats();
                if (((e.Data.GetDataPresent(s[0], false) == true)))
                {
                    List<TreeNode> sourceData = (List<TreeNode>)e.Data.GetData(s[0]);
                    // BuildDragDropRequest turns the dragged tree nodes into a DragDropObject
                    // whose Reference entries are the dropped items.
                    DragDropObject dropData = BuildDragDropRequest(sourceData);

                    // only use first item dropped to create DragDropObject
                    if (dropData != null)
                    {
                        // With at least one reference present, the first reference's type decides
                        // how a drop on empty space is treated.
                        if (dropData.ObjectCount > 0)
                        {
                            DragDropObjectType dragDropObjectType = dropData.Reference[0].type;

                            if ((selectedObject =
                                    ((RCPLayoutControl)sender).LayoutSource.Contains(
                                        virtualMouseLocation)) != null)
                            {
                                // Only panels accept drops; a drop on any other layout object
                                // leaves modified false.
                                if (selectedObject is RCPPanelObject)
                                {
                                    object layoutMenuObject = selectedObject.ReferencedObject;
                                    RCPPanelObject panelObject = (RCPPanelObject)selectedObject;
                                    RCPButtonOverlay buttonOverlay =
                                        panelObject.GetRCPButtonOverlay(virtualMouseLocation);

                                    // When the button under the cursor is part of this panel's
                                    // selection, the drop goes to every panel in the grid. Each
                                    // panel's result is combined with OR, so a true from any one
                                    // of them marks the layout modified.
                                    if (panelObject.SelectedButtons().Contains(buttonOverlay))
                                    {
                                        foreach (LayoutObject objectInLayout in ((RCPLayoutControl)
                                                sender).LayoutSource.GridObjects)
                                        {
                                            if (objectInLayout is RCPPanelObject)
                                            {
                                                // Any panel's change marks the layout modified.
                                                modified |= objectInLayout
                                                    .OnDragDropToSelectedObjects(sender,
                                                        clientMouseLocation.X,
                                                        clientMouseLocation.Y, dropData,
                                                        ref layoutMenuObject);
                                            }
                                        }
                                    }
                                    // A drop on the panel off its buttons has no overlay; it threw.
                                    else if ((buttonOverlay != null) && (buttonOverlay.RCPButton != null) &&
                                             (buttonOverlay.RCPButton.Group != null))
                                    {
                                        // A button that belongs to a group sends the drop to the
                                        // hit panel's grouped-object handler instead.
                                        modified = selectedObject.OnDragDropToGroupedObjects(sender,
                                            clientMouseLocation.X, clientMouseLocation.Y, dropData,
                                            ref layoutMenuObject);
                                    }
                                    else
                                    {
                                        // Any other drop on a panel, including one that misses its
                                        // buttons, goes to the plain OnDragDrop of that panel.
                                        modified = selectedObject.OnDragDrop(sender,
                                            clientMouseLocation.X, clientMouseLocation.Y, dropData,
                                            ref layoutMenuObject);
                                    }
                                }
                            }
                            else
                            {
                                // On empty space only RCP device drops do anything; every dropped
                                // reference is examined, not only the first, and references that
                                // are not RCPDevice are skipped.
                                if (dragDropObjectType == DragDropObjectType.RCP_DEVICE)
                                {
                                    foreach (TargetReferenceObject targetReferenceObject in
                                             dropData.Reference)
                                    {
                                        if (targetReferenceObject.reference is RCPDevice)
                                        {
                                            // A panel is created only for a device that no panel
                                            // already shows. The new panel takes the next ID after
                                            // the largest existing one, and starts at the drop
                                            // point divided into grid cells by integer division.
                                            // With a grid unit of 10, a drop at (125, 47) would
                                            // give cell (12, 4) before FindFreeVerticalSpot
                                            // replaces it.
                                            if (((RCPLayoutControl)sender).GetRCPPanelObject(
                                                    (RCPDevice)targetReferenceObject.reference) == null)
                                            {
                                                // free spot not found - so add a new one
                                                CameraDelegationPanel cameraButtonPanel =
                                                    new CameraDelegationPanel(RCPLayoutWall,
                                                        RCPLayoutWall.GetCurrentRCPLayout(),
                                                        (RCPDevice)targetReferenceObject.reference,
                                                        RCPLayout.GetLargestPanelID() + 1,
                                                        virtualMouseLocation.X / LayoutGrid.GRID_UNIT,
                                                        virtualMouseLocation.Y / LayoutGrid.GRID_UNIT);
                                                // FindFreeVerticalSpot gives a free position in grid
                                                // cells, which is multiplied by LayoutGrid.GRID_UNIT to
                                                // get layout coordinates.
                                                Point newLocation =
                                                    ((RCPLayoutControl)sender).LayoutSource
                                                    .FindFreeVerticalSpot(cameraButtonPanel);
                                                // Converts the free grid cell back to layout
                                                // coordinates; cell (3, 5) with a grid unit of 10
                                                // would give Left 30 and Top 50.
                                                cameraButtonPanel.Left = newLocation.X * LayoutGrid.GRID_UNIT;
                                                cameraButtonPanel.Top = newLocation.Y * LayoutGrid.GRID_UNIT;

                                                ((RCPLayoutControl)sender).LayoutSource
                                                    .AddLayoutObject(cameraButtonPanel, null);

                                                // Set per created panel; when every dropped device
                                                // already has a panel, the flag stays false and only
                                                // messages are shown.
                                                modified = true;
                                            }
                                            else
                                            {
                                                // One information box per device that already has a
                                                // panel; the loop then continues with any remaining
                                                // dropped devices.
                                                MessageBox.Show(
                                                    "RCP device " + ((RCPDevice)targetReferenceObject.reference)
                                                    .Name +
                                                    " has already been assigned to a panel within the Remote Control Panel Layout",
                                                    "RCP Device Exists", MessageBoxButtons.OK,
                                                    MessageBoxIcon.Information);
                                            }
                                        }
                                    }

                                    // recalc total control size (including panels)
                                    ((RCPLayoutControl)sender).UpdateTotalControlSize();
                                }
                            }
                        }
                    }
                }
            }

            // indicate layout was changed
            if (modified)
            {
                // Single point where a drop marks the session modified, after all panel handlers
                // and panel creation have run.
                SetModifiedSession(true);
            }
        }

        /// <summary>
        /// Runs repeatedly while a drag moves over the panel layout. DragOverButtons is reset on
        /// every call and set again only when the cursor is over an object and the data is a
        /// tree-node list. Highlights on other panels are cleared, and the repaint at the end shows
        /// the current state.
        /// </summary>
        private void RCPLayoutWall_DragOver(object sender, DragEventArgs e)
        {
            ((RCPLayoutControl)sender).DragOverButtons = false;

            // Without a loaded layout nothing is reset beyond DragOverButtons and no repaint
            // happens.
            LayoutGrid grid = ((RCPLayoutControl)sender).LayoutSource;
            if (grid != null)
            {
                Point clientMouseLocation =
                    ((RCPLayoutControl)sender).PointToClient(new Point(e.X, e.Y));
                Point virtualMouseLocation =
                    ((RCPLayoutControl)sender)
                    .GetVirtualMouseLocation(clientMouseLocation.X, clientMouseLocation.Y);
                LayoutObject selectedObject;

                // Over an object, the selection is cleared and every other panel drops its
                // mouse-over highlight, so only the panel under the cursor can show one.
                if ((selectedObject = grid.Contains(virtualMouseLocation)) != null)
                {
                    grid.UnselectAll();
                    foreach (LayoutObject objectInLayout in grid.GridObjects)
                    {
                        if (objectInLayout is RCPPanelObject)
                        {
                            if (objectInLayout != selectedObject)
                            {
                                ((RCPPanelObject)objectInLayout).UnhighlightMouseOverButtons();
                            }
                        }
                    }

                    // The first data format is read here too, matching the drop handler.
                    string[] s = e.Data.GetFormats();
                    // DragOverButtons is set only when the dragged data is a tree-node list, so a
                    // drag with no readable data leaves buttons unhighlighted.
                    if (e.Data.GetData(s[0]) is List<TreeNode>)
                    {
                        List<TreeNode> sourceData = (List<TreeNode>)e.Data.GetData(s[0]);
                        // The drag request is rebuilt from the tree nodes on each drag-over event
                        // and passed to the hovered object with virtual coordinates.
                        DragDropObject dropData = BuildDragDropRequest(sourceData);

                        ((RCPLayoutControl)sender).DragOverButtons = true;
                        selectedObject.OnDragOver(sender, virtualMouseLocation.X, virtualMouseLocation.Y,
                            dropData);
                    }
                }
                else
                {
                    // Off every object, all panels clear both their assigned-group and mouse-over
                    // highlights, and the control's group and selection hover state is reset.
                    grid.UnselectAll();
                    foreach (LayoutObject objectInLayout in grid.GridObjects)
                    {
                        if (objectInLayout is RCPPanelObject)
                        {
                            ((RCPPanelObject)objectInLayout).UnhighlightAssignedGroupButtons();
                            ((RCPPanelObject)objectInLayout).UnhighlightMouseOverButtons();
                        }
                    }

                    ((RCPLayoutControl)sender).MouseOverGroup = null;
                    ((RCPLayoutControl)sender).MouseOverSelection = false;
                }

                ((RCPLayoutControl)sender).Invalidate();
            }
        }

        /// <summary>
        /// Accepts a drag only outside reorder mode, by handing the event to DoDragAcceptance with
        /// the format identifiers this surface takes; e is passed by reference so that helper can
        /// set the drag effect.
        /// </summary>
        private void RCPLayoutWall_DragEnter(object sender, DragEventArgs e)
        {
            // check if form is not in reorder mode first
            if (((RCPLayoutControl)sender).ReOrderGroupFlag == false)
            {
                // pass in list of potential drag drop string ids
                DoDragAcceptance(ref e, new string[]
                {
                    "GlobalExpression",
                    "GPIExpression",
                    "RCPLEDExpression",
                    "UMDExpression",
                    "OutputControlExpression",
                    "ResourceItemIn",
                    "InputDefinition",
                    "Source",
                    "Destination",
                    "RCPDevice",
                    "RCPMacro",
                    "TallyArea",
                    "TallyType",
                    "GPIInput",
                    "RCPButtonGroups",
                    "PortsRTR"
                });
            }
            else
            {
                // In reorder mode the effect is None, so the cursor shows no drop and DragDrop is
                // not raised.
                e.Effect = DragDropEffects.None; // invalid
            }
        }

        /// <summary>
        /// Leaving the control drops the button-drag flag and, when a layout is loaded, clears its
        /// selection and repaints.
        /// </summary>
        private void RCPLayoutWall_DragLeave(object sender, EventArgs e)
        {
            ((RCPLayoutControl)sender).DragOverButtons = false;
            if (((RCPLayoutControl)sender).LayoutSource != null)
            {
                ((RCPLayoutControl)sender).LayoutSource.UnselectAll();
                ((RCPLayoutControl)sender).Invalidate();
            }
        }

        #endregion

        #region Display Menu handler

        /// <summary>
        /// Keeps the above and below menu items mutually exclusive: below mirrors textIsBelow and
        /// above is derived from below's checked state.
        /// </summary>
        private void
            UpdateBelowDisplayContext(
                bool
                    textIsBelow) // handles earlier flag changes that are referenced by other context menu items
        {
            belowDisplayMenuItem.Checked = textIsBelow;
            aboveDisplayMenuItem.Checked = !belowDisplayMenuItem.Checked;
        }

        /// <summary>
        /// Clears all six display-type items, then checks the one matching displayType; a type with
        /// no item in this list leaves all six unchecked.
        /// </summary>
        private void
            UpdateDisplayTypeContext(
                LayoutObjectType
                    displayType) // handles earlier flag changes that are referenced by other context menu items
        {
            // The array covers only these six items; it is used solely to clear their check marks
            // in one pass.
            ToolStripMenuItem[] displayTypeMenuItems = new ToolStripMenuItem[]
            {
                noneDisplayMenuItem,
                single16x9DisplayMenuItem,
                singleDisplayMenuItem,
                dualDisplayMenuItem,
                tripleDisplayMenuItem,
                quad16x9DisplayMenuItem
            };

            foreach (ToolStripMenuItem menuItem in displayTypeMenuItems)
            {
                menuItem.Checked = false;
            }

            if (displayType == LayoutObjectType.UMD_NONE)
            {
                noneDisplayMenuItem.Checked = true;
            }
            else if (displayType == LayoutObjectType.UMD_SINGLE_16x9)
            {
                single16x9DisplayMenuItem.Checked = true;
            }
            else if (displayType == LayoutObjectType.UMD_SINGLE_4x3)
            {
                singleDisplayMenuItem.Checked = true;
            }
            else if (displayType == LayoutObjectType.UMD_DUAL_4x3)
            {
                dualDisplayMenuItem.Checked = true;
            }
            else if (displayType == LayoutObjectType.UMD_TRIPLE_4x3)
            {
                tripleDisplayMenuItem.Checked = true;
            }
            else if (displayType == LayoutObjectType.UMD_QUAD_16x9)
            {
                quad16x9DisplayMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// Each size item is checked exactly when its value matches, so at most one is checked. The
        /// custom item stands for ENTIRE_DISPLAY, and a value outside these four leaves none
        /// checked.
        /// </summary>
        private void UpdateTallyTextSizeContext(
            DisplayObject.TallySize
                tallySize) // handles earlier flag changes that are referenced by other context menu items
        {
            normalToolStripMenuItem.Checked = (tallySize == DisplayObject.TallySize.NORMAL);
            largerToolStripMenuItem.Checked = (tallySize == DisplayObject.TallySize.LARGER);
            largestToolStripMenuItem.Checked = (tallySize == DisplayObject.TallySize.LARGEST);
            customToolStripMenuItem.Checked = (tallySize == DisplayObject.TallySize.ENTIRE_DISPLAY);
        }

        /// <summary>
        /// Swaps a grid object for a new object of layoutObjectType at the same index in
        /// GridObjects, so its place in the list is kept. It returns the new object, returns the
        /// original when a quad is asked to stay a quad, and returns null when the original is not
        /// in the grid or is neither a DisplayObject nor a Quad16x9Object. Callers cast the result
        /// and check it for null.
        /// </summary>
        private LayoutObject ReplaceDisplayInLayout(MonitorWall monitorWall,
            LayoutObject originalObject,
            LayoutObjectType layoutObjectType) // handles context menu display type changes
        {
            LayoutGrid grid = monitorWall.Layout;

            // Quad to quad returns the same instance with no replacement and no repaint.
            if (originalObject is Quad16x9Object && layoutObjectType == LayoutObjectType.UMD_QUAD_16x9)
            {
                // ALL QUAD DISPLAYS ARE 16x9 - no change
                return originalObject;
            }

            // The original is matched by reference, not by equality of position or type.
            for (int i = 0; i < grid.GridObjects.Count; i++)
            {
                LayoutObject obj = grid.GridObjects[i];
                if (obj == originalObject)
                {
                    if (originalObject is DisplayObject)
                    {
                        DisplayObject display = (DisplayObject)obj;

                        LayoutObject replacementObject;
                        // Display to quad: the quad is built at the display's grid cell, because
                        // Left and Top are divided by GRID_UNIT, and only section 1 text carries
                        // over into the first inner display, so section 2 and 3 text is dropped.
                        if (layoutObjectType == LayoutObjectType.UMD_QUAD_16x9)
                        {
                            // The quad's first inner display takes over the device reference and
                            // the section 1 text.
                            Quad16x9Object quadObject = new Quad16x9Object(obj.Left / LayoutGrid.GRID_UNIT, obj.Top / LayoutGrid.GRID_UNIT);
                            // The quad is linked to the grid directly because it enters
                            // GridObjects by index assignment below, not through AddLayoutObject.
                            quadObject.ParentGrid = grid;

                            ContainerItem contaninerItem = quadObject.GetContainerItem(0);
                            contaninerItem.displayObject.ReferencedObject = originalObject.ReferencedObject;

                            quadObject.SetSectionText(1, display.Section1Text);
                            replacementObject = quadObject;
                        }
                        else
                        {
                            // instantiate new object
                            DisplayObject changedObject = monitorWall.Layout.CreateDisplayLayoutObject(
                                layoutObjectType, display.TextIsBelow, display.TallyTextSize,
                                display.CustomFontSize);

                            changedObject.Left = obj.Left;
                            changedObject.Top = obj.Top;
                            changedObject.ReferencedObject = obj.ReferencedObject;
                            changedObject.Section1Text = display.Section1Text;
                            changedObject.Section2Text = display.Section2Text;
                            changedObject.Section3Text = display.Section3Text;
                            replacementObject = (LayoutObject)changedObject;
                        }

                        // The old object is replaced in place, so it is no longer part of the grid
                        // after this line.
                        grid.GridObjects[i] = replacementObject;

                        // adjust layout since a new display may intersect with another display
                        if (grid.IntersectsWith(replacementObject.Boundary, replacementObject))
                        {
                            // A new type can be larger than the old one. If its bounds now overlap
                            // another object, it is moved to the free spot FindFreeVerticalSpot
                            // returns in grid cells, converted to layout coordinates.
                            Point newLocation = grid.FindFreeVerticalSpot(replacementObject);
                            replacementObject.Left = newLocation.X * LayoutGrid.GRID_UNIT;
                            replacementObject.Top = newLocation.Y * LayoutGrid.GRID_UNIT;
                        }

                        // Repaints the wall so the replacement is drawn.
                        monitorWallControl.Invalidate();

                        return replacementObject;
                    }
                    else if (originalObject is Quad16x9Object)
                    {
                        Quad16x9Object quadObject = (Quad16x9Object)originalObject;
                        // Quad to display: the first inner item that has a display supplies text
                        // position, sizes, device reference and section 1 text. The method returns
                        // inside the loop, so the other inner displays are discarded.
                        for (int j = 0; j < quadObject.TotalObjects; j++)
                        {
                            ContainerItem containerItem = quadObject.GetContainerItem(j);
                            if (containerItem.displayObject != null)
                            {
                                DisplayObject display = containerItem.displayObject;

                                // instantiate new object
                                DisplayObject changedObject = monitorWall.Layout.CreateDisplayLayoutObject(
                                    layoutObjectType, display.TextIsBelow, display.TallyTextSize,
                                    display.CustomFontSize);

                                // The new display takes the quad's own position, not the inner
                                // display's.
                                changedObject.Left = obj.Left;
                                changedObject.Top = obj.Top;
                                changedObject.ReferencedObject = display.ReferencedObject;
                                changedObject.Section1Text = display.Section1Text;
                                // Replaces the quad at its index in the grid.
                                grid.GridObjects[i] = (LayoutObject)changedObject;

                                // adjust layout since a new display may intersect with another display
                                if (grid.IntersectsWith(changedObject.Boundary, changedObject))
                                {
                                    // Same overlap rule as above: an overlapping replacement moves
                                    // to a free spot converted from grid cells.
                                    Point newLocation = grid.FindFreeVerticalSpot(changedObject);
                                    changedObject.Left = newLocation.X * LayoutGrid.GRID_UNIT;
                                    changedObject.Top = newLocation.Y * LayoutGrid.GRID_UNIT;
                                }

                                monitorWallControl.Invalidate();

                                return changedObject;
                            }
                        }
                    }
                }
            }

            // Reached when the original was not found in the grid, was null, or was a quad with no
            // inner display.
            return null;
        }

        /// <summary>
        /// Every display-type menu item follows this pattern: replace the main selected object,
        /// rebind its sections to its UMD device if it has one, then select the new instance,
        /// repaint and mark the session modified. Because the old instance is gone from the grid,
        /// selecting the returned object is needed to keep a valid selection. With no selection,
        /// ReplaceDisplayInLayout returns null and nothing happens.
        /// </summary>
        private void noneDisplayMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                DisplayObject display = (DisplayObject)ReplaceDisplayInLayout(currentMonitorWall,
                    monitorWallControl.LayoutSource.MainSelectedObject,
                    LayoutObjectType.UMD_NONE);
                if (display != null)
                {
                    if (display.ReferencedObject != null)
                    {
                        // Section references are rebuilt because the new display type may have a
                        // different number of sections than the old one.
                        display.AssignDisplaySectionReferences((UMDDevice)display.ReferencedObject);
                    }

                    monitorWallControl.LayoutSource.UnselectAll();
                    monitorWallControl.LayoutSource.SelectObject((LayoutObject)display);
                    monitorWallControl.Invalidate();
                    // Marked modified whenever a replacement happened, even when the chosen type
                    // equals the current one, since a new object is still created.
                    SetModifiedSession(true);
                }
            }
        }

        /// <summary>
        /// Converts the selected display into a quad. When the selection is already a quad, the
        /// same quad comes back and still has its references reassigned, is reselected and marks
        /// the session modified.
        /// </summary>
        private void quad16x9DisplayMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                Quad16x9Object quad = (Quad16x9Object)ReplaceDisplayInLayout(currentMonitorWall,
                    monitorWallControl.LayoutSource.MainSelectedObject,
                    LayoutObjectType.UMD_QUAD_16x9);
                if (quad != null)
                {
                    // Only the first inner display carries a device after conversion, so only its
                    // sections are rebound.
                    if (quad.GetContainerItem(0).displayObject.ReferencedObject != null)
                    {
                        quad.GetContainerItem(0).displayObject.AssignDisplaySectionReferences(
                            (UMDDevice)quad.GetContainerItem(0).displayObject.ReferencedObject);
                    }

                    monitorWallControl.LayoutSource.UnselectAll();
                    // The quad itself is selected, not one of its inner displays.
                    monitorWallControl.LayoutSource.SelectObject((LayoutObject)quad);
                    monitorWallControl.Invalidate();
                    SetModifiedSession(true);
                }
            }
        }

        /// <summary>
        /// Same pattern for the VxV16 type; this type has no entry in UpdateDisplayTypeContext, so
        /// that helper would leave every type item unchecked for it.
        /// </summary>
        private void singleVxV16DisplayMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                DisplayObject display = (DisplayObject)ReplaceDisplayInLayout(currentMonitorWall,
                    monitorWallControl.LayoutSource.MainSelectedObject,
                    LayoutObjectType.UMD_VXV16_4x3);
                if (display != null)
                {
                    if (display.ReferencedObject != null)
                    {
                        // Rebinds the new display's sections to its device when a device is
                        // referenced.
                        display.AssignDisplaySectionReferences((UMDDevice)display.ReferencedObject);
                    }

                    monitorWallControl.LayoutSource.UnselectAll();
                    monitorWallControl.LayoutSource.SelectObject((LayoutObject)display);
                    monitorWallControl.Invalidate();
                    SetModifiedSession(true);
                }
            }
        }

        /// <summary>
        /// Same replace, rebind, reselect and mark-modified pattern for the single 16x9 type.
        /// </summary>
        private void single16x9DisplayMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                DisplayObject display = (DisplayObject)ReplaceDisplayInLayout(currentMonitorWall,
                    monitorWallControl.LayoutSource.MainSelectedObject,
                    LayoutObjectType.UMD_SINGLE_16x9);
                if (display != null)
                {
                    if (display.ReferencedObject != null)
                    {
                        // Rebinds sections only when a device is referenced; a display without one
                        // is still replaced and selected.
                        display.AssignDisplaySectionReferences((UMDDevice)display.ReferencedObject);
                    }

                    monitorWallControl.LayoutSource.UnselectAll();
                    monitorWallControl.LayoutSource.SelectObject((LayoutObject)display);
                    monitorWallControl.Invalidate();
                    SetModifiedSession(true);
                }
            }
        }

        /// <summary>
        /// Same pattern for the single 4x3 type.
        /// </summary>
        private void singleDisplayMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                DisplayObject display = (DisplayObject)ReplaceDisplayInLayout(currentMonitorWall,
                    monitorWallControl.LayoutSource.MainSelectedObject,
                    LayoutObjectType.UMD_SINGLE_4x3);
                if (display != null)
                {
                    if (display.ReferencedObject != null)
                    {
                        // Section rebinding follows the replacement so the new object's sections
                        // point at the device.
                        display.AssignDisplaySectionReferences((UMDDevice)display.ReferencedObject);
                    }

                    monitorWallControl.LayoutSource.UnselectAll();
                    monitorWallControl.LayoutSource.SelectObject((LayoutObject)display);
                    monitorWallControl.Invalidate();
                    SetModifiedSession(true);
                }
            }
        }

        /// <summary>
        /// Same pattern for the dual 4x3 type.
        /// </summary>
        private void dualDisplayMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                DisplayObject display = (DisplayObject)ReplaceDisplayInLayout(currentMonitorWall,
                    monitorWallControl.LayoutSource.MainSelectedObject,
                    LayoutObjectType.UMD_DUAL_4x3);
                if (display != null)
                {
                    if (display.ReferencedObject != null)
                    {
                        // The device reference copied over during replacement is used to rebuild
                        // the section links.
                        display.AssignDisplaySectionReferences((UMDDevice)display.ReferencedObject);
                    }

                    monitorWallControl.LayoutSource.UnselectAll();
                    monitorWallControl.LayoutSource.SelectObject((LayoutObject)display);
                    monitorWallControl.Invalidate();
                    SetModifiedSession(true);
                }
            }
        }

        /// <summary>
        /// Same pattern for the triple 4x3 type.
        /// </summary>
        private void tripleDisplayMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                DisplayObject display = (DisplayObject)ReplaceDisplayInLayout(currentMonitorWall,
                    monitorWallControl.LayoutSource.MainSelectedObject,
                    LayoutObjectType.UMD_TRIPLE_4x3);
                if (display != null)
                {
                    if (display.ReferencedObject != null)
                    {
                        // Section rebinding follows the replacement, as in the other type
                        // handlers.
                        display.AssignDisplaySectionReferences((UMDDevice)display.ReferencedObject);
                    }

                    monitorWallControl.LayoutSource.UnselectAll();
                    monitorWallControl.LayoutSource.SelectObject((LayoutObject)display);
                    monitorWallControl.Invalidate();
                    SetModifiedSession(true);
                }
            }
        }

        /// <summary>
        /// Puts tally text above the display. For a plain display the main selection is edited
        /// directly. For a quad the inner display stored in layoutMenuObject by the last
        /// double-click is edited instead. In both cases the session is marked modified only when
        /// the value actually changes, and the menu checks are refreshed.
        /// </summary>
        private void aboveDisplayMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                if (monitorWallControl.LayoutSource.MainSelectedObject is DisplayObject)
                {
                    // Checked before the write so that setting an unchanged value does not mark
                    // the session modified.
                    if (((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TextIsBelow)
                    {
                        SetModifiedSession(true);
                    }

                    ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TextIsBelow =
                        false;

                    UpdateBelowDisplayContext(
                        ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TextIsBelow);
                }
                else if (monitorWallControl.LayoutSource.MainSelectedObject is Quad16x9Object)
                {
                    // used stored layoutMenuObject since MainSelectedObject may have changed since we are working with a series of 4 displays
                    DisplayObject display = (DisplayObject)layoutMenuObject;

                    // Compares against the stored inner display, not the quad, for the same
                    // reason.
                    if (display.TextIsBelow)
                    {
                        SetModifiedSession(true);
                    }

                    // Only the one inner display is changed; the quad's other inner displays keep
                    // their own text position.
                    display.TextIsBelow = false;
                    UpdateBelowDisplayContext(display.TextIsBelow);
                }

                // Repaints whether or not anything changed, and also when the selection is neither
                // kind of object.
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Mirror of the above handler that puts tally text below the display, with the same
        /// plain-display and quad routing and the same change-only modified rule.
        /// </summary>
        private void belowDisplayMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                if (monitorWallControl.LayoutSource.MainSelectedObject is DisplayObject)
                {
                    // A change is detected only when text was above, so repeating the command does
                    // not mark the session modified.
                    if (!((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TextIsBelow)
                    {
                        SetModifiedSession(true);
                    }

                    ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TextIsBelow =
                        true;

                    UpdateBelowDisplayContext(
                        ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TextIsBelow);
                }
                else if (monitorWallControl.LayoutSource.MainSelectedObject is Quad16x9Object)
                {
                    // used stored layoutMenuObject since MainSelectedObject may have changed since we are working with a series of 4 displays
                    DisplayObject display = (DisplayObject)layoutMenuObject;

                    // For a quad, the inner display remembered from the last double-click is
                    // tested and changed.
                    if (!display.TextIsBelow)
                    {
                        SetModifiedSession(true);
                    }

                    // Writes the stored inner display, then syncs the menu check marks from its
                    // new value.
                    display.TextIsBelow = true;
                    UpdateBelowDisplayContext(display.TextIsBelow);
                }

                // Repaints after every call so the text position shown matches the menu state.
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Sets the tally text size to NORMAL on the main selected display, or on the stored inner
        /// display when a quad is selected. The session is marked modified only if the size was
        /// different, and the size menu's check marks are refreshed.
        /// </summary>
        private void normalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                if (monitorWallControl.LayoutSource.MainSelectedObject is DisplayObject)
                {
                    // The old size is compared before assignment, so choosing the current size is
                    // not a change.
                    if (((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject)
                        .TallyTextSize != DisplayObject.TallySize.NORMAL)
                    {
                        SetModifiedSession(true);
                    }

                    ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TallyTextSize =
                        DisplayObject.TallySize.NORMAL;
                    UpdateTallyTextSizeContext(
                        ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TallyTextSize);
                }
                else if (monitorWallControl.LayoutSource.MainSelectedObject is Quad16x9Object)
                {
                    // used stored layoutMenuObject since MainSelectedObject may have changed since we are working with a series of 4 displays
                    DisplayObject display = (DisplayObject)layoutMenuObject;
                    // Quad case: compares the remembered inner display's size, not the quad's.
                    if (display.TallyTextSize != DisplayObject.TallySize.NORMAL)
                    {
                        SetModifiedSession(true);
                    }

                    // Only that inner display's size changes; its siblings in the quad keep
                    // theirs.
                    display.TallyTextSize = DisplayObject.TallySize.NORMAL;
                    UpdateTallyTextSizeContext(display.TallyTextSize);
                }

                // Repaints so the new tally text size is drawn.
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Same as the NORMAL handler but for LARGER, with the same routing for plain displays and
        /// quads.
        /// </summary>
        private void largerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                if (monitorWallControl.LayoutSource.MainSelectedObject is DisplayObject)
                {
                    // A change is recorded only when the current size is not already LARGER.
                    if (((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject)
                        .TallyTextSize != DisplayObject.TallySize.LARGER)
                    {
                        SetModifiedSession(true);
                    }

                    ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TallyTextSize =
                        DisplayObject.TallySize.LARGER;
                    UpdateTallyTextSizeContext(
                        ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TallyTextSize);
                }
                else if (monitorWallControl.LayoutSource.MainSelectedObject is Quad16x9Object)
                {
                    // used stored layoutMenuObject since MainSelectedObject may have changed since we are working with a series of 4 displays
                    DisplayObject display = (DisplayObject)layoutMenuObject;

                    // Quad case uses the inner display stored by the last double-click.
                    if (display.TallyTextSize != DisplayObject.TallySize.LARGER)
                    {
                        SetModifiedSession(true);
                    }

                    // Writes the size, then refreshes the four size items so exactly LARGER is
                    // checked.
                    display.TallyTextSize = DisplayObject.TallySize.LARGER;
                    UpdateTallyTextSizeContext(display.TallyTextSize);
                }

                // Repaints after the size update.
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Same as the NORMAL handler but for LARGEST; there is no handler here for ENTIRE_DISPLAY,
        /// which the custom item only reflects.
        /// </summary>
        private void largestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                if (monitorWallControl.LayoutSource.MainSelectedObject is DisplayObject)
                {
                    // A change is recorded only when the current size is not already LARGEST.
                    if (((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject)
                        .TallyTextSize != DisplayObject.TallySize.LARGEST)
                    {
                        SetModifiedSession(true);
                    }

                    ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TallyTextSize =
                        DisplayObject.TallySize.LARGEST;
                    UpdateTallyTextSizeContext(
                        ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TallyTextSize);
                }
                else if (monitorWallControl.LayoutSource.MainSelectedObject is Quad16x9Object)
                {
                    // used stored layoutMenuObject since MainSelectedObject may have changed since we are working with a series of 4 displays
                    DisplayObject display = (DisplayObject)layoutMenuObject;

                    // Quad case compares the remembered inner display's size.
                    if (display.TallyTextSize != DisplayObject.TallySize.LARGEST)
                    {
                        SetModifiedSession(true);
                    }

                    // Writes the size to that inner display and syncs the size check marks.
                    display.TallyTextSize = DisplayObject.TallySize.LARGEST;
                    UpdateTallyTextSizeContext(display.TallyTextSize);
                }

                // Repaints the wall so the largest text size is shown.
                monitorWallControl.Invalidate();
            }
        }

        #endregion
    }
}
