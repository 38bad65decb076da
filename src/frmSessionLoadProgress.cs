/*
 * Displays session-loading progress in a small window driven by a loader on another thread; it
 * shows the file name, the section being read and a progress value. Each public setter, and
 * CrossThreadSafeClose, checks InvokeRequired and, when called off the UI thread, calls itself
 * again through Invoke, so the caller blocks until the UI thread has applied the change. The Shown
 * handler blanks the placeholder label texts, reveals both labels and marks the form open.
 * FormClosing clears that mark, and IsFormOpen reports it so the loader can tell whether the
 * window is still up.
 */
#region " Imports "

using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

#endregion

namespace TallyConsoleApplication
{
    public class frmSessionLoadProgress : ShadedForm
    {
        /// <summary>
        /// These delegates match the three setters' signatures and are used to marshal each call
        /// onto the UI thread.
        /// </summary>
        private delegate void SetLoadingSectionDelegate(TallyConsoleApplication.LoadingSection vs);
        private delegate void SetProgressDelegate(int progress);
        private delegate void SetSessionFilenameDelegate(string filename);

        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label sessionFilenameLabel;
        private System.Windows.Forms.Label loadStateLabel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Holds the last texts shown. A later call that matches no case, or a filename with no
        /// backslash, therefore leaves the previous text in place.
        /// </summary>
        private string statusMsg = "";
        private string sessionFilenameMsg = "";
        /// <summary>
        /// True from Shown until FormClosing, and it stays false if the form is never shown.
        /// </summary>
        private bool formIsOpen = false;

        #region " Constructors "

        public frmSessionLoadProgress()
        {
            InitializeComponent();
        }

        #endregion

        public void SetLoadingSection(LoadingSection ls)
        {
            // Labels may only be touched on the thread that owns the form. Any other caller takes
            // the Invoke branch, which runs this same method on that thread and waits for it.
            if (!this.InvokeRequired)
            {
                // Every section has its own text; NONE clears the label.
                switch (ls)
                {
                    case LoadingSection.NONE:
                        statusMsg = "";
                        break;
                    case LoadingSection.METADATA:
                        statusMsg = "Metadata and Option Values";
                        break;
                    case LoadingSection.TSI_SYSTEMS:
                        statusMsg = "Tally System Interface Units";
                        break;
                    case LoadingSection.INTERCONNECTS:
                        statusMsg = "Interconnects";
                        break;
                    case LoadingSection.PORT_DEVICES:
                        statusMsg = "Port Device Configuration";
                        break;
                    case LoadingSection.RESOURCE_DEVICE:
                        statusMsg = "Switcher and Router Devices";
                        break;
                    case LoadingSection.SOURCES:
                        statusMsg = "Sources";
                        break;
                    case LoadingSection.DESTINATION_DEFINITIONS:
                        statusMsg = "Destination Definitions";
                        break;
                    case LoadingSection.INPUT_DEFINITIONS:
                        statusMsg = "Input Definitions";
                        break;
                    case LoadingSection.CONTROL_PANELS:
                        statusMsg = "RCP Panels and Outputs";
                        break;
                    case LoadingSection.GPI_OUTPUTS:
                        statusMsg = "GPI Outputs";
                        break;
                    case LoadingSection.DISPLAY_UNITS:
                        statusMsg = "Display Units";
                        break;
                    case LoadingSection.PARALLEL_INTERFACE_DEVICES:
                        statusMsg = "Parallel Interface Devices";
                        break;
                    case LoadingSection.TALLY_AREAS:
                        statusMsg = "Tally Areas";
                        break;
                    case LoadingSection.CONTROL_EXPRESSIONS:
                        statusMsg = "Control Expressions";
                        break;
                    case LoadingSection.OUTPUT_CONTROL_EXPRESSIONS:
                        statusMsg = "Output Control Expressions";
                        break;
                    case LoadingSection.GLOBAL_EXPRESSIONS:
                        statusMsg = "Global Expressions";
                        break;
                    case LoadingSection.MONITOR_WALL:
                        statusMsg = "Monitor Walls";
                        break;
                    case LoadingSection.MONITOR_WALL_LAYOUT:
                        statusMsg = "Monitor Wall Layouts";
                        break;
                    case LoadingSection.DESCRIPTION_PARAMETERS:
                        statusMsg = "Description Parameters";
                        break;
                    case LoadingSection.POPULATING:
                        statusMsg = "Populating Tables...";
                        break;
                    // Both layout sections share one label text, so switching between them shows
                    // no change.
                    case LoadingSection.RCP_LAYOUTS:
                    case LoadingSection.RCP_PANEL_LAYOUT:
                        statusMsg = "Remote Control Panel Layouts";
                        break;
                    case LoadingSection.RCP_BUTTON_GROUPS:
                        statusMsg = "Remote Control Panel Button Groups";
                        break;
                    case LoadingSection.TALLY_MAPS:
                        statusMsg = "Tally Maps";
                        break;
                    case LoadingSection.TALLY_MAP_LAYOUTS:
                        statusMsg = "Tally Map Layouts";
                        break;
                    case LoadingSection.FUNCTIONKEYS:
                        statusMsg = "Function Key Assignments";
                        break;
                    case LoadingSection.CONFIGUPLOAD:
                        statusMsg = "Configuration Upload Options";
                        break;
                    case LoadingSection.BACKUPQUERYTPES:
                        statusMsg = "Backup Query Types";
                        break;
                }

                // A value matched by no case leaves statusMsg unchanged, so the label keeps the
                // previous section's text.
                this.loadStateLabel.Text = statusMsg;
                this.Invalidate();
            }
            else { this.Invoke(new SetLoadingSectionDelegate(this.SetLoadingSection), new object[] { ls }); }
        }

        public void SetProgress(int progress)
        {
            if (!this.InvokeRequired)
            {
                // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum.
                // The designer leaves these at the default 0 to 100, so callers must pass values
                // in that range.
                progressBar.Value = progress;
                this.Invalidate();
            }
            else { this.Invoke(new SetProgressDelegate(this.SetProgress), new object[] { progress }); }
        }

        public void SetSessionFilename(string filename)
        {
            if (!this.InvokeRequired)
            {
                // A null or empty filename is copied through unchanged, which clears the label.
                if (!String.IsNullOrEmpty(filename))
                {
                    // Only the part after the last backslash is shown; for example,
                    // C:\Data\show.ses becomes "File show.ses:".
                    int loc = filename.LastIndexOf('\\');
                    // A name with no backslash matches neither branch, so the previous message is
                    // shown again.
                    if(loc >= 0)
                        sessionFilenameMsg = "File " + filename.Substring(loc + 1) + ":";
                }
                else
                    sessionFilenameMsg = filename;

                this.sessionFilenameLabel.Text = sessionFilenameMsg;
                this.Invalidate();
            }
            else { this.Invoke(new SetSessionFilenameDelegate(this.SetSessionFilename), new object[] { filename }); }
        }

        #region " Private Methods "

        private void frmSessionLoadProgress_Shown(object sender, EventArgs e)
        {
            // Text set through the setters before this event is wiped here, so the setters only
            // take lasting effect once the form has been shown. Both labels start hidden with
            // placeholder text.
            this.sessionFilenameLabel.Text = "";
            this.loadStateLabel.Text = "";

            sessionFilenameLabel.Visible = true;
            loadStateLabel.Visible = true;

            formIsOpen = true;
        }

        private void frmSessionLoadProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            formIsOpen = false;
        }

        #endregion

        /// <summary>
        /// Reads the flag without marshalling, so the loader thread can poll it directly.
        /// </summary>
        public bool IsFormOpen()
        {
            return formIsOpen;
        }

        public void CrossThreadSafeClose()
        {
            if (!this.InvokeRequired)
            {
                // Sets OK before closing so that a modal caller receives OK as the result.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else { this.Invoke(new MethodInvoker(this.CrossThreadSafeClose)); }
        }

        #region " Windows Designer Code "

        #region " Dispose Method "
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// StartPosition is Manual, so the window appears at whatever Location its owner sets
        /// rather than centred. The wait cursor shows over the whole form.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.sessionFilenameLabel = new System.Windows.Forms.Label();
            this.loadStateLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(39, 78);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(402, 14);
            this.progressBar.TabIndex = 2;
            // 
            // sessionFilenameLabel
            // 
            this.sessionFilenameLabel.AutoSize = true;
            this.sessionFilenameLabel.BackColor = System.Drawing.Color.Transparent;
            this.sessionFilenameLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sessionFilenameLabel.Location = new System.Drawing.Point(36, 38);
            this.sessionFilenameLabel.Name = "sessionFilenameLabel";
            this.sessionFilenameLabel.Size = new System.Drawing.Size(48, 14);
            this.sessionFilenameLabel.TabIndex = 24;
            this.sessionFilenameLabel.Text = "label1";
            this.sessionFilenameLabel.Visible = false;
            // 
            // loadStateLabel
            // 
            this.loadStateLabel.AutoSize = true;
            this.loadStateLabel.BackColor = System.Drawing.Color.Transparent;
            this.loadStateLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loadStateLabel.Location = new System.Drawing.Point(36, 58);
            this.loadStateLabel.Name = "loadStateLabel";
            this.loadStateLabel.Size = new System.Drawing.Size(45, 14);
            this.loadStateLabel.TabIndex = 25;
            this.loadStateLabel.Text = "label2";
            this.loadStateLabel.Visible = false;
            // 
            // frmSessionLoadProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 120);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.loadStateLabel);
            this.Controls.Add(this.sessionFilenameLabel);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSessionLoadProgress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Loading Session...";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSessionLoadProgress_FormClosing);
            this.Shown += new System.EventHandler(this.frmSessionLoadProgress_Shown);
            this.Controls.SetChildIndex(this.sessionFilenameLabel, 0);
            this.Controls.SetChildIndex(this.loadStateLabel, 0);
            this.Controls.SetChildIndex(this.progressBar, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
