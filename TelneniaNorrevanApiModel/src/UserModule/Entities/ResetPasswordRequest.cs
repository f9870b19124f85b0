using System;
using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Extension.DataModule;

namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{
    /// <summary>
    /// A reset code row; a code is usable while Expired is false and ExpiredDate has not passed.
    /// </summary>
    public class ResetPasswordRequest
    {
        public virtual int Id { get; set; }
        public virtual User User { get; set;}
        public virtual DateTime RequestDate { get; set;}
        public virtual DateTime ExpiredDate { get; set;}
        public virtual string Code { get; set; }
        public virtual Boolean Expired { get; set; }
    }

    [SystemEntity]
    public class ResetPasswordRequestMap : ClassMap<ResetPasswordRequest>
    {
        public ResetPasswordRequestMap()
        {
            Table("resetpasswordrequests");
            Id(x => x.Id);
            // Loaded as a many-to-one on the userid column, so each request belongs to exactly one
            // user.
            References(x => x.User).Column("userid");
            Map(b => b.RequestDate);
            Map(b => b.ExpiredDate);
            Map(b => b.Code);
            Map(b => b.Expired);
        }
    }
}
