using System;
using System.Collections.Generic;
using Telnenia.Norrevan.Api.Model.LayerModule.Entities;

namespace Telnenia.Norrevan.Api.Model.LayerModule.Business
{
    public class LayerBus : BaseBus
    {
        private readonly int _clientId;

        public LayerBus(int clientId)
        {
            _clientId = clientId;
        }

        public LayerDTO Get(int layerId, bool fromMission)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<LayerDTO> List(int scenarioId)
        {
            throw new NotImplementedException();
        }

        public void CopyLayers(int fromScenarioId, int toScenarioId)
        {
            throw new NotImplementedException();
        }
    }
}
