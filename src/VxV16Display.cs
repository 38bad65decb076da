/*
 * Places a 16-section UMD display on the layout, with a display overlay, an info overlay and a
 * text overlay. Width and height are kept in static fields shared by every instance, so each new
 * display takes the size last set on any display; the first one starts at 180 by 135. Each
 * constructor sets the size and position before calling InitializeLayers, which builds its layer
 * rectangle from those values.
 */
using System.Drawing;

namespace TallyConsoleApplication
{
    class VxV16Display : DisplayObject
    {
        /// <summary>
        /// Shared across all instances; -1 means no size has been recorded yet.
        /// </summary>
        private static int lastHeight = -1, lastWidth = -1;
        
        public VxV16Display(int xUnits, int yUnits, bool textIsBelow)
        {
            LayoutObjectType = LayoutObjectType.UMD_VXV16_4x3;

            TextIsBelow = textIsBelow;
            if (lastHeight <= 0 || lastWidth <= 0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }

            Height = lastHeight;
            Width = lastWidth;
            // This constructor counts position in grid units times LayoutGrid.GRID_UNIT, while the
            // Point constructor below takes pixel coordinates directly.
            Top = yUnits * LayoutGrid.GRID_UNIT;
            Left = xUnits * LayoutGrid.GRID_UNIT;

            UpdatePosition();
            InitializeLayers();
        }

        public VxV16Display(Point p, bool textIsBelow)
        {
            LayoutObjectType = LayoutObjectType.UMD_VXV16_4x3;

            TextIsBelow = textIsBelow;
            if (lastHeight <= 0 || lastWidth <= 0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }

            Height = lastHeight;
            Width = lastWidth;
            Top = p.Y;
            Left = p.X;

            UpdatePosition();
            InitializeLayers();
        }

        public override Rectangle Section1Area
        {
            get
            {
                return ((UMDSingleDisplayOverlay)_displayOverlay).GetDisplayAreas()[0];
            }
        }

        public override void InitializeLayers()
        {
            // One slot per section, 16 in all.
            _sectionReference = new object[MaxSections];

            _displayOverlay = new UMDSingleDisplayOverlay(ASPECT_RATIO, this);

            _textOverlay = new UMDTextOverlay(this);

            Rectangle r = new Rectangle();
            r.Y = Top;
            r.X = Left;
            r.Width = Width;
            r.Height = Height;
            _displayOverlay.Boundary = r;
            // The display and text overlays share one rectangle and anchor to opposite edges, with
            // the choice of edge depending on _textIsBelow.
            _displayOverlay.Anchor = _textIsBelow ? Anchor.TOP : Anchor.BOTTOM;
            ((UMDSingleDisplayOverlay)_displayOverlay).SetDisplayAreas();

            _textOverlay.Boundary = r;
            _textOverlay.ResizeOnHeight = true;
            _textOverlay.Anchor = _textIsBelow ? Anchor.BOTTOM : Anchor.TOP;

            // Layers are added in the order display, info, text; the info overlay is built from
            // the display overlay created above.
            _layers.Add(_displayOverlay);
            _infoOverlay = new VxV16InfoOverlay(this, _displayOverlay);
            _layers.Add(_infoOverlay);

            _layers.Add(_textOverlay);
        }

        public override int MaxSections
        {
            get { return 16; }
        }

        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // Also records the value as the size for the next new display.
                lastWidth = base.Width = value;
            }
        }

        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                lastHeight = base.Height = value;
            }
        }

        private const double ASPECT_RATIO = 16.0 / 12.0;

        /// <summary>
        /// (int)(180 / (16.0 / 12.0)) = (int)135.0 = 135.
        /// </summary>
        public const int INITIAL_HEIGHT = (int)(INITIAL_WIDTH / ASPECT_RATIO);

        public const int INITIAL_WIDTH = 180;
    }
}
