using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication.SSH_handler
{
    /// <summary>
    /// Progress of one SFTP transfer. Its callers only create it and pass UpdateProgresBar to the
    /// transfer, so it shows itself when created (on the caller's UI thread), takes updates from
    /// any thread and closes itself once every byte is done.
    /// </summary>
    public class frmSSHProgressBar : Form
    {
        private readonly long _total;
        private readonly ProgressBar _progressBar = new ProgressBar();
        private bool _done;

        public frmSSHProgressBar(long total)
        {
            _total = total;
            Text = "File transfer";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 40);
            _progressBar.SetBounds(10, 10, 300, 20);
            _progressBar.Maximum = 100;
            Controls.Add(_progressBar);
            Show();
        }

        /// <summary>
        /// bytesDone is the running total of the transfer.
        /// </summary>
        public void UpdateProgresBar(ulong bytesDone)
        {
            if (IsDisposed || _done)
                return;
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new Action<ulong>(UpdateProgresBar), bytesDone);
                }
                catch (InvalidOperationException)
                {
                    // Closed meanwhile by the last update.
                }
                return;
            }
            _progressBar.Value = _total > 0 ? (int)Math.Min(100, (long)bytesDone * 100 / _total) : 100;
            if ((long)bytesDone >= _total)
            {
                _done = true;
                // Dispose, not Close: the updates often arrive while a modal dialog (the session
                // load) has disabled this form, and Mono ignores Close on a disabled form.
                Dispose();
            }
        }
    }
}
