/*
 * Applies an INI-style custom interface file to the main console form and keeps related form state
 * in step: the session title, the recent-files list in the File menu, column editability, the raw
 * expressions pushed to TSI units, and the connection status. LoadCustomInterfaceFile reads the
 * file one line at a time. Each section header picks a grid and tree node, and the key=value lines
 * that follow hide menu items, tabs, columns or tree nodes. The showMRUItems flag it sets controls
 * whether RefreshMRUItemsInMenu adds recent files. MRUItem_Click reads the number back out of the
 * menu text that RefreshMRUItemsInMenu builds. Methods that may be called off the UI thread
 * re-post themselves to it with Invoke or BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using Newtonsoft.Json.Linq;

using System.Reflection;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// Returns false when the file is missing, when a section header other than the marker
        /// header comes first, or when a setting line comes before the marker header. Returns true
        /// once every line has been read. A section name is a header with its brackets removed.
        /// Section and key comparisons are case-sensitive, so "[menu]" matches but "[Menu]" does
        /// not. Changes to menus, tabs, columns and trees are applied as each line is read. A false
        /// return after some lines were applied does not undo them.
        /// </summary>
        private bool LoadCustomInterfaceFile(string interfaceFile)
        {
            string line;
            string section = null;
            string[] strings;
            string name;

            bool menuChangesApplied = false;
            // True once the current section has handled a hide_columns line. Later hide_columns
            // lines in the same section then add pages instead of resetting the grid.
            bool tableHideColsFirstPass = false;
            // Set by the "Tally Console Custom Interface" header and never cleared, so later
            // sections are accepted once it has been seen.
            bool blIsInterfaceConfigSection = false;
            // Grid chosen by the current section. It is recomputed for every setting line, not
            // once per header.
            DynamicTableGridView table = null;
            TreeNode treeItem = null;
            int i;

            Trace.Write("Attempting to read INI interface file: " + interfaceFile);

            // The existence check comes before StreamReader is created, so a missing file returns
            // false with a trace message instead of throwing.
            FileInfo fileInfo = new FileInfo(interfaceFile);
            if (!fileInfo.Exists)
            {
                Trace.Write("Custom interface file could not be loaded.  File does not exist.");
                return false;
            }

            using (StreamReader reader = new StreamReader(interfaceFile))
            {
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();
                    line = line.Trim();
                    // Header lines only change which section is current; they never apply a
                    // setting themselves.
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        section = line.Substring(1, line.Length - 2);
                        if (section == "Tally Console Custom Interface")
                        {
                            blIsInterfaceConfigSection = true;
                        }
                        else
                        {
                            // A header such as "[menu]" as the first header rejects the file. The
                            // same header after the marker header is accepted.
                            if (blIsInterfaceConfigSection == false)
                            {
                                return false; // This INI file is not the format we are looking for
                            }
                        }
                        // Resetting here makes the first hide_columns line of each section clear
                        // that grid's earlier hidden pages.
                        tableHideColsFirstPass = false;
                        continue;
                    }

                    if (line.Length == 0)
                        continue;                   // Ignore blank lines
                    if (line[0] == ';')
                        continue;                   // Ignore comments

                    // File was not the correct format
                    if (blIsInterfaceConfigSection == false)
                    {
                        return false;
                    }

                    // NAME=VALUE
                    strings = line.Split('=');
                    // "hide_columns=1,3" splits into two parts and is used. "a=b=c" gives three
                    // parts and a line with no '=' gives one, and both are skipped without error.
                    if (strings.Length != 2)
                        continue;

                    // Cleared for every line so that a match found for an earlier menu line cannot
                    // stop the search for this one.
                    menuChangesApplied = false;

                    // In the menu section the key is a drop-down item name and the value is true
                    // to keep the item or false to remove it.
                    if (section == "menu")
                    {
                        // This pseudo-key holds no item name. It only sets whether
                        // RefreshMRUItemsInMenu lists recent files.
                        if (strings[0] == "--MRUMenuItem--")
                        {
                            showMRUItems = Boolean.Parse(strings[1]);
                            continue;
                        }

                        // Searches only the first level of each top-level menu's drop-down, and
                        // stops at the first item whose Name matches. A value of true removes
                        // nothing but still ends the search.
                        foreach (ToolStripMenuItem menuItem in mainMenu.Items)
                        {
                            for (i = 0; i < menuItem.DropDownItems.Count; i++)
                            {
                                ToolStripItem item = menuItem.DropDownItems[i];
                                if (item.Name == strings[0])
                                {
                                    // Boolean.Parse accepts "true" or "false" in any letter case
                                    // and throws FormatException for anything else. Nothing here
                                    // catches that, so the exception leaves this method.
                                    if (!Boolean.Parse(strings[1]))
                                        menuItem.DropDownItems.RemoveAt(i);

                                    menuChangesApplied = true;
                                    break;
                                }
                            }
                            if (menuChangesApplied) break;
                        }
                        continue;
                    }

                    // Tab pages are matched by Name on areaSelectionTab. A value of false removes
                    // the page, and true leaves it alone.
                    if (section == "tabs")
                    {
                        foreach (TabPage tabPage in areaSelectionTab.TabPages)
                        {
                            if (tabPage.Name == strings[0])
                            {
                                if (!Boolean.Parse(strings[1]))
                                    areaSelectionTab.TabPages.Remove(tabPage);
                                // The loop stops at once after a removal, so the foreach does not
                                // go on over the collection it just changed.
                                break;
                            }
                        }
                        continue;
                    }

                    // treeItem is not reset here, so each section below assigns it itself.
                    table = null;
                    // Maps each lower-case section name to a grid and to the tree node that opens
                    // it. Several layout sections share monitorWallGridView, so their column
                    // settings apply to the same grid. Sections left with a null grid only honour
                    // the tree-hiding keys in the else branch below.
                    switch (section)
                    {
                        case "resource items":          table = resIOGridView;
                                                        treeItem = null;
                                                        break;
                        case "comm port setup":         table = portDeviceGridView;
                                                        treeItem = hardwareTree.Nodes["PortsNode"];
                                                        break;
                        case "tsi1000 systems":
                        case "tally system interface units":
                                                        table = TSIGridView;
                                                        treeItem = hardwareTree.Nodes["TSISystemsNode"];
                                                        break;
                        case "switcher/router devices":
                                                        treeItem = null;
                                                        break;
                        case "parallel devices":        table = ParallelDeviceGridView;
                                                        treeItem = GPIInputTree.Nodes["parallelDevices"];
                                                        break;
                        // No grid is set for this section, so only access_page=false or
                        // hide_in_tree=true have any effect, and both hide the GPI input node.
                        case "gpi/rcp inputs":          table = null;
                                                        treeItem = GPIInputTree.Nodes["GPIInNode"];
                                                        break;
                        case "gpi/rcp outputs":         table = GPIOutGridView;
                                                        treeItem = GPIInputTree.Nodes["GPIOutNode"];
                                                        break;
                        case "display devices":         table = UMDGridView;
                                                        treeItem = displaysTree.Nodes["UMDNode"];
                                                        break;
                        case "destinations":            table = destGridView;
                                                        treeItem = sourceSignalTree.Nodes["DestinationsNode"];
                                                        break;
                        case "interconnects":           table = signalGridView;
                                                        treeItem = sourceSignalTree.Nodes["SignalNode"];
                                                        break;
                        case "sources":                 table = sourceGridView;
                                                        treeItem = sourceSignalTree.Nodes["SourcesNode"];
                                                        break;
                        case "input definitions":       table = inputDefnGridView;
                                                        treeItem = sourceSignalTree.Nodes["InputDefsNode"];
                                                        break;
                        case "tally areas":             table = tallyAreasListGridView;
                                                        treeItem = layoutTree.Nodes["TallyNode"];
                                                        break;
                        case "layout information":      table = monitorWallGridView;
                                                        treeItem = null;
                                                        break;
                        case "single/multi cr tally area":
                                                        table = tallyAreaGridView;
                                                        treeItem = null;
                                                        break;
                        case "monitor walls":               table = monitorWallGridView;
                                                            treeItem = null;
                                                            break;
                        case "monitor wall layouts":        table = monitorWallGridView;
                                                            treeItem = layoutTree.Nodes["MonitorWallNode"];
                                                            break;
                        case "rcp layouts":         table = monitorWallGridView;
                                                        treeItem = layoutTree.Nodes["RCPNode"];
                                                        break;
                        case "rcp button groups":       table = RCPButtonGroupsGridView;
                                                        treeItem = layoutTree.Nodes["RCPGroupsNode"];
                                                        break;
                        case "rcp macro definitions":   table = macroEditorGridView;
                                                        treeItem = layoutTree.Nodes["RCPGroupPropNode"];
                                                        break;
                        case "tally map layouts":       table = monitorWallGridView;
                                                        treeItem = layoutTree.Nodes["tallyMapsNode"];
                                                        break;
                        case "tally map inputs":        table = tallyMapInputsGridView;
                                                        treeItem = layoutTree.Nodes["tallyMapsInputNode"];
                                                        break;
                        case "umd control expressions": table = deviceExpGridView;
                                                        treeItem = expressionTree.Nodes["umdControlNode"];
                                                        break;
                        case "gpi control expressions": table = deviceExpGridView;
                                                        treeItem = expressionTree.Nodes["gpiControlNode"];
                                                        break;
                        case "rcp control expressions": table = deviceExpGridView;
                                                        treeItem = expressionTree.Nodes["LEDControlNode"];
                                                        break;
                        case "crosspoint control expressions":  table = outCtrlGridView;
                                                                treeItem = expressionTree.Nodes["outputControlNode"];
                                                                break;
                        case "subroutines":             table = globExpGridView;
                                                        treeItem = expressionTree.Nodes["globalControlNode"];
                                                        break;
                        default:
                            // The Substring skips the prefix plus one more character. For example
                            // "resource input items - device Router1" gives "Router1 - Input
                            // Names", which is then matched against node texts.
                            if (section.StartsWith("resource input items - device"))
                            {
                                name = section.Substring("resource input items - device".Length + 1);
                                name += " - Input Names";

                                treeItem = null;
                                table = null;

                                // Input-name nodes are searched at odd offsets after
                                // DestinationsNode (+1, +3, +5 and so on). If nothing matches,
                                // treeItem stays null and the settings have no effect.
                                for (i = sourceSignalTree.Nodes["DestinationsNode"].Index + 1; i < sourceSignalTree.Nodes.Count; i += 2)
                                {
                                    if (sourceSignalTree.Nodes[i].Text == name)
                                    {
                                        treeItem = sourceSignalTree.Nodes[i];
                                        break;
                                    }
                                }
                            }
                            else if (section.StartsWith("resource output items - device"))
                            {
                                name = section.Substring("resource output items - device".Length + 1);
                                name += " - Output Names";

                                treeItem = null;
                                table = null;

                                // Output-name nodes are searched at even offsets after
                                // DestinationsNode (+2, +4 and so on), the positions between the
                                // input-name nodes.
                                for (i = sourceSignalTree.Nodes["DestinationsNode"].Index + 2; i < sourceSignalTree.Nodes.Count; i +=2)
                                {
                                    if (sourceSignalTree.Nodes[i].Text == name)
                                    {
                                        treeItem = sourceSignalTree.Nodes[i];
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Unknown sections clear both targets, so their lines are read and
                                // ignored.
                                table = null;
                                treeItem = null;
                            }
                            break;
                    }

                    // Keys other than the ones checked below are silently ignored for sections
                    // that have a grid.
                    if (table != null)
                    {
                        if (strings[0] == "hide_columns")
                        {
                            if (!String.IsNullOrEmpty(strings[1]))  // not empty
                            {
                                line = strings[1];

                                // split string based on commas
                                string[] lineContents = line.Split(',');
                                // Each comma-separated entry must parse as an integer. For example
                                // "2, 5,7" gives {2, 5, 7}. An empty entry such as the one in
                                // "2,,5" makes Convert.ToInt32 throw.
                                if (lineContents.Length > 0)
                                {
                                    // convert to int32
                                    int[] hiddenColumns = new int[lineContents.Length];
                                    for (int p = 0; p < lineContents.Length; p++)
                                    {
                                        hiddenColumns[p] = Convert.ToInt32(lineContents[p].Trim());
                                    }

                                    // The first hide_columns line of a section resets the grid's
                                    // hidden pages and shows its non-dynamic columns again. Each
                                    // hide_columns line then adds one page.
                                    if (!tableHideColsFirstPass)
                                    {
                                        table.ClearHiddenPages();
                                        table.UnhideNonDynamicColumns();
                                    }

                                    table.AddHiddenColumnPage(hiddenColumns);
                                    table.ColumnVisibilityOverride = true;

                                    // Page 0 is selected only on the first line, so later lines
                                    // add pages without changing which page is shown.
                                    if (!tableHideColsFirstPass)
                                        table.SelectPage(0);

                                    tableHideColsFirstPass = true;                                    
                                }
                            }
                        }
                        else if (strings[0] == "hide_dynamic_columns")
                        {
                            if(!String.IsNullOrEmpty(strings[1]))  // not empty
                                table.AllDynamicColumnsVisible = !Boolean.Parse(strings[1]);
                        }
                        else if (strings[0] == "hide_port_config_panel")
                        {
                            // This key only affects the comm port setup section. The override flag
                            // records the file's choice next to the panel's visibility.
                            if (table == portDeviceGridView)
                            {
                                if (!String.IsNullOrEmpty(strings[1]))  // not empty
                                {
                                    if (Boolean.Parse(strings[1]))
                                    {
                                        overrideShowPortConfigurationPanel = true;
                                        portConfigurationPanel.Visible = false;
                                    }
                                    else
                                    {
                                        overrideShowPortConfigurationPanel = false;
                                        portConfigurationPanel.Visible = true;
                                    }
                                }
                            }
                        }
                        else if(strings[0] == "access_page")
                        {
                            // access_page sets table access and, when false, also hides the
                            // section's tree node. access_table, below, changes only the grid.
                            if (!String.IsNullOrEmpty(strings[1]))  // not empty
                            {
                                var accessToPage = Boolean.Parse(strings[1]);
                                if (table != null)
                                {
                                    table.AccessToTable = accessToPage;
                                }

                                // A value of true never un-hides a node; only false hides one.
                                if(treeItem != null && !accessToPage)
                                {
                                    MultiselectTreeView tree = (MultiselectTreeView)treeItem.TreeView;
                                    tree.HideNode(treeItem);
                                    tree.Invalidate();
                                }
                            }                           
                        }
                        else if(strings[0] == "access_table")
                        {
                            if (!String.IsNullOrEmpty(strings[1]))  // not empty
                            {
                                var accessToTable = Boolean.Parse(strings[1]);
                                if (table != null)
                                {
                                    table.AccessToTable = accessToTable;
                                }
                            }
                        }
                        else if (strings[0] == "hide_in_tree")
                        {
                            // Only true hides the node. False leaves the tree as it is.
                            if (!String.IsNullOrEmpty(strings[1]))  // not empty
                            {
                                var hideInTree = Boolean.Parse(strings[1]);
                                if (treeItem != null && hideInTree)
                                {
                                    MultiselectTreeView tree = (MultiselectTreeView)treeItem.TreeView;
                                    tree.HideNode(treeItem);
                                    tree.Invalidate();
                                }
                            }
                        }

                    }
                    else
                    {
                        // Evaluation short-circuits, so Boolean.Parse runs only when the key
                        // matches. A matching key with a value that is not a boolean still throws.
                        if ((strings[0] == "access_page" && Boolean.Parse(strings[1]) == false) ||
                            (strings[0] == "hide_in_tree" && Boolean.Parse(strings[1]) == true))
                        {
                            if (treeItem != null)
                            {
                                MultiselectTreeView tree = (MultiselectTreeView)treeItem.TreeView;
                                tree.HideNode(treeItem);
                                tree.Invalidate();
                            }
                        }
                    }                   
                }

                // This trace is written only after every line has been read without an early
                // return.
                Trace.Write("Using INI interface file: " + interfaceFile);
            }

            return true;
        }

        /// <summary>
        /// Reloads both registry groups, then pushes the DA-device filter flag into each filterable
        /// list before grids are refreshed and tree names rebuilt from those lists. After that it
        /// re-evaluates dynamic columns, runs passive validation on every source, interconnect and
        /// destination row, and rebuilds the title. The name-column mode is set last, after the
        /// cursor is restored.
        /// </summary>
        private void LoadRegistrySettings()
        {
            Cursor.Current = Cursors.WaitCursor;

            Config.LoadConfigRegistrySettings();
            Config.LoadAppRegistrySettings();

            UpdateTreeListGPIInputUnits();

            // The same Config.FilterDADevice value is applied to every list here, so they all
            // filter alike.
            Tables.switcherRouterDeviceList.SetFilterEnable(Config.FilterDADevice);
            UpdateAvailabilityResourceDeviceList();
            Tables.destList.SetFilterEnable(Config.FilterDADevice);
            Tables.interconnectList.SetFilterEnable(Config.FilterDADevice);
            PortDeviceList.allPortDeviceList.SetFilterEnable(Config.FilterDADevice);
            PortDeviceList.rtrPortDeviceList.SetFilterEnable(Config.FilterDADevice);
            PortDeviceList.swrPortDeviceList.SetFilterEnable(Config.FilterDADevice);
            PortDeviceList.umdPortDeviceList.SetFilterEnable(Config.FilterDADevice);
            PortDeviceList.gpiPortDeviceList.SetFilterEnable(Config.FilterDADevice);

            // The grid refreshes and the tree updates that follow read the lists that were just
            // filtered.
            destGridView.Refresh();
            signalGridView.Refresh();
            portDeviceGridView.Refresh();

            UpdateTreeListPortNames(PortDeviceList.allPortDeviceList);
            UpdateTreeListPortNames(PortDeviceList.rtrPortDeviceList);
            UpdateTreeListPortNames(PortDeviceList.swrPortDeviceList);
            UpdateTreeListPortNames(PortDeviceList.gpiPortDeviceList);
            UpdateTreeListPortNames(PortDeviceList.umdPortDeviceList);

            UpdateSwitcherRouterDynamicColumns(GridType.SIGNALS);
            UpdateSwitcherRouterDynamicColumns(GridType.SOURCE);
            UpdateResourceInOutTree();
            UpdateAllResourceItemNames();

            UpdateTreeListSourceNames();
            UpdateTreeListSignalNames();
            UpdateTreeListDestinationNames();


            // force re-evaluate of dynamic column values
            signalGridView.SetPendingDynamicColumnValueUpdate(true);
            signalGridView.UpdateCellValuesForDynamicColumns();

            // Passive validation runs row by row over the whole of each list. Each row is
            // revalidated against the reloaded settings, whether or not it changed.
            for (var i = 0; i < Tables.sourceList.Count; i++)
                sourceGridView_PassiveValidation(sourceGridView, i);

            for (var i = 0; i < Tables.interconnectList.Count; i++)
                signalGridView_PassiveValidation(signalGridView, i);

            for (var i = 0; i < Tables.destList.Count; i++)
                destGridView_PassiveValidation(destGridView, i);

            // Passes in the current flag unchanged, only to rebuild the title, which depends on
            // Config.ShowFullSessionPath.
            SetModifiedSession(Session.Modified);

            Cursor.Current = Cursors.Default;

            // MakeNameColumnsReadOnly and MakeNameColumnsNormal switch the primary column of every
            // grid in gridViewList, plus the UMD device-name column.
            if (Config.NameColumnReadOnly)
                MakeNameColumnsReadOnly();
            else
                MakeNameColumnsNormal();
        }

        /// <summary>
        /// Does nothing when showMRUItems is false or the list is empty, and in that case any
        /// entries inserted earlier stay in the menu. Otherwise it rebuilds a separator followed by
        /// one numbered entry per file, placed just before the last two items of the File menu.
        /// </summary>
        public void RefreshMRUItemsInMenu()
        {
            if(showMRUItems && Config.MRUList.Count > 0)
            {
                string fileDisplay;
                string shortenDisplay;
                int indexPartOfPath;
                int lastBackSlash;

                ToolStripMenuItem menuFile = fileToolStripMenuItem;
                ToolStripItemCollection menuFileItems = menuFile.DropDownItems;

                // On the first call the insert point is fixed two items from the end of the File
                // menu. Later calls reuse it.
                if (MRUMenuIndex < 0)
                    MRUMenuIndex = menuFileItems.Count - 2;
                else
                {
                    // Deletes everything from the insert point down to the final two items, which
                    // is the previous separator and file entries. For example, with 3 old entries
                    // and 2 trailing items, 4 items are removed.
                    while (menuFileItems.Count - MRUMenuIndex > 2)
                        menuFileItems.RemoveAt(MRUMenuIndex);
                }
                    
                menuFileItems.Insert(MRUMenuIndex, new ToolStripSeparator());

                for(int i = 0; i < Config.MRUList.Count; i++)
                {
                    fileDisplay = Config.MRUList[i];

                    // A name that is a valid remote name but not a valid local one gets 0 for both
                    // indexes. That sends it to the branch that shows the full text.
                    if(!PhysicalSessionFile.ValidLocalFileName(fileDisplay) && PhysicalSessionFile.ValidRemoteFileName(fileDisplay))
                    {
                        indexPartOfPath = lastBackSlash = 0;
                    }
                    else if(fileDisplay.StartsWith(@"\\"))
                    {
                        // For a UNC path the search starts at index 2, so the path prefix ends at
                        // the backslash after the server name. For example, in "\\srv\share\a.tsc"
                        // the prefix is "\\srv\".
                        indexPartOfPath = fileDisplay.IndexOf('\\', 2);
                        lastBackSlash = fileDisplay.LastIndexOf('\\');
                    }
                    else
                    {
                        // For a local path such as "C:\Shows\a.tsc" the prefix ends at the first
                        // backslash, index 2, giving "C:\".
                        indexPartOfPath = fileDisplay.IndexOf('\\');   // gets the first instance of "\\"
                        lastBackSlash = fileDisplay.LastIndexOf('\\');
                    }

                    if(lastBackSlash > 0)
                    {
                        // When the first and last separators are the same backslash, as in
                        // "C:\a.tsc", there is nothing to shorten.
                        if(indexPartOfPath == lastBackSlash)    // ust a filename with the path
                        {
                            shortenDisplay = String.Format("&{0} {1}", i + 1, fileDisplay);
                        }
                        else    // filenname with a path
                        {
                            // filePath keeps the root including its backslash, and filename is the
                            // text after the last backslash.
                            string filePath = fileDisplay.Substring(0, indexPartOfPath + 1);
                            string filename = fileDisplay.Substring(lastBackSlash + 1);
                            
                            // A long file name is shown as root, "...", and the file name, with no
                            // folders between them.
                            if(filename.Length > Constants.MRU_DISPLAY_LENGTH)    // if filename has more than 40 chars, just display it with the path at the front
                            {
                                shortenDisplay = String.Format("&{0} {1}...\\{2}", i + 1, filePath, filename);
                            }
                            else if(fileDisplay.Length > Constants.MRU_DISPLAY_LENGTH)        // if file name has less than 40 chars, but the total with path has more than 40 chars
                            {

                                // This scan looks for the first backslash after the root whose
                                // remaining tail is shorter than Constants.MRU_DISPLAY_LENGTH. The
                                // last backslash is excluded from the scan.
                                int indexBackslash = indexPartOfPath + 1;
                                int indexBackSlashOld = indexPartOfPath;

                                while(indexBackslash < fileDisplay.Length)
                                {
                                    // Reaching the last backslash, or finding none, ends the scan.
                                    // Either way, the code after the loop falls back to root,
                                    // "...", and the file name.
                                    if((indexBackslash = fileDisplay.IndexOf('\\', indexBackslash)) != -1 && indexBackslash != lastBackSlash)
                                    {
                                        if(fileDisplay.Substring(indexBackslash).Length < Constants.MRU_DISPLAY_LENGTH)
                                        {
                                            indexBackSlashOld = indexBackslash;
                                            break;
                                        }
                                    }
                                    else
                                        break;

                                    indexBackslash += 1;
                                }

                                // For example, "C:\Projects\Show\Sessions\a.tsc" can become
                                // "C:\...\Sessions\a.tsc" when "\Sessions\a.tsc" is the first tail
                                // short enough.
                                if(indexBackslash != -1 && indexBackslash != lastBackSlash)
                                    shortenDisplay = String.Format("&{0} {1}...{2}", i + 1, filePath, fileDisplay.Substring(indexBackslash));
                                else
                                    shortenDisplay = String.Format("&{0} {1}...\\{2}", i + 1, filePath, filename);
                            }
                            else
                            {
                                shortenDisplay = String.Format("&{0} {1}", i + 1, fileDisplay);
                            }
                        }
                    }
                    else
                    {
                        // Names with no backslash after index 0, including remote names, are shown
                        // in full after the number.
                        shortenDisplay = String.Format("&{0} {1}", i + 1, fileDisplay);
                        // Added to confirm logic that workes for remote and local files.
                        if(fileDisplay.Length == 0)
                        {
                            MessageBox.Show("zero-length filename assigned to MRU list", "", 
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }

                    Utils.WriteDebugOutput02(string.Format("MRU refresh {0} {1} {2} ", 
                            shortenDisplay, Utils.__FUNCTION__("RefreshMRUItemsInMenu"), Utils.__LINE__()));

                    // Entries go right after the separator at MRUMenuIndex, in list order. The "&n
                    // " prefix sets the access key, and MRUItem_Click parses that number back out
                    // of the text.
                    menuFileItems.Insert(
                        MRUMenuIndex + i + 1, 
                        new ToolStripMenuItem(
                            shortenDisplay,
                            null,
                            new EventHandler(MRUItem_Click),
                            Keys.None)
                    );
                }
            }
        }

        /// <summary>
        /// Opens the recent file picked from the menu. It asks whether to save the current session,
        /// disconnects and clears it, moves the file to the top of the list, and loads the file on
        /// a thread-pool thread while a modal progress form is shown.
        /// </summary>
        private void MRUItem_Click(object sender, EventArgs e)
        {
            ToolStripDropDownItem menuItem = (ToolStripDropDownItem)sender;
            int index = menuItem.Text.IndexOf(' ');
            // The number sits between the leading '&' and the first space. For "&3 C:\...\a.tsc"
            // it is 3, which selects Config.MRUList[2].
            int itemIndex = Convert.ToInt32(menuItem.Text.Substring(1, index - 1));
            string fileDisplay = Config.MRUList[itemIndex - 1];
            
            // For a remote entry whose menu text contains ':', the TSI name and file are split out
            // into Session.RemoteSessionTSIName and fileDisplay. fileDisplay is then prefixed with
            // the path found by LoadRemoteSessionPath. All other entries clear the remote session.
            if(!PhysicalSessionFile.ValidLocalFile(fileDisplay) && PhysicalSessionFile.ValidRemoteFileName(fileDisplay))
            {
                int indexPartOfPath;
                if((indexPartOfPath = menuItem.Text.IndexOf(':')) >= 0)
                {
                    string path = "";

                    PhysicalSessionFile.GetRemoteFileInfo(fileDisplay, ref Session.RemoteSessionTSIName, ref fileDisplay);

                    Session copySession = new Session(mainFormControl);
                    TSIRemoteSession.LoadRemoteSessionPath(Session.RemoteSessionTSIName, fileDisplay, ref copySession, ref path, null);
                    fileDisplay = path + fileDisplay;
                }
                else
                    TSIRemoteSession.ClearRemoteSession();
            }
            else
                TSIRemoteSession.ClearRemoteSession();

            // Cancel abandons the open and leaves the current session untouched. Yes saves through
            // Save As when the Save item is disabled by config. No opens the file without saving.
            if (Session.Modified)
            {
                DialogResult result = MessageBox.Show("Save changes to current session before opening configuration file?", 
                    "Save Session (" + Utils.GetFileName(Session.Filename) + ")",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                if (result == DialogResult.Cancel)
                    return;

                if(result == DialogResult.Yes)
                {
                     if (Config.DisableSaveInMenu)
                         saveAsToolStripMenuItem_Click(sender, e);
                    else
                        saveToolStripMenuItem_Click(sender, e);
                }
            }

            // The current session is disconnected and cleared before anything else changes, and
            // the title is set to the unsaved placeholder until the load finishes.
            DisconnectSession();
            ClearSessionData();

            SetActiveSession("<New Unsaved Session>");
            SetCellContentValidation(false);

            // The path passed here is fileDisplay as it now stands, which for a remote entry
            // includes the prefixed path.
            Config.MoveMRUItemToTop(fileDisplay);
            RefreshMRUItemsInMenu();

            RemoveDataSources();
            NavigateToTable(TableType.NONE, null, false);

            // sessionLoadForm is assigned before the work item is queued, so it is already set
            // when LoadSession starts. It is centred using only the main form's size.
            sessionLoadForm = new frmSessionLoadProgress();
            sessionLoadForm.Top = (mainFormControl.Height - sessionLoadForm.Height) / 2;
            sessionLoadForm.Left = (mainFormControl.Width - sessionLoadForm.Width) / 2;

            // ShowDialog blocks this handler until the progress form closes, and then the field is
            // cleared.
            ThreadPool.QueueUserWorkItem(new WaitCallback(LoadSession), fileDisplay);
            DialogResult dialogResult = sessionLoadForm.ShowDialog();
            sessionLoadForm = null;
        }

        private void MakeNameColumnsReadOnly()
        {
            foreach (var t in gridViewList)
                t.MakeColumnReadOnly(t.PrimaryColumnIndex);

            UMDGridView.MakeColumnReadOnly(UMDDeviceNameColumn.Index);
        }

        /// <summary>
        /// UMDGridView is skipped in the loop and only its device-name column is made normal, which
        /// mirrors the read-only call above.
        /// </summary>
        private void MakeNameColumnsNormal()
        {
            foreach (var t in gridViewList)
                if (t != UMDGridView)
                    t.MakeColumnNormal(t.PrimaryColumnIndex);

            UMDGridView.MakeColumnNormal(UMDDeviceNameColumn.Index);
        }

        /// <summary>
        /// Called from any thread. Off the UI thread it queues itself with BeginInvoke and returns
        /// without waiting for the repaint.
        /// </summary>
        public void MonitorWallLayoutGridInvalidate()
        {
            if (!InvokeRequired)
                monitorWallControl.Invalidate();
            else
                BeginInvoke(new MethodInvoker(MonitorWallLayoutGridInvalidate));
        }

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread unless its
        /// SynchronizingObject is set, and this handler calls the menu updates directly.
        /// </summary>
        private void tmr_CheckMenuColumns_Elapsed(object sender, ElapsedEventArgs e)
        {
            UpdateEditMenu();
            UpdateViewMenu();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmAbout aboutForm = new frmAbout();
            aboutForm.ShowDialog();
        }

        /// <summary>
        /// Settings are reloaded from the registry before the dialog opens. Only an OK result
        /// reapplies them to the form, and Cancel leaves the form as it was.
        /// </summary>
        private void configurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Config.LoadConfigRegistrySettings();
            newConfigForm = new frmConfiguration();
            DialogResult result = newConfigForm.ShowDialog();
            if (result == DialogResult.OK)
            {
                LoadRegistrySettings();
            }
        }

        // This method and then the two below could be combined into one but each
        // table is passed to a validation function that is specific to that type
        public void UpdateTallyMapInputRawExpressions()
        {
            // Off the UI thread this uses Invoke, so the caller waits until every tally-map input
            // has rebuilt its raw expression. No validation or TSI update follows.
            if (!InvokeRequired)
            {
                foreach (var map in Tables.tallyMapList)
                    foreach (var input in map.GetTallyMapInputs())
                        input.UpdateRawExpression();
            }
            else
                Invoke(new MethodInvoker(UpdateTallyMapInputRawExpressions));
        }

        /// <summary>
        /// Only rows whose raw expression text changed are validated again. A changed row is sent
        /// to its TSI unit only when passive validation reports it valid, so unchanged rows and
        /// invalid rows are never sent.
        /// </summary>
        public void UpdateUMDGridViewRawExpressions()
        {
            if (!InvokeRequired)
            {
                string oldRaw;

                for (var i = 0; i < Tables.umdDeviceList.Count; i++)
                {
                    var device = Tables.umdDeviceList[i];

                    oldRaw = device.RawExpression;
                    device.UpdateRawExpression();

                    if (oldRaw != device.RawExpression)
                    {
                        ValidationResult hasErrors = UMDGridView_PassiveValidation(UMDGridView, i);
                        if (hasErrors.IsValid == true)
                        {
                            UpdateTSIConfiguration(device);
                        }
                    }
                }
            }
            else
                Invoke(new MethodInvoker(UpdateUMDGridViewRawExpressions));
        }

        /// <summary>
        /// Same steps as the UMD version but over destList, using the destination grid's own
        /// validator.
        /// </summary>
        public void UpdateDestinationGridViewRawExpressions()
        {
            if (!InvokeRequired)
            {
                string oldRaw;

                for (var i = 0; i < Tables.destList.Count; i++)
                {
                    var device = Tables.destList[i];

                    oldRaw = device.RawExpression;
                    device.UpdateRawExpression();

                    if (oldRaw != device.RawExpression) // there was a change
                    {
                        ValidationResult hasErrors = destGridView_PassiveValidation(destGridView, i);
                        if (hasErrors.IsValid == true)  // valid to write expession to tsi
                        {
                            UpdateTSIConfiguration(device);
                        }
                    }
                }
            }
            else
                Invoke(new MethodInvoker(UpdateDestinationGridViewRawExpressions));
        }

        /// <summary>
        /// One wrapper is reused for every output. Its device and statusOutput fields are
        /// overwritten before each UpdateTSIConfiguration call, and changed outputs are sent
        /// without any validation.
        /// </summary>
        public void UpdateGPIOutputGridViewRawExpressions()
        {
            if (!InvokeRequired)
            {
                string oldRaw;

                // watch out for a cast
                UpdateStatusOutputControlWrapper updateControl = new UpdateStatusOutputControlWrapper();

                foreach (var device in Tables.gpiOutList)
                {
                    // Each output under a device shares that device's interface unit in the
                    // wrapper.
                    updateControl.device = device.InterfaceUnit;

                    foreach (var output in device.GPIOutput)
                    {
                        oldRaw = output.RawExpression;
                        updateControl.statusOutput = output;
                        output.UpdateRawExpression();
                        if (oldRaw != output.RawExpression)
                        {
                            UpdateTSIConfiguration(updateControl);
                        }
                    }

                }
            }
            else
                Invoke(new MethodInvoker(UpdateGPIOutputGridViewRawExpressions));
        }

        /// <summary>
        /// The same pattern as the GPI outputs, using each control panel and its LEDs. Only changed
        /// LEDs are sent.
        /// </summary>
        public void UpdateLEDOutputGridViewRawExpressions()
        {
            if (!InvokeRequired)
            {
                string oldRaw;

                // watch out for a cast
                UpdateStatusOutputControlWrapper updateControl = new UpdateStatusOutputControlWrapper();

                foreach (var device in Tables.controlPanelList)
                {
                    updateControl.device = device.ControlPanel;

                    foreach (var output in device.PanelLEDs)
                    {
                        oldRaw = output.RawExpression;
                        updateControl.statusOutput = output;
                        output.UpdateRawExpression();
                        if (oldRaw != output.RawExpression)
                        {
                            UpdateTSIConfiguration(updateControl);
                        }
                    }

                }
            }
            else
                Invoke(new MethodInvoker(UpdateLEDOutputGridViewRawExpressions));
        }

        /// <summary>
        /// Runs the five updates in a fixed order. On the UI thread each runs directly, because
        /// their own InvokeRequired checks are then false.
        /// </summary>
        public void UpdateAllGridViewRawExpressions()
        {
            if (!InvokeRequired)
            {
                UpdateTallyMapInputRawExpressions();
                UpdateUMDGridViewRawExpressions();
                UpdateDestinationGridViewRawExpressions();
                UpdateGPIOutputGridViewRawExpressions();
                UpdateLEDOutputGridViewRawExpressions();
            }
            else
                Invoke(new MethodInvoker(UpdateAllGridViewRawExpressions));
        }

        /// <summary>
        /// Sets the file name, clears the modified flag and rebuilds the title, then updates the
        /// save menu items on the main form.
        /// </summary>
        public static void SetActiveSession(string file)
        {
            Session.Filename = file;
            SetModifiedSession(false);
            mainFormControl.UpdateFileSaveMenu();
        }

        /// <summary>
        /// Static, so it works through mainFormControl. When that is null nothing happens, and not
        /// even Session.Modified is stored. Off the UI thread it uses Invoke and waits.
        /// </summary>
        public static void SetModifiedSession(bool modifiedState)
        {        
            if (mainFormControl != null)
            {
                if (!mainFormControl.InvokeRequired)
                {
                    Session.Modified = modifiedState;

                    string title = "Tally System Console 2 - ";

                    if (Session.Modified)
                    {
                        title += "*";
                    }

                    int lastSlash;
                    // An empty file name is replaced with the placeholder in Session.Filename
                    // itself, not just in the title.
                    if (String.IsNullOrEmpty(Session.Filename))
                    {
                        Session.Filename = "<New Unsaved Session>";
                        title += Session.Filename;
                    }
                    else
                    {
                        bool fileAppended = false;
                        // Remote sessions are prefixed with the TSI name. For example "Tally
                        // System Console 2 - *TSI1: a.tsc" when modified and remote.
                        if (Session.RemoteSessionTSIName != null && Session.RemoteSessionTSIName.Length > 0)
                        {
                            title += Session.RemoteSessionTSIName;
                            title += ": ";
                        }

                        // The full-path form uses Session.RemoteSessionFile for remote sessions
                        // and Session.Filename otherwise. The short form always trims
                        // Session.Filename.
                        if (Config.ShowFullSessionPath)
                        {
                            if (Session.RemoteSessionTSIName != null && Session.RemoteSessionTSIName.Length > 0)
                                title += Session.RemoteSessionFile;
                            else
                                title += Session.Filename;
                        }
                        else
                        {
                            // Either slash counts as a separator. For example "C:\Shows\a.tsc"
                            // becomes "a.tsc", and a name with no slash is kept whole.
                            lastSlash = Session.Filename.LastIndexOfAny(new char[] { '\\', '/' });
                            title += (lastSlash < 0) ? Session.Filename : Session.Filename.Substring(lastSlash + 1);
                        }
                    }

                    // When a custom interface file is in use, its bare file name is appended in
                    // brackets. For example "...a.tsc     [custom.ini]".
                    if(!String.IsNullOrEmpty(mainFormControl.customInterfaceFile))
                    {
                        lastSlash = mainFormControl.customInterfaceFile.LastIndexOfAny(new char[] { '\\', '/' });
                        string customInterfaceFilename = (lastSlash < 0) ? mainFormControl.customInterfaceFile : mainFormControl.customInterfaceFile.Substring(lastSlash + 1);
                        title += "     [" + customInterfaceFilename + "]";
                    }

                    mainFormControl.Text = title;
                }
                else
                    mainFormControl.Invoke(new SetModifiedSessionDelegate(SetModifiedSession), modifiedState);
            }
        }

        /// <summary>
        /// Derives the connection menu and status label from all current TSI systems. Systems with
        /// a null socket are skipped. A system counts as connected only when both of its sockets
        /// are connected.
        /// </summary>
        public void UpdateConnectionMenu()
        {
            bool bConnecting = false, bConnected = false;
            int iTSICount = 0;

            if (!InvokeRequired)
            {
                List<TSISystem> list;
                list = currentTSIConnections.GetCurrentConnections();
                foreach (TSISystem system in list)
                {
                    if (system.TSISocket != null && system.TSCSocket != null)
                    {
                        // A system whose sockets are connecting is not counted, even if one of
                        // them is already connected.
                        if (system.TSISocket.IsConnecting() || system.TSCSocket.IsConnecting())
                            bConnecting = true;
                        else
                        if (system.TSISocket.IsConnected() && system.TSCSocket.IsConnected())
                        {
                            bConnected = true;
                            iTSICount++;
                        }
                    }
                }

                // Connected takes precedence over connecting. For example, with three systems
                // where two are connected and one is connecting, the label reads "Connection
                // established to 2 TSI System(s)".
                if (bConnected)
                {
                    connectTSIMenuItem.Enabled = true;
                    sendTSIMenuItem.Enabled = true;
                    connectTSIMenuItem.Text = "&Disconnect from TSI System(s)";
                    connectTSIMenuItem.ShortcutKeys = Keys.Control | Keys.D;
                    statusLabel.Image = TallyConsoleApplication.Properties.Resources.symbol_check_48x48_rgba;
                    statusLabel.Text = "Connection established to " + iTSICount.ToString() + " TSI System(s)";
                    DataComsStatusVisible(true);
                }
                else
                if (bConnecting)
                {
                    // While connecting, both menu items are disabled, so connect and send cannot
                    // be chosen until the state changes.
                    connectTSIMenuItem.Enabled = false;
                    sendTSIMenuItem.Enabled = false;
                    statusLabel.Image = null;
                    statusLabel.Text = "Connecting to TSI System(s)...";
                    DataComsStatusVisible(true);
                }
                else
                {
                    connectTSIMenuItem.Enabled = true;
                    sendTSIMenuItem.Enabled = true;
                    connectTSIMenuItem.Text = "&Connect to TSI System(s)";
                    connectTSIMenuItem.ShortcutKeys = Keys.Control | Keys.K;
                    statusLabel.ImageIndex = -1;
                    statusLabel.Text = "No connection to TSI System(s)";
                    DataComsStatusVisible(false);
                }
            }
            else
                BeginInvoke(new MethodInvoker(UpdateConnectionMenu));
        }
    }
}
