/*
 * Lays out a single-section display box with a 16:9 picture area plus info and text layers on a
 * layout grid. The static size fields are shared by every instance of this class, and the Width
 * and Height setters record each new size in them, so a newly created display starts at the size
 * last given to any other. Each constructor sets size and position first and then calls
 * InitializeLayers, which copies the current bounds into the overlays. The order matters: the
 * layers are built from whatever Width, Height, Top and Left hold at that moment.
 */
using System;
using System.Drawing;

namespace TallyConsoleApplication
{
    class Single16x9Display : DisplayObject
    {
        /// <summary>
        /// A value of -1 marks that no display of this type has been sized yet; the constructors
        /// replace it with the initial size.
        /// </summary>
        private static Int32 lastHeight = -1;
        private static Int32 lastWidth = -1;

        private const double ASPECT_RATIO = 16.0 / 9.0;

        /// <summary>
        /// 240 by 135 is exactly 16:9, since 240 / 135 = 1.777…, which matches ASPECT_RATIO.
        /// </summary>
        public const int INITIAL_HEIGHT = 135;
        public const int INITIAL_WIDTH = 240;


        public Single16x9Display(int xUnits, int yUnits, bool textIsBelow)
        {
            LayoutObjectType = LayoutObjectType.UMD_SINGLE_16x9;
            TextIsBelow = textIsBelow;

            if (lastHeight <= 0 || lastWidth <= 0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }
            Height = lastHeight;
            Width = lastWidth;
            // Grid units are converted to pixels, for example yUnits 4 gives Top = 4 *
            // LayoutGrid.GRID_UNIT.
            Top = yUnits * LayoutGrid.GRID_UNIT;
            Left = xUnits * LayoutGrid.GRID_UNIT;
            UpdatePosition();
            InitializeLayers();
        }

        public Single16x9Display(Point p, bool textIsBelow)
        {
            LayoutObjectType = LayoutObjectType.UMD_SINGLE_16x9;
            TextIsBelow = textIsBelow;

            if (lastHeight <= 0 || lastWidth <= 0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }
            Height = lastHeight;
            Width = lastWidth;
            // This overload takes pixel coordinates directly, with no grid scaling.
            Top = p.Y;
            Left = p.X;
            UpdatePosition();
            InitializeLayers();
        }

        public override Rectangle Section1Area
        {
            get
            {
                // Casts the display overlay and takes its first area, which fits the single
                // section allowed by MaxSections.
                return ((UMDSingleDisplayOverlay)_displayOverlay).GetDisplayAreas()[0];
            }
        }

        public override void InitializeLayers()
        {
            _sectionReference = new Object[MaxSections];
            _displayOverlay = new UMDSingleDisplayOverlay(ASPECT_RATIO, this);
            _textOverlay = new UMDTextOverlay(this);

            Rectangle r = new Rectangle();
            r.Y = Top;
            r.X = Left;
            r.Width = Width;
            r.Height = Height;

            _displayOverlay.Boundary = r;
            // The picture and text anchor to opposite edges, so text below puts the picture at the
            // top of the shared boundary.
            _displayOverlay.Anchor = (_textIsBelow) ? Anchor.TOP : Anchor.BOTTOM;

            _textOverlay.Boundary = r;
            _textOverlay.ResizeOnHeight = true;
            _textOverlay.Anchor = (_textIsBelow) ? Anchor.BOTTOM : Anchor.TOP;

            // Layers are added in this order: picture, info, then text; the info overlay is built
            // against the picture overlay it describes.
            _layers.Add(_displayOverlay);
            _infoOverlay = new UMDInfoOverlay(this, _displayOverlay);
            _layers.Add(_infoOverlay);
            _layers.Add(_textOverlay);
        }

        public override int MaxSections
        {
            get { return 1; }
        }

        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // Writing through here also updates the shared static, which is how the next new
                // display inherits this size.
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
    }
}
