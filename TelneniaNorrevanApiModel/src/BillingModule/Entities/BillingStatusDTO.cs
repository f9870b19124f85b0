using System;

namespace Telnenia.Norrevan.Api.Model.BillingModule.Entities
{
	/// <summary>
	/// Current plan of a client beside the requested (subscribed) one; storage in gigabytes.
	/// </summary>
	public class BillingStatusDTO
	{
		public int ClientId { get; set; }
		public DateTime ExpireDate { get; set; }

		public string CurrentPlan { get; set; }
		public int CurrentUsers { get; set; }
		public int CurrentFeatures { get; set; }
		public int CurrentScenarios { get; set; }
		public long CurrentStorage { get; set; }

		public bool Active { get; set; }

		public string RequestedPlan { get; set; }
		public int RequestedUsers { get; set; }
		public int RequestedFeatures { get; set; }
		public int RequestedScenarios { get; set; }
		/// <summary>
		/// Gigabytes, like CurrentStorage; IsEligible multiplies by 1024³ to compare with bytes.
		/// </summary>
		public long RequestedStorage { get; set; }

		public double BillingValue { get; set; }
		public bool AgreementAccepted { get; set; }
		public bool ProfileCreated { get; set; }
		public DateTime? NextBillingDate { get; set; }

		public double DebtAmount { get; set; }
		public DateTime? DebtBillingDate { get; set; }
		public int DebtBillingFails { get; set; }
	}
}
