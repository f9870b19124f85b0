using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Model.LayerModule.Entities;
using Telnenia.Norrevan.Api.Model.MiscModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Entities
{
    /// <summary>
    /// Published, MapKey and LayerList are not mapped in ScenarioMap. They stay unset when loaded
    /// from the database.
    /// </summary>
    public class Scenario
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual string Groups { get; set; }
        public virtual IList<Permission> Permissions { get; set; }
        public virtual string Layers { get; set; }
        public virtual IList<Layer> LayerList { get; set; }
        public virtual int Zoom { get; set; }
        public virtual string Lng { get; set; }
        public virtual string Lat { get; set; }
        public virtual int MapBase { get; set; }
        public virtual bool Published { get; set; }
        public virtual long MapKey { get; set; }
    }

    public class ScenarioMap : ClassMap<Scenario>
    {
        public ScenarioMap()
        {
            Table("maps");
            // With no column given, the key column keeps the property's name.
            Id(x => x.Id);
            Map(b => b.Name).Column("mapname");
            Map(b => b.Description).Column("mapdescription");
            Map(b => b.Groups).Column("mapgroups");
            // Permission rows are joined on their mapid column. The List query filters on this
            // collection for non-admin users.
            HasMany(x => x.Permissions).KeyColumn("mapid");
            Map(b => b.Zoom);
            Map(b => b.Lat);
            Map(b => b.Lng);
            Map(b => b.MapBase);
            Map(b => b.Layers);
        }
    }

}
