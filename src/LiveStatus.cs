namespace TallyConsoleApplication
{
    /// <summary>
    /// The live state of a GPI input or output lamp as the grids draw it: on or off, and the
    /// colour of the lit lamp ("Red", "Green" or "Amber").
    /// </summary>
    public class LiveStatus
    {
        private bool _isOn;
        private string _color;

        public LiveStatus(bool isOn)
        {
            _isOn = isOn;
        }

        public LiveStatus(bool isOn, string color)
        {
            _isOn = isOn;
            _color = color;
        }

        public bool IsOn
        {
            get { return _isOn; }
        }

        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }
    }
}
