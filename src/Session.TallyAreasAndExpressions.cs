/*
 * Loads and saves the session XML sections for tally areas, status-device control expressions,
 * global expressions and output control expressions, and saves input definitions. Each loader
 * walks an XmlTextReader node by node, builds an entry from child elements, and hands it to
 * InsertTableMethod or InsertTableMethodEx; a CANCELLED result stops the load. Exceptions are
 * caught, logged through Trace and returned through the ref ex parameter, and the method then
 * reports failure. Loaded items take the file's read-only flag, and every saver here skips
 * ReadOnly items, so items that came from a read-only file are not written back. The tally area
 * loader accepts two layouts: the legacy/multi-cr sections that SaveSessionTallyAreas writes, and
 * a flat form built from device_output rows.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Xml;
using System.ComponentModel;
using System.Diagnostics;

namespace TallyConsoleApplication
{
public partial class Session {
    

        #region TALLY AREA SAVE AND LOAD
        /// <summary>
        /// Reads one &lt;tally_type&gt; element into a new TallyAreaEntry; the reader must be on
        /// its start tag. &lt;name&gt; sets the tally type name, and each &lt;destination&gt; text
        /// is looked up with Tables.GetDestinationEntry; names that resolve to null are dropped. It
        /// returns the entry once &lt;/tally_type&gt; is consumed. It returns null if EOF comes
        /// first or anything throws, in which case the exception is logged and passed back through
        /// ex. Example: destinations "A" and "B" where only "A" resolves give a one-item
        /// _destinationList.
        /// </summary>
        private TallyAreaEntry ReadTallyAreaDestinations(XmlTextReader reader, bool loadFileAsReadOnly, ref Exception ex)
        {
            TallyAreaEntry tallyEntry = new TallyAreaEntry();
            // The save methods skip ReadOnly entries, so copying the file's flag here decides
            // whether this entry can ever be written out again.
            tallyEntry.ReadOnly = loadFileAsReadOnly;

            try
            {
                // This consumes the tally_type start tag itself, so the loop below sees only the
                // children and the closing tag.
                reader.ReadStartElement("tally_type");
                while (!reader.EOF)
                {
                    // Empty elements such as <destination/> are stepped over with Read, so they
                    // add nothing and leave fields at their defaults.
                    if (!reader.IsEmptyElement)
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {

                            switch (reader.Name)
                            {
                                case "name":
                                    // ReadStartElement moves inside the element so ReadString
                                    // returns only its text. ReadEndElement then requires the
                                    // matching close tag, so a nested child inside <name> throws
                                    // and the whole read returns null.
                                    reader.ReadStartElement(reader.Name);
                                    tallyEntry.TallyTypeName = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "destination":
                                    reader.ReadStartElement(reader.Name);
                                    string destination = reader.ReadString();
                                    // A destination that is not already in the session tables is
                                    // silently left out rather than created, so destinations must
                                    // be loaded before tally areas.
                                    Destination dest = Tables.GetDestinationEntry(destination);
                                    if (dest != null)
                                        tallyEntry._destinationList.Add(dest);
                                    reader.ReadEndElement();
                                    break;
                                default:
                                    // Unknown children are logged and skipped with their whole
                                    // subtree, so newer files with extra elements still load.
                                    string msg = System.Reflection.MethodBase.GetCurrentMethod().Name + ": Unrecognized element <" + reader.Name + ">.  Skipping...";
                                    Trace.Write(msg);
                                    reader.Skip();
                                    break;
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // Only the tally_type close tag finishes the entry; consuming it
                            // leaves the caller's reader on the node after this element.
                            if (reader.Name == "tally_type")
                            {
                                reader.ReadEndElement();

                                return tallyEntry;
                            }
                        }
                        else
                            reader.Skip();
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is logged and passed to the caller through ex; the null return is
                // what tells ReadTallyAreaEntry to stop.
                Trace.WriteException(e);
                ex = e;
            }
            return null;
        }


        /// <summary>
        /// Reads one &lt;tally_area_entry&gt; in the nested layout: a &lt;name&gt;, an ignored
        /// &lt;symbol&gt;, and any number of &lt;tally_type&gt; children. Each child becomes a
        /// TallyAreaEntry in the area's _entryTable through InsertTableMethodEx. tallyArea is
        /// assigned before parsing begins, so the caller gets the object back even when the read
        /// fails. The result is ADDED when the closing tag is reached, CANCELLED when an insert is
        /// cancelled, and FAILED on EOF or any exception.
        /// </summary>
        private TableOperationResult ReadTallyAreaEntry(XmlTextReader reader, string id, bool loadFileAsReadOnly, ref TallyArea tallyArea, ref Exception ex)
        {
            TableOperationResult tor = TableOperationResult.NONE;

            // This grid supplies the sort settings that ReadSectionSortAttributes applies to the
            // new area's entry table.
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.TALLY_AREA);

            tallyArea = new TallyArea();
            tallyArea.ReadOnly = loadFileAsReadOnly;
            try
            {
                // When ReadSectionSortAttributes returns false, the start tag is consumed here
                // instead, so the loop begins inside the element either way.
                if (!ReadSectionSortAttributes(reader, gridView, tallyArea._entryTable))
                    reader.ReadStartElement("tally_area_entry");
                while (!reader.EOF)
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.Name)
                            {
                                case "name":
                                    reader.ReadStartElement(reader.Name);

                                    tallyArea.Name = reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "symbol":
                                    reader.ReadStartElement(reader.Name);
                                    // <symbol> is read and discarded only so the reader moves past
                                    // it; the area keeps no symbol value.
                                    reader.ReadString();
                                    reader.ReadEndElement();
                                    break;
                                case "tally_type":
                                    // The nested read shares this method's ex, so a failure inside
                                    // it is rethrown here and caught below. This turns the area's
                                    // result into FAILED.
                                    TallyAreaEntry newTallyEntry = ReadTallyAreaDestinations(reader, loadFileAsReadOnly, ref ex);
                                    if (newTallyEntry == null)
                                    {
                                        throw (ex);
                                    }
                                    else
                                    {
                                        newTallyEntry.TallyArea = tallyArea;
                                        // Each entry is linked back to its owning area before
                                        // insertion. The two hashtables passed with the table let
                                        // InsertTableMethodEx index the entry by primary key and
                                        // by name.
                                        tor = InsertTableMethodEx(id, tallyArea._entryTable, tallyArea.pkTallyTypesHash, tallyArea.nameTallyTypesHash, newTallyEntry);
                                        // A cancelled insert ends this area at once, and the
                                        // caller in turn abandons the whole tally area load.
                                        if (tor == TableOperationResult.CANCELLED)
                                            return tor;
                                    }
                                    break;
                                default:
                                    string msg = System.Reflection.MethodBase.GetCurrentMethod().Name + ": Unrecognized element <" + reader.Name + ">.  Skipping...";
                                    Trace.Write(msg);
                                    reader.Skip();
                                    break;
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // Consuming the closing tag here returns the caller's reader to the
                            // sibling level, where its loop looks for the next tally_area_entry.
                            if (reader.Name == "tally_area_entry")
                            {
                                reader.ReadEndElement();
                                return TableOperationResult.ADDED;
                            }
                        }
                        else
                            reader.Skip();
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                ex = e;
            }

            // FAILED is reached through the catch or by running out of input before
            // </tally_area_entry>.
            return TableOperationResult.FAILED;
        }

        /// <summary>
        /// Loads the &lt;tally_areas&gt; section, which must be the reader's current element, into
        /// Tables.legacyTallyAreaList and Tables.multiCRTallyAreaList. In the nested layout,
        /// &lt;legacy&gt; and &lt;multi-cr&gt; sections hold tally_area_entry elements read by
        /// ReadTallyAreaEntry. In the flat layout, tally_area_entry or
        /// multi_control_room_tally_area_entry elements contain name and device_output children,
        /// which are grouped by tally type and attached when the entry closes. It returns true when
        /// the section closes or was empty. It returns false on cancel or on an exception, which is
        /// stored in ex.
        /// </summary>
        private bool LoadSessionTallyAreas(XmlTextReader reader, string id, bool loadFileAsReadOnly, ref Exception ex)
        {
            // newTArea is the area currently being filled. It stays set between a start tag and
            // its matching end handling, and child elements seen while it is null are skipped.
            TallyArea newTArea = null;

            string tableName = "tally_areas";
            string saveControlColName;

            // This flag records which list the current area belongs to, so the end-tag handling
            // registers it in legacyTallyAreas or in newTallyAreas.
            bool inLegacySection = false;


            TableOperationResult ret = TableOperationResult.NONE;

            // In the flat layout this maps a tally type name to its TallyAreaEntry for the current
            // area, so several device_output rows with the same type merge into one entry. It is
            // cleared at each new area.
            Hashtable ht = new Hashtable();

            DynamicTableGridView gridAreaList = frmTallySystem.GetGridView(GridType.TALLY_AREAS_LIST);
            DynamicTableGridView gridTallyArea = frmTallySystem.GetGridView(GridType.TALLY_AREA);

            try
            {
                // The caller must position the reader on <tally_areas>; otherwise the exception
                // thrown below is logged and false is returned.
                if (reader.Name == tableName)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(tableName);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // The name and the emptiness are captured before any read, because
                                // ReadStartElement moves the reader and would change both.
                                string readerName = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;

                                if (readerName == "legacy")
                                {
                                    // Sort attributes on a section tag belong to the area list
                                    // itself. If none are consumed by ReadSectionSortAttributes,
                                    // the tag is read here.
                                    if (!ReadSectionSortAttributes(reader, gridAreaList, Tables.legacyTallyAreaList))
                                        reader.ReadStartElement(readerName);
                                }
                                else
                                if (readerName == "multi-cr")
                                {
                                    if (!ReadSectionSortAttributes(reader, gridAreaList, Tables.multiCRTallyAreaList))
                                        reader.ReadStartElement(readerName);
                                }
                                else
                                    reader.ReadStartElement(readerName);

                                // An empty element such as <legacy/> was fully consumed above and
                                // has no children to process.
                                if (!isEmptyElement)
                                {
                                    switch (readerName)
                                    {
                                        case "legacy":
                                            // Each area in this section has its own
                                            // tally_area_entry subtree, which ReadTallyAreaEntry
                                            // reads. This loop only dispatches those subtrees and
                                            // skips every other node until the section's closing
                                            // tag appears.
                                            inLegacySection = true;
                                            while (!reader.EOF)
                                            {
                                                if (reader.Name == "tally_area_entry")
                                                {
                                                    ret = ReadTallyAreaEntry(reader, id, loadFileAsReadOnly, ref newTArea, ref ex);
                                                    // Only CANCELLED ends the load here. Any other
                                                    // result still lets an area that got a name be added
                                                    // to the list.
                                                    if (ret == TableOperationResult.CANCELLED)
                                                        return false;

                                                    // An area with no <name> is dropped; no row is added
                                                    // for it.
                                                    if (newTArea != null && !string.IsNullOrEmpty(newTArea.Name))
                                                    {
                                                        ret = InsertTableMethod(id, Tables.legacyTallyAreaList, newTArea);
                                                        if (ret == TableOperationResult.CANCELLED)
                                                            return false;
                                                    }
                                                }
                                                else
                                                {
                                                    // When the reader reaches </legacy>, the inner loop
                                                    // stops without consuming it. The outer loop's
                                                    // end-tag branch then sees it and reads past it.
                                                    if (reader.Name == "legacy")
                                                        break;
                                                    reader.Skip();
                                                }
                                            }
                                            break;
                                        case "multi-cr":
                                            // This mirrors the legacy case but fills
                                            // Tables.multiCRTallyAreaList, and clears the flag so
                                            // any area still held is registered under
                                            // newTallyAreas.
                                            inLegacySection = false;
                                            while (!reader.EOF) {
                                                if (reader.Name == "tally_area_entry")
                                                {
                                                    ret = ReadTallyAreaEntry(reader, id, loadFileAsReadOnly, ref newTArea, ref ex);
                                                    if (ret == TableOperationResult.CANCELLED)
                                                        return false;

                                                    if (newTArea != null && !string.IsNullOrEmpty(newTArea.Name))
                                                    {
                                                        ret = InsertTableMethod(id, Tables.multiCRTallyAreaList, newTArea);
                                                        if (ret == TableOperationResult.CANCELLED)
                                                            return false;
                                                    }
                                                }
                                                else
                                                {
                                                    if (reader.Name == "multi-cr")
                                                        break;
                                                    reader.Skip();
                                                }
                                            }
                                            break;
                                        case "column":
                                            // The column name is read only to move the reader past
                                            // the element; it goes into a local that nothing else
                                            // here reads.
                                            saveControlColName = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "multiCRColumn":
                                            saveControlColName = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "tally_area_entry":
                                            // Flat layout: the area is added to the legacy list
                                            // before its name and rows are read, so it is filled
                                            // in place. The rows in ht are attached when the
                                            // entry's closing tag arrives.
                                            newTArea = new TallyArea();
                                            newTArea.ReadOnly = loadFileAsReadOnly;

                                            ret = InsertTableMethod(id, Tables.legacyTallyAreaList, newTArea);
                                            if (ret == TableOperationResult.CANCELLED)
                                                return false;
                                            inLegacySection = true;
                                            // Clearing ht here keeps rows from the previous area
                                            // from merging into this one.
                                            ht.Clear();
                                            break;
                                        case "multi_control_room_tally_area_entry":
                                            // The multi-control-room form of the flat layout goes
                                            // to Tables.multiCRTallyAreaList and is registered
                                            // under newTallyAreas when it closes.
                                            newTArea = new TallyArea();
                                            newTArea.ReadOnly = loadFileAsReadOnly;

                                            ret = InsertTableMethod(id, Tables.multiCRTallyAreaList, newTArea);
                                            if (ret == TableOperationResult.CANCELLED)
                                                return false;
                                            inLegacySection = false;
                                            ht.Clear();
                                            break;
                                        default:
                                            // Children that appear outside any open area are
                                            // skipped whole, along with their subtrees.
                                            if (newTArea == null)
                                            {
                                                reader.Skip();
                                                break;
                                            }

                                            switch (readerName)
                                            {
                                                case "name":
                                                    // In the flat layout the name arrives after the area
                                                    // is already in its list, so setting it here updates
                                                    // the row that is already there.
                                                    newTArea.Name = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "symbol":
                                                    reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "device_output":
                                                    // A device_output is expected to hold an optional
                                                    // <column_name> followed by an optional <value>, in
                                                    // that order. The start tag was consumed above, so
                                                    // the reader is already on the first child.
                                                    string tallyType = null, dest = null;

                                                    if (reader.Name == "column_name")
                                                    {
                                                        if (!reader.IsEmptyElement)
                                                        {
                                                            tallyType = reader.ReadString();
                                                            // Only the text after the first colon is kept as the
                                                            // tally type. For example "Camera:Red" gives IndexOf
                                                            // 6 and Substring(7) = "Red". Text with no colon
                                                            // gives IndexOf -1 and Substring(0), so the whole
                                                            // string is kept.
                                                            tallyType = tallyType.Substring(tallyType.IndexOf(':') + 1);
                                                            reader.ReadEndElement();
                                                        }
                                                        else
                                                            reader.ReadStartElement(reader.Name);
                                                    }

                                                    if (reader.Name == "value")
                                                    {
                                                        if (!reader.IsEmptyElement)
                                                        {
                                                            // The value text is the destination name, which is
                                                            // resolved against the loaded destinations below.
                                                            dest = reader.ReadString();
                                                            reader.ReadEndElement();
                                                        }
                                                        else
                                                            reader.ReadStartElement(reader.Name);
                                                    }


                                                    // Rows that come before <name> in the same area,
                                                    // rows with no tally type or an empty value, and
                                                    // rows whose destination is not found are all
                                                    // dropped.
                                                    if (!string.IsNullOrEmpty(newTArea.Name))
                                                    {
                                                        if (!string.IsNullOrEmpty(dest) && tallyType != null)
                                                        {
                                                            Destination loadedDest = Tables.GetDestinationEntry(dest);
                                                            if (loadedDest != null)
                                                            {
                                                                // A second row with the same tally type adds its
                                                                // destination to the existing entry. For example,
                                                                // rows (Red, D1) and (Red, D2) give one Red entry
                                                                // with D1 and D2.
                                                                if (ht.ContainsKey(tallyType))
                                                                {
                                                                    ((TallyAreaEntry)ht[tallyType])._destinationList.Add(loadedDest);
                                                                }
                                                                else
                                                                {
                                                                    // A new entry is tied to the current area and
                                                                    // inherits the file's read-only flag, like every
                                                                    // other loaded item.
                                                                    TallyAreaEntry tae = new TallyAreaEntry(tallyType, newTArea);
                                                                    tae.ReadOnly = loadFileAsReadOnly;

                                                                    tae._destinationList.Add(loadedDest);
                                                                    ht[tallyType] = tae;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // This consumes </device_output>; any child other
                                                    // than the two read above would make this call throw
                                                    // and end the load.
                                                    reader.ReadEndElement();
                                                    break;
                                                default:
                                                    string msg = System.Reflection.MethodBase.GetCurrentMethod().Name + ": Unrecognized element <" + readerName + ">.  Skipping...";
                                                    Trace.Write(msg);
                                                    reader.Skip();
                                                    break;
                                            }
                                            break;
                                    }
                                }
                            }
                            else
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // Closing a flat-layout area moves the grouped rows from ht into
                                // the area's entry table. The area is then registered by primary
                                // key, and newTArea is cleared so later children are skipped until
                                // the next area starts.
                                if (reader.Name == "tally_area_entry" || reader.Name == "multi_control_room_tally_area_entry")
                                {
                                    if (newTArea != null)
                                    {
                                        IDictionaryEnumerator en = ht.GetEnumerator();

                                        while (en.MoveNext())
                                        {
                                            TallyAreaEntry tae = (TallyAreaEntry)en.Value;
                                            // Rows are inserted in Hashtable enumeration order,
                                            // which does not follow their order in the file.
                                            ret = InsertTableMethodEx(id, newTArea._entryTable, newTArea.pkTallyTypesHash, newTArea.nameTallyTypesHash, tae);
                                            if (ret == TableOperationResult.CANCELLED)
                                                return false;
                                        }
                                        ITableEntry ite = newTArea;
                                        // Registration is keyed by the area's primary key through
                                        // the ITableEntry view. An area without a key is left out
                                        // of both lookup tables.
                                        if (!string.IsNullOrEmpty(ite.PrimaryKey))
                                        {
                                            if (inLegacySection)
                                                frmTallySystem.mainFormControl.uniqueIDPKTables.legacyTallyAreas[ite.PrimaryKey] = newTArea;
                                            else
                                                frmTallySystem.mainFormControl.uniqueIDPKTables.newTallyAreas[ite.PrimaryKey] = newTArea;
                                        }
                                        // Clearing the current area here means any children that
                                        // follow before the next area starts are skipped.
                                        newTArea = null;
                                    }
                                }
                                else if (reader.Name == "legacy" || reader.Name == "multi-cr")
                                {
                                    // At a section close, the area that ReadTallyAreaEntry left in
                                    // newTArea is registered the same way. Because newTArea is
                                    // then cleared, it is registered only once.
                                    if (newTArea != null)
                                    {
                                        ITableEntry ite = newTArea;
                                        if (!string.IsNullOrEmpty(ite.PrimaryKey))
                                        {
                                            if (inLegacySection)
                                                frmTallySystem.mainFormControl.uniqueIDPKTables.legacyTallyAreas[ite.PrimaryKey] = newTArea;
                                            else
                                                frmTallySystem.mainFormControl.uniqueIDPKTables.newTallyAreas[ite.PrimaryKey] = newTArea;
                                        }
                                        newTArea = null;
                                    }
                                }
                                else
                                if (reader.Name == tableName)
                                {
                                    // The section's own closing tag is consumed and ends the load
                                    // successfully.
                                    reader.ReadEndElement();
                                    return true;
                                }
                                // Every other end tag, including the area and section closes
                                // handled above, is consumed here so the loop moves forward.
                                reader.ReadEndElement();
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                    {
                        // An empty <tally_areas/> is stepped over and counts as a successful load
                        // with no areas.
                        reader.Read();
                    }
                }
                else
                    throw (new Exception("Missing <" + tableName + "> tag in XML file"));
                // This point is reached after an empty section, or when input ends before
                // </tally_areas>; both report success.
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
        /// Writes &lt;tally_areas&gt; in the nested layout that ReadTallyAreaEntry reads: a
        /// &lt;legacy&gt; section, then a &lt;multi-cr&gt; section. Each section holds one
        /// tally_area_entry per writable named area, with a tally_type per writable named entry and
        /// a destination element per non-null destination. The area name is written both as an
        /// attribute and as a &lt;name&gt; child. The loader reads only the child element.
        /// </summary>
        private void SaveSessionTallyAreas(XmlTextWriter writer)
        {
            DynamicTableGridView gridAreaList = frmTallySystem.GetGridView(GridType.TALLY_AREAS_LIST);
            DynamicTableGridView gridTallyArea = frmTallySystem.GetGridView(GridType.TALLY_AREA);

            writer.WriteStartElement("tally_areas");

            writer.WriteStartElement("legacy");

            // The list's sort settings go on the section tag, where LoadSessionTallyAreas reads
            // them back into the same list.
            WriteSectionSortAttributes(writer, gridAreaList, Tables.legacyTallyAreaList);

            // GetUnsortedList is used so areas are written in stored order, while the grid's sort
            // state is kept separately in the attributes above.
            foreach (TallyArea tarea in Tables.legacyTallyAreaList.GetUnsortedList())
            {
                // Read-only areas came from a read-only file and nameless areas cannot be
                // reloaded, so both are left out.
                if (!tarea.ReadOnly && !string.IsNullOrEmpty(tarea.Name))
                {
                    writer.WriteStartElement("tally_area_entry");
                    writer.WriteAttributeString("name", tarea.Name);
                    // Each area's own entry-table sort settings go on its tag, matching
                    // ReadSectionSortAttributes in ReadTallyAreaEntry.
                    WriteSectionSortAttributes(writer, gridTallyArea, tarea._entryTable);
                    WriteXMLElementSet(writer, "name", tarea.Name);
                    foreach (TallyAreaEntry tentry in tarea._entryTable.GetUnsortedList())
                    {
                        if (!tentry.ReadOnly && !string.IsNullOrEmpty(tentry.TallyTypeName))
                        {
                            writer.WriteStartElement("tally_type");
                            WriteXMLElementSet(writer, "name", tentry.TallyTypeName);

                            // Destinations are written by name only; on load they are found again
                            // with Tables.GetDestinationEntry, and names missing then are dropped.
                            foreach (Destination d in tentry._destinationList)
                            {
                                if (d != null)
                                    WriteXMLElementSet(writer, "destination", d.Name);
                            }
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("multi-cr");

            // The multi-cr section repeats the legacy steps for Tables.multiCRTallyAreaList.
            WriteSectionSortAttributes(writer, gridAreaList, Tables.multiCRTallyAreaList);

            foreach (TallyArea tarea in Tables.multiCRTallyAreaList.GetUnsortedList())
            {
                if (!tarea.ReadOnly && !string.IsNullOrEmpty(tarea.Name))
                {
                    writer.WriteStartElement("tally_area_entry");
                    writer.WriteAttributeString("name", tarea.Name);
                    WriteSectionSortAttributes(writer, gridTallyArea, tarea._entryTable);
                    WriteXMLElementSet(writer, "name", tarea.Name);
                    foreach (TallyAreaEntry tentry in tarea._entryTable.GetUnsortedList())
                    {
                        if (!tentry.ReadOnly && !string.IsNullOrEmpty(tentry.TallyTypeName))
                        {
                            writer.WriteStartElement("tally_type");
                            WriteXMLElementSet(writer, "name", tentry.TallyTypeName);

                            foreach (Destination d in tentry._destinationList)
                            {
                                if (d != null)
                                    WriteXMLElementSet(writer, "destination", d.Name);
                            }
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();

            // This closes <tally_areas>; the three WriteEndElement calls after each loop must stay
            // balanced with their start calls.
            writer.WriteEndElement();
        }
        #endregion

        #region CONTROL EXPRESSION SAVE AND LOAD
        /// <summary>
        /// Loads the section named by section into the list exp, for example the list later saved
        /// under the same name by SaveSessionControlExpression. Each
        /// &lt;device_expression_entry&gt; becomes a StatusDeviceControlExpression that is filled
        /// from its children. When the entry closes, it is wrapped in the subtype that matches
        /// exp's runtime list type and inserted. It returns true on the section close or an empty
        /// section, and false on cancel or exception, with the exception in ex.
        /// </summary>
        bool LoadSessionControlExpression(XmlTextReader reader, string id, bool loadFileAsReadOnly, ISortableBindingList exp, string section, ref Exception ex)
        {
            StatusDeviceControlExpression newSDExp = null;

            TableOperationResult ret = TableOperationResult.NONE;

            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.STATUS_DEVICE_EXPRESSION);


            try
            {
                // The reader must already be on the section's start tag; any other element name
                // throws and is reported through ex.
                if (reader.Name == section)
                {
                    if (!reader.IsEmptyElement)
                    {
                        // The sort attributes on the section tag are applied to exp through the
                        // status-device expression grid, and are written back by
                        // SaveSessionControlExpression.
                        if (!ReadSectionSortAttributes(reader, gridView, exp))
                            reader.ReadStartElement(section);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;
                                // The start tag of every element is consumed before the switch, so
                                // the field cases below read the text directly. An empty field
                                // element such as <comment/> leaves its property unchanged.
                                reader.ReadStartElement(elementName);
                                if (!isEmptyElement)
                                {
                                    switch (elementName)
                                    {
                                        case "device_expression_entry":
                                            // A new entry replaces the previous one. Fields seen
                                            // before the first entry start are skipped, because
                                            // newSDExp is still null.
                                            newSDExp = new StatusDeviceControlExpression();

                                            newSDExp.ReadOnly = loadFileAsReadOnly;
                                            break;
                                        default:
                                            if (newSDExp == null)
                                            {
                                                reader.Skip();
                                                break;
                                            }


                                            switch (elementName)
                                            {
                                                case "control_style":
                                                    newSDExp.Name = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "control_expression":
                                                    newSDExp.Expression = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "secondary_control_expression":
                                                    newSDExp.SecondaryExpression = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "control_description":
                                                    newSDExp.Description = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "secondary_control_description":
                                                    newSDExp.SecondaryDescription = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "tally_mapper_input_label":
                                                    newSDExp.TallyMapperInputLabel = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "comment":
                                                    newSDExp.Comment = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "default":
                                                    newSDExp.DefaultType = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "style_type":
                                                    newSDExp.StyleType = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                // <symbol> is read and thrown away, as in the tally
                                                // area readers.
                                                case "symbol":
                                                    reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                default:
                                                    Trace.Write("Unrecognized element <" + elementName + "> while reading XML file");
                                                    reader.Skip();
                                                    break;
                                            }
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // Insertion happens at the entry's close, so all of its fields, in
                                // any order, are set first.
                                if (reader.Name == "device_expression_entry")
                                {
                                    if (newSDExp != null)
                                    {

                                        // The list's concrete type decides the stored type. For
                                        // example, a BindingList<LEDControlExpression> gets a new
                                        // LEDControlExpression built from the parsed object. A
                                        // list type not covered by these checks gets the parsed
                                        // StatusDeviceControlExpression itself.
                                        if (exp is BindingList<UMDControlExpression>)
                                            ret = InsertTableMethod(id, exp, new UMDControlExpression(newSDExp));
                                        else
                                        if (exp is BindingList<GPIOutputControlExpression>)
                                            ret = InsertTableMethod(id, exp, new GPIOutputControlExpression(newSDExp));
                                        else
                                        if (exp is BindingList<LEDControlExpression>)
                                            ret = InsertTableMethod(id, exp, new LEDControlExpression(newSDExp));
                                        else
                                            ret = InsertTableMethod(id, exp, newSDExp);
                                        // A cancelled insert stops the load and reports false; the
                                        // entries already inserted stay in the list.
                                        if (ret == TableOperationResult.CANCELLED)
                                            return false;
                                    }
                                }
                                else
                                if (reader.Name == section)
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                // Any other end tag, including </device_expression_entry>, is
                                // consumed so the loop advances.
                                reader.ReadEndElement();
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                    {
                        // An empty section element is stepped over and leaves exp unchanged.
                        reader.Read();
                    }
                }
                else
                    throw (new Exception("Missing <" + section + "> tag in XML file"));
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
        /// Writes exp under an element named by id, with the grid's sort attributes on that tag.
        /// Each writable, named expression becomes a &lt;device_expression_entry&gt;.
        /// WriteControlExpression writes the shared fields, and this method adds &lt;default&gt;
        /// and &lt;style_type&gt;, which LoadSessionControlExpression maps back to DefaultType and
        /// StyleType.
        /// </summary>
        private void SaveSessionControlExpression(XmlTextWriter writer, ISortableBindingList exp, string id)
        {
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.STATUS_DEVICE_EXPRESSION);

            writer.WriteStartElement(id);

            WriteSectionSortAttributes(writer, gridView, exp);

            // Each item is cast to StatusDeviceControlExpression, so the list must hold only that
            // type or its subtypes.
            foreach (StatusDeviceControlExpression s in exp.GetUnsortedList())
            {
                if (!s.ReadOnly && !string.IsNullOrEmpty(s.Name))
                {
                    writer.WriteStartElement("device_expression_entry");

                    WriteControlExpression(writer, s);
                    WriteXMLElementSet(writer, "default", s.DefaultType);
                    WriteXMLElementSet(writer, "style_type", s.StyleType);

                    writer.WriteEndElement();
                }

            }
            writer.WriteEndElement();
        }
        #endregion


        #region GLOBAL EXPRESSION SAVE AND LOAD
        /// <summary>
        /// Loads &lt;global_expression&gt; into the extended global tables. Each element whose name
        /// starts with "global_expression_entry" opens one GlobalExpression in the table named by
        /// its title attribute, and the table is created on first use. style_name,
        /// control_expression and comment fill the expression, which is inserted into that table
        /// when the entry closes. Empty &lt;table_info/&gt; elements then attach comments to tables
        /// that already exist. It returns true on the section close or an empty section, and false
        /// on cancel or exception.
        /// </summary>
        bool LoadSessionGlobalExpression(XmlTextReader reader, string id, bool loadFileAsReadOnly, ref Exception ex)
        {
            GlobalExpression newGExp = null;

            string name = "global_expression";

            TableOperationResult ret = TableOperationResult.NONE;

            // Each entry picks its table through its title, and a missing title becomes "". All
            // untitled entries therefore share a single table whose name is the empty string.
            string globalExpTitle = "";

            // globalExpTable is the table for the open entry. It is reset to null after each
            // insert so that a later close without an open entry inserts nothing.
            ExtendedGlobalTable globalExpTable = null;

            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.GLOBAL_EXPRESSION);


            try
            {
                if (reader.Name == name)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(name);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;
                                if (!isEmptyElement)
                                {
                                    // The match is on the prefix, so any element name beginning
                                    // with global_expression_entry opens an entry, and the end-tag
                                    // check below uses the same prefix.
                                    if (elementName.StartsWith("global_expression_entry"))
                                    {
                                        newGExp = new GlobalExpression();
                                        newGExp.ReadOnly = loadFileAsReadOnly;

                                        // The title attribute is read while the reader is still on
                                        // the start tag; once ReadStartElement moves on, the
                                        // attribute is no longer available.
                                        globalExpTitle = reader.GetAttribute("title");
                                        if (globalExpTitle == null)
                                            globalExpTitle = "";

                                        // The table's existence is checked in the unique-ID table,
                                        // keyed by title. A new table is inserted into
                                        // Tables.extendedGlobalExpList and into both lookup
                                        // tables, so later entries with the same title find it.
                                        if (!frmTallySystem.mainFormControl.uniqueIDPKTables.extendedGlobalTables.ContainsKey(globalExpTitle))
                                        {
                                            globalExpTable = new ExtendedGlobalTable(globalExpTitle);
                                            InsertTableMethodEx(id, Tables.extendedGlobalExpList, frmTallySystem.mainFormControl.uniqueIDPKTables.extendedGlobalTables, frmTallySystem.mainFormControl.namePKTables.extendedGlobalTables, globalExpTable);
                                        }
                                        else
                                        {
                                            globalExpTable = (ExtendedGlobalTable)frmTallySystem.mainFormControl.uniqueIDPKTables.extendedGlobalTables[globalExpTitle];
                                        }

                                        // Every entry carries its table's sort attributes, so the
                                        // last entry read for a table decides that table's sort
                                        // state.
                                        if (!ReadSectionSortAttributes(reader, gridView, globalExpTable.globalExpressionTableEntries))
                                            reader.ReadStartElement(elementName);
                                    }
                                    else
                                    {
                                        // Fields that appear before any entry start are skipped
                                        // with their content.
                                        if (newGExp == null)
                                            reader.Skip();
                                        else
                                        {
                                            switch (elementName)
                                            {
                                                case "style_name":
                                                    newGExp.Name = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "control_expression":
                                                    newGExp.Expression = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "comment":
                                                    newGExp.Comment = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                default:
                                                    string msg = System.Reflection.MethodBase.GetCurrentMethod().Name + ": Unrecognized element <" + elementName + ">.  Skipping...";
                                                    Trace.Write(msg);
                                                    reader.Skip();
                                                    break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // table_info is handled only as an empty element; its
                                    // attributes supply the table name and comments. A table that
                                    // does not exist by this point is ignored, so table_info must
                                    // follow the entries that create the table.
                                    if (elementName == "table_info")
                                    {
                                        // table_name is preferred, and title is accepted as the
                                        // other attribute name for the same table.
                                        string title = reader.GetAttribute("table_name") ?? reader.GetAttribute("title");
                                        string comments = reader.GetAttribute("comments");
                                        ExtendedGlobalTable det = Tables.GetExtendedGlobalTable(title);
                                        if (det != null)
                                            det.Comments = comments;
                                        // The empty element is consumed with Read, because there
                                        // is no end tag to read.
                                        reader.Read();
                                    }
                                    else
                                    {
                                        // Any other empty element is consumed with no effect.
                                        reader.ReadStartElement(elementName);
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name.StartsWith("global_expression_entry"))
                                {

                                    // An entry is stored only when both it and its table exist.
                                    // After the insert, all three pieces of per-entry state are
                                    // reset, ready for the next entry.
                                    if (newGExp != null && globalExpTable != null)
                                    {
                                        // The insert goes into the table's unfiltered list, so an
                                        // entry is kept even if a filter is active in that table.
                                        ret = InsertTableMethod(id, globalExpTable.globalExpressionTableEntries.GetUnfilteredList(), newGExp);
                                        if (ret == TableOperationResult.CANCELLED)
                                            return false;

                                        newGExp = null;
                                        globalExpTitle = "";
                                        globalExpTable = null;
                                    }
                                }
                                else
                                if (reader.Name == name)
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }
                                // All other end tags, including the entry closes handled above,
                                // are consumed here to keep the loop moving.
                                reader.ReadEndElement();
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else
                    throw (new Exception("Missing <" + name + "> tag in XML file"));
                // This point is reached after an empty section or at EOF, and counts as a
                // successful load.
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
        /// Writes every writable, named global expression as a global_expression_entry. It then
        /// writes one empty table_info per table that has comments. table_info must come after the
        /// entries because the loader attaches comments only to tables that already exist.
        /// </summary>
        private void SaveSessionGlobalExpression(XmlTextWriter writer)
        {
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.GLOBAL_EXPRESSION);

            writer.WriteStartElement("global_expression");
            foreach(ExtendedGlobalTable globalExp in Tables.extendedGlobalExpList)
            {
                // Expressions come from each table's unfiltered list in unsorted order, so rows
                // hidden by a filter are still saved.
                foreach (GlobalExpression g in globalExp.globalExpressionTableEntries.GetUnfilteredList().GetUnsortedList())
                {
                    if (!g.ReadOnly && !string.IsNullOrEmpty(g.Name))
                    {
                        writer.WriteStartElement("global_expression_entry");
                        // The empty-named table gets no title attribute; the loader turns a
                        // missing title back into "".
                        if (globalExp.Name.Length > 0)
                            writer.WriteAttributeString("title", globalExp.Name);
                        // The table's sort attributes are repeated on each of its entries; the
                        // loader applies whichever is read last.
                        WriteSectionSortAttributes(writer, gridView, globalExp.globalExpressionTableEntries.GetUnfilteredList());
                        WriteXMLElementSet(writer, "style_name", g.Name);
                        writer.WriteStartElement("control_expression");
                        // The expression and comment are written as CDATA, so characters such as <
                        // and & in expressions survive unescaped. The loader's ReadString returns
                        // that text.
                        writer.WriteCData(g.Expression);
                        writer.WriteEndElement();
                        writer.WriteStartElement("comment");
                        writer.WriteCData(g.Comment);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }
            }
            // Tables that have no expressions to save still get their comments written here. If
            // such a table was not created by an entry first, the loader ignores the comment.
            foreach (ExtendedGlobalTable globalExp in Tables.extendedGlobalExpList)
            {
                if (!string.IsNullOrEmpty(globalExp.Comments))
                {
                    writer.WriteStartElement("table_info");
                    writer.WriteStartAttribute("table_name");
                    writer.WriteString(globalExp.Name);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("comments");
                    writer.WriteString(globalExp.Comments);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        #endregion


        #region OUTPUT CONTROL EXPRESSION SAVE AND LOAD
        /// <summary>
        /// Loads &lt;output_control_expression&gt; into Tables.outputControlExpList. Each
        /// &lt;output_control_entry&gt; becomes a ControlExpression, is filled from the same child
        /// elements as the device expressions (without symbol), and is inserted into the unfiltered
        /// list when it closes. It returns true on the section close or an empty section, and false
        /// on cancel or exception. No sort attributes are read for this section.
        /// </summary>
        bool LoadSessionOutputControlExpressions(XmlTextReader reader, string id, bool loadFileAsReadOnly, ref Exception ex)
        {
            ControlExpression o = null;

            string name = "output_control_expression";

            TableOperationResult ret = TableOperationResult.NONE;

            try
            {
                if (reader.Name == name)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(name);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;
                                // The start tag is consumed before dispatch, so field values are
                                // read directly as text and an empty field element is a no-op.
                                reader.ReadStartElement(elementName);
                                if (!isEmptyElement)
                                {
                                    switch (elementName)
                                    {
                                        case "output_control_entry":
                                            // Each entry start begins a fresh expression that
                                            // inherits the file's read-only flag.
                                            o = new ControlExpression();
                                            o.ReadOnly = loadFileAsReadOnly;
                                            break;
                                        default:
                                            if (o == null)
                                            {
                                                reader.Skip();
                                                break;
                                            }

                                            switch (elementName)
                                            {
                                                case "control_style":
                                                    o.Name = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "control_expression":
                                                    o.Expression = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "secondary_control_expression":
                                                    o.SecondaryExpression = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "control_description":
                                                    o.Description = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "secondary_control_description":
                                                    o.SecondaryDescription = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "tally_mapper_input_label":
                                                    o.TallyMapperInputLabel = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "comment":
                                                    o.Comment = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "default":
                                                    o.DefaultType = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "style_type":
                                                    o.StyleType = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                default:
                                                    string msg = System.Reflection.MethodBase.GetCurrentMethod().Name + ": Unrecognized element <" + elementName + ">.  Skipping...";
                                                    Trace.Write(msg);
                                                    reader.Skip();
                                                    break;
                                            }
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == "output_control_entry")
                                {
                                    if (o != null)
                                    {
                                        // The insert targets the unfiltered list, so the loaded
                                        // entry is kept even while a filter is applied.
                                        ret = InsertTableMethod(id, Tables.outputControlExpList.GetUnfilteredList(), o);
                                        if (ret == TableOperationResult.CANCELLED)
                                            return false;

                                        // Clearing o makes any field elements after this close,
                                        // and before the next entry start, be skipped.
                                        o = null;
                                    }
                                }
                                else
                                if (reader.Name == name)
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
                    {
                        reader.Read();
                    }
                }
                else
                    throw (new Exception("Missing <" + name + "> tag in XML file"));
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
        /// Writes each writable, named output control expression as an
        /// &lt;output_control_entry&gt;. WriteControlExpression writes the shared fields, and
        /// &lt;default&gt; and &lt;style_type&gt; are added here to match
        /// LoadSessionOutputControlExpressions. No sort attributes are written, matching that
        /// loader.
        /// </summary>
        private void SaveSessionOutputControlExpressions(XmlTextWriter writer)
        {
            writer.WriteStartElement("output_control_expression");

            // The unfiltered list is walked so that rows hidden by a filter are still written.
            foreach (ControlExpression o in Tables.outputControlExpList.GetUnfilteredList())
            {
                if (!o.ReadOnly && !string.IsNullOrEmpty(o.Name))
                {
                    writer.WriteStartElement("output_control_entry");

                    WriteControlExpression(writer, o);
                    WriteXMLElementSet(writer, "default", o.DefaultType);
                    WriteXMLElementSet(writer, "style_type", o.StyleType);

                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        #endregion

        #region INPUT DEFINITIONS SAVE AND LOAD
        /// <summary>
        /// Writes &lt;input_definitions&gt; with the input-definitions grid's sort attributes. Each
        /// writable, named InputDefinition becomes an &lt;input_entry&gt; holding its Name as
        /// &lt;alias&gt; and its DeviceInput as &lt;input&gt;.
        /// </summary>
        private void SaveSessionInputDefinitions(XmlTextWriter writer)
        {
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.INPUT_DEFINITIONS);

            writer.WriteStartElement("input_definitions");
            WriteSectionSortAttributes(writer, gridView, Tables.inputDefinitionList);
            // Entries are written in stored order; the sort state is kept only through the
            // attributes on the section tag.
            foreach (InputDefinition i in Tables.inputDefinitionList.GetUnsortedList())
            {
                // Read-only and nameless definitions are left out, like items in every other
                // section saved here.
                if (!i.ReadOnly && !string.IsNullOrEmpty(i.Name))
                {
                    writer.WriteStartElement("input_entry");
                    WriteXMLElementSet(writer, "alias", i.Name);
                    WriteXMLElementSet(writer, "input", i.DeviceInput);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();

        }
        #endregion
    }
}
