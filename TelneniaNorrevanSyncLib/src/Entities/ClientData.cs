using System;

namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    /// <summary>
    /// Per-client credentials and sync state; SyncToken ties the client to one sync run of
    /// ConfigurationData.
    /// </summary>
    public class ClientData
    {
        public int ClientID { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public DateTime? SyncStart { get; set; }
        public DateTime? LastSync { get; set; }
        public string LastSyncMessage { get; set; }
        public bool IsSynchronizing { get; set; }
        public int SyncToken { get; set; }
    }
}
