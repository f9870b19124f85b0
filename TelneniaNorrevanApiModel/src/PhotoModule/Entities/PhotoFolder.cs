namespace Telnenia.Norrevan.Api.Model.PhotoModule.Entities
{
    /// <summary>
    /// Declares no members, so an instance carries no data.
    /// </summary>
    public class PhotoFolder
    {
    }
}
