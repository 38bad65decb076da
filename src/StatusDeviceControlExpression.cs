namespace TallyConsoleApplication
{
    /// <summary>
    /// A control expression of a status device (UMD, GPI output or RCP LED); the row type of the
    /// device expression grid. The three families derive from it.
    /// </summary>
    public class StatusDeviceControlExpression : ControlExpression
    {
        public StatusDeviceControlExpression()
        {
        }
    }
}
