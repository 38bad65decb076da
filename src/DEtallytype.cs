/*
 * Collects the device outputs of each destination that one tally area entry holds for a given
 * tally type. It exposes them as IO spec, IO name and resource views. The list is built once in
 * the constructor from the output strings, so later edits to the area or its destinations are not
 * reflected in it. Name, by contrast, is checked live against the legacy or multi-CR area with the
 * same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class DEtallytype : DEobject
    {
        private TallyType _tallyType;
        private TallyArea _tallyArea;

        /// <summary>
        /// Snapshot of the destination outputs. It stays empty when either constructor argument is
        /// null or no entry matches the type name.
        /// </summary>
        List<IOSpec> iospecList = new List<IOSpec>();

        public DEtallytype(TallyArea tallyArea, TallyType tallyType)
        {
            _tallyType = tallyType;
            _tallyArea = tallyArea;

            if (_tallyArea != null && _tallyType != null)
            {
                foreach (TallyAreaEntry tae in _tallyArea._entryTable)
                {
                    if (tae.TallyTypeName == _tallyType.Name)
                    {
                        foreach (Destination d in tae._destinationList)
                        {
                            if (d != null)
                            {
                                // Null destinations in the entry are skipped.
                                iospecList.Add(new IOSpec(d.DeviceOutput));
                            }
                        }
                        // Only the first entry whose type name matches is used. Later entries with
                        // the same type name are ignored.
                        break; 
                    }
                }
            }
        }

        public override string Name
        {
            get
            {
                if (_tallyType != null && _tallyArea!=null)
                {
                    // The area is looked up by name, legacy list first, so the object passed in
                    // need not be the instance held in the tables.
                    TallyArea ta = Tables.GetLegacyTallyArea(_tallyArea.Name);
                    if (ta==null) ta=Tables.GetMultiCRTallyArea(_tallyArea.Name);
                    if (ta != null)
                    {
                        // The type counts only if its name is a key of that area's
                        // pkTallyTypesHash.
                        if (ta.pkTallyTypesHash.ContainsKey(_tallyType.Name))
                            return _tallyType.Name;
                    }
                }
                return null;
            }
        }

        public override string IOSpec
        {
            get
            {
                DEiospec iospec = new DEiospec(iospecList);
                return iospec.ToString();
            }
        }

        public override DEiospec GetIOSpec(int idx)
        {
            // A bad index gives an empty-spec wrapper rather than null.
            if (idx >= 0 && idx < iospecList.Count)
                return new DEiospec(iospecList[idx]);
            else
                return new DEiospec("");
        }

        public override DEiospec GetIOSpec()
        {
            DEiospec iospec = new DEiospec(iospecList);
            return iospec;
        }

        public override string IOName
        {
            get
            {
                DEioname ioname = new DEioname(iospecList);
                return ioname.ToString();
            }
        }

        public override string GetIOName(int idx)
        {
            DEioname ioname = new DEioname(iospecList);
            return ioname[idx].ToString();
        }

        public override DEioname GetIOName()
        {
            return new DEioname(iospecList);
        }
        
        public override DEresource GetResource()
        {
            return new DEresource(iospecList);
        }

        public override string DefaultEvaluation { get { return this.IOSpec; } }
    }

}
