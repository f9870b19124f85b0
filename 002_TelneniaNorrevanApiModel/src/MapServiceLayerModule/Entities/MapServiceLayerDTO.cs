namespace Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities
{
    public class MapServiceLayerDTO
    {
        public int Id { get; set; }
        public int Scenario { get; set; }

        /// <summary>
        /// Scenario becomes map in the result.
        /// </summary>
        public GCMapServiceLayer ConvertTo()
        {
            return new GCMapServiceLayer { id = Id, map = Scenario };
        }
    }
}
