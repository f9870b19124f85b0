namespace Telnenia.Norrevan.Api.Model.PrintLayoutModule.Entities
{
    /// <summary>
    /// Declares no members, so an instance carries no data.
    /// </summary>
    public class PrintLayoutDTO
    {
    }
}
