namespace Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities
{
    public class MapServiceLayerFolderDTO
    {
        public int Id { get; set; }
        public int Scenario { get; set; }

        /// <summary>
        /// Scenario becomes map in the result.
        /// </summary>
        public GCMapServiceLayerFolder ConvertTo()
        {
            return new GCMapServiceLayerFolder { id = Id, map = Scenario };
        }
    }
}
