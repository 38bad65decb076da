using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// The TCP link to one port of a TSI (TSINet or TSCNet). Connect returns at once; one thread
    /// per link connects, then reads, cuts the bytes into frames at ETX and raises OnReceive once
    /// per frame with the ETX included. Every event is raised on that thread (or the keep-alive
    /// timer's), never on the UI thread. OnDisconnect is raised only when the peer closes or the
    /// link fails, not after a local Stop or Disconnect.
    /// </summary>
    public class Network
    {
        private const byte ETX = 0x03;
        private const int KEEP_ALIVE_INTERVAL = 2000;

        private TcpClient _client = new TcpClient();
        private ConnectState _state = ConnectState.NONE;
        private volatile bool _stopping;
        private bool _loggedIn;
        private Action _keepAliveCommand;
        private Timer _keepAliveTimer;
        private readonly object _sendLock = new object();

        public event NetworkConnectEventHandler OnConnect;
        public event NetworkConnectEventHandler OnDisconnect;
        public event NetworkConnectEventHandler OnSignedIn;
        public event ConnectEventHandler OnConnectFailed;
        public event ReceiveDataEventHandler OnReceive;

        /// <summary>
        /// Sent in the register frame ZZREG1&lt;sessionID&gt;.
        /// </summary>
        public int sessionID;

        public Network()
        {
        }

        public string Name { get; set; }

        public string ConnectionIPAddress { get; private set; }

        public int ConnectionPort { get; private set; }

        public TcpClient TCPClient
        {
            get { return _client; }
        }

        /// <summary>
        /// Set by the sender once a register frame went out (false after an unregister). Turning it
        /// on raises OnSignedIn.
        /// </summary>
        public bool loggedIn
        {
            get { return _loggedIn; }
            set
            {
                bool signedIn = value && !_loggedIn;
                _loggedIn = value;
                if (signedIn && OnSignedIn != null)
                    OnSignedIn(this, new NetworkEventArgs(ConnectState.LOGGED_IN));
            }
        }

        /// <summary>
        /// The action run every KEEP_ALIVE_INTERVAL ms while connected.
        /// </summary>
        public void SetKeepAliveCommand(Action command)
        {
            _keepAliveCommand = command;
        }

        /// <summary>
        /// Starts connecting and returns. Raises OnConnect then calls connectedCallback (if any) on
        /// success, or raises OnConnectFailed when the peer refuses or does not answer within
        /// Config.ConnectTimeout ms.
        /// </summary>
        public void Connect(string ip, int port, Action connectedCallback)
        {
            ConnectionIPAddress = ip;
            ConnectionPort = port;
            _stopping = false;
            _loggedIn = false;
            _client = new TcpClient();
            _state = ConnectState.CONNECTING;

            Thread t = new Thread(() => Run(connectedCallback));
            t.IsBackground = true;
            t.Name = Name;
            t.Start();
        }

        private void Run(Action connectedCallback)
        {
            TcpClient client = _client;
            try
            {
                IAsyncResult ar = client.BeginConnect(ConnectionIPAddress, ConnectionPort, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(Config.ConnectTimeout))
                    throw new TimeoutException("No answer within " + Config.ConnectTimeout + " ms");
                client.EndConnect(ar);
            }
            catch (Exception ex)
            {
                Trace.Write(Name + ": connection to " + ConnectionIPAddress + ":" + ConnectionPort + " failed: " + ex.Message);
                client.Close();
                _state = ConnectState.DISCONNECTED;
                if (!_stopping && OnConnectFailed != null)
                    OnConnectFailed(this, EventArgs.Empty);
                return;
            }

            _state = ConnectState.CONNECTED;
            Trace.Write(Name + ": connected to " + ConnectionIPAddress + ":" + ConnectionPort);
            _keepAliveTimer = new Timer(KeepAlive, null, KEEP_ALIVE_INTERVAL, KEEP_ALIVE_INTERVAL);
            if (OnConnect != null)
                OnConnect(this, new NetworkEventArgs(ConnectState.CONNECTED));
            if (connectedCallback != null)
                connectedCallback();

            Receive(client);
        }

        private void Receive(TcpClient client)
        {
            List<byte> frame = new List<byte>();
            byte[] buffer = new byte[4096];
            try
            {
                NetworkStream stream = client.GetStream();
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        frame.Add(buffer[i]);
                        if (buffer[i] == ETX)
                        {
                            Deliver(frame.ToArray());
                            frame.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!_stopping)
                    Trace.Write(Name + ": receive failed: " + ex.Message);
            }

            StopKeepAlive();
            client.Close();
            if (client != _client)
                return;
            _state = ConnectState.DISCONNECTED;
            if (_stopping)
                return;
            Trace.Write(Name + ": " + ConnectionIPAddress + ":" + ConnectionPort + " closed the connection");
            if (OnDisconnect != null)
                OnDisconnect(this, new NetworkEventArgs(ConnectState.DISCONNECTED));
        }

        /// <summary>
        /// A frame its handler fails on is traced and dropped; the link stays up.
        /// </summary>
        private void Deliver(byte[] frame)
        {
            try
            {
                if (OnReceive != null)
                    OnReceive(this, new ReceiveEventArgs(frame));
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
            }
        }

        private void KeepAlive(object state)
        {
            if (IsConnected() && _keepAliveCommand != null)
                _keepAliveCommand();
        }

        private void StopKeepAlive()
        {
            Timer timer = _keepAliveTimer;
            _keepAliveTimer = null;
            if (timer != null)
                timer.Dispose();
        }

        /// <summary>
        /// Writes the frame (already built and escaped) as it is. False when not connected or the
        /// write fails.
        /// </summary>
        public bool Send(byte[] frame)
        {
            if (!IsConnected())
                return false;
            try
            {
                lock (_sendLock)
                    _client.GetStream().Write(frame, 0, frame.Length);
                return true;
            }
            catch (Exception ex)
            {
                Trace.Write(Name + ": send to " + ConnectionIPAddress + ":" + ConnectionPort + " failed: " + ex.Message);
                return false;
            }
        }

        public bool IsConnected()
        {
            return _state == ConnectState.CONNECTED;
        }

        public bool IsConnecting()
        {
            return _state == ConnectState.CONNECTING;
        }

        public bool IsLoggedIn()
        {
            return IsConnected() && _loggedIn;
        }

        public ConnectState GetConnectState()
        {
            return IsLoggedIn() ? ConnectState.LOGGED_IN : _state;
        }

        /// <summary>
        /// Ends the keep-alive and the link's thread (closing the socket it reads), without raising
        /// OnDisconnect.
        /// </summary>
        public void Stop()
        {
            _stopping = true;
            StopKeepAlive();
            Disconnect();
        }

        /// <summary>
        /// Closes the socket; the link is DISCONNECTED unless it never started.
        /// </summary>
        public void Disconnect()
        {
            _stopping = true;
            _client.Close();
            if (_state != ConnectState.NONE)
                _state = ConnectState.DISCONNECTED;
        }
    }
}
