namespace Telnenia.Norrevan.Api.Model.BillingModule.Entities
{
	abstract class BillingType
	{
		public const string MONTH = "month";
		public const string SEMESTER = "semester";
		public const string YEAR = "year";
		public const string MONTHLY = "monthly";
		
		/// <summary>
		/// Exact, case-sensitive match against the four constants; null returns false.
		/// </summary>
		public static bool Contains(string role)
		{
			switch (role)
			{
				case MONTH:
				case SEMESTER:
				case YEAR:
				case MONTHLY:
					return true;
			}
			return false;
		}
	}
}
