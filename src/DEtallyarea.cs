/*
 * Wraps a tally area and reports its name and its 1-based position. Both are looked up live in the
 * legacy and multi-CR tally area lists. An area found in neither list yields null for both, and
 * the position is the default evaluation.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class DEtallyarea : DEobject
    {
        private TallyArea _tallyArea;

        public DEtallyarea(TallyArea areaName) 
        { 
            _tallyArea = areaName;
        }

        public override string Name
        {
            get
            {
                if (_tallyArea != null)
                {
                    if (Tables.multiCRTallyAreaList.Contains(_tallyArea) ||
                        Tables.legacyTallyAreaList.Contains(_tallyArea))
                        return _tallyArea.Name;
                }
                return null;
            }
        }

        public override string Number
        {
            get
            {
                if (_tallyArea != null)
                {
                    System.ComponentModel.BindingList<TallyArea> bl=null;
                    // The legacy list is checked first, so an area in both lists is numbered by
                    // its legacy position.
                    if (Tables.legacyTallyAreaList.Contains(_tallyArea))
                        bl = Tables.legacyTallyAreaList;
                    else if (Tables.multiCRTallyAreaList.Contains(_tallyArea))
                        bl = Tables.multiCRTallyAreaList;
                    if (bl!=null)
                    {
                        for (int i = 0; i < bl.Count; i++)
                        {
                            // The position is 1-based: the entry at index 2 gives "3".
                            if (bl[i] == _tallyArea) return (i + 1).ToString();
                        }
                    }
                }
                return null;
            }
        }

        public override string DefaultEvaluation { get { return Number; } }
    }

}
