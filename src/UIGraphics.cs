/*
 * Builds GraphicsPath outlines for rounded, top-left-chipped and slanted shapes and strokes or
 * fills them. It also draws rotated text, a shadowed text box and an equilateral triangle, and
 * tests whether a point lies inside a polygon. The Make methods return a new path that the caller
 * must dispose. The Draw wrappers build a path, fill it before stroking so the border stays on
 * top, and then dispose it. The slanted shapes take an angle in degrees and convert it to radians
 * before using Math.Cos and Math.Sin.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TallyConsoleApplication
{
    // Helper class for drawing shapes in Graphics
    class UIGraphics
    {
        // Draw and measure a rounded rectangle
        public static GraphicsPath MakeRoundedRect(float X, float Y, float width, float height, float radius)
        {
            // Traced clockwise from the top edge, with a line and then a corner arc for each side.
            // Each arc sits in a square of side 2*radius at its corner; with width 100, height 50
            // and radius 10, the top-right arc's square spans x 80 to 100 and y 0 to 20.
            GraphicsPath result = new GraphicsPath();

            result.AddLine(X + radius, Y, X + width - (radius * 2), Y);
            result.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);
            result.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));
            result.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            result.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);
            result.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            result.AddLine(X, Y + height - (radius * 2), X, Y + radius);
            result.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
            // Joins the last arc back to the start of the top line so the outline can be filled.
            result.CloseFigure();
            return result;
        }
        public static void DrawRoundRect(Graphics g, Pen p, float X, float Y, float width, float height, float radius)
        {
            GraphicsPath gp = MakeRoundedRect(X, Y, width, height, radius);
            g.DrawPath(p, gp);
            // The path is only needed for this one draw call, so it is released right away.
            gp.Dispose();
        }
        public static void DrawRoundRect(Graphics g, Pen p, RectangleF rect, float radius)
        {
            DrawRoundRect(g, p, rect.Left, rect.Top, rect.Width, rect.Height, radius);
        }
        public static void DrawFilledRoundRect(Graphics g, Pen borderColour, Brush fillBrush, float X, float Y, float width, float height, float radius)
        {
            GraphicsPath gp = MakeRoundedRect(X, Y, width, height, radius);
            // Filling first keeps the fill from covering half of the stroked border.
            g.FillPath(fillBrush, gp);
            g.DrawPath(borderColour, gp);
            gp.Dispose();
        }
        // For rectangles with a beveled edge in the top left corner
        public static GraphicsPath MakeChippedRect(float X, float Y, float width, float height)
        {
            // The chip is a quarter of the height, so height 40 cuts a 10-unit diagonal.
            // CloseFigure adds that diagonal from (X, Y+chip) back to (X+chip, Y).
            float chipSize = height * 0.25f;

            GraphicsPath result = new GraphicsPath();
            result.AddLine(X + chipSize, Y, X + width, Y);
            result.AddLine(X + width, Y, X + width, Y + height);
            result.AddLine(X + width, Y + height, X, Y + height);
            result.AddLine(X, Y + height, X, Y + chipSize);
            result.CloseFigure();
            return result;
        }
        public static GraphicsPath MakeChippedRectUpperEdge(float X, float Y, float width, float height)
        {
            float chipSize = height * 0.25f;

            GraphicsPath result = new GraphicsPath();
            // Open path holding only the chip diagonal and the top edge, for stroking the upper
            // outline alone; it is never closed.
            result.AddLine(X, Y + chipSize, X + chipSize, Y);
            result.AddLine(X + chipSize, Y, X + width, Y);
            return result;
        }
        public static GraphicsPath MakeSlantedChippedRectLeftEdge(float X, float Y, float width, float height, double angle)
        {
            // The chip is a tenth of the height. fcos and fsin give the far end of the slanted
            // left edge, and scos and ssin give the edge minus the chip. So X+fcos-scos is X plus
            // the chip's own cosine offset: at 90 degrees and height 50 the segments run from (X,
            // Y+5) to (X, Y) and from (X, Y+50) to (X, Y+5).
            float chipSize = height * 0.1f;

            angle *= Math.PI / (double)180.0;
            float fcos = (float)(height * Math.Cos(angle));
            float fsin = (float)(height * Math.Sin(angle));
            float scos = (float)((height - chipSize) * Math.Cos(angle));
            float ssin = (float)((height - chipSize) * Math.Sin(angle));

            GraphicsPath result = new GraphicsPath();
            result.AddLine(X + fcos - scos, Y + fsin - ssin, X + fcos - scos, Y);
            result.AddLine(X + fcos, Y + fsin, X + fcos - scos, Y + fsin - ssin);
            return result;
        }
        public static GraphicsPath MakeSlantedChippedRect(float X, float Y, float width, float height, double angle)
        {
            float chipSize = height * 0.1f;

            angle *= Math.PI / (double)180.0;
            // t* is the chip's offset along the slant, f* is the full edge and s* is the edge
            // minus the chip, so f minus s equals t. At 60 degrees and height 20 the chip is 2,
            // fcos is 10 and fsin is about 17.32. The bottom edge therefore sits at Y+17.32 and is
            // shifted 10 to the right, so the shape's drawn height is height*sin(angle).
            float tcos = (float)(chipSize * Math.Cos(angle));
            float tsin = (float)(chipSize * Math.Sin(angle));
            float fcos = (float)(height * Math.Cos(angle));
            float fsin = (float)(height * Math.Sin(angle));
            float scos = (float)((height - chipSize) * Math.Cos(angle));
            float ssin = (float)((height - chipSize) * Math.Sin(angle));

            GraphicsPath result = new GraphicsPath();
            result.AddLine(X + tcos, Y, X + width, Y);
            result.AddLine(X + width, Y, X + width + fcos, Y + fsin);
            result.AddLine(X + width + fcos, Y + fsin, X + fcos, Y + fsin);
            // Runs up the slanted left edge and stops at the chip point, at (X+tcos, Y+tsin).
            result.AddLine(X + fcos, Y + fsin, X + fcos - scos, Y + fsin - ssin);
            // Closing adds a vertical segment from the chip point up to (X+tcos, Y), which forms
            // the chipped corner.
            result.CloseFigure();

            return result;
        }
        public static void DrawChippedRect(Graphics g, Pen p, float X, float Y, float width, float height)
        {
            GraphicsPath gp = MakeChippedRect(X, Y, width, height);
            g.DrawPath(p, gp);
            gp.Dispose();
        }
        public static void DrawFilledChippedRect(Graphics g, Pen borderColour, Brush fillBrush, float X, float Y, float width, float height)
        {
            GraphicsPath gp = MakeChippedRect(X, Y, width, height);
            g.FillPath(fillBrush, gp);
            g.DrawPath(borderColour, gp);
            gp.Dispose();
        }
        public static void DrawSlantedChippedRect(Graphics g, Pen p, float X, float Y, float width, float height, double angle)
        {
            GraphicsPath gp = MakeSlantedChippedRect(X, Y, width, height, angle);
            g.DrawPath(p, gp);
            gp.Dispose();
        }
        public static void DrawFilledSlantedChippedRect(Graphics g, Pen borderColour, Brush fillBrush, float X, float Y, float width, float height, double angle)
        {
            GraphicsPath gp = MakeSlantedChippedRect(X, Y, width, height, angle);
            g.FillPath(fillBrush, gp);
            g.DrawPath(borderColour, gp);
            gp.Dispose();
        }
        public static void RotateText(Graphics g, Font f, string s, float angle, Brush b, float x, float y)
        {
            // Brings the angle into the 0 to 360 range, so 450 becomes 90 and -30 becomes 330;
            // exactly 360 is left as is.
            if (angle > (float)360.0)
            {
                while (angle > (float)360.0) angle -= (float)360.0;
            }
            else if (angle < (float)0.0)
            {
                while (angle < (float)0.0) angle += (float)360.0;
            }
            // Moves the origin to (x, y) and rotates about it, so the text turns around its own
            // top-left corner. Restoring the saved state keeps the transform from affecting later
            // drawing on g.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.TranslateTransform(x, y);
            g.RotateTransform(angle);
            g.DrawString(s, f, b, 0, 0);
            g.Restore(state);
        }


        // Return whether the specified point is contained within the specified polygon
        public static bool PointInPoly(PointF[] polyCorners, PointF p)
        {
            // Even-odd ray casting. j trails i, so each pass tests edge (j, i), starting with the
            // closing edge from the last corner to the first. An empty array skips the loop and
            // returns false.
            int i, j = polyCorners.Length - 1;
            bool oddNodes = false;
            float x, y;

            x = p.X;
            y = p.Y;
            for (i = 0; i < polyCorners.Length; i++)
            {
                // Counts an edge only when y falls between its endpoints, with one endpoint
                // strictly below y and the other at or above it. This way a vertex lying exactly
                // on the ray is not counted twice by its two edges.
                if (((polyCorners[i].Y < y) && (polyCorners[j].Y >= y)
                || (polyCorners[j].Y < y) && (polyCorners[i].Y >= y)))
                {
                    // The Y test above ensures the edge's endpoints differ in Y, so the divisor is
                    // never zero. For the square (0,0) to (10,10) and the point (5,5), only the
                    // edge at x=0 lies left of the point, so the flag flips once and the result is
                    // true.
                    if (polyCorners[i].X + (y - polyCorners[i].Y) / (polyCorners[j].Y - polyCorners[i].Y) * (polyCorners[j].X - polyCorners[i].X) < x)
                    {
                        oddNodes = !oddNodes;
                    }
                }
                j = i;
            }

            return oddNodes;
        }

        // Return a rectangle which bounds a text string
        public static RectangleF GetTextBoxBoundary(Graphics g, Point p, Font font, string text, int maxWidth)
        {
            SizeF s = g.MeasureString(text, font, maxWidth); // maxWidth is in same UNITS as Graphics object (eg. pixels)
            RectangleF result = new RectangleF(p, s);
            // Grows the measured box by 2 on every side, so 100x20 at (10,10) becomes 104x24 at
            // (8,8). This is the same box DrawShadedTextBox paints.
            result.Inflate(2, 2);
            return result;
        }
        // Display a string with a translucent black shadow, white background and light steel blue border
        public static void DrawShadedTextBox(Graphics g, Point p, Font font, string text, int maxWidth)
        {
            SizeF s = g.MeasureString(text, font, maxWidth); // maxWidth is in same UNITS as Graphics object (eg. pixels)
            RectangleF r = new RectangleF(p, s);
            r.Inflate(2, 2);
            RectangleF shadowRect = new RectangleF(p, s);
            // The shadow is the unpadded text size shifted 9 right and down. Its brush fades from
            // opaque black at the centre to alpha 5 at the edge, and it is drawn before the box so
            // the box covers most of it.
            shadowRect.Offset(9, 9);
            GraphicsPath gp = new GraphicsPath();
            gp.AddRectangle(shadowRect);
            PathGradientBrush shadowBrush = new PathGradientBrush(gp);
            shadowBrush.CenterColor = Color.Black;
            shadowBrush.SurroundColors = new Color[] { Color.FromArgb(5, Color.Black) };
            g.FillRectangle(shadowBrush, shadowRect);
            shadowBrush.Dispose();
            gp.Dispose();

            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;

            // A 90-degree gradient runs from white at the top to LightSteelBlue at the bottom. The
            // text is centred vertically in the padded box, and the gray outline is drawn last.
            g.FillRectangle(new LinearGradientBrush(r, Color.White, Color.LightSteelBlue, 90), r);
            g.DrawString(text, font, new SolidBrush(Color.Black), r, format);
            g.DrawRectangle(new Pen(Color.Gray), r.X, r.Y, r.Width, r.Height);
        }
        /// <summary>
        /// Names the way the triangle's apex points.
        /// </summary>
        public enum TriangleDirection
        {
            UP = 0,
            DOWN,
            LEFT,
            RIGHT
        }

        public static void DrawFilledTriangle(Graphics g, Pen borderColour, Brush fillBrush, float X, float Y, float length, TriangleDirection direction)
        {
            GraphicsPath gp = new GraphicsPath();
            // Corners of the length-by-length square the triangle is fitted into: top-left,
            // top-right, bottom-left and bottom-right.
            PointF start = new PointF(X, Y);
            PointF P1 = new PointF(X + length, Y);
            PointF P2 = new PointF(X, Y + length);
            PointF end = new PointF(X + length, Y + length);

            float m1, m2;
            // m1 is half the side and m2 is the height of an equilateral triangle with that side.
            // For length 20, m1 is 10 and m2 is about 17.32, so UP puts the base on the bottom
            // edge and the apex at (X+10, Y+2.68).
            m1 = (float)(length / 2.0);
            m2 = (float)(m1 * Math.Sqrt(3));
            PointF mid;
            PointF otherC, otherE;
            if (direction == TriangleDirection.UP)
            {
                otherC = P2;
                otherE = end;
                mid = new PointF(X + m1, Y + (length - m2));
            }
            else if (direction == TriangleDirection.LEFT)
            {
                otherC = P1;
                otherE = end;
                mid = new PointF(X + (length - m2), Y + m1);
            }
            else if (direction == TriangleDirection.RIGHT)
            {
                otherC = start;
                otherE = P2;
                mid = new PointF(X + m2, Y + m1);
            }
            else
            {
                // DOWN, and any value not matched above, puts the base on the top edge with the
                // apex m2 below it.
                otherC = start;
                otherE = P1;
                mid = new PointF(X + m1, Y + m2);
            }
            // Base first, then the two sides to the apex; closing the figure makes a fillable
            // triangle.
            gp.AddLine(otherC, otherE);
            gp.AddLine(otherC, mid);
            gp.AddLine(mid, otherE);
            gp.CloseFigure();

            g.FillPath(fillBrush, gp);
            g.DrawPath(borderColour, gp);
            gp.Dispose();
        }
    }
}
