/*
 * Reads and writes session XML state. PeekSessionMetadata opens a session file only far enough to
 * fill a SessionProperties through PeekLibraryMetadata. Small reader wrappers copy the text of
 * known child elements into string fields. The sort helpers come in pairs: the write methods save
 * a grid's current sort as attributes holding the order name and a column index, and the read
 * methods turn those attributes back into pending sorts on the bound lists. Option lookups search
 * the shared static optionEntries list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace TallyConsoleApplication
{
	public partial class Session
	{
		/// <summary>
		/// Each value sits at the same position as its XML name in propertyNames, so casting a
		/// value to int indexes its name.
		/// </summary>
		public enum SessionPropertyType
		{
			LIB_VERSION,
			LIB_NAME,
			LIB_DESCRIPTION,
			LIB_NOTES,
			DA_NAME,
			AUTOMERGE,
			ACTIVE_TSI_MERGE
		};

		static string[] propertyNames = 
		{
			"lib_version",
			"lib_name",
			"lib_description",
			"lib_notes",
			"DA_device_name",
			"merge_file",
			"active_after_merge"
		};

		public delegate void SessionEndEventHandler(object sender, SessionEventArgs e);
		public delegate TableOperationResult TableOperation(string s, object table, object entryToAdd);
		public delegate TableOperationResult TableOperationEx(string s, object table, Hashtable pkHash, Hashtable _nameHash, object entryToAdd);			

		/// <summary>
		/// Returns true on success with the filled properties in sessionProperties, and false if
		/// any step throws.
		/// </summary>
		public static bool PeekSessionMetadata(string sessionFile, ref SessionProperties sessionProperties)
		{
			try
			{
				FileInfo sessionFileInfo = new FileInfo(sessionFile);

				// A missing file still returns true and leaves sessionProperties unchanged, so
				// callers can't tell it apart from a successful read by the return value.
				if (sessionFileInfo.Exists)
				{
					using (XmlTextReader textReader = new XmlTextReader(sessionFile))
					{
						// With no resolver, external DTDs and entities referenced by the file are
						// not fetched.
						textReader.XmlResolver = null;
						// Whitespace nodes are skipped, so the following ReadStartElement calls
						// land directly on elements.
						textReader.WhitespaceHandling = WhitespaceHandling.None;
						textReader.MoveToContent();
						// The root must be TallyConsoleApplication; the reader then skips ahead to
						// the first session element and steps inside it.
						textReader.ReadStartElement("TallyConsoleApplication");
						textReader.ReadToFollowing("session");
						textReader.ReadStartElement("session");
						SessionProperties properties = new SessionProperties();
						Exception exception = null;

						// A failure is rethrown here so that the catch below turns it into a false
						// return.
						if(!PeekLibraryMetadata(textReader, ref properties, ref exception))
							throw exception;

						// The caller's object is replaced only after a complete read, so a failed
						// peek leaves it as it was.
						sessionProperties = properties;
					}
				}
			}
			catch
			{ 
				return false;
			}

			return true;
		}

		static bool result = false;
		/// <summary>
		/// These static lists are shared by every Session instance and can be bound directly to UI
		/// controls.
		/// </summary>
		static public BindingList<OptionParameterEntry> optionEntries = new BindingList<OptionParameterEntry>();
		static public BindingList<SessionMetadataEntry> metadataEntries = new BindingList<SessionMetadataEntry>();
		static SessionProperties libraryProperties = new SessionProperties();
		static public BindingList<TSIActiveMergeEntry> tsiActiveEntryAfterMerge = new BindingList<TSIActiveMergeEntry>();

		#region xml read support

		/// <summary>
		/// Copies the text of known header child elements into private fields, one element per
		/// readElement call.
		/// </summary>
		class XMLExtensionHeader
		{
			XmlTextReader m_reader;

			string extension;
			string version;
			string tc2;
			string extension_entry;
			string id;
			string name;
			string timestamp;

			public XMLExtensionHeader(XmlTextReader reader) 
			{
				m_reader = reader;
			}

			public void readElement()
			{
				// Consumes the start tag of whatever element the reader is on, then dispatches on
				// the reader's Name and expects the matching end tag.
				m_reader.ReadStartElement();
				readElementValue(m_reader.Name);
				m_reader.ReadEndElement();
			}

			public void readElement(string s)
			{   
				m_reader.ReadStartElement(s);
				readElementValue(s);
				m_reader.ReadEndElement();
			}

			void readString(ref string value)
			{
				value = m_reader.ReadString();
			}

			/// <summary>
			/// Names missing from the switch read nothing and leave every field unchanged.
			/// </summary>
			public void readElementValue(string s)
			{
				switch (s)
				{
					case "extension":
						readString(ref extension);
						break;
					case "version":
						readString(ref version);
						break;
					case "tc2":
						readString(ref tc2);
						break;
					case "id":
						readString(ref id);
						break;
					case "name":
						readString(ref name);
						break;
					case "timestamp":
						readString(ref timestamp);
						break;
				}
			}
		}

		/// <summary>
		/// Same pattern as XMLExtensionHeader, but the fields are public so callers can read the
		/// values after each readElement call.
		/// </summary>
		class XMLSourceExtension
		{
			XmlTextReader m_reader;

			public string name;
			public string priority;
			public string styleA;
			public string styleB;
			public string short_name;
			public string long_name;
			public string device_input;
			public string target_id;
			public string target;
			public string value;

			public XMLSourceExtension(XmlTextReader reader)
			{
				m_reader = reader;
			}

			public void readElement()
			{
				m_reader.ReadStartElement();
				readElementValue(m_reader.Name);
				m_reader.ReadEndElement();
			}

			public void readElement(string s)
			{   
				m_reader.ReadStartElement(s);
				readElementValue(s);
				m_reader.ReadEndElement();
			}

			public void ReadStartElement(string s)
			{
				m_reader.ReadStartElement(s);
			}

			public void readsStartElement()
			{
				m_reader.ReadStartElement();
			}

			public void ReadEndElement(string s)
			{
				m_reader.ReadEndElement();
			}

			void readString(ref string value)
			{
				value = m_reader.ReadString();
			}

			public void readElementValue(string s)
			{
				switch (s)
				{
					case "name":
						readString(ref name);
						break;
					case "priority":
						readString(ref priority);
						break;
					case "styleA":
						readString(ref styleA);
						break;
					case "styleB":
						readString(ref styleB);
						break;
					case "short_name":
						readString(ref short_name);
						break;
					case "long_name":
						readString(ref long_name);
						break;
					case "device_input":
						readString(ref device_input);
						break;
					case "target_id":
						readString(ref target_id);
						break;
					case "target":
						readString(ref target);
						break;
					case "value":
						readString(ref value);
						break;
				}
			}
		}

		/// <summary>
		/// The XML element named override is stored in name_override.
		/// </summary>
		class XmlUmdExtension
		{
			XmlTextReader m_reader;

			string umd_device_entry;
			string name_override;
			string name;

			public XmlUmdExtension(XmlTextReader reader)
			{
				m_reader = reader;
			}

			public void readElement()
			{
				m_reader.ReadStartElement();
				readElementValue(m_reader.Name);
				m_reader.ReadEndElement();
			}

			public void readElement(string s)
			{   
				m_reader.ReadStartElement(s);
				readElementValue(s);
				m_reader.ReadEndElement();
			}

			public void ReadStartElement(string s)
			{
				m_reader.ReadStartElement(s);
			}

			public void readsStartElement()
			{
				m_reader.ReadStartElement();
			}

			public void ReadEndElement(string s)
			{
				m_reader.ReadEndElement();
			}

			void readString(ref string value)
			{
				value = m_reader.ReadString();
			}

			public void readElementValue(string s)
			{
				switch (s)
				{
					case "umd_device_entry":
						readString(ref umd_device_entry);
						break;
					case "override":
						readString(ref name_override);
						break;
					case "name":
						readString(ref name);
						break;
				}
			}
		}

		#endregion

		/// <summary>
		/// Linear search that returns the value of the first entry whose key matches exactly, or
		/// null if none matches; use ExistsOptionName to tell a missing key from a stored null
		/// value.
		/// </summary>
		public static string GetOptionValue(string key)
		{
			foreach(OptionParameterEntry entry in optionEntries)
			{
				if(entry._key == key)
					return entry._value;
			}

			return null;
		}

		public static bool ExistsOptionName(string key)
		{
			foreach (OptionParameterEntry entry in optionEntries)
			{
				if (entry._key == key)
					return true;
			}

			return false;
		}

		static string _DADeviceName = null;

		/// <summary>
		/// Returns false without moving the reader when the element has no attributes; otherwise it
		/// applies any saved sort and moves the reader on.
		/// </summary>
		bool ReadSectionSortAttributes(XmlTextReader reader, DynamicTableGridView dgv, ISortableBindingList dataSource)
		{
			if (reader.HasAttributes)
			{
				SortOrder sortOrder = SortOrder.None;
				int sortColumn = -1;

				if (reader.MoveToAttribute("sortorder"))
				{
					reader.ReadAttributeValue();
					// Enum.Parse throws on a name that is not a SortOrder member, and that
					// exception reaches the caller.
					sortOrder = (SortOrder)Enum.Parse(typeof(SortOrder), reader.Value);
				}

				if (reader.MoveToAttribute("sortcolumn"))
				{
					reader.ReadAttributeValue();
					// A non-numeric column leaves sortColumn at -1, so no sort is applied.
					if (Utils.IsNumeric(reader.Value))
						sortColumn = Convert.ToInt32(reader.Value);
				}

				// For example, with DynamicColumnIndex 4, sortcolumn 2 sorts now by column 2's
				// DataPropertyName, while sortcolumn 6 is stored as a pending dynamic sort on
				// index 6.
				if (sortOrder != SortOrder.None && sortColumn >= 0)
				{
					if (sortColumn < dgv.DynamicColumnIndex)
						dataSource.HasPendingDynamicSortProperties = false;
					else
					{
						dataSource.HasPendingDynamicSortProperties = true;
						dataSource.DynamicColSortOrder = sortOrder;
						dataSource.DynamicColSortPropIndex = sortColumn;
					}
					// A dynamic column may not exist yet; its sort waits for the column.
					if (sortColumn < dgv.DynamicColumnIndex)
						dataSource.SetPendingSortProperties(dgv.Columns[sortColumn].DataPropertyName, sortOrder);

				}
				// Moves the reader past the element whose attributes were just read.
				reader.Read();
				return true;
			} else
				return false;
		}

		/// <summary>
		/// Same as ReadSectionSortAttributes, but the input_ attributes go to dataSource1 and the
		/// output_ attributes go to dataSource2, both resolved against the same grid's columns.
		/// </summary>
		bool ReadResourceIOSortAttributes(XmlTextReader reader, DynamicTableGridView dgv, ISortableBindingList dataSource1, ISortableBindingList dataSource2)
		{
			if (reader.HasAttributes)
			{
				SortOrder sortOrder = SortOrder.None;
				int sortColumn = -1;

				if (reader.MoveToAttribute("input_sortorder"))
				{
					reader.ReadAttributeValue();
					sortOrder = (SortOrder)Enum.Parse(typeof(SortOrder), reader.Value);
				}

				if (reader.MoveToAttribute("input_sortcolumn"))
				{
					reader.ReadAttributeValue();
					if (Utils.IsNumeric(reader.Value))
						sortColumn = Convert.ToInt32(reader.Value);
				}

				if (sortOrder != SortOrder.None && sortColumn >= 0)
					dataSource1.SetPendingSortProperties(dgv.Columns[sortColumn].DataPropertyName, sortOrder);

				// Reset so a missing output attribute can't reuse the input values.
				sortOrder = SortOrder.None;
				sortColumn = -1;

				if (reader.MoveToAttribute("output_sortorder"))
				{
					reader.ReadAttributeValue();
					sortOrder = (SortOrder)Enum.Parse(typeof(SortOrder), reader.Value);
				}

				if (reader.MoveToAttribute("output_sortcolumn"))
				{
					reader.ReadAttributeValue();
					if (Utils.IsNumeric(reader.Value))
						sortColumn = Convert.ToInt32(reader.Value);
				}

				if (sortOrder != SortOrder.None && sortColumn >= 0)
					dataSource2.SetPendingSortProperties(dgv.Columns[sortColumn].DataPropertyName, sortOrder);

				reader.Read();
				return true;
			}
			else
				return false;

		}

		/// <summary>
		/// Writes nothing when the list is unsorted or when no column matches the sort property;
		/// the saved column index is what ReadSectionSortAttributes later compares with
		/// DynamicColumnIndex.
		/// </summary>
		void WriteSectionSortAttributes(XmlTextWriter writer, DynamicTableGridView dgv, ISortableBindingList dataSource)
		{
			if (dataSource.CurrentSortOrder != SortOrder.None)
			{
				string sortProperty = dataSource.SortPropertyName;
				// Dynamic columns are matched by column Name, and all other columns by
				// DataPropertyName.
				if (dgv.HasDynamicColumns() && dgv.IsDynamicColumnSorted)
				{
					// Find the column 
					sortProperty = dgv.SortedDynamicColumnName;
					foreach (DataGridViewColumn col in dgv.Columns)
					{
						if (col.Name == sortProperty)
						{
							writer.WriteAttributeString("sortorder", dataSource.CurrentSortOrder.ToString());
							writer.WriteAttributeString("sortcolumn", col.Index.ToString());
							break;
						}
					}
				}
				else
				{
					foreach (DataGridViewColumn col in dgv.Columns)
					{
						if (col.DataPropertyName == sortProperty)
						{
							writer.WriteAttributeString("sortorder", dataSource.CurrentSortOrder.ToString());
							writer.WriteAttributeString("sortcolumn", col.Index.ToString());
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the input and output sorts independently, each only if that list is sorted and a
		/// grid column has the matching DataPropertyName.
		/// </summary>
		void WriteResourceIOSortAttributes(XmlTextWriter writer, DynamicTableGridView dgv, ISortableBindingList dataSource1, ISortableBindingList dataSource2)
		{
			if (dataSource1.CurrentSortOrder != SortOrder.None)
			{
				string sortProperty = dataSource1.SortPropertyName;
				foreach (DataGridViewColumn col in dgv.Columns)
				{
					if (col.DataPropertyName == sortProperty)
					{
						writer.WriteAttributeString("input_sortorder", dataSource1.CurrentSortOrder.ToString());
						writer.WriteAttributeString("input_sortcolumn", col.Index.ToString());
						break;
					}
				}
			}

			if (dataSource2.CurrentSortOrder != SortOrder.None)
			{
				string sortProperty = dataSource2.SortPropertyName;
				foreach (DataGridViewColumn col in dgv.Columns)
				{
					if (col.DataPropertyName == sortProperty)
					{
						writer.WriteAttributeString("output_sortorder", dataSource2.CurrentSortOrder.ToString());
						writer.WriteAttributeString("output_sortcolumn", col.Index.ToString());
						break;
					}
				}
			}
		}
	}
}
