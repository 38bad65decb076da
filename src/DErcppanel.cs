/*
 * Wraps an RCPPanelObject and exposes its panel ID as text, or null when no panel was given.
 */
namespace TallyConsoleApplication
{
    public class DErcppanel : DEobject
    {
        private RCPPanelObject _rcpPanel = null;

        public DErcppanel(RCPPanelObject panel)
        {
            this._rcpPanel = panel;
        }

        public override string ID
        {
            get
            {
                if (_rcpPanel != null)
                    return _rcpPanel.PanelID.ToString();
                else
                    return null;
            }
        }
    }
}
