namespace TallyConsoleApplication
{
    // Database entry describing a GPI output control
    public class GPIOutputControlExpression : StatusDeviceControlExpression
    {
        public GPIOutputControlExpression()
        { }

        public GPIOutputControlExpression(StatusDeviceControlExpression ce)
        {
            ce.CopyTo(this);
        }

        public override string TallyInputStyleName
        {
            get
            {
                return "(GPI) » " + this.Name;
            }
        }
    }
}
