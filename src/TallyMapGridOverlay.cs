/*
 * Draws and edits a tally map crosspoint grid: one axis overlay lists tally map inputs and the
 * other lists output devices, and each cell is one 30 by 30 pixel crosspoint. A click is turned
 * back into grid coordinates and then into a (column, row) pair by GetHitPointIndexes. A left
 * click toggles that crosspoint through SelectCrossPoint, which adds or removes a parameter that
 * references the tally map entry in the output device's expression parameters. Paint re-sizes the
 * grid from the current item counts, draws the visible cells and then marks each assigned
 * crosspoint as a round button. The right-click menu's bulk actions combine CrosspointSelected and
 * SelectCrossPoint, and MoveViewingWindow stores the pan offset that Paint's transform and the
 * click mapping both read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace TallyConsoleApplication
{
  /// <summary>
  /// Shared state is the grid size (_xCount, _yCount, gridWidth, gridHeight), the selection, the
  /// right-click target cell and the pan offset. The constructor sizes the grid from the axis
  /// overlays, so hit tests and cell lookups work at once. SetParentControl must run before any
  /// code path that reads _parentScrollControl without a null check.
  /// </summary>
  public class TallyMapGridOverlay : ObjectOverlay, ITallyMapComponent
  {
    /// <summary>
    /// Every pixel-to-index conversion divides by this width, and every index-to-pixel conversion
    /// multiplies by it, so x = 95 falls in column 3 (95 / 30).
    /// </summary>
    public const int TALLYMAP_GRID_WIDTH = 30;
    public const int TALLYMAP_GRID_HEIGHT = 30;

    private TallyMapControl _parentTallyMapCtl;
    private TallyMapScrollControl _parentScrollControl;
    private TallyMapAxisOverlay _verticalAxisOverlay;
    private TallyMapAxisOverlay _horizontalAxisOverlay;
    private int _xCount; // # columns
    private int _yCount; // # rows
    /// <summary>
    /// A value of -1 means nothing is selected. Paint draws the selection band and the name popup
    /// only when both selectedRow and selectedCol are zero or more.
    /// </summary>
    public int selectedRow = -1;
    public int selectedCol = -1;
    private int gridWidth;
    private int gridHeight;
    /// <summary>
    /// Holds the (column, row) cell under the last right click. It is null when that click fell
    /// outside the grid's column and row counts, and the bulk menu handlers then return without
    /// doing anything.
    /// </summary>
    private TallyMapScrollControl.XYPair rightClickGridIndex;
    /// <summary>
    /// Holds the pan translation built by MoveViewingWindow. It starts as the identity matrix, and
    /// Paint installs it as the Graphics transform, so cells drawn at grid coordinates appear
    /// shifted by the scroll offset.
    /// </summary>
    private Matrix mx = new Matrix();
    /// <summary>
    /// Rebuilt on each right click, and null until the first one.
    /// </summary>
    private ContextMenuStrip rightClickMenu = null;

    /// <summary>
    /// Held as fields, but Paint creates and disposes a new brush for each marked cell.
    /// </summary>
    private LinearGradientBrush solidButtonBrush;
    private LinearGradientBrush buttonSpecularHighlightBrush;

    /// <summary>
    /// Holds the last offset returned by MoveViewingWindow, which clamps both parts to zero or
    /// less. OnMouseClick subtracts it to undo the pan before hit testing.
    /// </summary>
    private Point scrollingOffset = new Point();


    /// <summary>
    /// Stores the tally map control, sizes the grid from the two axis overlays and puts the overlay
    /// at the origin. The scroll control is attached later through SetParentControl.
    /// </summary>
    public TallyMapGridOverlay(TallyMapControl parentCtrl, int x, int y, TallyMapAxisOverlay verticalAxisOverlay, TallyMapAxisOverlay horizontalAxisOverlay)
    {
      // Must be null before SetGridAxis runs, so that SetGridSize skips copying a parent position
      // during construction.
      _parentScrollControl = null;
      _parentTallyMapCtl = parentCtrl;
      SetGridAxis(horizontalAxisOverlay, verticalAxisOverlay);

      // SetGridSize did not move the overlay, because no scroll control is set yet, so the origin
      // is set here explicitly.
      Left = 0;
      Top = 0;
    }

    /// <summary>
    /// After this call, every SetGridSize call (including the one in each Paint) copies this
    /// control's Top and Left. The context menu is shown on this control, and
    /// GetSafeTextBoxDrawingPos and the limited mode of MoveViewingWindow dereference it.
    /// </summary>
    public void SetParentControl(TallyMapScrollControl parentCtl)
    {
      _parentScrollControl = parentCtl;
    }

    /// <summary>
    /// Re-reads the item counts from the same two axis overlays, so the grid tracks items that were
    /// added or removed.
    /// </summary>
    public void UpdateGridDimensions()
    {
      SetGridAxis(_horizontalAxisOverlay, _verticalAxisOverlay);
    }

    /// <summary>
    /// The horizontal overlay is the first argument here, but the constructor receives the vertical
    /// overlay first. Callers must match this parameter order.
    /// </summary>
    public void SetGridAxis(TallyMapAxisOverlay horizontalAxisOverlay, TallyMapAxisOverlay verticalAxisOverlay)
    {
      _verticalAxisOverlay = verticalAxisOverlay;
      _horizontalAxisOverlay = horizontalAxisOverlay;

      // Force grid size based on row/column key item counts.
      SetGridSize(GetColumnItems().Count, GetRowItems().Count);
    }

    // Seed the grid size after generating new axis overlays.
    //
    public void SetGridSize(int xCount, int yCount)
    {
      // Example: 4 columns and 3 rows give gridWidth 120 and gridHeight 90, and those become the
      // overlay's Width and Height.
      _xCount = xCount;
      _yCount = yCount;

      gridWidth = _xCount * TALLYMAP_GRID_WIDTH;
      gridHeight = _yCount * TALLYMAP_GRID_HEIGHT;

      Width = gridWidth;
      Height = gridHeight;

      if (_parentScrollControl != null)
      {
        // Compensate parent control's boundary offset, so the overlay and parent
        //  control are in the same location and same sizes.
        //
        Top = _parentScrollControl.Top;
        Left = _parentScrollControl.Left;
      }
    }

    /// <summary>
    /// Checks only the upper bounds. An out-of-range pair leaves the previous selection in place
    /// and does not clear it.
    /// </summary>
    public void SelectRowCol(int r, int c)
    {
      if( r < _yCount && c < _xCount )
      {
        selectedRow = r;
        selectedCol = c;
      }
    }

    public void Unselect()
    {
      selectedRow = selectedCol = -1;
    }


    /// <summary>
    /// Exposes the menu built by the last right click, which is null until one happens.
    /// </summary>
    public ContextMenuStrip RightClickMenu
    {
      get
      {
        return rightClickMenu;
      }
    }


    public void HighlightItem(int i)
    {
      // Not supported.
    }

    /// <summary>
    /// Highlighting single items is not supported, so unhighlighting only clears the cell
    /// selection.
    /// </summary>
    public void Unhighlight()
    {
      Unselect();
    }

    // Find the grid index of the cursor's location.
    //  Return an XYPair of integral indexes: "(column, row)"
    //  Return null if the row and col index doesn't point into the grid contents.
    //
    public TallyMapScrollControl.XYPair GetHitPointIndexes(Point mousePosition)
    {
      // Subtracts the overlay position and divides by the cell size. Example: with Left = Top = 0,
      // the point (95, 40) gives column 3 and row 1. The pair is ordered (column, row), so callers
      // pass its y value as the row.
      int x = (mousePosition.X - Left) / TALLYMAP_GRID_WIDTH;
      int y = (mousePosition.Y - Top) / TALLYMAP_GRID_HEIGHT;

      if (x < _xCount && y < _yCount)
        return new TallyMapScrollControl.XYPair(x, y);

      return null;
    }

    /// <summary>
    /// Returns cell coordinates relative to the grid, not offset by Left or Top. Example: r = 2, c
    /// = 1 gives (30, 60, 30, 30). Paint skips drawing any cell that comes back as Rectangle.Empty.
    /// </summary>
    public Rectangle GetGridCellRect(int r, int c)
    {
      if (c * TALLYMAP_GRID_WIDTH < gridWidth && r * TALLYMAP_GRID_HEIGHT < gridHeight)
      {
        return new Rectangle(c * TALLYMAP_GRID_WIDTH, r * TALLYMAP_GRID_HEIGHT, TALLYMAP_GRID_WIDTH,
                             TALLYMAP_GRID_HEIGHT);
      }

      // Reached when the row or column lies past the current grid size, for example when the item
      // lists are longer than the size last set by SetGridSize.
      return Rectangle.Empty;
    }

    
    /// <summary>
    /// Columns come from whichever overlay reports HORIZONTAL orientation. If the overlay held as
    /// vertical reports HORIZONTAL, the roles swap. GetRowItems mirrors this test, so the two
    /// methods return the lists of different overlays.
    /// </summary>
    public IList GetColumnItems()
    {
      if (_verticalAxisOverlay.AxisOrientation == TallyMapAxisOverlay.Orientation.HORIZONTAL)
        return _verticalAxisOverlay.GetItems();
      
      return _horizontalAxisOverlay.GetItems();
    }

    public IList GetRowItems()
    {
      if (_verticalAxisOverlay.AxisOrientation == TallyMapAxisOverlay.Orientation.HORIZONTAL)
        return _horizontalAxisOverlay.GetItems();

      return _verticalAxisOverlay.GetItems();
    }

    /// <summary>
    /// Returns true only when the enum value and the object's runtime type name the same kind of
    /// output. UNKNOWN and any mismatched pair give false. Paint uses this to find the tally map
    /// entry that fits a device.
    /// </summary>
    public bool IsMatchingOutputDeviceType(TallyMapInput.OPDeviceType outputDeviceType, object statusDeviceOutput)
    {
      if ((outputDeviceType == TallyMapInput.OPDeviceType.UMD_DEVICE && statusDeviceOutput is UMDDevice) ||
          (outputDeviceType == TallyMapInput.OPDeviceType.GPI_OUTPUT && statusDeviceOutput is GPIOutput) ||
          (outputDeviceType == TallyMapInput.OPDeviceType.LED_OUTPUT && statusDeviceOutput is CPanelLED) ||
          (outputDeviceType == TallyMapInput.OPDeviceType.OUTPUT_CTRL && statusDeviceOutput is Destination))
        return true;

      return false;
    }
    /// <summary>
    /// Maps a device object to its output type by runtime type. Any object that is not one of the
    /// four device classes gives UNKNOWN, which then goes to FindTallyMapInput.
    /// </summary>
    private TallyMapInput.OPDeviceType GetOutputDeviceType(object statusDeviceOutput)
    {
      TallyMapInput.OPDeviceType type;

      if (statusDeviceOutput is UMDDevice)
        type = TallyMapInput.OPDeviceType.UMD_DEVICE;
      else if (statusDeviceOutput is GPIOutput)
        type = TallyMapInput.OPDeviceType.GPI_OUTPUT;
      else if (statusDeviceOutput is CPanelLED)
        type = TallyMapInput.OPDeviceType.LED_OUTPUT;
      else if (statusDeviceOutput is Destination)
        type = TallyMapInput.OPDeviceType.OUTPUT_CTRL;
      else
        type = TallyMapInput.OPDeviceType.UNKNOWN;

      return type;
    }

    // Return true if the specified grid location is currently assigned to a destination tally map input.
    //
    public bool CrosspointSelected(int rowIndex, int colIndex)
    {
      if( rowIndex < _yCount && colIndex < _xCount )
      {
        TallyMapInput tallyMapInput;
        object outputDevice;

      	// The input is taken from the columns whenever the vertical overlay's IOType is OUTPUT,
      	// and from the rows otherwise. The cast to TallyMapInput relies on this split between the
      	// two axes.
      	if (_verticalAxisOverlay.AxisIOType == TallyMapAxisOverlay.IOType.OUTPUT)
        {
          tallyMapInput = (TallyMapInput)GetColumnItems()[colIndex];
          outputDevice = GetRowItems()[rowIndex];
        }
        else
        {
          tallyMapInput = (TallyMapInput)GetRowItems()[rowIndex];
          outputDevice = GetColumnItems()[colIndex];
        }

        TallyMapInput.OPDeviceType outputDeviceType = GetOutputDeviceType(outputDevice);
        // The entry is matched by name and device type here, and the parameter scan below compares
        // by object identity rather than by name.
        TallyMapInput referencedTallyMapInput = tallyMapInput.TallyMap.FindTallyMapInput(tallyMapInput.Name, outputDeviceType);
        if( referencedTallyMapInput != null )
        {
          MonitorControl parameters = ((IMonitorControl)outputDevice).GetMonitorControl();
    
          List<ParameterStructure> list = parameters.GetExpressionLevelParameters().GetParameterList();
          for (int i = 0; i < list.Count; i++)
          {
            ParameterStructure item = list[i];
      
            if (item.Reference is TallyMapInputParameterObject)
            {
              if (((TallyMapInputParameterObject)item.Reference).TallyMapInput == referencedTallyMapInput)
                return true;
            }
          }
        }
      }
      
      return false;
    }

    /// <summary>
    /// Toggles one crosspoint. A locked output is ignored. If the output already references the
    /// matching tally map entry, those references are removed. Otherwise a reference is added,
    /// after the style has been checked and possibly set. Only after a successful add or removal
    /// does the method rebuild the expression, update the configuration, repaint and mark the
    /// session as modified.
    /// </summary>
    public void SelectCrossPoint(int rowIndex, int colIndex)
    {
      Trace.Write("selected row,col: " + rowIndex.ToString() + "," + colIndex.ToString());

      // Bounds are checked against the live item counts instead of _xCount and _yCount, so the
      // check still holds if the axis lists changed after the last resize.
      if (colIndex < GetColumnItems().Count && rowIndex < GetRowItems().Count)
      {
        TallyMapInput tallyMapInput;
        object outputDevice;
        TallyMapInput.OPDeviceType outputDeviceType;
        TallyMapAxisOverlay axisOverlay;

        if (_verticalAxisOverlay.AxisIOType == TallyMapAxisOverlay.IOType.OUTPUT)
        {
          axisOverlay = _verticalAxisOverlay;
          tallyMapInput = (TallyMapInput)GetColumnItems()[colIndex];
          outputDevice = GetRowItems()[rowIndex];
        }
        else
        {
          axisOverlay = _horizontalAxisOverlay;
          tallyMapInput = (TallyMapInput)GetRowItems()[rowIndex];
          outputDevice = GetColumnItems()[colIndex];
        }

        // A locked output silently ignores the click and shows no message.
        TallyMapAxisOverlay.OutputItemProperties itemProperty = axisOverlay.GetOutputItemProperty(outputDevice);
        if (itemProperty.IsLocked())
          return;

        outputDeviceType = GetOutputDeviceType(outputDevice);
        TallyMapInput referencedTallyMapInput = tallyMapInput.TallyMap.FindTallyMapInput(tallyMapInput.Name, outputDeviceType);

        if (referencedTallyMapInput != null)
        {
          MonitorControl parameters = ((IMonitorControl)outputDevice).GetMonitorControl();

          // After this loop, removeReferenceParameter shows whether this entry was already
          // assigned, and count holds the number of other tally map input references. Example: an
          // output that references entries A and B, clicked on A, has A removed and ends with
          // count = 1, so its backup is not restored.
          bool removeReferenceParameter = false;
          List<ParameterStructure> list = parameters.GetExpressionLevelParameters().GetParameterList();
          int count = 0;
          for (int i = 0; i < list.Count; i++)
          {
            ParameterStructure item = list[i];

            if (item.Reference is TallyMapInputParameterObject)
            {
              if (((TallyMapInputParameterObject)item.Reference).TallyMapInput == referencedTallyMapInput)
              {
                // Each parameter that references this entry is removed by its parameter name.
                parameters.GetExpressionLevelParameters().RemoveParameter(item.ParameterName);
                removeReferenceParameter = true;
              }
              else
                count++;
            }
          }

          // If the tally map input is not yet assigned to the output control, then
          //  assign it.
          //
          if (!removeReferenceParameter)
          {
            // If this is the first tally map input being assigned to this output,
            //  make a backup copy of all parameters first.
            //
            if (count == 0)
            {
              ((IMonitorControl)outputDevice).BackupStyleParameters();
            }

            // The output as it is, to be put back when the crosspoint is refused.
            MonitorControl before = parameters.Clone();

            // Check for default output tally map styles first.
            //
            ControlExpression defaultStyle = null;
            // Picks the default style for this output type from the parent control's tally map. An
            // UNKNOWN type leaves defaultStyle null.
            if (outputDeviceType == TallyMapInput.OPDeviceType.UMD_DEVICE)
              defaultStyle = _parentTallyMapCtl.TallyMap.DefaultUMDTallyMapStyle;
            else if (outputDeviceType == TallyMapInput.OPDeviceType.GPI_OUTPUT)
              defaultStyle = _parentTallyMapCtl.TallyMap.DefaultGPITallyMapStyle;
            else if (outputDeviceType == TallyMapInput.OPDeviceType.LED_OUTPUT)
              defaultStyle = _parentTallyMapCtl.TallyMap.DefaultLEDTallyMapStyle;
            else if (outputDeviceType == TallyMapInput.OPDeviceType.OUTPUT_CTRL)
              defaultStyle = _parentTallyMapCtl.TallyMap.DefaultOpCtlTallyMapStyle;

            // An output with no style gets the default style for its type. If no default style is
            // configured, the user sees an error and the method returns before any reference is
            // added.
            if (string.IsNullOrEmpty(parameters.ControlStyleName))
            {
              if (defaultStyle != null)
              {
                ((IMonitorControl)outputDevice).ControlStyleName = defaultStyle.Name;
              }
              else
              {
                // This label is used only in the error message.
                string outputDeviceTypeName;
                if (outputDeviceType == TallyMapInput.OPDeviceType.UMD_DEVICE)
                  outputDeviceTypeName = "UMDs";
                else if (outputDeviceType == TallyMapInput.OPDeviceType.GPI_OUTPUT)
                  outputDeviceTypeName = "GPI Outputs";
                else if (outputDeviceType == TallyMapInput.OPDeviceType.LED_OUTPUT)
                  outputDeviceTypeName = "RCP LED Outputs";
                else if (outputDeviceType == TallyMapInput.OPDeviceType.OUTPUT_CTRL)
                  outputDeviceTypeName = "Output Controls";
                else 
                  outputDeviceTypeName = "Unknown";

                // This message tells the user where to set a default style for this output type.
                frmTallySystem.mainFormControl.ShowMessageBox("No default output Tally Map style was selected in the Tally Logic expressions." +
                  "\nCheck the default style for " + outputDeviceTypeName + " under the Tally Map Profile settings.",
                  "Crosspoint Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                // This return skips the rebuild and the session-modified flag, so nothing is
                // marked as changed.
                return;
              }
            }

            // Wraps the entry in a reference object tagged with TALLY_MAP_INPUTS, which is the
            // form that AddParameterToTallyMapOutput receives.
            TallyMapInputParameterObject referenceObject = new TallyMapInputParameterObject(referencedTallyMapInput);
            TargetReferenceObject reference = new TargetReferenceObject();
            reference.reference = referenceObject;
            reference.type = DragDropObjectType.TALLY_MAP_INPUTS;

            // Only assign control style name if not already assigned for the stock Tally Map styles.
            //
            if (!parameters.ControlStyleName.Contains("Tally Map") && parameters != null)
            {
              // A style whose name contains "Tally Map" is kept. Any other style is replaced by
              // the type's default style when one exists.
              if (defaultStyle != null)
              {
                ((IMonitorControl)outputDevice).ControlStyleName = defaultStyle.Name;
              }
            }

            // A style whose inputs are all taken gets no crosspoint: the output is put back as it
            // was before the click (its style and inputs, so its description and raw expression).
            if (!parameters.AddParameterToTallyMapOutput(reference, "TallyMapInputs"))
            {
              // The text is built before the rollback, so it names the style that refused the
              // input and not the restored style.
              string refusal = "The style " + parameters.ControlStyleName + " has no free input for the tally map input.";
              // Restores the style name, the parameter list and the parameter table from the clone
              // taken before any style change. The following return skips the rebuild and the
              // modified flag.
              parameters.AssignStyleNameAndParameters(before.ControlStyleName, before.GetExpressionLevelParameters().GetParameterList(),
                before.GetExpressionLevelParameters().GetParameterHashTable());
              frmTallySystem.mainFormControl.ShowMessageBox(refusal, "Crosspoint Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
              // Returns after a refused assignment, with the output back in its state before the
              // click.
              return;
            }
          }
          else // If not the first tally map input being assigned to this output,
          {
            //  and the tally map input being removed is the only one,
            //  then restore the parameters from the backup copy to restore the
            //  control to its original parameters.
            //
            if (count == 0)
            {
              ((IMonitorControl)outputDevice).RestoreStyleParameters();
            }
          }

          ((IMonitorControl)outputDevice).ApplyPredefinedObjectParameters(((IMonitorControl)outputDevice).GetMonitorControl());

          // These steps run in order after an add or a removal: re-apply the predefined
          // parameters, propagate the parameters, build the description, and then rebuild the raw
          // expression so that it reflects the updated parameters.
          parameters.PropagateExpressionParameters();
          ((IMonitorControl)outputDevice).GetMonitorControl().GetExpressionLevelParameters().GetDescription();
          ((IRawExpression)outputDevice).UpdateRawExpression();
          // Pushes the changed device into the configuration before the grid repaints and the
          // session is flagged as modified.
          frmTallySystem.mainFormControl.UpdateTSIConfiguration(outputDevice);
          _parentTallyMapCtl.Invalidate();
          frmTallySystem.SetModifiedSession(true);
        }
        else
        {
          // Reached when no tally map entry exists for this input name and device type, which
          // includes devices of UNKNOWN type.
          frmTallySystem.mainFormControl.ShowMessageBox("No tally map input entry has been created for this type of output device.",
            "Crosspoint Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    public void OnMouseDoubleClick(MouseEventArgs e)
    {
    
    }

    /// <summary>
    /// Converts the click from the control's virtual coordinates into grid coordinates, then acts
    /// on the button. A left click toggles the cell. A right click records the cell and shows a new
    /// context menu. Either way the scroll control is repainted.
    /// </summary>
    public void OnMouseClick(MouseEventArgs e)
    {
      Point point = _parentTallyMapCtl.GetVirtualMouseLocation(e);
      // The expression reduces to point.X + Boundary.Left + AutoScrollPosition.X -
      // scrollingOffset.X. WinForms reports AutoScrollPosition as zero or negative. Example:
      // virtual X 100, Boundary.Left 0, AutoScrollPosition.X -20 and scrollingOffset.X -60 give
      // 140, which is column 4.
      point.X += Boundary.Left - -_parentTallyMapCtl.AutoScrollPosition.X + -scrollingOffset.X;
      point.Y += Boundary.Top - -_parentTallyMapCtl.AutoScrollPosition.Y + -scrollingOffset.Y;
    
      if (e.Button == MouseButtons.Left)
      {
        TallyMapScrollControl.XYPair hitIndexes = GetHitPointIndexes(point);
        if (hitIndexes != null)
        {
          // The hit pair is (column, row), so its y value is passed as the row.
          SelectCrossPoint(hitIndexes.y, hitIndexes.x); 
        }
      }
      else if (e.Button == MouseButtons.Right)
      {
        // Stored for the menu handlers. It stays null if the right click missed the grid, and the
        // fill actions then do nothing.
        rightClickGridIndex = GetHitPointIndexes(point);
        // A new menu is built on every right click and exposed through RightClickMenu. Its
        // handlers act on rightClickGridIndex.
        rightClickMenu = new ContextMenuStrip();

        rightClickMenu.Closing += new ToolStripDropDownClosingEventHandler(rightClickMenu_Closing);
        rightClickMenu.Items.Add(new ToolStripMenuItem("&Switch Input and Output Axis", null, FlipAxis));
        rightClickMenu.Items.Add(new ToolStripSeparator());

        rightClickMenu.Items.Add(new ToolStripMenuItem("Select &Diagonal Crosspoints", null, SetDiagonalCrosspoints));

        rightClickMenu.Items.Add(new ToolStripMenuItem("Select &Vertical Crosspoints", null, SetVerticalCrosspoints));
        rightClickMenu.Items.Add(new ToolStripMenuItem("Select &Horizontal Crosspoints", null, SetHorizontalCrosspoints));

        rightClickMenu.Items.Add(new ToolStripSeparator());
        rightClickMenu.Items.Add(new ToolStripMenuItem("&Remove All Crosspoints", null, RemoveAllCrosspoints));
        // The menu is shown only when a scroll control has been attached. Otherwise it is built
        // but not displayed.
        if (_parentScrollControl != null)
          rightClickMenu.Show(_parentScrollControl, e.Location);
      }

      if( _parentScrollControl != null )
        _parentScrollControl.Invalidate();
    }

    /// <summary>
    /// Hides the menu when it begins to close.
    /// </summary>
    private void rightClickMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
    {
      rightClickMenu.Visible = false;
    }

    /// <summary>
    /// Switches to the hand cursor when the press lands inside the overlay's Boundary. This method
    /// only sets the cursor and never resets it.
    /// </summary>
    public void OnMouseDown(MouseEventArgs e)
    {
      Point point = _parentTallyMapCtl.GetVirtualMouseLocation(e);

      if (Boundary.Contains(point))
        frmTallySystem.mainFormControl.Cursor = Cursors.Hand;
    }

    public void OnDragLeave(EventArgs e)
    {
    }

    public void OnDragOver(DragEventArgs drgevent)
    {
    }

    // Mouse is over this control, but the mouse button is not pressed.  The selected grid space should be
    //  reset if one is highlighted as selected.
    //
    public void OnDragOver(Point mousePosition, object dragDropObject)
    {
      // Clears and repaints only when a cell is actually selected, so hovering over an unselected
      // grid causes no repaint.
      if (selectedCol >= 0 && selectedRow >= 0)
      {
        Unselect();
        _parentTallyMapCtl.Invalidate();
      }
    }

    public void OnDragEnter(DragEventArgs drgevent)
    {
    }		

    public void OnDragDrop(DragEventArgs drgevent)
    {
    }

    /// <summary>
    /// Installs the pan transform and re-syncs the grid size. It then draws the visible background,
    /// the grid lines and the selection band. Next it marks every crosspoint assigned to each
    /// output device. Last, it draws at most one popup, chosen in this order: in use, error, then
    /// the selected cell's names.
    /// </summary>
    public override void Paint(Graphics g)
    {
      Rectangle rc;
      Rectangle rcSelectPopup = Rectangle.Empty;
      IList hAxisItems;
      IList vAxisItems;
      TallyMapAxisOverlay verticalAxisOverlay;
      TallyMapAxisOverlay horizonalAxisOverlay;
      bool selected = false;

      Font popupFont = new Font("Tahoma", 9);

			// The transform is set first, so all later drawing and the clip bounds read below use
			// grid coordinates.
			g.Transform = mx;

      // Re-sizes the grid from the current item counts on every paint, which also re-copies the
      // scroll control's position.
      SetGridSize(GetColumnItems().Count, GetRowItems().Count); 

      // Snaps the visible area outward to whole cells. Example: clip Left 47 and Width 100 give
      // xPos 30, and xPos2 = (147 / 30 + 1) * 30 = 150. xPos2 is then capped at gridWidth.
      int xPos = (int)g.VisibleClipBounds.Left / TALLYMAP_GRID_WIDTH * TALLYMAP_GRID_WIDTH;
      int xPos2 = ((int)((g.VisibleClipBounds.Left + g.VisibleClipBounds.Width) / TALLYMAP_GRID_WIDTH) + 1) * TALLYMAP_GRID_WIDTH;
      if (xPos2 > gridWidth)
        xPos2 = gridWidth;
      int yPos = (int)g.VisibleClipBounds.Top / TALLYMAP_GRID_HEIGHT * TALLYMAP_GRID_HEIGHT;
      int yPos2 = ((int)((g.VisibleClipBounds.Top + g.VisibleClipBounds.Height) / TALLYMAP_GRID_HEIGHT) + 1) * TALLYMAP_GRID_HEIGHT;
      if (yPos2 > gridHeight)
        yPos2 = gridHeight;

      // Chooses the overlays by IOType and not by screen position. After this, hAxisItems holds
      // the tally map inputs and vAxisItems the output devices, whatever the on-screen layout.
      if (_verticalAxisOverlay.AxisIOType == TallyMapAxisOverlay.IOType.OUTPUT)
      {
        verticalAxisOverlay = _verticalAxisOverlay;
        horizonalAxisOverlay = _horizontalAxisOverlay;
      }
      else
      {
        verticalAxisOverlay = _horizontalAxisOverlay;
        horizonalAxisOverlay = _verticalAxisOverlay;
      }
      hAxisItems = horizonalAxisOverlay.GetItems();
      vAxisItems = verticalAxisOverlay.GetItems();

      // These record a cell flagged while selected. At most one popup is drawn, and the in-use
      // popup takes precedence over the error popup.
      Rectangle inUseRect = Rectangle.Empty;
      Rectangle errorRect = Rectangle.Empty;  // red error indication

      // Only this visible part of the grid gets a background and grid lines.
      Rectangle gridClipRect = new Rectangle(xPos, yPos, xPos2 - xPos, yPos2 - yPos);
      
      g.SmoothingMode = SmoothingMode.AntiAlias;

      // Draw gray grid background.
      //
      if (gridWidth > 0 && gridHeight > 0 && gridClipRect.Width > 0 && gridClipRect.Height > 0)
      {
        // topBorder is one row high. It serves only as the gradient rectangle for the background
        // fill below.
        Rectangle topBorder = new Rectangle(gridClipRect.X, gridClipRect.Y, gridClipRect.Width, TALLYMAP_GRID_HEIGHT);
        Rectangle leftBorder = new Rectangle(gridClipRect.X, gridClipRect.Y, TALLYMAP_GRID_WIDTH, gridClipRect.Height);

        // Fills a soft, black-centred rounded strip that extends past the bottom edge of the
        // visible area. The background drawn afterwards covers the part inside the grid, so only
        // the outer edge shows.
        GraphicsPath bottomPath = UIGraphics.MakeRoundedRect(topBorder.X, gridClipRect.Y + gridClipRect.Height - topBorder.Height + 9, 
          gridClipRect.Width+5, topBorder.Height, 5);
        PathGradientBrush topBorderBrush = new PathGradientBrush(bottomPath);
        topBorderBrush.CenterColor = System.Drawing.Color.Black;
        topBorderBrush.SurroundColors = new Color[] { Color.FromArgb(30, Color.Black) };
        g.FillPath(topBorderBrush, bottomPath);
        bottomPath.Dispose();

        // Does the same along the right edge, with a strip one column wide that extends past the
        // visible area.
        bottomPath = UIGraphics.MakeRoundedRect(topBorder.X + gridClipRect.Width - TALLYMAP_GRID_WIDTH + 9, gridClipRect.Y,
          TALLYMAP_GRID_WIDTH, gridClipRect.Height+5, 5);
        topBorderBrush = new PathGradientBrush(bottomPath);
        topBorderBrush.CenterColor = System.Drawing.Color.Black;
        topBorderBrush.SurroundColors = new Color[] { Color.FromArgb(30, Color.Black) };
        g.FillPath(topBorderBrush, bottomPath);
        topBorderBrush.Dispose();
        topBorderBrush = null;
        bottomPath.Dispose();
        bottomPath = null;

        LinearGradientBrush solidButtonBrush2;
        // The gradient spans one row height. The default Tile wrap mode of LinearGradientBrush
        // repeats it down every row of the filled area.
        solidButtonBrush2 = new LinearGradientBrush(topBorder, Color.FromArgb(70, 73, 80), Color.FromArgb(60, 60, 70), LinearGradientMode.Vertical);
        g.FillRectangle(solidButtonBrush2, gridClipRect);
        
        // Draw grid lines.
        //
        for (int y = yPos; y <= yPos2; y += TALLYMAP_GRID_HEIGHT)
          g.DrawLine(new Pen(System.Drawing.Color.Black), xPos, y, xPos2, y);
        // The <= comparison also draws the closing line at xPos2 (and at yPos2 in the loop above),
        // so the last visible cell is closed.
        for (int x = xPos; x <= xPos2; x += TALLYMAP_GRID_WIDTH)
          g.DrawLine(new Pen(System.Drawing.Color.Black), x, yPos, x, yPos2);

        // Negative scroll positions mean the grid is scrolled. The axis overlays show scroll
        // arrows in that case, and are invalidated only when the flag actually changes, so a
        // normal paint does not repaint them again.
        int scrollX = _parentTallyMapCtl.GetGridScrollPos().X;
        int scrollY = _parentTallyMapCtl.GetGridScrollPos().Y;
        if (scrollY < 0)
        {
          if (_horizontalAxisOverlay.ShowScrollUpArrows == false)
          {
            _horizontalAxisOverlay.ShowScrollUpArrows = true;
            _horizontalAxisOverlay.GetParentControl().Invalidate();
          }
        }
        else
        {
          if (_horizontalAxisOverlay.ShowScrollUpArrows == true)
          {
            _horizontalAxisOverlay.ShowScrollUpArrows = false;
            _horizontalAxisOverlay.GetParentControl().Invalidate();
          }
        }
        if (scrollX < 0)
        {
          if (_verticalAxisOverlay.ShowScrollLeftArrows == false)
          {
            _verticalAxisOverlay.ShowScrollLeftArrows = true;
            _verticalAxisOverlay.GetParentControl().Invalidate();
          }
        }
        else
        {
          if (_verticalAxisOverlay.ShowScrollLeftArrows == true)
          {
            _verticalAxisOverlay.ShowScrollLeftArrows = false;
            _verticalAxisOverlay.GetParentControl().Invalidate();
          }
        }
      }

    // Shades the selected row from the left edge up to the selected column, and the selected
    // column from the top down to the selected row. Example: row 2, column 3 gives (0, 60, 120,
    // 30) and (90, 0, 30, 89).
    if (selectedRow >= 0 && selectedCol >= 0)
    {
      Brush backBrush = new SolidBrush(Color.FromArgb(150, 100, 100, 115));
      Rectangle verticalRect = new Rectangle(0, selectedRow * TALLYMAP_GRID_HEIGHT, (selectedCol + 1) * TALLYMAP_GRID_WIDTH, TALLYMAP_GRID_HEIGHT);
      Rectangle horizontalRect = new Rectangle(selectedCol * TALLYMAP_GRID_WIDTH, 0, TALLYMAP_GRID_WIDTH, (selectedRow + 1) * TALLYMAP_GRID_HEIGHT-1);
      g.FillRectangles(backBrush, new Rectangle[] { verticalRect, horizontalRect });
      rcSelectPopup = GetGridCellRect(selectedRow, selectedCol);
      backBrush.Dispose();
    }


    // For each output device, scans its expression parameters. A tally map input reference marks
    // the column of the input with the same name. Any other non-"%" reference, on a device whose
    // style type is not TALLY_MAP_OUTPUT, marks an input whose entry references the same object.
    for (int i = 0; i < vAxisItems.Count; i++)
    {
      MonitorControl monitorControl = ((IMonitorControl)vAxisItems[i]).GetMonitorControl();
      List<ParameterStructure> list = monitorControl.GetExpressionLevelParameters().GetParameterList();

      foreach (ParameterStructure parameter in list)
      {
        if (parameter.Reference is TallyMapInputParameterObject)
        {
          TallyMapInputParameterObject tallyMapInputParameter = (TallyMapInputParameterObject)parameter.Reference;
          if (tallyMapInputParameter.TallyMapInput != null) // null means not found
          {
            bool found = false;
            for (int j = 0; j < hAxisItems.Count && !found; j++)
            {
              // Matched by input name, unlike CrosspointSelected, which compares entry objects by
              // identity.
              if (((TallyMapInput)hAxisItems[j]).Name == tallyMapInputParameter.TallyMapInput.Name)
              {
                TallyMap tallyMap;

                tallyMap = ((TallyMapInput)hAxisItems[j]).TallyMap;

                // Only the first entry whose type fits the device is used: the break below and the
                // found flag stop both loops after one cell has been drawn.
                foreach (TallyMapInput tallyMapInput in tallyMap.GetTallyMapInputs())
                {
                  if (IsMatchingOutputDeviceType(tallyMapInput.GetOutputDeviceType(), vAxisItems[i]))
                  {
                    // Highlight (checkbox) matching tally map entries for the selected device item.
                    //
                    if (_verticalAxisOverlay.AxisIOType == TallyMapAxisOverlay.IOType.OUTPUT)
                    {
                      // When outputs are the vertical-side list, device i is the row and input j
                      // is the column. Otherwise the two swap.
                      rc = GetGridCellRect(i, j);
                      selected = (i == selectedRow && j == selectedCol);
                    }
                    else
                    {
                      rc = GetGridCellRect(j, i);
                      selected = (j == selectedRow && i == selectedCol);
                    }

                    // Empty means the index lies past the current grid size, so the cell is
                    // skipped.
                    if (rc != Rectangle.Empty)
                    {
                      TallyMapAxisOverlay.OutputItemProperties itemProperty = verticalAxisOverlay.GetOutputItemProperty(vAxisItems[i]);

                      // The colour depends on three flags: selected, parameters complete, and
                      // locked. That gives eight gradients. A selected cell with incomplete
                      // parameters is also recorded for the error popup.
                      if (!selected)
                      {
                        if (((IMonitorControl)vAxisItems[i]).GetExpressionLevelParameters().IsComplete())
                        {
                          if (!itemProperty.IsLocked())
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(130, 50, 120, 200), Color.FromArgb(230, 100, 120, 180), -90.0f);
                          }
                          else
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(10, 10, 10), Color.FromArgb(90, 150, 170, 250), -90.0f);
                          }
                        }
                        else
                        {
                          if (!itemProperty.IsLocked())
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(150, 50, 50), Color.FromArgb(150, 20, 50), -90.0f);
                          }
                          else
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(10, 10, 10), Color.FromArgb(90, 150, 20, 50), -90.0f);
                          }
                        }
                      }
                      else
                      {
                        if (((IMonitorControl)vAxisItems[i]).GetExpressionLevelParameters().IsComplete())
                        {
                          if (!itemProperty.IsLocked())
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(50, 70, 90), Color.FromArgb(150, 200, 250), -90.0f);
                          }
                          else
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(30, 30, 30), Color.FromArgb(120, 150, 170, 250), -90.0f);
                          }
                        }
                        else
                        {
                          if (!itemProperty.IsLocked())
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(180, 80, 50), Color.FromArgb(220, 50, 50), -90.0f);
                          }
                          else
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(10, 10, 10), Color.FromArgb(120, 220, 50, 50), -90.0f);
                          }
                          errorRect = rc;
                        }
                      }

                      // fullRect keeps the whole 30 by 30 cell for the lock shading. rc shrinks by
                      // 3 pixels on each side, to 24 by 24. The highlight then becomes 24 / 3 + 1
                      // = 9 pixels high and 14 wide, starting 5 pixels in and 1 pixel down.
                      Rectangle fullRect = rc;
                      rc.Inflate(-3, -3);

                      Rectangle upperRect = new Rectangle(rc.Left, rc.Top, rc.Width, rc.Height);
                      upperRect.Height = (upperRect.Height / 3) + 1;
                      upperRect.Width -= 10;
                      upperRect.X += 5;
                      upperRect.Y += 1;

                      if (!selected)
                      {
                        buttonSpecularHighlightBrush = new LinearGradientBrush(upperRect, Color.FromArgb(20, 50, 50, 50), Color.FromArgb(180, 200, 200, 250), -90.0f);
                      }
                      else
                      {

                        buttonSpecularHighlightBrush = new LinearGradientBrush(upperRect, Color.FromArgb(20, 50, 50, 50), Color.FromArgb(180, 220, 220, 250), -90.0f);
                      }

                      if (itemProperty.IsLocked())
                        g.FillRectangle(new SolidBrush(Color.FromArgb(100, Color.Black)), fullRect);

                      // A shadow ellipse offset by 3 pixels is drawn before the button, so the
                      // button covers most of it.
                      GraphicsPath path4 = new GraphicsPath();
                      Rectangle rc3 = new Rectangle(rc.Location, rc.Size);
                      rc3.Offset(3, 3);
                      path4.AddEllipse(rc3);
                      PathGradientBrush b2 = new PathGradientBrush(path4);
                      b2.CenterColor = System.Drawing.Color.Black;
                      b2.SurroundColors = new Color[] { Color.FromArgb(30, Color.Black) };
                      g.FillEllipse(b2, rc3);
                      b2.Dispose();
                      path4.Dispose();

                      g.FillEllipse(solidButtonBrush, rc);
                      g.FillEllipse(buttonSpecularHighlightBrush, upperRect);
                      g.DrawEllipse(new Pen(Color.FromArgb(30, 30, 30), 1), rc);

                      // Both per-cell brushes are disposed after each button is drawn.
                      solidButtonBrush.Dispose();
                      buttonSpecularHighlightBrush.Dispose();
                    }

                    // Stops the entry loop and, through found, the input loop, so each parameter
                    // marks at most one cell.
                    found = true;
                    break;
                  }
                }
              }
            }
          }
        }
        else
        {
          // Mark additional crosspoints, other than tallymap input crosspoints, when isolate tally map rendering is enabled.
          //
          if (monitorControl.GetControlExpressionObject() != null &&
            monitorControl.GetControlExpressionObject().GetStyleType() != ExpressionStyleType.TALLY_MAP_OUTPUT && 
            parameter.Reference != null &&
            !parameter.ParameterName.StartsWith("%"))
          {
            // Searches the inputs in order for the first one whose matching entry shares this
            // parameter's reference.
            bool found = false;
            for (int j = 0; j < hAxisItems.Count && !found; j++)
            {
              TallyMap tallyMap = ((TallyMapInput)hAxisItems[j]).TallyMap;

              foreach (TallyMapInput tallyMapInput in tallyMap.GetTallyMapInputs())
              {
                // Requires the entry that belongs to this input column, not just any entry of the
                // map with a fitting device type.
                if (tallyMapInput.Name == ((TallyMapInput)hAxisItems[j]).Name &&
                  IsMatchingOutputDeviceType(tallyMapInput.GetOutputDeviceType(), vAxisItems[i]))
                {
                  // Check this entry's expression parameters to find a match.
                  //
                  bool foundMatch = false;

                  foreach (ParameterStructure entryParameters in tallyMapInput.GetExpressionLevelParameters().GetParameterList())
                  {
                    // Compares references by identity and skips "%"-prefixed parameter names on
                    // both sides.
                    if (!entryParameters.ParameterName.StartsWith("%") && 
                        entryParameters.Reference == parameter.Reference)
                    {
                      foundMatch = true;
                      break;
                    }
                  }

                  if (foundMatch)
                  {
                    // Highlight (checkbox) matching tally map entries for the selected device item.
                    //
                    if (_verticalAxisOverlay.AxisIOType == TallyMapAxisOverlay.IOType.OUTPUT)
                    {
                      rc = GetGridCellRect(i, j);
                      selected = (i == selectedRow && j == selectedCol);
                    }
                    else
                    {
                      rc = GetGridCellRect(j, i);
                      selected = (j == selectedRow && i == selectedCol);
                    }

                    if (rc != Rectangle.Empty)
                    {
                      TallyMapAxisOverlay.OutputItemProperties itemProperty = verticalAxisOverlay.GetOutputItemProperty(vAxisItems[i]);

                      if (!selected)
                      {
                        if (((IMonitorControl)vAxisItems[i]).GetExpressionLevelParameters().IsComplete())
                        {
                          if (!itemProperty.IsLocked())
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, System.Drawing.Color.FromArgb(130, 50, 30, 30), System.Drawing.Color.FromArgb(100, 70, 70, 70), -90.0f);
                          }
                          else
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(10, 10, 10), Color.FromArgb(90, 150, 170, 250), -90.0f);
                          }
                        }
                        else
                        {
                          if (!itemProperty.IsLocked())
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, System.Drawing.Color.FromArgb(130, 100, 30, 30), System.Drawing.Color.FromArgb(100, 120, 70, 70), -90.0f);
                          }
                          else
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(10, 10, 10), Color.FromArgb(90, 150, 20, 50), -90.0f);
                          }
                        }
                      }
                      else
                      {
                        if (((IMonitorControl)vAxisItems[i]).GetExpressionLevelParameters().IsComplete())
                        {
                          if (!itemProperty.IsLocked())
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(150, 100, 80, 80), Color.FromArgb(140, 110, 110, 110), -90.0f);
                          }
                          else
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(30, 30, 30), Color.FromArgb(120, 150, 170, 250), -90.0f);
                          }
                        }
                        else
                        {
                          if (!itemProperty.IsLocked())
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(160, 100, 30, 35), Color.FromArgb(140, 120, 70, 75), -90.0f);
                          }
                          else
                          {
                            solidButtonBrush = new LinearGradientBrush(rc, Color.FromArgb(10, 10, 10), Color.FromArgb(120, 220, 50, 50), -90.0f);
                          }
                        }
                        // Set for the selected cell whatever its completeness, so the in-use popup
                        // takes precedence over the error popup.
                        inUseRect = rc;
                      }

                      Rectangle fullRect = rc;
                      rc.Inflate(-3, -3);

                      Rectangle upperRect = new Rectangle(rc.Left, rc.Top, rc.Width, rc.Height);
                      upperRect.Height = (upperRect.Height / 3) + 1;
                      upperRect.Width -= 10;
                      upperRect.X += 5;
                      upperRect.Y += 1;

                      if (!selected)
                      {
                        buttonSpecularHighlightBrush = new LinearGradientBrush(upperRect, Color.FromArgb(20, 50, 50, 50), Color.FromArgb(180, 200, 200, 250), -90.0f);
                      }
                      else
                      {

                        buttonSpecularHighlightBrush = new LinearGradientBrush(upperRect, Color.FromArgb(20, 50, 50, 50), Color.FromArgb(180, 220, 220, 250), -90.0f);
                      }

                      if (itemProperty.IsLocked())
                        g.FillRectangle(new SolidBrush(Color.FromArgb(100, Color.Black)), fullRect);

                      GraphicsPath path4 = new GraphicsPath();
                      Rectangle rc3 = new Rectangle(rc.Location, rc.Size);
                      rc3.Offset(3, 3);
                      path4.AddEllipse(rc3);
                      PathGradientBrush b2 = new PathGradientBrush(path4);
                      b2.CenterColor = System.Drawing.Color.Black;
                      b2.SurroundColors = new Color[] { Color.FromArgb(30, Color.Black) };
                      g.FillEllipse(b2, rc3);
                      b2.Dispose();
                      path4.Dispose();

                      g.FillEllipse(solidButtonBrush, rc);
                      g.FillEllipse(buttonSpecularHighlightBrush, upperRect);
                      g.DrawEllipse(new Pen(Color.FromArgb(30, 30, 30), 1), rc);

                      solidButtonBrush.Dispose();
                      buttonSpecularHighlightBrush.Dispose();
                    }

                    found = true;
                    break;
                  }
                }
              }
            }
          }
        }
      }
    }

    string displayString;
    Point drawWhere;
    Point safePoint;

    // Only one popup is drawn, in this order of priority: in use, error, then the selected cell's
    // names.
    if (!inUseRect.IsEmpty)
    {
      displayString = "Output device is in use.  No tally map assignment has been applied yet.";
      // The popup starts 35 pixels right of the cell, which clears the 30 pixel cell width.
      drawWhere = new Point(inUseRect.X + 35, inUseRect.Y);
      safePoint = GetSafeTextBoxDrawingPos(g, drawWhere, popupFont, displayString);
      UIGraphics.DrawShadedTextBox(g, safePoint, popupFont, displayString, 250);
    }
    else if (!errorRect.IsEmpty)
    {
      displayString = "Error or missing parameters required by tally map assignment styles.";
      drawWhere = new Point(errorRect.X + 35, errorRect.Y);
      safePoint = GetSafeTextBoxDrawingPos(g, drawWhere, popupFont, displayString);
      UIGraphics.DrawShadedTextBox(g, safePoint, popupFont, displayString, 250);
    }
    else if (selectedRow >= 0 && selectedCol >= 0)
    {
      // The text reads "output,input" or "input,output" depending on which axis holds the outputs.
      // It is drawn only when both names were found within the list bounds.
      string sourceDevice = "";
      string crossDevice = ""; 

      drawWhere = new Point(rcSelectPopup.X + 35, rcSelectPopup.Y);
      if (_verticalAxisOverlay.AxisIOType == TallyMapAxisOverlay.IOType.OUTPUT)
      {
        if (selectedRow < vAxisItems.Count)
          sourceDevice = ((ITableEntry)vAxisItems[selectedRow]).DisplayedName;
        if (selectedCol < hAxisItems.Count)
          crossDevice = ((TallyMapInput)hAxisItems[selectedCol]).Name;
      }
      else
      {
        if (selectedRow < hAxisItems.Count)
          sourceDevice = ((TallyMapInput)hAxisItems[selectedRow]).Name;
        if (selectedCol < vAxisItems.Count)
          crossDevice = ((ITableEntry)vAxisItems[selectedCol]).DisplayedName;
      }
      displayString = sourceDevice + "," + crossDevice;
      safePoint = GetSafeTextBoxDrawingPos(g, drawWhere, popupFont, displayString);
      if (!string.IsNullOrEmpty(sourceDevice) && !string.IsNullOrEmpty(crossDevice))
      {
        UIGraphics.DrawShadedTextBox(g, safePoint, popupFont, displayString, 250);
      }
    }

		// The popup font is created on each paint and released here.
		popupFont.Dispose();
    }

    // Given graphics object, location, font, and a string, return boundarybox coordinates
    //  adjusted such that the bounding box is located in a safe spot that is contained
    //  within the visible layout rectangle.
    //  If this popup will be partially clipped, significantly shift the boundary box
    //  so the text will still be visible.
    //
    private Point GetSafeTextBoxDrawingPos(Graphics g, Point p, Font f, string s)
    {
      RectangleF boundingBox = UIGraphics.GetTextBoxBoundary(g, p, f, s, 250);
      Point safePoint = new Point(p.X, p.Y);

      int maxBounderyRight = frmTallySystem.mainFormControl.GetLayoutViewRectangle().Width;
      int maxBounderyBottom = frmTallySystem.mainFormControl.GetLayoutViewRectangle().Height;

      int scrollBarWidth = 0;
      int scrollBarHeight = 0;

      // Kludgy, but expedient cliping handlers for now.
      //
      if (_parentTallyMapCtl.FreezeAxisFlag)
      {
        maxBounderyRight = _parentScrollControl.Left + _parentScrollControl.Width;
        maxBounderyBottom = _parentScrollControl.Top + _parentScrollControl.Height;
        scrollBarWidth = (_parentScrollControl.VerticalScroll.Visible) ? 18 : 0;
        scrollBarHeight = (_parentScrollControl.HorizontalScroll.Visible) ? 18 : 0;
      }
      if (boundingBox.Left + boundingBox.Width > this.Width)
      {
        safePoint.X = this.Width - (int)boundingBox.Width - 15;
        boundingBox.X = safePoint.X;
      }
      if (boundingBox.Top + boundingBox.Height > this.Height)
      {
        safePoint.Y = this.Height - (int)boundingBox.Height - 15;
        boundingBox.Y = safePoint.Y;
      }
      // In grid coordinates the visible left edge is -scrollX. A box that starts left of it is
      // moved to that edge, and otherwise the right-edge check may pull it back.
      if (boundingBox.Left < -_parentTallyMapCtl.GetGridScrollPos().X)
        safePoint.X = -_parentTallyMapCtl.GetGridScrollPos().X;
      else if (boundingBox.Left + boundingBox.Width + _parentScrollControl.Left + _parentTallyMapCtl.GetGridScrollPos().X + scrollBarWidth > maxBounderyRight)
        safePoint.X = maxBounderyRight - _parentScrollControl.Left - _parentTallyMapCtl.GetGridScrollPos().X - (int)boundingBox.Width - 15 - scrollBarWidth;
      // The same left/right logic is applied to the top and bottom edges.
      if (boundingBox.Top < -_parentTallyMapCtl.GetGridScrollPos().Y)
        safePoint.Y = -_parentTallyMapCtl.GetGridScrollPos().Y;
      else if (boundingBox.Top + boundingBox.Height + _parentScrollControl.Top + _parentTallyMapCtl.GetGridScrollPos().Y + scrollBarHeight > maxBounderyBottom)
        safePoint.Y = maxBounderyBottom - _parentScrollControl.Top - _parentTallyMapCtl.GetGridScrollPos().Y - (int)boundingBox.Height - 15 - scrollBarHeight;
      
      return safePoint;
    }

    /// <summary>
    /// Walks down and to the right from the clicked cell until either edge is reached, toggling
    /// only cells that are not yet assigned, so existing crosspoints stay. Example: 5 columns, 3
    /// rows and a click at column 1, row 0 give (1,0), (2,1) and (3,2).
    /// </summary>
    private void SetDiagonalCrosspoints(object sender, EventArgs e)
    {
      if (rightClickGridIndex == null)
        return;

      int colIndex = rightClickGridIndex.x;
      int rowIndex = rightClickGridIndex.y;

      while (colIndex < _xCount && rowIndex < _yCount)
      {
        if (CrosspointSelected(rowIndex, colIndex) == false)
          SelectCrossPoint(rowIndex, colIndex);
        colIndex++;
        rowIndex++;
      }
      // A single synchronous refresh after all toggles, in addition to the Invalidate done by each
      // toggle.
      _parentTallyMapCtl.Refresh();
    }

    /// <summary>
    /// Assigns every unassigned cell in the clicked column, across all rows.
    /// </summary>
    private void SetVerticalCrosspoints(object sender, EventArgs e)
    {
      if (rightClickGridIndex == null)
        return;

      int rowIndex = 0;
      while (rowIndex < _yCount)
      {
        if (CrosspointSelected(rowIndex, rightClickGridIndex.x) == false)
          SelectCrossPoint(rowIndex, rightClickGridIndex.x);
        rowIndex++;
      }
      _parentTallyMapCtl.Refresh();
    }

    /// <summary>
    /// Assigns every unassigned cell in the clicked row, across all columns.
    /// </summary>
    private void SetHorizontalCrosspoints(object sender, EventArgs e)
    {
      if (rightClickGridIndex == null)
        return;

      int colIndex = 0;
      while (colIndex < _xCount)
      {
        if (CrosspointSelected(rightClickGridIndex.y, colIndex) == false)
          SelectCrossPoint(rightClickGridIndex.y, colIndex);
        colIndex++;
      }
      _parentTallyMapCtl.Refresh();
    }

    /// <summary>
    /// Toggles only the cells that are assigned, which removes them. Unlike the fill actions, it
    /// does not need a right-click target.
    /// </summary>
    private void RemoveAllCrosspoints(object sender, EventArgs e)
    {
      for (int rowIndex = 0;rowIndex < _yCount;rowIndex++)
      {
        for (int colIndex = 0;colIndex < _xCount;colIndex++)
        {
          if (CrosspointSelected(rowIndex, colIndex) == true)
            SelectCrossPoint(rowIndex, colIndex);
        }
      }
      _parentTallyMapCtl.Refresh();
    }

    /// <summary>
    /// Hands the swap to the layout editor's flip-axis button, so the axes are switched by the same
    /// code the toolbar button uses.
    /// </summary>
    public void FlipAxis(object sender, EventArgs e)
    {
      frmTallySystem.mainFormControl.GetTallyMapLayoutEditorControlStrip().ToggleFlipAxisButton();
    }

    // Move viewing window based on mouse drag.
    //  The resulting point is filled into a member value to affect the graphics panning
    //  transformation to scroll the viewing window accordingly.
    //
    // Limiting the drag point to the overlay boundary means the screen will move ONLY if the distance
    //  to be moved will not expose more blank space.
    //
    public Point MoveViewingWindow(int x, int y, bool limitToOverlay = false, TallyMapScrollControl.MoveResult result = null)
    {
      // Offsets are zero or negative, meaning the grid is shifted left and up. A positive value is
      // clamped to 0, and the matching left or top boundary flag is set.
      TallyMapScrollControl.MoveResultFlags mr = TallyMapScrollControl.MoveResultFlags.NONE;

      if (x > 0)
      {
        x = 0;
        mr |= TallyMapScrollControl.MoveResultFlags.BOUNDARY_LEFT;
      }
      if (y > 0)
      {
        y = 0;
        mr |= TallyMapScrollControl.MoveResultFlags.BOUNDARY_TOP;
      }


      if (limitToOverlay == false)
      {
        // Without the overlay limit, scrolling may go on until one row and one column stay in
        // view. Example: Height 300 gives a minimum y of -270.
        if (Height > 0 && y < -Height + TALLYMAP_GRID_HEIGHT)
        {
          y = -Height + TALLYMAP_GRID_HEIGHT;
          mr |= TallyMapScrollControl.MoveResultFlags.BOUNDARY_BOTTOM;
        }
        if (Width > 0 && x < -Width + TALLYMAP_GRID_WIDTH)
        {
          x = -Width + TALLYMAP_GRID_WIDTH;
          mr |= TallyMapScrollControl.MoveResultFlags.BOUNDARY_RIGHT;
        }
      }
      // jam boundary conditions and signal when they've been reached.
      else
      {
        // With the overlay limit, the right edge stops at the scroll control's edge. Example:
        // Width 600, a control 400 wide and x = -300 give 600 < 700, so x becomes -200, or -217
        // when the vertical scroll bar shows. A grid narrower than the control stays at x = 0.
        if (Width > 0)
        {
          if (Width < -x + _parentScrollControl.Width )
          {
            if (Width < _parentScrollControl.Width)
              x = 0;
            else
            {
              x = -Width + _parentScrollControl.Width;
              if (_parentScrollControl.VerticalScroll.Visible)
                x += -17;
              mr |= TallyMapScrollControl.MoveResultFlags.BOUNDARY_RIGHT;
            }
          }
          
        }
        if (Height > 0)
        {
          if (Height < -y + _parentScrollControl.Height )
          {
            if (Height < _parentScrollControl.Height)
              y = 0;
            else
            {
              y = -Height + _parentScrollControl.Height;
              if (_parentScrollControl.HorizontalScroll.Visible)
                y += -17;
              mr |= TallyMapScrollControl.MoveResultFlags.BOUNDARY_BOTTOM;
            }
          }
        }
      }

      // The next Paint uses this translation, so the view pans once the control is redrawn.
      mx = new Matrix(1, 0, 0, 1, x, y);

      if (result != null)
        result.moveResult = mr;

      // Stored so that OnMouseClick can undo the pan when hit testing.
      scrollingOffset.X = x;
      scrollingOffset.Y = y;

      return scrollingOffset;
    }
	}

}
