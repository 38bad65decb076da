/*
 * A dialog that shows a control expression's description and expression text, and lists the
 * parameters of a DescriptiveExpression that already point at an object. The user can edit the
 * description and remove parameters. The caller calls SetDescriptiveExpression before showing the
 * form; it fills the controls and only then sets initFlag, so only later text edits count as
 * changes. Removing a parameter changes the DescriptiveExpression at once. The OK handler copies
 * the description back into the ControlExpression and reports DialogResult.Yes if anything was
 * modified, otherwise No.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class frmDEParameterMgr : ShadedForm
    {

        #region Display Parameter Structure
        /// <summary>
        /// List box item that pairs the parameter's display ID with its input parameter; the list
        /// box shows ToString, which gives the ID, the object type in parentheses and, when one is
        /// set, the referenced object's text.
        /// </summary>
        public struct ParameterDisplay
        {

            #region Public Override Methods

            public override string ToString()
            {
                if (parameter.objectReference == null)
                    return parameterName + ": (" + parameter.objectType + ")";
                else
                    return parameterName + ": (" + parameter.objectType + ") " + parameter.objectReference.ToString();
            }

            #endregion


            public string parameterName;
            public InputParameter parameter;
        }
        #endregion


        #region Private Data Members
        /// <summary>
        /// Set by a removal or by a description edit made after initialisation; it alone chooses
        /// between Yes and No when OK closes the dialog.
        /// </summary>
        private bool modifiedFlag = false;
        /// <summary>
        /// Stays false while SetDescriptiveExpression fills the text boxes, so the TextChanged
        /// events those assignments raise are not mistaken for user edits.
        /// </summary>
        private bool initFlag = false;
        /// <summary>
        /// Expression whose parameters are listed and removed; it must be set before Remove is
        /// used.
        /// </summary>
        private DescriptiveExpression controlDE = null;
        /// <summary>
        /// May be null, in which case OK skips writing the description back.
        /// </summary>
        private ControlExpression ce = null;
        private ListBox parameterBox;
        private Label label2;
        private TextBox descriptionTextBox;
        private Label label3;
        private Button RemoveParamButton;
        private Button ParamMgrOKButton;
        private Label label1;
        private System.ComponentModel.IContainer components = null;
        private TextBox expressionTextBox;
        #endregion

        #region Constructors

        public frmDEParameterMgr()
        {
            InitializeComponent();
            modifiedFlag = false;
            initFlag = false;

            this.ShowMaximizeBox = false;
            this.ShowMinimizeBox = false;
            this.ShowExitBox = true;
        }

        /// <summary>
        /// Passing true disables Remove and the description box, so the dialog can only be viewed
        /// and closed.
        /// </summary>
        public frmDEParameterMgr(bool readOnlyFlag)
        {
            InitializeComponent();

            this.ShowMaximizeBox = false;
            this.ShowMinimizeBox = false;
            this.ShowExitBox = true;

            if (readOnlyFlag == true)
                this.DisableParameterManager();
            else
                this.EnableParameterManager();

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The control argument is dereferenced without a check, so it must not be null even when
        /// controlExpression is. Items are appended without clearing the list first.
        /// </summary>
        public void SetDescriptiveExpression(ControlExpression controlExpression, DescriptiveExpression control)
        {
            controlDE = control;
            ce = controlExpression;

            if (controlExpression != null)
            {
                descriptionTextBox.Text = controlExpression.Description;
                expressionTextBox.Text = controlExpression.Expression;
            }
            else
            {
                descriptionTextBox.Text = "";
                expressionTextBox.Text = "";
            }

            {
                List<ParameterStructure> parameters = control.GetParameterList();

                foreach (ParameterStructure param in parameters)
                {
                    // Parameters whose input parameter has no object reference are not shown, so
                    // they cannot be removed here.
                    if (param.GetAssociatedInputParameter().objectReference != null)
                    {
                        ParameterDisplay parm;
                        // This ID string is what RemoveParamButton_Click later passes to
                        // RemoveParameter, so display text and removal key must stay the same
                        // value.
                        parm.parameterName = DescriptiveExpression.GetParameterID(param.ParameterName);
                        parm.parameter = param.GetAssociatedInputParameter();

                        parameterBox.Items.Add(parm);
                    }
                }
            }

            // Set last, after the text box assignments above have already raised TextChanged.
            initFlag = true;
        }
        #endregion

        #region Private Methods
        private void ParamMgrOKButton_Click(object sender, EventArgs e)
        {
            if (ce != null)
            {
                // The description is written back whenever it differs, independent of
                // modifiedFlag.
                if (ce.Description != descriptionTextBox.Text)
                    ce.Description = descriptionTextBox.Text;
            }

            if (modifiedFlag == true)
                this.DialogResult = DialogResult.Yes;
            else
                this.DialogResult = DialogResult.No;
            this.Close();
        }

        private void RemoveParamButton_Click(object sender, EventArgs e)
        {
            if (parameterBox.SelectedIndex >= 0)
            {
                int i = parameterBox.SelectedIndex;
                // The model is updated before the list item is removed, so index i still refers to
                // the selected entry.
                ParameterDisplay parm = (ParameterDisplay)parameterBox.Items[i];
                controlDE.RemoveParameter(parm.parameterName);

                // If there are no more parameters for the expression, default the expression back to the original
                if (controlDE.GetParameterHashTable().Count == 0)
                    controlDE.SetExpression(controlDE.OriginalExpression);

                parameterBox.Items.RemoveAt(i);
                modifiedFlag = true;
            }
        }

        private void frmDEParameterMgr_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Enter in the description box behaves like clicking OK.
        /// </summary>
        private void descriptionTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    ParamMgrOKButton_Click(sender, e);
                    break;
            }
        }

        private void descriptionTextBox_TextChanged(object sender, EventArgs e)
        {
            if (initFlag == true)
                modifiedFlag = true;
        }

        private void DisableParameterManager()
        {
            RemoveParamButton.Enabled = false;
            descriptionTextBox.Enabled = false;
        }

        private void EnableParameterManager()
        {
            RemoveParamButton.Enabled = true;
            descriptionTextBox.Enabled = true;
        }
        #endregion

        #region Dispose Override
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer Controls

        /// <summary>
        /// KeyPreview lets the form's KeyDown see Escape before the focused control does.
        /// </summary>
        private void InitializeComponent()
        {
            this.parameterBox = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.descriptionTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.RemoveParamButton = new System.Windows.Forms.Button();
            this.ParamMgrOKButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.expressionTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            //parameterBox
            //
            this.parameterBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right))));
            this.parameterBox.FormattingEnabled = true;
            this.parameterBox.Location = new System.Drawing.Point(12, 182);
            this.parameterBox.Name = "parameterBox";
            this.parameterBox.ScrollAlwaysVisible = true;
            this.parameterBox.Size = new System.Drawing.Size(311, 121);
            this.parameterBox.TabIndex = 0;
            //
            //label2
            //
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(9, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Control Style Description:";
            //
            //descriptionTextBox
            //
            this.descriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right))));
            this.descriptionTextBox.Location = new System.Drawing.Point(12, 61);
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.Size = new System.Drawing.Size(311, 20);
            this.descriptionTextBox.TabIndex = 3;
            this.descriptionTextBox.TextChanged += new System.EventHandler(this.descriptionTextBox_TextChanged);
            this.descriptionTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.descriptionTextBox_KeyDown);
            //
            //label3
            //
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(9, 157);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(203, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Applied Parameters to Control Expression:";
            //
            //RemoveParamButton
            //
            this.RemoveParamButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveParamButton.Location = new System.Drawing.Point(249, 309);
            this.RemoveParamButton.Name = "RemoveParamButton";
            this.RemoveParamButton.Size = new System.Drawing.Size(74, 22);
            this.RemoveParamButton.TabIndex = 5;
            this.RemoveParamButton.Text = "&Remove";
            this.RemoveParamButton.UseVisualStyleBackColor = true;
            this.RemoveParamButton.Click += new System.EventHandler(this.RemoveParamButton_Click);
            //
            //ParamMgrOKButton
            //
            this.ParamMgrOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.ParamMgrOKButton.Location = new System.Drawing.Point(130, 340);
            this.ParamMgrOKButton.Name = "ParamMgrOKButton";
            this.ParamMgrOKButton.Size = new System.Drawing.Size(76, 22);
            this.ParamMgrOKButton.TabIndex = 6;
            this.ParamMgrOKButton.Text = "&OK";
            this.ParamMgrOKButton.UseVisualStyleBackColor = true;
            this.ParamMgrOKButton.Click += new System.EventHandler(this.ParamMgrOKButton_Click);
            //
            //label1
            //
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(9, 93);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Expression:";
            //
            //expressionTextBox
            //
            this.expressionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right))));
            this.expressionTextBox.BackColor = System.Drawing.SystemColors.ControlLight;
            this.expressionTextBox.Location = new System.Drawing.Point(12, 109);
            this.expressionTextBox.Name = "expressionTextBox";
            this.expressionTextBox.ReadOnly = true;
            this.expressionTextBox.Size = new System.Drawing.Size(311, 20);
            this.expressionTextBox.TabIndex = 8;
            //
            //frmDEParameterMgr
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(338, 374);
            this.Controls.Add(this.ParamMgrOKButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.parameterBox);
            this.Controls.Add(this.descriptionTextBox);
            this.Controls.Add(this.expressionTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.RemoveParamButton);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDEParameterMgr";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Parameter Manager";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDEParameterMgr_KeyDown);
            this.Controls.SetChildIndex(this.RemoveParamButton, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.expressionTextBox, 0);
            this.Controls.SetChildIndex(this.descriptionTextBox, 0);
            this.Controls.SetChildIndex(this.parameterBox, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.ParamMgrOKButton, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
