/*
 * Holds application-wide fixed values: the title and session file filter, loopback device names,
 * style and redirect option lists, timeouts, size limits, default serial settings and input type
 * names. The arrays and COMMENT_SYMBOL are static readonly and the rest are compile-time
 * constants. Static readonly fixes only the array reference, so any code holding one of these
 * arrays can still change its elements.
 */
using System;

namespace TallyConsoleApplication
{
    public class Constants
    {
        public const string APPLICATION_TITLE = "Tally System Console 2";
        /// <summary>
        /// Description and pattern alternate, separated by '|', in the format file dialog Filter
        /// properties take; this gives three filters, and the first is limited to .tc2 session
        /// files.
        /// </summary>
        public const string DIALOG_FILE_FILTER = "Tally Console 2 Session (*.tc2)|*.tc2|IP Address|*.*|All files (*.*)|*.*";

        public const string NEW_SESSION = "<New Unsaved Session>";

        // These names are for the loopback devices
        public const string DA_DEVICE_NAME = "*_DA";
        public const string DA_PORT_NAME = "*_DA";

        // Style names
        public static readonly string[] STYLEA_TYPES = { "Primary", "Secondary", "Short", "Long", "Style B" };
        public static readonly string[] STYLEB_TYPES = { "Primary", "Secondary", "Short", "Long", "Style A" };
        public const string COPY_STYLE = "INTERNAL_SYSTEM_STYLE_COPY";
        public const string ON_STYLE = "ON";
        public const string OFF_STYLE = "OFF";

        // Redirect types
        public static readonly string[] REDIRECT_TYPES = { "None", "Primary", "Secondary", "Short", "Long", "Both" };
        
        // Time Doing stuffs
        public const int CONNECT_TIMEOUT_SECONDS = 4;
        public const int LICENSE_TIMEOUT_SECONDS = 5;
        public const int LOGIN_TIMEOUT_SECONDS = 3;
        public const int TSI_CLOCK_SYNC_CHECK_SECONDS = 5;

        // File system related defines
        public const string TSI_BACKUP_FOLDER = "TSIBCKUP";

        // Interface related names for stuff
        public const string TALLY_MAP_LAYOUT = "Tally Map Layout - ";

        // Comment symbol
        public static readonly string COMMENT_SYMBOL = ">>";

        // Maximum number of user-defined tally areas
        public const int MAX_TALLY_AREAS = 8;
        public const int MAX_TALLY_TYPES = 8;

        // Display length of the MRU items in the main menu
        public const int MRU_DISPLAY_LENGTH = 40;

        public const int MAX_DEVICE_INPUTS = 2048;
        public const int MAX_DEVICE_OUTPUTS = 2048;
        public const int CHR_INVERT_COLOUR_VALUE = 219;
        public const int MAX_SIGNAL_NAME_LENGTH = 20;
        public const int MAX_SOURCE_NAME_LENGTH = 20;
        public const int MAX_STAT_DEV_NAME_LENGTH = 26;

        // Default communications settings
        public const string DEFAULT_COMM_BAUD = "9600";
        public const string DEFAULT_COMM_DATA = "8";
        public const string DEFAULT_COMM_PARITY = "None";
        public const string DEFAULT_COMM_STOP = "1";

        // INput Types
        public static readonly string[] INPUT_TYPES = { "Standard", "Re-entry" };

    }
}
