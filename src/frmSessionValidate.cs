using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Progress and result dialog of "Validate Configuration". frmTallySystem.StartSessionValidation
    /// runs on a worker thread and drives it: section, progress, then either the errors of the
    /// first table group that has any or CrossThreadSafeClose. Each public setter can be called
    /// from any thread; off the UI thread it re-invokes itself through Invoke, like
    /// frmSessionLoadProgress. Clicking an error takes the main window to its cell.
    /// </summary>
    public class frmSessionValidate : Form
    {
        private delegate void SetValidationSectionDelegate(ValidationSection vs);
        private delegate void SetProgressDelegate(int progress);
        private delegate void SetAlternateTextDelegate(string text);
        private delegate void PopulateErrorGridDelegate(ValidationResult result);
        private delegate void ShowDetailsButtonDelegate(bool show);

        private static readonly Dictionary<ValidationSection, string> sectionNames = new Dictionary<ValidationSection, string>
        {
            { ValidationSection.NONE, "" },
            { ValidationSection.TSI_SYSTEMS, "Tally System Interface Units" },
            { ValidationSection.INTERCONNECTS, "Signal Paths" },
            { ValidationSection.PORT_DEVICES, "Comm Ports" },
            { ValidationSection.PORT_CONFIG_PANEL, "Comm Port Configuration" },
            { ValidationSection.SOURCES, "Source Definitions" },
            { ValidationSection.DESTINATION_DEFINITIONS, "Destination Definitions" },
            { ValidationSection.INPUT_DEFINITIONS, "Input Definitions" },
            { ValidationSection.GPI_INPUT_DEFINITIONS, "GPI Input Definitions" },
            { ValidationSection.GPI_OUTPUTS, "GPI Outputs" },
            { ValidationSection.CONTROL_PANELS, "Control Panel LEDs" },
            { ValidationSection.DISPLAY_UNITS, "Display Devices (UMDs)" },
            { ValidationSection.PARALLEL_INTERFACE_DEVICES, "Parallel Interface Devices" },
            { ValidationSection.RESOURCE_ITEM_INPUTS, "Resource Inputs" },
            { ValidationSection.RESOURCE_ITEM_OUTPUTS, "Resource Outputs" },
            { ValidationSection.TALLY_AREAS_LIST, "Tally Areas" },
            { ValidationSection.TALLY_AREA, "Tally Area Entries" },
            { ValidationSection.CONTROL_EXPRESSIONS, "UMD, GPI and LED Control Expressions" },
            { ValidationSection.OUTPUT_CONTROL_EXPRESSIONS, "Crosspoint Control Expressions" },
            { ValidationSection.GLOBAL_EXPRESSIONS, "Subroutines" },
            { ValidationSection.MONITOR_WALL, "Monitor Walls" },
            { ValidationSection.RCP_LAYOUT, "Remote Control Panel Layouts" },
            { ValidationSection.RCP_MACROS, "RCP Macro Definitions" },
            { ValidationSection.TALLY_MAP_INPUTS, "Tally Map Inputs" }
        };

        private readonly frmTallySystem mainForm;
        private ValidationResult result;
        private string sectionText = "";
        private bool formIsOpen = false;

        private Label statusLabel;
        private ProgressBar progressBar;
        private Button detailsButton;
        private Button closeButton;
        private DataGridView errorGrid;

        public frmSessionValidate(frmTallySystem mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
        }

        public void SetValidationSection(ValidationSection vs)
        {
            if (IsDisposed)
                return;
            if (!InvokeRequired)
            {
                sectionNames.TryGetValue(vs, out sectionText);
                statusLabel.Text = "Validating " + sectionText + "...";
            }
            else
                Invoke(new SetValidationSectionDelegate(SetValidationSection), vs);
        }

        public void SetProgress(int progress)
        {
            if (IsDisposed)
                return;
            if (!InvokeRequired)
                progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, progress));
            else
                Invoke(new SetProgressDelegate(SetProgress), progress);
        }

        /// <summary>
        /// Replaces the status line, e.g. with the notice that errors were found.
        /// </summary>
        public void SetAlternateText(string text)
        {
            if (IsDisposed)
                return;
            if (!InvokeRequired)
                statusLabel.Text = text;
            else
                Invoke(new SetAlternateTextDelegate(SetAlternateText), text);
        }

        /// <summary>
        /// Lists the errors: row (counted from 1), column header of the result's grid ("Port
        /// configuration" for a whole-row error of the port panel) and reason. The list opens with
        /// the details button.
        /// </summary>
        public void PopulateErrorGrid(ValidationResult result)
        {
            if (IsDisposed)
                return;
            if (!InvokeRequired)
            {
                this.result = result;
                errorGrid.Rows.Clear();
                foreach (ValidationResult.ErrorEntry e in result.GetErrorList())
                {
                    string column = "Port configuration";
                    if (e._errColIdx >= 0 && result.GridView != null && e._errColIdx < result.GridView.Columns.Count)
                        column = result.GridView.Columns[e._errColIdx].HeaderText;
                    errorGrid.Rows.Add((e._errRowIdx + 1).ToString(), column, e._reason);
                }
                Text = "Validate Configuration - " + (string.IsNullOrEmpty(result.TableParams) ? sectionText : sectionText + " - " + result.TableParams);
            }
            else
                Invoke(new PopulateErrorGridDelegate(PopulateErrorGrid), result);
        }

        public void ShowDetailsButton(bool show)
        {
            if (IsDisposed)
                return;
            if (!InvokeRequired)
                detailsButton.Visible = show;
            else
                Invoke(new ShowDetailsButtonDelegate(ShowDetailsButton), show);
        }

        /// <summary>
        /// True from the first Shown until FormClosing; false before the form has been shown.
        /// </summary>
        public bool IsFormOpen()
        {
            return formIsOpen;
        }

        public void CrossThreadSafeClose()
        {
            if (IsDisposed)
                return;
            if (!InvokeRequired)
            {
                // Set before Close so that a caller waiting on ShowDialog gets OK.
                DialogResult = DialogResult.OK;
                Close();
            }
            else
                Invoke(new MethodInvoker(CrossThreadSafeClose));
        }

        private void frmSessionValidate_Shown(object sender, EventArgs e)
        {
            formIsOpen = true;
        }

        private void frmSessionValidate_FormClosing(object sender, FormClosingEventArgs e)
        {
            formIsOpen = false;
        }

        private void detailsButton_Click(object sender, EventArgs e)
        {
            errorGrid.Visible = !errorGrid.Visible;
            ClientSize = new Size(ClientSize.Width, errorGrid.Visible ? 360 : 120);
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void errorGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (result != null && e.RowIndex >= 0 && e.RowIndex < result.GetErrorList().Count)
                mainForm.SessionValidationNavigate(result, e.RowIndex);
        }

        private void InitializeComponent()
        {
            statusLabel = new Label();
            progressBar = new ProgressBar();
            detailsButton = new Button();
            closeButton = new Button();
            errorGrid = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)errorGrid).BeginInit();
            SuspendLayout();

            statusLabel.AutoSize = false;
            statusLabel.Location = new Point(12, 12);
            statusLabel.Size = new Size(456, 20);
            statusLabel.Name = "statusLabel";

            progressBar.Location = new Point(12, 40);
            progressBar.Size = new Size(456, 16);
            progressBar.Name = "progressBar";

            detailsButton.Location = new Point(12, 72);
            detailsButton.Size = new Size(100, 26);
            detailsButton.Text = "Details";
            detailsButton.Visible = false;
            detailsButton.Name = "detailsButton";
            detailsButton.Click += new EventHandler(detailsButton_Click);

            closeButton.Location = new Point(368, 72);
            closeButton.Size = new Size(100, 26);
            closeButton.Text = "Close";
            closeButton.Name = "closeButton";
            closeButton.Click += new EventHandler(closeButton_Click);

            errorGrid.Location = new Point(12, 110);
            errorGrid.Size = new Size(456, 238);
            errorGrid.AllowUserToAddRows = false;
            errorGrid.AllowUserToDeleteRows = false;
            errorGrid.ReadOnly = true;
            errorGrid.RowHeadersVisible = false;
            errorGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            errorGrid.MultiSelect = false;
            errorGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            errorGrid.Columns.Add("RowColumn", "Row");
            errorGrid.Columns.Add("ColumnColumn", "Column");
            errorGrid.Columns.Add("ReasonColumn", "Error");
            errorGrid.Columns[0].FillWeight = 15;
            errorGrid.Columns[1].FillWeight = 35;
            errorGrid.Columns[2].FillWeight = 100;
            errorGrid.Visible = false;
            errorGrid.Name = "errorGrid";
            errorGrid.CellClick += new DataGridViewCellEventHandler(errorGrid_CellClick);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(480, 120);
            Controls.Add(statusLabel);
            Controls.Add(progressBar);
            Controls.Add(detailsButton);
            Controls.Add(closeButton);
            Controls.Add(errorGrid);
            CancelButton = closeButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Validate Configuration";
            Name = "frmSessionValidate";
            Shown += new EventHandler(frmSessionValidate_Shown);
            FormClosing += new FormClosingEventHandler(frmSessionValidate_FormClosing);
            ((System.ComponentModel.ISupportInitialize)errorGrid).EndInit();
            ResumeLayout(false);
        }
    }
}
