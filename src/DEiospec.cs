/*
 * Wraps one or more IOSpec entries as a DEobject, so the entries can be evaluated as comma-joined
 * text, re-wrapped one entry at a time, or viewed as IO names or resource devices built from the
 * same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class DEiospec : DEobject
    {
        private List<IOSpec> _iospec;

        public DEiospec(IOSpec iospec)
        {
            _iospec = new List<IOSpec>();
            _iospec.Add(iospec);
        }

        public DEiospec(string iospec)
        {
            _iospec = new List<IOSpec>();
            _iospec.Add(new IOSpec(iospec));
        }

        /// <summary>
        /// Keeps the caller's list by reference, so later changes to that list show up in this
        /// wrapper.
        /// </summary>
        public DEiospec(List<IOSpec> iospec)
        {
            _iospec = iospec;
        }

        public override DEobject this[int idx]
        {
            get
            {
                // An out-of-range index gives null rather than throwing, and GetIOSpec passes that
                // null on through its cast.
                if (idx >= 0 && idx < _iospec.Count)
                    return new DEiospec(_iospec[idx]);
                else
                    return null;
            }
        }

        public override DEiospec GetIOSpec(int idx)
        {
            return (DEiospec)this[idx];
        }

        /// <summary>
        /// GetIOName, GetResource and the matching string properties all hand the same list to a
        /// new wrapper.
        /// </summary>
        public override DEioname GetIOName()
        {
            return new DEioname(_iospec);
        }

        public override DEresource GetResource()
        {
            return new DEresource(_iospec);
        }

        public override string ToString()
        {
            // Entries are joined with ", ": specs A and B give "A, B", and an empty list gives an
            // empty string.
            string ss = "";
            foreach (IOSpec iospec in _iospec)
            {
                if (ss.Length > 0) ss += ", ";
                ss += iospec.ToString();
            }
            return ss;
        }

        public override string Resource { get {DEresource der = new DEresource(_iospec);
                return der.ToString(); } }
        public override string IOName { get { DEioname din = new DEioname(_iospec); return din.ToString(); } }
        public override string IOSpec { get { return ToString(); } }
        public override string DefaultEvaluation { get { return this.IOSpec; } }
    }
}
