/*
 * Data the send queue works with: an outgoing message bundling command, payload, progress details,
 * a response flag and its target network link, and an event-argument wrapper around a received
 * byte buffer that can be read or replaced.
 */
using System;
using System.Windows.Forms;
using static TallyConsoleApplication.Communication.MessageScheduler;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Message class for MessageSend
    /// </summary>
    public class Message
    {
        public MessageCommand cmd;
        public byte[] buffer;
        public MessageProgress progress;
        public bool waitForResponse;
        public Network connectionSource;

        public Message()
        {
            // Progress reporting starts off with both counters at zero, so the send loop reports
            // no progress for a message unless the caller supplies progress details.
            progress.invokeProgressBar = false;
            progress.msgIndex = 0;
            progress.msgTotal = 0;
        }
    }

    public class ReceiveEventArgs : EventArgs
    {

        private byte[] receivedData;

        public ReceiveEventArgs(byte[] data)
        {
            receivedData = data;
        }

        public byte[] ReceivedData
        {
            get
            {
                return receivedData;
            }
            set
            {
                receivedData = value;
            }
        }
    }
}
