/*
 * Runs a dialog for editing a function expression: each edit, click or caret key in the rich edit
 * box sends the text through FunctionAssist.UpdateRTFExpressionBraceMatch. The FuncExprResult that
 * comes back decides which library entry is selected in the function list, which parameter is
 * highlighted in the usage box, and whether the brace button turns blue or red. Callers load the
 * entries with SetFuncList, seed the text with SetExpression and read it back with
 * GetFunctionExpression once the dialog closes with OK or Cancel. Form size and expression font
 * size are kept in FrmSize and FontSize so a caller can hand them to the second constructor later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FunctionEvaluator;
using System.Threading;
using static FunctionEvaluator.FuncExprEvaluator;

namespace TallyConsoleApplication
{
    public partial class frmFuncAssist : ShadedForm
    {
        /// <summary>
        /// The same list object is given to funcListBox as its DataSource, so a list box index can
        /// be used directly as an index into this list.
        /// </summary>
        List<FunctionEvaluator.FunctionDefEntry> _expressionList = null;
        /// <summary>
        /// Entry whose usage text is rendered; it changes only when a non-negative list index is
        /// selected, so clearing the selection leaves it on the last entry.
        /// </summary>
        FunctionEvaluator.FunctionDefEntry _currentEntry = null;
        /// <summary>
        /// One BindingSource is reused for every selection; only its DataSource is swapped to the
        /// newly chosen entry.
        /// </summary>
        BindingSource bs = new BindingSource();
        /// <summary>
        /// Signalled on every activation and never reset here, so once the form has been activated
        /// a waiting thread passes straight through.
        /// </summary>
        public ManualResetEvent manualResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Tracks the collapsed or expanded state for formExpandButton_Click; the form starts
        /// expanded.
        /// </summary>
        bool formExpanded = true;
        int originalTextBoxHeight = 0;

        /// <summary>
        /// Kept equal to the current form size by the Resize handler so callers can read the last
        /// size through FrmSize.
        /// </summary>
        private Size frmSize = new Size();
        /// <summary>
        /// Stays 0 after the parameterless constructor until a font menu item is chosen.
        /// </summary>
        private float fontSize = 0.0F;

        public frmFuncAssist()
        {
            InitializeComponent();
            frmSize = this.Size;
        }

        /// <summary>
        /// Restores a saved layout; an empty size or a font size outside the range above 8 up to 18
        /// leaves the designer values in place.
        /// </summary>
        public frmFuncAssist(Size frmFuncSize, float frmfontSize)
        {
            InitializeComponent();

            if (!frmFuncSize.IsEmpty)
                this.Size = frmFuncSize;

            if (frmfontSize > 8 && frmfontSize <= 18)
                expressionBox.Font = new Font("Tahoma", frmfontSize);

            frmSize = this.Size;
            // Read back from the box rather than from the argument, so an out-of-range value is
            // stored as the designer's 11.25 instead.
            fontSize = expressionBox.Font.Size;
        }

        public bool ReadOnly { get => expressionBox.ReadOnly; set => expressionBox.ReadOnly = value; }
        public Size FrmSize { get => frmSize; set => frmSize = value; }
        public float FontSize { get => fontSize; set => fontSize = value; }

        /// <summary>
        /// Outcome of matching the text before the cursor against the function names, from no name
        /// at all through a name prefix to a complete name.
        /// </summary>
        public enum MatchResult
        {
            NO_MATCH,
            PARTIAL_MATCH,
            EXACT_MATCH
        }

        /// <summary>
        /// DisplayMember and ValueMember are set before DataSource so that the items appear by
        /// FunctionName as soon as they are bound.
        /// </summary>
        public void SetFuncList(List<FunctionDefEntry> expressionList)
        {
            funcListBox.DisplayMember = "FunctionName";
            funcListBox.ValueMember = "FunctionName";
            funcListBox.DataSource = _expressionList = expressionList;
        }

        /// <summary>
        /// Scans ever longer suffixes of funcName and keeps the first list entry whose name starts
        /// with the longest suffix that matched anything. For example, with "x+SU" and a list
        /// holding SUM, the suffixes "U", "SU", "+SU" and "x+SU" are tried; "SU" matches SUM and no
        /// longer suffix matches, so the index of SUM is returned as PARTIAL_MATCH, while "x+sum"
        /// would give EXACT_MATCH. The scan stops at a space or at the start of the string.
        /// </summary>
        public MatchResult FindFunction(string funcName, out int possibleSelectedIndex)
        {
            possibleSelectedIndex = -1;
            // Checks DataSource but then indexes _expressionList, which relies on SetFuncList
            // having set both together.
            if (string.IsNullOrEmpty(funcName) || funcListBox.DataSource == null) return MatchResult.NO_MATCH;

            bool bIsExactMatch = false;

            // Perform a longest prefix match
            for (int i = funcName.Length - 1, numChar = 1; i >= 0 && !bIsExactMatch; i--, numChar++)
            {
                // With i counting down and numChar counting up, this is always the last numChar
                // characters of funcName.
                string prefix = funcName.Substring(i, numChar);

                if (prefix[0] == ' ') break;

                // Find a function in the library that matches the current prefix.
                for (int j = 0; j < _expressionList.Count && !bIsExactMatch; j++)
                {
                    // A hit does not end the outer loop, so a longer suffix that matches later
                    // replaces this index; a longer suffix that fails keeps it.
                    if (_expressionList[j].FunctionName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        possibleSelectedIndex = j;
                        break;
                    }
                }
            }

            // Exact means funcName ends with the whole chosen name, compared without regard to
            // case.
            if (possibleSelectedIndex > -1)
            {
                // Check if this is an exact match
                if (funcName.EndsWith(_expressionList[possibleSelectedIndex].FunctionName, StringComparison.OrdinalIgnoreCase))
                    return MatchResult.EXACT_MATCH;
                else
                    return MatchResult.PARTIAL_MATCH;
            }

            return MatchResult.NO_MATCH;
        }

        /// <summary>
        /// Same suffix scan as FindFunction, but it also moves the list selection to the match, and
        /// clears it when nothing matches.
        /// </summary>
        public MatchResult SelectFunction(string funcName)
        {
            int selectedIndex = -1;
            if (string.IsNullOrEmpty(funcName) || funcListBox.DataSource == null) return MatchResult.NO_MATCH;

            bool bIsExactMatch = false;

            // Perform a longest prefix match
            for (int i = funcName.Length - 1, numChar = 1; i >= 0 && !bIsExactMatch; i--, numChar++)
            {
                string prefix = funcName.Substring(i, numChar);

                if (prefix[0] == ' ') break;

                // Find a function in the library that matches the current prefix.
                for (int j = 0; j < _expressionList.Count && !bIsExactMatch; j++)
                {
                    if (_expressionList[j].FunctionName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        selectedIndex = j;
                        break;
                    }
                }
            }

            if (selectedIndex > -1)
            {
                // Changing SelectedIndex raises funcListBox_SelectedIndexChanged, which rebinds
                // the description and redraws the usage box for the chosen entry.
                funcListBox.SelectedIndex = selectedIndex;
                funcListBox.SelectedItem = _expressionList[selectedIndex];
                funcListBox.Invalidate();

                // Check if this is an exact match
                if (funcName.EndsWith(_expressionList[selectedIndex].FunctionName, StringComparison.OrdinalIgnoreCase))
                    return MatchResult.EXACT_MATCH;
                else
                    return MatchResult.PARTIAL_MATCH;
            }

            if (selectedIndex == -1) funcListBox.SelectedIndex = -1;

            return MatchResult.NO_MATCH;
        }

        /// <summary>
        /// Tries three names in turn until one matches: the name prefix at the cursor, then the
        /// parent function at the cursor, then the parent function, then shows the matched entry's
        /// usage.
        /// </summary>
        public void SelectFunction(FuncExprEvaluator.FuncExprResult result)
        {
            MatchResult rc = MatchResult.NO_MATCH;
            if (funcListBox.DataSource != null)
            {
                int possibleSelectedIndex;
                rc = FindFunction(result.FunctionNameAtCursorPrefix, out possibleSelectedIndex);

                if (rc == MatchResult.NO_MATCH && !string.IsNullOrEmpty(result.ParentFunctionNameAtCursor))
                    rc = FindFunction(result.ParentFunctionNameAtCursor, out possibleSelectedIndex);

                if (rc == MatchResult.NO_MATCH && !string.IsNullOrEmpty(result.ParentFunctionName))
                    rc = FindFunction(result.ParentFunctionName, out possibleSelectedIndex);

                // Selecting here runs SelectedIndexChanged, which draws the usage without a
                // highlight; the calls below run afterwards and put the parameter highlight back.
                if (rc != MatchResult.NO_MATCH && possibleSelectedIndex >= 0)
                {
                    funcListBox.SelectedIndex = possibleSelectedIndex;
                    funcListBox.SelectedItem = _expressionList[possibleSelectedIndex];
                    funcListBox.Invalidate();
                }
            }

            if (rc == MatchResult.EXACT_MATCH)
            {
                // Highlights the parameter the cursor is in only while the function is still open;
                // once it is closed, the usage is shown without a highlighted parameter.
                if(result.FunctionClosedAtCursor)
                    UpdateUsageTextBox(-1);
                else
                    UpdateUsageTextBox(result.CurrentParameterIdx);
            }
            else if (rc == MatchResult.PARTIAL_MATCH)
                UpdateUsageTextBox(-1);   // A trigger point to hook in special function highlighting behaviour
            else
            {
                // Handle the end of a function, ie a user had selected the function from the list box and is tidying up...
                if(result.FunctionClosedAtCursor)
                    funcListBox.SelectedIndex = -1;

                UpdateUsageTextBox(-1);      // A trigger point to hook in special function highlighting behaviour
            }
        }

        /// <summary>
        /// Negative indexes, raised when the selection is cleared, are ignored, so _currentEntry
        /// and the description keep the last entry.
        /// </summary>
        private void funcListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (funcListBox.SelectedIndex >= 0)
            {
                FunctionEvaluator.FunctionDefEntry entry = _expressionList[funcListBox.SelectedIndex];
                _currentEntry = entry;
                bs.DataSource = entry;
                // Existing bindings are removed first because WinForms rejects a second binding to
                // the same Text property.
                funcDescriptionTextBox.DataBindings.Clear();
                funcDescriptionTextBox.DataBindings.Add(new Binding("Text", bs, "FunctionLongDescription", true, DataSourceUpdateMode.OnPropertyChanged));

                UpdateUsageTextBox(-1);
            }
        }

        /// <summary>
        /// Callers pass -1 when there is no current parameter index to highlight; nothing is drawn
        /// while no entry has been selected.
        /// </summary>
        public void UpdateUsageTextBox(int highlightIdx)
        {
            if (_currentEntry != null)
            {
                funcUsageTextBox.Rtf = FunctionAssist.BuildRTFForFunction(_currentEntry, highlightIdx);
            }
        }


        /// <summary>
        /// Owner-draws each row: a selected row gets a two-tone fill split at half height with a
        /// gray outline, other rows a plain white fill.
        /// </summary>
        private void funcListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Shrunk by one pixel so the right and bottom edges of the outline fall inside the
            // item bounds.
            Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
            // With the designer's ItemHeight of 15, h is 7, so the darker band covers 7 pixels and
            // the lighter band the remaining 8.
            int h = e.Bounds.Height / 2;

            SolidBrush gBrush = new SolidBrush(Color.FromArgb(210, 210, 230));
            SolidBrush wBrush = new SolidBrush(Color.FromArgb(240, 240, 250));

            e.DrawBackground();

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                Rectangle gRect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, h);
                Rectangle wRect = new Rectangle(e.Bounds.X, e.Bounds.Y + h, e.Bounds.Width, e.Bounds.Height - h);

                e.Graphics.FillRectangle(gBrush, gRect);
                e.Graphics.FillRectangle(wBrush, wRect);

                e.Graphics.DrawRectangle(Pens.Gray, rect);
            }
            else
            {
                e.Graphics.FillRectangle(Brushes.White, e.Bounds);
                e.Graphics.DrawRectangle(Pens.White, rect);
            }
            wBrush.Dispose();
            gBrush.Dispose();

            // Index is -1 when the list has no items, and then only the background is drawn.
            if (e.Index >= 0)
            {
                e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                    e.Font, Brushes.Black, e.Bounds, StringFormat.GenericDefault);
            }
        }

        private void frmFuncAssist_Activated(object sender, EventArgs e)
        {
            manualResetEvent.Set();
        }

        /// <summary>
        /// Clicks on parts of this form other than the edit box and list hand activation back to
        /// frmTallySystem.mainFormControl.
        /// </summary>
        private void frmFuncAssist_MouseClick(object sender, MouseEventArgs e)
        {
            frmTallySystem.mainFormControl.Activate();
        }

        private void funcUsageTextBox_MouseClick(object sender, MouseEventArgs e)
        {
            frmTallySystem.mainFormControl.Activate();
        }

        private void funcDescriptionTextBox_MouseClick(object sender, MouseEventArgs e)
        {
            frmTallySystem.mainFormControl.Activate();
        }

        private void funcPanel_MouseClick(object sender, MouseEventArgs e)
        {
            frmTallySystem.mainFormControl.Activate();
        }

        /// <summary>
        /// Collapsing shrinks the form by the description box height plus 5, for example 101 + 5 =
        /// 106 pixels, and expanding adds the saved height plus 5 back. The height is saved before
        /// shrinking because the box is anchored top and bottom and shrinks along with the form.
        /// </summary>
        private void formExpandButton_Click(object sender, EventArgs e)
        {
            if (formExpanded)
            {
                originalTextBoxHeight = funcDescriptionTextBox.Height;
                this.Height -= funcDescriptionTextBox.Height + 5;
            }
            else
                this.Height += originalTextBoxHeight + 5;

            formExpanded = !formExpanded;
            this.Invalidate();

            frmTallySystem.mainFormControl.Activate();
        }

        /// <summary>
        /// The handler is detached around the call so that any change it makes to the box's RTF
        /// does not raise TextChanged again and re-enter this method.
        /// </summary>
        private void expressionBox_TextChanged(object sender, EventArgs e)
        {
            this.expressionBox.TextChanged -= new System.EventHandler(this.expressionBox_TextChanged);
            FuncExprResult result = FunctionAssist.UpdateRTFExpressionBraceMatch(this.expressionBox, FunctionAssist.CursorPreprocess.NONE);
            this.expressionBox.TextChanged += new System.EventHandler(this.expressionBox_TextChanged);

            // Invalidating with children and calling Update repaints the box at once, before the
            // list and button state is changed.
            this.expressionBox.Invalidate(true);
            this.expressionBox.Update();

            if (result != null)
            {
                SelectFunction(result);
                SetBraceValidationStatus(result.FunctionClosed);
            }
        }

        private void frmFuncAssist_Shown(object sender, EventArgs e)
        {
            expressionBox.Focus();
            // Places the caret at the end of the seeded text before the first brace parse, so the
            // highlight reflects the end position.
            expressionBox.SelectionStart = expressionBox.TextLength;
            DrawBraceMatchesInEditBox(FunctionAssist.CursorPreprocess.NONE);
        }

        /// <summary>
        /// Setting Text raises TextChanged, which parses the expression and updates the list
        /// selection and brace status.
        /// </summary>
        public void SetExpression(string s)
        {
            expressionBox.Text = s;
            expressionBox.Focus();
        }

        /// <summary>
        /// KeyDown runs before the box moves the caret, so caret keys pass a CursorPreprocess value
        /// telling the parser where the caret is about to go. KeyData is compared exactly, so the
        /// same keys pressed with Shift or other modifiers are not matched here.
        /// </summary>
        private void expressionBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Check if this is an instruction to move the insertion point
            if (e.KeyData == Keys.Left)
                DrawBraceMatchesInEditBox(FunctionAssist.CursorPreprocess.LEFT);
            else if (e.KeyData == Keys.Right)
                DrawBraceMatchesInEditBox(FunctionAssist.CursorPreprocess.RIGHT);
            else if (e.KeyData == Keys.Home)
                DrawBraceMatchesInEditBox(FunctionAssist.CursorPreprocess.HOME);
            else if (e.KeyData == Keys.End)
                DrawBraceMatchesInEditBox(FunctionAssist.CursorPreprocess.END);

            //
            // Handle edit shortcuts here
            //
            else if (e.KeyData == (Keys.OemCloseBrackets | Keys.Control))   // Highlight matching brace pair
            {
                e.Handled = true;      // prevent this keypress from being entered into the edit box
                // The braces are redrawn only when the helper reports that the caret moved.
                if (FunctionAssist.MoveCursorToMatchingBracePair(this.expressionBox))
                {
                    DrawBraceMatchesInEditBox(FunctionAssist.CursorPreprocess.NONE);
                }
            }
            else if (e.KeyData == Keys.Return)   // Accept the current expression and close
            {
                // Return accepts and closes the dialog instead of adding a line, since the box is
                // meant to hold a single line.
                e.Handled = true;      // prevent this keypress from being entered into the edit box

                // Finished, so close the window
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (e.KeyData == Keys.Escape)
            {
                e.Handled = true;      // prevent this keypress from being entered into the edit box
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void expressionBox_MouseClick(object sender, MouseEventArgs e)
        {
            DrawBraceMatchesInEditBox(FunctionAssist.CursorPreprocess.NONE);
        }

        /// <summary>
        /// Same sequence as expressionBox_TextChanged, but it passes a cursor preprocess so a
        /// pending caret key can be taken into account.
        /// </summary>
        private void DrawBraceMatchesInEditBox(FunctionAssist.CursorPreprocess cursorOffset)
        {
            // If expression isn't empty parse it, processing any functions we find
            this.expressionBox.TextChanged -= new System.EventHandler(this.expressionBox_TextChanged);
            FuncExprResult result = FunctionAssist.UpdateRTFExpressionBraceMatch(this.expressionBox, cursorOffset);
            this.expressionBox.TextChanged += new System.EventHandler(this.expressionBox_TextChanged);

            this.expressionBox.Invalidate(true);
            this.expressionBox.Update();

            if (result != null)
            {
                SelectFunction(result);
                SetBraceValidationStatus(result.FunctionClosed);
            }
        }

        /// <summary>
        /// Inserts the selected name followed by "()" at the caret and puts the caret between the
        /// parentheses.
        /// </summary>
        private void funcListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (funcListBox.SelectedIndex >= 0)
            {
                // Saved first because assigning Text resets the caret position.
                int oldselstart = expressionBox.SelectionStart;
                string functionName = funcListBox.Items[funcListBox.SelectedIndex].ToString();
                this.expressionBox.Text = this.expressionBox.Text.Insert(expressionBox.SelectionStart, funcListBox.Items[funcListBox.SelectedIndex].ToString() + "()");
                // For example, with the caret at 4 in "1+2+" and SUM chosen, the text becomes
                // "1+2+SUM()" and the caret goes to 4 + 3 + 1 = 8, just after the "(".
                expressionBox.SelectionStart = oldselstart + functionName.Length + 1;
                expressionBox.Focus();

                // Mark parentheses
                DrawBraceMatchesInEditBox(FunctionAssist.CursorPreprocess.NONE);
            }
        }

        public string GetFunctionExpression()
        {
            return expressionBox.Text;
        }

        /// <summary>
        /// Also cancels on Escape at form level, as the edit box's KeyDown does.
        /// </summary>
        private void frmFuncAssist_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        /// <summary>
        /// True marks the expression as having matched braces (blue look); false marks a mismatch
        /// (red look), each with its own tooltip.
        /// </summary>
        private void SetBraceValidationStatus(bool state)
        {
            if (state)
            {
                braceValidateButton.BackColor = System.Drawing.Color.SteelBlue;
                braceValidateButton.GlowColor = System.Drawing.Color.FromArgb(141, 189, 255);
                toolTip.SetToolTip(braceValidateButton, "Expression formatted properly");
            }
            else
            {
                braceValidateButton.BackColor = System.Drawing.Color.Firebrick;
                braceValidateButton.GlowColor = System.Drawing.Color.FromArgb(255, 40, 65);
                toolTip.SetToolTip(braceValidateButton, "Expression has brace mismatch(es)");
            }
        }

        private void frmFuncAssist_Resize(object sender, EventArgs e)
        {
            this.frmSize = this.Size;
        }

        /// <summary>
        /// The three sizes 9, 11.25 and 15.75 all fall within the range the second constructor
        /// accepts, so a stored FontSize can be restored.
        /// </summary>
        private void smallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.FontSize =9;
            this.expressionBox.Font = new Font("Tahoma", this.FontSize);
        }

        private void normalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.FontSize = 11.25F;
            this.expressionBox.Font = new Font("Tahoma", this.FontSize);
        }

        private void largeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.FontSize = 15.75F;
            this.expressionBox.Font = new Font("Tahoma", this.FontSize);
        }

        /// <summary>
        /// Shows the size menu at the screen cursor on any mouse click, in addition to the
        /// ContextMenuStrip's own right-click behaviour.
        /// </summary>
        private void btnFontSize_MouseClick(object sender, MouseEventArgs e)
        {
            contextMSFontSize.Show(Cursor.Position);
        }
    }
}
