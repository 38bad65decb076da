using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TallyConsoleApplication;
using TallyConsoleApplication.Communication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The stand-in TSI unit (stubs/TsiStandIn) on a loopback address of this test run's own (so
    /// runs side by side and other stand-ins on this machine do not meet), with its log; stopped
    /// on Dispose.
    /// </summary>
    internal sealed class StandIn : IDisposable
    {
        public static readonly string Address = Pid(pid => string.Format("127.3.{0}.{1}", (pid / 254) % 256, pid % 254 + 1));

        private static string Pid(Func<int, string> f) { return f(Process.GetCurrentProcess().Id); }
        private readonly Process process;
        public readonly string Log = Sessions.Temp("standin.log");

        public StandIn()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/TsiStandIn/start.sh")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            File.Delete(Log);
            ProcessStartInfo start = new ProcessStartInfo("bash", string.Format("stubs/TsiStandIn/start.sh --address {0} --log {1}", Address, Log))
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Up when its config port takes connections (the first start builds it).
            DateTime until = DateTime.Now.AddSeconds(90);
            while (!Contains("listening on"))
            {
                Assert.False(process.HasExited, "the stand-in TSI did not start");
                Assert.True(DateTime.Now < until, "the stand-in TSI did not start listening");
                Thread.Sleep(200);
            }
        }

        public bool Contains(string text)
        {
            return Text.Contains(text);
        }

        /// <summary>All the log has so far.</summary>
        public string Text
        {
            get
            {
                try
                {
                    using (FileStream f = new FileStream(Log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        return new StreamReader(f).ReadToEnd();
                }
                catch (IOException) { return ""; }
            }
        }

        /// <summary>A command on the stand-in's standard input (see its Program.cs).</summary>
        public void Command(string line)
        {
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
        }

        public bool WaitFor(string text, int seconds = 15)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!Contains(text) && DateTime.Now < until)
                Thread.Sleep(100);
            return Contains(text);
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.StandardInput.WriteLine("quit");
                process.StandardInput.Close();
                if (!process.WaitForExit(5000))
                    process.Kill();
            }
            process.Dispose();
        }
    }

    /// <summary>
    /// The links to the TSI, the escaping of the frames sent on them and the discovery
    /// replies.
    /// </summary>
    [Collection("MainForm")]
    public class CommsTests
    {
        private readonly MainForm ui;
        public CommsTests(MainForm ui) { this.ui = ui; }

        [Fact]
        public void ConnectRegistersWithTheTSIOnBothLinks()
        {
            using (StandIn tsi = new StandIn())
            {
                Sessions.Open(ui, Sessions.Example);
                TSISystem unit = null;
                ui.Run(() =>
                {
                    unit = TSISystemList.GetTSISystem("TSI_1");
                    unit.IPAddress = StandIn.Address;
                    Private.Click(ui.Form, "connectTSIMenuItem");
                });
                try
                {
                    Assert.True(tsi.WaitFor("< ZZREG1"), "the console did not register on the config link");
                    Assert.True(tsi.WaitFor("< ZCONSOL1"), "the console did not register on the console link");
                    ui.Run(() => Assert.Contains(unit, ui.Form.currentTSIConnections.GetCurrentConnections()));
                }
                finally
                {
                    // The same menu item disconnects.
                    ui.Run(() => Private.Click(ui.Form, "connectTSIMenuItem"));
                }
                ui.Run(() => Assert.Empty(ui.Form.currentTSIConnections.GetCurrentConnections()));
            }
        }

        [Fact]
        public void ABackupQueryToAUnitThatDropsTheConnectionEndsAsFailed()
        {
            // The unit reads the query, then closes the connection, or resets it.
            foreach (bool reset in new[] { false, true })
            {
                TcpListener unit = new TcpListener(System.Net.IPAddress.Parse(StandIn.Address), 10023);
                unit.Start();
                try
                {
                    ManualResetEventSlim failed = new ManualResetEventSlim();
                    TSIDiscoveryTCP query = new TSIDiscoveryTCP(StandIn.Address);
                    query.TCPReceived += (s, e) => { if (e == null) failed.Set(); };
                    query.StartQuery(false);
                    using (TcpClient peer = unit.AcceptTcpClient())
                    {
                        peer.GetStream().Read(new byte[2000], 0, 2000);
                        if (reset)
                            peer.LingerState = new LingerOption(true, 0);
                    }
                    Assert.True(failed.Wait(TimeSpan.FromSeconds(10)), "the query did not end (reset: " + reset + ")");
                }
                finally
                {
                    unit.Stop();
                }
            }
        }

        [Fact]
        public void FramesSentEscapeBackslashesAndBytesOver127()
        {
            MessageSend sender = new MessageSend(null);
            byte[] frame = Encoding.GetEncoding(28591).GetBytes("DDCAM\\1 \u00e9\u007f\u0080\x03");
            sender.SendMessage(null, MessageScheduler.MessageCommand.ZPING, frame, new MessageScheduler.MessageProgress(), false);
            Assert.Equal("DDCAM\\5c1 \\e9\u007f\\80\x03", Encoding.GetEncoding(28591).GetString(sender.sendQueue.Single().buffer));
        }

        [Fact]
        public void ADiscoveryReplyIsReadIntoTheUnitsAddressAndID()
        {
            UDPProtocol reply = new UDPProtocol(UDPProtocol.MessageClass.QUERY_REPLY);
            reply.AddItem(UDPProtocol.Field.UNIT_TYPE, "TSI-StandIn");
            reply.AddItem(UDPProtocol.Field.IP_ADDRESS, StandIn.Address);
            reply.AddItem(UDPProtocol.Field.UNIT_ID, "3");
            reply.AddItem(UDPProtocol.Field.SUBNET_MASK, "255.0.0.0");
            reply.AddItem(UDPProtocol.Field.DISK_SPACE, "0000100000040000");
            // A receive buffer is longer than the frame.
            byte[] received = reply.Serialize().Concat(new byte[32]).ToArray();

            TSIDiscoveryInfo unit = TSIDiscovery.WhoIsOnlineReplyParser(received);
            Assert.Equal(StandIn.Address, unit.IPAddress);
            Assert.Equal("3", unit.UnitID);
            Assert.Equal("255.0.0.0", unit.SubnetMask);
            Assert.Equal(4096, unit.RemainingDiskSpace);
            Assert.Equal(262144, unit.TotalDiskSpace);
            Assert.False(unit.isUDPComError);

            // Only a TSI's reply counts; a query is no reply.
            UDPProtocol other = new UDPProtocol(UDPProtocol.MessageClass.QUERY_REPLY);
            other.AddItem(UDPProtocol.Field.UNIT_TYPE, "ROUTER");
            other.AddItem(UDPProtocol.Field.IP_ADDRESS, StandIn.Address);
            other.AddItem(UDPProtocol.Field.UNIT_ID, "3");
            Assert.Null(TSIDiscovery.WhoIsOnlineReplyParser(other.Serialize()));
            reply.messageClass = UDPProtocol.MessageClass.QUERY;
            Assert.Null(TSIDiscovery.WhoIsOnlineReplyParser(reply.Serialize()));
        }
    }
}
