using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// The UDP socket of the TSI query protocol. It binds an ephemeral local port (so a unit on
    /// the same host can own Config.UDPPort), sends to Config.UDPPort of a unit or of a broadcast
    /// address, and raises OnReceive, on its own thread, for every datagram that comes back.
    /// </summary>
    public class UDPNetwork
    {
        public delegate void ReceiveDataEventHandler(object sender, ReceiveEventArgs e);
        public event ReceiveDataEventHandler OnReceive;

        private UdpClient _udp;
        private volatile bool _closed;

        /// <summary>
        /// Throws SocketException when no socket can be opened.
        /// </summary>
        public UDPNetwork()
        {
            _udp = new UdpClient(new IPEndPoint(System.Net.IPAddress.Any, 0));
            _udp.EnableBroadcast = true;
            Thread t = new Thread(Receive);
            t.IsBackground = true;
            t.Name = "UDPNetwork receive";
            t.Start();
        }

        private void Receive()
        {
            while (!_closed)
            {
                try
                {
                    IPEndPoint from = new IPEndPoint(System.Net.IPAddress.Any, 0);
                    byte[] data = _udp.Receive(ref from);
                    if (OnReceive != null)
                        OnReceive(this, new ReceiveEventArgs(data));
                }
                catch (Exception ex)
                {
                    // A closed socket ends the thread. Anything else (on Windows an ICMP "port
                    // unreachable" from a unit that is not there) is traced and reception goes on.
                    if (!_closed)
                        Trace.Write("UDP receive: " + ex.Message);
                }
            }
        }

        public void Send(byte[] data, string host)
        {
            try
            {
                _udp.Send(data, data.Length, host, Config.UDPPort);
            }
            catch (Exception ex)
            {
                Trace.Write("UDP send to " + host + " failed: " + ex.Message);
            }
        }

        public void SendBroadcast(byte[] data)
        {
            Send(data, new IPEndPoint(System.Net.IPAddress.Broadcast, Config.UDPPort));
        }

        /// <summary>
        /// Sends to the directed broadcast address of every IPv4 network of the interfaces that
        /// are up.
        /// </summary>
        public void SendBroadcastInterfaces(byte[] data, NetworkInterface[] nics)
        {
            if (nics == null)
                return;
            foreach (NetworkInterface nic in nics)
            {
                if (nic.OperationalStatus != OperationalStatus.Up)
                    continue;
                foreach (UnicastIPAddressInformation unicast in nic.GetIPProperties().UnicastAddresses)
                {
                    if (unicast.Address.AddressFamily != AddressFamily.InterNetwork || unicast.IPv4Mask == null)
                        continue;
                    byte[] address = unicast.Address.GetAddressBytes();
                    byte[] mask = unicast.IPv4Mask.GetAddressBytes();
                    for (int i = 0; i < 4; i++)
                        address[i] |= (byte)~mask[i];
                    Send(data, new IPEndPoint(new System.Net.IPAddress(address), Config.UDPPort));
                }
            }
        }

        private void Send(byte[] data, IPEndPoint target)
        {
            try
            {
                _udp.Send(data, data.Length, target);
            }
            catch (Exception ex)
            {
                Trace.Write("UDP send to " + target + " failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Closes the socket, which ends the receive thread.
        /// </summary>
        public void Shutdown()
        {
            _closed = true;
            _udp.Close();
        }

        public bool IsClosed()
        {
            return _closed;
        }
    }
}
