using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Model.LayerModule.Entities
{
    public class LayerDTO
    {
        public int Id { get; set; }
        public int Scenario { get; set; }
        public int FeatureId { get; set; }
        /// <summary>
        /// Stays null unless set; no constructor creates the list.
        /// </summary>
        public IList<LayerColumnDTO> Columns { get; set; }
    }
}
