using System.Collections.Generic;
using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.FeatureModule.Entities
{
    /// <summary>
    /// A feature type of the client: the table that holds its rows and the sequences that number
    /// them.
    /// </summary>
    public class Feature
    {
        public virtual int Id { get; set; }
        public virtual string GeomType { get; set; }
        public virtual string TableScheme { get; set; }
        public virtual string TableName { get; set; }
        /// <summary>
        /// Sequence of the id column of the feature table.
        /// </summary>
        public virtual string TableSequence { get; set; }
        /// <summary>
        /// Sequence of the featurerowid column of the feature table.
        /// </summary>
        public virtual string Sequence { get; set; }
        public virtual IList<FeatureColumn> Columns { get; set; }
    }

    public class FeatureMap : ClassMap<Feature>
    {
        public FeatureMap()
        {
            Table("features");
            Id(x => x.Id);
            Map(b => b.GeomType).Column("geomtype");
            Map(b => b.TableScheme).Column("tablescheme");
            Map(b => b.TableName).Column("tablename");
            Map(b => b.TableSequence).Column("tablesequence");
            Map(b => b.Sequence).Column("rowsequence");
            HasMany(x => x.Columns).KeyColumn("featureid");
        }
    }
}
