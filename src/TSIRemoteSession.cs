using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using TallyConsoleApplication.SSH_handler;
using System.IO;

namespace TallyConsoleApplication
{
  public class TSIRemoteSession
  {
    public delegate bool UpdateAction3(string IPAddress, string remotePath, string remoteFile, string localPath, string localFile, frmTallySystem ts);

    public TSIRemoteSession()
    {
    }

    /// <summary>
    /// SessionFileName is changed only on success, so on failure the caller keeps its previous
    /// value.
    /// </summary>
    public static void LoadRemoteSessionFiles(string TSIName, ref string SessionFileName, frmTallySystem ts)
    {
      string TsiIpAddress = "";
      string RemoteFilePath = "";
      string RemoteFileName = "";
      string LocalTempPath = "";

      if(LoadRemoteSessionPath(TSIName, ref RemoteFilePath, ref RemoteFileName, ref TsiIpAddress, ref LocalTempPath, ts))
      {
        SessionFileName = LocalTempPath + RemoteFileName;
      }
    }
     
    public static bool LoadRemoteSessionPath(string TSIName, ref Session session, ref string LocalTempPath, frmTallySystem ts)
    {
      // Passes the static Session fields by ref, so a successful load writes the path, file and IP
      // straight into the shared session. The session argument itself is not used.
      return LoadRemoteSessionPath(TSIName, ref Session.RemoteSessionPath, ref Session.RemoteSessionFile, ref Session.RemoteSessionIP, ref LocalTempPath, ts);
    }

    public static bool LoadRemoteSessionPath(string TSIName, string TSIFile, ref Session session, ref string LocalTempPath, frmTallySystem ts)
    {
      return LoadRemoteSessionPath(TSIName, TSIFile, ref Session.RemoteSessionPath, ref Session.RemoteSessionFile, ref Session.RemoteSessionIP, ref LocalTempPath, ts);
    }

    /// <summary>
    /// An empty TSIFile makes UpdateRemoteFile look up the active configuration from the unit's
    /// root file.
    /// </summary>
    public static bool LoadRemoteSessionPath(string TSIName, ref string RemoteFilePath, ref string RemoteFileName, ref string TsiIpAddress, ref string LocalTempPath, frmTallySystem ts)
    {
      string TSIFile = "";
      return LoadRemoteSessionPath(TSIName, TSIFile, ref RemoteFilePath, ref RemoteFileName, ref TsiIpAddress, ref LocalTempPath, ts);
    }

    public static bool LoadRemoteSessionPath(string TSIName, string TSIFile, ref string RemoteFilePath, ref string RemoteFileName, ref string TsiIpAddress, ref string LocalTempPath, frmTallySystem ts)
    {
      TsiSSH ssh1 = new TsiSSH();
      UpdateAction3 fnc1 = ssh1.TsiSSHdownload;
      return UpdateRemoteFile(TSIName, TSIFile, ref RemoteFilePath, ref RemoteFileName, ref TsiIpAddress, ref LocalTempPath, fnc1, false, ts);
    }
    /// <summary>
    /// Looks up TSIName in the saved unit list, works out which configuration file is active, then
    /// moves it and its support files in the direction given by write. Returns true only when a
    /// file name was settled and transferred.
    /// </summary>
    public static bool UpdateRemoteFile(string TSIName, string TSIFile, ref string RemoteFilePath, ref string RemoteFileName, ref string TsiIpAddress, ref string LocalTempPath, TSIRemoteSession.UpdateAction3 fnc1, bool write, frmTallySystem ts)
    {
      Stream MyFileStream;

      // Open the TSI list for extraction of paths and active config files 
      try
      {
        // FileShare.None fails the open if another process holds the list. That failure, and a
        // missing file, return false without any message.
        MyFileStream = new System.IO.FileStream(Config.InstallFolder + TsiSSH.default_tsiview_list, FileMode.Open, FileAccess.Read, FileShare.None);
      }
      catch
      {
        return false;
      }

      // Extract JSON file into formatted array
      byte[] buffer = new byte[MyFileStream.Length];
      // The cast limits the list to 2 GB. A single Read is assumed to fill the whole buffer.
      MyFileStream.Read(buffer, 0, (int)MyFileStream.Length);
      MyFileStream.Close();             // if we have read the file proceed to close the file

      // Read as ASCII, so any non-ASCII bytes in unit names will not survive the decode.
      string SS = new string(System.Text.Encoding.ASCII.GetChars(buffer));                       // Convert from Ascii
      // A file holding the JSON literal null makes db null, and the foreach below then throws.
      List<TSIOpenSettings> db = JsonConvert.DeserializeObject<List<TSIOpenSettings>>(SS);       // Pick up file after creating array

      // Process the active config file on the TSI file
      bool TSIFound = false;
      foreach (TSIOpenSettings TSI in db)                                               // Look for a matching TSI
      {
        // The name match is case-sensitive. Several entries with the same name are tried in order
        // until one yields a file.
        if (TSI.TSIName == TSIName)                                                   // Select TSI by name
        {
          TsiSSH ssh1 = new TsiSSH();
          TSIOpenSettings.UpdateAction2 fnc2 = ssh1.TsiSSHdownload;

          // A file name supplied by the caller skips the root-file lookup and is used as given.
          if (!string.IsNullOrEmpty(TSIFile))       // TSI File 
          {                                         // File is defined
          }
          else if (TSI.TSIFilesRead(TSI, TsiSSH.default_tsiroot_directory, TsiSSH.default_tsiroot_file, ref fnc2, ts))    // TSIFile is null So Open the normal root.txt with the active file path
          {
            // Only the first line of the downloaded root file names the active configuration.
            TSI.SelectedConfig = System.IO.File.ReadAllLines(Config.RemoteTempFolder + TsiSSH.default_tsiroot_file);
            if (TSI.SelectedConfig != null && TSI.SelectedConfig.Length != 0)
            {
              TSIFile = TSI.SelectedConfig[0];                                      // Found the file defined for the current session
            }
            else
            {
              // This message has no space before "has", so it reads as "unit1has".
              MessageBox.Show("TSI-4000 " + TSIName + "has no configuration selected", "Updating remote file", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
              return false;
            }
          }


          // Now have a remote file defined, have IP addresses and know whether to read or write
          if (!string.IsNullOrEmpty(TSIFile))
          {
            string tsiFile = TSIFile;
            bool transferred = false;
            // On write, every valid address is uploaded, and TsiIpAddress ends up holding the last
            // one used. The write counts as done when at least one upload succeeds.
            if (write)
            {
              if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress1))
              {
                TsiIpAddress = TSI.IPAddress1;                                              // Save the one that matters for later
                transferred |= fnc1(TSI.IPAddress1, TsiSSH.default_tc2_directory, tsiFile, Config.RemoteTempFolder, tsiFile, ts);       // Upload Sessionfile to TSI
              }
              if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress2))
              {
                TsiIpAddress = TSI.IPAddress2;                                              // Save the one that matters for later
                transferred |= fnc1(TSI.IPAddress2, TsiSSH.default_tc2_directory, tsiFile, Config.RemoteTempFolder, tsiFile, ts);       // Upload Sessionfile to TSI
              }
              // Upload Support Files
              frmTSIOpen.UploadSupportFiles(TSI, Config.RemoteTempFolder + tsiFile);      // Upload the TRC file at least

              // Upload Extension File
              frmTSIOpen.UploadExtensionFile(TSI, tsiFile, ts);
            }
            else                                                                            // Load Session file from TSI
            {
              // On read, only the first valid address is used, so a second unit copy is never
              // downloaded from.
              if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress1))
              {
                TsiIpAddress = TSI.IPAddress1;                                              // Save the one that matters for later
                transferred = fnc1(TSI.IPAddress1, TsiSSH.default_tc2_directory, tsiFile, Config.RemoteTempFolder, tsiFile, ts);       // Download Sessionfile From TSI
              }
              else if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress2))
              {
                TsiIpAddress = TSI.IPAddress2;                                              // Save the one that matters for later
                transferred = fnc1(TSI.IPAddress2, TsiSSH.default_tc2_directory, tsiFile, Config.RemoteTempFolder, tsiFile, ts);       // Download Sessionfile From TSI
              }
              // Download Support Files if available
              frmTSIOpen.DownloadSupportFiles(TSI, Config.RemoteTempFolder + tsiFile);

              // Download Extension File if available
              frmTSIOpen.DownloadExtensionFile(TSI, tsiFile, ts);
            }

            if (!transferred)
            {
              return false;
            }

            // These outputs are set only on the success path. Callers build the local name as
            // LocalTempPath + RemoteFileName.
            RemoteFileName = tsiFile;
            RemoteFilePath = TsiSSH.default_tc2_directory;
            LocalTempPath = Config.RemoteTempFolder;

            return true;
          }
          else
          {
            // This marks that the unit was found even though no file was settled, so the "not
            // found" message below is not shown. The loop still goes on to any later entry with
            // the same name.
            TSIFound = true;                                       // Found the TSI but no File
          }
        }
      }
      if (!TSIFound)
      {
        MessageBox.Show("TSI-4000 " + TSIName + " not found ", "Updating remote file", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return false;
    }

    public static void ClearRemoteSession()
    {
      Session.RemoteSessionTSIName = "";                                            // Clear remote session
      Session.RemoteSessionIP = "";
      Session.RemoteSessionPath = "";
      Session.RemoteSessionFile = "";
    }

    public static void SaveRemoteSessionFileToTSI(string RemoteSessionTSIName, string RemoteSessionPath, string RemoteSessionFile)
    {
      string RemoteIP = "";
      string LocalTempPath = "";
      TsiSSH ssh1 = new TsiSSH();
      UpdateAction3 fnc1 = ssh1.TsiSSHupload;

      // The same variable is passed both as the TSIFile value and as the ref RemoteFileName, so it
      // is read before the call can overwrite it.
      UpdateRemoteFile(RemoteSessionTSIName, RemoteSessionFile, ref RemoteSessionPath, ref RemoteSessionFile, ref RemoteIP, ref LocalTempPath, fnc1, true, null);
    }


    /// <summary>
    /// Support files are uploaded before the session file itself.
    /// </summary>
    public static void SaveRemoteSessionFileToIP(string RemoteIP, string RemotePath, string RemoteFile)
    {
      // Upload Support Files
      frmTSIOpen.UploadSupportFiles(RemoteIP, RemotePath + RemoteFile);
     
      // Upload Sessionfile to TSI
      TsiSSH ssh1 = new TsiSSH();
      ssh1.TsiSSHupload(RemoteIP, RemotePath, RemoteFile, null);
    }
  }
}
