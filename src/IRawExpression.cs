namespace TallyConsoleApplication
{
    /// <summary>
    /// A row whose expression, with every parameter replaced, is sent to the TSI.
    /// </summary>
    public interface IRawExpression
    {
        void UpdateRawExpression();
        string RawExpression { get; }
    }
}
