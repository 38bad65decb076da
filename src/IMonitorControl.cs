namespace TallyConsoleApplication
{
    /// <summary>
    /// A row that is driven by a control style (a ControlExpression) through a MonitorControl:
    /// destinations, display units, GPI and LED outputs and tally-map inputs.
    /// </summary>
    public interface IMonitorControl
    {
        string ControlStyleName { get; set; }
        string ControlDescription { get; set; }
        /// <summary>
        /// Replaces the text of the assigned style and re-parses it.
        /// </summary>
        string ControlExpression { set; }
        MonitorControl GetMonitorControl();
        ControlExpression GetControlExpression();
        DescriptiveExpression GetExpressionLevelParameters();
        void ApplyPredefinedObjectParameters(MonitorControl mc);
        void BackupStyleParameters();
        void RestoreStyleParameters();
    }
}
