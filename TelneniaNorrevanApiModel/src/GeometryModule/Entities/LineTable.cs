using FluentNHibernate.Mapping;
using NpgsqlTypes;
using Telnenia.Norrevan.Api.Extension.GeometryModule;

namespace Telnenia.Norrevan.Api.Model.GeometryModule.Entities
{
    /// <summary>
    /// One row of "lines": thirty numeric value columns plus a deleted flag and the owning feature
    /// id.
    /// </summary>
    public class LineTable
    {
        public virtual int Id { get; set; }
        public virtual double NumberCol01 { get; set; }
        public virtual double NumberCol02 { get; set; }
        public virtual double NumberCol03 { get; set; }
        public virtual double NumberCol04 { get; set; }
        public virtual double NumberCol05 { get; set; }
        public virtual double NumberCol06 { get; set; }
        public virtual double NumberCol07 { get; set; }
        public virtual double NumberCol08 { get; set; }
        public virtual double NumberCol09 { get; set; }
        public virtual double NumberCol10 { get; set; }
        public virtual double NumberCol11 { get; set; }
        public virtual double NumberCol12 { get; set; }
        public virtual double NumberCol13 { get; set; }
        public virtual double NumberCol14 { get; set; }
        public virtual double NumberCol15 { get; set; }
        public virtual double NumberCol16 { get; set; }
        public virtual double NumberCol17 { get; set; }
        public virtual double NumberCol18 { get; set; }
        public virtual double NumberCol19 { get; set; }
        public virtual double NumberCol20 { get; set; }
        public virtual double NumberCol21 { get; set; }
        public virtual double NumberCol22 { get; set; }
        public virtual double NumberCol23 { get; set; }
        public virtual double NumberCol24 { get; set; }
        public virtual double NumberCol25 { get; set; }
        public virtual double NumberCol26 { get; set; }
        public virtual double NumberCol27 { get; set; }
        public virtual double NumberCol28 { get; set; }
        public virtual double NumberCol29 { get; set; }
        public virtual double NumberCol30 { get; set; }
        public virtual bool Deleted { get; set; }
        public virtual int FeatureId { get; set; }
    }

    /// <summary>
    /// Columns are mapped by property name, so renaming a property renames the column it reads and
    /// writes.
    /// </summary>
    public class LineTableMap : ClassMap<LineTable>
    {
        public LineTableMap()
        {
            Table("lines");
            Id(x => x.Id);
            Map(b => b.NumberCol01);
            Map(b => b.NumberCol02);
            Map(b => b.NumberCol03);
            Map(b => b.NumberCol04);
            Map(b => b.NumberCol05);
            Map(b => b.NumberCol06);
            Map(b => b.NumberCol07);
            Map(b => b.NumberCol08);
            Map(b => b.NumberCol09);
            Map(b => b.NumberCol10);
            Map(b => b.NumberCol11);
            Map(b => b.NumberCol12);
            Map(b => b.NumberCol13);
            Map(b => b.NumberCol14);
            Map(b => b.NumberCol15);
            Map(b => b.NumberCol16);
            Map(b => b.NumberCol17);
            Map(b => b.NumberCol18);
            Map(b => b.NumberCol19);
            Map(b => b.NumberCol20);
            Map(b => b.NumberCol21);
            Map(b => b.NumberCol22);
            Map(b => b.NumberCol23);
            Map(b => b.NumberCol24);
            Map(b => b.NumberCol25);
            Map(b => b.NumberCol26);
            Map(b => b.NumberCol27);
            Map(b => b.NumberCol28);
            Map(b => b.NumberCol29);
            Map(b => b.NumberCol30);
            Map(b => b.Deleted);
            Map(b => b.FeatureId);
        }
    }
}
