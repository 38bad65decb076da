/*
 * Queues requests for a TSI system and turns them, one at a time on a worker loop, into protocol
 * messages handed to a MessageSend instance. Each Schedule method fills a MessageRequest with a
 * command, a payload in msgData, extra arguments in msgParameters and progress data, then adds it
 * to messageQ under queueLock. Four requests are inserted at the front instead: ping, console
 * capability, register ID and register console. MessageSchedulerRun removes requests from the
 * front, builds the bytes with TSIProtocol and calls SendMessage on the chosen connection.
 * Disconnect, quit and progress-bar commands go through the same queue, so they act in order with
 * the messages around them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Collections;
using System.Net;

namespace TallyConsoleApplication.Communication {
    /// <summary>
    /// Callers of the Schedule methods produce requests. MessageSchedulerRun consumes them and gets
    /// the scheduler and sender from a MessageSchedulerInitObject. The constructor starts only the
    /// MessageSend thread. The loop in MessageSchedulerRun runs on whichever thread is started with
    /// it and an init object.
    /// </summary>
    public class MessageScheduler {
        /// <summary>
        /// Command tag stored in each MessageRequest and switched on in MessageSchedulerRun.
        /// Members take implicit values from zero in declaration order, so inserting or reordering
        /// members changes their numeric values. A request whose command has no case in the run
        /// loop is dequeued and dropped without sending anything.
        /// </summary>
        public enum MessageCommand {
            ZPING,
            REGISTER_ID,
            UNREGISTER_ID,
            DISCONNECT,
            WAIT_TO_DISCONNECT,
            SCHEDULER_QUIT,
            SCHEDULER_PENDING_QUIT,
            START_TSI_CONFIG,
            END_TSI_CONFIG,
            SHOW_PROGRESS_BAR,
            CLOSE_PROGRESS_BAR,
            UPDATE_RESOURCE_DEVICE,
            UPDATE_INTERCONNECT,
            UPDATE_RESOURCE_ITEM_NAME,
            UPDATE_RESOURCE_OUTPUT_CONTROL,
            UPDATE_PARALLEL_PORT_ADDRESSES,
            UPDATE_DISPLAY_UNIT,
            UPDATE_DISPLAY_UNIT_IP,
            UPDATE_DISPLAY_UNIT_CONTROL,
            UPDATE_DISPLAY_UNIT_ATTRIBUTE,
            UPDATE_GPIOUT,
            UPDATE_GPIOUT_CONTROL,
            UPDATE_RCP_LED,
            UPDATE_RCP_LED_CONTROL,
            UPDATE_PARALLEL_4212_DEVICE,
            UPDATE_VIRTUAL_GPI_DEVICE,
            UPDATE_GPIO_DEVICE_TYPE,
            CLEAR_TALLY_DESTINATION,
            UPDATE_TALLY_DESTINATION,
            UPDATE_TALLY_AREA,
            UPDATE_GLOBAL_VARS,
            UPDATE_STATUS_DEVICE_STATIC_VARS,
            UPDATE_STATUS_DEVICE_TEXT_OVERRIDE,
            REGISTER_CONSOLE,
            UNREGISTER_CONSOLE,
            LICENSE_CHECK,
            UPDATE_TCPIP,
            GET_STATUS_REQUEST,
            DIRECT_DISPLAY_MESSAGE,
            CONSOLE_CAPABILITY,
            PROPERTIES_ROUTER,
            PROPERTIES_IO,
            BACKUP_CONFIGURATION,
            QUERY_TSI_DATE,
            QUERY_TSI_TIME,
            SET_TSI_DATE,
            SET_TSI_TIME,
            HELLO
        };

        /// <summary>
        /// Signature of the Disconnect event. It is raised from the DISCONNECT case of the run loop
        /// through OnDisconnect, so handlers run on the thread executing MessageSchedulerRun.
        /// </summary>
        public delegate void DisconnectHandler(object sender, DisconnectEventArgs e);

        /// <summary>
        /// Progress data carried by each request and passed to SendMessage unchanged. Callers set
        /// msgIndex as a position out of msgTotal, for example 3 of 10, and state names the
        /// configuration stage. The ping, register and console requests set invokeProgressBar to
        /// false; the configuration updates set it to true.
        /// </summary>
        public struct MessageProgress {
            public ProgressState state;
            public bool invokeProgressBar;
            public Int32 msgIndex;
            public Int32 msgTotal;
        }

        /// <summary>
        /// Bundle passed as the single object argument of MessageSchedulerRun and cast back there.
        /// Both fields are references, so every copy of this struct still reaches the same
        /// scheduler and sender.
        /// </summary>
        public struct MessageSchedulerInitObject {
            public MessageScheduler messageScheduler;
            public MessageSend messageSender;
        }

        /// <summary>
        /// Raised by OnDisconnect, which the DISCONNECT case calls after both connections are
        /// stopped and MessageSend's queue is flushed. The WAIT_TO_DISCONNECT case does not raise
        /// it.
        /// </summary>
        public event DisconnectHandler Disconnect;

        /// <summary>
        /// The constructor fills this with this scheduler and its MessageSend. GetInitObject hands
        /// out a copy of the struct.
        /// </summary>
        private MessageSchedulerInitObject initObject = new MessageSchedulerInitObject();

        private TSISystem _tsi;

        /// <summary>
        /// Pending requests in send order, with the front at index 0. The field is public, so any
        /// outside access must take queueLock as the methods here do. Otherwise it can race the run
        /// loop's read of index 0 and its RemoveAt(0).
        /// </summary>
        public List<MessageRequest> messageQ;

        /// <summary>
        /// The run loop reads both connection fields again for every request. Assigning a new
        /// Network to either field redirects the requests that have not yet been dequeued.
        /// </summary>
        public Network TSINetConnection;                // for data connections
        public Network TSCNetConnection;                // for console comm connections
        
        /// <summary>
        /// Guards messageQ only. The run loop holds it just long enough to take the front item,
        /// then builds and sends the message outside the lock, so Schedule calls are not blocked by
        /// a slow send or a disconnect wait.
        /// </summary>
        public object queueLock;

        /// <summary>
        /// Runs MessageSend.Start. The SCHEDULER_QUIT case asks the sender to stop and then joins
        /// this thread, so the run loop blocks until the sender's thread ends.
        /// </summary>
        public Thread t_MessageSend;
        /// <summary>
        /// Loop condition of MessageSchedulerRun. It is cleared when the loop starts and set only
        /// by the SCHEDULER_QUIT case, so the loop ends after the pass that handles that request.
        /// </summary>
        public bool quitFlag;

        /// <summary>
        /// Set by the SCHEDULER_PENDING_QUIT case and cleared when the run loop starts. The loop
        /// keeps processing requests after it is set.
        /// </summary>
        private bool pendingQuitFlag;

        /// <summary>
        /// True from the constructor. When false, the Schedule methods that test it return without
        /// queuing unless selectedMsgLookup marks one of their groups. In that case the start and
        /// end upload requests also carry an empty string instead of their marker text.
        /// </summary>
        public bool allMsgSend;
        /// <summary>
        /// Maps each message group to whether it was picked for sending, and is read only when
        /// allMsgSend is false. The indexer is used directly, so every group a called Schedule
        /// method reads must be present as a key. A missing key makes the call throw
        /// KeyNotFoundException before anything is queued.
        /// </summary>
        public Dictionary<frmTallySystem.MsgGroups, bool> selectedMsgLookup;
        private int _msgSendCounter = 0;
        /// <summary>
        /// Counts the NotifyMsgSend events from MessageSend through messageSender_NotifyMsgSend.
        /// Nothing in this class resets it, so a caller that wants a count per upload must set it
        /// back to zero itself.
        /// </summary>
        public int MsgSendCounter {
            get { return _msgSendCounter; }
            set { _msgSendCounter = value; }
        }

        /// <summary>
        /// Takes both sockets from tsi once. Later changes to tsi.TSISocket or tsi.TSCSocket are
        /// seen only if the public connection fields are reassigned. The sender thread is running
        /// before the constructor returns.
        /// </summary>
        public MessageScheduler(TSISystem tsi) {
            _tsi = tsi;
            TSINetConnection = tsi.TSISocket;
            TSCNetConnection = tsi.TSCSocket;             // for console comm connections

            queueLock = new Object();

            messageQ = new List<MessageRequest>();

            allMsgSend = true;

            selectedMsgLookup = new Dictionary<frmTallySystem.MsgGroups, bool>();

            // The sender is created with this scheduler, so scheduler and sender refer to each
            // other through initObject.
            initObject.messageScheduler = this;
            initObject.messageSender = new MessageSend(this);

            // Handlers are attached before the sender thread starts, so no finished, failed or
            // per-message event raised early by MessageSend is missed.
            initObject.messageSender.FinishedSendingConfig += new MessageSendHandler(messageSender_FinishedSendingConfig);
            initObject.messageSender.FailedSendingConfig += new MessageSendHandler(messageSender_FailedSendingConfig);
            initObject.messageSender.NotifyMsgSend += new MessageSendHandler(messageSender_NotifyMsgSend);
            t_MessageSend = new Thread(initObject.messageSender.Start);

            // MessageSend.Start receives the sender's own init object, not this scheduler's
            // initObject.
            t_MessageSend.Start(initObject.messageSender.GetInitObject());
        }
        
        /// <summary>
        /// A failed upload still counts as an upload for the session; only LastUploadSuccessful
        /// records the outcome.
        /// </summary>
        void messageSender_FailedSendingConfig(object sender, MessageSendEventArgs e)
        {
            Session.UploadedToTSIToday = true;
            Session.LastUploadSuccessful = false;
        }

        /// <summary>
        /// Records a completed upload: both session flags become true.
        /// </summary>
        void messageSender_FinishedSendingConfig(object sender, MessageSendEventArgs e)
        {
            Session.UploadedToTSIToday = true;
            Session.LastUploadSuccessful = true;
        }

        /// <summary>
        /// Called once for each NotifyMsgSend event and increments through the MsgSendCounter
        /// property.
        /// </summary>
        void messageSender_NotifyMsgSend(object sender, MessageSendEventArgs e)
        {
           MsgSendCounter++;
        }
        
        /// <summary>
        /// Returns the TSISystem passed to the constructor; the WAIT_TO_DISCONNECT case calls
        /// WaitForDisconnect on the same object.
        /// </summary>
        public TSISystem GetTSISystem()
        {
            return _tsi;
        }

        /// <summary>
        /// Returns a copy of the struct. Assigning its fields changes only the copy, while the
        /// scheduler and sender it refers to are shared.
        /// </summary>
        public MessageSchedulerInitObject GetInitObject() {
            return initObject;
        }

        /// <summary>
        /// Drops every pending request, including any queued DISCONNECT, SCHEDULER_QUIT or
        /// progress-bar command, so a Stop issued before a flush is lost and the loop keeps
        /// running. MessageSend's own sendQueue is separate; the disconnect cases clear it with
        /// FlushMessageSendQueue.
        /// </summary>
        public void FlushMessageScheduler() {
            lock (queueLock) {
                // Resets Message Queue (but not current sent request)
                messageQ.Clear();
            }
        }
        
        /// <summary>
        /// Goes ahead of queued work through Insert(0) and asks for a response wait. Front inserts
        /// stack in reverse order. Calling ScheduleRegisterID and then SchedulePing leaves the ping
        /// at index 0, so the ping is sent before the registration.
        /// </summary>
        public void SchedulePing() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.ZPING;
            newMsgRequest.waitForResponse = true;
            newMsgRequest.msgProgress.invokeProgressBar = false;

            lock (queueLock) {
                messageQ.Insert(0, newMsgRequest);
            }
        }

        /// <summary>
        /// Inserted at the front with a response wait, so it overtakes queued configuration work.
        /// The run loop builds it with ConsoleCapability and sends it on TSINetConnection.
        /// </summary>
        public void ScheduleConsoleCapability() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.CONSOLE_CAPABILITY;
            newMsgRequest.waitForResponse = true;
            newMsgRequest.msgProgress.invokeProgressBar = false;

            lock (queueLock) {
                messageQ.Insert(0, newMsgRequest);
            }
        }

        /// <summary>
        /// Inserted at the front without a response wait. The session ID is read from
        /// TSINetConnection when the request is dequeued, not when it is scheduled. If the
        /// connection is replaced in between, the new connection's ID is registered.
        /// </summary>
        public void ScheduleRegisterID() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.REGISTER_ID;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = false;

            lock (queueLock) {
                messageQ.Insert(0, newMsgRequest);
            }
        }

        /// <summary>
        /// Appended at the back, unlike ScheduleRegisterID, so every request already queued is
        /// processed before the unregister is sent.
        /// </summary>
        public void ScheduleUnRegisterID() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UNREGISTER_ID;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = false;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Inserted at the front. The run loop sends it on TSCNetConnection and drops it without
        /// sending when that connection is null.
        /// </summary>
        public void ScheduleRegisterConsole() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.REGISTER_CONSOLE;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = false;

            lock (queueLock) {
                messageQ.Insert(0, newMsgRequest);
            }
        }

        /// <summary>
        /// Appended at the back and sent on the console connection. Like the register request, it
        /// is skipped when TSCNetConnection is null.
        /// </summary>
        public void ScheduleUnRegisterConsole() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UNREGISTER_CONSOLE;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = false;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Appended, so requests already queued are processed first. Requests scheduled after it
        /// stay in messageQ, because the loop exits once this one is handled.
        /// </summary>
        public void Stop() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.SCHEDULER_QUIT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// When dequeued it only sets pendingQuitFlag and logs; the loop carries on with the next
        /// request.
        /// </summary>
        public void PendingStop() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.SCHEDULER_PENDING_QUIT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Appended behind pending work. When handled, it stops and disconnects each connection
        /// that exists, flushes MessageSend's queue, raises Disconnect and resets the sender's
        /// progress.
        /// </summary>
        public void ScheduleDisconnectNetwork() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.DISCONNECT;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = false;


            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Appended. When handled, the run loop waits until MessageSend's sendQueue is empty, then
        /// calls WaitForDisconnect on the TSI system and afterwards marks the connections logged
        /// out. The disconnect wait therefore starts only once that queue has drained.
        /// </summary>
        public void ScheduleWaitToDisconnectNetwork() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.WAIT_TO_DISCONNECT;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = false;


            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Goes through the queue, so the form is hidden only after every request queued before
        /// this one has been passed to MessageSend.
        /// </summary>
        public void ScheduleCloseProgressBar() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.CLOSE_PROGRESS_BAR;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Shown in queue order, so a show scheduled before a batch of updates runs before any of
        /// those updates is dequeued.
        /// </summary>
        public void ScheduleShowProgressBar() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.SHOW_PROGRESS_BAR;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// With allMsgSend true, the payload is the marker text passed on to StartUpload. A partial
        /// upload passes an empty string instead, and StartUpload decides what that produces.
        /// </summary>
        public void ScheduleStartTSIConfiguration() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.START_TSI_CONFIG;
            if (allMsgSend) newMsgRequest.msgData = "ZCFG:START";
            else newMsgRequest.msgData = "";
            

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// For this command the run loop passes a null payload to SendMessage and forces no
        /// response wait.
        /// </summary>
        public void ScheduleBackupConfiguration(TSISystem tsi)
        {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.BACKUP_CONFIGURATION;
            newMsgRequest.msgData = tsi;

            lock (queueLock)
            {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Counterpart of ScheduleStartTSIConfiguration. Both use Add, so scheduling this after the
        /// updates puts the end marker behind them in the queue.
        /// </summary>
        public void ScheduleEndTSIConfiguration() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.END_TSI_CONFIG;
            if (allMsgSend) newMsgRequest.msgData = "ZCFG:END";
            else newMsgRequest.msgData = "";

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Filter pattern shared by many configuration methods: with allMsgSend false, the request
        /// is queued only when its group is selected. Here i and n become msgIndex and msgTotal,
        /// for example device 2 of 5, with RESOURCE_DEVICE as the progress state.
        /// </summary>
        public void ScheduleUpdateResourceDevice(PortDevice portDevice, int i, int n) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_RESOURCE_DEVICE;
            newMsgRequest.msgData = portDevice;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.RESOURCE_DEVICE;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Queued when everything is being sent, or when either SOURCE_DEFINITIONS or
        /// SIGNAL_INTERCONNECT is selected.
        /// </summary>
        public void ScheduleUpdateInterconnect(Interconnect signal, bool removeDevice, int i, int n) {
            if (!allMsgSend && (!selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] && !selectedMsgLookup[frmTallySystem.MsgGroups.SIGNAL_INTERCONNECT])) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_INTERCONNECT;

            // For a removal, a new Interconnect carrying only the signal's Name is sent. Every
            // other field keeps whatever a new Interconnect holds, and the caller's object is not
            // changed.
            if (removeDevice) {
                Interconnect dummySignal = new Interconnect();
                dummySignal.Name = signal.Name;
                newMsgRequest.msgData = dummySignal;
            }
            else newMsgRequest.msgData = signal;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.INTERCONNECT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdateResourceItem(ResourceItemType ioType, ResourceItemIO resource, string deviceName, string level, int i, int n) {
            // A partial upload queues the name when INPUT_OUTPUT_NAMES is selected, or when
            // SOURCE_DEFINITIONS is selected and resource.IOType is INPUT. Trace: with names off,
            // sources on and IOType OUTPUT, the inner test is true, so the method returns; the
            // same resource with IOType INPUT is queued. The test reads resource.IOType, not the
            // ioType argument.
            if (!allMsgSend && 
                (!selectedMsgLookup[frmTallySystem.MsgGroups.INPUT_OUTPUT_NAMES] &&
                (!selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] || resource.IOType != ResourceItemType.INPUT)
                )
                 ) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_RESOURCE_ITEM_NAME;
            newMsgRequest.msgData = resource;
            // The order ioType, deviceName, level is the one the UPDATE_RESOURCE_ITEM_NAME case
            // reads as indexes 0, 1 and 2. Changing one side means changing the other.
            newMsgRequest.msgParameters = new object[] { ioType, deviceName, level };
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.RESOURCE_ITEM_NAME;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// A partial upload that skips OUTPUT_CONTROLS still sends a destination's control when its
        /// owning group is selected. The device name parsed from dest.DeviceOutput decides which
        /// group that is.
        /// </summary>
        public void ScheduleUpdateResourceOutputControl(Destination dest, int i, int n) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.OUTPUT_CONTROLS])
            {
                string StringX = ""; /*Name*/ string StringY = ""; /*Level*/ string StringZ = ""; /*Output*/
                // Only StringX, the first value filled by ReadSwitcherRouterName, is examined
                // below.
                Utils.ReadSwitcherRouterName(dest.DeviceOutput, ref StringX, ref StringZ, ref StringY);

                // A device name of exactly "*_DA" needs SOURCE_DEFINITIONS; any other name needs
                // DESTINATION_DEFINTIONS. Without the needed group the method returns.
                if (StringX == "*_DA")
                {
                    if (!selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS])
                        return;
                }
                else
                {
                    if (!selectedMsgLookup[frmTallySystem.MsgGroups.DESTINATION_DEFINTIONS])
                        return;
                }
            }
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_RESOURCE_OUTPUT_CONTROL;
            newMsgRequest.msgData = dest;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.RESOURCE_OUTPUT_CONTROL;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdateDisplayUnitIP(UMDDevice displayUnit, bool removeDevice, IPAddress ip, bool sendAsScreenDevice, int i, int n) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.UMDS]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            // The order removeDevice, ip, sendAsScreenDevice matches the indexes 0 to 2 cast by
            // the UPDATE_DISPLAY_UNIT_IP case.
            newMsgRequest.msgParameters = new object[] { removeDevice, ip, sendAsScreenDevice };
            newMsgRequest.cmd = MessageCommand.UPDATE_DISPLAY_UNIT_IP;
            newMsgRequest.msgData = displayUnit;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.DISPLAY_UNIT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdateDisplayUnit(UMDDevice displayUnit, bool removeDevice, bool sendAsScreenDevice, int i, int n) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.UMDS]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_DISPLAY_UNIT;
            newMsgRequest.msgData = displayUnit;
            newMsgRequest.waitForResponse = false;
            // The UPDATE_DISPLAY_UNIT case reads removeDevice and then sendAsScreenDevice as two
            // bools. DISPLAY_UNIT is the progress state for all four display-unit methods.
            newMsgRequest.msgParameters = new object[] { removeDevice, sendAsScreenDevice };
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.DISPLAY_UNIT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdateDisplayUnitControl(UMDDevice displayUnit, StatusDeviceControlSelection statusSelection, int i, int n) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.UMDS]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_DISPLAY_UNIT_CONTROL;
            newMsgRequest.msgData = displayUnit;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgParameters = new object[] { statusSelection };
            // A unit whose SectionWidth is zero or less is not queued at all, so a caller counting
            // i up to n gets no progress step for that unit.
            if (displayUnit.SectionWidth > 0) {
                newMsgRequest.msgProgress.invokeProgressBar = true;
                newMsgRequest.msgProgress.msgIndex = i;
                newMsgRequest.msgProgress.msgTotal = n;
                newMsgRequest.msgProgress.state = ProgressState.DISPLAY_UNIT;

                lock (queueLock) {
                    messageQ.Add(newMsgRequest);
                }
            }
        }

        public void ScheduleUpdateDisplayUnitAttribute(UMDDevice displayUnit, int i, int n) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.UMDS]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_DISPLAY_UNIT_ATTRIBUTE;
            newMsgRequest.msgData = displayUnit;
            newMsgRequest.waitForResponse = false;
            // Same gating as the control update, but on Section: only a unit with a positive
            // Section is queued.
            if (displayUnit.Section > 0) {
                newMsgRequest.msgProgress.invokeProgressBar = true;
                newMsgRequest.msgProgress.msgIndex = i;
                newMsgRequest.msgProgress.msgTotal = n;
                newMsgRequest.msgProgress.state = ProgressState.DISPLAY_UNIT;

                lock (queueLock) {
                    messageQ.Add(newMsgRequest);
                }
            }
        }

        /// <summary>
        /// Queues a control update for one status output at a fixed progress of 1 of 1, with no
        /// group filter, so it is queued whatever allMsgSend holds. For a GPIOutput it also looks
        /// for a virtual GPI port on the same TSI system. When the output asks for it, a matching
        /// control update for a virtual copy of the output is queued as well.
        /// </summary>
        public void ScheduleUpdateStatusOutputControl(
            StatusIndicatorOutputs statusOutput,
            ParallelInterfaceDevice device,
            PortAddressMapper startPortAddress) {
            PortDevice vDev = null;
            GPIOutputUnit vGPIOutputUnit = null;

            MessageRequest newMsgRequest = new MessageRequest();
            MessageRequest vNewMsgRequest;

            // The command is chosen by exact runtime type; GetType equality does not match
            // subclasses of GPIOutput or CPanelLED.
            if (statusOutput.GetType() == typeof(GPIOutput))
                newMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT_CONTROL;
            else if (statusOutput.GetType() == typeof(CPanelLED))
                newMsgRequest.cmd = MessageCommand.UPDATE_RCP_LED_CONTROL;
            newMsgRequest.msgData = statusOutput;
            // The device and the port mapper are stored in the order the shared
            // UPDATE_GPIOUT_CONTROL and UPDATE_RCP_LED_CONTROL case reads them.
            newMsgRequest.msgParameters = new object[] { device, startPortAddress };
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = 1;
            newMsgRequest.msgProgress.msgTotal = 1;
            newMsgRequest.msgProgress.state = ProgressState.GPIOUT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }

            // Only GPI outputs get a virtual mirror; an RCP LED ends with the single request
            // above.
            if(newMsgRequest.cmd == MessageCommand.UPDATE_GPIOUT_CONTROL) {
                GPIOutput vGPIOutput = (GPIOutput)statusOutput;
                if (vDev == null) {                    
                    // The first port device in gpiPortDeviceList that is a TCPIP or serial virtual
                    // GPI and belongs to the same TSISystem as the output's port is used. The Port
                    // and Port.TSISystem null checks keep an output without a port from matching
                    // anything. The virtual device is addressed at that port's GPIBaseAddress.
                    foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList) {
                        if ((pd.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || pd.Type == PortDeviceType.VIRTUAL_GPI_SERIAL) &&
                            vGPIOutput.GPIOutputUnit.InterfaceUnit.Port != null &&
                            vGPIOutput.GPIOutputUnit.InterfaceUnit.Port.TSISystem != null &&
                             pd.TSISystem == vGPIOutput.GPIOutputUnit.InterfaceUnit.Port.TSISystem) {
                            vDev = pd;
                            VirtualGPIDevice virtDev = new VirtualGPIDevice();
                            virtDev.Port = vDev;
                            virtDev.Address = vDev.GPIBaseAddress;
                            vGPIOutputUnit = new GPIOutputUnit(virtDev);
                            break;
                        }
                    }
                }

                if (vGPIOutputUnit != null) {
                    if (vGPIOutput.SendVirtualOutput) {
                        // The virtual copy is created once and kept in ReferencedVirtualGPIOutput,
                        // and later calls reuse it. Name, Address, Size, ControlStyleName and
                        // TallyArea are therefore copied only at creation.
                        if (vGPIOutput.ReferencedVirtualGPIOutput == null) {
                            vGPIOutput.ReferencedVirtualGPIOutput = new GPIOutput(vGPIOutputUnit);
                            vGPIOutput.ReferencedVirtualGPIOutput.Name = Config.VGPIOutputDefaultPrefix + vGPIOutput.Name;
                            vGPIOutput.ReferencedVirtualGPIOutput.Address = vGPIOutput.Address;
                            vGPIOutput.ReferencedVirtualGPIOutput.Size = vGPIOutput.Size;
                            vGPIOutput.ReferencedVirtualGPIOutput.ControlStyleName = vGPIOutput.ControlStyleName;
                            vGPIOutput.ReferencedVirtualGPIOutput.TallyArea = vGPIOutput.TallyArea;                            
                        }

                        // Match virtual output param structure to the GPI output param structure
                        List<ParameterStructure> paramStrList = vGPIOutput.GetExpressionLevelParameters().GetParameterList();
                        // The copy's drag-drop parameters are cleared and then reassigned one by
                        // one from the source's parameter list, so each call rebuilds the mapping
                        // instead of adding to it.
                        vGPIOutput.ReferencedVirtualGPIOutput.GetMonitorControl().GetExpressionLevelParameters().ClearDragDropParameters();
                        foreach (ParameterStructure pstr in paramStrList) {
                            vGPIOutput.ReferencedVirtualGPIOutput.GetMonitorControl().GetExpressionLevelParameters().ReassignParameter(pstr.ParameterName, pstr.GetAssociatedInputParameter(), true);
                        }
                        vGPIOutput.ReferencedVirtualGPIOutput.UserDefinedRawControl = vGPIOutput.UserDefinedRawControl;
                        // Runs after the parameters and UserDefinedRawControl are copied, so the
                        // raw expression is built from the copied values.
                        vGPIOutput.ReferencedVirtualGPIOutput.UpdateRawExpression();

                        // Send the entire output out to the virtual port
                        vNewMsgRequest = new MessageRequest();
                        // The mirror request is queued directly behind the real output's request,
                        // with the virtual unit's interface device and the same port mapper.
                        // msgData holds the copy object itself, and the bytes are built from its
                        // state when the request is dequeued.
                        vNewMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT_CONTROL;
                        vNewMsgRequest.msgData = vGPIOutput.ReferencedVirtualGPIOutput;
                        vNewMsgRequest.msgParameters = new object[] { vGPIOutputUnit.InterfaceUnit, startPortAddress };
                        vNewMsgRequest.waitForResponse = false;
                        vNewMsgRequest.msgProgress.invokeProgressBar = true;
                        vNewMsgRequest.msgProgress.msgIndex = 1;
                        vNewMsgRequest.msgProgress.msgTotal = 1;
                        vNewMsgRequest.msgProgress.state = ProgressState.GPIOUT;

                        lock (queueLock) {
                            messageQ.Add(vNewMsgRequest);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs the LED and its ControlPanel; otherwise nothing is queued. The msgParameters
        /// follow the layout removeDevice, device, mapper used by UPDATE_GPIOUT, because the run
        /// loop builds both commands with UpdateGPIOutput.
        /// </summary>
        public void ScheduleUpdateRCPLED(CPanelLED rcp, bool removeDevice, PortAddressMapper startPortAddress) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS]) return;
            if (rcp != null &&
                rcp.ControlPanel != null) {
                MessageRequest newMsgRequest = new MessageRequest();

                newMsgRequest.cmd = MessageCommand.UPDATE_RCP_LED;
                newMsgRequest.msgData = rcp;
                // rcp.ControlPanel.ControlPanel fills the device slot, which is the object the
                // CPanel overload passes as rcp.ControlPanel.
                newMsgRequest.msgParameters = new object[] { removeDevice, rcp.ControlPanel.ControlPanel, startPortAddress };
                newMsgRequest.waitForResponse = false;
                newMsgRequest.msgProgress.invokeProgressBar = true;
                newMsgRequest.msgProgress.msgIndex = 1;
                newMsgRequest.msgProgress.msgTotal = 1;
                newMsgRequest.msgProgress.state = ProgressState.RCP;

                lock (queueLock) {
                    messageQ.Add(newMsgRequest);
                }
            }
        }

        /// <summary>
        /// Queues one request per LED, with msgIndex counting from 1: a panel with 4 LEDs gives
        /// progress 1 of 4 through 4 of 4. rcp must be non-null; a null PanelLEDs list queues
        /// nothing.
        /// </summary>
        public void ScheduleUpdateRCPLED(CPanel rcp, bool removeDevice, PortAddressMapper startPortAddress) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS]) return;
            if (rcp.PanelLEDs != null) {
                for (int i = 0; i < rcp.PanelLEDs.Count; i++) {
                    MessageRequest newMsgRequest = new MessageRequest();

                    newMsgRequest.cmd = MessageCommand.UPDATE_RCP_LED;
                    newMsgRequest.msgData = rcp.PanelLEDs[i];
                    newMsgRequest.msgParameters = new object[] { removeDevice, rcp.ControlPanel, startPortAddress };
                    newMsgRequest.waitForResponse = false;
                    newMsgRequest.msgProgress.invokeProgressBar = true;
                    newMsgRequest.msgProgress.msgIndex = i+1;
                    newMsgRequest.msgProgress.msgTotal = rcp.PanelLEDs.Count;
                    newMsgRequest.msgProgress.state = ProgressState.RCP;

                    lock (queueLock) {
                        messageQ.Add(newMsgRequest);
                    }
                }
            }
        }

        /// <summary>
        /// Control counterpart of the per-panel LED update. The parameters are device and then
        /// mapper, the layout the shared control case expects.
        /// </summary>
        public void ScheduleUpdateRCPLEDControl(CPanel rcp, PortAddressMapper startPortAddress) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS]) return;
            if (rcp.PanelLEDs != null) {
                for (int i = 0; i < rcp.PanelLEDs.Count; i++) {
                    MessageRequest newMsgRequest = new MessageRequest();

                    newMsgRequest.cmd = MessageCommand.UPDATE_RCP_LED_CONTROL;
                    newMsgRequest.msgData = rcp.PanelLEDs[i];
                    newMsgRequest.msgParameters = new object[] { rcp.ControlPanel, startPortAddress };
                    newMsgRequest.waitForResponse = false;
                    newMsgRequest.msgProgress.invokeProgressBar = true;
                    newMsgRequest.msgProgress.msgIndex = i+1;
                    newMsgRequest.msgProgress.msgTotal = rcp.PanelLEDs.Count;
                    newMsgRequest.msgProgress.state = ProgressState.RCP;

                    lock (queueLock) {
                        messageQ.Add(newMsgRequest);
                    }
                }
            }
        }

        /// <summary>
        /// Queues the update for one GPI output and then keeps its virtual mirror in step when a
        /// virtual GPI port shares the output's TSI system. The mirror is created and updated when
        /// SendVirtualOutput is set, and removed and forgotten when it is not. Nothing is queued
        /// when the output or its GPIOutputUnit is null.
        /// </summary>
        public void ScheduleUpdateGPIOut(GPIOutput gpiOutput, bool removeDevice, PortAddressMapper startPortAddress) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS]) return;
            PortDevice vDev = null;
            GPIOutputUnit vGPIOutputUnit = null;

            if (gpiOutput != null &&
                gpiOutput.GPIOutputUnit != null) {
                MessageRequest newMsgRequest = new MessageRequest();

                newMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT;
                newMsgRequest.msgData = gpiOutput;
                // removeDevice, interface device and mapper are what the UPDATE_GPIOUT case casts
                // as bool, ParallelInterfaceDevice and PortAddressMapper.
                newMsgRequest.msgParameters = new object[] { removeDevice, gpiOutput.GPIOutputUnit.InterfaceUnit, startPortAddress };
                newMsgRequest.waitForResponse = false;
                newMsgRequest.msgProgress.invokeProgressBar = true;
                newMsgRequest.msgProgress.msgIndex = 1;
                newMsgRequest.msgProgress.msgTotal = 1;
                newMsgRequest.msgProgress.state = ProgressState.GPIOUT;

                lock (queueLock) {
                    messageQ.Add(newMsgRequest);
                }

                // Same virtual-port search as in ScheduleUpdateStatusOutputControl: the first
                // virtual GPI port on the output's TSI system is used.
                foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList) {
                    if ((pd.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || pd.Type == PortDeviceType.VIRTUAL_GPI_SERIAL) &&
                        gpiOutput.GPIOutputUnit.InterfaceUnit.Port != null &&
                        gpiOutput.GPIOutputUnit.InterfaceUnit.Port.TSISystem != null &&
                         pd.TSISystem == gpiOutput.GPIOutputUnit.InterfaceUnit.Port.TSISystem) {
                        vDev = pd;
                        VirtualGPIDevice virtDev = new VirtualGPIDevice();
                        virtDev.Port = vDev;
                        virtDev.Address = vDev.GPIBaseAddress;
                        vGPIOutputUnit = new GPIOutputUnit(virtDev);
                        break;
                    }
                }

                if (vGPIOutputUnit != null) {
                    if (gpiOutput.SendVirtualOutput) {
                        // A mirror first created here gets Name, Address, Size and
                        // ControlStyleName but not TallyArea. Only a mirror first created by a
                        // control update method gets TallyArea.
                        if (gpiOutput.ReferencedVirtualGPIOutput == null) {
                            gpiOutput.ReferencedVirtualGPIOutput = new GPIOutput(vGPIOutputUnit);
                            gpiOutput.ReferencedVirtualGPIOutput.Name = Config.VGPIOutputDefaultPrefix + gpiOutput.Name;
                            gpiOutput.ReferencedVirtualGPIOutput.Address = gpiOutput.Address;
                            gpiOutput.ReferencedVirtualGPIOutput.Size = gpiOutput.Size;
                            gpiOutput.ReferencedVirtualGPIOutput.ControlStyleName = gpiOutput.ControlStyleName;
                        }

                        newMsgRequest = new MessageRequest();

                        newMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT;
                        newMsgRequest.msgData = gpiOutput.ReferencedVirtualGPIOutput;
                        newMsgRequest.msgParameters = new object[] { removeDevice, vGPIOutputUnit.InterfaceUnit, startPortAddress };
                        newMsgRequest.waitForResponse = false;
                        newMsgRequest.msgProgress.invokeProgressBar = true;
                        newMsgRequest.msgProgress.msgIndex = 1;
                        newMsgRequest.msgProgress.msgTotal = 1;
                        newMsgRequest.msgProgress.state = ProgressState.GPIOUT;

                        lock (queueLock) {
                            messageQ.Add(newMsgRequest);
                        }
                    } else {
                        // Turning SendVirtualOutput off while a mirror exists queues a removal for
                        // the mirror, with removeDevice forced to true whatever the argument was.
                        // The reference is then dropped, so the next enable builds a fresh copy.
                        if (gpiOutput.ReferencedVirtualGPIOutput != null) {
                            newMsgRequest = new MessageRequest();

                            newMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT;
                            newMsgRequest.msgData = gpiOutput.ReferencedVirtualGPIOutput;
                            newMsgRequest.msgParameters = new object[] { true, vGPIOutputUnit.InterfaceUnit, startPortAddress };
                            newMsgRequest.waitForResponse = false;
                            newMsgRequest.msgProgress.invokeProgressBar = true;
                            newMsgRequest.msgProgress.msgIndex = 1;
                            newMsgRequest.msgProgress.msgTotal = 1;
                            newMsgRequest.msgProgress.state = ProgressState.GPIOUT;

                            lock (queueLock) {
                                messageQ.Add(newMsgRequest);
                            }

                            gpiOutput.ReferencedVirtualGPIOutput = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unit overload. It first queues one update per output, indexed from 1 up to Count, then
        /// in a second pass queues mirror updates or removals. All real outputs are therefore
        /// queued before any virtual one. gpiOutput must be non-null; a null GPIOutput list queues
        /// nothing.
        /// </summary>
        public void ScheduleUpdateGPIOut(GPIOutputUnit gpiOutput, bool removeDevice, PortAddressMapper startPortAddress) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS]) return;
            PortDevice vDev = null;
            GPIOutputUnit vGPIOutputUnit = null;

            if (gpiOutput.GPIOutput != null) {
                for (int i = 0; i < gpiOutput.GPIOutput.Count; i++) {
                    MessageRequest newMsgRequest = new MessageRequest();

                    newMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT;
                    newMsgRequest.msgData = gpiOutput.GPIOutput[i];
                    newMsgRequest.msgParameters = new object[] { removeDevice, gpiOutput.InterfaceUnit, startPortAddress };
                    newMsgRequest.waitForResponse = false;
                    newMsgRequest.msgProgress.invokeProgressBar = true;
                    newMsgRequest.msgProgress.msgIndex = i+1;
                    newMsgRequest.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                    newMsgRequest.msgProgress.state = ProgressState.GPIOUT;

                    lock (queueLock) {
                        messageQ.Add(newMsgRequest);
                    }
                }

                if (vDev == null) {
                    foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList) {
                        if ((pd.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || pd.Type == PortDeviceType.VIRTUAL_GPI_SERIAL) &&
                            gpiOutput.InterfaceUnit.Port != null &&
                            gpiOutput.InterfaceUnit.Port.TSISystem != null &&
                            pd.TSISystem == gpiOutput.InterfaceUnit.Port.TSISystem) {
                            vDev = pd;
                            VirtualGPIDevice virtDev = new VirtualGPIDevice();
                            virtDev.Port = vDev;
                            virtDev.Address = vDev.GPIBaseAddress;
                            vGPIOutputUnit = new GPIOutputUnit(virtDev);
                            break;
                        }
                    }
                }

                // Mirror requests reuse the source output's index and the unit's count. A unit of
                // 3 outputs, all mirrored, queues progress 1, 2, 3 for the real outputs and then
                // 1, 2, 3 again for the mirrors.
                if (vGPIOutputUnit != null) {
                    for (int i = 0; i < gpiOutput.GPIOutput.Count; i++) {
                        if (gpiOutput.GPIOutput[i].SendVirtualOutput) {
                            if (gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput == null) {
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput = new GPIOutput(vGPIOutputUnit);
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.Name = Config.VGPIOutputDefaultPrefix + gpiOutput.GPIOutput[i].Name;
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.Address = gpiOutput.GPIOutput[i].Address;
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.Size = gpiOutput.GPIOutput[i].Size;
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.ControlStyleName = gpiOutput.GPIOutput[i].ControlStyleName;
                            }

                            MessageRequest newMsgRequest = new MessageRequest();

                            newMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT;
                            newMsgRequest.msgData = gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput;
                            newMsgRequest.msgParameters = new object[] { removeDevice, vGPIOutputUnit.InterfaceUnit, startPortAddress };
                            newMsgRequest.waitForResponse = false;
                            newMsgRequest.msgProgress.invokeProgressBar = true;
                            newMsgRequest.msgProgress.msgIndex = i + 1;
                            newMsgRequest.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                            newMsgRequest.msgProgress.state = ProgressState.GPIOUT;

                            lock (queueLock) {
                                messageQ.Add(newMsgRequest);
                            }
                        } else {
                            // The removal of a mirror for an output that no longer sends virtually
                            // forces removeDevice to true, whatever the caller passed.
                            if (gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput != null) {
                                MessageRequest newMsgRequest = new MessageRequest();

                                newMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT;
                                newMsgRequest.msgData = gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput;
                                newMsgRequest.msgParameters = new object[] { true, vGPIOutputUnit.InterfaceUnit, startPortAddress };
                                newMsgRequest.waitForResponse = false;
                                newMsgRequest.msgProgress.invokeProgressBar = true;
                                newMsgRequest.msgProgress.msgIndex = i + 1;
                                newMsgRequest.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                                newMsgRequest.msgProgress.state = ProgressState.GPIOUT;

                                lock (queueLock) {
                                    messageQ.Add(newMsgRequest);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues a control update for every output of a unit, then mirror control updates for
        /// outputs with SendVirtualOutput set; no removals are queued here. If gpiOutput or its
        /// list is null, nothing is queued.
        /// </summary>
        public void ScheduleUpdateGPIOutControl(GPIOutputUnit gpiOutput, PortAddressMapper startPortAddress) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS]) return;
            PortDevice vDev = null;
            GPIOutputUnit vGPIOutputUnit = null;

            if (gpiOutput != null &&
                gpiOutput.GPIOutput != null) {
                for (int i = 0; i < gpiOutput.GPIOutput.Count; i++) {
                    MessageRequest newMsgRequest = new MessageRequest();

                    newMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT_CONTROL;
                    newMsgRequest.msgData = gpiOutput.GPIOutput[i];
                    newMsgRequest.msgParameters = new object[] { gpiOutput.InterfaceUnit, startPortAddress };
                    newMsgRequest.waitForResponse = false;
                    newMsgRequest.msgProgress.invokeProgressBar = true;
                    newMsgRequest.msgProgress.msgIndex = i+1;
                    newMsgRequest.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                    newMsgRequest.msgProgress.state = ProgressState.GPIOUT;

                    lock (queueLock) {
                        messageQ.Add(newMsgRequest);
                    }
                }

                    if (vDev == null) {
                        foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList) {
                            if ((pd.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || pd.Type == PortDeviceType.VIRTUAL_GPI_SERIAL) &&
                                gpiOutput.InterfaceUnit.Port != null &&
                                gpiOutput.InterfaceUnit.Port.TSISystem != null &&
                                 pd.TSISystem == gpiOutput.InterfaceUnit.Port.TSISystem) {
                                vDev = pd;
                                VirtualGPIDevice virtDev = new VirtualGPIDevice();
                                virtDev.Port = vDev;
                                virtDev.Address = vDev.GPIBaseAddress;
                                vGPIOutputUnit = new GPIOutputUnit(virtDev);
                                break;
                            }
                        }
                    }

                    if (vGPIOutputUnit != null) {
                        for (int i = 0; i < gpiOutput.GPIOutput.Count; i++) {
                            if (gpiOutput.GPIOutput[i].SendVirtualOutput) {
                                if (gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput == null) {
                                    gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput = new GPIOutput(vGPIOutputUnit);
                                    gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.Name = Config.VGPIOutputDefaultPrefix + gpiOutput.GPIOutput[i].Name;
                                    gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.Address = gpiOutput.GPIOutput[i].Address;
                                    gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.Size = gpiOutput.GPIOutput[i].Size;
                                    gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.ControlStyleName = gpiOutput.GPIOutput[i].ControlStyleName;
                                    gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.TallyArea = gpiOutput.GPIOutput[i].TallyArea;
                                }

                                // Match virtual output param structure to the GPI output param structure
                                List<ParameterStructure> paramStrList = gpiOutput.GPIOutput[i].GetExpressionLevelParameters().GetParameterList();
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.GetMonitorControl().GetExpressionLevelParameters().ClearDragDropParameters();
                                foreach (ParameterStructure pstr in paramStrList) {
                                    gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.GetMonitorControl().GetExpressionLevelParameters().ReassignParameter(pstr.ParameterName, pstr.GetAssociatedInputParameter(), true);
                                }
                                // Hashtable.Clone makes a shallow copy. The mirror gets its own
                                // table, so adding or removing keys on one output does not affect
                                // the other, but both tables refer to the same value objects.
                                Hashtable cloneHash = (Hashtable)gpiOutput.GPIOutput[i].GetExpressionLevelParameters().GetParameterHashTable().Clone();
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.GetExpressionLevelParameters().SetParameterHashTable(cloneHash);
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.UserDefinedRawControl = gpiOutput.GPIOutput[i].UserDefinedRawControl;
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.UpdateRawExpression();

                                // Send the entire output out to the virtual port
                                MessageRequest newMsgRequest = new MessageRequest();

                                newMsgRequest.cmd = MessageCommand.UPDATE_GPIOUT_CONTROL;
                                newMsgRequest.msgData = gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput;
                                newMsgRequest.msgParameters = new object[] { vGPIOutputUnit.InterfaceUnit, startPortAddress };
                                newMsgRequest.waitForResponse = false;
                                newMsgRequest.msgProgress.invokeProgressBar = true;
                                newMsgRequest.msgProgress.msgIndex = i+1;
                                newMsgRequest.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                                newMsgRequest.msgProgress.state = ProgressState.GPIOUT;

                                lock (queueLock) {
                                    messageQ.Add(newMsgRequest);
                                }
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Queued as a single 1 of 1 step in the GPIINPUT progress state, under the
        /// DEVICE_DEFINITIONS group.
        /// </summary>
        public void ScheduleUpdateParallelPortAddresses(PortAddressMapper virtualMap) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_PARALLEL_PORT_ADDRESSES;
            newMsgRequest.msgData = virtualMap;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = 1;
            newMsgRequest.msgProgress.msgTotal = 1;
            newMsgRequest.msgProgress.state = ProgressState.GPIINPUT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdateVirtualGPIDevice(VirtualGPIDevice device, PortAddressMapper startPortAddress, int i, int n) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_VIRTUAL_GPI_DEVICE;
            newMsgRequest.msgData = device;
            // The device index sent is one less than the progress index: i = 3 of n = 8 sends
            // index 2, and i = 1 sends index 0.
            newMsgRequest.msgParameters = new object[] { i - 1, startPortAddress };
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.GPIINPUT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// The whole list goes out as one request and is held by reference. Changes made to the
        /// list before the request is dequeued are what UpdateDeviceType sees.
        /// </summary>
        public void ScheduleUpdateGPIODeviceTypes(List<PortDevice> pdList) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_GPIO_DEVICE_TYPE;
            newMsgRequest.msgData = pdList;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = 1;
            newMsgRequest.msgProgress.msgTotal = 1;
            newMsgRequest.msgProgress.state = ProgressState.GPIO_DEVICE_TYPES;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Filtered by GPI_OUTPUTS like the virtual GPI device, although its progress state is
        /// GPIINPUT. The run loop casts msgData to ParallelInterfaceDevice.
        /// </summary>
        public void ScheduleUpdateParallel4212Device(Parallel4212Device device, PortAddressMapper startPortAddress, int i, int n) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_PARALLEL_4212_DEVICE;
            newMsgRequest.msgData = device;
            newMsgRequest.msgParameters = new object[] { startPortAddress };
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.GPIINPUT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Has no group filter, so a clear is queued even during a partial upload. tallyTypeIndex
        /// is the only parameter the CLEAR_TALLY_DESTINATION case reads.
        /// </summary>
        public void ScheduleClearTallyDestination(Destination dest, TallyTypeIndex tallyTypeIndex) {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.CLEAR_TALLY_DESTINATION;
            newMsgRequest.msgData = dest;
            newMsgRequest.msgParameters = new object[] { tallyTypeIndex };
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = 1;
            newMsgRequest.msgProgress.msgTotal = 1;
            newMsgRequest.msgProgress.state = ProgressState.INTERCONNECT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdateTallyDestination(Destination dest, string signalName, TallyTypeIndex tallyTypeIndex) {
            if (!allMsgSend && (!selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] && !selectedMsgLookup[frmTallySystem.MsgGroups.SIGNAL_INTERCONNECT])) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_TALLY_DESTINATION;
            newMsgRequest.msgData = dest;
            // signalName and then tallyTypeIndex, the order the UPDATE_TALLY_DESTINATION case
            // reads them. Filtered like interconnects, by SOURCE_DEFINITIONS or
            // SIGNAL_INTERCONNECT.
            newMsgRequest.msgParameters = new object[] {signalName, tallyTypeIndex};
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = 1;
            newMsgRequest.msgProgress.msgTotal = 1;
            newMsgRequest.msgProgress.state = ProgressState.INTERCONNECT;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdateStatusDeviceTextOverride(
            UMDDevice umd,
            int i,
            int n) {
            // Both status-device text methods are gated on TEXT_OVERRIDES and report in the
            // STATIC_VARS progress state.
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.TEXT_OVERRIDES]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_STATUS_DEVICE_TEXT_OVERRIDE;
            newMsgRequest.msgData = umd;
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.STATIC_VARS;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdateStatusDeviceStaticVariables(
            UMDDevice umd,
            string variableName,
            string value,
            int i,
            int n) {
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.TEXT_OVERRIDES]) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_STATUS_DEVICE_STATIC_VARS;
            newMsgRequest.msgData = umd;
            // variableName and then value. The run loop casts both to string, so a null value
            // reaches UpdateStatusDeviceStaticVariable as null.
            newMsgRequest.msgParameters = new object[] {variableName, value};
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.STATIC_VARS;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }
        
        public void ScheduleUpdateGlobalExpression(GlobalExpression expression, int i, int n) {
            // The group filter runs before the name check. An expression skipped by either check
            // still uses up its i in the caller's count, so progress may jump.
            if (!allMsgSend && !selectedMsgLookup[frmTallySystem.MsgGroups.VARIABLES_SUBROUTINES]) return;
            if (expression.Name != null && !expression.Name.StartsWith(Constants.COMMENT_SYMBOL)) {    // Don't send unnamed expressions, or comments 
                MessageRequest newMsgRequest = new MessageRequest();

                newMsgRequest.cmd = MessageCommand.UPDATE_GLOBAL_VARS;
                newMsgRequest.msgData = expression;
                newMsgRequest.waitForResponse = false;
                newMsgRequest.msgProgress.invokeProgressBar = true;
                newMsgRequest.msgProgress.msgIndex = i;
                newMsgRequest.msgProgress.msgTotal = n;
                newMsgRequest.msgProgress.state = ProgressState.GLOBAL_VARS;

                lock (queueLock) {
                    messageQ.Add(newMsgRequest);
                }
            }
        }

        /// <summary>
        /// msgData stays null and all five values travel in msgParameters. The UPDATE_TALLY_AREA
        /// case casts indexes 0 to 4 as TSISystem, int, int, TallyArea and bool, so the order here
        /// is fixed. Queued when TALLY_AREA or DEVICE_DEFINITIONS is selected.
        /// </summary>
        public void ScheduleUpdateTallyArea(TSISystem tsiSystem, int tallyAreaIdx, int tallyTypeIdx, TallyArea tallyArea, bool clearFlag, int i, int n) {
            if (!allMsgSend && (!selectedMsgLookup[frmTallySystem.MsgGroups.TALLY_AREA] && !selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS])) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_TALLY_AREA;
            newMsgRequest.msgData = null;
            newMsgRequest.msgParameters = new object[] { tsiSystem, tallyAreaIdx, tallyTypeIdx, tallyArea, clearFlag };
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.TALLY_AREAS;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// No group filter. Unlike the configuration updates, it is sent on TSCNetConnection, with
        /// interface number, new address and old address as parameters 0 to 2.
        /// </summary>
        public void ScheduleUpdateTCPIPDefinition(int interfaceNumber, IPAddress newIPAddress, IPAddress oldIPAddress) {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.UPDATE_TCPIP;
            newMsgRequest.msgData = null;
            newMsgRequest.msgParameters = new object[] { interfaceNumber, newIPAddress, oldIPAddress };
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = 1;
            newMsgRequest.msgProgress.msgTotal = 1;
            newMsgRequest.msgProgress.state = ProgressState.NONE;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Sets no progress fields and no response wait; the UMD device is the only input the run
        /// loop passes to GetStatusRequest.
        /// </summary>
        public void ScheduleGetStatusRequest(UMDDevice umdDevice) {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.GET_STATUS_REQUEST;
            newMsgRequest.msgData = umdDevice;
            newMsgRequest.msgParameters = null;
            newMsgRequest.waitForResponse = false;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// text is kept as an object and passed to UpdateDirectDisplay without a cast, so its
        /// expected type is decided there.
        /// </summary>
        public void ScheduleUpdateDirectDisplayMessage(UMDDevice umd, object text) {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.DIRECT_DISPLAY_MESSAGE;
            newMsgRequest.msgData = umd;
            newMsgRequest.msgParameters = new object[] {text};
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = 1;
            newMsgRequest.msgProgress.msgTotal = 1;
            newMsgRequest.msgProgress.state = ProgressState.NONE;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdatePropertiesRouter(PortDevice routerPort, bool delete, bool enable, bool createsAllInputs, bool createsAllOutputs, bool NonVolatileXpt, int i, int n)
        {
            // Queued when any of source definitions, destination definitions, input and output
            // names, or device definitions is selected. The five bools keep the order delete,
            // enable, createsAllInputs, createsAllOutputs, NonVolatileXpt read by
            // PROPERTIES_ROUTER.
            if (!allMsgSend && (!selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] && 
                                !selectedMsgLookup[frmTallySystem.MsgGroups.DESTINATION_DEFINTIONS] &&
                                !selectedMsgLookup[frmTallySystem.MsgGroups.INPUT_OUTPUT_NAMES] &&
                                !selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS])
               ) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.PROPERTIES_ROUTER;
            newMsgRequest.msgData = routerPort;
            newMsgRequest.msgParameters = new object[] { delete, enable, createsAllInputs, createsAllOutputs,NonVolatileXpt };
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.RESOURCE_DEVICE;

            lock (queueLock)
            {
                messageQ.Add(newMsgRequest);
            }
        }

        public void ScheduleUpdatePropertiesIO(ResourceItemType ioType, ResourceItemIO resource, string deviceName, string level, bool delete, int i, int n)
        {
            // Same gating as the router properties, without DEVICE_DEFINITIONS. The parameters
            // ioType, deviceName, level and delete match the PROPERTIES_IO indexes 0 to 3.
            if (!allMsgSend && (!selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] &&
                                !selectedMsgLookup[frmTallySystem.MsgGroups.DESTINATION_DEFINTIONS] &&
                                !selectedMsgLookup[frmTallySystem.MsgGroups.INPUT_OUTPUT_NAMES])
               ) return;
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.PROPERTIES_IO;
            newMsgRequest.msgData = resource;
            newMsgRequest.msgParameters = new object[] { ioType, deviceName, level, delete };
            newMsgRequest.waitForResponse = false;
            newMsgRequest.msgProgress.invokeProgressBar = true;
            newMsgRequest.msgProgress.msgIndex = i;
            newMsgRequest.msgProgress.msgTotal = n;
            newMsgRequest.msgProgress.state = ProgressState.RESOURCE_ITEM_NAME;

            lock (queueLock)
            {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Date and time queries go to the back of the queue, with no response wait and no progress
        /// settings.
        /// </summary>
        public void ScheduleQueryTSIDate() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.QUERY_TSI_DATE;
            newMsgRequest.msgData = null;
            newMsgRequest.msgParameters = null;
            newMsgRequest.waitForResponse = false;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }

        }

        public void ScheduleQueryTSITime() {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.QUERY_TSI_TIME;
            newMsgRequest.msgData = null;
            newMsgRequest.msgParameters = null;
            newMsgRequest.waitForResponse = false;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }

        }

        /// <summary>
        /// Four parameters select the explicit-date branch in the run loop, which builds a DateTime
        /// from year, month and day. An impossible value such as month 13 makes DateTime throw
        /// there, which ends the scheduler loop.
        /// </summary>
        public void ScheduleSetTSIDate(int mode, int year, int month, int day) {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.SET_TSI_DATE;
            newMsgRequest.msgData = null;
            newMsgRequest.msgParameters = new object[] {mode, year, month, day};
            newMsgRequest.waitForResponse = false;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// One parameter selects the mode-only branch of SET_TSI_DATE; the run loop tells the two
        /// overloads apart only by msgParameters.Length.
        /// </summary>
        public void ScheduleSetTSIDate(int mode) {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.SET_TSI_DATE;
            newMsgRequest.msgData = null;
            newMsgRequest.msgParameters = new object[] {mode };
            newMsgRequest.waitForResponse = false;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Six parameters, in the order mode, hours, mins, secs, frames, fps, are passed directly
        /// to SetTSITime. The run loop tells this overload apart from the next by length 6.
        /// </summary>
        public void ScheduleSetTSITime(int mode, int hours, int mins, int secs, int frames, int fps) {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.SET_TSI_TIME;
            newMsgRequest.msgData = null;
            newMsgRequest.msgParameters = new object[] { mode, hours, mins, secs, frames, fps };
            newMsgRequest.waitForResponse = false;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Mode and fps only; the SET_TSI_TIME case maps length 2 to the two-argument SetTSITime.
        /// </summary>
        public void ScheduleSetTSITime(int mode, int fps) {
            MessageRequest newMsgRequest = new MessageRequest();

            newMsgRequest.cmd = MessageCommand.SET_TSI_TIME;
            newMsgRequest.msgData = null;
            newMsgRequest.msgParameters = new object[] { mode, fps};
            newMsgRequest.waitForResponse = false;

            lock (queueLock) {
                messageQ.Add(newMsgRequest);
            }
        }

        /// <summary>
        /// Each pass takes at most one request from the front of messageQ under queueLock, handles
        /// it outside the lock, then sleeps 10 ms. Throughput is capped near 100 requests per
        /// second, so 500 queued updates spend at least 5 seconds sleeping. One TSIProtocol
        /// instance builds every message in this run.
        /// </summary>
        public static void MessageSchedulerRun(object param) {
            MessageSchedulerInitObject vInitObject = (MessageSchedulerInitObject)param;
            MessageRequest msgRequest;
            TSIProtocol tsiProtocol = new TSIProtocol();

            // Both flags are reset on entry, so a scheduler whose loop has quit can run the loop
            // again with a fresh call.
            vInitObject.messageScheduler.quitFlag = false;
            vInitObject.messageScheduler.pendingQuitFlag = false;            
            try {
                while(!vInitObject.messageScheduler.quitFlag) {
                    msgRequest = null;
                    // Only the dequeue happens under the lock. Because the switch and the send run
                    // outside it, Schedule calls can proceed while a message is being built or a
                    // disconnect is waiting.
                    lock (vInitObject.messageScheduler.queueLock) {
                    if (vInitObject.messageScheduler.messageQ.Count > 0) {
                            msgRequest = vInitObject.messageScheduler.messageQ[0];
                            vInitObject.messageScheduler.messageQ.RemoveAt(0);
                        }
                    }

                    if (msgRequest != null) {
                        // Each case builds its bytes from msgData and msgParameters, with casts
                        // that must match the Schedule method that queued the request. A request
                        // with a mismatched layout throws here, and the outer catch ends the loop.
                        switch (msgRequest.cmd) {
                            case MessageCommand.ZPING: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.Ping(), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.CONSOLE_CAPABILITY: {
                                Trace.Write("MessageScheduler: Scheduled ZCONV");
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.ConsoleCapability(), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.REGISTER_ID: {
                                Trace.Write("MessageScheduler: Scheduled ZZREG1 (Register)");
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.RegisterID(vInitObject.messageScheduler.TSINetConnection.sessionID), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UNREGISTER_ID: {
                                Trace.Write("MessageScheduler: Scheduled ZZREG0 (UnRegister)");
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UnRegisterID(vInitObject.messageScheduler.TSINetConnection.sessionID), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.REGISTER_CONSOLE: {
                                Trace.Write("MessageScheduler: Scheduled Register Console");
                                if (vInitObject.messageScheduler.TSCNetConnection != null) {
                                    vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSCNetConnection, msgRequest.cmd, tsiProtocol.RegisterConsole(), msgRequest.msgProgress, msgRequest.waitForResponse);
                                }
                                break;
                            }
                            case MessageCommand.UNREGISTER_CONSOLE: {
                                if (vInitObject.messageScheduler.TSCNetConnection != null) {
                                    Trace.Write("Send UNREGISTER_CONSOLE");
                                    vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSCNetConnection, msgRequest.cmd, tsiProtocol.UnRegisterConsole(), msgRequest.msgProgress, msgRequest.waitForResponse);
                                }
                                break;
                            }
                            case MessageCommand.DISCONNECT: {
                                Trace.Write("Scheduler sent command to disconnect network.");
                                // Each connection is stopped and disconnected before it is marked
                                // logged out. MessageSend's queue is flushed next, and Disconnect
                                // is raised only after that.
                                if (vInitObject.messageScheduler.TSINetConnection != null) {
                                    vInitObject.messageScheduler.TSINetConnection.Stop();
                                    vInitObject.messageScheduler.TSINetConnection.Disconnect();
                                    vInitObject.messageScheduler.TSINetConnection.loggedIn = false;
                                }

                                if (vInitObject.messageScheduler.TSCNetConnection != null) {
                                    vInitObject.messageScheduler.TSCNetConnection.Stop();
                                    vInitObject.messageScheduler.TSCNetConnection.Disconnect();
                                    vInitObject.messageScheduler.TSCNetConnection.loggedIn = false;
                                }

                                vInitObject.messageSender.FlushMessageSendQueue();
                                vInitObject.messageScheduler.OnDisconnect(new DisconnectEventArgs());
                                // Progress is reset after the Disconnect handlers have returned.
                                vInitObject.messageSender.progressPercent = 0;
                                vInitObject.messageSender.progressState = ProgressState.NONE;
                                break;
                            }
                            case MessageCommand.WAIT_TO_DISCONNECT: {
                                Trace.Write("Scheduler sent command to wait for network disconnect.");
                                // Polls MessageSend's sendQueue every 100 ms and blocks this loop
                                // until the queue is empty. No other request is processed while it
                                // waits.
                                while (vInitObject.messageSender.sendQueue.Count > 0)
                                    Thread.Sleep(100);

                                // The TSI system is left to carry out the close; this case only
                                // waits for it and then updates the loggedIn flags and the
                                // progress.
                                vInitObject.messageScheduler._tsi.WaitForDisconnect();

                                // As in DISCONNECT, each connection is marked logged out only if
                                // it exists.
                                if (vInitObject.messageScheduler.TSINetConnection != null)
                                    vInitObject.messageScheduler.TSINetConnection.loggedIn = false;
                                if (vInitObject.messageScheduler.TSCNetConnection != null)
                                    vInitObject.messageScheduler.TSCNetConnection.loggedIn = false;
                                vInitObject.messageSender.FlushMessageSendQueue();
                                vInitObject.messageSender.progressPercent = 0;
                                vInitObject.messageSender.progressState = ProgressState.NONE;
                                break;
                            }
                            case MessageCommand.UPDATE_RESOURCE_DEVICE: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateResourceDevice((PortDevice)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_RESOURCE_ITEM_NAME: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateResourceItemName((ResourceItemIO)msgRequest.msgData, (ResourceItemType)msgRequest.msgParameters[0], (string)msgRequest.msgParameters[1], (string)msgRequest.msgParameters[2]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_INTERCONNECT: {
                                // UpdateInterconnect may return several byte arrays for one
                                // signal. A single array is sent directly; several are sent in
                                // order with a 10 ms pause after each, so 3 parts add 30 ms.
                                List<byte[]> interCmd = tsiProtocol.UpdateInterconnect((Interconnect)msgRequest.msgData);
                                if (interCmd != null &&
                                    interCmd.Count >= 1) {
                                    if (interCmd.Count == 1) {
                                        vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, interCmd[0], msgRequest.msgProgress, msgRequest.waitForResponse);
                                    } else {
                                        foreach (byte[] sendBytes in interCmd) {
                                            vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, sendBytes, msgRequest.msgProgress, msgRequest.waitForResponse);
                                            Thread.Sleep(10);
                                        }
                                    }
                                } else {
                                    // Both a null list and an empty list end up here.
                                    vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, new byte[0], msgRequest.msgProgress, msgRequest.waitForResponse);  // Return a token of progress 
                                }
                                break;
                            }
                            case MessageCommand.UPDATE_RESOURCE_OUTPUT_CONTROL: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateResourceOutputControl((Destination)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_DISPLAY_UNIT: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateDisplayUnit((UMDDevice)msgRequest.msgData, (bool)msgRequest.msgParameters[0], (bool)msgRequest.msgParameters[1]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_DISPLAY_UNIT_IP: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateDisplayUnitIP((UMDDevice)msgRequest.msgData, (bool)msgRequest.msgParameters[0], (IPAddress)msgRequest.msgParameters[1],(bool)msgRequest.msgParameters[2]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_DISPLAY_UNIT_CONTROL: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateDisplayUnitDeviceControl((UMDDevice)msgRequest.msgData, (StatusDeviceControlSelection)msgRequest.msgParameters[0]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_DISPLAY_UNIT_ATTRIBUTE: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateDisplayUnitDeviceAttribute((UMDDevice)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            // GPI outputs and RCP LEDs share this case and UpdateGPIOutput. Their
                            // Schedule methods must therefore keep the parameter layout bool,
                            // ParallelInterfaceDevice, PortAddressMapper.
                            case MessageCommand.UPDATE_GPIOUT:
                            case MessageCommand.UPDATE_RCP_LED: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateGPIOutput((StatusIndicatorOutputs)msgRequest.msgData, (bool)msgRequest.msgParameters[0], (ParallelInterfaceDevice)msgRequest.msgParameters[1], (PortAddressMapper)msgRequest.msgParameters[2]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            // The control variants share the two-slot layout device, mapper.
                            case MessageCommand.UPDATE_GPIOUT_CONTROL:
                            case MessageCommand.UPDATE_RCP_LED_CONTROL: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateGPIOutputControl((StatusIndicatorOutputs)msgRequest.msgData, (ParallelInterfaceDevice)msgRequest.msgParameters[0], (PortAddressMapper)msgRequest.msgParameters[1]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_PARALLEL_PORT_ADDRESSES: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateParallelPortAddresses((PortAddressMapper)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_PARALLEL_4212_DEVICE: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateParallel4212Device((ParallelInterfaceDevice)msgRequest.msgData, (PortAddressMapper)msgRequest.msgParameters[0]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_VIRTUAL_GPI_DEVICE: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateVirtualGPIDevice((ParallelInterfaceDevice)msgRequest.msgData, (int)msgRequest.msgParameters[0], (PortAddressMapper)msgRequest.msgParameters[1]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_GPIO_DEVICE_TYPE: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateDeviceType((List<PortDevice>)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.CLEAR_TALLY_DESTINATION: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.ClearTallyDestination((Destination)msgRequest.msgData, (TallyTypeIndex)msgRequest.msgParameters[0]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_TALLY_DESTINATION: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateTallyDestination((Destination)msgRequest.msgData, (string)msgRequest.msgParameters[0], (TallyTypeIndex)msgRequest.msgParameters[1]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_TALLY_AREA: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateTallyArea((TSISystem)msgRequest.msgParameters[0], (int)msgRequest.msgParameters[1], (int)msgRequest.msgParameters[2], (TallyArea)msgRequest.msgParameters[3], (bool)msgRequest.msgParameters[4]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_STATUS_DEVICE_TEXT_OVERRIDE: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateStatusDeviceOverride((UMDDevice)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_STATUS_DEVICE_STATIC_VARS: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateStatusDeviceStaticVariable((UMDDevice)msgRequest.msgData, (string)msgRequest.msgParameters[0], (string)msgRequest.msgParameters[1]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_GLOBAL_VARS: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateGlobalExpressions((GlobalExpression)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.PROPERTIES_ROUTER: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdatePropertiesRouter((PortDevice)msgRequest.msgData, (bool)msgRequest.msgParameters[0], (bool)msgRequest.msgParameters[1], (bool)msgRequest.msgParameters[2], (bool)msgRequest.msgParameters[3], (bool)msgRequest.msgParameters[4]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.PROPERTIES_IO: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdatePropertiesIO((ResourceItemIO)msgRequest.msgData, (ResourceItemType)msgRequest.msgParameters[0], (string)msgRequest.msgParameters[1], (string)msgRequest.msgParameters[2], (bool)msgRequest.msgParameters[3]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.DIRECT_DISPLAY_MESSAGE: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.UpdateDirectDisplay((UMDDevice)msgRequest.msgData, msgRequest.msgParameters[0]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.UPDATE_TCPIP: {
                                // Sent on TSCNetConnection, like the console register requests.
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSCNetConnection, msgRequest.cmd, tsiProtocol.UpdateTCPIP((int)msgRequest.msgParameters[0], (IPAddress)msgRequest.msgParameters[1], (IPAddress)msgRequest.msgParameters[2]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.SCHEDULER_QUIT: {
                                // MessageSend is told to stop first, then quitFlag is set, and
                                // Join blocks until the sender's thread ends. The while test fails
                                // after the 10 ms sleep, leaving any later requests in messageQ.
                                vInitObject.messageSender.Stop();
                                
                                Trace.Write("MessageSend asked to STOP.  Waiting for thread to quit...");
                                vInitObject.messageScheduler.quitFlag = true;
                                vInitObject.messageScheduler.t_MessageSend.Join();
                                Trace.Write("MessageSend thread terminated.");
                                break;
                            }
                            case MessageCommand.SCHEDULER_PENDING_QUIT: {
                                vInitObject.messageScheduler.pendingQuitFlag = true;
                                Trace.Write("Pending quit state.  Waiting for MessageScheduler queue to finish...");
                                break;
                            }
                            case MessageCommand.START_TSI_CONFIG: {
                                // Passes to StartUpload the string ScheduleStartTSIConfiguration
                                // put in msgData, either the marker text or an empty string.
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.StartUpload((string)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.END_TSI_CONFIG: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.StopUpload((string)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.BACKUP_CONFIGURATION: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, null, msgRequest.msgProgress, false);
                                break;
                            }
                            case MessageCommand.CLOSE_PROGRESS_BAR: {
                                // The progress cases call the shared progress form from this
                                // loop's thread, and do nothing when frmTallySystem.progressForm
                                // is null.
                                if (frmTallySystem.progressForm != null)
                                    frmTallySystem.progressForm.HideProgressForm();
                                break;
                            }
                            case MessageCommand.SHOW_PROGRESS_BAR: {
                                if (frmTallySystem.progressForm != null) frmTallySystem.progressForm.ShowProgressForm();
                                break;
                            }
                            case MessageCommand.GET_STATUS_REQUEST: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.GetStatusRequest((UMDDevice)msgRequest.msgData), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.QUERY_TSI_DATE: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.QueryTSIDate(), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.QUERY_TSI_TIME: {
                                vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.QueryTSITime(), msgRequest.msgProgress, msgRequest.waitForResponse);
                                break;
                            }
                            case MessageCommand.SET_TSI_DATE: {
                                // A msgParameters length other than 4 or 1 matches neither branch,
                                // and the request is dropped without sending.
                                if (msgRequest.msgParameters.Length == 4) {
                                    DateTime date = new DateTime((int)msgRequest.msgParameters[1], (int)msgRequest.msgParameters[2], (int)msgRequest.msgParameters[3]);
                                    vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.SetTSIDate((int)msgRequest.msgParameters[0], date), msgRequest.msgProgress, msgRequest.waitForResponse);
                                } else if (msgRequest.msgParameters.Length == 1) {
                                    vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.SetTSIDate((int)msgRequest.msgParameters[0]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                }
                                break;
                            }
                            case MessageCommand.SET_TSI_TIME: {
                                // A length other than 6 or 2 sends nothing.
                                if (msgRequest.msgParameters.Length == 6) {
                                    vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.SetTSITime((int)msgRequest.msgParameters[0], (int)msgRequest.msgParameters[1], (int)msgRequest.msgParameters[2], (int)msgRequest.msgParameters[3], (int)msgRequest.msgParameters[4], (int)msgRequest.msgParameters[5]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                } else if (msgRequest.msgParameters.Length == 2) {
                                    vInitObject.messageSender.SendMessage(vInitObject.messageScheduler.TSINetConnection, msgRequest.cmd, tsiProtocol.SetTSITime((int)msgRequest.msgParameters[0], (int)msgRequest.msgParameters[1]), msgRequest.msgProgress, msgRequest.waitForResponse);
                                }
                                break;
                            }
                        }
                    }  

                    // The sleep also runs when the queue was empty, so an idle loop wakes about
                    // 100 times a second.
                    Thread.Sleep(10);
                }
            }
            catch (System.Exception e) {                
                // Any exception from a case, a cast or a send lands here after leaving the while
                // loop. It is logged and the thread finishes, while requests still in messageQ
                // stay there unprocessed.
                Trace.WriteException(e);
            }

            Trace.Write("MessageScheduler thread: Quitting...");
        }

        /// <summary>
        /// Raises Disconnect with this scheduler as the sender when at least one handler is
        /// attached; the DISCONNECT case calls it.
        /// </summary>
        public virtual void OnDisconnect(DisconnectEventArgs e) {
            if (Disconnect != null)
                Disconnect(this, e);
        }
    }
}
