/*
 * Represents one networked TSI unit and runs its connection, backup queries and clock feed.
 * Connect builds two Network sockets and a MessageScheduler on its own thread, then connects both
 * sockets to the same address on two configured ports. The socket handlers queue registration when
 * a link connects and bring both links down when either one fails or drops. Console data updates
 * UMD text, GPI output and control panel LEDs and GPI input state, while TSI data counts
 * heartbeats and feeds a clock watched by a 5 second timer. Disconnect queues an orderly
 * unregistration, and WaitForDisconnect then blocks for up to 5 seconds before forcing the sockets
 * closed and resetting the UI.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using System.Text;
using TallyConsoleApplication.Communication;
using static TallyConsoleApplication.Communication.UDPProtocol;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One instance is both the stored table record for a TSI and its live connection, so
    /// configuration fields and running sockets, scheduler and timers sit side by side.
    /// </summary>
    public class TSISystem : TableEntry, ICloneable, IDisposable, ITableEntry
    {
        public const int TSIC_CONSOLE2_CAPABILITY_VERSION = 2;
        public const int TSIC_MIGROUTER = 1;
        public const int TSIC_MIGINPUT = 2;

        // IP address added as piece of TSISystem class
        private bool _active;
        /// <summary>
        /// Written directly by CopyTo and through the Backup setter; only the setter refreshes the
        /// toolbar and starts or stops a backup query.
        /// </summary>
        private bool _backup;
        /// <summary>
        /// Kept as text; InterfaceID and InterfaceNumberAndIPAddress convert it to an integer each
        /// time they are read.
        /// </summary>
        private string _interfaceNumber;
        private string _ipaddress;
        private string _networkName;
        /// <summary>
        /// BackupQueryStatusInit resets these three to one NONE entry, one UNKNOWN entry and an
        /// empty list; a VALIDATE reply for a console backup replaces them with the lists it
        /// carries.
        /// </summary>
        private List<FileControlActionValidateStatus> _backupValidateStatus;
        private List<ConfigStatus> _backupConfigStatus;
        private List<string> _validatedBackupFile; 
        /// <summary>
        /// Both stay -1 until the first backup query reply writes the disk figures reported by the
        /// unit.
        /// </summary>
        private int _curTSIFreeSpace = -1;
        private int _curTSITotalSpace = -1;
        /// <summary>
        /// Message text and error flag are copied from every backup query reply; the constructor
        /// starts the flag as false.
        /// </summary>
        private string _udpComMsg;
        private bool _udpComErrorFlag;
        /// <summary>
        /// Current backup job; BackupConfiguration refuses to start another while this one reports
        /// that it is running.
        /// </summary>
        private TSIBackup _backupProcess;
        /// <summary>
        /// Set by the result handlers to TCP/IP, UDP, Fail TCP/IP or Fail UDP to show which
        /// protocol produced the last result.
        /// </summary>
        private string _backupProtocol;

        /// <summary>
        /// Raised when either socket fails to connect, after the scheduler and both sockets have
        /// already been stopped.
        /// </summary>
        public event ConnectEventHandler OnConnectFailed;

        object ICloneable.Clone()
        {
            return Clone();
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares sockets, scheduler, thread,
        /// timer, lists and event subscribers with this instance.
        /// </summary>
        public virtual TSISystem Clone()
        {
            return (TSISystem)this.MemberwiseClone();
        }

        
        #region IDisposable

        // Flag: Has Dispose already been called?
        bool isDisposed = false;

        /// <summary>
        /// Two links to the same unit: TSISocket connects on Config.TSIConnectPort and TSCSocket on
        /// Config.TSCNetConnectPort. Connect replaces both objects every time it runs.
        /// </summary>
        public Network TSISocket = null;
        public Network TSCSocket = null;
        /// <summary>
        /// Queues outgoing commands; its loop runs on t_SchedulerRun, and the socket handlers hand
        /// it registration, ping and disconnect work.
        /// </summary>
        public MessageScheduler scheduler = null;
        Thread t_SchedulerRun = null;
        /// <summary>
        /// Created on first use by RunUdpBackupQuery and reused for every later UDP query.
        /// </summary>
        private TSIDiscovery _tsiDiscovery= null;
        private object _taskUDPDiscoveryLock = new object();
        /// <summary>
        /// Replaced by each TCP query; StopTcpBackupQueryProcess detaches its handler and drops the
        /// reference.
        /// </summary>
        private TSIDiscoveryTCP _tcpBackupQuery = null;

        // Clock sync check
        // IRT Clock properties
        private System.Timers.Timer _clockSyncCheck = new System.Timers.Timer();
        /// <summary>
        /// Date part of the clock; set by YR messages, rolled forward by IncrementClockTime and
        /// used as the date when a TR message builds _clockTime.
        /// </summary>
        private DateTime _clockDate = DateTime.Now;
        private TCTime _clockTime = new TCTime(30);
        /// <summary>
        /// Set by every YR or TR message and cleared by the timer once 5 seconds pass with no clock
        /// message.
        /// </summary>
        private bool _clockInSync = false;
        /// <summary>
        /// These four flags are decoded from the configuration and CPTC digits of each TR message.
        /// </summary>
        private bool _timeCodeSyncToInternalClock = false;
        private bool _timeCodeHoldOnFault = false;
        private bool _timeCodeCompensateDecodeDelay = false;
        private bool _timeCodeReferenceGood = false;
        private bool _recvClockTimeFromTSI = false;
        private bool _recvClockDateFromTSI = false;
        /// <summary>
        /// Hex date mode digit from the last YR message; it stays -1 until one arrives.
        /// </summary>
        private int _timeCodeDateMode = -1;

        /// <summary>
        /// Assigned only here and in CopyTo, so within this class the key type stays NAME, matching
        /// PrimaryKey returning Name.
        /// </summary>
        private PrimaryKeyType _pkType = PrimaryKeyType.NAME;

        // Diagnostic stats
        private int _rxDataCount = 0;
        /// <summary>
        /// _hbDataCount counts ZPING heartbeats on the TSI link and _rxDataCount counts messages on
        /// the console link; both are zeroed each time the TSI link connects.
        /// </summary>
        private int _hbDataCount = 0;

        /// <summary>
        /// Sets up the clock watchdog as a one-shot 5000 ms timer that is not started here; the
        /// receive handler enables it. BackupQueryStatusInit runs so the backup lists hold defaults
        /// before any query replies.
        /// </summary>
        public TSISystem()
        {
            _clockSyncCheck.Interval = 5000;
            _clockSyncCheck.AutoReset = false;
            _clockSyncCheck.Elapsed += new System.Timers.ElapsedEventHandler(_clockSyncCheck_Elapsed);
            _clockInSync = false;

            _udpComErrorFlag = false;
            BackupQueryStatusInit();
        }

        // If no clock handshakes happen in this time window, clock is out of sync
        private void _clockSyncCheck_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread pool thread; all three flags are
            // cleared so neither the date nor the time is reported as current.
            _clockInSync = false;
            ReceivedClockDateFromTSI = false;
            ReceivedClockTimeFromTSI = false;
        }

        //Destructor
        ~TSISystem() 
        {
            // Passes false so the managed branch of Dispose(bool) is skipped when running on the
            // finalizer thread.
            this.Dispose(false);
        }

        protected virtual void Dispose(bool disposing) 
        {
            // The flag is set on the first call only; later calls from either path find it set and
            // return without doing anything.
            if (!this.isDisposed) 
            {
                if(disposing)  {
                }
                isDisposed = true;
            }
        }

        public void Dispose() 
        {
            this.Dispose(true);
            // Keeps the finalizer from running Dispose(false) again after an explicit Dispose.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Copies fields straight into the target, which bypasses the Backup setter, so no toolbar
        /// update or query runs. Sockets, scheduler, thread, discovery object, lists, backup
        /// process and event subscribers are shared by reference rather than duplicated. Clock
        /// fields, counters, the message text and flag, the protocol text and the TCP query object
        /// keep whatever values the target already had.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);

            ((TSISystem)e).isDisposed = this.isDisposed;
            ((TSISystem)e)._active = _active;
            ((TSISystem)e)._backup = _backup;
            ((TSISystem)e)._interfaceNumber = _interfaceNumber;
            ((TSISystem)e)._ipaddress = _ipaddress;
            ((TSISystem)e)._networkName = _networkName;
            ((TSISystem)e).TSISocket = TSISocket;
            ((TSISystem)e).TSCSocket = TSCSocket;
            ((TSISystem)e).scheduler = scheduler;
            ((TSISystem)e).t_SchedulerRun = t_SchedulerRun;
            ((TSISystem)e)._tsiDiscovery = _tsiDiscovery;
            ((TSISystem)e)._taskUDPDiscoveryLock = _taskUDPDiscoveryLock;
            ((TSISystem)e)._backupValidateStatus = _backupValidateStatus;
            ((TSISystem)e)._backupConfigStatus = _backupConfigStatus;
            ((TSISystem)e)._validatedBackupFile = _validatedBackupFile;
            ((TSISystem)e)._curTSIFreeSpace = _curTSIFreeSpace;
            ((TSISystem)e)._curTSITotalSpace = _curTSITotalSpace;
            ((TSISystem)e)._backupProcess = _backupProcess;
            ((TSISystem)e)._pkType = this._pkType;
            ((TSISystem)e).OnConnectFailed = OnConnectFailed;
        }

        /// <summary>
        /// The primary key is the Name, so setting the key renames the entry.
        /// </summary>
        public override string PrimaryKey
        {
            get { return Name; }
            set { Name = value; }
        }
        

        public PrimaryKeyType PrimaryKeyType
        {
            get { return _pkType; }
        }

        // Active property ("Active" maps to "Active" index for XML read/write)
        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                _active = value;
            }
        }

        // Backup property ("Backup" maps to "Backup" index for XML read/write)
        public bool Backup
        {
            get
            {
                return _backup;
            }
            set
            {
                // Every assignment, even of the same value, refreshes the toolbar and reruns
                // RunBackupQuery, which starts a query when true and stops UDP discovery when
                // false.
                _backup = value;
                //Update toolbar
                frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();

                // TSI backup query by backup value changed in the menu
                RunBackupQuery();
            }
        }

        // IPAddress property ("IPAddress" maps to "IPAddress" index for XML read/write)
        public string IPAddress
        {
            get
            {
                return _ipaddress;
            }
            set
            {
                _ipaddress = value;
            }
        }

        // InterfaceNumber property ("Interface_Number" maps to "InterfaceNumber" index for XML read/write)
        public string InterfaceNumber
        {
            get
            {
                return _interfaceNumber;
            }
            set
            {
                _interfaceNumber = value;
            }
        }

        
        // HbDataCount property
        public int HbDataCount
        {
            get { return _hbDataCount; }
            set { _hbDataCount = value; }
        }

        // RxDataCount property
        public int RxDataCount
        {
            get { return _rxDataCount; }
            set { _rxDataCount = value; }
        }
        #region Copied from PortDevice class
        /// <summary>
        /// Needs all three of name, interface number and IP; if any one is null or empty it returns
        /// null rather than a partial label. A unit named Main on interface 3 reads Main (#3 -
        /// followed by the IP text and a closing bracket.
        /// </summary>
        public string DropDownDisplay
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Name) && !string.IsNullOrEmpty(this.InterfaceNumber) && !string.IsNullOrEmpty(this.IPAddress))
                {
                    return this.Name + " (#" + this.InterfaceNumber + " - " + this.IPAddress + ")";
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// The interface number is padded to two digits by d2, so 3 gives 03: followed by the IP
        /// text. It returns null unless both parts are present, and the interface number must be
        /// numeric text because this Convert.ToInt32 is not inside a try.
        /// </summary>
        public string InterfaceNumberAndIPAddress
        {
            get
            {
                if (!string.IsNullOrEmpty(this.InterfaceNumber) && !string.IsNullOrEmpty(this.IPAddress))
                {
                    return String.Format("{0:d2}: {1}", Convert.ToInt32(_interfaceNumber), this.IPAddress);
                }
                else
                {
                    return null;
                }
                
            }
        }

        /// <summary>
        /// Uses the interface number as an index into TSCTables.InterfaceIDList and returns that
        /// entry as text. Empty input returns 0, and a non-numeric value, a negative one or one
        /// past the end of the list throws inside the try and is logged and mapped to 0, so this
        /// getter does not throw.
        /// </summary>
        public string InterfaceID
        {
            get
            {
                try
                {
                    if (!String.IsNullOrEmpty(_interfaceNumber))
                    {
                        var i = Convert.ToInt32(_interfaceNumber);
                        if (i >= TSCTables.InterfaceIDList.Length)
                        {
                            throw new Exception("Interface # of TSI " + this.Name + " exceeds the TSI ID List");
                        } 
                        var c = TSCTables.InterfaceIDList[i];
                        return c.ToString();
                    }
                    else
                    {
                        return "0";
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteException(ex);
                    return "0";
                }
            }
        }

        
        #endregion

        // NetworkName property
        public string NetworkName
        {
            get { return _networkName; }
            set { _networkName = value; }
        }

        /// <summary>
        /// The backup properties below hand out the same list instances that query replies and
        /// BackupQueryStatusInit assign, so a caller holding a list sees a replacement only on its
        /// next read.
        /// </summary>
        public List<FileControlActionValidateStatus> BackupValidationStatus
        {
            get { return _backupValidateStatus; }
            set { _backupValidateStatus = value; }
        }

        public List<ConfigStatus> BackupConfigStatus
        {
            get { return _backupConfigStatus; }
            set { _backupConfigStatus = value; }
        }

        public List<string> ValidatedBackupName
        {
            get { return _validatedBackupFile; }
            set { _validatedBackupFile = value; }
        }

        /// <summary>
        /// A value of -1 means no query reply has reported disk space yet.
        /// </summary>
        public int CurrentFreeSpace
        {
            get { return _curTSIFreeSpace; }
            set { _curTSIFreeSpace = value; }
        }

        public int CurrentTotalSpace
        {
            get { return _curTSITotalSpace; }
            set { _curTSITotalSpace = value; }
        }

        public TSIBackup BackupProcess
        {
            get { return _backupProcess; } 
            set { _backupProcess = value; }
        }

        public string CommMsg
        {
            get { return _udpComMsg; }
            set { _udpComMsg = value; }
        }

        public bool CommError
        {
            get { return _udpComErrorFlag; }
            set { _udpComErrorFlag = value; }
        }

        public string BackupProtocolUsed
        {
            get { return _backupProtocol; }
            set { _backupProtocol = value; }
        }
        // Connect(), called when active status changes to true
        public void Connect(Action ExtPortConnectCallback = null)
        {
            // Any live connection is closed first, then fresh sockets and a fresh scheduler are
            // always built, so calling Connect again restarts everything for this unit.
            Trace.Write("In TSISystem Connect():  TSISocket null? " + (TSISocket == null).ToString());
            Trace.Write("In TSISystem Connect():  TSCSocket null? " + (TSCSocket == null).ToString());
            if (TSISocket != null && TSCSocket != null)
            {
                // Either link being up is enough to go through Disconnect, so a half-open pair is
                // also shut down.
                if (TSISocket.IsConnected() || TSCSocket.IsConnected())
                {
                    Trace.WriteLine(String.Format("connected status TSI:{0}  TSC:{1}", TSISocket.IsConnected().ToString(), TSCSocket.IsConnected().ToString()));
                    // Stop both sockets and the scheduler
                    this.Disconnect();
                }
            }

            // The -= and += pairs below leave exactly one subscription of each handler on the new
            // sockets.
            TSISocket = new Network();
            TSCSocket = new Network();

#region Socket Event Handle
            TSISocket.OnConnect -= new NetworkConnectEventHandler(TSISocket_OnConnect);
            TSISocket.OnConnectFailed -= new ConnectEventHandler(TSISocket_OnConnectFailed);
            TSISocket.OnDisconnect -= new NetworkConnectEventHandler(TSISocket_OnDisconnect);
            TSISocket.OnSignedIn -= new NetworkConnectEventHandler(TSISocket_OnSignedIn);
            TSISocket.OnReceive -= new ReceiveDataEventHandler(TSISocket_OnReceive);

            TSISocket.OnConnect += new NetworkConnectEventHandler(TSISocket_OnConnect);
            TSISocket.OnConnectFailed += new ConnectEventHandler(TSISocket_OnConnectFailed);
            TSISocket.OnDisconnect += new NetworkConnectEventHandler(TSISocket_OnDisconnect);
            TSISocket.OnSignedIn += new NetworkConnectEventHandler(TSISocket_OnSignedIn);
            TSISocket.OnReceive += new ReceiveDataEventHandler(TSISocket_OnReceive);
            TSISocket.Name = "TSINet Socket";

            TSCSocket.OnConnect -= new NetworkConnectEventHandler(TSCSocket_OnConnect);
            TSCSocket.OnConnectFailed -= new ConnectEventHandler(TSCSocket_OnConnectFailed);
            TSCSocket.OnDisconnect -= new NetworkConnectEventHandler(TSCSocket_OnDisconnect);
            TSCSocket.OnReceive -= new ReceiveDataEventHandler(TSCSocket_OnReceive);

            TSCSocket.OnConnect += new NetworkConnectEventHandler(TSCSocket_OnConnect);
            TSCSocket.OnConnectFailed += new ConnectEventHandler(TSCSocket_OnConnectFailed);
            TSCSocket.OnDisconnect += new NetworkConnectEventHandler(TSCSocket_OnDisconnect);
            TSCSocket.OnReceive += new ReceiveDataEventHandler(TSCSocket_OnReceive);
            TSCSocket.Name = "TSCNet Socket";
#endregion


            // The old scheduler is detached from scheduler_Disconnect so it can no longer call it;
            // its thread is stopped and joined before the replacement is created.
            if (scheduler != null)
            {
                scheduler.Disconnect -= new MessageScheduler.DisconnectHandler(scheduler_Disconnect);
                if ((t_SchedulerRun != null) && (t_SchedulerRun.IsAlive == true))
                {
                    scheduler.Stop();
                    // Join blocks the caller until the old scheduler loop ends, so the old and new
                    // loops do not overlap.
                    t_SchedulerRun.Join();
                }
                scheduler = null;
            }

            scheduler = new MessageScheduler(this);
            scheduler.Disconnect += new MessageScheduler.DisconnectHandler(scheduler_Disconnect);

            // The scheduler loop runs on a dedicated thread started with the scheduler's init
            // object; Disconnect and both OnConnect handlers check this thread's IsAlive before
            // queuing work.
            t_SchedulerRun = new Thread(new ParameterizedThreadStart(MessageScheduler.MessageSchedulerRun));
            t_SchedulerRun.Start(scheduler.GetInitObject());

            // Keep-alive on the TSI link schedules a ping and on the console link re-registers the
            // console, both through the scheduler, which is why the scheduler is built before the
            // sockets connect.
            TSISocket.SetKeepAliveCommand(scheduler.SchedulePing);
            TSCSocket.SetKeepAliveCommand(scheduler.ScheduleRegisterConsole);
            
            // The IPAddress type used here is built from the property text and validates it; an
            // invalid address leaves both sockets created but unconnected, and no failure event is
            // raised.
            IPAddress ip = new IPAddress(IPAddress);
            if (ip.IsValidAddress())
            {
                // Start both network processes
                TSISocket.Connect(IPAddress, Config.TSIConnectPort,ExtPortConnectCallback);
                TSCSocket.Connect(IPAddress, Config.TSCNetConnectPort, null);
            }

            // Runs even when the address was invalid, so backup state follows the Backup flag
            // after every Connect.
            RunBackupQuery();
      }

        /// <summary>
        /// Stops the scheduler that raised the event, clears every live GPI and UMD indicator,
        /// removes this unit from the connection list and refreshes the menu; WaitForDisconnect
        /// performs the same UI reset.
        /// </summary>
        void scheduler_Disconnect(object sender, DisconnectEventArgs e)
        {
            if (sender != null)
                ((MessageScheduler)sender).Stop();

            //In order to prevent disconnect hang up by some cause,
            // The UI status has been reset to prevent the side efect by hang.
            Trace.Write("Clearing output status in UI");

            frmTallySystem.mainFormControl.ResetGPIInputStatusInTreeList();
            frmTallySystem.mainFormControl.ResetGPIOutputStatusInTreeList();
            frmTallySystem.mainFormControl.ResetGPIOutputStatus();
            frmTallySystem.mainFormControl.ResetUMDLiveDisplayStatus();
            frmTallySystem.mainFormControl.ResetGPILiveDisplayColumn();
            frmTallySystem.mainFormControl.currentTSIConnections.RemoveConnection(this);
            frmTallySystem.mainFormControl.UpdateConnectionMenu();
        }
        #region DISCOVERY
        //TCP Backup Query
        public void TCPBackupQuery_Handler(object sender, DiscoveredTSIEventArgs e)
        {
            // A null event argument counts as failure. On failure the backup fields are reset and,
            // if UDP or auto querying is configured, a UDP query starts; the protocol text is not
            // touched in that case until the UDP result handler sets it.
            if (!BackupQueryInfoUpdate(e))
            {
                BackupQueryStatusInit();

                if (Config.UDPBackupQuery || Config.autoBackupQuery)
                {
                    //If fails, go to UDP process
                    RunUdpBackupQuery();
                }
                else
                {
                    BackupProtocolUsed = "Fail TCP/IP";
                }
            }
            else
            {
                BackupProtocolUsed = "TCP/IP";
            }

            //Update toolbar
            frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();

        }

        /// <summary>
        /// Result handler for UDP discovery; it mirrors the TCP handler but has no further
        /// fallback, so a failure records Fail UDP.
        /// </summary>
        public void _tsiDiscovery_DiscoveredTSI(object sender, DiscoveredTSIEventArgs e)
        {
            if (!BackupQueryInfoUpdate(e))
            {
                BackupQueryStatusInit();
                BackupProtocolUsed = "Fail UDP";
            }
            else
            {
                BackupProtocolUsed = "UDP";
            }

                //Update toolbar
                frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();
        }

        /// <summary>
        /// The result handler is detached first so discovery replies no longer reach this unit,
        /// then a running discovery is stopped and the caller blocks until the returned task
        /// finishes. Errors are logged, not rethrown.
        /// </summary>
        public void StopTSIDiscoveryProcess()
        {
            //Stop any UDP process if running before the new process
            try
            {
                if (_tsiDiscovery != null)
                {
                    _tsiDiscovery.DiscoveredTSI -= new DiscoveredTSIHandler(_tsiDiscovery_DiscoveredTSI);

                    if (_tsiDiscovery.IsRunning())
                    {
                        // Stop can return null; only a returned task is waited on.
                        var t = _tsiDiscovery.Stop();
                        if (t != null) t.Wait();                        
                    }
                }

                //Update toolbar
                frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
                Trace.Write("Stopping TSI Discovery Fail :" + ex.Message);
            }
        }

        /// <summary>
        /// Detaches the handler and drops the reference; no stop call is made on the query object,
        /// so any reply it still produces no longer reaches this unit.
        /// </summary>
        public void StopTcpBackupQueryProcess()
        {
            //Stop any TCP process if running before the new process
            try
            {
                if (_tcpBackupQuery != null)
                {
                    _tcpBackupQuery.TCPReceived -= new DiscoveredTSIHandler(TCPBackupQuery_Handler);
                    _tcpBackupQuery = null;
                    frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();
                    Trace.Write("Stop any TCP Query");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
                Trace.Write("Stopping TCP Query Fail :" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Relies on Connect having created t_SchedulerRun. If that thread has ended, nothing is
        /// queued and only the TCP query is stopped; otherwise it queues, in order, a flush,
        /// unregistering the ID, unregistering the console and a wait-then-disconnect, so the unit
        /// is told before the links close. WaitForDisconnect is the call that waits for the links
        /// to drop.
        /// </summary>
        public void Disconnect()
        {
            Trace.Write("Call TSISystem Disconnect()");
            if (t_SchedulerRun.IsAlive)
            {
                //Adding OnDisconnect detach() so there will be no unnecessary disconnect scheduled
                // Do not allow TSI or TSCNet socket to reschedule network disconnect on close
                TSISocket.OnDisconnect -= new NetworkConnectEventHandler(TSISocket_OnDisconnect);
                TSCSocket.OnDisconnect -= new NetworkConnectEventHandler(TSCSocket_OnDisconnect);
                // Same as StopScheduler() from MessageScheduler.cs class
                scheduler.FlushMessageScheduler();
                scheduler.ScheduleUnRegisterID();
                scheduler.ScheduleUnRegisterConsole();
                scheduler.ScheduleWaitToDisconnectNetwork();
            }
            StopTcpBackupQueryProcess();
        }

        /// <summary>
        /// Spins on IsConnected until the console link reports closed, then signals the first wait
        /// handle in the task state.
        /// </summary>
        private static void WaitTSCNetDisconnect(Object state)
        {
            TSIDisconnectTask t = (TSIDisconnectTask)state;

            // Wait indefinitely until disconnected from TSCNet
            while (t.TSCSocket.IsConnected()) 
            { }

            // Note that TSCNet disconnected and stop blocking main thread
            ((AutoResetEvent)t.waitHandles[0]).Set();
        }

        /// <summary>
        /// Spins on IsConnected until the TSI link reports closed, then signals the first wait
        /// handle in the task state.
        /// </summary>
        private static void WaitTSINetDisconnect(Object state)
        {
            TSIDisconnectTask t = (TSIDisconnectTask)state;

            // Wait indefinitely until diconnected from TSINet
            while (t.TSISocket.IsConnected()) 
            { }

            // Note that TSINet disconnected and stop blocking main thread
            ((AutoResetEvent)t.waitHandles[0]).Set();
        }

        /// <summary>
        /// Spins until neither socket reports connected, treating a null socket as closed, then
        /// signals the first wait handle; WaitForDisconnect queues this on the thread pool.
        /// </summary>
        private static void WaitEXTPandTSCNetDisconnect(Object state)
        {
            TSIDisconnectTask t = (TSIDisconnectTask)state;

            // Wait indefinitely until diconnected from TSINet and TSCNet
            while ((t.TSISocket != null && t.TSISocket.IsConnected()) || (t.TSCSocket != null && t.TSCSocket.IsConnected()))
            { }

            // Note that both sockets disconnected and stop blocking main thread
            ((AutoResetEvent)t.waitHandles[0]).Set();
        }

        // Wait for both TSCNet and TSINet to disconnect, or timeout, and then "Set" local waithandle
        public void WaitForDisconnect()
        {

            //Keep in mind the TSISystem.WaitForDisconnect() would totally kill the client if it is not connected.
            if (TSISocket != null)
            {
                // Both sockets reach the worker through the task state, and its first wait handle
                // is the one the worker sets when they close.
                TSIDisconnectTask taskState = new TSIDisconnectTask(TSISocket, TSCSocket);

                Trace.Write("WaitForDisconnect()::Waiting for TSI to disconnect or time-out in 5 seconds...");

                ThreadPool.QueueUserWorkItem(WaitEXTPandTSCNetDisconnect, taskState);

                // Note that we're blocking the calling thread (usually the GUI's main thread) and waiting here.

                // Stay blocked for maximum 5 seconds.
                if (!WaitHandle.WaitAll(taskState.waitHandles, 5000))
                {
                    // WaitAll returned false after 5000 ms, so the sockets are closed from
                    // underneath: through the TcpClient's Client socket when it exists, otherwise
                    // through the TcpClient itself. The console socket is closed only when
                    // TSCSocket is not null.
                    Trace.Write("WaitForDisconnect()::Timed-out while waiting for EXTP and/or TSCNet sockets to close.  Forcing close now.");

                    if (taskState.TSISocket.TCPClient.Client != null) 
                        taskState.TSISocket.TCPClient.Client.Close();
                    else 
                        taskState.TSISocket.TCPClient.Close();

                    if (TSCSocket != null)
                    {
                        if (taskState.TSCSocket.TCPClient.Client != null)
                            taskState.TSCSocket.TCPClient.Client.Close();
                        else
                            taskState.TSCSocket.TCPClient.Close();
                    }
                }
                else
                    Trace.Write("WaitForDisconnect()::EXTP and TSCNet sockets disconnected.  No longer waiting.");
            }

            // Stop any network threads (should have already been stopped by this point
            if (TSISocket != null)
                TSISocket.Stop();
            if (TSCSocket != null)
                TSCSocket.Stop();
            // The scheduler is stopped after both sockets, whether the wait succeeded or timed
            // out.
            if (scheduler != null)
            {
                scheduler.Stop();
            }

            //In order to prevent disconnect hang up by some cause,
            // The UI status has been reset to prevent the side efect by hang.
            Trace.Write("Clearing output status in UI");

            // Clears live GPI input and output status, UMD live text and the GPI live column, then
            // drops this unit from the open connections and rebuilds the connection menu.
            frmTallySystem.mainFormControl.ResetGPIInputStatusInTreeList();
            frmTallySystem.mainFormControl.ResetGPIOutputStatusInTreeList();
            frmTallySystem.mainFormControl.ResetGPIOutputStatus();
            frmTallySystem.mainFormControl.ResetUMDLiveDisplayStatus();
            frmTallySystem.mainFormControl.ResetGPILiveDisplayColumn();
            frmTallySystem.mainFormControl.currentTSIConnections.RemoveConnection(this);
            frmTallySystem.mainFormControl.UpdateConnectionMenu();
        }

        /// <summary>
        /// With Backup on, TCP is tried whenever TCP or auto querying is set, and UDP only when TCP
        /// is off and UDP is on; auto already passes the TCP test, so it never reaches the UDP
        /// branch here, though a failed TCP reply can still lead to UDP. With Backup off, UDP
        /// discovery is stopped and only the validation status is reset, so config status and file
        /// names keep their last values.
        /// </summary>
        public void RunBackupQuery()
        {
            if (_backup)
            {
                Trace.Write("Backup mode is enabled");
                BackupQueryStatusInit();

                if (Config.TCPBackupQuery || Config.autoBackupQuery)
                    RunTcpBackupQuery();
                else if (Config.UDPBackupQuery || Config.autoBackupQuery)
                    RunUdpBackupQuery();

            }
            else
            {
                Trace.Write("Backup mode is disabled");
                StopTSIDiscoveryProcess();
                _backupValidateStatus = new List<FileControlActionValidateStatus> { FileControlActionValidateStatus.NONE };
            }
        }

        /// <summary>
        /// Any earlier TCP query is detached first, so at most one TCP query handler is attached to
        /// this unit at a time.
        /// </summary>
        private void RunTcpBackupQuery()
        {
            StopTcpBackupQueryProcess();

            Trace.Write("TCP/IP Backup Query Process Started");
            _tcpBackupQuery = new TSIDiscoveryTCP(IPAddress);
            _tcpBackupQuery.TCPReceived += new DiscoveredTSIHandler(TCPBackupQuery_Handler);
            _tcpBackupQuery.StartQuery(false);
        }

        /// <summary>
        /// Discovery is created on first use and reused. StopTSIDiscoveryProcess detaches the
        /// handler before it is attached again, so subscriptions do not pile up. Only an address
        /// that passes IsValidOctetAddress starts a query; otherwise nothing is sent, no result
        /// handler runs and the validation status stays at NONE.
        /// </summary>
        private void RunUdpBackupQuery()
        {
            if (_tsiDiscovery == null)
                _tsiDiscovery = new TSIDiscovery();
            StopTSIDiscoveryProcess();

            Trace.Write("UDP Backup Query Process Started");
            _backupValidateStatus = new List<FileControlActionValidateStatus> { FileControlActionValidateStatus.NONE };


            // IP-Address format feature
            IPAddress ipAddr = new IPAddress(IPAddress);
            if (ipAddr.IsValidOctetAddress())
            {
                _tsiDiscovery.DiscoveredTSI += new DiscoveredTSIHandler(_tsiDiscovery_DiscoveredTSI);

                Trace.Write("UDP Backup Query Process Started");
                _tsiDiscovery.StartSingleQuery(ipAddr.GetOctetAddress(), true);
            }


        }

        /// <summary>
        /// Defaults held whenever no valid backup information is present: one NONE validation
        /// status, one UNKNOWN config status and no file names.
        /// </summary>
        private void BackupQueryStatusInit()
        {
            _backupValidateStatus = new List<FileControlActionValidateStatus> { FileControlActionValidateStatus.NONE };
            _backupConfigStatus = new List<ConfigStatus> { ConfigStatus.UNKNOWN };
            _validatedBackupFile = new List<string>();
        }

        /// <summary>
        /// Returns false only for a null argument. Otherwise disk space and communication status
        /// are always copied, and the backup lists are taken from the reply only for a VALIDATE
        /// action on a console backup or multi-file console backup; any other reply resets them to
        /// defaults but still returns true.
        /// </summary>
        private bool BackupQueryInfoUpdate(DiscoveredTSIEventArgs e)
        {
            if (e == null)
            {
                return false;
            }
            else
            {
                _curTSIFreeSpace = e.TSIDiscoveryInfo.RemainingDiskSpace;
                _curTSITotalSpace = e.TSIDiscoveryInfo.TotalDiskSpace;

                _udpComMsg = e.TSIDiscoveryInfo.UDPComStatus;
                _udpComErrorFlag = e.TSIDiscoveryInfo.isUDPComError;

                // Refactored to handle multiple console backups
                if (((e.TSIDiscoveryInfo.FileControlClass == FileControlClass.CONSOLE_BACKUP) 
                    || (e.TSIDiscoveryInfo.FileControlClass == FileControlClass.CONSOLE_MULTI_FILE_BACKUP))
                    && (e.TSIDiscoveryInfo.FileControlAction == FileControlAction.VALIDATE))
                {
                    _backupValidateStatus = e.TSIDiscoveryInfo.FileControlValidatedStatus;
                    _backupConfigStatus = e.TSIDiscoveryInfo.ConfigStatus;
                    _validatedBackupFile = e.TSIDiscoveryInfo.BackupFileNames;
                }
                else
                {
                    BackupQueryStatusInit();
                }
                return true;
            }

        }

        /// <summary>
        /// Decodes TSI link text by prefix and exact length, and anything else is only logged. A
        /// 6-character ZPING counts as a heartbeat, a 13-character YR sets the date and a
        /// 15-character TR sets the time and timecode flags.
        /// </summary>
        private void TSISocket_OnReceive(object sender, ReceiveEventArgs e)
        {
            Trace.Write("TSI (" + Name + "): Received TSI data of length " + e.ReceivedData.Length + ":");
            Trace.WriteBytes(e.ReceivedData);

            string asciiData = Encoding.Default.GetString(e.ReceivedData);
            if (asciiData.StartsWith("ZPING") && (asciiData.Length == 6))
            {
                _hbDataCount++;
            }
            else if (asciiData.StartsWith("YR") && (asciiData.Length == 13))
            {
                // YR layout: character 2 is the hex date mode, 3 to 6 the year, 7 to 8 the month
                // and 9 to 10 the day; the last two characters are not read. Int32.Parse and the
                // DateTime constructor throw on non-digits or an impossible date.
                int dateMode = Int32.Parse(asciiData.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                _timeCodeDateMode = dateMode;
                int year = Int32.Parse(asciiData.Substring(3, 4));
                int month = Int32.Parse(asciiData.Substring(7, 2));
                int day = Int32.Parse(asciiData.Substring(9, 2));
                _clockDate = new DateTime(year, month, day);
                // Setting Interval on a running System.Timers.Timer restarts its countdown, so
                // each clock message pushes the 5 second deadline back; setting Enabled restarts
                // the one-shot timer after it has fired.
                _clockSyncCheck.Interval = 5000;
                if (!_clockSyncCheck.Enabled)
                    _clockSyncCheck.Enabled = true;
                _clockInSync = true;
                this.ReceivedClockDateFromTSI = true;
            }
            else if (asciiData.StartsWith("TR") && (asciiData.Length == 15))
            {
                //Ex: "TRA30409051632"
                String t_cmdConfigurationValue = asciiData.Substring(2, 1); //Command Configuration Byte
                // Bits of the hex configuration digit: 0x01 is sync to internal clock, 0x02 hold
                // on fault and 0x04 compensate decode delay. Digit 5, binary 0101, makes sync and
                // compensate true and hold false.
                int t_decodedCCV = Int32.Parse(t_cmdConfigurationValue, System.Globalization.NumberStyles.HexNumber);

                _timeCodeSyncToInternalClock = ((t_decodedCCV & 0x01) == 0x01);
                _timeCodeHoldOnFault = ((t_decodedCCV & 0x02) == 0x02);
                _timeCodeCompensateDecodeDelay = ((t_decodedCCV & 0x04) == 0x04);

				#region CPTC Setting
				String t_cptcSettingValue = asciiData.Substring(3, 1); //CPTC Setting Value
				// The reference counts as good only when the CPTC digit is exactly 1; any other
				// hex value, such as 3, reads as not good.
				int t_decodedCPTCV = Int32.Parse(t_cptcSettingValue, System.Globalization.NumberStyles.HexNumber);

				_timeCodeReferenceGood = t_decodedCPTCV == 0x01;
				#endregion

                // Time fields sit at 4 to 5 hours, 6 to 7 minutes, 8 to 9 seconds, 10 to 11 frames
                // and 12 to 13 half frames, with one added to the half-frame value. The date comes
                // from the last YR message, so a TR before any YR uses the date taken at
                // construction.
                int hours = Int32.Parse(asciiData.Substring(4, 2));
                int minutes = Int32.Parse(asciiData.Substring(6, 2));
                int seconds = Int32.Parse(asciiData.Substring(8, 2));
                int frames = Int32.Parse(asciiData.Substring(10, 2));
                int halfframes = Int32.Parse(asciiData.Substring(12, 2)) + 1;
                _clockTime = new TCTime(_clockDate.Year, _clockDate.Month, _clockDate.Day, hours, minutes, seconds, frames, halfframes);
                _clockSyncCheck.Interval = 5000;
                if (!_clockSyncCheck.Enabled)
                    _clockSyncCheck.Enabled = true;
                _clockInSync = true;
                this.ReceivedClockTimeFromTSI = true;
            }

        }

        private void TSISocket_OnSignedIn(object sender, NetworkEventArgs e)
        {
        }

        /// <summary>
        /// A failure on either link stops the scheduler and both sockets, then raises
        /// OnConnectFailed with this unit as sender; the TSI link handler below does the same.
        /// </summary>
        private void TSCSocket_OnConnectFailed(object sender, EventArgs e)
        {
            if (scheduler != null)
            {
                Trace.Write("TSI (" + Name + "): Unable to connect over TSCNet.  Shutting down TSINet connections.");
                scheduler.Stop();
            }

            if (TSCSocket != null)
                TSCSocket.Stop();
            if (TSISocket != null)
                TSISocket.Stop();
            
            // We failed to connect.  Raise an event so the owner of this TSI knows to abort
            if (OnConnectFailed != null)
                OnConnectFailed(this, new EventArgs());
        }

        private void TSISocket_OnConnectFailed(object sender, EventArgs e)
        {
            if (scheduler != null)
            {
                Trace.Write("TSI (" + Name + "): Unable to connect over TSINet.  Shutting down TSCNet connections.");
                scheduler.Stop();
            }

            if (TSCSocket != null)
                TSCSocket.Stop();
            if (TSISocket != null)
                TSISocket.Stop();

            // We failed to connect.  Raise an event so the owner of this TSI knows to abort
            if (OnConnectFailed != null)
                OnConnectFailed(this, new EventArgs());

        }

        /// <summary>
        /// Losing the TSI link queues a network disconnect so the console link closes too;
        /// Disconnect detaches this handler before a planned shutdown so it does not queue a second
        /// one.
        /// </summary>
        private void TSISocket_OnDisconnect(object sender, NetworkEventArgs e)
        {
            frmTallySystem.mainFormControl.UpdateConnectionMenu();
            Trace.Write("TSI (" + Name + "): TSINet connection disconnected.  Also disconnecting TSCNet.");
            scheduler.ScheduleDisconnectNetwork();

        }

        /// <summary>
        /// Counters restart at zero for each new TSI link connection, and registering the ID is
        /// queued only while the scheduler thread is alive.
        /// </summary>
        private void TSISocket_OnConnect(object sender, NetworkEventArgs e)
        {
            Trace.Write("event: tsisocket_onconnect");
            frmTallySystem.mainFormControl.UpdateConnectionMenu();

            _hbDataCount = 0;
            _rxDataCount = 0;

            Trace.Write("TSI (" + Name + "): Connection established on TSINet");
            if (t_SchedulerRun.IsAlive)
            {
                Trace.Write("TSI (" + Name + "): Scheduling register ID");
                scheduler.ScheduleRegisterID();  // Needed for signed-in: TSINet now connected and signed in
            }
        }

        /// <summary>
        /// Every console message raises the received count before parsing. SR messages carry UMD
        /// text, and the target is searched among UMD devices, then GPI output circuits, then
        /// control panel LEDs; GR messages carry GPI input state for the tree view. Exceptions
        /// inside the try are logged and swallowed, while ParseMessage runs before the try.
        /// </summary>
        private void TSCSocket_OnReceive(object sender, ReceiveEventArgs e)
        {
            Trace.Write("TSI (" + Name + "): Received console data of length " + e.ReceivedData.Length + ":");
            Trace.WriteBytes(e.ReceivedData);
            // Handle updates to UMD/GPI output states

            _rxDataCount++;

            ConsoleMessage.ConsoleMessageStruct tcd = ConsoleMessage.ParseMessage(e.ReceivedData);
            try
            {
                if (tcd.messageType == ConsoleMessage.ConsoleMessageType.SR)
                {
                    ConsoleMessage.UMDDeviceMsgStruct tcdd = (ConsoleMessage.UMDDeviceMsgStruct)tcd.messageData;
                    if (tcdd._validDevice)
                    {
                        // The section defaults to 1 when the message section is not numeric; the
                        // SVXV and DVXV4 branches below may replace it.
                        int sectionID = Utils.IsNumeric(tcdd._section) ? Convert.ToInt32(tcdd._section) : 1;
                        string serialNumber = tcdd._serialNumber;

                        string groupName = null;
                        string portPrefix = null;
                        string tmpDisplayName = null;
                        StatusDeviceTypes ddType = StatusDeviceTypes.UT_NONE;
                        UMDDevice tssdD = null;
                        PortDevice portDev = null;
                        StatusDeviceTemplate.StatusDeviceInfo ddInfo = null;

                        // A display name of the form prefix::name is split; the prefix later
                        // selects a port or group, and for some device kinds the bare name
                        // replaces the full name for the lookups that follow.
                        if (tcdd._displayName.Contains("::"))
                        {
                            int ixpref = tcdd._displayName.IndexOf("::");
                            portPrefix = tcdd._displayName.Substring(0, ixpref);
                            tmpDisplayName = tcdd._displayName.Substring(ixpref + 2);

                            tssdD = Tables.GetUMDDevice(tmpDisplayName);
                            if (tssdD != null && tssdD.Port != null)
                            {
                                ddInfo = tssdD.Port.GetStatusDeviceInfo();
                                ddType = (StatusDeviceTypes)tssdD.Port.GetStatusDeviceInfo().LegacyDeviceIndex;

                                // For SVXV types the part after :: is itself the section number,
                                // so a name ending in ::2 selects section 2; a non-numeric part
                                // makes Convert throw into the catch.
                                if (ddType == StatusDeviceTypes.UT_SVXV || ddType == StatusDeviceTypes.UT_SVXVN)
                                {
                                    tcdd._displayName = tmpDisplayName;
                                    sectionID = Convert.ToInt32(tcdd._displayName);
                                }
                                else if (ddInfo.IsScreenDevice || ddInfo.UseGroupName || ddInfo.UsePortPrefixInName)
                                {
                                    tcdd._displayName = tmpDisplayName;
                                }

                            }
                        }

                        // The second lookup uses the possibly shortened display name; if no UMD
                        // device with a port is found, the name is tried as a GPI output and then
                        // as a control panel LED.
                        tssdD = Tables.GetUMDDevice(tcdd._displayName);
                        if (tssdD != null && tssdD.Port != null)
                        {
                            ddInfo = tssdD.Port.GetStatusDeviceInfo();
                            if (ddInfo != null)
                                ddType = (StatusDeviceTypes)ddInfo.LegacyDeviceIndex;
                            serialNumber = tcdd._serialNumber;

                            // For DVXV4 a final serial letter A to D, in either case, gives the
                            // section after ToUpper: C is 67, and 67 - 65 + 1 = 3.
                            if (ddType == StatusDeviceTypes.UT_DVXV4)
                            {
                                if (tcdd._serialNumber.Length > 0)
                                {
                                    if (tcdd._serialNumber.EndsWith("A", StringComparison.OrdinalIgnoreCase) || tcdd._serialNumber.EndsWith("B", StringComparison.OrdinalIgnoreCase)
                                        || tcdd._serialNumber.EndsWith("C", StringComparison.OrdinalIgnoreCase) || tcdd._serialNumber.EndsWith("D", StringComparison.OrdinalIgnoreCase))
                                    {
                                        string charVal = tcdd._serialNumber[tcdd._serialNumber.Length - 1].ToString().ToUpper();
                                        sectionID = (int)charVal[0] - 65 + 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            int outVal = 0;
                            // Now see if message is for an output circuit
                            foreach (GPIOutputUnit gpi in Tables.gpiOutList)
                            {
                                // GPI outputs are looked up as unit name::display name, scanning
                                // the units in list order.
                                GPIOutput gpiLedDevice = Tables.GetGPIOutput(gpi.Name + "::" + tcdd._displayName);
                                if (gpiLedDevice != null)
                                {
                                    // Control text sets the LED: a number above 0 turns it on in
                                    // its display color, 0 or below turns it off, blank text turns
                                    // it off and any other text turns it on. Empty text changes
                                    // nothing and skips the grid and tree updates.
                                    if (!String.IsNullOrEmpty(tcdd._controlText))
                                    {
                                        if (Utils.IsNumeric(tcdd._controlText))
                                        {
                                            outVal = Convert.ToInt32(tcdd._controlText);
                                            if (outVal > 0)
                                            {
                                                gpiLedDevice.LiveDisplay = new LiveStatus(true, gpiLedDevice.DisplayColor);
                                            }
                                            else
                                            {
                                                gpiLedDevice.LiveDisplay = new LiveStatus(false);
                                            }
                                        }
                                        else if (String.IsNullOrWhiteSpace(tcdd._controlText))
                                        {
                                            gpiLedDevice.LiveDisplay = new LiveStatus(false);
                                        }
                                        else
                                        {
                                            gpiLedDevice.LiveDisplay = new LiveStatus(true, gpiLedDevice.DisplayColor);
                                        }

                                        frmTallySystem.GetGridView(GridType.GPI_OUTPUT).Invalidate();
                                        frmTallySystem.mainFormControl.SetGPIOutputStatusInTreeView(
                                            tcdd._tsiID,
                                            gpi.Name,
                                            tcdd._portIdx,
                                            gpiLedDevice.Name,
                                            gpiLedDevice.DisplayColor,
                                            gpiLedDevice.LiveDisplay.IsOn);
                                    }

                                    // Returns on the first matching output even when the text was
                                    // empty, so no UMD device or control panel LED is updated for
                                    // this message.
                                    return;
                                }
                            }

                            outVal = 0;
                            foreach (CPanel cp in Tables.controlPanelList)
                            {
                                // Same rules as the GPI output loop, applied to control panel LEDs
                                // named panel name::display name, again returning on the first
                                // match.
                                CPanelLED cpLedDevice = Tables.GetLEDOutput(cp.Name + "::" + tcdd._displayName);
                                if (cpLedDevice != null)
                                {
                                    if (!String.IsNullOrEmpty(tcdd._controlText))
                                    {
                                        if (Utils.IsNumeric(tcdd._controlText))
                                        {
                                            outVal = Convert.ToInt32(tcdd._controlText);
                                            if (outVal > 0)
                                            {
                                                cpLedDevice.LiveDisplay = new LiveStatus(true, cpLedDevice.DisplayColor);
                                            }
                                            else
                                            {
                                                cpLedDevice.LiveDisplay = new LiveStatus(false);
                                            }
                                        }
                                        else if (String.IsNullOrWhiteSpace(tcdd._controlText))
                                        {
                                            cpLedDevice.LiveDisplay = new LiveStatus(false);
                                        }
                                        else
                                        {
                                            cpLedDevice.LiveDisplay = new LiveStatus(true, cpLedDevice.DisplayColor);
                                        }

                                        frmTallySystem.GetGridView(GridType.GPI_OUTPUT).Invalidate();
                                        frmTallySystem.mainFormControl.SetGPIOutputStatusInTreeView(
                                            tcdd._tsiID,
                                            cpLedDevice.ControlPanel.Name,
                                            tcdd._portIdx,
                                            cpLedDevice.Name,
                                            cpLedDevice.DisplayColor,
                                            cpLedDevice.LiveDisplay.IsOn);
                                    }

                                    return;
                                }
                            }

                        }


                        //Updated to proper port device searching for name
                        if (ddInfo != null)
                        {
                            // The final UMD lookup uses port, serial number and section. Screen
                            // devices use the port named by the prefix; group-name devices use the
                            // first UMD port whose group matches and holds the device; other
                            // devices, or no device info, fall back to a lookup by display name.
                            if (ddInfo.IsScreenDevice)
                            {
                                portDev = PortDeviceList.GetPortDevice(portPrefix, PortDeviceType.UMD);
                                tssdD = Tables.GetUMDDevice(portDev, serialNumber, sectionID);
                            }
                            else if (ddInfo.UseGroupName)
                            {
                                // With no prefix the group search is skipped and the display name
                                // lookup is used instead.
                                groupName = portPrefix;
                                if (!string.IsNullOrEmpty(groupName))
                                {
                                    foreach (PortDevice p in PortDeviceList.umdPortDeviceList)
                                    {
                                        if (p.VIPGroupName == groupName)
                                        {
                                            portDev = p;
                                            tssdD = Tables.GetUMDDevice(portDev, serialNumber, sectionID);
                                            if (tssdD != null)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                    tssdD = Tables.GetUMDDevice(tcdd._displayName, serialNumber, sectionID);
                            }
                            else
                            {
                                tssdD = Tables.GetUMDDevice(tcdd._displayName, serialNumber, sectionID);
                            }
                        }
                        else
                        {
                            tssdD = Tables.GetUMDDevice(tcdd._displayName, serialNumber, sectionID);
                        }
                    
                        if (tssdD != null)
                        {
                            // An existing live display object is reused and pointed back at the
                            // device; otherwise a new one is created holding the new text.
                            if (tssdD.LiveDisplayContent != null)
                            {
                                tssdD.LiveDisplayContent.UMDDevice = tssdD;
                                tssdD.LiveDisplayContent.DisplayText = tcdd._controlText;
                            }
                            else
                                tssdD.LiveDisplayContent = new UMDDevice.UMDDeviceLiveDisplayObject(tssdD, tcdd._controlText);

                            frmTallySystem.GetGridView(GridType.UMD_DEVICE).Invalidate();

                            // Also check all monitor wall layouts for the changed UMD device
                            foreach (MonitorWall mw in Tables.monitorWallList)
                            {
                                // Each grid object is checked; display objects and quad objects
                                // match the updated device in different ways.
                                foreach (LayoutObject lo in mw.Layout.GridObjects)
                                {
                                    if (lo is DisplayObject)
                                    {
                                        // Display objects match on the same port and serial ID
                                        // rather than on object identity, and only sections 1, 2
                                        // and 3 are written.
                                        if (lo.ReferencedObject != null && 
                                            ((UMDDevice)lo.ReferencedObject).Port == tssdD.Port 
                                            && ((UMDDevice)lo.ReferencedObject).SerialID == tssdD.SerialID)
                                        {
                                            DisplayObject dobj = (DisplayObject)lo;

                                            ddInfo = tssdD.Port.GetStatusDeviceInfo();
                                            if (ddInfo != null)
                                            {
                                                if (((tcdd._section == "1"))
                                                    || (tcdd._section == "2")
                                                    || (tcdd._section == "3"))
                                                {
                                                    dobj.SetSectionText(Convert.ToInt32(tcdd._section), tcdd._controlText);
                                                }

                                            }
                                        }
                                    }
                                    else if (lo is Quad16x9Object)
                                    {
                                        Quad16x9Object qmonobj = (Quad16x9Object)lo;
                                        for (int psItemIdx = 0; psItemIdx < qmonobj.TotalObjects; psItemIdx++)
                                        {
                                            // Quad objects match the exact device instance; a
                                            // serial of two or more characters ending in uppercase
                                            // A to D picks section 1 to 4, so B gives 66 - 65 + 1
                                            // = 2, and the search stops at the first match.
                                            if (qmonobj.GetContainerItem(psItemIdx).displayObject.ReferencedObject == tssdD)
                                            {
                                                if (!string.IsNullOrEmpty(tcdd._serialNumber) && tcdd._serialNumber.Length >= 2)
                                                {
                                                    if (tcdd._serialNumber.EndsWith("A", StringComparison.OrdinalIgnoreCase) || tcdd._serialNumber.EndsWith("B", StringComparison.OrdinalIgnoreCase)
                                                        || tcdd._serialNumber.EndsWith("C", StringComparison.OrdinalIgnoreCase) || tcdd._serialNumber.EndsWith("D", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        qmonobj.SetSectionText((int)(tcdd._serialNumber[tcdd._serialNumber.Length - 1]) - 65 + 1, tcdd._controlText);
                                                        break;
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }

                            frmTallySystem.mainFormControl.MonitorWallLayoutGridInvalidate();
                        }
                    }
                    
                }
                else if (tcd.messageType == ConsoleMessage.ConsoleMessageType.GR)
                {
                    // A number above 0 or any non-empty non-numeric status marks the input active;
                    // 0, negative numbers, empty or null leave it inactive, so 1 and ON are active
                    // and 0 is not.
                    ConsoleMessage.GPIInputMsgStruct tcdd = (ConsoleMessage.GPIInputMsgStruct)tcd.messageData;

                    bool isActive = false;
                    if (Utils.IsNumeric(tcdd._status))
                    {
                        int val = Convert.ToInt32(tcdd._status);
                        if (val > 0)
                            isActive = true;
                    }
                    else if (!String.IsNullOrEmpty(tcdd._status))
                        isActive =true;

                    frmTallySystem.mainFormControl.SetGPIInputStatusInTreeView(tcdd._tsiID, tcdd._portIdx, tcdd._inputAddress, isActive);                    
                  }
               }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
            }
        }

        /// <summary>
        /// Losing the console link also brings down the TSI link through the scheduler.
        /// </summary>
        private void TSCSocket_OnDisconnect(object sender, NetworkEventArgs e)
        {
            frmTallySystem.mainFormControl.UpdateConnectionMenu();
            Trace.Write("TSI (" + Name + "): TSCNet connection disconnected.  Also disconnecting TSINet.");

            // Actually schedule this to occur NOW
            scheduler.ScheduleDisconnectNetwork();
        }

        /// <summary>
        /// Console registration is queued only while the scheduler thread runs; the keep-alive set
        /// up in Connect schedules it as well.
        /// </summary>
        private void TSCSocket_OnConnect(object sender, NetworkEventArgs e)
        {
            Trace.Write("event: tscsocket_onconnect");
            frmTallySystem.mainFormControl.UpdateConnectionMenu();

            Trace.Write("TSI (" + Name + "): Connection established on TSCNet");
            if (t_SchedulerRun.IsAlive)
            {
                Trace.Write("TSI (" + Name + "): Scheduling register console");
                scheduler.ScheduleRegisterConsole();
            }
        
        }

        private void tmr_LicenseCheck_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (t_SchedulerRun != null)
            {
                if (t_SchedulerRun.IsAlive)
                {
                    if (TSISocket.IsLoggedIn())
                    {
                    }
                }
            }

            
        }
        #region TSI Event Handler
        /// <summary>
        /// Raises OnConnectFailed with the given arguments when at least one handler is attached.
        /// </summary>
        protected virtual void ConnectFailedHandler(EventArgs e)
        {
            if (OnConnectFailed != null)
            {
                OnConnectFailed(this, e);
            }
        }
        #endregion


        /// <summary>
        /// Does nothing while the previous backup reports running or when Backup is off; otherwise
        /// the main form starts the job and returns the TSIBackup object kept for later checks.
        /// </summary>
        public void BackupConfiguration()
        {
            // Ignore backup requests if we think a previous one is still running
            if (_backupProcess != null)
            {
                if (_backupProcess.IsBackupRunning())
                {
                    Trace.Write("Call to BackupConfiguration(): A previous backup process is still running...");
                    return;
                }
            }

            if (Backup)
            {
                _backupProcess = frmTallySystem.mainFormControl.StartBackupAfterUpload(this);
            }

        }

        /// <summary>
        /// The reference is cleared in every case, so the next BackupConfiguration does not see an
        /// old job.
        /// </summary>
        public void StopBackupProcess()
        {
            if (_backupProcess != null)
                if (_backupProcess.IsBackupRunning()) 
                    _backupProcess.Stop();
            _backupProcess = null;
        }

        // V4211s take 512 bytes at an address.  They don't have a ParallelAddressBlock because if they did,
        // then there would be a way to configure up to 4096, and it doesn't work like that.
        // And currently the port *cannot* be configured on the TSIC either.
        // So, hunt for the next port with a block (hoping any others are ordered before this in array)
        public int CalculateV4211Size(PortDevice virt4211PD)
        {
            // The range starts at the port's numeric base address, or 0 if it has none, and spans
            // 512 addresses. Any other GPI port whose base falls inside the current range cuts the
            // end to just below that base, so the result is the gap up to the nearest higher port
            // whatever the list order. Base 100 with another port at 300 gives 300 - 1 - 100 + 1 =
            // 200; another port at 100 itself gives -1, as does a null port.
            int fromCalc = 0;
            int toCalc = 0 + 512 - 1;
            if (virt4211PD != null)
            {
                // Record beginning
                if (Utils.IsNumeric(virt4211PD.GPIBaseAddress))
                {
                    fromCalc = Convert.ToInt32(virt4211PD.GPIBaseAddress);
                    toCalc = fromCalc + 512 - 1;
                }
                foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList)
                {
                    if (pd != virt4211PD)
                    {
                        if (Utils.IsNumeric(pd.GPIBaseAddress))
                        {
                            int pdBase = Convert.ToInt32(pd.GPIBaseAddress);
                            if ((pdBase <= toCalc) && (pdBase >= fromCalc))
                                toCalc = pdBase - 1;
                        }
                    }
                }
                // Check port size for 0 or negative numbers
                if (toCalc < fromCalc)
                    return -1;
                else
                    return (toCalc - fromCalc + 1);
            }
            else
                return -1;
        }

        // Virtual GPI means vGPO ports only, doesn't include 4212, and only ones on *this* TSI
        public int CalculateVGPISize()
        {
            // 4211/vGPO and 4212 ports
            // 512 bytes each

            // Calculate which is lower address, to find the size available for
            //the other one.
            int a4212 = -1; int av4212 = -1; // starting addresses
            // a4212 and av4212 keep the last numeric block found for each kind among this unit's
            // ports, and max_port becomes the lowest of all those blocks, capped at 4096.
            int v4212size = 0;
            int max_port = 4096;
            foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList)
            {
                if (pd.TSISystem == this)
                {
                    if (pd.Type == PortDeviceType.PARALLEL_4212)
                    {
                        if (Utils.IsNumeric(pd.ParallelAddressBlock))
                        {
                            a4212 = Convert.ToInt32(pd.ParallelAddressBlock);
                            if (a4212 < max_port)
                                max_port = a4212;
                        }
                    }
                    else if (pd.Type == PortDeviceType.VIRTUAL_GPI_TCPIP)
                    {
                        if (Utils.IsNumeric(pd.ParallelAddressBlock))
                        {
                            av4212 = Convert.ToInt32(pd.ParallelAddressBlock);
                            if (av4212 < max_port)
                                max_port = av4212;
                        }
                    }
                }
            }

            // With both assigned and av above a, the size is 4096 - max_port - (av - a), so a 0
            // and av 512 give 4096 - 0 - 512 = 3584; otherwise it is a - av, so a 1024 and av 512
            // give 512. Only a 4212 block gives -1, only virtual blocks give 4096 - max_port, so a
            // single one at 2048 gives 2048, and none gives -1.
            if (a4212 >= 0)
            {
                if (av4212 >= 0)
                {
                    // Both are assigned
                    if (av4212 > a4212)
                        v4212size = 4096 - max_port - (av4212 - a4212);
                    else
                        v4212size = a4212 - av4212;
                }
                else
                {
                    // v4212 is assigned, but not virtual
                    v4212size = -1;
                }
            }
            else
            {
                if (av4212 >= 0)
                {
                    v4212size = 4096 - max_port;
                }
                else
                {
                    v4212size = -1;
                }
            }

            return v4212size;

        }
        #region TSI Backup and Configuration Request Handler

        /// <summary>
        /// Appends active, backup, interface and IP lines, each ending in CRLF, to the base entry
        /// text.
        /// </summary>
        public override string EntryInfo
        {
            get
            {
                return string.Format("{0}\r\nActive?: {1}\r\nBackup?: {2}\r\nInterface #: {3}\r\nIP Address: {4}\r\n",
                base.EntryInfo,
                Active.ToString(),
                Backup.ToString(),
                InterfaceNumber,
                IPAddress);
            }


        }

        #endregion

        #region IRT Clock Functions
        // Function to increment clock possibly by more than one tick
        // Used to track clock without Live IRT feed
        public void IncrementClockTime(int milliseconds)
        {
            // Advances the stored timecode and rebuilds the date from it, so crossing midnight
            // also moves ClockDate; ClockInSync is not changed here.
            _clockTime.AddMilliseconds(milliseconds);
            _clockDate = new DateTime(_clockTime.Year, _clockTime.Month, _clockTime.Day);
        }
        // Accessor methods for current IRT clock values
        public DateTime ClockDate { get { return _clockDate; } }
        public TCTime ClockTime { get { return _clockTime; } }

        // Knowledge that we're still in sync is cleared after 5 seconds of no data
        public bool ClockInSync { get { return _clockInSync; } set { _clockInSync = value; } }

        // Drawing from 518 Config Bytes command/cmd configuration bits
        public bool TCSyncToInternalClock { get { return _timeCodeSyncToInternalClock; } }
        public bool TCHoldOnPortFault { get { return _timeCodeHoldOnFault; } }
        public bool TCCompensateDecodeDelay { get { return _timeCodeCompensateDecodeDelay; } }
        public bool TCReferenceGood { get { return _timeCodeReferenceGood; } }
        public int TCDateMode { get { return _timeCodeDateMode; } }

        // Clock value not valid 
        public bool ReceivedClockTimeFromTSI { get { return _recvClockTimeFromTSI; } set { _recvClockTimeFromTSI=value; } }
        public bool ReceivedClockDateFromTSI { get { return _recvClockDateFromTSI; } set { _recvClockDateFromTSI = value; } }

        #endregion
    }
}
