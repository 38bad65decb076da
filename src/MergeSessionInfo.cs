using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One session file in a load or merge list: its path, whether its rows load read-only, and
    /// how name clashes with rows already loaded are settled. In a session's metadata it is kept
    /// as a "merge_file" entry of the form "file;ReadOnly;MergeType", for example
    /// "libs\cams.tc2;True;OVERWRITE".
    /// </summary>
    public class MergeSessionInfo
    {
        private string _filename;
        private bool _readOnly;
        private MergeType _mergeType;

        public MergeSessionInfo(string filename, bool readOnly, MergeType mergeType)
        {
            _filename = filename;
            _readOnly = readOnly;
            _mergeType = mergeType;
        }

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        public MergeType MergeType
        {
            get { return _mergeType; }
        }

        /// <summary>
        /// Set for files loaded because another session file names them in its merge list.
        /// </summary>
        public bool IsSupportFile { get; set; }

        /// <summary>
        /// Set for files whose metadata carries library name, version, description or notes.
        /// </summary>
        public bool IsLibraryFile { get; set; }

        /// <summary>
        /// Parses "file;ReadOnly;MergeType". The two flags are split off from the right, so a ';'
        /// inside the path is kept. Returns null when the text does not have that form.
        /// </summary>
        public static MergeSessionInfo ToMergeSessionInfoObject(string metadataString)
        {
            try
            {
                int typePos = metadataString.LastIndexOf(';');
                int readOnlyPos = typePos > 0 ? metadataString.LastIndexOf(';', typePos - 1) : -1;
                if (readOnlyPos > 0)
                {
                    string file = metadataString.Substring(0, readOnlyPos);
                    bool readOnly = Boolean.Parse(metadataString.Substring(readOnlyPos + 1, typePos - readOnlyPos - 1));
                    MergeType mergeType = (MergeType)Enum.Parse(typeof(MergeType), metadataString.Substring(typePos + 1));
                    return new MergeSessionInfo(file, readOnly, mergeType);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
            }
            return null;
        }

        /// <summary>
        /// The metadata text ToMergeSessionInfoObject reads back. A null entry gives "".
        /// </summary>
        public static string ToMetadataStringExpression(MergeSessionInfo info)
        {
            if (info == null)
                return "";
            return info.Filename + ";" + info.ReadOnly.ToString() + ";" + info.MergeType.ToString();
        }
    }
}
