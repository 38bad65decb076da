// Local replacement for an outside control: the custom tab control of a third-party library that
// is not available here. Only what the program uses: a TabControl that draws each tab's ImageList
// image at the right end of the tab (the close icon of frmCustomInterface, whose hit box is
// 14 px wide and ends 18 px short of the tab's right edge) and the text on the left.
using System.Drawing;
using System.Windows.Forms;

namespace CSharpCustomTabControl
{
    public class CustomTabControl : TabControl
    {
        private const int ImageRightOffset = 14 + 14 + 4;

        public CustomTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= TabPages.Count) return;
            TabPage page = TabPages[e.Index];
            Rectangle r = GetTabRect(e.Index);
            bool selected = (e.Index == SelectedIndex);
            using (SolidBrush back = new SolidBrush(selected ? SystemColors.Window : SystemColors.Control))
                e.Graphics.FillRectangle(back, r);

            Rectangle text = r;
            text.X += 4;
            if (ImageList != null && page.ImageIndex >= 0 && page.ImageIndex < ImageList.Images.Count)
            {
                Image image = ImageList.Images[page.ImageIndex];
                e.Graphics.DrawImage(image, r.Right - ImageRightOffset, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
                text.Width = r.Right - ImageRightOffset - text.X;
            }
            TextRenderer.DrawText(e.Graphics, page.Text, Font, text, SystemColors.ControlText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            base.OnDrawItem(e);
        }
    }
}
