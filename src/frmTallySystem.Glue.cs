using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Timers;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Small helpers of the main window: title and table panels, area tabs, messages from other
    /// threads, the status strip, function keys, the clipboard and the wizard pane.
    /// </summary>
    public partial class frmTallySystem : Form
    {
        #region Grids, title and panels

        /// <summary>
        /// The grid of a grid type; the types are declared in the order of gridViewList.
        /// </summary>
        public static DynamicTableGridView GetGridView(GridType g)
        {
            return gridViewList[(int)g];
        }

        /// <summary>
        /// The title of the table shown, above the grid.
        /// </summary>
        public string TitleText
        {
            get { return _titleText; }
            set
            {
                _titleText = value;
                label10.Text = value;
            }
        }

        private void ShowTitlePanels()
        {
            titlePanel.Visible = true;
            tableControlPanel.Visible = true;
        }

        private void HideTitlePanels()
        {
            titlePanel.Visible = false;
            tableControlPanel.Visible = false;
        }

        /// <summary>
        /// Shows an area tab, if the custom interface has not removed it.
        /// </summary>
        private void SelectAreaTabPage(TabPage page)
        {
            if (areaSelectionTab.TabPages.Contains(page))
                areaSelectionTab.SelectedTab = page;
        }

        /// <summary>
        /// "Page x of y" on the more-columns button, which cycles the column pages when there is
        /// more than one.
        /// </summary>
        private void ShowGridViewPageStatus(int page, int pageCount, bool enable)
        {
            moreColumnsButton.Text = "Page " + page + " of " + pageCount;
            moreColumnsButton.Enabled = enable && pageCount > 1;
        }

        /// <summary>
        /// Adds a choice to a combo box column unless it is empty or already there.
        /// </summary>
        private void SafeGridComboBoxAdd(ref DataGridViewComboBoxColumn column, string item)
        {
            if (!string.IsNullOrEmpty(item) && !column.Items.Contains(item))
                column.Items.Add(item);
        }

        /// <summary>
        /// The table type whose rows a list holds (a grid's data source, or the table of a
        /// validation error); UNKNOWN for any other list. The per-item tables (tally area entries,
        /// GPI outputs, LEDs, named GPI inputs, resource I/O names, macros, tally map inputs,
        /// subroutines) are told by their owner or item type.
        /// </summary>
        private TableType GetCurrentTableType(IList dataSource)
        {
            if (dataSource == null) return TableType.UNKNOWN;
            if (dataSource == TSISystemList.tsiSystemList) return TableType.TSI_SYSTEMS;
            if (dataSource == PortDeviceList.allPortDeviceList) return TableType.ALL_PORTS;
            if (dataSource == PortDeviceList.swrPortDeviceList) return TableType.SWR_PORTS;
            if (dataSource == PortDeviceList.rtrPortDeviceList) return TableType.RTR_PORTS;
            if (dataSource == PortDeviceList.umdPortDeviceList) return TableType.UMD_PORTS;
            if (dataSource == PortDeviceList.gpiPortDeviceList) return TableType.PARALLEL_INTERFACE_PORTS;
            if (dataSource == Tables.interfaceDevice4211List) return TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES;
            if (dataSource == Tables.interfaceDevice4212List) return TableType.TXI_PARALLEL_INTERFACE_DEVICES;
            if (dataSource == Tables.interfaceDeviceRCPList) return TableType.RCP_DEVICES;
            if (dataSource == Tables.interfaceDeviceVGPIList) return TableType.VIRTUAL_GPI_RECEIVERS;
            if (dataSource == Tables.umdDeviceList) return TableType.DISPLAYS;
            if (dataSource == Tables.interconnectList || dataSource == Tables.interconnectList.GetUnfilteredList()) return TableType.SIGNALS;
            if (dataSource == Tables.sourceList) return TableType.SOURCES;
            if (dataSource == Tables.destList || dataSource == Tables.destList.GetUnfilteredList()) return TableType.DESTINATIONS;
            if (dataSource == Tables.inputDefinitionList) return TableType.INPUT_DEFINITIONS;
            if (dataSource == Tables.legacyTallyAreaList) return TableType.LEGACY_TALLY_AREAS;
            if (dataSource == Tables.multiCRTallyAreaList) return TableType.MULTI_TALLY_AREAS;
            if (dataSource == Tables.monitorWallList) return TableType.MONITOR_WALLS;
            if (dataSource == Tables.RCPLayoutList) return TableType.RCP_LAYOUTS;
            if (dataSource == Tables.tallyMapList) return TableType.TALLY_MAPS;
            if (dataSource == Tables.RCPButtonGroupList) return TableType.RCP_BUTTON_GROUPS;
            if (dataSource == Tables.umdControlExpList || dataSource == Tables.umdControlExpList.GetUnfilteredList()) return TableType.UMD_EXPRESSIONS;
            if (dataSource == Tables.gpiControlExpList || dataSource == Tables.gpiControlExpList.GetUnfilteredList()) return TableType.GPI_EXPRESSIONS;
            if (dataSource == Tables.LEDControlExpList || dataSource == Tables.LEDControlExpList.GetUnfilteredList()) return TableType.LED_EXPRESSIONS;
            if (dataSource == Tables.outputControlExpList || dataSource == Tables.outputControlExpList.GetUnfilteredList()) return TableType.CROSSPOINT_EXPRESSIONS;
            if (dataSource == Tables.extendedGlobalExpList || dataSource is BindingList<GlobalExpression>) return TableType.GLOBAL_EXPRESSIONS;
            if (dataSource is BindingList<GPIOutput>) return TableType.GPI_OUTPUTS;
            if (dataSource is BindingList<CPanelLED>) return TableType.LED_OUTPUTS;
            if (dataSource is BindingList<GPIInputDefinition>) return TableType.GPI_INPUT_DEFINITIONS;
            if (dataSource is BindingList<RCPMacroDefinition>) return TableType.RCP_MACROS;
            if (dataSource is BindingList<TallyMapInput>) return TableType.TALLY_MAP_INPUTS;
            if (dataSource is BindingList<TallyAreaEntry>)
            {
                foreach (TallyArea area in Tables.legacyTallyAreaList)
                {
                    if (area._entryTable == dataSource) return TableType.LEGACY_TALLY_AREAS;
                }
                return TableType.MULTI_TALLY_AREAS;
            }
            if (dataSource is BindingList<ResourceItemIO>)
            {
                string level = null;
                IOTreeNodeType nodeType = IOTreeNodeType.INPUT;
                if (Tables.GetSwitcherRouterEntry((BindingList<ResourceItemIO>)dataSource, ref level, ref nodeType) != null)
                    return (nodeType == IOTreeNodeType.INPUT) ? TableType.RESOURCE_INPUT_ITEMS : TableType.RESOURCE_OUTPUT_ITEMS;
            }
            return TableType.UNKNOWN;
        }

        #endregion

        #region Messages from other threads

        /// <summary>
        /// A message box over the main window, from any thread.
        /// </summary>
        public DialogResult ShowMessageBox(string msg, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (InvokeRequired)
                return (DialogResult)Invoke(new ShowMessageBoxDelegate(ShowMessageBox), msg, caption, buttons, icon);
            return MessageBox.Show(this, msg, caption, buttons, icon);
        }

        /// <summary>
        /// Brings the main window back to the front, from any thread.
        /// </summary>
        public void BringIntoFocus()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(BringIntoFocus));
            else
            {
                Activate();
                BringToFront();
            }
        }

        public void SSHStatusToolbarUpdate(string message)
        {
            if (InvokeRequired)
                BeginInvoke(new SSHStatusToolbarUpdateDelegate(SSHStatusToolbarUpdate), message);
            else
                SSHStatusLabel.Text = message;
        }

        #endregion

        #region Communication activity on the status strip

        /// <summary>
        /// Shows the Rx/Tx/HB labels and runs their timer while TSIs are connected.
        /// </summary>
        private void DataComsStatusVisible(bool visible)
        {
            RxDataComsLabel.Visible = visible;
            TxDataComsLabel.Visible = visible;
            HBDataComsLabel.Visible = visible;
            if (visible)
                tmr_UpdateDataComStatusLbl.Start();
            else
                tmr_UpdateDataComStatusLbl.Stop();
        }

        /// <summary>
        /// Every second: a label blinks while its count (received console messages, messages
        /// sent, heartbeats, summed over the connected TSIs) moves. The counts are taken on the
        /// lit ticks only, so activity that comes every other second (the keep-alives) still shows.
        /// </summary>
        private void tmr_UpdateDataComStatusLbl_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ElapsedEventHandler(tmr_UpdateDataComStatusLbl_Elapsed), sender, e);
                return;
            }

            int rx = 0, tx = 0, hb = 0;
            foreach (TSISystem tsi in currentTSIConnections.GetCurrentConnections())
            {
                rx += tsi.RxDataCount;
                hb += tsi.HbDataCount;
                if (tsi.scheduler != null)
                    tx += tsi.scheduler.MsgSendCounter;
            }

            currentComsLblStatus = !currentComsLblStatus;
            ShowComsActivity(RxDataComsLabel, rx != rxDataComsCount);
            ShowComsActivity(TxDataComsLabel, tx != txDataComsCount);
            ShowComsActivity(HBDataComsLabel, hb != hbDataComsCount);
            if (!currentComsLblStatus)
                return;
            rxDataComsCount = rx;
            txDataComsCount = tx;
            hbDataComsCount = hb;
        }

        private void ShowComsActivity(ToolStripStatusLabel label, bool activity)
        {
            label.BackColor = (activity && currentComsLblStatus) ? Color.LimeGreen : SystemColors.Control;
        }

        #endregion

        #region Function keys and selective update

        /// <summary>
        /// Starts with no table assigned to the function keys F5-F10.
        /// </summary>
        private void InitFuncKeyAssignment()
        {
            FuncKeyLookup = new Dictionary<Keys, FuncKeyLookupValue>();
        }

        /// <summary>
        /// No message group is picked for a selective update, and the next update is a full one.
        /// </summary>
        private void ResetSelectiveTSIUpdateVars()
        {
            SelectiveUpdateLookup = new Dictionary<MsgGroups, bool>();
            foreach (MsgGroups group in Enum.GetValues(typeof(MsgGroups)))
                SelectiveUpdateLookup[group] = false;
            isFullTSIUpdate = true;
        }

        #endregion

        #region Clipboard

        /// <summary>
        /// The first and last cell of the selected cell group of the current grid, or its current
        /// cell twice; false when there is neither.
        /// </summary>
        private bool GetSelectedCellGroup(out DataGridViewCell start, out DataGridViewCell end)
        {
            start = end = null;
            if (currentGridView == null)
                return false;
            if (currentGridView.selectedCellGroupStart != null && currentGridView.selectedCellGroupEnd != null)
            {
                start = currentGridView.selectedCellGroupStart;
                end = currentGridView.selectedCellGroupEnd;
            }
            else
                start = end = currentGridView.CurrentCell;
            return start != null;
        }

        /// <summary>
        /// Copies the selected cells of the current grid as text: one line per row, the visible
        /// cells separated by tabs, as shown.
        /// </summary>
        private void CopySelectionToClipboard()
        {
            DataGridViewCell start, end;
            if (!GetSelectedCellGroup(out start, out end))
                return;

            DynamicTableGridView gv = currentGridView;
            StringBuilder text = new StringBuilder();
            for (int row = start.RowIndex; row <= end.RowIndex && row < gv.RowCount; row++)
            {
                List<string> cells = new List<string>();
                for (int col = start.ColumnIndex; col <= end.ColumnIndex; col++)
                {
                    if (gv.Columns[col].Visible)
                    {
                        object value = gv[col, row].FormattedValue;
                        cells.Add(value == null ? "" : value.ToString());
                    }
                }
                text.Append(string.Join("\t", cells)).Append("\r\n");
            }
            if (text.Length > 0)
                Clipboard.SetText(text.ToString());
        }

        /// <summary>
        /// Pastes clipboard text (lines of tab-separated cells) into the current grid from the
        /// selected cell on, over the visible columns and the existing rows. Read-only cells and
        /// values a cell cannot take are skipped.
        /// </summary>
        private void PasteSelectionFromClipboard()
        {
            DataGridViewCell start, end;
            if (!GetSelectedCellGroup(out start, out end) || !Clipboard.ContainsText())
                return;

            DynamicTableGridView gv = currentGridView;
            string[] lines = Clipboard.GetText().TrimEnd('\r', '\n').Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            pasteOperationActive = true;
            try
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    int row = start.RowIndex + i;
                    if (row >= gv.RowCount || gv.Rows[row].IsNewRow)
                        break;
                    int col = start.ColumnIndex;
                    foreach (string value in lines[i].Split('\t'))
                    {
                        while (col < gv.ColumnCount && !gv.Columns[col].Visible)
                            col++;
                        if (col >= gv.ColumnCount)
                            break;
                        DataGridViewCell cell = gv[col, row];
                        if (!cell.ReadOnly)
                        {
                            try
                            {
                                cell.Value = cell.ParseFormattedValue(value, cell.InheritedStyle, null, null);
                            }
                            catch (FormatException ex)
                            {
                                Trace.Write("Paste: '" + value + "' does not fit column " + gv.Columns[col].Name + ": " + ex.Message);
                            }
                        }
                        col++;
                    }
                }
            }
            finally
            {
                pasteOperationActive = false;
            }
        }

        #endregion

        #region Wizards

        /// <summary>
        /// The page of a wizard, as a path relative to the wizards folder or rooted; null when it
        /// does not exist.
        /// </summary>
        private FileInfo GetWizardFileInfo(string htmlFile)
        {
            if (string.IsNullOrEmpty(htmlFile))
                return null;
            FileInfo fi = new FileInfo(Path.Combine(Config.WizardsFolder, htmlFile));
            return fi.Exists ? fi : null;
        }

        /// <summary>
        /// Opens the wizard of a Help > Wizards item in the wizard pane beside the tables. Image
        /// and link paths written as HTML_IMG_SRC_TAG in the page point into the page's folder.
        /// </summary>
        private void Wiz_Entry_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            WizardNavigation.WizardEntry entry = (WizardNavigation.WizardEntry)item.Tag;
            FileInfo fi = GetWizardFileInfo(entry.wizardHTMLFile);
            if (fi == null)
                return;

            wizardTitleLabel.Text = item.Text;
            wizardIDHistory.Clear();
            wizardIDHistory.Add(new WizardNavigation.WizardHistory(fi.FullName, null));
            mainSplitContainer.Panel2Collapsed = false;
            ShowWizardPage(fi.FullName);
        }

        private void ShowWizardPage(string file)
        {
            string root = new Uri(Path.GetDirectoryName(file) + Path.DirectorySeparatorChar).AbsoluteUri;
            webBrowser1.DocumentText = File.ReadAllText(file).Replace(HTML_IMG_SRC_TAG, root);
        }

        /// <summary>
        /// Reads the wizard page shown again, as it may have been edited.
        /// </summary>
        private void refreshWizardButton_Click(object sender, EventArgs e)
        {
            if (wizardIDHistory.Count > 0)
                ShowWizardPage(wizardIDHistory[wizardIDHistory.Count - 1].url);
        }

        private void closeWizardButton_Click(object sender, EventArgs e)
        {
            mainSplitContainer.Panel2Collapsed = true;
        }

        #endregion
    }
}
