using System;
using System.Collections.Generic;
using System.Linq;

namespace FunctionEvaluator
{
    /// <summary>
    /// Scans an expression from left to right and recurses at each '('. It finds the function and
    /// the parameter index at the editing cursor, and it collects matching bracket pairs. All
    /// positions are absolute character indices into the full expression.
    /// </summary>
    public class FuncExprEvaluator
    {
        /// <summary>
        /// Scan state for one bracket level. It is returned to the caller and merged into the
        /// enclosing level.
        /// </summary>
        public class FuncExprResult
        {
            int _curParamIdx = 0;
            int _localOpenBraceCharIdx = -1;
            int _openBraceCharIdx = -1;
            int _closeBraceCharIdx = -1;
            int _charProcessed = 0;
            bool _stopFlag = false;
            bool _funcClosed = true; // default to true since there are fuctions like cos, sin, tan that have no parameter
            bool _funcClosedAtCursor = true; // default to true since there are fuctions like cos, sin, tan that have no parameter
            string _funcName;
            string _funcNameAtCursorPrefix;
            string _funcNameAtCursorSuffix;
            string _parentFunction;
            string _parentFunctionAtCursor;

            public string ParentFunctionName
            {
                get { return _parentFunction; }
                set { _parentFunction = value; }
            }

            public string ParentFunctionNameAtCursor
            {
                get { return _parentFunctionAtCursor; }
                set { _parentFunctionAtCursor = value; }
            }


            public string FunctionName
            {
                get { return _funcName; }
                set { _funcName = value; }
            }

            public string FunctionNameAtCursorPrefix
            {
                get { return _funcNameAtCursorPrefix; }
                set { _funcNameAtCursorPrefix = value; }
            }

            public string FunctionNameAtCursorSuffix
            {
                get { return _funcNameAtCursorSuffix; }
                set { _funcNameAtCursorSuffix = value; }
            }

            public bool FunctionClosed
            {
                get { return _funcClosed; }
                set { _funcClosed = value; }
            }

            public bool FunctionClosedAtCursor
            {
                get { return _funcClosedAtCursor; }
                set { _funcClosedAtCursor = value; }
            }


            /// <summary>
            /// Zero-based index of the argument that holds the cursor. Only commas before the
            /// cursor and inside a call are counted.
            /// </summary>
            public int CurrentParameterIdx
            {
                get
                {
                    return _curParamIdx;
                }
                set
                {
                    _curParamIdx = value;
                }
            }

            /// <summary>
            /// Position of the '(' that opened the current nested scan. The nested level reads it
            /// when it records the bracket pair.
            /// </summary>
            public int LocalOpenBraceCharIdx
            {
                get
                {
                    return _localOpenBraceCharIdx;
                }
                set
                {
                    _localOpenBraceCharIdx = value;
                }
            }

            public int OpenBraceCharIdx
            {
                get
                {
                    return _openBraceCharIdx;
                }
                set
                {
                    _openBraceCharIdx = value;
                }
            }

            public int CloseBraceCharIdx
            {
                get
                {
                    return _closeBraceCharIdx;
                }
                set
                {
                    _closeBraceCharIdx = value;
                }
            }

            /// <summary>
            /// Characters consumed at this level, including nested levels and their closing ')', so
            /// that the caller can skip past them.
            /// </summary>
            public int CharactersProcessed
            {
                get
                {
                    return _charProcessed;
                }
                set
                {
                    _charProcessed = value;
                }
            }
            /// <summary>
            /// Set when a '(' has no closing ')'. Every enclosing level then returns at once
            /// instead of scanning on.
            /// </summary>
            public bool StopFlag
            {
                get { return _stopFlag; }
                set { _stopFlag = value; }
            }
        }

        /// <summary>
        /// Absolute positions of a '(' and its matching ')'.
        /// </summary>
        public class BraceMatchResult
        {
            int _openBraceIdx;
            int _closeBraceIdx;

            public int OpenBraceIdx
            {
                get
                {
                    return _openBraceIdx;
                }
            }

            public int CloseBraceIdx
            {
                get
                {
                    return _closeBraceIdx;
                }
            }
            public BraceMatchResult(int openIdx, int closeIdx)
            {
                _openBraceIdx = openIdx;
                _closeBraceIdx = closeIdx;
            }
        }


        // Some helper functions
        public static List<BraceMatchResult> LocateBraceMatches(List<BraceMatchResult> braceMatchResults, int positionOfBrace)
        {
            // A null list gives null, not an empty list.
            List<BraceMatchResult> res = null;

            if (braceMatchResults != null)
            {
                // Matches a caret placed directly before '(' or directly after ')', which is the
                // close index + 1. For "f(a)" the pair (1, 3) is found at positions 1 and 4.
                res = braceMatchResults.Where((p) => (p.OpenBraceIdx == positionOfBrace || p.CloseBraceIdx + 1 == positionOfBrace)).ToList();
            }
            return res;
        }

        // The evaluate function
        public static FuncExprResult Evaluate(string expression, int cursorPos, List<BraceMatchResult> braceMatchResults)
        {
            // The ref position starts at 0 and is shared by every level.
            int dummy = 0;
            // A throwaway parent, so that a stray ')' at the top level has somewhere to write its
            // closed flags.
            FuncExprResult emptyResult = new FuncExprResult();
            // Pairs are appended to braceMatchResults, which is not cleared first; the list may be
            // null.
            FuncExprResult res = Evaluate(true, cursorPos, expression, ref dummy, "", emptyResult, braceMatchResults);
            return res;
        }

        /// <summary>
        /// subExpr is the rest of the expression, starting at curPos. curPos is advanced by
        /// reference so that every level agrees on absolute positions.
        /// </summary>
        static FuncExprResult Evaluate(bool root, int controlCursorPos, string subExpr, ref int curPos, string parentFn, FuncExprResult parentResult, List<BraceMatchResult> braceMatchList)
        {
            int i = 0;
            int funcNameBeginIdx = -1;
            FuncExprResult fr = new FuncExprResult();
            FuncExprResult childSearchResult = null;
            bool stopLoop = false;
            bool inDoubleQuote = false;
            bool firstCharFound = false;

            fr.ParentFunctionName = parentFn;

            if (curPos <= controlCursorPos) // if we have passed cursor position we don't need to do this
            {
                if (!root)
                    fr.ParentFunctionNameAtCursor = parentFn;
                else
                    fr.ParentFunctionNameAtCursor = "";
            }

            while (i < subExpr.Length && !stopLoop)
            {
                fr.CharactersProcessed++;
                switch (subExpr[i])
                {
                    case '(':
                        firstCharFound = true;

                        // Inside double quotes, brackets and commas are plain name text. They
                        // neither open, close nor separate anything.
                        if (inDoubleQuote)
                        {
                            fr.FunctionName += subExpr[i].ToString();
                        }
                        else
                        {
                            if (curPos < controlCursorPos) // if the cursor is located in the middle, we need to reset the crtical information about the function to which the cursor refers
                            {
                                fr.FunctionNameAtCursorPrefix = "";
                                fr.FunctionClosedAtCursor = false;
                            }
                            // Cleared here and set back to true by the nested level when it meets
                            // ')'. If it is still false after the nested scan, the bracket was
                            // never closed.
                            fr.FunctionClosed = false;

                            fr.LocalOpenBraceCharIdx = curPos;
                            // Holds the '(' position. Any later name character resets it to -1.
                            funcNameBeginIdx = curPos;
                            childSearchResult = null;

                            // A '(' as the last character leaves nothing to scan, so
                            // FunctionClosed stays false.
                            if ((i + 1) < subExpr.Length)
                            {
                                // The nested scan starts at the character after '('.
                                curPos++;
                                // A bare '(' with no name before it passes on the name of the
                                // enclosing function.
                                if (!String.IsNullOrEmpty(fr.FunctionName)) // the function to preceeding
                                    childSearchResult = Evaluate(false, controlCursorPos, subExpr.Substring(i + 1), ref curPos, fr.FunctionName, fr, braceMatchList);
                                else
                                    childSearchResult = Evaluate(false, controlCursorPos, subExpr.Substring(i + 1), ref curPos, fr.ParentFunctionName, fr, braceMatchList);

                                // handling wrong parentheses, i.e. no maching closig brace
                                // if cur function is not closed, we need to stop the search at the parent level too
                                if (!fr.FunctionClosed)  // if the child result exposes that a wrong parantheses nesting (a missing closing brace exists), than
                                    childSearchResult.StopFlag = true; // we need to stop as well the parent at this level too

                                if (childSearchResult.StopFlag) // if we need to stop because of wrong parentheses nesting/matching
                                {
                                    // expose the stop flag to the parent level
                                    childSearchResult.FunctionClosed = fr.FunctionClosed; // this should be false
                                    childSearchResult.FunctionClosedAtCursor = fr.FunctionClosedAtCursor;

                                    return childSearchResult;
                                }

                                // Skips the nested span. For "f(a)" the '(' is at i = 1 and the
                                // nested scan consumes "a)", which is 2 characters. i becomes 3,
                                // and the i++ at the end of the loop moves past ')'. curPos also
                                // points at ')' and is advanced the same way.
                                i += childSearchResult.CharactersProcessed;
                                fr.CharactersProcessed += childSearchResult.CharactersProcessed;

                                if (childSearchResult.CloseBraceCharIdx > -1) // if found the closing brace, we can collect the data about the function as in case of closed brace missing case, here we do not need to do that because it's done
                                {
                                    // the function was closed
                                    if (fr.ParentFunctionName != "")
                                        fr.FunctionName = fr.ParentFunctionName;
                                    else
                                        fr.FunctionName = "";

                                    // need to save the func name at cursor results
                                    if (!String.IsNullOrEmpty(childSearchResult.FunctionNameAtCursorPrefix))
                                    {
                                        fr.FunctionNameAtCursorPrefix = childSearchResult.FunctionNameAtCursorPrefix;
                                    }

                                    // exchange if the cursor is located in a sub function and not in the current fn at position
                                    if (!String.IsNullOrEmpty(childSearchResult.ParentFunctionNameAtCursor))
                                    {
                                        // curPos is now at the ')'. If the cursor lies after it,
                                        // the cursor is outside this call and the nested result is
                                        // ignored. For "f(a,b)" a cursor at 5 adopts f and
                                        // parameter 1; a cursor at 6 does not.
                                        if (curPos < controlCursorPos)
                                        {
                                            // do not accept
                                        }
                                        else
                                        {
                                            fr.ParentFunctionNameAtCursor = childSearchResult.ParentFunctionNameAtCursor;
                                            fr.FunctionClosedAtCursor = false;
                                            fr.CurrentParameterIdx = childSearchResult.CurrentParameterIdx;
                                        }
                                    }


                                }
                                else // if not found do not decrease the parantheses matching at the top as there is some missing close parantheses i.e. a missing ')'
                                {
                                    // Copy the retrieved function info into the parent level and hand it uppwards
                                    if (!String.IsNullOrEmpty(childSearchResult.FunctionName))
                                    {
                                        fr.ParentFunctionName = ""; // delete the parent function because it is somehow already findable
                                        fr.FunctionName = childSearchResult.FunctionName;
                                    }
                                    fr.CurrentParameterIdx = childSearchResult.CurrentParameterIdx;

                                    if (!String.IsNullOrEmpty(childSearchResult.FunctionNameAtCursorPrefix))
                                    {
                                        fr.FunctionNameAtCursorPrefix = childSearchResult.FunctionNameAtCursorPrefix;
                                    }

                                    stopLoop = true; // let the caller know that the bottom level has no closing brace
                                    fr.StopFlag = true; // stop also the parents loop because that doesn't make sense
                                }


                            }
                            else
                            {
                                // The opening brace is at the end of the subexpression. We do not need to search for the funciton.
                                // No other chance to evaluate the function
                            }
                        }
                        break;
                    case ')':
                        firstCharFound = true;

                        if (inDoubleQuote)
                        {
                            fr.FunctionName += subExpr[i].ToString();
                        }
                        else
                        {
                            if (curPos < controlCursorPos) // if the cursor is located in the middle, we need to reset the crtical information about the function to which the cursor refers
                            {
                                fr.FunctionNameAtCursorPrefix = "";
                                // A ')' before the cursor means the enclosing call ended before
                                // the cursor.
                                parentResult.FunctionClosedAtCursor = true;
                            }

                            parentResult.FunctionClosed = true; // Close brace was found -> this function can be terminated

                            if (root) // could not find a matching open brace till the last character --> error case
                            {
                                // we should reset function name found info cause we are on the top level and
                                // any function name is with an end without a proper beginning thus information is useless
                                fr.FunctionName = "";
                                fr.FunctionNameAtCursorPrefix = "";
                                childSearchResult = null;
                            }
                            else
                            {
                                // Absolute position of this ')'.
                                fr.CloseBraceCharIdx = curPos;

                                // we had a matching open brace creatite info as well
                                if (parentResult.LocalOpenBraceCharIdx > -1 && fr.CloseBraceCharIdx > -1)
                                {
                                    if (braceMatchList != null)
                                        braceMatchList.Add(new BraceMatchResult(parentResult.LocalOpenBraceCharIdx, fr.CloseBraceCharIdx));
                                }
                                // Returns without moving curPos past ')'; the caller's loop does
                                // that.
                                return fr;
                            }

                        }
                        break;
                    case ',':
                        firstCharFound = true;

                        if (inDoubleQuote)
                        {
                            fr.FunctionName += subExpr[i].ToString();
                        }
                        else
                        {
                            // Only nested levels count commas, since a comma at the top level
                            // separates no call arguments.
                            if (curPos < controlCursorPos)
                            {
                                fr.FunctionNameAtCursorPrefix = "";
                                if (!root)
                                    fr.CurrentParameterIdx++;
                            }

                            childSearchResult = null;
                            // A comma starts a new argument, so the collected name is discarded.
                            fr.FunctionName = "";
                            fr.FunctionNameAtCursorPrefix = "";
                            fr.CloseBraceCharIdx = fr.OpenBraceCharIdx = -1;
                        }
                        break;
                    case '"':
                        firstCharFound = true;

                        // The quote character itself is never added to the name.
                        inDoubleQuote = !inDoubleQuote;
                        if (curPos < controlCursorPos)
                        {
                            fr.FunctionNameAtCursorPrefix = "";
                        }
                        break;
                    default: // a normal function name character was found
                        childSearchResult = null;
                        // Every other character is appended, including spaces and operators.
                        fr.FunctionName += subExpr[i].ToString();
                        funcNameBeginIdx = -1;
                        if (curPos < controlCursorPos)
                        {
                            fr.FunctionNameAtCursorPrefix += subExpr[i].ToString();
                            // A name character before the cursor lets the suffix start again at
                            // the cursor. For "abcd(" with the cursor at 2, the prefix is "ab" and
                            // the suffix is "cd".
                            firstCharFound = false;
                        }
                        else if (!firstCharFound) // if a function name was already found accumulate also info on the suffix until the first charachter is found
                        {
                            fr.FunctionNameAtCursorSuffix += subExpr[i].ToString();
                        }
                        break;
                }

                i++;
                curPos++;
            } // while

            // Set only when no name character followed the last '(' at this level. The bracket
            // span is then copied from the nested result where there is one; otherwise the call is
            // marked open, starting at that '('.
            if (funcNameBeginIdx > -1)
            {
                if (childSearchResult != null)
                {
                    if (childSearchResult.OpenBraceCharIdx > -1 && childSearchResult.CloseBraceCharIdx > -1)
                    {
                        fr.OpenBraceCharIdx = childSearchResult.OpenBraceCharIdx;
                        fr.CloseBraceCharIdx = childSearchResult.CloseBraceCharIdx;
                    }
                    else
                    {
                        if (childSearchResult.CloseBraceCharIdx == -1)
                        {
                            if (childSearchResult.OpenBraceCharIdx > -1)
                                fr.OpenBraceCharIdx = childSearchResult.OpenBraceCharIdx;

                            fr.CloseBraceCharIdx = -1;
                        }
                        else if (childSearchResult.OpenBraceCharIdx == -1)
                        {
                            if (childSearchResult.CloseBraceCharIdx > -1)
                                fr.CloseBraceCharIdx = childSearchResult.CloseBraceCharIdx;

                            fr.OpenBraceCharIdx = funcNameBeginIdx;
                        }
                        else
                        {
                            fr.OpenBraceCharIdx = funcNameBeginIdx;
                            fr.CloseBraceCharIdx = -1;
                        }
                    }
                }
                else
                {
                    fr.OpenBraceCharIdx = funcNameBeginIdx;
                    fr.CloseBraceCharIdx = -1;
                }
            }

            return fr;
        }
    }
}
