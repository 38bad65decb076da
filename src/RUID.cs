
/*
 * Holds shared integer-backed enumerations for progress, validation, pasting, tables, resources,
 * devices and communication states. Most number their members in sequence from zero, so a member's
 * value depends on its position. A few pin explicit values instead. Inserting or reordering
 * members changes the numbers seen by any code that stores or casts them.
 */
namespace TallyConsoleApplication
{

    /// <summary>
    /// NONE is 0, so an unset value reads as NONE. GPIO_DEVICE_TYPES is 25, placed after the
    /// completion, timeout and backup members, so a value range does not isolate the stage members.
    /// </summary>
    public enum ProgressState
    {
        NONE,
        RESOURCE_DEVICE,
        INTERCONNECT,
        RESOURCE_ITEM_NAME,
        RESOURCE_OUTPUT_CONTROL,
        DISPLAY_UNIT,
        GPIOUT,
        GPIINPUT,       
        PARALLEL_4212,
        TALLY_AREAS,
        GLOBAL_VARS,
        STATIC_VARS,
        MONITOR_WALLS,
        RCP,
        CONNECT_TSI,
        MAPPING,
        DISCONNECTED,
        COMPLETED,
        CANCELLED,
        CONNECT_TIMEOUT,
        CONNECT_REGISTER_TIMEOUT,
        LICENSE_TIMEOUT,
        BACKUP_CONNECT,
        BACKUP_FAILED,
        BACKUP_IN_PROGRESS,
        GPIO_DEVICE_TYPES
    };
    public enum PrimaryKeyType
    {
        UNIQUE_ID,
        NAME
    }
    public enum ValidationSection
    {
        NONE,
        TSI_SYSTEMS,
        INTERCONNECTS,
        PORT_DEVICES,
        PORT_CONFIG_PANEL,
        SOURCES,
        DESTINATION_DEFINITIONS,
        INPUT_DEFINITIONS,
        GPI_INPUT_DEFINITIONS,
        GPI_OUTPUTS,
        CONTROL_PANELS,
        DISPLAY_UNITS,
        PARALLEL_INTERFACE_DEVICES,
        RESOURCE_ITEM_INPUTS,
        RESOURCE_ITEM_OUTPUTS,
        TALLY_AREAS_LIST,
        TALLY_AREA,
        CONTROL_EXPRESSIONS,
        OUTPUT_CONTROL_EXPRESSIONS,
        GLOBAL_EXPRESSIONS,
        MONITOR_WALL,
        RCP_LAYOUT,
        RCP_MACROS,
        TALLY_MAP_INPUTS
    };
     
    /// <summary>
    /// SOURCE is 0 and there is no NONE member, so an unset value means SOURCE rather than no
    /// choice.
    /// </summary>
    public enum PasteAsType
    {
        SOURCE,
        DESTINATION,
        INPUT_DEFINITION,
        RESOURCE_INPUT,
        RESOURCE_OUTPUT,
        GPI_INPUT,
        PORT_DEVICE,
        TALLY_AREA,
        STYLE
    };
    /// <summary>
    /// NONE is 0, so an unassigned result stays apart from ADDED or FAILED.
    /// </summary>
    public enum TableOperationResult
    {
        NONE,
        ADDED,
        IGNORED,
        FAILED,
        CANCELLED
    }
    /// <summary>
    /// Because NONE takes 0 here, PRIMARY is 1 while ResourceItemStyle.PRIMARY is 0, so casting
    /// between the two by number shifts each shared name by one.
    /// </summary>
    public enum RedirectItemStyle
    {
        NONE,
        PRIMARY,
        SECONDARY,
        SHORT_NAME,
        LONG_NAME,
        BOTH,
        UNKNOWN,
    }
    /// <summary>
    /// FINISHED is 0, so a default ReadStatus reports success unless it is set otherwise.
    /// </summary>
    public enum ReadStatus
    {
        FINISHED,
        CANCELLED,
        FAILED,
        EXCEPTION
    };
    public enum ResourceItemStyle
    {
        PRIMARY,
        SECONDARY,
        SHORT_NAME,
        LONG_NAME,
        /// <summary>
        /// IO_NAME aliases PRIMARY with value 0, so the two compare equal.
        /// </summary>
        IO_NAME = PRIMARY,
        /// <summary>
        /// Numbering restarts at 10, so STYLE_B is 11 and UNKNOWN is 12, leaving 4 to 9 unused.
        /// </summary>
        STYLE_A = 10,
        STYLE_B,
        UNKNOWN
    }
    /// <summary>
    /// INPUT is 0 and OUTPUT is 1 here, while ResourceType has a leading NONE that makes its INPUT
    /// 1 and OUTPUT 2.
    /// </summary>
    public enum ResourceItemType

    {
        INPUT,
        OUTPUT,
    }
    public enum ResourceType
    {

        NONE,
        INPUT,
        OUTPUT,
        INOUT,
    }


    /// <summary>
    /// OPTION_DISABLE is 0 and OPTION_ENABLE is 1, matching false and true as integers.
    /// </summary>
    public enum RouterOptionBoolean
    {
        OPTION_DISABLE,
        OPTION_ENABLE,
        UNKNOWN

    }
    public enum SignalUsageType
    {
        SIGNAL_NORMAL,
        SIGNAL_ONAIR,
        SIGNAL_NEXTAIR,
        /// <summary>
        /// SIGNAL_ORIGIN is 16, while the other members are 0 to 2.
        /// </summary>
        SIGNAL_ORIGIN = 16,
    }
    public enum StatusDeviceTypes
    {

        /// <summary>
        /// UT_NON_LEGACY is -1 and UT_NONE is 0, so the default is UT_NONE, and codes 1 to 27 run
        /// without gaps.
        /// </summary>
        UT_NON_LEGACY = -1,
        UT_NONE = 0,
        UT_D3C = 1,
        UT_D1C = 2,
        UT_S2C = 3,
        UT_S1C = 4,
        UT_D3C1 = 5,
        UT_S1C1 = 6,
        UT_D16C = 7,
        UT_D1C1 = 8,
        UT_D8C = 9,
        UT_GPI = 10,
        UT_SVXV = 11,
        UT_SVXVN = 12,
        UT_DVXV = 13,
        UT_SK2N = 14,
        UT_DK2 = 15,
        UT_SBHN = 16,
        UT_DBH = 17,
        UT_D3CH = 18,
        UT_SALN = 19,
        UT_DAL = 20,
        UT_D2C = 21,
        UT_DVXV4 = 22,
        UT_SMVPN = 23,
        UT_DMVP = 24,
        UT_DAVI = 25,
        UT_DVIPN = 26,
        UT_TSITM = 27,
        /// <summary>
        /// This member is pinned at 1000, outside the contiguous 0 to 27 block.
        /// </summary>
        UT_EVERTZ_RDU1100 = 1000,

    }
    public enum SwitcherBusType
    {
        PGM,
        PST,
        EXT
    }

    /// <summary>
    /// UNKNOWN precedes NONE, so the default is UNKNOWN (0) and NONE is 1.
    /// </summary>
    public enum TableType
    {
        UNKNOWN,
        NONE,
        SIGNALS,
        SOURCES,
        DESTINATIONS, 
        MULTI_TALLY_AREAS,
        LEGACY_TALLY_AREAS,
        ALL_PORTS, 
        SWR_PORTS,   
        RTR_PORTS, 
        UMD_PORTS, 
        PARALLEL_INTERFACE_PORTS,
        MODEL_4211_PARALLEL_INTERFACE_DEVICES, 
        TXI_PARALLEL_INTERFACE_DEVICES,
        RCP_DEVICES,
        VIRTUAL_GPI_RECEIVERS,
        DISPLAYS, 
        GPI_OUTPUTS,
        LED_OUTPUTS, 
        UMD_EXPRESSIONS,
        GPI_EXPRESSIONS,
        LED_EXPRESSIONS,
        CROSSPOINT_EXPRESSIONS,
        GLOBAL_EXPRESSIONS, 
        TSI_SYSTEMS,
        MONITOR_WALLS,
        MONITOR_WALL_LAYOUT, 
        RESOURCE_IO_ITEMS, 
        RESOURCE_INPUT_ITEMS,
        RESOURCE_OUTPUT_ITEMS,
        INPUT_DEFINITIONS,
        SINGLE_CR_TALLY_AREA_LIST,
        MULTI_CR_TALLY_AREA_LIST,
        GPI_INPUT_DEFINITIONS,
        RCP_LAYOUTS,
        RCP_PANEL_LAYOUT,
        RCP_MACROS,
        RCP_BUTTON_GROUPS,
        TALLY_MAPS,
        TALLY_MAPS_LAYOUT,
        TALLY_MAP_INPUTS
    };
    public enum TCP_COMMS_STATE
    {
        INIT,
        CONNECT,
        SEND,
        RECEIVED,
        ERROR,
        STOP
    }
    /// <summary>
    /// Values run from 0 to 2, so a member can index a three-element array directly.
    /// </summary>
    public enum TallyTypeIndex
    {
        PROGRAM_IDX,
        PRESET_IDX,
        NORMAL_IDX
    }
    public enum TableSortMethods
    {
        BY_ORDERED_GROUP,
        BY_ORDERED_SEQUENCE
    }


    public enum TreeListType
    {
        HARDWARE,
        DISPLAYS,
        GPI,
        IO_SIGNALS,
        LAYOUT,
        EXPRESSION
    }
    /// <summary>
    /// NONE is 6 rather than 0, so an unset value is SWITCHER, not NONE.
    /// </summary>
    public enum PortDeviceType
    {
        SWITCHER,
        ROUTER,
        UMD,
        PARALLEL_4211,
        PARALLEL_4212,
        RCP,
        NONE,
        VIRTUAL_GPI_TCPIP,
        VIRTUAL_GPI_SERIAL,
        UNKNOWN
    }
}
