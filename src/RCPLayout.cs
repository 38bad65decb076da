using System.Drawing.Imaging;

namespace TallyConsoleApplication
{
	/// <summary>
	/// The LayoutTable that holds the RCP device panels.
	/// </summary>
	public class RCPLayout : LayoutTable
	{
		/// <summary>
		/// Empty constructor for generic TallySystem object initialization
		/// </summary>
		public RCPLayout()
			: base()
		{
		}

		/// <summary>
		/// Find and retrieve an RCPDevice from the layout with the matching rcpDevice source.
		/// </summary>
		/// <param name="rcpDevice">The RCPDevice to find in the Layout</param>
		/// <returns>The RCPPanelObject found in the Layout that has the matching RCPDevice as the source.</returns>
		public RCPPanelObject GetRCPPanelObject(RCPDevice rcpDevice)
		{
			if(Layout != null)
			{
				foreach(LayoutObject lo in Layout.GridObjects)
					if(lo is RCPPanelObject)
						if(((RCPPanelObject) lo).GetRCPPanel() == rcpDevice)
							return (RCPPanelObject) lo;
			}

			return null;
		}

		/// <summary>
		/// Finds and retrieves the largest PanelID from all of the RCPPanelObjects found in the Tables.RCPLayoutList.
		/// </summary>
		/// <returns>The largest PanelID.</returns>
		public static int GetLargestPanelID()
		{
			// Starting at -1 means the result stays -1 when no layout holds any panel, which sets
			// it apart from a real PanelID of 0.
			int result = -1;

			//loop each layout...ONLY GET LAYOUTS THAT HAVE RCP PANELS IN THEM (just in case we have a LayoutTable that accidentally gets stored in here, such as a monitorwall)
			foreach(RCPLayout rcp_layout in Tables.RCPLayoutList)
			{
				LayoutGrid grid = rcp_layout.Layout;

				//loop each list item in the grid to look for RCP panels...
				foreach(LayoutObject lo in grid.GridObjects)
				{
					if(lo is RCPPanelObject)
					{
						RCPPanelObject po = (RCPPanelObject) lo;

						if(po.PanelID > result)				//get the highest panelID out of all panels...
							result = po.PanelID;
					}
				}
			}

			return result;
		}
	}
}
