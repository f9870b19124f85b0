namespace Telnenia.Norrevan.Api.Model.MapServiceModule.Entities
{
    /// <summary>
    /// Declares no members, so instances hold no state.
    /// </summary>
    public class MapServiceSTO
    {
    }
}
