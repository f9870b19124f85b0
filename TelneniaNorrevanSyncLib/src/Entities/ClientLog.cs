using System.Collections.Generic;

namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    /// <summary>
    /// Log is kept as rows of strings.
    /// </summary>
    public class ClientLog
    {
        public int ClientID { get; set; }
        public string AdmLogin { get; set; }
        public List<List<string>> Log { get; set; }
    }
}
