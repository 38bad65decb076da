namespace TallyConsoleApplication
{
    /// <summary>
    /// The part of a session file being read, as shown by the session load progress form.
    /// </summary>
    public enum LoadingSection
    {
        NONE,
        METADATA,
        TSI_SYSTEMS,
        INTERCONNECTS,
        PORT_DEVICES,
        RESOURCE_DEVICE,
        SOURCES,
        DESTINATION_DEFINITIONS,
        INPUT_DEFINITIONS,
        CONTROL_PANELS,
        GPI_OUTPUTS,
        DISPLAY_UNITS,
        PARALLEL_INTERFACE_DEVICES,
        TALLY_AREAS,
        CONTROL_EXPRESSIONS,
        OUTPUT_CONTROL_EXPRESSIONS,
        GLOBAL_EXPRESSIONS,
        MONITOR_WALL,
        MONITOR_WALL_LAYOUT,
        DESCRIPTION_PARAMETERS,
        POPULATING,
        RCP_LAYOUTS,
        RCP_PANEL_LAYOUT,
        RCP_BUTTON_GROUPS,
        TALLY_MAPS,
        TALLY_MAP_LAYOUTS,
        FUNCTIONKEYS,
        CONFIGUPLOAD,
        BACKUPQUERYTPES
    }
}
