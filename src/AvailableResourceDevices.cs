using System.ComponentModel;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One choice of the resource device combo columns: a device without levels ("SW1"), or one
    /// level of a device ("RTR1 Level Video"), the form the AvailableDeviceName properties of
    /// Interconnect, InputDefinition and Destination read and write.
    /// </summary>
    public class AvailableResourceDeviceInfo
    {
        private string _availableDeviceName;

        public AvailableResourceDeviceInfo(string availableDeviceName)
        {
            _availableDeviceName = availableDeviceName;
        }

        public string AvailableDeviceName
        {
            get { return _availableDeviceName; }
        }
    }

    /// <summary>
    /// The resource devices and levels that signals, input definitions and destinations can name.
    /// The combo columns hold AvailabilityList itself, so it is rebuilt in place.
    /// </summary>
    public class AvailableResourceDevices
    {
        private BindingList<AvailableResourceDeviceInfo> _availabilityList = new BindingList<AvailableResourceDeviceInfo>();

        public BindingList<AvailableResourceDeviceInfo> AvailabilityList
        {
            get { return _availabilityList; }
        }

        /// <summary>
        /// Rebuilds the list from the switcher/router table as currently filtered, in table order.
        /// </summary>
        public void UpdateAvailabilityList()
        {
            _availabilityList.RaiseListChangedEvents = false;
            _availabilityList.Clear();
            foreach (TopologyObject device in Tables.switcherRouterDeviceList)
            {
                if (string.IsNullOrEmpty(device.Name))
                    continue;
                if (device.Levels.Count == 0)
                    _availabilityList.Add(new AvailableResourceDeviceInfo(device.Name));
                else
                {
                    foreach (string level in device.Levels.GetLevels())
                        _availabilityList.Add(new AvailableResourceDeviceInfo(device.Name + " Level " + level));
                }
            }
            _availabilityList.RaiseListChangedEvents = true;
            _availabilityList.ResetBindings();
        }
    }
}
