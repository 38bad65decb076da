using System.Drawing;

namespace TallyConsoleApplication
{
    class NoDisplay : DisplayObject
    {
        #region Member variables
        private const double ASPECT_RATIO = 4.0 / 3.0;
        public const int INITIAL_HEIGHT = 15;
        public const int INITIAL_WIDTH = 180;
        private static int lastHeight = -1;
        private static int lastWidth = -1;
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="xUnits">X position</param>
        /// <param name="yUnits">Y position</param>
        public NoDisplay(int xUnits, int yUnits) : base()
        {
            LayoutObjectType = LayoutObjectType.UMD_NONE;
            // The statics start at -1, so the first instance falls back to 15 by 180; later
            // instances reuse the size last set on any NoDisplay.
            if (lastHeight <= 0 || lastWidth <= 0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }
            // The Height and Width setters store into lastHeight and lastWidth, so each new
            // instance starts at the size most recently set on any instance.
            Height = lastHeight;
            Width = lastWidth;
            // Both grid units are scaled by INITIAL_HEIGHT, so xUnits 2 and yUnits 3 place the
            // element at Left 30, Top 45.
            Top = yUnits * INITIAL_HEIGHT;
            Left = xUnits * INITIAL_HEIGHT;
            InitializeLayers();
        }

        /// <summary>
        /// Constructor to specify top and left coordinates.
        /// </summary>
        /// <param name="p">Point representation of top and left coordinates</param>
        /// <param name="textIsBelow">Flag indicating whether the text is drawn below the UMD object area</param>
        public NoDisplay(Point p, bool textIsBelow) : base()
        {
            LayoutObjectType = LayoutObjectType.UMD_NONE;
            // TextIsBelow is set before InitializeLayers builds the text overlay.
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
            InitializeLayers();
        }

        /// <summary>
        /// Represents the first section which is a third of the total area.
        /// </summary>
        public override Rectangle Section1Area
        {
            get
            {
                Rectangle r = new Rectangle();
                r.Height = Height;
                // Integer division drops the remainder, so with Width 181 each section is 60 wide
                // and the last pixel is outside all three sections.
                r.Width = Width / MaxSections;
                r.X = Left;
                r.Y = Top;
                return r;
            }
        }

        /// <summary>
        /// Represents the second section which is a third of the total area.
        /// </summary>
        public override Rectangle Section2Area
        {
            get
            {
                Rectangle r = new Rectangle();
                r.Height = Height;
                r.Width = Width / MaxSections;
                r.X = Left + r.Width;
                r.Y = Top;
                return r;
            }
        }

        /// <summary>
        /// Represents the third section which is a third of the total area.
        /// </summary>
        public override Rectangle Section3Area
        {
            get
            {
                Rectangle r = new Rectangle();
                r.Height = Height;
                r.Width = Width / MaxSections;
                // The third section starts two section widths from Left; with Width 180 that is
                // Left + 120.
                r.X = Left + (2 * r.Width);
                r.Y = Top;
                return r;
            }
        }

        /// <summary>
        /// Initialize the overlay objects.
        /// </summary>
        public override void InitializeLayers()
        {
            // The overlay starts at the present Top, Left, Width and Height; later moves and
            // resizes of the object are passed on to it.
            Rectangle boundary = new Rectangle();
            boundary.Y = Top;
            boundary.X = Left;
            boundary.Width = Width;
            boundary.Height = Height;
            _tallySize = TallySize.ENTIRE_DISPLAY;
            _sectionReference = new object[MaxSections];

            _textOverlay = new UMDTextOverlay(this);
            _sectionReference = new object[MaxSections];
            _textOverlay.Boundary = boundary;
            _textOverlay.ResizeOnHeight = false;
            _textOverlay.Anchor = Anchor.NONE;

            // Each call adds another text overlay to _layers, and both constructors call this
            // once.
            _layers.Add(_textOverlay);
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the various tallies are displayed below the area
        /// </summary>
        public override bool TextIsBelow
        {
            set
            {
                _textIsBelow = value;
            }
            get
            {
                return _textIsBelow;
            }
        }

        /// <summary>
        /// Get the maximum number of sections this object supports
        /// </summary>
        public override int MaxSections
        {
            get
            {
                return 3;
            }
        }
        /// <summary>
        /// Set the spcified width
        /// </summary>
        public override int Width
        {
            set
            {
                base.Width = value;
                // The value is read back from base.Width rather than taken from value, so whatever
                // the base setter stores is what later instances reuse.
                lastWidth = base.Width;
            }
            get
            {
                return base.Width;
            }
        }

        /// <summary>
        /// Set the specified height
        /// </summary>
        public override int Height
        {
            set
            {
                // Any smaller value, including zero or negative, is raised to INITIAL_HEIGHT, and
                // that clamped value is what gets remembered.
                if (value < INITIAL_HEIGHT)
                {
                    base.Height = INITIAL_HEIGHT;
                    lastHeight = INITIAL_HEIGHT;
                }
                else
                {
                    base.Height = value;
                    lastHeight = value;
                }
            }
            get
            {
                return base.Height;
            }
        }
    }
}
