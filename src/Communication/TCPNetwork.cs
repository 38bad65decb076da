/*
 * Polls a TSI device over TCP and decodes the device's replies. StartQuery connects and sends a
 * device discovery query. It can also start a timer whose ticks repeat that query, or send a
 * command queued by SendTSICommand in its place. Each send starts an asynchronous read, and the
 * read's callback copies the reply and raises OnReceive. Any failure moves the object into the
 * ERROR state, after which RetryProcess either sends again or raises OnReceive with null
 * arguments. ConsoleMessage separately parses a message into an SR device record, a GR input
 * state, a DI address change, or UNKNOWN.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TallyConsoleApplication.Communication
{
    public class TCPNetwork
    {
        /// <summary>
        /// Every read shares this buffer. ReceiveData copies out only the bytes that were received,
        /// so one read delivers at most this many bytes.
        /// </summary>
        private const int RECEIVE_BUFFER_SIZE = 2000;
        private const int MAX_RETRY_COUNT = 2;
        private const int RECIEVE_TIMEOUT = 3000;

        private byte[] _recvBuffer = new byte[RECEIVE_BUFFER_SIZE];

        private TcpClient _tcpClient;
        private string _tsiIPAddress;
        /// <summary>
        /// Counts the resends made by RetryProcess. Nothing in this class resets it, so at most
        /// MAX_RETRY_COUNT retries happen during the object's lifetime.
        /// </summary>
        private int _retryCount=0;

        // when WHOISONLINE request disabled, we use these values. If this value were let set, it can flood and could prevent the receipt of 
        // actual reply back from the TSI.
        private byte[] _sendBuffer = new byte[0];
        /// <summary>
        /// Set by SendTSICommand and cleared by the timer tick that sends _sendBuffer. While it is
        /// set, that tick sends the stored command in place of the discovery query.
        /// </summary>
        private bool _ConfigDirectCommand = false;

        // if set, will repeat the WHOISONLINE request until the disable button is pressed
        private System.Timers.Timer _queryRepeatTimer = null;
        /// <summary>
        /// Copied from StartQuery. When it is true, RetryProcess does not resend and leaves
        /// repeating to the timer.
        /// </summary>
        private bool _repeatQuery = false;
        // 1 while a timer tick runs; a tick that comes meanwhile is skipped.
        private int _tickRunning = 0;

        // Attributes

        public string TsiIPAddress
        {
            get { return _tsiIPAddress; } 
        }


        // States
        TCP_COMMS_STATE _currentState;
        /// <summary>
        /// Changed through SetState, or by direct writes in SendData and ReceiveData that write the
        /// value SetState has just set. RetryProcess checks _previousState to find out which step
        /// failed.
        /// </summary>
        TCP_COMMS_STATE _previousState;


        // UDP Discovery Query Interval
        int _tsiDiscoveryInterval;

        /// <summary>
        /// The repeat timer takes the interval in milliseconds, so a configured value of 5 becomes
        /// 5000. Otherwise 1000 ms is used.
        /// </summary>
        public TCPNetwork(string ipAdrs)
        {
            _tcpClient = new TcpClient();
            _tsiIPAddress = ipAdrs;

            if (Config.UseUdpQueryIntval)
                _tsiDiscoveryInterval = Config.UdpQueryInterval * 1000;
            else
                _tsiDiscoveryInterval = 1000;
        }

        public delegate void ReceiveDataEventHandler(Object sender, ReceiveEventArgs e);
        public event ReceiveDataEventHandler OnReceive;

        protected virtual void OnNetworkDataReceive(ReceiveEventArgs e)
        {
            // Failures are reported by passing null as the event arguments, both from StartQuery
            // and from RetryProcess, so handlers need to check for null.
            if (OnReceive != null)
            {
                OnReceive(this, e);
            }
        }

        /// <summary>
        /// The timer is started before the first query, so a repeat query can fire while Connect is
        /// still running. A failure (such as a refused connection) is traced and reported as null.
        /// </summary>
        public void StartQuery(bool repeatAllowed)
        {
            try
            {
                _repeatQuery = repeatAllowed;

                if (_repeatQuery)
                {
                    _queryRepeatTimer = new System.Timers.Timer();
                    _queryRepeatTimer.Interval = _tsiDiscoveryInterval;
                    _queryRepeatTimer.Elapsed += _queryRepeatTimer_Elapsed;
                    _queryRepeatTimer.Start();
                }

        
                Connect();
                SendData(UDPControlMessages.DeviceDiscoveryQuery());
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
                OnNetworkDataReceive(null);
            }
        }

        /// <summary>
        /// Only stores the bytes, which are sent solely by a repeat-timer tick. A second call
        /// before that tick replaces the first command.
        /// </summary>
        public void SendTSICommand(byte[] dataMsg)
        {
            Trace.Write("TSI: " + TsiIPAddress + " TCP Send Command");

            _sendBuffer = dataMsg;
            _ConfigDirectCommand = true;
        }

        /// <summary>
        /// Closing and nulling the client makes a pending ReceiveData callback return early, and
        /// any later SendData falls into ERROR. Connect creates a new client if a query is started
        /// again.
        /// </summary>
        public void StopQuery()
        {
            if (_queryRepeatTimer != null)
                _queryRepeatTimer.Stop();

            if (_tcpClient != null)
            {
                _tcpClient.Close();
                _tcpClient = null;
            }

            Trace.Write(TsiIPAddress + ": TCP/IP Port " + Config.DEFAULT_TCPIP_PORT + " Disconnected");
        }

        private void Connect()
        {
            // A client that is already connected is reused rather than connected again. A failed
            // connect throws, and StartQuery catches it.
            if (_tcpClient == null) _tcpClient = new TcpClient();

            if (!_tcpClient.Connected)
                _tcpClient.Connect(TsiIPAddress, Config.DEFAULT_TCPIP_PORT);
            
            Trace.Write(TsiIPAddress + ": TCP/IP Port " + Config.DEFAULT_TCPIP_PORT + " Connected");
        }

        /// <summary>
        /// A timer in the ERROR state is stopped, but the current tick still sends once. Ticks do
        /// not overlap, so each send's read is the only one pending.
        /// </summary>
        private void _queryRepeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Exchange sets the flag and returns its old value in one step, so only one of two
            // ticks racing here can go on.
            if (Interlocked.Exchange(ref _tickRunning, 1) == 1)
                return;

            if (_currentState == TCP_COMMS_STATE.ERROR)
                _queryRepeatTimer.Stop();

            if (_ConfigDirectCommand)
            {
                // Cleared before the send, so a command queued from here on waits for the next tick.
                _ConfigDirectCommand = false;
                SendData(_sendBuffer);
                // Ticks that arrive during this pause are skipped by the guard above, so no
                // discovery query follows a direct command for at least one second.
                System.Threading.Thread.Sleep(1000);
            }
            else
            {
                SendData(UDPControlMessages.DeviceDiscoveryQuery());
            }
            _tickRunning = 0;
        }

        /***************************************************************************
         * SEND/RECEIVE state
         ***************************************************************************/

        private void SetState(TCP_COMMS_STATE newState)
        {
            // _previousState keeps the step that was active before the new state. For a failed
            // send it is SEND, and for a timed-out socket it is STOP, because STOP is set just
            // before ERROR.
            _previousState = _currentState;
            _currentState = newState;
        }

        private void SendData(byte[] dataToSend)
        {
            // Setting SEND here means any later ERROR in this method has _previousState SEND, and
            // RetryProcess then reports the failed send instead of retrying it.
            SetState(TCP_COMMS_STATE.SEND);
            try
            { 
                if (_tcpClient != null)
                {
                    NetworkStream stream = _tcpClient.GetStream();
                    _currentState = TCP_COMMS_STATE.SEND;

                    Trace.Write("TSI: " + TsiIPAddress + " TCP WHOISONLINE Query");
                    Trace.WriteBytes(dataToSend);
                    
                    stream.Write(dataToSend, 0, dataToSend.Length);
                    stream.ReadTimeout = RECIEVE_TIMEOUT;
                    // Each send starts its own asynchronous read into the receive buffer. The read
                    // timeout does not apply to BeginRead.
                    stream.BeginRead(_recvBuffer, 0, _recvBuffer.Length, ReceiveData, stream);
                }
                else
                {
                    SetState(TCP_COMMS_STATE.ERROR);
                }
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                // A timeout passes through STOP, so _previousState reads STOP, and RetryProcess
                // reports it with null just like a send failure.
                if(ex.SocketErrorCode == SocketError.TimedOut)
                {
                    SetState(TCP_COMMS_STATE.STOP);
                    SetState(TCP_COMMS_STATE.ERROR);
                }
                else
                    SetState(TCP_COMMS_STATE.ERROR);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
                SetState(TCP_COMMS_STATE.ERROR);
            }
            finally
            {
                // Also runs after a successful write. The state is then SEND, unless the read
                // callback has already moved it on, and RetryProcess returns at once.
                RetryProcess();
            }
        }
        
        private void ReceiveData(IAsyncResult results)
        {
            // A callback that finishes after StopQuery has nulled the client is ignored.
            if (_tcpClient == null) return;
            // Entering RECEIVED first means any later ERROR has _previousState RECEIVED, which is
            // the case RetryProcess may retry.
            SetState(TCP_COMMS_STATE.RECEIVED);   
            try
            {
                NetworkStream stream = (NetworkStream)results.AsyncState;

                _currentState = TCP_COMMS_STATE.RECEIVED;

                Trace.Write("TSI: " + TsiIPAddress + " TCP WHOISONLINE Reply");

                int receivedCount = stream.EndRead(results);
                // No bytes means the TSI closed the connection: a failed receive.
                if (receivedCount == 0)
                {
                    SetState(TCP_COMMS_STATE.ERROR);
                    return;
                }

                byte[] reply = new byte[receivedCount];
                // Handlers get an array of exactly receivedCount bytes, copied out of the shared
                // buffer that the next read will overwrite.
                Array.Copy(_recvBuffer, reply, receivedCount);

                // Trace the received data
                Trace.WriteBytes(reply);

                // Notify the respective receiver with the captured tsc command
                ReceiveEventArgs e = new ReceiveEventArgs(reply);
                OnNetworkDataReceive(e);
            }
            catch
            {
               SetState(TCP_COMMS_STATE.ERROR);
            }
            finally 
            {
                // After a successful receive the state is RECEIVED and this call does nothing.
                // After an error it may call SendData again, which starts another read.
                RetryProcess();
            }
        }

        /// <summary>
        /// Acts only in ERROR. Failures after a connect, send or stop always report null. Failures
        /// after a receive are retried with a new query up to MAX_RETRY_COUNT times when not
        /// repeating, and reported otherwise.
        /// </summary>
        private void RetryProcess()
        {
            if (_currentState != TCP_COMMS_STATE.ERROR)
                return;

            switch(_previousState)
            {
                case TCP_COMMS_STATE.CONNECT:
                case TCP_COMMS_STATE.SEND:
                case TCP_COMMS_STATE.STOP:
                    OnNetworkDataReceive(null);
                    break;
                case TCP_COMMS_STATE.INIT:
                case TCP_COMMS_STATE.RECEIVED:
                    // With MAX_RETRY_COUNT set to 2 and no repeat timer, the first two failed
                    // receives each send a new query, and the third failure raises OnReceive with
                    // null.
                    if (_repeatQuery == false && _retryCount < MAX_RETRY_COUNT)
                    {
                        _retryCount++;
                        SendData(UDPControlMessages.DeviceDiscoveryQuery());
                    }
                    else
                    {
                        OnNetworkDataReceive(null);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Decodes a message whose first two bytes give its type. Each type reads its own sequence of
    /// fields through ByteOps and fills a matching struct, which is boxed into messageData.
    /// </summary>
    internal class ConsoleMessage
    {
        public enum ConsoleMessageType
        { 
            UNKNOWN,
            SR,
            GR,
            DI
        }

        public struct ConsoleMessageStruct
        {
            public ConsoleMessageType messageType;
            public Object messageData;
        }

        /// <summary>
        /// A device entry from an SR message. _section holds the last character of the serial text
        /// and _serialNumber holds the rest.
        /// </summary>
        public struct UMDDeviceMsgStruct
        {
            public string _tsiID;
            public int _portIdx;
            public string _displayName;
            public string _section;
            public string _serialNumber;
            public string _controlText; 

            public bool _validDevice;
        }

        /// <summary>
        /// An input state from a GR message. _inputAddress has its last character removed.
        /// </summary>
        public struct GPIInputMsgStruct
        {
            public string _tsiID;
            public int _portIdx;
            public string _inputAddress;
            public string _status;
        }

        /// <summary>
        /// An interface address change from a DI message, with both addresses as dotted decimal
        /// strings.
        /// </summary>
        public struct InterfaceDefinitionMsgStruct
        {
            public string _interfaceNumber;
            public string _ipNew;
            public string _ipOld;
        }

        /// <summary>
        /// Returns UNKNOWN with null data for an unrecognised type or when a required field fails
        /// to parse, so callers should check messageType before casting messageData.
        /// </summary>
        static public ConsoleMessageStruct ParseMessage(byte[] msg)
        {
            ConsoleMessageStruct consoleMsg = new ConsoleMessageStruct();
            byte[] msgType = new byte[2];

            msgType[0] = ByteOps.GetByte(ref msg);
            msgType[1] = ByteOps.GetByte(ref msg);
            // CHECK IF IT IS SR MESSAGE
            if (msgType[0] == 'S' && msgType[1] == 'R')
            {
                byte id = ByteOps.GetByte(ref msg);
                byte port = ByteOps.GetByte(ref msg);
                byte[] serial = ByteOps.GetString(ref msg);
                byte[] display = ByteOps.GetString(ref msg);
                byte[] control = ByteOps.GetString(ref msg);

                string serialCode = System.Text.Encoding.Default.GetString(serial);
                string displayName = System.Text.Encoding.Default.GetString(display);
                string controlStr = System.Text.Encoding.Default.GetString(control);
                int devicePortIdx;

                // The port byte is read as one hex digit, so 'A' gives 10. An empty serial is
                // rejected because its last character is needed below.
                if (serialCode.Length == 0 ||
                    !int.TryParse(((char)port).ToString(), System.Globalization.NumberStyles.HexNumber,
                                  System.Globalization.NumberFormatInfo.CurrentInfo, out devicePortIdx))
                {
                    consoleMsg.messageType = ConsoleMessageType.UNKNOWN;
                    consoleMsg.messageData = null;
                    return consoleMsg;
                }

                // A serial of 12345B splits into section B and serial number 12345.
                string sectionCode = serialCode.Substring(serialCode.Length - 1);

                serialCode = serialCode.Substring(0, serialCode.Length - 1);
                // Removes the UMD~ marker only when text follows it, so a display name that is
                // exactly UMD~ is kept as it is.
                if (displayName.Length > 4 &&
                   displayName.Substring(0, 4) == "UMD~")
                    displayName = displayName.Substring(4);


                UMDDeviceMsgStruct device = new UMDDeviceMsgStruct();

                // The TSI id is the raw id byte taken as one character.
                device._tsiID = ((char)id).ToString();
                device._portIdx = devicePortIdx;
                device._displayName = displayName;
                device._section = sectionCode;
                device._serialNumber = serialCode;
                device._controlText = controlStr;
                device._validDevice = true;
                
                consoleMsg.messageType = ConsoleMessageType.SR;
                consoleMsg.messageData = device;
            }
            else if (msgType[0] == 'D' && msgType[1] == 'I')
            {
                byte temp = ByteOps.GetByte(ref msg);
                byte[] argBytes = ByteOps.GetString(ref msg);

                int interfaceIndex = 0;
                InterfaceDefinitionMsgStruct interfaceDef;
                char tempChar = (char)temp;

                // An interface byte that is not found in InterfaceIDList keeps index 0, so it is
                // reported as interface 1.
                for (int i = 0; i < TSCTables.InterfaceIDList.Length; i++)
                {
                    if (TSCTables.InterfaceIDList[i] == tempChar)
                    {
                        interfaceIndex = i;
                        break;
                    }
                }

                string ipString =  System.Text.Encoding.Default.GetString(argBytes);
                string ipAddrsNew;
                string ipAddrsOld;

                // The new address is in the first 8 hex characters of the argument, and the old
                // address is in the next 8.
                if (!TryParseHexAddress(ipString, 0, out ipAddrsNew) ||
                    !TryParseHexAddress(ipString, 8, out ipAddrsOld))
                {
                    consoleMsg.messageType = ConsoleMessageType.UNKNOWN;
                    consoleMsg.messageData = null;
                    return consoleMsg;
                }

                interfaceDef = new InterfaceDefinitionMsgStruct();

                // Interface numbers are reported starting from 1.
                interfaceDef._interfaceNumber = (interfaceIndex + 1).ToString();
                interfaceDef._ipNew = ipAddrsNew;
                interfaceDef._ipOld = ipAddrsOld;

                consoleMsg.messageType = ConsoleMessageType.DI;
                consoleMsg.messageData = interfaceDef;

            }
            else if (msgType[0] == 'G' && msgType[1] == 'R')
            {
                byte id = ByteOps.GetByte(ref msg);
                byte port = ByteOps.GetByte(ref msg);
                byte[] input = ByteOps.GetString(ref msg);
                byte[] color = ByteOps.GetString(ref msg);
                byte[] state = ByteOps.GetString(ref msg);

                string inputAddress = System.Text.Encoding.Default.GetString(input);
                string status = System.Text.Encoding.Default.GetString(state);

                int portIdx;

                // Same checks as SR. An empty input address is rejected because its last character
                // is dropped below.
                if (inputAddress.Length == 0 ||
                    !int.TryParse(((char)port).ToString(), System.Globalization.NumberStyles.HexNumber,
                                  System.Globalization.NumberFormatInfo.CurrentInfo, out portIdx))
                {
                    consoleMsg.messageType = ConsoleMessageType.UNKNOWN;
                    consoleMsg.messageData = null;
                    return consoleMsg;
                }
                
                // Drops the last character, so input text 12X becomes 12.
                inputAddress = inputAddress.Substring(0, inputAddress.Length - 1);

                GPIInputMsgStruct input_state = new GPIInputMsgStruct();

                input_state._tsiID = ((char)id).ToString();
                input_state._portIdx = portIdx;
                input_state._inputAddress = inputAddress;
                input_state._status = status;

                consoleMsg.messageType = ConsoleMessageType.GR;
                consoleMsg.messageData = input_state;
            }
            else 
            {
                consoleMsg.messageType = ConsoleMessageType.UNKNOWN;
                consoleMsg.messageData = null;
            }

            return consoleMsg;
        }

        /// <summary>
        /// Reads four two-digit hex octets from text, starting at offset, and writes them in dotted
        /// form, so 0A000001 gives 10.0.0.1. Fails when fewer than 8 characters remain after offset
        /// or when any pair is not hex.
        /// </summary>
        private static bool TryParseHexAddress(string text, int offset, out string address)
        {
            address = null;
            if (text == null || text.Length < offset + 8)
                return false;

            short[] octets = new short[4];
            for (int i = 0; i < 4; i++)
            {
                if (!short.TryParse(text.Substring(offset + i * 2, 2), System.Globalization.NumberStyles.HexNumber,
                                    System.Globalization.NumberFormatInfo.CurrentInfo, out octets[i]))
                    return false;
            }

            address = String.Format("{0}.{1}.{2}.{3}", octets[0], octets[1], octets[2], octets[3]);
            return true;
        }
 
    }
}
