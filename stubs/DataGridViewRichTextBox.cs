// Local replacement for an outside control: the rich-text grid column of a third-party library
// that is not available here. Only what the program uses: a DataGridView column whose cells hold
// RTF text (the RTF* properties of expressions, UMDs, destinations, GPI outputs and tally-map
// inputs), paint it in its colours on one line, and are edited in a RichTextBox.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataGridViewRichTextBox
{
    public class DataGridViewRichTextBoxColumn : DataGridViewColumn
    {
        public DataGridViewRichTextBoxColumn()
            : base(new DataGridViewRichTextBoxCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                if (value != null && !(value is DataGridViewRichTextBoxCell))
                    throw new ArgumentException("DataGridViewRichTextBoxColumn can only contain DataGridViewRichTextBoxCell");
                base.CellTemplate = value;
            }
        }
    }

    /// <summary>
    /// A cell whose value is an RTF string. Plain text put into it (typed, pasted) is turned into
    /// RTF first, because the bound properties take RTF.
    /// </summary>
    public class DataGridViewRichTextBoxCell : DataGridViewCell
    {
        private struct Run
        {
            public string Text;
            public Color Color;
        }

        private const int MaxCachedTexts = 500;
        private static RichTextBox _converter;
        private static readonly Dictionary<string, List<Run>> _runCache = new Dictionary<string, List<Run>>();

        public override Type EditType
        {
            get { return typeof(DataGridViewRichTextBoxEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(string); }
        }

        public override Type FormattedValueType
        {
            get { return typeof(string); }
        }

        private static RichTextBox Converter
        {
            get
            {
                if (_converter == null)
                    _converter = new RichTextBox();
                return _converter;
            }
        }

        internal static bool IsRtf(string s)
        {
            return s != null && s.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal);
        }

        /// <summary>Plain text in RTF form; RTF is returned as it is.</summary>
        internal static string ToRtf(string s)
        {
            if (string.IsNullOrEmpty(s) || IsRtf(s)) return s;
            Converter.Clear();
            Converter.Text = s;
            return WithoutFinalPar(Converter.Rtf);
        }

        /// <summary>
        /// A RichTextBox under Mono ends its Rtf with a \par that comes back as an empty last line
        /// when the RTF is loaded again (a paragraph mark in the editor, a newline in the text).
        /// </summary>
        internal static string WithoutFinalPar(string rtf)
        {
            int i = rtf.LastIndexOf(@"\par", StringComparison.Ordinal);
            if (i < 0 || (i + 4 < rtf.Length && char.IsLetter(rtf[i + 4])))
                return rtf;
            return rtf.Remove(i, 4);
        }

        /// <summary>
        /// Mono's DataGridViewCell leaves the editor on the cell when the edit ends (Escape,
        /// Return); its own text box cell hides it here.
        /// </summary>
        public override void DetachEditingControl()
        {
            base.DetachEditingControl();
            if (DataGridView != null && DataGridView.EditingControl is DataGridViewRichTextBoxEditingControl)
                DataGridView.EditingControl.Visible = false;
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            string s = value as string;
            if (s != null)
                value = ToRtf(s);
            return base.SetValue(rowIndex, value);
        }

        public override bool KeyEntersEditMode(KeyEventArgs e)
        {
            if (e.Alt || e.Control) return false;
            return (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) || (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
                || (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.Divide) || (e.KeyCode >= Keys.OemSemicolon && e.KeyCode <= Keys.Oem102)
                || (e.KeyCode == Keys.Space && !e.Shift) || e.KeyCode == Keys.F2;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridViewRichTextBoxEditingControl editor = DataGridView.EditingControl as DataGridViewRichTextBoxEditingControl;
            if (editor != null)
                editor.EditingControlFormattedValue = initialFormattedValue;
        }

        /// <summary>The text of the value split into runs of one colour (cached per RTF string).</summary>
        private static List<Run> GetRuns(string value, Color defaultColor)
        {
            List<Run> runs;
            if (!IsRtf(value))
            {
                runs = new List<Run>();
                runs.Add(new Run { Text = value.Replace('\n', ' ').Replace("\r", ""), Color = defaultColor });
                return runs;
            }
            if (_runCache.TryGetValue(value, out runs))
                return runs;

            runs = new List<Run>();
            RichTextBox rtb = Converter;
            rtb.Rtf = value;
            string text = rtb.Text;
            int start = 0;
            Color current = Color.Empty;
            for (int i = 0; i <= text.Length; i++)
            {
                Color c = current;
                if (i < text.Length)
                {
                    rtb.Select(i, 1);
                    c = rtb.SelectionColor;
                }
                if (i == text.Length || (i > start && c != current))
                {
                    if (i > start)
                        runs.Add(new Run { Text = text.Substring(start, i - start).Replace('\n', ' ').Replace("\r", ""), Color = current });
                    start = i;
                }
                current = c;
            }
            if (_runCache.Count >= MaxCachedTexts)
                _runCache.Clear();
            _runCache[value] = runs;
            return runs;
        }

        /// <summary>
        /// The error icon sits at the right of the cell, as in a text box cell; Mono's base cell
        /// gives it no bounds, so the error of the passive check would not show.
        /// </summary>
        protected override Rectangle GetErrorIconBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
        {
            if (DataGridView == null || string.IsNullOrEmpty(ErrorText))
                return Rectangle.Empty;
            return new Rectangle(Size.Width - 12 - 5, (Size.Height - 11) / 2, 12, 11);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
            if ((paintParts & DataGridViewPaintParts.Background) != 0)
            {
                using (SolidBrush back = new SolidBrush(selected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
                    graphics.FillRectangle(back, cellBounds);
            }
            if ((paintParts & DataGridViewPaintParts.Border) != 0)
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            Rectangle borders = BorderWidths(advancedBorderStyle);
            Rectangle area = new Rectangle(cellBounds.X + borders.X + 2, cellBounds.Y + borders.Y,
                cellBounds.Width - borders.X - borders.Width - 4, cellBounds.Height - borders.Y - borders.Height);
            string s = formattedValue as string;
            if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0 && !string.IsNullOrEmpty(s) && area.Width > 0 && area.Height > 0)
            {
                Font font = cellStyle.Font ?? DataGridView.Font;
                Color defaultColor = selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
                TextFormatFlags flags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix;
                Region oldClip = graphics.Clip;
                graphics.SetClip(area, System.Drawing.Drawing2D.CombineMode.Intersect);
                int x = area.X;
                foreach (Run run in GetRuns(s, defaultColor))
                {
                    if (x >= area.Right) break;
                    int width = TextRenderer.MeasureText(graphics, run.Text, font, new Size(int.MaxValue, area.Height), flags).Width;
                    Color color = (selected || run.Color.IsEmpty) ? defaultColor : run.Color;
                    TextRenderer.DrawText(graphics, run.Text, font, new Rectangle(x, area.Y, width, area.Height), color, flags);
                    x += width;
                }
                graphics.Clip = oldClip;
            }
            if ((paintParts & DataGridViewPaintParts.ErrorIcon) != 0 && !string.IsNullOrEmpty(errorText) && DataGridView.ShowCellErrors)
                PaintErrorIcon(graphics, clipBounds, cellBounds, errorText);
        }
    }

    /// <summary>The RichTextBox the cells are edited in; its formatted value is the RTF.</summary>
    public class DataGridViewRichTextBoxEditingControl : RichTextBox, IDataGridViewEditingControl
    {
        private bool _loading;

        public DataGridViewRichTextBoxEditingControl()
        {
            Multiline = false;
            BorderStyle = BorderStyle.None;
        }

        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public object EditingControlFormattedValue
        {
            get { return DataGridViewRichTextBoxCell.WithoutFinalPar(Rtf); }
            set
            {
                _loading = true;
                string s = value as string;
                if (DataGridViewRichTextBoxCell.IsRtf(s))
                    Rtf = s;
                else
                    Text = s ?? "";
                _loading = false;
                EditingControlValueChanged = false;
            }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.IBeam; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return DataGridViewRichTextBoxCell.WithoutFinalPar(Rtf);
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            if (dataGridViewCellStyle.BackColor.A == 255)
                BackColor = dataGridViewCellStyle.BackColor;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.Delete:
                case Keys.Back:
                    return true;
            }
            return !dataGridViewWantsInputKey;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
                SelectAll();
            else
                Select(TextLength, 0);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!_loading && EditingControlDataGridView != null)
            {
                EditingControlValueChanged = true;
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }
    }
}
