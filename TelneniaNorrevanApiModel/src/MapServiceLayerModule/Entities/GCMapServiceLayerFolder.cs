namespace Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities
{
    public class GCMapServiceLayerFolder
    {
        /// <summary>
        /// Lower-case names are kept as field names when serialized.
        /// </summary>
        public int id { get; set; }
        public int map { get; set; }
    }
}
