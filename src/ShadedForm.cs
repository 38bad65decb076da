using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Base of the program's dialogs: a form with a vertically shaded background, on which the
    /// dialogs lay transparent labels, and switches for the caption buttons.
    /// </summary>
    public class ShadedForm : Form
    {
        public ShadedForm()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public bool ShowMinimizeBox
        {
            get { return MinimizeBox; }
            set { MinimizeBox = value; }
        }

        public bool ShowMaximizeBox
        {
            get { return MaximizeBox; }
            set { MaximizeBox = value; }
        }

        /// <summary>
        /// The caption's close button (the whole control box).
        /// </summary>
        public bool ShowExitBox
        {
            get { return ControlBox; }
            set { ControlBox = value; }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0) return;
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle,
                Color.FromArgb(250, 250, 255), Color.FromArgb(214, 219, 233), LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
