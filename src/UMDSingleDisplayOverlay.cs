namespace TallyConsoleApplication
{
    /// <summary>
    /// The picture of a one-section display: the largest screen of the aspect ratio that fits in
    /// the boundary, at the edge given by Anchor.
    /// </summary>
    public class UMDSingleDisplayOverlay : UMDMultiDisplayOverlay
    {
        public UMDSingleDisplayOverlay(double aspectRatio, DisplayObject displayObject)
            : base(aspectRatio, 1, displayObject)
        {
        }
    }
}
