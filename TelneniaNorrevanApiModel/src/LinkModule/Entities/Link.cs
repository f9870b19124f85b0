namespace Telnenia.Norrevan.Api.Model.LinkModule.Entities
{
    /// <summary>
    /// Declares no members, so it holds no state.
    /// </summary>
    public class Link
    {
    }
}
