using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Read-only cell of the UMD table's live display column. The value is the UMD's
    /// UMDDeviceLiveDisplayObject; its DisplayText (the control text last reported by the TSI)
    /// is painted as the display shows it: the segments of ControlText.ParseControlText in the
    /// tally colours of the UMD's status device, on black, left, centre or right justified.
    /// </summary>
    public class DataGridViewSRDrawCell : DataGridViewCell
    {
        private static readonly StatusDeviceTemplate.StatusDeviceInfo defaultColours = new StatusDeviceTemplate.StatusDeviceInfo();

        public override Type ValueType
        {
            get { return typeof(UMDDevice.UMDDeviceLiveDisplayObject); }
        }

        public override Type FormattedValueType
        {
            get { return typeof(string); }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            UMDDevice.UMDDeviceLiveDisplayObject live = value as UMDDevice.UMDDeviceLiveDisplayObject;
            return (live != null && live.DisplayText != null) ? live.DisplayText : "";
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if ((paintParts & DataGridViewPaintParts.Border) != 0)
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            Rectangle area = BorderWidths(advancedBorderStyle);
            area = new Rectangle(cellBounds.X + area.X, cellBounds.Y + area.Y, cellBounds.Width - area.X - area.Width, cellBounds.Height - area.Y - area.Height);
            if (area.Width <= 0 || area.Height <= 0) return;
            graphics.FillRectangle(Brushes.Black, area);

            UMDDevice.UMDDeviceLiveDisplayObject live = value as UMDDevice.UMDDeviceLiveDisplayObject;
            if (live == null || string.IsNullOrEmpty(live.DisplayText)) return;

            Hashtable colours = defaultColours.TallyColourTable;
            if (live.UMDDevice != null && live.UMDDevice.Port != null)
            {
                StatusDeviceTemplate.StatusDeviceInfo info = live.UMDDevice.Port.GetStatusDeviceInfo();
                if (info != null) colours = info.TallyColourTable;
            }

            Font font = cellStyle.Font ?? DataGridView.Font;
            TextFormatFlags flags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix;
            List<ControlText> segments = ControlText.ParseControlText(live.DisplayText, ControlText.ACFunctionProcessingType.PROCESS_EACH_AC);

            // Left segments run on from the left edge, right segments are stacked against the
            // right edge, centre (and full) segments are laid out together in the middle.
            int left = area.X + 2, right = area.Right - 2;
            int centreWidth = 0;
            List<ControlText> centre = new List<ControlText>();
            ControlText.JustificationStyle justification = ControlText.JustificationStyle.LEFT_JUSTIFY;
            List<KeyValuePair<ControlText, ControlText.JustificationStyle>> laidOut = new List<KeyValuePair<ControlText, ControlText.JustificationStyle>>();
            foreach (ControlText ct in segments)
            {
                if (ct.justification != ControlText.JustificationStyle.NO_CHANGE)
                    justification = ct.justification;
                laidOut.Add(new KeyValuePair<ControlText, ControlText.JustificationStyle>(ct, justification));
                if (justification == ControlText.JustificationStyle.CENTER_JUSTIFY || justification == ControlText.JustificationStyle.FULL_JUSTIFY)
                    centreWidth += TextRenderer.MeasureText(graphics, ct.text ?? "", font, area.Size, flags).Width;
            }
            int centreX = area.X + (area.Width - centreWidth) / 2;

            Region oldClip = graphics.Clip;
            graphics.SetClip(area, System.Drawing.Drawing2D.CombineMode.Intersect);
            for (int i = laidOut.Count - 1; i >= 0; i--)
            {
                // Right-justified segments are placed from the last one back.
                if (laidOut[i].Value == ControlText.JustificationStyle.RIGHT_JUSTIFY)
                {
                    int w = TextRenderer.MeasureText(graphics, laidOut[i].Key.text ?? "", font, area.Size, flags).Width;
                    right -= w;
                    DrawSegment(graphics, laidOut[i].Key, new Rectangle(right, area.Y, w, area.Height), colours, font, flags);
                }
            }
            foreach (KeyValuePair<ControlText, ControlText.JustificationStyle> s in laidOut)
            {
                if (s.Value == ControlText.JustificationStyle.RIGHT_JUSTIFY) continue;
                int w = TextRenderer.MeasureText(graphics, s.Key.text ?? "", font, area.Size, flags).Width;
                if (s.Value == ControlText.JustificationStyle.LEFT_JUSTIFY)
                {
                    DrawSegment(graphics, s.Key, new Rectangle(left, area.Y, w, area.Height), colours, font, flags);
                    left += w;
                }
                else
                {
                    DrawSegment(graphics, s.Key, new Rectangle(centreX, area.Y, w, area.Height), colours, font, flags);
                    centreX += w;
                }
            }
            graphics.Clip = oldClip;
        }

        /// <summary>An inverted segment is drawn black on its tally colour; a segment with no tally colour is white.</summary>
        private static void DrawSegment(Graphics graphics, ControlText ct, Rectangle bounds, Hashtable colours, Font font, TextFormatFlags flags)
        {
            if (ct.colour == ControlText.ColourStyle.CLR_TALLY_BLOCK || string.IsNullOrEmpty(ct.text)) return;
            bool inverted = (ct.colour & ControlText.ColourStyle.INVERTED) != 0;
            object c = colours[(int)(ct.colour & ControlText.ColourStyle.NEXT_TO_AIR)];
            Color colour = (c is Color) ? (Color)c : Color.Lime;
            if (inverted)
            {
                using (SolidBrush brush = new SolidBrush(colour))
                    graphics.FillRectangle(brush, bounds);
                TextRenderer.DrawText(graphics, ct.text, font, bounds, Color.Black, flags);
            }
            else
                TextRenderer.DrawText(graphics, ct.text, font, bounds, colour == Color.Transparent ? Color.White : colour, flags);
        }
    }
}
