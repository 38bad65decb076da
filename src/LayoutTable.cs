namespace TallyConsoleApplication
{
    /// <summary>
    /// A named layout, listed as a row of the layouts grid: monitor walls, RCP layouts and tally
    /// maps.
    /// </summary>
    public class LayoutTable : TableEntry
    {
        private LayoutGrid _layout = new LayoutGrid();

        public LayoutTable()
        {
        }

        public LayoutGrid Layout
        {
            get { return _layout; }
        }

        /// <summary>
        /// Text of the row's button that opens the layout in its designer.
        /// </summary>
        public string Cell
        {
            get { return "View"; }
        }

        /// <summary>
        /// The target takes this entry's layout (shared, not copied), so a replaced entry shows
        /// the objects of the entry that replaced it.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((LayoutTable)e)._layout = _layout;
        }
    }
}
