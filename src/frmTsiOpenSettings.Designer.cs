namespace TallyConsoleApplication
{
    partial class frmTsiOpenSettings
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
            this.frmTsiOpenSettingName_Label = new System.Windows.Forms.Label();
            this.frmTsiOpenSettingIP1_Label = new System.Windows.Forms.Label();
            this.frmTsiOpenSettingIP2_Label = new System.Windows.Forms.Label();
            this.frmTsiOpenSettingName_Text = new System.Windows.Forms.TextBox();
            this.frmTsiOpenSettingIP2_Text = new System.Windows.Forms.TextBox();
            this.frmTsiOpenSettingIP1_Text = new System.Windows.Forms.TextBox();
            this.frmTsiOpenSettingOK_Button = new System.Windows.Forms.Button();
            this.frmTsiOpenSettingCancel_Button = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // frmTsiOpenSettingName_Label
            // 
            this.frmTsiOpenSettingName_Label.AutoSize = true;
            this.frmTsiOpenSettingName_Label.Location = new System.Drawing.Point(12, 15);
            this.frmTsiOpenSettingName_Label.Name = "frmTsiOpenSettingName_Label";
            this.frmTsiOpenSettingName_Label.Size = new System.Drawing.Size(55, 13);
            this.frmTsiOpenSettingName_Label.TabIndex = 0;
            this.frmTsiOpenSettingName_Label.Text = "TSI Name";
            // 
            // frmTsiOpenSettingIP1_Label
            // 
            this.frmTsiOpenSettingIP1_Label.AutoSize = true;
            this.frmTsiOpenSettingIP1_Label.Location = new System.Drawing.Point(12, 45);
            this.frmTsiOpenSettingIP1_Label.Name = "frmTsiOpenSettingIP1_Label";
            this.frmTsiOpenSettingIP1_Label.Size = new System.Drawing.Size(66, 13);
            this.frmTsiOpenSettingIP1_Label.TabIndex = 0;
            this.frmTsiOpenSettingIP1_Label.Text = "IP address 1";
            // 
            // frmTsiOpenSettingIP2_Label
            // 
            this.frmTsiOpenSettingIP2_Label.AutoSize = true;
            this.frmTsiOpenSettingIP2_Label.Location = new System.Drawing.Point(12, 80);
            this.frmTsiOpenSettingIP2_Label.Name = "frmTsiOpenSettingIP2_Label";
            this.frmTsiOpenSettingIP2_Label.Size = new System.Drawing.Size(66, 13);
            this.frmTsiOpenSettingIP2_Label.TabIndex = 0;
            this.frmTsiOpenSettingIP2_Label.Text = "IP address 2";
            // 
            // frmTsiOpenSettingName_Text
            // 
            this.frmTsiOpenSettingName_Text.Location = new System.Drawing.Point(102, 12);
            this.frmTsiOpenSettingName_Text.Name = "frmTsiOpenSettingName_Text";
            this.frmTsiOpenSettingName_Text.Size = new System.Drawing.Size(182, 20);
            this.frmTsiOpenSettingName_Text.TabIndex = 0;
            this.frmTsiOpenSettingName_Text.TextChanged += new System.EventHandler(this.frmTsiOpenSettingName_Text_Changed);
            // 
            // frmTsiOpenSettingIP2_Text
            // 
            this.frmTsiOpenSettingIP2_Text.Location = new System.Drawing.Point(102, 80);
            this.frmTsiOpenSettingIP2_Text.Name = "frmTsiOpenSettingIP2_Text";
            this.frmTsiOpenSettingIP2_Text.Size = new System.Drawing.Size(182, 20);
            this.frmTsiOpenSettingIP2_Text.TabIndex = 2;
            this.frmTsiOpenSettingIP2_Text.TextChanged += new System.EventHandler(this.frmTsiOpenSettingIP2_Text_Changed);
            // 
            // frmTsiOpenSettingIP1_Text
            // 
            this.frmTsiOpenSettingIP1_Text.Location = new System.Drawing.Point(102, 45);
            this.frmTsiOpenSettingIP1_Text.Name = "frmTsiOpenSettingIP1_Text";
            this.frmTsiOpenSettingIP1_Text.Size = new System.Drawing.Size(182, 20);
            this.frmTsiOpenSettingIP1_Text.TabIndex = 1;
            this.frmTsiOpenSettingIP1_Text.TextChanged += new System.EventHandler(this.frmTsiOpenSettingIP1_Text_Changed);
            // 
            // frmTsiOpenSettingOK_Button
            // 
            this.frmTsiOpenSettingOK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.frmTsiOpenSettingOK_Button.Location = new System.Drawing.Point(102, 111);
            this.frmTsiOpenSettingOK_Button.Name = "frmTsiOpenSettingOK_Button";
            this.frmTsiOpenSettingOK_Button.Size = new System.Drawing.Size(75, 23);
            this.frmTsiOpenSettingOK_Button.TabIndex = 3;
            this.frmTsiOpenSettingOK_Button.Text = "OK";
            this.frmTsiOpenSettingOK_Button.UseVisualStyleBackColor = true;
            this.frmTsiOpenSettingOK_Button.Click += new System.EventHandler(this.frmTsiOpenSettingOK_Button_Clicked);
            // 
            // frmTsiOpenSettingCancel_Button
            // 
            this.frmTsiOpenSettingCancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.frmTsiOpenSettingCancel_Button.Location = new System.Drawing.Point(209, 111);
            this.frmTsiOpenSettingCancel_Button.Name = "frmTsiOpenSettingCancel_Button";
            this.frmTsiOpenSettingCancel_Button.Size = new System.Drawing.Size(75, 23);
            this.frmTsiOpenSettingCancel_Button.TabIndex = 4;
            this.frmTsiOpenSettingCancel_Button.Text = "Cancel";
            this.frmTsiOpenSettingCancel_Button.UseVisualStyleBackColor = true;
            this.frmTsiOpenSettingCancel_Button.Click += new System.EventHandler(this.frmTsiOpenSettingCancel_Button_Clicked);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(291, 47);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(15, 14);
            this.checkBox1.TabIndex = 3;
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new System.Drawing.Point(291, 80);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(15, 14);
            this.checkBox2.TabIndex = 4;
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // frmTsiOpenSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 151);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.frmTsiOpenSettingCancel_Button);
            this.Controls.Add(this.frmTsiOpenSettingOK_Button);
            this.Controls.Add(this.frmTsiOpenSettingIP1_Text);
            this.Controls.Add(this.frmTsiOpenSettingIP2_Text);
            this.Controls.Add(this.frmTsiOpenSettingName_Text);
            this.Controls.Add(this.frmTsiOpenSettingIP2_Label);
            this.Controls.Add(this.frmTsiOpenSettingIP1_Label);
            this.Controls.Add(this.frmTsiOpenSettingName_Label);
            this.Name = "frmTsiOpenSettings";
            this.Text = "TSI Access Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label frmTsiOpenSettingName_Label;
        private System.Windows.Forms.Label frmTsiOpenSettingIP1_Label;
        private System.Windows.Forms.Label frmTsiOpenSettingIP2_Label;
        private System.Windows.Forms.TextBox frmTsiOpenSettingName_Text;
        private System.Windows.Forms.TextBox frmTsiOpenSettingIP2_Text;
        private System.Windows.Forms.TextBox frmTsiOpenSettingIP1_Text;
        private System.Windows.Forms.Button frmTsiOpenSettingOK_Button;
        private System.Windows.Forms.Button frmTsiOpenSettingCancel_Button;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
    }
}
