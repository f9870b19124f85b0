using System;
using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Extension.DataModule;

namespace Telnenia.Norrevan.Api.Model.BillingModule.Entities
{
	/// <summary>
	/// History row of one paid billing period.
	/// </summary>
	public class Payment
	{
		public virtual int Id { get; set; }
		/// <summary>
		/// Only the client id is stored, not a Client reference as in Billing.
		/// </summary>
		public virtual int ClientId { get; set; } // client
		public virtual string BillingId { get; set; } // billing_id
		public virtual string Plan { get; set; } // plan
		public virtual double Value { get; set; } // value
		public virtual DateTime CreateDate { get; set; } // create_date
		public virtual DateTime StartDate { get; set; } // start_date
		public virtual DateTime ExpireDate { get; set; } // expire_date
	}

	[SystemEntity]
	public class PaymentMap : ClassMap<Payment>
	{
		public PaymentMap()
		{
			Table("payments");
			// Ids come from the payments_seq sequence at insert.
			Id(x => x.Id).GeneratedBy.Sequence("payments_seq");
			Map(b => b.ClientId).Column("client");
			Map(b => b.BillingId).Column("billing_id");
			Map(b => b.Plan);
			Map(b => b.Value);
			Map(b => b.CreateDate).Column("create_date");
			Map(b => b.StartDate).Column("start_date");
			Map(b => b.ExpireDate).Column("expire_date");
		}
	}
}
