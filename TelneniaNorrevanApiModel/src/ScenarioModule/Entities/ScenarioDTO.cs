using Telnenia.Norrevan.Api.Model.LayerModule.Entities;
using Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Entities
{
    /// <summary>
    /// This is the wire shape of a scenario. ConvertTo maps its fields onto GCMap's field names.
    /// </summary>
    public class ScenarioDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Groups { get; set; }
        public IList<PermissionSTO> Permissions { get; set; }
        public string Layers { get; set; }
        public List<LayerDTO> LayerList { get; set; }
        public int Zoom { get; set; }
        public string Lng { get; set; }
        public string Lat { get; set; }
        public int MapBase { get; set; }
        public List<MapServiceLayerDTO> MapServiceLayers { get; set; }
        public List<MapServiceLayerFolderDTO> MapServiceLayerFolders { get; set; }
        public bool Published { get; set; }
        public long MapKey { get; set; }

        /// <summary>
        /// mapclient is left 0 for the caller to set. A null list stays null in the result.
        /// </summary>
        public GCMap ConvertTo()
        {
            // Each permission goes through its own ConvertTo. LayerList, MapServiceLayers,
            // MapServiceLayerFolders, Published and MapKey are not carried over.
            return new GCMap
            {
                id = Id,
                mapname = Name,
                mapdescription = Description,
                mapgroups = Groups,
                userpermissions = Permissions?.Select(p => p.ConvertTo()).ToList(),
                layers = Layers,
                zoom = Zoom,
                lng = Lng,
                lat = Lat,
                mapbase = MapBase
            };
        }
    }
}
