/*
 * Lists the UMD devices that have a port and a serial ID, then lets the user put the selected ones
 * into direct-entry mode and send them typed characters or preset command strings. The Begin
 * button toggles the mode: starting it connects and logs in to each distinct TSI system behind the
 * selection, then sends a start byte to each selected UMD. While the mode is on, the list is
 * locked, every key press is forwarded as one byte, and the preset buttons send the escape prefix
 * followed by a command string. The Stop button, Ctrl+F3 and closing the form all end the mode,
 * and ending it sends a zero byte to the same selection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
	public partial class frmUMDDirectControl : Form
	{
		/// <summary>
		/// Preset command bodies; the preset handlers send each one after the escape prefix.
		/// </summary>
		private const string CMD_SHOW_SERIAL = "%10n%-10n%204w%-204w";
		private const string CMD_SHOW_MENU = "%D%2X";
		private const string CMD_ENABLE_MENU = "%15n%-15n%254w%-254w";
		private const string CMD_DISABLE_MENU = "%14n%-14n%254w%-254w";
		private const string CMD_STORE_PARAMETERS = "%111n%-111n%251w%-251w";

		/// <summary>
		/// Ten identical bytes that prefix every preset command sent by the handlers below.
		/// </summary>
		private byte[] escapeSequence = { 27, 27, 27, 27, 27, 27, 27, 27, 27, 27};
		/// <summary>
		/// True between a successful start and EndDirectOperation; the key, preset and ending paths
		/// check it before sending.
		/// </summary>
		private bool directControlEnabled = false;

		public frmUMDDirectControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each row's Tag holds its UMDDevice, and later handlers cast it back. The filter means
		/// every listed device has a non-null Port.
		/// </summary>
		private void PopulateUMDDevices()
		{
			foreach (UMDDevice umdDevice in Tables.umdDeviceList)
			{
				if (umdDevice.Port != null)
				{
					if (!string.IsNullOrEmpty(umdDevice.SerialID))
					{
						displaysListView.Items.Add(umdDevice.Name);
						displaysListView.Items[displaysListView.Items.Count - 1].SubItems.Add(umdDevice.PortName);
						displaysListView.Items[displaysListView.Items.Count - 1].SubItems.Add(umdDevice.SerialID);
						displaysListView.Items[displaysListView.Items.Count - 1].SubItems.Add(umdDevice.Section.ToString());
						displaysListView.Items[displaysListView.Items.Count - 1].Tag = umdDevice;
					}
				}
			}
		}

		private void frmUMDDirectControl_Load(object sender, EventArgs e)
		{
			PopulateUMDDevices();
		}

		private void sendDirectButton_Click(object sender, EventArgs e)
		{
			if (!directControlEnabled)
			{
				if (displaysListView.SelectedItems.Count > 0)
				{
					bool success = false;
					List<string> logoutList = new List<string>();
					// Holds each distinct TSI system once, so several selected UMDs on one system
					// cause only one connection attempt.
					List<TSISystem> tsiConnections = new List<TSISystem>();
					//	Make sure established TSI connections exist for all the selected UMDs
					for (int i = 0; i < displaysListView.Items.Count; i++)
					{
						if (displaysListView.Items[i].Selected)
						{
							UMDDevice umdDevice = (UMDDevice)displaysListView.Items[i].Tag;
							TSISystem tsiSystem = umdDevice.Port.TSISystem;
							if (tsiSystem != null)
							{
								frmTallySystem.mainFormControl.currentTSIConnections.AddConnection(tsiSystem);
								if (!tsiConnections.Contains(tsiSystem))
								{
									tsiConnections.Add(tsiSystem);
									// Only idle systems are connected here. A system that is still
									// connecting sets neither success nor a logout entry.
									if (tsiSystem.TSISocket == null || (!tsiSystem.TSISocket.IsConnecting() && !tsiSystem.TSISocket.IsConnected()))
									{
										tsiSystem.Connect(null);
										// Polls for up to 3 seconds in 150 ms sleeps on the UI
										// thread, so the form does not respond while it waits.
										DateTime timeoutTime = DateTime.Now.AddSeconds(3);
										while (!tsiSystem.TSISocket.IsConnected() || (tsiSystem.TSISocket.IsConnected() && !tsiSystem.TSISocket.loggedIn))
										{
											if (DateTime.Now >= timeoutTime)
												break;
											System.Threading.Thread.Sleep(150);
										}
										if (tsiSystem.TSISocket.IsConnected() && tsiSystem.TSISocket.loggedIn)
											success = true;
										else
											logoutList.Add(tsiSystem.Name);
									}
									else if (tsiSystem.TSISocket.IsConnected() && tsiSystem.TSISocket.loggedIn)
										success = true;
								}
							}
						}
					}
					// One logged-in system is enough to start. For example, two systems where one
					// logs in and one times out gives success, plus a warning that names the
					// failed one.
					if (success)
					{
						directControlEnabled = true;
						commentLabel.Visible = true;
						sendDirectButton.Text = "Stop Direct Entry Operation With Selected UMDs";
						presetGroupBox.Enabled = true;
						// Locking the list keeps the selection fixed, because every later send
						// goes to whichever rows are selected at that moment.
						displaysListView.Enabled = false;
						selectAllButton.Enabled = false;
						unselectAllButton.Enabled = false;
						SendDirectCommandToSelectedUMDs((byte)0x2E);
						//	Warn user that there were failures in connecting to some TSI systems
						if (logoutList.Count > 0)
						{
							string logoutText = "";
							foreach (string logoutPort in logoutList)
							{
								// Joins the names with commas and no leading comma, for example
								// "A,B".
								if (logoutText != "")
									logoutText = logoutText + "," + logoutPort;
								else
									logoutText += logoutPort;
							}
							MessageBox.Show("There was a connection failure to these TSI systems: \r\n" + logoutText, "Partial Connectivity", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
					}
					else
						MessageBox.Show("Unable to connect to the TSI systems with the selected UMDs", "Connection Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
					MessageBox.Show("One or more UMDs must be selected for the direct entry operation", "Tally System Console 2", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				EndDirectOperation();
			}
		}

		/// <summary>
		/// Does nothing unless the mode is on, so the button, Ctrl+F3 and FormClosing can all call
		/// it without sending the zero byte twice.
		/// </summary>
		private void EndDirectOperation()
		{
			if (directControlEnabled)
			{
				directControlEnabled = false;
				commentLabel.Visible = false;
				sendDirectButton.Text = "Begin Direct Entry Operation With Selected UMDs";
				presetGroupBox.Enabled = false;
				displaysListView.Enabled = true;
				selectAllButton.Enabled = true;
				unselectAllButton.Enabled = true;
				SendDirectCommandToSelectedUMDs((byte)0x00);
			}
		}

		private void frmUMDDirectControl_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+F3 reaches the form because the designer sets KeyPreview to true.
			if ((e.Modifiers == Keys.Control) && (e.KeyCode == Keys.F3))
			{
				EndDirectOperation();
			}
		}

		private void frmUMDDirectControl_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Each typed character is cast to a byte, which keeps only its low 8 bits. Setting
			// Handled stops the key from reaching the focused control.
			if (directControlEnabled)
			{
				for (int i = 0; i < displaysListView.Items.Count; i++)
				{
					if (displaysListView.Items[i].Selected)
					{
						UMDDevice umdDevice = (UMDDevice)displaysListView.Items[i].Tag;
						TSISystem tsiSystem = umdDevice.Port.TSISystem;
						if (tsiSystem != null && tsiSystem.TSISocket.IsConnected())
							tsiSystem.scheduler.ScheduleUpdateDirectDisplayMessage(umdDevice, (byte)e.KeyChar);
					}
				}
				e.Handled = true;
			}
		}

		private void OKButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void selectAllButton_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < displaysListView.Items.Count; i++)
				displaysListView.Items[i].Selected = true;
			displaysListView.Focus();
		}

		private void unselectAllButton_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < displaysListView.Items.Count; i++)
				displaysListView.Items[i].Selected = false;
		}

		private void frmUMDDirectControl_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (directControlEnabled)
			{
				EndDirectOperation();
			}
		}

		/// <summary>
		/// Schedules the text for each selected UMD whose TSI socket is connected; disconnected
		/// systems are skipped without notice.
		/// </summary>
		private void SendDirectCommandToSelectedUMDs(string text)
		{
			for (int i = 0; i < displaysListView.Items.Count; i++)
			{
				if (displaysListView.Items[i].Selected)
				{
					UMDDevice umdDevice = (UMDDevice)displaysListView.Items[i].Tag;
					TSISystem tsiSystem = umdDevice.Port.TSISystem;
					if (tsiSystem != null && tsiSystem.TSISocket.IsConnected())
						tsiSystem.scheduler.ScheduleUpdateDirectDisplayMessage(umdDevice, text);
				}
			}
		}

		/// <summary>
		/// Works the same way as the string overload but sends a single byte; it is used for the
		/// start and end bytes.
		/// </summary>
		private void SendDirectCommandToSelectedUMDs(byte singleChar)
		{
			for (int i = 0; i < displaysListView.Items.Count; i++)
			{
				if (displaysListView.Items[i].Selected)
				{
					UMDDevice umdDevice = (UMDDevice)displaysListView.Items[i].Tag;
					TSISystem tsiSystem = umdDevice.Port.TSISystem;
					if (tsiSystem != null && tsiSystem.TSISocket.IsConnected())
						tsiSystem.scheduler.ScheduleUpdateDirectDisplayMessage(umdDevice, singleChar);
				}
			}
		}

		private void showMenuButton_Click(object sender, EventArgs e)
		{
			if (directControlEnabled)
				SendDirectCommandToSelectedUMDs(System.Text.Encoding.Default.GetString(escapeSequence) + CMD_SHOW_MENU);
		}

		private void showSerialButton_Click(object sender, EventArgs e)
		{
			if (directControlEnabled)
				SendDirectCommandToSelectedUMDs(System.Text.Encoding.Default.GetString(escapeSequence) + CMD_SHOW_SERIAL);
		}

		private void enableMenuButton_Click(object sender, EventArgs e)
		{
			if (directControlEnabled)
				SendDirectCommandToSelectedUMDs(System.Text.Encoding.Default.GetString(escapeSequence) + CMD_ENABLE_MENU);
		}

		private void disableMenuButton_Click(object sender, EventArgs e)
		{
			if (directControlEnabled)
				SendDirectCommandToSelectedUMDs(System.Text.Encoding.Default.GetString(escapeSequence) + CMD_DISABLE_MENU);
		}
	}
}
