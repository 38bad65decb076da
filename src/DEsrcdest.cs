namespace TallyConsoleApplication
{
    /// <summary>
    /// Base of the expression objects for rows that name one router or switcher I/O (input
    /// definitions and destinations): the I/O members come from that single IOSpec.
    /// </summary>
    public class DEsrcdest : DEobject
    {
        private DEiospec _iospec;
        /// <summary>
        /// The tree source the row's I/O belongs to: "ResourceItemIn" or "ResourceItemOut".
        /// </summary>
        protected string _nodeType;

        public DEsrcdest(IOSpec iospec, string nodeType)
        {
            _iospec = new DEiospec(iospec);
            _nodeType = nodeType;
        }

        public override string IOSpec { get { return _iospec.IOSpec; } }

        public override string Resource { get { return _iospec.Resource; } }

        public override string IOName { get { return _iospec.IOName; } }

        public override DEiospec GetIOSpec() { return _iospec; }

        public override DEresource GetResource() { return _iospec.GetResource(); }

        public override DEioname GetIOName() { return _iospec.GetIOName(); }
    }
}
