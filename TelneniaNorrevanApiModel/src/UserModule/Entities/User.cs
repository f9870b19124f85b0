using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;

namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{
    /// <summary>
    /// Account row; Login is matched in lower case by the principal creator, so it must be stored
    /// lower-cased.
    /// </summary>
    public class User
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set;}
        public virtual string Login { get; set; }
        public virtual string Password { get; set; }
        public virtual string Role { get; set; }
        public virtual string Datum { get; set; }
        public virtual string UnitDistance { get; set; }
        public virtual string UnitPerimeter { get; set; }
        public virtual string UnitArea { get; set; }
        public virtual string CoordinateFormat { get; set; }
        public virtual string CoordinateInitialFormat { get; set; }
        public virtual bool UseNSEWFormat { get; set; }
        public virtual string AzimutFormat { get; set; }
        public virtual string UserDescription { get; set; }
        public virtual string UserGroup { get; set; }
        public virtual Client Client { get; set; }
        public virtual string Email { get; set;}
    }

    [SystemEntity]
    public class UserMap : ClassMap<User>
    {
        public UserMap()
        {
            Table("users");
            // Ids come from the users_seq sequence, so Id is zero only before the user is saved,
            // the case the principal creator checks.
            Id(x => x.Id).GeneratedBy.Sequence("users_seq");
            Map(b => b.Name).Column("username");
            Map(b => b.Login).Column("userlogin");
            // Password maps to the userpassword column as stored.
            Map(b => b.Password).Column("userpassword");
            Map(b => b.Role).Column("userrole");
            Map(b => b.Datum);
            Map(b => b.UnitArea);
            Map(b => b.UnitDistance);
            Map(b => b.UnitPerimeter);
            Map(b => b.CoordinateFormat);
            Map(b => b.CoordinateInitialFormat);
            Map(b => b.AzimutFormat);
            Map(b => b.UseNSEWFormat);
            Map(b => b.UserDescription);
            Map(b => b.UserGroup);
            // Client is a many-to-one on userclient; its Scheme and AWS fields become the
            // principal's storage settings.
            References(x => x.Client).Column("userclient"); 
            Map(b => b.Email).Column("useremail");
        }
    }
}
