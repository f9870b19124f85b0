namespace Telnenia.Norrevan.Api.Model.FeatureModule.Entities
{
    public class FeatureColumnDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
