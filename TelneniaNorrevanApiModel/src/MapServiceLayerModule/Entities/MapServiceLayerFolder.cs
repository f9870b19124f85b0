using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities
{
    public class MapServiceLayerFolder
    {
        public virtual int Id { get; set; }
        public virtual int Scenario { get; set; }
    }

    public class MapServiceLayerFolderMap : ClassMap<MapServiceLayerFolder>
    {
        public MapServiceLayerFolderMap()
        {
            Table("mapservicelayerfolders");
            Id(x => x.Id);
            // Scenario is stored in the mapid column, as for MapServiceLayer.
            Map(x => x.Scenario).Column("mapid");
        }
    }
}
