namespace Telnenia.Norrevan.Api.Model.LayerModule.Entities
{
    /// <summary>
    /// Flat shape of LayerDTO sent to the map service inside GCMap.
    /// </summary>
    public class GCLayer
    {
        public int id { get; set; }
        public int map { get; set; }
        public int feature { get; set; }
    }
}
