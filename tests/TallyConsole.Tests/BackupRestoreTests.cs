using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// The stand-in for a TSI's file services (stubs/TsiFileStandIn): its FTP server on port 2121
    /// of this test run's stand-in address, serving Folder/ftp, and its SSH/SFTP server on 2222
    /// when asked for, serving Folder/tc2; stopped on Dispose.
    /// </summary>
    internal sealed class FileStandIn : IDisposable
    {
        public const int Port = 2121;
        public const int SshPort = 2222;
        public readonly string Folder = Sessions.Temp("tsi-files");
        private readonly string log = Sessions.Temp("tsi-files.log");
        private readonly Process process;

        public FileStandIn(bool ssh = false)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/TsiFileStandIn/start.sh")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            File.Delete(log);
            process = Process.Start(new ProcessStartInfo("bash", string.Format("stubs/TsiFileStandIn/start.sh --address {0} --ftp-port {1} --ssh-port {2} --dir {3} --log {4}",
                StandIn.Address, Port, ssh ? SshPort : 0, Folder, log))
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            DateTime until = DateTime.Now.AddSeconds(120);
            while (!(File.Exists(log) && File.ReadAllText(log).Contains("FTP on") && (!ssh || File.ReadAllText(log).Contains("SFTP on"))))
            {
                Assert.False(process.HasExited, "the FTP stand-in did not start (python3-pyftpdlib, python3-asyncssh)");
                Assert.True(DateTime.Now < until, "the FTP stand-in did not start listening");
                Thread.Sleep(200);
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit(5000);
            }
            process.Dispose();
        }
    }

    /// <summary>
    /// The backup of a session on a TSI (FTP) and its restore.
    /// </summary>
    [Collection("MainForm")]
    public class BackupRestoreTests
    {
        private readonly MainForm ui;
        public BackupRestoreTests(MainForm ui) { this.ui = ui; }

        private static ushort Crc(byte[] data) { return CRC16.Calculate(data, data.Length); }

        [Fact]
        public void ABackupWritesChunksWithCheckedMetadataAndTheRestoreRebuildsTheFile()
        {
            using (FileStandIn files = new FileStandIn())
            {
                TSISystem tsi = new TSISystem();
                tsi.Name = "TSI_1";
                tsi.IPAddress = StandIn.Address + ":" + FileStandIn.Port;
                OrderedDictionary sessionFiles = new OrderedDictionary();
                sessionFiles["example.tc2"] = Sessions.Example;

                TSIBackup backup = new TSIBackup();
                string failed = null;
                ManualResetEventSlim done = new ManualResetEventSlim();
                backup.FinishedBackup += (s, e) => done.Set();
                backup.FailedBackup += (s, e) => { failed = e.BackupStateDescription + ": " + e.FailedDescription; done.Set(); };
                Assert.Equal(TSIBackup.BackupState.OK, backup.Start(new List<TSISystem> { tsi }, sessionFiles));
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "the backup did not end");
                Assert.Null(failed);

                // The unit holds the compressed session in chunks and a metadata file whose CRCs
                // (CRC16 of each chunk, and of the metadata lines run together) it checks.
                string folder = Path.Combine(files.Folder, "ftp", "TSIBCKUP");
                Assert.Equal(new[] { "example.txt", "example_01.gz" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderByDescending(f => f.EndsWith(".txt")));
                string[] lines = File.ReadAllLines(Path.Combine(folder, "example.txt"));
                Assert.Equal("session_filename=example.tc2", lines[0]);
                string[] chunk = lines.Single(l => l.StartsWith("BkpFile1=")).Substring(9).Split(',');
                byte[] gz = File.ReadAllBytes(Path.Combine(folder, chunk[0]));
                Assert.Equal(new[] { "example_01.gz", gz.Length.ToString(), Crc(gz).ToString() }, chunk);
                Assert.Equal("ThisFileCRC=" + Crc(Encoding.ASCII.GetBytes(string.Concat(lines.Take(lines.Length - 1)) + "ThisFileCRC=")), lines.Last());

                // The restore from the unit rebuilds the same session file.
                string restored = Sessions.Temp("restored");
                Directory.CreateDirectory(restored);
                TSIRestore restore = new TSIRestore();
                done.Reset();
                restore.FinishedRestore += (s, e) => done.Set();
                restore.FailedRestore += (s, e) => { failed = e.Exception.Message; done.Set(); };
                restore.FailedFTPDownload += (s, e) => { failed = e.FailedDescription; done.Set(); };
                Assert.True(restore.Start(tsi.IPAddress, restored, null));
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "the restore did not end");
                Assert.Null(failed);
                Assert.Equal(File.ReadAllBytes(Sessions.Example), File.ReadAllBytes(Path.Combine(restored, "example.tc2")));
            }
        }

        [Fact]
        public void ASessionOpenedFromATSIComesWithItsExtensionFile()
        {
            using (FileStandIn files = new FileStandIn(true))
            {
                string tc2 = Directory.CreateDirectory(Path.Combine(files.Folder, "tc2")).FullName;
                File.Copy(Sessions.Example, Path.Combine(tc2, "show.tc2"));
                File.WriteAllText(Path.Combine(tc2, "show.tc2.ext"), "EXT");
                // The units File > Open from TSI keeps, and the folder files are brought to.
                string local = Directory.CreateDirectory(Sessions.Temp("remote")).FullName + "/";
                File.WriteAllText(local + "RemoteTSIs.json", "[{\"TSIName\":\"unit\",\"IPAddress1\":\"" + StandIn.Address + "\",\"IPAddress2\":\"\"}]");
                object install = Private.Config("InstallFolder"), temp = Private.Config("RemoteTempFolder");
                int port = TallyConsoleApplication.SSH_handler.TsiSSH.default_sshport;
                Private.Config("InstallFolder", local);
                Private.Config("RemoteTempFolder", local);
                TallyConsoleApplication.SSH_handler.TsiSSH.default_sshport = FileStandIn.SshPort;
                try
                {
                    string path = "", file = "", ip = "", folder = "";
                    ui.Run(() => Assert.True(TSIRemoteSession.LoadRemoteSessionPath("unit", "show.tc2", ref path, ref file, ref ip, ref folder, ui.Form)));
                    Assert.Equal(File.ReadAllBytes(Sessions.Example), File.ReadAllBytes(local + "show.tc2"));
                    Assert.Equal("EXT", File.ReadAllText(local + "show.tc2.ext"));
                }
                finally
                {
                    Private.Config("InstallFolder", install);
                    Private.Config("RemoteTempFolder", temp);
                    TallyConsoleApplication.SSH_handler.TsiSSH.default_sshport = port;
                }
            }
        }
    }
}
