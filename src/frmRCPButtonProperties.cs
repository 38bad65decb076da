/*
 * Shows, for one RCP button, the macros reached through its assigned group and the parameters
 * applied to its LED output expression, and lets the user remove those parameters. The constructor
 * that takes a button stores it and sets the window title. The Shown handler then fills both lists
 * from that button, so a form built with the parameterless constructor shows empty lists. Removing
 * parameters edits the button's expression directly and sets a flag, which the closing handler
 * turns into the dialog result.
 */
#region " Imports "

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace TallyConsoleApplication
{
    #region " frmRCPButtonProperties Class "

    public class frmRCPButtonProperties : TallyConsoleApplication.ShadedForm
    {
        #region " Variances "

        /// <summary>
        /// The button whose data is shown and edited. It is null when the parameterless constructor
        /// is used; then nothing is loaded and Remove has nothing to act on.
        /// </summary>
        RCPButton _currentRCPButton = null;

        /// <summary>
        /// Set once any parameter is removed, and read on closing to choose between Yes and No.
        /// </summary>
        bool _changedProperties = false;

        #endregion

        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button RemoveParamButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox parameterBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox macrosBox;
        private System.ComponentModel.IContainer components = null;

        #region " Constructors "

        public frmRCPButtonProperties()
        {
            InitializeComponent();

            this.ShowExitBox = true;
            this.ShowMinimizeBox = false;
            this.ShowMaximizeBox = false;
        }

        public frmRCPButtonProperties(RCPButton button)
        {
            InitializeComponent();

            this.ShowExitBox = true;
            this.ShowMinimizeBox = false;
            this.ShowMaximizeBox = false;

            _currentRCPButton = button;
            // Index is zero-based, so Index 0 gives the title "RCP Button #1 Properties".
            this.Text = "RCP Button #" + (button.Index + 1).ToString() + " Properties";
        }

        #endregion

        #region " Private Methods "

        private void frmRCPButtonProperties_Shown(object sender, EventArgs e)
        {
            if (_currentRCPButton != null)
            {
                // A button with no group shows no macros, and assigning null clears any list bound
                // earlier.
                if (_currentRCPButton.Group != null)
                    macrosBox.DataSource = _currentRCPButton.Group.GetAssignedMacroList();
                else
                    macrosBox.DataSource = null;

                DescriptiveExpression de = _currentRCPButton.LEDOutputEntry.GetExpressionLevelParameters();

                // Each hash entry becomes one list item holding the parameter name and its
                // InputParameter, in the table's own enumeration order.
                IDictionaryEnumerator enumerator = de.GetParameterHashTable().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    frmDEParameterMgr.ParameterDisplay paramDisplay = new frmDEParameterMgr.ParameterDisplay();
                    paramDisplay.parameterName = enumerator.Key.ToString();
                    paramDisplay.parameter = (InputParameter)enumerator.Value;

                    parameterBox.Items.Add(paramDisplay);
                }
            }
        }

        private void RemoveParamButton_Click(object sender, EventArgs e)
        {
            if (parameterBox.SelectedItems.Count > 0)
            {
                for (int i = 0; i < parameterBox.SelectedItems.Count; i++)
                {
                    frmDEParameterMgr.ParameterDisplay paramDisplay = (frmDEParameterMgr.ParameterDisplay)parameterBox.SelectedItems[i];

                    DescriptiveExpression de = _currentRCPButton.LEDOutputEntry.GetExpressionLevelParameters();

                    de.RemoveParameter(paramDisplay.parameterName);
                    // Once the last parameter is gone, the expression is set back to its
                    // OriginalExpression text.
                    if (de.GetParameterHashTable().Count == 0)
                        de.SetExpression(de.OriginalExpression);

                    parameterBox.Items.Remove(paramDisplay);
                    // Removing an item from Items also drops it from SelectedItems, so the next
                    // selected item slides into position i. Stepping back keeps the loop at index
                    // 0 until the selection is empty.
                    i--;

                    _changedProperties = true;
                }
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmRCPButtonProperties_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Set during closing, so the result the caller reads is Yes only when at least one
            // parameter was removed, however the window was closed.
            if (_changedProperties)
                this.DialogResult = System.Windows.Forms.DialogResult.Yes;
            else
                this.DialogResult = System.Windows.Forms.DialogResult.No;
        }

        #endregion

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

        private void InitializeComponent()
        {
            this.OKButton = new System.Windows.Forms.Button();
            this.RemoveParamButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.parameterBox = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.macrosBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.OKButton.Location = new System.Drawing.Point(130, 375);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(76, 22);
            this.OKButton.TabIndex = 10;
            this.OKButton.Text = "&OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // RemoveParamButton
            // 
            this.RemoveParamButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveParamButton.Location = new System.Drawing.Point(248, 337);
            this.RemoveParamButton.Name = "RemoveParamButton";
            this.RemoveParamButton.Size = new System.Drawing.Size(74, 22);
            this.RemoveParamButton.TabIndex = 9;
            this.RemoveParamButton.Text = "&Remove";
            this.RemoveParamButton.UseVisualStyleBackColor = true;
            this.RemoveParamButton.Click += new System.EventHandler(this.RemoveParamButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(9, 211);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(172, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Applied Parameters to RCP Button:";
            // 
            // parameterBox
            // 
            this.parameterBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.parameterBox.FormattingEnabled = true;
            this.parameterBox.Location = new System.Drawing.Point(12, 236);
            this.parameterBox.Name = "parameterBox";
            this.parameterBox.ScrollAlwaysVisible = true;
            this.parameterBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.parameterBox.Size = new System.Drawing.Size(310, 95);
            this.parameterBox.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(9, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Applied Macros via Assigned Group:";
            // 
            // macrosBox
            // 
            this.macrosBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.macrosBox.FormattingEnabled = true;
            this.macrosBox.Location = new System.Drawing.Point(12, 76);
            this.macrosBox.Name = "macrosBox";
            this.macrosBox.ScrollAlwaysVisible = true;
            this.macrosBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.macrosBox.Size = new System.Drawing.Size(310, 95);
            this.macrosBox.TabIndex = 11;
            // 
            // frmRCPButtonProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(338, 409);
            this.Controls.Add(this.parameterBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.macrosBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.RemoveParamButton);
            this.Name = "frmRCPButtonProperties";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RCP Button Properties";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmRCPButtonProperties_FormClosing);
            this.Shown += new System.EventHandler(this.frmRCPButtonProperties_Shown);
            this.Controls.SetChildIndex(this.RemoveParamButton, 0);
            this.Controls.SetChildIndex(this.OKButton, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.macrosBox, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.parameterBox, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    #endregion
}
