using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.LayerModule.Entities;

namespace Telnenia.Norrevan.Api.Model.LayerModule.Business
{
    public class LayerBus : BaseBus
    {
        private readonly ClientRepository _repository;

        public LayerBus(int clientId)
        {
            _repository = new ClientRepository(clientId);
        }

        /// <summary>
        /// The layer with its columns, null when the client has no such layer. fromMission reads
        /// the same layer.
        /// </summary>
        public LayerDTO Get(int layerId, bool fromMission)
        {
            Layer layer = _repository.Get<Layer>(layerId);
            return layer == null ? null : Mapper.Map<Layer, LayerDTO>(layer);
        }

        /// <summary>
        /// The layers of one map, with their columns, in id order.
        /// </summary>
        public IEnumerable<LayerDTO> List(int scenarioId)
        {
            IList<Layer> layers = _repository.List<Layer>().Where(x => x.Scenario == scenarioId).OrderBy(x => x.Id).ToList();
            return Mapper.Map<IList<Layer>, IList<LayerDTO>>(layers);
        }

        /// <summary>
        /// Gives the map toScenarioId a copy of each layer of fromScenarioId, with its columns.
        /// </summary>
        public void CopyLayers(int fromScenarioId, int toScenarioId)
        {
            foreach (Layer layer in _repository.List<Layer>().Where(x => x.Scenario == fromScenarioId).ToList())
            {
                Layer copy = new Layer { Scenario = toScenarioId, FeatureId = layer.FeatureId, Columns = new List<LayerColumn>() };
                foreach (LayerColumn column in layer.Columns)
                {
                    LayerColumn columnCopy = new LayerColumn { Name = column.Name, DefaultValue = column.DefaultValue, Type = column.Type };
                    _repository.Save(columnCopy);
                    copy.Columns.Add(columnCopy);
                }
                _repository.Save(copy);
            }
        }
    }
}
