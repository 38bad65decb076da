using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Edits the crosspoint levels of a router (port table, Level column): levels can be renamed,
    /// added and deleted, and the order is the order of the rows. LevelList is the edited list
    /// after OK and the list given after Cancel. A renamed level keeps its old name in OldName, so
    /// the router carries the level's names over; an added level has none.
    /// </summary>
    public class frmLevelEdit : Form
    {
        private readonly List<LevelNode> originalList;
        private readonly BindingList<LevelNode> workList = new BindingList<LevelNode>();
        private readonly HashSet<LevelNode> addedNodes = new HashSet<LevelNode>();
        private List<LevelNode> levelList;

        private DataGridView levelGridView;
        private DataGridViewTextBoxColumn levelNameColumn;
        private Button okButton;
        private Button cancelButton;

        public frmLevelEdit(List<LevelNode> levels)
        {
            InitializeComponent();
            originalList = levels;
            levelList = levels;
            if (levels != null)
            {
                foreach (LevelNode level in levels)
                    workList.Add(new LevelNode(level.Name) { OldName = level.OldName });
            }
            workList.AllowNew = true;
            workList.AddingNew += workList_AddingNew;
            levelGridView.DataSource = workList;
        }

        public List<LevelNode> LevelList
        {
            get { return levelList; }
        }

        private void workList_AddingNew(object sender, AddingNewEventArgs e)
        {
            LevelNode level = new LevelNode("");
            addedNodes.Add(level);
            e.NewObject = level;
        }

        /// <summary>
        /// Rows left without a name are dropped.
        /// </summary>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            levelGridView.EndEdit();
            List<LevelNode> edited = new List<LevelNode>();
            foreach (LevelNode level in workList)
            {
                if (string.IsNullOrEmpty(level.Name) || level.Name.Trim().Length == 0)
                    continue;
                level.Name = level.Name.Trim();
                if (addedNodes.Contains(level))
                    level.InitLevelNode();
                edited.Add(level);
            }
            levelList = edited;
        }

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            levelList = originalList;
        }

        private void InitializeComponent()
        {
            levelGridView = new DataGridView();
            levelNameColumn = new DataGridViewTextBoxColumn();
            okButton = new Button();
            cancelButton = new Button();
            ((ISupportInitialize)levelGridView).BeginInit();
            SuspendLayout();

            levelNameColumn.DataPropertyName = "Name";
            levelNameColumn.HeaderText = "Level";
            levelNameColumn.Name = "levelNameColumn";
            levelNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            levelGridView.AllowUserToAddRows = true;
            levelGridView.AllowUserToDeleteRows = true;
            levelGridView.AutoGenerateColumns = false;
            levelGridView.Columns.Add(levelNameColumn);
            levelGridView.Location = new Point(12, 12);
            levelGridView.Name = "levelGridView";
            levelGridView.RowHeadersWidth = 24;
            levelGridView.Size = new Size(260, 200);
            levelGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(116, 222);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 24);
            okButton.Text = "OK";
            okButton.Click += okButton_Click;

            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(197, 222);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 24);
            cancelButton.Text = "Cancel";
            cancelButton.Click += cancelButton_Click;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(284, 258);
            Controls.AddRange(new Control[] { levelGridView, okButton, cancelButton });
            MinimizeBox = false;
            MaximizeBox = false;
            Name = "frmLevelEdit";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Router Levels";
            ((ISupportInitialize)levelGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
