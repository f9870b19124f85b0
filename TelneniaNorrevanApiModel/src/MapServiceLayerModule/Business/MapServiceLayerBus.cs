using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities;

namespace Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Business
{
    public class MapServiceLayerBus : BaseBus
    {
        private readonly ClientRepository _repository;

        /// <summary>
        /// All reads and writes go to that client's repository.
        /// </summary>
        public MapServiceLayerBus(int clientId)
        {
            _repository = new ClientRepository(clientId);
        }

        public IEnumerable<MapServiceLayerDTO> ListLayers(int scenarioId)
        {
            // Ordered by Id so repeated calls give the same order.
            IList<MapServiceLayer> layers = _repository.List<MapServiceLayer>().Where(x => x.Scenario == scenarioId).OrderBy(x => x.Id).ToList();
            return Mapper.Map<IList<MapServiceLayer>, IList<MapServiceLayerDTO>>(layers);
        }

        public IEnumerable<MapServiceLayerFolderDTO> ListLayerFolders(int scenarioId)
        {
            IList<MapServiceLayerFolder> folders = _repository.List<MapServiceLayerFolder>().Where(x => x.Scenario == scenarioId).OrderBy(x => x.Id).ToList();
            return Mapper.Map<IList<MapServiceLayerFolder>, IList<MapServiceLayerFolderDTO>>(folders);
        }

        /// <summary>
        /// Gives the map toScenarioId a copy of each map-service layer and folder of fromScenarioId.
        /// </summary>
        public void CopyLayers(int fromScenarioId, int toScenarioId)
        {
            // ToList reads every source row before saving, so new rows never join the loop, even
            // when both ids are equal. The entity holds only Id and Scenario, so a new row with
            // the target map is a full copy under a new id.
            foreach (MapServiceLayer layer in _repository.List<MapServiceLayer>().Where(x => x.Scenario == fromScenarioId).ToList())
                _repository.Save(new MapServiceLayer { Scenario = toScenarioId });

            foreach (MapServiceLayerFolder folder in _repository.List<MapServiceLayerFolder>().Where(x => x.Scenario == fromScenarioId).ToList())
                _repository.Save(new MapServiceLayerFolder { Scenario = toScenarioId });
        }
    }
}
