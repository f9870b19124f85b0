using System;
using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;

namespace Telnenia.Norrevan.Api.Model.BillingModule.Entities
{
	/// <summary>
	/// Subscription of a client; only one row per client is expected to be Active.
	/// </summary>
	public class Billing
	{
		public virtual int Id { get; set; }
		public virtual Client Client { get; set; } // client
		public virtual string Token { get; set; } // token
		public virtual bool Active { get; set; } // active
		public virtual string BillingId { get; set; } // billing_id
		public virtual string Status { get; set; } // status
		public virtual string Plan { get; set; } // plan
		public virtual int Users { get; set; } // users
		public virtual int Features { get; set; } // features
		public virtual int Scenarios { get; set; } // scenarios
		public virtual long Storage { get; set; } // storage
		public virtual bool Accepted { get; set; } // accepted
		public virtual DateTime Created { get; set; } // created
		public virtual string BillingPeriod { get; set; } // billing_period
		public virtual int BillingFrequency { get; set; } // billing_frequency
		public virtual double BillingValue { get; set; } // billing_value
		public virtual string BillingDescription { get; set; } // billing_description
		public virtual DateTime BillingStartDate { get; set; } // billing_start_date
		public virtual DateTime? NextBillingDate { get; set; } // next_billing_date
		public virtual double DebtAmount { get; set; } // debt_amount
		public virtual DateTime? DebtBillingDate { get; set; } // debt_billing_date
		public virtual int DebtBillingFails { get; set; } // debt_billing_fails
	}

	/// <summary>
	/// Maps without this attribute, such as MapServiceLayerMap, are read through ClientRepository.
	/// </summary>
	[SystemEntity]
	public class BillingMap : ClassMap<Billing>
	{
		public BillingMap()
		{
			Table("billing");
			// Ids come from the billing_seq sequence at insert.
			Id(x => x.Id).GeneratedBy.Sequence("billing_seq");
			// Client is loaded as an entity through the client column; Payment keeps only the id.
			References(x => x.Client).Column("client");
			// Without Column(), the column is named after the property.
			Map(b => b.Token);
			Map(b => b.Active);
			Map(b => b.BillingId).Column("billing_id");
			Map(b => b.Status);
			Map(b => b.Plan);
			Map(b => b.Users);
			Map(b => b.Features);
			Map(b => b.Scenarios);
			Map(b => b.Storage);
			Map(b => b.Accepted);
			Map(b => b.Created);
			Map(b => b.BillingPeriod).Column("billing_period");
			Map(b => b.BillingFrequency).Column("billing_frequency");
			Map(b => b.BillingValue).Column("billing_value");
			Map(b => b.BillingDescription).Column("billing_description");
			Map(b => b.BillingStartDate).Column("billing_start_date");
			Map(b => b.NextBillingDate).Column("next_billing_date");
			Map(b => b.DebtAmount).Column("debt_amount");
			Map(b => b.DebtBillingDate).Column("debt_billing_date");
			Map(b => b.DebtBillingFails).Column("debt_billing_fails");
		}
	}
}
