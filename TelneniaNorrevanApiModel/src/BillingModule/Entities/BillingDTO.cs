namespace Telnenia.Norrevan.Api.Model.BillingModule.Entities
{
	/// <summary>
	/// Declares no members, so it carries no data.
	/// </summary>
	public class BillingDTO
	{
	}
}
