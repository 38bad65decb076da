using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One input of a tally map: a named control style, with the objects dropped on it, whose
    /// expression an output gets when it is crosspointed to the input. The same name may be used
    /// once per output device type, so a crosspoint takes the input of its name whose type matches
    /// the output (TallyMap.FindTallyMapInput). The input uses its style's tally-map expression
    /// (the secondary expression, or the primary when there is none); a user raw control replaces
    /// it, with the same dropped objects.
    /// </summary>
    public class TallyMapInput : TableEntry, ITableEntry, IMonitorControl, IRawExpression
    {
        /// <summary>
        /// The kind of output an input drives; the names are the session file text and the items
        /// of the grid's Assigned Output Device Type column.
        /// </summary>
        public enum OPDeviceType
        {
            UMD_DEVICE,
            GPI_OUTPUT,
            LED_OUTPUT,
            OUTPUT_CTRL,
            UNKNOWN
        }

        private TallyMap _tallyMap;
        private string _uniqueID;
        private OPDeviceType _outputDeviceType = OPDeviceType.UNKNOWN;
        private MonitorControl monitorControl = new MonitorControl(new MonitorControl.SearchTableDelegate(Tables.GetAnyControlExpressionsForTallyMapInputs));
        private MonitorControl originalStyleControl;
        private string _rawControl;
        private DescriptiveExpression _rawExpression = new DescriptiveExpression();
        private RichEdit50 userRawControlRTF = new RichEdit50();

        public TallyMapInput()
            : this(null)
        {
        }

        public TallyMapInput(TallyMap tallyMap)
        {
            _tallyMap = tallyMap;
            _uniqueID = Guid.NewGuid().ToString();
            monitorControl.UseExpression = MonitorControl.ExpressionSelection.SECONDARY;
            originalStyleControl = monitorControl;
            userRawControlRTF.Font = new System.Drawing.Font("Tahoma", 9);
            userRawControlRTF.Multiline = false;
        }

        /// <summary>
        /// Shallow copy, as Destination.CopyTo: both entries then share the control, the raw
        /// expression and the RTF box.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            TallyMapInput t = (TallyMapInput)e;
            t._tallyMap = _tallyMap;
            t._uniqueID = _uniqueID;
            t._outputDeviceType = _outputDeviceType;
            t.monitorControl = monitorControl;
            t.originalStyleControl = originalStyleControl;
            t._rawControl = _rawControl;
            t._rawExpression = _rawExpression;
            t.userRawControlRTF = userRawControlRTF;
        }

        /// <summary>
        /// The map the input belongs to. A row added in the inputs grid is made without one; it
        /// is then the map whose input list holds the row.
        /// </summary>
        public TallyMap TallyMap
        {
            get
            {
                if (_tallyMap == null && Tables.tallyMapList != null)
                {
                    foreach (TallyMap map in Tables.tallyMapList)
                    {
                        if (map.GetTallyMapInputs().Contains(this))
                        {
                            _tallyMap = map;
                            break;
                        }
                    }
                }
                return _tallyMap;
            }
        }

        /// <summary>
        /// The GUID that keys the input in its map (saved as unique_key).
        /// </summary>
        public new string UniqueID
        {
            get { return _uniqueID; }
            set { _uniqueID = value; }
        }

        public override string PrimaryKey
        {
            get { return _uniqueID; }
            set { _uniqueID = value; }
        }

        public OPDeviceType GetOutputDeviceType()
        {
            return _outputDeviceType;
        }

        /// <summary>
        /// The output device type as its enum name; null while it is UNKNOWN, so the grid's combo
        /// box cell shows nothing. Text that names no type sets UNKNOWN.
        /// </summary>
        public string OutputDeviceType
        {
            get { return _outputDeviceType == OPDeviceType.UNKNOWN ? null : _outputDeviceType.ToString(); }
            set
            {
                OPDeviceType type;
                if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out type) && Enum.IsDefined(typeof(OPDeviceType), type))
                    _outputDeviceType = type;
                else
                    _outputDeviceType = OPDeviceType.UNKNOWN;
            }
        }

        //---------------------------------------------------------------------------------------
        //
        //  Style
        //
        //---------------------------------------------------------------------------------------

        public string ControlStyleName
        {
            get { return monitorControl.ControlStyleName; }
            set
            {
                if (monitorControl.ControlStyleName != value)
                    monitorControl.ControlStyleName = value;
                ApplyPredefinedObjectParameters(monitorControl);
                monitorControl.PropagateExpressionParameters();
                UpdateRawExpression();
            }
        }

        public string ControlDescription
        {
            get { return monitorControl.ControlDescription; }
            set { monitorControl.ControlDescription = value; }
        }

        public string ControlExpression
        {
            set
            {
                monitorControl.GetControlExpressionObject().Expression = value;
                monitorControl.UpdateExpressionObject();
            }
        }

        public MonitorControl GetMonitorControl()
        {
            return monitorControl;
        }

        public ControlExpression GetControlExpression()
        {
            return monitorControl.GetControlExpressionObject();
        }

        public DescriptiveExpression GetExpressionLevelParameters()
        {
            return monitorControl.GetExpressionLevelParameters();
        }

        /// <summary>
        /// Points %THIS at this input, adding it when missing.
        /// </summary>
        public void ApplyPredefinedObjectParameters(MonitorControl mc)
        {
            DescriptiveExpression de = mc.GetExpressionLevelParameters();
            if (de.GetParameterHashTable().ContainsKey("%THIS"))
            {
                InputParameter inp = (InputParameter)de.GetParameterHashTable()["%THIS"];
                inp.objectReference = this;
                inp.objectType = "TallyMapInputs";
            }
            else
                de.ReassignParameter("%THIS", new InputParameter(this, "TallyMapInputs"), true);
        }

        public void BackupStyleParameters()
        {
            originalStyleControl = monitorControl.Clone();
        }

        /// <summary>
        /// Restores the backed-up style and objects; a style that no longer exists is cleared.
        /// </summary>
        public void RestoreStyleParameters()
        {
            ControlExpression ce = Tables.GetAnyControlExpressionsForTallyMapInputs(originalStyleControl.ControlStyleName);
            if (ce != null)
            {
                monitorControl.AssignStyleNameAndParameters(ce.Name,
                    originalStyleControl.GetExpressionLevelParameters().GetParameterList(),
                    originalStyleControl.GetExpressionLevelParameters().GetParameterHashTable());
            }
            else
                monitorControl.ControlStyleName = null;
            UpdateRawExpression();
        }

        //---------------------------------------------------------------------------------------
        //
        //  Raw control and raw expression
        //
        //---------------------------------------------------------------------------------------

        public string UserDefinedRawControl
        {
            get { return _rawControl; }
            set
            {
                _rawControl = value;
                userRawControlRTF.Text = value;
                _rawExpression.SetExpression(value);
                UpdateRawExpression();
            }
        }

        public string RTFUserDefinedRawControl
        {
            get { return userRawControlRTF.Rtf; }
            set
            {
                userRawControlRTF.Rtf = value;
                _rawControl = userRawControlRTF.Text;
                _rawExpression.SetExpression(_rawControl);
                UpdateRawExpression();
            }
        }

        /// <summary>
        /// The user raw control, when there is one, takes the objects dropped on the input: it
        /// shares their table with the style's expression.
        /// </summary>
        public void UpdateRawExpression()
        {
            if (!string.IsNullOrEmpty(_rawControl))
                _rawExpression.SetParameterHashTable(monitorControl.GetExpressionLevelParameters().GetParameterHashTable());
        }

        /// <summary>
        /// The user raw control, or else the style's tally-map expression.
        /// </summary>
        private DescriptiveExpression CurrentRawExpression()
        {
            return string.IsNullOrEmpty(_rawControl) ? monitorControl.GetExpressionLevelParameters() : _rawExpression;
        }

        /// <summary>
        /// The raw expression with every parameter replaced by its object; null with no style and
        /// no raw control.
        /// </summary>
        public string RawExpression
        {
            get { return CurrentRawExpression().GetDescription(); }
        }

        /// <summary>
        /// The text an output's expression (de) gets for this input, and in complete whether every
        /// parameter of the input was resolved. The text does not depend on the output.
        /// </summary>
        public string EvaluateRawExpression(DescriptiveExpression de, ref bool complete)
        {
            DescriptiveExpression expression = CurrentRawExpression();
            string result = expression.GetDescription();
            complete = (result != null) && expression.IsComplete();
            return result;
        }

        public override string ToString()
        {
            return Name ?? "";
        }

        public override string EntryInfo
        {
            get
            {
                return String.Format("{0}\r\nStyle: {1}\r\nDescription: {2}\r\nOutput Device Type: {3}\r\nRaw Control: {4}\r\nRaw Expression: {5}\r\n",
                    base.EntryInfo, ControlStyleName, ControlDescription, OutputDeviceType, UserDefinedRawControl, RawExpression);
            }
        }
    }
}
