namespace TallyConsoleApplication
{
    /// <summary>
    /// The kinds of object a layout holds. The names are written to session files (object_type),
    /// so they must not change. The numbers are those a legacy TSC file gives as a display's rack
    /// units (cast in TSCTables): 0 is the single 16:9 display and 1 to 3 are 4:3 displays one to
    /// three sections wide.
    /// </summary>
    public enum LayoutObjectType
    {
        UMD_SINGLE_16x9 = 0,
        UMD_SINGLE_4x3 = 1,
        UMD_DUAL_4x3 = 2,
        UMD_TRIPLE_4x3 = 3,
        UMD_QUAD_16x9 = 4,
        UMD_VXV16_4x3 = 5,
        UMD_NONE = 6,
        REMOTE_CONTROL_PANEL = 7
    }
}
