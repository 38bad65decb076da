using System;
using System.Collections;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Base of the status outputs (GPI outputs and RCP button LEDs): an address on its interface
    /// unit, a control style with its parameters, a user raw control text and the raw expression
    /// sent to the TSI. Subclasses create the MonitorControl over their own style table. Keyed and
    /// named by Name.
    /// </summary>
    public abstract class StatusIndicatorOutputs : TableEntry, ITableEntry, IMonitorControl, IRawExpression
    {
        protected MonitorControl monitorControl;
        protected MonitorControl originalStyleControl;
        protected StatusIndicatorOutputs _referencedVirtualGPIOutput;

        private string _address;
        private string _size;
        private string _displayColor;
        private TallyArea _tallyArea;
        private LiveStatus _liveDisplay;
        private string _rawControl;
        private DescriptiveExpression _rawExpression;
        private RichEdit50 userRawControlRTF = new RichEdit50();

        public StatusIndicatorOutputs()
        {
            _rawExpression = new DescriptiveExpression();
            userRawControlRTF.Font = new System.Drawing.Font("Tahoma", 9);
            userRawControlRTF.Multiline = false;
        }

        /// <summary>
        /// Shallow copy: both entries then share the control, raw expression and RTF box.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            StatusIndicatorOutputs s = (StatusIndicatorOutputs)e;
            s.monitorControl = monitorControl;
            s.originalStyleControl = originalStyleControl;
            s._referencedVirtualGPIOutput = _referencedVirtualGPIOutput;
            s._address = _address;
            s._size = _size;
            s._displayColor = _displayColor;
            s._tallyArea = _tallyArea;
            s._liveDisplay = _liveDisplay;
            s._rawControl = _rawControl;
            s._rawExpression = _rawExpression;
            s.userRawControlRTF = userRawControlRTF;
        }

        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public string DisplayColor
        {
            get { return _displayColor; }
            set { _displayColor = value; }
        }

        public LiveStatus LiveDisplay
        {
            get { return _liveDisplay; }
            set { _liveDisplay = value; }
        }

        /// <summary>
        /// Name of a multi-CR tally area; it is bound to %TA.
        /// </summary>
        public string TallyArea
        {
            get { return _tallyArea != null ? _tallyArea.Name : null; }
            set
            {
                _tallyArea = Tables.GetMultiCRTallyArea(value);
                ApplyPredefinedObjectParameters(monitorControl);
                monitorControl.PropagateExpressionParameters();
            }
        }

        public virtual bool SendVirtualOutput
        {
            get { return false; }
            set { }
        }

        public virtual StatusIndicatorOutputs ReferencedVirtualGPIOutput
        {
            get { return _referencedVirtualGPIOutput; }
            set { _referencedVirtualGPIOutput = value; }
        }

        /// <summary>
        /// A non-empty user raw control replaces the style expression in the raw expression.
        /// </summary>
        public string UserDefinedRawControl
        {
            get { return _rawControl; }
            set
            {
                _rawExpression.SetExpression(value);
                _rawControl = value;
                userRawControlRTF.Text = value;
                UpdateRawExpression();
            }
        }

        public string RTFUserDefinedRawControl
        {
            get { return userRawControlRTF.Rtf; }
            set
            {
                userRawControlRTF.Rtf = value;
                _rawExpression.SetExpression(userRawControlRTF.Text);
                _rawControl = userRawControlRTF.Text;
                UpdateRawExpression();
            }
        }

        public string RawExpression
        {
            get { return _rawExpression.GetDescription(); }
        }

        public virtual string ControlStyleName
        {
            get { return monitorControl.ControlStyleName; }
            set
            {
                if (monitorControl.ControlStyleName != value)
                    monitorControl.ControlStyleName = value;
                ApplyPredefinedObjectParameters(monitorControl);
                monitorControl.PropagateExpressionParameters();
            }
        }

        public string ControlDescription
        {
            get { return monitorControl.ControlDescription; }
            set { monitorControl.ControlDescription = value; }
        }

        public string SecondaryControlDescription
        {
            get { return monitorControl.SecondaryControlDescription; }
            set { monitorControl.SecondaryControlDescription = value; }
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
        /// Binds %TA to the tally area and %THIS to this output.
        /// </summary>
        public virtual void ApplyPredefinedObjectParameters(MonitorControl mc)
        {
            DescriptiveExpression de = mc.GetExpressionLevelParameters();
            if (de.GetParameterHashTable().ContainsKey("%TA"))
            {
                InputParameter p = (InputParameter)de.GetParameterHashTable()["%TA"];
                p.objectReference = _tallyArea;
                p.objectType = "TallyArea";
            }
            else
                de.ReassignParameter("%TA", new InputParameter(_tallyArea, "TallyArea"), true);
            if (de.GetParameterHashTable().ContainsKey("%THIS"))
                ((InputParameter)de.GetParameterHashTable()["%THIS"]).objectReference = this;
            else
                de.ReassignParameter("%THIS", new InputParameter(this, "Generic"), true);
        }

        /// <summary>
        /// Binds the RCP panel and button parameters; only LED outputs have them.
        /// </summary>
        public virtual void ApplyPanelAndButtonObjectParameters()
        {
        }

        public void AssignStyleNameAndParameters(string styleName, List<ParameterStructure> parameterList, Hashtable hashTable)
        {
            monitorControl.AssignStyleNameAndParameters(styleName, parameterList, hashTable);
        }

        public void BackupStyleParameters()
        {
            originalStyleControl = monitorControl.Clone();
        }

        /// <summary>
        /// Puts back the style and parameters of the last backup; subclasses look the style up in
        /// their own table.
        /// </summary>
        public abstract void RestoreStyleParameters();

        /// <summary>
        /// Without a user raw control the raw expression follows the style expression and its
        /// parameters.
        /// </summary>
        public void UpdateRawExpression()
        {
            if (String.IsNullOrEmpty(UserDefinedRawControl))
            {
                if (monitorControl.GetControlExpressionObject() != null)
                {
                    _rawExpression.SetExpression(monitorControl.GetControlExpressionObject().Expression);
                    foreach (ParameterStructure ps in monitorControl.GetExpressionLevelParameters().GetParameterList())
                        _rawExpression.ReassignParameter(ps.ParameterName, ps.GetAssociatedInputParameter(), false);
                    _rawExpression.SetParameterHashTable((Hashtable)monitorControl.GetExpressionLevelParameters().GetParameterHashTable().Clone());
                }
                else
                    _rawExpression.SetExpression(null);
            }
        }

        public override string ToString()
        {
            return Name ?? "";
        }

        public override string EntryInfo
        {
            get
            {
                return String.Format("{0}\r\nAddress: {1}\r\nSize: {2}\r\nStyle: {3}\r\nRaw Control: {4}\r\nRaw Expression: {5}\r\n",
                    base.EntryInfo, Address, Size, ControlStyleName, UserDefinedRawControl, RawExpression);
            }
        }
    }
}
