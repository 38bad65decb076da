namespace TallyConsoleApplication
{
    /// <summary>
    /// Constants - used for applying validation logic to views used to manipulate data for scenario nodes
    /// </summary>
    public class NodeValidation
    {
        /// <summary>
        /// Camera input item
        /// </summary>
        public const string RESOURCE_ITEM_INPUT = "IP";
        /// <summary>
        /// Camera output item
        /// </summary>
        public const string RESOURCE_ITEM_OUTPUT = "OP";
        /// <summary>
        /// Device port item
        /// </summary>
        public const string PORT = "P";
        /// <summary>
        /// Source information
        /// </summary>
        public const string SOURCE = "S";
        /// <summary>
        /// Destination information
        /// </summary>
        public const string DESTINATION = "D";
        /// <summary>
        /// Expression for true data
        /// </summary>
        public const string EXPRESSION = "E";
        /// <summary>
        /// Tally area
        /// </summary>
        public const string TALLY_AREA = "TA";
        /// <summary>
        /// Tally type
        /// </summary>
        public const string TALLY_TYPE = "TT";
        /// <summary>
        /// General purpose input
        /// </summary>
        public const string GPI = "GPI";
        /// <summary>
        /// Tally map input
        /// </summary>
        public const string TALLY_MAP_INPUT = "TMI";

        /// <summary>
        /// Class default constructor
        /// </summary>
        public NodeValidation()
        {
        }
    }
}
