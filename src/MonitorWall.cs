namespace TallyConsoleApplication
{
    /// <summary>
    /// A monitor wall: a named layout of displays (UMDs).
    /// </summary>
    public class MonitorWall : LayoutTable
    {
        public MonitorWall()
            : base()
        {
        }
    }
}
