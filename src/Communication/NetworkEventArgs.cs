/*
 * Declares a connection-state enum and four event delegate signatures, each taking a sender and an
 * event-arguments object.
 */
using System;

namespace TallyConsoleApplication.Communication
{
    public delegate void ConnectEventHandler(object sender, EventArgs e);
    /// <summary>
    /// LOGGED_IN comes after DISCONNECTED, so the numeric order is not the order a connection
    /// passes through.
    /// </summary>
    public enum ConnectState
        {
            NONE,
            CONNECTED,
            CONNECTING,
            DISCONNECTED,
            LOGGED_IN
        }
    public delegate void MessageSendHandler(object sender, MessageSendEventArgs e);

    public delegate void NetworkConnectEventHandler(object sender, NetworkEventArgs e);

    public delegate void ReceiveDataEventHandler(object sender, ReceiveEventArgs e);    
}
