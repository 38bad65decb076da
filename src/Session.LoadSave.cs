/*
 * Reads and writes a session as one XML document: a root element holding a version, an optional
 * saved build date and a session element whose child sections each go to one loader or saver of
 * this partial class. LoadSession resolves the path and walks the session's children in file
 * order. It dispatches each child by element name, reports the section and progress to the load
 * form when it is open, and stops at the first loader that returns false. A false result with a
 * stored exception ends as an exception status, while a false result without one is a cancel;
 * every exit raises one finished-load event and resets the accessed-name tables. SaveSession
 * writes the sections in a fixed order, which is the order the loaders run in when the file is
 * read back.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

namespace TallyConsoleApplication
{
    public partial class Session
    {
        #region Load Session file
        /// <summary>
        /// Loads the session file at s into the shared tables and returns true only when every
        /// section was read and both closing tags were consumed. loadFileAsReadOnly is passed
        /// through to most section loaders. isSupportFile decides insertDescriptionOnly for the
        /// metadata section, and isLibraryFile reaches only the metadata loader.
        /// </summary>
        public bool LoadSession(string s, bool loadFileAsReadOnly, bool isSupportFile, bool isLibraryFile, bool isMergingFile)
        {
            // Both insert delegates are set to Tables.Merge here, before the reader is opened, so
            // they already hold this value when any section loader runs.
            InsertTableMethod = new TableOperation(Tables.Merge);
            InsertTableMethodEx = new TableOperationEx(Tables.Merge);

            // When a load form exists, the thread polls every 100 ms until the form reports itself
            // open, so the later SetSessionFilename, SetLoadingSection and SetProgress calls find
            // it open. Without a form the wait is skipped, and every later form call is bypassed
            // by its null check.
            if (frmTallySystem.mainFormControl.sessionLoadForm != null)
            {
                while (!frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                {
                    Thread.Sleep(100);
                }
            }

            string requestedFile = s;
            // Called with false on load, while SaveSession calls it with true after writing; the
            // returned path is the one opened, shown on the form and passed in every finished
            // event.
            s = PhysicalSessionFile.UpdatePhysicalSessionFile(s, false);
            // It is empty for a missing file, which keeps the caller's path to be reported below.
            if (s == "")
                s = requestedFile;

            // Assigned only in the finally block, which always runs before the check after the
            // try, so it is definitely set when LoadExtension is considered.
            ReadStatus rs;
            XmlTextReader reader = null;
            // Filled by a loader through its ref parameter; when a loader returns false and this
            // is set, it is thrown into the catch below instead of being treated as a cancel.
            Exception exception = null;
            // Starts true so that a skipped or unknown first section, or a comment, is not taken
            // for a cancel.
            bool fNoExceptions = true;
            // Set when a loader cancels, which reports its own finished event.
            bool cancelled = false;
            // Same as !isSupportFile: a normal session file loads its metadata with
            // insertDescriptionOnly true, and a support file loads it with false.
            bool insertDescriptionOnly = !isSupportFile ? true : false;

            // prevOperation starts at -1 so that the first pass through the loop reports progress,
            // even when that pass leaves currentOperation at 0 because the first section was
            // skipped.
            int currentOperation = 0;
            int prevOperation = -1;
            try
            {

                // Existence is checked up front so that a missing file gives a message naming the
                // path, which the catch stores in _exception and the finished event carries.
                FileInfo f = new FileInfo(s);

                if (!f.Exists)
                    throw new Exception("File " + s + " does not exist.  Unable to load session file");

                // The using block closes the reader on every exit from it, including the return
                // after a declined prompt and the cancel return, and this happens before the outer
                // finally runs.
                using (reader = new XmlTextReader(s))
                {
                    // Without whitespace nodes, each ReadEndElement lands straight on the next
                    // element, so reader.Name in the loop condition and the switch is an element
                    // name rather than a whitespace node's empty name.
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    // With no resolver set, the reader does not fetch external DTDs or entities
                    // that the file refers to.
                    reader.XmlResolver = null;
                    // MoveToContent steps over the XML declaration and any leading comments.
                    // ReadStartElement then throws XmlException when the root or version name
                    // differs, which ends the load with the EXCEPTION status through the catch.
                    reader.MoveToContent();
                    reader.ReadStartElement("TallyConsoleApplication");
                    reader.ReadStartElement("version");
                    // The version text is stored in Version; SaveSession writes "1.1" here, and no
                    // check of the value follows in this method.
                    Version = reader.ReadString();
                    reader.ReadEndElement();

                    // The build date element is optional; when it is absent the reader already
                    // sits on the session element and this block is passed over.
                    if (reader.Name == "saved_build_date")
                    {
                        // IsEmptyElement must be read before ReadStartElement moves past the tag,
                        // because an empty element has no text and no end tag, and reading them
                        // would throw.
                        bool isEmpty = reader.IsEmptyElement;
                        reader.ReadStartElement(reader.Name);
                        if (!isEmpty)
                        {
                            string buildDate = reader.ReadString();
                            reader.ReadEndElement();
                            // When Config.IgnoreOlderSavedBuildDate is set, the date text is still
                            // consumed but never parsed or compared.
                            if (!Config.IgnoreOlderSavedBuildDate)
                            {
                                // The en-US culture parses the month first, matching the
                                // MM-dd-yyyy text SaveSession writes; text that does not parse
                                // throws FormatException, and the load ends with the EXCEPTION
                                // status.
                                DateTime savedDateTime = DateTime.Parse(buildDate, CultureInfo.CreateSpecificCulture("en-US"));
                                DateTime currentBuildDate = DateTime.Parse("01-11-2018", CultureInfo.CreateSpecificCulture("en-US"));
                                // SaveSession writes this same constant, so a file saved by this
                                // build compares equal and opens without a prompt; only a later
                                // saved date asks the user.
                                if (savedDateTime > DateTime.Parse("01-11-2018", CultureInfo.CreateSpecificCulture("en-US")))
                                {
                                    // Modal Yes/No question; answering Yes falls through and
                                    // reading continues with the session element.
                                    DialogResult result = frmTallySystem.mainFormControl.ShowMessageBox("Session file was created with a newer version of the application (" + savedDateTime.ToLongDateString() + ").  Continue to open?",
                                        "Open Session", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                    if (result == DialogResult.No)
                                    {
                                        // Declining closes the load form and returns false; the
                                        // finally block still runs before the return completes and
                                        // raises one finished event.
                                        frmTallySystem.mainFormControl.sessionLoadForm.CrossThreadSafeClose();
                                        return false;
                                    }
                                }
                            }
                        }
                    }

                    // After this the reader sits on the first section element inside session, or
                    // on the session end tag when there are no sections.
                    reader.ReadStartElement("session");

                    // The form is given the resolved path s, not the path the caller passed in.
                    if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                    {
                        frmTallySystem.mainFormControl.sessionLoadForm.SetSessionFilename(s);
                    }

                    // The loop ends at the session end tag, whose Name is "session", or at end of
                    // file. Each loader must leave the reader on the node after its own section; a
                    // loader that stopped short would make the next pass dispatch on one of its
                    // child element names.
                    while (!(reader.EOF) && (reader.Name != "session"))
                    {
                        Trace.WriteLine("Loading: " + reader.Name);
                        // Every case follows one pattern: name the loading section on the form if
                        // it is open, run the loader and keep its bool, then set a progress value.
                        // Several element names share a LoadingSection label or a progress value,
                        // so the form can show fewer distinct steps than there are sections.
                        switch (reader.Name)
                        {
                            case "session_metadata":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.METADATA);
                                }
                                // insertDescriptionOnly and isLibraryFile are passed only to this
                                // loader; the other loaders get the path and the read-only flag or
                                // only the reader.
                                fNoExceptions = LoadSessionMetadata(reader, insertDescriptionOnly, isLibraryFile, ref exception);
                                currentOperation = 4;
                                break;
                            case "option_data":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.METADATA);
                                }
                                fNoExceptions = LoadSessionOptionData(reader, ref exception);
                                currentOperation = 8;
                                break;
                            case "tsi_systems":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.TSI_SYSTEMS);
                                }
                                fNoExceptions = LoadSessionTSI(reader, s, loadFileAsReadOnly, ref exception);
                                // Progress values are named constants or offsets from
                                // SECTION_DESCRIPTIONS; they matter only through the SetProgress
                                // call after the switch.
                                currentOperation = SECTION_INTERCONNECTS;
                                break;
                            case "interface":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.METADATA);
                                }
                                fNoExceptions = LoadSessionInterface(reader, ref exception);
                                currentOperation = SECTION_DISPLAY_UNITS;
                                break;
                            case "gpi_port":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.PORT_DEVICES);
                                }
                                // Each of the four port cases passes its own device list, element
                                // name and PortDeviceType to the shared LoadSessionPort; they are
                                // the same lists and names that SaveSessionPort is given.
                                fNoExceptions = LoadSessionPort(reader, s, loadFileAsReadOnly, PortDeviceList.gpiPortDeviceList,
                                            "gpi_port", PortDeviceType.PARALLEL_4211, ref exception);
                                currentOperation = SECTION_INTERFACE_DEVICES;
                                break;
                            case "switcher_port":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.PORT_DEVICES);
                                }
                                fNoExceptions = LoadSessionPort(reader, s, loadFileAsReadOnly, PortDeviceList.swrPortDeviceList,
                                  "switcher_port", PortDeviceType.SWITCHER, ref exception);
                                currentOperation = SECTION_INTERFACE_DEVICES;
                                break;
                            case "router_port":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.PORT_DEVICES);
                                }
                                fNoExceptions = LoadSessionPort(reader, s, loadFileAsReadOnly, PortDeviceList.rtrPortDeviceList,
                                  "router_port", PortDeviceType.ROUTER, ref exception);
                                currentOperation = SECTION_INTERFACE_DEVICES;
                                break;
                            case "umd_port":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.PORT_DEVICES);
                                }
                                fNoExceptions = LoadSessionPort(reader, s, loadFileAsReadOnly, PortDeviceList.umdPortDeviceList,
                                          "umd_port", PortDeviceType.UMD, ref exception);
                                currentOperation = SECTION_INTERFACE_DEVICES;
                                break;
                            case "controlpanel_port": //fallthrough
                            case "tally_types": //fallthrough
                            case "VIP_group_names":
                                // Skip moves past the element and all its children without reading
                                // them. fNoExceptions and currentOperation keep their values, so
                                // no new progress is reported for these sections.
                                reader.Skip();
                                break;
                            case "umd_control_expression":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.CONTROL_EXPRESSIONS);
                                }
                                // The loader fills the unfiltered list, and ApplyFilter afterwards
                                // updates the filtered view from it; the filter runs even when the
                                // loader returned false.
                                fNoExceptions = LoadSessionControlExpression(reader, s, loadFileAsReadOnly, Tables.umdControlExpList.GetUnfilteredList(),
                                                             "umd_control_expression", ref exception);
                                Tables.umdControlExpList.ApplyFilter();
                                currentOperation = SECTION_DESCRIPTIONS;
                                break;
                            case "gpi_control_expression":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.CONTROL_EXPRESSIONS);
                                }
                                fNoExceptions = LoadSessionControlExpression(reader, s, loadFileAsReadOnly, Tables.gpiControlExpList.GetUnfilteredList(),
                                                             "gpi_control_expression", ref exception);
                                Tables.gpiControlExpList.ApplyFilter();
                                currentOperation = SECTION_DESCRIPTIONS;
                                break;
                            case "RCP_LED_control_expression":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.CONTROL_EXPRESSIONS);
                                }
                                fNoExceptions = LoadSessionControlExpression(reader, s, loadFileAsReadOnly, Tables.LEDControlExpList.GetUnfilteredList(),
                                                             "RCP_LED_control_expression", ref exception);
                                Tables.LEDControlExpList.ApplyFilter();
                                currentOperation = SECTION_DESCRIPTIONS;
                                break;
                            case "global_expression":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.GLOBAL_EXPRESSIONS);
                                }
                                fNoExceptions = LoadSessionGlobalExpression(reader, s, loadFileAsReadOnly, ref exception);
                                // Each global table's entries are refiltered after the load, and
                                // tables whose entry list is null are passed over.
                                foreach (ExtendedGlobalTable egt in Tables.extendedGlobalExpList)
                                {
                                    if (egt.globalExpressionTableEntries != null)
                                        egt.globalExpressionTableEntries.ApplyFilter();
                                }
                                currentOperation = SECTION_DESCRIPTIONS + 4;
                                break;
                            case "output_control_expression":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.OUTPUT_CONTROL_EXPRESSIONS);
                                }
                                fNoExceptions = LoadSessionOutputControlExpressions(reader, s, loadFileAsReadOnly, ref exception);
                                Tables.outputControlExpList.ApplyFilter();
                                currentOperation = SECTION_DESCRIPTIONS + 8;
                                break;
                            case "swr_rtr_devices":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.RESOURCE_DEVICE);
                                }
                                fNoExceptions = LoadSessionSwitcherRouterDevices(reader, s, loadFileAsReadOnly, ref exception);
                                Tables.switcherRouterDeviceList.ApplyFilter();
                                // The dynamic columns of the source and signals grids are rebuilt
                                // only when this section loaded without failure. SaveSession
                                // writes this section before source, so the columns are rebuilt
                                // before sources are read.
                                if (fNoExceptions)
                                {
                                    _mainForm.UpdateSwitcherRouterDynamicColumns(GridType.SOURCE);
                                    _mainForm.UpdateSwitcherRouterDynamicColumns(GridType.SIGNALS);
                                }
                                currentOperation = SECTION_DESCRIPTIONS + 12;
                                break;
                            case "resource_device_items":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.RESOURCE_DEVICE);
                                }
                                fNoExceptions = LoadSessionResourceItems(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 12;
                                break;
                            case "source":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.SOURCES);
                                }
                                fNoExceptions = LoadSessionSource(reader, s, loadFileAsReadOnly, ref exception);
                                // Logs the loader's bool so a failed source load can be told apart
                                // in the trace.
                                Trace.WriteLine("Loading source: " + fNoExceptions);
                                currentOperation = SECTION_DESCRIPTIONS + 16;
                                break;
                            case "destination":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.DESTINATION_DEFINITIONS);
                                }
                                fNoExceptions = LoadSessionDestination(reader, s, loadFileAsReadOnly, ref exception);
                                // Destination entries are refiltered right after loading, whether
                                // or not the loader succeeded.
                                Tables.destList.ApplyFilter();
                                currentOperation = SECTION_DESCRIPTIONS + 20;
                                break;
                            case "interconnects":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.INTERCONNECTS);
                                }
                                fNoExceptions = LoadSessionInterconnects(reader, s, loadFileAsReadOnly, ref exception);
                                Tables.interconnectList.ApplyFilter();
                                currentOperation = SECTION_DESCRIPTIONS + 24;
                                break;
                            case "monitor_walls":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.MONITOR_WALL);
                                }
                                fNoExceptions = LoadSessionMonitorWalls(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 28;
                                break;
                            case "rcp_layouts":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.RCP_LAYOUTS);
                                }
                                fNoExceptions = LoadSessionRCPLayouts(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 32;
                                break;
                            case "tally_areas":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.TALLY_AREAS);
                                }
                                fNoExceptions = LoadSessionTallyAreas(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 36;
                                break;
                            case "umd_devices":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.DISPLAY_UNITS);
                                }
                                fNoExceptions = LoadSessionUMDDevices(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 40;
                                break;
                            case "layout":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.MONITOR_WALL_LAYOUT);
                                }
                                fNoExceptions = LoadSessionLayout(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 44;
                                break;
                            // Five element names go to the same loader, which is handed the reader
                            // positioned on whichever of them was found.
                            case "interface_device":
                            case "interface_devices_4211":
                            case "interface_devices_4212":
                            case "interface_devices_RCP":
                            case "interface_devices_VGPI":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.PARALLEL_INTERFACE_DEVICES);
                                }
                                fNoExceptions = LoadSessionInterfaceDevices(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 56;
                                break;
                            case "control_panel":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.CONTROL_PANELS);
                                }
                                fNoExceptions = LoadSessionControlPanel(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 60;
                                break;
                            case "LED_outputs":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.CONTROL_PANELS);
                                }
                                fNoExceptions = LoadSessionLEDOutputs(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 60;
                                break;
                            case "gpi_output":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.GPI_OUTPUTS);
                                }
                                fNoExceptions = LoadSessionGPIOutput(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 64;
                                break;
                            // gpi_output and GPI_outputs are distinct element names with distinct
                            // loaders; they share the GPI_OUTPUTS label and the same progress
                            // value.
                            case "GPI_outputs":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.GPI_OUTPUTS);
                                }
                                fNoExceptions = LoadSessionGPIOutputs(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 64;
                                break;
                            case "input_definitions":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.INPUT_DEFINITIONS);
                                }
                                fNoExceptions = LoadSessionInputDefinitions(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 68;
                                break;
                            case "destination_description":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.DESCRIPTION_PARAMETERS);
                                }
                                fNoExceptions = LoadSessionDestinationDescParams(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 72;
                                break;
                            case "umd_description":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.DESCRIPTION_PARAMETERS);
                                }
                                fNoExceptions = LoadSessionUMDDescParams(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 72;
                                break;
                            case "gpi_output_description":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.DESCRIPTION_PARAMETERS);
                                }
                                fNoExceptions = LoadSessionGPIOutputDescParams(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 72;
                                break;
                            case "GPI_output_parameter_objects":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.DESCRIPTION_PARAMETERS);
                                }
                                fNoExceptions = LoadSessionGPIOutputParameterObjects(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 72;
                                break;
                            case "LED_entry_description":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.DESCRIPTION_PARAMETERS);
                                }
                                fNoExceptions = LoadSessionRCPDescParams(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 72;
                                break;
                            case "LED_output_parameter_objects":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.DESCRIPTION_PARAMETERS);
                                }
                                fNoExceptions = LoadSessionLEDOutputParameterObjects(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 72;
                                break;
                            case "rcp_panel_layout":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.RCP_PANEL_LAYOUT);
                                }
                                fNoExceptions = LoadSessionRCPPanelLayout(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 48;
                                break;
                            case "rcp_button_groups":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.RCP_BUTTON_GROUPS);
                                }
                                fNoExceptions = LoadSessionRCPButtonGroups(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 52;
                                break;
                            case "tally_maps":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.TALLY_MAPS);
                                }
                                fNoExceptions = LoadSessionTallyMaps(reader, s, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 52;
                                break;
                            case "tally_map_layouts":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.TALLY_MAP_LAYOUTS);
                                }
                                fNoExceptions = LoadSessionTallyMapLayouts(reader, loadFileAsReadOnly, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 52;
                                break;
                            case "funcKey_assignment":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.FUNCTIONKEYS);
                                }
                                fNoExceptions = LoadSessionFuncKeyAssignment(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 52;
                                break;
                            case "configuration_upload":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.CONFIGUPLOAD);
                                }
                                fNoExceptions = LoadSessionConfigurationUpload(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 52;
                                break;
                            case "backup_query_types":
                                if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                                {
                                    frmTallySystem.mainFormControl.sessionLoadForm.SetLoadingSection(LoadingSection.BACKUPQUERYTPES);
                                }
                                fNoExceptions = LoadSessionBackupQueryTypes(reader, ref exception);
                                currentOperation = SECTION_DESCRIPTIONS + 52;
                                break;
                            default:
                                // Unknown section names are logged and skipped so that a file with
                                // extra sections still loads. fNoExceptions is still true here,
                                // because the loop exits as soon as it becomes false.
                                Trace.Write(String.Format("Unrecognized section <{0}> during session load.  Skipping...", reader.Name));
                                reader.Skip();
                                break;
                        }

                        // Example: gpi_port followed by switcher_port both set
                        // SECTION_INTERFACE_DEVICES, so SetProgress runs after the first of them
                        // and not after the second.
                        if (currentOperation != prevOperation)
                        {
                            prevOperation = currentOperation;
                            if (frmTallySystem.mainFormControl.sessionLoadForm != null && frmTallySystem.mainFormControl.sessionLoadForm.IsFormOpen())
                            {
                                frmTallySystem.mainFormControl.sessionLoadForm.SetProgress(currentOperation);
                            }
                        }

                        // Any loader returning false ends the loop here, so the sections after it
                        // in the file are not read.
                        if (!fNoExceptions)
                        {
                            // The stored exception is thrown into the catch below, which records
                            // it in _exception, so the finally block reports the EXCEPTION status
                            // with it.
                            if (exception != null)
                                throw exception;
                            else
                            {
                                // Returning from inside the try still runs the finally block,
                                // which then raises no second finished event.
                                SessionEventArgs userCancelled = new SessionEventArgs(s, ReadStatus.CANCELLED, new Exception("User cancelled operation"));
                                // The cancel event carries the CANCELLED status and its own
                                // exception object rather than _exception.
                                OnFinishedLoad(userCancelled);
                                cancelled = true;
                                return false;
                            }
                        }
                    }

                    // Both end tags must be present. If the loop stopped at end of file instead,
                    // ReadEndElement throws and the load ends as EXCEPTION.
                    reader.ReadEndElement(); //</session>
                    reader.ReadEndElement(); //</TallyConsoleApplication>
                }

                // result becomes true only here, after the whole document including both closing
                // tags has been read.
                result = true;

            }
            catch (Exception ex)
            {
                result = false;
                // The exception is logged and kept in _exception, which the finished event in the
                // finally block passes on.
                Trace.WriteException(ex);
                _exception = ex;
            }
            finally
            {
                // Derived from result; the cancel path also computes it, but has already fixed its
                // return value and raises no second event.
                rs = result ? ReadStatus.FINISHED : ReadStatus.EXCEPTION;

                // Runs on every exit path, including a declined prompt, a cancel and a thrown
                // exception.
                Tables.ResetAccessedNameHashTables();

                // Every other exit path gets a finished event carrying the path, the status and
                // the stored exception.
                SessionEventArgs sea = new SessionEventArgs(s, rs, _exception);
                if (!cancelled)
                    OnFinishedLoad(sea);
            }

            // LoadExtension runs only after a finished load. It gets the resolved path and a fresh
            // Exception through ref, and neither its bool nor that exception is checked here.
            if (rs == ReadStatus.FINISHED)
            {
                Exception ex = new Exception();
                LoadExtension(s, frmTallySystem.tscTables, ref ex);
            }
            // The return value matches the status carried by the finished event on the success and
            // exception paths.
            return (rs == ReadStatus.FINISHED);
        }
        #endregion

        #region Save Session file

        /// <summary>
        /// Writes the whole session to filename and returns true on success. On failure it returns
        /// false and hands the exception back through ex; on success ex is left as the caller
        /// passed it.
        /// </summary>
        public bool SaveSession(string filename, ref Exception ex)
        {
            // Both grid views are fetched before writing and passed to the source and destination
            // savers.
            DynamicTableGridView dtgvSources = frmTallySystem.GetGridView(GridType.SOURCE);
            DynamicTableGridView dtgvDests = frmTallySystem.GetGridView(GridType.DESTINATION);

            XmlTextWriter writer = null;

            try
            {
                // A null encoding makes XmlTextWriter write UTF-8 without an encoding attribute in
                // the declaration; the file is created or overwritten when the writer is
                // constructed. The using block closes it before UpdatePhysicalSessionFile runs.
                using (writer = new XmlTextWriter(filename, null))
                {
                    writer.Formatting = Formatting.Indented;
                    // Writes the XML declaration, which MoveToContent in LoadSession steps over.
                    writer.WriteStartDocument();

                    writer.WriteStartElement("TallyConsoleApplication");

                    // "1.1" is the text LoadSession reads into Version.
                    WriteXMLElementSet(writer, "version", "1.1");

                    // Always writes the build constant as MM-dd-yyyy, the form LoadSession parses
                    // with en-US and compares against the same constant.
                    writer.WriteStartElement("saved_build_date");
                    writer.WriteString(DateTime.Parse("01-11-2018", CultureInfo.CreateSpecificCulture("en-US")).ToString("MM-dd-yyyy"));
                    writer.WriteEndElement();

                    //SessionData
                    writer.WriteStartElement("session");

                    // The order of these calls is the order the loaders run on reload. Each
                    // element name a saver writes must match a case in LoadSession's switch, or
                    // that section is logged and skipped as unrecognised.
                    SaveSessionMetadata(writer, filename);

                    SaveSessionOptionData(writer);

                    SaveSessionTSI(writer);

                    SaveSessionInterface(writer);

                    // Same lists and element names that LoadSession's port cases pass to
                    // LoadSessionPort.
                    SaveSessionPort(writer, PortDeviceList.gpiPortDeviceList, "gpi_port");
                    SaveSessionPort(writer, PortDeviceList.swrPortDeviceList, "switcher_port");
                    SaveSessionPort(writer, PortDeviceList.rtrPortDeviceList, "router_port");
                    SaveSessionPort(writer, PortDeviceList.umdPortDeviceList, "umd_port");
                    // Saves the lists from GetUnfilteredList, the same lists LoadSession fills
                    // before calling ApplyFilter.
                    SaveSessionControlExpression(writer, Tables.umdControlExpList.GetUnfilteredList(), "umd_control_expression");
                    SaveSessionControlExpression(writer, Tables.gpiControlExpList.GetUnfilteredList(), "gpi_control_expression");
                    SaveSessionControlExpression(writer, Tables.LEDControlExpList.GetUnfilteredList(), "RCP_LED_control_expression");
                    SaveSessionGlobalExpression(writer);
                    SaveSessionOutputControlExpressions(writer);
                    // Written before the source section, so on reload the dynamic grid columns are
                    // rebuilt before sources are loaded.
                    SaveSessionSwitcherRouterDevices(writer);
                    SaveSessionResourceItems(writer);
                    SaveSessionSource(writer, dtgvSources);
                    SaveSessionDestination(writer, dtgvDests);
                    SaveSessionInterconnects(writer);
                    SaveSessionMonitorWalls(writer);
                    SaveSessionRCPLayouts(writer);
                    SaveSessionTallyAreas(writer);
                    SaveSessionUMDDevices(writer);
                    SaveSessionLayout(writer);
                    SaveSessionInterfaceDevices(writer);
                    SaveSessionLEDOutputs(writer);
                    SaveSessionGPIOutputs(writer);
                    SaveSessionInputDefinitions(writer);
                    SaveSessionDestinationParameterObjects(writer);
                    SaveSessionUMDParameterObjects(writer);
                    SaveSessionLEDOutputParameterObjects(writer);
                    SaveSessionGPIOutputParameterObjects(writer);
                    SaveSessionRCPButtonGroups(writer);
                    SaveSessionRCPPanelLayout(writer);
                    SaveSessionTallyMaps(writer);
                    SaveSessionTallyMapLayouts(writer);
                    SaveFunctionKeyAssignment(writer);
                    SaveConfigurationUpload(writer);
                    SaveSessionBackupQueryTypes(writer);
                    // Closing session and the root here gives LoadSession the two end tags it
                    // reads after its loop.
                    writer.WriteEndElement(); //</session>
                    writer.WriteEndElement(); //</TallyConsoleApplication>
                }

                // Called with true only after the writer is disposed and the file is complete;
                // LoadSession calls it with false.
                PhysicalSessionFile.UpdatePhysicalSessionFile(filename, true);
                return true;
            }
            catch (Exception exception)
            {
                // Logs the failure and passes the exception to the caller through ex.
                Trace.WriteException(exception);
                ex = exception;
            }
            // Reached only through the catch, since the success path returns inside the try.
            return false;
        }

        /// <summary>
        /// Returns true without using its arguments or setting ex; LoadSession calls it after a
        /// finished load and ignores the result.
        /// </summary>
        public bool LoadExtension(string sessionFilename, TSCTables tscTables, ref Exception ex)
        {
            return true;
        }

        /// <summary>
        /// Writes elementName with elementValue as its text content; WriteString escapes characters
        /// such as &lt; and &amp; in the value.
        /// </summary>
        private void WriteXMLElementSet(XmlTextWriter writer, String elementName, String elementValue)
        {
            writer.WriteStartElement(elementName);
            writer.WriteString(elementValue);
            writer.WriteEndElement(); //</...>
        }
        #endregion
    }
}
