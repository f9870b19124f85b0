namespace Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities
{
    public class MapServiceLayerFolderDTO
    {
        /// <summary>
        /// Same two values as the MapServiceLayerFolder entity.
        /// </summary>
        public int Id { get; set; }
        public int Scenario { get; set; }
    }
}
