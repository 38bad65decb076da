/*
 * Presents a list of IOSpec entries by their resource device only, either as comma-joined text or
 * as a wrapper per entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEresource : DEobject
    {
        private List<IOSpec> _iospec;

        public DEresource(List<IOSpec> iospec)
        {
            _iospec = iospec;
        }

        public DEresource(IOSpec iospec)
        {
            _iospec = new List<IOSpec>();
            _iospec.Add(iospec);
        }

        public override DEobject this[int idx]
        {
            get
            {
                // A null list or an index outside 0..Count-1 gives null instead of an exception.
                if (_iospec != null)
                {
                    if (idx>=0 && idx<_iospec.Count)
                        return new DEresource(_iospec[idx]);
                }
                return null;
            }
        }

        public override string ToString()
        {
            string ss = "";
            foreach (IOSpec iospec in _iospec)
            {
                if (ss.Length > 0) ss += ", ";
                // Only ResourceDevice is used and nothing is deduplicated, so two entries on one
                // device show that device twice.
                ss += iospec.ResourceDevice;
            }
            return ss;
        }

        public override string DefaultEvaluation { get { return ToString(); } }
    }
}
