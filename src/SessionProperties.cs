/*
 * Holds one session's library metadata; the constructor creates empty lists so callers can add
 * entries without null checks, while the string fields start as null.
 */
using System.Collections.Generic;

namespace TallyConsoleApplication
{
	public class SessionProperties
	{
		public string DAName;
		public string name;
		public string description;
		public string version;
		public string notes;

		public List<SessionMetadataEntry> metadataEntries;
		public List<OptionParameterEntry> optionEntries;
		public List<MergeSessionInfo> pendingToMergeFileList;
		public List<TSIActiveMergeEntry> tsiActiveAfterMerge;

		public SessionProperties()
		{
			metadataEntries = new List<SessionMetadataEntry>();
			optionEntries = new List<OptionParameterEntry>();
			pendingToMergeFileList = new List<MergeSessionInfo>();
			tsiActiveAfterMerge = new List<TSIActiveMergeEntry>();
		}
	}
}
