/*
 * Reads and writes four sections of a session XML file: input definitions (read only), RCP button
 * groups, tally map definitions and tally map layouts. Each loader starts with the reader on its
 * section's start tag, walks the child nodes in a loop, sets ReadOnly from loadFileAsReadOnly on
 * each new entity and inserts finished entries into the shared Tables lists. Savers write only
 * entries that are not read-only and have a name. Layouts look up maps by name in Tables, so the
 * tally_maps section must be loaded first. Loaders catch errors, trace them and return them
 * through the ref Exception with a false or null result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public partial class Session
    {
        #region Load/Save Session TextReader: INPUT DEFINITIONS
        /// <summary>
        /// Loads the input_definitions section into Tables.inputDefinitionList. Each input_entry
        /// becomes an InputDefinition, with alias going to Name and input going to DeviceInput, and
        /// is inserted when its closing tag is reached. If the reader is not on the section tag,
        /// nothing is read and true is returned; the other loaders throw in that case. Returns
        /// false when an insert is cancelled, or when an exception occurs, in which case ex holds
        /// it.
        /// </summary>
        private bool LoadSessionInputDefinitions(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            // Holds the entry being filled. It is null between entries, so child elements that
            // appear outside an input_entry are skipped rather than applied.
            InputDefinition inputEntry = null;
            string thisTag = "input_definitions";
            TableOperationResult result = TableOperationResult.NONE;

            // The grid view is used only to restore the section's sort attributes.
            DynamicTableGridView view = frmTallySystem.GetGridView(GridType.INPUT_DEFINITIONS);

            try
            {
                if (reader.Name == thisTag)
                {
                    if (!reader.IsEmptyElement)
                    {
                        // When ReadSectionSortAttributes returns false, the opening tag is
                        // consumed here so the loop starts on the first child node.
                        if (!ReadSectionSortAttributes(reader, view, Tables.inputDefinitionList))
                            reader.ReadStartElement(thisTag);

                        // Each pass handles one node. Start tags are dispatched by name, closing
                        // tags commit entries or end the section, and all other nodes such as
                        // whitespace, text and comments are skipped.
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;
                                // IsEmptyElement is captured before ReadStartElement moves the
                                // reader past the tag. An empty element such as <alias/> is then
                                // fully consumed and gives nothing to read.
                                bool isEmpty = reader.IsEmptyElement;
                                reader.ReadStartElement(name);
                                if (!isEmpty)
                                {
                                    switch (name)
                                    {
                                        // continue leaves the reader just inside input_entry, so
                                        // its children are handled on later passes of the loop.
                                        case "input_entry":
                                            inputEntry = new InputDefinition();
                                            inputEntry.ReadOnly = loadFileAsReadOnly;
                                            continue;
                                        default:
                                            // A child element with no open entry is skipped whole,
                                            // so its text never reaches a null entry.
                                            if (inputEntry == null)
                                            {
                                                reader.Skip();
                                                continue;
                                            }
                                            break;
                                    }
                                    switch (name)
                                    {
                                        // ReadString takes the element's text, and ReadEndElement
                                        // then consumes the closing tag so the next pass starts at
                                        // the following sibling.
                                        case "alias":
                                            inputEntry.Name = reader.ReadString(); reader.ReadEndElement(); break;
                                        case "input":
                                            inputEntry.DeviceInput = reader.ReadString(); reader.ReadEndElement(); break;
                                        default:
                                            // Unknown children are traced and their content is
                                            // skipped. Their closing tag is left for the
                                            // EndElement branch to consume.
                                            Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + name + ">.  Skipping...");
                                            reader.Skip(); break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // The entry is committed at its own closing tag, so every child
                                // has been applied before the insert.
                                if (reader.Name == "input_entry")
                                {
                                    if (inputEntry != null)
                                    {
                                        // Insert Input Definition entry
                                        result = InsertTableMethod(s, Tables.inputDefinitionList, inputEntry);
                                        // A cancelled insert stops the whole load with false and
                                        // leaves ex untouched.
                                        if (result == TableOperationResult.CANCELLED) { return false; }

                                        // Resetting the entry keeps later stray children from
                                        // being applied to an object that is already inserted.
                                        inputEntry = null;
                                    }
                                }
                                else if (reader.Name == thisTag)
                                {
                                    // The section's own closing tag ends the read with true. Every
                                    // other closing tag is consumed by the ReadEndElement that
                                    // follows.
                                    reader.ReadEndElement();
                                    return true;
                                }
                                reader.ReadEndElement();
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                        reader.Read();
                }
                // Also reached for an empty <input_definitions/>, when the reader was not on the
                // section tag, or when EOF arrives before the section's closing tag.
                return true;
            }
            catch (Exception e) { Trace.WriteException(e); ex = e; }
            // Reached only after an exception, which has already been traced and stored in ex.
            return false;
        }
        #endregion

        #region Load/Save Session TextReader: RCP MACRO GROUPS
        /// <summary>
        /// Writes rcp_button_groups with the group list's sort attributes. Groups are written as
        /// child elements holding name, control_style and comments, followed by a nested
        /// macro_definitions block. Each macro is a macro_entry element carrying its fields as
        /// attributes. Read-only or unnamed items are left out at both levels, so content loaded
        /// read-only is not written back.
        /// </summary>
        private void SaveSessionRCPButtonGroups(XmlTextWriter writer)
        {
            // The group grid supplies the sort state of the group list, and the macro grid
            // supplies the sort state of each group's macro list.
            DynamicTableGridView view = frmTallySystem.GetGridView(GridType.RCP_BUTTON_GROUPS);
            DynamicTableGridView macro_view = frmTallySystem.GetGridView(GridType.RCP_MACRO_DEFINITIONS);

            writer.WriteStartElement("rcp_button_groups");
            WriteSectionSortAttributes(writer, view, Tables.RCPButtonGroupList);
            // GetUnsortedList keeps the stored order in the file. The grid order is restored
            // separately from the sort attributes.
            foreach (RCPButtonGroup group in Tables.RCPButtonGroupList.GetUnsortedList())
            {
                if (!group.ReadOnly && !string.IsNullOrEmpty(group.Name))
                {
                    writer.WriteStartElement("group_entry");
                    WriteXMLElementSet(writer, "name", group.Name);
                    WriteXMLElementSet(writer, "control_style", group.StyleName);
                    WriteXMLElementSet(writer, "comments", group.Comments);
                    // When loading, this whole element, start tag included, is passed to
                    // ReadMacroDefinitionEntries.
                    writer.WriteStartElement("macro_definitions");
                    WriteSectionSortAttributes(writer, macro_view, group.GetAssignedMacroList());
                    foreach (RCPMacroDefinition macro in group.GetAssignedMacroList().GetUnsortedList())
                    {
                        if (!macro.ReadOnly && !string.IsNullOrEmpty(macro.Name))
                        {
                            writer.WriteStartElement("macro_entry");
                            // Macro fields are written as attributes of one empty element, not as
                            // child elements like the group fields.
                            writer.WriteStartAttribute("name"); writer.WriteString(macro.Name); writer.WriteEndAttribute();
                            writer.WriteStartAttribute("value"); writer.WriteString(macro.Value); writer.WriteEndAttribute();
                            writer.WriteStartAttribute("comments"); writer.WriteString(macro.Comment); writer.WriteEndAttribute();
                            writer.WriteEndElement();
                        }
                    }
                    // Closes macro_definitions first and then group_entry, so the nesting matches
                    // the opening order.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Loads rcp_button_groups into Tables.RCPButtonGroupList. A group_entry opens a new
        /// RCPButtonGroup, name, control_style and comments fill it, and a macro_definitions block
        /// replaces its macro list. The group is inserted at its closing tag. A reader that is not
        /// on the section tag causes an exception, which is caught, stored in ex and returned as
        /// false.
        /// </summary>
        private bool LoadSessionRCPButtonGroups(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            RCPButtonGroup buttonGroup = null;
            // Holds the list returned by the most recent macro_definitions block.
            SortableBindingList<RCPMacroDefinition> macroList = null;
            string thisTag = "rcp_button_groups";

            DynamicTableGridView view = frmTallySystem.GetGridView(GridType.RCP_BUTTON_GROUPS);

            try
            {
                if (reader.Name == thisTag)
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (!ReadSectionSortAttributes(reader, view, Tables.RCPButtonGroupList))
                            reader.ReadStartElement(thisTag);

                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;
                                bool isEmpty = reader.IsEmptyElement;
                                // macro_definitions is checked before ReadStartElement because the
                                // reader must still be on that start tag when the element is
                                // passed to ReadMacroDefinitionEntries.
                                if (reader.Name == "macro_definitions")
                                {
                                    macroList = ReadMacroDefinitionEntries(reader, loadFileAsReadOnly, ref ex);
                                    // The list replaces the group's assigned list only when a
                                    // group is open and a list came back. A block outside any
                                    // group, or a read that returns null, changes no group.
                                    if (buttonGroup != null && macroList != null)
                                    {
                                        Hashtable macroHash = buttonGroup.GetAssignedMacroHash();
                                        buttonGroup.AssignedMacrosList = macroList;
                                    }
                                }
                                else
                                {
                                    reader.ReadStartElement(name);
                                    if (!isEmpty)
                                    {
                                        switch (name)
                                        {
                                            case "group_entry":
                                                // A new group starts at each group_entry, and every
                                                // field read before its closing tag goes into this
                                                // object.
                                                buttonGroup = new RCPButtonGroup();
                                                buttonGroup.ReadOnly = loadFileAsReadOnly;
                                                continue;
                                            default:
                                                if (buttonGroup == null)
                                                {
                                                    reader.Skip();
                                                    continue;
                                                }
                                                break;
                                        }
                                        switch (name)
                                        {
                                            case "name":
                                                buttonGroup.Name = reader.ReadString(); reader.ReadEndElement(); break;
                                            case "control_style":
                                                buttonGroup.StyleName = reader.ReadString(); reader.ReadEndElement(); break;
                                            case "comments":
                                                buttonGroup.Comments = reader.ReadString(); reader.ReadEndElement(); break;
                                            default:
                                                Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + name + ">.  Skipping...");
                                                reader.Skip(); break;
                                        }
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == "group_entry")
                                {
                                    // The insert result is not inspected here, so loading goes on
                                    // whatever the insert returns. The group is then reset.
                                    if (buttonGroup != null)
                                        InsertTableMethod(s, Tables.RCPButtonGroupList, buttonGroup);
                                    buttonGroup = null;
                                }
                                else if(reader.Name == thisTag)
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                reader.ReadEndElement();
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                        reader.Read();
                }
                else
                    throw new Exception("Missing <" + thisTag + "> tag in XML file");

                // Also reached for an empty section or when EOF arrives before the section's
                // closing tag.
                return true;
            }
            catch (Exception e) { Trace.WriteException(e); ex = e; }
            return false;
        }
        #endregion
 

        #region Load/Save Tally Map Definitions

        /// <summary>
        /// Writes tally_maps with each map's settings and its inputs. Element order matters to
        /// LoadSessionTallyMaps: name comes first because the loader creates the TallyMap when it
        /// reads name, and it reads the inputs list through that map. Default output styles are
        /// written by name and only when they are set.
        /// </summary>
        private void SaveSessionTallyMaps(XmlTextWriter writer)
        {
            // The sort state of the map list is taken from the MONITOR_WALL grid, the same view
            // the loader restores it to. The input grid holds the sort state of each map's input
            // list.
            DynamicTableGridView view = frmTallySystem.GetGridView(GridType.MONITOR_WALL);
            DynamicTableGridView map_input_view = frmTallySystem.GetGridView(GridType.TALLY_MAP_INPUTS);

            writer.WriteStartElement("tally_maps");
            WriteSectionSortAttributes(writer, view, Tables.tallyMapList);

            foreach (TallyMap map in Tables.tallyMapList.GetUnsortedList())
            {
                if (!map.ReadOnly && !string.IsNullOrEmpty(map.Name))
                {
                    writer.WriteStartElement("tally_map_entry");
                    WriteXMLElementSet(writer, "name", map.Name);

                    // Only the style name is stored. The loader looks it up again in the matching
                    // filtered table by type: UMD, GPI, LED or output control.
                    if (map.DefaultUMDTallyMapStyle != null)
                        WriteXMLElementSet(writer, "default_umd_output_style", map.DefaultUMDTallyMapStyle.Name);
                    if (map.DefaultGPITallyMapStyle != null)
                        WriteXMLElementSet(writer, "default_gpi_output_style", map.DefaultGPITallyMapStyle.Name);
                    if (map.DefaultLEDTallyMapStyle != null)
                        WriteXMLElementSet(writer, "default_led_output_style", map.DefaultLEDTallyMapStyle.Name);
                    if (map.DefaultOpCtlTallyMapStyle != null)
                        WriteXMLElementSet(writer, "default_outputCtl_output_style", map.DefaultOpCtlTallyMapStyle.Name);

                    // WriteValue writes an XML boolean, "true" or "false", which the loader reads
                    // back with ReadContentAsBoolean.
                    writer.WriteStartElement("tally_map_profile_collapsed");
                    writer.WriteValue(map.ProfilePanelCollapsed); writer.WriteEndElement();

                    WriteXMLElementSet(writer, "input_axis_font_name", map.InputAxisFontName);
                    WriteXMLElementSet(writer, "output_axis_font_name", map.OutputAxisFontName);
                    // Font sizes are written as integer text, which the loader parses with
                    // ReadContentAsInt.
                    WriteXMLElementSet(writer, "input_axis_font_size", map.InputAxisFontSize.ToString());
                    WriteXMLElementSet(writer, "output_axis_font_size", map.OutputAxisFontSize.ToString());

                    writer.WriteStartElement("inputs");
                    WriteSectionSortAttributes(writer, map_input_view, map.GetTallyMapInputs());

                    foreach (TallyMapInput input in map.GetTallyMapInputs().GetUnsortedList())
                    {
                        // Read-only or unnamed inputs are omitted, as maps are at the outer level.
                        if (!input.ReadOnly && !string.IsNullOrEmpty(input.Name))
                        {                                
                            writer.WriteStartElement("input_entry");
                            WriteXMLElementSet(writer, "unique_key", input.UniqueID);
                            WriteXMLElementSet(writer, "name", input.Name);

                            // style_type must come before style_name because the loader applies a
                            // style name only once the type is known. Without a control expression
                            // object the element stays empty, so the loader never sets the type
                            // and drops the style name.
                            writer.WriteStartElement("style_type");
                            ControlExpression ctlObject = input.GetMonitorControl().GetControlExpressionObject();
                            if (ctlObject != null)
                                writer.WriteString(ctlObject.GetControlExpressionType().ToString());
                            writer.WriteEndElement();

                            WriteXMLElementSet(writer, "style_name", input.ControlStyleName);

                            // The content comes from WriteParameterObjects. On loading, the empty
                            // expression_params elements inside it are matched to the input's
                            // expression parameters.
                            writer.WriteStartElement("assigned_objects");
                            WriteParameterObjects(writer, input.GetMonitorControl().GetExpressionLevelParameters());
                            writer.WriteEndElement();

                            WriteXMLElementSet(writer, "assigned_output", input.OutputDeviceType);
                            
                            // The raw control text is written as CDATA, so markup characters in it
                            // need no escaping.
                            writer.WriteStartElement("raw_control");
                            writer.WriteCData(input.UserDefinedRawControl);
                            writer.WriteEndElement();

                            // Closes input_entry. The next two closings end inputs and then
                            // tally_map_entry, matching the order they were opened.
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads one input_entry. The reader must be on its start tag. Builds a TallyMapInput bound
        /// to the given map, fills it from the child elements and reassigns expression parameters
        /// from expression_params. At the closing tag it propagates the parameters, rebuilds the
        /// raw expression and returns the input. Returns null after an exception, with ex set, and
        /// the caller then rethrows ex.
        /// </summary>
        private TallyMapInput ReadTallyMapInputEntry(XmlTextReader reader, bool loadFileAsReadOnly, TallyMap tallyMap, ref Exception ex)
        {
            TallyMapInput input = new TallyMapInput(tallyMap);
            input.ReadOnly = loadFileAsReadOnly;
            // These values are kept across child elements. inputType must be read before
            // style_name for the style to apply. The three expression_params values are shared by
            // all such elements, so an attribute missing on a later element keeps the value read
            // earlier.
            string inputStyleName = null;
            string inputType = null;
            string parameterName = null;
            string nodeType = null;
            string target = null;
            try
            {
                reader.ReadStartElement("input_entry");
                while (!reader.EOF)
                {
                    // Non-empty elements carry their data as text. Empty elements carry data only
                    // in attributes, which is how expression_params is read.
                    if (!reader.IsEmptyElement)
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.Name)
                            {
                                case "unique_key":
                                    reader.ReadStartElement(reader.Name);
                                    input.UniqueID = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "name":
                                    reader.ReadStartElement(reader.Name);
                                    input.Name = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "displayed_label":
                                    reader.ReadStartElement(reader.Name);
                                    // The label text is consumed to move the reader past the
                                    // element, and it is not placed on the input.
                                    string label = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "style_name":
                                    reader.ReadStartElement(reader.Name);
                                    inputStyleName = reader.ReadString();
                                    reader.ReadEndElement();
                                    // Example: <style_type>GPI</style_type> followed by
                                    // <style_name>Cam1</style_name> looks up Cam1 in the GPI
                                    // filtered table. If style_name came first, inputType would
                                    // still be null and the name would not be applied.
                                    if (!string.IsNullOrEmpty(inputStyleName) && !string.IsNullOrEmpty(inputType))
                                    {
                                        ControlExpression ctrlExpr = null;
                                        // Enum.Parse throws for text that names no
                                        // ControlExpressionType. The catch then ends this entry
                                        // with null.
                                        ControlExpression.ControlExpressionType type = (ControlExpression.ControlExpressionType)Enum.Parse(typeof(ControlExpression.ControlExpressionType), inputType);
                                        if (type == ControlExpression.ControlExpressionType.UMD)
                                            ctrlExpr = Tables.GetUMDControlExpressionFromFilteredTable(inputStyleName);
                                        else if (type == ControlExpression.ControlExpressionType.GPI)
                                            ctrlExpr = Tables.GetGPIControlExpressionFromFilteredTable(inputStyleName);
                                        else if (type == ControlExpression.ControlExpressionType.LED)
                                            ctrlExpr = Tables.GetLEDControlExpressionFromFilteredTable(inputStyleName);
                                        else if (type == ControlExpression.ControlExpressionType.OUTPUT_CONTROL)
                                            ctrlExpr = Tables.GetOutputControlExpressionFromFilteredTable(inputStyleName);

                                        // A name not found in the filtered table for its type
                                        // leaves ControlStyleName unset.
                                        if (ctrlExpr != null)
                                            input.ControlStyleName = inputStyleName;
                                    }
                                    break;
                                case "style_type":
                                    reader.ReadStartElement(reader.Name);
                                    inputType = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "assigned_output":
                                    reader.ReadStartElement(reader.Name);
                                    input.OutputDeviceType = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                // Only the start tag is consumed, so the loop visits the
                                // expression_params children next. The closing tag is consumed in
                                // the EndElement branch.
                                case "assigned_objects":
                                    reader.ReadStartElement(reader.Name);
                                    break;
                                case "raw_control":
                                    reader.ReadStartElement(reader.Name);
                                    // ReadString returns the text inside the CDATA section written
                                    // by the saver.
                                    input.UserDefinedRawControl = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                default:
                                    Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + reader.Name + ">.  Skipping...");
                                    reader.Skip();
                                    break;
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // Reaching this closing tag means every child has been read, so the
                            // parameters reassigned from expression_params can now be propagated
                            // through the monitor control and the raw expression rebuilt from the
                            // result.
                            if (reader.Name == "input_entry")
                            {
                                if (input != null)
                                {
                                    input.GetMonitorControl().PropagateExpressionParameters();
                                    input.UpdateRawExpression();
                                }
                                // The closing tag is consumed before returning, so the caller
                                // resumes on the next sibling.
                                reader.ReadEndElement();
                                return input;
                            }
                            else if (reader.Name == "assigned_objects")
                            {
                                reader.ReadEndElement();
                            }
                        }
                        else
                            reader.Skip();
                    }
                    else
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.Name)
                            {
                                // An expression_params element links one expression parameter to a
                                // target object through its parameter_name, target and node_type
                                // attributes.
                                case "expression_params":
                                    if (reader.MoveToAttribute("parameter_name"))
                                    {
                                        // ReadAttributeValue moves onto the attribute's text node,
                                        // so Value then gives the attribute text.
                                        reader.ReadAttributeValue();
                                        parameterName = reader.Value;
                                    }
                                    if (reader.MoveToAttribute("target"))
                                    {
                                        reader.ReadAttributeValue();
                                        target = reader.Value;
                                    }
                                    if (reader.MoveToAttribute("node_type"))
                                    {
                                        reader.ReadAttributeValue();
                                        nodeType = reader.Value;
                                    }

                                    // All three values must be non-empty. Otherwise the element
                                    // changes nothing.
                                    if (!string.IsNullOrEmpty(parameterName) && !string.IsNullOrEmpty(nodeType) && !string.IsNullOrEmpty(target))
                                    {
                                        // node_type is converted to a drag-drop type, and the
                                        // target object is built from the target string and that
                                        // type.
                                        DragDropObjectType type = NodeName.ConvertToDragDropType(nodeType);
                                        object o = frmTallySystem.GenerateTargetObject(target, type);
                                        if (input != null)
                                        {
                                            DescriptiveExpression expr = input.GetMonitorControl().GetExpressionLevelParameters();

                                            // One InputParameter holds the resolved object and the
                                            // node type text. It is assigned to every parameter
                                            // that matches.
                                            InputParameter para = new InputParameter();
                                            para.objectReference = o;
                                            para.objectType = nodeType;

                                            // Parameters are matched by the ID that GetParameterID
                                            // derives from each full parameter name, compared with
                                            // the saved parameter_name. ReassignParameter is
                                            // called with false as its last argument.
                                            foreach (ParameterStructure pstruct in expr.GetParameterList())
                                                if (DescriptiveExpression.GetParameterID(pstruct.ParameterName) == parameterName)
                                                    expr.ReassignParameter(pstruct.ParameterName, para, false);
                                        }
                                    }
                                    break;
                            }
                        }
                        // Moves past the empty element. This runs for every empty element, so
                        // empty elements other than expression_params are passed over without
                        // effect.
                        reader.Read();
                    }
                }
            }
            catch (Exception e) { Trace.WriteException(e); ex = e; }
            // Reached after an exception, or when EOF arrives before the closing input_entry tag.
            return null;
        }

        /// <summary>
        /// Loads tally_maps into Tables.tallyMapList. A map is created when its name element is
        /// read. The default styles, the profile flag and the font settings are set on it, and each
        /// input_entry is read by ReadTallyMapInputEntry and inserted into the map's own input
        /// list. The map itself is inserted into the table at its closing tag. Returns false on a
        /// cancelled insert or an error, and a missing section tag counts as an error.
        /// </summary>
        private bool LoadSessionTallyMaps(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            TallyMap map = null;
            TallyMapInput input = null;
            string thisTag = "tally_maps";
            TableOperationResult result = TableOperationResult.NONE;
            DynamicTableGridView view = frmTallySystem.GetGridView(GridType.MONITOR_WALL);

            DynamicTableGridView map_input_view = frmTallySystem.GetGridView(GridType.TALLY_MAP_INPUTS);

            try
            {
                if (reader.Name == thisTag)
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (!ReadSectionSortAttributes(reader, view, Tables.tallyMapList))
                            reader.ReadStartElement(thisTag);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;
                                bool isEmpty = reader.IsEmptyElement;
                                // input_entry is handed over with its start tag still unread,
                                // because ReadTallyMapInputEntry consumes it itself. A map must
                                // already exist by this point, since its input list is used.
                                if (reader.Name == "input_entry")
                                {
                                    input = ReadTallyMapInputEntry(reader, loadFileAsReadOnly, map, ref ex);
                                    if (input != null)
                                    {
                                        // Insert Tally Map Input entry
                                        result = InsertTableMethodEx(s, map.GetTallyMapInputs(), map.pkTallyMapHash, map.nameTallyMapHash, input);
                                        if (result == TableOperationResult.CANCELLED) { return false; }
                                    }
                                    else
                                        throw ex;
                                }
                                else
                                {
                                    if (name == "inputs")
                                    {
                                        // The inputs element may carry sort attributes for this
                                        // map's input list. If none are read, its start tag is
                                        // consumed here.
                                        if (!ReadSectionSortAttributes(reader, map_input_view, map.GetTallyMapInputs()))
                                            reader.ReadStartElement(name);
                                    }
                                    else
                                    {
                                        reader.ReadStartElement(name);
                                    }

                                    if (!isEmpty)
                                    {
                                        switch (name)
                                        {
                                            // Container elements need no work of their own. Their
                                            // children are handled on later passes.
                                            case "tally_map_entry":
                                                break;
                                            case "inputs":
                                                break;
                                            case "name":
                                                // The TallyMap is created here and not at
                                                // tally_map_entry. Settings guarded by map != null
                                                // that appear before name in an entry are not
                                                // applied.
                                                map = new TallyMap();
                                                map.Name = reader.ReadString();
                                                map.ReadOnly = loadFileAsReadOnly;
                                                reader.ReadEndElement();
                                                break;
                                            case "default_umd_output_style":
                                                if (map != null)
                                                    map.DefaultUMDTallyMapStyle = Tables.GetUMDControlExpressionFromFilteredTable(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;
                                            case "default_gpi_output_style":
                                                if (map != null)
                                                    map.DefaultGPITallyMapStyle = Tables.GetGPIControlExpressionFromFilteredTable(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;
                                            case "default_led_output_style":
                                                if (map != null)
                                                    map.DefaultLEDTallyMapStyle = Tables.GetLEDControlExpressionFromFilteredTable(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;
                                            case "default_outputCtl_output_style":
                                                if (map != null)
                                                    map.DefaultOpCtlTallyMapStyle = Tables.GetOutputControlExpressionFromFilteredTable(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;
                                            case "tally_map_profile_collapsed":
                                                if (map != null)
                                                    map.ProfilePanelCollapsed = reader.ReadContentAsBoolean();
                                                reader.ReadEndElement();
                                                break;
                                            case "input_axis_font_name":
                                                if (map != null)
                                                    map.InputAxisFontName = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "output_axis_font_name":
                                                if (map != null)
                                                    map.OutputAxisFontName = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "input_axis_font_size":
                                                if (map != null)
                                                    map.InputAxisFontSize = reader.ReadContentAsInt();
                                                reader.ReadEndElement();
                                                break;
                                            case "output_axis_font_size":
                                                if (map != null)
                                                    map.OutputAxisFontSize = reader.ReadContentAsInt();
                                                reader.ReadEndElement();
                                                break;
                                            default:
                                                Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + name + ">.  Skipping...");
                                                reader.Skip();
                                                break;
                                        }
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == "tally_map_entry")
                                {
                                    if (map != null)
                                    {
                                        // The map is committed at its closing tag, after all its
                                        // inputs were inserted into it. A cancelled insert stops
                                        // the load with false.
                                        result = InsertTableMethod(s, Tables.tallyMapList, map);
                                        if (result == TableOperationResult.CANCELLED) { return false; }
                                        // Both references are cleared so the next entry starts
                                        // without a map, and its settings cannot land on the one
                                        // just inserted.
                                        map = null;
                                        input = null;
                                    }
                                }
                                else if (reader.Name == thisTag)
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                reader.ReadEndElement();
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                        reader.Read();
                }
                else
                    throw new Exception("Missing <" + thisTag + "> tag in XML file");

                // Also reached for an empty section or when EOF arrives before the section's
                // closing tag.
                return true;
            }
            catch (Exception e) { Trace.WriteException(e); ex = e; }
            return false;
        }
        #endregion
 

        #region Load/Save Tally Map Layouts

        /// <summary>
        /// Writes tally_map_layouts. For each map that is not read-only and has a name, it writes
        /// the name and, when the map has a TallyMapControl, the axis orientation, the freeze flag,
        /// the input labels, the output devices on the output axis and the selected crosspoints. It
        /// enumerates tallyMapList directly, not its unsorted list. Maps without a control are
        /// written with their name only.
        /// </summary>
        private void SaveSessionTallyMapLayouts(XmlTextWriter writer)
        {
            writer.WriteStartElement("tally_map_layouts");
            foreach (TallyMap map in Tables.tallyMapList)
            {
                if (!map.ReadOnly && !string.IsNullOrEmpty(map.Name))
                {
                    writer.WriteStartElement("tally_map_entry");
                    WriteXMLElementSet(writer, "name", map.Name);

                    if (map.GetTallyMapControl() != null)
                    {
                        TallyMapControl map_control = map.GetTallyMapControl();
                        TallyMapAxisOverlay output_axis_overlay = map_control.GetOutputAxisOverlay();
                        TallyMapAxisOverlay input_axis_overlay = map_control.GetInputAxisOverlay();
                        TallyMapGridOverlay grid_overlay = map_control.GetGridOverlay();

                        // The orientation is stored as its enum name. The loader parses it back
                        // only if Enum.IsDefined accepts it.
                        WriteXMLElementSet(writer, "input_axis_orientation", input_axis_overlay.AxisOrientation.ToString());
                        // bool.ToString gives "True" or "False", while ReadContentAsBoolean in the
                        // loader accepts only lowercase XML booleans, so the text is lowered here.
                        WriteXMLElementSet(writer, "freeze_axis", map_control.FreezeAxisFlag.ToString().ToLower());
                        
                        foreach (TallyMapControl.InputAxisLabeling label in map_control.GetInputLabelingTable())
                        {
                            writer.WriteStartElement("input_axis_labeling");
                            writer.WriteStartAttribute("input_name"); writer.WriteString(label.InputName); writer.WriteEndAttribute();
                            // The labeling type is stored as its integer value, and the loader
                            // casts that integer back to InputLabelingType.
                            writer.WriteStartAttribute("label_type_index"); writer.WriteValue((int)label._labelType); writer.WriteEndAttribute();
                            writer.WriteEndElement();
                        }

                        foreach (object obj in output_axis_overlay.GetItems())
                        {
                            writer.WriteStartElement("output_device");
                            writer.WriteStartAttribute("name");

                            // The name is an optional owner prefix followed by an identifier. For
                            // example, a GPIOutput whose unit is named Rack1 and whose displayed
                            // name is Out3 is written as "Rack1::Out3", and an LED gets its
                            // control panel's name as the prefix.
                            string output_name = "";

                            if (obj is GPIOutput)
                                output_name = ((GPIOutput)obj).GPIOutputUnit.Name + "::";
                            else if (obj is CPanelLED)
                                output_name = ((CPanelLED)obj).ControlPanel.Name + "::";

                            // A UMD device is written by UniqueID, which the loader splits into
                            // port, serial and section to find the device again.
                            if (obj is UMDDevice)
                                output_name += ((UMDDevice)obj).UniqueID;
                            else
                                output_name += ((ITableEntry)obj).DisplayedName;

                            writer.WriteString(output_name);
                            writer.WriteEndAttribute();

                            // The type chooses the lookup used when loading. Items written as
                            // "Generic" have no lookup there, so they are not restored to the
                            // axis.
                            writer.WriteStartAttribute("type");
                            if (obj is UMDDevice)
                                writer.WriteString("UMD");
                            else if (obj is GPIOutput)
                                writer.WriteString("GPIOUT");
                            else if (obj is CPanelLED)
                                writer.WriteString("CPanelLED");
                            else if (obj is Destination)
                                writer.WriteString("Destination");
                            else
                                writer.WriteString("Generic");
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("locked");
                            // Written with bool.ToString as "True" or "False". The loader reads it
                            // with bool.Parse, which ignores case.
                            writer.WriteString(output_axis_overlay.GetOutputItemProperty(obj).IsLocked().ToString());
                            writer.WriteEndAttribute();

                            writer.WriteEndElement();
                        }

                        // One crosspoints element per grid row. For example, row 2 with columns 0
                        // and 3 selected becomes <crosspoints y="2" x="0,3"/>.
                        for (int y = 0; y < grid_overlay.GetRowItems().Count; y++)
                        {
                            string csv = "";
                            for (int x = 0; x < grid_overlay.GetColumnItems().Count; x++)
                            {
                                if (grid_overlay.CrosspointSelected(y, x))
                                {
                                    if (!string.IsNullOrEmpty(csv))
                                        csv += ",";
                                    csv += x.ToString();
                                }
                            }
                            // Rows without any selected crosspoint are not written.
                            if (csv.Length > 0)
                            {
                                writer.WriteStartElement("crosspoints");
                                writer.WriteStartAttribute("y"); writer.WriteString(y.ToString()); writer.WriteEndAttribute();
                                writer.WriteStartAttribute("x"); writer.WriteString(csv); writer.WriteEndAttribute();
                                writer.WriteEndElement();
                            }
                        }
                    }
                    // Closes tally_map_entry. The closing after the loop ends tally_map_layouts.
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads one tally_map_entry layout, starting on its start tag. It finds the existing map
        /// by name, builds a new TallyMapControl for it, adds output devices, crosspoints and input
        /// labels as they are read, and finishes at the closing tag. Returns true at that tag even
        /// when no map matched the name, in which case the content is ignored. Returns false after
        /// an exception, with ex set.
        /// </summary>
        private bool ReadTallyMapLayoutEntry(XmlTextReader reader, bool loadFileAsReadOnly, ref Exception ex)
        {
            TallyMap map = null;
            TallyMapControl mapControl = null;
            // Orientation defaults to VERTICAL, and freeze defaults to true when the entry has no
            // freeze_axis element.
            TallyMapAxisOverlay.Orientation inputOrientation = TallyMapAxisOverlay.Orientation.VERTICAL;
            string outputObject = null;
            string outputType = null;
            bool flag = false;
            bool freeze = true;
            // The crosspoint attribute values are kept across crosspoints elements, so one that
            // lacks y or x reuses the value read before.
            string y_val = "";
            string x_val = "";
            // Maps each resolved output object to its locked flag. The flags are applied only
            // after all devices are on the axis.
            Hashtable lockTable = new Hashtable();
            object obj = null; // temporary obj reference to add to output axis

            try
            {
                while (!reader.EOF)
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.Name)
                            {
                                case "tally_map_entry":
                                    reader.ReadStartElement(reader.Name);
                                    break;
                                case "name":
                                    reader.ReadStartElement(reader.Name);

                                    // An unknown map name leaves map null, and every later guarded
                                    // step in the entry then does nothing.
                                    map = Tables.GetTallyMap(reader.ReadString());
                                    if (map != null)
                                    {
                                        mapControl = new TallyMapControl();
                                        mapControl.InitializeControl();

                                        map.AssociateTallyMapControl(mapControl);
                                        // Initialize receives the orientation known at this point.
                                        // Because the saver writes name before
                                        // input_axis_orientation, this is normally VERTICAL, and a
                                        // horizontal layout is applied with FlipAxis at the end of
                                        // the entry.
                                        mapControl.Initialize(map, inputOrientation, 75, 75, mapControl.Width, mapControl.Height);
                                    }
                                    
                                    reader.ReadEndElement();
                                    break;
                                case "input_axis_orientation":
                                    reader.ReadStartElement(reader.Name);
                                    string ax_align = reader.ReadString();
                                    // Unrecognized orientation text leaves the previous value in
                                    // place.
                                    if (Enum.IsDefined(typeof(TallyMapAxisOverlay.Orientation), ax_align))
                                        inputOrientation = (TallyMapAxisOverlay.Orientation)Enum.Parse(typeof(TallyMapAxisOverlay.Orientation), ax_align);
                                    reader.ReadEndElement();
                                    break;
                                case "freeze_axis":
                                    reader.ReadStartElement(reader.Name);
                                    // This parse needs lowercase XML boolean text, which is why
                                    // the saver lowercases the flag.
                                    freeze = reader.ReadContentAsBoolean();
                                    reader.ReadEndElement();
                                    break;
                                default:
                                    // Unknown non-empty elements are skipped. They are traced only
                                    // once a map has been found.
                                    if (map == null)
                                        reader.Skip();
                                    else
                                    {
                                        Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + reader.Name + ">.  Skipping...");
                                        reader.Skip();
                                    }
                                    break;
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            if (reader.Name == "tally_map_entry")
                            {
                                reader.ReadEndElement();

                                if (mapControl != null)
                                {
                                    // Lock flags are applied only to objects that the overlay
                                    // knows. Objects for which GetOutputItemProperty returns null
                                    // are ignored.
                                    IDictionaryEnumerator ienum = lockTable.GetEnumerator();
                                    while (ienum.MoveNext())
                                    {
                                        TallyMapAxisOverlay.OutputItemProperties props = mapControl.GetOutputAxisOverlay().GetOutputItemProperty(ienum.Key);
                                        if (props != null)
                                        {
                                            props.Locked = (bool)ienum.Value; // update lock flag after added to output axis overlay
                                        }
                                    }
                                    // After the locks, the controls are laid out, the axis is
                                    // flipped if needed, the freeze setting is applied and the
                                    // total size is recomputed, in that order.
                                    mapControl.AddTallyControlsToLayout();
                                    if (inputOrientation == TallyMapAxisOverlay.Orientation.HORIZONTAL)
                                        mapControl.FlipAxis();

                                    mapControl.FreezeAxis(freeze);
                                    
                                    mapControl.UpdateTotalControlSize();
                                }
                                return true;
                            }
                        }
                        else
                            reader.Skip();
                    }
                    else
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.Name)
                            {
                                case "tally_map_input":
                                    break;
                                case "output_device":
                                    // The name and type attributes are read without checking that
                                    // they exist.
                                    reader.MoveToAttribute("name");
                                    reader.ReadAttributeValue();
                                    outputObject = reader.Value;
                                    reader.MoveToAttribute("type");
                                    reader.ReadAttributeValue();
                                    outputType = reader.Value;

                                    // obj is cleared for each device, so a device that cannot be
                                    // resolved gets no lock entry from an earlier one.
                                    obj = null;
                                    if (map != null && mapControl != null && !string.IsNullOrEmpty(outputObject))
                                    {
                                        if (!string.IsNullOrEmpty(outputType))
                                        {
                                            if (outputType == "UMD")
                                            {
                                                // The stored UMD unique ID is split into port,
                                                // serial and section, and these identify the device.
                                                obj = Tables.GetUMDDeviceByUnformattedSerial(UMDDevice.GetPortFromUniqueID(outputObject), UMDDevice.GetSerialFromUniqueID(outputObject), UMDDevice.GetSectionFromUniqueID(outputObject));
                                            }
                                            else if (outputType == "GPIOUT")
                                                obj = Tables.GetGPIOutput(outputObject);
                                            else if (outputType == "CPanelLED")
                                                obj = Tables.GetLEDOutput(outputObject);
                                            else if (outputType == "Destination")
                                                obj = Tables.GetDestinationEntry(outputObject);

                                            if (obj != null)
                                            {
                                                // Each resolved device is added to the output axis.
                                                // The grid dimensions are refreshed immediately,
                                                // before any later crosspoints in the entry are
                                                // applied, and the axis shape cache is rebuilt.
                                                mapControl.GetOutputAxisOverlay().AddItem(obj);
                                                mapControl.GetGridOverlay().UpdateGridDimensions();
                                                mapControl.GetOutputAxisOverlay().BuildShapeCache(true);
                                            }
                                        }
                                    }
                                    // A device without a locked attribute is treated as unlocked.
                                    if (reader.MoveToAttribute("locked"))
                                    {
                                        reader.ReadAttributeValue();
                                        flag = bool.Parse(reader.Value);
                                    }
                                    else
                                        flag = false;
                                    if (obj != null)
                                    {
                                        lockTable[obj] = flag;
                                    }
                                    break;
                                // Selects the crosspoints saved for one row. Non-numeric parts of
                                // the x list are skipped, so "0,,3" selects columns 0 and 3.
                                case "crosspoints":
                                    if (map != null && mapControl != null)
                                    {
                                        if (reader.MoveToAttribute("y"))
                                        {
                                            reader.ReadAttributeValue();
                                            y_val = reader.Value;
                                        }
                                        if (reader.MoveToAttribute("x"))
                                        {
                                            reader.ReadAttributeValue();
                                            x_val = reader.Value;
                                        }
                                        if (map != null && mapControl != null && Utils.IsNumeric(y_val))
                                        {
                                            // Example: y="2", x="0,3" with VERTICAL orientation
                                            // calls SelectCrossPoint(2,0) and
                                            // SelectCrossPoint(2,3). With HORIZONTAL orientation
                                            // the calls become (0,2) and (3,2).
                                            string[] xvals = x_val.Split(',');
                                            int yVal = Convert.ToInt32(y_val);

                                            foreach (string xstr in xvals)
                                            {
                                                if (Utils.IsNumeric(xstr))
                                                {
                                                    int xVal = Convert.ToInt32(xstr);
                                                    // The indices are passed in swapped order when the
                                                    // orientation is HORIZONTAL, while the control has
                                                    // not yet been flipped.
                                                    if (inputOrientation == TallyMapAxisOverlay.Orientation.HORIZONTAL)
                                                    {
                                                        mapControl.GetGridOverlay().SelectCrossPoint(xVal, yVal);
                                                    }
                                                    else
                                                    {
                                                        mapControl.GetGridOverlay().SelectCrossPoint(yVal, xVal);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "input_axis_labeling":
                                    // Restores the labeling type of one input on the input axis.
                                    reader.MoveToAttribute("input_name");
                                    reader.ReadAttributeValue();
                                    string inputName = reader.Value;

                                    reader.MoveToAttribute("label_type_index");
                                    reader.ReadAttributeValue();
                                    // Convert.ToInt32 throws on text that is not numeric, which
                                    // ends the entry through the catch.
                                    TallyMapControl.InputLabelingType labelVal = (TallyMapControl.InputLabelingType)Convert.ToInt32(reader.Value);

                                    if (map != null && mapControl != null)
                                    {
                                        bool found = false;
                                        // An existing entry for the same input name is updated,
                                        // and otherwise a new one is added. If the file repeats an
                                        // input name, the last value wins.
                                        for(int i=0; i < mapControl.GetInputLabelingTable().Count; i++)
                                        {
                                            if (mapControl.GetInputLabelingTable()[i]._inputName == inputName)
                                            {
                                                mapControl.GetInputLabelingTable()[i]._labelType = labelVal;
                                                found = true;
                                                break;
                                            }
                                        }
                                        if (!found)
                                            mapControl.GetInputLabelingTable().Add(new TallyMapControl.InputAxisLabeling(inputName, labelVal));
                                    }
                                    break;
                            }
                        }
                        // Moves past the empty element, including elements of the names this
                        // switch ignores.
                        reader.Read();
                    }
                }
            }
            catch (Exception e) { Trace.WriteException(e); ex = e; }
            // Reached after an exception, or when EOF arrives before the entry's closing tag.
            return false;
        }

        /// <summary>
        /// Loads tally_map_layouts by passing each tally_map_entry to ReadTallyMapLayoutEntry. The
        /// maps named there must already be in Tables from the tally_maps section. This section has
        /// no sort attributes. A missing section tag, or an entry that fails, causes an exception
        /// that is traced, stored in ex and returned as false.
        /// </summary>
        private bool LoadSessionTallyMapLayouts(XmlTextReader reader, bool loadFileAsReadOnly, ref Exception ex)
        {
            string thisTag = "tally_map_layouts";

            try
            {
                if (reader.Name == thisTag)
                {
                    if (!reader.IsEmptyElement)
                    {
                        // No sort attributes are stored for layouts, so the start tag is always
                        // consumed directly.
                        reader.ReadStartElement(thisTag);

                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;
                                bool isEmpty = reader.IsEmptyElement;
                                if (reader.Name == "tally_map_entry")
                                {
                                    // The entry reader consumes everything through the entry's
                                    // closing tag. When it returns false, the exception it stored
                                    // is rethrown and caught below.
                                    if (!ReadTallyMapLayoutEntry(reader, loadFileAsReadOnly, ref ex))
                                        throw ex;
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // A tally_map_entry closing tag seen here gets no special
                                // handling. It is consumed by the ReadEndElement below, like any
                                // other closing tag.
                                if (reader.Name == "tally_map_entry")
                                {
                                }
                                else if (reader.Name == thisTag)
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                reader.ReadEndElement();
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                        reader.Read();
                }
                else
                    throw new Exception("Missing <" + thisTag + "> tag in XML file");

                // Also reached for an empty section or when EOF arrives before the section's
                // closing tag.
                return true;
            }
            catch (Exception e) { Trace.WriteException(e); ex = e; }
            // Reached only after an exception, which has already been traced and stored in ex.
            return false;
        }
        #endregion
    }
}
