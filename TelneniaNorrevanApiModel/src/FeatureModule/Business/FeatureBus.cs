using AutoMapper;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.FeatureModule.Entities;

namespace Telnenia.Norrevan.Api.Model.FeatureModule.Business
{
    public class FeatureBus : BaseBus
    {
        private readonly int _clientId;

        public FeatureBus(int clientId)
        {
            _clientId = clientId;
        }

        /// <summary>
        /// The feature with its columns, null when the client has no such feature.
        /// </summary>
        public FeatureDTO Get(int featureId)
        {
            Feature feature = new ClientRepository(_clientId).Get<Feature>(featureId);
            return feature == null ? null : Mapper.Map<Feature, FeatureDTO>(feature);
        }
    }
}
