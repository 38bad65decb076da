namespace TallyConsoleApplication
{
    /// <summary>
    /// The program's tables, in the order of the form's gridViewList, which GetGridView indexes.
    /// The names are written to session files, so they must not change.
    /// </summary>
    public enum GridType
    {
        SIGNALS,
        SOURCE,
        DESTINATION,
        TALLY_AREA,
        TALLY_AREAS_LIST,
        PORT_DEVICE,
        UMD_DEVICE,
        GPI_OUTPUT,
        PARALLEL_DEVICE_INTERFACE,
        STATUS_DEVICE_EXPRESSION,
        GLOBAL_EXPRESSION,
        TSI_SYSTEMS,
        OUTPUT_CONTROL,
        MONITOR_WALL,
        RCP_MACRO_DEFINITIONS,
        RESOURCE_IO_ITEMS,
        INPUT_DEFINITIONS,
        GPI_INPUT_DEFINITIONS,
        RCP_BUTTON_GROUPS,
        TALLY_MAP_INPUTS
    }

    public enum ParallelInterfaceDeviceType
    {
        NONE,
        PARALLEL_4211,
        PARALLEL_4212,
        RCP,
        VIRTUAL_GPI
    }

    public enum LoadDefinitionResult
    {
        OK,
        FILE_MISSING,
        PARSE_ERROR
    }

    /// <summary>
    /// STANDARD and REENTRY index Constants.INPUT_TYPES.
    /// </summary>
    public enum ItemInputType
    {
        STANDARD = 0,
        REENTRY = 1,
        UNKNOWN
    }

    public enum IOTreeNodeType
    {
        INPUT,
        OUTPUT
    }

    /// <summary>
    /// The answer of the duplicate dialog: ORIGINAL replaces the existing row with the new one.
    /// </summary>
    public enum DuplicateDialogResultTypes
    {
        CANCEL,
        ORIGINAL,
        SKIP,
        REPLACE_ALL,
        SKIP_ALL
    }

    /// <summary>
    /// What a merge does with a row whose name is already in the table.
    /// </summary>
    public enum MergeType
    {
        ASK_USER,
        OVERWRITE,
        LEAVE
    }

    /// <summary>
    /// Stored as a number in the registry settings.
    /// </summary>
    public enum DisplayObjectOverrideTypes
    {
        TEXT_OVERRIDE,
        RAW_CONTROL,
        TEXT_AND_RAW_CONTROL
    }

    /// <summary>
    /// The network type of a unit attached to a TSI, as the TSI reports it (a hex number); the
    /// program names none of the values.
    /// </summary>
    public enum NetType
    {
    }

    /// <summary>
    /// One attached unit of a TSI's discovery reply (field 0x10).
    /// </summary>
    public class NetInfoType
    {
        public int FieldInstance;
        public NetType NetType;
        public string TSIInterfaceID;
        public string TSIIPAddress;
    }

    /// <summary>
    /// The kind of object dragged from a tree onto a grid, a layout or an expression parameter.
    /// </summary>
    public enum DragDropObjectType
    {
        SOURCE,
        INPUT_DEVICE_DEFINITION,
        RESOURCE_IN_IOSPEC,
        DESTINATION,
        SIGNAL,
        RESOURCE_OUT_IOSPEC,
        GPI_INPUTS,
        TALLY_AREA,
        TALLY_MAP_INPUTS,
        TALLY_TYPE,
        DISPLAY_UNIT,
        RCP_BUTTON_GROUP,
        LED_EXPRESSION,
        UMD_EXPRESSION,
        GPI_EXPRESSION,
        OUTPUT_CTL_EXPRESSION,
        RCP_DEVICE,
        RCP_MACRO,
        SUBROUTINE,
        LED_OUTPUTS,
        GPI_OUTPUTS,
        PARALLEL_4211_DEVICE,
        PARALLEL_4212_DEVICE,
        UMD_DEVICE_PORT,
        SWITCHER_DEVICE_PORT,
        ROUTER_DEVICE_PORT,
        GPI_DEVICE_PORT,
        CPANEL_DEVICE_PORT
    }
}
