namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Entities
{
    /// <summary>
    /// List item of a scenario: its name and description, without layers, permissions or view.
    /// </summary>
    public class ScenarioSTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Groups { get; set; }
    }
}
