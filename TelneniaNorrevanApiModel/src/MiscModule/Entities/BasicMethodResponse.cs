namespace Telnenia.Norrevan.Api.Model.MiscModule.Entities
{
    /// <summary>
    /// result holds the affected row id, 0 when none; message is "OK" or the failure text.
    /// </summary>
    public class BasicMethodResponse
    {
        public string message { get; set; }
        public int result { get; set; }
        public int feature { get; set; }
    }
}
