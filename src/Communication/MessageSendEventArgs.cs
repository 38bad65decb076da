/*
 * An event-argument type with no data, passed by the send-queue events.
 */
using System;

namespace TallyConsoleApplication.Communication
{
    public class MessageSendEventArgs : EventArgs
    {
        public MessageSendEventArgs()
        {
        }
    }
}
