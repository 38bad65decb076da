/*
 * Holds a network's name and type as two independent settable strings, with no logic or validation
 * of its own.
 */
using Renci.SshNet.Sftp;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace TallyConsoleApplication
{
    public class TSINetwork
    {
        private string networkName;
        private string networkType;

        public string Name {  get{ return networkName;} set {networkName = value;} }
        public string NetworkType { get { return networkType; } set { networkType = value; } }
    }
}
