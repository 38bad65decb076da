/*
 * A progress window for reading from or sending to a device, updated from worker threads. Each
 * public update method checks InvokeRequired and, off the UI thread, re-posts itself to the UI
 * thread. Show and hide go through the blocking Invoke; label and progress updates go through the
 * non-blocking BeginInvoke. DisplayProgress turns a state and a count pair into a percentage, a
 * status line and a window title, with ProgressIsSendingMode choosing "Sending" or "Reading"
 * wording. Cancel sets DialogResult.Cancel and stops TSCReader only while reading, outside the
 * connection state. The Shown and FormClosing handlers keep _formIsOpen current for IsOpen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

namespace TallyConsoleApplication
{
    public class frmTSCProgress : ShadedForm
    {
        /// <summary>
        /// Static, so every new form replaces the instance shared by all forms.
        /// </summary>
        public static Mutex displayMutex;

        private bool _formIsOpen = false;
        /// <summary>
        /// Last state passed to DisplayProgress; Cancel reads it to decide whether the reader is
        /// stopped.
        /// </summary>
        private ProgressState _currentState = ProgressState.NONE;

        private System.Windows.Forms.ProgressBar ProgressBar;
        private System.Windows.Forms.Label ProgressLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label fileLabel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// These delegate types match the method signatures, so BeginInvoke can re-enter the same
        /// method on the UI thread.
        /// </summary>
        private delegate void DisplayDelegate(ProgressState p1, int p2, int p3);
        private delegate void SetGenericMessageDelegate(string s);
        private delegate void SetStatusMessageDelegate(string s);

        public frmTSCProgress()
        {
            InitializeComponent();

            sendProgress = false;
            displayMutex = new Mutex();
        }
        #region Properties
        public bool ProgressIsSendingMode
        {
            get
            {
                return sendProgress;
            }
            set
            {
                sendProgress = value;
            }
        }
        #endregion

        bool sendProgress;

        /// <summary>
        /// Invoke blocks the worker until the UI thread has run the call; on re-entry
        /// InvokeRequired is false and Hide runs.
        /// </summary>
        public void HideProgressForm()
        {
            // If the current thread is not the UI thread, InvokeRequired returns true.
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(delegate { this.HideProgressForm(); }));
            else
                this.Hide();
        }

        public void ShowProgressForm()
        {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(delegate { this.ShowProgressForm(); }));
            else
                this.Show();
        }

        /// <summary>
        /// BeginInvoke returns at once; queued messages are applied in posting order.
        /// </summary>
        public void SetGenericMessage(string s)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetGenericMessageDelegate(this.SetGenericMessage), new object[] { s });
                return;
            }
            else
            {
                fileLabel.Text = s;
            }
        }
        public bool IsOpen()
        {
            return _formIsOpen;

        }

        /// <summary>
        /// For example, "a.xml" is shown as "File: a.xml".
        /// </summary>
        public void SetFileTitle(string s)
        {
            this.SetGenericMessage("File: " + s);
        }



        public void SetStatusMessage(string s)
        {
            if (!this.InvokeRequired)
            {
                ProgressLabel.Text = s;
            }
            else
            {
                this.BeginInvoke(new SetStatusMessageDelegate(this.SetStatusMessage), new object[] { s });
            }
        }

        /// <summary>
        /// Runs asynchronously when called off the UI thread, so the caller does not wait for the
        /// redraw.
        /// </summary>
        public void DisplayProgress(ProgressState state, int currentCount, int totalCount)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DisplayDelegate(this.DisplayProgress), new object[] { state, currentCount, totalCount });
            }
            else
            {
                try
                {
                    string stateString = "";
                    // Integer arithmetic truncates: 3 of 8 gives 300 / 8 = 37. A totalCount of 0
                    // throws DivideByZeroException, even for CONNECT_TSI, and the catch below only
                    // logs it.
                    int percentage = currentCount * 100 / totalCount;

                    _currentState = state;
                    if (state != ProgressState.CONNECT_TSI)
                    {
                        // Redraws only when the whole percent changes: 3 of 200 and 4 of 200 are
                        // both 1%, so the second call leaves the label showing "3 of 200".
                        if (percentage != ProgressBar.Value)
                        {
                            // A state not listed here leaves stateString empty, so the title
                            // becomes just "N% - ".
                            switch (state)
                            {
                                case ProgressState.RESOURCE_DEVICE:
                                    stateString = "Resource Devices";
                                    break;
                                case ProgressState.INTERCONNECT:
                                    stateString = "Interconnects";
                                    break;
                                case ProgressState.RESOURCE_ITEM_NAME:
                                    stateString = "Resource Item Names";
                                    break;
                                case ProgressState.RESOURCE_OUTPUT_CONTROL:
                                    stateString = "Resource Output Controls";
                                    break;
                                case ProgressState.DISPLAY_UNIT:
                                    stateString = "Display Units";
                                    break;
                                case ProgressState.GPIOUT:
                                    stateString = "GPI Outputs";
                                    break;

                                case ProgressState.GPIINPUT:
                                    stateString = "GPI Inputs";
                                    break;

                                case ProgressState.PARALLEL_4212:
                                    stateString = "4212 Parallel Interface Units";
                                    break;

                                case ProgressState.GLOBAL_VARS:
                                    stateString = "Subroutines";
                                    break;
                                case ProgressState.MONITOR_WALLS:
                                    stateString = "Monitor Walls";
                                    break;
                                case ProgressState.RCP:
                                    stateString = "Remote Control Panels";
                                    break;
                                case ProgressState.STATIC_VARS:
                                    stateString = "Static Variables";
                                    break;
                                case ProgressState.MAPPING:
                                    stateString = "Mapping Tables";
                                    break;

                            }

                            // For MAPPING the label keeps its previous text, but the bar and title
                            // still update.
                            if (state != ProgressState.MAPPING)
                            {
                                if (sendProgress)
                                    ProgressLabel.Text = "Sending: ";
                                else
                                    ProgressLabel.Text = "Reading: ";

                                ProgressLabel.Text += stateString + " (" + currentCount.ToString() + " of " + totalCount.ToString() + ")";
                            }
                            // The bar keeps its default maximum of 100, so a currentCount above
                            // totalCount gives a value that throws here; the exception is logged
                            // and the title is not updated.
                            ProgressBar.Value = percentage;
                            // For example, 37 percent of Interconnects gives the title "37% -
                            // Interconnects".
                            this.Text = percentage.ToString() + "% - " + stateString;
                            this.Refresh();
                        }
                    }
                    else
                    {
                        // The connection phase clears the label and bar instead of showing counts.
                        ProgressLabel.Text = "";
                        ProgressBar.Value = 0;
                        this.Text = "TSI Connection";
                        this.Refresh();
                    }
                }
                catch (Exception err)
                {
                    Trace.WriteException(err);
                }
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            if (_currentState == ProgressState.CONNECT_TSI)
            {
            }
            else
            {
                // Only a read is stopped; in sending mode, or while connecting, Cancel only sets
                // DialogResult.
                if (sendProgress == false)
                    TSCReader.Stop();
                else
                {
                }
            }
        }

        /// <summary>
        /// KeyPreview routes Escape here even when the Cancel button lacks focus.
        /// </summary>
        private void frmTSCProgress_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    this.cancelButton_Click(this, null);
                    break;
            }
        }

        private void frmTSCProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            _formIsOpen = false;
        }

        private void frmTSCProgress_Shown(object sender, System.EventArgs e)
        {
            _formIsOpen = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ControlBox is false, so the form has no close box; Cancel and Escape are the user's ways
        /// out.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProgressBar = new System.Windows.Forms.ProgressBar();
            this.ProgressLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.fileLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //ProgressBar
            //
            this.ProgressBar.Location = new System.Drawing.Point(15, 96);
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Size = new System.Drawing.Size(397, 20);
            this.ProgressBar.TabIndex = 0;
            this.ProgressBar.Value = 90;
            //
            //ProgressLabel
            //
            this.ProgressLabel.AutoSize = true;
            this.ProgressLabel.BackColor = System.Drawing.Color.Transparent;
            this.ProgressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProgressLabel.Location = new System.Drawing.Point(12, 62);
            this.ProgressLabel.Name = "ProgressLabel";
            this.ProgressLabel.Size = new System.Drawing.Size(145, 16);
            this.ProgressLabel.TabIndex = 1;
            this.ProgressLabel.Text = "Reading: Display Units";
            //
            //cancelButton
            //
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.cancelButton.Location = new System.Drawing.Point(178, 135);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(73, 24);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            //
            //fileLabel
            //
            this.fileLabel.AutoSize = true;
            this.fileLabel.BackColor = System.Drawing.Color.Transparent;
            this.fileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fileLabel.Location = new System.Drawing.Point(12, 41);
            this.fileLabel.Name = "fileLabel";
            this.fileLabel.Size = new System.Drawing.Size(33, 16);
            this.fileLabel.TabIndex = 3;
            this.fileLabel.Text = "File:";
            //
            //frmTSCProgress
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(429, 171);
            this.ControlBox = false;
            this.Controls.Add(this.fileLabel);
            this.Controls.Add(this.ProgressLabel);
            this.Controls.Add(this.ProgressBar);
            this.Controls.Add(this.cancelButton);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTSCProgress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmTSCProgress";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTSCProgress_FormClosing);
            this.Shown += new System.EventHandler(this.frmTSCProgress_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmTSCProgress_KeyDown);
            this.Controls.SetChildIndex(this.cancelButton, 0);
            this.Controls.SetChildIndex(this.ProgressBar, 0);
            this.Controls.SetChildIndex(this.ProgressLabel, 0);
            this.Controls.SetChildIndex(this.fileLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
