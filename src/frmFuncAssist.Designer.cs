namespace TallyConsoleApplication
{
    partial class frmFuncAssist
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.funcListBox = new System.Windows.Forms.ListBox();
            this.funcUsageTextBox = new System.Windows.Forms.RichTextBox();
            this.funcDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.funcPanel = new System.Windows.Forms.Panel();
            this.expressionBox = new System.Windows.Forms.RichTextBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.braceValidateButton = new Glass.GlassButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnFontSize = new System.Windows.Forms.Button();
            this.contextMSFontSize = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.smallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.funcPanel.SuspendLayout();
            this.contextMSFontSize.SuspendLayout();
            this.SuspendLayout();
            // 
            // funcListBox
            // 
            this.funcListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.funcListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.funcListBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.funcListBox.FormattingEnabled = true;
            this.funcListBox.ItemHeight = 15;
            this.funcListBox.Location = new System.Drawing.Point(13, 79);
            this.funcListBox.Name = "funcListBox";
            this.funcListBox.ScrollAlwaysVisible = true;
            this.funcListBox.Size = new System.Drawing.Size(101, 154);
            this.funcListBox.TabIndex = 0;
            this.funcListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.funcListBox_DrawItem);
            this.funcListBox.SelectedIndexChanged += new System.EventHandler(this.funcListBox_SelectedIndexChanged);
            this.funcListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.funcListBox_MouseDoubleClick);
            // 
            // funcUsageTextBox
            // 
            this.funcUsageTextBox.BackColor = System.Drawing.Color.White;
            this.funcUsageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.funcUsageTextBox.DetectUrls = false;
            this.funcUsageTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.funcUsageTextBox.ForeColor = System.Drawing.Color.Black;
            this.funcUsageTextBox.Location = new System.Drawing.Point(0, 0);
            this.funcUsageTextBox.Name = "funcUsageTextBox";
            this.funcUsageTextBox.ReadOnly = true;
            this.funcUsageTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
            this.funcUsageTextBox.Size = new System.Drawing.Size(447, 47);
            this.funcUsageTextBox.TabIndex = 1;
            this.funcUsageTextBox.Text = "";
            this.funcUsageTextBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.funcUsageTextBox_MouseClick);
            // 
            // funcDescriptionTextBox
            // 
            this.funcDescriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.funcDescriptionTextBox.BackColor = System.Drawing.Color.Ivory;
            this.funcDescriptionTextBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.funcDescriptionTextBox.ForeColor = System.Drawing.Color.Black;
            this.funcDescriptionTextBox.Location = new System.Drawing.Point(119, 132);
            this.funcDescriptionTextBox.Multiline = true;
            this.funcDescriptionTextBox.Name = "funcDescriptionTextBox";
            this.funcDescriptionTextBox.ReadOnly = true;
            this.funcDescriptionTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.funcDescriptionTextBox.Size = new System.Drawing.Size(449, 101);
            this.funcDescriptionTextBox.TabIndex = 2;
            this.funcDescriptionTextBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.funcDescriptionTextBox_MouseClick);
            // 
            // funcPanel
            // 
            this.funcPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.funcPanel.BackColor = System.Drawing.Color.Transparent;
            this.funcPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.funcPanel.Controls.Add(this.funcUsageTextBox);
            this.funcPanel.Location = new System.Drawing.Point(119, 78);
            this.funcPanel.Name = "funcPanel";
            this.funcPanel.Size = new System.Drawing.Size(449, 49);
            this.funcPanel.TabIndex = 3;
            this.funcPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.funcPanel_MouseClick);
            // 
            // expressionBox
            // 
            this.expressionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.expressionBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.expressionBox.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expressionBox.Location = new System.Drawing.Point(12, 45);
            this.expressionBox.Name = "expressionBox";
            this.expressionBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.expressionBox.Size = new System.Drawing.Size(520, 27);
            this.expressionBox.TabIndex = 25;
            this.expressionBox.Text = "";
            this.expressionBox.WordWrap = false;
            this.expressionBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.expressionBox_MouseClick);
            this.expressionBox.TextChanged += new System.EventHandler(this.expressionBox_TextChanged);
            this.expressionBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.expressionBox_KeyDown);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(215, 247);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 26;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(296, 247);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 27;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // braceValidateButton
            // 
            this.braceValidateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.braceValidateButton.BackColor = System.Drawing.Color.SteelBlue;
            this.braceValidateButton.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.braceValidateButton.Location = new System.Drawing.Point(538, 43);
            this.braceValidateButton.Name = "braceValidateButton";
            this.braceValidateButton.Size = new System.Drawing.Size(32, 29);
            this.braceValidateButton.TabIndex = 28;
            this.braceValidateButton.Text = "( )";
            this.braceValidateButton.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnFontSize
            // 
            this.btnFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFontSize.ContextMenuStrip = this.contextMSFontSize;
            this.btnFontSize.Image = new System.Drawing.Bitmap(16, 16);
            this.btnFontSize.Location = new System.Drawing.Point(530, 247);
            this.btnFontSize.Name = "btnFontSize";
            this.btnFontSize.Size = new System.Drawing.Size(37, 23);
            this.btnFontSize.TabIndex = 29;
            this.btnFontSize.UseVisualStyleBackColor = true;
            this.btnFontSize.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnFontSize_MouseClick);
            // 
            // contextMSFontSize
            // 
            this.contextMSFontSize.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smallToolStripMenuItem,
            this.normalToolStripMenuItem,
            this.largeToolStripMenuItem});
            this.contextMSFontSize.Name = "contextMSFontSize";
            this.contextMSFontSize.Size = new System.Drawing.Size(132, 94);
            // 
            // smallToolStripMenuItem
            // 
            this.smallToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.smallToolStripMenuItem.Name = "smallToolStripMenuItem";
            this.smallToolStripMenuItem.Size = new System.Drawing.Size(131, 30);
            this.smallToolStripMenuItem.Text = "Small";
            this.smallToolStripMenuItem.Click += new System.EventHandler(this.smallToolStripMenuItem_Click);
            // 
            // normalToolStripMenuItem
            // 
            this.normalToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.normalToolStripMenuItem.Name = "normalToolStripMenuItem";
            this.normalToolStripMenuItem.Size = new System.Drawing.Size(131, 30);
            this.normalToolStripMenuItem.Text = "Normal";
            this.normalToolStripMenuItem.Click += new System.EventHandler(this.normalToolStripMenuItem_Click);
            // 
            // largeToolStripMenuItem
            // 
            this.largeToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.largeToolStripMenuItem.Name = "largeToolStripMenuItem";
            this.largeToolStripMenuItem.Size = new System.Drawing.Size(131, 30);
            this.largeToolStripMenuItem.Text = "Large";
            this.largeToolStripMenuItem.Click += new System.EventHandler(this.largeToolStripMenuItem_Click);
            // 
            // frmFuncAssist
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(580, 282);
            this.Controls.Add(this.braceValidateButton);
            this.Controls.Add(this.btnFontSize);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.expressionBox);
            this.Controls.Add(this.funcPanel);
            this.Controls.Add(this.funcDescriptionTextBox);
            this.Controls.Add(this.funcListBox);
            this.Location = new System.Drawing.Point(500, 500);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFuncAssist";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Function Assistant";
            this.Activated += new System.EventHandler(this.frmFuncAssist_Activated);
            this.Shown += new System.EventHandler(this.frmFuncAssist_Shown);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmFuncAssist_MouseClick);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.frmFuncAssist_PreviewKeyDown);
            this.Resize += new System.EventHandler(this.frmFuncAssist_Resize);
            this.Controls.SetChildIndex(this.funcListBox, 0);
            this.Controls.SetChildIndex(this.funcDescriptionTextBox, 0);
            this.Controls.SetChildIndex(this.funcPanel, 0);
            this.Controls.SetChildIndex(this.expressionBox, 0);
            this.Controls.SetChildIndex(this.OKButton, 0);
            this.Controls.SetChildIndex(this.cancelButton, 0);
            this.Controls.SetChildIndex(this.btnFontSize, 0);
            this.Controls.SetChildIndex(this.braceValidateButton, 0);
            this.funcPanel.ResumeLayout(false);
            this.contextMSFontSize.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ListBox funcListBox;
        private System.Windows.Forms.RichTextBox funcUsageTextBox;
        private System.Windows.Forms.TextBox funcDescriptionTextBox;
        private System.Windows.Forms.Panel funcPanel;
        private System.Windows.Forms.RichTextBox expressionBox;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button cancelButton;
        private Glass.GlassButton braceValidateButton;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnFontSize;
        private System.Windows.Forms.ContextMenuStrip contextMSFontSize;
        private System.Windows.Forms.ToolStripMenuItem smallToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem normalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem largeToolStripMenuItem;
    }
}
