using System.Threading;
using TallyConsoleApplication.Communication;

namespace TallyConsoleApplication
{
    /// <summary>
    /// State handed to the worker that waits for a TSI to close both links: the two sockets to
    /// watch, and waitHandles[0], an AutoResetEvent the worker sets once neither is connected.
    /// </summary>
    public class TSIDisconnectTask
    {
        public Network TSISocket;
        public Network TSCSocket;
        public WaitHandle[] waitHandles;

        public TSIDisconnectTask(Network tsi, Network tsc)
        {
            TSISocket = tsi;
            TSCSocket = tsc;
            waitHandles = new WaitHandle[] { new AutoResetEvent(false) };
        }
    }
}
