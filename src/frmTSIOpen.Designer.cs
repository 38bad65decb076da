namespace TallyConsoleApplication
{
    partial class frmTSIOpen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.frmTSIListView = new System.Windows.Forms.TreeView();
            this.frmTSIFileView = new System.Windows.Forms.TreeView();
            this.frmTSIOpenAddButton = new System.Windows.Forms.Button();
            this.frmTSIOpenDeleteButton = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.frmTSIFileRename_TextBox = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.frmTSIOpenButton = new System.Windows.Forms.Button();
            this.frmTSICopyAs_Button = new System.Windows.Forms.Button();
            this.frmTSIRename_Button = new System.Windows.Forms.Button();
            this.frmTSISelect_Button = new System.Windows.Forms.Button();
            this.frmTSIDelete_Button = new System.Windows.Forms.Button();
            this.frmTsiLoadUpload_Button = new System.Windows.Forms.Button();
            this.AddTSIToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.frmTsiLoadDownload_Button = new System.Windows.Forms.Button();
            this.TSIConfigAutoSelect_Checkbox = new System.Windows.Forms.CheckBox();
            this.frmTSIOpenExpand_button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // frmTSIListView
            // 
            this.frmTSIListView.HideSelection = false;
            this.frmTSIListView.Location = new System.Drawing.Point(13, 13);
            this.frmTSIListView.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIListView.Name = "frmTSIListView";
            this.frmTSIListView.Size = new System.Drawing.Size(173, 242);
            this.frmTSIListView.Sorted = true;
            this.frmTSIListView.TabIndex = 0;
            this.frmTSIListView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.frmTSIOpenTSINode_Selected);
            // 
            // frmTSIFileView
            // 
            this.frmTSIFileView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.frmTSIFileView.HideSelection = false;
            this.frmTSIFileView.Location = new System.Drawing.Point(192, 12);
            this.frmTSIFileView.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIFileView.Name = "frmTSIFileView";
            this.frmTSIFileView.Size = new System.Drawing.Size(178, 177);
            this.frmTSIFileView.Sorted = true;
            this.frmTSIFileView.TabIndex = 1;
            this.frmTSIFileView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.frmTSIFileView_AfterSelect);
            // 
            // frmTSIOpenAddButton
            // 
            this.frmTSIOpenAddButton.Location = new System.Drawing.Point(13, 261);
            this.frmTSIOpenAddButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIOpenAddButton.Name = "frmTSIOpenAddButton";
            this.frmTSIOpenAddButton.Size = new System.Drawing.Size(36, 27);
            this.frmTSIOpenAddButton.TabIndex = 5;
            this.frmTSIOpenAddButton.Text = "+";
            this.frmTSIOpenAddButton.UseVisualStyleBackColor = true;
            this.frmTSIOpenAddButton.Click += new System.EventHandler(this.frmTSIOpenAddButton_Click);
            // 
            // frmTSIOpenDeleteButton
            // 
            this.frmTSIOpenDeleteButton.Location = new System.Drawing.Point(55, 261);
            this.frmTSIOpenDeleteButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIOpenDeleteButton.Name = "frmTSIOpenDeleteButton";
            this.frmTSIOpenDeleteButton.Size = new System.Drawing.Size(36, 27);
            this.frmTSIOpenDeleteButton.TabIndex = 6;
            this.frmTSIOpenDeleteButton.Text = "-";
            this.frmTSIOpenDeleteButton.UseVisualStyleBackColor = true;
            this.frmTSIOpenDeleteButton.Click += new System.EventHandler(this.frmTSIOpenDeleteButton_Click);
            // 
            // button1
            // 
            this.button1.Image = new System.Drawing.Bitmap(16, 16);
            this.button1.Location = new System.Drawing.Point(13, 295);
            this.button1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(36, 27);
            this.button1.TabIndex = 8;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.frmTSIOpenSettingsButton_Click);
            // 
            // frmTSIFileRename_TextBox
            // 
            this.frmTSIFileRename_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.frmTSIFileRename_TextBox.Location = new System.Drawing.Point(193, 235);
            this.frmTSIFileRename_TextBox.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIFileRename_TextBox.Name = "frmTSIFileRename_TextBox";
            this.frmTSIFileRename_TextBox.Size = new System.Drawing.Size(178, 20);
            this.frmTSIFileRename_TextBox.TabIndex = 4;
            this.frmTSIFileRename_TextBox.TextChanged += new System.EventHandler(this.frmTSIFileRename_TextBox_Changed);
            // 
            // button3
            // 
            this.button3.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button3.Location = new System.Drawing.Point(108, 295);
            this.button3.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(78, 27);
            this.button3.TabIndex = 12;
            this.button3.Text = "Done";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.frmTSIOpenCancelButton_Click);
            // 
            // frmTSIOpenButton
            // 
            this.frmTSIOpenButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.frmTSIOpenButton.Enabled = false;
            this.frmTSIOpenButton.Location = new System.Drawing.Point(193, 195);
            this.frmTSIOpenButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIOpenButton.Name = "frmTSIOpenButton";
            this.frmTSIOpenButton.Size = new System.Drawing.Size(55, 27);
            this.frmTSIOpenButton.TabIndex = 2;
            this.frmTSIOpenButton.Text = "Open";
            this.frmTSIOpenButton.UseVisualStyleBackColor = true;
            this.frmTSIOpenButton.Click += new System.EventHandler(this.frmTSIOpenButton_Click);
            // 
            // frmTSICopyAs_Button
            // 
            this.frmTSICopyAs_Button.Enabled = false;
            this.frmTSICopyAs_Button.Location = new System.Drawing.Point(193, 261);
            this.frmTSICopyAs_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSICopyAs_Button.Name = "frmTSICopyAs_Button";
            this.frmTSICopyAs_Button.Size = new System.Drawing.Size(55, 27);
            this.frmTSICopyAs_Button.TabIndex = 9;
            this.frmTSICopyAs_Button.Text = "Copy to";
            this.frmTSICopyAs_Button.UseVisualStyleBackColor = true;
            this.frmTSICopyAs_Button.Click += new System.EventHandler(this.frmTSICopyAsButton_Click);
            // 
            // frmTSIRename_Button
            // 
            this.frmTSIRename_Button.Enabled = false;
            this.frmTSIRename_Button.Location = new System.Drawing.Point(254, 261);
            this.frmTSIRename_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIRename_Button.Name = "frmTSIRename_Button";
            this.frmTSIRename_Button.Size = new System.Drawing.Size(55, 27);
            this.frmTSIRename_Button.TabIndex = 10;
            this.frmTSIRename_Button.Text = "Rename";
            this.frmTSIRename_Button.UseVisualStyleBackColor = true;
            this.frmTSIRename_Button.Click += new System.EventHandler(this.frmTSIRenameButton_Click);
            // 
            // frmTSISelect_Button
            // 
            this.frmTSISelect_Button.Enabled = false;
            this.frmTSISelect_Button.Location = new System.Drawing.Point(254, 195);
            this.frmTSISelect_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSISelect_Button.Name = "frmTSISelect_Button";
            this.frmTSISelect_Button.Size = new System.Drawing.Size(55, 27);
            this.frmTSISelect_Button.TabIndex = 3;
            this.frmTSISelect_Button.Text = "Select";
            this.frmTSISelect_Button.UseVisualStyleBackColor = true;
            this.frmTSISelect_Button.Click += new System.EventHandler(this.frmTSISelect_Button_Click);
            // 
            // frmTSIDelete_Button
            // 
            this.frmTSIDelete_Button.Enabled = false;
            this.frmTSIDelete_Button.Location = new System.Drawing.Point(314, 195);
            this.frmTSIDelete_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIDelete_Button.Name = "frmTSIDelete_Button";
            this.frmTSIDelete_Button.Size = new System.Drawing.Size(55, 27);
            this.frmTSIDelete_Button.TabIndex = 11;
            this.frmTSIDelete_Button.Text = "Delete";
            this.frmTSIDelete_Button.UseVisualStyleBackColor = true;
            this.frmTSIDelete_Button.Click += new System.EventHandler(this.frmTSIFileDelete_Button_Click);
            // 
            // frmTsiLoadUpload_Button
            // 
            this.frmTsiLoadUpload_Button.Image = global::TallyConsoleApplication.Properties.Resources.arrow_up;
            this.frmTsiLoadUpload_Button.Location = new System.Drawing.Point(150, 261);
            this.frmTsiLoadUpload_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTsiLoadUpload_Button.Name = "frmTsiLoadUpload_Button";
            this.frmTsiLoadUpload_Button.Size = new System.Drawing.Size(36, 27);
            this.frmTsiLoadUpload_Button.TabIndex = 7;
            this.frmTsiLoadUpload_Button.UseVisualStyleBackColor = true;
            this.frmTsiLoadUpload_Button.Click += new System.EventHandler(this.frmTSIUploadButton_Click);
            // 
            // AddTSIToolTip
            // 
            this.AddTSIToolTip.ToolTipTitle = "Add TSI to list";
            this.AddTSIToolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // frmTsiLoadDownload_Button
            // 
            this.frmTsiLoadDownload_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.frmTsiLoadDownload_Button.Image = global::TallyConsoleApplication.Properties.Resources.arrow_down;
            this.frmTsiLoadDownload_Button.Location = new System.Drawing.Point(108, 261);
            this.frmTsiLoadDownload_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTsiLoadDownload_Button.Name = "frmTsiLoadDownload_Button";
            this.frmTsiLoadDownload_Button.Size = new System.Drawing.Size(36, 27);
            this.frmTsiLoadDownload_Button.TabIndex = 13;
            this.frmTsiLoadDownload_Button.UseVisualStyleBackColor = true;
            this.frmTsiLoadDownload_Button.Click += new System.EventHandler(this.frmTSIDownloadButton_Click);
            // 
            // TSIConfigAutoSelect_Checkbox
            // 
            this.TSIConfigAutoSelect_Checkbox.AutoSize = true;
            this.TSIConfigAutoSelect_Checkbox.Location = new System.Drawing.Point(193, 300);
            this.TSIConfigAutoSelect_Checkbox.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TSIConfigAutoSelect_Checkbox.Name = "TSIConfigAutoSelect_Checkbox";
            this.TSIConfigAutoSelect_Checkbox.Size = new System.Drawing.Size(170, 17);
            this.TSIConfigAutoSelect_Checkbox.TabIndex = 14;
            this.TSIConfigAutoSelect_Checkbox.Text = "Select configuration on upload";
            this.TSIConfigAutoSelect_Checkbox.UseVisualStyleBackColor = true;
            this.TSIConfigAutoSelect_Checkbox.CheckedChanged += new System.EventHandler(this.TSIConfigAutoSelect_Checkbox_Changed);
            // 
            // frmTSIOpenExpand_button
            // 
            this.frmTSIOpenExpand_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.frmTSIOpenExpand_button.Location = new System.Drawing.Point(55, 295);
            this.frmTSIOpenExpand_button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIOpenExpand_button.Name = "frmTSIOpenExpand_button";
            this.frmTSIOpenExpand_button.Size = new System.Drawing.Size(36, 27);
            this.frmTSIOpenExpand_button.TabIndex = 15;
            this.frmTSIOpenExpand_button.UseVisualStyleBackColor = true;
            this.frmTSIOpenExpand_button.Click += new System.EventHandler(this.frmTSIOpenExpand_Click);
            // 
            // frmTSIOpen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(382, 334);
            this.Controls.Add(this.frmTSIOpenExpand_button);
            this.Controls.Add(this.TSIConfigAutoSelect_Checkbox);
            this.Controls.Add(this.frmTsiLoadDownload_Button);
            this.Controls.Add(this.frmTsiLoadUpload_Button);
            this.Controls.Add(this.frmTSIDelete_Button);
            this.Controls.Add(this.frmTSISelect_Button);
            this.Controls.Add(this.frmTSIRename_Button);
            this.Controls.Add(this.frmTSICopyAs_Button);
            this.Controls.Add(this.frmTSIOpenButton);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.frmTSIFileRename_TextBox);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.frmTSIOpenDeleteButton);
            this.Controls.Add(this.frmTSIOpenAddButton);
            this.Controls.Add(this.frmTSIFileView);
            this.Controls.Add(this.frmTSIListView);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MaximumSize = new System.Drawing.Size(500, 379);
            this.MinimumSize = new System.Drawing.Size(8, 353);
            this.Name = "frmTSIOpen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Remote Config";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTSIOpen_FormClosing);
            this.Load += new System.EventHandler(this.frmTSIOpen_Load);
            this.ResizeEnd += new System.EventHandler(this.frmTSIOpen_resized);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView frmTSIListView;
        private System.Windows.Forms.TreeView frmTSIFileView;
        private System.Windows.Forms.Button frmTSIOpenAddButton;
        private System.Windows.Forms.Button frmTSIOpenDeleteButton;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox frmTSIFileRename_TextBox;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button frmTSIOpenButton;
        private System.Windows.Forms.Button frmTSICopyAs_Button;
        private System.Windows.Forms.Button frmTSIRename_Button;
        private System.Windows.Forms.Button frmTSISelect_Button;
        private System.Windows.Forms.Button frmTSIDelete_Button;
        private System.Windows.Forms.Button frmTsiLoadUpload_Button;
        private System.Windows.Forms.ToolTip AddTSIToolTip;
        private System.Windows.Forms.Button frmTsiLoadDownload_Button;
        private System.Windows.Forms.CheckBox TSIConfigAutoSelect_Checkbox;
        private System.Windows.Forms.Button frmTSIOpenExpand_button;
    }
}
