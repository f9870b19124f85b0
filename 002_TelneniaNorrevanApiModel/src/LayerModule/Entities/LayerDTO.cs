using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Model.LayerModule.Entities
{
    public class LayerDTO
    {
        public int Id { get; set; }
        public int Scenario { get; set; }
        public int FeatureId { get; set; }
        public IList<LayerColumnDTO> Columns { get; set; }

        /// <summary>
        /// Scenario becomes map and FeatureId becomes feature in the result; columns are not
        /// carried.
        /// </summary>
        public GCLayer ConvertTo()
        {
            return new GCLayer { id = Id, map = Scenario, feature = FeatureId };
        }
    }
}
