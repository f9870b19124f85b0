using Telnenia.Norrevan.Api.Extension.GeometryModule;


namespace Telnenia.Norrevan.Api.Model.GeometryModule.Entities
{
    /// <summary>
    /// One named attribute of a cell; value stays untyped so any column type can pass through.
    /// </summary>
    public class CellAttribute
    {
        public string name { get; set; }
        public object value { get; set; }
    }
}
