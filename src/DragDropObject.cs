using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The items of one drag-and-drop, in the order of the dragged tree nodes, each with its
    /// node name and kind.
    /// </summary>
    public class DragDropObject
    {
        private List<TargetReferenceObject> _reference = new List<TargetReferenceObject>();

        public List<TargetReferenceObject> Reference
        {
            get { return _reference; }
        }

        public int ObjectCount
        {
            get { return _reference.Count; }
        }

        public void AddObjectReference(object obj, string nodeName, DragDropObjectType type)
        {
            TargetReferenceObject target = new TargetReferenceObject();
            target.reference = obj;
            target.target = nodeName;
            target.type = type;
            _reference.Add(target);
        }
    }
}
