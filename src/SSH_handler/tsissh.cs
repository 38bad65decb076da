/*
 * Runs SFTP file operations on remote hosts through the Renci SSH.NET client: upload, download,
 * rename, copy, delete, listing, and bulk transfer of .tc2 files. Each public operation opens its
 * own connection through one of the private connect overloads, which fill in missing credentials
 * and port from the static defaults. Once IsConnected is true, the operation changes to the remote
 * directory, does its work and disconnects, and the using block then disposes the client.
 * Transfers show a frmSSHProgressBar sized to the file and fed by the library's byte-count
 * callback. Listing filters directory entries and passes each name to an AddString<T> delegate, so
 * one loop can fill either a TreeView or a List<string>.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallyConsoleApplication;

namespace TallyConsoleApplication.SSH_handler
{
    /// <summary>
    /// Instances hold no fields of their own, so every call depends only on its arguments and on
    /// the static defaults below.
    /// </summary>
    public class TsiSSH
    {
        /// <summary>
        /// These defaults are public, static and writable, so a change made anywhere applies to
        /// every later call that leaves out credentials or port.
        /// </summary>
        public static string default_user = "root";
        public static string default_superuser = "root";
        public static string default_pw = "<DEVICE_PASSWORD>";
        public static string default_tc2_directory = "/home/TSICFG/TC2/";
        public static string default_tsiroot_directory = "/home/TSICFG/TC2/";
        public static string default_tsiroot_file = "TSIROOT.TXT";
        public static string default_tsi_config_file = "TSI-Default.tc2";
        public static string default_tsiview_list = "RemoteTSIs.json";
        public static string default_extension_file_extension = ".ext";

        /// <summary>
        /// 22 is the standard SSH port, and connect uses it whenever a caller gives no port.
        /// </summary>
        public static int default_sshport = 22;

        /// <summary>
        /// Unpacks a TsiInfo into the full overload, so its paths must end in a separator for the
        /// same checks to pass.
        /// </summary>
        public bool TsiSSHupload(TsiInfo tsi4000, frmTallySystem ts)
        {
            return (TsiSSHupload(tsi4000.ip, tsi4000.remotePath, tsi4000.remoteFile, tsi4000.localPath, tsi4000.localFile, tsi4000.user, tsi4000.password, tsi4000.sshport, ts));
        }//end TsiSSHupload

        public bool TsiSSHupload(string ip, string remotePath, string remoteFile, frmTallySystem ts)
        {
            // Uses Config.RemoteTempFolder as the local folder and reuses remoteFile as the local
            // name, so that folder must end in '\' or '/' or the call returns false.
            return (TsiSSHupload(ip, remotePath, remoteFile, Config.RemoteTempFolder, remoteFile, default_user, default_pw, default_sshport, ts));
        }//end TsiSSHupload

        public bool TsiSSHupload(string ip, string remotePath, string remoteFile, string localPath, string localFile, frmTallySystem ts)
        {
            return (TsiSSHupload(ip, remotePath, remoteFile, localPath, localFile, default_user, default_pw, default_sshport, ts));
        }//end TsiSSHupload

        /// <summary>
        /// Returns true only when UploadFile finishes without throwing. An invalid IP or a path
        /// with no trailing separator returns false before any connection is made. Failures in
        /// connect, ChangeDirectory or opening the local file happen outside the try block, so they
        /// reach the caller instead of producing a message box.
        /// </summary>
        public bool TsiSSHupload(string ip, string remotePath, string remoteFile, string localPath, string localFile, string user, string password, int sshport, frmTallySystem ts)
        {
            bool ret = false;
            if (!PhysicalSessionFile.ValidIPv4String(ip)) return ret;
            //check for '\\' at end of localPath
            if (localPath[localPath.Length - 1] != '\\' && localPath[localPath.Length - 1] != '/') return ret;
            if (remotePath[remotePath.Length - 1] != '\\' && remotePath[remotePath.Length - 1] != '/') return ret;

            using (var client = connect(ip, sshport, user, password))
            {
                // Connect to a TSI
                if (client.IsConnected)// if connect is good - we went someplace
                {
                    // The remote directory must already exist, because this call sits outside the
                    // try block.
                    client.ChangeDirectory(remotePath);

                    //try uploading remoteFile
                    using (var fileStream = System.IO.File.OpenRead(localPath + localFile))
                    {
                        try
                        {
                            frmSSHProgressBar progBar = new frmSSHProgressBar(fileStream.Length);
                            // The true argument allows an existing remote file to be overwritten.
                            // The callback receives the bytes sent so far, which the progress bar
                            // compares with the total it was given.
                            client.UploadFile(fileStream, remotePath + remoteFile, true, new Action<ulong>(progBar.UpdateProgresBar));
                            ret = true;
                        }
                        catch (Exception)
                        {
                            // Only a failure during the transfer itself reaches this message box,
                            // and ret stays false.
                            System.Windows.Forms.MessageBox.Show("File not uploaded: " + remoteFile + " on " + ip, "File Transfer Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }
                    }

                    // Disconnects before the using block disposes the client.
                    client.Disconnect(); // gracefully disconnect
                }


            }

            return ret;
        }//end TsiSSHupload

        public bool TsiSSHdownload(TsiInfo tsi4000, frmTallySystem ts)
        {
            return (TsiSSHdownload(tsi4000.ip, tsi4000.remotePath, tsi4000.remoteFile, tsi4000.localPath, tsi4000.localFile, tsi4000.user, tsi4000.password, tsi4000.sshport, ts));
        }//end TsiSSHdownload

        public bool TsiSSHdownload(string ip, string remotePath, string remoteFile, string localPath, string localFile, frmTallySystem ts)
        {
            return (TsiSSHdownload(ip, remotePath, remoteFile, localPath, localFile, default_user, default_pw, default_sshport, ts));
        }//end TsiSSHdownload

        public bool TsiSSHdownload(string ip, string remotePath, string remoteFile, frmTallySystem ts)
        {
            return (TsiSSHdownload(ip, remotePath, remoteFile, Config.RemoteTempFolder, remoteFile, default_user, default_pw, default_sshport, ts));
        }//end TsiSSHdownload

        /// <summary>
        /// Unlike upload, this method does no IP check before connecting. A missing remote file
        /// skips the transfer and returns false.
        /// </summary>
        public bool TsiSSHdownload(string ip, string remotePath, string remoteFile, string localPath, string localFile, string user, string password, int sshport, frmTallySystem ts)
        {
            bool ret = false;

            //check for '\\' at end of localPath
            if (localPath[localPath.Length - 1] != '\\' && localPath[localPath.Length - 1] != '/') return ret;
            if (remotePath[remotePath.Length - 1] != '\\' && remotePath[remotePath.Length - 1] != '/') return ret;

            using (var client = connect(ip, sshport, user, password))
            {
                // Connect to a TSI
                if (client.IsConnected)// if connect is good - we went someplace
                {
                    client.ChangeDirectory(remotePath);
                    // The full remote path is checked for existence before any local file is
                    // created.
                    if (client.Exists(remotePath + remoteFile))
                    {
                        //try downloading file
                        using (var fileStream = System.IO.File.Create(localPath + localFile))
                        {
                            try
                            {
                                long filesize = client.GetAttributes(remotePath + remoteFile).Size;
                                if (filesize > 0)
                                {
                                    frmSSHProgressBar progBar = new frmSSHProgressBar(filesize);
                                    client.DownloadFile(remotePath + remoteFile, fileStream, new Action<ulong>(progBar.UpdateProgresBar));
                                    ret = true;
                                }

                            }
                            catch (Exception e)
                            {
                                // Errors from the size query or the download are caught here, so
                                // the caller sees them only as a false result.
                                Utils.Breakpoint();
                            }
                        }
                    }

                    client.Disconnect(); // gracefully disconnect
                }


            }

            return ret;
        }//end TsiSSHdownload


        /// <summary>
        /// Connects with the default user, password and port. If the source is missing, a message
        /// box appears, but the rename is still attempted, and its failure then leads to the catch
        /// branch below.
        /// </summary>
        public bool TsiSSHrename(string ip, string remotePath, string remoteFile1, string remoteFile2)
        {
            if (remotePath[remotePath.Length - 1] != '\\' && remotePath[remotePath.Length - 1] != '/') return false;

            using (var client = connect(ip))
            {
                // Connect to a TSI
                if (client.IsConnected)// if connect is good - we went someplace
                {
                    client.ChangeDirectory(remotePath);
                    if (!client.Exists(remotePath + remoteFile1))
                    {
                        System.Windows.Forms.MessageBox.Show(string.Format("Source file {0}{1}", remotePath, remoteFile1), "File Rename Error (1)", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                    try
                    {
                        client.RenameFile(remotePath + remoteFile1, remotePath + remoteFile2);
                    }
                    catch (Exception ex)
                    {
                        //error handling
                        if (!client.Exists(remotePath + remoteFile1) && !client.Exists(remotePath + remoteFile1))
                        {
                            System.Windows.Forms.MessageBox.Show(string.Format("{0}: {1}{2} to {3}{4}", ex.Message, remotePath, remoteFile1, remotePath, remoteFile2), "File Rename Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }
                        else if (!client.Exists(remotePath + remoteFile1))
                        {
                            // Each branch re-queries the server to tell whether the source or the
                            // destination caused the exception, and shows only the first case that
                            // matches.
                            System.Windows.Forms.MessageBox.Show(string.Format("{0}: Source file {1}{2}", ex.Message, remotePath, remoteFile1), "File Rename Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }
                        else if (!client.Exists(remotePath + remoteFile2))
                        {
                            System.Windows.Forms.MessageBox.Show(string.Format("{0}: Destination file {1}{2}", ex.Message, remotePath, remoteFile2), "File Rename Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }

                        // Disconnects before the early return; the using block still disposes the
                        // client afterwards.
                        client.Disconnect(); // gracefully disconnect
                        return false;
                    }

                    client.Disconnect(); // gracefully disconnect
                    return true;
                }


            }

            // Reached only when the connection opened but reported IsConnected as false.
            return false;
        }
        /// <summary>
        /// Copies within one remote directory by way of a local file. It downloads remoteFile1 to
        /// localPath + remoteFile1, then uploads that local copy as remoteFile2. There is no try
        /// block, so any transfer error reaches the caller, and localPath needs a trailing
        /// separator that this method does not check.
        /// </summary>
        public bool TsiSSHcopy(string ip, string remotePath, string remoteFile1, string localPath, string remoteFile2, frmTallySystem ts)
        {
            if (remotePath[remotePath.Length - 1] != '\\' && remotePath[remotePath.Length - 1] != '/') return false;

            using (var client = connect(ip))
            {
                // Connect to a TSI
                if (client.IsConnected)// if connect is good - we went someplace
                {
                    client.ChangeDirectory(remotePath);

                    using (var fileStream = System.IO.File.Create(localPath + remoteFile1))
                    {
                        // GetFileSize opens a second connection while this one is still open. It
                        // returns 0 for both a missing file and an empty file, and either case
                        // ends the copy with false after leaving an empty local file behind.
                        long filesize = GetFileSize(ip, remotePath, remoteFile1, ts);
                        if (filesize > 0)
                        {
                            frmSSHProgressBar progBar = new frmSSHProgressBar(filesize);
                            client.DownloadFile(remotePath + remoteFile1, fileStream, new Action<ulong>(progBar.UpdateProgresBar));
                        }
                        else
                        {
                            client.Disconnect(); // gracefully disconnect
                            return false;
                        }
                    }
                    // Runs after the first using block has disposed the write stream, so the
                    // downloaded bytes are on disk before they are read back.
                    using (var fileStream = System.IO.File.OpenRead(localPath + remoteFile1))
                    {
                        frmSSHProgressBar progBar = new frmSSHProgressBar(fileStream.Length);
                        // Overwrites remoteFile2 if it exists. Passing the same name for both
                        // files writes the file back over itself.
                        client.UploadFile(fileStream, remotePath + remoteFile2, true, new Action<ulong>(progBar.UpdateProgresBar));
                    }

                    client.Disconnect(); // gracefully disconnect
                    return true;
                }
            }

            return false;
        }//end TsiSSHcopy

        /// <summary>
        /// Has no existence check and no try block, so a Delete failure reaches the caller instead
        /// of returning false.
        /// </summary>
        public bool TsiSSHdelete(string ip, string remotePath, string remoteFile1, frmTallySystem ts)
        {

            if (remotePath[remotePath.Length - 1] != '\\' && remotePath[remotePath.Length - 1] != '/') return false;

            using (var client = connect(ip))
            {
                // Connect to a TSI
                if (client.IsConnected)// if connect is good - we went someplace
                {
                    client.ChangeDirectory(remotePath);
                    client.Delete(remotePath + remoteFile1);
                    client.Disconnect(); // gracefully disconnect
                    return true;
                }
            }

            return false;
        }//end TsiSSHdelete

        /// <summary>
        /// The TreeView overloads use AddToTreeViewFnc, and names found in selected are
        /// highlighted. The List&lt;string&gt; overload adds plain names and ignores selected.
        /// </summary>
        public void ListDirectory(string ip, string remoteDirectory, ref TreeView fileList, string[] selected, frmTallySystem ts)
        {
            ListDirectoryObj<TreeView>(ip, remoteDirectory, ref fileList, selected, AddToTreeViewFnc, ts);
        }

        public void ListDirectory(string ip, string remoteDirectory, ref TreeView fileList, frmTallySystem ts)
        {
            ListDirectoryObj<TreeView>(ip, remoteDirectory, ref fileList, null, AddToTreeViewFnc, ts);
        }

        public void ListDirectory(string ip, string remoteDirectory, ref List<string> fileList, frmTallySystem ts)
        {
            ListDirectoryObj<List<string>>(ip, remoteDirectory, ref fileList, null, AddToStringList, ts);
        }

        /// <summary>
        /// Each call adds a new node, so listing twice into the same TreeView without clearing it
        /// produces duplicate entries.
        /// </summary>
        public void AddToTreeViewFnc(string fn, ref TreeView fileList, string[] selected)
        {
            TreeNode thisfile = fileList.Nodes.Add(fn);
            // A node is highlighted when Utils.FindString returns non-null for this name among the
            // selected names. A null selected array highlights nothing.
            if (selected != null && Utils.FindString(selected, fn) != null)
            {
                thisfile.BackColor = System.Drawing.Color.Yellow;//highlight
            }
        }

        /// <summary>
        /// Ignores selected and only matches the AddString&lt;T&gt; signature, so it can be passed
        /// as the delegate.
        /// </summary>
        public void AddToStringList(string fn, ref List<string> fileList, string[] selected)
        {
            fileList.Add(fn);
        }

        /// <summary>
        /// Holds the delegate that ListDirectoryObj calls for each accepted file name.
        /// </summary>
        private class StringList<T>
        {
            public AddString<T> AddStringFnc;
            public StringList(AddString<T> addS)
            {
                AddStringFnc = addS;
            }

                        
        }
        /// <summary>
        /// The list is passed by ref, so the callee adds to the caller's TreeView or
        /// List&lt;string&gt; in place.
        /// </summary>
        public delegate void AddString<T>(string fn, ref T list, string[] select);

        /// <summary>
        /// Lists remoteDirectory and passes the bare name of each .tc2 entry to AddS, in the order
        /// the server returns them. For example, ".", "..", "notes.txt" and "a.tc2" yield only
        /// "a.tc2". Status text moves from connecting to fetching to listing and is cleared at the
        /// end. If connect throws, that final clear is skipped.
        /// </summary>
        public void ListDirectoryObj<T>(string ip, string remoteDirectory, ref T fileList, string[] selected, AddString<T> AddS, frmTallySystem ts)
        {
            StatusUpdate(ts, "Connecting to " + ip);
            using (var client = connect(ip))
            {
                StringList<T> strList = new StringList<T>(AddS);
                if (client.IsConnected)// if connect is good - we went someplace
                {
                    StatusUpdate(ts, "Getting directoty from " + ip);
                    var files = client.ListDirectory(remoteDirectory);
                    StatusUpdate(ts, "Listing files from " + ip);
                    foreach (var file in files)
                    {
                        if (Path.GetFileName(file.FullName) == ".") continue;
                        if (Path.GetFileName(file.FullName) == "..") continue;
                        // Whether the extension test ignores case is decided by
                        // Utils.StringNotEqual.
                        if (Utils.StringNotEqual(Path.GetExtension(file.FullName),".tc2")) continue;
                        strList.AddStringFnc(Path.GetFileName(file.FullName), ref fileList, selected);
                    }

                    client.Disconnect(); // gracefully disconnect
                }
            }
            StatusUpdate(ts, "");
        }
        /// <summary>
        /// A null form is allowed: the message is then not shown, and only a debug line is written.
        /// </summary>
        private void StatusUpdate(frmTallySystem ts, string message)
        {
            Utils.WriteDebugOutput03(String.Format("{0}",Utils.__FUNCTION__()));
            if(ts!=null)
            {
                ts.SSHStatusToolbarUpdate(message);
            }
            else
            {
                Utils.WriteDebugOutput03(String.Format("{0} Status not written ", Utils.__FUNCTION__()));
            }
        }


        /// <summary>
        /// The connection opened here is used only to list the directory. Each matching .tc2 file
        /// is fetched through TsiSSHdownload, which opens its own connection with the default
        /// credentials. localDirectory and remoteDirectory must therefore end in a separator, or
        /// every download returns false.
        /// </summary>
        public void DownloadDirectory(string ip, string remoteDirectory, string localDirectory, frmTallySystem ts)
        {
           
            using (var client = connect(ip))
            {
                if (client.IsConnected)// if connect is good - we went someplace
                {
                    var files = client.ListDirectory(remoteDirectory);
                    foreach (var file in files)
                    {
                        var filename = Path.GetFileName(file.FullName);
                        var extension = Path.GetExtension(file.FullName);
                        if (filename == ".") continue;
                        if (filename == "..") continue;
                        if (Utils.StringNotEqual(extension, ".tc2")) continue;
                        TsiSSHdownload(ip, remoteDirectory, filename, localDirectory, filename, ts);
                        // Prints the name whether or not the download succeeded, because the bool
                        // result is not checked.
                        Console.WriteLine(file.FullName);
                    }

                    client.Disconnect(); // gracefully disconnect
                }
            }
        }

        /// <summary>
        /// Lists local .tc2 files and uploads each one through TsiSSHupload, which connects again
        /// per file. The connection opened here does not carry the transfers. localDirectory must
        /// end in a separator because it is passed on as localPath.
        /// </summary>
        public void UploadDirectory(string ip, string remoteDirectory, string localDirectory, frmTallySystem ts)
        {

            using (var client = connect(ip))
            {
                if (client.IsConnected)// if connect is good - we went someplace
                {
                    var files = Directory.GetFiles(localDirectory);
                    foreach (var file in files)
                    {
                        var filename = Path.GetFileName(file);
                        if (filename == ".") continue;
                        if (filename == "..") continue;
                        if (Utils.StringNotEqual(Path.GetExtension(filename), ".tc2")) continue;
                        TsiSSHupload(ip, remoteDirectory, filename, localDirectory, filename, ts);
                        Console.WriteLine(file);
                    }

                    client.Disconnect(); // gracefully disconnect
                }
            }
        }

        /// <summary>
        /// Returns 0 both when the file is absent and when it is empty, so callers cannot tell the
        /// two cases apart from this value.
        /// </summary>
        public long GetFileSize(string ip, string remoteDirectory, string remoteFile, frmTallySystem ts)
        {
            var fileInfo = GetFileInfo(ip, remoteDirectory, remoteFile, ts);
            if (fileInfo != null)
                return fileInfo.Length;
            return 0;
        }

        /// <summary>
        /// Scans the remote listing for an exact, case-sensitive name match and returns the first
        /// match, or null if none matches or the host did not connect.
        /// </summary>
        public Renci.SshNet.Sftp.ISftpFile GetFileInfo(string ip, string remoteDirectory, string remoteFile, frmTallySystem ts)
        {
            StatusUpdate(ts, "Connecting to " + ip);
            using (var client = connect(ip))
            {
                if (client.IsConnected)// if connect is good - we went someplace
                {
                    var files = client.ListDirectory(remoteDirectory);
                    StatusUpdate(ts, "Listing " + ip);
                    foreach (var file in files)
                    {
                        var filename = Path.GetFileName(file.FullName);

                        if (filename == remoteFile)
                        {
                                                        
                            StatusUpdate(ts, "");
                            // Returning inside the loop skips the explicit Disconnect, but leaving
                            // the using block still disposes the client.
                            return file;
                        }
                        }

                    client.Disconnect(); // gracefully disconnect
                }
            }
            StatusUpdate(ts, "");
            return null;

}

        /// <summary>
        /// Builds password authentication and a 10-second timeout, then connects before returning.
        /// Connection failures are thrown from here to the calling method. The caller owns the
        /// returned client and disposes it through its using block.
        /// </summary>
        private Renci.SshNet.SftpClient connect(string ip, int port, string user, string pw)
        {
            var keyPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile),
                ".ssh", "secret_key.pem");

            var passwordConnectInfo = new Renci.SshNet.PasswordAuthenticationMethod(user, pw);

            var conn = new Renci.SshNet.ConnectionInfo(ip,
                port,
                user,
                passwordConnectInfo);
            conn.Timeout = TimeSpan.FromSeconds(10d);
            var client = new Renci.SshNet.SftpClient(conn);


            client.Connect();

            return client;
        }

        private Renci.SshNet.SftpClient connect(string ip, string user, string pw)
        {
            return connect(ip, default_sshport, user, pw);
        }
        private Renci.SshNet.SftpClient connect(string ip)
        {
            return connect(ip, default_sshport, default_user, default_pw);
        }

        /// <summary>
        /// Each field matches the parameter of the same name in the full upload and download
        /// overloads. Because it is a struct, it is copied when passed, so those methods cannot
        /// change the caller's instance.
        /// </summary>
        public struct TsiInfo //global across all forms in this project
        {
            public String ip;
            public String user;
            public int    sshport;
            public String localPath;
            public String remotePath;
            public String localFile;
            public String remoteFile;
            public String password;
        }
    }//end-class TsiSSH

}
