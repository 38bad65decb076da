/*
 * Exposes an RCPButton's values as strings through DEobject overrides: its index and 1-based
 * number, GPI input address, bitmaps, position within its group, the group's place in
 * Tables.RCPButtonGroupList, and the macros assigned to that group. Most members return null when
 * there is no button. Members that need a group return bracketed placeholder text when the button
 * has none, and the group index and number return that text for a missing button as well.
 */
using System;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DErcpButton : DEobject
    {
        private RCPButton _rcpButton = null;

        public DErcpButton(RCPButton button)
        {
            _rcpButton = button;
        }

        public override string RCPIndex
        {
            get
            {
                if (_rcpButton != null)
                    return _rcpButton.Index.ToString();
                else
                    return null;
            }
        }

        /// <summary>
        /// Each number is the matching index plus one, so Index 0 gives "1".
        /// </summary>
        public override string RCPNumber
        {
            get
            {
                if (_rcpButton != null)
                    return (_rcpButton.Index + 1).ToString();
                else
                    return null;
            }
        }

        public override string GPI
        {
            get
            {
                if (_rcpButton != null)
                    return _rcpButton.GPIInputAddress.ToString();
                else
                    return null;
            }
        }

        public override string LogicalIndexInGroup
        {
            get
            {
                if (_rcpButton != null)
                {
                    // The position within the group is reported only when a group is assigned,
                    // even though PhysicalOrderIndex is read from the button itself.
                    if (_rcpButton.Group != null)
                        return _rcpButton.PhysicalOrderIndex.ToString();
                    else
                        return "[lgindex=? no group assigned]";
                }
                else
                    return null;
            }
        }

        public override string LogicalNumberInGroup
        {
            get
            {
                if (_rcpButton != null)
                {
                    if (_rcpButton.Group != null)
                        return (_rcpButton.PhysicalOrderIndex + 1).ToString();
                    else
                        return "[lgnumber=? no group assigned]";
                }
                else
                    return null;
            }
        }

        public override string LogicalBitmapInGroup
        {
            get
            {
                if (_rcpButton != null)
                    return _rcpButton.OrderBitmap.ToString();
                else
                    return null;
            }
        }

        public override string RCPBitmap
        {
            get
            {
                if (_rcpButton != null)
                    return _rcpButton.IndexBitmap.ToString();
                else
                    return null;
            }
        }

        public override string GroupIndex
        {
            get
            {
                if (_rcpButton != null)
                {
                    if (_rcpButton.Group != null)
                    {
                        // Groups are matched by reference, not by value, so a group missing from
                        // the shared list also ends up at the placeholder. Example: with the
                        // button's group at position 2, GroupIndex gives "2" and GroupNumber gives
                        // "3".
                        for (int c = 0; c < Tables.RCPButtonGroupList.Count; c++)
                        {
                            if(Tables.RCPButtonGroupList[c] == _rcpButton.Group)
                                return c.ToString();
                        }
                    }
                }

                return "[grindex=? no group assigned]";
            }
        }

        public override string GroupNumber
        {
            get
            {
                if (_rcpButton != null)
                {
                    if (_rcpButton.Group != null)
                    {
                        for (int c = 0; c < Tables.RCPButtonGroupList.Count; c++)
                        {
                            if (Tables.RCPButtonGroupList[c] == _rcpButton.Group)
                                return (c + 1).ToString();
                        }
                    }
                }

                return "[grnumber=? no group assigned]";
            }
        }

        /// <summary>
        /// Searches the macros assigned to the button's group and returns the value of the first
        /// exact, case-sensitive name match, or null when there is no button, no group or no match.
        /// </summary>
        public override string GetRCPMacroDefinition(string macroName)
        {
            if (_rcpButton != null)
            {
                if (_rcpButton.Group != null)
                {
                    // get list from group object
                    foreach (RCPMacroDefinition tempMacro in _rcpButton.Group.GetAssignedMacroList())
                    {
                        if (tempMacro.Name == macroName)
                            return tempMacro.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reuses GPI, so the default evaluation is null when there is no button.
        /// </summary>
        public override string DefaultEvaluation
        {
            get
            {
                return GPI;
            }
        }
    }
}
