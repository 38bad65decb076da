/*
 * Reads and writes several sections of a session XML file: RCP panel layouts, monitor walls, RCP
 * layouts, UMD description parameters, UMD devices, an interface placeholder, and port device
 * lists. Each Save method opens one section element and, for most sections, adds the grid's sort
 * attributes first. It then writes one entry per item that is not read-only, taken from the list's
 * unsorted order. The Load methods check that the reader sits on the section's start tag, then
 * walk nodes until the section's end tag. An entry's start tag creates a fresh object, the child
 * elements fill its fields, and the entry's end tag hands the object to InsertTableMethod; a
 * CANCELLED result stops the section. Exceptions are traced and returned through the ref
 * parameter, with false (or null for macros) as the result. The UMD description section finds
 * devices by unique ID in Tables, so its parameters only attach to UMD devices that are already
 * loaded.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Net.Sockets;
using System.Media;
using System.ComponentModel.Design;
using System.Reflection;
using System.Linq;

using Renci.SshNet;

namespace TallyConsoleApplication
{
    public partial class Session
    {
        #region Session File Construction **************************

        // Write the RCP Panel Layout to a session file
        private void SaveSessionRCPPanelLayout( XmlTextWriter writer )
        {
            // Only layouts that are both editable and named are written, so entries loaded as
            // read-only and unnamed layouts are left out. Unlike the other savers here, this walks
            // RCPLayoutList directly and writes no sort attributes. The closing tag at the end is
            // written even when nothing qualifies, giving an empty rcp_panel_layout element.
            writer.WriteStartElement( "rcp_panel_layout" );
            foreach( RCPLayout rcl in Tables.RCPLayoutList )
            {
                if( !rcl.ReadOnly && !String.IsNullOrEmpty( rcl.Name ) )
                {
                    // Each layout_entry holds the layout's name followed by one layout_object
                    // element per grid object, in the order the grid's object list returns them.
                    writer.WriteStartElement( "layout_entry" );
                    WriteXMLElementSet( writer, "rcp_layout_name", rcl.Name );
                    foreach( LayoutObject lo in rcl.Layout.GridObjects )
                    {
                        writer.WriteStartElement( "layout_object" );
                        // Only RCP panel objects carry the device name, object type, panel ID and
                        // button list; every other kind of layout object gets just the position
                        // and size elements written below.
                        if( lo is RCPPanelObject )
                        {
                            RCPPanelObject rpo = (RCPPanelObject)lo;
                            // The panel is recorded by its device name, not by any identifier, so
                            // the entry only refers to the device by that text.
                            WriteXMLElementSet( writer, "associated_rcp_device", rpo.GetRCPPanel().Name );
                            WriteXMLElementSet( writer, "object_type", lo.LayoutObjectType.ToString() );
                            WriteXMLElementSet( writer, "panel_id", rpo.PanelID.ToString() );

                            // For each physical button on this panel, write information.
                            writer.WriteStartElement( "assigned_panel_buttons" );
                            foreach( RCPButton rpb in rpo.GetRCPButtons() )
                            {
                                writer.WriteStartElement( "rcp_button" );

                                // Button data goes into attributes of rcp_button rather than child
                                // elements, so each button is a single self-contained element.
                                writer.WriteStartAttribute( "index" );
                                writer.WriteString( rpb.Index.ToString() );
                                writer.WriteEndAttribute();

                                // The attribute is opened and closed even when no LED output is
                                // assigned, which writes led_output_name="" rather than leaving
                                // the attribute out.
                                writer.WriteStartAttribute( "led_output_name" );
                                    if(rpb.LEDOutputEntry != null) 
                                        writer.WriteString(rpb.LEDOutputEntry.Name);
                                writer.WriteEndAttribute();

                                // As with the LED output, a button with no group still gets the
                                // attribute, written as an empty string.
                                writer.WriteStartAttribute( "group_name" );
                                    if(rpb.Group != null)
                                        writer.WriteString( rpb.Group.Name.ToString() );
                                writer.WriteEndAttribute();

                                // The physical order index is stored separately from Index, so the
                                // button's position on the panel and its index are kept as two
                                // independent values.
                                writer.WriteStartAttribute( "order_index" );
                                writer.WriteString( rpb.PhysicalOrderIndex.ToString() );
                                writer.WriteEndAttribute();

                                writer.WriteStartAttribute( "control_style" );
                                writer.WriteString( rpb.RCPButtonStyleName );
                                writer.WriteEndAttribute();

                                writer.WriteEndElement();

                            }
                            writer.WriteEndElement();
                        }
                        // Geometry is written for every layout object, after any panel-specific
                        // data, so every layout_object ends with x_pos, y_pos, width and height.
                        WriteXMLElementSet( writer, "x_pos", lo.Left.ToString() );
                        WriteXMLElementSet( writer, "y_pos", lo.Top.ToString() );
                        WriteXMLElementSet( writer, "width", lo.Width.ToString() );
                        WriteXMLElementSet( writer, "height", lo.Height.ToString() );
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        #endregion

        #region Session File Reconstruction *************************

        #region [RCP Macro Sections]


        // Recall the macro definition entries from a session file
        private SortableBindingList<RCPMacroDefinition> ReadMacroDefinitionEntries( XmlTextReader reader, bool loadFileAsReadOnly, ref Exception ex )
        {
            // Builds a new list of macro definitions. It returns the list only when the closing
            // macro_definitions tag is reached; on an exception it returns null and sets ex. If
            // the loop stops anywhere other than that closing tag, it also returns null, but ex is
            // not touched.
            SortableBindingList<RCPMacroDefinition> macroDefinitions = new SortableBindingList<RCPMacroDefinition>();
            RCPMacroDefinition rcpmacro;
            // The grid view is needed only so ReadSectionSortAttributes can restore the sort that
            // was saved on the section element.
            DynamicTableGridView dtgv = frmTallySystem.GetGridView( GridType.RCP_MACRO_DEFINITIONS );
            try
            {
                // When ReadSectionSortAttributes returns false, the start tag is consumed here. A
                // true result is treated as the reader having already moved past it, so calling
                // ReadStartElement again would be wrong in that case.
                if( !ReadSectionSortAttributes( reader, dtgv, macroDefinitions ) )
                    reader.ReadStartElement( "macro_definitions" );
                // The loop runs only while the reader is on a macro_entry node. The first node
                // with any other name ends it, and the closing tag is checked after the loop.
                while( !reader.EOF && reader.Name == "macro_entry" )
                {
                    if( reader.NodeType == XmlNodeType.Element )
                    {
                        // A new definition is made for each entry element, and every one takes the
                        // read-only flag of the file being loaded.
                        rcpmacro = new RCPMacroDefinition();
                        rcpmacro.ReadOnly = loadFileAsReadOnly;

                        // All three attributes are optional; a missing attribute leaves that field
                        // at the value set by the RCPMacroDefinition constructor.
                        if( reader.MoveToAttribute( "name" ) )
                        {
                            // After MoveToAttribute the reader sits on the attribute, and its
                            // Value is the attribute text that is stored.
                            reader.ReadAttributeValue();
                            rcpmacro.Name = reader.Value;
                        }
                        if( reader.MoveToAttribute( "value" ) )
                        {
                            reader.ReadAttributeValue();
                            rcpmacro.Value = reader.Value;
                        }
                        if( reader.MoveToAttribute( "comments" ) )
                        {
                            reader.ReadAttributeValue();
                            rcpmacro.Comment = reader.Value;
                        }
                        // Read moves from the attribute to the next node in the document. Entries
                        // are therefore expected to be attribute-only elements with no child
                        // content.
                        reader.Read();
                        // Definitions are appended in file order, and duplicate names are not
                        // checked here.
                        macroDefinitions.Add( rcpmacro );
                    }
                }

                // Success requires the loop to have stopped on the macro_definitions end tag.
                // Consuming that tag leaves the reader on whatever section follows.
                if( reader.NodeType == XmlNodeType.EndElement )
                {
                    if( reader.Name == "macro_definitions" )
                    {
                        reader.ReadEndElement();
                        return macroDefinitions;
                    }
                }
            }
            catch( Exception e )
            {
                Trace.WriteException(e);
                ex = e;
            }
            return null;
        }

        #endregion

        #region [Monitor Walls Section]

        /// <summary>
        /// Writes the monitor_walls section. Only the name of each editable, named wall is
        /// persisted; nothing else about a wall goes into this section.
        /// </summary>
        private void SaveSessionMonitorWalls( XmlTextWriter writer )
        {
            DynamicTableGridView dtgv = frmTallySystem.GetGridView( GridType.MONITOR_WALL );

            writer.WriteStartElement( "monitor_walls" );
            // Sort attributes must be written right after the start tag, because XmlTextWriter
            // only accepts attributes before any child content.
            WriteSectionSortAttributes( writer, dtgv, Tables.monitorWallList );
            
            // GetUnsortedList makes the file order independent of how the grid is currently
            // sorted. The sort itself travels in the section attributes written above.
            foreach( MonitorWall mw in Tables.monitorWallList.GetUnsortedList() )
            {
                if( !mw.ReadOnly && !String.IsNullOrEmpty(mw.Name))
                {
                    writer.WriteStartElement( "monitor_wall_entry" );
                    WriteXMLElementSet( writer, "name", mw.Name );

                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        #endregion

        #region [RCP Layout Section]
        /// <summary>
        /// Generic method for reading in a versionable RCPLayout.
        /// The InsertTableMethod attains a seperation between the Session and the DataTables.
        ///     This lets the conflict handling be generic and not rewritten in every section
        /// </summary>
        private bool LoadSessionRCPLayouts( XmlTextReader reader, string owner, bool loadFileAsReadOnly, ref Exception ex )
        {
            // Holds the layout being built. It is null between entries, so children that appear
            // outside an rcp_layout_entry are skipped rather than applied to a stale object.
            RCPLayout layout = null;
            string section = "rcp_layouts";
            TableOperationResult result = TableOperationResult.NONE;

            DynamicTableGridView dtgv = frmTallySystem.GetGridView( GridType.MONITOR_WALL );
            
            try
            {
                // The reader must already be on the rcp_layouts start tag. Otherwise the thrown
                // exception is caught below and turned into a false result with ex set.
                if ( reader.Name == section )
                {
                    // An empty <rcp_layouts/> is stepped over with a single Read, and the method
                    // reports success with no layouts added.
                    if ( !reader.IsEmptyElement )
                    {
                        if ( !ReadSectionSortAttributes( reader, dtgv, Tables.RCPLayoutList ) )
                            reader.ReadStartElement( section );
                        // Trace for
                        // <rcp_layouts><rcp_layout_entry><name>Main</name></rcp_layout_entry></rcp_layouts>:
                        // the entry start tag creates a layout, and <name> sets Name to "Main" and
                        // consumes </name>. </rcp_layout_entry> then inserts the layout and resets
                        // it, and </rcp_layouts> is consumed before returning true.
                        while ( !reader.EOF )
                        {
                            if ( reader.NodeType == XmlNodeType.Element )
                            {
                                // The name and empty flag are captured before ReadStartElement,
                                // because that call moves the reader off the element and both
                                // values would then describe the next node.
                                String elementName = reader.Name;
                                Boolean elementIsEmpty = reader.IsEmptyElement;
                                reader.ReadStartElement( elementName );
                                // An empty child element such as <name/> has no content and no end
                                // tag, so nothing is read for it. An empty <rcp_layout_entry/>
                                // therefore never creates a layout.
                                if ( !elementIsEmpty )
                                {
                                    switch ( elementName )
                                    {
                                        case "rcp_layout_entry":
                                            // A fresh layout is created for each entry, taking the
                                            // file's read-only flag so read-only layouts are later
                                            // excluded by the save methods.
                                            layout = new RCPLayout();
                                            layout.ReadOnly = loadFileAsReadOnly;
                                            break;
                                        default:
                                            if( layout == null )
                                            {
                                                reader.Skip();
                                                break;
                                            }
                                            else
                                            {
                                                // Name is the only field read from an entry; any
                                                // other child of the entry is skipped.
                                                if(elementName == "name")
                                                {
                                                    // ReadString collects the text of the name element,
                                                    // and ReadEndElement then consumes </name> so the
                                                    // loop resumes on the next sibling.
                                                    layout.Name = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                }
                                                else
                                                {
                                                    reader.Skip();
                                                    break;
                                                }
                                            }
                                    }
                                }
                            }
                            else if ( reader.NodeType == XmlNodeType.EndElement )
                            {
                                // The closing entry tag commits the layout. InsertTableMethod
                                // decides how a layout that conflicts with an existing one is
                                // handled.
                                if ( reader.Name == "rcp_layout_entry" )
                                {
                                    if (layout != null)
                                    {
                                        result = InsertTableMethod(owner, Tables.RCPLayoutList, layout);
                                        // A cancelled insert abandons the rest of the section with
                                        // false and leaves ex unset, so callers can tell a
                                        // cancellation from a parse failure.
                                        if(result == TableOperationResult.CANCELLED)
                                            return false;
                                        // Clearing the reference stops the same layout from being
                                        // inserted twice and keeps later stray children from
                                        // touching it.
                                        layout = null;
                                    }
                                }
                                else if ( reader.Name == section )
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                // Every other end tag, including the entry's own, is consumed here
                                // so the loop can move on. Whitespace and other non-element nodes
                                // fall through to the Skip branch.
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
                    throw new Exception( "Missing <" + section + "> tag in XML file" );
                // Reached after an empty section or when the reader runs out of input before the
                // section's end tag.
                return true;
            }
            catch ( Exception e )
            {
                Trace.WriteException(e);
                ex = e;
            }
            return false;
        }

        /// <summary>
        /// Writes only the names of editable, named layouts; the panel objects and their geometry
        /// are written by SaveSessionRCPPanelLayout.
        /// </summary>
        private void SaveSessionRCPLayouts( XmlTextWriter writer )
        {
            DynamicTableGridView dtgv = frmTallySystem.GetGridView( GridType.MONITOR_WALL );
            
            writer.WriteStartElement( "rcp_layouts" );
            WriteSectionSortAttributes( writer, dtgv, Tables.RCPLayoutList );
            
            //Save the RCP tally layout names
            foreach( RCPLayout rcl in Tables.RCPLayoutList.GetUnsortedList() )
            {
                if( !rcl.ReadOnly && !String.IsNullOrEmpty(rcl.Name))
                {
                    writer.WriteStartElement( "rcp_layout_entry" );
                    WriteXMLElementSet( writer, "name", rcl.Name );
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        #endregion

        #region [UMD Description Parameters]

        private bool LoadSessionUMDDescParams( XmlTextReader reader, ref Exception ex )
        {
            // Set by each name element and kept for all following parameter elements until the
            // next name, so parameters attach to whichever device was named last.
            UMDDevice currentDevice = null;
            string section = "umd_description";
            
            try
            {
                if ( reader.Name == section )
                {
                    if ( !reader.IsEmptyElement )
                    {
                        // This section has no sort attributes, matching
                        // SaveSessionUMDParameterObjects, which writes none. The start tag is
                        // therefore read directly.
                        reader.ReadStartElement( section );
                        while ( !reader.EOF )
                        {
                            if ( reader.NodeType == XmlNodeType.Element )
                            {
                                string elementName = reader.Name;
                                bool elementIsEmpty = reader.IsEmptyElement;
                                reader.ReadStartElement( elementName );
                                if ( !elementIsEmpty )
                                {
                                    switch ( elementName )
                                    {
                                        case "name":
                                            // The name element holds the device's UniqueID, as
                                            // saved by SaveSessionUMDParameterObjects. If no
                                            // loaded device has that ID, currentDevice becomes
                                            // null and the parameters that follow are read but not
                                            // applied. Its end tag is consumed by the generic
                                            // end-tag branch below.
                                            currentDevice = Tables.GetUMDDeviceByUniqueID(reader.ReadString());
                                            break;
                                        // Opening a controls element needs no action; its children
                                        // are handled on later passes of the loop.
                                        case "controls":
                                            break;
                                        case "descriptive_expression_params":
                                            // The three child values start empty, so a child that
                                            // is missing or out of order leaves its string empty
                                            // and the whole parameter is dropped by the check
                                            // below.
                                            string targetString = "";
                                            string parameterType = "";
                                            string parameterName = "";
                                            // After ReadStartElement the reader is on the first
                                            // child. The children are expected in the order
                                            // parameter_name, target, node_type, because each
                                            // check only looks at the current node.
                                            if(reader.Name == "parameter_name")
                                            {
                                                // An empty child such as <target/> is consumed by
                                                // ReadStartElement and leaves the value empty; a
                                                // non-empty one is read and its end tag consumed.
                                                if (!reader.IsEmptyElement)
                                                {
                                                    parameterName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }
                                            if (reader.Name == "target")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    targetString = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }
                                            if(reader.Name == "node_type")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    parameterType = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }

                                            // A parameter is applied only when it has a name, a
                                            // type and a target.
                                            if (!String.IsNullOrEmpty(parameterName) && !String.IsNullOrEmpty(parameterType) && !String.IsNullOrEmpty(targetString))
                                            {
                                                DragDropObjectType ddType = NodeName.ConvertToDragDropType(parameterType);
                                                
                                                // For session files whose Version is exactly "1.0",
                                                // the target string is rewritten through
                                                // SessionPatch before it is resolved, using the
                                                // drag-drop type derived from node_type.
                                                if (Version == "1.0")
                                                {
                                                    targetString = SessionPatch.Patch_1_0_GPIInputObject(targetString, ddType);
                                                }
                                                
                                                // The target object is resolved even when no device
                                                // was found; it is only attached when currentDevice
                                                // is set.
                                                object target = frmTallySystem.GenerateTargetObject(targetString, ddType);
                                                if (currentDevice != null)
                                                {
                                                    DescriptiveExpression desc = currentDevice.GetExpressionLevelParameters();
                                                    InputParameter parameter = new InputParameter();
                                                    // The parameter stores both the resolved object and
                                                    // the raw type string as read from the file.
                                                    parameter.objectReference = target;
                                                    parameter.objectType = parameterType;
                                                    
                                                    // Any existing entry with this name is removed
                                                    // first, so the parameter from the file replaces one
                                                    // the device already had under that name.
                                                    if (desc.GetParameterHashTable().ContainsKey(parameterName))
                                                        desc.GetParameterHashTable().Remove(parameterName);
                                                    
                                                    desc.ReassignParameter(parameterName, parameter, false);
                                                }
                                            }
                                            break;
                                        default:
                                            // Unknown elements are traced with this method's name
                                            // and skipped whole, so the loop continues at the next
                                            // sibling.
                                            Trace.Write(new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + elementName + ">.  Skipping...");
                                            reader.Skip();
                                            break;
                                    }
                                }
                            }
                            else if ( reader.NodeType == XmlNodeType.EndElement )
                            {
                                if ( reader.Name == section )
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                // When a device's controls element closes, all of its parameters
                                // have been assigned, and GetDescription is called on its
                                // expression at that point. The returned value is not used here.
                                if(reader.Name == "controls")
                                {                            
                                    if(currentDevice != null)
                                    {
                                        DescriptiveExpression expCache = currentDevice.GetExpressionLevelParameters();
                                        expCache.GetDescription();
                                    }
                                }
                                // This also consumes the end tags of name and
                                // descriptive_expression_params, which their cases leave for the
                                // loop.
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
                    throw new Exception( "Missing <" + section + "> tag in XML file" );
                return true;
            }
            catch ( Exception e )
            {
                Trace.WriteException(e);
                ex = e;
            }
            return false;
        }

        #endregion

        #region [UMD Devices]
        /// <summary>
        /// Generic method for reading in a versionable UMD Device.
        /// The InsertTableMethod attains a seperation between the Session and the DataTables.
        ///     This lets the conflict handling be generic and not rewritten in every section
        /// </summary>
        private bool LoadSessionUMDDevices( XmlTextReader reader, string owner, bool loadFileAsReadOnly, ref Exception ex )
        {
            // The UMD device grid is used only to restore the section's saved sort attributes.
            DynamicTableGridView dtgv = frmTallySystem.GetGridView(GridType.UMD_DEVICE);

            // The device under construction; it is null outside an entry, so children found there
            // are skipped.
            UMDDevice device = null;
            string section = "umd_devices";
            TableOperationResult result = TableOperationResult.NONE;

            try
            {
                if (reader.Name == section)
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (!ReadSectionSortAttributes(reader, dtgv, Tables.umdDeviceList))
                            reader.ReadStartElement(section);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                bool elementIsEmpty = reader.IsEmptyElement;
                                reader.ReadStartElement(elementName);
                                if (!elementIsEmpty)
                                {
                                    switch (elementName)
                                    {
                                        // Each entry starts a new device carrying the file's
                                        // read-only flag.
                                        case "umd_device_entry":
                                            device = new UMDDevice();
                                            device.ReadOnly = loadFileAsReadOnly;
                                            break;
                                        default:
                                            if (device == null)
                                            {
                                                reader.Skip();
                                                break;
                                            }

                                            // Children are matched by name, so their order inside
                                            // an entry does not matter in this section.
                                            switch (elementName)
                                            {
                                                case "name":
                                                    device.Name = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "port_name":
                                                    device.PortName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "serial_id":
                                                    device.SerialID = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "tally_area":
                                                    // The tally area is kept only if it is a key in
                                                    // newTallyAreas; otherwise the device keeps its
                                                    // default, and the text is still consumed.
                                                    string srcTallyArea = reader.ReadString();
                                                    if (frmTallySystem.mainFormControl.uniqueIDPKTables.newTallyAreas.ContainsKey(srcTallyArea))
                                                        device.TallyArea = srcTallyArea;
                                                    reader.ReadEndElement();
                                                    break;
                                                case "location":
                                                    // Location is read and discarded so the reader stays
                                                    // in step; no field receives it.
                                                    reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "section":
                                                    // ReadContentAsInt throws on text that is not an
                                                    // integer. The exception is caught below, so one bad
                                                    // value fails the whole section with ex set.
                                                    device.Section = reader.ReadContentAsInt();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "section_width":
                                                    device.SectionWidth = reader.ReadContentAsInt();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "section_start":
                                                    device.SectionStart = reader.ReadContentAsInt();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "group_name":
                                                    // The group name is stored only when the device
                                                    // already has a port; when the port is null the text
                                                    // is still read but is not
                                                    // kept.
                                                    string groupName = reader.ReadString();
                                                    if(device.Port != null)
                                                        device.Port.VIPGroupName = groupName;
                                                    reader.ReadEndElement();
                                                    break;
                                                case "control_style":
                                                    string controlStyle = reader.ReadString();
                                                    // The style name is stored as read; the save path
                                                    // writes it from GetOriginalStyleControl rather than
                                                    // from this property.
                                                    device.ControlStyleName = controlStyle;
                                                    reader.ReadEndElement();
                                                    break;
                                                case "override":
                                                    // ReadString returns CDATA content as well as plain
                                                    // text, so the CDATA written by
                                                    // SaveSessionUMDDevices comes back as the stored
                                                    // string.
                                                    device.ControlOverride = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "raw_control":
                                                    device.UserDefinedRawControl = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                default:
                                                    Trace.Write(new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + elementName + ">.  Skipping...");
                                                    reader.Skip();
                                                    break;
                                            }
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == "umd_device_entry")
                                {
                                    if (device != null)
                                    {
                                        // A live display object is attached to each device before
                                        // insertion, created with an empty initial string.
                                        device.LiveDisplayContent = new UMDDevice.UMDDeviceLiveDisplayObject( device, "" );
                                        // A cancelled insert ends the section with false and no
                                        // exception; otherwise the reference is cleared for the
                                        // next entry.
                                        result = InsertTableMethod(owner, Tables.umdDeviceList, device);
                                        if (result == TableOperationResult.CANCELLED)
                                            return false;
                                        device = null;
                                    }
                                }
                                else if (reader.Name == section)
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
                    throw new Exception("Missing <" + section + "> tag in XML file");
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                ex = e;
            }
            return false;
        }

        /// <summary>
        /// Writes one controls element per editable UMD device, containing the device's UniqueID
        /// under name and then its expression parameters. LoadSessionUMDDescParams matches that ID
        /// against devices already loaded. This walks umdDeviceList directly and writes no sort
        /// attributes.
        /// </summary>
        private void SaveSessionUMDParameterObjects(XmlTextWriter writer)
        {
            writer.WriteStartElement("umd_description");

            foreach (UMDDevice umdDevice in Tables.umdDeviceList)
            {
                if (umdDevice != null && !umdDevice.ReadOnly)
                {
                    writer.WriteStartElement("controls");
                    WriteXMLElementSet(writer, "name", umdDevice.UniqueID);
                    WriteDescriptiveExpressionParams(writer, umdDevice.GetExpressionLevelParameters());
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the umd_devices section in the form LoadSessionUMDDevices reads. The device's
        /// display name goes under name, while the description section refers to devices by
        /// UniqueID.
        /// </summary>
        private void SaveSessionUMDDevices( XmlTextWriter writer )
        {
            DynamicTableGridView dtgv = frmTallySystem.GetGridView( GridType.UMD_DEVICE );

            writer.WriteStartElement( "umd_devices" );
            WriteSectionSortAttributes( writer, dtgv, Tables.umdDeviceList );
            foreach ( UMDDevice device in Tables.umdDeviceList.GetUnsortedList() )
            {
                // Null and read-only devices are skipped; unlike the port and layout savers,
                // devices with empty names are still written.
                if ( device !=null && !device.ReadOnly)
                {
                    writer.WriteStartElement( "umd_device_entry" );
                    WriteXMLElementSet( writer, "name", device.Name );
                    WriteXMLElementSet( writer, "port_name", device.PortName );
                    WriteXMLElementSet( writer, "serial_id", device.SerialID );
                    WriteXMLElementSet( writer, "tally_area", device.TallyArea );
                    // The control style comes from the device's original style control, and the
                    // loader assigns it to ControlStyleName.
                    WriteXMLElementSet( writer, "control_style", device.GetOriginalStyleControl().ControlStyleName );
                    // The integer fields are written as plain text because the loader reads them
                    // back with ReadContentAsInt.
                    WriteXMLElementSet( writer, "section", device.Section.ToString() );
                    WriteXMLElementSet( writer, "section_width", device.SectionWidth.ToString() );
                    WriteXMLElementSet( writer, "section_start", device.SectionStart.ToString() );

                    //We let this be blank, but we don't want to skip it.  It may be updated later
                    writer.WriteStartElement( "override" );
                    // CDATA keeps control text containing markup characters such as < or &
                    // unescaped.
                    writer.WriteCData( device.ControlOverride );
                    writer.WriteEndElement();
                
                    // The raw control text uses CDATA for the same reason as override, and the
                    // element is written even when the value is empty.
                    writer.WriteStartElement("raw_control");
                    writer.WriteCData(device.UserDefinedRawControl);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        #endregion

        #region [UI Data]
        //Useless interface reader, here for future versions for compatibility
        private bool LoadSessionInterface( XmlTextReader reader, ref Exception ex )
        {
            // Walks the interface section and discards everything in it, so the reader ends after
            // the section's closing tag and the next section can start cleanly.
            string section = "interface";
            
            try
            {
                if ( reader.Name == section )
                {
                    // SaveSessionInterface writes an element with no content, which XmlTextWriter
                    // emits as <interface />. That form is taken by the single Read in the else
                    // branch.
                    if ( !reader.IsEmptyElement )
                    {
                        reader.ReadStartElement( section );
                        while ( !reader.EOF )
                        {
                            if ( reader.NodeType == XmlNodeType.Element )
                            {
                                string elementName = reader.Name;
                                bool elementIsEmpty = reader.IsEmptyElement;
                                reader.ReadStartElement( elementName );
                                if ( !elementIsEmpty )
                                {
                                    // Child elements are not skipped as a whole. The loop steps
                                    // through their text nodes with Skip and their end tags with
                                    // ReadEndElement until it reaches the section's end tag.
                                    switch ( elementName )
                                    {
                                        default:
                                            break;
                                    }
                                }
                            }
                            else if ( reader.NodeType == XmlNodeType.EndElement )
                            {
                                if ( reader.Name == section )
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
                    throw new Exception( "Missing <" + section + "> tag in XML file" );
                return true;
            }
            catch ( Exception e )
            {
                Trace.WriteException(e);
                ex = e;
            }
            return false;
        }

        /// <summary>
        /// Only the element is written, so the file always carries the section that
        /// LoadSessionInterface requires; the loader throws when it is missing.
        /// </summary>
        private void SaveSessionInterface( XmlTextWriter writer )
        {
            // Interface can be redefined to store other data besides section info
            writer.WriteStartElement( "interface" );

            writer.WriteEndElement();
        }
        #endregion
    #endregion

        #region [Port Sections]

        /// <summary>
        /// Generic method for reading in a versionable Port Device.
        /// The InsertTableMethod attains a seperation between the Session and the DataTables.
        ///     This lets the conflict handling be generic and not rewritten in every section
        /// </summary>
        private bool LoadSessionPort(XmlTextReader reader, string owner, bool loadFileAsReadOnly, SortableBindingList<PortDevice>portdev, string section, PortDeviceType pdType, ref Exception ex)
        {
            // One loader serves every port list: the caller passes the list, the section name and
            // the default port type. Entries are named section + "_entry", the same pattern
            // SaveSessionPort uses with its id, so both must be given the same string.
            PortDevice port = null;
            TableOperationResult result = TableOperationResult.NONE;
            DynamicTableGridView dtgv = frmTallySystem.GetGridView(GridType.PORT_DEVICE);

            try
            {
                if (reader.Name == section)
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (!ReadSectionSortAttributes(reader, dtgv, portdev))
                            reader.ReadStartElement(section);

                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                bool elementIsEmpty = reader.IsEmptyElement;
                                reader.ReadStartElement(elementName);

                                if (!elementIsEmpty)
                                {
                                    // Each entry start tag creates a port with the caller's type.
                                    // A port_type child can replace that type afterwards.
                                    if (elementName == section+"_entry")
                                    {
                                        port = new PortDevice();
                                        port.Type = pdType;
                                        port.ReadOnly = loadFileAsReadOnly;
                                    }
                                    else
                                    {
                                        if (port != null)
                                        {
                                            switch (elementName)
                                            {

                                                case "name":
                                                    port.Name = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "port_type":
                                                    // Enum.Parse throws on a name that is not a
                                                    // PortDeviceType member; the catch below then fails
                                                    // the whole section.
                                                    string tp = reader.ReadString();
                                                    //1.3-specific code: convert both "VIRTUAL_GPI_TCPIP" and "VIRTUAL_GPI" to
                                                    //port.Type = PortDeviceType.VIRTUAL_GPI_TCPIP
                                                    if(tp == "VIRTUAL_GPI")
                                                        port.Type = PortDeviceType.VIRTUAL_GPI_TCPIP;
                                                    else
                                                        port.Type = (PortDeviceType) Enum.Parse(typeof( PortDeviceType ), tp );
                                                    reader.ReadEndElement();
                                                    break;
                                                case "device_id":
                                                    // The lookup depends on port.Type at this moment, so
                                                    // port_type must come before device_id within an
                                                    // entry, which is the order SaveSessionPort writes
                                                    // them in.
                                                    string devid = reader.ReadString();
                                                    if(port.Type != PortDeviceType.NONE)
                                                    {
                                                        // ROUTER, SWITCHER and RCP ports take their template
                                                        // from the resource device library; every other type
                                                        // except NONE uses the status device library.
                                                        if ( port.Type == PortDeviceType.ROUTER
                                                        ||   port.Type == PortDeviceType.SWITCHER
                                                        ||   port.Type == PortDeviceType.RCP )
                                                        {
                                                            port.deviceInfo = (DeviceTemplateInfo)frmTallySystem.mainFormControl.GetResourceDeviceLibrary().GetResourceDeviceTable()[devid];
                                                            // When the template lookup yields null, the ID is
                                                            // traced, and Protocol keeps whatever value it
                                                            // already had.
                                                            if( port.deviceInfo != null)
                                                                port.Protocol = ((ResourceDeviceTemplate.ResourceDeviceInfo)port.deviceInfo).ProtocolName;
                                                            else
                                                                Trace.Write("Cannot locate resource device ID: " + devid);
                                                        }
                                                        else
                                                        {
                                                            port.deviceInfo = (DeviceTemplateInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[devid];
                                                            if( port.deviceInfo != null)
                                                                port.Protocol = ((StatusDeviceTemplate.StatusDeviceInfo)port.deviceInfo).ProtocolName;
                                                            else
                                                                Trace.Write("Cannot locate status device ID: " + devid);
                                                        }
                                                    }
                                                    else
                                                        port.deviceInfo = null;

                                                    reader.ReadEndElement();
                                                    break;
                                                case "protocol":
                                                    // This resolves the device info by protocol alias
                                                    // instead of by ID and then applies the default comm
                                                    // parameters. Comm settings that appear later in the
                                                    // entry are assigned over those defaults.
                                                    port.Protocol = reader.ReadString();
                                                    if(port.Type != PortDeviceType.NONE)
                                                    {
                                                        if(port.Type == PortDeviceType.ROUTER
                                                        || port.Type == PortDeviceType.SWITCHER 
                                                        || port.Type == PortDeviceType.RCP)
                                                        {
                                                            port.deviceInfo = frmTallySystem.mainFormControl.GetResourceDeviceLibrary().GetResourceDeviceInfoByAlias(port.Protocol);
                                                            port.SetDefaultCommParameters(port);
                                                        }
                                                        else
                                                        {
                                                            port.deviceInfo = frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceInfoByAlias(port.Protocol);
                                                            port.SetDefaultCommParameters(port);
                                                        }
                                                    }
                                                    else
                                                        port.deviceInfo = null;
                                                    reader.ReadEndElement();
                                                    break;
                                                case "VIP_group_name":
                                                    string grpName = reader.ReadString();
                                                    // The VIP group name is kept only for UMD ports; for
                                                    // other types the text is read and dropped.
                                                    if (port.Type == PortDeviceType.UMD)
                                                        port.VIPGroupName = grpName;
                                                    reader.ReadEndElement();
                                                    break;
                                                case "tsi":
                                                    port.TSIName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "device_address":
                                                    port.DeviceAddress = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "ip_address1":
                                                    port.IPAddress1 = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "ip_address2":
                                                    port.IPAddress2 = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "override_default_primary_IP_port":
                                                    // Boolean.Parse accepts "True" or "False" in any
                                                    // letter case, which is what bool.ToString writes.
                                                    // Any other text throws, and the whole section
                                                    // fails.
                                                    port.OverridePrimaryIPPort = Boolean.Parse(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                case "override_default_secondary_IP_port":
                                                    port.OverrideSecondaryIPPort = Boolean.Parse(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                case "primary_IP_override_port":
                                                    port.PrimaryOverridePort = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "secondary_IP_override_port":
                                                    port.SecondaryOverridePort = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "primary_comport":
                                                    port.PrimaryCOMPort = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "secondary_comport":
                                                    port.SecondaryCOMPort = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "override_default_comm_settings":
                                                    port.OverrideCommSettings = Boolean.Parse(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                case "baud":
                                                    port.BaudRate = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                // start_bits is accepted as another name for
                                                // data_bits and fills the same field; the saver only
                                                // writes data_bits.
                                                case "start_bits":
                                                case "data_bits":
                                                    port.DataBits = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "stop_bits":
                                                    port.StopBits = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "parity":
                                                    port.Parity = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "gpi_base_address":
                                                    port.GPIBaseAddress = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "unique_idx":
                                                    port.UniqueIndex = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "mvp_ip_address":
                                                    // mvp_ip_address may appear any number of times, and
                                                    // each occurrence appends one address to the list in
                                                    // file order.
                                                    port.MVPIPAddressList.Add(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;

                                                case "ip_address1_port":
                                                case "ip_address2_port":
                                                    // Per-address port elements are skipped whole; port
                                                    // overrides come from the override elements instead.
                                                    reader.Skip();
                                                    break;

                                                case "router_as_name_source":
                                                    port.UsedAsNameSource = Boolean.Parse(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                case "router_creates_all_inputs":
                                                    port.CreatesAllInputs = Boolean.Parse(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                case "router_creates_all_outputs":
                                                    port.CreatesAllOutputs = Boolean.Parse(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                case "router_non_volatile":
                                                    port.NonVolatile = Boolean.Parse(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                case "use_default_re-entries_list":
                                                    port.UseDefaultReEntries = Boolean.Parse(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                case "modified_re-entries_list":
                                                    port.ModifiedDefaultReEntries = Boolean.Parse(reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                default:
                                                    Trace.Write(new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + elementName + ">.  Skipping...");
                                                    reader.Skip();
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // Children that appear outside an entry are skipped so
                                            // they cannot change a port that has already been
                                            // inserted.
                                            reader.Skip();
                                        }
                                    }
                                }
                            } 
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // The entry's end tag commits the port through InsertTableMethod
                                // with the list the caller passed in.
                                if (reader.Name == section+"_entry")
                                {
                                    if (port != null)
                                    {
                                        result = InsertTableMethod(owner, portdev, port);

                                        //Check to see if we need to add it to the gpi Unit list
                                        if (port.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || port.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                                        {
                                            GPIOutputUnit gpiu = Tables.GetGPIOutputUnit(port.Name);
                                            if(gpiu == null)
                                            {
                                                VirtualGPIDevice vgpiDevice = new VirtualGPIDevice();
                                                vgpiDevice.Port = port;
                                                vgpiDevice.Name = port.Name;
                                                // The virtual GPI device's address is taken from the
                                                // port's GPI base address read earlier in the entry.
                                                vgpiDevice.Address = port.GPIBaseAddress;
                                                gpiu = new GPIOutputUnit(vgpiDevice);
                                                InsertTableMethod(owner, Tables.gpiOutList, gpiu);
                                            }
                                        }
                                        if(result == TableOperationResult.CANCELLED)
                                            return false;
                                        port = null;
                                    }
                                }
                                else if (reader.Name == section)
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                // This consumes the end tags of every other element, including the
                                // entry itself after it has been committed.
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
                    throw new Exception("Missing <" + section + "> tag in XML file");
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                ex = e;
            }
            return false;
        }

        /// <summary>
        /// The id is used both as the section element name and, with "_entry" appended, as the name
        /// of each entry, mirroring the section argument of LoadSessionPort.
        /// </summary>
        private void SaveSessionPort( XmlTextWriter writer, SortableBindingList<PortDevice> portdev, string id )
        {
            DynamicTableGridView dtgv = frmTallySystem.GetGridView( GridType.PORT_DEVICE );

            writer.WriteStartElement( id );
            WriteSectionSortAttributes( writer, dtgv, portdev);
            foreach( PortDevice port in portdev.GetUnsortedList() )
            {
                // Null ports, read-only ports and ports without names are left out of the file.
                if( port != null && !port.ReadOnly && !String.IsNullOrEmpty(port.Name))
                {

                    //This is a redundant check, there is another DA add when it spawns an AVT mode.
                    if(port.Type != PortDeviceType.ROUTER || port.Name != DADeviceName)
                    {
                        writer.WriteStartElement(id+"_entry");
                        WriteXMLElementSet(writer, "name", port.Name);
                        // port_type is written ahead of device_id, because the loader uses the
                        // type to choose which device library to look the ID up in.
                        WriteXMLElementSet(writer, "port_type", port.Type.ToString());
                        // When no device info is set, an empty device_id is written so the element
                        // is still present.
                        if(port.deviceInfo != null)
                            WriteXMLElementSet(writer, "device_id", port.deviceInfo.DeviceID);
                        else
                            WriteXMLElementSet(writer, "device_id", "");
                                  
                        WriteXMLElementSet(writer, "VIP_group_name", port.VIPGroupName);
                        WriteXMLElementSet(writer, "tsi", port.TSIName);
                        WriteXMLElementSet(writer, "device_address", port.DeviceAddress);
                        // The element holds PrimaryIPOctets, and the loader assigns that text to
                        // IPAddress1; the secondary address is paired the same way.
                        WriteXMLElementSet(writer, "ip_address1", port.PrimaryIPOctets);
                        WriteXMLElementSet(writer, "ip_address2", port.SecondaryIPOctets);
                        WriteXMLElementSet(writer, "override_default_primary_IP_port", port.OverridePrimaryIPPort.ToString());
                        WriteXMLElementSet(writer, "override_default_secondary_IP_port", port.OverrideSecondaryIPPort.ToString());
                        WriteXMLElementSet(writer, "primary_IP_override_port", port.PrimaryOverridePort);
                        WriteXMLElementSet(writer, "secondary_IP_override_port", port.SecondaryOverridePort);
                        WriteXMLElementSet(writer, "primary_comport", port.PrimaryCOMPort);
                        WriteXMLElementSet(writer, "secondary_comport", port.SecondaryCOMPort);
                        WriteXMLElementSet(writer, "override_default_comm_settings", port.OverrideCommSettings.ToString());
                        WriteXMLElementSet(writer, "baud", port.BaudRate);
                        WriteXMLElementSet(writer, "data_bits", port.DataBits);
                        WriteXMLElementSet(writer, "stop_bits", port.StopBits);
                        WriteXMLElementSet(writer, "parity", port.Parity);
                        WriteXMLElementSet(writer, "gpi_base_address", port.GPIBaseAddress);
                        WriteXMLElementSet(writer, "unique_idx", port.UniqueIndex );
                        // Each MVP address gets its own element, and the loader appends them back
                        // to the list in the same order.
                        for( int i = 0; i < port.MVPIPAddressList.Count; i++ )
                        {
                            WriteXMLElementSet( writer, "mvp_ip_address", port.MVPIPAddressList[i] );
                        }

                        // The name-source flag is written only for routers, so for other types the
                        // loader leaves UsedAsNameSource at its default.
                        if( port.Type == PortDeviceType.ROUTER )
                            WriteXMLElementSet(writer, "router_as_name_source", port.UsedAsNameSource.ToString());

                        // The create-all-inputs, create-all-outputs and non-volatile flags are
                        // written for routers and switchers only.
                        if( port.Type == PortDeviceType.ROUTER 
                        ||  port.Type == PortDeviceType.SWITCHER )
                            WriteXMLElementSet(writer, "router_creates_all_inputs", port.CreatesAllInputs.ToString());

                        if( port.Type == PortDeviceType.ROUTER 
                        ||  port.Type == PortDeviceType.SWITCHER )
                            WriteXMLElementSet(writer, "router_creates_all_outputs", port.CreatesAllOutputs.ToString());

                        if( port.Type == PortDeviceType.ROUTER 
                        ||  port.Type == PortDeviceType.SWITCHER )
                            WriteXMLElementSet(writer, "router_non_volatile", port.NonVolatile.ToString());

                        // The two re-entry flags are written for every port type, whatever the
                        // value of Type.
                        WriteXMLElementSet(writer, "use_default_re-entries_list", port.UseDefaultReEntries.ToString());
                        WriteXMLElementSet(writer, "modified_re-entries_list", port.ModifiedDefaultReEntries.ToString());

                        writer.WriteEndElement();
                    }
                }
            }
            // Closes the section, which is written even when no port qualifies; the loader handles
            // the resulting empty element with a single Read.
            writer.WriteEndElement();
        }
        #endregion
    }
}
