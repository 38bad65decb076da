/*
 * Links a tally area and a tally type by name, given either as two names or as one "area::type"
 * string. The area is looked up first among legacy areas and then among MultiCR areas, and the
 * type is looked up in Tables. The spec counts as valid only when both lookups succeed. The
 * getters also return null for an object that is not in the matching Tables list.
 */
using System;
using System.Xml.Serialization;

namespace TallyConsoleApplication
{
    public class TallyTypeSpec
    {
        private TallyArea _tallyArea = null;    // FK
        private TallyType _tallyType = null;    // FK
        private bool _valid;

        // Support for raw string values before conversion to FK relations
        private string _tallyAreaName;
        private string _tallyTypeName;

        public TallyTypeSpec()
        {
            _valid = false;
        }

        public TallyTypeSpec(string tallyAreaName, string tallyTypeName)
        {
            // Find the corresponding TallyArea and TallyType, matching by name
            SetTallyTypeSpec(tallyAreaName, tallyTypeName);
        }

        public TallyTypeSpec(string tallytypespec)
        {
            _valid = Parse(tallytypespec);
        }
        public void SetTallyTypeSpec(string tallyAreaName, string tallyTypeName)
        {
            // Legacy areas take precedence, so a name found in both lists resolves to the legacy
            // area.
            _tallyArea = Tables.GetLegacyTallyArea(tallyAreaName);
            if (_tallyArea == null)
                _tallyArea = Tables.GetMultiCRTallyArea(tallyAreaName);
            _tallyType = Tables.GetTallyType(tallyTypeName);
            _tallyAreaName = tallyAreaName;
            _tallyTypeName = tallyTypeName;
            // The raw names are kept even when a lookup fails, but ToString uses only the resolved
            // objects, so it returns an empty string in that case.
            _valid = (_tallyArea != null && _tallyType != null);
        }

        #region Properties

        public TallyArea TallyArea
        {
            get {
                if (_tallyArea != null)
                {
                    // Check to see if it is a relationship to either a MultiCR or Legacy TallyArea
                    if (Tables.multiCRTallyAreaList.Contains(_tallyArea) || Tables.legacyTallyAreaList.Contains(_tallyArea))
                        return _tallyArea;
                    else
                        return null;
                }

                return null;
            }
            set {
                // Setting either side recomputes validity from both references, without the Tables
                // list check that the getters apply.
                _tallyArea = value;
                if (_tallyArea != null && _tallyType != null)
                    _valid = true;
                else
                    _valid = false;
            }
        }

        public TallyType TallyType
        {
            get {
                if (_tallyType != null)
                {
                    if (Tables.tallyTypeList.Contains(_tallyType))
                        return _tallyType;
                    else
                        return null;
                }
                else
                    return null;
            }
            set {
                _tallyType = value;
                if (_tallyArea != null && _tallyType != null)
                    _valid = true;
                else
                    _valid = false;
            }
        }
        #endregion

        private bool Parse(string ttspec)
        {
            // A null spec throws NullReferenceException here. p > 0 requires a non-empty area
            // name: "North::Pallet" gives p = 5, area "North" and type "Pallet". "::Pallet" (p =
            // 0) or a string without "::" is rejected and clears every field.
            int p = ttspec.IndexOf("::");
            if (p > 0)
            {
                _tallyAreaName = ttspec.Substring(0, p);
                _tallyTypeName = ttspec.Substring(p+2);
                _tallyArea = Tables.GetLegacyTallyArea(_tallyAreaName);
                if (_tallyArea == null)
                    _tallyArea = Tables.GetMultiCRTallyArea(_tallyAreaName);
                _tallyType = Tables.GetTallyType(_tallyTypeName);
                if (_tallyArea != null && _tallyType != null)
                    _valid = true;
                else
                    _valid = false;
            }
            else
            {
                _tallyArea = null;
                _tallyType = null;
                _tallyAreaName = "";
                _tallyTypeName = "";
                _valid = false;
            }

            return _valid;

        }

        public bool IsValidFormat()
        {
            // Returns the stored flag only; it is not rechecked against the Tables lists.
            return _valid;
        }

        public override string ToString()
        {
            if (_tallyArea != null && _tallyType != null)
                return _tallyArea.Name + "::" + _tallyType.Name;
            else
                return "";
        }
    }
}
