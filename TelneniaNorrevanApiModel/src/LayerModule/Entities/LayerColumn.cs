using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.LayerModule.Entities
{
    /// <summary>
    /// Column of a layer's feature with the value a new row gets when the client sends none. Type
    /// is one of the codes "N", "S", "B", "D".
    /// </summary>
    public class LayerColumn
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string DefaultValue { get; set; }
        public virtual string Type { get; set; }
    }

    public class LayerColumnMap : ClassMap<LayerColumn>
    {
        public LayerColumnMap()
        {
            Table("layercolumns");
            Id(x => x.Id);
            Map(b => b.Name).Column("columnname");
            Map(b => b.DefaultValue).Column("defaultvalue");
            Map(b => b.Type).Column("columntype");
        }
    }
}
