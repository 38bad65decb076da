/*
 * Wraps a TCP connection to one TSI address, sends configuration directory commands over it, and
 * turns replies into TCPReceived events. Incoming data beginning with "IVUDP" is parsed as a
 * who-is-online reply and raised with its discovery info. An empty receive or a parse failure
 * raises the event with null arguments, so subscribers must handle null.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using TallyConsoleApplication.Communication;

namespace TallyConsoleApplication
{


	public class TSIDiscoveryTCP
	{
		private TCPNetwork _tcpNetwork = null;

		private const int MAX_RETRY_COUNT = 2;
		private TCP_COMMS_STATE _currentState;
		private TCP_COMMS_STATE _previousState;

		public event DiscoveredTSIHandler TCPReceived;

		public TSIDiscoveryTCP(string tsi_ipAddress)
		{
			if (_tcpNetwork == null)
			{
				try
				{
					_tcpNetwork = new TCPNetwork(tsi_ipAddress);
					_tcpNetwork.OnReceive += new TCPNetwork.ReceiveDataEventHandler(_tcpNetwork_OnReceive);
				}
				catch
				{
					// A failed connection setup leaves the network null, and the directory command
					// methods then send nothing.
					_tcpNetwork = null;
				}

			}
		}

		public virtual void OnTCPReceiveInfo(DiscoveredTSIEventArgs e)
		{
			if (TCPReceived != null)
				TCPReceived(this, e);
		}

		public void StopQuery()
		{
			_tcpNetwork.StopQuery();
		}

		public void StartQuery(bool repeatAllowed)
		{
			Task readTask;
			// The query runs on a thread-pool task that is not awaited, so the call returns at
			// once.
			readTask = Task.Factory.StartNew(delegate
			{
					_tcpNetwork.StartQuery(repeatAllowed);
			});
		}

		public void SetTSIConfigDirectory(string selectedTSI, string selectedDirectory)
		{
			if (_tcpNetwork != null)
				_tcpNetwork.SendTSICommand(UDPControlMessages.SetTSI_SetConfigurationDirectory(selectedDirectory));
		}

		public void RenameTSIConfigDirectory(string selectedTSI, string oldName, string newName)
		{
			if (_tcpNetwork != null)
				_tcpNetwork.SendTSICommand(UDPControlMessages.SetTSI_RenameConfigurationDirectory(oldName, newName));
		}

		public void CopyTSIConfigDirectory(string selectedTSI, string sourceDir, string destDir)
		{
			if (_tcpNetwork != null)
				_tcpNetwork.SendTSICommand(UDPControlMessages.SetTSI_CopyConfigurationDirectory(sourceDir, destDir));
		}

		public void DeleteTSIConfigDirectory(string selectedTSI, string directName)
		{
			if (_tcpNetwork != null)
				_tcpNetwork.SendTSICommand(UDPControlMessages.SetTSI_DeleteConfigurationDirectory(directName));
		}


		private void _tcpNetwork_OnReceive(object sender, ReceiveEventArgs e)
		{
			_currentState = TCP_COMMS_STATE.RECEIVED;
			if (e != null){
				byte[] bytesReceived = e.ReceivedData;
				// The text form is used only for the prefix check; the parser gets the raw bytes,
				// and data without the prefix is dropped with no event.
				string strReceived = Encoding.Default.GetString(bytesReceived, 0, bytesReceived.Length);

				if (strReceived.StartsWith("IVUDP"))
				{
					ParseRecvMsg(bytesReceived);
				}
			}
			else
				OnTCPReceiveInfo(null);
		}

		private void SetState(TCP_COMMS_STATE newState)
		{
			_previousState = _currentState;
			_currentState = newState;
		}

		private void ParseRecvMsg(byte[] _recvBuffer)
		{
			SetState(TCP_COMMS_STATE.RECEIVED);
			try
			{
				TSIDiscoveryInfo tsiDisc = TSIDiscovery.WhoIsOnlineReplyParser(_recvBuffer);
				// A null parse result raises no event, unlike an exception, which reports null to
				// subscribers.
				if(tsiDisc != null)
					OnTCPReceiveInfo(new DiscoveredTSIEventArgs(tsiDisc));
			}
			catch
			{
				SetState(TCP_COMMS_STATE.ERROR);
				Trace.Write("BackupQueryTCP: Error Parsing message");
				OnTCPReceiveInfo(null);
			}
		}
	}
}
