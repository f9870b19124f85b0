using System;
using System.Collections.Generic;
using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Model.ReportModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Model.ClientModule.Entities
{
	/// <summary>
	/// Members are virtual so NHibernate can proxy the entity for lazy loading.
	/// </summary>
	public class Client
	{
		public virtual int Id { get; set; } // client
		public virtual string Name { get; set; } // clientname
		public virtual int MapsCurrent { get; set; } // maps_current
		public virtual int MapsMax { get; set; } // maps_max
		public virtual int UsersCurrent { get; set; } // users_current
		public virtual int UsersMax { get; set; } // users_max
		public virtual int FeaturesCurrent { get; set; } // features_current
		public virtual int FeaturesMax { get; set; } // features_max
		public virtual long UploadCurrent { get; set; } // upload_current
		public virtual long UploadMax { get; set; } // upload_max
		public virtual string Scheme { get; set; } // clientscheme
		public virtual IList<User> Users { get; set; } //userclient
		public virtual string AWSBucket { get; set; } // aws_bucket
		public virtual string AWSKey { get; set; } // aws_key
		public virtual string AWSSecret { get; set; } // aws_secret
		public virtual string Logo { get; set; } // logo
		public virtual string Plan { get; set; } // plan
		public virtual bool Locked { get; set; } // locked
		public virtual DateTime Expires { get; set; } // expires
		public virtual DateTime Created { get; set; } // created
		public virtual string ExtraTools { get; set; } // extra_tools
	}

	[SystemEntity]
	public class ClientMap : ClassMap<Client>
	{
		public ClientMap()
		{
			Table("clients");
			// New clients get their id from the clients_seq sequence when saved.
			Id(x => x.Id).GeneratedBy.Sequence("clients_seq");
			Map(b => b.Name).Column("clientname");
			Map(b => b.MapsCurrent).Column("maps_current");
			Map(b => b.MapsMax).Column("maps_max");
			Map(b => b.UsersCurrent).Column("users_current");
			Map(b => b.UsersMax).Column("users_max");
			Map(b => b.FeaturesCurrent).Column("features_current");
			Map(b => b.FeaturesMax).Column("features_max");
			Map(b => b.UploadCurrent).Column("upload_current");
			Map(b => b.UploadMax).Column("upload_max");
			Map(b => b.Scheme).Column("clientscheme");
			Map(b => b.AWSBucket).Column("aws_bucket");
			Map(b => b.AWSKey).Column("aws_key");
			Map(b => b.AWSSecret).Column("aws_secret");
			// Without Column, these four map to columns named after the property.
			Map(b => b.Logo);
			Map(b => b.Plan);
			Map(b => b.Locked);
			Map(b => b.Expires);
			// Inverse means the userclient key is written from the User side only, so adding a
			// user to this list alone does not link it in the database.
			HasMany(x => x.Users).Inverse().KeyColumn("userclient");
			// ReadOnly keeps NHibernate from writing created on insert or update, so a value set
			// in code is never stored; only the loaded value is seen.
			Map(b => b.Created).ReadOnly();
			Map(b => b.ExtraTools).Column("extra_tools");
		}
	}
}
