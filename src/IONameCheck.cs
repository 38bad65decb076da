namespace TallyConsoleApplication
{
    /// <summary>
    /// Checks an input or output name typed for a router or switcher against the I/O names of
    /// its device template (DeviceIOList.dev), through ResourceIO's checks. A device that is not in
    /// the topology table, or whose template lists no names, accepts any name.
    /// </summary>
    public class IONameCheck
    {
        public bool ValidDeviceInput(string devName, string io, ref string errMsg)
        {
            ResourceIO.ResourceIOSpec spec = GetSpec(devName);
            if (ResourceIO.IsValidInputOutputName(spec, io))
                return true;
            errMsg = "Input '" + io + "' is not a valid input name for device " + devName;
            return false;
        }

        public bool ValidDeviceOutput(string devName, string io, ref string errMsg)
        {
            // IsValidInputOutputName tests the input lists, so the output lists take their place.
            ResourceIO.ResourceIOSpec spec = GetSpec(devName);
            spec.InputList = spec.OutputList;
            spec.InputListLookupTable = spec.OutputListLookupTable;
            if (ResourceIO.IsValidInputOutputName(spec, io))
                return true;
            errMsg = "Output '" + io + "' is not a valid output name for device " + devName;
            return false;
        }

        private static ResourceIO.ResourceIOSpec GetSpec(string devName)
        {
            TopologyObject device = Tables.GetSwitcherRouterEntry(devName);
            ResourceDeviceTemplate.ResourceDeviceInfo info = (device != null) ? device.GetResourceDeviceInfo() : null;
            return ResourceIO.GetResourceIOSpec((info != null) ? info.DeviceID : null);
        }
    }
}
