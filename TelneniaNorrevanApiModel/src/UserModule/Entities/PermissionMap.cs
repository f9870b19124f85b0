using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{

    /// <summary>
    /// One row grants one user access to one map; both are held as plain ids, not entity
    /// references.
    /// </summary>
    public class Permission
    {
        public virtual int Id { get; set;}
        public virtual int Scenario { get; set;}
        public virtual int User { get; set;}
    }

    public class PermissionMap : ClassMap<Permission>
    {
        public PermissionMap()
        {
            Table("mappermissions");
            Id(x => x.Id);
            Map(x => x.User).Column("userid");
            // The property is named Scenario but maps to the mapid column.
            Map(x => x.Scenario).Column("mapid");
        }
    }

    public class PermissionSTO
    {

        public int Id { get; set; }
        public int Scenario { get; set; }
        public int User { get; set; }

        /// <summary>
        /// Scenario becomes map in the result.
        /// </summary>
        public Telnenia.Norrevan.Api.Model.MiscModule.Entities.GCMapPermission ConvertTo()
        {
            return new Telnenia.Norrevan.Api.Model.MiscModule.Entities.GCMapPermission {map = Scenario, user = User };
        }
    }
}
