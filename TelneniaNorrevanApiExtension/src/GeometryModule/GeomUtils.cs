using System;
using System.Collections.Generic;
using Telnenia.Norrevan.Api.Extension.CoordinateSystemModule;

namespace Telnenia.Norrevan.Api.Extension.GeometryModule
{
    /// <summary>
    /// Measures in metres over flat lon, lat lists (srid 4326), projected in the WGS84 UTM zone of
    /// the first point, south below the equator.
    /// </summary>
    public static class GeomUtils
    {
        public static double MeasureLengthUTM(List<double> xyPairs)
        {
            List<Point> points = ToUTM(xyPairs);
            double length = 0;
            // Fewer than two points give 0.
            for (int i = 1; i < points.Count; i++)
            {
                length += Math.Sqrt(Math.Pow(points[i].x - points[i - 1].x, 2) + Math.Pow(points[i].y - points[i - 1].y, 2));
            }
            return length;
        }

        public static double MeasureAreaUTM(List<double> ring)
        {
            List<Point> points = ToUTM(ring);
            double area = 0;
            for (int i = 0; i < points.Count; i++)
            {
                // The modulo closes the ring back to the first point; a repeated first point adds
                // 0. Square 0,0 10,0 10,10 0,10 sums to 200, area 100.
                Point next = points[(i + 1) % points.Count];
                area += points[i].x * next.y - next.x * points[i].y;
            }
            return Math.Abs(area) / 2;
        }

        private static List<Point> ToUTM(List<double> xyPairs)
        {
            List<Point> points = new List<Point>();
            // Fewer than two values give no points, so length and area are 0.
            if (xyPairs.Count < 2)
                return points;

            // The zone comes from the first longitude alone and is used for every point.
            UTM utm = new UTM("WGS84", UTM.UTMZone(xyPairs[0]), xyPairs[1] < 0);
            // A trailing unpaired value is ignored.
            for (int i = 0; i + 1 < xyPairs.Count; i += 2)
            {
                points.Add(utm.ToProjected(xyPairs[i], xyPairs[i + 1]));
            }
            return points;
        }
    }
}
