/*
 * A settings dialog shows a TSI name and two IP addresses in text boxes and, on OK, copies the
 * edited text into the TSIOpenSettings held in TSISetup. Only constructors taking a ref parameter
 * set TSISetup. Without it, OK and name edits change nothing. Constructors taking a by-value
 * object only prefill the boxes from it. Editing the name sets Renamed on the target.
 */
using System.Windows.Forms;
using System;

namespace TallyConsoleApplication
{ 
    public partial class frmTsiOpenSettings : Form
    {
        TSIOpenSettings TSISetup { get; set; }

        public frmTsiOpenSettings()
        {
            InitializeComponent();
        }

        public frmTsiOpenSettings(ref TSIOpenSettings n1)
        {
            TSISetup = n1;
            InitializeComponent();
        }

        public frmTsiOpenSettings(TSIOpenSettings n1)
        {
            InitializeComponent();
            frmTsiOpenSettingName_Text.Text = n1.TSIName;
            frmTsiOpenSettingIP1_Text.Text = n1.IPAddress1;
            frmTsiOpenSettingIP2_Text.Text = n1.IPAddress2;
        }

        public frmTsiOpenSettings(TSIOpenSettings n1, ref TSIOpenSettings n2)
        {
            InitializeComponent();
            // TSISetup is assigned before the boxes are filled, so filling a non-empty name raises
            // TextChanged and sets Renamed before the user edits anything.
            TSISetup = n2;
            frmTsiOpenSettingName_Text.Text = n1.TSIName;
            frmTsiOpenSettingIP1_Text.Text = n1.IPAddress1;
            frmTsiOpenSettingIP2_Text.Text = n1.IPAddress2;
        }

        private void frmTsiOpenSettingIP1_Text_Click(object sender, EventArgs e)
        {

        }

        private void textBox3_TextChanged(object sender, EventArgs e)
        {

        }

        private void frmTsiOpenSettingName_Text_Changed(object sender, EventArgs e)
        {
            if (TSISetup != null)
            {
                TSISetup.Renamed = true;
            }
        }

        private void frmTsiOpenSettingIP1_Text_Changed(object sender, EventArgs e)
        {
        }

        private void frmTsiOpenSettingIP2_Text_Changed(object sender, EventArgs e)
        {
        }

        private void frmTsiOpenSettingOK_Button_Clicked(object sender, EventArgs e)
        {
            // The OK button's DialogResult still closes the dialog as OK, even though nothing is
            // saved here.
            if (TSISetup == null)
            {
                return;
            }

            //TSI new data entry
            TSISetup.TSIName = frmTsiOpenSettingName_Text.Text.ToString();

            TSISetup.IPAddress1 = frmTsiOpenSettingIP1_Text.Text.ToString();
            TSISetup.IPAddress2 = frmTsiOpenSettingIP2_Text.Text.ToString();
        }

        private void frmTsiOpenSettingCancel_Button_Clicked(object sender, EventArgs e)
        {

        }



    }
}
