namespace Telnenia.Norrevan.Api.Model.ReportModule.Entities
{
    /// <summary>
    /// Holds the ReportModule.Entities namespace that Client.cs imports; nothing uses it yet.
    /// </summary>
    public class ReportParams
    {
    }
}
