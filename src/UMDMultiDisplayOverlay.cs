using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The picture of a display: one or more screens of the same aspect ratio side by side, as
    /// large as fits in the boundary, centred across it and kept to the edge given by Anchor
    /// (centred for NONE). Each screen is one section, and its info box fills it.
    /// </summary>
    public class UMDMultiDisplayOverlay : DisplayOverlay
    {
        private readonly double _aspectRatio;
        private readonly int _sections;
        private Rectangle[] _displayAreas;

        public UMDMultiDisplayOverlay(double aspectRatio, int sections, DisplayObject displayObject)
        {
            _aspectRatio = aspectRatio;
            _sections = sections;
            _displayObject = displayObject;
            SetDisplayAreas();
        }

        public override Rectangle[] GetDisplayAreas()
        {
            return _displayAreas;
        }

        public override Rectangle[] GetInfoDisplayAreas()
        {
            return _displayAreas;
        }

        public override void SetDisplayAreas()
        {
            Rectangle r = Boundary;
            double blockRatio = _aspectRatio * _sections;
            int width, height;
            if (r.Height > 0 && (double)r.Width / r.Height > blockRatio)
            {
                height = r.Height;
                width = (int)(height * blockRatio);
            }
            else
            {
                width = r.Width;
                height = (int)(width / blockRatio);
            }
            int x = r.X + (r.Width - width) / 2;
            int y;
            if (Anchor == Anchor.BOTTOM)
                y = r.Bottom - height;
            else if (Anchor == Anchor.TOP)
                y = r.Y;
            else
                y = r.Y + (r.Height - height) / 2;

            Rectangle[] areas = new Rectangle[_sections];
            int screenWidth = width / _sections;
            for (int i = 0; i < _sections; i++)
                areas[i] = new Rectangle(x + i * screenWidth, y, screenWidth, height);
            _displayAreas = areas;
        }

        protected internal override void OnBoundaryChanged()
        {
            SetDisplayAreas();
        }

        public override void Paint(Graphics g)
        {
            foreach (Rectangle area in _displayAreas)
            {
                if (area.Width <= 0 || area.Height <= 0)
                    continue;
                using (LinearGradientBrush screen = new LinearGradientBrush(area, Color.FromArgb(70, 80, 100), Color.FromArgb(20, 22, 30), LinearGradientMode.Vertical))
                    g.FillRectangle(screen, area);
                using (Pen bezel = new Pen(Color.FromArgb(25, 25, 25), 2))
                    g.DrawRectangle(bezel, area);
            }
        }
    }
}
