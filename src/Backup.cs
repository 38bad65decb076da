

/*
 * Defines a callback taking a local folder and file plus remote location strings.
 */
namespace TallyConsoleApplication
{
    public delegate void dlgInitializeSessionLoad(string folder, string file, string TSIName, string RemoteIP, string RemotePath, string RemoteFile);
}
