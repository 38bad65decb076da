/*
 * Starts the Windows Forms application on its main form and routes unhandled UI-thread exceptions
 * to a logged error dialog. Choosing Abort, or a failure to show that dialog, ends the program
 * flagged as an error exit. Alongside sit a holder for one TSI's address and configuration
 * directories, a lock-guarded list of current TSI connections, and a virtual GPI device that finds
 * its port by name among TCP/IP and serial port lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using static TallyConsoleApplication.Communication.UDPProtocol;

namespace TallyConsoleApplication
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			Application.Run(new frmTallySystem());
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// Exit the program if the user clicks Abort.
			DialogResult result = DialogResult.Cancel;
			// If the dialog itself throws, a plain message box is tried, and the finally block
			// exits the program whether or not that box could be shown.
			try
			{
				result = ShowThreadExceptionDialog("Tally System Console", e.Exception);
			}
			catch
			{
				try
				{
					MessageBox.Show("Tally System Console Error", "Fatal Application Error. Application will be shut down.");
				}
				finally
				{
					AppErrorExit();
				}
			}

            // Retry and Ignore both return here and let the application carry on.
            if (result == DialogResult.Abort)
				AppErrorExit();
		}

		private static void AppErrorExit()
		{
			// The flag is set before Application.Exit so it is already on the main form while
			// forms close.
			frmTallySystem.mainFormControl.isAppError = true;
			Application.Exit();
			// Called from a dialog's modal loop, Mono's Exit ends that loop only and the main
			// loop goes on without a window: once the main window has closed, the program ends.
			if (frmTallySystem.mainFormControl.IsDisposed)
				Environment.Exit(0);
		}

		private static DialogResult ShowThreadExceptionDialog(string title, Exception e)
		{
			string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			// The exception is logged before the dialog so the log entry exists even if the user
			// never answers.
			Trace.WriteException(e);

			string errorMsg = "Tally System Console 2 has encountered the following error:\n\n Error: ";
			errorMsg += e.Message + "\n For more details refer to log file \n" + path + "\\Dump.dbg\n\n\n Click ‘Abort’ to optionally “Save As…” current session file and exit";

			return MessageBox.Show(errorMsg, title, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);

		}
	}




	public class TSIConfigDirectoryEntry
	{
		private string _ipAddress;
		private string _interfaceNum;
		private List<string> _configFileDirectoryList;
		private List<FileControlActionValidateStatus> _configDirecValidateStatus;
		public TSIConfigDirectoryEntry() {
			_ipAddress = null;
			_configFileDirectoryList = new List<string>();
			_configDirecValidateStatus = new List<FileControlActionValidateStatus>();
		}

		public string IPAddress { get { return _ipAddress; } set { _ipAddress = value; } }
		public string InterfaceNum{ get { return _interfaceNum; }set { _interfaceNum = value; } }
		public List<string> ConfigDirectoryPathList { get { return _configFileDirectoryList; } set { _configFileDirectoryList = value; } }
		public List<FileControlActionValidateStatus> ConfigDirecValidateStatus{ get { return _configDirecValidateStatus; }set { _configDirecValidateStatus = value; } }

	}

	/// <summary>
	/// Keeps a list of TSI systems without duplicates; the lock object is static, so every instance
	/// shares one lock.
	/// </summary>
	public class TSIConnections
	{
		private List<TSISystem> currentConnections = new List<TSISystem>();

		public void AddConnection(TSISystem tsi)
		{
			lock (_lock)
			{
				if (!currentConnections.Contains(tsi))
					currentConnections.Add(tsi);
			}
		}

		public void RemoveConnection(TSISystem tsi)
		{
			lock (_lock)
			{
				currentConnections.Remove(tsi);
			}
		}

		public List<TSISystem> GetCurrentConnections()
		{
			lock (_lock)
			{
				// Returns a copy so callers can iterate while other threads add or remove
				// connections.
				List<TSISystem> copy = new List<TSISystem>(currentConnections);
				return copy;
			}
		}

		private static object _lock = new object();
	}

	#region VirtualGPIDevice

	public class VirtualGPIDevice : ParallelInterfaceDevice
	{
		private IPAddress _ipAddress;

		public VirtualGPIDevice()
		{
			_deviceType = ParallelInterfaceDeviceType.VIRTUAL_GPI;
		}

		public override void CopyTo(TableEntry e)
		{
			base.CopyTo(e);
			((VirtualGPIDevice)e)._ipAddress = _ipAddress;
		}

		/// <summary>
		/// Has no TXI type and is never TCP; these setters drop any value assigned.
		/// </summary>
		public override string ParallelTXIType
		{
			get { return null; }
			set {  }
		}

		public override bool IsTCP
		{
			get { return false; }
			set {  }
		}

		public override string ParallelIPAddress
		{
			get { if (_ipAddress != null) return _ipAddress.ToString(); else return null; }
			set { _ipAddress = new IPAddress(value); }
		}

		public override string PortName
		{
			get
			{
				// Reading the name also re-resolves the stored port: the TCP/IP list is searched
				// first, then serial, and a name found in neither yields an empty string and
				// leaves the port null.
				if (_port != null)
				{
					string name = _port.Name;
					_port = PortDeviceList.GetPortDevice(name, PortDeviceType.VIRTUAL_GPI_TCPIP);
					if (_port == null)
					{
						_port = PortDeviceList.GetPortDevice(name, PortDeviceType.VIRTUAL_GPI_SERIAL);
						if (_port == null) return "";
					}
					return _port.Name;
				}
				else return "";
			}
			set
			{
				_port = PortDeviceList.GetPortDevice(value, PortDeviceType.VIRTUAL_GPI_TCPIP);
				if (_port == null)
					_port = PortDeviceList.GetPortDevice(value, PortDeviceType.VIRTUAL_GPI_SERIAL);
				// Ranges are recalculated after every assignment, including when neither list has
				// the name and the port is null.
				CalculateRanges();
			}
		}

		public override string Serial
		{
			get
			{
				return _serial;
			}
			set
			{
				_serial = value;
			}
		}
	}

	#endregion
}
