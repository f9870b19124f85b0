using System.Collections.Generic;
using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.LayerModule.Entities
{
    /// <summary>
    /// A feature shown on one map; Scenario and FeatureId are plain ids, not entity references.
    /// </summary>
    public class Layer
    {
        public virtual int Id { get; set; }
        public virtual int Scenario { get; set; }
        public virtual int FeatureId { get; set; }
        public virtual IList<LayerColumn> Columns { get; set; }
    }

    public class LayerMap : ClassMap<Layer>
    {
        public LayerMap()
        {
            Table("layers");
            Id(x => x.Id);
            Map(x => x.Scenario).Column("mapid");
            Map(x => x.FeatureId).Column("featureid");
            HasMany(x => x.Columns).KeyColumn("layerid");
        }
    }
}
