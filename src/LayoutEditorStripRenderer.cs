/*
 * Paints a tool strip with a flat custom look. The background gets a translucent dark fill with a
 * vertical gradient from light gray to transparent over it. A button is drawn as a rounded, glossy
 * rectangle only while it is pressed, checked or hovered, and nothing is painted for it otherwise.
 * Each separator is a pair of one-pixel vertical lines.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D; 

namespace TallyConsoleApplication {
	internal class LayoutEditorStripRenderer: ToolStripRenderer {
		#region overrides

		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e){
			Rectangle _bounds=e.AffectedBounds;
			Rectangle roundedRectBounds=new Rectangle(_bounds.X,_bounds.Y,_bounds.Width,_bounds.Height-30);
			Graphics g=e.Graphics;
			SolidBrush s=new SolidBrush(Color.FromArgb(120,Color.FromArgb(20,20,40)));
			LinearGradientBrush lb=new LinearGradientBrush(_bounds,Color.FromArgb(100,Color.LightGray),Color.Transparent,LinearGradientMode.Vertical);
			
			// Both fills below cover the full bounds, including this bottom row, so the dim gray
			// line is blended under them.
			g.DrawLine(new Pen(Color.DimGray), _bounds.X, _bounds.Y + _bounds.Height - 1, _bounds.X + _bounds.Width, _bounds.Y + _bounds.Height - 1);
			g.FillRectangle(s,_bounds);
			g.FillRectangle(lb,_bounds);
			lb.Dispose();
			s.Dispose();
			s=null;
									
		}

		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			Graphics g=e.Graphics;
			g.SmoothingMode=SmoothingMode.AntiAlias;
			int offset=0;
			// Because offset is 0, these bounds are just the item's size at the origin.
			Rectangle modifiedBounds=new Rectangle(offset,offset,e.Item.Width-(2*offset),e.Item.Height-(2*offset));
			ToolStripButton b=(ToolStripButton)e.Item;

			if (b.Pressed || b.Checked || b.Selected){
				LinearGradientBrush lb=new LinearGradientBrush(modifiedBounds,
					Color.FromArgb(100,Color.White),
					Color.FromArgb(30,Color.LightGray),45);
				// The highlight is inset by 1 pixel and shrunk by 3. For example, a 24×22 button
				// gets a rectangle at (1,1) that is 21×19, filled with a diagonal
				// white-to-light-gray gradient and then outlined in translucent white.
				UIGraphics.DrawFilledRoundRect(g,
					new Pen(new SolidBrush(Color.Transparent),4),
					lb,modifiedBounds.X+1,modifiedBounds.Y+1,
					modifiedBounds.Width-3,modifiedBounds.Height-3,3);

				UIGraphics.DrawRoundRect(g,
					new Pen(Color.FromArgb(70,Color.White),1),
					modifiedBounds.X+1,modifiedBounds.Y+1,
					modifiedBounds.Width-3,modifiedBounds.Height-3,2);
				lb.Dispose();lb=null;
			}
		}
		protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
		{
			#region styling properties
			Rectangle sepBounds=new Rectangle(0,2,e.Item.Width,e.Item.Height-4);
			// The dark line at x=3 and the indigo line at x=4 run from y=4 down to 6 pixels above
			// the bottom. On a separator 25 pixels tall, they span y=4 to y=19.
			e.Graphics.DrawLine(new Pen(Color.DimGray),new Point(3,4),new Point(3,e.Item.Height-6));
			e.Graphics.DrawLine(new Pen(Color.FromArgb(100,Color.Indigo)),new Point(4,4),new Point(4,e.Item.Height-6));
			#endregion styling properties
		}
		#endregion

		
	}
}
