using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace TallyConsoleApplication
{
    /// <summary>
    /// An expression or description text with parameters, the objects bound to them, and its
    /// evaluation with every parameter replaced by text from its bound object.
    ///
    /// Parameter syntax:
    ///   $n        user input n (n = 1, 2, ...), bound by dropping an object on the row
    ///   %TA %DT %DS %ID %THIS %PN %BT   built-in parameters, bound by the row itself (tally
    ///             area, device type, section, serial ID, the row, RCP panel, RCP button)
    /// Either may be followed by a member path of steps ".Member", ".Member(arg)" or "[i]", read
    /// from the DE* wrapper of the bound object (see DEobject), or from the object itself when it
    /// has no wrapper: $1.Long, %TA.Number, $2[0].IOName, %BT.GetRCPMacroDefinition(Preset).
    /// The whole token is the parameter name; "$n" or "%XX" alone is its ID, which several tokens
    /// can share. A token evaluates to the text of the value it ends on: for a wrapper its
    /// DefaultEvaluation, else its Name, else its ID, else its own ToString(); for any other value its
    /// ToString(). Everything else in the text is sent as it is.
    ///
    /// Bound objects are kept in a hashtable by ID (shared with the descriptions of the same
    /// row); each ParameterStructure of the text is linked to the entry of its ID.
    /// </summary>
    public class DescriptiveExpression
    {
        private static readonly Regex tokenPattern = new Regex(
            @"(\$\d+|%(?:THIS|TA|DT|DS|ID|PN|BT)(?![A-Za-z0-9_]))((?:\.[A-Za-z_]\w*(?:\([^()]*\))?|\[\d+\])*)");
        private static readonly Regex stepPattern = new Regex(@"\.([A-Za-z_]\w*)(?:\(([^()]*)\))?|\[(\d+)\]");

        private string _expression;
        private string _originalExpression;
        private List<ParameterStructure> _parameterList = new List<ParameterStructure>();
        private Hashtable _parameters = new Hashtable();
        private bool _complete = true;

        public DescriptiveExpression()
        {
        }

        /// <summary>
        /// The text last given to SetExpression.
        /// </summary>
        public string OriginalExpression
        {
            get { return _originalExpression; }
        }

        /// <summary>
        /// Sets the text (null allowed) and parses its parameters. The bound objects are kept, and
        /// the new parameters are linked to those of the same ID.
        /// </summary>
        public void SetExpression(string expression)
        {
            _originalExpression = expression;
            Parse(expression);
            ApplyInputParameters();
        }

        private void Parse(string expression)
        {
            _expression = expression;
            _parameterList = new List<ParameterStructure>();
            if (expression != null)
            {
                foreach (Match m in tokenPattern.Matches(expression))
                {
                    ParameterStructure ps = new ParameterStructure();
                    ps.ParameterName = m.Value;
                    _parameterList.Add(ps);
                }
            }
        }

        /// <summary>
        /// The text of the original with one input ID, for several tally-map inputs on one output:
        /// the original once per input bound to a tally-map input, in ID order, with that input's
        /// ID in place of its own ("tm($1)" with two gives "tm($1)tm($2)"). Otherwise the original.
        /// </summary>
        private string TallyMapExpression()
        {
            List<string> inputs = OriginalInputs();
            List<string> ids = _parameters.Keys.Cast<object>().Select(k => k.ToString())
                .Where(k => _parameters[k] is InputParameter && ((InputParameter)_parameters[k]).objectReference is TallyMapInputParameterObject)
                .OrderBy(k => k.Length).ThenBy(k => k, StringComparer.Ordinal).ToList();
            if (inputs.Count != 1 || ids.Count == 0)
                return _originalExpression;
            return string.Concat(ids.Select(id => tokenPattern.Replace(_originalExpression,
                m => m.Groups[1].Value == inputs[0] ? id + m.Groups[2].Value : m.Value)));
        }

        private List<string> OriginalInputs()
        {
            return _originalExpression == null ? new List<string>()
                : Regex.Matches(_originalExpression, @"\$\d+").Cast<Match>().Select(m => m.Value).Distinct().ToList();
        }

        /// <summary>
        /// The ID of a parameter name: the name without its member path ("$1.Long" gives "$1").
        /// </summary>
        public static string GetParameterID(string parameterName)
        {
            if (parameterName == null) return null;
            int i = parameterName.IndexOfAny(new char[] { '.', '[' });
            return i < 0 ? parameterName : parameterName.Substring(0, i);
        }

        /// <summary>
        /// The parameters in the order they appear in the text, one per occurrence.
        /// </summary>
        public List<ParameterStructure> GetParameterList()
        {
            return _parameterList;
        }

        /// <summary>
        /// Bound objects: key = parameter ID, value = InputParameter.
        /// </summary>
        public Hashtable GetParameterHashTable()
        {
            return _parameters;
        }

        public void SetParameterHashTable(Hashtable hashTable)
        {
            _parameters = hashTable;
            ApplyInputParameters();
        }

        /// <summary>
        /// Binds a dropped object to the first input parameter, in text order, that has no object
        /// yet. With every input bound, a tally-map input on a text of one input takes a new ID (see
        /// TallyMapExpression). Returns false when the object found no input.
        /// </summary>
        public bool AddParameter(TargetReferenceObject targetObject, string objectType)
        {
            foreach (ParameterStructure ps in _parameterList)
            {
                string id = GetParameterID(ps.ParameterName);
                if (id.StartsWith("%")) continue;
                InputParameter bound = _parameters[id] as InputParameter;
                if (bound == null || bound.objectReference == null)
                {
                    InputParameter p = new InputParameter(targetObject.reference, objectType);
                    p.objectDestination = targetObject.target;
                    Link(id, p);
                    return true;
                }
            }
            if (!(targetObject.reference is TallyMapInputParameterObject) || OriginalInputs().Count != 1)
                return false;
            int n = 1;
            while (_parameters["$" + n] is InputParameter && ((InputParameter)_parameters["$" + n]).objectReference != null)
                n++;
            InputParameter added = new InputParameter(targetObject.reference, objectType);
            added.objectDestination = targetObject.target;
            _parameters["$" + n] = added;
            ApplyInputParameters();
            return true;
        }

        /// <summary>
        /// Binds p to the parameter of the given name or ID. Unless forced, this happens only when
        /// the text has that parameter; forcing is for built-in parameters the text may not use.
        /// </summary>
        public void ReassignParameter(string parameterName, InputParameter parameter, bool force)
        {
            string id = GetParameterID(parameterName);
            if (force || _parameterList.Exists(ps => GetParameterID(ps.ParameterName) == id))
                Link(id, parameter);
        }

        /// <summary>
        /// Unbinds the parameter of the given name or ID.
        /// </summary>
        public void RemoveParameter(string parameterName)
        {
            _parameters.Remove(GetParameterID(parameterName));
            ApplyInputParameters();
        }

        /// <summary>
        /// Unbinds every input parameter (those bound by drag and drop); built-in ones stay.
        /// </summary>
        public void ClearDragDropParameters()
        {
            foreach (object key in new ArrayList(_parameters.Keys))
            {
                if (!key.ToString().StartsWith("%"))
                    _parameters.Remove(key);
            }
            ApplyInputParameters();
        }

        /// <summary>
        /// Links every parameter of the text to the bound object of its ID, or to none; the text
        /// first follows the tally-map inputs bound (see TallyMapExpression).
        /// </summary>
        public void ApplyInputParameters()
        {
            string expression = TallyMapExpression();
            if (expression != _expression)
                Parse(expression);
            foreach (ParameterStructure ps in _parameterList)
            {
                InputParameter p = _parameters[GetParameterID(ps.ParameterName)] as InputParameter;
                if (p != null)
                    ps.SetAssignedInputParameter(p);
                else
                    ps.ClearAssignedInputParameter();
            }
        }

        /// <summary>
        /// Evaluates the text again after it or its bindings changed, which also refreshes the
        /// completeness flag.
        /// </summary>
        public void UpdateInternalXML()
        {
            GetDescription();
        }

        /// <summary>
        /// The text with every parameter replaced by the text of its bound object (null for no
        /// text). A parameter with no object, or whose object gives no text, is replaced by
        /// nothing and makes the expression incomplete.
        /// </summary>
        public string GetDescription()
        {
            _complete = true;
            if (_expression == null) return null;
            return tokenPattern.Replace(_expression, m =>
            {
                string s = Evaluate(m.Groups[1].Value, m.Groups[2].Value);
                if (s == null)
                {
                    _complete = false;
                    return "";
                }
                return s;
            });
        }

        /// <summary>
        /// True when the last evaluation found an object and a text for every parameter.
        /// </summary>
        public bool IsComplete()
        {
            return _complete;
        }

        public void SetCompleteFlag(bool complete)
        {
            _complete = complete;
        }

        public bool HasTallyAreaCommand()
        {
            return _parameterList.Exists(ps => GetParameterID(ps.ParameterName) == "%TA");
        }

        public bool IsTallyAreaParameterComplete()
        {
            InputParameter p = _parameters["%TA"] as InputParameter;
            return p != null && p.objectReference is TallyArea;
        }

        /// <summary>
        /// A copy whose bindings can change without touching this one; the bound objects themselves
        /// are shared.
        /// </summary>
        public DescriptiveExpression Clone()
        {
            DescriptiveExpression de = (DescriptiveExpression)MemberwiseClone();
            de._parameterList = ParameterStructure.CloneParameterList(_parameterList);
            de._parameters = new Hashtable();
            foreach (DictionaryEntry e in _parameters)
                de._parameters[e.Key] = e.Value is InputParameter ? ((InputParameter)e.Value).Clone() : e.Value;
            de.ApplyInputParameters();
            return de;
        }

        private void Link(string id, InputParameter parameter)
        {
            _parameters[id] = parameter;
            foreach (ParameterStructure ps in _parameterList)
            {
                if (GetParameterID(ps.ParameterName) == id)
                    ps.SetAssignedInputParameter(parameter);
            }
        }

        /// <summary>
        /// The text of one token, or null when it cannot be resolved.
        /// </summary>
        private string Evaluate(string id, string path)
        {
            InputParameter p = _parameters[id] as InputParameter;
            if (p == null || p.objectReference == null) return null;
            try
            {
                object value = CreateDEObject(p);
                foreach (Match step in stepPattern.Matches(path))
                {
                    if (value == null) return null;
                    if (step.Groups[3].Success)
                        value = GetElement(value, Convert.ToInt32(step.Groups[3].Value));
                    else
                        value = GetMember(value, step.Groups[1].Value, step.Groups[2].Success ? step.Groups[2].Value.Trim().Trim('"') : null);
                }
                return GetText(value);
            }
            catch (Exception ex)
            {
                Trace.Write("Parameter " + id + path + " cannot be evaluated: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The DE* wrapper that gives expressions the values of a bound object; objects with no
        /// wrapper (device type, section, serial and other generic values, display units, outputs)
        /// are used as they are.
        /// </summary>
        private object CreateDEObject(InputParameter p)
        {
            object o = p.objectReference;
            if (o is Source) return new DEsource((Source)o);
            if (o is Destination) return new DEdestination((Destination)o);
            if (o is InputDefinition) return new DEinputdefinition((InputDefinition)o);
            if (o is IOSpec) return new DEiospec((IOSpec)o);
            if (o is TallyArea) return new DEtallyarea((TallyArea)o);
            if (o is TallyTypeSpec) return new DEtallytype(((TallyTypeSpec)o).TallyArea, ((TallyTypeSpec)o).TallyType);
            if (o is PortDevice) return new DEport((PortDevice)o);
            if (o is GPIGroupSpec) return new DEgpinumber(((GPIGroupSpec)o).Input);
            if (o is GPISpec) return new DEgpinumber((GPISpec)o);
            if (o is RCPButton) return new DErcpButton((RCPButton)o);
            if (o is RCPPanelObject) return new DErcppanel((RCPPanelObject)o);
            if (o is GlobalExpression) return new DEsubroutine((GlobalExpression)o);
            if (o is StatusDeviceControlExpression) return new DEstatusexpression((StatusDeviceControlExpression)o, p.objectType);
            if (o is ControlExpression) return new DEoutputexpression((ControlExpression)o);
            if (o is TallyMapInputParameterObject) return new DEtallymapinput((TallyMapInputParameterObject)o, this);
            return o;
        }

        private static object GetElement(object value, int idx)
        {
            if (value is DEobject) return ((DEobject)value)[idx];
            IList list = value as IList;
            return (list != null && idx < list.Count) ? list[idx] : null;
        }

        /// <summary>
        /// A public property or method of the value, by name; a method takes no argument or the
        /// one given (a number or a text).
        /// </summary>
        private static object GetMember(object value, string name, string arg)
        {
            Type t = value.GetType();
            if (arg == null)
            {
                PropertyInfo pi = t.GetProperties().FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (pi != null) return pi.GetValue(value, null);
                MethodInfo mi = t.GetMethod(name, Type.EmptyTypes);
                return mi == null ? null : mi.Invoke(value, null);
            }
            int n;
            bool isNumber = int.TryParse(arg, out n);
            foreach (MethodInfo mi in t.GetMethods().Where(x => x.Name == name && x.GetParameters().Length == 1))
            {
                Type pt = mi.GetParameters()[0].ParameterType;
                if (pt == typeof(int) && isNumber) return mi.Invoke(value, new object[] { n });
                if (pt == typeof(string)) return mi.Invoke(value, new object[] { arg });
            }
            return null;
        }

        private static string GetText(object value)
        {
            DEobject de = value as DEobject;
            if (de == null) return value == null ? null : value.ToString();
            string s = de.DefaultEvaluation ?? de.Name ?? de.ID;
            if (s == null && de.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object))
                s = de.ToString();
            return s;
        }
    }
}
