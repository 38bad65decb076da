/*
 * Defines an abstract layout object for a remote control panel placed on an RCP layout. It holds
 * one overlay per button slot, the buttons actually assigned to slots, and the set of selected
 * overlays. Mouse and drag-drop handlers turn the point under the cursor into an overlay, then
 * create or reuse an RCPButton and its CPanelLED output, set style names and expression
 * parameters, and push each change to the TSI configuration through
 * frmTallySystem.mainFormControl. A drop onto a selection or group can open a context menu whose
 * handlers read the references kept in dragDropAssignment. MoveButtonPosition snapshots selected
 * buttons before unassigning them, then rebuilds them at a row and column offset on a destination
 * panel.
 */
namespace TallyConsoleApplication
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// Abstract. Its constructor marks the object as a selectable, drag-selectable, non-resizable
    /// REMOTE_CONTROL_PANEL. The fields buttonOverlays, _panelSize, numButtonsAcross and
    /// buttonsDrawingArea are left at their defaults here, so the hit tests and slot arithmetic
    /// only give results once they have been set.
    /// </summary>
    public abstract class RCPPanelObject : LayoutObject
    {
        #region Enumerators (2) 

        /// <summary>
        /// Allowable panel button sizes 
        /// </summary>
        public enum RCPPanelSize
        {
            // Do not alter these values as layout configurations get saved to disk as is 
            SIZE_20 = 20,
            SIZE_40 = 40
        }

        #endregion Enumerators 

        #region Structs (1) 

        /// <summary>
        /// Snapshot of one assigned button, taken before the button is unassigned. It lets the
        /// style, group position and LED parameters survive UnassignRCPButton, which sets the LED
        /// style to OFF, removes the button from its group and clears the overlay link.
        /// RCPButtonOverlay keeps a reference to the source overlay, not a copy.
        /// </summary>
        private struct CloneButtonStruct
        {
            #region Fields (5) 

            public RCPButtonOverlay RCPButtonOverlay;
            public string styleName;
            public RCPButton cloneOfRCPButton;
            public List<ParameterStructure> cloneOfAssignedParameters;
            public Hashtable cloneOfAssignedParameterObjects;

            #endregion Fields 

            #region Constructors (1) 

            /// <summary>
            /// A null button leaves every field null. A button without an LED output leaves
            /// styleName and both parameter fields null, and MoveButtonPosition passes those nulls
            /// on as they are.
            /// </summary>
            public CloneButtonStruct(RCPButton button)
            {
                // A struct constructor must assign every field before it returns; these null
                // defaults cover the no-button and no-LED cases.
                this.RCPButtonOverlay = null;
                this.styleName = null;
                this.cloneOfAssignedParameters = null;
                this.cloneOfAssignedParameterObjects = null;
                this.cloneOfRCPButton = null;

                if (button != null)
                {
                    this.cloneOfRCPButton = button.Clone();
                    this.RCPButtonOverlay = button.RCPButtonOverlay;

                    if (button.LEDOutputEntry != null)
                    {
                        Hashtable refs = button.LEDOutputEntry.GetExpressionLevelParameters().GetParameterHashTable();
                        // Hashtable.Clone makes a shallow copy: the new table has its own set of
                        // entries, but the parameter objects it maps to are the same instances.
                        this.cloneOfAssignedParameterObjects = (Hashtable)refs.Clone();

                        List<ParameterStructure> list = button.LEDOutputEntry.GetExpressionLevelParameters().GetParameterList();
                        // Read from the same descriptive expression as the hashtable above, so the
                        // list and the table describe the same parameter set.
                        this.cloneOfAssignedParameters = ParameterStructure.CloneParameterList(list);

                        // The LED output's style, kept apart from the button's own
                        // RCPButtonStyleName. MoveButtonPosition uses it when an LED must be found
                        // or created at the destination.
                        this.styleName = button.LEDOutputEntry.ControlStyleName;
                    }
                }
            }

            #endregion Constructors 
        }

        #endregion Structs

        #region Fields (28)

        /// <summary>
        /// Only slots with an assigned button have an entry. AssignRCPButton keeps at most one
        /// entry per Index, and UnassignRCPButton removes entries.
        /// </summary>
        protected List<RCPButton> panelButtons = new List<RCPButton>();
        /// <summary>
        /// Holds one overlay per slot, assigned or not, and the code indexes it by slot Index, e.g.
        /// buttonOverlays[destOverlaySlotNum]. It starts empty, and while it is empty every overlay
        /// hit test returns null.
        /// </summary>
        protected RCPButtonOverlay[] buttonOverlays = new RCPButtonOverlay[0];
        /// <summary>
        /// The device this panel represents. FindAndAssignLocalStyleToLEDOutput and OnRemove match
        /// it against the ControlPanel of Tables.controlPanelList entries.
        /// </summary>
        protected RCPDevice RCPPanel = null;

        /// <summary>
        /// Overlays currently selected. SelectButton, UnselectButton, FlipSelectionOnButton and
        /// UnselectButtons keep each overlay's Selected flag in step with membership in this list.
        /// </summary>
        protected List<RCPButtonOverlay> selectedButtons = null;
        protected RCPButtonOverlay selectPendingButton = null;
        /// <summary>
        /// Drag state exposed only through the public properties below; no method in this class
        /// reads these values itself.
        /// </summary>
        private bool _dragSelectSubComponents = false;
        private bool _dragMoveSubComponents = false;
        private RCPButtonOverlay _sourceMoveComponent = null;
        private RCPButtonOverlay _destMoveComponent = null;
        private RCPPanelObject _destPanelMoveComponent = null;
        private Point _startDragSubComponentPos;
        private Point _endDragSubComponentPos;
        private Point _moveMouseLocation;
        private Point _moveMouseOffset;
        /// <summary>
        /// Keeps the dropped references and the target button between showing a drop context menu
        /// and the user's click, because the menu Click handlers only receive sender and EventArgs.
        /// It is a struct field, so the drop handlers' member assignments change it in place.
        /// </summary>
        private DragDropAssignment dragDropAssignment;
        /// <summary>
        /// Must be set before clicks or menus are handled: OnMouseClick, GetRightClickContextMenu
        /// and several click handlers use it without a null check.
        /// </summary>
        public RCPLayoutControl rcpLayoutControl;

        /// <summary>
        /// The layout this panel sits on. MoveToLayout reads its Layout grid to detach from it,
        /// then replaces it.
        /// </summary>
        protected RCPLayout rcpLayout = null;

        /// <summary>
        /// Slot count stored as the enum; it is cast to int wherever it bounds a slot index.
        /// </summary>
        protected RCPPanelSize _panelSize;
        /// <summary>
        /// Buttons per row. MoveButtonPosition splits a slot index into column (Index %
        /// numButtonsAcross) and row (Index / numButtonsAcross), so it must be non-zero there.
        /// </summary>
        protected int numButtonsAcross;
        /// <summary>
        /// Relative to the panel's Boundary origin; SelectedSubComponents adds Boundary.X and
        /// Boundary.Y to it before testing a point.
        /// </summary>
        protected Rectangle buttonsDrawingArea;

        /// <summary>
        /// Exposed as PanelID. It appears in generated LED names, in the right-click menu header
        /// and in ToString.
        /// </summary>
        protected int ID;



        #endregion Fields

        #region Properties (10)

        /// <summary>
        /// Only selectedButtons is created here; panelButtons and buttonOverlays come from their
        /// field initialisers.
        /// </summary>
        public RCPPanelObject()
        {
            this.selectedButtons = new List<RCPButtonOverlay>();
            LayoutObjectType = LayoutObjectType.REMOTE_CONTROL_PANEL;
            Resizable = false;
            Selectable = true;
            DragSelectable = true;
        }

        public bool DragSelectSubComponents
        {
            get { return _dragSelectSubComponents; }
            set { _dragSelectSubComponents = value; }
        }

        public Point StartDragSelectSubComponentPos
        {
            get { return this._startDragSubComponentPos; }
            set { this._startDragSubComponentPos = value; }
        }

        public Point EndDragSelectSubComponentPos
        {
            get { return this._endDragSubComponentPos; }
            set { this._endDragSubComponentPos = value; }
        }


        public bool DragMoveSubComponents
        {
            get { return _dragMoveSubComponents; }
            set { _dragMoveSubComponents = value; }
        }

        public RCPPanelObject MoveToPanel
        {
            get { return this._destPanelMoveComponent; }
            set { this._destPanelMoveComponent = value; }
        }

        public RCPButtonOverlay MoveFromOverlay
        {
            get { return this._sourceMoveComponent; }
            set { this._sourceMoveComponent = value; }
        }

        public RCPButtonOverlay MoveToOverlay
        {
            get { return this._destMoveComponent; }
            set { this._destMoveComponent = value; }
        }

        public Point MoveMouseLocation
        {
            get { return this._moveMouseLocation; }
            set { this._moveMouseLocation = value; }
        }

        public Point MoveMouseOffset
        {
            get { return this._moveMouseOffset; }
            set { this._moveMouseOffset = value; }
        }

        public Rectangle ButtonsDrawingArea
        {
            get { return buttonsDrawingArea; }
        }

        /// <summary>
        /// Returns the current rcpLayout, which changes when MoveToLayout runs.
        /// </summary>
        public RCPLayout RCPLayoutWall
        {
            get { return rcpLayout; }
        }

        #endregion Properties

        #region Methods (67)

        /// <summary>
        /// Always false: a panel object never reports a reference to a UMD device, whatever is
        /// passed.
        /// </summary>
        public override bool HasUMDDeviceReference(UMDDevice umdDevice)
        {
            return false;
        }
               
        /// <summary>
        /// Determines whether this RCP panel object contains a specified point
        /// </summary>
        /// <param name="p">The virtual coordinates of the point</param>
        /// <returns>true, if the point is contained in the button part of the RCP Panel; otherwise false</returns>
        public override bool SelectedSubComponents(Point p)
        {
            // Shifts the panel-relative button area into the same virtual space as p. E.g.
            // Boundary at (100, 50) and area (10, 20, 200, 80) give (110, 70, 200, 80): p = (150,
            // 100) is inside, while p = (105, 100) is in the panel but outside the buttons.
            Rectangle rectangle = new Rectangle();
            rectangle.X = buttonsDrawingArea.X + this.Boundary.X;
            rectangle.Y = buttonsDrawingArea.Y + this.Boundary.Y;
            rectangle.Width = buttonsDrawingArea.Width;
            rectangle.Height = buttonsDrawingArea.Height;
            
            return rectangle.Contains(p);
        }

        /// <summary>
        /// Called when a user clicks on visible RCP panel area in a control
        /// </summary>
        /// <param name="sender">The caller of the method</param>
        /// <param name="e">Mouse event arguments</param>
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            // Clicks are ignored completely while the layout control is reordering a group, and
            // left clicks take no action in this method.
            if (!this.rcpLayoutControl.ReOrderGroupFlag)
            {
                // The cast requires sender to be a MonitorWallControl. The virtual location shares
                // its coordinate space with Boundary and the overlay boundaries.
                Point point = ((MonitorWallControl)sender).GetVirtualMouseLocation(e);

                // Display a context menu if right-click
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // Ensures that button will be only selected object if both the RCP
                    // is selected as a whole and some individual buttons - happens when
                    // RCP is moved into a selection of buttons 
                    if (this.SelectedSubComponents(point))
                    {
                        // Null when the point is inside the button area but between overlays; then
                        // nothing happens, not even the panel menu.
                        RCPButtonOverlay right = this.GetRCPButtonOverlay(point);
                        if (right != null)
                        {
                            // If the overlay is already selected, the existing multi-selection is
                            // kept. Otherwise everything in the layout control is unselected, only
                            // this overlay is selected and the control is repainted, before the
                            // overlay handles the click itself.
                            if (!this.selectedButtons.Contains(right))
                            {
                                this.rcpLayoutControl.UnselectAll();
                                this.SelectButton(right);

                                // draw
                                ((MonitorWallControl)sender).Invalidate();
                            }
                            // process mouse event for the button
                            right.OnMouseClick(sender, e);
                        }

                    }
                    else
                    {
                        // Outside the button area the panel menu is built fresh on each right
                        // click and shown at the mouse position in the control's client pixels.
                        ContextMenuStrip menu = this.GetRightClickContextMenu();
                        menu.Show((Control)sender, new System.Drawing.Point(e.X, e.Y));
                    }
                }
            }
        }


        /// <summary>
        /// Handle user's mouse hovering on an RCP panel in a control while another object
        /// is being dragged over
        /// </summary>
        /// <param name="sender">The caller of the method</param>
        /// <param name="x">The pixel x-value of the point being dragged over</param>
        /// <param name="y">The pixel y-value of the point being dragged over</param>
        /// <param name="ddObject">Contains the objects being dragged</param>
        public override void OnDragOver(object sender, int x, int y, DragDropObject ddObject)
        {
            Point point = new Point(x, y);

            // Unselect all
            this.ParentGrid.UnselectAll();

            // Select self just to remain outlined during dragover
            this.ParentGrid.AddToSelectedObjects(this);

            // Highlight the button beneath mouse
            RCPButtonOverlay mouseOverOverlay = this.GetRCPButtonOverlay(point);
            // Clears every highlight before applying a new one. This covers mouse-over state on
            // all overlays, group outlines on selected overlays and on every assigned button, and
            // the control's MouseOverSelection and MouseOverGroup, so no state from the previous
            // drag position survives.
            this.UnhighlightMouseOverButtons();
            foreach (RCPButtonOverlay overlay in selectedButtons)
                overlay.SelectedGroup = false;
            foreach (RCPButton button in panelButtons)
                button.RCPButtonOverlay.SelectedGroup = false;
            ((RCPLayoutControl)sender).MouseOverSelection = false;
            ((RCPLayoutControl)sender).MouseOverGroup = null;
            // At most one of the two flags is set, and selection membership wins over group
            // membership. E.g. hovering a selected button that is also in a group sets
            // MouseOverSelection and leaves MouseOverGroup null.
            if (mouseOverOverlay != null)
            {
                mouseOverOverlay.MouseOverHighlightButton();

                // If the moused-over button overlay is included in the selection,
                // then set a flag so when the drag-and-drop occurs, the corrsponding
                // action context menu will have "assign to selected objects" enabled
                if (this.selectedButtons.Contains(mouseOverOverlay))
                {
                    ((RCPLayoutControl)sender).MouseOverSelection = true;
                }
                else if (mouseOverOverlay.RCPButton != null && mouseOverOverlay.RCPButton.Group != null)
                {
                    ((RCPLayoutControl)sender).MouseOverGroup = mouseOverOverlay.RCPButton.Group;
                }
            }
        }


        /// <summary>
        /// Handle drag-drop action when the user mouses up over a Panel group and has objects being dragged
        /// </summary>
        /// <param name="sender">The source of the method call</param>
        /// <param name="x">The x-value in pixels where the set of objects being dragged is dropped</param>
        /// <param name="y">The y-value in pixels where the set of objects being dragged is dropped</param>
        /// <param name="ddObject">The set of objects being dragged</param>
        /// <returns>True if focus was changed</returns>
        public override bool OnDragDropToGroupedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            DynamicTableGridView gpioView = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            // The cast requires sender to be the RCPLayoutControl.
            RCPLayoutControl layoutControl = (RCPLayoutControl)sender;
            bool focusSet = false;

            // Convert client point to virtual coordinates (meaning the point in masterWall being viewed by control, at zoom factor 1.0)
            Point p = layoutControl.GetVirtualMouseLocation(x, y);

            // If there are any objects being dragged...
            if (ddObject.ObjectCount > 0)
            {
                // If this object is a status device control expression, assign to the LEDOutput entry
                if (ddObject.Reference[0].type == DragDropObjectType.LED_EXPRESSION)
                {
                    // Only the first reference's type chooses the branch, and the expression and
                    // group branches ignore any further references.
                    StatusDeviceControlExpression ledControlExpression = (StatusDeviceControlExpression)ddObject.Reference[0].reference;

                    // Reset mouse over color
                    this.UnhighlightMouseOverButtons();

                    // Every selected overlay gets the expression; the overlay under the drop point
                    // gets it only if it is selected. With the create flag true, empty slots
                    // receive a new button and LED output.
                    foreach (RCPButtonOverlay button in selectedButtons)
                    {
                        this.AssignControlExpressionToButton(button, ledControlExpression, true);
                    }

                    // Set true whatever AssignControlExpressionToButton returned for each overlay.
                    focusSet = true;
                }

                else if (ddObject.Reference[0].type == DragDropObjectType.RCP_BUTTON_GROUP)
                {
                    RCPButtonGroup group = (RCPButtonGroup)ddObject.Reference[0].reference;

                    List<RCPButtonOverlay> overlaysToAssign;

                    // With no selection, the group drop falls back to the single overlay under the
                    // drop point. If there is none, the list stays empty, nothing changes and
                    // focusSet stays false.
                    if (this.selectedButtons.Count == 0)
                    {
                        overlaysToAssign = new List<RCPButtonOverlay>();

                        RCPButtonOverlay clickedOverlay = this.GetRCPButtonOverlay(p);
                        if (clickedOverlay != null) overlaysToAssign.Add(clickedOverlay);
                    }
                    else overlaysToAssign = this.selectedButtons;                    

                    // An empty slot first gets a new button and LED with a null style. An occupied
                    // slot is first taken out of its current group. Either way the button then
                    // joins the dropped group.
                    foreach (RCPButtonOverlay overlay in overlaysToAssign)
                    {
                        if (overlay.RCPButton == null)
                        {
                            focusSet = this.AssignControlExpressionToButton(overlay, null, true);
                        }
                        else 
                        {
                            overlay.RCPButton.RemoveFromGroup();
                        }

                        overlay.RCPButton.AddToGroup(group);
                        focusSet = true;
                    }
                }

                else
                {
                    // Other object types open a menu. dragDropAssignment must be filled before
                    // menu.Show because the click handlers read it later. A drop outside every
                    // overlay does nothing and returns false.
                    RCPButtonOverlay clickedOverlay = this.GetRCPButtonOverlay(p);
                    if (clickedOverlay != null)
                    {
                        this.dragDropAssignment.dragDropReferences = ddObject.Reference;
                        this.dragDropAssignment.assignmentButton = clickedOverlay.RCPButton;
                        ContextMenuStrip menu = this.GetDragDropContextMenuForGroup();
                        menu.Show((Control)sender, new System.Drawing.Point(x, y));
                    }
                }

            }

            return focusSet;
        }



        /// <summary>
        /// Handle user's mouse releasing while an object is being dragged over during a drag-drop, and
        /// assumes the drop point is in a selection made on the view canvas. 
        /// </summary>
        /// <param name="x">The pixel x-value of the drop point</param>
        /// <param name="y">The pixel y-value of the drop point</param>
        /// <param name="ddObject">A collection of objects being dragged over the view canvas</param>
        /// <param name="updateObject">A possible object to return back to another object (class is customizable)</param>
        /// <returns>true if program focus was changed as a result of this drag-drop operation</returns>
        public override bool OnDragDropToSelectedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            DynamicTableGridView gpioView = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            RCPLayoutControl layoutControl = (RCPLayoutControl)sender;
            bool focusSet = false;

            // Convert client point to virtual coordinates (meaning the point in masterWall being viewed by control, at zoom factor 1.0)
            Point p = layoutControl.GetVirtualMouseLocation(x, y);

            // If there are any objects being dragged...
            if (ddObject.ObjectCount > 0)
            {
                // If this object is a status device control expression, assign to the LEDOutput entry
                if (ddObject.Reference[0].type == DragDropObjectType.LED_EXPRESSION)
                {
                    StatusDeviceControlExpression ledControlExpression = (StatusDeviceControlExpression)ddObject.Reference[0].reference;

                    // Reset mouse over color
                    this.UnhighlightMouseOverButtons();
                    // Group outlines on selected overlays and on assigned buttons are cleared
                    // along with the mouse-over highlight before the expression is assigned.
                    foreach (RCPButtonOverlay overlay in selectedButtons)
                        overlay.SelectedGroup = false;
                    foreach (RCPButton button in panelButtons)
                        button.RCPButtonOverlay.SelectedGroup = false;

                    foreach (RCPButtonOverlay button in selectedButtons)
                    {
                        this.AssignControlExpressionToButton(button, ledControlExpression, true);
                    }

                    focusSet = true;
                }

                else if (ddObject.Reference[0].type == DragDropObjectType.RCP_BUTTON_GROUP)
                {
                    RCPButtonGroup group = (RCPButtonGroup)ddObject.Reference[0].reference;

                    // There is no fallback to the overlay under the point: an empty selection
                    // changes nothing and returns false.
                    foreach (RCPButtonOverlay overlay in selectedButtons)
                    {
                        if (overlay.RCPButton == null)
                        {
                            focusSet = this.AssignControlExpressionToButton(overlay, null, true);
                        }
                        else 
                        {
                            overlay.RCPButton.RemoveFromGroup();
                        }

                        overlay.RCPButton.AddToGroup(group);
                        focusSet = true;
                    }
                }

                else
                {
                    // The menu offered here routes its first two choices to the selection helpers
                    // of the layout control instead of this panel's group helpers.
                    RCPButtonOverlay clickedOverlay = this.GetRCPButtonOverlay(p);
                    if (clickedOverlay != null)
                    {
                        this.dragDropAssignment.dragDropReferences = ddObject.Reference;
                        this.dragDropAssignment.assignmentButton = clickedOverlay.RCPButton;
                        ContextMenuStrip menu = this.GetDragDropContextMenuForSelection();
                        menu.Show((Control)sender, new System.Drawing.Point(x, y));
                    }
                }

            }

            return focusSet;
        }


        /// <summary>
        /// Makes sure the overlay's slot has a button. When createOutputIfNonExistent is true, it
        /// also gives the button an LED output styled with the expression's name and binds %PN and
        /// %BT to this panel and button. It then records the style name on the button, and a null
        /// controlExpression gives a null style. Returns true whenever no exception was thrown,
        /// including for a null overlay where nothing is done. Any exception is logged through
        /// Trace.WriteException and gives false.
        /// </summary>
        public bool AssignControlExpressionToButton(RCPButtonOverlay selectedButtonOverlay, StatusDeviceControlExpression controlExpression, bool createOutputIfNonExistent)
        {
            DescriptiveExpression descExp;
            CPanelLED led = null;
            bool bReturn = false;

            try
            {
                if (selectedButtonOverlay != null)
                {
                    if (selectedButtonOverlay.RCPButton != null)
                    {
                        if (createOutputIfNonExistent)
                        {
                            // The comparison is by reference. An LED whose control expression is
                            // this same object is reused as it is; otherwise the LED is looked up
                            // again and restyled.
                            if (selectedButtonOverlay.RCPButton.LEDOutputEntry == null ||
                                (selectedButtonOverlay.RCPButton.LEDOutputEntry != null && selectedButtonOverlay.RCPButton.LEDOutputEntry.GetControlExpression() != controlExpression))
                            {                            
                                // With a null expression, an existing LED may keep its style or
                                // take its group's style, while a newly created LED gets a null
                                // style (see FindAndAssignLocalStyleToLEDOutput).
                                if (controlExpression == null)
                                    led = this.FindAndAssignLocalStyleToLEDOutput(this.RCPPanel, selectedButtonOverlay.RCPButton, null);
                                else
                                    led = this.FindAndAssignLocalStyleToLEDOutput(this.RCPPanel, selectedButtonOverlay.RCPButton, controlExpression.Name);
                            }
                            else
                            {
                                led = selectedButtonOverlay.RCPButton.LEDOutputEntry;
                            }

                            // If FindAndAssignLocalStyleToLEDOutput found no control panel entry
                            // for this device, led is null here; the resulting exception lands in
                            // the catch and the method returns false.
                            descExp = led.GetExpressionLevelParameters();

                            // Add default %PN and %BT parameter assignments to the descriptive expression                            
                            this.ApplyPanelAndButtonObjectParameters(descExp, selectedButtonOverlay.RCPButton);                            
                            
                            // Rebuilds the LED's raw expression from its style and parameters,
                            // then pushes that single LED to the TSI configuration.
                            led.UpdateRawExpression();
                            frmTallySystem.mainFormControl.UpdateTSIConfiguration(led);
                        }

                        // Set even when createOutputIfNonExistent is false, so a button can carry
                        // a style name without an LED output.
                        if (controlExpression == null)
                            selectedButtonOverlay.RCPButton.RCPButtonStyleName = null;
                        else
                            selectedButtonOverlay.RCPButton.RCPButtonStyleName = controlExpression.Name;
                    }
                    else
                    {
                        // Empty slot: the new button is registered first, so the overlay is
                        // already marked assigned and linked to it before any LED work starts.
                        RCPButton rcpButton = new RCPButton(this, selectedButtonOverlay, null);
                        AssignRCPButton(rcpButton);

                        if (controlExpression == null)
                        {
                            if (createOutputIfNonExistent)
                                led = this.FindAndAssignLocalStyleToLEDOutput(this.RCPPanel, rcpButton, null);
                            rcpButton.RCPButtonStyleName = null;
                        }
                        else
                        {
                            if (createOutputIfNonExistent)
                                led = this.FindAndAssignLocalStyleToLEDOutput(this.RCPPanel, rcpButton, controlExpression.Name);
                            rcpButton.RCPButtonStyleName = controlExpression.Name;
                        }

                        if (createOutputIfNonExistent)
                        {
                            descExp = led.GetExpressionLevelParameters();

                            // Add default %PN and %BT parameter assignments to the descriptive expression                            
                            this.ApplyPanelAndButtonObjectParameters(descExp, rcpButton);
                                                       
                            led.UpdateRawExpression();
                            frmTallySystem.mainFormControl.UpdateTSIConfiguration(led);
                        }
                    }
                }

                bReturn = true;
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
            }
            return bReturn;
        }


        /// <summary>
        /// Handles a drop onto a single point; no selection or group is involved. It finds the
        /// overlay under the drop point and branches on the first reference's type. The expression
        /// branch returns AssignControlExpressionToButton's result, which is true even for a null
        /// overlay. The other branches return true only when the drop hit an overlay.
        /// </summary>
        public override bool OnDragDrop(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            DynamicTableGridView gpioView = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            RCPLayoutControl layoutControl = (RCPLayoutControl)sender;
            bool focusSet = false;
            bool assignFailure;
            CPanelLED led;

            // Convert client point to virtual coordinates (meaning the point in masterWall being viewed by control, at zoom factor 1.0)
            Point p = layoutControl.GetVirtualMouseLocation(x, y);

            // If there are any objects being dragged...
            if (ddObject.ObjectCount > 0)
            {
                // Get the button under the clicked point, or null if none exists there
                RCPButtonOverlay clickedOverlay = this.GetRCPButtonOverlay(p);
                
                // If this object is a status device control expression, assign to the LEDOutput entry
                if (ddObject.Reference[0].type == DragDropObjectType.LED_EXPRESSION)
                {
                    // The expression goes only to the overlay under the point; the highlight
                    // resets match the other drop handlers.
                    StatusDeviceControlExpression ledControlExpression = (StatusDeviceControlExpression)ddObject.Reference[0].reference;

                    // Reset mouse over color
                    this.UnhighlightMouseOverButtons();
                    foreach (RCPButtonOverlay overlay in selectedButtons)
                        overlay.SelectedGroup = false;
                    foreach (RCPButton button in panelButtons)
                        button.RCPButtonOverlay.SelectedGroup = false;

                    focusSet = this.AssignControlExpressionToButton(clickedOverlay, ledControlExpression, true);
                }

                else if (ddObject.Reference[0].type == DragDropObjectType.RCP_BUTTON_GROUP)
                {
                    RCPButtonGroup group = (RCPButtonGroup)ddObject.Reference[0].reference;
                    // A drop outside every overlay skips the group assignment and leaves focusSet
                    // false.
                    if (clickedOverlay != null)
                    {
                        if (clickedOverlay.RCPButton == null)
                        {
                            focusSet = this.AssignControlExpressionToButton(clickedOverlay, null, true);
                        }
                        else 
                        {
                            clickedOverlay.RCPButton.RemoveFromGroup();
                        }

                        clickedOverlay.RCPButton.AddToGroup(group);
                        focusSet = true;
                    }
                }
                else
                {
                    if (clickedOverlay != null)
                    {
                        // Get the button associated with the overlay, even if it's not defined (then a new one will be created automatically)
                        if (clickedOverlay.RCPButton == null)
                        {
                                                        
                            // Empty slot: each reference picks a default LED expression by its own
                            // type. The first success creates the button and LED. Later references
                            // reuse them, but a different expression object restyles the LED. E.g.
                            // two references whose types map to different default expressions
                            // leave the LED with the second one's style. Every reference that had
                            // an expression is then added as a parameter.
                            StatusDeviceControlExpression ledControlExpression = null;
                            assignFailure = false;
                            foreach (TargetReferenceObject refObj in ddObject.Reference)
                            {
                                ledControlExpression = Tables.GetDefaultLEDExpression(refObj.type);
                                if (ledControlExpression != null)
                                {
                                    if (AssignControlExpressionToButton(clickedOverlay, ledControlExpression, true))
                                    {
                                        led = clickedOverlay.RCPButton.LEDOutputEntry;
                                        led.GetExpressionLevelParameters().AddParameter(refObj, NodeName.ConvertFromDragDropType(refObj.type));
                                        led.UpdateRawExpression();
                                        frmTallySystem.mainFormControl.UpdateTSIConfiguration(led);
                                    }
                                }
                                else
                                    assignFailure = true;
                            }

                            // Shown after the loop, so references that had a default expression
                            // are still assigned even when another reference lacked one.
                            if (assignFailure)
                                MessageBox.Show("Could not assign one or more drag-and-drop objects because no button has not been defined at that position", "Object Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            // Occupied slot: the existing style is kept and every reference is
                            // appended as a parameter. A button without an LED first gets one
                            // styled OFF, created after CreatePanelLEDOnOffExpressions.
                            led = clickedOverlay.RCPButton.LEDOutputEntry;
                            if (led == null)
                            {
                                frmTallySystem.mainFormControl.CreatePanelLEDOnOffExpressions();
                                led = this.FindAndAssignLocalStyleToLEDOutput(this.RCPPanel, clickedOverlay.RCPButton, "OFF");
                            }

                            // UpdateRawExpression runs after each added parameter, but the
                            // configuration is pushed only once, after all of them.
                            foreach (TargetReferenceObject refObj in ddObject.Reference)
                            {
                                led.GetExpressionLevelParameters().AddParameter(refObj, NodeName.ConvertFromDragDropType(refObj.type));
                                led.UpdateRawExpression();
                            }
                            
                            frmTallySystem.mainFormControl.UpdateTSIConfiguration(led);

                        }
                        // Set for any drop onto an overlay, even if every default-expression
                        // lookup failed.
                        focusSet = true;
                    }
                    else
                    {
                        MessageBox.Show("Could not assign one or more drag-and-drop objects because no button has been defined at that position", "Object Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                }
            }

            return focusSet;
        }

        /// <summary>
        /// Only the base drawing runs; nothing panel-specific is painted here.
        /// </summary>
        public override void Paint(Graphics g)
        {
            base.Paint(g);

        }

        /// <summary>
        /// Get all button overlays on the RCP panel (i.e. layout object) in the wall
        /// </summary>
        /// <returns>a button overlay array</returns>
        public RCPButtonOverlay[] GetButtonOverlays()
        {
            // Returns the live array, not a copy; callers index it by slot.
            return this.buttonOverlays;
        }



        /// <summary>
        /// Returns null when p hits no overlay, and SelectButton(null) then does nothing.
        /// </summary>
        public RCPButtonOverlay SelectButton(Point p)
        {
            RCPButtonOverlay overlay = this.GetRCPButtonOverlay(p);
            this.SelectButton(overlay);

            return overlay;

        }

        /// <summary>
        /// Does nothing for null or for an overlay that isn't selected, so repeated calls have no
        /// further effect.
        /// </summary>
        public void UnselectButton(RCPButtonOverlay selectedButtonOverlay)
        {
            if (selectedButtonOverlay != null)
            {
                if (this.selectedButtons.Contains(selectedButtonOverlay))
                {
                    this.selectedButtons.Remove(selectedButtonOverlay);
                    selectedButtonOverlay.Selected = false;
                }
            }
        }

        /// <summary>
        /// An overlay that is already selected is not added again, but its Selected flag is still
        /// set. Returns its argument, null included.
        /// </summary>
        public RCPButtonOverlay SelectButton(RCPButtonOverlay selectedButtonOverlay)
        {
            if (selectedButtonOverlay != null)
            {
                if (!this.selectedButtons.Contains(selectedButtonOverlay))
                    this.selectedButtons.Add(selectedButtonOverlay);
                selectedButtonOverlay.Selected = true;
            }

            return selectedButtonOverlay;
        }

        /// <summary>
        /// Scans all overlays rather than panelButtons, and adds matches without the Contains check
        /// that SelectButton uses. A null group does nothing.
        /// </summary>
        public void SelectGroup(RCPButtonGroup group)
        {
            if (group != null)
            {
                foreach (RCPButtonOverlay overlay in this.GetButtonOverlays())
                {
                    if (overlay.RCPButton != null && overlay.RCPButton.Group == group)
                    {
                        this.selectedButtons.Add(overlay);
                        overlay.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles selection of the overlay under p, then reapplies the mouse-over highlight to it.
        /// A point outside every overlay changes nothing.
        /// </summary>
        public void FlipSelectionOnButton(Point p)
        {
            RCPButtonOverlay selectedButton = this.GetRCPButtonOverlay(p);
            if (selectedButton != null)
            {
                if (!this.selectedButtons.Contains(selectedButton))
                {
                    this.selectedButtons.Add(selectedButton);
                    selectedButton.Selected = true;
                }
                else
                {
                    this.selectedButtons.Remove(selectedButton);
                    selectedButton.Selected = false;
                }
                selectedButton.MouseOverHighlightButton();
            }
        }

        /// <summary>
        /// Clears the flag on each overlay before emptying the list, so no overlay keeps Selected
        /// after the list forgets it.
        /// </summary>
        public void UnselectButtons()
        {
            foreach (RCPButtonOverlay overlay in this.selectedButtons)
                overlay.Selected = false;

            this.selectedButtons.Clear();
        }

        public int SelectedCount
        {
            get
            {
                return this.selectedButtons.Count;
            }
        }

        /// <summary>
        /// Returns the live list; adding or removing through it skips the Selected flag bookkeeping
        /// done by the select methods.
        /// </summary>
        public List<RCPButtonOverlay> SelectedButtons()
        {
            return this.selectedButtons;
        }

        /// <summary>
        /// _layers is the base class's overlay collection; only its RCPButtonOverlay entries are
        /// touched.
        /// </summary>
        public void UnhighlightMouseOverButtons()
        {
            foreach (ObjectOverlay o in _layers)
            {
                if (o is RCPButtonOverlay)
                    ((RCPButtonOverlay)o).MouseOverUnhighlightButton();
            }
        }


        /// <summary>
        /// Outlines every assigned button of the group. A null group does nothing, and outlines
        /// already set are not cleared first.
        /// </summary>
        public void HighlightAssignedGroupButtons(RCPButtonGroup group)
        {
            if (group != null)
            {
                foreach (RCPButton button in this.panelButtons)
                {
                    if (button.Group == group)
                        button.RCPButtonOverlay.SelectedGroup = true;
                }
            }
        }
        /// <summary>
        /// Clears outlines on assigned buttons only; overlays without a button keep their
        /// SelectedGroup value.
        /// </summary>
        public void UnhighlightAssignedGroupButtons()
        {
            foreach (RCPButton button in this.panelButtons)
                button.RCPButtonOverlay.SelectedGroup = false;
        }


        /// <summary>
        /// Returns the live list of assigned buttons.
        /// </summary>
        public List<RCPButton> GetRCPButtons()
        {
            return this.panelButtons;
        }
        /// <summary>
        /// Returns the first assigned button whose overlay contains p. Empty slots are never found
        /// here, unlike with GetRCPButtonOverlay.
        /// </summary>
        public RCPButton GetRCPButton(Point p)
        {
            foreach (RCPButton button in this.panelButtons)
            {
                if (button.RCPButtonOverlay.Boundary.Contains(p)) return button;
            }
            return null;
        }
        /// <summary>
        /// Returns the first overlay in array order containing p; null outside all of them or when
        /// buttonOverlays is empty.
        /// </summary>
        public RCPButtonOverlay GetRCPButtonOverlay(Point p)
        {
            foreach (RCPButtonOverlay buttonOverlay in buttonOverlays)
            {
                if (buttonOverlay.Boundary.Contains(p)) return buttonOverlay;
            }
            return null;
        }

        /// <summary>
        /// Add a new RCP button to the RCP Panel.  Automatically binds LEDOutput and BtnEvent entries
        /// to the newly assigned RCP button.  If a previous RCPButton at the same index is already
        /// assigned, then unassign the RCPButton and dispose of it.
        /// </summary>
        /// <param name="button"></param>
        public void AssignRCPButton(RCPButton button)
        {
            // Replaces the entry with the same Index if there is one, otherwise appends. Either
            // way oldButton ends up as the button now stored in the list, which is the argument.
            // E.g. a list with Index 2 and 5 and a new button with Index 5 gives 2 and the new 5;
            // the replaced button leaves the list without UnassignRCPButton being called on it.
            RCPButton oldButton = null;
            for (int i = 0; i < this.panelButtons.Count; i++)
            {
                RCPButton panelButton = this.panelButtons[i];
                if (panelButton.Index == button.Index)
                {
                    this.panelButtons[i] = button;
                    oldButton = this.panelButtons[i];
                    break;
                }
            }
            if (oldButton == null)
            {
                this.panelButtons.Add(button);
                oldButton = this.panelButtons[this.panelButtons.Count-1];
            }

            // Marks the overlay assigned and links it back to the button. The overlay comes from
            // the button itself, not from buttonOverlays.
            oldButton.RCPButtonOverlay.AssignButton();
            oldButton.RCPButtonOverlay.RCPButton = oldButton;
        }

        public void UnassignRCPButton(RCPButton button)
        {
            // The OFF expression must exist before an LED is switched to the OFF style below, so
            // it is created on demand.
            if (!frmTallySystem.mainFormControl.uniqueIDPKTables.LEDControlExp.ContainsKey("OFF"))
                frmTallySystem.mainFormControl.CreatePanelLEDOnOffExpressions();
            // Buttons not in panelButtons are ignored, apart from the OFF check above.
            if (this.panelButtons.Contains(button))
            {
                this.UnselectButton(button.RCPButtonOverlay);
                button.RCPButtonOverlay.UnassignButton();
                button.RCPButtonOverlay.SelectedGroup = false;

                // The LED output stays in the control panel's table but is switched to the OFF
                // style and pushed to the configuration; only OnRemove deletes LED outputs.
                if (button.RCPButtonOverlay.RCPButton != null && button.RCPButtonOverlay.RCPButton.LEDOutputEntry != null)
                {
                    button.RCPButtonOverlay.RCPButton.LEDOutputEntry.ControlStyleName = "OFF";
                    button.RCPButtonOverlay.RCPButton.LEDOutputEntry.UpdateRawExpression();
                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(button.RCPButtonOverlay.RCPButton.LEDOutputEntry);
                }

                // Group membership and the overlay link are cleared before the button leaves
                // panelButtons, so the overlay is empty afterwards.
                if (button.Group != null)
                    button.Group.RemoveButton(button);
                button.RCPButtonOverlay.RCPButton = null;
                this.panelButtons.Remove(button);
            }
        }

        public RCPDevice GetRCPPanel()
        {
            return this.RCPPanel;
        }

        public int PanelID
        {
            get { return this.ID; }
            set { this.ID = value; }
        }

        /// <summary>
        /// Find or create a LED output on a control panel and assign the LED style specified by 
        /// controlStyleName (or RCP button group's style name if controlStyleName is null) to
        /// it's LED output. Then update the memory resident configuration
        /// </summary>
        /// <param name="panel">The RCP panel the button is being assigned to</param>
        /// <param name="button">The RCP button being assigned to the panel</param>
        /// <param name="controlStyleName">The control style name to assign to the button, which overrides the style name set for the RCP button group</param>
        /// <returns>The modified (or newly created LED output); null if an error occurred.</returns>
        public CPanelLED FindAndAssignLocalStyleToLEDOutput(RCPDevice panel, RCPButton button, string controlStyleName)
        {
            // The generated name joins the panel ID and the one-based button number, e.g. ID 3 and
            // Index 4 give P3-BTN5. The LED Address, by contrast, is the zero-based Index as text,
            // here "4".
            string nameFormat = "P{0}-BTN{1}";
            string newName = string.Format(nameFormat, this.ID.ToString(), (button.Index + 1).ToString());
            
            CPanelLED returnLED = null;
            // Only the first control panel entry for this device is used, and the method returns
            // null when no entry matches.
            foreach (CPanel panelEntry in Tables.controlPanelList)
            {
                if (panelEntry.ControlPanel == panel)
                {
                    // assign the button's style to the control panel LED output
                    foreach (CPanelLED led in panelEntry.PanelLEDs)
                    {
                        // Existing LED at this address: a non-empty controlStyleName wins,
                        // otherwise the group's non-empty style applies, and with neither the LED
                        // keeps its current style. No configuration update is pushed on this path.
                        if (led.Address == button.Index.ToString())
                        {
                            if (!string.IsNullOrEmpty(controlStyleName))
                            {
                                led.ControlStyleName = controlStyleName;
                            }
                            else
                            {
                                if (button.Group != null)
                                {
                                    if (!string.IsNullOrEmpty(button.Group.StyleName))
                                        led.ControlStyleName = button.Group.StyleName;
                                }
                            }

                            button.LEDOutputEntry = led;

                            return led;
                        }
                    }

                    // No LED at the address: a new one is created with Size "1" and
                    // controlStyleName as given, null included, so the group's style is not
                    // applied to new outputs. Tables.Add registers it in the panel's LED list and
                    // both lookup hashes.
                    returnLED = new CPanelLED(panelEntry);
                    returnLED.Name = newName;
                    returnLED.Address = button.Index.ToString();
                    returnLED.Size = "1";
                    returnLED.ControlStyleName = controlStyleName;
                    returnLED.UpdateRawExpression();

                    Tables.Add(panelEntry.PanelLEDs, panelEntry.pkCPanelLEDHash, panelEntry.nameCPanelLEDHash, returnLED);
                    frmTallySystem.mainFormControl.UpdateTreeListGPIOutputNames();

                    button.LEDOutputEntry = returnLED;

                    // Update in memory configuration
                    frmTallySystem.UpdateStatusOutputControlWrapper statusOutput = new frmTallySystem.UpdateStatusOutputControlWrapper();
                    statusOutput.device = panelEntry.ControlPanel;
                    statusOutput.statusOutput = returnLED;
                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(statusOutput);

                    return returnLED;
                }
            }        
            return null;
        }


        #endregion Methods


        #region Methods (15)


        /// <summary>
        /// Replaces the selection with numSelected consecutive slots starting at s, capped at the
        /// panel's last slot, moves them within this panel, then clears the selection. E.g. with
        /// SIZE_20, s.Index 18 and numSelected 5 select only slots 18 and 19. The move adds its
        /// destination slots to this same panel's selection, so the final UnselectButtons clears
        /// those too.
        /// </summary>
        public void MoveButtonPosition(object sender, RCPButtonOverlay s, RCPButtonOverlay d, int numSelected)
        {
            UnselectButtons();
            for (int i = 0; i < numSelected && ((int)s.Index + i) < (int)this._panelSize; i++)
                this.SelectButton(this.GetButtonOverlays()[s.Index + i]);

            this.MoveButtonPosition(sender, s, this, d);

            UnselectButtons();
        }

        /// <summary>
        /// Moves the current selection within this panel, keeping the offset from s to d.
        /// </summary>
        public void MoveButtonPosition(object sender, RCPButtonOverlay s, RCPButtonOverlay d)
        {
            this.MoveButtonPosition(sender, s, this, d);
        }

        /// <summary>
        /// Move selected buttons from one button index (at button overlay 's') to another button index at overlay 'd', moving onto
        /// destination 'destPanel'. 'clear' is a flag that if set to true, only assigns source button style names, and positions 
        /// to destination buttons, and is useful when an entire panel is being cloned to a new panel, where the source panel's memory
        /// is no longer needed
        /// </summary>
        /// <param name="s">The source button overlay, which is currently unassigned, and must be assigned at destination slot 'd'</param>
        /// <param name="d">The destination button overlay for button overlay 's' to be moved to</param>
        /// <param name="destPanel">The destination panel to hold the destination button overlay</param>
        public void MoveButtonPosition(object sender, RCPButtonOverlay s, RCPPanelObject destPanel, RCPButtonOverlay d)
        {
            // Moves every selected assigned button by the row and column offset from s to d onto
            // destPanel. It snapshots, unassigns, then rebuilds, in that order.
            bool structChange = false;
            RCPButtonOverlay destOverlay;
            List<RCPButtonOverlay> emptyDestOverlays = new List<RCPButtonOverlay>();
            CPanelLED led;

            // Offsets in columns and rows between the two slots. E.g. with 10 across, s.Index 3
            // (row 0, column 3) and d.Index 15 (row 1, column 5) give diffXbuttons 2 and diffYRows
            // 1.
            int diffXbuttons = ((int)d.Index % this.numButtonsAcross) - ((int)s.Index % this.numButtonsAcross);
            int diffYRows = ((int)d.Index / this.numButtonsAcross) - ((int)s.Index / this.numButtonsAcross);

            List<CloneButtonStruct> prevRCPButtons = new List<CloneButtonStruct>();

            // If one Panel moved directly on top of another, clone the buttons as they were when the move started,
            // make sure they get unassigned, and free up their slot in the '_rcpButton' array
            for (int i = 0; i < this.selectedButtons.Count; i++)
            {
                // Every snapshot is taken before any unassignment, because UnassignRCPButton sets
                // the LED style to OFF and clears the group and the overlay link.
                RCPButtonOverlay overlay = this.selectedButtons[i];

                // If a button is actively assigned to the RCP overlay button, get a clone of it and it's grouped LED control style
                if (overlay.RCPButton != null)
                {
                    CloneButtonStruct struc = new CloneButtonStruct(overlay.RCPButton);                    
                    prevRCPButtons.Add(struc);
                }
            }

            // UnassignRCPButton calls UnselectButton, which removes the overlay from
            // selectedButtons; the list shrinks, so i-- keeps the loop on the same index.
            for (int i = 0; i < this.selectedButtons.Count; i++)
            {
                if (this.selectedButtons[i].RCPButton != null)
                {
                    this.UnassignRCPButton(this.selectedButtons[i].RCPButton);
                    i--;
                }
            }

            for (int i = 0; i < prevRCPButtons.Count; i++)
            {
                CloneButtonStruct prevCloneStruct = prevRCPButtons[i];

                // With the offsets above, a snapshot at slot 4 lands at 4 + 2 + 10 * 1 = 16. The
                // column shift is not clamped to the row: a button at slot 8 moved by diffXbuttons
                // 2 and diffYRows 0 lands at 10, the first slot of the next row.
                int destOverlaySlotNum = prevCloneStruct.cloneOfRCPButton.Index + diffXbuttons + this.numButtonsAcross * diffYRows;

                // If the destination would not be off the RCP panel display, then move the button
                if (destOverlaySlotNum >= 0 && destOverlaySlotNum < (int)destPanel._panelSize)
                {
                    // Destination slots are selected on destPanel, so the selection follows the
                    // buttons there.
                    destOverlay = destPanel.buttonOverlays[destOverlaySlotNum];
                    destOverlay.Selected = true;
                    destPanel.selectedButtons.Add(destOverlay);

                    // A slot that is still occupied at the destination is overwritten in place.
                    // Its button takes the source's style name, group and group position, and its
                    // LED takes the cloned style and parameters.
                    if (destOverlay.RCPButton != null)
                    {
                        destOverlay.RCPButton.RCPButtonStyleName = prevCloneStruct.cloneOfRCPButton.RCPButtonStyleName;
                        destOverlay.RCPButton.RemoveFromGroup();
                        destOverlay.RCPButton.InsertIntoGroup(prevCloneStruct.cloneOfRCPButton.Group, prevCloneStruct.cloneOfRCPButton.PhysicalOrderIndex);

                        // If the occupant has no LED, one is found or created with the style
                        // captured from the source LED.
                        led = destOverlay.RCPButton.LEDOutputEntry;
                        if (led == null)
                            led = destPanel.FindAndAssignLocalStyleToLEDOutput(destPanel.RCPPanel, destOverlay.RCPButton, prevCloneStruct.styleName);
                        led.AssignStyleNameAndParameters(prevCloneStruct.cloneOfRCPButton.StyleName, prevCloneStruct.cloneOfAssignedParameters, prevCloneStruct.cloneOfAssignedParameterObjects);
                        // The cloned %PN and %BT name the source; they are pointed back here.
                        this.ApplyPanelAndButtonObjectParameters(led.GetExpressionLevelParameters(), destOverlay.RCPButton);
                        led.UpdateRawExpression();
                    }
                    else
                    {
                        // The new button and its LED belong to the destination panel.
                        RCPButton newRCPButton = new RCPButton(destPanel, destOverlay, null);                        
                        newRCPButton.RCPButtonStyleName = prevCloneStruct.cloneOfRCPButton.RCPButtonStyleName;
                        led = destPanel.FindAndAssignLocalStyleToLEDOutput(destPanel.RCPPanel, newRCPButton, prevCloneStruct.styleName);

                        // The overlay is marked assigned and the button added to panelButtons
                        // directly rather than through AssignRCPButton; the overlay link is set
                        // after the group insertion.
                        destOverlay.AssignButton();
                        destPanel.panelButtons.Add(newRCPButton);
                        newRCPButton.InsertIntoGroup(prevCloneStruct.cloneOfRCPButton.Group, prevCloneStruct.cloneOfRCPButton.PhysicalOrderIndex);

                        destOverlay.RCPButton = newRCPButton;
                        led.AssignStyleNameAndParameters(prevCloneStruct.cloneOfRCPButton.StyleName, prevCloneStruct.cloneOfAssignedParameters, prevCloneStruct.cloneOfAssignedParameterObjects);
                        this.ApplyPanelAndButtonObjectParameters(led.GetExpressionLevelParameters(), newRCPButton);
                        led.UpdateRawExpression();
                    }
                    structChange = true;
                }
            }

            // The session is marked modified only when at least one button landed on destPanel.
            // Buttons whose target slot is off the panel are not recreated and stay unassigned at
            // the source.
            if (structChange)
                frmTallySystem.SetModifiedSession(true);
        }

        /// <summary>
        /// Rebinds %PN to the button's own Panel and %BT to the button itself in the given
        /// expression. It is called after each assignment or move so the placeholders name the
        /// button's current owner.
        /// </summary>
        public void ApplyPanelAndButtonObjectParameters(DescriptiveExpression control, RCPButton button)
        {
            control.ReassignParameter("%PN", new InputParameter(button.Panel, "RCPPanel"), true);
            control.ReassignParameter("%BT", new InputParameter(button, "RCPButton"), true);
        }

        /// <summary>
        /// Built fresh on every drop. The three items are wired to their handlers by position (0,
        /// 1, 2), so the Add order and the indexes must match; &amp; marks each item's mnemonic
        /// letter.
        /// </summary>
        private ContextMenuStrip GetDragDropContextMenuForGroup()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.BackColor = Color.GhostWhite;
            menu.ShowCheckMargin = false;
            menu.ShowImageMargin = false;

            menu.Items.Add("Assign &all items to each button in group order");
            menu.Items[0].Click += new EventHandler(RCPPanelObject_AssignAllToButtonsInGroup_Click);

            menu.Items.Add("Assign &each item to an individual button in group order");
            menu.Items[1].Click += new EventHandler(RCPPanelObject_AssignEachToButtonsInGroup_Click);

            menu.Items.Add("Assign all items &only to this button");
            menu.Items[2].Click += new EventHandler(RCPPanelObject_AssignSingleButton_Click);
            return menu;
        }
        /// <summary>
        /// Same shape as the group menu, but its first two items call the layout control's
        /// selection helpers; the third is shared.
        /// </summary>
        private ContextMenuStrip GetDragDropContextMenuForSelection()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.BackColor = Color.GhostWhite;
            menu.ShowCheckMargin = false;
            menu.ShowImageMargin = false;

            menu.Items.Add("Assign &all items to each button in the selection");
            menu.Items[0].Click += new EventHandler(RCPPanelObject_AssignAllToButtonsInSelection_Click);

            menu.Items.Add("Assign &each item to an individual button in the selection");
            menu.Items[1].Click += new EventHandler(RCPPanelObject_AssignEachToButtonsInSelection_Click);

            menu.Items.Add("Assign all items &only to this button");
            menu.Items[2].Click += new EventHandler(RCPPanelObject_AssignSingleButton_Click);
            return menu;
        }

        /// <summary>
        /// The first two items only show the panel ID and device name and have no handlers. The
        /// move submenu lists every layout other than the one the control shows, and it is disabled
        /// when the list holds one layout or fewer.
        /// </summary>
        private ContextMenuStrip GetRightClickContextMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.BackColor = Color.GhostWhite;
            menu.ShowCheckMargin = false;
            menu.ShowImageMargin = true;

            menu.Items.Add("Panel ID: " + this.ID.ToString());
            menu.Items.Add("Panel: " + this.GetRCPPanel().Name);
            menu.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem move = ((ToolStripMenuItem)menu.Items.Add("&Move to RCP Layout"));
            if (Tables.RCPLayoutList.Count > 1)
            {
                foreach (RCPLayout layout in Tables.RCPLayoutList)
                {
                    if (!(layout.Layout == this.rcpLayoutControl.LayoutSource))
                    {
                        ToolStripItem item = move.DropDownItems.Add(layout.Name);
                        item.Click += new EventHandler(RCPPanelObject_MoveToLayout_Click);
                    }
                }
            }
            else
                move.Enabled = false;

            ToolStripItem removePanel = menu.Items.Add("&Remove");
            removePanel.Click += new EventHandler(RCPPanelObject_RemovePanel_Click);

            return menu;
        }

        /// <summary>
        /// Finds the layout again by the item's Text, which is the layout name set in the menu
        /// builder; a name that resolves to nothing does nothing.
        /// </summary>
        private void RCPPanelObject_MoveToLayout_Click(object sender, EventArgs e)
        {
            ToolStripItem temp = (ToolStripItem)sender;
            RCPLayout moveToLayout = Tables.GetRCPLayout(temp.Text);
            if (moveToLayout != null)
            {
                this.MoveToLayout(moveToLayout);
                this.rcpLayoutControl.Invalidate();
            }
        }
              
        /// <summary>
        /// These handlers read dragDropAssignment as filled by the most recent drop; the stored
        /// references must be a List&lt;TargetReferenceObject&gt; for the cast to succeed.
        /// </summary>
        private void RCPPanelObject_AssignAllToButtonsInGroup_Click(object sender, EventArgs e)
        {
            this.AssignAllObjectsToEachButtonInGroup((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        private void RCPPanelObject_AssignEachToButtonsInGroup_Click(object sender, EventArgs e)
        {
            this.AssignSingleObjectToEachButtonInGroup((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        /// <summary>
        /// Delegates to the layout control rather than to this class's own
        /// AssignAllObjectsToSingleButton.
        /// </summary>
        private void RCPPanelObject_AssignSingleButton_Click(object sender, EventArgs e)
        {
            this.rcpLayoutControl.AssignAllObjectsToSingleButton((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        private void RCPPanelObject_AssignAllToButtonsInSelection_Click(object sender, EventArgs e)
        {
            this.rcpLayoutControl.AssignAllObjectsToEachButtonInSelection((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        private void RCPPanelObject_AssignEachToButtonsInSelection_Click(object sender, EventArgs e)
        {
            this.rcpLayoutControl.AssignSingleObjectToEachButtonInSelection((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        /// <summary>
        /// Uses only referencedObjects[0], because currObjRefPos never moves from 0; the list must
        /// hold at least one reference.
        /// </summary>
        public void AssignSingleObjectToButton(List<TargetReferenceObject> referencedObjects, RCPButtonOverlay assignedOverlay)
        {
            bool structChange = false;
            int currObjRefPos = 0;

            if (assignedOverlay.RCPButton == null)
            {
                CPanelLED led;
                StatusDeviceControlExpression ledControlExpression = null;

                ledControlExpression = Tables.GetDefaultLEDExpression(referencedObjects[0].type);
                if (ledControlExpression != null)
                {
                    // The assignment sits inside the condition, so structChange takes
                    // AssignControlExpressionToButton's result. A reference type with no default
                    // expression leaves the slot untouched.
                    if (structChange = AssignControlExpressionToButton(assignedOverlay, ledControlExpression, true))
                    {
                        led = assignedOverlay.RCPButton.LEDOutputEntry;
                        led.GetExpressionLevelParameters().AddParameter(referencedObjects[0], NodeName.ConvertFromDragDropType(referencedObjects[0].type));
                        led.UpdateRawExpression();
                        frmTallySystem.mainFormControl.UpdateTSIConfiguration(led);
                    }
                }                
            }
            else
            {
                if (assignedOverlay.RCPButton.LEDOutputEntry != null)
                {
                    // The configuration is pushed only when AddParameter reports an addition, but
                    // the session is marked modified either way.
                    bool added = assignedOverlay.RCPButton.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[currObjRefPos], NodeName.ConvertFromDragDropType(referencedObjects[currObjRefPos].type));
                    assignedOverlay.RCPButton.LEDOutputEntry.UpdateRawExpression();
                    if (added)
                        frmTallySystem.mainFormControl.UpdateTSIConfiguration(assignedOverlay.RCPButton.LEDOutputEntry);
                    structChange = true;
                }
                else
                    Trace.Write("No LED output entry for button index " + assignedOverlay.Index +".  Cannot assign dragged-in parameter.");
            }
            if (structChange)
                frmTallySystem.SetModifiedSession(true);
        }


        /// <summary>
        /// Every reference goes to every button in assignmentButton's group, so assignmentButton
        /// must belong to a group. E.g. 2 references and 3 grouped buttons with LEDs give 6
        /// AddParameter calls and 3 configuration pushes, one per button.
        /// </summary>
        public void AssignAllObjectsToEachButtonInGroup(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
        {
            bool structChange = false;
            RCPButtonGroup group = assignmentButton.Group;
            
            int currObjRefPos = 0;
            foreach (RCPButton buttonInGroup in group.GetAssignedButtons())
            {
                currObjRefPos = 0;
                while (currObjRefPos < referencedObjects.Count)
                {
                    if (buttonInGroup.LEDOutputEntry != null)
                    {
                        buttonInGroup.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[currObjRefPos], NodeName.ConvertFromDragDropType(referencedObjects[currObjRefPos].type));
                        buttonInGroup.LEDOutputEntry.UpdateRawExpression();
                        structChange = true;
                    }
                    else
                        Trace.Write("No LED output entry for button index " + buttonInGroup.Index + ".  Cannot assign dragged-in parameter.");
                    currObjRefPos++;
                }
                if (buttonInGroup.LEDOutputEntry != null)
                {
                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(buttonInGroup.LEDOutputEntry);
                }
            }
            if (structChange)
                frmTallySystem.SetModifiedSession(true);
        }

        /// <summary>
        /// Pairs reference k with the group button whose PhysicalOrderIndex is k, for k below both
        /// counts. E.g. 3 references and a group of 5 fill the buttons at physical positions 0, 1
        /// and 2. A reference whose position has no button is skipped.
        /// </summary>
        public void AssignSingleObjectToEachButtonInGroup(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
        {
            bool structChange = false;
            RCPButtonGroup group = assignmentButton.Group;

            int currObjRefPos = 0;
            while (currObjRefPos < referencedObjects.Count && currObjRefPos < group.GetAssignedButtons().Count)
            {
                foreach(RCPButton buttonInGroup in group.GetAssignedButtons())
                {
                    if (buttonInGroup.PhysicalOrderIndex == currObjRefPos)
                    {
                        if (buttonInGroup.LEDOutputEntry != null)
                        {
                            buttonInGroup.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[currObjRefPos], NodeName.ConvertFromDragDropType(referencedObjects[currObjRefPos].type));
                            buttonInGroup.LEDOutputEntry.UpdateRawExpression();
                            frmTallySystem.mainFormControl.UpdateTSIConfiguration(buttonInGroup.LEDOutputEntry);
                            structChange = true;
                        }
                        else
                            Trace.Write("No LED output entry for button index " + buttonInGroup.Index + ".  Cannot assign dragged-in parameter.");
                        break;
                    }
                }
                currObjRefPos++;
            }
            if (structChange)
                frmTallySystem.SetModifiedSession(true);
        }


        /// <summary>
        /// Adds every reference to the one button and pushes the configuration after each. A button
        /// with no LED only logs one trace line per reference.
        /// </summary>
        public void AssignAllObjectsToSingleButton(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
        {
            bool structChange = false;
            RCPButton button = assignmentButton;

            int currObjRefPos = 0;
            while (currObjRefPos < referencedObjects.Count)
            {
                if (button.LEDOutputEntry != null)
                {
                    button.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[currObjRefPos], NodeName.ConvertFromDragDropType(referencedObjects[currObjRefPos].type));
                    button.LEDOutputEntry.UpdateRawExpression();
                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(button.LEDOutputEntry);
                    structChange = true;
                }
                else
                    Trace.Write("No LED output entry for button index " + button.Index + ".  Cannot assign dragged-in parameter.");
                currObjRefPos++;
            }
            if (structChange)
                frmTallySystem.SetModifiedSession(true);
        }

        /// <summary>
        /// Only No aborts. OnRemove runs before the layout control drops the panel, so buttons and
        /// LED outputs are released while the panel still holds its device.
        /// </summary>
        private void RCPPanelObject_RemovePanel_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to remove the panel from the layout?", "Remove Panel",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
            if (result == DialogResult.No)
                return;            

            this.OnRemove();
            this.rcpLayoutControl.RemoveRCPPanelFromLayout(this);
            frmTallySystem.SetModifiedSession(true);
        }
        /// <summary>
        /// UnassignRCPButton removes each button from panelButtons, so the loop keeps taking index
        /// 0 until the list is empty.
        /// </summary>
        public override void OnRemove()
        {
            while (this.panelButtons.Count > 0)
                this.UnassignRCPButton(this.panelButtons[0]);

            this.panelButtons.Clear();
            this.selectedButtons.Clear();

            // Every LED output of each control panel entry for this device is removed from the TSI
            // configuration and then from the tables; j-- offsets the shift caused by RemoveAt.
            for (int i = 0; i < Tables.controlPanelList.Count; i++)
            {
                if (Tables.controlPanelList[i].ControlPanel == this.GetRCPPanel())
                {
                    for (int j = 0; j < Tables.controlPanelList[i].PanelLEDs.Count; j++)
                    {
                        frmTallySystem.mainFormControl.RemoveTSIConfiguration(Tables.controlPanelList[i].PanelLEDs[j]);
                        Tables.RemoveAt(Tables.controlPanelList[i].PanelLEDs, j);
                        j--;
                    }
                }
            }
            // Refreshes the output name tree after the LED outputs are gone.
            frmTallySystem.mainFormControl.UpdateTreeListGPIOutputNames();
        }
        public override string ToString()
        {
            return "Panel: " + this.ID;
        }


        /// <summary>
        /// The cast requires an RCPLayout. The old grid is captured before rcpLayout is reassigned.
        /// The panel is added to and selected on the new grid, then removed from the old grid's
        /// selection and object lists; button state and rcpLayoutControl are left as they are.
        /// </summary>
        public override void MoveToLayout(LayoutTable layoutWall)
        {
            RCPLayout moveToLayout = (RCPLayout)layoutWall;
            LayoutGrid prevLayout = this.rcpLayout.Layout;

            moveToLayout.Layout.AddLayoutObject(this, null);
            moveToLayout.Layout.SelectObject(this);

            this.rcpLayout = moveToLayout;
            prevLayout.SelectedObjects.Remove(this);
            prevLayout.GridObjects.Remove(this);
        }
        #endregion Methods
        #region Structs (1)

        /// <summary>
        /// Pairs the dropped references with the button under the drop point; assignmentButton is
        /// null when that slot had no button.
        /// </summary>
        struct DragDropAssignment
        {
            public object dragDropReferences;
            public RCPButton assignmentButton;
        }

        #endregion Structs
    }
}
