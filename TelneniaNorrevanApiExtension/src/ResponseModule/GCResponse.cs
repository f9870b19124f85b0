namespace Telnenia.Norrevan.Api.Extension.ResponseModule
{
    /// <summary>
    /// Envelope of every API answer; Content is written before Success, the order the SyncLib parses.
    /// </summary>
    public class GCResponse
    {
        public object Content { get; set; }
        public bool Success { get; set; }
    }
}
