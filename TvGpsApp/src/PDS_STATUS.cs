namespace TvGpsApp
{
    /// <summary>
    /// States passed to Gobi2k3kAPIs.SetPDSState (the modem's position determination service).
    /// </summary>
    public static class PDS_STATUS
    {
        public const int PDS_RESTART = 1;
    }
}
