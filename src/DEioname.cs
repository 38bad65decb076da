/*
 * Wraps one or more IOSpec entries as a DEobject, rendering them as comma-separated IO names with
 * an optional bracketed level and letting callers index them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEioname : DEobject
    {
        List<IOSpec> _iospec;

        public DEioname(List<IOSpec> iospec) : base()
        {
            _iospec = iospec;
        }

        public DEioname(IOSpec iospec) : base()
        {
            _iospec = new List<IOSpec>();
            _iospec.Add(iospec);
        }

        public override DEobject this[int idx]
        {
            get
            {
                // Each valid index yields a new single-entry wrapper around that entry, and any
                // out-of-range index yields null.
                if (idx >= 0 && idx < _iospec.Count)
                {
                    return new DEioname(_iospec[idx]);
                }
                else return null;
            }
        }

        public override string ToString()
        {
            string s = "";
            foreach (IOSpec ios in _iospec)
            {
                // Example: IO "A" with level "1" followed by IO "B" with no level gives "A[1], B".
                if (s.Length > 0) s += ", ";
                s += ios.IO;
                if (!String.IsNullOrEmpty(ios.Level))
                    s += "[" + ios.Level + "]";
            }
            return s;
        }

        public override string DefaultEvaluation { get { return ToString(); } }

   }
}
