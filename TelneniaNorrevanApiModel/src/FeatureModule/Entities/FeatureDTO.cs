using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Model.FeatureModule.Entities
{
    public class FeatureDTO
    {
        public int Id { get; set; }
        public string GeomType { get; set; }
        /// <summary>
        /// PhotoBus joins TableScheme and TableName into SQL as schema.table.
        /// </summary>
        public string TableScheme { get; set; }
        public string TableName { get; set; }
        public string TableSequence { get; set; }
        public string Sequence { get; set; }
        public IList<FeatureColumnDTO> Columns { get; set; }
    }
}
