namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Entities
{
    /// <summary>
    /// ClientId is filled from WebMap.Client.Id when mapped from the entity.
    /// </summary>
    public class WebMapDTO
    {
        public int Id { get; set; }
        public int ClientId { get; set; }
        public int Scenario { get; set; }
        public long Key { get; set; }
    }
}
