/*
 * Parses a control-text expression into an ordered list of styled text segments, each with text, a
 * justification and a colour. ParseControlText runs the recursive Parse over the whole string,
 * then ReOrderControlText moves centre- and full-justified segments to the end, then
 * PostProcessControlText blanks repeated justifications. Parse reads the characters once and holds
 * back letters that could begin a function name. On '(' it recurses to get the argument as plain
 * text, then applies ac, af, aj, chr, fn or lin to the running colour and justification. A segment
 * is closed whenever the running style differs from the style of the text gathered so far.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    public class ControlText
    {
        /// <summary>
        /// The low two bits hold the base colour (0 to 3) and 0x04 marks inversion, so each
        /// INVERTED_ value is a base value with that bit set. ac masks with 0x03, which drops
        /// inversion, while af(16) and the tally-block chr only set it. CLR_TALLY_BLOCK marks a
        /// tally-block segment whose base colour is zero.
        /// </summary>
        public enum ColourStyle
        {
            NONE = 0x00,
            ON_AIR = 0x01,
            NORMAL = 0x02,
            NEXT_TO_AIR = 0x03,
            INVERTED = 0x04,
            INVERTED_ON_AIR = (INVERTED | ON_AIR),
            INVERTED_NORMAL = (INVERTED | NORMAL),
            INVERTED_NEXT_TO_AIR = (INVERTED | NEXT_TO_AIR),
            CLR_TALLY_BLOCK = 0xFF
        }

        /// <summary>
        /// Values come straight from the aj argument cast to this enum, so aj(1) gives
        /// CENTER_JUSTIFY. PostProcessControlText also writes NO_CHANGE onto segments that repeat
        /// the previous justification.
        /// </summary>
        public enum JustificationStyle
        {
            LEFT_JUSTIFY = 0x00,
            CENTER_JUSTIFY = 0x01,
            RIGHT_JUSTIFY = 0x02,
            FULL_JUSTIFY = 0x03,
            NO_CHANGE = 0xFF
        }

        //Referenced internally through PrefixOfFunctionName methods
        //You dont have to have both cases, its just how they are here anyway
        private static readonly string[] controlTextFunctions = { "ac", "af", "aj", "fn", "lin", "chr" };

        /// <summary>
        /// With PROCESS_FIRST_AC, only the first ac in a run of back-to-back ac calls changes the
        /// colour; any other function or plain character between them starts a new run.
        /// </summary>
        public enum ACFunctionProcessingType
        {
            PROCESS_EACH_AC = 0x00,
            PROCESS_FIRST_AC = 0x01
        }
        public string text;
        public JustificationStyle justification;
        public ColourStyle colour;

        public ControlText() { }
        public ControlText(JustificationStyle js, ColourStyle cs, string t)
        {
            justification = js;
            colour = cs;
            text = t;
        }
        /// <summary>
        /// Tells whether the letters held so far could still grow into a function name. The match
        /// ignores case, so "C" and "CH" pass because of chr, while "Ca" fails and releases the
        /// letters as plain text.
        /// </summary>
        private static bool PrefixOfFunctionName(string prefix)
        {
            foreach (string func in controlTextFunctions)
            {
                if (func.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }
        /// <summary>
        /// A null expression is treated as empty and yields an empty list. The result is never null
        /// because the root Parse always sets parsedCT.
        /// </summary>
        public static List<ControlText> ParseControlText(string expression, ACFunctionProcessingType ACProcessingType)
        {
            int pos = 0;
            List<ControlText> ctResult = null;
            if (expression == null) expression = "";
            ControlTextResult parseResult = Parse(expression, ref pos, true, ACProcessingType);
            ctResult = parseResult.parsedCT;
            // Reordering has to come before post-processing, because NO_CHANGE is decided by
            // comparing each segment with the one that ends up before it.
            ReOrderControlText(ctResult);
            PostProcessControlText(ctResult);
            return ctResult;
        }
        /// <summary>
        /// Moves every centre- or full-justified segment to the end, keeping their relative order.
        /// Decrementing count stops the loop from visiting moved items again, and i-- rechecks the
        /// slot the next item shifted into. Example: [Left a, Center b, Left c] becomes [Left a,
        /// Left c, Center b].
        /// </summary>
        private static void ReOrderControlText(List<ControlText> parsedCT)
        {
            int count = parsedCT.Count;
            for (int i = 0; i < count; i++)
            {
                if (parsedCT[i].justification == JustificationStyle.CENTER_JUSTIFY || parsedCT[i].justification == JustificationStyle.FULL_JUSTIFY)
                {
                    parsedCT.Add(parsedCT[i]);
                    parsedCT.RemoveAt(i);
                    i--;
                    count--;
                }
            }
        }
        /// <summary>
        /// Keeps a justification only where it differs from the last real justification seen and
        /// writes NO_CHANGE on repeats, so Left, Left, Center becomes Left, NO_CHANGE, Center.
        /// Segments set to NO_CHANGE do not update the remembered value.
        /// </summary>
        private static void PostProcessControlText(List<ControlText> parsedCT)
        {
            JustificationStyle prevJustification= JustificationStyle.NO_CHANGE;
            foreach (ControlText ct in parsedCT)
            {
                if (ct.justification != prevJustification)
                    prevJustification = ct.justification;
                else
                    ct.justification = JustificationStyle.NO_CHANGE;
            }
        }
        /// <summary>
        /// A nested Parse fills only evaluatedText, the plain text of a bracketed argument, while
        /// the root Parse fills only parsedCT.
        /// </summary>
        public class ControlTextResult
        {
            public string evaluatedText;
            public List<ControlText> parsedCT;
        }
        /// <summary>
        /// Scans from currentPos. In a nested call the first ')' ends the scan: currentPos is set
        /// to its index and the gathered text is returned. Style changes inside an argument stay
        /// local to that call; only its text goes back. Example: "ac(1)Cam" gives the argument text
        /// "1" and sets ON_AIR. Closing the NORMAL run then emits an empty segment, and "Cam"
        /// becomes an ON_AIR segment at the end.
        /// </summary>
        private static ControlTextResult Parse(string expression, ref int currentPos, bool isRoot, ACFunctionProcessingType ACProcessingType)
        {
            ControlTextResult result = new ControlTextResult();
            ControlText ctNew;
            List<ControlText> parsedCT = new List<ControlText>();
            // The parsedCT values are the style of the text in substring, and the current values
            // are the style last set by a function. They differ only until the next character is
            // appended, when the old run is flushed.
            JustificationStyle parsedCTJustification = JustificationStyle.LEFT_JUSTIFY;
            JustificationStyle currentJustification = JustificationStyle.LEFT_JUSTIFY;
            ColourStyle parsedCTColour = ColourStyle.NORMAL;
            ColourStyle currentColour = ColourStyle.NORMAL;
            string substring = "";
            // Holds letters that may still be a function name. They move into substring once they
            // stop matching or when a '(' follows.
            string tempCT = "";
            bool previousACWasProcessed = false;
            int i;
            for (i = currentPos; i < expression.Length; i++)
            {
                if (expression[i] == '(')
                {
                    int newSearchStart = i + 1;
                    // The argument is parsed first. newSearchStart comes back as the index of its
                    // ')', so the loop can skip the whole argument.
                    ControlTextResult subResult = Parse(expression, ref newSearchStart, false, ACProcessingType);
                    // Pending letters are joined to the text before the suffix test, so a name is
                    // found even after other letters: "fac(1)" reads as "f" then ac(1). If no name
                    // matches, the letters stay as text and the argument's text is dropped.
                    substring += tempCT;
                    tempCT = "";
                    // fn and lin remove their name and discard their argument text.
                    if (substring.EndsWith("fn", StringComparison.OrdinalIgnoreCase))
                    {
                        substring = substring.Substring(0, substring.Length - 2);
                        previousACWasProcessed = false;
                    }
                    else if (substring.EndsWith("af", StringComparison.OrdinalIgnoreCase))
                    {
                        substring = substring.Substring(0, substring.Length - 2);
                        if (!String.IsNullOrEmpty(subResult.evaluatedText))
                        {
                            // Convert.ToInt32 throws if the argument is not an integer. Only 16
                            // has an effect: it sets the inversion bit and closes the current run
                            // if the style changed.
                            int afResult = Convert.ToInt32(subResult.evaluatedText);
                            if (afResult == 16)
                            {
                                currentColour |= ColourStyle.INVERTED;
                                if (currentColour != parsedCTColour || currentJustification != parsedCTJustification)
                                {
                                    ctNew = new ControlText(parsedCTJustification, parsedCTColour, substring);
                                    parsedCT.Add(ctNew);
                                    substring = "";
                                    parsedCTColour = currentColour;
                                    parsedCTJustification = currentJustification;
                                }
                            }
                        }
                        previousACWasProcessed = false;
                    }
                    else if (substring.EndsWith("ac", StringComparison.OrdinalIgnoreCase))
                    {
                        substring = substring.Substring(0, substring.Length - 2);
                        // With PROCESS_FIRST_AC, an ac directly after another ac is skipped,
                        // though its name is still removed from the text.
                        if (ACProcessingType == ACFunctionProcessingType.PROCESS_EACH_AC || !previousACWasProcessed)
                        {
                            if (!String.IsNullOrEmpty(subResult.evaluatedText))
                            {
                                // Only the low two bits are kept, so ac(5) gives ON_AIR and any
                                // inversion is cleared.
                                int tempResult = Convert.ToInt32(subResult.evaluatedText) & 0x03;
                                currentColour = (ColourStyle)tempResult;
                            }
                        }
                        previousACWasProcessed = true;
                    }
                    else if (substring.EndsWith("aj", StringComparison.OrdinalIgnoreCase))
                    {
                        substring = substring.Substring(0, substring.Length - 2);
                        if (!String.IsNullOrEmpty(subResult.evaluatedText))
                            currentJustification = (JustificationStyle)Convert.ToInt32(subResult.evaluatedText);
                        previousACWasProcessed = false;
                    }
                    else if (substring.EndsWith("lin", StringComparison.OrdinalIgnoreCase))
                    {
                        substring = substring.Substring(0, substring.Length - 3);
                        previousACWasProcessed = false;
                    }
                    else if (substring.EndsWith("chr", StringComparison.OrdinalIgnoreCase))
                    {
                        substring = substring.Substring(0, substring.Length - 3);
                        // Only numeric arguments from 0 to 255 produce output; anything else is
                        // dropped along with the name.
                        if (Utils.IsNumeric(subResult.evaluatedText))
                        {
                            int ch = Convert.ToInt32(subResult.evaluatedText);
                            if (ch >= 0 && ch <= 255)
                            {
                                // The tally-block code closes any earlier run, then emits a lone
                                // space as its own segment in the inverted colour. It then clears
                                // the inversion bit so later text returns to the base colour. When
                                // that base colour is zero, the space segment is marked
                                // CLR_TALLY_BLOCK instead.
                                if (ch == Constants.CHR_INVERT_COLOUR_VALUE) // Tally block
                                {
                                    currentColour |= ColourStyle.INVERTED;
                                    if (currentColour != parsedCTColour || currentJustification != parsedCTJustification)
                                    {
                                        ctNew = new ControlText(parsedCTJustification, parsedCTColour, substring);
                                        parsedCT.Add(ctNew);
                                        substring = "";
                                        parsedCTColour = currentColour;
                                        parsedCTJustification = currentJustification;
                                    }
                                    substring += " ";
                                    currentColour &= ColourStyle.NEXT_TO_AIR;
                                    if (currentColour != 0)
                                        ctNew = new ControlText(parsedCTJustification, parsedCTColour, substring);
                                    else
                                        ctNew = new ControlText(parsedCTJustification, ColourStyle.CLR_TALLY_BLOCK, substring);
                                    parsedCT.Add(ctNew);
                                    substring = "";
                                    parsedCTColour = currentColour;
                                    parsedCTJustification = currentJustification;
                                }
                                else
                                {
                                    // Any other code is appended as that character, after the run
                                    // is closed if the style changed.
                                    if (currentColour != parsedCTColour || currentJustification != parsedCTJustification)
                                    {
                                        ctNew = new ControlText(parsedCTJustification, parsedCTColour, substring);
                                        parsedCT.Add(ctNew);
                                        substring = "";
                                        parsedCTColour = currentColour;
                                        parsedCTJustification = currentJustification;
                                    }
                                    substring += ((char)ch).ToString();
                                }
                            }
                        }
                        previousACWasProcessed = false;
                    }
                    // Jumping to the ')' lets the loop's i++ resume just after it.
                    i = newSearchStart;
                }
                else if (expression[i] == ')')
                {
                    currentPos = i;
                    // At root level a ')' has no call to close, so it is kept as literal text.
                    if (isRoot == false)
                    {
                        result.evaluatedText = substring;
                        return result;
                    }
                    else
                    {
                        substring += expression[i].ToString();
                        previousACWasProcessed = false;
                    }
                }
                else
                {
                    if (PrefixOfFunctionName(tempCT + expression[i].ToString()))
                    {
                        tempCT += expression[i].ToString();
                    }
                    else
                    {
                        // The style check runs only when a character is actually appended, so held
                        // letters join the new run. A function at the very start leads to a
                        // segment with empty text.
                        if (currentColour != parsedCTColour || currentJustification != parsedCTJustification)
                        {
                            ctNew = new ControlText(parsedCTJustification, parsedCTColour, substring);
                            parsedCT.Add(ctNew);
                            substring = "";
                            parsedCTColour = currentColour;
                            parsedCTJustification = currentJustification;
                        }
                        substring += tempCT + expression[i].ToString();
                        tempCT = "";
                        previousACWasProcessed = false;
                    }
                }
            }
            // Only the root call turns leftover text, including held letters, into a final
            // segment. A nested call that reaches the end without ')' returns with evaluatedText
            // null, which callers treat as no argument.
            if (isRoot)
            {
                if (!(substring == null || substring.Length == 0) || !(tempCT == null || tempCT.Length == 0))
                {
                    substring += tempCT;
                    ctNew = new ControlText(parsedCTJustification, parsedCTColour, substring);
                    parsedCT.Add(ctNew);
                }
                result.parsedCT = parsedCT;
            }
            return result;
        }
    }
}
