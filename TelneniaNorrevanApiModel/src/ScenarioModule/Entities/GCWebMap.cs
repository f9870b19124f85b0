using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Entities
{
    public class GCWebMap
    {
        /// <summary>
        /// Row holding the public key under which a map is published for a client.
        /// </summary>
        public int id { get; set; }
        public int mapclient { get; set; }
        public int mapid { get; set; }
        public long mapkey { get; set; }
    }
}
