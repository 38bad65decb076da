/*
 * Handles the monitor wall's context menu, its drag and drop, and a set of port, destination and
 * tree view events on the main form. Menu handlers edit the layout object that is selected or held
 * in layoutMenuObject, or add new display objects snapped to the grid at virtualMouseLocation.
 * Every change goes through SetModifiedSession and ends with monitorWallControl.Invalidate so the
 * wall is redrawn. A drop either hands the dragged tree nodes to the object under the pointer or
 * builds new objects for the dropped display units, laying them out in rows and queuing a TSI
 * status request for each unit. The remaining handlers colour IP and port boxes by validity,
 * remove every reference to a deleted destination, and turn tree clicks and drags into table
 * navigation or drag data for the wall.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Windows.Forms;
using Renci.SshNet;
using Newtonsoft.Json;

namespace TallyConsoleApplication
{
    /// <summary>
    /// This  is the main application form of TallyMan 5, a video system
    /// monitoring application.
    /// </summary>
    public partial class frmTallySystem : Form
    {
        #region Monitor Wall Context Menu Events

        /// <summary>
        /// Sets the tally text of the selected display to fill the
        /// entire display.
        /// </summary>
        private void customToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Every handler in this region does nothing until a layout is loaded into the monitor
            // wall control.
            if (monitorWallControl.LayoutSource != null)
            {
                if (monitorWallControl.LayoutSource.MainSelectedObject is DisplayObject)
                {
                    // The session is marked modified only when the size actually changes, so
                    // choosing the size that is already set leaves the session clean.
                    if (((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TallyTextSize != DisplayObject.TallySize.ENTIRE_DISPLAY)
                        SetModifiedSession(true);
                    ((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TallyTextSize = DisplayObject.TallySize.ENTIRE_DISPLAY;
                    // Refreshes the context menu's size options so they show the size just
                    // applied.
                    UpdateTallyTextSizeContext(((DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject).TallyTextSize);
                }
                else if (monitorWallControl.LayoutSource.MainSelectedObject is Quad16x9Object)
                {
                    // For a quad, the size is set on the object kept in layoutMenuObject rather
                    // than on the selected quad.
                    DisplayObject d = (DisplayObject)layoutMenuObject;
                    if (d.TallyTextSize != DisplayObject.TallySize.ENTIRE_DISPLAY) SetModifiedSession(true);
                    d.TallyTextSize = DisplayObject.TallySize.ENTIRE_DISPLAY;
                    UpdateTallyTextSizeContext(d.TallyTextSize);
                }
                // Repaints even when the selection is neither kind, which then leaves every
                // setting unchanged.
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Prompts the user for a custom tally font size for the
        /// selected display.
        /// </summary>
        private void setCustomFontSizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            // Uses the same choice of target as the tally size handler: the selected display
            // itself, or layoutMenuObject when a quad is selected.
            if (monitorWallControl.LayoutSource != null)
            {
                DisplayObject d = null;
                if (monitorWallControl.LayoutSource.MainSelectedObject is DisplayObject)
                    d = (DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject;
                else if (monitorWallControl.LayoutSource.MainSelectedObject is Quad16x9Object)
                    d = (DisplayObject)layoutMenuObject;
                if (d != null)
                {
                    InputBox ib = new InputBox();
                    // The input box is pre-filled with the current size, so leaving that text as
                    // it is counts as no change.
                    string s = ib.Show(this, "Set Custom Tally Font Size", "Size of font for tally text",d.CustomFontSize.ToString());
                    // The value is checked only when the returned text differs from the current
                    // size as a string.
                    if (s != d.CustomFontSize.ToString())
                    {
                        // Accepts only numeric text above zero: "24" sets the size to 24 and marks
                        // the session modified, while "0", "-3" or "abc" show the error and keep
                        // the old size.
                        if (Utils.IsNumeric(s) && Convert.ToInt32(s) > 0)
                        {
                            d.CustomFontSize = Convert.ToInt32(s);
                            SetModifiedSession(true);
                        }
                        else
                            MessageBox.Show("Tally font size must be a number greater than 0", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // Repaints whether or not the size changed.
                    monitorWallControl.Invalidate();
                }
            }
        }

        
        /// <summary>
        /// Removes the display unit assignment from the selected
        /// monitor wall object.
        /// </summary>
        private void unassignUMDMonitorMenuItem_Click(object sender, EventArgs e)
        {
            // First counts how often the device behind layoutMenuObject appears on the wall, then
            // clears the assignment on the selected object.
            if (monitorWallControl.LayoutSource != null)
            {
                // Count the number of times this device was
                // assigned to the monitor wall.
                int times = 0;
                // Walks every grid object, single displays and quads alike.
                for (int x = 0; x < monitorWallControl.LayoutSource.GridObjects.Count; x++)
                {
                    LayoutObject lo = monitorWallControl.LayoutSource.GridObjects[x];
                    if (lo is DisplayObject)
                    {
                        if (lo.ReferencedObject != null)
                        {
                            UMDDevice umd = (UMDDevice)lo.ReferencedObject;
                            // Any referenced device on the wall with no port stops the whole
                            // action with a message, before any assignment is cleared, even when
                            // that device is not the selected one.
                            if (umd.Port == null)
                            {
                                MessageBox.Show("Cannot unassign display unit from UMD monitor because no port was assigned", "Unassign Display Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            // The legacy device index is cast to StatusDeviceTypes to decide how a
                            // match is tested.
                            StatusDeviceTypes umdDeviceType = (StatusDeviceTypes)umd.Port.GetStatusDeviceInfo().LegacyDeviceIndex;
                            // For a UT_D3CH unit a match needs both the serial ID and the section
                            // to agree, so each section of the unit counts separately.
                            if (umdDeviceType == StatusDeviceTypes.UT_D3CH)
                            {
                                if (((UMDDevice)lo.ReferencedObject).SerialID == ((UMDDevice)layoutMenuObject.ReferencedObject).SerialID && ((UMDDevice)lo.ReferencedObject).Section == ((UMDDevice)layoutMenuObject.ReferencedObject).Section)
                                {
                                    times++;
                                }
                            }
                            else
                            {
                                // For every other device type the serial ID alone decides a match,
                                // so all sections of one unit count together.
                                if (((UMDDevice)lo.ReferencedObject).SerialID == ((UMDDevice)layoutMenuObject.ReferencedObject).SerialID)
                                    times++;
                            }

                        }
                    }
                    else if (lo is Quad16x9Object)
                    {
                        Quad16x9Object q = (Quad16x9Object)lo;
                        // Quad items are matched on serial ID only, and items with no referenced
                        // device are skipped.
                        for (int y = 0; y < q.TotalObjects; y++)
                        {
                            if (q.GetContainerItem(y).displayObject.ReferencedObject != null &&
                                ((UMDDevice)q.GetContainerItem(y).displayObject.ReferencedObject).SerialID == ((UMDDevice)layoutMenuObject.ReferencedObject).SerialID)
                            {
                                times++;
                            }
                        }
                    }
                }

                // The clearing step acts on the main selection, which may differ from
                // layoutMenuObject.
                if (monitorWallControl.LayoutSource.MainSelectedObject is DisplayObject)
                {
                    DisplayObject d = (DisplayObject)monitorWallControl.LayoutSource.MainSelectedObject;
                    UMDDevice umd = (UMDDevice)d.ReferencedObject;
                    StatusDeviceTypes umdDeviceType = (StatusDeviceTypes)umd.Port.GetStatusDeviceInfo().LegacyDeviceIndex;
                    // Clears all three section texts, the section references and the device
                    // reference, then always marks the session modified.
                    d.Section1Text = d.Section2Text = d.Section3Text = null;
                    d.ClearSectionReferences();
                    d.ReferencedObject = null;
                    SetModifiedSession(true);
                }
                else if (monitorWallControl.LayoutSource.MainSelectedObject is Quad16x9Object)
                {
                    Quad16x9Object q = (Quad16x9Object)monitorWallControl.LayoutSource.MainSelectedObject;
                    // Clears the text and references of every item in the quad, not just one.
                    for (int x = 0; x < q.TotalObjects; x++)
                    {
                        DisplayObject d = q.GetContainerItem(x).displayObject;
                        d.SetSectionText(1, null);
                        d.ClearSectionReferences();
                        // Only items that still hold a device are handed to UnassignDisplay, and
                        // only they mark the session modified.
                        if (d.ReferencedObject != null)
                        {
                            q.UnassignDisplay((UMDDevice)d.ReferencedObject);
                            SetModifiedSession(true);
                        }
                    }
                }
                // Repaints so the cleared assignments disappear from the wall.
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Deletes the selected object from the monitor wall.
        /// </summary>
        private void deleteUMDMonitorMenuItem_Click(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                // Removes the main selection only; nothing happens when no object is selected.
                LayoutObject selectedUMD = monitorWallControl.LayoutSource.MainSelectedObject;
                if (selectedUMD != null)
                {
                    monitorWallControl.LayoutSource.Remove(selectedUMD);
                    SetModifiedSession(true);
                    // The total control size is recomputed after removal so the wall's extent
                    // reflects the smaller layout.
                    monitorWallControl.UpdateTotalControlSize();
                    monitorWallControl.Invalidate();
                }
            }
        }

        /// <summary>
        /// Adds a quad 16x9 display object at the mouse location.
        /// </summary>
        private void DisplayQuad16x9MenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the other add handlers, the quad constructor takes grid coordinates, so the
            // mouse position is only divided by the grid unit and not multiplied back.
            if (monitorWallControl.LayoutSource != null)
            {
                LayoutGrid lg = monitorWallControl.LayoutSource;
                // Integer division drops the remainder, so the quad lands on the grid cell that
                // holds the pointer.
                LayoutObject lo = new Quad16x9Object(virtualMouseLocation.X / LayoutGrid.GRID_UNIT, virtualMouseLocation.Y / LayoutGrid.GRID_UNIT);
                lg.AddLayoutObject(lo, null);
                SetModifiedSession(true);
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Adds a VxV-16 4x3 display object at the grid aligned mouse location.
        /// </summary>
        private void DisplaySingleVxV16MenuItem_Click(object sender, EventArgs e)
        {
            // Creates a VxV-16 4x3 display with the configured default tally size and custom font
            // size, then places it in virtual coordinates.
            if (monitorWallControl.LayoutSource != null)
            {
                LayoutGrid lg = monitorWallControl.LayoutSource;
                LayoutObject lo = lg.CreateDisplayLayoutObject(LayoutObjectType.UMD_VXV16_4x3, true, (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize);
                // Dividing and then multiplying by GRID_UNIT snaps the position down to a grid
                // line; with a unit of 10, a mouse Y of 47 gives a Top of 40.
                lo.Top = virtualMouseLocation.Y / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lo.Left = virtualMouseLocation.X / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                // The object's position is set before it is added to the grid.
                lg.AddLayoutObject(lo, null);
                SetModifiedSession(true);
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Adds a single 16x9 display object at the grid aligned mouse location.
        /// </summary>
        private void Display16x9MenuItem_Click(object sender, EventArgs e)
        {
            // Builds a single 16x9 display from the configured tally defaults, snapped to the grid
            // like the other single displays.
            if (monitorWallControl.LayoutSource != null)
            {
                LayoutGrid lg = monitorWallControl.LayoutSource;
                // The stored default tally size is cast to DisplayObject.TallySize as it is passed
                // in.
                LayoutObject lo = lg.CreateDisplayLayoutObject(LayoutObjectType.UMD_SINGLE_16x9, true, (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize);
                lo.Top = virtualMouseLocation.Y / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lo.Left = virtualMouseLocation.X / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lg.AddLayoutObject(lo, null);
                SetModifiedSession(true);
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Adds a single 4x3 display object at the grid aligned mouse location.
        /// </summary>
        private void DisplaySingle4x3MenuItem_Click(object sender, EventArgs e)
        {
            // Builds a single 4x3 display from the configured tally defaults at the snapped mouse
            // position.
            if (monitorWallControl.LayoutSource != null)
            {
                LayoutGrid lg = monitorWallControl.LayoutSource;
                LayoutObject lo = lg.CreateDisplayLayoutObject(LayoutObjectType.UMD_SINGLE_4x3, true, (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize);
                lo.Top = virtualMouseLocation.Y / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lo.Left = virtualMouseLocation.X / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lg.AddLayoutObject(lo, null);
                SetModifiedSession(true);
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Adds a dual 4x3 display object at the grid aligned mouse location.
        /// </summary>
        private void DisplayDual4x3MenuItem_Click(object sender, EventArgs e)
        {
            // Builds a dual 4x3 display from the configured tally defaults at the snapped mouse
            // position.
            if (monitorWallControl.LayoutSource != null)
            {
                LayoutGrid lg = monitorWallControl.LayoutSource;
                LayoutObject lo = lg.CreateDisplayLayoutObject(LayoutObjectType.UMD_DUAL_4x3, true, (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize);
                lo.Top = virtualMouseLocation.Y / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lo.Left = virtualMouseLocation.X / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lg.AddLayoutObject(lo, null);
                SetModifiedSession(true);
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Adds a triple 4x3 display object at the grid aligned mouse location.
        /// </summary>
        private void DisplayTriple4x3MenuItem_Click(object sender, EventArgs e)
        {
            // Builds a triple 4x3 display from the configured tally defaults at the snapped mouse
            // position.
            if (monitorWallControl.LayoutSource != null)
            {
                LayoutGrid lg = monitorWallControl.LayoutSource;
                LayoutObject lo = lg.CreateDisplayLayoutObject(LayoutObjectType.UMD_TRIPLE_4x3, true, (DisplayObject.TallySize)Config.DefaultTallyTextSize, Config.CustomTallyFontSize);
                lo.Top = virtualMouseLocation.Y / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lo.Left = virtualMouseLocation.X / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lg.AddLayoutObject(lo, null);
                SetModifiedSession(true);
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Adds a monitor object without a display at the grid aligned
        /// mouse location.
        /// </summary>
        private void NoDisplayMenuItem_Click(object sender, EventArgs e)
        {
            // Builds a monitor without a display at the snapped mouse position.
            if (monitorWallControl.LayoutSource != null)
            {
                LayoutGrid lg = monitorWallControl.LayoutSource;
                // This monitor type always gets an entire-display tally size instead of the
                // configured default, while the custom font size still comes from the
                // configuration.
                LayoutObject lo = lg.CreateDisplayLayoutObject(LayoutObjectType.UMD_NONE, true, DisplayObject.TallySize.ENTIRE_DISPLAY, Config.CustomTallyFontSize);
                lo.Top = virtualMouseLocation.Y / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lo.Left = virtualMouseLocation.X / LayoutGrid.GRID_UNIT * LayoutGrid.GRID_UNIT;
                lg.AddLayoutObject(lo, null);
                SetModifiedSession(true);
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Accepts the kinds of dragged objects that can be dropped
        /// onto the monitor wall.
        /// </summary>
        private void monitorWallControl_DragEnter(object sender, DragEventArgs e)
        {
            // The seven names list the tree node kinds DoDragAcceptance may accept for a drop on
            // the wall.
            DoDragAcceptance(ref e,
                new string[] { "UMD", 
                    "UMDExpression", 
                    "ResourceItemIn", 
                    "ResourceItemOut", 
                    "InputDefinition", 
                    "Source", 
                    "Destination" });
        }


        /// <summary>
        /// Handles objects dropped onto the monitor wall.  Objects dropped
        /// onto an existing monitor are assigned to it, otherwise new
        /// monitors are created for the dropped display units.
        /// </summary>
        private void monitorWallControl_DragDrop(object sender, DragEventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                // The drop point arrives in screen coordinates; it is converted to client
                // coordinates and then to the wall's virtual coordinates, which layout objects
                // use.
                System.Drawing.Point dragDest = monitorWallControl.PointToClient(new System.Drawing.Point(e.X, e.Y));
                dragDest = monitorWallControl.GetVirtualMouseLocation(dragDest.X, dragDest.Y);
                LayoutObject lo;
                // Contains returns the layout object under the drop point, or null when the point
                // is on empty wall.
                if ((lo = monitorWallControl.LayoutSource.Contains(dragDest)) != null)
                {
                    // Grab the nodes for this expression
                    String[] format = e.Data.GetFormats();
                    // Only the first data format offered by the drag is read, and it is expected
                    // to hold the list of selected tree nodes.
                    if (e.Data.GetDataPresent(format[0], false))
                    {
                        List<TreeNode> selectedNodes = (List<TreeNode>)e.Data.GetData(format[0]);
                        // The dragged tree nodes are turned into a DragDropObject; a null result
                        // ends the drop with only a deselect and repaint.
                        DragDropObject DDO = BuildDragDropRequest(selectedNodes);
                        if (DDO != null)
                        {
                            // The type of the first reference decides which follow-up runs, even
                            // when several nodes are dropped.
                            DragDropObjectType ddoType = DDO.Reference[0].type;
                            Object destinationObject = lo.ReferencedObject;
                            // The target object decides whether to take the drop and may replace
                            // destinationObject through the ref parameter with the device it was
                            // assigned to.
                            bool object_accepted = lo.OnDragDrop(sender, dragDest.X, dragDest.Y, DDO, ref destinationObject);
                            if (object_accepted)
                            {
                                SetModifiedSession(true);
                                // When the drop was not a display unit, such as an expression or
                                // resource, the TSI configuration is pushed for the affected
                                // device or devices.
                                if (ddoType != DragDropObjectType.DISPLAY_UNIT)
                                {
                                    if (lo is DisplayObject)
                                    {
                                        // The section's own device, which OnDragDrop returned.
                                        UpdateTSIConfiguration((UMDDevice)destinationObject);
                                    }
                                    else if (lo is Quad16x9Object)
                                    {
                                        // Gathers the referenced device of every quad item, null
                                        // where an item is empty, into one array passed to a
                                        // single display unit update.
                                        object[] refs = new object[((Quad16x9Object)lo).TotalObjects];
                                        for (int x = 0; x < ((Quad16x9Object)lo).TotalObjects; x++)
                                        {
                                            ContainerItem c = ((Quad16x9Object)lo).GetContainerItem(x);
                                            refs[x] = c.displayObject.ReferencedObject;
                                        }
                                        UpdateTSIConfiguration(false,
                                            new TSIUpdate(new UpdateTSIFunctionDelegate(UpdateTSIDisplayUnitStatusDeviceMessage),
                                            new Object[] { false,
                                            StatusDeviceControlSelection.NoSelection,
                                            refs }));
                                    }
                                }
                                else
                                {
                                    if (lo is DisplayObject)
                                    {
                                        // A dropped display unit may match several table entries
                                        // with the same port and serial ID, such as one per
                                        // section, and a status request is queued for each of
                                        // them.
                                        for (int x = 0; x < Tables.umdDeviceList.Count; x++)
                                        {
                                            if (Tables.umdDeviceList[x].Port == ((UMDDevice)lo.ReferencedObject).Port &&
                                                Tables.umdDeviceList[x].SerialID == ((UMDDevice)lo.ReferencedObject).SerialID)
                                            {
                                                UpdateTSIConfiguration(false,
                                                    new TSIUpdate(new UpdateTSIFunctionDelegate(GetTSIStatusDeviceRequestMessage),
                                                    Tables.umdDeviceList[x]));
                                            }
                                        }
                                    }
                                    else if (lo is Quad16x9Object)
                                    {
                                        object[] refs = new object[((Quad16x9Object)lo).TotalObjects];
                                        for (int x = 0; x < ((Quad16x9Object)lo).TotalObjects; x++)
                                        {
                                            // Queues one status request for each quad item's
                                            // referenced device.
                                            ContainerItem c = ((Quad16x9Object)lo).GetContainerItem(x);
                                            UpdateTSIConfiguration(false,
                                                    new TSIUpdate(new UpdateTSIFunctionDelegate(GetTSIStatusDeviceRequestMessage),
                                                    ((UMDDevice)c.displayObject.ReferencedObject)));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Deselection and repaint run whether or not the drop was accepted, clearing
                    // the highlight left by DragOver.
                    monitorWallControl.LayoutSource.UnselectAll();
                    monitorWallControl.Invalidate();
                }
                else
                {
                    // Grab the nodes for this expression
                    String[] format = e.Data.GetFormats();
                    // Dropping on empty wall reads the same first-format tree node list and
                    // creates new objects instead.
                    if (e.Data.GetDataPresent(format[0], false))
                    {
                        List<TreeNode> selectedNodes = (List<TreeNode>)e.Data.GetData(format[0]);
                        DragDropObject DDO = BuildDragDropRequest(selectedNodes);
                        if (DDO != null)
                        {
                            // list1 collects groups of VxV-4 units, one group per new quad, and
                            // list2 collects every other unit, each placed as its own display.
                            List<UMDDevice> setupList = new List<UMDDevice>();
                            List<List<UMDDevice>> list1 = new List<List<UMDDevice>>();
                            List<UMDDevice> list2 = new List<UMDDevice>();
                            Point newDestPoint = new Point(dragDest.X, dragDest.Y);
                            // The drop point is converted to grid cells, because quads are built
                            // from grid cells and rows advance by object size in grid cells.
                            newDestPoint.X = newDestPoint.X / LayoutGrid.GRID_UNIT;
                            newDestPoint.Y = newDestPoint.Y / LayoutGrid.GRID_UNIT;

                            for (int x = 0; x < DDO.ObjectCount; x++)
                            {
                                DragDropObjectType type = DDO.Reference[x].type;
                                // References that are not display units are ignored in this
                                // branch.
                                if (type == DragDropObjectType.DISPLAY_UNIT)
                                {
                                    UMDDevice umd = (UMDDevice)DDO.Reference[x].reference;
                                    // A display unit with no port stops the drop with a warning
                                    // before anything is placed, so a failed drop leaves the wall
                                    // unchanged.
                                    if (umd.Port != null)
                                    {
                                        StatusDeviceTypes umdDeviceType = (StatusDeviceTypes)umd.Port.GetStatusDeviceInfo().LegacyDeviceIndex;
                                        // The section count of the serial device selects a display
                                        // type; the value is not used on the VxV-4 path.
                                        int totalSections = Tables.GetMaxSectionsInUMDDevice(umd.SerialID);
                                        LayoutObjectType ot1 = DisplayObject.GetDisplayObjectType(totalSections);
                                        // We must handle the VxV-4 different because it allows us
                                        // to place it on the monitor with 2 or 3 sections, okay otherwise...
                                        if (umdDeviceType == StatusDeviceTypes.UT_DVXV4)
                                        {
                                            // VxV-4 units go into quad groups. The first VxV-4
                                            // dropped from a serial device starts a group holding
                                            // every table entry of that device. Later ones join an
                                            // existing group only when that group's first member has
                                            // the same serial and the group doesn't already hold the unit.
                                            if (list1.Exists(g => g.Count > 0 && g[0].SerialID == umd.SerialID))
                                            {
                                                // Walks every existing group and appends the unit to
                                                // each group whose first member shares its serial ID
                                                // and does not already hold it.
                                                for (int y = 0; y < list1.Count; y++)
                                                {
                                                    List<UMDDevice> objList1 = list1[y];
                                                    if (objList1.Count > 0)
                                                    {
                                                        if (objList1[0].SerialID == umd.SerialID && !objList1.Contains(umd))
                                                        {
                                                            objList1.Add(umd);
                                                            list1[y] = objList1;
                                                        }
                                                        else
                                                        {
                                                            // do NOT add this display because it is on the same
                                                            // serial device, and the sections are already listed!
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // do NOT add this 
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A new group takes every table entry with the same
                                                // serial ID and a section of 4 or less, not just the
                                                // dropped unit.
                                                setupList = new List<UMDDevice>();
                                                foreach (UMDDevice u in Tables.umdDeviceList)
                                                {
                                                    if (u.SerialID == umd.SerialID && u.Section <= 4) setupList.Add(u);
                                                }
                                                list1.Add(setupList);
                                            }
                                        }
                                        else
                                        {
                                            // Other units are added once each even when the same
                                            // unit appears in several dropped nodes.
                                            if (!list2.Contains(umd)) list2.Add(umd);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("Cannot add display '" + umd.Name + "' to the monitor wall when no port has been assigned", "Add Display Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return;
                                    }
                                }
                                else
                                {
                                    // do nothing!
                                }
                            }
                            // Objects per row is the floor of the square root of the total count,
                            // giving a roughly square block: 5 objects give 2 per row, 9 give 3
                            // per row, and a single object gives 1.
                            int MAX_DISPLAYS_PER_ROW = (int)Math.Floor(Math.Sqrt((double)(list1.Count + list2.Count)));
                            // The starting column is kept so each new row begins under the drop
                            // point.
                            int resetXPos = newDestPoint.X;
                            int UMDCountOnRow = 0;
                            // place vxv-4 series display units
                            for (int x = 0; x < list1.Count; x++)
                            {
                                List<UMDDevice> umdUnits = list1[x];
                                // Each group becomes a new quad at the current grid position, with
                                // its parent grid set before the units are assigned.
                                Quad16x9Object q16x9 = new Quad16x9Object(newDestPoint.X, newDestPoint.Y);
                                q16x9.ParentGrid = monitorWallControl.LayoutSource;
                                foreach (UMDDevice umd in umdUnits) q16x9.AssignDisplay(umd);
                                monitorWallControl.LayoutSource.AddLayoutObject(q16x9, null);
                                // We need to initiate hardware calls to DataStatus for
                                // each display unit in our setup.  A quad16x9 display object
                                // grid item has up to 16 objects assigned to it.
                                foreach(UMDDevice umd in umdUnits)
                                {
                                    // Every unit in the group gets its own status request after
                                    // the quad is added to the layout.
                                    UpdateTSIConfiguration(false,
                                        new TSIUpdate(new UpdateTSIFunctionDelegate(GetTSIStatusDeviceRequestMessage),
                                        umd));
                                }
                                // Quads and single displays share one row counter and position, so
                                // single displays continue on the row where the quads stopped.
                                UMDCountOnRow++;
                                if (UMDCountOnRow >= MAX_DISPLAYS_PER_ROW)
                                {
                                    newDestPoint.X = resetXPos;
                                    // Starting a row moves down by the height of the last placed
                                    // object and back to the starting column.
                                    newDestPoint.Y = newDestPoint.Y + (q16x9.Height / LayoutGrid.GRID_UNIT);
                                    UMDCountOnRow = 0;
                                }
                                else
                                    newDestPoint.X = newDestPoint.X + (q16x9.Width / LayoutGrid.GRID_UNIT) + 1;
                            }
                            // place other umd objects...
                            for (int x = 0; x < list2.Count; x++)
                            {
                                UMDDevice umd = list2[x];
                                if (umd.Port != null)
                                {
                                    StatusDeviceTypes umdDeviceType = (StatusDeviceTypes)umd.Port.GetStatusDeviceInfo().LegacyDeviceIndex;
                                    int totalSections = Tables.GetMaxSectionsInUMDDevice(umd.SerialID);
                                    LayoutObjectType ot1 = DisplayObject.GetDisplayObjectType(totalSections);
                                    // SVXV and SVXVN units always use the VxV-16 4x3 layout,
                                    // whatever section count their serial device reports.
                                    if (umdDeviceType == StatusDeviceTypes.UT_SVXV || umdDeviceType == StatusDeviceTypes.UT_SVXVN)
                                    {
                                        ot1 = LayoutObjectType.UMD_VXV16_4x3;
                                    }
                                    // Creates the display on the current monitor wall at the
                                    // present grid position and returns null when no display is
                                    // made.
                                    DisplayObject displayObj = AddDisplayUnitToMonitorWall(umd,
                                        newDestPoint.X,
                                        newDestPoint.Y,
                                        ot1,
                                         true,
                                        (DisplayObject.TallySize)Config.DefaultTallyTextSize,
                                         Config.CustomTallyFontSize,
                                        currentMonitorWall);
                                    if (displayObj != null)
                                    {
                                        // A UT_D3CH display gets only its first section reference
                                        // set to the dropped unit, while other types assign their
                                        // section references from the unit.
                                        if (umdDeviceType == StatusDeviceTypes.UT_D3CH)
                                        {
                                            displayObj.SectionReference[0] = umd;
                                        }
                                        else
                                            displayObj.AssignDisplaySectionReferences(umd);
                                    }

                                    // The status request is queued even when no display object was
                                    // created.
                                    UpdateTSIConfiguration(false,
                                        new TSIUpdate(new UpdateTSIFunctionDelegate(GetTSIStatusDeviceRequestMessage),
                                        umd));
                                    // A unit that produced no display does not advance the row
                                    // layout, so the next one takes its place.
                                    if (displayObj == null) continue;
                                    UMDCountOnRow++;
                                    if (UMDCountOnRow >= MAX_DISPLAYS_PER_ROW)
                                    {
                                        newDestPoint.X = resetXPos;
                                        newDestPoint.Y = newDestPoint.Y + (displayObj.Height / LayoutGrid.GRID_UNIT);
                                        UMDCountOnRow = 0;
                                    }
                                    else
                                        newDestPoint.X = newDestPoint.X + (displayObj.Width / LayoutGrid.GRID_UNIT) + 1;
                                }
                            }
                            // After all objects are placed, the control size is recomputed and the
                            // session is marked modified, even when nothing was placed.
                            monitorWallControl.UpdateTotalControlSize();
                            SetModifiedSession(true);
                        }
                    }
                }
                // Repaints after either drop path, including a drop that added nothing.
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Lets the monitor wall object under the dragged items
        /// react to the drag.
        /// </summary>
        private void monitorWallControl_DragOver(object sender, DragEventArgs e)
        {
            // Runs on each pointer move during a drag and redraws the wall every time.
            if (monitorWallControl.LayoutSource != null)
            {
                System.Drawing.Point dragDest = monitorWallControl.PointToClient(new System.Drawing.Point(e.X, e.Y));
                dragDest = monitorWallControl.GetVirtualMouseLocation(dragDest.X, dragDest.Y);
                LayoutObject lo;
                if ((lo = monitorWallControl.LayoutSource.Contains(dragDest)) != null)
                {
                    // The selection is cleared before the object under the pointer reacts, so only
                    // the current target can show a highlight.
                    monitorWallControl.LayoutSource.UnselectAll();
                    // Grab the nodes for this expression
                    String[] format = e.Data.GetFormats();
                    // The first format's data is type-checked before the cast, so drags carrying
                    // other data skip OnDragOver.
                    if (e.Data.GetData(format[0]) is List<TreeNode>)
                    {
                        List<TreeNode> selectedNodes = (List<TreeNode>)e.Data.GetData(format[0]);
                        DragDropObject DDO = BuildDragDropRequest(selectedNodes);
                        // The hovered object gets the same DragDropObject that a drop would build,
                        // and this call does not check it for null.
                        lo.OnDragOver(sender, dragDest.X, dragDest.Y, DDO);
                    }
                }
                else
                {
                    // With no object under the pointer, any earlier highlight is cleared.
                    monitorWallControl.LayoutSource.UnselectAll();
                }
                monitorWallControl.Invalidate();
            }
        }

        /// <summary>
        /// Clears the monitor wall selection when a drag leaves it.
        /// </summary>
        private void monitorWallControl_DragLeave(object sender, EventArgs e)
        {
            if (monitorWallControl.LayoutSource != null)
            {
                // Clears highlights left by DragOver when the drag leaves without dropping.
                monitorWallControl.LayoutSource.UnselectAll();
                monitorWallControl.Invalidate();
            }
        }

        #endregion

        /// <summary>
        /// Removes the whole column for the switcher router dynamic columns
        /// </summary>
        /// <param name="tgv"></param>
        /// <param name="deviceName"></param>
        private void RemoveSwitcherRouterDynamicColumn(DynamicTableGridView tgv, string deviceName)
        {
            // Removes only the first dynamic column whose Target equals the device name and
            // returns at once; nothing changes when no column matches.
            for (int x = 0; x < tgv.dynamicColumnList.Count; x++)
            {
                if (tgv.dynamicColumnList[x].Target == deviceName)
                {
                    tgv.RemoveDynamicColumn(tgv.dynamicColumnList[x].ColumnIndex);
                    return;
                }
            }
        }

        /// <summary>
        /// Occurs when the device address text changes.
        /// </summary>
        private void portDeviceAddress_TextChanged(object sender, EventArgs e)
        {
            // All address validation is left to the shared cell change logic.
            portDeviceConfigPanel_DeviceAddress_CellChangeLogic();
        }

        /// <summary>
        /// Colours the port 1 IP address box by whether the address is valid.
        /// </summary>
        private void portIP1_TextChanged(object sender, EventArgs e)
        {
            // The box is checked only while enabled; a disabled box goes back to the default
            // control colour.
            if (portIP1.Enabled)
            {
                // With the override box checked, the port number text is validated together with
                // the address; otherwise the address is checked alone.
                IPAddress ipaddr = new IPAddress();
                if (overridePort1Box.Checked)
                    ipaddr.SetAddress(portIP1.Text, portPortNum1.Text);
                else
                    ipaddr.SetAddress(portIP1.Text);
                // Valid addresses show pale green and invalid ones pink, updated on every text
                // change.
                if (ipaddr.IsValidAddress())
                    portIP1.BackColor = Color.PaleGreen;
                else
                    portIP1.BackColor = Color.Pink;
            }
            else
            {
                portIP1.BackColor = Color.FromKnownColor(KnownColor.Control);
            }
        }


        /// <summary>
        /// Colours the port 2 IP address box by whether the address is valid.
        /// </summary>
        private void portIP2_TextChanged(object sender, EventArgs e)
        {
            if (portIP2.Enabled)
            {
                // Same check as port 1, using the port 2 address, port number and override box.
                IPAddress ipaddr = new IPAddress();
                if (overridePort2Box.Checked)
                    ipaddr.SetAddress(portIP2.Text, portPortNum2.Text);
                else
                    ipaddr.SetAddress(portIP2.Text);
                if (ipaddr.IsValidAddress())
                    portIP2.BackColor = Color.PaleGreen;
                else
                    portIP2.BackColor = Color.Pink;
            }
            else
            {
                portIP2.BackColor = Color.FromKnownColor(KnownColor.Control);
            }
        }

        /// <summary>
        /// Colours the port 1 port number box by whether the address is valid.
        /// </summary>
        private void portPortNum1_TextChanged(object sender, EventArgs e)
        {
            if (portPortNum1.Enabled)
            {
                // Validates the same address and port pair as the port 1 IP box, but colours only
                // the port number box, so each box reflects the combined result.
                IPAddress ipaddr = new IPAddress();
                if (overridePort1Box.Checked)
                    ipaddr.SetAddress(portIP1.Text, portPortNum1.Text);
                else
                    ipaddr.SetAddress(portIP1.Text);
                if (ipaddr.IsValidAddress())
                    portPortNum1.BackColor = Color.PaleGreen;
                else
                    portPortNum1.BackColor = Color.Pink;
            }
            else
            {
                portPortNum1.BackColor = Color.FromKnownColor(KnownColor.Control);
            }
        }

        /// <summary>
        /// Marks the session as modified when the port 1 number is edited.
        /// </summary>
        private void portPortNum1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marks the session modified on any key press in the box, even one that leaves the
            // text unchanged.
            SetModifiedSession(true);
        }

        /// <summary>
        /// Colours the port 2 port number box by whether the address is valid.
        /// </summary>
        private void portPortNum2_TextChanged(object sender, EventArgs e)
        {
            if (portPortNum2.Enabled)
            {
                // Same check as port 1, colouring only the port 2 number box.
                IPAddress ipaddr = new IPAddress();
                if (overridePort2Box.Checked)
                    ipaddr.SetAddress(portIP2.Text, portPortNum2.Text);
                else
                    ipaddr.SetAddress(portIP2.Text);
                if (ipaddr.IsValidAddress())
                    portPortNum2.BackColor = Color.PaleGreen;
                else
                    portPortNum2.BackColor = Color.Pink;
            }
            else
            {
                portPortNum2.BackColor = Color.FromKnownColor(KnownColor.Control);
            }
        }

        /// <summary>
        /// Marks the session as modified when the port 2 number is edited.
        /// </summary>
        private void portPortNum2_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any key press in the port 2 number box marks the session modified.
            SetModifiedSession(true);
        }

        /// <summary>
        /// Occurs when destination rows have been removed.  Because 
        /// things like the model system are bound to the destination list
        /// passed by the resource manager and the switcher object, we can't
        /// simply recreate it, we must remove the row in a very specific way.
        ///  
        /// Furthermore, when destinations are removed, we must also 
        /// unassign the default program and preset destinations for a switcher
        /// and/or router.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void destGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // The deleted destination is taken from the grid's LastRowDeleted, not from the event
            // arguments; when it is null nothing is cleaned up.
            Destination deletedRow = (Destination)destGridView.LastRowDeleted;
            if (deletedRow != null)
            {
                // Only devices that report the SWITCHER type have their default program and preset
                // bus destinations cleared when they point at the deleted row.
                for (int x = 0; x < Tables.switcherRouterDeviceList.Count; x++)
                {
                    if (Tables.switcherRouterDeviceList[x].GetDeviceType() == PortDeviceType.SWITCHER)
                    {
                        if (Tables.switcherRouterDeviceList[x].DefaultProgramBusDestination == deletedRow)
                            Tables.switcherRouterDeviceList[x].DefaultProgramBusDestination = null;
                        if (Tables.switcherRouterDeviceList[x].DefaultPresetBusDestination == deletedRow)
                            Tables.switcherRouterDeviceList[x].DefaultPresetBusDestination = null;
                    }
                }
                // Removes the deleted destination from the tally area grid before the tally area
                // lists are cleaned.
                tallyAreaGridView.RemoveAllWithValue(deletedRow);
                foreach (TallyArea tallyArea in Tables.legacyTallyAreaList)
                {
                    foreach (TallyAreaEntry entry in tallyArea._entryTable)
                    {
                        for (int x = 0; x < entry._destinationList.Count; x++)
                        {
                            // After RemoveAt the index steps back so the entry that shifted into
                            // this slot is also checked; this removes repeated copies of the
                            // deleted row.
                            if (entry._destinationList[x] == deletedRow)
                            {
                                entry._destinationList.RemoveAt(x);
                                x--;
                            }
                        }
                    }
                }
                // The multi-CR tally areas get the same cleanup as the legacy ones.
                foreach (TallyArea tallyArea in Tables.multiCRTallyAreaList)
                {
                    foreach (TallyAreaEntry entry in tallyArea._entryTable)
                    {
                        for (int x = 0; x < entry._destinationList.Count; x++)
                        {
                            if (entry._destinationList[x] == deletedRow)
                            {
                                entry._destinationList.RemoveAt(x);
                                x--;
                            }
                        }
                    }
                }

                // Tally maps without a control are skipped; the others drop the destination from
                // their output axis overlay.
                foreach (TallyMap tallyMap in Tables.tallyMapList)
                    if (tallyMap.GetTallyMapControl() != null)
                        tallyMap.GetTallyMapControl().GetOutputAxisOverlay().RemoveItem(deletedRow);

                // Only a destination with a non-empty raw expression has its control style removed
                // and its expression rebuilt before the TSI configuration is updated.
                if (deletedRow.RawExpression != null && deletedRow.RawExpression != "")
                {
                    deletedRow.ControlStyleName = null;
                    deletedRow.UpdateRawExpression();
                    UpdateTSIConfiguration(deletedRow);
                }
                // The tally area tree is rebuilt last, after every list has lost the deleted row.
                UpdateTallyAreaTree();
            }
        }

        /// <summary>
        /// Updates the tally area tree when destination rows are added.
        /// </summary>
        private void destGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Each batch of added destination rows rebuilds the tally area tree.
            UpdateTallyAreaTree();
        }
        
        /// <summary>
        /// Draws the displays tree nodes while tree painting is enabled.
        /// </summary>
        private void displaysTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Drawing is gated by paintTree; while it is false this handler draws nothing.
            if (paintTree) DrawNodesForTrees(displaysTree, e);
        }

        /// <summary>
        /// Clears the node selections of the tree views.
        /// </summary>
        private void displaysTree_MouseDown(object sender, MouseEventArgs e)
        {
            // Mouse down runs before the click handlers, so the selection is reset before they
            // read the node under the cursor.
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }

        /// <summary>
        /// Navigates to the displays table when a display node is clicked.
        /// </summary>
        private void displaysTree_MouseClick(object sender, MouseEventArgs e)
        {
            MultiselectTreeView tree = displaysTree;
            TreeNode t = tree.GetNodeAt(e.Location);
            // The node under the cursor is stored even when it is null, which records a click on
            // empty tree space.
            _currentSelectedTreeNode = t;
            if (t != null)
            {
                HeaderNode hn = tree.GetHeaderNode(t);
                if (hn != null)
                {
                    // Navigates only for nodes with a header node, and only when the click was not
                    // on that header's expand or collapse box.
                    if (!tree.ClickedOnPlusMinus(hn, e.Location)) NavigateToTable(TableType.DISPLAYS, null, true);
                }
            }
        }

        /// <summary>
        /// Navigates to the displays table when a display node is
        /// double clicked.
        /// </summary>
        private void displaysTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeNode t = displaysTree.GetNodeAt(e.Location);
            if (t != null)
            {
                // A node with no header node navigates straight away, while a node under a header
                // navigates only when the click missed the expand box and the header node is
                // visible.
                HeaderNode hn = displaysTree.GetHeaderNode(t);
                if (hn == null)
                {
                    t = t.Parent;
                }
                if (hn == null || (hn != null && !displaysTree.ClickedOnPlusMinus(hn, e.Location) && 
                    !displaysTree.NodeIsHidden(hn.Node)))
                {
                    NavigateToTable(TableType.DISPLAYS, null, true);
                }
            }
        }

        /// <summary>
        /// This function will check to see if the user drags something
        /// away from the tree.  If so, then we want to initialize the
        /// copy process so the underlying table starts to highlight
        /// locations where the user is able to drop objects.
        /// 
        /// If the user releases the mouse button, the column that it
        /// is released into will prompt the user via the UMD's onDragDrop
        /// function of how the object should be copied into the column.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void displaysTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode t = (TreeNode)e.Item;
            // A drag starts only for nodes whose name parses to a non-empty destination node name;
            // other nodes do nothing.
            NodeName.NodeNameStruct structName = NodeName.Read(t.Name);
            if (structName.destNodeName != null && structName.destNodeName != "")
                DoDragDrop(displaysTree.GetSelectedNodes(), DragDropEffects.Copy);
        }

        /// <summary>
        /// Clears the node selections of the tree views.
        /// </summary>
        private void expressionTree_MouseDown(object sender, MouseEventArgs e)
        {
            // Resets tree selections on mouse down, before the click handler reads the node.
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }

        /// <summary>
        /// Navigates to the expression table that matches the clicked node.
        /// </summary>
        private void expressionTree_MouseClick(object sender, MouseEventArgs e)
        {
            // Uses the same header and expand box checks as the displays tree, then picks the
            // expression table from the clicked node's name.
            MultiselectTreeView tree = expressionTree;
            TreeNode t = tree.GetNodeAt(e.Location);
            _currentSelectedTreeNode = t;
            if (t != null)
            {
                HeaderNode hn = tree.GetHeaderNode(t);
                if (hn != null)
                {
                    if (!tree.ClickedOnPlusMinus(hn, e.Location))
                    {
                        switch (t.Name)
                        {
                            case "umdControlNode":
                                NavigateToTable(TableType.UMD_EXPRESSIONS, null, true);
                                break;
                            case "gpiControlNode":
                                NavigateToTable(TableType.GPI_EXPRESSIONS, null, true);
                                break;
                            case "LEDControlNode":
                                NavigateToTable(TableType.LED_EXPRESSIONS, null, true);
                                break;
                            case "outputControlNode":
                                NavigateToTable(TableType.CROSSPOINT_EXPRESSIONS, null, true);
                                break;
                            default:
                                // Any name starting with globalControlNode opens the global
                                // expressions table, with a key taken from the name.
                                if (t.Name.StartsWith("globalControlNode"))
                                {
                                    String key;
                                    // Skips the 18 characters of "globalControlNode:" so the key
                                    // is the text after the colon; a name with no colon gives an
                                    // empty key.
                                    if (t.Name.StartsWith("globalControlNode:")) key = t.Name.Substring(18);
                                    else key = "";
                                    NavigateToTable(TableType.GLOBAL_EXPRESSIONS, key, true);
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
