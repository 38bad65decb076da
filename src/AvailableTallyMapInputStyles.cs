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
        private BindingList<ControlExpression> _availabilityList = new BindingList<ControlExpression>();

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
