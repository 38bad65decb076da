/*
 * Loads and saves session XML for parallel interface devices with their GPI input aliases, for
 * destinations and their expression parameters, and writes or reads resource, control-expression
 * and source fields. Each loader walks an XmlTextReader forward and gathers one entry's child
 * values into locals or a fresh object. On that entry's end tag it hands the result to
 * AddParallelDeviceEntry or InsertTableMethod, and returns false at once if that reports
 * CANCELLED. Every loader returns true when it consumes its section's end tag; on any exception it
 * logs it, stores it in ex and returns false. The savers emit the element names the loaders
 * accept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace TallyConsoleApplication
{
    public partial class Session
    {
        /// <summary>
        /// Reads one interface device wrapper section, starting with the reader on its start tag,
        /// and stops after that wrapper's end tag. So the four wrappers written by
        /// SaveSessionInterfaceDevices need one call each. The string s is only passed on to
        /// AddParallelDeviceEntry. Returns false with ex unchanged on cancellation, and false with
        /// ex set on an exception.
        /// </summary>
        private bool LoadSessionInterfaceDevices(XmlTextReader reader, String s, bool loadFileAsReadOnly, ref Exception ex)
        {
            // Used as a prefix. StartsWith lets all four wrapper names match, such as
            // "interface_devices_RCP", and sectionName + "_entry" gives the entry tag
            // "interface_device_entry".
            String sectionName = "interface_device";
            // The locals from here to isTCP hold the fields of the entry being read. The string
            // fields and isTCP are reset to "" or false after each entry is built.
            ParallelInterfaceDeviceType type = ParallelInterfaceDeviceType.NONE;
            String name = null;
            String portName = null;
            String serial = null;
            String ipaddress = null;
            String size = null;
            bool isTCP = false;

            // Becomes true on an interface_device_entry start tag and false again after that entry
            // is built. Child elements seen while it is false are skipped, not parsed.
            bool gpiInputListItemFound = false;
            String gpiInputName = null;
            String gpiInputValue = null;
            String gpiInputColor = null;

            // Collects the aliases of the current entry. Once a device takes this list, a new
            // empty list replaces it, so two devices never share one alias list.
            SortableBindingList<GPIInputDefinition> gpiAliasList = new SortableBindingList<GPIInputDefinition>();

            // The device grid supplies the wrapper's sort attributes, and the GPI grid supplies
            // those of each gpi_input_definitions element, matching the grids that the savers use.
            DynamicTableGridView tableGridView = frmTallySystem.GetGridView(GridType.PARALLEL_DEVICE_INTERFACE);
            DynamicTableGridView gpiInDefTableGridView = frmTallySystem.GetGridView(GridType.GPI_INPUT_DEFINITIONS);

            try
            {
                // Any element name beginning with "interface_device" is accepted here. Any other
                // name throws, and the catch below turns that into a false result.
                if (reader.Name.StartsWith(sectionName))
                {
                    // An empty wrapper such as <interface_devices_RCP/> has no end tag, so it is
                    // just stepped over by Read further down and the method returns true.
                    if (!reader.IsEmptyElement)
                    {
                        // When ReadSectionSortAttributes returns false, ReadStartElement consumes
                        // the wrapper's start tag here instead.
                        string readerName = reader.Name;

                        switch (readerName)
                        {
                            case "interface_devices_4211":
                                if (!ReadSectionSortAttributes(reader, tableGridView, Tables.interfaceDevice4211List))
                                    reader.ReadStartElement(readerName);
                                break;
                            case "interface_devices_4212":
                                if (!ReadSectionSortAttributes(reader, tableGridView, Tables.interfaceDevice4212List))
                                    reader.ReadStartElement(readerName);
                                break;
                            case "interface_devices_RCP":
                                if (!ReadSectionSortAttributes(reader, tableGridView, Tables.interfaceDeviceRCPList))
                                    reader.ReadStartElement(readerName);
                                break;
                            case "interface_devices_VGPI":
                                if (!ReadSectionSortAttributes(reader, tableGridView, Tables.interfaceDeviceVGPIList))
                                    reader.ReadStartElement(readerName);
                                break;
                            // ReadStartElement throws when the current element's name differs from
                            // its argument. So this branch only succeeds for an element named
                            // exactly "interface_device", and any other prefixed name fails the
                            // load.
                            default:
                                reader.ReadStartElement(sectionName);
                                break;
                        }

                        // Each pass handles one node: a start tag, an end tag, or anything else
                        // (text, whitespace, comments), which is skipped.
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // The name and the empty flag are captured first because
                                // ReadStartElement moves the reader off this element.
                                string name2 = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;

                                // The alias container's sort attributes go to the GPI input grid.
                                // The alias elements themselves are read in the
                                // gpi_input_definitions case of the switch below.
                                if (name2 == "gpi_input_definitions")
                                {
                                    if (!ReadSectionSortAttributes(reader, gpiInDefTableGridView, gpiAliasList))
                                        reader.ReadStartElement(name2);
                                }
                                else
                                    reader.ReadStartElement(name2);
                                // A self-closing element has no content, so nothing more is read.
                                // This includes an empty <interface_device_entry/>, which never
                                // sets the entry flag and so never builds a device.
                                if (!isEmptyElement)
                                {
                                    if (name2 == sectionName + "_entry")
                                    {
                                        gpiInputListItemFound = true;
                                    }
                                    else
                                    {
                                        // Outside an entry, Skip moves past the node that follows
                                        // the start tag just consumed.
                                        if (!gpiInputListItemFound)
                                            reader.Skip();
                                        else
                                            switch (name2)
                                            {
                                                case "device_type":
                                                    // Enum.Parse throws on a name that is not a
                                                    // ParallelInterfaceDeviceType member. The catch then
                                                    // ends the whole load with false.
                                                    type = (ParallelInterfaceDeviceType)Enum.Parse(typeof(ParallelInterfaceDeviceType), reader.ReadString());
                                                    reader.ReadEndElement();
                                                    break;
                                                case "name":
                                                    name = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "port_name":
                                                    portName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "serial":
                                                    serial = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "ip_address":
                                                    ipaddress = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "tcp":
                                                    // ReadContentAsBoolean accepts only the XML boolean
                                                    // forms "true", "false", "1" and "0". This is why
                                                    // the saver lowercases the value it writes.
                                                    isTCP = reader.ReadContentAsBoolean();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "size":
                                                    size = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                // The address_block text is read and dropped, so the
                                                // file can still carry this element without failing
                                                // the load.
                                                case "address_block":
                                                    reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "gpi_input_definitions":
                                                    // The saver writes each alias as a self-closing
                                                    // element holding only attributes. Because of that,
                                                    // one Read after the three attributes moves to the
                                                    // next sibling, and the loop ends at the first node
                                                    // not named "alias".
                                                    while (reader.Name == "alias")
                                                    {
                                                        // Each attribute is reached with MoveToAttribute and
                                                        // its text node is read with ReadAttributeValue, so
                                                        // Value holds that attribute's text.
                                                        reader.MoveToAttribute("name");
                                                        reader.ReadAttributeValue();
                                                        gpiInputName = reader.Value;

                                                        reader.MoveToAttribute("gpi_input");
                                                        reader.ReadAttributeValue();
                                                        gpiInputValue = reader.Value;

                                                        reader.MoveToAttribute("color");
                                                        reader.ReadAttributeValue();
                                                        gpiInputColor = reader.Value;
                                                        reader.Read();

                                                        // An alias is kept when it has a name or an input
                                                        // value. One with both empty is dropped whatever its
                                                        // color.
                                                        if (!string.IsNullOrEmpty(gpiInputName) || !string.IsNullOrEmpty(gpiInputValue))
                                                        {
                                                            GPIInputDefinition gpiAlias = new GPIInputDefinition();
                                                            gpiAlias.Name = gpiInputName;
                                                            gpiAlias.Value = gpiInputValue;
                                                            gpiAlias.SelectedColor = gpiInputColor;
                                                            gpiAlias.ReadOnly = loadFileAsReadOnly;
                                                            gpiAliasList.Add(gpiAlias);
                                                        }
                                                    }
                                                    // Consumes </gpi_input_definitions> once the alias
                                                    // loop has stopped on it.
                                                    reader.ReadEndElement();
                                                    break;
                                                default:
                                                    // An unknown child is logged with this method's name
                                                    // and skipped, so the rest of the entry still loads.
                                                    Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + name2 + ">.  Skipping...");
                                                    reader.Skip();
                                                    break;
                                            }
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // The entry's end tag is where its device is built. The kind of
                                // device depends on the device_type read earlier in the entry.
                                if (reader.Name == sectionName + "_entry")
                                {
                                    // If the entry's start tag was never seen, this end tag only
                                    // gets consumed below and builds nothing.
                                    if (gpiInputListItemFound)
                                    {
                                        if (type == ParallelInterfaceDeviceType.PARALLEL_4211)
                                        {
                                            Parallel4211Device port = new Parallel4211Device();
                                            port.ReadOnly = loadFileAsReadOnly;
                                            port.Name = name;
                                            port.PortName = portName;
                                            port.Size = size;

                                            // The alias list becomes the device's table, and both
                                            // lookups are filled: one by PrimaryKey and one by
                                            // PrimaryName. If two aliases share a key or name, the
                                            // later one wins in that lookup.
                                            if (gpiAliasList.Count > 0)
                                            {
                                                port.GPIInputDefTable = gpiAliasList;
                                                foreach (GPIInputDefinition gii in gpiAliasList)
                                                {
                                                    port.GetGPIInputDefHash()[gii.PrimaryKey] = gii;
                                                    port.GetGPIInputDefNameHash()[gii.PrimaryName] = new Tables.NameKey { Name = gii.PrimaryName, Entry = gii };
                                                }
                                                gpiAliasList = new SortableBindingList<GPIInputDefinition>();
                                            }
                                            // A cancelled add ends the whole load with false.
                                            // Devices added before this one stay added.
                                            if (AddParallelDeviceEntry(s, type, port, loadFileAsReadOnly) == TableOperationResult.CANCELLED) return false;

                                            // Addresses are worked out only after the device is
                                            // added. Values are 1-based offsets from
                                            // MinAddressRange: with MinAddressRange 100 and Value
                                            // "5", Address becomes "104". A value that is not
                                            // numeric leaves Address unchanged.
                                            if (port.GPIInputDefTable != null)
                                            {
                                                foreach (GPIInputDefinition gii in port.GPIInputDefTable)
                                                {
                                                    if (!string.IsNullOrEmpty(gii.Value) && Utils.IsNumeric(gii.Value))
                                                            gii.Address = (port.MinAddressRange + Convert.ToInt32(gii.Value) - 1).ToString();
                                                }
                                            }
                                        } 
                                        else if (type == ParallelInterfaceDeviceType.PARALLEL_4212)
                                        {
                                            // Unlike the 4211 device, the 4212 device also takes
                                            // the IP address and the TCP flag.
                                            Parallel4212Device port = new Parallel4212Device();
                                            port.ReadOnly = loadFileAsReadOnly;
                                            port.Name = name;
                                            port.PortName = portName;
                                            port.ParallelIPAddress = ipaddress;
                                            port.Size = size;
                                            port.IsTCP = isTCP;
                                            // Only sizes "16", "48" and "80" set a TXI type. Any
                                            // other size leaves ParallelTXIType as the new device
                                            // has it.
                                            if (size == "48") port.ParallelTXIType = "TXI-48";
                                            else if (size == "80") port.ParallelTXIType = "TXI-80";
                                            else if (size == "16") port.ParallelTXIType = "TXI-16";

                                            // The aliases move to the device the same way as for
                                            // the 4211 device, and the list is then replaced for
                                            // the next entry.
                                            if (gpiAliasList.Count > 0)
                                            {
                                                port.GPIInputDefTable = gpiAliasList;
                                                foreach (GPIInputDefinition gii in gpiAliasList)
                                                {
                                                    port.GetGPIInputDefHash()[gii.PrimaryKey] = gii;
                                                    port.GetGPIInputDefNameHash()[gii.PrimaryName] = new Tables.NameKey { Name = gii.PrimaryName, Entry = gii };
                                                }
                                                gpiAliasList = new SortableBindingList<GPIInputDefinition>();
                                            }
                                            // The same cancel rule applies as for the 4211 device:
                                            // false stops the load at once.
                                            if (AddParallelDeviceEntry(s, type, port, loadFileAsReadOnly) == TableOperationResult.CANCELLED) return false;

                                            // The address mapping is the same as for the 4211
                                            // device. It uses this device's MinAddressRange after
                                            // the add.
                                            if (port.GPIInputDefTable != null)
                                            {
                                                foreach (GPIInputDefinition gii in port.GPIInputDefTable)
                                                {
                                                    if (!string.IsNullOrEmpty(gii.Value) && Utils.IsNumeric(gii.Value))
                                                        gii.Address = (port.MinAddressRange + Convert.ToInt32(gii.Value) - 1).ToString();
                                                }
                                            }
                                        }
                                        else if (type == ParallelInterfaceDeviceType.RCP)
                                        {
                                            // An RCP device carries a serial number and no IP
                                            // address. This matches the saver, which writes serial
                                            // only for RCP and ip_address only for the other
                                            // types.
                                            RCPDevice port = new RCPDevice();
                                            port.ReadOnly = loadFileAsReadOnly;
                                            port.Name = name;
                                            port.PortName = portName;
                                            port.Serial = serial;
                                            port.Size = size;

                                            if (gpiAliasList.Count > 0)
                                            {
                                                port.GPIInputDefTable = gpiAliasList;
                                                foreach (GPIInputDefinition gii in gpiAliasList)
                                                {
                                                    port.GetGPIInputDefHash()[gii.PrimaryKey] = gii;
                                                    port.GetGPIInputDefNameHash()[gii.PrimaryName] = new Tables.NameKey { Name = gii.PrimaryName, Entry = gii };
                                                }
                                                gpiAliasList = new SortableBindingList<GPIInputDefinition>();
                                            }
                                            // Cancellation stops the load the same way for RCP
                                            // devices.
                                            if (AddParallelDeviceEntry(s, type, port, loadFileAsReadOnly) == TableOperationResult.CANCELLED) return false;

                                            // The RCP aliases get addresses from the same 1-based
                                            // offset rule.
                                            if (port.GPIInputDefTable != null)
                                            {
                                                foreach (GPIInputDefinition gii in port.GPIInputDefTable)
                                                {
                                                    if (!string.IsNullOrEmpty(gii.Value) && Utils.IsNumeric(gii.Value))
                                                        gii.Address = (port.MinAddressRange + Convert.ToInt32(gii.Value) - 1).ToString();
                                                }
                                            }
                                        }
                                        else if (type == ParallelInterfaceDeviceType.VIRTUAL_GPI)
                                        {
                                            // A virtual GPI entry either becomes a new device or
                                            // is matched to an interface unit that already exists.
                                            VirtualGPIDevice port = null;
                                            GPIOutputUnit gpiOutUnit = null;
                                            port = new VirtualGPIDevice();
                                            port.ReadOnly = loadFileAsReadOnly;
                                            port.Name = name;
                                            port.Size = size;
                                            port.PortName = portName;
                                            port.ParallelIPAddress = ipaddress;

                                            bool vgpiCreationNeeded = true;
                                            // An existing GPI output unit with the same name is
                                            // reused if its port is a virtual GPI over TCP/IP or
                                            // serial. The freshly built device and its name, size,
                                            // port and IP values are then dropped, and the unit's
                                            // interface unit is cast to VirtualGPIDevice.
                                            gpiOutUnit = Tables.GetGPIOutputUnit(name);
                                            if (gpiOutUnit != null && (gpiOutUnit.InterfaceUnit.Port.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || gpiOutUnit.InterfaceUnit.Port.Type == PortDeviceType.VIRTUAL_GPI_SERIAL))
                                            {
                                                port = (VirtualGPIDevice)gpiOutUnit.InterfaceUnit;
                                                vgpiCreationNeeded = false;
                                            }

                                            // The aliases from the file go onto whichever device
                                            // was chosen, so a reused unit takes on this entry's
                                            // aliases.
                                            if (gpiAliasList.Count > 0)
                                            {
                                                port.GPIInputDefTable = gpiAliasList;
                                                foreach (GPIInputDefinition gii in gpiAliasList)
                                                {
                                                    port.GetGPIInputDefHash()[gii.PrimaryKey] = gii;
                                                    port.GetGPIInputDefNameHash()[gii.PrimaryName] = new Tables.NameKey { Name = gii.PrimaryName, Entry = gii };
                                                }
                                                gpiAliasList = new SortableBindingList<GPIInputDefinition>();
                                            }

                                            // Only a newly built device is added. A reused one is
                                            // already held by its output unit and is not added a
                                            // second time.
                                            if (vgpiCreationNeeded)
                                            {
                                                if (AddParallelDeviceEntry(s, type, port, loadFileAsReadOnly) == TableOperationResult.CANCELLED) return false;
                                            }

                                            // Addresses are computed against the chosen device's
                                            // MinAddressRange, so a reused unit keeps its own
                                            // range.
                                            if (port.GPIInputDefTable != null)
                                            {
                                                foreach (GPIInputDefinition gii in port.GPIInputDefTable)
                                                {
                                                    if (!string.IsNullOrEmpty(gii.Value) && Utils.IsNumeric(gii.Value))
                                                        gii.Address = (port.MinAddressRange + Convert.ToInt32(gii.Value) - 1).ToString();
                                                }
                                            }
                                        }
                                        // The fields are cleared to "" rather than null, so the
                                        // next entry does not inherit them if its file entry
                                        // leaves them out.
                                        serial = "";
                                        name = "";
                                        portName = "";
                                        size = "";
                                        ipaddress = "";
                                        gpiInputListItemFound = false;
                                        isTCP = false;
                                    }
                                }
                                else if (reader.Name.StartsWith(sectionName))
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                // Consumes the remaining end tags, including the entry's own end
                                // tag after its device was built, and the end tags of children
                                // that the cases above left open.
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
                // Reached after an empty wrapper, or when the input ends before the wrapper's end
                // tag.
                return true;
            }
            catch (Exception reassignEx)
            {
                // Any exception here, including one thrown by AddParallelDeviceEntry, is logged
                // and given back through ex. The caller can tell it from a cancellation, which
                // returns false with ex left as it was.
                Trace.WriteException(reassignEx);
                ex = reassignEx;
                return false;
            }
        }

        /// <summary>
        /// Writes the four wrappers that LoadSessionInterfaceDevices reads. Their sort attributes
        /// come from the device grid, matching the grid that the loader gives to
        /// ReadSectionSortAttributes.
        /// </summary>
        private void SaveSessionInterfaceDevices(XmlTextWriter writer)
        {
            DynamicTableGridView gpiInDefTableGridView = frmTallySystem.GetGridView(GridType.PARALLEL_DEVICE_INTERFACE);

            writer.WriteStartElement("interface_devices_4211");
            WriteSectionSortAttributes(writer, gpiInDefTableGridView, Tables.interfaceDevice4211List);
            // GetUnsortedList writes the devices in their stored order. The grid's sort order goes
            // separately into the wrapper's attributes.
            foreach (ParallelInterfaceDevice p in Tables.interfaceDevice4211List.GetUnsortedList())
                SaveSessionInterfaceDevice(writer, p);
            writer.WriteEndElement();

            writer.WriteStartElement("interface_devices_4212");
            WriteSectionSortAttributes(writer, gpiInDefTableGridView, Tables.interfaceDevice4212List);
            foreach (ParallelInterfaceDevice p in Tables.interfaceDevice4212List.GetUnsortedList())
                SaveSessionInterfaceDevice(writer, p);
            writer.WriteEndElement();

            writer.WriteStartElement("interface_devices_RCP");
            WriteSectionSortAttributes(writer, gpiInDefTableGridView, Tables.interfaceDeviceRCPList);
            foreach (ParallelInterfaceDevice p in Tables.interfaceDeviceRCPList.GetUnsortedList())
                SaveSessionInterfaceDevice(writer, p);
            writer.WriteEndElement();

            writer.WriteStartElement("interface_devices_VGPI");
            WriteSectionSortAttributes(writer, gpiInDefTableGridView, Tables.interfaceDeviceVGPIList);
            foreach (ParallelInterfaceDevice p in Tables.interfaceDeviceVGPIList.GetUnsortedList())
                SaveSessionInterfaceDevice(writer, p);

            // The VGPI wrapper also gets the virtual GPI interface units held by GPI output units.
            // On load these match an output unit by name and are reused instead of added again.
            foreach (GPIOutputUnit gpiOutputUnit in Tables.gpiOutList)
            {
                if(gpiOutputUnit.InterfaceUnit.DeviceType == ParallelInterfaceDeviceType.VIRTUAL_GPI)
                {
                    SaveSessionInterfaceDevice(writer, gpiOutputUnit.InterfaceUnit);
                }
            }
            // Closes interface_devices_VGPI, which stays open through both loops above.
            writer.WriteEndElement();
            return;
        }

        /// <summary>
        /// Writes one interface_device_entry with the children that LoadSessionInterfaceDevices
        /// parses.
        /// </summary>
        private void SaveSessionInterfaceDevice(XmlTextWriter writer, ParallelInterfaceDevice device)
        {
            DynamicTableGridView gpiInDefTableGridView = frmTallySystem.GetGridView(GridType.GPI_INPUT_DEFINITIONS);

            // Read-only devices, which are the ones loaded with loadFileAsReadOnly, and devices
            // with no name are not written.
            if (!device.ReadOnly && !string.IsNullOrEmpty(device.Name))
            {
                writer.WriteStartElement("interface_device_entry");
                WriteXMLElementSet(writer, "device_type", device.DeviceType.ToString());
                WriteXMLElementSet(writer, "name", device.Name);

                if (device.DeviceType == ParallelInterfaceDeviceType.RCP)
                    WriteXMLElementSet(writer, "serial", device.Serial);

                WriteXMLElementSet(writer, "port_name", device.PortName);

                if (device.DeviceType != ParallelInterfaceDeviceType.RCP)
                    WriteXMLElementSet(writer, "ip_address", device.ParallelIPAddress);

                // bool.ToString gives "True" or "False". Lowercasing gives the form that
                // ReadContentAsBoolean accepts on load.
                WriteXMLElementSet(writer, "tcp", device.IsTCP.ToString().ToLower());

                WriteXMLElementSet(writer, "size", device.Size);
                // The alias container is written even when it holds no aliases. Its sort
                // attributes come from the GPI input grid, the same grid the loader uses.
                writer.WriteStartElement("gpi_input_definitions");
                    WriteSectionSortAttributes(writer, gpiInDefTableGridView, device.GPIInputDefTable);
                    foreach (GPIInputDefinition gii in device.GPIInputDefTable.GetUnsortedList())
                    {
                        // Writing only attributes makes each alias self-closing. The loader relies
                        // on this by calling Read once per alias.
                        writer.WriteStartElement("alias");
                            writer.WriteStartAttribute("name");
                                writer.WriteString(gii.Name);
                            writer.WriteEndAttribute();
                            writer.WriteStartAttribute("gpi_input");
                                writer.WriteString(gii.Value);
                            writer.WriteEndAttribute();
                            writer.WriteStartAttribute("color");
                                writer.WriteString(gii.SelectedColor);
                            writer.WriteEndAttribute();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return;
        }

        /// <summary>
        /// The order here matches the fixed order in which ReadSourceProperties checks its
        /// elements, from name through redirect_modified. An element out of that order would not be
        /// read there.
        /// </summary>
        private void WriteResourceItem(XmlTextWriter writer, ResourceItem ri)
        {
            WriteXMLElementSet(writer, "name", ri.Name);
            // The short and long names go into CDATA, so characters such as < and & are kept as
            // written. WriteCData throws if the text contains "]]>".
            writer.WriteStartElement("short_name");
            writer.WriteCData(ri.ShortName);
            writer.WriteEndElement();
            writer.WriteStartElement("long_name");
            writer.WriteCData(ri.LongName);
            writer.WriteEndElement();
            WriteXMLElementSet(writer, "styleA", ri.StyleA);
            WriteXMLElementSet(writer, "styleB", ri.StyleB);
            WriteXMLElementSet(writer, "input_type", ri.InputType);
            // bool.ToString writes "True" or "False". Boolean.Parse in ReadSourceProperties
            // ignores case, so both read back.
            WriteXMLElementSet(writer, "reentry_modified", ri.ReentryModified.ToString());
            WriteXMLElementSet(writer, "redirect", ri.RedirectStyle);
            WriteXMLElementSet(writer, "redirect_modified", ri.RedirectModified.ToString());
            return;
        }

        /// <summary>
        /// Writes a control style's name, then five CDATA fields, so expression text with markup
        /// characters is kept as written.
        /// </summary>
        private void WriteControlExpression(XmlTextWriter writer, ControlExpression ce)
        {
            WriteXMLElementSet(writer, "control_style", ce.Name);
            writer.WriteStartElement("control_expression");
            writer.WriteCData(ce.Expression);
            writer.WriteEndElement();
            writer.WriteStartElement("secondary_control_expression");
            writer.WriteCData(ce.SecondaryExpression);
            writer.WriteEndElement();
            writer.WriteStartElement("control_description");
            writer.WriteCData(ce.Description);
            writer.WriteEndElement();
            writer.WriteStartElement("secondary_control_description");
            writer.WriteCData(ce.SecondaryDescription);
            writer.WriteEndElement();
            writer.WriteStartElement("tally_mapper_input_label");
            writer.WriteCData(ce.TallyMapperInputLabel);
            writer.WriteEndElement();
            writer.WriteStartElement("comment");
            writer.WriteCData(ce.Comment);
            writer.WriteEndElement();
            return;
        }

        /// <summary>
        /// Writes one expression_params element for each parameter, with the name, target and node
        /// type as attributes. Keys starting with "%" are left out, and the elements come out in
        /// whatever order the parameter table enumerates.
        /// </summary>
        private void WriteParameterObjects(XmlTextWriter writer, DescriptiveExpression control)
        {
            if (control != null)
            {
                IDictionaryEnumerator en = control.GetParameterHashTable().GetEnumerator();
                while (en.MoveNext())
                {
                    if (!en.Key.ToString().StartsWith("%"))
                    {
                        InputParameter param = (InputParameter)en.Value;

                        writer.WriteStartElement("expression_params");
                        writer.WriteStartAttribute("parameter_name");
                        writer.WriteValue(en.Key.ToString());
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("target");
                        // A parameter with no object reference is written with an empty target,
                        // not left out.
                        writer.WriteValue(param.objectReference == null? "" : param.objectReference.ToString());
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("node_type");
                        writer.WriteValue(param.objectType);
                        writer.WriteEndAttribute();
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Like WriteParameterObjects, but it also leaves out parameters whose target is a
        /// TallyMapInputParameterObject. It writes the three values as child elements, in the order
        /// that LoadSessionDestinationDescParams checks for them.
        /// </summary>
        private void WriteDescriptiveExpressionParams(XmlTextWriter writer, DescriptiveExpression control)
        {
            if (control != null)
            {
                IDictionaryEnumerator en = control.GetParameterHashTable().GetEnumerator();
                while (en.MoveNext())
                {
                    if (!en.Key.ToString().StartsWith("%"))
                    {
                        InputParameter param = (InputParameter)en.Value;
                        if (!(param.objectReference is TallyMapInputParameterObject))
                        {
                            writer.WriteStartElement("descriptive_expression_params");
                            WriteXMLElementSet(writer, "parameter_name", en.Key.ToString());
                            WriteXMLElementSet(writer, "target", param.objectReference == null ? "" : param.objectReference.ToString());
                            WriteXMLElementSet(writer, "node_type", param.objectType);
                            writer.WriteEndElement();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the single "destination" section into Tables.destList. Each destination_entry
        /// becomes a Destination, which InsertTableMethod adds when the entry's end tag is reached.
        /// </summary>
        private bool LoadSessionDestination(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            Destination d = null;
            String sectionName = "destination";

            TableOperationResult result = TableOperationResult.NONE;
            DynamicTableGridView tableGridView = frmTallySystem.GetGridView(GridType.DESTINATION);

            try
            {
                // Unlike the device loader, this needs the exact name "destination", and it always
                // offers the section's sort attributes to the destination grid.
                if (reader.Name == sectionName)
                {
                    if(!reader.IsEmptyElement)
                    {
                        if(!ReadSectionSortAttributes(reader, tableGridView, Tables.destList))
                            reader.ReadStartElement(sectionName);
                            
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;
                                reader.ReadStartElement(name);
                                if (!isEmptyElement)
                                {
                                    switch (name)
                                    {
                                        case "destination_entry":
                                            // A new Destination starts at each entry start tag.
                                            // Fields that come before any entry find d null and
                                            // are skipped.
                                            d = new Destination();
                                            d.ReadOnly = loadFileAsReadOnly;
                                            break;
                                        default:
                                            if (d == null)
                                            {
                                                reader.Skip();
                                                break;
                                            }
                                            else
                                            {
                                                switch (name)
                                                {
                                                    case "name":
                                                        d.Name = reader.ReadString();
                                                        reader.ReadEndElement();
                                                        break;
                                                    // short_name, long_name, styleA and styleB are read
                                                    // and dropped. SaveSessionDestination does not write
                                                    // them.
                                                    case "short_name":
                                                        reader.ReadString();
                                                        reader.ReadEndElement();
                                                        break;
                                                    case "long_name":
                                                        reader.ReadString();
                                                        reader.ReadEndElement();
                                                        break;
                                                    case "styleA":
                                                        reader.ReadString();
                                                        reader.ReadEndElement();
                                                        break;
                                                    case "styleB":
                                                        reader.ReadString();
                                                        reader.ReadEndElement();
                                                        break;
                                                    case "control_style":
                                                        String styleName = reader.ReadString();
                                                        d.ControlStyleName = styleName;
                                                        reader.ReadEndElement();
                                                        break;
                                                    case "device_output":
                                                        d.DeviceOutput = reader.ReadString();
                                                        reader.ReadEndElement();
                                                        break;
                                                    case "raw_control":
                                                        d.UserDefinedRawControl = reader.ReadString();
                                                        reader.ReadEndElement();
                                                        break;
                                                    // These two cases call ReadEndElement right after
                                                    // the start tag, so the elements must have no
                                                    // content. Any content makes ReadEndElement throw,
                                                    // and the load ends with false.
                                                    case "dependent_gpis":
                                                        reader.ReadEndElement();
                                                        break;
                                                    case "dependent_umds":
                                                        reader.ReadEndElement();
                                                        break;
                                                    default:
                                                        Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + name + ">.  Skipping...");
                                                        reader.Skip();
                                                        break;
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // Inserts into the unfiltered list, so a filter active in the grid
                                // does not hide the new entry. Clearing d stops stray fields after
                                // the entry from touching it.
                                if (reader.Name == "destination_entry")
                                {
                                    if (d != null)
                                    {
                                        result = InsertTableMethod(s, Tables.destList.GetUnfilteredList(), d);
                                        if (result == TableOperationResult.CANCELLED) return false;
                                        d = null;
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
            catch (Exception reassignEx)
            {
                Trace.WriteException(reassignEx);
                ex = reassignEx;
                return false;
            }
        }

        /// <summary>
        /// Walks the grid's bound list, which must be a SortableBindingList&lt;Destination&gt;, in
        /// its unsorted order. The sort attributes come from Tables.destList.
        /// </summary>
        private void SaveSessionDestination(XmlTextWriter writer, DynamicTableGridView tgv)
        {
            writer.WriteStartElement("destination");
            WriteSectionSortAttributes(writer, tgv, Tables.destList);
            foreach (Destination d in ((SortableBindingList<Destination>)tgv.DataSource).GetUnsortedList())
            {
                if (d != null && !d.ReadOnly && !string.IsNullOrEmpty(d.Name))
                {
                    // A destination whose DeviceOutput begins with DADeviceName and "::" is left
                    // out. For example, if DADeviceName were "Dev", an output "Dev::out1" would
                    // not be saved.
                    if (!string.IsNullOrEmpty(d.DeviceOutput) && d.DeviceOutput.StartsWith(DADeviceName + "::")) { continue; } //Hide DA referenced destinations
                    writer.WriteStartElement("destination_entry");
                    WriteXMLElementSet(writer, "name", d.Name);
                    // The original style control's name is written when it has one. Otherwise the
                    // destination's own ControlStyleName is used, and the loader reads either back
                    // into ControlStyleName.
                    String s = d.GetOriginalStyleControl().ControlStyleName;
                    if(s == null) s = d.ControlStyleName;
                    WriteXMLElementSet(writer, "control_style", s);
                    WriteXMLElementSet(writer, "device_output", d.DeviceOutput);
                    // raw_control goes into CDATA. The loader's ReadString returns CDATA text, so
                    // the content reads back as written.
                    writer.WriteStartElement("raw_control");
                    writer.WriteCData(d.UserDefinedRawControl);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            return;
        }

        /// <summary>
        /// Writes one controls block for each saved destination, taken from Tables.destList with
        /// the same filters as SaveSessionDestination. The name comes before the parameters because
        /// the loader looks the destination up by that name before applying them.
        /// </summary>
        private void SaveSessionDestinationParameterObjects(XmlTextWriter writer)
        {
            writer.WriteStartElement("destination_description");
            foreach (Destination d in Tables.destList)
            {
                if (d != null && !d.ReadOnly && !string.IsNullOrEmpty(d.Name))
                {
                    if (!string.IsNullOrEmpty(d.DeviceOutput) && d.DeviceOutput.StartsWith(DADeviceName + "::")) { continue; } //Hide DA reference

                    writer.WriteStartElement("controls");
                    WriteXMLElementSet(writer, "name", d.Name);
                    WriteDescriptiveExpressionParams(writer, d.GetExpressionLevelParameters());
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads destination_description as a flat stream of nodes. A name element selects the
        /// destination through Tables.GetDestinationEntry, and each descriptive_expression_params
        /// after it replaces one parameter of that destination's expression. So the destinations
        /// must already be loaded, or their parameters are dropped.
        /// </summary>
        private bool LoadSessionDestinationDescParams(XmlTextReader reader, ref Exception ex)
        {
            Destination dest = null;
            String destName = null;
            String sectionName = "destination_description";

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
                                string name = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;

                                reader.ReadStartElement(name);

                                if (!isEmptyElement)
                                {
                                    switch (name)
                                    {
                                        // The name's end tag is left for the end-tag branch below
                                        // to consume. If no destination has this name, dest is
                                        // null and the block's parameters are read but not
                                        // applied.
                                        case "name":
                                            destName = reader.ReadString();
                                            dest = Tables.GetDestinationEntry(destName);
                                            break;
                                        // A controls start tag needs no action. Its end tag is
                                        // handled below, after all of its parameters are applied.
                                        case "controls":
                                            break;
                                        case "descriptive_expression_params":
                                            String target = "";
                                            String nodeType = "";
                                            String paramName = "";

                                            // The three children are checked one after another in
                                            // the order the saver writes them. A missing child
                                            // just falls through to the next check, and a
                                            // self-closing one is consumed while its value stays
                                            // "".
                                            if (reader.Name == "parameter_name")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    paramName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }
                                            if (reader.Name == "target")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    target = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }
                                            if (reader.Name == "node_type")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    nodeType = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }

                                            // All three values must be non-empty. For example, a
                                            // parameter saved with no object reference has an
                                            // empty target and is ignored here.
                                            if (!string.IsNullOrEmpty(paramName) && !string.IsNullOrEmpty(nodeType) && !string.IsNullOrEmpty(target))
                                            {
                                                DragDropObjectType ddot = NodeName.ConvertToDragDropType(nodeType);
                                                // Files marked as version "1.0" get their target
                                                // text rewritten by the patch before the object is
                                                // built from it.
                                                if (Version == "1.0")
                                                {
                                                    target = SessionPatch.Patch_1_0_GPIInputObject(target, ddot);
                                                }
                                                Object targetObject = frmTallySystem.GenerateTargetObject(target, ddot);
                                                if (dest != null)
                                                {
                                                    DescriptiveExpression d = dest.GetExpressionLevelParameters();
                                                    InputParameter ip = new InputParameter();
                                                    ip.objectReference = targetObject;
                                                    ip.objectType = nodeType;
                                                    // Any old entry under this name is removed before
                                                    // ReassignParameter, so the parameter loaded from
                                                    // the file takes its place.
                                                    if (d.GetParameterHashTable().ContainsKey(paramName))
                                                        d.GetParameterHashTable().Remove(paramName);
                                                    d.ReassignParameter(paramName, ip, false);
                                                }
                                            }

                                            break;
                                        default:
                                            Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + name + ">.  Skipping...");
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
                                else if (reader.Name == "controls")
                                {
                                    if (dest != null)
                                    {
                                        DescriptiveExpression expresion = dest.GetExpressionLevelParameters();
                                        expresion.GetDescription();
                                    }
                                }
                                // Consumes every end tag other than the section's, including those
                                // of controls, name and the parameter elements.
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
            catch (Exception reassignEx)
            {
                Trace.WriteException(reassignEx);
                ex = reassignEx;
                return false;
            }
        }

        /// <summary>
        /// Fills an Interconnect from optional name, signal_origin and tally_type elements, checked
        /// in that fixed order. The tally_type value is read and dropped. The reader is left on the
        /// first node it does not recognise, for the caller to handle, and the method returns true
        /// even if none of the three was present.
        /// </summary>
        private bool ReadSignalProperties(XmlTextReader reader, ref Exception ex, Interconnect path)
        {
            try
            {
                if (reader.Name == "name")
                {
                    if (!reader.IsEmptyElement)
                    {
                        path.Name = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "signal_origin")
                {
                    if (!reader.IsEmptyElement)
                    {
                        path.OriginName = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "tally_type")
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                return true;
            }
            catch (Exception reassignEx)
            {
                Trace.WriteException(reassignEx);
                ex = reassignEx;
                return false;
            }
        }

        /// <summary>
        /// Fills a Source from its optional child elements, checked one by one in the order that
        /// WriteResourceItem writes them, followed by dependent_umds, dependent_gpis and priority.
        /// Any element out of this order is left for the caller.
        /// </summary>
        private bool ReadSourceProperties(XmlTextReader reader, ref Exception ex, Source src)
        {
            try
            {
                if (reader.Name == "name")
                {
                    if (!reader.IsEmptyElement)
                    {
                        src.Name = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "short_name")
                {
                    if (!reader.IsEmptyElement)
                    {
                        src.ShortName = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "long_name")
                {
                    if (!reader.IsEmptyElement)
                    {
                        src.LongName = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "styleA")
                {
                    if (!reader.IsEmptyElement)
                    {
                        src.StyleA = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "styleB")
                {
                    if (!reader.IsEmptyElement)
                    {
                        src.StyleB = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "input_type")
                {
                    if (!reader.IsEmptyElement)
                    {
                        src.InputType = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "reentry_modified")
                {
                    if (!reader.IsEmptyElement)
                    {
                        // Boolean.Parse accepts "True" or "false" in any case but throws on other
                        // text, such as "yes". The catch turns that into a false result with ex
                        // set.
                        src.ReentryModified = Boolean.Parse(reader.ReadString());
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "redirect")
                {
                    if (!reader.IsEmptyElement)
                    {
                        src.RedirectStyle = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                if (reader.Name == "redirect_modified")
                {
                    if (!reader.IsEmptyElement)
                    {
                        src.RedirectModified = Boolean.Parse(reader.ReadString());
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                // Skip drops the whole dependent_umds subtree, whether it is empty or not, and
                // moves to the next sibling so the remaining checks can go on.
                if (reader.Name == "dependent_umds")
                {
                    reader.Skip();
                }
                if (reader.Name == "dependent_gpis")
                {
                    reader.Skip();
                }
                // Priority is stored as the raw string, without parsing.
                if (reader.Name == "priority")
                {
                    if (!reader.IsEmptyElement)
                    {
                        src.Priority = reader.ReadString();
                        reader.ReadEndElement();
                    }
                    else
                        reader.ReadStartElement(reader.Name);
                }
                return true;
            }
            catch (Exception reassignEx)
            {
                // The caller learns of the failure only through the false result and ex.
                // Properties already assigned to src before the exception stay assigned.
                Trace.WriteException(reassignEx);
                ex = reassignEx;
                return false;
            }
        }
    }
}
