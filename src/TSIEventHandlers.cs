namespace TallyConsoleApplication
{
    // Events of the TSI discovery and backup query (TSIDiscovery, TSIDiscoveryTCP) and of the
    // backup restore (TSIRestore).
    public delegate void DiscoveredTSIHandler(object sender, DiscoveredTSIEventArgs e);
    public delegate void ElapsedTimerHandler(object sender, ElapsedTimerEventArgs e);
    public delegate void FTPFailedDownloadHandler(object sender, FTPFailedDownloadEventArgs e);
    public delegate void FailedRestoreHandler(object sender, FailedRestoreEventArgs e);
    public delegate void FinishedRestoreHandler(object sender, FinishedRestoreEventArgs e);
}
