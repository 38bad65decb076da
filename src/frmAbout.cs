using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Help > About: the application title, version and build.
    /// </summary>
    public class frmAbout : Form
    {
        private Label titleLabel;
        private Label versionLabel;
        private Label buildLabel;
        private Button okButton;

        public frmAbout()
        {
            InitializeComponent();
            titleLabel.Text = Constants.APPLICATION_TITLE;
            versionLabel.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
            buildLabel.Text = "Build date: " + Build.BUILD_DATE + " (" + Build.BUILD_NUMBER + ")";
        }

        private void InitializeComponent()
        {
            titleLabel = new Label();
            versionLabel = new Label();
            buildLabel = new Label();
            okButton = new Button();
            SuspendLayout();

            titleLabel.AutoSize = true;
            titleLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
            titleLabel.Location = new Point(16, 16);
            titleLabel.Name = "titleLabel";

            versionLabel.AutoSize = true;
            versionLabel.Location = new Point(18, 52);
            versionLabel.Name = "versionLabel";

            buildLabel.AutoSize = true;
            buildLabel.Location = new Point(18, 74);
            buildLabel.Name = "buildLabel";

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(226, 108);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 24);
            okButton.Text = "OK";

            AcceptButton = okButton;
            CancelButton = okButton;
            ClientSize = new Size(316, 146);
            Controls.AddRange(new Control[] { titleLabel, versionLabel, buildLabel, okButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmAbout";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "About " + Constants.APPLICATION_TITLE;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
