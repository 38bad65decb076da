/*
 * Control expression for UMD outputs. It can be built empty or filled from an existing
 * StatusDeviceControlExpression, and it only changes the name shown as a tally input style.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace TallyConsoleApplication
{
    // UMD CONTROL DISPLAY

    // Database entry describing a UMD control output
    public class UMDControlExpression : StatusDeviceControlExpression
    {
        public UMDControlExpression()
        { }

        public UMDControlExpression(StatusDeviceControlExpression ce)
        {
            // Fills this new object by calling ce's CopyTo on it.
            ce.CopyTo(this);
        }

        public override string TallyInputStyleName
        {
            get
            {
                // Marks the entry as UMD, so a Name of "Cam 1" is shown as "(UMD) » Cam 1".
                return "(UMD) » " + this.Name;
            }
        }
    }
}
