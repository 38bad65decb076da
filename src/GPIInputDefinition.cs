namespace TallyConsoleApplication
{
    /// <summary>
    /// A named GPI input of a parallel interface device. Value is the 1-based input number on the
    /// device and Address the resulting GPI address (device address + Value - 1). The rows of a
    /// device's GPIInputDefTable are keyed by Name, like the other name-keyed tables, so a row can
    /// be indexed before its Address is known.
    /// </summary>
    public class GPIInputDefinition : TableEntry, ITableEntry
    {
        private string _value;
        private string _address;
        private string _selectedColor;
        private LiveStatus _triggerLiveUpdate = new LiveStatus(false);
        private PrimaryKeyType _pkType = PrimaryKeyType.NAME;

        public GPIInputDefinition()
        {
        }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            GPIInputDefinition d = (GPIInputDefinition)e;
            d._value = _value;
            d._address = _address;
            d._selectedColor = _selectedColor;
            d._triggerLiveUpdate = _triggerLiveUpdate;
            d._pkType = _pkType;
        }

        public override string PrimaryKey
        {
            get { return Name; }
            set { Name = value; }
        }

        public PrimaryKeyType PrimaryKeyType
        {
            get { return _pkType; }
        }

        /// <summary>
        /// The 1-based input number on the device (session attribute gpi_input).
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        /// <summary>
        /// The lamp colour shown while the input is on (session attribute color).
        /// </summary>
        public string SelectedColor
        {
            get { return _selectedColor; }
            set { _selectedColor = value; }
        }

        public LiveStatus TriggerLiveUpdate
        {
            get { return _triggerLiveUpdate; }
            set { _triggerLiveUpdate = value; }
        }

        public override string EntryInfo
        {
            get { return string.Format("{0}\r\nInput: {1}\r\nAddress: {2}\r\n", base.EntryInfo, _value, _address); }
        }
    }
}
