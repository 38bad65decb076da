using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Asks for one line of text. Show returns the text entered, or the default text when the
    /// dialog is cancelled.
    /// </summary>
    public class InputBox
    {
        public string Show(string title, string prompt, string defaultText)
        {
            return Show(null, title, prompt, defaultText);
        }

        public string Show(IWin32Window owner, string title, string prompt, string defaultText)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = prompt, AutoSize = true, Location = new Point(12, 12) };
                TextBox textBox = new TextBox { Text = defaultText ?? "", Location = new Point(12, 36), Width = 316 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(172, 70) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(253, 70) };

                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = (owner != null) ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.ClientSize = new Size(340, 105);
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                return (form.ShowDialog(owner) == DialogResult.OK) ? textBox.Text : defaultText;
            }
        }
    }
}
