namespace TallyConsoleApplication
{
    /// <summary>
    /// What an expression is meant for: a plain style, or a style that collects the tally-map inputs
    /// crosspointed to an output. Its text form is what the Style Type column and the session file
    /// hold (ControlExpression.StyleType).
    /// </summary>
    public enum ExpressionStyleType
    {
        STANDARD,
        TALLY_MAP_OUTPUT
    }
}
