namespace TallyConsoleApplication
{
    /// <summary>
    /// A table row that is driven through a control port defined on a TSI.
    /// </summary>
    public interface IPortDevice
    {
        PortDevice Port { get; set; }
    }
}
