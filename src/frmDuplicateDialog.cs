using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Asked by Tables.Merge/Insert when an entry being merged has the name of one already loaded
    /// from another file. The answer is read from DuplicateDialogResult: ORIGINAL replaces this
    /// entry, SKIP keeps the loaded one, REPLACE_ALL and SKIP_ALL also answer the following
    /// duplicates (only those of the same table when "current table only" is ticked), CANCEL stops
    /// the merge. The merge runs on a worker thread, so ShowDialog shows the form on the UI thread.
    /// </summary>
    public class frmDuplicateDialog : Form
    {
        private Label descriptionLabel;
        private Label existingLabel;
        private Label mergedLabel;
        private TextBox existingTextBox;
        private TextBox mergedTextBox;
        private CheckBox currentTableCheckBox;
        private Button replaceButton;
        private Button replaceAllButton;
        private Button skipButton;
        private Button skipAllButton;
        private Button cancelButton;

        private DuplicateDialogResultTypes _result = DuplicateDialogResultTypes.CANCEL;
        private bool _applyReplaceToAll;
        private bool _applySkipToAll;
        private bool _applyToCurrentTable;
        private string _descriptionText = "";
        private string _existingInfo = "";
        private string _mergedInfo = "";

        public frmDuplicateDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The table that was being merged when the dialog was last asked.
        /// </summary>
        public object LastTable { get; set; }

        public DuplicateDialogResultTypes DuplicateDialogResult
        {
            get { return _result; }
        }

        public bool ApplyReplaceToAll
        {
            get { return _applyReplaceToAll; }
        }

        public bool ApplySkipToAll
        {
            get { return _applySkipToAll; }
        }

        /// <summary>
        /// True when a Replace All or Skip All answer holds only for the table it was given in.
        /// </summary>
        public bool ApplyToCurrentTable
        {
            get { return _applyToCurrentTable; }
        }

        /// <summary>
        /// Clears the "all" answers, so the next duplicate of a new merge is asked again.
        /// </summary>
        public void ResetAllFlags()
        {
            _applyReplaceToAll = false;
            _applySkipToAll = false;
            _applyToCurrentTable = false;
            _result = DuplicateDialogResultTypes.CANCEL;
            LastTable = null;
        }

        public void SetDuplicateDescriptionText(string tableDescription, string entryName)
        {
            _descriptionText = "The " + tableDescription + " table already has an entry named \"" + entryName +
                "\" from another file.  Replace it with the entry being merged?";
        }

        public void PopulateEntryInfo(string existingEntryInfo, string mergedEntryInfo)
        {
            _existingInfo = existingEntryInfo;
            _mergedInfo = mergedEntryInfo;
        }

        /// <summary>
        /// Shows the dialog modally on the main form's thread and returns once it is answered. The
        /// texts set from the worker thread are put into the controls here, on the UI thread.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            Form mainForm = frmTallySystem.mainFormControl;
            if (mainForm != null && mainForm.InvokeRequired)
                return (DialogResult)mainForm.Invoke(new Func<DialogResult>(ShowDialog));

            descriptionLabel.Text = _descriptionText;
            existingTextBox.Text = _existingInfo;
            mergedTextBox.Text = _mergedInfo;
            currentTableCheckBox.Checked = _applyToCurrentTable;
            _result = DuplicateDialogResultTypes.CANCEL;
            return base.ShowDialog();
        }

        private void Answer(DuplicateDialogResultTypes answer)
        {
            _result = answer;
            _applyToCurrentTable = currentTableCheckBox.Checked;
            // A new answer replaces an "all" answer that no longer applied (another table).
            if (answer != DuplicateDialogResultTypes.CANCEL)
            {
                _applyReplaceToAll = (answer == DuplicateDialogResultTypes.REPLACE_ALL);
                _applySkipToAll = (answer == DuplicateDialogResultTypes.SKIP_ALL);
            }
            DialogResult = (answer == DuplicateDialogResultTypes.CANCEL) ? DialogResult.Cancel : DialogResult.OK;
        }

        private void InitializeComponent()
        {
            descriptionLabel = new Label();
            existingLabel = new Label();
            mergedLabel = new Label();
            existingTextBox = new TextBox();
            mergedTextBox = new TextBox();
            currentTableCheckBox = new CheckBox();
            replaceButton = new Button();
            replaceAllButton = new Button();
            skipButton = new Button();
            skipAllButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            descriptionLabel.Location = new Point(12, 9);
            descriptionLabel.Size = new Size(496, 36);

            existingLabel.Text = "Loaded entry:";
            existingLabel.Location = new Point(12, 50);
            existingLabel.Size = new Size(240, 16);

            mergedLabel.Text = "Entry being merged:";
            mergedLabel.Location = new Point(268, 50);
            mergedLabel.Size = new Size(240, 16);

            existingTextBox.Multiline = true;
            existingTextBox.ReadOnly = true;
            existingTextBox.ScrollBars = ScrollBars.Vertical;
            existingTextBox.Location = new Point(12, 69);
            existingTextBox.Size = new Size(240, 120);

            mergedTextBox.Multiline = true;
            mergedTextBox.ReadOnly = true;
            mergedTextBox.ScrollBars = ScrollBars.Vertical;
            mergedTextBox.Location = new Point(268, 69);
            mergedTextBox.Size = new Size(240, 120);

            currentTableCheckBox.Text = "Apply \"All\" answers to the current table only";
            currentTableCheckBox.Location = new Point(12, 197);
            currentTableCheckBox.Size = new Size(496, 20);

            replaceButton.Text = "Replace";
            replaceButton.Location = new Point(12, 226);
            replaceButton.Size = new Size(92, 26);
            replaceButton.Click += delegate { Answer(DuplicateDialogResultTypes.ORIGINAL); };

            replaceAllButton.Text = "Replace All";
            replaceAllButton.Location = new Point(113, 226);
            replaceAllButton.Size = new Size(92, 26);
            replaceAllButton.Click += delegate { Answer(DuplicateDialogResultTypes.REPLACE_ALL); };

            skipButton.Text = "Skip";
            skipButton.Location = new Point(214, 226);
            skipButton.Size = new Size(92, 26);
            skipButton.Click += delegate { Answer(DuplicateDialogResultTypes.SKIP); };

            skipAllButton.Text = "Skip All";
            skipAllButton.Location = new Point(315, 226);
            skipAllButton.Size = new Size(92, 26);
            skipAllButton.Click += delegate { Answer(DuplicateDialogResultTypes.SKIP_ALL); };

            cancelButton.Text = "Cancel Merge";
            cancelButton.Location = new Point(416, 226);
            cancelButton.Size = new Size(92, 26);
            cancelButton.Click += delegate { Answer(DuplicateDialogResultTypes.CANCEL); };

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(520, 264);
            Controls.AddRange(new Control[] { descriptionLabel, existingLabel, mergedLabel, existingTextBox, mergedTextBox,
                currentTableCheckBox, replaceButton, replaceAllButton, skipButton, skipAllButton, cancelButton });
            AcceptButton = replaceButton;
            CancelButton = cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Duplicate Entry";
            Name = "frmDuplicateDialog";
            ResumeLayout(false);
        }
    }
}
