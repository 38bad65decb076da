//------------------------------------------------------------------------------
// <summary>
//     Strongly-typed access to the images the forms use. There is no Resources.resx: every image
//     is built in code at the size its callers draw, so nothing depends on binary-serialized
//     resources: the GPI lamps are filled circles of their colour, the others blank (fully
//     transparent) placeholders. Like ResourceManager.GetObject, each read returns a new Bitmap.
// </summary>
//------------------------------------------------------------------------------

namespace TallyConsoleApplication.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up images.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Up arrow of the TSI open dialog's upload button (frmTSIOpen).
        /// </summary>
        internal static global::System.Drawing.Bitmap arrow_up {
            get {
                return Blank(16, 16);
            }
        }
        
        /// <summary>
        ///   Down arrow of the TSI open dialog's download button (frmTSIOpen).
        /// </summary>
        internal static global::System.Drawing.Bitmap arrow_down {
            get {
                return Blank(16, 16);
            }
        }
        
        /// <summary>
        ///   Status strip icon of a valid TSI backup.
        /// </summary>
        internal static global::System.Drawing.Bitmap backup_icon_blue {
            get {
                return Blank(16, 16);
            }
        }
        
        /// <summary>
        ///   Status strip icon of an invalid or unreachable TSI backup.
        /// </summary>
        internal static global::System.Drawing.Bitmap backup_icon_red {
            get {
                return Blank(16, 16);
            }
        }
        
        /// <summary>
        ///   Select All button of the UMD direct entry dialog.
        /// </summary>
        internal static global::System.Drawing.Bitmap select_all {
            get {
                return Blank(16, 16);
            }
        }
        
        /// <summary>
        ///   Unselect All button of the UMD direct entry dialog.
        /// </summary>
        internal static global::System.Drawing.Bitmap unselect_all {
            get {
                return Blank(16, 16);
            }
        }
        
        /// <summary>
        ///   GPI live-status lamp, input on and red.
        /// </summary>
        internal static global::System.Drawing.Bitmap small_red_circle {
            get {
                return Circle(global::System.Drawing.Color.Red);
            }
        }
        
        /// <summary>
        ///   GPI live-status lamp, input off or unknown colour.
        /// </summary>
        internal static global::System.Drawing.Bitmap small_grey_circle {
            get {
                return Circle(global::System.Drawing.Color.Gray);
            }
        }
        
        /// <summary>
        ///   GPI live-status lamp, input on and green.
        /// </summary>
        internal static global::System.Drawing.Bitmap small_green_circle {
            get {
                return Circle(global::System.Drawing.Color.LimeGreen);
            }
        }
        
        /// <summary>
        ///   GPI live-status lamp, input on and amber.
        /// </summary>
        internal static global::System.Drawing.Bitmap small_amber_circle {
            get {
                return Circle(global::System.Drawing.Color.Orange);
            }
        }
        
        /// <summary>
        ///   Status label icon shown while connected to TSI systems.
        /// </summary>
        internal static global::System.Drawing.Bitmap symbol_check_48x48_rgba {
            get {
                return Blank(48, 48);
            }
        }
        
        /// <summary>
        ///   Expand/collapse glyph of an expanded tree header node.
        /// </summary>
        internal static global::System.Drawing.Bitmap TreeGlyphOpened {
            get {
                return Blank(9, 9);
            }
        }
        
        /// <summary>
        ///   Expand/collapse glyph of a collapsed tree header node.
        /// </summary>
        internal static global::System.Drawing.Bitmap TreeGlyphClosed {
            get {
                return Blank(9, 9);
            }
        }
        
        /// <summary>
        ///   A new transparent 32-bit ARGB bitmap of the given size.
        /// </summary>
        private static global::System.Drawing.Bitmap Blank(int width, int height) {
            return new global::System.Drawing.Bitmap(width, height);
        }
        
        /// <summary>
        ///   A 12x12 bitmap of a filled circle of the given colour on a transparent ground.
        /// </summary>
        private static global::System.Drawing.Bitmap Circle(global::System.Drawing.Color color) {
            global::System.Drawing.Bitmap bitmap = Blank(12, 12);
            using (global::System.Drawing.Graphics g = global::System.Drawing.Graphics.FromImage(bitmap))
            using (global::System.Drawing.SolidBrush brush = new global::System.Drawing.SolidBrush(color))
                g.FillEllipse(brush, 0, 0, 11, 11);
            return bitmap;
        }
    }
}
