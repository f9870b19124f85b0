using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Extension.GeometryModule;

namespace Telnenia.Norrevan.Api.Model.GeometryModule.Entities
{
    public class Area
    {
        public virtual int Id { get; set; }
        public virtual string Geom { get; set; }
    }

    public class AreaMap : ClassMap<Area>
    {
        /// <summary>
        /// Geom is the "the_geom" column read as text; AreaDTO carries it as a Geometry object for
        /// callers.
        /// </summary>
        public AreaMap()
        {
            Table("areas");
            Id(x => x.Id);
            Map(x => x.Geom).Formula("ST_AsText(the_geom)");
        }
    }

    public class AreaDTO
    {
        public int Id { get; set; }
        public Geometry Geom { get; set; }
    }
}
