using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.FeatureModule.Entities
{
    /// <summary>
    /// One attribute column of a feature table; rows are joined to their feature on featureid.
    /// </summary>
    public class FeatureColumn
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
    }

    public class FeatureColumnMap : ClassMap<FeatureColumn>
    {
        public FeatureColumnMap()
        {
            Table("featurecolumns");
            Id(x => x.Id);
            Map(b => b.Name).Column("columnname");
        }
    }
}
