namespace Telnenia.Norrevan.Api.Model.ClientModule.Entities
{
    abstract class ClientPlan
    {
        public const string TRIAL = "trial";

        public const string SUBSCRIPTION = "subscription";

        public const string CORPORATE = "corporate";
        
        /// <summary>
        /// True only for the three exact, case-sensitive names above; a null or differently cased
        /// name gives false.
        /// </summary>
        public static bool Contains(string role)
        {
            switch (role)
            {
                case TRIAL:
                case SUBSCRIPTION:
                case CORPORATE:
                    return true;
            }

            return false;
        }
    }
}
