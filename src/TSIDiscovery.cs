/*
 * Finds TSI units on the network over UDP, sends them configuration commands and turns their
 * replies into TSIDiscoveryInfo objects. TSIDiscovery holds one UDPNetwork, created by
 * InitializeUDP or StartSingleQuery, and a repeating timer that resends the discovery query either
 * as a broadcast or to one host; Stop tears both down. Every received datagram goes through
 * _udpNetwork_OnReceive to the static WhoIsOnlineReplyParser, which splits the control data into
 * hex-numbered fields and raises DiscoveredTSI only for replies it accepts. The static
 * single-query counter is shared by all instances: sends increment it and any reply or
 * notification resets it. TSIActiveMergeEntry separately converts an active-state choice to and
 * from a "name;STATE" metadata string.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Collections;
using TallyConsoleApplication.Communication;
using static TallyConsoleApplication.Communication.UDPProtocol;
using TallyConsoleApplication;
using System.IO;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Pairs a TSI name with an active-state choice. The choice is stored as its display text
    /// rather than as the enum, so GetActiveSetting is needed to get the enum back.
    /// </summary>
    public class TSIActiveMergeEntry
    {
        /// <summary>
        /// The numeric values index activeStateString, so the order of this enum and the order of
        /// that array must stay aligned.
        /// </summary>
        public enum TSIActiveStates {  SET_ACTIVE=0, IGNORE=1, SET_INACTIVE=2 };

        string _tsiName;
        string _activeSetting;

        /// <summary>
        /// Display texts, one per TSIActiveStates value in the same order; the metadata form uses
        /// the enum names, not these texts.
        /// </summary>
        static string[] activeStateString = { "Set to Active", "Ignore", "Set to Inactive" };

        /// <summary>
        /// A state outside 0 to 2 throws IndexOutOfRangeException from the array lookup.
        /// </summary>
        public TSIActiveMergeEntry(string name,TSIActiveStates state)
        {
            _tsiName = name;
            _activeSetting = activeStateString[(int)state];
        }

        public string TSIName
        {
            get
            {
                return _tsiName;
            }
            set
            {
                _tsiName = value;
            }
        }
        public string ActiveSetting
        {
            get
            {
                return _activeSetting;
            }
            set
            {
                _activeSetting = value;
            }
        }

        /// <summary>
        /// Maps a display text back to its state by exact comparison. Any text that matches neither
        /// of the first two texts, including null or a changed spelling, becomes SET_INACTIVE.
        /// </summary>
        public static TSIActiveStates GetActiveSetting(string activeSettingString)
        {
            if (activeSettingString == activeStateString[(int)TSIActiveStates.SET_ACTIVE]) return TSIActiveStates.SET_ACTIVE;
            else if (activeSettingString == activeStateString[(int)TSIActiveStates.IGNORE]) return TSIActiveStates.IGNORE;
            return TSIActiveStates.SET_INACTIVE;
        }

        /// <summary>
        /// Parses "name;STATE", where STATE is an enum name or its number; for example,
        /// "Cam1;IGNORE" gives name "Cam1" with ActiveSetting "Ignore". Only the first ';' splits,
        /// so the name cannot contain one. An empty name (";IGNORE"), a missing ';', an unknown
        /// state or a null input each yield null, and any exception is logged through Trace.
        /// </summary>
        public static TSIActiveMergeEntry ToActiveMergeEntryFromMetadataString(string metadataString)
        {
            try
            {
                int pos = metadataString.IndexOf(';');
                if (pos > 0)
                {
                    string name = metadataString.Substring(0, pos);
                    string activeSetting = metadataString.Substring(pos + 1);
                    TSIActiveStates activeState = (TSIActiveStates)Enum.Parse(typeof(TSIActiveStates), activeSetting);
                    return new TSIActiveMergeEntry(name, activeState);
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteException(ex);
            }
            return null;
        }

        /// <summary>
        /// Inverse of ToActiveMergeEntryFromMetadataString that writes the enum name, so an entry
        /// showing "Ignore" gives "Cam1;IGNORE". A null entry gives an empty string, and an
        /// ActiveSetting that is not one of the display texts is written as SET_INACTIVE.
        /// </summary>
        public static string ToMetadataStringExpression(TSIActiveMergeEntry entry)
        {
            string metadataString = "";
            if (entry != null)
            {
                metadataString += entry.TSIName + ";" + GetActiveSetting(entry.ActiveSetting).ToString();
            }
            return metadataString;
        }

    }

    /// <summary>
    /// One unit's parsed reply, or a synthetic no-reply report, as DiscoveredTSI subscribers see
    /// it. Fields absent from a reply stay null or keep their defaults.
    /// </summary>
    public class TSIDiscoveryInfo
    {
        string _unitID;
        string _ipAddress;
        string _subnet;
        string _gateway;
        string _macAddress;

        string _originIPAddress;

        List<string> _backupFileNames;
        List<string> _configDirectoryList;

        /// <summary>
        /// -1 marks disk sizes that the reply did not carry, because field 17 was absent.
        /// </summary>
        int _remainingDiskSpace = -1;
        int _totalDiskSpace = -1;

        List<NetInfoType> _netInfoList;

        FileControlClass _fcc;
        FileControlAction _fca;
        List<FileControlActionValidateStatus> _fcs;
        List<ConfigStatus> _cfgStatus;

        string _udpComStatus;

        bool _isUdpComError = false;

        /// <summary>
        /// The status and name lists start empty so readers can iterate without null checks;
        /// NetInfoList stays null until it is assigned.
        /// </summary>
        public TSIDiscoveryInfo()
        {
            ConfigStatus = new List<ConfigStatus>();
            FileControlValidatedStatus = new List<FileControlActionValidateStatus>();
            BackupFileNames = new List<string>();
            ConfigDirectoryList = new List<string>();
        }

        public string UnitID
        {
            get
            {
                return _unitID;
            }
            set
            {
                _unitID = value;
            }
        }
        public string IPAddress
        {
            get
            {
                return _ipAddress;
            }
            set
            {
                _ipAddress = value;
            }
        }

        public string SubnetMask
        {
            get
            {
                return _subnet;
            }
            set
            {
                _subnet = value;
            }
        }

        public string Gateway
        {
            get
            {
                return _gateway;
            }
            set
            {
                _gateway = value;
            }
        }

        public string MACAddress
        {
            get
            {
                return _macAddress;
            }
            set
            {
                _macAddress = value;
            }
        }

        public List<string> BackupFileNames
        {
            get
            {
                return _backupFileNames;
            }
            set
            {
                _backupFileNames = value;
            }
        }

        public List<string> ConfigDirectoryList
        {
            get
            {
                return _configDirectoryList;
            }
            set
            {
                _configDirectoryList = value;
            }
        }

        public int RemainingDiskSpace
        {
            get
            {
                return _remainingDiskSpace;
            }
            set
            {
                _remainingDiskSpace = value;
            }
        }

        public int TotalDiskSpace
        {
            get
            {
                return _totalDiskSpace;
            }
            set
            {
                _totalDiskSpace = value;
            }
        }

        public string OriginIPAddress
        {
            get
            {
                return _originIPAddress;
            }
            set
            {
                _originIPAddress = value;
            }
        }

        public List<NetInfoType> NetInfoList
        {
            get
            {
                return _netInfoList;
            }
            // Stores a copy, so later changes to the caller's list do not reach this object.
            set
            {
                // A reply without attached units (no field 0x10) gives an empty list.
                _netInfoList = value != null ? new List<NetInfoType>(value) : new List<NetInfoType>();
            }
        }

        public FileControlClass FileControlClass
        {
            get
            {
                return _fcc;
            }
            set
            {
                _fcc = value;
            }
        }
        public FileControlAction FileControlAction
        {
            get
            {
                return _fca;
            }
            set
            {
                _fca = value;
            }
        }
        public List<FileControlActionValidateStatus> FileControlValidatedStatus
        {
            get
            {
                return _fcs;
            }
            set
            {
                _fcs = value;
            }
        }
        public List<ConfigStatus> ConfigStatus
        {
            get
            {
                return _cfgStatus;
            }
            set
            {
                _cfgStatus = value;
            }
        }
        public string UDPComStatus
        {
            get
            {
                return _udpComStatus;
            }
            set
            {
                _udpComStatus = value;
            }
        }
        /// <summary>
        /// Set true in this file only by the no-reply timer path; parsed replies set it false.
        /// </summary>
        public bool isUDPComError
        {
            get
            {
                return _isUdpComError;
            }
            set
            {
                _isUdpComError = value;
            }
        }
    }

    #region -----------------TSIDiscovery Class -----------------------
    /// <summary>
    /// Runs discovery and configuration over one UDPNetwork. InitializeUDP or StartSingleQuery must
    /// run first, because every sender below does nothing while no network exists.
    /// </summary>
    public class TSIDiscovery
    {
        /// <summary>
        /// Number of directed-query tries counted before each further timer tick also reports a
        /// communication error.
        /// </summary>
        public const int MAX_DISCOVERY_QUERIES = 5;

        UDPNetwork _udpNetwork = null;
        /// <summary>
        /// Target host given to StartSingleQuery, reused by every repeat tick.
        /// </summary>
        private string _host;

        // Timer for TSI Query Interval
        private System.Timers.Timer t_TSIDiscovery = null;
        /// <summary>
        /// Timer period in milliseconds: Config.UdpQueryInterval seconds times 1000 when that
        /// option is enabled (5 gives 5000), otherwise 1000.
        /// </summary>
        private int _tsiDiscoveryInterval;

        private bool _isRunning;

        /// <summary>
        /// Raised on every timer tick, before the query is resent.
        /// </summary>
        public event ElapsedTimerHandler ElapsedTimer;
        /// <summary>
        /// Raised for each accepted reply and for each no-reply error report.
        /// </summary>
        public event DiscoveredTSIHandler DiscoveredTSI;

        /// <summary>
        /// Static, so one count is shared by all instances. Every constructor resets it, and so
        /// does any parsed reply or notification.
        /// </summary>
        private static int _singleTSIQueryCount;

        /// <summary>
        /// Interface snapshot taken by InitializeUDP or StartSingleQuery and used for directed
        /// broadcasts; it is null until one of them runs.
        /// </summary>
        private System.Net.NetworkInformation.NetworkInterface[] nics;

        public TSIDiscovery()
        {
            _isRunning = false;
            _singleTSIQueryCount = 0;

            if (Config.UseUdpQueryIntval)
                _tsiDiscoveryInterval = Config.UdpQueryInterval * 1000;
            else
                _tsiDiscoveryInterval = 1000;
        }

        public bool IsRunning()
        {
            return _isRunning;
        }

        public int TSIQueryCount { get { return _singleTSIQueryCount; } }

        /// <summary>
        /// Logs every interface found, then creates the UDP network and hooks its receive event,
        /// unless a network already exists. A socket error or any other exception leaves the
        /// network null and returns false without marking the object running. The interface log is
        /// written in either case.
        /// </summary>
        public bool InitializeUDP()
        {
            nics = NetworkInterface.GetAllNetworkInterfaces();
            if (nics == null || nics.Length < 1)
                Trace.Write("No network interfaces found.");
            else
            {
                foreach (NetworkInterface nicCard in nics)
                {
                    Trace.Write("Found interface " + nicCard.Description + "(" + nicCard.GetPhysicalAddress().ToString() + "):  [" + nicCard.OperationalStatus + "]");
                }
            }

            if (_udpNetwork == null)
            {
                try
                {
                    _udpNetwork = new UDPNetwork();     // Start UDP Network
                    _udpNetwork.OnReceive += new UDPNetwork.ReceiveDataEventHandler(_udpNetwork_OnReceive);
                }
                catch (SocketException)
                {
                    _udpNetwork = null;
                    return false;
                }
                catch (System.Exception ex)
                {
                    _udpNetwork = null;
                    Trace.WriteException(ex);
                    return false;
                }
            }

            _isRunning = true;
            return true;
		}

        /// <summary>
        /// Sends one discovery query at once and starts the repeats. The query goes out per
        /// interface in nics when DirectedNICBroadcastDiscovery is set, otherwise as one plain
        /// broadcast. The result is true in every case; nothing is sent unless a network was
        /// created earlier.
        /// </summary>
        public bool StartBroadcastQuery()
        {
            if (_udpNetwork != null)
            {
                // The Elapsed handler is attached only when the timer is created, so whichever
                // start method creates it decides what each tick does. A later call to the other
                // start method reuses the timer unchanged.
                if (t_TSIDiscovery == null)
                {
                    t_TSIDiscovery = new System.Timers.Timer();
                    t_TSIDiscovery.Interval = _tsiDiscoveryInterval;
                    t_TSIDiscovery.Elapsed += new ElapsedEventHandler(t_TSIDiscovery_Elapsed);
                }

                if (!Config.DirectedNICBroadcastDiscovery)
                    _udpNetwork.SendBroadcast(UDPControlMessages.DeviceDiscoveryQuery());
                else
                    _udpNetwork.SendBroadcastInterfaces( UDPControlMessages.DeviceDiscoveryQuery(), nics);
                t_TSIDiscovery.Start();
            }
            return true;
        }

        /// <summary>
        /// Sends one discovery query straight to ip, creating the network first if needed, and
        /// counts it as the first try. With repeatTimer, the timer resends to the same host through
        /// the no-broadcast handler. Unlike InitializeUDP, a failure to create the network is also
        /// written to the trace as a sending error.
        /// </summary>
        public bool StartSingleQuery(string ip, bool repeatTimer)
        {
            nics = NetworkInterface.GetAllNetworkInterfaces();
            if (nics == null || nics.Length < 1)
                Trace.Write("UDP Single Query: No network interfaces found.");
            else
            {
                foreach (NetworkInterface nicCard in nics)
                {
                    Trace.Write("UDP Single Query: Found interface " + nicCard.Description + "(" + nicCard.GetPhysicalAddress().ToString() + "):  [" + nicCard.OperationalStatus + "]");
                }
            }

            if (_udpNetwork == null)
            {
                try
                {
                    _udpNetwork = new UDPNetwork();     // Start UDP Network
                    _udpNetwork.OnReceive += new UDPNetwork.ReceiveDataEventHandler(_udpNetwork_OnReceive);
                }
                catch (SocketException)
                {
                    _udpNetwork = null;
                    Trace.Write("UDP message sending Error: System.Net.Sockets.SocketException");
                    return false;
                }
                catch (System.Exception ex)
                {
                    _udpNetwork = null;
                    Trace.WriteException(ex);
                    Trace.Write("UDP message sending Error: " + ex.Message + System.Environment.NewLine);
                    return false;
                }
            }

            _isRunning = true;
            _host = ip;
            _udpNetwork.Send(UDPControlMessages.DeviceDiscoveryQuery(), _host);
            // This send makes the count 1; the ticks in t_TSIDiscovery_NoBroadcastElapsed then
            // raise it toward MAX_DISCOVERY_QUERIES.
            _singleTSIQueryCount++; // count as tries


            if (repeatTimer)
            {
                if (t_TSIDiscovery == null)
                {
                    t_TSIDiscovery = new System.Timers.Timer();
                    t_TSIDiscovery.Interval = _tsiDiscoveryInterval;
                    t_TSIDiscovery.Elapsed += new ElapsedEventHandler(t_TSIDiscovery_NoBroadcastElapsed);
                }
                t_TSIDiscovery.Start();
            }
            return true;
        }

        /// <summary>
        /// Sends the remove command for attachedTSI. In direct mode it is unicast to the selected
        /// unit's address; otherwise it is broadcast, per interface in nics when
        /// DirectedNICBroadcastDiscovery is set. The add and modify methods below use the same
        /// three-way routing.
        /// </summary>
        public void RemoveAttachedTSI(TSIConfigureEntry selectedTSIEntry, NetInfoType attachedTSI)
        {
            if (_udpNetwork != null)
            {
                if( Config.TSIDirectCommunicationMode )
                    _udpNetwork.Send( UDPControlMessages.SetTSI_RemoveAttachedTSI(selectedTSIEntry, attachedTSI), selectedTSIEntry.IPAddress);
                else if (Config.DirectedNICBroadcastDiscovery)
                    _udpNetwork.SendBroadcastInterfaces(UDPControlMessages.SetTSI_RemoveAttachedTSI(selectedTSIEntry, attachedTSI), nics);
                else
                    _udpNetwork.SendBroadcast( UDPControlMessages.SetTSI_RemoveAttachedTSI(selectedTSIEntry, attachedTSI));
            }
        }

        /// <summary>
        /// Same routing as RemoveAttachedTSI, with the add command.
        /// </summary>
        public void AddAttachedTSI(TSIConfigureEntry selectedTSIEntry, NetInfoType attachedTSI)
        {
            if (_udpNetwork != null)
            {
                if (Config.TSIDirectCommunicationMode)
                    _udpNetwork.Send(UDPControlMessages.SetTSI_AddAttachedTSI(selectedTSIEntry, attachedTSI), selectedTSIEntry.IPAddress);
                else if (Config.DirectedNICBroadcastDiscovery)
                    _udpNetwork.SendBroadcastInterfaces(UDPControlMessages.SetTSI_AddAttachedTSI(selectedTSIEntry, attachedTSI), nics);
                else
                    _udpNetwork.SendBroadcast(UDPControlMessages.SetTSI_AddAttachedTSI(selectedTSIEntry, attachedTSI));
            }
        }

        public void ModifyTSIInterfaceID(TSIConfigureEntry selectedTSIEntry, string newID)
        {
            if (_udpNetwork != null)
            {
                // Built once and reused by whichever branch sends it; the routing matches
                // RemoveAttachedTSI.
                byte[] cmd = UDPControlMessages.SetTSI_ID(selectedTSIEntry, newID);
                if (Config.TSIDirectCommunicationMode)
                    _udpNetwork.Send(cmd, selectedTSIEntry.IPAddress);
                else if (Config.DirectedNICBroadcastDiscovery)
                    _udpNetwork.SendBroadcastInterfaces(cmd, nics);
                else
                    _udpNetwork.SendBroadcast(cmd);
            }
        }

        /// <summary>
        /// Same pattern as ModifyTSIInterfaceID. In direct mode the command goes to the entry's
        /// current address, not to newIP.
        /// </summary>
        public void ModifyTSIIPAddress(TSIConfigureEntry selectedTSIEntry, string newIP)
        {
            if (_udpNetwork != null)
            {
                byte[] cmd = UDPControlMessages.SetTSI_IPAddress(selectedTSIEntry, newIP);
                if (Config.TSIDirectCommunicationMode)
                    _udpNetwork.Send(cmd, selectedTSIEntry.IPAddress);
                else if (Config.DirectedNICBroadcastDiscovery)
                    _udpNetwork.SendBroadcastInterfaces(cmd, nics);
                else
                    _udpNetwork.SendBroadcast(cmd);
            }
        }

        /// <summary>
        /// Same pattern as ModifyTSIInterfaceID, with the subnet mask command.
        /// </summary>
        public void ModifyTSISubnetMask(TSIConfigureEntry selectedTSIEntry, string newSubnetMask)
        {
            if (_udpNetwork != null)
            {
                byte[] cmd = UDPControlMessages.SetTSI_SubnetMask(selectedTSIEntry, newSubnetMask);
                if (Config.TSIDirectCommunicationMode)
                    _udpNetwork.Send(cmd, selectedTSIEntry.IPAddress);
                else if (Config.DirectedNICBroadcastDiscovery)
                    _udpNetwork.SendBroadcastInterfaces(cmd, nics);
                else
                    _udpNetwork.SendBroadcast(cmd);
            }
        }

        /// <summary>
        /// Same pattern as ModifyTSIInterfaceID, with the gateway command.
        /// </summary>
        public void ModifyTSIGateway(TSIConfigureEntry selectedTSIEntry, string newGateway)
        {
            if (_udpNetwork != null)
            {
                byte[] cmd = UDPControlMessages.SetTSI_Gateway(selectedTSIEntry, newGateway);
                if (Config.TSIDirectCommunicationMode)
                    _udpNetwork.Send(cmd, selectedTSIEntry.IPAddress);
                else if (Config.DirectedNICBroadcastDiscovery)
                    _udpNetwork.SendBroadcastInterfaces(cmd, nics);
                else
                    _udpNetwork.SendBroadcast(cmd);
            }
        }

        /// <summary>
        /// The configuration-directory commands are always unicast to the host string selectedTSI,
        /// whatever the direct or broadcast settings are.
        /// </summary>
        public void SetTSIConfigDirectory(string selectedTSI, string selectedDirectory)
        {
            if (_udpNetwork != null)
            {
                byte[] cmd = UDPControlMessages.SetTSI_SetConfigurationDirectory(selectedDirectory);
                _udpNetwork.Send(cmd, selectedTSI);
            }
        }

        /// <summary>
        /// Unicast to selectedTSI, like SetTSIConfigDirectory.
        /// </summary>
        public void RenameTSIConfigDirectory(string selectedTSI, string oldName, string newName)
        {
            if (_udpNetwork != null)
            {
                byte[] cmd = UDPControlMessages.SetTSI_RenameConfigurationDirectory(oldName, newName);
                _udpNetwork.Send(cmd, selectedTSI);
            }
        }

        /// <summary>
        /// Unicast to selectedTSI, like SetTSIConfigDirectory.
        /// </summary>
        public void CopyTSIConfigDirectory(string selectedTSI, string sourceDir, string destDir)
        {
            if (_udpNetwork != null)
            {
                byte[] cmd = UDPControlMessages.SetTSI_CopyConfigurationDirectory(sourceDir, destDir);
                _udpNetwork.Send(cmd, selectedTSI);
            }
        }
        /// <summary>
        /// Unicast to selectedTSI, like SetTSIConfigDirectory.
        /// </summary>
        public void DeleteTSIConfigDirectory(string selectedTSI, string directName)
        {
            if (_udpNetwork != null)
            {
                byte[] cmd = UDPControlMessages.SetTSI_DeleteConfigurationDirectory(directName);
                _udpNetwork.Send(cmd, selectedTSI);
            }
        }

        /// <summary>
        /// Stops the timer and unhooks the receive handler synchronously and clears the running
        /// flag. It then shuts the network down on a background task that callers can wait on. It
        /// returns null, not a Task, when the object is not running.
        /// </summary>
        public Task Stop()
        {
            if (_isRunning)
            {
                // The timer is only stopped, not discarded, so a later start reuses it with its
                // original handler.
                if (t_TSIDiscovery != null)
                    t_TSIDiscovery.Stop();
                if (_udpNetwork != null)
                    _udpNetwork.OnReceive -= new UDPNetwork.ReceiveDataEventHandler(_udpNetwork_OnReceive);
                _isRunning = false;
                Task taskA = Task.Factory.StartNew(() => StopDiscoveryProcess());
                return taskA;
            }
            return null;
        }

        /// <summary>
        /// Clears the field after Shutdown so that the next InitializeUDP or StartSingleQuery
        /// creates a fresh network.
        /// </summary>
        private void StopDiscoveryProcess()
        {
            if (_udpNetwork != null)
            {
                _udpNetwork.Shutdown();
                _udpNetwork = null;
            }
        }

        #region TSI Discovery Timer Elapse Event (Broadcast)
        /// <summary>
        /// Broadcast repeat: raises ElapsedTimer, then resends the discovery query by the route the
        /// current DirectedNICBroadcastDiscovery setting selects. It runs on a thread-pool thread,
        /// because no SynchronizingObject is set.
        /// </summary>
        private void t_TSIDiscovery_Elapsed(Object sender, ElapsedEventArgs e)
        {
            OnElapsedTimer(new ElapsedTimerEventArgs());
            if (!Config.DirectedNICBroadcastDiscovery)
                _udpNetwork.SendBroadcast(UDPControlMessages.DeviceDiscoveryQuery());
            else
                _udpNetwork.SendBroadcastInterfaces(UDPControlMessages.DeviceDiscoveryQuery(), nics);
        }

        #endregion

        #region TSI Discovery Timer Elapse Event (No Broadcast)
        /// <summary>
        /// Sends one directed query per tick. After MAX_DISCOVERY_QUERIES tries it keeps sending
        /// without counting further, and reports the missing reply on each tick as a
        /// communication error.
        /// </summary>
        private void t_TSIDiscovery_NoBroadcastElapsed(Object sender, ElapsedEventArgs e)
        {
            OnElapsedTimer(new ElapsedTimerEventArgs());
            // Once the network is gone, a tick does nothing beyond raising ElapsedTimer.
            if (_udpNetwork == null)
                return;

            _udpNetwork.Send(UDPControlMessages.DeviceDiscoveryQuery(), _host);
            // Trace with MAX_DISCOVERY_QUERIES at 5: StartSingleQuery leaves the count at 1, and
            // ticks one to four raise it to 5. From tick five on, every tick still sends but also
            // reports an error, until a reply resets the count to 0 and counting starts again.
            if (_singleTSIQueryCount < MAX_DISCOVERY_QUERIES)
            {
                _singleTSIQueryCount++;
                if (_singleTSIQueryCount > 1)
                {
                    Trace.Write("Discovery query Try: " + _singleTSIQueryCount.ToString());  // the first time (1) dont show.
                }
            }
            else
            {
                string callBackMessage = "No Response from TSI to the UDP discovery query." + System.Environment.NewLine +
                    "Number of discovery query trys: " + _singleTSIQueryCount.ToString() + System.Environment.NewLine;
                Trace.Write(callBackMessage);
                // The synthetic report carries no unit data. Subscribers recognise it by
                // isUDPComError and UDPComStatus, and its file-control fields are set to a backup
                // validate with status NONE.
                TSIDiscoveryInfo udpResponse = new TSIDiscoveryInfo();
                udpResponse.FileControlClass = FileControlClass.CONSOLE_BACKUP;
                udpResponse.FileControlAction = FileControlAction.VALIDATE;
                udpResponse.FileControlValidatedStatus = new List<FileControlActionValidateStatus>() { FileControlActionValidateStatus.NONE };
                udpResponse.isUDPComError = true;
                udpResponse.UDPComStatus = callBackMessage;
                OnDiscoveredTSI(new DiscoveredTSIEventArgs(udpResponse));
            }
        }

        #endregion

        #region UDP receive data event

        /// <summary>
        /// Handles every datagram: logs its bytes, drops it once the network is closed, and raises
        /// DiscoveredTSI only when the parser accepts it. Any exception from parsing, such as one
        /// from a short or malformed field, is logged and the datagram is dropped.
        /// </summary>
        void _udpNetwork_OnReceive(Object sender, ReceiveEventArgs e)
        {
            byte[] buffer = e.ReceivedData;

            UDPNetwork UDP = (UDPNetwork)sender;
            Trace.Write("Receiving UDP message:");
            Trace.WriteBytes(buffer);
            try
            {
                if (UDP.IsClosed()) return;
                TSIDiscoveryInfo udpResponse;
                udpResponse = WhoIsOnlineReplyParser(buffer);
                if (udpResponse != null)
                {
                    OnDiscoveredTSI( new DiscoveredTSIEventArgs( udpResponse ) );
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteException(ex);
            }
        }
        #endregion


        /// <summary>
        /// Decodes a reply into TSIDiscoveryInfo, or returns null when it is not accepted. Only
        /// QUERY_REPLY and NOTIFICATION messages are read. Their control data is a run of
        /// zero-terminated text items, each made of two hex digits of field number, one separator
        /// character, then the value. A reply is accepted only with fields 6 and 15 and a field 2
        /// starting with "TSI".
        /// </summary>
        public static TSIDiscoveryInfo WhoIsOnlineReplyParser(Byte[] receivedData)
        {
            string cmd;
            string val;
            string bval;
            int fieldInstance;
            TSIDiscoveryInfo returnResponse=null;
            using (MemoryStream ms = new MemoryStream(receivedData))
            {
                UDPProtocol udpMsg = new UDPProtocol();
                udpMsg.Deserialize(ms);

                if (udpMsg.messageClass == UDPProtocol.MessageClass.QUERY_REPLY ||
                    udpMsg.messageClass == UDPProtocol.MessageClass.NOTIFICATION)
                {
                    // Reset on any reply or notification, even one that is rejected later, so a
                    // unit that answers at all stops the error reports.
                    _singleTSIQueryCount = 0; // set to zero when a valid response is received.
                    if (udpMsg.controlData.Length > 0)
                    {
                        string cData = "";
                        List<string> cItemList = new List<string>();
                        // Bytes are taken one-for-one as chars. Text after the last zero byte is
                        // never added, so an unterminated final item is dropped.
                        foreach (byte cg in udpMsg.controlData)
                        {
                            if (cg != (byte)0) cData += (char)cg;
                            else
                            {
                                cItemList.Add(cData);
                                cData = "";
                            }
                        }

                        Hashtable htReply = new Hashtable();
                        foreach (string cmdItem in cItemList)
                        {
                            // For item "0F:ABC", field 15 gets "ABC"; the character at index 2 is
                            // skipped without being checked. Items shorter than three characters
                            // throw.
                            cmd = cmdItem.Substring(0, 2);
                            val = cmdItem.Substring(3);
                            int cmdInt = Int32.Parse(cmd, System.Globalization.NumberStyles.HexNumber);
                            // A field 16 value is "II:type,id,address", with II the hex instance;
                            // "01:02,ID7,addr" gives instance 1, NetType 2 and interface ID "ID7".
                            // A later item with the same instance overwrites the earlier one.
                            // Values without ':' at index 2 or with fewer than three tags are
                            // ignored, and extra tags are dropped.
                            if (cmdInt == 16) // netInfo
                            {
                                if (val.Length > 3 && val[2] == ':')
                                {
                                    bval = val.Substring(0, 2);
                                    val = val.Substring(3);
                                    fieldInstance = Int32.Parse(bval, System.Globalization.NumberStyles.HexNumber);
                                    string[] tagValues = val.Split(',');
                                    if (tagValues.Length >= 3)
                                    {
                                        List<NetInfoType> oldValues;
                                        if (htReply.ContainsKey(cmdInt))
                                            oldValues = (List<NetInfoType>)htReply[cmdInt];
                                        else
                                            oldValues = new List<NetInfoType>();

                                        bool found = false;
                                        for (int i = 0; i < oldValues.Count; i++)
                                        {
                                            if (oldValues[i].FieldInstance == fieldInstance)
                                            {
                                                int nType = Int32.Parse(tagValues[0], System.Globalization.NumberStyles.HexNumber);
                                                oldValues[i].NetType = (NetType)nType;
                                                oldValues[i].TSIInterfaceID = tagValues[1];
                                                oldValues[i].TSIIPAddress = tagValues[2];
                                                found = true;
                                                break;
                                            }
                                        }
                                        if (!found)
                                        {
                                            int nType = Int32.Parse(tagValues[0], System.Globalization.NumberStyles.HexNumber);
                                            oldValues.Add(new NetInfoType() { FieldInstance = fieldInstance, NetType = (NetType)nType, TSIInterfaceID = tagValues[1], TSIIPAddress = tagValues[2] });
                                        }
                                        htReply[cmdInt] = oldValues;
                                    }
                                }
                            }
                            else if (cmdInt == 18) // File Control Response accumulation
                            {
                                // Fields 18, 19 and 21 may repeat; their values are joined with
                                // commas in arrival order, so "A" then "B" becomes "A,B". The
                                // decoders below split on commas again, so a value that itself
                                // contains a comma becomes extra parts.
                                string fcResp = (string)htReply[18];
                                if (!String.IsNullOrEmpty(fcResp)) fcResp += ",";
                                fcResp += val;
                                htReply[cmdInt] = fcResp;
                            }
                            else if (cmdInt == 19) // Config Response accumulation
                            {
                                string cfgResp = (string)htReply[19];
                                if (!String.IsNullOrEmpty(cfgResp)) cfgResp += ",";
                                cfgResp += val;
                                htReply[cmdInt] = cfgResp;
                            }
                            else if (cmdInt == 21)//Directory list get/accumulate
                            {
                                string dirList = (string)htReply[21];
                                if (!String.IsNullOrEmpty(dirList)) dirList += ",";
                                dirList += val;
                                htReply[cmdInt] = dirList;
                            }
                            else
                            {
                                // Every other field keeps only its last occurrence.
                                htReply[cmdInt] = val;
                            }
                        }

                        if (htReply[6] != null && htReply[15] != null && htReply[2] != null && ((string)htReply[2]).StartsWith("TSI") &&
                            (udpMsg.messageClass == UDPProtocol.MessageClass.QUERY_REPLY || udpMsg.messageClass == UDPProtocol.MessageClass.NOTIFICATION))
                        {
                            // Fields 8, 9 and 13 are optional and give null properties when
                            // absent. An absent field 16 gives an empty NetInfoList through its
                            // setter.
                            returnResponse = new TSIDiscoveryInfo()
                            {
                                UnitID = (string)htReply[15],
                                IPAddress = (string)htReply[6],
                                SubnetMask = (string)htReply[8],
                                Gateway = (string)htReply[9],
                                MACAddress = (string)htReply[13],
                                NetInfoList = (List<NetInfoType>)htReply[16],
                                UDPComStatus = "UDP Communication: Successful", // set UDP comm status.
                                isUDPComError = false
                            };

                            if (htReply[17] != null) // RemainingDiskSpace = hex(4 bytes) + TotalDiskSpace = (4 bytes)
                            {
                                // Field 17 is two 8-digit hex numbers: "0000100000002000" gives
                                // remaining 4096 and total 8192. A value shorter than 16
                                // characters throws.
                                returnResponse.RemainingDiskSpace = Int32.Parse(((string)htReply[17]).Substring(0, 8), System.Globalization.NumberStyles.HexNumber);
                                returnResponse.TotalDiskSpace = Int32.Parse(((string)htReply[17]).Substring(8, 8), System.Globalization.NumberStyles.HexNumber);
                            }
                            if (htReply[18] != null) // FCRESP (1 byte cmd + status[hex])
                            {
                                // Each field 18 part is "CCAA-SS". Class CC and action AA come
                                // from the first part only, while status SS comes from every part;
                                // "0102-03,0102-00" gives class 1, action 2 and statuses 3 and 0.
                                // A part shorter than seven characters throws.
                                if (((string)htReply[18]).Length > 5 && ((string)htReply[18])[4] == '-') //NN-02-STATUS
                                {
                                    returnResponse.FileControlClass = (FileControlClass)Int32.Parse(((string)htReply[18]).Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                                    returnResponse.FileControlAction = (FileControlAction)Int32.Parse(((string)htReply[18]).Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                                    string[] tagValues = ((string)htReply[18]).Split(',');
                                    List<FileControlActionValidateStatus> actionStatus = new List<FileControlActionValidateStatus>();
                                    for (int i = 0; i < tagValues.Length; i++)
                                    {
                                        actionStatus.Add((FileControlActionValidateStatus)Int32.Parse(tagValues[i].Substring(5, 2), System.Globalization.NumberStyles.HexNumber));
                                    }
                                    returnResponse.FileControlValidatedStatus = actionStatus;
                                }
                            }
                            if(htReply[22] !=  null)
                            {
                                returnResponse.OriginIPAddress = (string)htReply[22];
                            }
                            if( htReply[21] != null) // file list for validate check request and backup list
                            {
                                // Each field 21 part holds a status in characters 2-3 and a name
                                // from character 4 on, and the action is read from the same two
                                // characters as the first part's status. "0003cfgA,0001cfgB" gives
                                // action 3, statuses 3 and 1, and names cfgA and cfgB. Because
                                // field 21 is decoded after field 18, it overrides that field's
                                // action and status list.
                                if (((string)htReply[21]).Length > 5)//size-0005,00-00,l1,l2,l3
                                {
                                    // skip size and nn. because they are for Command and File Directory.

                                    returnResponse.FileControlAction = (FileControlAction)Int32.Parse(((string)htReply[21]).Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                                    string[] tagValues = ((string)htReply[21]).Split(',');
                                    List<FileControlActionValidateStatus> actionStatus = new List<FileControlActionValidateStatus>();
                                    List<string> actionList = new List<string>();
                                    for (int i = 0; i < tagValues.Length; i++)
                                    {
                                        actionStatus.Add((FileControlActionValidateStatus)Int32.Parse(tagValues[i].Substring(2, 2), System.Globalization.NumberStyles.HexNumber));
                                        actionList.Add(tagValues[i].Substring(4));
                                    }
                                    returnResponse.FileControlValidatedStatus = actionStatus;
                                    returnResponse.ConfigDirectoryList = actionList;
                                }
                            }
                            if (htReply[19] != null) // Config Status Response (1 byte cmd + status[hex])
                            {
                                // Each field 19 part is two hex status digits followed by a name:
                                // "01bak1,00bak2" gives ConfigStatus 1 and 0 and BackupFileNames
                                // bak1 and bak2. A part shorter than two characters throws.
                                if (((string)htReply[19]).Length > 2)
                                {
                                    string[] tagValues = ((string)htReply[19]).Split(',');
                                    List<TallyConsoleApplication.Communication.UDPProtocol.ConfigStatus> actionStatus =
                                        new List<TallyConsoleApplication.Communication.UDPProtocol.ConfigStatus>();
                                    for (int i = 0; i < tagValues.Length; i++)
                                    {
                                        actionStatus.Add((TallyConsoleApplication.Communication.UDPProtocol.ConfigStatus)Int32.Parse(tagValues[i].Substring(0, 2), System.Globalization.NumberStyles.HexNumber));
                                    }
                                    returnResponse.ConfigStatus = actionStatus;
                                    string[] tagDirs = ((string)htReply[19]).Split(',');
                                    List<string> actionDirs = new List<string>();
                                    for (int i = 0; i < tagDirs.Length; i++)
                                    {
                                        actionDirs.Add(tagDirs[i].Substring(2));
                                    }
                                    returnResponse.BackupFileNames = actionDirs;
                                }
                            }
                        }
                    }
                }
            }
            // Filtering wrong origin
            if (returnResponse != null && !String.IsNullOrEmpty(returnResponse.OriginIPAddress))
            {
                // A non-empty field 22 that differs from field 6 discards the whole reply; replies
                // without field 22 pass.
                if (returnResponse.OriginIPAddress != returnResponse.IPAddress)
                    return null;
            }

            return returnResponse;
        }

        /// <summary>
        /// Handlers run synchronously on the thread that raised the tick.
        /// </summary>
        protected virtual void OnElapsedTimer(ElapsedTimerEventArgs e)
        {
            if (ElapsedTimer != null)
                ElapsedTimer(this, e);
        }
        /// <summary>
        /// Handlers run synchronously on the timer or receive thread that built the report.
        /// </summary>
        protected virtual void OnDiscoveredTSI(DiscoveredTSIEventArgs e)
        {
            if (DiscoveredTSI != null)
                DiscoveredTSI(this, e);
        }
    }
    #endregion

    /// <summary>
    /// Carries no data; the event itself marks a tick.
    /// </summary>
    public class ElapsedTimerEventArgs : EventArgs
    {
        public ElapsedTimerEventArgs()
        {
        }
    }
    /// <summary>
    /// Wraps one parsed reply or synthetic error report for DiscoveredTSI handlers.
    /// </summary>
    public class DiscoveredTSIEventArgs : EventArgs
    {
        TSIDiscoveryInfo _discoveryInfo;
        public DiscoveredTSIEventArgs(TSIDiscoveryInfo t)
        {
            _discoveryInfo = t;
        }
        public TSIDiscoveryInfo TSIDiscoveryInfo { get {return _discoveryInfo;}}
    }

}
