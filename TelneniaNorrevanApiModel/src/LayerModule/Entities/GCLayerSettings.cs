namespace Telnenia.Norrevan.Api.Model.LayerModule.Entities
{
    public class GCLayerSettings
    {
        /// <summary>
        /// Lower-case names are kept as field names when serialized.
        /// </summary>
        public GCLayerSignature signature { get; set; }
    }

    public class GCLayerSignature
    {
        public string geomtype { get; set; }
        public string name { get; set; }
    }
}
