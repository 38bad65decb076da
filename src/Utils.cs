using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Static string, drawing and logging helpers shared by the dynamic table and configuration
    /// views; the class holds no per-instance state.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Window message that turns redraw on or off for a window; wParam false stops painting and
        /// true allows it again.
        /// </summary>
        private const int WM_SETREDRAW = 11;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, Int32 wMsg, bool wParam, Int32 lParam);

        #region Differencing String Manipulation
        //----------------------------------------------------------------------------
        // 
        // Static helper functions
        // =======================
        //
        // String Manipulation Functions.
        //
        //----------------------------------------------------------------------------
        // IsNumeric
        // Determines whether a string is a number.
        //----------------------------------------------------------------------------
        public static Boolean IsNumeric(string s)
        {
            // Null and empty both count as not numeric, so callers never get true for a blank
            // cell.
            if ((s != null) && (s != String.Empty))
            {
                for (int n = 0; n < s.Length; n++)
                {
                    // Only ASCII digits pass, so a sign, decimal point, space or non-ASCII digit
                    // makes the whole string non-numeric.
                    if (((s[n] < '0') || (s[n] > '9')))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion

        #region SwitcherRouterName format methods

        /// <summary>
        /// Builds "device[level]::io" when dragDropFormat is false and "device::io[level]" when it
        /// is true; with device "SW1", level "2" and io "In3" that gives "SW1[2]::In3" or
        /// "SW1::In3[2]". An empty level or io drops its part.
        /// </summary>
        public static string MakeSwitcherRouterName(string deviceName, string level, string IOString, bool dragDropFormat)
        {
            string profileInputName = deviceName;
            string bracketIndexStr = "";
            if (!String.IsNullOrEmpty(level)) bracketIndexStr = "[" + level + "]";
            if (dragDropFormat == false)
            {
                profileInputName +=    bracketIndexStr;
                if (!String.IsNullOrEmpty(IOString)) profileInputName += "::" + IOString;
            }
            else
            {
                if (!String.IsNullOrEmpty(IOString)) profileInputName += "::" + IOString;
                profileInputName += bracketIndexStr;
            }
            return profileInputName;
        }

        public static bool ReadSwitcherRouterDeviceName(string name, ref string deviceName)
        {
            string level = "";
            string IOString = "";
            if (name != null)
            {
                if ( ReadSwitcherRouterName(name, ref deviceName, ref level, ref IOString))
                {
                    return true;                    
                }
            }
            return false;
        }

        /// <summary>
        /// Returns only the io part, with "[level]" appended only when includeLevel is set and the
        /// level is non-empty; for example "SW1::In3[2]" gives "In3[2]" or "In3".
        /// </summary>
        public static bool ReadSwitcherRouterIOName(string name, ref string ioName, bool includeLevel)
        {
            // the actual IOName, plus the "[X]" level at the end if requested
            string level = "";
            string deviceName = "";
            string IOString = "";
            if (name != null)
            {
                if (ReadSwitcherRouterName(name, ref deviceName, ref level, ref IOString))
                {
                    if (includeLevel)
                    {
                        if (( level != null ) && ( level != ""))
                        { 
                            ioName = IOString + "["+level +"]";
                            return true;
                        }
                    }
                    ioName = IOString;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false when the name is null, when a '[' is present but the name does not end in
        /// ']', or when '[' or "::" is the first character.
        /// </summary>
        public static bool ReadSwitcherRouterName(string name, ref string deviceName, ref string level, ref string IOString)
        {
            int index = -1;
            if (name != null)
            {
                // The level is only read from a trailing bracket, so "SW1::In3[2]" parses while
                // "SW1[2]::In3" falls through and returns false; the level holds everything
                // between the first '[' and the final ']'.
                if (((name.Length > 2) && ((index = name.IndexOf('[')) > 0)) && (name[name.Length - 1] == ']'))
                {
                    int index2 = name.IndexOf("::");
                    // A '[' that comes before "::" makes the substring length negative and
                    // Substring throws.
                    if (index2 > 0)
                    {
                        // The io text runs from after "::" up to the '['; for "SW1::In3[2]" that
                        // is "In3", with level "2" and device "SW1".
                        IOString = name.Substring(index2 + 2, index - (index2 + 2));
                        level = name.Substring(index + 1, (name.Length - 1) - (index + 1));
                        deviceName = name.Substring(0, index2);
                        return true;
                    }
                    else if (index2 < 0)
                    {                            
                        IOString = "";
                        level = name.Substring(index + 1, (name.Length - 1) - (index + 1));
                        // With no "::", everything before the bracket is the device and the io
                        // string is left empty.
                        deviceName = name.Substring(0, index);
                        return true;
                    }
                }
                else if (index < 0)
                {
                    int index2 = name.IndexOf("::");
                    if (index2 > 0)
                    {
                        IOString = name.Substring(index2 + 2);
                        deviceName = name.Substring(0, index2);
                        level = "";
                        return true;
                    }
                    else  if (index2 < 0)
                    {
                        IOString = "";
                        // A name with neither brackets nor "::" is taken whole as the device name,
                        // so any plain text parses as true.
                        deviceName = name;
                        level = "";
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion // SwitcherRouterName format methods

        #region DynamicColumn Name Format Methods

        /// <summary>
        /// Expects "columnID + deviceNum + '-' + baseIndex + ':' + io", the form
        /// MakeDynamicColumnName builds; for "Col3-5:In2" with columnID "Col", deviceNum is 3,
        /// devBaseIndex 5 and io "In2".
        /// </summary>
        public static bool ReadDynamicColumnName(string name, string columnID, ref int deviceNum, ref int devBaseIndex, ref string IOString)
        {
            if (name != null)
            {
                int index = name.IndexOf(":");
                if (index > 0)
                {
                    // The first '-' in the name is used, so a '-' inside columnID or a missing '-'
                    // shifts the substrings, and Substring or Convert.ToInt32 then throws.
                    int lastIndex = name.IndexOf("-");

                    deviceNum = Convert.ToInt32(name.Substring(columnID.Length, lastIndex - columnID.Length));
                    devBaseIndex = Convert.ToInt32(name.Substring(lastIndex + 1, index - lastIndex - 1));
                    IOString = name.Substring(index + 1);
                    return true;
                }
            }

            return false;
        }

        public static bool ReadDynamicColumnName(string name, ref string IOString)
        {
            if (name != null)
            {
                int index = name.IndexOf(":");
                if (index > 0)
                {
                    IOString = name.Substring(index + 1);
                    return true;
                }
            }

            return false;
        }

        public static bool ReadDynamicColumnBaseIndex(string name, string columnID, ref int baseIndex)
        {
            int devNum = 0;
            int devBaseIndex = 0;
            string IOString = "";
            if (name != null)
            {
                if (ReadDynamicColumnName(name, columnID, ref devNum, ref devBaseIndex, ref IOString))
                {
                    baseIndex = devBaseIndex;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The second number is written from childIndex, and ReadDynamicColumnName reads that same
        /// position back as devBaseIndex.
        /// </summary>
        public static string MakeDynamicColumnName(string columnID, int baseIndex, int childIndex, string IOString)
        {
            return columnID + baseIndex.ToString() + "-" + childIndex.ToString() + ":" + IOString;
        }


        /// <summary>
        /// The logical number is never written into the name.
        /// </summary>
        public static string MakeGPIInputFormat(string devicePortName, int physicalNum, int logicalNum)
        {
            return devicePortName + "::" + physicalNum.ToString();

        }

        #endregion // DynamicColumn Name Format Methods

        #region Sequence Incrementing
        /// <summary>
        /// Steps the trailing number up by one: "Cam09" gives "Cam10", "In007" gives "In008", and
        /// "99" gives "100". With no trailing digits, the last letter steps: "CamA" gives "CamB".
        /// Text ending in 'Z', 'z' or a non-letter gets "1" appended.
        /// </summary>
        public static string TextSequenceIncrement(string originalString)
        {
            if (string.IsNullOrEmpty( originalString))
                return "";

            string textFromSequence = null;
            string sequenceFromEnd = null;
            // Counts trailing zeros in the digit run, reset at each nonzero digit, so only a run
            // ending in '0' keeps the padded width: "In010" gives "In011".
            int numPreceedingZerosSoFar = 0;
            for (int testIndex = originalString.Length - 1; testIndex >= 0; testIndex--)
            {
                if ((originalString[testIndex] < '0') || (originalString[testIndex] > '9'))
                {
                    textFromSequence = originalString.Substring(0, testIndex + 1);
                    sequenceFromEnd = originalString.Substring(testIndex + 1);
                    break;
                }
                else if (originalString[testIndex] == '0')
                {
                    numPreceedingZerosSoFar++;
                }
                else
                {
                    numPreceedingZerosSoFar = 0;        // we have a number, so reset the preceeding zeroes
                }
            }

            if (string.IsNullOrEmpty(sequenceFromEnd))
            {
                if (string.IsNullOrEmpty(textFromSequence))
                {
                    // completely null string
                    if (string.IsNullOrEmpty(originalString))
                        return textFromSequence + "1";
                    else
                    {
                        sequenceFromEnd = originalString;
                        int numVal = Convert.ToInt32(sequenceFromEnd) ;
                        // The padding width applies only when the digits end in '0', so "007"
                        // gives "8" while "010" gives "011". A run longer than int range makes
                        // Convert.ToInt32 throw.
                        return String.Format("{0}{1:D" + (numPreceedingZerosSoFar > 0 ? sequenceFromEnd.Length.ToString() : "") + "}", textFromSequence,  + numVal + 1);
                    }
                }
                else
                {
                    // increment the exiying alphabetic character by one, unless it is a Z
                    char lastChar = textFromSequence[textFromSequence.Length - 1];
                    string beginning = textFromSequence.Substring(0, (textFromSequence.Length - 1));
                    if (((lastChar >= 'A') && (lastChar < 'Z'))
                        || ((lastChar >= 'a') && (lastChar < 'z')))  // notice, not including 'z' in the boundaries
                    {
                        return beginning + ((char)(lastChar + 1)).ToString();
                    }
                    return textFromSequence + '1';
                }
            }
            else
            {
                int seqValue = Convert.ToInt32(sequenceFromEnd);
                // Width padding never trims, so a carry past the width adds a digit: "X99" becomes
                // "X100".
                return String.Format("{0}{1:D" + (numPreceedingZerosSoFar > 0 ? sequenceFromEnd.Length.ToString() : "") + "}", textFromSequence,  +seqValue + 1);
            }

        }

        /// <summary>
        /// An all-zero string returns empty rather than "0".
        /// </summary>
        public static string RemoveLeadingZeros(string s)
        {
            if ( string.IsNullOrEmpty(s))
                return "";
            int i = 0;
            while ((i < s.Length) && (s[i] == '0'))
                i++;
            if ( i < s.Length)
                return (s.Substring(i));
            return "" ;
        } 
        #endregion

        #region String Formatting / Measuring
        // limitation - does not handle embedded '\n'
        public static int MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            Bitmap bitmap = new Bitmap(32, 1, graphics);
            SizeF size = graphics.MeasureString(text, font);		// this includes "spaces" at end of string
            Graphics ixGraphics = Graphics.FromImage(bitmap);
            int iMeasuredWidth = (int)size.Width;
            if (ixGraphics != null)
            {
                ixGraphics.Clear(Color.White);
                // The text is placed so that its measured end lands at x 32, and the font height
                // is halved so that row 0 passes through the glyphs.
                ixGraphics.DrawString(text + '|', font, Brushes.Black, (float)(32 - iMeasuredWidth), (float)(-font.Height / 2));

                for (int i = 31; i >= 0; i--)
                {
                    iMeasuredWidth--;
                    // pixelcolors are BGRA and all we check is the red channel
                    if (bitmap.GetPixel(i, 0).R == 255)
                        continue;
                    break;
                }
                ixGraphics.Dispose();
            }
            bitmap.Dispose();

            return iMeasuredWidth;
        }
        #endregion // String Formatting / Measuring


        #region Path"FileName" manipulation
        public static string GetFileName(string fullPathToFile)
        {
            string name;
            int index = fullPathToFile.LastIndexOf('\\');
            if (index >= 0)
                name = fullPathToFile.Substring(index + 1);
            else
                name = fullPathToFile;

            return name;
        }
        public static string GetDirectory(string fullPathToFile)
        {
            string dir;
            int index = fullPathToFile.LastIndexOf('\\');
            if (index >= 0)
                dir = fullPathToFile.Substring(0, index);
            else
                dir = "";

            return dir;
        }
        public static string GetDirectoryWithTrailingBackslash(string fullPathToFile)
        {
            string dir;
            int index = fullPathToFile.LastIndexOf('\\');
            if (index >= 0)
                dir = fullPathToFile.Substring(0, index + 1);
            else
                dir = "";

            return dir;
        }
        #endregion

        #region StringUtilities
        /// <summary>
        /// Splits on the delimiter, then turns "\hh" hex escapes in each section into the matching
        /// character, so a delimiter can be carried as an escape; "a\2Cb" gives "a,b". A backslash
        /// without two hex digits stays literal.
        /// </summary>
        public static string[] SplitStringByDelimiter(string s, char delim)
        {
            // Splitting happens before unescaping, so an escaped delimiter never splits a section.
            string[] sections = s.Split(delim);
            string hexEscape = "";
            string temp = "";
            int state = 0;
            int i;
            string sOriginal;
            for (int sect = 0; sect < sections.Length; sect++)
            {
                i = 0;
                sOriginal = sections[sect];
                state = 0;
                temp = "";
                hexEscape = "";
                while (i < sOriginal.Length)
                {
                    switch (state)
                    {
                        case 0: // normal string, not in our tags
                            if (sOriginal[i] == '\\')
                            {
                                hexEscape += sOriginal[i].ToString();
                                state = 1;
                            }
                            else
                            {
                                temp += sOriginal[i].ToString();
                            }
                            break;
                        case 1:
                            if (((sOriginal[i] >= '0') && (sOriginal[i] <= '9'))
                                    || ((sOriginal[i] >= 'a') && (sOriginal[i] <= 'f'))
                                        || ((sOriginal[i] >= 'A') && (sOriginal[i] <= 'F')))
                            {
                                hexEscape += sOriginal[i].ToString();
                                state = 2;
                            }
                            else
                            {
                                // Stepping back one keeps the character that broke the escape, so
                                // it is handled again in the normal state.
                                i = i - 1;
                                temp = temp + hexEscape;
                                hexEscape = "";
                                state = 0;
                            }
                            break;
                        case 2:
                            if (((sOriginal[i] >= '0') && (sOriginal[i] <= '9'))
                                    || ((sOriginal[i] >= 'a') && (sOriginal[i] <= 'f'))
                                        || ((sOriginal[i] >= 'A') && (sOriginal[i] <= 'F')))
                            {
                                hexEscape += sOriginal[i].ToString();
                                // The escape holds the backslash plus exactly two hex digits, so
                                // values run from 0 to 255.
                                int charVal = int.Parse(hexEscape.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                temp += ((char)charVal).ToString();
                                hexEscape = "";
                                state = 0;
                            }
                            else
                            {
                                i = i - 1;
                                temp = temp + hexEscape;
                                hexEscape = "";
                                state = 0;
                            }
                            break;
                    }
                    i++;
                }
                if (state != 0)
                    temp += hexEscape;       // in case it ends up with reverse slashs

                sections[sect] = temp;
            }

            return sections;
        }


        #endregion // StringUtilities#

        #region Window Painting disabling

        /// <summary>
        /// Each call must be matched by ResumeDrawing, or the control stays unpainted.
        /// </summary>
        public static void SuspendDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
        }

        public static void ResumeDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
            // Refresh is needed because updates made while redraw was off never got painted.
            parent.Refresh();
        }

        #endregion

        #region string array/list contents checking
        public static string FindString(string[] str, string value) {
            foreach (string instr in str) {
                if (instr == value) {
                    return instr;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first item that is in one list but not the other, checking str1 first, or
        /// null when each list holds every item of the other; duplicate counts are not compared.
        /// </summary>
        public static string FindString(List<string> str1, List<string> str2)
        {
            foreach (string instr in str1)
            {
                if (!str2.Contains(instr))
                {
                    return instr;
                }
            }
            foreach (string instr in str2)
            {
                if (!str1.Contains(instr))
                {
                    return instr;
                }
            }
            return null;
        }
        #endregion

        #region String Manipulation

        public static bool StringIsPopulated(string str)
        {
            if (String.IsNullOrEmpty(str))
                return false;

            return true;
        }

        /// <summary>
        /// Comparison is ordinal and ignores case; two nulls count as equal.
        /// </summary>
        public static bool StringIsEqual(string str1, string str2)
        {
            if (String.Equals(str1, str2, StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public static bool StringNotEqual(string str1, string str2)
        {
            if (String.Equals(str1, str2, StringComparison.OrdinalIgnoreCase))
                return false;
            return true;
        }
        #endregion

        #region Macros

        public static String __LINE__([System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            return lineNumber.ToString();
        }
        public static String __FILE__([System.Runtime.CompilerServices.CallerFilePath] string fileName = "")
        {
            return fileName;
        }
        public static string __FUNCTION__([System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
        {
            return memberName;
        }

        #endregion // Macros

        #region Debug

        public enum ErrorLogMode
        {   NONE, FILE, MESSAGE, ALL };

        private static string DebugLogPath = @"c:\gb\temp\TC2Debug.txt";
        /// <summary>
        /// The path is read once, when the class is first used.
        /// </summary>
        private static string ErrorLogPath = Config.InstallFolder + "ErrorLog.txt";

        public static void Breakpoint()
        {
        }

        public static void WriteDebugOutput01(string msg)
        {
        }

        public static void WriteDebugOutput02(string msg)
        {
        }

        // write to the debug output
        public static void WriteDebugOutput03(string msg)
        {
            Trace.Write("DEBUG03 " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " " + msg);
        }

        /// <summary>
        /// Only FILE and MESSAGE take effect; ALL and NONE log nothing, because each mode is
        /// compared for equality.
        /// </summary>
        public static void WriteErrorLog(string msg, string function, string line, ErrorLogMode mode)
        {
            string logTxt = Environment.NewLine;
            logTxt += function + " ";
            logTxt += line + " ";
            logTxt += msg;

            if (mode == ErrorLogMode.FILE)
            {
                // AppendAllText creates the file if it is missing, and it throws if the folder
                // does not exist.
                System.IO.File.AppendAllText(ErrorLogPath, logTxt);
            }
            if (mode == ErrorLogMode.MESSAGE)
            {
                MessageBox.Show(logTxt, function + ":" + line, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion // Debug
    }
}
