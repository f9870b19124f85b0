using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;

namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Entities
{
    /// <summary>
    /// Published map: the public Key under which a client's scenario can be opened.
    /// </summary>
    public class WebMap
    {
        public virtual int Id { get; set; }
        public virtual Client Client { get; set; }
        public virtual int Scenario { get; set; }
        public virtual long Key { get; set; }
    }

    [SystemEntity]
    public class WebMapMap : ClassMap<WebMap>
    {
        public WebMapMap()
        {
            Table("webmaps");
            // Ids come from the webmaps_seq sequence, not from the table.
            Id(x => x.Id).GeneratedBy.Sequence("webmaps_seq");
            References(x => x.Client).Column("mapclient");
            // Scenario holds the map id as a plain int, not as a mapped reference.
            Map(x => x.Scenario).Column("mapid");
            Map(x => x.Key).Column("mapkey");
        }
    }
}
