using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Paints the UMD (tally) text of each section of a display: a strip at the edge given by
    /// Anchor, under the section's screen, or the whole object for TallySize.ENTIRE_DISPLAY and
    /// for Anchor.NONE. The text is control text (ControlText.ParseControlText), coloured with the
    /// tally colours of the section's device. A section being dragged over is outlined.
    /// </summary>
    public class UMDTextOverlay : ObjectOverlay
    {
        private static readonly Hashtable defaultColours = new StatusDeviceTemplate.StatusDeviceInfo().TallyColourTable;

        private readonly DisplayObject _displayObject;
        private DisplayObject.TallySize _tallySize;
        private int _customFontSize;

        public UMDTextOverlay(DisplayObject displayObject)
        {
            _displayObject = displayObject;
            _tallySize = displayObject.TallyTextSize;
            _customFontSize = displayObject.CustomFontSize;
        }

        public string Section1Text { get; set; }
        public string Section2Text { get; set; }
        public string Section3Text { get; set; }

        /// <summary>
        /// When true the strip and its font grow with the height of the object; otherwise they
        /// follow the font sizes of the tally size.
        /// </summary>
        public bool ResizeOnHeight { get; set; }

        /// <summary>
        /// ENTIRE_DISPLAY writes the text over the whole object in the custom font size (points).
        /// </summary>
        public void SetTallyTextSize(DisplayObject.TallySize tallySize, int customFontSize)
        {
            _tallySize = tallySize;
            _customFontSize = customFontSize;
        }

        public override void Paint(Graphics g)
        {
            Rectangle[] areas = { _displayObject.Section1Area, _displayObject.Section2Area, _displayObject.Section3Area };
            string[] texts = { Section1Text, Section2Text, Section3Text };
            bool entire = (_tallySize == DisplayObject.TallySize.ENTIRE_DISPLAY || Anchor == Anchor.NONE);

            Font font;
            int stripHeight;
            if (entire)
            {
                font = new Font("Arial", Math.Max(1, _customFontSize), FontStyle.Bold);
                stripHeight = Height;
            }
            else if (ResizeOnHeight)
            {
                double share = (_tallySize == DisplayObject.TallySize.NORMAL) ? 1.0 / 6 : (_tallySize == DisplayObject.TallySize.LARGER) ? 1.0 / 4 : 1.0 / 3;
                stripHeight = Math.Max(1, (int)(Height * share));
                font = new Font("Arial", Math.Max(1f, stripHeight * 0.7f), FontStyle.Bold, GraphicsUnit.Pixel);
            }
            else
            {
                float points = (_tallySize == DisplayObject.TallySize.NORMAL) ? 8 : (_tallySize == DisplayObject.TallySize.LARGER) ? 10 : 12;
                font = new Font("Arial", points, FontStyle.Bold);
                stripHeight = Math.Min(Height, (int)font.GetHeight(g) + 4);
            }
            int stripTop = (entire || Anchor == Anchor.TOP) ? Top : _boundary.Bottom - stripHeight;

            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            int count = Math.Min(3, _displayObject.MaxSections);
            for (int i = 0; i < count; i++)
            {
                if (areas[i].Width <= 0)
                    continue;
                RectangleF strip = new RectangleF(areas[i].X, stripTop, areas[i].Width, stripHeight);
                if (!entire || !String.IsNullOrEmpty(texts[i]))
                    using (SolidBrush back = new SolidBrush(Color.FromArgb(190, 10, 10, 10)))
                        g.FillRectangle(back, strip);
                if (!String.IsNullOrEmpty(texts[i]))
                {
                    Region clip = g.Clip;
                    g.SetClip(strip, System.Drawing.Drawing2D.CombineMode.Intersect);
                    PaintControlText(g, texts[i], strip, font, GetColourTable(i));
                    g.Clip = clip;
                    clip.Dispose();
                }
                if (_displayObject.SelectedSection == i + 1)
                    using (Pen highlight = new Pen(Color.DeepSkyBlue, 2))
                        g.DrawRectangle(highlight, areas[i].X, Top, areas[i].Width, Height);
            }
            font.Dispose();
        }

        /// <summary>
        /// The tally colours of the section's device, else of the display's device, else the
        /// standard ones.
        /// </summary>
        private Hashtable GetColourTable(int sectionIndex)
        {
            object[] references = _displayObject.SectionReference;
            UMDDevice umd = null;
            if (references != null && sectionIndex < references.Length)
                umd = references[sectionIndex] as UMDDevice;
            if (umd == null)
                umd = _displayObject.ReferencedObject as UMDDevice;
            if (umd != null && umd.Port != null && umd.Port.GetStatusDeviceInfo() != null)
                return umd.Port.GetStatusDeviceInfo().TallyColourTable;
            return defaultColours;
        }

        /// <summary>
        /// Draws the segments left, centred (centre and full justified) or right in the strip. An
        /// inverted segment is a block of the tally colour with black text; a cleared tally block
        /// draws nothing. The colour NONE (transparent) is shown grey.
        /// </summary>
        private static void PaintControlText(Graphics g, string text, RectangleF strip, Font font, Hashtable colours)
        {
            List<ControlText> parts;
            try
            {
                parts = ControlText.ParseControlText(text, ControlText.ACFunctionProcessingType.PROCESS_EACH_AC);
            }
            catch (Exception)
            {
                // Text that is not valid control text (a non-numeric function argument) is shown
                // as it is.
                parts = new List<ControlText> { new ControlText(ControlText.JustificationStyle.LEFT_JUSTIFY, ControlText.ColourStyle.NORMAL, text) };
            }
            List<ControlText>[] groups = { new List<ControlText>(), new List<ControlText>(), new List<ControlText>() };
            ControlText.JustificationStyle justification = ControlText.JustificationStyle.LEFT_JUSTIFY;
            foreach (ControlText part in parts)
            {
                if (part.justification != ControlText.JustificationStyle.NO_CHANGE)
                    justification = part.justification;
                int group = (justification == ControlText.JustificationStyle.LEFT_JUSTIFY) ? 0 :
                    (justification == ControlText.JustificationStyle.RIGHT_JUSTIFY) ? 2 : 1;
                groups[group].Add(part);
            }

            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            float textTop = strip.Y + (strip.Height - font.GetHeight(g)) / 2;
            for (int group = 0; group < 3; group++)
            {
                float[] widths = new float[groups[group].Count];
                float total = 0;
                for (int i = 0; i < widths.Length; i++)
                    total += widths[i] = g.MeasureString(groups[group][i].text ?? "", font, PointF.Empty, format).Width;
                float x = (group == 0) ? strip.X + 2 : (group == 2) ? strip.Right - 2 - total : strip.X + (strip.Width - total) / 2;
                for (int i = 0; i < widths.Length; i++)
                {
                    ControlText part = groups[group][i];
                    if (part.colour != ControlText.ColourStyle.CLR_TALLY_BLOCK && !String.IsNullOrEmpty(part.text))
                    {
                        object entry = colours[(int)(part.colour & ControlText.ColourStyle.NEXT_TO_AIR)];
                        Color colour = (entry is Color) ? (Color)entry : Color.Transparent;
                        if (colour.A == 0)
                            colour = Color.Gray;
                        if ((part.colour & ControlText.ColourStyle.INVERTED) != 0)
                        {
                            using (SolidBrush block = new SolidBrush(colour))
                                g.FillRectangle(block, x, strip.Y + 1, widths[i], strip.Height - 2);
                            g.DrawString(part.text, font, Brushes.Black, x, textTop, format);
                        }
                        else
                            using (SolidBrush brush = new SolidBrush(colour))
                                g.DrawString(part.text, font, brush, x, textTop, format);
                    }
                    x += widths[i];
                }
            }
            format.Dispose();
        }
    }
}
