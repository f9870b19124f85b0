using Telnenia.Norrevan.Api.Model.GeometryModule.Entities;

namespace Telnenia.Norrevan.Api.Model.MiscModule.Entities
{
    /// <summary>
    /// result is null when the row is missing or deleted; responsetype is the feature's geometry
    /// type.
    /// </summary>
    public class GetGeomByIdMethodResponse
    {
        public ShortCellData result { get; set; }
        public int feature { get; set; }
        public string responsetype { get; set; }
        public string message { get; set; }
    }
}
