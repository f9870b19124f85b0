namespace Telnenia.Norrevan.Api.Model.ClientModule.Entities
{
    /// <summary>
    /// Client without quota counters or logo, but with its Scheme, which the DTO lacks.
    /// </summary>
    public class ClientSTO
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Scheme { get; set; }

        public string Plan { get; set; }

        public bool Locked { get; set; }

        public System.DateTime Expires { get; set; }

        public System.DateTime Created { get; set; }
        
        public string ExtraTools { get; set; }
    }
}
