// Local replacement for an outside control: the "glass" button of a third-party library that is
// not available here. Only what the program uses: a Button painted with a glossy gradient of its
// BackColor and a glow of GlowColor while the mouse is over it.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Glass
{
    public class GlassButton : Button
    {
        private Color _glowColor = Color.FromArgb(141, 189, 255);
        private bool _hot;

        public GlassButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>Colour of the glow shown while the mouse is over the button.</summary>
        public Color GlowColor
        {
            get { return _glowColor; }
            set { _glowColor = value; Invalidate(); }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            _hot = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            _hot = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            if (r.Width <= 0 || r.Height <= 0) return;
            Color back = Enabled ? BackColor : ControlPaint.Light(BackColor);
            using (SolidBrush b = new SolidBrush(back))
                g.FillRectangle(b, r);
            if (_hot && Enabled)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddEllipse(-Width / 4, Height / 3, Width * 3 / 2, Height);
                    using (PathGradientBrush glow = new PathGradientBrush(path))
                    {
                        glow.CenterColor = Color.FromArgb(200, _glowColor);
                        glow.SurroundColors = new[] { Color.FromArgb(0, _glowColor) };
                        g.FillPath(glow, path);
                    }
                }
            }
            Rectangle shine = new Rectangle(0, 0, r.Width, r.Height / 2);
            if (shine.Height > 0)
            {
                using (LinearGradientBrush b = new LinearGradientBrush(shine, Color.FromArgb(150, Color.White), Color.FromArgb(30, Color.White), LinearGradientMode.Vertical))
                    g.FillRectangle(b, shine);
            }
            using (Pen p = new Pen(ControlPaint.Dark(back)))
                g.DrawRectangle(p, r);
            TextRenderer.DrawText(g, Text, Font, r, Enabled ? ForeColor : SystemColors.GrayText, Flags(TextAlign));
            if (Focused && ShowFocusCues)
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(r, -2, -2));
        }

        private static TextFormatFlags Flags(ContentAlignment a)
        {
            TextFormatFlags f = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            if ((a & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0) f |= TextFormatFlags.HorizontalCenter;
            else if ((a & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) f |= TextFormatFlags.Right;
            if ((a & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0) f |= TextFormatFlags.Top;
            else if ((a & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0) f |= TextFormatFlags.Bottom;
            else f |= TextFormatFlags.VerticalCenter;
            return f;
        }
    }
}
