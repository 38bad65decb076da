/*
 * An LED status output tied to a control panel, whose monitor control looks up LED control
 * expressions from the filtered LED table. ApplyPanelAndButtonObjectParameters resolves the
 * expression's %PN parameter to a panel object for the panel's device, finding or creating the
 * layout and panel as needed. It then binds %BT to the button at the numeric Address. Setting
 * ControlStyleName pushes the style onto the bound button. RestoreStyleParameters reapplies the
 * style held by originalStyleControl, which the constructors set to the same object as
 * monitorControl.
 */
using System ;

namespace TallyConsoleApplication
{
	public class CPanelLED : StatusIndicatorOutputs
	{
		private CPanel _controlPanel = null ;
		/// <summary>
		/// Constructor
		/// </summary>
		public CPanelLED () : base ()
		{
			monitorControl = new MonitorControl(new MonitorControl.SearchTableDelegate(Tables.GetLEDControlExpressionFromFilteredTable)) ;
			originalStyleControl = monitorControl ;
		}
		public CPanelLED(CPanel rcp)
		{
			monitorControl = new MonitorControl(new MonitorControl.SearchTableDelegate(Tables.GetLEDControlExpressionFromFilteredTable)) ;
			originalStyleControl = monitorControl ;
			_controlPanel = rcp ;
		}
		public CPanel ControlPanel
		{
			get { return _controlPanel ; }
			set { _controlPanel = value ; }
		}
		public override void ApplyPredefinedObjectParameters(MonitorControl mc)
		{
			base.ApplyPredefinedObjectParameters (mc) ;
		}

		public override void ApplyPanelAndButtonObjectParameters ()
		{
			// If either of the RCP objects are not defined TRY to discover what the RCPLayouts
			// are and assign references to them in the output expression!

			DescriptiveExpression de = monitorControl.GetExpressionLevelParameters() ;
			RCPLayout rcpLayout = null ;
			RCPPanelObject rcpPanel = null ;

			if (!de.GetParameterHashTable().ContainsKey("%PN"))
			{
				// Needs _controlPanel to be set; the parameterless constructor leaves it null, so
				// ControlPanel must be assigned before this runs.
				RCPDevice dev = _controlPanel.ControlPanel ;
				// The first layout that yields a panel object for this device wins, and the loop
				// stops there.
				foreach (RCPLayout rl in Tables.RCPLayoutList)
				{
					rcpPanel = rl.GetRCPPanelObject (dev) as RCPPanelObject ;
					if (rcpPanel != null)
					{
						rcpLayout = rl ;
						break ;
					}
				}
				if (rcpLayout == null) // not found
				{
					// look for one whose name matches!
					rcpLayout = Tables.GetRCPLayout(_controlPanel.Name) ;
					if (rcpLayout == null)
					{
						// create one
						rcpLayout = new RCPLayout() ;
						rcpLayout.Name = _controlPanel.Name ;
						Tables.Add (Tables.RCPLayoutList, rcpLayout) ;
					}
					
				}
				if (rcpPanel == null)
				{
					// need to create a panel, add it to the RCPLayout object, and update tree
					CameraDelegationPanel comparablePanel = new CameraDelegationPanel(frmTallySystem.mainFormControl.rcpLayoutControl,rcpLayout, _controlPanel.ControlPanel, RCPLayout.GetLargestPanelID()+1, 3, 3) ;
					System.Drawing.Point freeSpot = rcpLayout.Layout.FindFreeVerticalSpot (comparablePanel) ;
					// FindFreeVerticalSpot returns grid cells, scaled here to pixels; a spot of
					// (2,5) gives Left = 2 × GRID_UNIT and Top = 5 × GRID_UNIT.
					comparablePanel.Left = freeSpot.X * LayoutGrid.GRID_UNIT;
					comparablePanel.Top = freeSpot.Y * LayoutGrid.GRID_UNIT;
					rcpLayout.Layout.AddLayoutObject (comparablePanel, null) ;
					rcpPanel = comparablePanel ;
					frmTallySystem.mainFormControl.UpdateTreeListRCPLayouts () ;
				}
				// Once %PN is stored, later calls take the else branch and reuse this panel
				// without searching again.
				de.ReassignParameter ("%PN",new InputParameter(rcpPanel, "RCPPanel"), true) ;
			}
			else
			{
				InputParameter ip = (InputParameter)de.GetParameterHashTable()["%PN"] ;
				rcpPanel = (RCPPanelObject)ip.objectReference ;
			}

			// A numeric Address is an index into the panel's button overlays; with 4 overlays, "2"
			// picks overlay 2, while "4" or an overlay with no button removes %BT.
			if (Utils.IsNumeric(Address))
			{
				int idx = Convert.ToInt32(Address) ;
				RCPButton rcpButton = null ;
				if (idx < rcpPanel.GetButtonOverlays().Length)
				{
					RCPButtonOverlay rbo = rcpPanel.GetButtonOverlays()[idx] ;
					if (rbo.RCPButton == null)
						rcpButton = null ;
					else
						rcpButton = rbo.RCPButton ;
				}
				if (rcpButton != null)
				{
					// The button keeps a back-reference to this output so it can find its LED
					// entry.
					rcpButton.LEDOutputEntry = this ;
					if (!de.GetParameterHashTable().ContainsKey("%BT"))
					{
						de.ReassignParameter ("%BT",new InputParameter(rcpButton, "RCPButton"), true) ;
					}
					else
					{
						// An existing %BT parameter is retargeted in place rather than replaced.
						InputParameter ip = (InputParameter)de.GetParameterHashTable()["%BT"] ;
						ip.objectReference = rcpButton ;

					}
				}
				else
				{
					de.RemoveParameter ("%BT") ;
				}
			}
			else
			{
				de.RemoveParameter ("%BT") ;
			}
		}

		public override string ControlStyleName 
		{
			get => base.ControlStyleName;
			set
			{
				base.ControlStyleName = value;
				DescriptiveExpression de = monitorControl.GetExpressionLevelParameters();
				if (de.GetParameterHashTable().ContainsKey("%BT"))
				{
					InputParameter ip = (InputParameter)de.GetParameterHashTable()["%BT"];
					RCPButton rcpButton = (RCPButton)ip.objectReference;
					if (rcpButton != null)
					{
						if (rcpButton.Group != null)
						{
							// A style equal to the group's style clears the button's own style
							// name, so the button follows its group.
							if (rcpButton.Group.StyleName == value)
								rcpButton.RCPButtonStyleName = null;
							else
								rcpButton.RCPButtonStyleName = value;
						}
						else
						{
							rcpButton.RCPButtonStyleName = value;
						}
					}
				}
			}
		}
		public override void RestoreStyleParameters()
		{
			// If the saved style name no longer matches an LED expression, the style is cleared
			// instead of restored.
			ControlExpression originalStyle = Tables.GetLEDControlExpressionFromFilteredTable(originalStyleControl.ControlStyleName);

			if (originalStyle != null)
			{
				monitorControl.AssignStyleNameAndParameters(originalStyle.Name, originalStyleControl.GetExpressionLevelParameters().GetParameterList(), originalStyleControl.GetExpressionLevelParameters().GetParameterHashTable());
			}
			else
				monitorControl.ControlStyleName = null;
			// The raw expression is rebuilt before the main form's configuration view is
			// refreshed, so the view shows the restored style.
			UpdateRawExpression();
			frmTallySystem.mainFormControl.UpdateTSIConfiguration(this);
		}
	}
}
