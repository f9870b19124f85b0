using System;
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

        public FeatureDTO Get(int featureId)
        {
            throw new NotImplementedException();
        }
    }
}
