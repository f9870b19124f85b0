using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities
{
    public class MapServiceLayer
    {
        public virtual int Id { get; set; }
        public virtual int Scenario { get; set; }
    }

    public class MapServiceLayerMap : ClassMap<MapServiceLayer>
    {
        public MapServiceLayerMap()
        {
            Table("mapservicelayers");
            Id(x => x.Id);
            // Scenario is stored in the mapid column, so scenario and map ids are the same value.
            Map(x => x.Scenario).Column("mapid");
        }
    }
}
