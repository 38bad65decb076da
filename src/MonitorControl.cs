/*
 * Supports a tally console's device setup: LEDControlExpression relabels a status-device style,
 * MappedColumn translates between a grid's real column indexes and its visible-column positions,
 * and MonitorControl binds a device to a named control style. MonitorControl looks the style up
 * through a caller-supplied delegate and loads the style's text into four DescriptiveExpression
 * objects: the expression, the description, the secondary description and the tally-map label. On
 * a style change it carries the assigned input parameters over to the new expression. It then
 * hands the expression object's parameter hashtable to the other three objects, so all four expand
 * with the same inputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TallyConsoleApplication
{

    public class LEDControlExpression : StatusDeviceControlExpression
    {
        public LEDControlExpression() { }

        /// <summary>
        /// Copy constructor: the source's CopyTo fills this instance, so the LED style starts with
        /// the same state as an existing status-device style.
        /// </summary>
        public LEDControlExpression(StatusDeviceControlExpression ce) { ce.CopyTo(this); }

        public override string TallyInputStyleName
        {
            get
            {
                // Example: a Name of "Cam1" gives "(RCP LED) » Cam1".
                return "(RCP LED) » " + Name;
            }
        }
    }

    /// <summary>
    /// Holds a snapshot of which grid columns were visible, in grid order. It does not follow later
    /// visibility changes, so BuildMap must run again after columns are shown or hidden.
    /// </summary>
    public class MappedColumn
    {
        private List<System.Windows.Forms.DataGridViewColumn> columnMap = new List<System.Windows.Forms.DataGridViewColumn>();
        public void BuildMap(DynamicTableGridView tgv)
        {
            // Clearing first lets BuildMap be called repeatedly without piling up duplicate
            // entries.
            columnMap.Clear();
            for (int i = 0; i < tgv.ColumnCount; i++)
            {
                if (tgv.Columns[i].Visible)
                {
                    columnMap.Add(tgv.Columns[i]);
                }
            }
        }

        public List<System.Windows.Forms.DataGridViewColumn> Map
        {
            get { return columnMap; }
        }

        public int DisplayedColumnIndex(int actualColumnIndex)
        {
            return this[actualColumnIndex];
        }

        /// <summary>
        /// Maps a real column index to its position among the visible columns by linear search, and
        /// returns -1 for a hidden or unknown column. Example: with column 1 hidden the map is
        /// [col0, col2], so this[2] is 1 and this[1] is -1.
        /// </summary>
        public int this[int i]
        {
            get
            {
                for (int k = 0; k < columnMap.Count; k++)
                {
                    if (columnMap[k].Index == i) return k;
                }
                return -1;
            }
        }
        /// <summary>
        /// Inverse of the indexer: turns a visible position into the grid's real column index. With
        /// the map above, ToIdx(1) is 2, and a position at or past the map's count gives -1.
        /// </summary>
        public int ToIdx(int virtIdx)
        {
            if (virtIdx < columnMap.Count)
            {
                return columnMap[virtIdx].Index;
            }
            else return -1;
        }
    }


    // This Tally "Control" object maintains a control expression and a description expression.
    //  The control expression describes how the device behaves and tallies the inputs.

    public class MonitorControl : ICloneable
    {
        /// <summary>
        /// The style currently assigned, as returned by searchTableFunction. It is null when no
        /// style is assigned or when the last lookup returned nothing.
        /// </summary>
        private ControlExpression _control;

        /// <summary>
        /// Resolves a style name to its ControlExpression; ChangeStyleHandler calls it on every
        /// style load.
        /// </summary>
        public delegate ControlExpression SearchTableDelegate(string name);
        public SearchTableDelegate searchTableFunction;

        object ICloneable.Clone() { return Clone(); }

        public virtual MonitorControl Clone()
        {
            // MemberwiseClone shares the delegate and copies the selection value. The style and
            // the four descriptive expressions are then cloned separately rather than shared with
            // the original.
            MonitorControl mc = (MonitorControl)MemberwiseClone();
            if (_control != null) mc._control = _control.Clone();
            mc._descriptionObject = _descriptionObject.Clone();
            mc._secondaryDescriptionObject = _secondaryDescriptionObject.Clone();
            mc._expressionObject = _expressionObject.Clone();
            mc._tallyMapInputLabelObject = _tallyMapInputLabelObject.Clone();
            return mc;
        }

        /// <summary>
        /// Input parameters are added to _expressionObject only; the three text objects below
        /// receive its hashtable through PropagateExpressionParameters.
        /// </summary>
        private DescriptiveExpression _expressionObject = new DescriptiveExpression();
        private DescriptiveExpression _descriptionObject = new DescriptiveExpression();
        private DescriptiveExpression _secondaryDescriptionObject = new DescriptiveExpression();
        private DescriptiveExpression _tallyMapInputLabelObject = new DescriptiveExpression();

        public MonitorControl(SearchTableDelegate searchFunction)
        {
            searchTableFunction = searchFunction;
            // A new control loads the primary expression until UseExpression is changed.
            UseExpression = ExpressionSelection.PRIMARY;
        }

        public void SetControlExpression(ControlExpression ce)
        {
            _control = ce;
        }

        public enum ExpressionSelection
        {
            PRIMARY,
            SECONDARY
        };

        private ExpressionSelection _useExpression;

        /// <summary>
        /// This is read only when ChangeStyleHandler or UpdateExpressionObject runs, so setting it
        /// alone does not change the loaded expression.
        /// </summary>
        public ExpressionSelection UseExpression
        {
            get { return _useExpression; }
            set { _useExpression = value; }
        }

        //
        // *StyleName
        //

        public string ControlStyleName
        {
            get { if (_control != null) return _control.Name; else return null;  }
            // Setting a name goes through the checking overload, so assigning the current name
            // again reloads nothing; the refresh and propagation still run.
            set { ChangeStyleHandler(value); }
        }

        /// <summary>
        /// Passes false to skip the name check, so the style is looked up and its parameters are
        /// carried over again even when the name is unchanged.
        /// </summary>
        public void ChangeToStyle(string newStyle)
        {
            ChangeStyleHandler(newStyle, false);
            _expressionObject.GetDescription();
            // This must run after the style change, so the three text objects expand against the
            // expression's current parameter hashtable.
            PropagateExpressionParameters();
        }
      
        private void ChangeStyleHandler(string newStyle)
        {
            ChangeStyleHandler(newStyle, true);
            _expressionObject.GetDescription();
            PropagateExpressionParameters();
        }

        /// <summary>
        /// Loads a style and re-adds the previous style's input assignments to its expression. With
        /// checkForStyleChange true, a name equal to the current style does nothing, and the
        /// session is not even marked modified. Parameters whose names start with "%" are never
        /// carried over.
        /// </summary>
        private void ChangeStyleHandler(string newStyle, bool checkForStyleChange)    
        {
            // Check to see if it has already been assigned.
            if (!checkForStyleChange || _control == null || _control.Name != newStyle)
            {
                //
                // Get the description expression
                //

                if (!string.IsNullOrEmpty(newStyle))
                {
                    // The carry-over below runs only when the lookup finds a style.
                    _control = searchTableFunction(newStyle);
                    if (_control != null)
                    {
                        // Snapshots the old parameter list and a shallow copy of its hashtable
                        // before SetExpression replaces the expression, so the old input
                        // assignments can still be read afterwards.
                        List<ParameterStructure> savedParameterStructure = new List<ParameterStructure>();
                        foreach (ParameterStructure ps in GetExpressionLevelParameters().GetParameterList()) savedParameterStructure.Add(ps);
                        Hashtable savedHashTable = (Hashtable)GetExpressionLevelParameters().GetParameterHashTable().Clone();

                        // In secondary mode the primary expression is used as a fallback when the
                        // style has no secondary expression.
                        if (UseExpression == ExpressionSelection.PRIMARY)
                            _expressionObject.SetExpression(_control.Expression);
                        else
                        {
                            if (!string.IsNullOrEmpty(_control.SecondaryExpression))
                                _expressionObject.SetExpression(_control.SecondaryExpression);
                            else
                                _expressionObject.SetExpression(_control.Expression);
                        }

                        _descriptionObject.SetExpression(_control.Description);
                        _secondaryDescriptionObject.SetExpression(_control.SecondaryDescription);
                        _tallyMapInputLabelObject.SetExpression(_control.TallyMapperInputLabel);

                        int parameterCount = 0;

                        // Removes the old inputs' IDs from the new expression's hashtable. The
                        // ContainsKey check below then lets each old input be re-added through
                        // AddParameter.
                        foreach (ParameterStructure ps in savedParameterStructure)
                        {
                            if (!ps.ParameterName.StartsWith("%"))
                            {
                                parameterCount++;
                                _expressionObject.GetParameterHashTable().Remove(DescriptiveExpression.GetParameterID(ps.ParameterName));
                            }
                        }

                        // How many input parameters are in the new expression?
                        int ccount = 0;
                        // Counts the distinct non-% parameter IDs in the new expression; this
                        // count caps how many old inputs are re-added. Example: old inputs A, B
                        // and C with a new style that has two input IDs give a ccount of 2, so at
                        // most two successful re-adds happen.
                        Hashtable ht = new Hashtable();
                        foreach (ParameterStructure ps in _expressionObject.GetParameterList())
                        {
                            if (!ps.ParameterName.StartsWith("%"))
                            {
                                if (!ht.ContainsKey(DescriptiveExpression.GetParameterID(ps.ParameterName)))
                                {
                                    ht[DescriptiveExpression.GetParameterID(ps.ParameterName)] = ps;
                                    ccount++;
                                }
                            }
                        }

                        // Reassign the input parameters in the order in which they appear
                        int newCount = 0;
                        // Old inputs are re-added in their original order. Each one is rebuilt as
                        // a TargetReferenceObject from the saved InputParameter's reference,
                        // destination and converted type, and newCount counts only the adds that
                        // succeed.
                        for (int i = 0; i < savedParameterStructure.Count; i++)
                        {
                            if (!savedParameterStructure[i].ParameterName.StartsWith("%"))
                            {
                                string parameterID = DescriptiveExpression.GetParameterID(savedParameterStructure[i].ParameterName);
                                if (savedHashTable.ContainsKey(parameterID))
                                {
                                    TargetReferenceObject target = new TargetReferenceObject();
                                    target.reference = ((InputParameter)savedHashTable[parameterID]).objectReference;
                                    target.target = ((InputParameter)savedHashTable[parameterID]).objectDestination;
                                    target.type = NodeName.ConvertToDragDropType(((InputParameter)savedHashTable[parameterID]).objectType);

                                    // This fixes a bug if a destination source's parameter disappears when the control type is changed
                                    if (newCount < ccount && !_expressionObject.GetParameterHashTable().ContainsKey(parameterID))
                                        if (_expressionObject.AddParameter(target, ((InputParameter)savedHashTable[parameterID]).objectType))
                                            newCount++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An empty or null name unassigns the style: all four expressions are cleared
                    // and the parameter hashtable is emptied.
                    _expressionObject.SetExpression(null);
                    _descriptionObject.SetExpression(null);
                    _secondaryDescriptionObject.SetExpression(null);
                    _tallyMapInputLabelObject.SetExpression(null);
                    GetExpressionLevelParameters().GetParameterHashTable().Clear();
                    _control = null;
                }
                // Marks the session modified whenever the name passes the change check, including
                // when the lookup found no style.
                frmTallySystem.SetModifiedSession(true);
            }
        }

        //
        // ControlDescription
        //

        public string ControlDescription
        {
            // The getter works even with no style assigned.
            get { return _descriptionObject.GetDescription(); }
            set 
            { 
                // With no style assigned, the new text is discarded. Otherwise the text is stored
                // on the ControlExpression in _control, then reparsed, the input parameters are
                // reapplied and the XML form is updated, in that order.
                if ( _control != null )
                {
                    _control.Description = value;
                    _descriptionObject.SetExpression(_control.Description);
                    _descriptionObject.ApplyInputParameters();
                    _descriptionObject.UpdateInternalXML();
                }
            }
        }

        //
        // SecondaryControlDescription
        //

        public string SecondaryControlDescription
        {
            get { return _secondaryDescriptionObject.GetDescription(); }
            set
            {
                // The same sequence as ControlDescription, applied to the secondary description.
                if (_control != null)
                {
                    _control.SecondaryDescription = value;
                    _secondaryDescriptionObject.SetExpression(_control.SecondaryDescription);
                    _secondaryDescriptionObject.ApplyInputParameters();
                    _secondaryDescriptionObject.UpdateInternalXML();
                }
            }
        }

        public string TallyMapInputLabel
        {
            get { return _tallyMapInputLabelObject.GetDescription(); }
            set
            {
                // The same sequence as ControlDescription, applied to the tally-map input label.
                if (_control != null)
                {
                    _control.TallyMapperInputLabel = value;
                    _tallyMapInputLabelObject.SetExpression(_control.TallyMapperInputLabel);
                    _tallyMapInputLabelObject.ApplyInputParameters();
                    _tallyMapInputLabelObject.UpdateInternalXML();
                }
            }
        }

        /// <summary>
        /// Requires an assigned style, because _control is dereferenced without a null check. It
        /// reloads the expression for the current UseExpression, then reattaches each non-%
        /// hashtable entry's InputParameter to every ParameterStructure with the same parameter ID.
        /// </summary>
        public void UpdateExpressionObject()
        {
            if (UseExpression == ExpressionSelection.PRIMARY)
                _expressionObject.SetExpression(_control.Expression);
            else
            {
                if (!string.IsNullOrEmpty(_control.SecondaryExpression))
                    _expressionObject.SetExpression(_control.SecondaryExpression);
                else
                    _expressionObject.SetExpression(_control.Expression);
            }

            _expressionObject.UpdateInternalXML();

            IDictionaryEnumerator e = _expressionObject.GetParameterHashTable().GetEnumerator();
            while (e.MoveNext())
            {
                if (!e.Key.ToString().StartsWith("%"))
                {
                    foreach (ParameterStructure ps in _expressionObject.GetParameterList())
                    {
                        if (DescriptiveExpression.GetParameterID(ps.ParameterName) == e.Key.ToString())
                        {
                            ps.SetAssignedInputParameter((InputParameter)e.Value);
                        }
                    }
                }
            }
        }

        //
        // Interface to set parameters on the control expession object.
        //

        public ControlExpression GetControlExpressionObject() { return _control; }

        /**
         * Returns the descriptive expression for the device
         * **/
        public DescriptiveExpression GetExpressionLevelParameters()
        {
            return _expressionObject;
        }


        /**
         * Returns the descriptive expression for the device
         * **/
        public DescriptiveExpression GetDescriptionLevelParameters()
        {
            return _descriptionObject;
        }

        /**
         * Returns the secondary descriptive expression for the device
         * **/
        public DescriptiveExpression GetSecondaryDescriptionLevelParameters()
        {
            return _secondaryDescriptionObject;
        }

        public DescriptiveExpression GetTallyMapInputLabelParameters()
        {
            return _tallyMapInputLabelObject;
        }


        /**
         * AddParameter
         * Adds an input parameter to the expression.
         * **/
        public bool AddParameterToTallyMapOutput(TargetReferenceObject targetObject, string objectType)
        {
            // Returns AddParameter's success flag, which the ControlStyleName change path also
            // uses to count re-added inputs.
            return _expressionObject.AddParameter(targetObject, objectType);
        }

        /// <summary>
        /// Same as AddParameterToTallyMapOutput, but discards whether the add succeeded.
        /// </summary>
        public void AddParameter(TargetReferenceObject targetObject, string objectType)
        {
            _expressionObject.AddParameter(targetObject, objectType);
        }

        /**
         * RawExpression
         * Returns the expression with all parameters expanded in place.
         * **/
        public string RawExpression
        {
            get
            {
                return _expressionObject.GetDescription();
            }
        }

        /**
         * PropagateExpressionParameters
         **/
        public void PropagateExpressionParameters()
        {
            // Gives each text object the expression object's hashtable, so their text expands with
            // the inputs assigned to the expression.
            _descriptionObject.SetParameterHashTable(_expressionObject.GetParameterHashTable());
            _secondaryDescriptionObject.SetParameterHashTable(_expressionObject.GetParameterHashTable());
            _tallyMapInputLabelObject.SetParameterHashTable(_expressionObject.GetParameterHashTable());
        }

        public void AssignStyleNameAndParameters(string styleName, List<ParameterStructure> parameterList, Hashtable hashTable)
        {
            // The style is set first because a style change rebuilds the parameters. The given
            // assignments and hashtable are applied afterwards, so that rebuild cannot overwrite
            // them.
            ControlStyleName = styleName;
            foreach( ParameterStructure ps in parameterList) 
                _expressionObject.ReassignParameter(ps.ParameterName, ps.GetAssociatedInputParameter(), true);
            _expressionObject.SetParameterHashTable(hashTable);
            PropagateExpressionParameters();
        }
    }
}
