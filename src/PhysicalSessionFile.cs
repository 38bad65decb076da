using Renci.SshNet;
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using TallyConsoleApplication.SSH_handler;
using System.Text.RegularExpressions;
using System.Net.Sockets;

namespace TallyConsoleApplication
{
  public class PhysicalSessionFile
  {
    public static bool ValidIPv4String(string IPaddress)
    {
      string[] terms = IPaddress.Split('.');   // Split on dots, to be stored in separate objects
      int validnum = 0;                        // Count the valid ip address terms to ensure we have got them all

      foreach(string term in terms)          // Look at each item - ! Not checking valid range 0-FF (but quicker)
      {
        try
        {
          int i = int.Parse(term);         // See if real
        }
        catch (FormatException)            // Not digits
        {
          return false;                    // Considered invalid as not a valid ipv4 string
        }
        catch (OverflowException)          // Not validate range
        {
          return false;                    // Considered invalid as not a valid ipv4 string
        }
        // Counts only parts that parsed, though any failed part has already returned false before
        // this.
        ++validnum;
      }
      return (validnum == 4) ? true : false;       // Valid only if we have 4 words tested
    }
    
    /// <summary>
    /// Returns false rather than throwing when the path is malformed or cannot be inspected, so
    /// callers can treat a bad path like a missing file.
    /// </summary>
    public static bool ValidLocalFile(string filePath)
    {
      try
      {
        FileInfo fileInfo = new FileInfo(filePath);       // New local file info

        // Check whether the file exists on the local machine
        return fileInfo.Exists;                                         // True if file located and exists
      }
      catch
      {
        return false;
      }
    }

    public static bool ValidRemoteFileName(string Filename)
    {
      // Matches only the start of the string, so trailing text after a valid "name:file" prefix is
      // still accepted, e.g. "unit1:cfg.tc2 extra".
      Regex rx = new Regex(@"^[a-zA-Z0-9_\-]+:[a-zA-Z0-9_\-\.]+");          // Remote = "Name" ':' <filename>
      return rx.IsMatch(Filename);
    }

    public static bool ValidLocalFileName(string Filename)
    {
      // Accepts a root backslash, a drive root such as "C:\", or a UNC prefix, and nothing else is
      // checked past that prefix.
      Regex rx = new Regex(@"^(\\|[a-zA-Z]:\\|\\\\)");         // Local = drive ':' or UNC = '\\'
      return rx.IsMatch(Filename);
    }

    /// <summary>
    /// Splits at the first colon, so "unit1:a:b" gives the name "unit1" and the file "a:b". The ref
    /// outputs are left untouched when no colon is present.
    /// </summary>
    public static bool GetRemoteFileInfo(string RawFileName, ref string TSIName, ref string FileName)     // Split the RemoteSession's File Name field
    {
      int splitIndex;
      if ((splitIndex = RawFileName.IndexOf(':')) >= 0)               // Remote = "Name" ':' <filename>
      {
        TSIName = RawFileName.Substring(0, splitIndex);
        FileName = RawFileName.Substring(splitIndex + 1);

        return true;
      }
      return false;
    }

    public static string SetRemoteFileInfo(string TSIName, string FileName)                                // Glue back together again          
    {
      return string.Format("{0}:{1}", TSIName, FileName);
    }

    /// <summary>
    /// Session settings take priority: when both the remote unit name and remote file are set, the
    /// FileName argument is ignored.
    /// </summary>
    public static string GetLocalOrRemoteFileInfo(string FileName)          // Glue back together again
    {
      if (!string.IsNullOrEmpty(Session.RemoteSessionTSIName) && !string.IsNullOrEmpty(Session.RemoteSessionFile))    // If remote session settings defined
        return SetRemoteFileInfo(Session.RemoteSessionTSIName, Session.RemoteSessionFile);                            // we are remote, so set accordingly
      else
        return FileName;                                                                                              // or We are local
    }

    public void SavePhysicalSessionFile(string TSIName, string RemotePath, string RemoteFile)
    {
      TSIRemoteSession.SaveRemoteSessionFileToTSI(TSIName, RemotePath, RemoteFile);
    }

    public static string UpdatePhysicalSessionFile(string filePath, Boolean write)               // get formatted filename then Download or Upload
    {
      if (ValidIPv4String(Path.GetFileName(filePath)))
      {
        TsiSSH.TsiInfo tmpTSI;
        TsiSSH ssh1 = new TsiSSH();
        tmpTSI.ip = Path.GetFileName(filePath);                              // IP address is expected to be in the tcff name
        tmpTSI.user = TsiSSH.default_user.ToString();
        tmpTSI.remotePath = TsiSSH.default_tc2_directory.ToString();
        tmpTSI.password = TsiSSH.default_pw.ToString();
        tmpTSI.sshport = TsiSSH.default_sshport;
        tmpTSI.localPath = @"P:\Temp\";
        tmpTSI.localFile = "OES-auto" + ".tc2";
        tmpTSI.remoteFile = "OES-auto" + ".tc2";

        // The whole remote directory is transferred, not just remoteFile. The returned name
        // assumes the file lands in localPath.
        if (!write)
          ssh1.DownloadDirectory(tmpTSI.ip, tmpTSI.remotePath, tmpTSI.localPath, null);           // make a persistent temp path
        else
          ssh1.UploadDirectory(tmpTSI.ip, tmpTSI.remotePath, tmpTSI.localPath, null);

        // The localPath ends with a backslash here, so the join gives a proper file name, e.g.
        // "P:\Temp\OES-auto.tc2".
        return tmpTSI.localPath + tmpTSI.localFile;                                  // Local file Name
      }
      else if (ValidLocalFile(filePath))                            // Default action is to return the local file name. Give in, just start it.
      {
        return filePath;
      }
      // An empty string signals neither a unit address nor an existing local file.
      return "";
    }

    public static string old_UpdatePhysicalSessionFile(string filePath, Boolean write)               // get formatted filename then Download or Upload
    {
      if (ValidIPv4String(Path.GetFileName(filePath)))
      {
        TsiSSH.TsiInfo tmpTSI;
        TsiSSH ssh1 = new TsiSSH();
        tmpTSI.ip = filePath;                                                // IP address is expected to be in the tcff name
        tmpTSI.user = TsiSSH.default_user.ToString();
        tmpTSI.remotePath = TsiSSH.default_tc2_directory.ToString();
        tmpTSI.sshport = TsiSSH.default_sshport;
        tmpTSI.password = TsiSSH.default_pw.ToString();
        tmpTSI.localPath = @"P:\Temp";
        tmpTSI.localFile = "OES-auto" + ".tc2";
        tmpTSI.remoteFile = "OES-auto" + ".tc2";

        if (!write)
          ssh1.TsiSSHdownload(tmpTSI, null);
        else
          ssh1.TsiSSHupload(tmpTSI, null);

        // This localPath has no trailing backslash, so the concatenation yields
        // "P:\TempOES-auto.tc2".
        return tmpTSI.localPath + tmpTSI.localFile;                                  // Local file Name
      }
      else if (ValidLocalFile(filePath))                            // Default action is to return the local file name. Give in, just start it.
      {
        return filePath;
      }
      return "";
    }
  }
}
