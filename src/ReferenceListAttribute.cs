using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The tables a property refers into.
    /// </summary>
    public enum ReferenceListType
    {
        GPIOutputUnits
    }

    /// <summary>
    /// Marks a property whose value is a row of another table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReferenceListAttribute : Attribute
    {
        private ReferenceListType _listType;

        public ReferenceListAttribute(ReferenceListType listType)
        {
            _listType = listType;
        }

        public ReferenceListType ListType
        {
            get { return _listType; }
        }
    }
}
