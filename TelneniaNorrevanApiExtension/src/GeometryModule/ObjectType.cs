namespace Telnenia.Norrevan.Api.Extension.GeometryModule
{
    /// <summary>
    /// Names match GeoJSON type names. Ordinals follow declaration order.
    /// </summary>
    public enum ObjectType
    {
        Feature,
        FeatureCollection,
        Point,
        MultiPoint,
        LineString,
        MultiLineString,
        Polygon,
        MultiPolygon,
        GeometryCollection
    }
}
