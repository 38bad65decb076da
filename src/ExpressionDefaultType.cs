namespace TallyConsoleApplication
{
    /// <summary>
    /// The kind of dropped object for which an expression is the default style. Its text form
    /// (ControlExpression.GetDefaultTypeName) is what the Default column and the session file hold.
    /// </summary>
    public enum ExpressionDefaultType
    {
        NONE,
        RESOURCE_INPUT,
        RESOURCE_OUTPUT,
        GPI_INPUT,
        TALLY_AREA,
        TALLY_MAP
    }
}
