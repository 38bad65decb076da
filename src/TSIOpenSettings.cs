/*
 * Holds the settings of each TSI unit (a name, two IPv4 address strings, flags and a
 * SelectedConfig line array) and routes file transfers to those addresses. LoadTSISettings fills a
 * TSIOpenSettingsList's List property from a JSON array. The read and write helpers take a
 * transfer delegate from the caller and pass only addresses that pass
 * PhysicalSessionFile.ValidIPv4String. Reads use one address, trying IPAddress1 first, while
 * writes call the delegate once per valid address. Each helper comes in two shapes: UpdateAction1
 * also passes the local path and file, and UpdateAction2 does not.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using TallyConsoleApplication.SSH_handler;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
  public class TSIOpenSettings
  {                                                 // Define TSI-4000 structure for storing the arguments
    public TSIOpenSettings()
    {
      TSIName = "";
      IPAddress1 = "";
      IPAddress2 = "";
      // SelectedConfig starts out as 100 null entries until something replaces it with loaded
      // config lines.
      if (SelectedConfig == null)
        SelectedConfig = new string[100];
    }

    public TSIOpenSettings(string Name, string IPA1, string IPA2)
    {
      TSIName = Name;
      IPAddress1 = IPA1;
      IPAddress2 = IPA2;
      if (SelectedConfig == null)
        SelectedConfig = new string[100];
    }

    public TSIOpenSettings(string Name)
      : this(Name, "0.0.0.0", "0.0.0.0")
    {
      if (SelectedConfig == null)
        SelectedConfig = new string[100];
    }

    public string TSIName 
    {
      get; 
      set;
    }

    public string IPAddress1 
    {
      get; 
      set;
    }
    public string IPAddress2 
    {
      get; 
      set;
    }
    public bool Listed 
    {
      get; 
      set;
    }

    public bool Renamed 
    {
      get; 
      set;
    }
    public bool SelectedLocally 
    {
      get; 
      set;
    }
    public bool SelectedRemotely 
    {
      get; 
      set;
    }
    public string[] SelectedConfig 
    {
      get; 
      set;
    }

    /// <summary>
    /// The read helpers pass the caller's form through as the last argument, while the write
    /// helpers always pass null.
    /// </summary>
    public delegate bool UpdateAction1(string IPAddress, string remotePath, string remoteFile, string localPath, string localFile, frmTallySystem ts);

    /// <summary>
    /// Falls back to IPAddress2 only when IPAddress1 fails the string check, not when the transfer
    /// returns false. For example, an empty IPAddress1 fails int.Parse, so the second address is
    /// used. Returns false without calling the delegate when neither address passes the check.
    /// </summary>
    public bool TSIFilesRead(TSIOpenSettings TSI, string remotePath, string remoteFile, string localPath, string localFile, ref UpdateAction1 fnc, frmTallySystem ts)
    {
      if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress1))
      {
        return fnc(TSI.IPAddress1, remotePath, remoteFile, localPath, localFile, ts);
      }
      else if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress2))
      {
        return fnc(TSI.IPAddress2, remotePath, remoteFile, localPath, localFile, ts);
      }
      return false;
    }

    /// <summary>
    /// Both results start false, so this returns true only when both addresses are valid and both
    /// calls succeed. With one valid address, the result is false even if that upload worked.
    /// </summary>
    public bool TSIFilesWrite(TSIOpenSettings TSI, string remotePath, string remoteFile, string localPath, string localFile, ref UpdateAction1 fnc)
    {
      bool result1, result2;
      result1 = result2 = false;

      if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress1))
      {
        result1 = fnc(TSI.IPAddress1, remotePath, remoteFile, localPath, localFile, null);
      }

      if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress2))
      {
        result2 = fnc(TSI.IPAddress2, remotePath, remoteFile, localPath, localFile, null);
      }

      return (result1 & result2);
    }

    /// <summary>
    /// Reads the list of TSI units (InstallFolder + RemoteTSIs.json, a JSON array) into
    /// LocalSettings.List. Returns false only when the file cannot be opened, including when
    /// another handle holds it, since FileShare.None is used. Deserialization exceptions are not
    /// caught here.
    /// </summary>
    public static bool LoadTSISettings(ref TSIOpenSettingsList LocalSettings)
    {
      Stream file;
      try
      {
        file = new FileStream(Config.InstallFolder + TsiSSH.default_tsiview_list, FileMode.Open, FileAccess.Read, FileShare.None);
      }
      catch
      {
        return false;
      }

      using (file)
      {
        byte[] settingsBytes = new byte[file.Length];
        file.Read(settingsBytes, 0, (int)file.Length);
        // The bytes are decoded as ASCII, and the result replaces LocalSettings.List completely.
        LocalSettings.List = JsonConvert.DeserializeObject<List<TSIOpenSettings>>(Encoding.ASCII.GetString(settingsBytes));
      }
      return true;
    }

    // Version 2 UpdateAction with fewer arguments
    public delegate bool UpdateAction2(string IPAddress, string remotePath, string remoteFile, frmTallySystem ts);

    /// <summary>
    /// Same choice rule as the five-argument read: the first address that passes the string check
    /// is the only one tried.
    /// </summary>
    public bool TSIFilesRead(TSIOpenSettings TSI, string remotePath, string remoteFile, ref UpdateAction2 fnc, frmTallySystem ts)
    {
      if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress1))
      {
        return fnc(TSI.IPAddress1, remotePath, remoteFile, ts);
      }
      else if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress2))
      {
        return fnc(TSI.IPAddress2, remotePath, remoteFile, ts);
      }
      return false;
    }

    /// <summary>
    /// Same result rule as the longer write: true needs both addresses valid and both delegate
    /// calls true.
    /// </summary>
    public bool TSIFilesWrite(TSIOpenSettings TSI, string remotePath, string remoteFile, ref UpdateAction2 fnc)
    {
      bool result1, result2;
      result1 = result2 = false;

      if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress1))
      {
        result1 = fnc(TSI.IPAddress1, remotePath, remoteFile, null);
      }

      if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress2))
      {
        result2 = fnc(TSI.IPAddress2, remotePath, remoteFile, null);
      }

      return (result1 & result2);
    }
  }

  public class TSIOpenSettingsList : List<TSIOpenSettings>
  {
    /// <summary>
    /// Loaded entries are stored in this property, not in the base list's own items.
    /// </summary>
    public List<TSIOpenSettings> List
    {
      get; 
      set;
    }

    public TSIOpenSettingsList()
    {
      List = new List<TSIOpenSettings>();
    }

  }
}
