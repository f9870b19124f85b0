namespace Telnenia.Norrevan.Api.Model.LayerModule.Entities
{
    public class LayerColumnDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// DefaultValue and Type are plain strings, not typed values.
        /// </summary>
        public string DefaultValue { get; set; }
        public string Type { get; set; }
    }
}
