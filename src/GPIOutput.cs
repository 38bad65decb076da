/*
 * Represents a GPI output entry tied to an optional GPIOutputUnit, and resolves its monitor
 * control style against the filtered GPI control expression table. Both constructors build the
 * MonitorControl with that table lookup and keep it as the original style. RestoreStyleParameters
 * later reapplies the stored style name and parameters from it. When predefined parameters are
 * applied, the device type of the unit's port is injected as the %DT parameter.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

namespace TallyConsoleApplication
{
    // Attributes Common to all GPIOutput List Entries
    public class GPIOutput : StatusIndicatorOutputs
    {
        /// <summary>
        /// Null when built with the parameterless constructor; ApplyPredefinedObjectParameters then
        /// skips the %DT step.
        /// </summary>
        private GPIOutputUnit _gpiOutputUnit = null;
        private bool _sendVirtualOutput = false;

        public GPIOutput()
            : base()
        {
            // The delegate makes the monitor control resolve style names against GPI control
            // expressions only, and the same object is recorded as originalStyleControl.
            monitorControl = new MonitorControl(Tables.GetGPIControlExpressionFromFilteredTable);
            originalStyleControl = monitorControl;
        }

        public GPIOutput(GPIOutputUnit gpiOutputUnit)
            : base()
        {
            monitorControl = new MonitorControl(Tables.GetGPIControlExpressionFromFilteredTable);
            originalStyleControl = monitorControl;
            _gpiOutputUnit = gpiOutputUnit;
        }

        /// <summary>
        /// Excluded from XML serialization and the property grid; the ReferenceList attribute ties
        /// it to the GPI output unit list.
        /// </summary>
        [XmlIgnore, Browsable(false), ReferenceList(ReferenceListType.GPIOutputUnits)]
        public GPIOutputUnit GPIOutputUnit
        {
            get
            {
                return _gpiOutputUnit;
            }
            set
            {
                _gpiOutputUnit = value;
            }
        }
 

        /// <summary>
        /// Runs the base step first, then needs the unit, its interface unit and its port all
        /// present; the port's deviceInfo is cast directly, so it must be a StatusDeviceInfo or
        /// null.
        /// </summary>
        public override void ApplyPredefinedObjectParameters(MonitorControl mc)
        {
            base.ApplyPredefinedObjectParameters(mc);

            if ((GPIOutputUnit != null) &&
                (GPIOutputUnit.InterfaceUnit != null) &&
                (GPIOutputUnit.InterfaceUnit.Port != null))
            {
                PortDevice pd = GPIOutputUnit.InterfaceUnit.Port;
                StatusDeviceTemplate.StatusDeviceInfo gpioSdi = (StatusDeviceTemplate.StatusDeviceInfo)pd.deviceInfo;
                /*
                 * We will provide the %DT object parameter for easy GPIO classification.
                 * 
                 */
                if (gpioSdi != null)
                {
                    DescriptiveExpression de = mc.GetExpressionLevelParameters();
                    // An existing %DT parameter is updated in place rather than replaced;
                    // otherwise a new Generic parameter carrying the device type is registered.
                    if (de.GetParameterHashTable().ContainsKey("%DT"))
                    {
                        InputParameter p = (InputParameter)de.GetParameterHashTable()["%DT"];
                        p.objectReference = gpioSdi.DeviceType;
                        p.objectType = "Generic";
                    }
                    else
                        de.ReassignParameter("%DT", new InputParameter(gpioSdi.DeviceType, "Generic"), true);
                }
            }
        }

        public override void RestoreStyleParameters()
        {
            // The lookup uses the original style name.
            ControlExpression ce = Tables.GetGPIControlExpressionFromFilteredTable(originalStyleControl.ControlStyleName);
            if (ce != null)
            {
                monitorControl.AssignStyleNameAndParameters(ce.Name, originalStyleControl.GetExpressionLevelParameters().GetParameterList(), originalStyleControl.GetExpressionLevelParameters().GetParameterHashTable());
            }
            else
                monitorControl.ControlStyleName = null;
            // If that name is no longer in the filtered GPI table the style is cleared. Either
            // way, the raw expression and the main form's configuration view are refreshed
            // afterwards.
            UpdateRawExpression();
            frmTallySystem.mainFormControl.UpdateTSIConfiguration(this);
        }

        /// <summary>
        /// Backed by a field of this class and hidden from XML and the property grid.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public override bool SendVirtualOutput
        {
            get
            {
                return _sendVirtualOutput;
            }
            set
            {
                _sendVirtualOutput = value;
            }
        }

        [XmlIgnore, Browsable(false)]
        public override StatusIndicatorOutputs ReferencedVirtualGPIOutput
        {
            get
            {
                return base.ReferencedVirtualGPIOutput;
            }
            set
            {
                _referencedVirtualGPIOutput = value;
            }
        }
    }
}
