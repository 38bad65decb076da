using System.Collections;
using System.ComponentModel;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The LED outputs of one remote control panel (the control-panel twin of GPIOutputUnit). The
    /// panel is named and keyed after its RCP device.
    /// </summary>
    public class CPanel : TableEntry, ITableEntry
    {
        private SortableBindingList<CPanelLED> _panelLEDs;
        private RCPDevice _controlPanel;
        public Hashtable pkCPanelLEDHash;
        public Hashtable nameCPanelLEDHash;
        private PrimaryKeyType _pkType = PrimaryKeyType.NAME;

        /// <summary>
        /// The LED table starts empty and allows edit, add and remove, so the grid can change LEDs
        /// in place.
        /// </summary>
        public CPanel(RCPDevice rcp)
        {
            pkCPanelLEDHash = new Hashtable();
            nameCPanelLEDHash = new Hashtable();
            _panelLEDs = new SortableBindingList<CPanelLED>();
            _panelLEDs.AllowEdit = true;
            _panelLEDs.AllowNew = true;
            _panelLEDs.AllowRemove = true;
            _panelLEDs.AddingNew += new AddingNewEventHandler(_panelLEDs_AddingNew);
            _controlPanel = rcp;
        }

        /// <summary>
        /// A row added in the grid is an LED of this panel.
        /// </summary>
        private void _panelLEDs_AddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new CPanelLED(this);
        }

        /// <summary>
        /// Hands over references: afterwards both panels share the LED table, hash tables and device.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((CPanel)e)._panelLEDs = _panelLEDs;
            ((CPanel)e)._controlPanel = _controlPanel;
            ((CPanel)e).pkCPanelLEDHash = pkCPanelLEDHash;
            ((CPanel)e).nameCPanelLEDHash = nameCPanelLEDHash;
            ((CPanel)e)._pkType = _pkType;
        }

        /// <summary>
        /// The key always follows the device name; assigning it does nothing.
        /// </summary>
        public override string PrimaryKey
        {
            get { return Name; }
            set { }
        }

        public override string Name
        {
            get { return _controlPanel.Name; }
        }

        public PrimaryKeyType PrimaryKeyType
        {
            get { return _pkType; }
        }

        public SortableBindingList<CPanelLED> PanelLEDs
        {
            get { return _panelLEDs; }
        }

        public RCPDevice ControlPanel
        {
            get { return _controlPanel; }
            set { _controlPanel = value; }
        }
    }
}
