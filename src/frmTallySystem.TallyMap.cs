using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The main form's part of the tally-map designer (tab tallyMapGridTab): opening a map in it.
    /// </summary>
    public partial class frmTallySystem
    {
        /// <summary>
        /// Opens a tally map in the designer tab: its TallyMapControl (made now for a map that has
        /// none, with the inputs down the left) replaces the one shown, and the tool bar and the
        /// profile panel are set to it.
        /// </summary>
        public void ShowTallyMapLayout(string tallyMapName)
        {
            TallyMap map = Tables.GetTallyMap(tallyMapName);
            if (map == null)
                return;

            TallyMapControl mapControl = map.GetTallyMapControl();
            if (mapControl == null)
            {
                mapControl = new TallyMapControl();
                mapControl.InitializeControl();
                map.AssociateTallyMapControl(mapControl);
                mapControl.Initialize(map, TallyMapAxisOverlay.Orientation.VERTICAL, 75, 75, tallyMapGridTab.Width, tallyMapGridTab.Height);
            }
            mapControl.AddTallyControlsToLayout();

            if (mapControl != tallyMapControl)
            {
                tallyMapGridTab.SuspendLayout();
                if (tallyMapControl != null)
                    tallyMapGridTab.Controls.Remove(tallyMapControl);
                mapControl.Dock = DockStyle.Fill;
                tallyMapGridTab.Controls.Add(mapControl);
                // First in the z-order, so it is docked last and fills what the tool bar and the
                // profile panel leave.
                mapControl.BringToFront();
                tallyMapGridTab.ResumeLayout();
                tallyMapControl = mapControl;
            }
            tallyMapLayoutEditorControlStrip.SetParentMonitorWallControl(mapControl);
            tallyMapProfileControl.SetTallyMap(map);

            currentTallyMap = map;
            currentGridView = null;
            TitleText = "Tally Map Layout: " + map.Name;
            ShowTitlePanels();
            resourceTableTab.SelectedIndex = TALLY_MAP_LAYOUT_TAB;
            SelectAreaTabPage(layoutTabPage);
            UnselectAllNodesForAllTreeViews(layoutTree);
            layoutTree.UnselectAll();
            TreeNode mapsNode = layoutTree.Nodes["tallyMapsNode"];
            _currentSelectedTreeNode = mapsNode;
            if (mapsNode != null)
            {
                foreach (TreeNode node in mapsNode.Nodes)
                {
                    if (NodeName.Read(node.Name).destNodeName == map.Name)
                    {
                        _currentSelectedTreeNode = node;
                        break;
                    }
                }
            }
            if (_currentSelectedTreeNode != null)
                layoutTree.SelectNode(_currentSelectedTreeNode);
        }

        public TallyMapLayoutEditorControlStrip GetTallyMapLayoutEditorControlStrip()
        {
            return tallyMapLayoutEditorControlStrip;
        }

        /// <summary>
        /// The visible area of the tally-map designer, in the coordinates of its canvas.
        /// </summary>
        public Rectangle GetLayoutViewRectangle()
        {
            return (tallyMapControl != null) ? tallyMapControl.ClientRectangle : tallyMapGridTab.ClientRectangle;
        }
    }
}
