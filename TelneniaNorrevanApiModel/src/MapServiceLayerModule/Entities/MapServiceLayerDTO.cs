namespace Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities
{
    public class MapServiceLayerDTO
    {
        /// <summary>
        /// Same two values as the MapServiceLayer entity.
        /// </summary>
        public int Id { get; set; }
        public int Scenario { get; set; }
    }
}
