namespace Telnenia.Norrevan.Api.Model.FeatureModule.Entities
{
    /// <summary>
    /// Declares no members, so it holds no data.
    /// </summary>
    public class FeatureTemplateFolder
    {
    }
}
