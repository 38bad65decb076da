/*
 * Saves and loads session XML sections: resource input and output items for each switcher/router
 * device, monitor walls, monitor-wall layouts and remote-control-panel layouts. The save methods
 * walk the in-memory tables and write nested elements with XmlTextWriter. The load methods expect
 * the reader to be on the section's start tag and read forward through its end tag. On failure
 * they put the exception in the ref parameter and return false rather than throwing. Each field is
 * tested with a chain of if statements on reader.Name, so children must arrive in the order the
 * save methods write them. Loaded rows are added through InsertTableMethod or InsertTableMethodEx,
 * and a CANCELLED result stops the load.
 */
namespace TallyConsoleApplication {
    using System;
    using System.Runtime;
    using System.Security;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml;
    using System.Security.Cryptography;
    using System.Net.Sockets;
    using System.Threading;
    using System.Windows.Forms.VisualStyles;

    public partial class Session {
        /// <summary>
        /// Writes one &lt;resource_device_items&gt; section. Each qualifying switcher/router device
        /// produces one &lt;resource_device&gt; element per level, or a single element when it has
        /// no levels. Each device element also carries attributes written by
        /// WriteResourceIOSortAttributes from the RESOURCE_IO_ITEMS grid and the device's item
        /// lists.
        /// </summary>
        private void SaveSessionResourceItems(XmlTextWriter writer) {
            // The grid is only passed through to WriteResourceIOSortAttributes for each device
            // element.
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.RESOURCE_IO_ITEMS);
            
            writer.WriteStartElement("resource_device_items");
            foreach (TopologyObject sor in Tables.switcherRouterDeviceList) {
                // Null entries, unnamed entries and the device named DADeviceName are left out, so
                // none of their items are saved.
                if (sor != null && !String.IsNullOrEmpty(sor.Name) && sor.Name != DADeviceName) {
                    if (sor.Levels.Count > 0) {
                        // Each level gets its own element. The level name appears both as an
                        // attribute, which the loader reads for the sort attributes, and as a
                        // <level> child, which the loader uses to pick the lists the items go
                        // into.
                        List<string> levels = sor.Levels.GetLevels();

                        foreach (string level in levels) {
                            writer.WriteStartElement("resource_device");
                            writer.WriteAttributeString("device", sor.Name);
                            writer.WriteAttributeString("level", level);
                            // Attributes must be written right after the start tag and before the
                            // <name> and <level> children, because XmlWriter rejects an attribute
                            // once element content has started.
                            WriteResourceIOSortAttributes(writer, gridView, sor[level]._resourceItemInList, sor[level]._resourceItemOutList);
                            // The order matters: the loader tests for <name>, then <level>, then
                            // <input_items>, then <output_items>, one after the other.
                            WriteXMLElementSet(writer, "name", sor.Name);
                            WriteXMLElementSet(writer, "level", level);
                            SaveSessionResourceItemIO(writer, sor[level]._resourceItemInList, "input_items");
                            SaveSessionResourceItemIO(writer, sor[level]._resourceItemOutList, "output_items");
                            writer.WriteEndElement();
                        }
                    } else {
                        writer.WriteStartElement("resource_device");
                        writer.WriteAttributeString("device", sor.Name);
                        // Without levels, only the first entry of _swrResourceDevices is saved and
                        // no level attribute or <level> child is written. The loader therefore
                        // sees a null level attribute and keeps an empty level name for this
                        // device.
                        WriteResourceIOSortAttributes(writer, gridView, sor._swrResourceDevices[0]._resourceItemInList, sor._swrResourceDevices[0]._resourceItemOutList);
                        WriteXMLElementSet(writer, "name", sor.Name);
                        SaveSessionResourceItemIO(writer, sor._swrResourceDevices[0]._resourceItemInList, "input_items");
                        SaveSessionResourceItemIO(writer, sor._swrResourceDevices[0]._resourceItemOutList, "output_items");
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the section written by SaveSessionResourceItems into switcher/router entries that
        /// already exist. Devices whose names are not found are skipped, not created. Returns true
        /// on success or for an empty section. On any exception, including one raised from the
        /// nested item loader, it traces the exception, stores it in ex and returns false.
        /// </summary>
        private bool LoadSessionResourceItems(XmlTextReader reader, string fileName, bool loadFileAsReadOnly, ref Exception ex) {
            TopologyObject resourceDevice = null;
            string sectionName = "resource_device_items";
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.RESOURCE_IO_ITEMS);
            string deviceName, levelName, elementName;
            bool isEmptyElement;

            // Every parse error, missing-tag error and rethrown nested error lands in the catch
            // below.
            try {
                // The caller must leave the reader on <resource_device_items>. Any other node name
                // is treated as a malformed file.
                if (reader.Name == sectionName) {
                    if (!reader.IsEmptyElement) {
                        reader.ReadStartElement(sectionName);
                        
                        // Main loop. Elements are dispatched by name, end tags are consumed, and
                        // any other node type, such as whitespace or comments, is skipped. It ends
                        // at </resource_device_items> or when input runs out.
                        while (!(reader.EOF)) {
                            if (reader.NodeType == XmlNodeType.Element) {
                                elementName = reader.Name;
                                // IsEmptyElement is captured before the start tag can be consumed
                                // below, because after that the reader is on a different node.
                                isEmptyElement = reader.IsEmptyElement;

                                if (elementName == "resource_device") {
                                    // Attributes are read while the reader is still on the start
                                    // tag. levelName is null when the saver wrote no level
                                    // attribute.
                                    deviceName = reader.GetAttribute("device");
                                    levelName = reader.GetAttribute("level");

                                    if (!String.IsNullOrEmpty(deviceName)) {
                                        TopologyObject device = Tables.GetSwitcherRouterEntry(deviceName);

                                        if (device != null) {
                                            // Each path through this block reads the
                                            // <resource_device> start tag here unless
                                            // ReadResourceIOSortAttributes returns true, so the
                                            // child reads below start after it.
                                            if (!ReadResourceIOSortAttributes(reader, gridView, device[levelName]._resourceItemInList, device[levelName]._resourceItemOutList)) {
                                                reader.ReadStartElement(elementName);
                                            }
                                        } else {
                                            reader.ReadStartElement(elementName);
                                        }
                                    } else {
                                        reader.ReadStartElement(elementName);
                                    }
                                }
                                // Elements not named resource_device have not been consumed at
                                // this point; the default case below skips them along with their
                                // subtree.
                                if (!isEmptyElement) {
                                    switch (elementName) {
                                        case "resource_device":
                                            // Device and level are resolved again from the <name>
                                            // and <level> children, replacing the attribute values
                                            // read above. Items attach to the device found by
                                            // <name>.
                                            deviceName = "";
                                            levelName = "";
                                            resourceDevice = null;

                                            // The children are tested in a fixed order. If <level>
                                            // came before <name>, the name would not be matched
                                            // here. The main loop's default case would later skip
                                            // it, and no items would load because resourceDevice
                                            // would stay null.
                                            if (reader.Name == "name") {
                                                reader.ReadStartElement(reader.Name);
                                                deviceName = reader.ReadString();
                                                reader.ReadEndElement();
                                                resourceDevice = Tables.GetSwitcherRouterEntry(deviceName);
                                            }
                                            if (reader.Name == "level") {
                                                reader.ReadStartElement(reader.Name);
                                                levelName = reader.ReadString();
                                                reader.ReadEndElement();
                                            }
                                            // An empty <input_items/> is simply stepped over. For
                                            // a non-empty one the start tag is always consumed,
                                            // but items load only when the device exists.
                                            // Otherwise its children reach the main loop, which
                                            // skips them as unrecognized.
                                            if (reader.Name == "input_items") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);
                                                    if (resourceDevice != null) {
                                                        BindingList<ResourceItemIO> resItemList = resourceDevice[levelName]._resourceItemInList;
                                                        // The nested loader reads through </input_items>. A
                                                        // false result rethrows ex, which lands in this
                                                        // method's catch, so the whole section reports
                                                        // failure.
                                                        if (!LoadSessionResourceItemIO(reader, fileName, loadFileAsReadOnly, ref resourceDevice, ref resItemList, levelName, ResourceItemType.INPUT, "input_items", ref ex)) {
                                                            throw ex;
                                                        }
                                                    }
                                                }
                                            }
                                            if (reader.Name == "output_items") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);
                                                    if (resourceDevice != null) {
                                                        // Same handling as the input list above, but it uses
                                                        // the output list and ResourceItemType.OUTPUT, and
                                                        // stops at </output_items>.
                                                        BindingList<ResourceItemIO> resItemList = resourceDevice[levelName]._resourceItemOutList;
                                                        if (!LoadSessionResourceItemIO(reader, fileName, loadFileAsReadOnly, ref resourceDevice, ref resItemList, levelName, ResourceItemType.OUTPUT, "output_items", ref ex)) {
                                                            throw ex;
                                                        }
                                                    }
                                                }
                                            }
                                            // The </resource_device> end tag is left for the
                                            // EndElement branch below.
                                            break;
                                        default:
                                            // Unknown elements are logged with this method's name
                                            // and skipped along with their subtree.
                                            Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + elementName + ">.  Skipping...");
                                            reader.Skip();
                                            break;
                                    }
                                } else {
                                    // An empty element has no children, so the reader just moves
                                    // on one node.
                                    reader.Read();
                                }
                            } else if (reader.NodeType == XmlNodeType.EndElement) {
                                // Only the section's own end tag ends the method. Other end tags,
                                // such as </resource_device>, are consumed and the loop goes on.
                                if (reader.Name == sectionName) {
                                    reader.ReadEndElement();
                                    return true;
                                } else {
                                    reader.ReadEndElement();
                                }
                            } else {
                                reader.Skip();
                            }
                        }
                    } else {
                        reader.Read();
                    }
                } else {
                    // A wrong starting node becomes an exception, which the catch turns into a
                    // false result with ex set.
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                }
                // Reached for an empty section, or when input ends before the closing tag.
                return true;
            } catch (Exception exception) {
                Trace.WriteException(exception);
                ex = exception;
                return false;
            }
        }

        /// <summary>
        /// Reads the &lt;resource_item_entry&gt; children of the list element named by id into
        /// resItemList; the reader must already be past that list's start tag. Each entry becomes a
        /// ResourceItemIO bound to resourceDevice[level] and is inserted when its end tag arrives.
        /// Returns true at &lt;/id&gt; or at end of input. Returns false on a CANCELLED insert,
        /// without setting ex, or on a caught exception, with ex set.
        /// </summary>
        private bool LoadSessionResourceItemIO(XmlTextReader reader, string fileName, bool loadFileAsReadOnly, ref TopologyObject resourceDevice, ref BindingList<ResourceItemIO> resItemList, string level, ResourceItemType itemType, string id, ref Exception ex) {
            ResourceItemIO item = null;
            TableOperationResult result = TableOperationResult.NONE;
            string elementName;
            bool isEmptyElement;

            try {
                while (!reader.EOF) {
                    if (reader.NodeType == XmlNodeType.Element) {
                        elementName = reader.Name;
                        isEmptyElement = reader.IsEmptyElement;
                        // Every element's start tag is consumed first, so for a non-empty field
                        // the reader is on its text when the switch runs.
                        reader.ReadStartElement(elementName); // <anything>

                        // An empty field element leaves that property of the item at its default.
                        if (!isEmptyElement) {
                            switch (elementName) {
                                case "resource_item_entry":
                                    // A new entry starts a new item. ReadOnly follows the file's
                                    // read-only flag, and SaveSessionResourceItemIO leaves such
                                    // items out when writing.
                                    item = new ResourceItemIO(resourceDevice[level]);
                                    item.ReadOnly = loadFileAsReadOnly;
                                    // continue goes back to the loop with the reader on the
                                    // entry's first field.
                                    continue;
                                default:
                                    // Field elements that appear before any entry has started have
                                    // no item to fill, so they are skipped.
                                    if (item == null) {
                                        reader.Skip();
                                        continue;
                                    }
                                    break;
                            }
                            switch (elementName) {
                                case "name":
                                    item.Name = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "short_name":
                                    item.ShortName = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "long_name":
                                    item.LongName = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "styleA":
                                    item.StyleA = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "styleB":
                                    item.StyleB = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "input_type":
                                    item.InputType = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "reentry_modified":
                                    // Convert.ToBoolean accepts True or False in any letter case
                                    // and throws FormatException for anything else, which fails
                                    // the whole load through the catch.
                                    item.ReentryModified = Convert.ToBoolean(reader.ReadString());
                                    reader.ReadEndElement();
                                    break;
                                case "redirect":
                                    item.RedirectStyle = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "redirect_modified":
                                    item.RedirectModified = Convert.ToBoolean(reader.ReadString());
                                    reader.ReadEndElement();
                                    break;
                                // Dependent UMD and GPI lists are not restored here; their content
                                // is skipped.
                                case "dependent_umds":
                                    reader.Skip();
                                    break;
                                case "dependent_gpis":
                                    reader.Skip();
                                    break;
                                case "priority":
                                    item.Priority = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                default:
                                    Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + elementName + ">.  Skipping...");
                                    reader.Skip();
                                    break;
                            }
                        }
                    } else if (reader.NodeType == XmlNodeType.EndElement) {
                        // Closing an entry sets IOType and inserts the item. The key and name hash
                        // of the level are picked to match itemType, so input items go to the
                        // input tables and output items to the output tables.
                        if (reader.Name == "resource_item_entry") { // </resource_item_entry>
                            if (item != null) {
                                item.IOType = itemType;
                                result = InsertTableMethodEx(fileName, resItemList,
                                    itemType == ResourceItemType.INPUT ? resourceDevice[level].pkInputs : resourceDevice[level].pkOutputs,
                                    itemType == ResourceItemType.INPUT ? resourceDevice[level].nameInputsHash : resourceDevice[level].nameOutputsHash,
                                    item);
                                // A CANCELLED insert stops loading at once and returns false.
                                if (result == TableOperationResult.CANCELLED) {
                                    return false;
                                }
                                // Clearing item means any stray field elements before the next
                                // entry are skipped.
                                item = null;
                            }
                        } else if (reader.Name == id) {
                            reader.ReadEndElement();
                            return true;
                        }
                        // Other end tags are consumed here, including </resource_item_entry> and
                        // the end tags left behind by skipped fields.
                        reader.ReadEndElement(); // </anything>
                    } else {
                        reader.Skip();
                    }
                }
                return true;
            } catch (Exception exception) {
                Trace.WriteException(exception);
                ex = exception;
                return false;
            }
        }

        /// <summary>
        /// Writes the list as an element named id. Items marked ReadOnly, such as those loaded from
        /// a read-only file, and items with no name are left out. An empty list still produces an
        /// empty element, which the loader steps over.
        /// </summary>
        private void SaveSessionResourceItemIO(XmlTextWriter writer, SortableBindingList<ResourceItemIO> resItemList, string id) {
            writer.WriteStartElement(id);

            ResourceItemIO[] items = resItemList.GetUnsortedList();

            foreach (ResourceItemIO item in items) {
                if (!item.ReadOnly) {
                    if (!String.IsNullOrEmpty(item.Name)) {
                        writer.WriteStartElement("resource_item_entry");
                        WriteResourceItem(writer, item);
                        // priority follows the fields written by WriteResourceItem. Inside an
                        // entry the loader accepts fields in any order, because it reads them with
                        // a switch.
                        WriteXMLElementSet(writer, "priority", item.Priority);
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Loads the &lt;monitor_walls&gt; section, creating one MonitorWall per
        /// &lt;monitor_wall_entry&gt; and inserting it into Tables.monitorWallList. Only the
        /// &lt;name&gt; child is kept; other children are skipped. Returns false on a CANCELLED
        /// insert, or with ex set on an exception.
        /// </summary>
        private bool LoadSessionMonitorWalls(XmlTextReader reader, string fileName, bool loadFileAsReadOnly, ref Exception ex) {
            MonitorWall wall = null;
            string sectionName = "monitor_walls";
            TableOperationResult result = TableOperationResult.NONE;
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.MONITOR_WALL);
            string elementName;
            bool isEmptyElement;

            try {
                if (reader.Name == sectionName) {
                    if (!reader.IsEmptyElement) {
                        // ReadSectionSortAttributes reads attributes from the section tag against
                        // the MONITOR_WALL grid; when it returns false, the start tag is read here
                        // instead.
                        if (!ReadSectionSortAttributes(reader, gridView, Tables.monitorWallList)) {
                            reader.ReadStartElement(sectionName); // <monitor_walls>
                        }

                        while (!(reader.EOF)) {
                            if (reader.NodeType == XmlNodeType.Element) {
                                elementName = reader.Name;
                                isEmptyElement = reader.IsEmptyElement;
                                // Every element's start tag is consumed before dispatch, the same
                                // pattern used by LoadSessionResourceItemIO.
                                reader.ReadStartElement(elementName); // <anything>
                                if (!isEmptyElement) {
                                    switch (elementName) {
                                        case "monitor_wall_entry":
                                            wall = new MonitorWall();
                                            // The wall's ReadOnly flag later makes
                                            // SaveSessionLayout leave this wall's layout out.
                                            wall.ReadOnly = loadFileAsReadOnly;
                                            continue;
                                        default:
                                            if (wall == null) {
                                                reader.Skip();
                                                continue;
                                            }
                                            break;
                                    }
                                    // Only the name is read. Any other child is skipped, and its
                                    // end tag is consumed by the end-tag branch below.
                                    if (elementName == "name") {
                                        wall.Name = reader.ReadString();
                                        reader.ReadEndElement();
                                    } else {
                                        reader.Skip();
                                    }
                                }
                            } else if (reader.NodeType == XmlNodeType.EndElement) {
                                if (reader.Name == "monitor_wall_entry") {
                                    if (wall != null) {
                                        // The wall is inserted at its end tag, so the name must
                                        // appear inside the entry. A CANCELLED insert aborts the
                                        // load with false.
                                        result = InsertTableMethod(fileName, Tables.monitorWallList, wall);
                                        if (result == TableOperationResult.CANCELLED) {
                                            return false;
                                        }
                                        wall = null;
                                    }
                                } else if (reader.Name == "monitor_walls") {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                reader.ReadEndElement();
                            } else {
                                reader.Skip();
                            }
                        }
                    } else {
                        reader.Read();
                    }
                } else {
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                }
                return true;
            } catch (Exception exception) {
                Trace.WriteException(exception);
                ex = exception;
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the layout objects of existing monitor walls from the &lt;layout&gt; section.
        /// Each &lt;layout_entry&gt; names a wall in &lt;monitor_wall_name&gt; and then lists
        /// &lt;layout_object&gt; elements. An object is created from &lt;object_type&gt;, linked to
        /// UMDs by &lt;reference_name&gt;, positioned, and added to the wall once its height has
        /// been read. Objects in entries whose wall is not found are skipped.
        /// </summary>
        private bool LoadSessionLayout(XmlTextReader reader, ref Exception ex) {
            MonitorWall wall = null;
            LayoutObject newLayoutObject = null;
            // textIsBelow, tallyTextSize and customTallyFontSize start from defaults and keep the
            // last values read. Only textIsBelow is reset after an object is added, so the two
            // size values carry over into a later object that omits them.
            bool textIsBelow = false;
            int tallyTextSize = Config.DefaultTallyTextSize;
            int customTallyFontSize = Config.CustomTallyFontSize;
            LayoutObjectType type;
            string sectionName = "layout";
            bool dimensionsSet = false;
            string elementName;
            bool isEmptyElement;

            try {
                if (reader.Name == sectionName) {
                    if (!reader.IsEmptyElement) {
                        // Unlike the monitor-wall loader, this section tag carries no sort
                        // attributes.
                        reader.ReadStartElement(sectionName); // <layout>
                        while (!(reader.EOF)) {
                            if ((reader.NodeType == XmlNodeType.Element)) {
                                elementName = reader.Name;
                                isEmptyElement = reader.IsEmptyElement;
                                reader.ReadStartElement(elementName); 
                                if (!isEmptyElement) {
                                    switch (elementName) {
                                        case "layout_entry":  // <layout_entry>
                                            break;
                                        case "monitor_wall_name":
                                            // The wall stays selected for every following
                                            // layout_object until </layout_entry> clears it. An
                                            // unknown name gives null, and that entry's objects
                                            // are skipped.
                                            wall = Tables.GetMonitorWall(reader.ReadString());
                                            reader.ReadEndElement();
                                            break;
                                        case "layout_object":
                                            if (wall != null) {
                                                // Fields of a layout_object are tested in the order
                                                // SaveSessionLayout writes them. A field that comes
                                                // out of this order is not read here; the main
                                                // loop's default case later skips it.
                                                if (reader.Name == "text_is_below") {
                                                    if (reader.IsEmptyElement) {
                                                        reader.Read();
                                                    } else {
                                                        reader.ReadStartElement(reader.Name);
                                                        // ReadContentAsBoolean follows XML Schema rules and
                                                        // accepts true, false, 1 and 0. This is why the
                                                        // saver writes the lowercase form.
                                                        textIsBelow = reader.ReadContentAsBoolean();
                                                        reader.ReadEndElement();
                                                    }
                                                }
                                                if (reader.Name == "tally_text_size") {
                                                    if (reader.IsEmptyElement) {
                                                        reader.Read();
                                                    } else {
                                                        reader.ReadStartElement(reader.Name);
                                                        tallyTextSize = reader.ReadContentAsInt();
                                                        reader.ReadEndElement();
                                                    }
                                                }
                                                if (reader.Name == "custom_tally_font_size") {
                                                    if (reader.IsEmptyElement) {
                                                        reader.Read();
                                                    } else {
                                                        reader.ReadStartElement(reader.Name);
                                                        customTallyFontSize = reader.ReadContentAsInt();
                                                        reader.ReadEndElement();
                                                    }
                                                }

                                                if (reader.Name == "object_type") {
                                                    if (reader.IsEmptyElement) {
                                                        reader.Read();
                                                    } else {
                                                        reader.ReadStartElement(reader.Name);
                                                        // Enum.Parse is case-sensitive and throws for a name
                                                        // that is not a LayoutObjectType value, which fails
                                                        // the whole section.
                                                        type = (LayoutObjectType)Enum.Parse(typeof(LayoutObjectType), reader.ReadString());
                                                        reader.ReadEndElement();

                                                        // A quad is built directly at 0,0. Every other type
                                                        // is created by the wall's layout with the display
                                                        // settings read above, and its custom font size is
                                                        // then set again on the object.
                                                        if (type == LayoutObjectType.UMD_QUAD_16x9) {
                                                            newLayoutObject = new Quad16x9Object(0, 0);
                                                        } else {
                                                            newLayoutObject = wall.Layout.CreateDisplayLayoutObject(type, textIsBelow, (DisplayObject.TallySize)tallyTextSize, customTallyFontSize);
                                                            ((DisplayObject)newLayoutObject).CustomFontSize = customTallyFontSize;
                                                        }
                                                    }
                                                }

                                                // reference_name may repeat, since a quad writes one
                                                // per slot. An empty element is stepped over. A
                                                // non-empty one with no object created throws and
                                                // fails the section.
                                                while (!reader.EOF && reader.Name == "reference_name") {
                                                    if (reader.IsEmptyElement) {
                                                        reader.Read();
                                                    } else {
                                                        reader.ReadStartElement(reader.Name);
                                                        if (newLayoutObject != null) {
                                                            string name = reader.ReadString();
                                                            reader.ReadEndElement();

                                                            if (newLayoutObject is DisplayObject) {
                                                                DisplayObject disp = (DisplayObject)newLayoutObject;
                                                                // For a display object each reference replaces the
                                                                // previous one, so only the last reference_name is
                                                                // kept. The UMD's section references are assigned
                                                                // only when it has a port whose status device info
                                                                // is present.
                                                                newLayoutObject.ReferencedObject = Tables.GetUMDDeviceByUniqueID(name);
                                                                if (newLayoutObject.ReferencedObject != null) {
                                                                    UMDDevice umd = (UMDDevice)newLayoutObject.ReferencedObject;
                                                                    if (umd.Port != null && umd.Port.GetStatusDeviceInfo() != null) {
                                                                        StatusDeviceTypes sdtype = (StatusDeviceTypes)umd.Port.GetStatusDeviceInfo().LegacyDeviceIndex;
                                                                        disp.AssignDisplaySectionReferences(umd);
                                                                    }
                                                                }
                                                            } else if (newLayoutObject is Quad16x9Object) {
                                                                UMDDevice umdDevice = Tables.GetUMDDeviceByUniqueID(name);
                                                                if (umdDevice != null) { 
                                                                    // The quad slot comes from the UMD's Section number,
                                                                    // counted from 1: Section 3 gives slot index 2.
                                                                    // Sections outside 1 to 4 are ignored, and so are
                                                                    // unknown IDs.
                                                                    int index = umdDevice.Section - 1;
                                                                    if (index >= 0 && index <= 3) {
                                                                        Quad16x9Object quad = (Quad16x9Object)newLayoutObject;
                                                                        quad.GetContainerItem(index).displayObject.ReferencedObject = umdDevice;
                                                                        quad.GetContainerItem(index).displayObject.SectionReference[0] = umdDevice;
                                                                    }
                                                                }
                                                            }
                                                        } else {
                                                            throw new Exception("Cannot set reference to layout object on Monitor Wall.  Layout object does not exist.");
                                                        }
                                                    }
                                                }

                                                // Position and size fields throw when no object
                                                // exists, for example when object_type was missing
                                                // or empty. Each assignment is followed by
                                                // UpdatePosition.
                                                if (reader.Name == "x_pos") {
                                                    if (reader.IsEmptyElement) {
                                                        reader.Read();
                                                    } else {
                                                        reader.ReadStartElement(reader.Name);
                                                        if (newLayoutObject != null) {
                                                            newLayoutObject.Left = reader.ReadContentAsInt();
                                                            newLayoutObject.UpdatePosition();
                                                            reader.ReadEndElement();
                                                        } else {
                                                            throw new Exception("Cannot set layout object properties - object type was unrecognized.");
                                                        }
                                                    }
                                                }
                                                if (reader.Name == "y_pos") {
                                                    if (reader.IsEmptyElement) {
                                                        reader.Read();
                                                    } else {
                                                        reader.ReadStartElement(reader.Name);
                                                        if (newLayoutObject != null) {
                                                            newLayoutObject.Top = reader.ReadContentAsInt();
                                                            newLayoutObject.UpdatePosition();
                                                            reader.ReadEndElement();
                                                        } else {
                                                            throw new Exception("Cannot set layout object properties - object type was unrecognized.");
                                                        }
                                                    }
                                                }
                                                if (reader.Name == "width") {
                                                    if (reader.IsEmptyElement) {
                                                        reader.Read();
                                                    } else {
                                                        reader.ReadStartElement(reader.Name);
                                                        if (newLayoutObject != null) {
                                                            int width = reader.ReadContentAsInt();
                                                            // A width of zero or less is replaced by 180.
                                                            if (width <= 0)
                                                                width = 180;
                                                            newLayoutObject.Width = width;
                                                            newLayoutObject.UpdatePosition();
                                                            reader.ReadEndElement();
                                                        } else {
                                                            throw new Exception("Cannot set layout object properties - object type was unrecognized.");
                                                        }
                                                    }
                                                }
                                                if (reader.Name == "height") {
                                                    if (reader.IsEmptyElement) {
                                                        reader.Read();
                                                    } else {
                                                        reader.ReadStartElement(reader.Name);
                                                        if (newLayoutObject != null) {
                                                            newLayoutObject.Height = reader.ReadContentAsInt();
                                                            newLayoutObject.UpdatePosition();
                                                            reader.ReadEndElement();
                                                            // Reading height marks the object as complete. An
                                                            // object whose height element is missing or empty is
                                                            // not added here.
                                                            dimensionsSet = true;
                                                        } else {
                                                            throw new Exception("Cannot set layout object properties - object type was unrecognized.");
                                                        }
                                                    }
                                                }

                                                // After the add, newLayoutObject, textIsBelow and
                                                // dimensionsSet are reset for the next
                                                // layout_object.
                                                if ((newLayoutObject != null) && (dimensionsSet == true)) {
                                                    wall.Layout.AddLayoutObject(newLayoutObject, newLayoutObject.ReferencedObject);
                                                    newLayoutObject = null;
                                                    textIsBelow = false;
                                                    dimensionsSet = false;
                                                }
                                            } else {
                                                // With no wall selected, the layout_object's content
                                                // is skipped node by node, by this Skip and by the
                                                // main loop's default case.
                                                reader.Skip();
                                            }
                                            break;
                                        default:
                                            Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + elementName + ">.  Skipping...");
                                            reader.Skip();
                                            break;
                                    }
                                }
                            } else if (reader.NodeType == XmlNodeType.EndElement) {
                                // Clearing the wall means each layout_entry must name its own
                                // wall.
                                if (reader.Name == "layout_entry") {  // </layout_entry>
                                    if (wall != null) {
                                        wall = null;
                                    }
                                } else if (reader.Name == sectionName) { // </layout>
                                    reader.ReadEndElement();
                                    return true;
                                }
                                reader.ReadEndElement();
                            } else {
                                reader.Skip();
                            }
                        }
                    } else {
                        reader.Read();
                    }
                } else {
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                }
                return true;
            } catch (Exception exception) {
                Trace.WriteException(exception);
                ex = exception;
                return false;
            }
        }

        /// <summary>
        /// Writes the &lt;layout&gt; section from Tables.monitorWallList. Each named, non-read-only
        /// wall gets one layout_entry, holding a layout_object for each of its GridObjects. Fields
        /// are written in the order LoadSessionLayout reads them.
        /// </summary>
        private void SaveSessionLayout(XmlTextWriter writer) {
            writer.WriteStartElement("layout");

            MonitorWall[] arrMonitorWalls = Tables.monitorWallList.GetUnsortedList();

            if (arrMonitorWalls != null) {
                foreach (MonitorWall wall in arrMonitorWalls) {
                    // Walls loaded read-only and walls with no name are left out, together with
                    // their layouts.
                    if (!wall.ReadOnly) {
                        if (!String.IsNullOrEmpty(wall.Name)) {
                            writer.WriteStartElement("layout_entry");
                            WriteXMLElementSet(writer, "monitor_wall_name", wall.Name);

                            // Objects are written in GridObjects order, and the loader adds them
                            // back in that same order.
                            foreach (LayoutObject layout in wall.Layout.GridObjects) {
                                writer.WriteStartElement("layout_object");
                                if (layout is DisplayObject) {
                                    DisplayObject dLayout = (DisplayObject)layout;
                                    // Lowercased because bool.ToString gives True or False, which
                                    // the loader's ReadContentAsBoolean does not accept.
                                    WriteXMLElementSet(writer, "text_is_below", dLayout.TextIsBelow.ToString().ToLower());
                                    // The size enum is stored as its integer value, and the loader
                                    // casts it back to DisplayObject.TallySize.
                                    WriteXMLElementSet(writer, "tally_text_size", ((int)(dLayout.TallyTextSize)).ToString());
                                    WriteXMLElementSet(writer, "custom_tally_font_size", dLayout.CustomFontSize.ToString());
                                    WriteXMLElementSet(writer, "object_type", layout.LayoutObjectType.ToString());
                                    if (layout.ReferencedObject != null) {
                                        // A reference is written only for these UMD object types;
                                        // a referenced object of any other type gets no
                                        // reference_name at all. A missing reference writes
                                        // reference_name with a null value.
                                        if (layout.LayoutObjectType == LayoutObjectType.UMD_NONE ||
                                            layout.LayoutObjectType == LayoutObjectType.UMD_SINGLE_16x9 ||
                                            layout.LayoutObjectType == LayoutObjectType.UMD_SINGLE_4x3 ||
                                            layout.LayoutObjectType == LayoutObjectType.UMD_DUAL_4x3 ||
                                            layout.LayoutObjectType == LayoutObjectType.UMD_TRIPLE_4x3 ||
                                            layout.LayoutObjectType == LayoutObjectType.UMD_VXV16_4x3) {

                                            UMDDevice umd = (UMDDevice)layout.ReferencedObject;
                                            WriteXMLElementSet(writer, "reference_name", umd.UniqueID);
                                        }
                                    } else {
                                        WriteXMLElementSet(writer, "reference_name", null);
                                    }
                                } else if (layout is Quad16x9Object) {
                                    Quad16x9Object quad = (Quad16x9Object)layout;
                                    WriteXMLElementSet(writer, "object_type", layout.LayoutObjectType.ToString());
                                    // One reference_name is written per contained item, in slot
                                    // order, with null for an empty slot. The loader places each
                                    // UMD by its Section number rather than by this position.
                                    for (int i = 0; i < quad.TotalObjects; i++) {
                                        UMDDevice umd = (UMDDevice)quad.GetContainerItem(i).displayObject.ReferencedObject;
                                        if (umd != null)
                                            WriteXMLElementSet(writer, "reference_name", umd.UniqueID);
                                        else
                                            WriteXMLElementSet(writer, "reference_name", null);
                                    }
                                }
                                // Position and size come last, and the loader adds the object only
                                // after reading height.
                                WriteXMLElementSet(writer, "x_pos", layout.Left.ToString());
                                WriteXMLElementSet(writer, "y_pos", layout.Top.ToString());
                                WriteXMLElementSet(writer, "width", layout.Width.ToString());
                                WriteXMLElementSet(writer, "height", layout.Height.ToString());
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Rebuilds remote-control-panel layouts from &lt;rcp_panel_layout&gt;. Each layout_entry
        /// selects an RCPLayout by name. Each layout_object names an RCP device and, for
        /// REMOTE_CONTROL_PANEL, creates a CameraDelegationPanel; it then restores the panel ID and
        /// button assignments, positions the panel, and adds it once height is read. Unlike
        /// LoadSessionLayout, a missing object only causes position fields to be traced, not
        /// thrown.
        /// </summary>
        private bool LoadSessionRCPPanelLayout(XmlTextReader reader, ref Exception ex) {
            RCPLayout rcpLayout = null;
            LayoutObject newLayoutObject = null;
            RCPDevice rcpDevice = null;
            bool dimensionsSet = false;
            LayoutObjectType type;
            // Per-button values that are reset for each rcp_button; -1 and null mean the attribute
            // was absent.
            int rcpButtonIndex = -1;
            int rcpButtonOrderIndex = -1;
            string rcpButtonGroupName = null;
            string rcpButtonLEDName = null;
            string controlStyleLocalOverride = null;

            string sectionName = "rcp_panel_layout";
            // dimensionsApplied is set only when an rcp_button has a control_style attribute. It
            // then selects that style over the LED's own ControlStyleName.
            bool dimensionsApplied = false;
            string elementName;
            bool isEmptyElement;

            try {
                if (reader.Name == sectionName) {
                    if (!reader.IsEmptyElement) {
                        reader.ReadStartElement(sectionName); // <rcp_panel_layout>
                        while (!(reader.EOF)) {
                            if ((reader.NodeType == XmlNodeType.Element)) {
                                elementName = reader.Name;
                                isEmptyElement = reader.IsEmptyElement;
                                reader.ReadStartElement(elementName); 
                                if (!isEmptyElement) {
                                    switch (elementName) {
                                        case "layout_entry":  // <layout_entry>
                                            break;
                                        case "rcp_layout_name":
                                            // The layout is looked up by name, and the objects of
                                            // this entry are added to it.
                                            rcpLayout = Tables.GetRCPLayout(reader.ReadString());
                                            reader.ReadEndElement();
                                            break;
                                        case "layout_object":

                                            if (reader.Name == "associated_rcp_device") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);
                                                    // rcpDevice keeps its value across layout objects
                                                    // until another associated_rcp_device is read. The
                                                    // cast needs the looked-up device to be an
                                                    // RCPDevice; any other type throws and fails the
                                                    // section.
                                                    rcpDevice = (RCPDevice)Tables.GetFirstInterfaceDevice(reader.ReadString());
                                                    reader.ReadEndElement();
                                                }
                                            }

                                            if (reader.Name == "object_type") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);
                                                    type = (LayoutObjectType)Enum.Parse(typeof(LayoutObjectType), reader.ReadString());
                                                    reader.ReadEndElement();

                                                    // Only REMOTE_CONTROL_PANEL with a known device
                                                    // creates an object. Other types leave
                                                    // newLayoutObject null, so buttons are not applied
                                                    // and position fields are only traced.
                                                    if (type == LayoutObjectType.REMOTE_CONTROL_PANEL) {
                                                        if (rcpDevice != null) {
                                                            RCPLayoutControl rcpLayoutCtrl = frmTallySystem.mainFormControl.rcpLayoutControl;
                                                            // The control's current layout is set first because
                                                            // the panel is constructed with GetCurrentRCPLayout,
                                                            // so both end up referring to rcpLayout.
                                                            rcpLayoutCtrl.SetCurrentRCPLayout(rcpLayout);

                                                            newLayoutObject = new CameraDelegationPanel(rcpLayoutCtrl, rcpLayoutCtrl.GetCurrentRCPLayout(), rcpDevice, 0, 0, 0);
                                                            if (newLayoutObject == null) {
                                                                Trace.Write("Warning: Layout object in LoadSessionRCPPanelLayout could not be created...");
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (reader.Name == "panel_id") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);
                                                    int panel_id = reader.ReadContentAsInt();
                                                    reader.ReadEndElement();

                                                    // panel_id is read even when no object exists, which
                                                    // keeps the reader in step with the next field.
                                                    if (newLayoutObject != null) {
                                                        ((RCPPanelObject)newLayoutObject).PanelID = panel_id;
                                                    }
                                                }
                                            }

                                            if (reader.Name == "assigned_panel_buttons") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);

                                                    // Each rcp_button carries its data in attributes.
                                                    // After they are read, reader.Read moves off the
                                                    // button element to the next node.
                                                    while (!reader.EOF && reader.Name == "rcp_button") {
                                                        dimensionsApplied = false;
                                                        rcpButtonIndex = -1;
                                                        rcpButtonOrderIndex = -1;
                                                        rcpButtonGroupName = null;
                                                        rcpButtonLEDName = null;
                                                        controlStyleLocalOverride = null;
                                                        // Attributes are matched by name. Convert.ToInt32
                                                        // throws on a non-numeric index or order_index,
                                                        // which fails the whole section.
                                                        while (reader.MoveToNextAttribute()) {
                                                            if (reader.Name == "index")
                                                                rcpButtonIndex = Convert.ToInt32(reader.Value);
                                                            else if (reader.Name == "led_output_name")
                                                                rcpButtonLEDName = reader.Value;
                                                            else if (reader.Name == "group_name")
                                                                rcpButtonGroupName = reader.Value;
                                                            else if (reader.Name == "order_index")
                                                                rcpButtonOrderIndex = Convert.ToInt32(reader.Value);
                                                            else if (reader.Name == "control_style") {
                                                                dimensionsApplied = true;
                                                                controlStyleLocalOverride = reader.Value;
                                                            }
                                                        }
                                                        reader.Read();

                                                        // The cast yields null when no panel was created;
                                                        // the button's attributes have then been read but
                                                        // are not applied.
                                                        RCPPanelObject panelObj = (RCPPanelObject)newLayoutObject;

                                                        if (panelObj != null) {
                                                            RCPButtonGroup group = Tables.GetRCPButtonGroup(rcpButtonGroupName);
                                                            // The overlay is taken from the panel's overlay list
                                                            // by index, and the new RCPButton ties together the
                                                            // panel, the overlay and the group.
                                                            RCPButtonOverlay button = panelObj.GetButtonOverlays()[rcpButtonIndex];
                                                            RCPButton rcpButton = new RCPButton(panelObj, button, group);
                                                            StatusDeviceControlExpression expression = null;

                                                            rcpButton.SetOrderIndex(rcpButtonOrderIndex);

                                                            // The LED is looked up in the control panel named
                                                            // after the RCP device, and the first LED with a
                                                            // matching name is used. Its control expression
                                                            // comes from control_style when that attribute was
                                                            // present, otherwise from the LED's
                                                            // ControlStyleName. With no match, expression stays
                                                            // null.
                                                            if (!String.IsNullOrEmpty(rcpButtonLEDName)) {
                                                                CPanel panel = Tables.GetControlPanel(rcpDevice.Name);
                                                                if (panel != null) {
                                                                    foreach (CPanelLED led in panel.PanelLEDs) {
                                                                        if (led.Name == rcpButtonLEDName) {
                                                                            rcpButton.LEDOutputEntry = led;
                                                                            if (dimensionsApplied)
                                                                                expression = Tables.GetLEDControlExpressionFromFilteredTable(controlStyleLocalOverride);
                                                                            else
                                                                                expression = Tables.GetLEDControlExpressionFromFilteredTable(led.ControlStyleName);
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            // The button is linked on the overlay, registered on
                                                            // the panel, and then given the expression, in that
                                                            // order.
                                                            button.RCPButton = rcpButton;
                                                            panelObj.AssignRCPButton(button.RCPButton);
                                                            panelObj.AssignControlExpressionToButton(button, expression, true);
                                                        }
                                                    }
                                                    // Consumes </assigned_panel_buttons> once the next
                                                    // node is no longer an rcp_button.
                                                    reader.ReadEndElement();
                                                }
                                            }
                                            
                                            if (reader.Name == "x_pos") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);
                                                    if (newLayoutObject != null) {
                                                        newLayoutObject.Left = reader.ReadContentAsInt();
                                                        newLayoutObject.UpdatePosition();
                                                    } else {
                                                        // Without an object, Read steps over the text so
                                                        // that the ReadEndElement below closes the field.
                                                        reader.Read();
                                                        Trace.Write("Cannot set layout object property x_pos because layout object was not found");
                                                    }
                                                    // The field's end tag is read on both paths.
                                                    reader.ReadEndElement();
                                                }
                                            }
                                            if (reader.Name == "y_pos") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);
                                                    if (newLayoutObject != null) {
                                                        newLayoutObject.Top = reader.ReadContentAsInt();
                                                        newLayoutObject.UpdatePosition();
                                                    } else {
                                                        reader.Read();
                                                        Trace.Write("Cannot set layout object property y_pos because layout object was not found");
                                                    }
                                                    reader.ReadEndElement();
                                                }
                                            }
                                            if (reader.Name == "width") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);
                                                    if (newLayoutObject != null) {
                                                        int width = reader.ReadContentAsInt();
                                                        if (width <= 0)
                                                            width = 180;
                                                        newLayoutObject.Width = width;
                                                        newLayoutObject.UpdatePosition();
                                                    } else {
                                                        reader.Read();
                                                        Trace.Write("Cannot set layout object property width because layout object was not found");
                                                    }
                                                    reader.ReadEndElement();
                                                }
                                            }
                                            if (reader.Name == "height") {
                                                if (reader.IsEmptyElement) {
                                                    reader.Read();
                                                } else {
                                                    reader.ReadStartElement(reader.Name);
                                                    if (newLayoutObject != null) {
                                                        newLayoutObject.Height = reader.ReadContentAsInt();
                                                        newLayoutObject.UpdatePosition();
                                                        // Height marks the panel as complete. If no object
                                                        // exists, dimensionsSet stays false and nothing is
                                                        // added.
                                                        dimensionsSet = true;
                                                    } else {
                                                        reader.Read();
                                                        Trace.Write("Cannot set layout object property height because layout object was not found");
                                                    }
                                                    reader.ReadEndElement();
                                                }
                                            }

                                            // Once height is read, the panel is added to the
                                            // selected RCP layout with no referenced object, and
                                            // that layout becomes the source of the main form's
                                            // RCP layout control.
                                            if ((newLayoutObject != null) && (dimensionsSet == true)) {
                                                rcpLayout.Layout.AddLayoutObject(newLayoutObject, null);
                                                frmTallySystem.mainFormControl.rcpLayoutControl.LayoutSource = rcpLayout.Layout;
                                                newLayoutObject = null;
                                                dimensionsSet = false;
                                            }
                                            break;
                                        default:
                                            Trace.Write(new StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + elementName + ">.  Skipping...");
                                            reader.Skip();
                                            break;
                                    }
                                }
                            } else if (reader.NodeType == XmlNodeType.EndElement) {
                                // Leaving a layout_entry clears rcpLayout, so each entry must name
                                // its own layout before its objects.
                                if (reader.Name == "layout_entry") {  // </layout_entry>
                                    if (rcpLayout != null) {
                                        rcpLayout = null;
                                    }
                                } else if (reader.Name == sectionName) { // </rcp_panel_layout>
                                    reader.ReadEndElement();
                                    return true;
                                }
                                reader.ReadEndElement();
                            } else {
                                reader.Skip();
                            }
                        }
                    } else {
                        reader.Read();
                    }
                } else {
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                }
                return true;
            } catch (Exception exception) {
                Trace.WriteException(exception);
                ex = exception;
                return false;
            }
        }
    }
}
