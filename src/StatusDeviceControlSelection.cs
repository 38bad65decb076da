/*
 * Holds a fixed anchor and edit position for a selection, where the NoSelection value means no
 * selection exists. Also defines two TopologyObject subclasses: Router passes level names through
 * to _crossPointLevels, while Switcher always reports none and clears them on any assignment.
 */
using System;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
	public class StatusDeviceControlSelection
	{
		#region Class Fields

		private int _anchor;
		private int _edit;
		
		#endregion

		#region Class Properties

		public int AnchorPosition
		{
			get { return _anchor; }
		}

		public int EditPosition
		{
			get { return _edit; }
		}

		/// <summary>
		/// Each access builds a new instance with both positions at 65535 (UInt16.MaxValue), so
		/// code should test for it by comparing positions rather than references.
		/// </summary>
		public static StatusDeviceControlSelection NoSelection => new StatusDeviceControlSelection(UInt16.MaxValue, UInt16.MaxValue);

		#endregion

		#region Constructor

		public StatusDeviceControlSelection(int anchorPosition, int editPosition)
		{
			_anchor = anchorPosition;
			_edit = editPosition;
		}

		#endregion
	}

	class Switcher : TopologyObject
	{
		public override string LevelNames
		{
			get { return ""; }
			set { _crossPointLevels.Levels = ""; }
		}
	}

	class Router : TopologyObject
	{
		public override string LevelNames
		{
			get { return _crossPointLevels.Levels; }
			set { _crossPointLevels.Levels = value; }
		}
	}

	class PortsTable
	{

	}
}
