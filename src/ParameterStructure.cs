using System;
using System.Collections.Generic;
using System.Linq;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A very simple helper class whose sole purpose is to contain some helpful data from directory
    /// parameters so that the package sender can easily access them.
    /// </summary>
    public class ParameterStructure
    {
        /// <summary>
        /// Fields start empty and Required starts true, so a new structure counts as required until
        /// set otherwise.
        /// </summary>
        private string _parameterName; //for lookup in form when the data is returned - it is unique within its owner structure
        private int _priorityLevel; //as far as the package sender might want to know
        private bool _required;
        private string _validationType;
        private string _defaultText;
        private string _fieldDelim;

        /// <summary>
        /// Reference, Target and NodeType read and write through this object, so replacing it also
        /// replaces those three values.
        /// </summary>
        private InputParameter _parameter; //caches in a reference to our InputParameter defined by TableData

        public ParameterStructure()
        {
            _parameter = new InputParameter();
            _parameterName = "";
            _validationType = "";
            _defaultText = "";
            _priorityLevel = 0;
            _required = true;
            _fieldDelim = "";
        }


        public string ParameterName
        {
            get { return _parameterName; }
            set { _parameterName = value; }
        }

        public int PriorityLevel
        {
            get { return _priorityLevel; }
            set { _priorityLevel = value; }
        }

        public string ValidationCode
        {
            get { return _validationType; }
            set { _validationType = value; }
        }

        public string DefaultText
        {
            get { return _defaultText; }
            set { _defaultText = value; }
        }

        public bool Required
        {
            get { return _required; }
            set { _required = value; }
        }
        public string FieldDelimiter
        {
            get { return _fieldDelim; }
            set { _fieldDelim = value; }
        }
        public Object Reference
        {
            get
            {
                return _parameter.objectReference;
            }
            set
            {
                _parameter.objectReference = value;
            }
        }

        public string Target
        {
            get
            {
                return _parameter.objectDestination;
            }
            set
            {
                _parameter.objectDestination = value;
            }
        }

        public string NodeType
        {
            get
            {
                return _parameter.objectType;
            }
            set
            {
                _parameter.objectType = value;
            }
        }
        /// <summary>
        /// Sets the assigned input parameter.
        /// </summary>
        /// <param name="iParam">The iparam.</param>
        public void SetAssignedInputParameter(InputParameter iParam)
        {
            // Holds the given object itself, so changes made elsewhere to it show through
            // Reference, Target and NodeType.
            _parameter = iParam;
        }

        /// <summary>
        /// Clears the assigned input parameter.
        /// </summary>
        public void ClearAssignedInputParameter()
        {
            // Reference, Target and NodeType revert to a fresh InputParameter's values.
            _parameter = new InputParameter();
        }

        /// <summary>
        /// Gets the associated input parameter.
        /// </summary>
        /// <returns></returns>
        public InputParameter GetAssociatedInputParameter()
        {
            return _parameter;
        }


        //Cloner
        public static List<ParameterStructure> CloneParameterList(List<ParameterStructure> _parameterList)
        {
            List<ParameterStructure> newList = new List<ParameterStructure>();
            foreach (ParameterStructure param in _parameterList)
            {
                ParameterStructure newParam = new ParameterStructure();
                if (param.ParameterName != null) newParam.ParameterName = (string)param.ParameterName.Clone();
                if (param.Target != null) newParam.Target = (string)param.Target.Clone();
                if (param.ValidationCode != null) newParam.ValidationCode = (string)param.ValidationCode.Clone();
                if (param.NodeType != null) newParam.NodeType = (string)param.NodeType.Clone();
                if (param.DefaultText != null) newParam.DefaultText = (string)param.DefaultText.Clone();
                newParam.PriorityLevel = param.PriorityLevel;
                newParam.Reference = param.Reference;
                newParam.Required = param.Required;
                if (param.FieldDelimiter != null) newParam.FieldDelimiter = (string)param.FieldDelimiter.Clone();
                // This runs after Target, NodeType and Reference are set, so the cloned
                // InputParameter replaces those values with its own.
                if (param.GetAssociatedInputParameter() != null)
                {
                    InputParameter tmp = param.GetAssociatedInputParameter().Clone();
                    newParam.SetAssignedInputParameter(tmp);
                }
                newList.Add(newParam);
            }
            return newList;
        }
    }
}
