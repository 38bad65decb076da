/*
 * Lays out a single-section display box with a 4:3 picture area plus info and text layers, with
 * the same construction flow as the 16:9 variant. Its own static size fields are separate from the
 * 16:9 class's fields but shared across every 4:3 instance, and resizing any one of them changes
 * the starting size of the next. The constructors fix size and position before InitializeLayers,
 * because that method snapshots those values into each overlay's Boundary. Unlike the 16:9
 * version, it also asks the picture overlay to set its display areas after the boundary and anchor
 * are in place.
 */
using System;
using System.Drawing;

namespace TallyConsoleApplication
{
    class Single4x3Display : DisplayObject
    {
        private static Int32 lastHeight = -1;
        private static Int32 lastWidth = -1;

        private const double ASPECT_RATIO = 4.0 / 3.0;

        public const int INITIAL_HEIGHT = 135;
        /// <summary>
        /// 180 by 135 is exactly 4:3, since 180 / 135 = 1.333…, and both variants share the same
        /// initial height of 135.
        /// </summary>
        public const int INITIAL_WIDTH = 180;

        public Single4x3Display(int xUnits, int yUnits, bool textIsBelow)
        {
            LayoutObjectType = LayoutObjectType.UMD_SINGLE_4x3;
            TextIsBelow = textIsBelow;

            // Runs only while a static is still at or below zero, which normally means before the
            // first 4:3 display is sized.
            if (lastHeight <= 0 || lastWidth <= 0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }
            Height = lastHeight;
            Width = lastWidth;
            // Grid units are converted to pixels, for example xUnits 2 gives Left = 2 *
            // LayoutGrid.GRID_UNIT.
            Top = yUnits * LayoutGrid.GRID_UNIT;
            Left = xUnits * LayoutGrid.GRID_UNIT;
            UpdatePosition();
            InitializeLayers();
        }

        public Single4x3Display(Point p, bool textIsBelow)
        {
            LayoutObjectType = LayoutObjectType.UMD_SINGLE_4x3;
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
            // Sized by MaxSections, so this array holds exactly one slot.
            _sectionReference = new Object[MaxSections];
            _displayOverlay = new UMDSingleDisplayOverlay(ASPECT_RATIO, this);
            _textOverlay = new UMDTextOverlay(this);

            Rectangle r = new Rectangle();
            r.Y = Top;
            r.X = Left;
            r.Width = Width;
            r.Height = Height;

            _displayOverlay.Boundary = r;
            _displayOverlay.Anchor = (_textIsBelow) ? Anchor.TOP : Anchor.BOTTOM;
            ((UMDSingleDisplayOverlay)_displayOverlay).SetDisplayAreas();

            _textOverlay.Boundary = r;
            _textOverlay.ResizeOnHeight = true;
            _textOverlay.Anchor = (_textIsBelow) ? Anchor.BOTTOM : Anchor.TOP;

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
                // The chained assignment stores value both in the base width and in the shared
                // static.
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
