/*
 * A mutable pair of a metadata field name and its value, with a parameterless constructor so
 * instances can be created empty and filled through the properties.
 */
namespace TallyConsoleApplication
{
	public class SessionMetadataEntry
	{
		string _metadataField;
		string _metadataValue;

		public SessionMetadataEntry()
		{
		}

		public SessionMetadataEntry(string fieldName, string fieldValue)
		{
			_metadataField = fieldName;
			_metadataValue = fieldValue;
		}

		public string FieldName
		{
			get
			{
				return _metadataField;
			}

			set
			{
				_metadataField = value;
			}
		}

		public string Value
		{
			get
			{
				return _metadataValue;
			}
			set
			{
				_metadataValue = value;
			}
		}
	}
}
