/*
 * Draws and handles a drop target beside the Output axis of a tally map, where dragged outputs are
 * appended to the axis. SetOutputAxisOverlay records the axis and calls BuildShapeCache, which
 * places the overlay next to the axis for its orientation and caches one outline path for hit
 * testing. The drag handlers set two flags, draggingState and highlight, which Paint and the draw
 * helpers read. Paint shows the notice whenever the axis is empty and otherwise only while a drag
 * is in progress; a drop appends the objects and clears both flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

/* The TallyMapDragDropOverlay is a special overlay
 * which appears at the end of the Output axis.  It is
 * displayed when the Output axis is empty, or when dragging
 * objects to the Overlay are in progress. */
namespace TallyConsoleApplication
{
    public class TallyMapDragDropOverlay : ObjectOverlay
    {
        private TallyMapObject _parentObject;
        private TallyMapAxisOverlay.Orientation _orientation;
        private TallyMapAxisOverlay _outputAxisOverlay;
        /// <summary>
        /// Outline paths in the same coordinates as Left and Top. BuildShapeCache keeps exactly
        /// one, so hit tests only ever return 0 or -1.
        /// </summary>
        private List<System.Drawing.Drawing2D.GraphicsPath> chippedRectangles = new List<GraphicsPath>();
        private Pen axisBorder = new Pen(Color.FromArgb(20, 20, 20));
        private bool draggingState = false;
        private bool highlight = false;

        public TallyMapDragDropOverlay(TallyMapObject parentObject, TallyMapAxisOverlay outputAxisOverlay)
        {
            _parentObject = parentObject;

            SetOutputAxisOverlay(outputAxisOverlay);
        }

        /// <summary>
        /// Disposes each cached path before removing it, since a GraphicsPath holds unmanaged GDI+
        /// resources.
        /// </summary>
        public void ClearBufferedShapes()
        {
            foreach (System.Drawing.Drawing2D.GraphicsPath cache in chippedRectangles)
                cache.Dispose();

            chippedRectangles.Clear();
        }

        /// <summary>
        /// Must run again whenever the axis moves or changes orientation, because both the overlay
        /// bounds and the cached path are computed from the axis position at the time of the call.
        /// </summary>
        public void BuildShapeCache()
        {
            _orientation = _outputAxisOverlay.AxisOrientation;
            this.ClearBufferedShapes();

            // Vertical 
            if (_orientation == TallyMapAxisOverlay.Orientation.VERTICAL)
            {
                Width = _outputAxisOverlay.V_ITEM_WIDTH;
                Height = _outputAxisOverlay.V_ITEM_HEIGHT;                
                // On a vertical axis the box sits directly above the axis top, one item high and
                // as wide as an axis item.
                Top = _outputAxisOverlay.Top - Height;
                Left = _outputAxisOverlay.Left;

                GraphicsPath regularChippedRectangle = UIGraphics.MakeChippedRect(Left, Top, Width, Height);

                chippedRectangles.Add(regularChippedRectangle);
            }
            // Horizontal
            else
            {
                Top = _outputAxisOverlay.Top;
                // On a horizontal axis the box sits one item width to the left of the axis. Width
                // and Height are then taken from the slanted path's bounds rather than from the
                // item size.
                Left = _outputAxisOverlay.Left - _outputAxisOverlay.H_ITEM_WIDTH;

                GraphicsPath normalButton = UIGraphics.MakeSlantedChippedRect(Left, Top, _outputAxisOverlay.H_ITEM_WIDTH,
                    _outputAxisOverlay.H_ITEM_HEIGHT, 60.0d);

                Width = (int)normalButton.GetBounds().Width;
                Height = (int)normalButton.GetBounds().Height;

                chippedRectangles.Add(normalButton);
            }
        }

        public void SetOutputAxisOverlay(TallyMapAxisOverlay outputAxisOverlay)
        {
            _orientation = outputAxisOverlay.AxisOrientation;
            _outputAxisOverlay = outputAxisOverlay;
            this.BuildShapeCache();
        }


        public void Unhighlight()
        {
            highlight = false;
        }

        public void ShowOverlay(bool showState)
        {
            draggingState = showState;
        }

        /// <summary>
        /// Highlight follows whether the pointer is inside the cached outline, and the parent map
        /// control is invalidated so the new state gets painted.
        /// </summary>
        public void OnDragOver(Point mousePosition, object dragDropObject)
        {
            draggingState = true;

            int index = GetHitPointIndex(mousePosition);
            
            if (index >= 0)
                highlight = true;
            else
                highlight = false;

            _parentObject.TallyMapControl.Invalidate();
        }

        public void OnDragDrop(Point mousePosition, object dragDropObject)
        {
            DragDropObject ddObject = (DragDropObject)dragDropObject;

            // Passing the current item count as the insert position appends the dropped objects
            // after the last item. The cast throws if the dragged data is not a DragDropObject.
            bool operationSuccessful = _outputAxisOverlay.InsertItemsToOutputAxis(_outputAxisOverlay.GetItems().Count, ddObject);

            if (operationSuccessful == false)
            {
                frmTallySystem.mainFormControl.ShowMessageBox(
                    "One or more objects could not be assigned to the Output axis.  Only " +
                    "UMDs, GPI outputs, RCP LED outputs, Output Controls, and Sources are " +
                    "accepted.",
                     "Object Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            draggingState = false;
            highlight = false;
            _parentObject.TallyMapControl.Invalidate();            
        }

        /// <summary>
        /// Clears both flags without invalidating, so the notice changes only at the next repaint.
        /// </summary>
        public void OnDragLeave()
        {
            draggingState = false;
            highlight = false;
        }

        /// <summary>
        /// Tests the point against each cached outline's polygon in order and returns the index of
        /// the first hit, or -1 if none is hit.
        /// </summary>
        public int GetHitPointIndex(Point mousePosition)
        {
            GraphicsPath clickPath;
            PointF[] rectPoints;

            for (int curPath = 0; curPath < chippedRectangles.Count; curPath++)
            {
                clickPath = chippedRectangles[curPath];
                rectPoints = clickPath.PathPoints;

                if (UIGraphics.PointInPoly(rectPoints, mousePosition))
                    return curPath; // We've found the hit point!
            }

            return -1;
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            _parentObject.TallyMapControl.GetVirtualMouseLocation(e);
        }

        public void OnMouseClick(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Draws at the Left and Top set by BuildShapeCache, using the axis item size for the box.
        /// Nothing is drawn while the axis has items and no drag is active.
        /// </summary>
        public override void Paint(Graphics g)
        {
            int curX = Left;
            int curY = Top;
            
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            int curWidth;
            int curHeight;

            if (_orientation == TallyMapAxisOverlay.Orientation.VERTICAL)
            {
                curWidth = _outputAxisOverlay.V_ITEM_WIDTH;
                curHeight = _outputAxisOverlay.V_ITEM_HEIGHT;

                // If the Output axis is empty, always draw at last output spot
                if (_outputAxisOverlay.GetItems().Count == 0)
                {
                    DrawVerticalNotice(g, curX, curY, curWidth, curHeight);
                }
                // If we're dragging, draw it at curX, curY
                else if (draggingState == true)
                {
                    DrawVerticalNotice(g, curX, curY, curWidth, curHeight);
                }
            }
            else
            {
                curWidth = _outputAxisOverlay.H_ITEM_WIDTH;
                curHeight = _outputAxisOverlay.H_ITEM_HEIGHT;
                // If the Output axis is empty, always draw at last output spot
                if (_outputAxisOverlay.GetItems().Count == 0)
                {
                    DrawHorizontalNotice(g, curX, curY, curWidth, curHeight);
                }
                // If we're dragging, draw it at curX, curY
                else if (draggingState == true)
                {
                    DrawHorizontalNotice(g, curX, curY, curWidth, curHeight);
                }

            }
        }

        private void DrawVerticalNotice(Graphics g, int curX, int curY, int curWidth, int curHeight)
        {
            // The highlighted state uses a more opaque and redder fill, with alpha 250 instead of
            // 160.
            Color penColour = Color.Empty;

            if (highlight == false)
                penColour = Color.FromArgb(160, 94, 74, 76);
            else
                penColour = Color.FromArgb(250, 114, 74, 76);

            SolidBrush dragBrush = new SolidBrush(penColour);

            UIGraphics.DrawFilledChippedRect(g, axisBorder, dragBrush, curX, curY, curWidth, curHeight);

            dragBrush.Dispose();

            // The map control paints in virtual coordinates, so the text is placed like the box:
            // adding AutoScrollPosition moved the text out of its box when the map scrolled.
            Font textFont = new Font("Arial", 9);

            // Display the message vertically for the Output Overlay.
            UIGraphics.RotateText(g, textFont, "+  Drag-drop Outputs", 0,
                new SolidBrush(Color.White),
                curX + 8,
                curY + 8);

            textFont.Dispose();
        }

        private void DrawHorizontalNotice(Graphics g, int curX, int curY, int curWidth, int curHeight)
        {
            Color penColour = Color.Empty;

            if (highlight == false)
                penColour = Color.FromArgb(160, 94, 74, 76);
            else
                penColour = Color.FromArgb(250, 114, 74, 76);

            UIGraphics.DrawFilledSlantedChippedRect(g, axisBorder,
                new SolidBrush(penColour), curX, curY, curWidth, curHeight, 60.0);

            // The text uses the same angle value of 60 as the box's slant and is offset inward
            // from the box's corner.
            UIGraphics.RotateText(g, new Font("Arial", 9), "+  Drag-drop Outputs", 60,
                new SolidBrush(Color.White),
                curX + 26,
                curY + 4);
        }
    }
}
