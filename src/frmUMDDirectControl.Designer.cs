namespace TallyConsoleApplication
{
	partial class frmUMDDirectControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button sendDirectButton;
		private System.Windows.Forms.Button showMenuButton;
		private System.Windows.Forms.GroupBox presetGroupBox;
		private System.Windows.Forms.Label commentLabel;
		private System.Windows.Forms.ListView displaysListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Button selectAllButton;
		private System.Windows.Forms.Button unselectAllButton;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button showSerialButton;
		private System.Windows.Forms.Button disableMenuButton;
		private System.Windows.Forms.Button enableMenuButton;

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
			this.sendDirectButton = new System.Windows.Forms.Button();
			this.showMenuButton = new System.Windows.Forms.Button();
			this.presetGroupBox = new System.Windows.Forms.GroupBox();
			this.disableMenuButton = new System.Windows.Forms.Button();
			this.enableMenuButton = new System.Windows.Forms.Button();
			this.showSerialButton = new System.Windows.Forms.Button();
			this.commentLabel = new System.Windows.Forms.Label();
			this.displaysListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.OKButton = new System.Windows.Forms.Button();
			this.unselectAllButton = new System.Windows.Forms.Button();
			this.selectAllButton = new System.Windows.Forms.Button();
			this.presetGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// sendDirectButton
			// 
			this.sendDirectButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.sendDirectButton.Location = new System.Drawing.Point(421, 12);
			this.sendDirectButton.Name = "sendDirectButton";
			this.sendDirectButton.Size = new System.Drawing.Size(211, 47);
			this.sendDirectButton.TabIndex = 2;
			this.sendDirectButton.Text = "Begin Direct Entry Operation With Selected UMDs";
			this.sendDirectButton.UseVisualStyleBackColor = true;
			this.sendDirectButton.Click += new System.EventHandler(this.sendDirectButton_Click);
			// 
			// showMenuButton
			// 
			this.showMenuButton.Location = new System.Drawing.Point(6, 79);
			this.showMenuButton.Name = "showMenuButton";
			this.showMenuButton.Size = new System.Drawing.Size(96, 24);
			this.showMenuButton.TabIndex = 3;
			this.showMenuButton.Text = "Show Menu";
			this.showMenuButton.UseVisualStyleBackColor = true;
			this.showMenuButton.Click += new System.EventHandler(this.showMenuButton_Click);
			// 
			// presetGroupBox
			// 
			this.presetGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.presetGroupBox.Controls.Add(this.disableMenuButton);
			this.presetGroupBox.Controls.Add(this.enableMenuButton);
			this.presetGroupBox.Controls.Add(this.showSerialButton);
			this.presetGroupBox.Controls.Add(this.showMenuButton);
			this.presetGroupBox.Enabled = false;
			this.presetGroupBox.Location = new System.Drawing.Point(421, 98);
			this.presetGroupBox.Name = "presetGroupBox";
			this.presetGroupBox.Size = new System.Drawing.Size(211, 253);
			this.presetGroupBox.TabIndex = 4;
			this.presetGroupBox.TabStop = false;
			this.presetGroupBox.Text = "Preset Commands";
			// 
			// disableMenuButton
			// 
			this.disableMenuButton.Location = new System.Drawing.Point(6, 49);
			this.disableMenuButton.Name = "disableMenuButton";
			this.disableMenuButton.Size = new System.Drawing.Size(96, 24);
			this.disableMenuButton.TabIndex = 8;
			this.disableMenuButton.Text = "Disable Menu";
			this.disableMenuButton.UseVisualStyleBackColor = true;
			this.disableMenuButton.Click += new System.EventHandler(this.disableMenuButton_Click);
			// 
			// enableMenuButton
			// 
			this.enableMenuButton.Location = new System.Drawing.Point(6, 19);
			this.enableMenuButton.Name = "enableMenuButton";
			this.enableMenuButton.Size = new System.Drawing.Size(96, 24);
			this.enableMenuButton.TabIndex = 7;
			this.enableMenuButton.Text = "Enable Menu";
			this.enableMenuButton.UseVisualStyleBackColor = true;
			this.enableMenuButton.Click += new System.EventHandler(this.enableMenuButton_Click);
			// 
			// showSerialButton
			// 
			this.showSerialButton.Location = new System.Drawing.Point(109, 19);
			this.showSerialButton.Name = "showSerialButton";
			this.showSerialButton.Size = new System.Drawing.Size(96, 24);
			this.showSerialButton.TabIndex = 6;
			this.showSerialButton.Text = "Show Serial #";
			this.showSerialButton.UseVisualStyleBackColor = true;
			this.showSerialButton.Click += new System.EventHandler(this.showSerialButton_Click);
			// 
			// commentLabel
			// 
			this.commentLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.commentLabel.BackColor = System.Drawing.Color.LemonChiffon;
			this.commentLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.commentLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.commentLabel.Location = new System.Drawing.Point(421, 62);
			this.commentLabel.Name = "commentLabel";
			this.commentLabel.Size = new System.Drawing.Size(211, 33);
			this.commentLabel.TabIndex = 5;
			this.commentLabel.Text = "Accepting keystrokes from keyboard. Press Ctrl+F3 when done";
			this.commentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.commentLabel.Visible = false;
			// 
			// displaysListView
			// 
			this.displaysListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader4,
            this.columnHeader2,
            this.columnHeader3});
			this.displaysListView.FullRowSelect = true;
			this.displaysListView.GridLines = true;
			this.displaysListView.HideSelection = false;
			this.displaysListView.Location = new System.Drawing.Point(12, 12);
			this.displaysListView.Name = "displaysListView";
			this.displaysListView.ShowGroups = false;
			this.displaysListView.Size = new System.Drawing.Size(395, 339);
			this.displaysListView.TabIndex = 6;
			this.displaysListView.UseCompatibleStateImageBehavior = false;
			this.displaysListView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Display Name";
			this.columnHeader1.Width = 115;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Port";
			this.columnHeader4.Width = 100;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Serial #";
			this.columnHeader2.Width = 75;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Section #";
			this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader3.Width = 65;
			// 
			// OKButton
			// 
			this.OKButton.Location = new System.Drawing.Point(285, 390);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(80, 26);
			this.OKButton.TabIndex = 9;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// unselectAllButton
			// 
			this.unselectAllButton.Image = global::TallyConsoleApplication.Properties.Resources.unselect_all;
			this.unselectAllButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.unselectAllButton.Location = new System.Drawing.Point(131, 357);
			this.unselectAllButton.Name = "unselectAllButton";
			this.unselectAllButton.Size = new System.Drawing.Size(113, 21);
			this.unselectAllButton.TabIndex = 8;
			this.unselectAllButton.Text = "Unselect All";
			this.unselectAllButton.UseVisualStyleBackColor = true;
			this.unselectAllButton.Click += new System.EventHandler(this.unselectAllButton_Click);
			// 
			// selectAllButton
			// 
			this.selectAllButton.Image = global::TallyConsoleApplication.Properties.Resources.select_all;
			this.selectAllButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.selectAllButton.Location = new System.Drawing.Point(12, 357);
			this.selectAllButton.Name = "selectAllButton";
			this.selectAllButton.Size = new System.Drawing.Size(113, 21);
			this.selectAllButton.TabIndex = 7;
			this.selectAllButton.Text = "Select All";
			this.selectAllButton.UseVisualStyleBackColor = true;
			this.selectAllButton.Click += new System.EventHandler(this.selectAllButton_Click);
			// 
			// frmUMDDirectControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(644, 428);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.unselectAllButton);
			this.Controls.Add(this.selectAllButton);
			this.Controls.Add(this.displaysListView);
			this.Controls.Add(this.commentLabel);
			this.Controls.Add(this.presetGroupBox);
			this.Controls.Add(this.sendDirectButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmUMDDirectControl";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "UMD Direct Entry";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmUMDDirectControl_FormClosing);
			this.Load += new System.EventHandler(this.frmUMDDirectControl_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmUMDDirectControl_KeyDown);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmUMDDirectControl_KeyPress);
			this.presetGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
