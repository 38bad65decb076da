using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Windows.Forms;

using System.ComponentModel;

namespace TallyConsoleApplication
{
	/// <summary>
	/// Contains the RCP device-specific layout/settings for each panel device, along with the current total size of the layout
	/// (including all objects).
	/// </summary>
	/// <remarks>Note: the RCPLayoutControl contains the RCPLayout object.</remarks>
	public partial class RCPLayoutControl : MonitorWallControl
	{
		private bool _dragButtonsMode = false;		//used to determin if dragging buttons to another panel
		private RCPPanelObject _moveToPanel = null;
		private RCPPanelObject _moveFromPanel = null;
		private RCPButtonOverlay _moveToOverlay = null;
		private RCPButtonOverlay _moveFromOverlay = null;

		private Point _moveMouseLocation = Point.Empty;

		private RCPButtonGroup _mouseOverGroup = null;		//used when an RCP group button is clicked an dragged over the layout, as well as when a group expression is dragged over.  Allows the PanelObject paint function to highlight all the button overlays assigned to the group (for drag-and-assign operations)
		private bool _mouseOverSelection = false;

		private bool dragOverFlag = false;
		private bool dragOverRCPMacro = false;

		private bool _reorderGroupFlag = false;
		private RCPButtonGroup _reorderGroup = null;	//the group currently being reordered

		private RCPLayout _layoutWall = null;			//current layout for this RCPLayoutControl

		private StringFormat	verticalCenter		= new StringFormat(StringFormat.GenericTypographic);

		/// <summary>
		/// Create a new RCPLayoutControl
		/// </summary>
		public RCPLayoutControl() : base()
		{
			verticalCenter.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces;
		}

		/// <summary>
		/// Create a new RCPLayoutControl from an IContainer
		/// </summary>
		/// <param name="container">IContainer to use when creating the RCPLayoutControl</param>
		public RCPLayoutControl(System.ComponentModel.IContainer container) : base(container)
		{
			verticalCenter.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces;
		}


		/// <summary>
		/// Flag indicating whether the layout is in button-dragging mode (between panels)
		/// </summary>
		public bool InDraggingButtonsMode
		{
			get { return _dragButtonsMode; }
			set { _dragButtonsMode = value; }
		}

		/// <summary>
		/// To/From Panels for drag-dropping buttons between panels.  'To Panel' is the destination of button overlays dropped.  'From Panel' is the panel
		/// that the buttons originated from.
		/// </summary>
		public RCPPanelObject MoveButtonsToPanel
		{
			get { return _moveToPanel; }
			set { _moveToPanel = value; }
		}

		/// <summary>
		/// To/From Panels for drag-dropping buttons between panels.  'To Panel' is the destination of button overlays dropped.  'From Panel' is the panel
		/// that the buttons originated from.
		/// </summary>
		public RCPPanelObject MoveButtonsFromPanel
		{
			get { return _moveFromPanel; }
			set { _moveFromPanel = value; }
		}

		/// <summary>
		/// To/From Overlays for drag-dropping buttons between panels.  'To Overlay' is the destination overlay that the "From Overlay" buttons are mapped to, inheriting
		/// their configurations, such as the assigned button, etc.
		/// </summary>
		public RCPButtonOverlay MoveButtonsToOverlay
		{
			get { return _moveToOverlay; }
			set { _moveToOverlay = value; }
		}

		/// <summary>
		/// To/From Overlays for drag-dropping buttons between panels.  'To Overlay' is the destination overlay that the "From Overlay" buttons are mapped to, inheriting
		/// their configurations, such as the assigned button, etc.
		/// </summary>
		public RCPButtonOverlay MoveButtonsFromOverlay
		{
			get { return _moveFromOverlay; }
			set { _moveFromOverlay = value; }
		}

		/// <summary>
		/// The current mouse location for the button-dragging operation.  This is used to track where the mouse cursor is (on the virtual RCPLayoutControl map) when dragging the buttons from one panel to another.
		/// </summary>
		public Point MoveMouseLocation
		{
			get { return _moveMouseLocation; }
			set { _moveMouseLocation = value; }
		}

		/// <summary>
		/// The current group that the mouse is currently over on the configuration layout.  Used to highlight the buttons that are assigned to the group by the PanelObject paint
		/// functions.
		/// </summary>
		public RCPButtonGroup MouseOverGroup
		{
			get { return _mouseOverGroup; }
			set { _mouseOverGroup = value; }
		}
			
		/// <summary>
		/// Used in conjunction with MouseOverGroup to indicate whether the mouse is over a group or over the selection.  Used for paint fucntions to determine which buttons are
		/// associated when dragging and assigning commands, parameters, etc.
		/// </summary>
		public bool MouseOverSelection
		{
			get { return _mouseOverSelection; }
			set { _mouseOverSelection = value; }
		}


		/// <summary>
		/// Flag indicating that re-ordering the button sequence of a group is in progress.  This flag prevents the PanelLayout from using common button reordering methods.
		/// </summary>
		public bool ReOrderGroupFlag
		{
			get { return _reorderGroupFlag; }
			set { _reorderGroupFlag = value; }
		}

		/// <summary>
		/// The group currently being used in the reorder operation.
		/// </summary>
		public RCPButtonGroup ReOrderGroup
		{
			get { return _reorderGroup; }
			set { _reorderGroup = value; }
		}

		/// <summary>
		/// OVerride panel paint to display RCPLayoutControl-specific overlay objects.
		/// </summary>
		/// <param name="e">PaintEventArgs - Parameters being passed to the paint method</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// With no layout source nothing is painted at all, including the base control's
			// content.
			if(LayoutSource != null)
			{
				// Highlight state is set on every panel before base.OnPaint, so the panels draw
				// with the current group highlight in this same pass.
				foreach(LayoutObject lo in LayoutSource.GridObjects)
				{
					if(lo is RCPPanelObject)
					{
						RCPPanelObject po = (RCPPanelObject) lo;
						if(MouseOverGroup != null)
							po.HighlightAssignedGroupButtons(MouseOverGroup);
						else
							po.UnhighlightAssignedGroupButtons();
					}
				}

				base.OnPaint (e);

				// The hover details box is hidden while reordering and while dragging or
				// drag-selecting objects, so it never covers those interactions.
				if(!ReOrderGroupFlag)
				{
					if(!LayoutSource.DragObjectsMode && !LayoutSource.DragSelectMode)
					{
						DisplayButtonInformationOverlay(e.Graphics);
					}
				}
				else													//display a re-ordering dialog indicating to the user that the button sequence has been updated to the NEXT assigned button...
				{
					e.Graphics.SmoothingMode		= SmoothingMode.AntiAlias;
					e.Graphics.TextRenderingHint	= System.Drawing.Text.TextRenderingHint.AntiAlias;

					Point windowBoundary		= new Point(8,8);
					// The message box has a fixed 575 by 100 size anchored 8 pixels from the
					// top-left, and the text area is inset by 8 more on the left and top.
					Rectangle messageRect		= new Rectangle(windowBoundary.X,windowBoundary.Y,575,100);
					Rectangle messageBoundary	= new Rectangle(messageRect.X + 8,messageRect.Y + 8,messageRect.Width - 8,messageRect.Height - 8);
				
					Color color1				= Color.FromArgb(250, Color.FromArgb(255,255,255));				//background color for dialog box
					Color color2				= Color.FromArgb(175, Color.FromArgb(200,220,255));

					LinearGradientBrush br		= new LinearGradientBrush(messageRect, color1, color2, LinearGradientMode.Vertical);
					UIGraphics.DrawFilledRoundRect(e.Graphics, new Pen(System.Drawing.Color.Gray), br, messageRect.X, messageRect.Y, messageRect.Width, messageRect.Height, 10.0F);

					Font myfont = new Font("Arial",9);
					// This path needs _reorderGroup set whenever ReOrderGroupFlag is true, because
					// its Name is read without a null check.
					e.Graphics.DrawString("Re-ordering Button Sequence For Group " + _reorderGroup.Name +
						"\n\nThe current button order for the group is shown.  To change the order, click on each button in sequence.  The sequence affects the order in which objects are dropped into the buttons.\nPress [ENTER] when done to apply the button sequence to the group.\nPress [ESC] to cancel the re-ordering operation."
						,myfont, new System.Drawing.SolidBrush(System.Drawing.Color.Black), messageBoundary, verticalCenter);

					br.Dispose();
					myfont.Dispose();
				}
			}
		}

		#region RCP overlay and information data routines

		private void DisplayButtonInformationOverlay(System.Drawing.Graphics g)
		{
			//write out button # when mouse hovers over RCP button(s) inside of RCPPanelObject
			foreach(LayoutObject lo in LayoutSource.GridObjects)
			{
				if(lo is RCPPanelObject)
				{
					RCPPanelObject po = (RCPPanelObject) lo;
						
					RCPButtonOverlay[] overlays = po.GetButtonOverlays();

					foreach(RCPButtonOverlay bo in overlays)
					{
						if(bo.RCPButton != null && bo.MouseOverButton)
						{
							// The details box sits 15 pixels right of and below the hovered button
							// at a fixed 250 by 275, and the text area is inset by 8 on every
							// side, giving 234 by 259.
							RectangleF bgRectangle = new RectangleF(bo.Boundary.X + bo.Boundary.Width + 15,bo.Boundary.Y + 15,250,275);
							RectangleF fgRectangle = new RectangleF(bgRectangle.X,bgRectangle.Y,bgRectangle.Width,bgRectangle.Height);
							fgRectangle.Inflate(new SizeF(-8,-8));

							UIGraphics.DrawFilledRoundRect(g,new Pen(Color.Gray),new SolidBrush(Color.FromArgb(160,Color.Black)),bgRectangle.X,bgRectangle.Y,bgRectangle.Width,bgRectangle.Height,15);

							RCPButton rcpButton = bo.RCPButton;

							string overlay = "[{0}]\nButton #{1} (Index: {2})\nGroup: {3}\nOrder: {4}\n\nPanel: {5}\nStyle: {6}\n\n";

							//write button macro overlay here...
							string macroText = "";
							string paramOverlay = "";

							string groupLabel = (rcpButton.Group == null) ? "None" : rcpButton.Group.Name;
							string buttonStyle;
							// The group style label applies only when the button has no style name
							// of its own and its group has one; every other case is labelled
							// local.
							if((rcpButton.RCPButtonStyleName == null || rcpButton.RCPButtonStyleName.Length == 0) && rcpButton.Group != null && !string.IsNullOrEmpty(rcpButton.Group.StyleName))
								buttonStyle = "(group style) ";											//no local style name, group style name setup, display style name
							else
								buttonStyle = "(local style) ";											//indicate that the button is using a local style

							buttonStyle += rcpButton.StyleName;

							if(rcpButton.Group != null)
								macroText = rcpButton.Group.AssignedMacros;

							if(rcpButton.LEDOutputEntry != null)
							{
								Hashtable ht = rcpButton.LEDOutputEntry.GetExpressionLevelParameters().GetParameterHashTable();
								IDictionaryEnumerator ide = ht.GetEnumerator();

								while(ide.MoveNext())
								{
									// Keys beginning with "%" are left out, so only
									// object-reference parameters are listed, joined by commas.
									if(!ide.Key.ToString().StartsWith("%"))								//if parameter is a text parameter, don't add it to the overlay list...
									{
										if(paramOverlay.Length > 0)
											paramOverlay += ", ";
										
										InputParameter ip = (InputParameter) ide.Value;

										if(ip != null && ip.objectReference != null)
											paramOverlay += ip.objectReference.ToString();
									}
								}
							}

							//make this string the "look" of your overlay here...
							if(macroText.Length > 40)
								macroText = macroText.Substring(0,40) + "...";
							overlay = overlay + "Assigned Macros:\n" + macroText + "\n\n";
							overlay = overlay + "Assigned Parameters:\n" + paramOverlay + "";

							// The format keeps Button # one-based and Index zero-based, so index 4
							// is shown as Button #5 (Index: 4).
							overlay = string.Format(overlay,
													(rcpButton.LEDOutputEntry == null) ? "" : rcpButton.LEDOutputEntry.SecondaryControlDescription,
													(rcpButton.Index + 1),							//Button # is displayed to human as 1-32
													rcpButton.Index,								//Button index is 0-31 (password is 31)
													groupLabel,
													((rcpButton.LogicalOrderIndex == -1) ? "n/a" : rcpButton.LogicalOrderIndex.ToString()) + "  phys:" + rcpButton.PhysicalOrderIndex + "  physPending:" + rcpButton.PhysicalPendingOrderIndex,
													rcpButton.Panel.GetRCPPanel().Name,
													buttonStyle);

							g.DrawString(overlay,
							new Font("Tahoma",11),
							new System.Drawing.SolidBrush(System.Drawing.Color.White),
							fgRectangle);

							// Only the first hovered button found is described; the search stops
							// here.
							return;
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Unassign any buttons marked in a selected region
		/// </summary>
		public void UnassignSelectedButtons()
		{
			if(LayoutSource != null)
			{
				foreach(LayoutObject lo in LayoutSource.GridObjects)		//clear the selected buttons, associated macros for buttons, etc. in each RCP panel
				{
					if(lo is RCPPanelObject)
					{
						RCPPanelObject po = (RCPPanelObject) lo;

						List<RCPButtonOverlay> selectedButtons = po.SelectedButtons();

						// Each pass unselects the first entry, which is expected to drop it from
						// the live list returned by SelectedButtons; if UnselectButton stopped
						// removing it from that list, this loop would never end.
						while(selectedButtons.Count > 0)
						{
							RCPButtonOverlay bo = selectedButtons[0];
							// Unselecting happens before unassigning, so an overlay whose
							// RCPButton is null is still removed from the selection and the loop
							// moves on.
							po.UnselectButton(bo);								//unselect button so user knows the button layout has been changed...

							if(bo.RCPButton != null)
							{
								po.UnassignRCPButton(bo.RCPButton);
							}
						}
					}
				}
			}
		}

		#region COMPLEX BUTTON-TO-OBJECT ASSIGNMENT METHODS: Assigns objects to buttons for complex operations
		
		/// <summary>
		/// Assign all objects to a single button
		/// </summary>
		/// <param name="referencedObjects">List&lt;TargetReferenceObject&gt;</param>
		/// <param name="assignmentButton">RCPButton</param>
		public void AssignAllObjectsToSingleButton(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
		{
			int idx = 0;
			RCPButton rcpButton = assignmentButton;
			bool modified = false;

			// Without an LED output entry each source only writes a trace line, and the session is
			// not marked modified unless at least one source was added.
			while(idx < referencedObjects.Count)
			{
				if(rcpButton.LEDOutputEntry != null)
				{
					//we have to add/assign individually so that the ExpressionLevelParameters and HashTable are assigned...
					rcpButton.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[idx], NodeName.ConvertFromDragDropType(referencedObjects[idx].type));
					rcpButton.LEDOutputEntry.UpdateRawExpression();

					frmTallySystem.mainFormControl.UpdateTSIConfiguration(rcpButton.LEDOutputEntry);	//update global instance...

					modified = true;
				}
				else
					Trace.Write("No LED output entry for button index " + rcpButton.Index + ".  Cannot assign dragged-in parameter.");

				idx++;
			}

			// The session is marked modified once, after all sources, not once per source.
			if(modified)
				frmTallySystem.SetModifiedSession(true);
		}

		/// <summary>
		/// Assign all objects to each button in the selection
		/// </summary>
		/// <param name="referencedObjects">List&lt;TargetReferenceObject&gt;</param>
		/// <param name="assignmentButton">RCPButton</param>
		public void AssignAllObjectsToEachButtonInSelection(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
		{
			RCPButton rcpButton = assignmentButton;
			CPanelLED led;
			bool modified = false;
			bool messageBoxError = false;

			if(LayoutSource != null)
			{
				foreach(LayoutObject lo in LayoutSource.GridObjects)
				{
					if(lo is RCPPanelObject)
					{
						RCPPanelObject po = (RCPPanelObject) lo;
						List<RCPButtonOverlay> selectedOverlays = new List<RCPButtonOverlay>();

						//make a list of the selected buttons, as assigning the buttons actually makes them unselected (since they are now using them for another assignment)...
						for(int bIndex = 0; bIndex < po.GetButtonOverlays().Length; bIndex++)
							if(po.GetButtonOverlays()[bIndex].Selected)
								selectedOverlays.Add(po.GetButtonOverlays()[bIndex]);

						// Every source is added to every selected button, so 2 sources and 3
						// selected buttons give 6 parameter additions.
						foreach(RCPButtonOverlay bo in selectedOverlays)
						{
							rcpButton = bo.RCPButton;

							if(rcpButton == null)									//if button not already assigned to a macro or command, we need to default it to a basic button style if there is one assigned to the system config
							{
								StatusDeviceControlExpression newStatus = null;
								// The error flag is cleared for each unassigned overlay, so only
								// the last unassigned overlay's result decides whether the message
								// box appears.
								messageBoxError = false;

								foreach(TargetReferenceObject r in referencedObjects)
								{
									newStatus = Tables.GetDefaultLEDExpression(r.type);	//this accounts for feedback=1, momentary=2, toggle=3, pulse=4, animated=5, macro=6

									if(newStatus != null)
									{
										if(po.AssignControlExpressionToButton(bo, newStatus, true))
										{
											led = bo.RCPButton.LEDOutputEntry;
											led.GetExpressionLevelParameters().AddParameter(r, NodeName.ConvertFromDragDropType(r.type));
											led.UpdateRawExpression();

											frmTallySystem.mainFormControl.UpdateTSIConfiguration(led);		//update global instance...

											modified = true;
										}
									}
									else
									{
										messageBoxError = true;
									}															
								}
							}
							else
							{
								// The led returned here is not used; the loop below reads
								// rcpButton.LEDOutputEntry, so it depends on
								// FindAndAssignLocalStyleToLEDOutput having set that entry.
								if(rcpButton.LEDOutputEntry == null)				//if for whatever reason we do not have an LED expression...make a default one with the Panel that it's assigned to...
								{
									frmTallySystem.mainFormControl.CreatePanelLEDOnOffExpressions();

									led = po.FindAndAssignLocalStyleToLEDOutput(po.GetRCPPanel(), rcpButton, "OFF");
								}

								int index = 0;

								while(index < referencedObjects.Count)
								{
									//we have to add/assign individually so that the ExpressionLevelParameters and HashTable are assigned...
									rcpButton.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[index], NodeName.ConvertFromDragDropType(referencedObjects[index].type));
									rcpButton.LEDOutputEntry.UpdateRawExpression();
								
									frmTallySystem.mainFormControl.UpdateTSIConfiguration(rcpButton.LEDOutputEntry);	//update global instance...

									modified = true;
									index++;
								}
							}
						}
					}
				}
			}

			if(messageBoxError)
				frmTallySystem.mainFormControl.ShowMessageBox("Could not assign one or more drag-and-drop objects.  No default style was found or assigned to the button(s).",
					"Object Assignment Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);

			if(modified)
				frmTallySystem.SetModifiedSession(true);
		}
		
		//default assignment method...
		//if all buttons selected, assign to whole selection and set up different styles if default style routines fail - we attempt to assign One-ToOne for Multisource
		//if one button selected, add all sources to this one button...
		/// <summary>
		/// Assigns all objects to each button in the selection if there is more than one button. Otherwise it assigns all objects to the one selected button.
		/// </summary>
		/// <param name="referencedObjects">List&lt;TargetReferenceObject&gt;</param>
		/// <param name="assignmentButton">RCPButton</param>
		public void AssignSingleObjectToEachButtonInSelection(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
		{
			int idx = 0;
			RCPButton rcpButton = assignmentButton;
			bool modified = false;
			CPanelLED led;
			bool messageBoxError = false;

			if(LayoutSource != null)
			{
				foreach(LayoutObject lo in LayoutSource.GridObjects)
				{
					if(lo is RCPPanelObject)
					{
						RCPPanelObject po = (RCPPanelObject) lo;
						List<RCPButtonOverlay> selectedOverlays = new List<RCPButtonOverlay>();

						//make a list of the selected buttons, as assigning the buttons actually makes them unselected (since they are now using them for another assignment)...
						for(int bIndex = 0; bIndex < po.GetButtonOverlays().Length; bIndex++)
							if(po.GetButtonOverlays()[bIndex].Selected)
								selectedOverlays.Add(po.GetButtonOverlays()[bIndex]);

						foreach(RCPButtonOverlay bo in selectedOverlays)
						{
							rcpButton = bo.RCPButton;

							if(rcpButton == null)									//if button not already assigned to a macro or command, we need to default it to a basic button style if there is one assigned to the system config
							{
								StatusDeviceControlExpression newStatus = null;
								// The error flag is cleared for each unassigned overlay, so only
								// the last unassigned overlay's result decides whether the message
								// box appears.
								messageBoxError = false;

								foreach(TargetReferenceObject r in referencedObjects.GetRange(idx, 1))
								{
									newStatus = Tables.GetDefaultLEDExpression(r.type);	//this accounts for feedback=1, momentary=2, toggle=3, pulse=4, animated=5, macro=6

									if(newStatus != null)
									{
										if(po.AssignControlExpressionToButton(bo, newStatus, true))
										{
											led = bo.RCPButton.LEDOutputEntry;
											// Only item idx is visited, so an unassigned button gets
											// its own item once, styled by that item's type.
											led.GetExpressionLevelParameters().AddParameter(referencedObjects[idx], NodeName.ConvertFromDragDropType(referencedObjects[idx].type));
											led.UpdateRawExpression();

											frmTallySystem.mainFormControl.UpdateTSIConfiguration(led);		//update global instance...

											modified = true;
										}
									}
									else
									{
										messageBoxError = true;
									}
								}
							}
							else
							{
								// The led returned here is not used; the code below reads
								// rcpButton.LEDOutputEntry, so it depends on
								// FindAndAssignLocalStyleToLEDOutput having set that entry.
								if(rcpButton.LEDOutputEntry == null)				//if for whatever reason we do not have an LED expression...make a default one with the Panel that it's assigned to...
								{
									frmTallySystem.mainFormControl.CreatePanelLEDOnOffExpressions();

									led = po.FindAndAssignLocalStyleToLEDOutput(po.GetRCPPanel(), rcpButton, "OFF");
								}


								//we have to add/assign individually so that the ExpressionLevelParameters and HashTable are assigned...
								rcpButton.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[idx], NodeName.ConvertFromDragDropType(referencedObjects[idx].type));
								rcpButton.LEDOutputEntry.UpdateRawExpression();
								
								frmTallySystem.mainFormControl.UpdateTSIConfiguration(rcpButton.LEDOutputEntry);	//update global instance...

								modified = true;
							}

							idx++;

							// Once every source is used the method returns here, so the error
							// message below is never shown on this path even when messageBoxError
							// was set.
							if(idx >= referencedObjects.Count)
							{
								if(modified) frmTallySystem.SetModifiedSession(true);

								return;
							}
						}
					}
				}
			}

			if(messageBoxError)
				frmTallySystem.mainFormControl.ShowMessageBox("Could not assign one or more drag-and-drop objects.  No default style was found or assigned to the button(s).",
					"Object Assignment Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);

			if(modified)
				frmTallySystem.SetModifiedSession(true);
		}

		#endregion

		/// <summary>
		/// Flag indicating whether the objects are hovering over the panel buttons (utilized to display overlay for source object assignment)
		/// </summary>
		public bool DragOverButtons
		{
			get { return dragOverFlag; }
			set { dragOverFlag = value; }
		}

		/// <summary>
		/// Flag indicating whether or not objects are dropped over an RCP group - used when dragging pulse parameters and applying them to the RCP group's command sequencing
		/// </summary>
		public bool DragOverRCPMacro
		{
			get { return dragOverRCPMacro; }
			set { dragOverRCPMacro = value; }
		}


		/// <summary>
		/// Get the current RCPLayout instance associated with this RCPLayoutControl
		/// </summary>
		/// <returns>RCPLayout</returns>
		public RCPLayout GetCurrentRCPLayout()
		{
			return _layoutWall;
		}

		/// <summary>
		/// Set the current RCPLayout instance associated with this RCPLayoutControl
		/// </summary>
		/// <param name="wall">RCPLayout</param>
		public void SetCurrentRCPLayout(RCPLayout wall)
		{
			_layoutWall = wall;
		}


		/// <summary>
		/// Retrieve an RCPDevice from the currently associated layout
		/// </summary>
		/// <param name="rcpDevice">RCPDevice</param>
		/// <returns>RCPPanelObject</returns>
		public RCPPanelObject GetRCPPanelObject(RCPDevice rcpDevice)
		{
			if(LayoutSource != null)
			{
				foreach(LayoutObject lo in LayoutSource.GridObjects)
					if(lo is RCPPanelObject)
						if(((RCPPanelObject) lo).GetRCPPanel() == rcpDevice)
							return (RCPPanelObject) lo;
			}

			return null;
		}



		/// <summary>
		/// Get the RCPLayoutObject that the mouse is currently hovering over on the RCPLayoutControl map
		/// </summary>
		/// <param name="virtualMouseLocation">Point</param>
		public RCPPanelObject GetRCPPanelObject(Point virtualMouseLocation)
		{
			if(LayoutSource != null)
			{
				foreach(LayoutObject lo in LayoutSource.GridObjects)
				{
					if(lo is RCPPanelObject)
					{
						if(lo.Contains(virtualMouseLocation))
							return (RCPPanelObject) lo;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Unselect all panel objects and buttons for all panels displayed on the current RCPLayoutControl map
		/// </summary>
		public void UnselectAll()
		{
			if(LayoutSource != null)
				foreach(LayoutObject lo in LayoutSource.GridObjects)
					if(lo is RCPPanelObject)
					{
						((RCPPanelObject) lo).UnselectButtons();
						LayoutSource.UnSelectObject(lo);
					}
		}


		/// <summary>
		/// Removes an RCP panel from the configuration layout and repaints the map.
		/// </summary>
		/// <param name="panelObject">The object to remove from the layout</param>
		public void RemoveRCPPanelFromLayout(RCPPanelObject panelObject)
		{
			// The object is unselected before removal so no selection remains that points to a
			// panel no longer in the grid.
			LayoutGrid grid = LayoutSource;
			grid.UnSelectObject(panelObject);						//unselect the object first...
			grid.Remove(panelObject);								//removes it from the list
			
			// The total control size is recomputed before repainting so the map bounds shrink to
			// the remaining panels.
			UpdateTotalControlSize();
			this.Invalidate();
		}

		/// <summary>
		/// Control key presses for the layout
		/// </summary>
		/// <param name="e">KeyEventArgs</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if(ReOrderKeyDown(e))
				return;
			if(e.KeyCode == Keys.Delete)
			{
				// Delete asks for confirmation only when something is selected, and answering No
				// consumes the key so the base handler never removes anything. LayoutSource is
				// null on the designer page before any layout is shown (Ctrl+Tab reaches it);
				// Delete there threw.
				if(LayoutSource != null && LayoutSource.SelectedCount > 0)
				{
					DialogResult dr = System.Windows.Forms.MessageBox.Show(
														"One or more panels will be removed from the layout.  Continue?",
														"Remove Panel(s)",
														MessageBoxButtons.YesNo,
														MessageBoxIcon.Question);

					if(dr == DialogResult.No)
						return;
				}
			}

			base.OnKeyDown(e);
		}
	}
}
