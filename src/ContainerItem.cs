namespace TallyConsoleApplication
{
    /// <summary>
    /// Item class to keep track of relative positions with container objects.
    /// </summary>
    public class ContainerItem
    {
        /// <summary>
        /// Control's position relative to container.
        /// </summary>
        public int relativeX, relativeY;

        /// <summary>
        /// Holds the display object.
        /// </summary>
        public DisplayObject displayObject;
        
        /// <summary>
        /// Constructor to set default values and assign references.
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="d">Reference to the display object.</param>
        public ContainerItem(int x, int y, DisplayObject d)
        {
            // Offsets are stored as given and never checked against the container's size, so
            // negative values or values beyond its bounds are kept as they are.
            relativeX = x;
            relativeY = y;
            // Only the reference is kept, so moving or changing the display object elsewhere is
            // seen through this item.
            displayObject = d;
        }
    }
}
