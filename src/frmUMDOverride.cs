using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Edits the override of a UMD from the monitor wall: its override text, its user raw control,
    /// or both (Config.DisplayObjectOverrideMethod). Both start at the UMD's values; a value the
    /// method does not offer stays as the UMD has it. Cancel returns DialogResult.Cancel and the
    /// caller changes nothing.
    /// </summary>
    public class frmUMDOverride : Form
    {
        private readonly UMDDevice umd;

        private Label textLabel;
        private TextBox textOverrideBox;
        private Label rawLabel;
        private TextBox rawControlBox;
        private Button okButton;
        private Button cancelButton;

        public frmUMDOverride(DisplayObjectOverrideTypes overrideType, UMDDevice umdDevice)
        {
            umd = umdDevice;
            InitializeComponent();
            Text = "UMD Override - " + umd.Name;
            textOverrideBox.Text = umd.ControlOverride ?? "";
            rawControlBox.Text = umd.UserDefinedRawControl ?? "";

            bool text = overrideType != DisplayObjectOverrideTypes.RAW_CONTROL;
            bool raw = overrideType != DisplayObjectOverrideTypes.TEXT_OVERRIDE;
            textLabel.Enabled = textOverrideBox.Enabled = text;
            rawLabel.Enabled = rawControlBox.Enabled = raw;
            ActiveControl = text ? textOverrideBox : rawControlBox;
        }

        /// <summary>
        /// The override text (ControlOverride) entered.
        /// </summary>
        public string UserTextOverride
        {
            get { return Entered(textOverrideBox, umd.ControlOverride); }
        }

        /// <summary>
        /// The user raw control (UserDefinedRawControl) entered.
        /// </summary>
        public string UserRawControl
        {
            get { return Entered(rawControlBox, umd.UserDefinedRawControl); }
        }

        /// <summary>
        /// The box's text, or the UMD's value itself while the box is off or shows it unchanged
        /// (an empty box for no value), so the caller sees no change.
        /// </summary>
        private static string Entered(TextBox box, string current)
        {
            return (!box.Enabled || box.Text == (current ?? "")) ? current : box.Text;
        }

        private void InitializeComponent()
        {
            textLabel = new Label();
            textOverrideBox = new TextBox();
            rawLabel = new Label();
            rawControlBox = new TextBox();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            textLabel.AutoSize = true;
            textLabel.Location = new Point(12, 12);
            textLabel.Name = "textLabel";
            textLabel.Text = "Override text:";

            textOverrideBox.Location = new Point(12, 30);
            textOverrideBox.Name = "textOverrideBox";
            textOverrideBox.Size = new Size(360, 20);

            rawLabel.AutoSize = true;
            rawLabel.Location = new Point(12, 60);
            rawLabel.Name = "rawLabel";
            rawLabel.Text = "User raw control:";

            rawControlBox.Location = new Point(12, 78);
            rawControlBox.Name = "rawControlBox";
            rawControlBox.Size = new Size(360, 20);

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(216, 112);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 24);
            okButton.Text = "OK";

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(297, 112);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 24);
            cancelButton.Text = "Cancel";

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(384, 148);
            Controls.AddRange(new Control[] { textLabel, textOverrideBox, rawLabel, rawControlBox, okButton, cancelButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmUMDOverride";
            ShowInTaskbar = false;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
