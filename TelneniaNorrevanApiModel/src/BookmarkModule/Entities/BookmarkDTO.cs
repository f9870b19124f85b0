namespace Telnenia.Norrevan.Api.Model.BookmarkModule.Entities
{
    /// <summary>
    /// Declares no members, so it carries nothing.
    /// </summary>
    public class BookmarkDTO
    {
    }
}
