namespace TallyConsoleApplication
{
    /// <summary>
    /// The kind of status device a status device control expression drives: the UMD, GPI and LED
    /// expression lists that share the device expression grid. The values run 0 to 2, so a value
    /// of 3 names none of them.
    /// </summary>
    public enum StatusDeviceType
    {
        UMD,
        GPI,
        LED
    }
}
