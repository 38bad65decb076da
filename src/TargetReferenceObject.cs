namespace TallyConsoleApplication
{
    /// <summary>
    /// One dragged object: the object, the drop target text that came with it and its drag-drop
    /// kind.
    /// </summary>
    public class TargetReferenceObject
    {
        public object reference;
        public string target;
        public DragDropObjectType type;

        public TargetReferenceObject()
        {
        }
    }
}
