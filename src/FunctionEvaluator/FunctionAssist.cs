using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TallyConsoleApplication;

namespace FunctionEvaluator
{
    /// <summary>
    /// The editing help behind the Function Assistant and the expression columns: brace matching
    /// and caret moves in a RichTextBox, and the RTF texts of an expression and of a function's
    /// usage line. The parsing itself is FuncExprEvaluator's.
    /// </summary>
    public static class FunctionAssist
    {
        /// <summary>
        /// A key press that is about to move the caret; the brace match is drawn for the caret
        /// position after the move.
        /// </summary>
        public enum CursorPreprocess
        {
            NONE,
            LEFT,
            RIGHT,
            HOME,
            END
        }

        private const string RTF_HEADER = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Tahoma;}}{\colortbl ;\red0\green0\blue192;}\f0\fs18 ";
        private static readonly Regex functionCall = new Regex(@"([A-Za-z_]\w*)(?=\s*\()");
        private static readonly Color braceMatchColor = Color.LightSkyBlue;
        private static RichTextBox rtfConverter;

        /// <summary>
        /// Evaluates the text for the caret position and highlights the bracket pair next to the
        /// caret (a caret just before '(' or just after ')'). The selection is left as it was.
        /// Never returns null.
        /// </summary>
        public static FuncExprEvaluator.FuncExprResult UpdateRTFExpressionBraceMatch(RichTextBox box, CursorPreprocess cursorPreprocess)
        {
            int selectionStart = box.SelectionStart;
            int selectionLength = box.SelectionLength;
            int caret = selectionStart;
            if (cursorPreprocess == CursorPreprocess.LEFT) caret = Math.Max(0, caret - 1);
            else if (cursorPreprocess == CursorPreprocess.RIGHT) caret = Math.Min(box.TextLength, caret + 1);
            else if (cursorPreprocess == CursorPreprocess.HOME) caret = 0;
            else if (cursorPreprocess == CursorPreprocess.END) caret = box.TextLength;

            List<FuncExprEvaluator.BraceMatchResult> pairs = new List<FuncExprEvaluator.BraceMatchResult>();
            FuncExprEvaluator.FuncExprResult result = FuncExprEvaluator.Evaluate(box.Text, caret, pairs);

            box.SelectAll();
            box.SelectionBackColor = box.BackColor;
            foreach (FuncExprEvaluator.BraceMatchResult pair in FuncExprEvaluator.LocateBraceMatches(pairs, caret))
            {
                box.Select(pair.OpenBraceIdx, 1);
                box.SelectionBackColor = braceMatchColor;
                box.Select(pair.CloseBraceIdx, 1);
                box.SelectionBackColor = braceMatchColor;
            }
            box.Select(selectionStart, selectionLength);
            return result;
        }

        /// <summary>
        /// Moves the caret from one bracket of a pair to the other (before '(' goes to after the
        /// matching ')', and back). Returns true if the caret moved.
        /// </summary>
        public static bool MoveCursorToMatchingBracePair(RichTextBox box)
        {
            int caret = box.SelectionStart;
            List<FuncExprEvaluator.BraceMatchResult> pairs = new List<FuncExprEvaluator.BraceMatchResult>();
            FuncExprEvaluator.Evaluate(box.Text, caret, pairs);
            foreach (FuncExprEvaluator.BraceMatchResult pair in pairs)
            {
                if (pair.OpenBraceIdx == caret)
                {
                    box.Select(pair.CloseBraceIdx + 1, 0);
                    return true;
                }
                if (pair.CloseBraceIdx + 1 == caret)
                {
                    box.Select(pair.OpenBraceIdx, 0);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// RTF of the usage line "name(p1, p2, ...)" with parameter highlightIdx (zero-based) in
        /// bold colour; -1 highlights none.
        /// </summary>
        public static string BuildRTFForFunction(FunctionDefEntry entry, int highlightIdx)
        {
            StringBuilder sb = new StringBuilder(RTF_HEADER);
            sb.Append(@"{\b ").Append(Escape(entry.FunctionName)).Append("}(");
            for (int i = 0; i < entry.Parameters.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                if (i == highlightIdx)
                    sb.Append(@"{\b\cf1 ").Append(Escape(entry.Parameters[i])).Append("}");
                else
                    sb.Append(Escape(entry.Parameters[i]));
            }
            return sb.Append(")}").ToString();
        }

        /// <summary>
        /// RTF of an expression with the names of the library's functions coloured.
        /// </summary>
        public static string BuildRTFForExpression(string expression, FunctionDefinition library)
        {
            StringBuilder sb = new StringBuilder(RTF_HEADER);
            string text = expression ?? "";
            int pos = 0;
            foreach (Match m in functionCall.Matches(text))
            {
                if (library == null || !library.GetFunctionDefinitionList().Exists(f => string.Equals(f.FunctionName, m.Value, StringComparison.OrdinalIgnoreCase)))
                    continue;
                sb.Append(Escape(text.Substring(pos, m.Index - pos)));
                sb.Append(@"{\cf1 ").Append(Escape(m.Value)).Append("}");
                pos = m.Index + m.Length;
            }
            return sb.Append(Escape(text.Substring(pos))).Append("}").ToString();
        }

        /// <summary>
        /// The plain text of an RTF text; a text that is not RTF is returned as it is.
        /// </summary>
        public static string RTFToText(string rtf)
        {
            if (rtf == null || !rtf.StartsWith(@"{\rtf")) return rtf;
            if (rtfConverter == null) rtfConverter = new RichTextBox();
            rtfConverter.Rtf = rtf;
            return rtfConverter.Text;
        }

        private static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append(@"\par ");
                else if (c == '\t') sb.Append(@"\tab ");
                else if (c == '\r') continue;
                else if (c > 127) sb.Append(@"\u").Append((int)(short)c).Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
