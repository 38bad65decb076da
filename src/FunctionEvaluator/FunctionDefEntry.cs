using System.Collections.Generic;

namespace FunctionEvaluator
{
    /// <summary>
    /// One function of the TSI expression language, as listed in Functions.def: its name, the
    /// names of its parameters and a description.
    /// </summary>
    public class FunctionDefEntry
    {
        private string _name;
        private List<string> _parameters;
        private string _description;

        public FunctionDefEntry(string name, List<string> parameters, string description)
        {
            _name = name;
            _parameters = parameters;
            _description = description;
        }

        public string FunctionName
        {
            get { return _name; }
        }

        public List<string> Parameters
        {
            get { return _parameters; }
        }

        public string FunctionLongDescription
        {
            get { return _description; }
        }

        /// <summary>
        /// The list box of the Function Assistant shows and inserts this text.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }
}
