using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// File > Properties: the session metadata (Session.metadataEntries) as name/value rows, the
    /// names taken from Session.GetSessionPropertyList. The rows are edited in the grid; OK puts
    /// them back (rows without a name are dropped) and applies a changed DA device name.
    /// </summary>
    public class frmSessionProperties : Form
    {
        private DataGridView propertiesGridView;
        private DataGridViewComboBoxColumn nameColumn;
        private DataGridViewTextBoxColumn valueColumn;
        private Button okButton;
        private Button cancelButton;

        public frmSessionProperties()
        {
            InitializeComponent();
            // Mono makes the form's binding context when the Property combo is first edited, and
            // the grid, rebound then, moves that edit to the first row: the form has one from now.
            BindingContext = new BindingContext();
            foreach (SessionMetadataEntry entry in Session.metadataEntries)
                propertiesGridView.Rows.Add(entry.FieldName, entry.Value);
        }

        private void okButton_Click(object sender, System.EventArgs e)
        {
            propertiesGridView.EndEdit();
            Session.metadataEntries.Clear();
            foreach (DataGridViewRow row in propertiesGridView.Rows)
            {
                SessionMetadataEntry entry = new SessionMetadataEntry((string)row.Cells[0].Value, (string)row.Cells[1].Value);
                if (row.IsNewRow || string.IsNullOrEmpty(entry.FieldName))
                    continue;
                if (entry.FieldName == Session.GetPropertyName(Session.SessionPropertyType.DA_NAME) && entry.Value != Session.DADeviceName)
                    Session.DADeviceName = entry.Value;
                else
                    Session.metadataEntries.Add(entry);
            }
        }

        private void InitializeComponent()
        {
            propertiesGridView = new DataGridView();
            nameColumn = new DataGridViewComboBoxColumn();
            valueColumn = new DataGridViewTextBoxColumn();
            okButton = new Button();
            cancelButton = new Button();
            ((ISupportInitialize)propertiesGridView).BeginInit();
            SuspendLayout();

            nameColumn.HeaderText = "Property";
            nameColumn.Items.AddRange(Session.GetSessionPropertyList());
            nameColumn.Width = 160;
            valueColumn.HeaderText = "Value";
            valueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            propertiesGridView.Columns.AddRange(new DataGridViewColumn[] { nameColumn, valueColumn });
            propertiesGridView.Location = new Point(12, 12);
            propertiesGridView.Size = new Size(496, 220);
            propertiesGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertiesGridView.RowHeadersWidth = 24;

            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(352, 242);
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Click += new System.EventHandler(okButton_Click);

            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(433, 242);
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(520, 277);
            Controls.AddRange(new Control[] { propertiesGridView, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Session Properties";
            Name = "frmSessionProperties";
            ((ISupportInitialize)propertiesGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
