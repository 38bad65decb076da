/*
 * Queues outgoing messages and drains them in a loop that sends each one over its own network
 * link. Callers add work through SendMessage, which escapes the payload and appends the message,
 * or puts handshake commands at the front. Start receives the object from GetInitObject as its
 * parameter. Each round it takes the head message under lockQueue, sends it outside the lock, then
 * sleeps. The loop tracks whether a configuration transfer is active, publishes progress through
 * the public progressState and progressPercent fields, and raises events when a transfer finishes
 * or fails; Stop ends the loop and Cancel discards pending work.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using static TallyConsoleApplication.Communication.MessageScheduler;

namespace TallyConsoleApplication.Communication
{
    public class MessageSend
    {
        /// <summary>
        /// Holds the scheduler and this sender; GetInitObject returns a copy of it, and Start
        /// reaches all shared state through that copy.
        /// </summary>
        MessageSendInitObject initObject = new MessageSendInitObject();
        /// <summary>
        /// Pending messages, head first; every access in this class happens while lockQueue is
        /// held.
        /// </summary>
        public List<Message> sendQueue;
        /// <summary>
        /// Start checks this only at the top of each round, so after Stop the current round and its
        /// sleep finish before the loop exits.
        /// </summary>
        public bool sendQuitFlag;
        public object lockQueue = new object();
        /// <summary>
        /// Set when START_TSI_CONFIG is handled and cleared by END_TSI_CONFIG or Cancel; if a
        /// message meets a dead link while it is set, FailedSendingConfig is raised once and the
        /// flag is cleared.
        /// </summary>
        public bool sendTSIConfiguration;
        public ProgressState progressState = ProgressState.NONE;
        public int progressPercent = 0;
    #region Event Handling

    /// <summary>
    /// Start raises FinishedSendingConfig and FailedSendingConfig on its own thread; SendMessage
    /// raises NotifyMsgSend on the caller's thread while lockQueue is held.
    /// </summary>
    public event MessageSendHandler FinishedSendingConfig;
    public event MessageSendHandler FailedSendingConfig;
    public event MessageSendHandler NotifyMsgSend;

    /// <summary>
    /// Passed boxed as the thread parameter, so Start works on a copy; both fields are references,
    /// so the copy still reaches the same scheduler and sender.
    /// </summary>
    public struct MessageSendInitObject
        {
            public MessageScheduler messageScheduler;
            public MessageSend messageSender;
        } ;


        #endregion


        /// <summary>
        /// MessageSend class constructor, creates the send queue to monitor and sives the class reference
        /// to the message send object
        /// </summary>
        public MessageSend(MessageScheduler scheduler)
        {
            sendQueue = new List<Message>();
            initObject.messageScheduler = scheduler;
            initObject.messageSender = this;
        }

        /// <summary>
        /// Force shutdown of the send thread for message send
        /// </summary>
        public void Stop()
        {
            sendQuitFlag = true;
        }

        /// <summary>
        /// Gets our initialization object we need to pass to the thread
        /// </summary>
        /// <returns></returns>
        public MessageSendInitObject GetInitObject()
        {
            return initObject;
        }

        /// <summary>
        /// Adds a message to the queue
        /// </summary>
        /// <param name="s"></param>
        /// <param name="connectionSource"></param>
        /// <param name="waitForResponse"></param>
        /// <param name="progress"></param>
        /// <param name="cmd"></param>
        public void SendMessage(Network connectionSource, MessageCommand cmd, byte[] s, MessageProgress progress, bool waitForResponse)
        {
            Message message = new Message();

            message.connectionSource = connectionSource;
            message.cmd = cmd;
            message.buffer = s;
            message.progress = progress;
            message.waitForResponse = waitForResponse;

            if (s != null)
            { //Escape backslashes and non-ASCII bytes
                    byte[] buf = new byte[0];
                    // Each backslash and each byte above 127 becomes a backslash plus two
                    // lowercase hex digits; other bytes pass through, so bytes 41 E9 5C become the
                    // text A\e9\5c, and a null payload stays null.
                    for (int i = 0; i < s.Length; ++i)
                    {
                        if (s[i] == '\\' || s[i] > 127)
                            ArrayOps.ByteAppend(ref buf, string.Format("\\{0:x2}", s[i]));
                        else
                            ArrayOps.ByteAppend(ref buf, s[i]);
                    }
                    message.buffer = buf;
                
            }

            lock (lockQueue)
            {
                // HELLO and REGISTER_CONSOLE go to the head so a handshake is sent before anything
                // already waiting; when several are added, the newest is sent first. Only appended
                // messages raise NotifyMsgSend.
                if (cmd == MessageCommand.HELLO || cmd == MessageCommand.REGISTER_CONSOLE)
                {
                    sendQueue.Insert(0, message);
                }
                else
                {
                    sendQueue.Add(message);
                    OnNotifyMsgSend(new MessageSendEventArgs());
                }
            }
        }


        /// <summary>
        /// Flush the message queue clearing any open messages.
        /// </summary>
        public void FlushMessageSendQueue()
        {
            // Uses the same lock as the send loop, so a message Start has already taken off the
            // queue is still sent; only messages still waiting are dropped.
            lock (lockQueue)
            {
                Trace.Write("Call to flush message send queue");
                sendQueue.Clear();
            }
        }

        /// <summary>
        /// Cancels Message scheduler threads
        /// </summary>
        public void Cancel()
        {
            // The scheduler is flushed before this queue. The transfer flag is cleared without
            // raising FailedSendingConfig, and CANCELLED stops the loop from overwriting progress
            // from sent messages until something else sets progressState.
            initObject.messageScheduler.FlushMessageScheduler();
            FlushMessageSendQueue();
            sendTSIConfiguration = false;
            initObject.messageSender.progressState = ProgressState.CANCELLED;
        }

        /// <summary>
        /// Message Sender thread
        /// </summary>
        /// <param name="param"></param>
        public void Start(object param)
        {
            // This local hides the field of the same name; its messageSender points back to the
            // sender, so queue and flags are shared with the caller's instance.
            MessageSendInitObject initObject = (MessageSendInitObject)param;
            byte[] buffer = new byte[1024 * 4];
            Message message;
            // Last link state the loop saw, so a lost connection flushes the queue once, on the
            // change from CONNECTED, rather than on every round.
            ConnectState connectionState = ConnectState.NONE;

            Trace.Write("MessageSend thread running...");

            while (!initObject.messageSender.sendQuitFlag)
            {
                message = null;


                lock (initObject.messageSender.lockQueue)
                {
                    // The head is only inspected here and is removed only when it has a link that
                    // is not connecting. A connecting link leaves it in place for a retry next
                    // round, and a message without a link also stays at the head.
                    if (initObject.messageSender.sendQueue.Count > 0)
                    {

                        message = initObject.messageSender.sendQueue[0];
                        if (message != null && message.connectionSource != null)
                        {
                           
                                if (!message.connectionSource.IsConnecting())
                                    initObject.messageSender.sendQueue.RemoveAt(0);
                        }
                    }
                }

                if (message != null)
                {
                    if (message.connectionSource != null)
                    {

                        // While the link is connecting, progress shows the connect stage at 0%;
                        // the message is still queued and is checked again after the sleep.
                        if (message.connectionSource.IsConnecting())
                        {
                            connectionState = ConnectState.CONNECTING;
                            initObject.messageSender.progressState = ProgressState.CONNECT_TSI;
                            initObject.messageSender.progressPercent = 0;
                        }
                        else if (message.connectionSource.IsConnected())
                        {
                            connectionState = ConnectState.CONNECTED;

                            // Sends its payload if there is one, and in every case marks the
                            // configuration transfer active with progress reset to 0.
                            if (message.cmd == MessageCommand.START_TSI_CONFIG)
                            {
                                if (message.buffer != null && message.buffer.Length != 0)
                                {
                                    Trace.Write("Message Sending: START_TSI_CONFIG command for TSI (" + message.connectionSource.ConnectionIPAddress + ":" + message.connectionSource.ConnectionPort + ")...");
                                    message.connectionSource.Send(message.buffer);
                                    Trace.WriteBytes(message.buffer);
                                }
                                initObject.messageSender.sendTSIConfiguration = true;
                                initObject.messageSender.progressPercent = 0;
                            }
                            else if (message.cmd == MessageCommand.END_TSI_CONFIG)
                            {
                                // Ends the transfer: clears the flag, marks progress COMPLETED and
                                // raises FinishedSendingConfig even when there was no payload to
                                // send.
                                if (message.buffer != null && message.buffer.Length != 0)
                                {
                                    Trace.Write("Message Sending: Received END_TSI_CONFIG command for TSI (" + message.connectionSource.ConnectionIPAddress + ":" + message.connectionSource.ConnectionPort + ")...");
                                    message.connectionSource.Send(message.buffer);
                                    Trace.WriteBytes(message.buffer);
                                }
                                initObject.messageSender.sendTSIConfiguration = false;
                                initObject.messageSender.progressState = ProgressState.COMPLETED;
                                OnFinishedSendingConfig(new MessageSendEventArgs());
                            }
                            else if (message.cmd == MessageCommand.BACKUP_CONFIGURATION)
                            {
                                // Nothing is sent and the payload is ignored; the backup call runs
                                // inside the loop, which waits for it to return before sleeping.
                                Trace.Write("MessageSend: Received Backup Configuration command for TSI (" + message.connectionSource.ConnectionIPAddress + ":" + message.connectionSource.ConnectionPort + ")...");
                                initObject.messageScheduler.GetTSISystem().BackupConfiguration();
                            }
                            else
                            {
                                if (message.buffer != null && message.buffer.Length != 0)
                                {
                                    Trace.Write("Sending buffer:");
                                    Trace.WriteBytes(message.buffer);
                                    // Login state changes only when Send returns true; a failed
                                    // send leaves loggedIn as it was and reports no progress.
                                    if (message.connectionSource.Send(message.buffer))
                                    {
                                        if (message.cmd == MessageCommand.REGISTER_ID || message.cmd == MessageCommand.REGISTER_CONSOLE)
                                        {
                                            Trace.Write("Sent buffer: cmd type " + message.cmd.ToString() + ". Status set to LOGGED IN.");
                                            message.connectionSource.loggedIn = true;
                                        }
                                        else if (message.cmd == MessageCommand.UNREGISTER_ID || message.cmd == MessageCommand.UNREGISTER_CONSOLE)
                                        {
                                            message.connectionSource.loggedIn = false;
                                            Trace.Write("Sent buffer: cmd type " + message.cmd.ToString() + ". Status set to LOGGED OFF.");
                                        }
                                       
                                        // Percent is msgIndex*100 divided by msgTotal in integer
                                        // arithmetic; for example index 3 of 8 gives 300/8 = 37.
                                        // The update is skipped while the state is CANCELLED.
                                        if (message.progress.invokeProgressBar)
                                        {
                                            if (initObject.messageSender.progressState != ProgressState.CANCELLED)
                                            {
                                                initObject.messageSender.progressState = message.progress.state;
                                                initObject.messageSender.progressPercent = (message.progress.msgIndex * 100) / message.progress.msgTotal;
                                                Trace.Write(message.connectionSource.ConnectionIPAddress + ":" + message.cmd + " " + message.progress.msgIndex + "/" + message.progress.msgTotal);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            //Message connection is not connected
                            if (message.progress.invokeProgressBar)
                            {
                                initObject.messageSender.progressState = ProgressState.DISCONNECTED;
                                initObject.messageSender.progressPercent = 0;
                            }

                            // The message was already removed from the queue, so it is dropped
                            // here; an active configuration transfer is reported as failed once.
                            if (initObject.messageSender.sendTSIConfiguration == true)
                            {
                                initObject.messageSender.sendTSIConfiguration = false;
                                OnFailedSendingConfig(new MessageSendEventArgs());
                            }

                            Trace.Write("Throwing away " + message.cmd.ToString() + " because there is no connection");
                        }
                    }
                    else
                    {
                        //The message connection source may no longer exist
                        if (message.connectionSource == null || message.connectionSource.GetConnectState() == ConnectState.DISCONNECTED)
                        {
                            if (initObject.messageSender.sendTSIConfiguration == true)
                            {
                                initObject.messageSender.sendTSIConfiguration = false;
                                OnFailedSendingConfig(new MessageSendEventArgs());
                            }

                            if (message.connectionSource != null)
                            {
                                Trace.Write("TSI system: " + message.connectionSource.ConnectionIPAddress + ":" + message.connectionSource.ConnectionPort + " for below...");
                            }

                            // Setting DISCONNECTED here makes the flush and its trace happen once
                            // for each loss of a connected link.
                            if (connectionState == ConnectState.CONNECTED)
                            {
                                connectionState = ConnectState.DISCONNECTED;
                                Trace.Write("Unable to send message.  Possible no connection to host?");

                                if (message.progress.invokeProgressBar)
                                {
                                    initObject.messageSender.progressState = ProgressState.DISCONNECTED;
                                }

                                initObject.messageSender.FlushMessageSendQueue();
                            }
                        }
                    }
                }

                // The sleep runs every round, including when the queue is empty, so
                // Config.MessageDelay sets both the idle polling interval and the gap between
                // sends.
                System.Threading.Thread.Sleep(Config.MessageDelay);
            }

            Trace.Write("MessageSend thread quitting...");
        }

        /// <summary>
        /// Each On method raises its event only when a handler is attached, and runs the handlers
        /// synchronously on the calling thread.
        /// </summary>
        protected virtual void OnFinishedSendingConfig(MessageSendEventArgs e)
        {
            if (FinishedSendingConfig != null)
                this.FinishedSendingConfig(this, e);
        }


        protected virtual void OnFailedSendingConfig(MessageSendEventArgs e)
        {
            if (FailedSendingConfig != null)
                this.FailedSendingConfig(this, e);
        }

        protected virtual void OnNotifyMsgSend(MessageSendEventArgs e)
        {
            if (NotifyMsgSend != null)
                this.NotifyMsgSend(this, e);
        }
    }
}
