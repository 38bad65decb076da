using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace TallyConsoleApplication
{
    class CameraDelegationPanel : RCPPanelObject
    {
        /// <summary>
        /// Max number of buttons that will be drawn on a row.
        /// </summary>
        private const int MAX_BUTTONS_PER_ROW = 20;

        public CameraDelegationPanel() {}

        public CameraDelegationPanel(RCPLayoutControl layoutControl, RCPLayout layoutWall, RCPDevice rcp, int id, int xUnits, int yUnits)
        {
            this.rcpLayoutControl = layoutControl;
            this.rcpLayout = layoutWall;

            this.RCPPanel = rcp;
            this.ID = id;

            this.Top = 0;
            this.Left = 0;

            //need to set default value before calling setsize
            if (!String.IsNullOrEmpty(rcp.Size))
                this._panelSize = (RCPPanelObject.RCPPanelSize)Enum.Parse(typeof(RCPPanelObject.RCPPanelSize), rcp.Size);
            else
                this._panelSize = RCPPanelObject.RCPPanelSize.SIZE_40;

            this.SetPanelSize(this._panelSize);

            this.Top = (yUnits) * 15;
            this.Left = (xUnits) * 15;
        }

        public void InitializeLayers(int xOffset, int yOffset, int width, int height)
        {

            Rectangle rect;

            for (int i = 0; i < (int)this._panelSize; i++)
            {
                rect = new Rectangle((i % MAX_BUTTONS_PER_ROW) * 45 + xOffset,
                        (i / MAX_BUTTONS_PER_ROW) * 45 + yOffset,
                        45,
                        45);

                buttonOverlays[i] = new RCPButtonOverlay(this, rect.X, rect.Y, i);
                
                buttonOverlays[i].Boundary = rect;
                _layers.Add(buttonOverlays[i]);
            }
        }

        public void SetPanelSize(RCPPanelObject.RCPPanelSize newPanelSize)
        {
            // Save old button overlays for reassignment
            RCPButtonOverlay[] oldButtonOverlays = new RCPButtonOverlay[0];

            if (buttonOverlays != null && buttonOverlays.Length > 0)
            {
                // Unassign buttons that will be unstored by resizing the panel
                for (int i = 0; i < (int)this._panelSize; i++)
                {
                    if (i >= (int)newPanelSize)
                        if (buttonOverlays[i].RCPButton != null)
                            this.UnassignRCPButton(buttonOverlays[i].RCPButton);
                }

                oldButtonOverlays = new RCPButtonOverlay[(int)this._panelSize];
                Array.Copy(buttonOverlays, oldButtonOverlays, (int)this._panelSize);

                for (int i = 0; i < buttonOverlays.Length; i++)
                    _layers.Remove(buttonOverlays[i]);
            }

            buttonOverlays = new RCPButtonOverlay[(int)newPanelSize];
            this._panelSize = newPanelSize;

            this.numButtonsAcross = MAX_BUTTONS_PER_ROW;
            int numButtonsDown = buttonOverlays.Length / numButtonsAcross;
            int height = numButtonsDown * 45;
            int width = numButtonsAcross * 45;

            //user control is bigger than the buttons area on it
            Height = height + 15;
            Width = width + 45;


            int buttonsY = ((Height - height) / 2);
            int buttonsX = ((Width - width) / 2);

            this.InitializeLayers(Left + buttonsX, Top + buttonsY, width, height);

            this.buttonsDrawingArea = new Rectangle(buttonsX, buttonsY, width, height);

            // Reassign buttons that now fit inside the new panel
            for (int i = 0; i < oldButtonOverlays.Length; i++)
            {
                if (i >= (int)newPanelSize)
                    break;
                buttonOverlays[i].RCPButton = oldButtonOverlays[i].RCPButton;
                buttonOverlays[i].Text = oldButtonOverlays[i].Text;
                buttonOverlays[i].Selected = oldButtonOverlays[i].Selected;
                buttonOverlays[i].SelectedGroup = oldButtonOverlays[i].SelectedGroup;

                if (buttonOverlays[i].RCPButton != null)
                {
                    // make sure the relation between new overlay and button is retained
                    buttonOverlays[i].RCPButton.RCPButtonOverlay = buttonOverlays[i];

                    AssignRCPButton(buttonOverlays[i].RCPButton);
                }
            }
        }
    }
}
