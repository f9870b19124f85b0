namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    /// <summary>
    /// Running is zero, so an unset field reads as Running.
    /// </summary>
    public enum CurrentSyncStatus
    {
        Running,
        Inactive
    }

    /// <summary>
    /// Zero is WaitingSyncStop, the default for unset fields.
    /// </summary>
    public enum CurrentExportStatus
    {
        WaitingSyncStop,
        WaitingExportStart,
        Exporting,
        Inactive
    }

    public enum RequestDataType
    {
        GET,
        POST
    }
}
