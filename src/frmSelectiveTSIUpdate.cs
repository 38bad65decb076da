using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Update Selected TSI Configuration: the user ticks the message groups to send. OK writes the
    /// ticks into the lookup it was given (frmTallySystem.SelectiveUpdateLookup).
    /// </summary>
    public class frmSelectiveTSIUpdate : Form
    {
        /// <summary>
        /// One text per frmTallySystem.MsgGroups member, in the order of the enum.
        /// </summary>
        private static readonly string[] groupTexts = {
            "Destination Definitions", "Source Definitions", "GPI Outputs", "UMDs", "Tally Areas",
            "Variables / Subroutines", "Device Definitions", "Input / Output Names", "Text Overrides",
            "Signal Interconnects", "Output Controls" };

        private readonly CheckedListBox groupList = new CheckedListBox();
        private readonly Dictionary<frmTallySystem.MsgGroups, bool> lookup;

        public frmSelectiveTSIUpdate(Dictionary<frmTallySystem.MsgGroups, bool> selection)
        {
            lookup = selection;
            Text = "Update Selected TSI Configuration";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(280, 270);

            Label prompt = new Label();
            prompt.Text = "Send these parts of the configuration:";
            prompt.SetBounds(10, 10, 260, 18);
            groupList.SetBounds(10, 32, 260, 195);
            groupList.CheckOnClick = true;
            foreach (frmTallySystem.MsgGroups group in Enum.GetValues(typeof(frmTallySystem.MsgGroups)))
                groupList.Items.Add(groupTexts[(int)group], lookup[group]);

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(114, 237, 75, 24);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(195, 237, 75, 24);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { prompt, groupList, okButton, cancelButton });
            FormClosing += frmSelectiveTSIUpdate_FormClosing;
        }

        private void frmSelectiveTSIUpdate_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
                return;
            foreach (frmTallySystem.MsgGroups group in Enum.GetValues(typeof(frmTallySystem.MsgGroups)))
                lookup[group] = groupList.GetItemChecked((int)group);
        }
    }
}
