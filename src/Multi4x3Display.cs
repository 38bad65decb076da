using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A display of two or three 4:3 screens side by side, one per section, like Single4x3Display
    /// repeated. The subclasses keep the size last given to their shape for the next new display.
    /// </summary>
    public abstract class Multi4x3Display : DisplayObject
    {
        private const double ASPECT_RATIO = 4.0 / 3.0;

        protected Multi4x3Display(LayoutObjectType type, Size initialSize, int xUnits, int yUnits, bool textIsBelow)
        {
            LayoutObjectType = type;
            TextIsBelow = textIsBelow;
            Height = initialSize.Height;
            Width = initialSize.Width;
            Top = yUnits * LayoutGrid.GRID_UNIT;
            Left = xUnits * LayoutGrid.GRID_UNIT;
            UpdatePosition();
            // The layers copy the position and size set above.
            InitializeLayers();
        }

        public override Rectangle Section1Area
        {
            get { return GetSectionArea(0); }
        }

        public override Rectangle Section2Area
        {
            get { return GetSectionArea(1); }
        }

        public override Rectangle Section3Area
        {
            get { return GetSectionArea(2); }
        }

        private Rectangle GetSectionArea(int index)
        {
            Rectangle[] areas = _displayOverlay.GetDisplayAreas();
            return (index < areas.Length) ? areas[index] : new Rectangle();
        }

        public override void InitializeLayers()
        {
            _sectionReference = new object[MaxSections];
            _displayOverlay = new UMDMultiDisplayOverlay(ASPECT_RATIO, MaxSections, this);
            _textOverlay = new UMDTextOverlay(this);

            Rectangle r = new Rectangle(Left, Top, Width, Height);
            // Display and text keep to opposite edges, as the TextIsBelow setter sets them.
            _displayOverlay.Boundary = r;
            _displayOverlay.Anchor = _textIsBelow ? Anchor.TOP : Anchor.BOTTOM;
            _textOverlay.Boundary = r;
            _textOverlay.ResizeOnHeight = true;
            _textOverlay.Anchor = _textIsBelow ? Anchor.BOTTOM : Anchor.TOP;

            _layers.Add(_displayOverlay);
            _infoOverlay = new UMDInfoOverlay(this, _displayOverlay);
            _layers.Add(_infoOverlay);
            _layers.Add(_textOverlay);
        }
    }

    /// <summary>
    /// Two 4:3 screens side by side (UMD_DUAL_4x3).
    /// </summary>
    class Dual4x3Display : Multi4x3Display
    {
        public const int INITIAL_HEIGHT = 135;
        public const int INITIAL_WIDTH = 360;
        private static Size lastSize = new Size(INITIAL_WIDTH, INITIAL_HEIGHT);

        public Dual4x3Display(int xUnits, int yUnits, bool textIsBelow)
            : base(LayoutObjectType.UMD_DUAL_4x3, lastSize, xUnits, yUnits, textIsBelow)
        {
        }

        public override int MaxSections
        {
            get { return 2; }
        }

        public override int Width
        {
            get { return base.Width; }
            set { lastSize.Width = base.Width = value; }
        }

        public override int Height
        {
            get { return base.Height; }
            set { lastSize.Height = base.Height = value; }
        }
    }

    /// <summary>
    /// Three 4:3 screens side by side (UMD_TRIPLE_4x3).
    /// </summary>
    class Triple4x3Display : Multi4x3Display
    {
        public const int INITIAL_HEIGHT = 135;
        public const int INITIAL_WIDTH = 540;
        private static Size lastSize = new Size(INITIAL_WIDTH, INITIAL_HEIGHT);

        public Triple4x3Display(int xUnits, int yUnits, bool textIsBelow)
            : base(LayoutObjectType.UMD_TRIPLE_4x3, lastSize, xUnits, yUnits, textIsBelow)
        {
        }

        public override int MaxSections
        {
            get { return 3; }
        }

        public override int Width
        {
            get { return base.Width; }
            set { lastSize.Width = base.Width = value; }
        }

        public override int Height
        {
            get { return base.Height; }
            set { lastSize.Height = base.Height = value; }
        }
    }
}
