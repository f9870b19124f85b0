namespace Telnenia.Norrevan.Api.Model.ClientModule.Entities
{
    /// <summary>
    /// Client as exposed by the API: plan, lock state, expiry, and a current/maximum pair for each
    /// quota.
    /// </summary>
    public class ClientDTO
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int MapsCurrent { get; set; }

        public int MapsMax { get; set; }

        public int UsersCurrent { get; set; }

        public int UsersMax { get; set; }

        public int FeaturesCurrent { get; set; }

        public int FeaturesMax { get; set; }

        /// <summary>
        /// Upload figures are long, unlike the int quota pairs above.
        /// </summary>
        public long UploadCurrent { get; set; }

        public long UploadMax { get; set; }

        public string Logo { get; set; }

        public string Plan { get; set; }

        public bool Locked { get; set; }

        public System.DateTime Expires { get; set; }

        public System.DateTime Created { get; set; }

        public string ExtraTools { get; set; }
    }
}
