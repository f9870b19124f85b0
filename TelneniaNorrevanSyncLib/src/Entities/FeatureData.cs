namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    /// <summary>
    /// Identifies a feature by id and name.
    /// </summary>
    public class FeatureData
    {
        public int FeatureID { get; set; }
        public string Name { get; set; }
    }
}
