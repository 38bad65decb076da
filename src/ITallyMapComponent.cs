using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A part of the tally-map designer (an axis or the crosspoint grid) that takes the mouse and
    /// drag events the TallyMapControl and its scroll control pass on to it.
    /// </summary>
    public interface ITallyMapComponent
    {
        /// <summary>
        /// Marks item i (an axis entry) as the one under the pointer.
        /// </summary>
        void HighlightItem(int i);

        void Unhighlight();

        /// <summary>
        /// The menu of the last right click, or null.
        /// </summary>
        ContextMenuStrip RightClickMenu { get; }

        void OnMouseClick(MouseEventArgs e);
        void OnMouseDoubleClick(MouseEventArgs e);
        void OnMouseDown(MouseEventArgs e);
        void OnDragEnter(DragEventArgs drgevent);
        void OnDragOver(DragEventArgs drgevent);

        /// <summary>
        /// Items are dragged over the component, at a virtual point of the tally-map control.
        /// </summary>
        void OnDragOver(Point mousePosition, object dragDropObject);

        void OnDragLeave(System.EventArgs e);
        void OnDragDrop(DragEventArgs drgevent);
    }
}
