/*
 * Represents one destination table entry. It holds a device output spec, a monitor control style
 * that drives its output expression, and an optional raw control text typed by the user. Setting
 * the raw text, as plain text or RTF, updates the raw expression. When no raw text is set,
 * UpdateRawExpression copies the style's expression and its expression-level parameters into the
 * raw expression. Style changes through ControlStyleName also bind the %THIS parameter to this
 * destination. BackupStyleParameters and RestoreStyleParameters let a style edit be reverted from
 * a cloned copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class Destination : TableEntry, ITableEntry, IPortDevice, IMonitorControl, IRawExpression
    {
        /// <summary>
        /// Parsed output spec. The device name, IO and level properties all read and write this one
        /// object.
        /// </summary>
        private IOSpec _deviceOutput = new IOSpec();
        /// <summary>
        /// Style control whose style names are resolved through
        /// Tables.GetOutputControlExpressionFromFilteredTable.
        /// </summary>
        private MonitorControl monitorControl = new MonitorControl(new MonitorControl.SearchTableDelegate(Tables.GetOutputControlExpressionFromFilteredTable));

        private string _rawControl;
        /// <summary>
        /// Starts as the same object as monitorControl. BackupStyleParameters replaces it with a
        /// clone so later edits can be reverted.
        /// </summary>
        private MonitorControl originalStyleControl;
        private DescriptiveExpression _rawExpression;


        /// <summary>
        /// Rich-text box used to convert between the plain and RTF forms of the raw control text.
        /// </summary>
        RichEdit50 userRawControlRTF = new RichEdit50();

        public Destination()
        {
            originalStyleControl = monitorControl;
            _rawExpression = new DescriptiveExpression();

            userRawControlRTF.Font = new System.Drawing.Font("Tahoma", 9);
            userRawControlRTF.Multiline = false;

            // Each new destination gets its own GUID as its primary key.
            _uniqueID = Guid.NewGuid();
            _pkType = PrimaryKeyType.UNIQUE_ID;
        }

        private Guid _uniqueID;
        private PrimaryKeyType _pkType;

        public override void CopyTo(TableEntry e)
        {
            // Fields are assigned rather than cloned, so reference-type members, such as the
            // monitor control and the RTF box, end up shared by both entries.
            base.CopyTo(e);
            ((Destination)e)._deviceOutput = _deviceOutput;
            ((Destination)e)._rawControl = _rawControl;
            ((Destination)e)._rawExpression = _rawExpression;
            ((Destination)e).monitorControl = monitorControl;
            ((Destination)e).originalStyleControl = originalStyleControl;
            ((Destination)e).userRawControlRTF = userRawControlRTF;
            ((Destination)e)._uniqueID = _uniqueID;
            ((Destination)e)._pkType = _pkType;
        }

        public string GetFallbackName() { return Name; }

        public override string UniqueID
        {
            get
            {
                if (_uniqueID == null) _uniqueID = Guid.NewGuid(); // only for legacy
                return _uniqueID.ToString();
            }
        }

        public PrimaryKeyType PrimaryKeyType
        {
            get
            {
                return _pkType;
            }
        }

        public void SetControlExpression(ControlExpression ce)
        {
            monitorControl.SetControlExpression(ce);
        }

        public string UserDefinedRawControl
        {
            get
            {
                return _rawControl;
                
            }
            // Updates the raw expression, the stored text and the RTF box together. After that,
            // UpdateRawExpression changes nothing unless the value is null or empty.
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
            get
            {
                return userRawControlRTF.Rtf;
            }
            set
            {
                // The RTF is parsed first and its plain text becomes the raw control, so
                // formatting survives only in the RTF box.
                userRawControlRTF.Rtf = value;
                _rawExpression.SetExpression(userRawControlRTF.Text);
                _rawControl = userRawControlRTF.Text;
                UpdateRawExpression();
            }
        }

        public string DeviceOutput
        {
            get
            {
                return _deviceOutput.ToString();
            }

            set
            {
                // Parses the whole spec string into the existing IOSpec object.
                _deviceOutput.SetIOSpec(value);
            }
        }

        public string AvailableDeviceName
        {
            get
            {
                // Device "SW1" with level "2" gives "SW1 Level 2". With no device the result is an
                // empty string, even when a level is set.
                string device = _deviceOutput.ResourceDevice;
                string level = _deviceOutput.Level;
                if (!String.IsNullOrEmpty(device))
                {
                    if (!String.IsNullOrEmpty(level))
                        return device + " Level " + level;
                    else
                        return device;
                }
                else
                    return "";
            }
            set
            {
                if (value != null)
                {
                    // Splits on the first " Level ", where 7 is the length of that marker. For
                    // example, "SW1 Level 2" gives device "SW1" and level "2". A marker at
                    // position 0 does not split, so the whole text becomes the device.
                    int searchLevel = value.IndexOf(" Level ");
                    string d = value;
                    string l = "";
                    if (searchLevel > 0)
                    {
                        d = value.Substring(0, searchLevel);
                        l = value.Substring(searchLevel + 7);
                    }
                    else
                    {
                        d = value;
                    }

                    // The current IO is kept while the device and the level are replaced.
                    _deviceOutput.SetIOSpec(d, _deviceOutput.IO, l);
                }
                else
                    _deviceOutput.SetIOSpec("");
                Trace.Write("Destination device output set to " + _deviceOutput);
            }

        }

        public string AvailableDeviceIO
        {
            get
            {
                return _deviceOutput.IO;
            }
            set
            {
                _deviceOutput.IO = value;
                Trace.Write("Destination device output set to " + _deviceOutput);
            }
        }

        public PortDevice Port
        {
            get
            {
                // The port comes from the switcher/router entry with the same device name. The
                // setter does nothing.
                if (_deviceOutput != null && !String.IsNullOrEmpty(_deviceOutput.ResourceDevice))
                {
                    TopologyObject tp = Tables.GetSwitcherRouterEntry(_deviceOutput.ResourceDevice);
                    if (tp != null) return tp.Port;
                }
                return null;
            }
            set
            {}
        }

        //---------------------------------------------------------------------------------------
        //
        //  Display for Destination Style
        //
        //---------------------------------------------------------------------------------------
        public string ControlStyleName
        {
            get
            {
                return monitorControl.ControlStyleName;
            }
            set
            {
                // The name is only assigned when it differs, but the %THIS binding and parameter
                // propagation run on every set.
                if (monitorControl.ControlStyleName != value)
                    monitorControl.ControlStyleName = value;
                ApplyPredefinedObjectParameters(monitorControl);
                monitorControl.PropagateExpressionParameters();
            }

        }

        public string ControlDescription
        {
            get
            {
                return monitorControl.ControlDescription;
            }
            set
            {
                monitorControl.ControlDescription = value;
            }
        }

        public string ControlExpression {
            set 
            { 
                // Write-only. It replaces the expression text of the style's control expression
                // object and then refreshes that object.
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

        public DescriptiveExpression GetSecondaryDescriptionLevelParameters()
        {
            return monitorControl.GetSecondaryDescriptionLevelParameters();
        }

        public DescriptiveExpression GetDescriptionLevelParameters()
        {
            return monitorControl.GetDescriptionLevelParameters();
        }

        public DescriptiveExpression GetExpressionLevelParameters()
        {
            return monitorControl.GetExpressionLevelParameters();
        }

        public DescriptiveExpression GetTallyMapInputLabelParameters()
        {
            return monitorControl.GetTallyMapInputLabelParameters();
        }

        public void UpdateRawExpression()
        {
            // The raw expression follows the style only when there is no user raw text. It takes
            // the style expression and reassigns each expression-level parameter to its associated
            // input. It then takes a copy of the parameter table, a separate table whose values
            // are shared, so later changes to the style's table do not alter it.
            if (String.IsNullOrEmpty(UserDefinedRawControl))
            {
                if (monitorControl.GetControlExpressionObject() != null)
                {
                    _rawExpression.SetExpression(monitorControl.GetControlExpressionObject().Expression);
                    Hashtable ht;
                    foreach (ParameterStructure param in monitorControl.GetExpressionLevelParameters().GetParameterList())
                        _rawExpression.ReassignParameter(param.ParameterName, param.GetAssociatedInputParameter(), false);
                    ht = (Hashtable)monitorControl.GetExpressionLevelParameters().GetParameterHashTable().Clone();
                    _rawExpression.SetParameterHashTable(ht);
                }
                else
                {
                    // Without a style expression the raw expression is cleared.
                    _rawExpression.SetExpression(null);
                }
            }
        }

        public string RawExpression
        {
            get
            {
                return _rawExpression.GetDescription();
            }
        }

        public Destination This
        {
            get
            {
                return this;
            }
        }

        public string LongNameForTallyArea
        {
            get
            {
                string ss = Name;
                // Name "Mon1", IO "Out3", device "SW1" and level "2" give "Mon1 (Out3 on SW1 Level
                // 2)". The level part is left out when the level is empty.
                ss = ss + " (" + _deviceOutput.IO + " on " + _deviceOutput.ResourceDevice;
                if (!String.IsNullOrEmpty(_deviceOutput.Level)) ss = ss + " Level " + _deviceOutput.Level;
                ss += ")";
                return ss;
            }
        }

        public override string ToString()
        {
            if (Name != null) 
                return Name; 
            else 
                return "";
        }

        public void ApplyPredefinedObjectParameters(MonitorControl mc) // At the moment this applies only to the %THIS parameter
        {
            // If %THIS already exists, its object reference and type are updated in place.
            // Otherwise a new InputParameter for this destination is added through
            // ReassignParameter.
            DescriptiveExpression de = mc.GetExpressionLevelParameters();
            if (de.GetParameterHashTable().ContainsKey("%THIS"))
            {
                InputParameter inp = (InputParameter)de.GetParameterHashTable()["%THIS"];
                inp.objectReference = this;
                inp.objectType = "Destination";
            }
            else
                de.ReassignParameter("%THIS", new InputParameter(this,"Destination"), true);
        }

        public void BackupStyleParameters()
        {
            // Clones the current control so later style edits leave the backup untouched.
            originalStyleControl = monitorControl.Clone();
        }

        public void RestoreStyleParameters()
        {
            // The style is looked up again by its backed-up name. If that style no longer exists,
            // the style name is cleared instead of restoring the parameters.
            ControlExpression ce = Tables.GetOutputControlExpressionFromFilteredTable(originalStyleControl.ControlStyleName);
            if (ce != null)
            {
                monitorControl.AssignStyleNameAndParameters(ce.Name,
                    originalStyleControl.GetExpressionLevelParameters().GetParameterList(),
                    originalStyleControl.GetExpressionLevelParameters().GetParameterHashTable());
            }
            else
                monitorControl.ControlStyleName = null;
            // Afterwards the raw expression is rebuilt and the main form is told to update its
            // configuration for this destination.
            UpdateRawExpression();
            frmTallySystem.mainFormControl.UpdateTSIConfiguration(this);
        }

        public MonitorControl GetOriginalStyleControl()
        {
            return originalStyleControl;
        }

        public void ResetOriginalStyleControl()
        {
            // Points the backup at the live control again, so it no longer holds an independent
            // copy.
            originalStyleControl = monitorControl;
        }

        public override string EntryInfo
        {
            get
            {
                // Appends the device, output, style, description, raw control and raw expression
                // lines to the base entry info, each line ending in CRLF.
                return String.Format("{0}\r\nDevice: {1}\r\nDevice Output: {2}\r\nStyle: {3}\r\nDescription: {4}\r\nRaw Control: {5}\r\nRaw Expression: {6}\r\n",
                    base.EntryInfo, AvailableDeviceName, AvailableDeviceIO,
                    ControlStyleName, ControlDescription, UserDefinedRawControl, RawExpression);
            }
        }
    }

}
