using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Help: the HTML pages shipped in the Help folder beside the program, opened with the
    /// system's web browser. The table help button opens the page helpTopicItems names for the
    /// table shown, the Help menu item (F1) the index.
    /// </summary>
    public partial class frmTallySystem
    {
        private const string HELP_FOLDER = "Help";
        private const string HELP_INDEX_PAGE = "index.html";

        private void helpMenuItem_Click(object sender, EventArgs e)
        {
            OpenHelpPage(HELP_INDEX_PAGE);
        }

        /// <summary>
        /// A table with no page of its own gets the index.
        /// </summary>
        private void tableHelpButton_Click(object sender, EventArgs e)
        {
            TableType table = GetHelpTableType();
            foreach (HelpTopicItem item in helpTopicItems)
            {
                if (item._tableType == table)
                {
                    OpenHelpPage(item._helpPage);
                    return;
                }
            }
            OpenHelpPage(HELP_INDEX_PAGE);
        }

        /// <summary>
        /// The table shown: a layout designer by its tab, as it has no grid; otherwise the type of
        /// the current grid's rows.
        /// </summary>
        private TableType GetHelpTableType()
        {
            switch (resourceTableTab.SelectedIndex)
            {
                case MONITOR_WALL_LAYOUT_TAB: return TableType.MONITOR_WALL_LAYOUT;
                case RCP_LAYOUT_TAB: return TableType.RCP_PANEL_LAYOUT;
                case TALLY_MAP_LAYOUT_TAB: return TableType.TALLY_MAPS_LAYOUT;
            }
            return (currentGridView == null) ? TableType.NONE : GetCurrentTableType(currentGridView.DataSource as IList);
        }

        /// <summary>
        /// Opens a help page with the program the system opens web pages with. Mono cannot open
        /// a document by itself, so on Linux the desktop's xdg-open is asked to.
        /// </summary>
        private void OpenHelpPage(string page)
        {
            string path = Path.Combine(Application.StartupPath, HELP_FOLDER, page);
            Trace.Write("Opening help page: " + path);
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start("xdg-open", "\"" + path + "\"");
                else
                    Process.Start(path);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
                ShowMessageBox("The help page " + path + " could not be opened: " + ex.Message, "Help", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
