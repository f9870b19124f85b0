using System;
using System.Collections.Generic;
using Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities;

namespace Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Business
{
    public class MapServiceLayerBus : BaseBus
    {
        private readonly int _clientId;

        public MapServiceLayerBus(int clientId)
        {
            _clientId = clientId;
        }

        public IEnumerable<MapServiceLayerDTO> ListLayers(int scenarioId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<MapServiceLayerFolderDTO> ListLayerFolders(int scenarioId)
        {
            throw new NotImplementedException();
        }

        public void CopyLayers(int fromScenarioId, int toScenarioId)
        {
            throw new NotImplementedException();
        }
    }
}
