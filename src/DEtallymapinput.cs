/*
 * Wraps a tally map input parameter so a descriptive expression can evaluate it as one of its
 * objects. Reading Name evaluates the parameter's expression against the main expression and may
 * clear the main expression's complete flag; DefaultEvaluation reads Name, so it does the same.
 * GetObject returns the object reference of a named expression-level parameter, or null when there
 * is no parameter object, no such name or a null entry.
 */
namespace TallyConsoleApplication
{
    #region Descriptive Expression to evaluate TallyMap input
    ////////////////////////////////////////////////////////////////////////////////
    /// Class Name: DEtallymapinput
    /// Function: Override DEobject, Deal with Standard Tally Map Input
    ////////////////////////////////////////////////////////////////////////////////
    public class DEtallymapinput : DEobject
    {
        public DEtallymapinput(TallyMapInputParameterObject t, DescriptiveExpression mainDE)
        {
            this._tallyMapParam = t;
            this._mainDE = mainDE;
        }

        public override string Name
        {
            get
            {
                bool complete = false;
                var result = this._tallyMapParam.EvaluateExpression(this._mainDE, ref complete);
                // Only a main expression already marked complete is updated, so one incomplete
                // evaluation can clear the flag, but a false flag is never set back to true here.
                if (this._mainDE.IsComplete())
                {
                    _mainDE.SetCompleteFlag(complete);
                }
                return result;
            }
        }

        public override object GetObject(string parameterName)
        {
            if (_tallyMapParam != null)
            {
                if (_tallyMapParam.TallyMapInput.GetExpressionLevelParameters().GetParameterHashTable().ContainsKey(parameterName))
                {
                    InputParameter objectParam = (InputParameter)_tallyMapParam.TallyMapInput.GetExpressionLevelParameters().GetParameterHashTable()[parameterName];
                    if (objectParam != null) return objectParam.objectReference;
                }
            }
            return null;
        }

        public override string DefaultEvaluation
        {
            get
            {
                return Name;
            }
        }

        private TallyMapInputParameterObject _tallyMapParam;
        private DescriptiveExpression _mainDE;
    }
    #endregion 
}
