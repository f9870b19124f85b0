using Telnenia.Norrevan.Api.Extension;

namespace Telnenia.Norrevan.Api.Model
{
    public abstract class BaseService
    {
        /// <summary>
        /// Single source of the connection string for direct SQL, as in PhotoBus.
        /// </summary>
        public static string GetDatabaseString()
        {
            return EnvironmentSettings.GetConnectionString();
        }
    }
}
