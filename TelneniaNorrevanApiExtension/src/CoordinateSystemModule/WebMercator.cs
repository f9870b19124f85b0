using System;
using Telnenia.Norrevan.Api.Extension.GeometryModule;

namespace Telnenia.Norrevan.Api.Extension.CoordinateSystemModule
{
    /// <summary>
    /// Spherical Web Mercator on radius 6378137 m with zero false easting and northing; static use
    /// only.
    /// </summary>
    abstract class WebMercator
    {
        protected WebMercator()
        {
        }

        private const double FN = 0.0;
        private const double FE = 0.0;
        private const double epsilon_0 = 0.0;
        private const double R = 6378137.0;

        private const double RADIAN_FACTOR = Math.PI / 180.0;

        private static double ln(double value)
        {
            return Math.Log(value);
        }

        public static Point ToProjected(Point geographic)
        {
            return ToProjected(geographic.x, geographic.y);
        }

        public static Point ToProjected(double lon, double lat)
        {
            double __lon = lon * RADIAN_FACTOR;
            double __lat = lat * RADIAN_FACTOR;


            var E = FE + R * (__lon - epsilon_0);
            var N = FN + R * ln(Math.Tan(Math.PI / 4 + __lat / 2.0));

            // For latitudes where the tangent is not positive, the log yields NaN; N is then
            // recomputed from a folded latitude so a finite value is returned.
            if (double.IsNaN(N))
            {
                var T = (__lat + (Math.PI / 2.0)) % (Math.PI) - (Math.PI / 2.0);
                T = T <= 0 ? -1.5707963267948963 : T >= Math.PI ? 1.5707963267948963 : T - (Math.PI / 2.0);
                N = FN + R * ln(Math.Tan(Math.PI / 4 + T / 2.0));
            }

            return new Point(E, N);
        }



        public static Point ToGeographic(Point projected)
        {
            return ToGeographic(projected.x, projected.y);
        }

        /// <summary>
        /// Takes metres; the inverse form keeps the latitude within plus or minus 90 degrees for
        /// any y.
        /// </summary>
        public static Point ToGeographic(double x, double y)
        {
            var T = (FN - y) / R;
            var Lat = (Math.PI / 2.0) - 2.0 * Math.Atan(Math.Exp(T));

            var Lon = (x - FE) / R + epsilon_0;

            return new Point(Lon / RADIAN_FACTOR, Lat / RADIAN_FACTOR);
        }
    }
}
