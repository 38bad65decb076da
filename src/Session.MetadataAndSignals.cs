/*
 * Reads and writes the XML sections of a saved session: session_metadata (which also carries grid
 * column widths and hidden column pages), option_data, interconnects with their per-column signal
 * inputs, and swr_rtr_devices. Each loader expects the XmlTextReader on its section's start tag,
 * walks the child nodes until the matching end tag, and returns a bool, with any caught exception
 * handed back through the ref ex parameter. Each saver writes the elements its loader reads, so
 * the two sides must stay in step on element names, attribute names and order. Loaded data goes
 * into class-level state (library properties, metadata and option entries, the column width table,
 * the hidden dynamic-column lists) or straight into the grid views and tables obtained from
 * frmTallySystem and Tables. Column widths and hidden column pages are written inside
 * session_metadata, so LoadSessionMetadata dispatches to their loaders when it meets them.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

using TallyConsoleApplication;

namespace TallyConsoleApplication
{
    public partial class Session
    {
        /// <summary>
        /// Reads the session_metadata section into libProperties so a library's version, name,
        /// description, notes, DA device name and merge lists can be inspected without touching the
        /// open session's state. It expects the reader on the section's start tag and leaves it
        /// past the matching end tag. It returns true on success and also when the section is
        /// absent. It returns false, with ex set, when any read throws.
        /// </summary>
        public static bool PeekLibraryMetadata(XmlTextReader reader, ref SessionProperties libProperties, ref Exception ex)
        {
            string sectionName = "session_metadata";

            try
            {
                // When the reader is not on session_metadata, the else branch resets libProperties
                // instead of reading, and the reader is not moved.
                if (reader.Name == sectionName)
                {
                    if (!reader.IsEmptyElement)
                    {
                        // ReadStartElement consumes the section's start tag, so the loop begins on
                        // the section's first child node.
                        reader.ReadStartElement(sectionName);

                        // loop until end of section
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                // IsEmptyElement must be captured before ReadStartElement, because
                                // once the start tag is consumed the reader sits on the next node
                                // and the flag no longer describes this element. An empty element
                                // such as <lib_name/> therefore leaves the property unchanged and
                                // has nothing more to read.
                                bool isEmptyElement = reader.IsEmptyElement;

                                reader.ReadStartElement(elementName);
                                if (!isEmptyElement)
                                {
                                    switch (elementName)
                                    {
                                        case "lib_version":
                                            // ReadString returns the element's text and leaves the
                                            // reader on its end tag, which ReadEndElement then
                                            // consumes. Every case below follows this same pair of
                                            // calls.
                                            libProperties.version = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "lib_name":
                                            libProperties.name = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "lib_description":
                                            libProperties.description = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "lib_notes":
                                            libProperties.notes = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "DA_device_name":
                                            libProperties.DAName = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "merge_file":
                                            string mergeSessionInfoString = reader.ReadString();
                                            // The merge entry text is parsed into a
                                            // MergeSessionInfo. When parsing yields null, the
                                            // entry is dropped, but its end tag is still consumed
                                            // so the loop stays aligned.
                                            MergeSessionInfo mergeSessionInfo = MergeSessionInfo.ToMergeSessionInfoObject(mergeSessionInfoString);
                                            if (mergeSessionInfo != null)
                                                libProperties.pendingToMergeFileList.Add(mergeSessionInfo);
                                            reader.ReadEndElement();
                                            break;
                                        case "active_after_merge":
                                            string tsiActiveMergeAfterString = reader.ReadString();
                                            // The active-after-merge text is parsed the same way.
                                            // A null result adds nothing to tsiActiveAfterMerge.
                                            TSIActiveMergeEntry tsiActiveMergeEntry = TSIActiveMergeEntry.ToActiveMergeEntryFromMetadataString(tsiActiveMergeAfterString);
                                            if (tsiActiveMergeEntry != null)
                                                libProperties.tsiActiveAfterMerge.Add(tsiActiveMergeEntry);
                                            reader.ReadEndElement();
                                            break;
                                        default:
                                            // For an unknown element, the reader skips nodes until
                                            // it stands on a node with the element's name, which
                                            // is its closing tag. That tag is then consumed, so
                                            // the loop resumes on the next sibling.
                                            while (reader.Name != elementName)
                                            {
                                                reader.Skip();
                                            }
                                            Trace.WriteLine("Unrecognized element <" + elementName + "> in session_metadata section of XML.  Skipping...");
                                            reader.ReadEndElement();
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // An end tag other than the section's own belongs to an inner
                                // element still open and is consumed. The section's own end tag is
                                // consumed and ends the loop.
                                if (reader.Name == sectionName)
                                {
                                    reader.ReadEndElement();
                                    break;
                                }
                                reader.ReadEndElement();
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                    {
                        // An empty <session_metadata/> has no children; Read just moves past it.
                        reader.Read();
                    }
                }
                else
                {
                    // Without the section, the DA device name, name, description and version are
                    // nulled and the metadata, merge-file and active-after-merge lists are
                    // emptied. These fields then carry no values from before the call.
                    libProperties.DAName = null;
                    libProperties.name = null;
                    libProperties.description = null;
                    libProperties.version = null;

                    libProperties.metadataEntries.Clear();
                    libProperties.pendingToMergeFileList.Clear();
                    libProperties.tsiActiveAfterMerge.Clear();
                }

                return true;
            }
            catch (Exception generalException)
            {
                // A read error is logged and returned through ex. The caller decides what a false
                // result means.
                Trace.WriteException(generalException);
                ex = generalException;
                return false;
            }
        }

        /// <summary>
        /// Loads the session_metadata section into the class-level session state. Column widths and
        /// hidden column pages are always passed to their loaders. The other elements are applied
        /// only when loadMetadataSection is true and are skipped otherwise. With isLibraryFile
        /// true, the lib_* values are read past without overwriting libraryProperties, and the
        /// width and hidden-page loaders read their data without applying it. Returns false with ex
        /// set when reading throws or a sub-loader fails.
        /// </summary>
        public static bool LoadSessionMetadata(XmlTextReader reader, bool loadMetadataSection, bool isLibraryFile, ref Exception ex)
        {
            string sectionName = "session_metadata";

            try
            {
                if (reader.Name == sectionName)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(sectionName);

                        // loop until end of section
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;
                                bool isEmptyElement = reader.IsEmptyElement;

                                // The start tag is consumed before dispatch. Each branch below
                                // therefore starts on the element's content and must leave the
                                // reader on or past the element's end tag.
                                reader.ReadStartElement(elementName);
                                if (!isEmptyElement)
                                {
                                    // handle reading column width and hidden column after the metadata and interconnects reading
                                    if (elementName == "column_widths")
                                    {
                                        // The width loader reads the <table> children and returns
                                        // while standing on the closing column_widths tag. The
                                        // end-element branch of this loop then consumes that tag.
                                        if (!LoadGridViewColumnSizes(reader, isLibraryFile, ref ex))
                                            return false;
                                    }
                                    else if (elementName == "hidden_columns")
                                    {
                                        // customInterfaceApplied is true when
                                        // Config.CustomInterfaceFile is non-empty. In that case,
                                        // as for library files, hidden pages are read but not
                                        // applied to the grids.
                                        if (!LoadGridViewHiddenColumnPages(reader, isLibraryFile, !String.IsNullOrEmpty(Config.CustomInterfaceFile), ref ex))
                                            return false;
                                    }
                                    else if (loadMetadataSection)
                                    {
                                        switch (elementName)
                                        {
                                            case "lib_version":
                                                // For a library file, the value is read only to
                                                // advance the reader, so the open session keeps its
                                                // own library version. Otherwise the value goes into
                                                // libraryProperties and into the metadata entries.
                                                // The next three cases work the same way.
                                                if (!isLibraryFile)
                                                {
                                                    libraryProperties.version = reader.ReadString();
                                                    // The element name is used as the field name, so
                                                    // SaveSessionMetadata writes this entry back under
                                                    // the same tag.
                                                    AddReplaceSessionMetadata(new SessionMetadataEntry(elementName, libraryProperties.version));
                                                }
                                                else
                                                    reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "lib_name":
                                                if (!isLibraryFile)
                                                {
                                                    libraryProperties.name = reader.ReadString();
                                                    AddReplaceSessionMetadata(new SessionMetadataEntry(elementName, libraryProperties.name));
                                                }
                                                else
                                                    reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "lib_description":
                                                if (!isLibraryFile)
                                                {
                                                    libraryProperties.description = reader.ReadString();
                                                    AddReplaceSessionMetadata(new SessionMetadataEntry(elementName, libraryProperties.description));
                                                }
                                                else
                                                    reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "lib_notes":
                                                if (!isLibraryFile)
                                                {
                                                    libraryProperties.notes = reader.ReadString();
                                                    AddReplaceSessionMetadata(new SessionMetadataEntry(elementName, libraryProperties.notes));
                                                }
                                                else
                                                    reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "DA_device_name":
                                                // Unlike the lib_* elements, the DA device name is
                                                // taken even from a library file.
                                                DADeviceName = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;
                                            case "merge_file":
                                                string mergeSessionInfoString = reader.ReadString();
                                                // The merge entry is stored as its raw string under
                                                // the merge_file field name, using Add rather than
                                                // AddReplaceSessionMetadata. Several merge_file
                                                // elements therefore each become their own entry.
                                                metadataEntries.Add(new SessionMetadataEntry(elementName, mergeSessionInfoString));
                                                reader.ReadEndElement();
                                                break;
                                            case "active_after_merge":
                                                string tsiActiveMergeAfterString = reader.ReadString();
                                                // Only a successfully parsed entry is added to
                                                // tsiActiveEntryAfterMerge; a null result is
                                                // dropped.
                                                TSIActiveMergeEntry tsiActiveMergeEntry = TSIActiveMergeEntry.ToActiveMergeEntryFromMetadataString(tsiActiveMergeAfterString);
                                                if (tsiActiveMergeEntry != null)
                                                    tsiActiveEntryAfterMerge.Add(tsiActiveMergeEntry);
                                                reader.ReadEndElement();
                                                break;
                                            default:
                                                // An unknown element's content is skipped up to its
                                                // closing tag, which ReadEndElement then consumes.
                                                while (reader.Name != elementName)
                                                {
                                                    reader.Skip();
                                                }
                                                Trace.WriteLine("Unrecognized element <" + elementName + "> in session_metadata section of XML.  Skipping...");
                                                reader.ReadEndElement();
                                                break;

                                        }
                                    }
                                    else
                                    {
                                        // With loadMetadataSection false, the element's content is
                                        // skipped. Its closing tag, and any nodes Skip did not
                                        // pass, are consumed by later turns of the loop.
                                        reader.Skip();
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == sectionName)
                                {
                                    reader.ReadEndElement();
                                    break;
                                }
                                reader.ReadEndElement();
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                    {
                        // An empty <session_metadata/> just moves the reader past it.
                        reader.Read();
                    }
                }
                else
                {
                    // When the section is missing, the library name, description and version are
                    // cleared, and the reader is left where it is.
                    libraryProperties.name = null;
                    libraryProperties.description = null;
                    libraryProperties.version = null;
                }

                return true;
            }
            catch (Exception generalException)
            {
                Trace.WriteException(generalException);
                ex = generalException;
                return false;
            }
        }

        /// <summary>
        /// Writes &lt;session_metadata&gt; with one CDATA element per metadata entry whose field
        /// name and value are both non-empty. It then writes the column widths and hidden column
        /// pages, which LoadSessionMetadata reads back from inside this same section.
        /// </summary>
        private void SaveSessionMetadata(XmlTextWriter writer, string sessionFilename)
        {
            writer.WriteStartElement("session_metadata");

            foreach (SessionMetadataEntry metadataEntry in metadataEntries)
            {
                if (!string.IsNullOrEmpty(metadataEntry.FieldName) && !string.IsNullOrEmpty(metadataEntry.Value))
                {
                    // For the automerge entry, a rooted merge file path is rewritten relative to
                    // sessionFilename before writing. The rewritten expression is assigned back
                    // into the entry, so metadataEntries holds the relative form after the save.
                    if (metadataEntry.FieldName == Session.GetPropertyName(Session.SessionPropertyType.AUTOMERGE))
                    {
                        MergeSessionInfo mergeInfo = MergeSessionInfo.ToMergeSessionInfoObject(metadataEntry.Value);
                        if (mergeInfo != null && Path.IsPathRooted(mergeInfo.Filename))
                        {
                            // save merge file as relative path
                            string relativeMerge = PathUtil.RelativePathTo(sessionFilename, mergeInfo.Filename);
                            mergeInfo.Filename = relativeMerge;
                            metadataEntry.Value = MergeSessionInfo.ToMetadataStringExpression(mergeInfo);
                        }
                    }

                    writer.WriteStartElement(metadataEntry.FieldName);
                    // CDATA keeps characters such as < and & in the value without escaping, and
                    // ReadString on load returns the plain text.
                    writer.WriteCData(metadataEntry.Value);
                    writer.WriteEndElement();
                }
            }

            SaveGridViewColumnSizes(writer);
            SaveGridViewHiddenColumnPages(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes &lt;column_widths&gt; with one &lt;table&gt; for each GridType value. Each table
        /// holds the enum name and the widths of all the grid's columns in column-collection order,
        /// comma separated. For a grid whose columns are 120, 80 and 45 wide, values is
        /// "120,80,45". A grid with no columns gets an empty string.
        /// </summary>
        private void SaveGridViewColumnSizes(XmlTextWriter writer)
        {
            writer.WriteStartElement("column_widths");
            Array tableNameArray = Enum.GetValues(typeof(GridType));
            foreach (GridType tableName in tableNameArray)
            {
                // write table element to save column widths of grid view columns
                writer.WriteStartElement("table");

                // name element
                WriteXMLElementSet(writer, "name", tableName.ToString());

                // values element
                DynamicTableGridView gridView = frmTallySystem.GetGridView(tableName);
                string columnWidths = "";
                for (int i = 0; i < gridView.Columns.Count; i++)
                {
                    // The comma is added before every width except the first, so the string has no
                    // trailing separator.
                    if (columnWidths != "")
                        columnWidths += ",";
                    columnWidths += gridView.Columns[i].Width.ToString();
                }
                WriteXMLElementSet(writer, "values", columnWidths);

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads consecutive &lt;table&gt; elements, each holding a name child and then a values
        /// child in that order, as SaveGridViewColumnSizes writes them. For a session file, the
        /// width table is rebuilt and filled with the values string keyed by table name; names that
        /// are not GridType members are dropped. For a library file, the elements are consumed and
        /// discarded so the current widths stay. The loop stops at the first node not named table,
        /// normally the closing column_widths tag. A reading error returns false with ex set.
        /// </summary>
        private static bool LoadGridViewColumnSizes(XmlTextReader reader, bool isLibraryFile, ref Exception ex)
        {
            try
            {
                if (!isLibraryFile)
                {
                    // A fresh table replaces the previous one, so grids missing from the file have
                    // no stored widths afterwards.
                    _columnWidthTable = new Hashtable();
                }

                while (reader.Name == "table")
                {
                    reader.ReadStartElement("table");
                    reader.ReadStartElement("name");
                    string name = reader.ReadString();
                    reader.ReadEndElement();
                    reader.ReadStartElement("values");
                    string values = reader.ReadString();
                    reader.ReadEndElement();

                    // This consumes the </table> end tag, leaving the reader on the next table or
                    // on whatever follows.
                    reader.ReadEndElement();

                    if (!isLibraryFile)
                    {
                        // Enum.IsDefined with a string requires an exact, case-sensitive member
                        // name, such as the one ToString wrote on save.
                        if (Enum.IsDefined(typeof(GridType), name))
                            _columnWidthTable[name] = values;
                    }
                }
            }
            catch (Exception generalException)
            {
                Trace.WriteException(generalException);
                ex = generalException;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes &lt;hidden_columns&gt; holding one empty &lt;column_page&gt; element for each
        /// hidden column page of each grid. Nothing at all is written when the main form control
        /// has a custom interface file set.
        /// </summary>
        private void SaveGridViewHiddenColumnPages(XmlTextWriter writer)
        {
            if (String.IsNullOrEmpty(frmTallySystem.mainFormControl.customInterfaceFile))
            {
                writer.WriteStartElement("hidden_columns");
                Array tableNameArray = Enum.GetValues(typeof(GridType));
                DynamicTableGridView gridView;
                foreach (GridType tableName in tableNameArray)
                {
                    gridView = frmTallySystem.GetGridView(tableName);
                    // Each inner list holds the column indices hidden on one page. A grid with no
                    // hidden pages writes no column_page.
                    List<List<int>> hiddenColPages = gridView.GetHiddenColumnPages();
                    // loop for hidden pages
                    foreach (List<int> hiddenCols in hiddenColPages)
                    {
                        writer.WriteStartElement("column_page");
                        writer.WriteStartAttribute("table");
                        writer.WriteString(tableName.ToString());
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("hidden_columns");
                        string columnsIndexString = "";
                        string columnsNameString = "";

                        // loops to write hidden columns
                        foreach (int colIndex in hiddenCols)
                        {
                            // for dynamic columns that have the need to save the column names                            
                            if (gridView.HasDynamicColumns())
                            {
                                // Indices below DynamicColumnIndex are fixed columns and are
                                // stored by index. Dynamic columns are stored by target for source
                                // and signals, or as the marker "1" for the tally area. Example:
                                // with DynamicColumnIndex 5 and hidden indices 2, 6 and 7 in the
                                // signals grid, where columns 6 and 7 have targets A and B,
                                // hidden_columns becomes "2" and hidden_dynamic_columns becomes
                                // "A,B".
                                if (colIndex < gridView.DynamicColumnIndex)
                                {   // non-dynamic columns
                                    if (columnsIndexString.Length > 0)
                                        columnsIndexString += ",";
                                    columnsIndexString += colIndex.ToString();
                                }
                                else
                                {   // dynamic columns
                                    if (tableName == GridType.SOURCE || tableName == GridType.SIGNALS)
                                    {
                                        // The dynamic column list is searched for the entry at
                                        // this grid index, and its Target is appended to the name
                                        // string.
                                        foreach (DynamicColumnInfo dynamicColumn in gridView.dynamicColumnList)
                                        {
                                            if (dynamicColumn.ColumnIndex == colIndex)
                                            {
                                                if (columnsNameString.Length > 0)
                                                    columnsNameString += ",";
                                                columnsNameString += dynamicColumn.Target;
                                            }
                                        }
                                    }
                                    else if (GridType.TALLY_AREA == tableName)
                                    {
                                        // device instance for tally area is always the 1st column page
                                        if (columnsNameString.Length == 0)
                                            columnsNameString = "1";
                                    }
                                }
                            }
                            else
                            {   // for tables that don't have dynamic levels per column page
                                if (columnsIndexString.Length > 0)
                                    columnsIndexString += ",";
                                columnsIndexString += colIndex.ToString();
                            }
                        }

                        // The hidden_columns attribute was opened before the loop and is closed
                        // only once the index string is complete. It is written even when empty,
                        // for example on a page that hides only dynamic columns.
                        writer.WriteString(columnsIndexString);
                        writer.WriteEndAttribute();

                        if (gridView.HasDynamicColumns())
                        {
                            // write source dynamic column names per page
                            writer.WriteStartAttribute("hidden_dynamic_columns");
                            // For a grid with dynamic columns, hidden_dynamic_columns is always
                            // written, left empty when no dynamic column is hidden on this page.
                            // The loader turns an empty value into a null entry, so each page
                            // still yields one entry in the loaded list.
                            if (columnsNameString.Length > 0)
                                writer.WriteString(columnsNameString);
                            writer.WriteEndAttribute();
                        }

                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the &lt;column_page&gt; elements written by SaveGridViewHiddenColumnPages. Unless
        /// the file is a library or a custom interface is applied, it first empties the hidden
        /// source and signal dynamic-column lists and every grid's column pages. It then adds each
        /// page's fixed column indices to its grid and records the dynamic column names per page.
        /// Afterwards it resets the current column page of the grids. In the other cases the
        /// elements are only read past. Returns false with ex set when reading or number parsing
        /// throws.
        /// </summary>
        private static bool LoadGridViewHiddenColumnPages(XmlTextReader reader, bool isLibraryFile, bool customInterfaceApplied, ref Exception ex)
        {
            string currentPageTable = "";
            string stringOfHiddenColumns;
            List<string[]> dynamicColumnLevels = null;

            try
            {
                if (!isLibraryFile && !customInterfaceApplied)
                {
                    _hiddenSrcDynamicCol = new List<string[]>();
                    _hiddenSigDynamicCol = new List<string[]>();
                    frmTallySystem.mainFormControl.ClearColumnPagesForAllGridViews();
                }

                while (reader.Name == "column_page")  // per table hidden page
                {
                    reader.MoveToAttribute("table");
                    reader.ReadAttributeValue();
                    // Consecutive pages of the same table share one list, and a new list is
                    // started only when the table name changes. Two signals pages followed by a
                    // source page give a two-entry list for signals and a fresh list for source.
                    if (reader.Value != currentPageTable)
                        dynamicColumnLevels = new List<string[]>();
                    currentPageTable = reader.Value;

                    reader.MoveToAttribute("hidden_columns");
                    reader.ReadAttributeValue();
                    stringOfHiddenColumns = reader.Value;

                    if (reader.MoveToAttribute("hidden_dynamic_columns"))   // if hidden_dynamic_columns exists, meaning it's either the 'signals' or the 'source' table
                    {
                        reader.ReadAttributeValue();
                        // Each page with this attribute adds exactly one entry: the split target
                        // names, or null when the value is empty. Entry n therefore belongs to the
                        // table's n-th page.
                        if (reader.Value.Length > 0)
                        {
                            string[] dynamicLevels = reader.Value.Split(',');
                            dynamicColumnLevels.Add(dynamicLevels);
                        }
                        else
                            dynamicColumnLevels.Add(null);
                    }

                    // The column_page element has no content, so a single Read moves from its
                    // attributes to the next node, which the while condition then tests.
                    reader.Read();

                    if (!isLibraryFile && !customInterfaceApplied)
                    {
                        // Table names that are not GridType members are read but applied to no
                        // grid.
                        if (Enum.IsDefined(typeof(GridType), currentPageTable))
                        {
                            DynamicTableGridView currentGridView = frmTallySystem.GetGridView((GridType)Enum.Parse(typeof(GridType), currentPageTable));

                            if (!String.IsNullOrEmpty(stringOfHiddenColumns))
                            {
                                string[] hiddenColumns = stringOfHiddenColumns.Split(',');
                                if (hiddenColumns.Length > 0)
                                {
                                    // "1,3" becomes the page {1, 3}. A non-numeric entry makes
                                    // Convert.ToInt32 throw, which ends the whole load with false.
                                    // An empty attribute adds no page.
                                    int[] currentPage = new int[hiddenColumns.Length];
                                    for (int i = 0; i < hiddenColumns.Length; i++)
                                        currentPage[i] = Convert.ToInt32(hiddenColumns[i]);
                                    currentGridView.AddHiddenColumnPage(currentPage);
                                }
                            }

                            if (dynamicColumnLevels != null)
                            {
                                // The list object itself is stored, not a copy. Later pages of the
                                // same table that append to dynamicColumnLevels are therefore seen
                                // through _hiddenSrcDynamicCol or _hiddenSigDynamicCol.
                                if (currentGridView == frmTallySystem.GetGridView(GridType.SOURCE))
                                    _hiddenSrcDynamicCol = dynamicColumnLevels;
                                else if (currentGridView == frmTallySystem.GetGridView(GridType.SIGNALS))
                                    _hiddenSigDynamicCol = dynamicColumnLevels;
                                else if (currentGridView == frmTallySystem.GetGridView(GridType.TALLY_AREA))
                                {
                                    // For the tally area only this flag is set; the saved marker
                                    // names are not kept.
                                    currentGridView.AllDynamicColumnsVisible = false;
                                }
                            }

                        }
                    }
                }

                if (!isLibraryFile && !customInterfaceApplied)
                {
                    // The reset runs once, after all pages of all tables have been added.
                    frmTallySystem.mainFormControl.ResetCurrentColumnPageForGridViews();
                }


            }
            catch (Exception generalException)
            {
                Trace.WriteException(generalException);
                ex = generalException;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces optionEntries with the &lt;option&gt; elements of option_data. An option
        /// contributes only when both its key and value attributes exist; description may be
        /// absent. A missing section leaves optionEntries untouched and still returns true. An
        /// empty section clears the entries and adds none.
        /// </summary>
        private bool LoadSessionOptionData(XmlTextReader reader, ref Exception ex)
        {
            string sectionName = "option_data";
            string description;
            string value;
            string key;

            try
            {
                if (reader.Name == sectionName)
                {
                    // clear the entries
                    optionEntries.Clear();

                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(sectionName);

                        // loop until end of section
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string elementName = reader.Name;

                                // loop to handle any subsequent entries
                                while (reader.Name == "option")
                                {
                                    // The fields are reset for each option, so a missing attribute
                                    // is not inherited from the previous element.
                                    description = null;
                                    value = null;
                                    key = null;

                                    if (reader.MoveToAttribute("key"))
                                    {
                                        reader.ReadAttributeValue();
                                        key = reader.Value;
                                    }
                                    if (reader.MoveToAttribute("value"))
                                    {
                                        reader.ReadAttributeValue();
                                        value = reader.Value;
                                    }
                                    if (reader.MoveToAttribute("description"))
                                    {
                                        reader.ReadAttributeValue();
                                        description = reader.Value;
                                    }
                                    // Option elements are written with no content, so Read leaves
                                    // the attributes and moves to the next sibling.
                                    reader.Read();

                                    if (key != null && value != null)
                                    {
                                        OptionParameterEntry option = new OptionParameterEntry(key, value, description);
                                        // The entry goes through AddReplaceOptionData; its
                                        // description may be null here.
                                        AddReplaceOptionData(option);
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == sectionName)
                                {
                                    reader.ReadEndElement();
                                    break;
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
            }
            catch (Exception readException)
            {
                Trace.WriteException(readException);
                ex = readException;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes option_data with one empty option element for each entry whose key and value are
        /// both non-empty. The key, value and description are carried as attributes, which
        /// LoadSessionOptionData reads back.
        /// </summary>
        private void SaveSessionOptionData(XmlTextWriter writer)
        {
            writer.WriteStartElement("option_data");

            foreach (OptionParameterEntry option in optionEntries)
            {
                if (!String.IsNullOrEmpty(option.Key) && !String.IsNullOrEmpty(option.Value))
                {
                    writer.WriteStartElement("option");
                    writer.WriteStartAttribute("key");
                    writer.WriteString(option._key);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("value");
                    writer.WriteString(option._value);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("description");
                    writer.WriteString(option._description);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads one &lt;signal_input&gt; (or the element named by sectionName) against the dynamic
        /// columns of the grid given by gridType. It sets dynamicColumn from the target_id element (or a
        /// legacy column_name) and inputValue from the value element, which is "" when absent or empty. Returns true only
        /// after the closing tag. It returns false when not positioned on that element (after
        /// skipping it) or when reading throws.
        /// </summary>
        private bool ReadSignalInputValue(XmlTextReader reader, ref Exception ex, ref DynamicColumnInfo dynamicColumn, ref string inputValue,
            GridType gridType = GridType.SIGNALS, string sectionName = "signal_input")
        {
            // The grid is chosen by gridType, signals by default, and every column lookup below
            // goes through it.
            DynamicTableGridView gridSignals = frmTallySystem.GetGridView(gridType);

            try
            {
                if (reader.Name == sectionName)
                {
                    reader.ReadStartElement(sectionName);

                    // loop until end of section
                    while (!reader.EOF)
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string columnName = "";
                            string value = "";

                            // column_name for legacy .tsi
                            if (reader.Name == "column_name")
                            {
                                if (!reader.IsEmptyElement)
                                {
                                    columnName = reader.ReadString();

                                    // if it is a dynamic column, get the index from the file and check if it exists in the column list
                                    string targetID = null;
                                    // In the legacy form the column name may carry an index after
                                    // "-" and a target after ":". For "Col-2:abc", dynamicIndex is
                                    // 2 and targetID is "abc". When that column exists, its grid
                                    // name replaces the file's name before the final lookup.
                                    // Without a ":", the name is looked up as it stands.
                                    int dynamicColIndex = columnName.IndexOf("-");
                                    int targetIDIndex = columnName.IndexOf(":");
                                    if (targetIDIndex > 0)
                                    {
                                        int dynamicIndex = Convert.ToInt32(columnName.Substring(dynamicColIndex + 1, targetIDIndex - dynamicColIndex - 1));
                                        targetID = columnName.Substring(targetIDIndex + 1);
                                        DynamicColumnInfo dynamicColumnInfo = gridSignals.FindDynamicColumnTarget(targetID, dynamicIndex);
                                        if (dynamicColumnInfo != null)
                                            columnName = dynamicColumnInfo.Name;
                                    }
                                    dynamicColumn = gridSignals.FindDynamicColumnName(columnName);

                                    reader.ReadEndElement();
                                }
                                else
                                    reader.ReadStartElement(reader.Name);
                            }

                            // for new .tsi
                            if (reader.Name == "target_id")
                            {
                                int deviceIndex = 0;
                                string currentTargetID = null;

                                // In the new form the column is identified by the device_instance
                                // and target attributes. A missing device_instance leaves the
                                // index at 0.
                                if (reader.MoveToAttribute("device_instance"))
                                {
                                    reader.ReadAttributeValue();
                                    deviceIndex = Convert.ToInt32(reader.Value);
                                    currentTargetID = null;
                                }
                                if (reader.MoveToAttribute("target"))
                                {
                                    reader.ReadAttributeValue();
                                    currentTargetID = reader.Value;
                                }

                                if (currentTargetID != null)
                                {
                                    // First the exact target and device instance are tried.
                                    // Failing that, any column with the target is used as a base,
                                    // and a new dynamic column is added at that base index and
                                    // then looked up by its new name. If no column has the target,
                                    // dynamicColumn becomes null and the caller drops the value.
                                    DynamicColumnInfo dynamicInfo = gridSignals.FindDynamicColumnTarget(currentTargetID, deviceIndex);
                                    if (dynamicInfo != null)
                                        dynamicColumn = dynamicInfo;
                                    else
                                    {
                                        // if name didn't match, a device may have been renamed
                                        DynamicColumnInfo dynamicInfoForBaseIndex = gridSignals.FindDynamicColumnTarget(currentTargetID);
                                        if (dynamicInfoForBaseIndex != null)
                                        {
                                            string newColumnName = gridSignals.AddDynamicColumn(gridSignals.DynamicColumnPrefix, currentTargetID, dynamicInfoForBaseIndex.BaseIndex);
                                            dynamicColumn = gridSignals.FindDynamicColumnName(newColumnName);
                                        }
                                        else
                                        {
                                            dynamicColumn = null;
                                        }
                                    }
                                }

                                // target_id is written as an empty element, so Read moves past its
                                // attributes to the following node, normally <value>.
                                reader.Read();
                            }

                            if (reader.Name == "value")
                            {
                                if (!reader.IsEmptyElement)
                                {
                                    // An empty <value/> leaves value as "", so the input is
                                    // cleared rather than left unset.
                                    value = reader.ReadString();
                                    reader.ReadEndElement();
                                }
                                else
                                    reader.ReadStartElement(reader.Name);
                            }

                            // inputValue is assigned on every element pass. When the pass sees
                            // only a target_id, it is therefore set to "".
                            inputValue = value;
                        }
                        else if ((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == sectionName))
                        {
                            reader.ReadEndElement();
                            return true;
                        }
                        else
                            reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            catch (Exception readException)
            {
                Trace.WriteException(readException);
                ex = readException;
            }

            return false;
        }

        /// <summary>
        /// Loads the interconnects section into the unfiltered interconnect list and attaches each
        /// entry's signal inputs to the signals grid. The DA device filter is switched off during
        /// loading and restored on every exit. A missing section throws and returns false. A
        /// CANCELLED insert returns false without setting ex. Entries loaded with
        /// loadFileAsReadOnly are marked read-only.
        /// </summary>
        private bool LoadSessionInterconnects(XmlTextReader reader, string progID, bool loadFileAsReadOnly, ref Exception ex)
        {
            DynamicTableGridView gridSignals = frmTallySystem.GetGridView(GridType.SIGNALS);
            Interconnect interconnectEntry = null;
            string sectionName = "interconnects";

            // don't do any filtering while doing bulk interconnect insertion. otherwise, some of it will go to interconnect import frame or just disappear
            bool stateFilterDADevice = Config.FilterDADevice;
            Config.FilterDADevice = false;

            TableOperationResult operationResult = TableOperationResult.NONE;

            try
            {
                if (reader.Name == sectionName)
                {
                    if (!reader.IsEmptyElement)
                    {
                        // read sort order for columns
                        // this function will return true if there is at least one <column> element and if so will read through the end of the section (like ReadElementString)
                        if (!ReadSectionSortAttributes(reader, gridSignals, Tables.interconnectList))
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
                                        // column elements left after the sort attributes are read
                                        // and discarded.
                                        case "column":
                                            reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        case "interconnect_entry":
                                            interconnectEntry = new Interconnect();
                                            // ReadOnly entries are left out by
                                            // SaveSessionInterconnects, so interconnects from a
                                            // read-only load are not written back.
                                            interconnectEntry.ReadOnly = loadFileAsReadOnly;

                                            Exception subparseException = new Exception();
                                            // ReadSignalProperties fills the entry from the
                                            // following child elements. Its error is rethrown so
                                            // the catch below logs it, restores the filter and
                                            // returns false.
                                            if (!ReadSignalProperties(reader, ref subparseException, interconnectEntry))
                                                throw subparseException;

                                            // The entry is inserted before its signal inputs are
                                            // read, and the inputs are then attached through the
                                            // entry's PrimaryKey. CANCELLED stops the whole load
                                            // at once.
                                            operationResult = InsertTableMethod(progID, Tables.interconnectList.GetUnfilteredList(), interconnectEntry);
                                            if (operationResult == TableOperationResult.CANCELLED)
                                            {
                                                Config.FilterDADevice = stateFilterDADevice;
                                                return false;
                                            }

                                            // signal_input objects if any within interconnect_entry element
                                            while (reader.Name == "signal_input")
                                            {
                                                // When the insert was IGNORED, the entry's signal
                                                // inputs are skipped unread.
                                                if (operationResult == TableOperationResult.IGNORED)
                                                    reader.Skip();
                                                else
                                                {
                                                    DynamicColumnInfo _tmpDynamicColumn = null;
                                                    string _tmpDynamicColValue = "";
                                                    if (!ReadSignalInputValue(reader, ref ex, ref _tmpDynamicColumn, ref _tmpDynamicColValue))
                                                        throw ex;
                                                    // An input whose column could not be resolved comes
                                                    // back null and is dropped.
                                                    if (_tmpDynamicColumn != null)
                                                        gridSignals.AddKeyValue(interconnectEntry.PrimaryKey, _tmpDynamicColumn.Name, _tmpDynamicColValue);
                                                }
                                            }

                                            break;
                                        default:
                                            // The log message is prefixed with the current
                                            // method's name taken from the stack frame.
                                            Trace.Write(new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + elementName
                                                + ">.  Skipping...");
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
                                    Config.FilterDADevice = stateFilterDADevice;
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
                {
                    // Unlike the metadata loaders, which treat a missing section as empty, this
                    // loader treats it as an error.
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                }

                // The saved filter flag is restored on each exit path: cancel, section end, empty
                // section and, below, after an exception.
                Config.FilterDADevice = stateFilterDADevice;

                return true;
            }
            catch (Exception generalException)
            {
                Trace.WriteException(generalException);
                ex = generalException;
            }

            Config.FilterDADevice = stateFilterDADevice;
            return false;
        }

        /// <summary>
        /// Writes &lt;interconnects&gt;: sort attributes first, then one interconnect_entry for
        /// each interconnect that is non-null, not read-only and named, and whose origin does not
        /// begin with the DA device name followed by "::". With DADeviceName "DA1", an origin of
        /// "DA1::Out" is left out.
        /// </summary>
        private void SaveSessionInterconnects(XmlTextWriter writer)
        {
            DynamicTableGridView dynamicGrid = frmTallySystem.GetGridView(GridType.SIGNALS);

            // Interconnects
            writer.WriteStartElement("interconnects");
            // save column sort attributes
            WriteSectionSortAttributes(writer, dynamicGrid, Tables.interconnectList);

            foreach (Interconnect interconnect in Tables.interconnectList.GetUnsortedList())
            {
                if (interconnect != null && !interconnect.ReadOnly
                    && !String.IsNullOrEmpty(interconnect.Name)
                    && !interconnect.OriginName.StartsWith(DADeviceName + "::"))
                {
                    writer.WriteStartElement("interconnect_entry");

                    // write name and signalOrigin tags in interconnect_entry
                    WriteXMLElementSet(writer, "name", interconnect.Name);
                    WriteXMLElementSet(writer, "signal_origin", interconnect.OriginName);

                    // signal_input element
                    for (int i = 0; i < dynamicGrid.DynamicColumnCount; i++)
                    {
                        object keyValue = dynamicGrid.GetValue(interconnect.PrimaryKey, dynamicGrid.Columns[dynamicGrid.DynamicColumnIndex + i].Name);
                        DynamicColumnInfo dynamicColumn = dynamicGrid.FindDynamicColumnName(dynamicGrid.Columns[dynamicGrid.DynamicColumnIndex + i].Name);
                        if (keyValue != null)
                        {
                            writer.WriteStartElement("signal_input");
                            writer.WriteStartElement("target_id");
                            writer.WriteStartAttribute("device_instance");
                            writer.WriteString(dynamicColumn.ChildIndex.ToString());
                            writer.WriteEndAttribute();
                            writer.WriteStartAttribute("target");
                            writer.WriteString(dynamicColumn.Target);
                            writer.WriteEndAttribute();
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
        
        /// <summary>
        /// Loads the swr_rtr_devices section into the switcher/router device table. Each
        /// &lt;device&gt; builds a TopologyObject from its child elements, and the object is
        /// committed when the device's end tag is reached. Resource inputs and outputs are loaded
        /// per level through LoadSessionResourceItemIO. A missing section throws and returns false,
        /// and a CANCELLED insert returns false.
        /// </summary>
        private bool LoadSessionSwitcherRouterDevices(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            TopologyObject currentDeviceEntry = null;
            string sectionName = "swr_rtr_devices";
            TableOperationResult operationResult = TableOperationResult.NONE;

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
                                        case "device":
                                            // A device element opens a new entry. Its start tag is
                                            // consumed and its children are then seen by this same
                                            // loop, so the property cases below apply to this
                                            // entry until its end tag.
                                            currentDeviceEntry = new TopologyObject();
                                            currentDeviceEntry.ReadOnly = loadFileAsReadOnly;
                                            break;
                                        default:
                                            // Child elements met while no device is open are
                                            // skipped.
                                            if (currentDeviceEntry == null)
                                            {
                                                reader.Skip();
                                                break;
                                            }

                                            switch (elementName)
                                            {
                                                case "name":
                                                    currentDeviceEntry.Name = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "port_name":
                                                    currentDeviceEntry.PortName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "level":
                                                    // level directly under device holds the level names.
                                                    // A level inside resource_device is handled by that
                                                    // case instead.
                                                    currentDeviceEntry.LevelNames = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "max_inputs":
                                                    currentDeviceEntry.MaxDeviceInputs = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "max_outputs":
                                                    currentDeviceEntry.MaxDeviceOutputs = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "program_bus_destination":
                                                    currentDeviceEntry.ProgramBusName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "preset_bus_destination":
                                                    currentDeviceEntry.PresetBusName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                case "output_bus_tallyarea":
                                                    currentDeviceEntry.BusTallyAreaName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                    break;
                                                // Inside resource_device, an optional level names
                                                // the resource level; without one, the empty name is
                                                // used. Optional input and output lists follow in
                                                // that order. Each is loaded into the device's list
                                                // for that level, and an empty list element is just
                                                // read past.
                                                case "resource_device":
                                                    string resourceLevelName = "";
                                                    if (reader.Name == "level")
                                                    {
                                                        reader.ReadStartElement(reader.Name);
                                                        resourceLevelName = reader.ReadString();
                                                        reader.ReadEndElement();
                                                    }

                                                    if (reader.Name == "resource_item_input")
                                                    {
                                                        if (reader.IsEmptyElement)
                                                            reader.Read();
                                                        else
                                                        {
                                                            reader.ReadStartElement(reader.Name);
                                                            // The indexer on currentDeviceEntry selects the
                                                            // resource data for this level. The list and the
                                                            // entry are passed by ref to the item loader, whose
                                                            // failure is rethrown.
                                                            BindingList<ResourceItemIO> _tmpResourceItemInList = currentDeviceEntry[resourceLevelName]._resourceItemInList;
                                                            if (!LoadSessionResourceItemIO(reader, s, loadFileAsReadOnly, ref currentDeviceEntry, ref _tmpResourceItemInList, resourceLevelName, ResourceItemType.INPUT, "resource_item_input", ref ex))
                                                                throw ex;
                                                        }
                                                    }


                                                    if (reader.Name == "resource_item_output")
                                                    {
                                                        if (reader.IsEmptyElement)
                                                            reader.Read();
                                                        else
                                                        {
                                                            reader.ReadStartElement(reader.Name);
                                                            BindingList<ResourceItemIO> _tmpResourceItemOutList = currentDeviceEntry[resourceLevelName]._resourceItemOutList;
                                                            if (!LoadSessionResourceItemIO(reader, s, loadFileAsReadOnly, ref currentDeviceEntry, ref _tmpResourceItemOutList, resourceLevelName, ResourceItemType.OUTPUT, "resource_item_output", ref ex))
                                                                throw ex;
                                                        }
                                                    }
                                                    break;
                                                default:
                                                    Trace.Write(new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + elementName
                                                        + ">.  Skipping...");
                                                    reader.Skip();
                                                    break;
                                            }
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // The device is committed at its end tag. It is inserted only when
                                // no switcher/router entry with its name exists yet, so an
                                // existing entry with that name is kept.
                                if (reader.Name == "device")
                                {
                                    if (currentDeviceEntry != null)
                                    {
                                        if (Tables.GetSwitcherRouterEntry(currentDeviceEntry.Name) == null)
                                            operationResult = InsertTableMethod(s, Tables.switcherRouterDeviceList.GetUnfilteredList(), currentDeviceEntry);

                                        // CANCELLED stops the load at once, without setting ex.
                                        if (operationResult == TableOperationResult.CANCELLED)
                                            return false;

                                        // capture the router level for router devices
                                        if (currentDeviceEntry.GetDeviceType() == PortDeviceType.ROUTER)
                                        {
                                            for (int i = 0; i < PortDeviceList.rtrPortDeviceList.GetUnfilteredList().Count; i++)
                                            {
                                                PortDevice readEntry = PortDeviceList.rtrPortDeviceList.GetUnfilteredList()[i];

                                                if (readEntry.Name == currentDeviceEntry.Name)
                                                {
                                                    readEntry.RouterLevel = currentDeviceEntry.LevelNames;
                                                    break;
                                                }
                                            }
                                        }

                                        // Clearing the entry makes child elements that follow
                                        // outside a device get skipped.
                                        currentDeviceEntry = null;
                                    }
                                }
                                else if (reader.Name == sectionName)
                                {
                                    reader.ReadEndElement();
                                    return true;
                                }

                                // This consumes the device's end tag, and also the end tag of any
                                // other inner element left open.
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
                {
                    // A reader not on <swr_rtr_devices> is an error, as for the interconnects.
                    throw new Exception("Missing <" + sectionName + "> tag in XML file");
                }

                return true;
            }
            catch (Exception generalException)
            {
                Trace.WriteException(generalException);
                ex = generalException;
            }

            return false;
        }

        /// <summary>
        /// Writes &lt;swr_rtr_devices&gt; with one device element for each entry that is non-null,
        /// not read-only and named, and whose name differs from DADeviceName. Each element lists
        /// name, port, levels and input and output limits, plus the bus destinations and tally area
        /// when set.
        /// </summary>
        private void SaveSessionSwitcherRouterDevices(XmlTextWriter writer)
        {
            // Switcher and Router Devices
            writer.WriteStartElement("swr_rtr_devices");

            foreach (TopologyObject entry in Tables.switcherRouterDeviceList)
            {
                if (entry != null && !entry.ReadOnly
                    && !string.IsNullOrEmpty(entry.Name)
                    && entry.Name != DADeviceName)
                {
                    writer.WriteStartElement("device");

                    WriteXMLElementSet(writer, "name", entry.Name);
                    WriteXMLElementSet(writer, "port_name", entry.PortName);
                    WriteXMLElementSet(writer, "level", entry.LevelNames);
                    WriteXMLElementSet(writer, "max_inputs", entry.MaxDeviceInputs);
                    WriteXMLElementSet(writer, "max_outputs", entry.MaxDeviceOutputs);
                    // Bus destinations and the tally area are written by name, and only when set.
                    // The loader stores these names in ProgramBusName, PresetBusName and
                    // BusTallyAreaName.
                    if (entry.DefaultProgramBusDestination != null)
                        WriteXMLElementSet(writer, "program_bus_destination", entry.DefaultProgramBusDestination.Name);
                    if (entry.DefaultPresetBusDestination != null)
                        WriteXMLElementSet(writer, "preset_bus_destination", entry.DefaultPresetBusDestination.Name);
                    if (entry.OutputBusTallyArea != null)
                        WriteXMLElementSet(writer, "output_bus_tallyarea", entry.OutputBusTallyArea.Name);

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

    }
}
