using System;
namespace Telnenia.Norrevan.Api.Model.DashboardModule.Entities
{
    /// <summary>
    /// One row of the dashboard client list; LastLogin comes from the latest session expiry.
    /// </summary>
    public class DashboardClientListItem
    {
        public int Id { get; set; }
        
        public string Name { get; set; }

        public string Plan { get; set; }

        public DateTime Expires { get; set; }

        public DateTime LastLogin { get; set; }

        public int Sessions { get; set; }
    }
}
