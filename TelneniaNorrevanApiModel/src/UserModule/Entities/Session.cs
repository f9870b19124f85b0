using System;
using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Extension.DataModule;

namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{
    /// <summary>
    /// A login session; Client holds the client id as a plain int and UserLogin links to User.Login
    /// by value, not by key.
    /// </summary>
    public class Session
    {
        public virtual int Id { get; set; }
        public virtual int Client { get; set; }
        public virtual string UserLogin { get; set; }
        public virtual string Ip { get; set;}
        public virtual string SessionId { get; set; }
        public virtual DateTime Created { get; set; }
        /// <summary>
        /// Compared with DateTime.Now when a token is resolved, so it is kept in local time.
        /// </summary>
        public virtual DateTime Expires { get; set; }
        public virtual string Details { get; set; }
        public virtual string App { get; set; }
    }

    [SystemEntity]
    public class SessionMap : ClassMap<Session>
    {
        public SessionMap()
        {
            Table("sessions");
            Id(x => x.Id);
            Map(b => b.Client);
            Map(b => b.UserLogin);
            Map(b => b.Ip);
            Map(b => b.SessionId);
            Map(b => b.Created);
            Map(b => b.Expires);
            Map(b => b.Details);
            Map(b => b.App);
        }
    }

    /// <summary>
    /// Known session app names; Contains matches case-sensitively, so "WebApp" is rejected.
    /// </summary>
    internal abstract class SessionApp {
        public const string WEB = "webapp";
        public const string DESKTOP = "desktop";
        public const string PUBLIC_WEBMAP = "webmap";
        public const string SHARED_LAYER = "sharedlayer";
        public const string SYNC = "sync";
        public const string MOBILE = "mobile";
        public const string MISSION = "mission";

        /// <summary>
        /// Returns false for null and for any name not listed, for example "tablet".
        /// </summary>
        public static bool Contains(string app)
        {
            switch (app)
            {
                case WEB:
                case DESKTOP:
                case PUBLIC_WEBMAP:
                case SHARED_LAYER:
                case SYNC:
                case MOBILE:
                case MISSION:
                    return true;
                default:
                    return false;
            }
        }
    }
}
