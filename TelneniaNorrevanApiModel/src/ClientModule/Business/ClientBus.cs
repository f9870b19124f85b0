using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;
using Telnenia.Norrevan.Api.Model.DataModule;

namespace Telnenia.Norrevan.Api.Model.ClientModule.Business
{
    public class ClientBus : BaseBus
    {
        private readonly SystemRepository _repository = new SystemRepository();

        /// <summary>
        /// A plan is eligible when its users, features, maps and storage (in GB) cover what the client
        /// already uses.
        /// </summary>
        public static bool IsEligible(Client client, int users, int features, int scenarios, long storage)
        {
            return users >= client.UsersCurrent
                && features >= client.FeaturesCurrent
                && scenarios >= client.MapsCurrent
                && storage * 1024 * 1024 * 1024 >= client.UploadCurrent;
        }

        public void ValidateScenariosLimit()
        {
            var client = GetCurrentUser().Client;
            // Blocks once MapsCurrent reaches MapsMax: at 5 of 5 no sixth map is allowed.
            if (client.MapsCurrent >= client.MapsMax)
            {
                Validation.Add("GC_SCENARIOS_LIMIT_REACHED");
                Validation.EndIfInvalid();
            }
        }

        public void IncrementClientScenarioCount()
        {
            var client = GetCurrentUser().Client;
            // ValidateScenariosLimit is the check against MapsMax; this method does not call it.
            client.MapsCurrent++;
            _repository.Merge(client);
        }

        public void DecrementClientScenarioCount()
        {
            var client = GetCurrentUser().Client;
            client.MapsCurrent--;
            _repository.Merge(client);
        }
    }
}
