using System.ComponentModel;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The styles a tally-map input can take: every UMD, GPI, RCP LED and output control
    /// expression (comment rows left out), in that order. The list is the data source of the
    /// tally-map style column, so it is refilled in place.
    /// </summary>
    public class AvailableTallyMapInputStyles
    {
        private BindingList<ControlExpression> _availabilityList = new StyleList();

        /// <summary>
        /// Its items are read through the properties of ControlExpression: Mono takes a list's
        /// item properties from its first item, whose TallyInputStyleName (that of a UMD style)
        /// cannot be read from the other kinds of style.
        /// </summary>
        private class StyleList : BindingList<ControlExpression>, ITypedList
        {
            public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
            {
                return TypeDescriptor.GetProperties(typeof(ControlExpression));
            }

            public string GetListName(PropertyDescriptor[] listAccessors)
            {
                return "";
            }
        }

        public BindingList<ControlExpression> AvailabilityList
        {
            get { return _availabilityList; }
        }

        public void UpdateAvailabilityList()
        {
            _availabilityList.RaiseListChangedEvents = false;
            _availabilityList.Clear();
            foreach (ControlExpression ce in Tables.umdControlExpList) _availabilityList.Add(ce);
            foreach (ControlExpression ce in Tables.gpiControlExpList) _availabilityList.Add(ce);
            foreach (ControlExpression ce in Tables.LEDControlExpList) _availabilityList.Add(ce);
            foreach (ControlExpression ce in Tables.outputControlExpList) _availabilityList.Add(ce);
            _availabilityList.RaiseListChangedEvents = true;
            _availabilityList.ResetBindings();
        }
    }
}
