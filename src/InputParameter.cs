namespace TallyConsoleApplication
{
    /// <summary>
    /// The object bound to one parameter of a descriptive expression: the object itself, its node
    /// type ("Destination", "Source", "TallyArea", "Generic", ...) and, for dropped objects, the
    /// drop target it came with. It is a class, so every ParameterStructure linked to it sees a
    /// change made in place.
    /// </summary>
    public class InputParameter
    {
        public object objectReference;
        public string objectType;
        public string objectDestination;

        public InputParameter()
        {
        }

        public InputParameter(object reference, string type)
        {
            objectReference = reference;
            objectType = type;
        }

        /// <summary>
        /// A new parameter bound to the same object.
        /// </summary>
        public InputParameter Clone()
        {
            return (InputParameter)MemberwiseClone();
        }
    }
}
