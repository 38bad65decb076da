using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The session sections of TSI systems, sources, GPI and LED outputs with their parameter
    /// objects, function keys, configuration upload and backup query types, and the readers of
    /// their legacy forms. Each loader starts on its section tag and leaves the reader on the next
    /// sibling, reads exactly what its saver writes, and skips comments and stray text.
    /// </summary>
    public partial class Session
    {
        #region TSI systems

        /// <summary>
        /// &lt;tsi_systems&gt; holds one &lt;tsi_entry&gt; per TSI: name, active, backup,
        /// interface_number, ip_address, network_name. Backup is set once the entry is in the
        /// table, because setting it starts the backup query to the TSI's address.
        /// </summary>
        private bool LoadSessionTSI(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            string sectionName = "tsi_systems";
            DynamicTableGridView dtgv = frmTallySystem.GetGridView(GridType.TSI_SYSTEMS);
            TSISystem tsi = null;
            bool backup = false;

            try
            {
                if (reader.Name == sectionName)
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (!ReadSectionSortAttributes(reader, dtgv, TSISystemList.tsiSystemList))
                            reader.ReadStartElement(sectionName);

                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;
                                reader.ReadStartElement(elementName);
                                if (!isEmptyElement)
                                {
                                    if (elementName == "tsi_entry")
                                    {
                                        tsi = new TSISystem();
                                        tsi.ReadOnly = loadFileAsReadOnly;
                                        backup = false;
                                    }
                                    else if (tsi == null)
                                        reader.Skip();
                                    else
                                    {
                                        switch (elementName)
                                        {
                                            case "name":
                                                tsi.Name = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "active":
                                                tsi.Active = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;
                                            case "backup":
                                                backup = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;
                                            case "interface_number":
                                                tsi.InterfaceNumber = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "ip_address":
                                                tsi.IPAddress = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "network_name":
                                                tsi.NetworkName = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            default:
                                                Trace.Write("LoadSessionTSI: Unrecognized element <" + elementName + ">.  Skipping...");
                                                reader.Skip();
                                                break;
                                        }
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == "tsi_entry")
                                {
                                    if (tsi != null)
                                    {
                                        TableOperationResult result = InsertTableMethod(s, TSISystemList.tsiSystemList, tsi);
                                        if (result == TableOperationResult.CANCELLED)
                                            return false;
                                        // Set on the TSI the table kept (this one, or the one it
                                        // was copied into), so no query runs for a dropped entry.
                                        if (backup && result != TableOperationResult.IGNORED)
                                            (TSISystemList.tsiSystemList.Contains(tsi) ? tsi : TSISystemList.GetTSISystem(tsi.Name)).Backup = true;
                                        tsi = null;
                                    }
                                }
                                else if (reader.Name == sectionName)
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
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                ex = e;
            }
            return false;
        }

        private void SaveSessionTSI(XmlTextWriter writer)
        {
            DynamicTableGridView dtgv = frmTallySystem.GetGridView(GridType.TSI_SYSTEMS);

            writer.WriteStartElement("tsi_systems");
            WriteSectionSortAttributes(writer, dtgv, TSISystemList.tsiSystemList);
            foreach (TSISystem tsi in TSISystemList.tsiSystemList.GetUnsortedList())
            {
                if (tsi != null && !tsi.ReadOnly && !string.IsNullOrEmpty(tsi.Name))
                {
                    writer.WriteStartElement("tsi_entry");
                    WriteXMLElementSet(writer, "name", tsi.Name);
                    WriteXMLElementSet(writer, "active", tsi.Active.ToString());
                    WriteXMLElementSet(writer, "backup", tsi.Backup.ToString());
                    WriteXMLElementSet(writer, "interface_number", tsi.InterfaceNumber);
                    WriteXMLElementSet(writer, "ip_address", tsi.IPAddress);
                    WriteXMLElementSet(writer, "network_name", tsi.NetworkName);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        #endregion

        #region Sources

        /// <summary>
        /// The &lt;source_entry&gt; fields in the order WriteResourceItem writes them, then priority.
        /// </summary>
        private static readonly string[] sourceFieldNames = { "name", "short_name", "long_name", "styleA", "styleB", "input_type",
            "reentry_modified", "redirect", "redirect_modified", "dependent_umds", "dependent_gpis", "priority" };

        /// <summary>
        /// &lt;source&gt; holds one &lt;source_entry&gt; per source: its fields (read by
        /// ReadSourceProperties, which takes a field out of order on a later pass) and one
        /// &lt;device_input&gt; per switcher/router cell of the source grid. The cells are kept until
        /// the entry closes and is inserted, and are dropped when the insert is IGNORED.
        /// </summary>
        private bool LoadSessionSource(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            string sectionName = "source";
            DynamicTableGridView gridSources = frmTallySystem.GetGridView(GridType.SOURCE);
            Source src = null;
            List<KeyValuePair<string, string>> inputs = new List<KeyValuePair<string, string>>();

            try
            {
                if (reader.Name == sectionName)
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (!ReadSectionSortAttributes(reader, gridSources, Tables.sourceList))
                            reader.ReadStartElement(sectionName);

                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                if (elementName == "source_entry" && !reader.IsEmptyElement)
                                {
                                    reader.ReadStartElement(elementName);
                                    src = new Source();
                                    src.ReadOnly = loadFileAsReadOnly;
                                    inputs.Clear();
                                }
                                else if (src != null && elementName == "device_input")
                                {
                                    DynamicColumnInfo column = null;
                                    string value = "";
                                    if (!ReadSignalInputValue(reader, ref ex, ref column, ref value, GridType.SOURCE, "device_input"))
                                        throw ex;
                                    // Inputs whose column could not be resolved are dropped.
                                    if (column != null)
                                        inputs.Add(new KeyValuePair<string, string>(column.Name, value));
                                }
                                else if (src != null && Array.IndexOf(sourceFieldNames, elementName) >= 0)
                                {
                                    if (!ReadSourceProperties(reader, ref ex, src))
                                        throw ex;
                                }
                                else
                                {
                                    Trace.Write("LoadSessionSource: Unrecognized element <" + elementName + ">.  Skipping...");
                                    reader.Skip();
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == "source_entry")
                                {
                                    if (src != null)
                                    {
                                        TableOperationResult result = InsertTableMethod(s, Tables.sourceList, src);
                                        if (result == TableOperationResult.CANCELLED)
                                            return false;
                                        if (result != TableOperationResult.IGNORED)
                                        {
                                            foreach (KeyValuePair<string, string> input in inputs)
                                                gridSources.AddKeyValue(src.PrimaryKey, input.Key, input.Value);
                                        }
                                        src = null;
                                    }
                                }
                                else if (reader.Name == sectionName)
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
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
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
        /// Writes the sources with the grid's sort state. Each non-null switcher/router cell of the
        /// grid becomes a &lt;device_input&gt; naming its column by device instance and target,
        /// as the interconnects section does for signals.
        /// </summary>
        private void SaveSessionSource(XmlTextWriter writer, DynamicTableGridView tgv)
        {
            writer.WriteStartElement("source");
            WriteSectionSortAttributes(writer, tgv, Tables.sourceList);
            foreach (Source src in Tables.sourceList.GetUnsortedList())
            {
                if (src != null && !src.ReadOnly && !string.IsNullOrEmpty(src.Name))
                {
                    writer.WriteStartElement("source_entry");
                    WriteResourceItem(writer, src);
                    WriteXMLElementSet(writer, "priority", src.Priority);

                    for (int i = 0; i < tgv.DynamicColumnCount; i++)
                    {
                        string columnName = tgv.Columns[tgv.DynamicColumnIndex + i].Name;
                        object keyValue = tgv.GetValue(src.PrimaryKey, columnName);
                        DynamicColumnInfo dynamicColumn = tgv.FindDynamicColumnName(columnName);
                        if (keyValue != null)
                        {
                            writer.WriteStartElement("device_input");
                            writer.WriteStartElement("target_id");
                            writer.WriteAttributeString("device_instance", dynamicColumn.ChildIndex.ToString());
                            writer.WriteAttributeString("target", dynamicColumn.Target);
                            writer.WriteEndElement();
                            WriteXMLElementSet(writer, "value", keyValue.ToString());
                            writer.WriteEndElement();
                        }
                    }

                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        #endregion

        #region GPI and LED outputs

        /// <summary>
        /// One GPI output unit or control panel, as the output loader fills it.
        /// </summary>
        private class StatusOutputGroup
        {
            public IList Outputs;
            public Hashtable PkHash;
            public Hashtable NameHash;
            /// <summary>
            /// The list whose sort state the group element carries; null for LED panels.
            /// </summary>
            public ISortableBindingList SortList;
            public Func<StatusIndicatorOutputs> NewOutput;
        }

        private static StatusOutputGroup FindGPIOutputGroup(string unitName)
        {
            GPIOutputUnit unit = Tables.GetGPIOutputUnit(unitName);
            if (unit == null)
                return null;
            return new StatusOutputGroup { Outputs = unit.GPIOutput, PkHash = unit.pkGPIOutputHash, NameHash = unit.nameGPIOutputHash,
                SortList = unit.GPIOutput, NewOutput = () => new GPIOutput(unit) };
        }

        private static StatusOutputGroup FindLEDOutputGroup(string panelName)
        {
            CPanel panel = Tables.GetControlPanel(panelName);
            if (panel == null)
                return null;
            return new StatusOutputGroup { Outputs = panel.PanelLEDs, PkHash = panel.pkCPanelLEDHash, NameHash = panel.nameCPanelLEDHash,
                NewOutput = () => new CPanelLED(panel) };
        }

        /// <summary>
        /// &lt;GPI_outputs&gt;: one &lt;gpi_output_unit name="interface device"&gt; per unit, holding
        /// its &lt;gpi_output_entry&gt; outputs. The units are made by the interface device and
        /// virtual GPI port sections, which come first.
        /// </summary>
        private bool LoadSessionGPIOutputs(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            return LoadSessionStatusOutputs(reader, s, loadFileAsReadOnly, "GPI_outputs", "gpi_output_unit", "gpi_output_entry", FindGPIOutputGroup, ref ex);
        }

        /// <summary>
        /// Legacy &lt;gpi_output&gt; section, read in the shape of &lt;GPI_outputs&gt;.
        /// </summary>
        private bool LoadSessionGPIOutput(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            return LoadSessionStatusOutputs(reader, s, loadFileAsReadOnly, "gpi_output", "gpi_output_unit", "gpi_output_entry", FindGPIOutputGroup, ref ex);
        }

        /// <summary>
        /// &lt;LED_outputs&gt;: one &lt;control_panel_entry name="RCP device"&gt; per control panel,
        /// holding its &lt;led_entry&gt; outputs. The panels are made by the RCP interface devices.
        /// </summary>
        private bool LoadSessionLEDOutputs(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            return LoadSessionStatusOutputs(reader, s, loadFileAsReadOnly, "LED_outputs", "control_panel_entry", "led_entry", FindLEDOutputGroup, ref ex);
        }

        /// <summary>
        /// Legacy &lt;control_panel&gt; section, read in the shape of &lt;LED_outputs&gt;.
        /// </summary>
        private bool LoadSessionControlPanel(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            return LoadSessionStatusOutputs(reader, s, loadFileAsReadOnly, "control_panel", "control_panel_entry", "led_entry", FindLEDOutputGroup, ref ex);
        }

        /// <summary>
        /// Reads groups of GPI or LED outputs. A group whose unit or panel does not exist is
        /// skipped whole. Each output is inserted into its group when its entry closes.
        /// </summary>
        private bool LoadSessionStatusOutputs(XmlTextReader reader, string s, bool loadFileAsReadOnly, string sectionName, string groupTag,
            string entryTag, Func<string, StatusOutputGroup> findGroup, ref Exception ex)
        {
            DynamicTableGridView dtgv = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            StatusOutputGroup group = null;
            StatusIndicatorOutputs output = null;

            try
            {
                if (reader.Name == sectionName)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(sectionName);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;
                                if (elementName == groupTag)
                                {
                                    string groupName = reader.GetAttribute("name");
                                    group = findGroup(groupName);
                                    if (group == null || isEmptyElement)
                                    {
                                        if (group == null)
                                            Trace.Write("Cannot locate output owner " + groupName + " for <" + sectionName + ">.  Skipping...");
                                        group = null;
                                        reader.Skip();
                                    }
                                    else if (group.SortList == null || !ReadSectionSortAttributes(reader, dtgv, group.SortList))
                                        reader.ReadStartElement(elementName);
                                    continue;
                                }

                                reader.ReadStartElement(elementName);
                                if (isEmptyElement)
                                    continue;
                                if (elementName == entryTag && group != null)
                                {
                                    output = group.NewOutput();
                                    output.ReadOnly = loadFileAsReadOnly;
                                }
                                else if (output == null)
                                    reader.Skip();
                                else
                                {
                                    switch (elementName)
                                    {
                                        case "name":
                                            output.Name = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "address":
                                            output.Address = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "size":
                                            output.Size = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "control_style":
                                            output.ControlStyleName = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "tally_area":
                                            output.TallyArea = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "color":
                                            output.DisplayColor = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "send_virtual_output":
                                            output.SendVirtualOutput = Boolean.Parse(reader.ReadString());
                                            reader.ReadEndElement();
                                            break;
                                        case "raw_control":
                                            output.UserDefinedRawControl = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        default:
                                            Trace.Write("LoadSessionStatusOutputs: Unrecognized element <" + elementName + ">.  Skipping...");
                                            reader.Skip();
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == entryTag)
                                {
                                    if (output != null)
                                    {
                                        if (InsertTableMethodEx(s, group.Outputs, group.PkHash, group.NameHash, output) == TableOperationResult.CANCELLED)
                                            return false;
                                        output = null;
                                    }
                                }
                                else if (reader.Name == groupTag)
                                    group = null;
                                else if (reader.Name == sectionName)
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
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                ex = e;
            }
            return false;
        }

        private void SaveSessionGPIOutputs(XmlTextWriter writer)
        {
            DynamicTableGridView dtgv = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);

            writer.WriteStartElement("GPI_outputs");
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                if (unit != null && !unit.ReadOnly && !string.IsNullOrEmpty(unit.Name))
                {
                    writer.WriteStartElement("gpi_output_unit");
                    writer.WriteAttributeString("name", unit.Name);
                    WriteSectionSortAttributes(writer, dtgv, unit.GPIOutput);
                    foreach (GPIOutput output in unit.GPIOutput.GetUnsortedList())
                        WriteStatusOutput(writer, "gpi_output_entry", output);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private void SaveSessionLEDOutputs(XmlTextWriter writer)
        {
            writer.WriteStartElement("LED_outputs");
            foreach (CPanel panel in Tables.controlPanelList)
            {
                if (panel != null && !panel.ReadOnly && !string.IsNullOrEmpty(panel.Name))
                {
                    writer.WriteStartElement("control_panel_entry");
                    writer.WriteAttributeString("name", panel.Name);
                    foreach (CPanelLED led in panel.PanelLEDs)
                        WriteStatusOutput(writer, "led_entry", led);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one output unless it is read-only or unnamed. send_virtual_output is written for
        /// GPI outputs only.
        /// </summary>
        private void WriteStatusOutput(XmlTextWriter writer, string entryTag, StatusIndicatorOutputs output)
        {
            if (output != null && !output.ReadOnly && !string.IsNullOrEmpty(output.Name))
            {
                writer.WriteStartElement(entryTag);
                WriteXMLElementSet(writer, "name", output.Name);
                WriteXMLElementSet(writer, "address", output.Address);
                WriteXMLElementSet(writer, "size", output.Size);
                WriteXMLElementSet(writer, "control_style", output.ControlStyleName);
                WriteXMLElementSet(writer, "tally_area", output.TallyArea);
                WriteXMLElementSet(writer, "color", output.DisplayColor);
                if (output is GPIOutput)
                    WriteXMLElementSet(writer, "send_virtual_output", output.SendVirtualOutput.ToString());
                writer.WriteStartElement("raw_control");
                writer.WriteCData(output.UserDefinedRawControl);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        #endregion

        #region GPI and LED output parameter objects

        /// <summary>
        /// Same shape as destination_description: one &lt;controls&gt; per output, named
        /// "unit::output" (the form Tables.GetGPIOutput looks up), with its expression parameters.
        /// </summary>
        private void SaveSessionGPIOutputParameterObjects(XmlTextWriter writer)
        {
            writer.WriteStartElement("GPI_output_parameter_objects");
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                foreach (GPIOutput output in unit.GPIOutput)
                    WriteOutputParameterObjects(writer, unit.Name, output);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// As the GPI section, with LEDs named "panel::LED" (the form Tables.GetLEDOutput looks up).
        /// </summary>
        private void SaveSessionLEDOutputParameterObjects(XmlTextWriter writer)
        {
            writer.WriteStartElement("LED_output_parameter_objects");
            foreach (CPanel panel in Tables.controlPanelList)
            {
                foreach (CPanelLED led in panel.PanelLEDs)
                    WriteOutputParameterObjects(writer, panel.Name, led);
            }
            writer.WriteEndElement();
        }

        private void WriteOutputParameterObjects(XmlTextWriter writer, string ownerName, StatusIndicatorOutputs output)
        {
            if (output != null && !output.ReadOnly && !string.IsNullOrEmpty(output.Name))
            {
                writer.WriteStartElement("controls");
                WriteXMLElementSet(writer, "name", ownerName + "::" + output.PrimaryKey);
                WriteDescriptiveExpressionParams(writer, output.GetExpressionLevelParameters());
                writer.WriteEndElement();
            }
        }

        private bool LoadSessionGPIOutputParameterObjects(XmlTextReader reader, ref Exception ex)
        {
            return LoadSessionOutputParams(reader, "GPI_output_parameter_objects", Tables.GetGPIOutput, ref ex);
        }

        /// <summary>
        /// Legacy &lt;gpi_output_description&gt;, read in the shape of GPI_output_parameter_objects.
        /// </summary>
        private bool LoadSessionGPIOutputDescParams(XmlTextReader reader, ref Exception ex)
        {
            return LoadSessionOutputParams(reader, "gpi_output_description", Tables.GetGPIOutput, ref ex);
        }

        private bool LoadSessionLEDOutputParameterObjects(XmlTextReader reader, ref Exception ex)
        {
            return LoadSessionOutputParams(reader, "LED_output_parameter_objects", Tables.GetLEDOutput, ref ex);
        }

        /// <summary>
        /// Legacy &lt;LED_entry_description&gt;, read in the shape of LED_output_parameter_objects.
        /// </summary>
        private bool LoadSessionRCPDescParams(XmlTextReader reader, ref Exception ex)
        {
            return LoadSessionOutputParams(reader, "LED_entry_description", Tables.GetLEDOutput, ref ex);
        }

        /// <summary>
        /// Reapplies saved expression parameters to outputs that are already loaded, as
        /// LoadSessionDestinationDescParams does for destinations. Each &lt;name&gt; is looked up
        /// with findOutput; the parameters of a name that is not found are dropped.
        /// </summary>
        private bool LoadSessionOutputParams(XmlTextReader reader, string sectionName, Func<string, StatusIndicatorOutputs> findOutput, ref Exception ex)
        {
            StatusIndicatorOutputs output = null;

            try
            {
                if (reader.Name == sectionName)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(sectionName);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;
                                reader.ReadStartElement(elementName);
                                if (!isEmptyElement)
                                {
                                    switch (elementName)
                                    {
                                        case "name":
                                            output = findOutput(reader.ReadString());
                                            break;
                                        case "controls":
                                            break;
                                        case "descriptive_expression_params":
                                            string parameterName = "";
                                            string targetString = "";
                                            string parameterType = "";
                                            // Read in the order WriteDescriptiveExpressionParams writes.
                                            if (reader.Name == "parameter_name")
                                            {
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
                                            if (reader.Name == "node_type")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    parameterType = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }

                                            if (!String.IsNullOrEmpty(parameterName) && !String.IsNullOrEmpty(parameterType) && !String.IsNullOrEmpty(targetString))
                                            {
                                                DragDropObjectType ddType = NodeName.ConvertToDragDropType(parameterType);
                                                if (Version == "1.0")
                                                    targetString = SessionPatch.Patch_1_0_GPIInputObject(targetString, ddType);
                                                object target = frmTallySystem.GenerateTargetObject(targetString, ddType);
                                                if (output != null)
                                                {
                                                    DescriptiveExpression desc = output.GetExpressionLevelParameters();
                                                    if (desc.GetParameterHashTable().ContainsKey(parameterName))
                                                        desc.GetParameterHashTable().Remove(parameterName);
                                                    desc.ReassignParameter(parameterName, new InputParameter(target, parameterType), false);
                                                }
                                            }
                                            break;
                                        default:
                                            Trace.Write("LoadSessionOutputParams: Unrecognized element <" + elementName + ">.  Skipping...");
                                            reader.Skip();
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == sectionName)
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                if (reader.Name == "controls")
                                {
                                    // The description is rebuilt from the parameters just restored.
                                    if (output != null)
                                        output.GetExpressionLevelParameters().GetDescription();
                                    output = null;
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
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                ex = e;
            }
            return false;
        }

        #endregion

        #region Function keys, configuration upload, backup query types

        /// <summary>
        /// &lt;funcKey_assignment&gt;: one attribute-only &lt;funcKey key table_type parameters
        /// title/&gt; per entry of frmTallySystem.FuncKeyLookup. Keys in the file replace the
        /// assignment of the same key; other keys keep theirs.
        /// </summary>
        private bool LoadSessionFuncKeyAssignment(XmlTextReader reader, ref Exception ex)
        {
            return LoadSessionSimpleSection(reader, "funcKey_assignment", delegate (XmlTextReader r)
            {
                if (r.Name == "funcKey")
                {
                    Keys key = (Keys)Enum.Parse(typeof(Keys), r.GetAttribute("key"));
                    TableType tableType = (TableType)Enum.Parse(typeof(TableType), r.GetAttribute("table_type"));
                    frmTallySystem.FuncKeyLookup[key] = new FuncKeyLookupValue(tableType, r.GetAttribute("parameters"), r.GetAttribute("title"));
                }
                else
                    Trace.Write("LoadSessionFuncKeyAssignment: Unrecognized element <" + r.Name + ">.  Skipping...");
                r.Skip();
            }, ref ex);
        }

        private void SaveFunctionKeyAssignment(XmlTextWriter writer)
        {
            writer.WriteStartElement("funcKey_assignment");
            foreach (KeyValuePair<Keys, FuncKeyLookupValue> entry in frmTallySystem.FuncKeyLookup)
            {
                writer.WriteStartElement("funcKey");
                writer.WriteAttributeString("key", entry.Key.ToString());
                writer.WriteAttributeString("table_type", entry.Value.TypeTable.ToString());
                // A null text is left out, so it reads back as null.
                if (entry.Value.Parameters != null)
                    writer.WriteAttributeString("parameters", entry.Value.Parameters);
                if (entry.Value.TableTitle != null)
                    writer.WriteAttributeString("title", entry.Value.TableTitle);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// &lt;configuration_upload&gt;: what an upload to the TSI includes besides the configuration
        /// (Config.uploadDestinationDef, uploadInputNames, uploadOutputNames).
        /// </summary>
        private bool LoadSessionConfigurationUpload(XmlTextReader reader, ref Exception ex)
        {
            return LoadSessionSimpleSection(reader, "configuration_upload", delegate (XmlTextReader r)
            {
                string name = r.Name;
                string value = r.ReadElementString();
                if (value.Length == 0)
                    return;
                switch (name)
                {
                    case "destination_definitions":
                        Config.uploadDestinationDef = Boolean.Parse(value);
                        break;
                    case "input_names":
                        Config.uploadInputNames = Boolean.Parse(value);
                        break;
                    case "output_names":
                        Config.uploadOutputNames = Boolean.Parse(value);
                        break;
                    default:
                        Trace.Write("LoadSessionConfigurationUpload: Unrecognized element <" + name + ">.  Skipping...");
                        break;
                }
            }, ref ex);
        }

        private void SaveConfigurationUpload(XmlTextWriter writer)
        {
            writer.WriteStartElement("configuration_upload");
            WriteXMLElementSet(writer, "destination_definitions", Config.uploadDestinationDef.ToString());
            WriteXMLElementSet(writer, "input_names", Config.uploadInputNames.ToString());
            WriteXMLElementSet(writer, "output_names", Config.uploadOutputNames.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// &lt;backup_query_types&gt;: how TSISystem.RunBackupQuery looks for the TSI backups
        /// (Config.autoBackupQuery, UDPBackupQuery, TCPBackupQuery).
        /// </summary>
        private bool LoadSessionBackupQueryTypes(XmlTextReader reader, ref Exception ex)
        {
            return LoadSessionSimpleSection(reader, "backup_query_types", delegate (XmlTextReader r)
            {
                string name = r.Name;
                string value = r.ReadElementString();
                if (value.Length == 0)
                    return;
                switch (name)
                {
                    case "auto":
                        Config.autoBackupQuery = Boolean.Parse(value);
                        break;
                    case "udp":
                        Config.UDPBackupQuery = Boolean.Parse(value);
                        break;
                    case "tcp":
                        Config.TCPBackupQuery = Boolean.Parse(value);
                        break;
                    default:
                        Trace.Write("LoadSessionBackupQueryTypes: Unrecognized element <" + name + ">.  Skipping...");
                        break;
                }
            }, ref ex);
        }

        private void SaveSessionBackupQueryTypes(XmlTextWriter writer)
        {
            writer.WriteStartElement("backup_query_types");
            WriteXMLElementSet(writer, "auto", Config.autoBackupQuery.ToString());
            WriteXMLElementSet(writer, "udp", Config.UDPBackupQuery.ToString());
            WriteXMLElementSet(writer, "tcp", Config.TCPBackupQuery.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads a section of single elements: readChild is called with the reader on each child's
        /// start tag and must move past that child.
        /// </summary>
        private bool LoadSessionSimpleSection(XmlTextReader reader, string sectionName, Action<XmlTextReader> readChild, ref Exception ex)
        {
            try
            {
                if (reader.Name == sectionName)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(sectionName);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                                readChild(reader);
                            else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == sectionName)
                            {
                                reader.ReadEndElement();
                                return true;
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                        reader.Read();
                }
                else
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                ex = e;
            }
            return false;
        }

        #endregion
    }
}
