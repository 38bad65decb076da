// Stand-in for a TSI unit (tally-system interface), so that the console can be run and tested
// without the hardware. It is a small program of its own, not part of the console.
//
// Start:   stubs/TsiStandIn/start.sh [options]              (builds when needed, then runs)
//    or:   dotnet run --project stubs/TsiStandIn -- [options]
// Options: --address IP     address to listen on (127.0.0.1)
//          --log FILE       also append every log line to FILE
//          --id N           unit ID, the TSI's interface number (1)
//          --backup-dir DIR folder of the backup files, that is the TSIBCKUP folder of the FTP
//                           server that serves this address (for example Debian's python3-pyftpdlib:
//                           python3 -m pyftpdlib -i 127.0.0.1 -p 21 -w -d ROOT, then ROOT/TSIBCKUP);
//                           without it no backup is reported
//          --type T, --mac M, --mask M, --gateway G    what the unit reports of itself
// The console reaches it through the session's TSI table (IP address 127.0.0.1) and its default
// ports: TCP 10014 (config link), TCP 10015 (console link), TCP 10023 and UDP 10021 (queries).
//
// Log: one line per frame, "<time> <port> < frame" received, "> frame" sent, "!" for a protocol
// fault. Received frames are shown after undoing the console's \xx escapes: a NUL as \0, a
// backslash as \\ and any byte outside printable ASCII as \xHH (ETX left out).
// Answers: ZPING1 with ZPING; ZZREG0 and ZCONSOL0 by closing that link; an IVUDP query with a
// reply built from its own state (layout in src/Communication/UDPProtocol.cs, compiled in here);
// an IVUDP network command addressed to its MAC by changing that state. It keeps the
// configuration frames it is sent (an upload ZCFG:START..ZCFG:END replaces them).
// Commands on standard input (text in double quotes may hold spaces):
//   sr NAME TEXT           send on the console links the SR frame of the display or output NAME
//                          of the configuration it holds, with TEXT ("" or 0 is off)
//   gr PORT ADDRESS STATE  send GR<unit ID><PORT><ADDRESS>\0\0<STATE> (PORT one hex digit; the
//                          console drops the last character of ADDRESS)
//   status                 log what it holds
//   quit
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TallyConsoleApplication;
using TallyConsoleApplication.Communication;
using static TallyConsoleApplication.Communication.UDPProtocol;

namespace TsiStandIn
{
    static class Program
    {
        const string InterfaceIDList = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZghijklmnopqrstuvwxyz";
        const char ETX = '\x03';

        // Guards all the state below and the log.
        static readonly object Lock = new object();
        static StreamWriter logFile;
        static IPAddress address = IPAddress.Loopback;
        static string backupDir;
        static readonly Dictionary<Field, string> identity = new Dictionary<Field, string>();
        static readonly SortedDictionary<int, string> attached = new SortedDictionary<int, string>();
        static List<string> config = new List<string>();
        static List<string> upload;
        static readonly HashSet<string> sessions = new HashSet<string>();
        static readonly List<TcpClient> consoleLinks = new List<TcpClient>();

        static int Main(string[] args)
        {
            identity[Field.UNIT_TYPE] = "TSI-StandIn";
            identity[Field.UNIT_ID] = "1";
            identity[Field.SUBNET_MASK] = "255.0.0.0";
            identity[Field.GATEWAY] = "0.0.0.0";
            identity[Field.MAC_ADDRESS] = "00-00-00-00-00-00";
            for (int i = 0; i < args.Length; i += 2)
            {
                string value = i + 1 < args.Length ? args[i + 1] : "";
                switch (args[i])
                {
                    case "--address":
                        address = IPAddress.Parse(value);
                        break;
                    case "--log":
                        logFile = new StreamWriter(value, true) { AutoFlush = true };
                        break;
                    case "--id":
                        identity[Field.UNIT_ID] = value;
                        break;
                    case "--backup-dir":
                        backupDir = value;
                        break;
                    case "--type":
                        identity[Field.UNIT_TYPE] = value;
                        break;
                    case "--mac":
                        identity[Field.MAC_ADDRESS] = value;
                        break;
                    case "--mask":
                        identity[Field.SUBNET_MASK] = value;
                        break;
                    case "--gateway":
                        identity[Field.GATEWAY] = value;
                        break;
                    default:
                        Console.Error.WriteLine("Unknown option " + args[i] + " (see Program.cs)");
                        return 2;
                }
            }
            identity[Field.IP_ADDRESS] = address.ToString();

            ListenLinks(10014, ConfigFrame);
            ListenLinks(10015, ConsoleFrame);
            ListenQueries(10023);
            ReceiveQueries(10021);
            Log("-", "listening on " + address + ": TCP 10014, 10015, 10023 and UDP 10021");

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Command(Split(line));
            if (line == null)
                Thread.Sleep(Timeout.Infinite);   // no more commands: go on serving
            return 0;
        }

        static void Log(string port, string text)
        {
            string line = DateTime.Now.ToString("HH:mm:ss.fff") + " " + port + " " + text;
            lock (Lock)
            {
                Console.WriteLine(line);
                if (logFile != null)
                    logFile.WriteLine(line);
            }
        }

        static string Readable(string frame)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in frame)
            {
                if (c == '\\') sb.Append("\\\\");
                else if (c == '\0') sb.Append("\\0");
                else if (c >= ' ' && c < 127) sb.Append(c);
                else sb.AppendFormat("\\x{0:X2}", (int)c);
            }
            return sb.ToString();
        }

        static void Run(ThreadStart body)
        {
            new Thread(body) { IsBackground = true }.Start();
        }

        static TcpListener Listener(int port)
        {
            TcpListener listener = new TcpListener(address, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            return listener;
        }

        #region Config and console links (TCP 10014, 10015): ETX-framed text

        static void ListenLinks(int port, Action<TcpClient, string> handler)
        {
            TcpListener listener = Listener(port);
            Run(() =>
            {
                while (true)
                {
                    TcpClient link = listener.AcceptTcpClient();
                    Run(() => ReadLink(link, port.ToString(), handler));
                }
            });
        }

        static void ReadLink(TcpClient link, string port, Action<TcpClient, string> handler)
        {
            Log(port, "connected from " + link.Client.RemoteEndPoint);
            List<byte> wire = new List<byte>();
            byte[] buffer = new byte[4096];
            try
            {
                NetworkStream stream = link.GetStream();
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (buffer[i] != ETX)
                        {
                            wire.Add(buffer[i]);
                            continue;
                        }
                        string frame = Unescape(wire, port);
                        wire.Clear();
                        Log(port, "< " + Readable(frame));
                        lock (Lock)
                            handler(link, frame);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (Lock)
                consoleLinks.Remove(link);
            link.Close();
            Log(port, "closed");
        }

        /// <summary>
        /// Undoes the console's escapes (a byte over 127 or a backslash sent as '\' and two hex
        /// digits) and reports such a byte that came unescaped. Each char holds one byte.
        /// </summary>
        static string Unescape(List<byte> wire, string port)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < wire.Count; i++)
            {
                byte b = wire[i];
                if (b == '\\' && i + 2 < wire.Count && Uri.IsHexDigit((char)wire[i + 1]) && Uri.IsHexDigit((char)wire[i + 2]))
                {
                    sb.Append((char)Convert.ToInt32(((char)wire[i + 1]).ToString() + (char)wire[i + 2], 16));
                    i += 2;
                    continue;
                }
                if (b == '\\' || b > 127)
                    Log(port, "! byte 0x" + b.ToString("X2") + " at " + i + " is not escaped");
                sb.Append((char)b);
            }
            return sb.ToString();
        }

        static void Send(TcpClient link, string port, string frame)
        {
            try
            {
                byte[] bytes = Encoding.Latin1.GetBytes(frame + ETX);
                link.GetStream().Write(bytes, 0, bytes.Length);
                Log(port, "> " + Readable(frame));
            }
            catch (IOException ex)
            {
                Log(port, "! send failed: " + ex.Message);
            }
            catch (InvalidOperationException ex)    // also ObjectDisposedException
            {
                Log(port, "! send failed: " + ex.Message);
            }
        }

        static void ConfigFrame(TcpClient link, string frame)
        {
            if (frame == "ZPING1")
                Send(link, "10014", "ZPING");
            else if (frame.StartsWith("ZZREG1"))
                sessions.Add(frame.Substring(6));
            else if (frame.StartsWith("ZZREG0"))
            {
                sessions.Remove(frame.Substring(6));
                link.Close();
            }
            else if (frame == "ZCFG:START")
                upload = new List<string>();
            else if (frame == "ZCFG:END")
            {
                if (upload != null)
                    config = upload;
                upload = null;
                Log("10014", "configuration of " + config.Count + " frames written");
            }
            else if (!frame.StartsWith("Z"))
                Store(upload ?? config, frame);
        }

        /// <summary>
        /// A frame replaces the one with the same command and first field.
        /// </summary>
        static void Store(List<string> frames, string frame)
        {
            string key = frame.Split('\0')[0];
            int i = frames.FindIndex(f => f.Split('\0')[0] == key);
            if (i >= 0)
                frames[i] = frame;
            else
                frames.Add(frame);
        }

        static void ConsoleFrame(TcpClient link, string frame)
        {
            if (frame == "ZCONSOL1")
            {
                if (!consoleLinks.Contains(link))
                    consoleLinks.Add(link);
            }
            else if (frame == "ZCONSOL0")
            {
                consoleLinks.Remove(link);
                link.Close();
            }
        }

        #endregion

        #region Queries (TCP 10023, UDP 10021): IVUDP messages

        static void ListenQueries(int port)
        {
            TcpListener listener = Listener(port);
            Run(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Run(() =>
                    {
                        try
                        {
                            NetworkStream stream = client.GetStream();
                            while (true)
                            {
                                UDPProtocol msg = new UDPProtocol();
                                msg.Deserialize(stream);
                                byte[] reply = Answer(msg, port.ToString());
                                if (reply != null)
                                    stream.Write(reply, 0, reply.Length);
                            }
                        }
                        // The peer closed, or sent something that is not IVUDP.
                        catch (IOException)
                        {
                        }
                        catch (InvalidDataException)
                        {
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        client.Close();
                    });
                }
            });
        }

        static void ReceiveQueries(int port)
        {
            UdpClient udp = new UdpClient(new IPEndPoint(address, port));
            Run(() =>
            {
                while (true)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = udp.Receive(ref from);
                    try
                    {
                        UDPProtocol msg = new UDPProtocol();
                        msg.Deserialize(new MemoryStream(data));
                        byte[] reply = Answer(msg, port.ToString());
                        if (reply != null)
                            udp.Send(reply, reply.Length, from);   // to the sender's own port
                    }
                    catch (InvalidDataException ex)
                    {
                        Log(port.ToString(), "! " + ex.Message);
                    }
                }
            });
        }

        static List<string> Items(UDPProtocol msg)
        {
            return Encoding.Latin1.GetString(msg.controlData).Split('\0').Where(s => s.Length > 0).ToList();
        }

        static byte[] Answer(UDPProtocol msg, string port)
        {
            List<string> items = Items(msg);
            Log(port, "< " + msg.messageClass + " " + string.Join(" ", items));
            lock (Lock)
            {
                if (msg.messageClass == MessageClass.COMMAND)
                    Apply(items, port);
                if (msg.messageClass != MessageClass.QUERY)
                    return null;
                UDPProtocol reply = Reply();
                Log(port, "> " + reply.messageClass + " " + string.Join(" ", Items(reply)));
                return reply.Serialize();
            }
        }

        /// <summary>
        /// A network command starts with the target's MAC; the fields after it are set.
        /// </summary>
        static void Apply(List<string> items, string port)
        {
            if (items.Count == 0 || !items[0].Equals(string.Format("{0:X2}:{1}", (int)Field.MAC_ADDRESS, identity[Field.MAC_ADDRESS]), StringComparison.OrdinalIgnoreCase))
            {
                Log(port, "command not for this unit (or a configuration-directory command, which it does not keep)");
                return;
            }
            foreach (string item in items.Skip(1))
            {
                Field field = (Field)Convert.ToInt32(item.Substring(0, 2), 16);
                string value = item.Substring(3);
                if (field != Field.NET_INFO)
                    identity[field] = value;
                else if (value.Length == 3)
                    attached.Remove(Convert.ToInt32(value.Substring(0, 2), 16));
                else
                    attached[Convert.ToInt32(value.Substring(0, 2), 16)] = value.Substring(3);
            }
        }

        static UDPProtocol Reply()
        {
            UDPProtocol reply = new UDPProtocol(MessageClass.QUERY_REPLY);
            foreach (Field f in new[] { Field.UNIT_TYPE, Field.IP_ADDRESS, Field.SUBNET_MASK, Field.GATEWAY, Field.MAC_ADDRESS, Field.UNIT_ID })
                reply.AddItem(f, identity[f]);
            foreach (KeyValuePair<int, string> unit in attached)
                reply.AddItem(Field.NET_INFO, string.Format("{0:X2}:{1}", unit.Key, unit.Value));

            DriveInfo drive = new DriveInfo(Path.GetFullPath(backupDir ?? "."));
            reply.AddItem(Field.DISK_SPACE, string.Format("{0:X8}{1:X8}", Math.Min(drive.AvailableFreeSpace, int.MaxValue), Math.Min(drive.TotalSize, int.MaxValue)));

            string[] files = backupDir != null && Directory.Exists(backupDir)
                ? Directory.GetFiles(backupDir, "*.txt").OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
            FileControlClass cls = files.Length > 1 ? FileControlClass.CONSOLE_MULTI_FILE_BACKUP : FileControlClass.CONSOLE_BACKUP;
            ConfigStatus status = config.Count > 0 && upload == null ? ConfigStatus.WRITTEN : ConfigStatus.UNKNOWN;
            if (files.Length == 0)
                reply.AddItem(Field.FILE_CONTROL, FileControl(cls, FileControlActionValidateStatus.NONE));
            foreach (string file in files)
                reply.AddItem(Field.FILE_CONTROL, FileControl(cls, Validate(file)));
            foreach (string file in files)
                reply.AddItem(Field.CONFIG_STATUS, string.Format("{0:X2}{1}", (int)status, Path.GetFileName(file)));

            reply.AddItem(Field.ORIGIN_IP, identity[Field.IP_ADDRESS]);
            return reply;
        }

        static string FileControl(FileControlClass cls, FileControlActionValidateStatus status)
        {
            return string.Format("{0:X2}{1:X2}-{2:X2}", (int)cls, (int)FileControlAction.VALIDATE, (int)status);
        }

        /// <summary>
        /// Checks a backup metadata file as the console writes it: each BkpFile part is there with
        /// its size and CRC16, and ThisFileCRC is the CRC16 of the lines before it followed by
        /// "ThisFileCRC=".
        /// </summary>
        static FileControlActionValidateStatus Validate(string metadataFile)
        {
            try
            {
                string lines = "";
                foreach (string line in File.ReadAllLines(metadataFile))
                {
                    if (line.StartsWith("ThisFileCRC="))
                    {
                        byte[] check = Encoding.ASCII.GetBytes(lines + "ThisFileCRC=");
                        return CRC16.Calculate(check, check.Length) == int.Parse(line.Substring(12))
                            ? FileControlActionValidateStatus.FILE_OK : FileControlActionValidateStatus.FILE_ERROR;
                    }
                    lines += line;
                    if (line.StartsWith("BkpFile", StringComparison.OrdinalIgnoreCase))
                    {
                        string[] part = line.Substring(line.IndexOf('=') + 1).Split(',');
                        byte[] data = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(metadataFile), part[0]));
                        if (data.Length != int.Parse(part[1]) || CRC16.Calculate(data, data.Length) != int.Parse(part[2]))
                            return FileControlActionValidateStatus.FILE_ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                Log("-", "! backup " + Path.GetFileName(metadataFile) + ": " + ex.Message);
            }
            return FileControlActionValidateStatus.FILE_ERROR;
        }

        #endregion

        #region Commands

        static string[] Split(string line)
        {
            List<string> words = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (line[i] == ' ') { i++; continue; }
                int end = line[i] == '"' ? line.IndexOf('"', i + 1) : line.IndexOf(' ', i);
                if (end < 0) end = line.Length;
                words.Add(line[i] == '"' ? line.Substring(i + 1, end - i - 1) : line.Substring(i, end - i));
                i = end + 1;
            }
            return words.ToArray();
        }

        static void Command(string[] words)
        {
            if (words.Length == 0)
                return;
            lock (Lock)
            {
                if (words[0] == "sr" && words.Length >= 2)
                    SendStatusReport(words[1], words.Length > 2 ? words[2] : "");
                else if (words[0] == "gr" && words.Length == 4)
                {
                    int id;
                    char unit = int.TryParse(identity[Field.UNIT_ID], out id) && id >= 1 && id <= InterfaceIDList.Length ? InterfaceIDList[id - 1] : '0';
                    SendOnConsoleLinks("GR" + unit + words[1] + words[2] + "\0\0" + words[3]);
                }
                else if (words[0] == "status")
                    Log("-", string.Format("sessions [{0}], {1} console link(s), {2}{3}; unit {4} at {5}",
                        string.Join(",", sessions), consoleLinks.Count,
                        string.Join(" ", config.GroupBy(f => f.Substring(0, Math.Min(2, f.Length))).Select(g => g.Key + ":" + g.Count())),
                        upload != null ? " (upload open)" : "", identity[Field.UNIT_ID], identity[Field.IP_ADDRESS]));
                else
                    Log("-", "! commands: sr NAME TEXT | gr PORT ADDRESS STATE | status | quit");
            }
        }

        /// <summary>
        /// SR + the first field of the display (SD) frame whose name ends with name, then the name
        /// (with its UMD~ mark) and the text.
        /// </summary>
        static void SendStatusReport(string name, string text)
        {
            foreach (string frame in config)
            {
                string[] fields = frame.Split('\0');
                if (!frame.StartsWith("SD") || fields.Length < 2 || fields[1].Length < 5 + name.Length
                    || !fields[1].EndsWith(name, StringComparison.OrdinalIgnoreCase))
                    continue;
                string shownName = fields[1].Substring(fields[1].Length - name.Length);
                if (fields[1].EndsWith("UMD~" + shownName))
                    shownName = "UMD~" + shownName;
                SendOnConsoleLinks("SR" + fields[0].Substring(2) + "\0" + shownName + "\0" + text);
                return;
            }
            Log("-", "! no display or output named " + name + " in the configuration");
        }

        static void SendOnConsoleLinks(string frame)
        {
            if (consoleLinks.Count == 0)
                Log("-", "! no console link is registered");
            foreach (TcpClient link in consoleLinks.ToList())
                Send(link, "10015", frame);
        }

        #endregion
    }
}
