/*
 * Expands a short command string into a list of names: one plain name, a comma list that shares a
 * prefix, or a numeric or letter range after a prefix, with an optional [level] suffix on range
 * names. ParseCommand reads the string one character at a time. It splits the text into a fixed
 * prefix (startRange), the current token and, after a hyphen, an end token. Problems are reported
 * through errorMsg with a false return. A range is first checked by ValidateRange, and then one of
 * the two GenerateNames overloads builds the final array.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication.CommandProcessor
{
    /// <summary>
    /// Has no fields, so each ParseCommand call keeps all of its parse state in locals.
    /// </summary>
    public class CmdProc
    {
        /// <summary>
        /// RANGE handles the prefix, the range and the level. After the first comma the parser
        /// moves to SEPARATE and stays there, and only commas are special in that state.
        /// </summary>
        private enum ParseState
        {
            RANGE,
            SEPARATE,
        }

        /// <summary>
        /// The kind of token being built. It stays NONE only until the first unquoted character,
        /// and after that digits switch it to NUMERIC and any other character switches it to ALPHA.
        /// </summary>
        private enum RangeType
        {
            NONE,
            ALPHA,
            NUMERIC,
        }

        /// <summary>
        /// Check if char 'c' is upper case
        /// </summary>
        /// <param name="c">Char to be tested.</param>
        /// <returns>True if 'c' is upper case, false otherwise.</returns>
        private bool IsUpper(char c)
        {
            // Only ASCII letters count, so ValidateRange rejects accented or other Unicode letters
            // as range ends.
            if (c >= 'A' && c <= 'Z') return true;
            return false;
        }

        /// <summary>
        /// Check if char 'c' is lower case
        /// </summary>
        /// <param name="c">Char to be tested.</param>
        /// <returns>True if 'c' is lower case, false otherwise.</returns>
        private bool IsLower(char c)
        {
            if (c >= 'a' && c <= 'z') return true;
            return false;
        }

        /// <summary>
        /// A numeric range passes when both ends parse as int, in either order. A case such as 12-8
        /// passes here and is handled by the shorthand branches of GenerateNames. An alpha range
        /// needs exactly one ASCII letter on each side. Any other RangeType, including NONE,
        /// returns false.
        /// </summary>
        private bool ValidateRange(string minRange, string maxRange , RangeType rtype)
        {
            if (String.IsNullOrEmpty(minRange) || String.IsNullOrEmpty(maxRange))
                return false;

            // Numeric ranges are quite simple to verify either ascending or descending order
            // 8 - 12 OR 12 - 8 are both valid
            if (rtype == RangeType.NUMERIC)
            {
                int n;
                // The parsed value is thrown away and only success matters. This check also means
                // the later Convert.ToInt32 calls in GenerateNames cannot overflow.
                return int.TryParse(minRange, out n) && int.TryParse(maxRange, out n);
            }

            // Mixed case is compared by moving the lower-case end down by 32 to its upper-case
            // letter. So a-C gives 'A' <= 'C' and passes, A-c gives 'C' >= 'A' and passes, and m-C
            // fails because 'M' > 'C'. Letters of the same case are compared directly.
            if (rtype == RangeType.ALPHA)
            {
                // since it is a single char we can do a basic compare
                if (minRange.Length == 1 && maxRange.Length == 1)
                {
                    // INPUTS BOTH MUST BE LOWER OR BOTH MUST BE UPPER CASE IF ALPHABETIC
                    // need to do due diligence on characters that are lower case or uppper case and its effect on ASCII table
                    if (IsLower(minRange[0]) && IsUpper(maxRange[0]))
                    {
                        // if char + 32 than possibly a default ascii case to ascii case
                        // else is a case case to non-ascii-case 'A' to '_'
                        if ((char)(minRange[0] - 32) <= maxRange[0])
                            return true;
                    }
                    else if (IsUpper(minRange[0]) && IsLower(maxRange[0]))
                    {
                        // if char - 32 than possibly a default ascii case to ascii case
                        // else is a case case to non-ascii-case 'A' to '_'
                        if ((char)(maxRange[0] - 32) >= minRange[0])
                            return true;
                    } 
                    else if ((IsUpper(minRange[0]) || IsLower(minRange[0])) && 
                             (IsUpper(maxRange[0]) || IsLower(maxRange[0])))
                    {
                        // either inputs are both upper or both lower
                        if (minRange[0] <= maxRange[0])
                            return true;
                    }
                }
            }

            // Reached by alpha ends longer than one character, by non-letters and by letter ranges
            // that run backwards.
            return false;
        }

        /// <summary>
        /// Returns true with cmdResult filled, or false with errorMsg set and cmdResult still null.
        /// Example: for CAM12-15, C and A go into startRange. M is the token until the digit 1
        /// pushes it into startRange too. The digits 12 collect in currToken, and 15 becomes
        /// endRange after the hyphen. The result is CAM12, CAM13, CAM14 and CAM15.
        /// </summary>
        public bool ParseCommand(string cmd, ref string[] cmdResult, ref string errorMsg)
        {
            int i = 0;
            List<string> separated = new List<string>();
            string currToken = "";
            string endRange = "";
            string startRange = "";
            string level = "";
            char cmdChar;
            ParseState state = ParseState.RANGE;
            RangeType rtype = RangeType.NONE;
            bool isHyphenSpecified = false;
            bool isLevelSpecified = false;
            bool isLevelComplete = false;
            bool isSeparated = false;
            bool isProcessingLiteral = false;

            // Both outputs are cleared first, so a caller sees a null cmdResult on every failure
            // path.
            cmdResult = null;
            errorMsg = null;

            // A null command succeeds with no names. An empty string instead gives one empty name,
            // because the loop never runs and startRange plus currToken is empty.
            if (cmd == null)
            {
                cmdResult = new string[0];
                return true;
            }

            int hyIdx = cmd.IndexOf("-");

            while (i < cmd.Length)
            {
                cmdChar = cmd[i];

                switch (state)
                {
                    case ParseState.RANGE:
                        
                        // The first character outside quotes sets the token type. Quoted text is
                        // collected into currToken without fixing the type, and it moves into the
                        // prefix when the first unquoted character arrives.
                        if (rtype == RangeType.NONE)
                        {
                            // RANGE TYPE NOT DETERMINED YET
                            if (cmdChar == '\"')
                                isProcessingLiteral = !isProcessingLiteral;
                            else if (!isProcessingLiteral)
                            {
                                if (cmdChar >= '0' && cmdChar <= '9')
                                    rtype = RangeType.NUMERIC;
                                else
                                    rtype = RangeType.ALPHA;
                                
                                startRange += currToken;
                                currToken = cmdChar.ToString();
                            }
                            else
                                currToken += cmdChar.ToString();

                        }
                        else
                        {
                            // RANGE TYPE IS DETERMINED, PROCESS SEQUENTIALLY
                            if (isProcessingLiteral == false)
                            {
                                if (isHyphenSpecified == false)
                                {
                                    // Before a hyphen, a switch between letters and digits, or any
                                    // further letter, moves the pending token into the prefix.
                                    // Digits in a row grow the token instead. So currToken ends as
                                    // either the last letter or the trailing run of digits, which
                                    // is the only form a range start can take.
                                    if (cmdChar >= '0' && cmdChar <= '9')
                                    {
                                        if (rtype == RangeType.ALPHA)
                                        {
                                            startRange += currToken;
                                            currToken = cmdChar.ToString();
                                            rtype = RangeType.NUMERIC;
                                        }
                                        else
                                        {
                                            currToken += cmdChar.ToString();
                                        }
                                    }
                                    else if (cmdChar == '-')
                                    {
                                        isHyphenSpecified = true;
                                    }
                                    else if (cmdChar == ',')
                                    {
                                        // The token so far becomes the first list item, and
                                        // startRange stays as the shared prefix. For example,
                                        // CAM1,2 gives prefix CAM with items 1 and 2.
                                        separated.Add(currToken);
                                        currToken = "";
                                        isSeparated = true;
                                        state = ParseState.SEPARATE;
                                    }
                                    else if (cmdChar == '"')
                                    {
                                        isProcessingLiteral = true;
                                    }
                                    else
                                    {
                                        // A bracket marks a level only after a hyphen, so before
                                        // one it is rejected.
                                        if (cmdChar == '[' || cmdChar == ']')
                                        {
                                            errorMsg = "Level has been specified without a range";
                                            return false;
                                        }

                                        if (rtype == RangeType.NUMERIC)
                                        {
                                            startRange += currToken;
                                            currToken = cmdChar.ToString();
                                            rtype = RangeType.ALPHA;
                                        }
                                        else
                                        {
                                            startRange += currToken;
                                            currToken = cmdChar.ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    // After the hyphen, each character opens, fills or closes the
                                    // single allowed level block, or else extends endRange.
                                    // isLevelComplete is true while the block is open and false
                                    // once ']' has closed it.
                                    if (cmdChar == '[')
                                    {
                                        // Found start of level block - '['
                                        // "1-23[1]" <- level
                                        if (!isLevelSpecified)
                                        {
                                            isLevelSpecified = true;
                                            isLevelComplete = true;
                                        }
                                        else
                                        {
                                            errorMsg = "Level has already been specified";
                                            return false;
                                        }
                                    }
                                    else if (cmdChar == ']')
                                    {
                                        // Found end of level block - ']'
                                        // "1-23[1]" <- level
                                        if (isLevelSpecified == true && isLevelComplete == true)
                                        {
                                            isLevelComplete = false;
                                            if (level == "")
                                            {
                                                errorMsg = "No level was specified between [ and ]";
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            errorMsg = "Error while parsing closing ']' for level specifier";
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // Once '[' is seen, characters go into level until ']',
                                        // and any character after the closing bracket fails. So
                                        // 1-23[1] is accepted but 1-23[1]x is not.
                                        if (isLevelSpecified == true)
                                        {
                                            // LEVEL CHARACTER CAPTURE STATE
                                            if (isLevelComplete == true)
                                            {
                                                level += cmdChar.ToString();
                                            }
                                            else
                                            {
                                                errorMsg = "Invalid characters after closing ']'";
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            // Capture ending range here.
                                            // Add to endRange and check against rangeType for correct processing.
                                            if (rtype == RangeType.ALPHA)
                                            {
                                                // With ALPHA, any non-digit is added to endRange, so
                                                // an input such as A-5 fails here.
                                                if (cmdChar < '0' || cmdChar > '9')
                                                    endRange += cmdChar.ToString();
                                                else
                                                {
                                                    errorMsg = "Mismatch of alpha/numeric types for starting and ending range";
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                // With NUMERIC, only digits are added, so an input
                                                // such as 1-B fails here.
                                                if (cmdChar >= '0' && cmdChar <= '9')
                                                    endRange += cmdChar.ToString();
                                                else
                                                {
                                                    errorMsg = "Mismatch of alpha/numeric types for starting and ending range";
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Inside quotes, after the type is set, every character except the
                                // closing quote is added to the token as it is, including commas
                                // and hyphens.
                                if (cmdChar == '"')
                                    isProcessingLiteral = false;
                                else
                                    currToken += cmdChar.ToString();
                            }
                        }
                        break;

                    case ParseState.SEPARATE:
                        // In list mode every character except a comma goes into the item,
                        // including hyphens, brackets and spaces. GenerateNames trims the spaces
                        // later.
                        if (cmdChar == ',')
                        {
                            separated.Add(currToken);
                            currToken = "";
                        }
                        else
                            currToken += cmdChar.ToString();
                        break;
                }
                i++;
            }

            // Checked before any result is built, so an unclosed quote is reported in list mode as
            // well.
            if (isProcessingLiteral)
            {
                errorMsg = "Literal string \" \" not closed properly";
                return false;
            }


            // Last Token - #-# OR #
            if (isSeparated)
            {
                // 1,2,3,5,99,999,A,b,Fd,6  
                if (currToken != "")
                    separated.Add(currToken);
            }


            // Error trapping /////////////////////////////////
            // if level specifier is given, may sure that the ending ']' is specified
            if (isLevelSpecified == true)
            {
                // isLevelComplete still being true means '[' was seen without its matching ']'.
                if (isLevelComplete == true)
                {
                    errorMsg = "Level specifier not closed with ']'";
                    return false;
                }
            }

            /////////////////////////////////////////////////////////////////////////

            if (!isSeparated)
            {
                // COMPLETE SINGLE
                if (!isHyphenSpecified)
                {
                    // COMPLETE SINGLE
                    cmdResult = new string[1];
                    // With no comma and no hyphen, the whole input is one name: the prefix plus
                    // the last token, so CAM1 gives CAM1.
                    cmdResult[0] = startRange + currToken;
                    return true;
                }
                else
                {
                    // 1-5, A-F, a-f
                    // currToken is the first range from #-#
                    // endRange is the second range from #-#

                    // VALIDATE THE RANGE HERE.
                    // AS LONG AS IT IS ALL ALPHA OR ALL NUMERIC AND EACH RANGE IS ASCENDING ORDER THEN IT IS VALID.


                    if (ValidateRange(currToken, endRange, rtype))
                    {
                        // currToken is the start of the range. startRange is only the prefix,
                        // which is put in front of every generated name.
                        cmdResult = GenerateNames(startRange, currToken, endRange, rtype, level);
                        return true;
                    }
                    else
                    {
                        errorMsg = "Range validation failed.  An invalid range was specified";
                        return false;
                    }
                }
            }
            else
            {
                // Commas take priority over hyphen and level: once the input is split, the items
                // are returned in the order they were split.
                cmdResult = GenerateNames(startRange, separated);
                return true;
            }   
        }

        /// <summary>
        /// Trims only the items and keeps the prefix exactly as typed. An empty item, as in A,,B,
        /// becomes the prefix alone.
        /// </summary>
        private string[] GenerateNames(string prefix, List<string> separatedNames)
        {
            string[] nameList = new string[separatedNames.Count];
            for (int i = 0; i < separatedNames.Count; i++)
            {
                nameList[i] = prefix + separatedNames[i].Trim();
            }
            return nameList;
        }

        /// <summary>
        /// Expects ValidateRange to have passed, so both ends either parse as int or are single
        /// letters. When level is not empty, it is added in brackets to every name.
        /// </summary>
        private string[] GenerateNames(string prefix, string startRange, string endRange, RangeType rtype, string level)
        {
            string[] cmdResult;
            string genName;
            int newNameCount;
            int numPad = 0;

            if (rtype == RangeType.NUMERIC)
            {
                int first = Convert.ToInt32(startRange);
                int last = Convert.ToInt32(endRange);

                // A leading zero pads every number to the width of the start token. So 01-04 gives
                // 01, 02, 03, 04, and 008-10 gives 008, 009, 010.
                if (startRange[0] == '0')
                {
                    // 01-04 -> 01 02 03 04
                    numPad = startRange.Length;
                }

                // With numPad 0 the d0 specifier adds no padding. The prefix and the level are
                // built into this format string.
                genName = prefix + "{0:d" + numPad.ToString() + "}";
                if (level != "") genName += "[" + level + "]";

                // In an ascending range each value gives one name, placed from index 0 by
                // subtracting first. Equal ends go to the else branch.
                if (last > first)
                {
                    // startRange: 1  endRange: 5
                    newNameCount = last - first + 1;
                    cmdResult = new string[newNameCount];

                    for (int i = first; i <= last; i++)
                    {
                        cmdResult[i - first] = String.Format(genName, i);
                    }
                }
                else
                {
                    // An end that is not larger than the start is read as a short form of the
                    // start's low digits. slength is the number of digits in the end, and v is
                    // that many trailing digits of the start.
                    int slength = last.ToString().Length;
                    string v = startRange.Substring(startRange.Length - slength);
                    int iv = Convert.ToInt32(v);
                    // Example CAM17-9: v is 7, which is at most 9, so the names are CAM17, CAM18
                    // and CAM19, with the leading 1 kept as prefName. In the same way 110-15 gives
                    // 110 to 115, and 5-5 gives just 5.
                    if (iv <= last)
                    {
                        // endRange: 9   startRange : 17
                        newNameCount = last - iv + 1;
                        cmdResult = new string[newNameCount];
                        string prefName = startRange.Substring(0, startRange.Length - v.Length);
                        string fmtstr = "{0}{1:d" + slength.ToString() + "}";
                        for (int i = iv; i <= last; i++)
                        {
                            // tv is already a string, and string.Format puts a string argument in
                            // unchanged, so the d specifier in genName does not pad it again.
                            // genName only adds the prefix and the level.
                            string tv = String.Format(fmtstr, prefName, i);
                            // "1-23[2]" <- level
                            cmdResult[i - iv] = String.Format(genName, tv);
                        }
                    }
                    else
                    {
                        // endRange: 4 startRange : 9
                        newNameCount = last + 1;
                        // When v is larger than the end, the end is read as a final digit added to
                        // the whole start. So 9-4 gives 90, 91, 92, 93 and 94, one name for each
                        // value from 0 to last.
                        cmdResult = new string[newNameCount];
                        string baseName = startRange;
                        string fmtstr = "{0}{1}";
                        for (int i = 0; i <= last; i++)
                        {
                            string tv = String.Format(fmtstr, baseName, i);
                            cmdResult[i] = String.Format(genName, tv);
                        }
                    }
                }

            }
            else
            {
                // The count uses the upper-case codes of both ends, so mixed-case input such as
                // a-C still counts 3 names.
                newNameCount = endRange.ToUpper()[0] - startRange.ToUpper()[0] + 1;
                
                char first;
                char last;

                // The case of the start letter sets the case of every name, so a-C gives a, b, c
                // and A-c gives A, B, C.
                if (IsUpper(startRange[0]))
                {
                    first = startRange.ToUpper()[0];
                    last = endRange.ToUpper()[0];
                }
                else
                {
                    first = startRange.ToLower()[0];
                    last = endRange.ToLower()[0];
                }
                cmdResult = new string[newNameCount];
                genName = prefix + "{0}";
                if (level != "") genName += "[" + level + "]";

                // i runs over character codes, and names are placed from index 0 by subtracting
                // first.
                for (int i = first; i <= last; i++)
                {
                    cmdResult[i - first] = String.Format(genName, (char) i);
                }
            }

            return cmdResult;

        }


    }
}
