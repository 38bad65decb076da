/*
 * Two event-argument types: one that carries no data, and one that carries a connection state
 * fixed at construction and exposed read-only.
 */
using System;

namespace TallyConsoleApplication.Communication
{

    public class DisconnectEventArgs : EventArgs
    {
        public DisconnectEventArgs()
        {
        }
    }

    public class NetworkEventArgs : EventArgs
    {
        private ConnectState _connectionState;

        public ConnectState ConnectionState
        {
            get { return _connectionState; }
        }

        public NetworkEventArgs(ConnectState state)
        {
            _connectionState = state;
        }
    }
}
