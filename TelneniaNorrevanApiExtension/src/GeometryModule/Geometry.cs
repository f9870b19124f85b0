namespace Telnenia.Norrevan.Api.Extension.GeometryModule
{
    /// <summary>
    /// Declares no members, so instances carry no state.
    /// </summary>
    public class Geometry
    {
    }
}
