/*
 * Exposes a Source as a DEobject. The names and the long, short and style text come from the
 * source itself. The IO spec, IO name and resource text come from a single IOSpec built at
 * construction from the session's device name and the source name. StyleA and StyleB pick the long
 * name, short name or IO name according to the item's configured styles. When the source is null,
 * the members that test _iospec return null or an empty wrapper.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class DEsource : DEobject
    {
        /// <summary>
        /// This is the same object as _src, held as a ResourceItem for the long and short names and
        /// the style settings.
        /// </summary>
        ResourceItem ri;
        /// <summary>
        /// Stays null when the constructor gets a null source. Members below test it before use.
        /// </summary>
        DEiospec _iospec;

        Source _src;

        public DEsource(Source src)
        {
            _src = src;
            ri = src;
            if (src != null)
            {
                List<IOSpec> iospec = new List<IOSpec>();
                DynamicTableGridView dtgv = frmTallySystem.GetGridView(GridType.SOURCE);
                // The spec text is the device name and the source name joined by "::", so device
                // "DA" and source "Cam1" give "DA::Cam1".
                iospec.Add(new IOSpec(Session.DADeviceName + "::" + src.Name));
                _iospec = new DEiospec(iospec);
            }
        }

        public override string Name
        {
            get
            {
                // Uses the source's fallback name rather than a stored name. A null source gives
                // null.
                if (_src != null) return _src.GetFallbackName(); else return null;
            }
        }

        public override DEresource GetResource() { return _iospec.GetResource(); }

        public override string Resource
        {
            get
            {
                if (_iospec != null)
                    return _iospec.Resource;
                else
                    return null;
            }
        }

        public override string IOSpec
        {
            get
            {
                if (_iospec != null)
                    return _iospec.ToString();
                else
                    return null;
            }
        }

        public override DEiospec GetIOSpec()
        {
            // Gives an empty-spec wrapper instead of null, so callers still get an object to work
            // with.
            if (_iospec != null)
                return _iospec;
            else
                return new DEiospec("");
        }

        public override DEioname GetIOName()
        {
            if (_iospec != null)
                return _iospec.GetIOName();
            else
                return new DEioname(new List<IOSpec>());
        }

        public override string IOName
        {
            get
            {
                if (_iospec != null)
                    return _iospec.IOName;
                else
                    return null;
            }
        }

        public override string Long
        {
            get
            {
                return ri.LongName;
            }
        }

        public override string Short
        {
            get
            {
                return ri.ShortName;
            }
        }

        public override string StyleA
        {
            get
            {
                // STYLE_B defers to StyleB, which can defer back to StyleA; if both point at each
                // other the result is null.
                ResourceItemStyle styA = ResourceItem.GetItemStyle(ri.StyleA);
                // IO_NAME and SECONDARY both resolve to the IO name. A style not listed here gives
                // null.
                if (styA == ResourceItemStyle.LONG_NAME)
                    return Long;
                else if (styA == ResourceItemStyle.SHORT_NAME)
                    return Short;
                else if (styA == ResourceItemStyle.IO_NAME || styA == ResourceItemStyle.SECONDARY)
                    return IOName;
                else if (styA == ResourceItemStyle.STYLE_B)
                    return ResourceItem.GetItemStyle(ri.StyleB) == ResourceItemStyle.STYLE_A ? null : StyleB;
                else
                    return null;
            }
        }

        public override string StyleB
        {
            get
            {
                ResourceItemStyle styB = ResourceItem.GetItemStyle(ri.StyleB);
                // Mirrors StyleA with the roles of A and B swapped, including the null result when
                // each style points at the other.
                if (styB == ResourceItemStyle.LONG_NAME)
                    return Long;
                else if (styB == ResourceItemStyle.SHORT_NAME)
                    return Short;
                else if (styB == ResourceItemStyle.IO_NAME || styB == ResourceItemStyle.SECONDARY)
                    return IOName;
                else if (styB == ResourceItemStyle.STYLE_A)
                    return ResourceItem.GetItemStyle(ri.StyleA) == ResourceItemStyle.STYLE_B ? null : StyleA;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gives an empty-spec wrapper when no spec exists. For an out-of-range idx the DEiospec
        /// indexer yields null.
        /// </summary>
        public override DEiospec GetIOSpec(int idx)
        {
            if (_iospec != null)
                return _iospec.GetIOSpec(idx);
            else
                return new DEiospec("");
        }

        public override string GetIOName(int idx)
        {
            if (_iospec != null)
                return _iospec[idx].IOName;
            else
                return null;
        }

        /// <summary>
        /// Evaluates to the joined IO spec text, or null when there is no source.
        /// </summary>
        public override string DefaultEvaluation { get { return this.IOSpec; } }
    }
}
