/*
 * Holds the descriptive fields of a resource entry layered on TableEntry, and converts the style,
 * redirect and input-type strings kept in those fields to and from enum values by comparing them
 * with fixed entries of the Constants arrays. Each instance gets its own random Guid at
 * construction, and CopyTo carries that Guid over, so a copy reports the same UniqueID as its
 * source. The static lookups keep no state and never modify an instance, so callers decide when to
 * parse the stored strings. EntryInfo and GetFallbackName read the fields to build display text.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication 
{
    public class ResourceItem : TableEntry
    {
        /// <summary>
        /// Assigned once per instance by the constructor and otherwise changed only by CopyTo on
        /// the target.
        /// </summary>
        private Guid _uniqueID;
        private String _shortName;
        private String _longName;
        private String _styleA;
        private String _styleB;
        private String _redirectStyle;
        private String _inputType;

        private bool _redirectModified;
        private bool _reentryModified;

        private PrimaryKeyType _pkType;

        public ResourceItem()
        {
            // A new Guid per construction means two separately built items never share an identity
            // unless CopyTo later overwrites one.
            _uniqueID = Guid.NewGuid();
            _pkType = PrimaryKeyType.UNIQUE_ID;
        }

        public override String UniqueID
        {
            get { return _uniqueID.ToString(); }
        }

        public PrimaryKeyType PrimaryKeyType
        {
            get { return _pkType; }
        }

        /// <summary>
        /// Calls the base copy first, then casts the target to ResourceItem, so passing any other
        /// TableEntry subtype throws InvalidCastException after the base fields are already
        /// written. Strings are immutable, so sharing the references between source and target is
        /// harmless.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((ResourceItem)e)._uniqueID = _uniqueID;
            ((ResourceItem)e)._shortName = _shortName;
            ((ResourceItem)e)._longName = _longName;
            ((ResourceItem)e)._styleA = _styleA;
            ((ResourceItem)e)._styleB = _styleB;
            ((ResourceItem)e)._redirectStyle = _redirectStyle;
            ((ResourceItem)e)._inputType = _inputType;
            ((ResourceItem)e)._redirectModified = _redirectModified;
            ((ResourceItem)e)._reentryModified = _reentryModified;
            ((ResourceItem)e)._pkType = _pkType;
        }

        public String ShortName
        {
            get { return _shortName; }
            set { _shortName = value; }
        }

        public String LongName
        {
            get { return _longName; }
            set { _longName = value; }
        }

        public String StyleA
        {
            get { return _styleA; }
            set { _styleA = value; }
        }

        public String StyleB
        {
            get { return _styleB; }
            set { _styleB = value; }
        }

        public String InputType
        {
            get { return _inputType; }
            set { _inputType = value; }
        }

        public String RedirectStyle
        {
            get { return _redirectStyle; }
            set { _redirectStyle = value; }
        }

        public bool RedirectModified
        {
            get { return _redirectModified; }
            set { _redirectModified = value; }
        }

        public bool ReentryModified
        {
            get { return _reentryModified; }
            set { _reentryModified = value; }
        }

        /// <summary>
        /// Picks the first non-empty of LongName, ShortName, then the base Name; empty strings
        /// count as missing, so LongName "" with ShortName "A1" yields "A1". Name is returned as
        /// is, even when null.
        /// </summary>
        public virtual string GetFallbackName()
        {
            if (!String.IsNullOrEmpty(LongName))
                return LongName;
            else if (!String.IsNullOrEmpty(ShortName))
                return ShortName;
            else
                return Name; 
        }

        /// <summary>
        /// Uses C# string equality, which is ordinal and case-sensitive, testing the listed entries
        /// in order and returning the first match. Any string matching none of them, including
        /// differently cased text, yields UNKNOWN.
        /// </summary>
        public static ResourceItemStyle GetItemStyle(String styleString)
        {
            ResourceItemStyle result;
            if (styleString == Constants.STYLEA_TYPES[0])
                result = ResourceItemStyle.PRIMARY;
            else if (styleString == Constants.STYLEA_TYPES[1])
                result = ResourceItemStyle.SECONDARY;
            else if (styleString == Constants.STYLEA_TYPES[2])
                result = ResourceItemStyle.SHORT_NAME;
            else if (styleString == Constants.STYLEA_TYPES[3])
                result = ResourceItemStyle.LONG_NAME;
            else if (styleString == Constants.STYLEB_TYPES[4])
                result = ResourceItemStyle.STYLE_A;
            else if (styleString == Constants.STYLEA_TYPES[4])
             result = ResourceItemStyle.STYLE_B;
            else 
                result = ResourceItemStyle.UNKNOWN;
            return result;
        }

        /// <summary>
        /// Compares against indices 0, 3, 4 and 5 of REDIRECT_TYPES in order; strings equal to any
        /// other entry, or to none, fall through to UNKNOWN.
        /// </summary>
        public static RedirectItemStyle GetRedirectStyle(String redirectString)
        {
            RedirectItemStyle result;
            if (redirectString == Constants.REDIRECT_TYPES[0])
                result = RedirectItemStyle.NONE;
            else if (redirectString == Constants.REDIRECT_TYPES[3])
                result = RedirectItemStyle.SHORT_NAME;
            else if (redirectString == Constants.REDIRECT_TYPES[4])
                result = RedirectItemStyle.LONG_NAME;
            else if (redirectString == Constants.REDIRECT_TYPES[5])
                result = RedirectItemStyle.BOTH;
            else
                result = RedirectItemStyle.UNKNOWN;
            return result;
        }

        /// <summary>
        /// Index 0 of INPUT_TYPES maps to STANDARD and index 1 to REENTRY; any other text gives
        /// UNKNOWN.
        /// </summary>
        public static ItemInputType GetInputType(String inputTypeString)
        {
            ItemInputType result;
            if (inputTypeString == Constants.INPUT_TYPES[0])
                result = ItemInputType.STANDARD;
            else if (inputTypeString == Constants.INPUT_TYPES[1])
                result = ItemInputType.REENTRY;
            else
                result = ItemInputType.UNKNOWN;
            return result;
        }

        /// <summary>
        /// Uses the enum's integer value directly as an array index, so this agrees with the string
        /// overload only when STANDARD is 0 and REENTRY is 1. UNKNOWN and any other value return
        /// null rather than a string.
        /// </summary>
        public static String GetInputType(ItemInputType inputType)
        {
            if(inputType == ItemInputType.STANDARD || inputType == ItemInputType.REENTRY)
                return Constants.INPUT_TYPES[(int)inputType];
            else 
                return null;
        }


        public override string EntryInfo
        {
            get {
                // Appends one CRLF-terminated line per field after the base text; null fields
                // format as empty strings.
                return String.Format("{0}\r\nShort Name: {1}\r\nLong Name: {2}\r\nStyle A: {3}\r\nStyle B: {4}\r\nRedirect: {5}\r\nInput Type: {6}\r\n",
                    base.EntryInfo,
                    ShortName,
                    LongName,
                    StyleA,
                    StyleB,
                    RedirectStyle,
                    InputType);
            }
        }
    }
}
