using FluentNHibernate.Mapping;
using Telnenia.Norrevan.Api.Model.LayerModule.Entities;
using Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities;
using Telnenia.Norrevan.Api.Model.MiscModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Entities
{
    /*********** GCMAP **************/

    public class GCMap
    {
        /// <summary>
        /// Flat shape sent to the map service, with fields mirroring ScenarioDTO.
        /// </summary>
        public int id { get; set; }
        public string mapname { get; set; }
        public string mapdescription { get; set; }
        public string mapgroups { get; set; }
        /// <summary>
        /// Set by ScenarioBus from its repository's client id, never taken from the caller.
        /// </summary>
        public int mapclient { get; set; }
        public List<GCMapPermission> userpermissions { get; set; }
        public string layers { get; set; }
        public List<GCLayer> layerList { get; set; }
        public int zoom { get; set; }
        public string lng { get; set; }
        public string lat { get; set; }
        public int mapbase { get; set; }
        public List<GCMapServiceLayer> mapServiceLayers { get; set; }
        public List<GCMapServiceLayerFolder> mapServiceLayerFolders { get; set; }
        public bool published { get; set; }
        /// <summary>
        /// 0 means unpublished.
        /// </summary>
        public long mapkey { get; set; }
    }

    /********* GC_MAP **************/
}
