using System;
using FunctionEvaluator;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A control style: a named expression sent to the TSI, with its descriptions. Used as is for
    /// output (crosspoint) control; status devices and subroutines use the subclasses. Rows are
    /// keyed and named by Name, and ToString gives Name, since parameter targets are saved by it.
    /// </summary>
    public class ControlExpression : TableEntry, ITableEntry
    {
        /// <summary>
        /// The family of an expression, as written to and read from the session file.
        /// </summary>
        public enum ControlExpressionType
        {
            UMD,
            GPI,
            LED,
            OUTPUT_CONTROL
        }

        // Text forms of ExpressionDefaultType and ExpressionStyleType, in enum order.
        private static readonly string[] defaultTypeNames = { "None", "Resource Input", "Resource Output", "GPI Input", "Tally Area", "Tally Map" };
        private static readonly string[] styleTypeNames = { "Standard", "Tally Map Output" };

        private string _expression;
        private string _secondaryExpression;
        private string _description;
        private string _secondaryDescription;
        private string _tallyMapperInputLabel;
        private string _comment;
        private string _defaultType;
        private string _styleType;

        public ControlExpression()
        {
        }

        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        /// <summary>
        /// The expression used when the style drives a tally-map input.
        /// </summary>
        public string SecondaryExpression
        {
            get { return _secondaryExpression; }
            set { _secondaryExpression = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// For RCP LED styles this is the button label.
        /// </summary>
        public string SecondaryDescription
        {
            get { return _secondaryDescription; }
            set { _secondaryDescription = value; }
        }

        public string TallyMapperInputLabel
        {
            get { return _tallyMapperInputLabel; }
            set { _tallyMapperInputLabel = value; }
        }

        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        /// <summary>
        /// A text from GetDefaultTypeName, or null or "None" when the style is no default.
        /// </summary>
        public string DefaultType
        {
            get { return _defaultType; }
            set { _defaultType = value; }
        }

        /// <summary>
        /// "Standard" or "Tally Map Output"; see GetStyleType.
        /// </summary>
        public string StyleType
        {
            get { return _styleType; }
            set { _styleType = value; }
        }

        /// <summary>
        /// Expression as RTF with the known function names coloured; setting it keeps the plain
        /// text only.
        /// </summary>
        public string RTFPrimaryExpression
        {
            get { return FunctionAssist.BuildRTFForExpression(_expression, frmTallySystem.mainFormControl != null ? frmTallySystem.mainFormControl.expressionDefinition : null); }
            set { _expression = FunctionAssist.RTFToText(value); }
        }

        public string RTFSecondaryExpression
        {
            get { return FunctionAssist.BuildRTFForExpression(_secondaryExpression, frmTallySystem.mainFormControl != null ? frmTallySystem.mainFormControl.expressionDefinition : null); }
            set { _secondaryExpression = FunctionAssist.RTFToText(value); }
        }

        /// <summary>
        /// The text the tally-map input style list shows for this style.
        /// </summary>
        public virtual string TallyInputStyleName
        {
            get { return "(Output Control) » " + Name; }
        }

        public ControlExpression Clone()
        {
            return (ControlExpression)MemberwiseClone();
        }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ControlExpression ce = (ControlExpression)e;
            ce._expression = _expression;
            ce._secondaryExpression = _secondaryExpression;
            ce._description = _description;
            ce._secondaryDescription = _secondaryDescription;
            ce._tallyMapperInputLabel = _tallyMapperInputLabel;
            ce._comment = _comment;
            ce._defaultType = _defaultType;
            ce._styleType = _styleType;
        }

        public ControlExpressionType GetControlExpressionType()
        {
            if (this is UMDControlExpression) return ControlExpressionType.UMD;
            if (this is GPIOutputControlExpression) return ControlExpressionType.GPI;
            if (this is LEDControlExpression) return ControlExpressionType.LED;
            return ControlExpressionType.OUTPUT_CONTROL;
        }

        /// <summary>
        /// The text that DefaultType holds when this style is the default for the given kind.
        /// </summary>
        public string GetDefaultTypeName(ExpressionDefaultType defaultType)
        {
            return defaultTypeNames[(int)defaultType];
        }

        /// <summary>
        /// StyleType as an enum; an empty or unknown text is STANDARD.
        /// </summary>
        public ExpressionStyleType GetStyleType()
        {
            int i = Array.IndexOf(styleTypeNames, _styleType);
            return i < 0 ? ExpressionStyleType.STANDARD : (ExpressionStyleType)i;
        }

        public override string EntryInfo
        {
            get
            {
                return String.Format("{0}\r\nExpression: {1}\r\nDescription: {2}\r\n", base.EntryInfo, Expression, Description);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
