using System;
using Telnenia.Norrevan.Api.Extension.GeometryModule;

namespace Telnenia.Norrevan.Api.Extension.CoordinateSystemModule
{
    /// <summary>
    /// Transverse Mercator projection for one UTM zone and hemisphere on one ellipsoid; all series
    /// coefficients are fixed at construction, so an instance serves only the zone it was built
    /// for.
    /// </summary>
    class UTM
    {
        private const double RADIAN_FACTOR = Math.PI / 180.0;
        /// <summary>
        /// UTM central-meridian scale factor; multiplied in by ToProjected and divided out by
        /// ToGeographic.
        /// </summary>
        private const double _k0 = 0.9996;

        double _utm_sm_a, _utm_sm_b, _utm_ep2, _utm_Flattening, _utm_Excen2;
        double _utm_n, _utm_alpha, _utm_beta, _utm_gamma, _utm_delta, _utm_epsilon;

        int _utm_zone;
        bool _utm_south;
        double _utm_Lambda0;

        /// <summary>
        /// Only these three datum names are accepted, matched case-sensitively; any other string
        /// throws.
        /// </summary>
        public UTM(string datum, int zone, bool south)
        {
            switch (datum)
            {
                case "SAD69":
                    _utm_sm_a = 6378160.0; _utm_sm_b = 6356774.71919531;
                    break;
                case "WGS84":
                    _utm_sm_a = 6378137.0; _utm_sm_b = 6356752.31424518;
                    break;
                case "SIRGAS2000":
                    _utm_sm_a = 6378137.0; _utm_sm_b = 6356752.314140356;
                    break;
                default: throw new Exception("UTM: \"" + datum + "\" is not a valid ellipsoid!");
            }

            _utm_zone = zone;
            _utm_south = south;

            // init must run after the zone is stored, because the central meridian is derived from
            // it.
            this.init();
        }

        /// <summary>
        /// a and b are the semi-major and semi-minor axes in metres; b must be nonzero, since init
        /// divides by its square.
        /// </summary>
        public UTM(double a, double b, int zone, bool south)
        {
            _utm_sm_a = a; _utm_sm_b = b;
            _utm_zone = zone;
            _utm_south = south;

            this.init();
        }

        private void init()
        {
            // ep2 is the second eccentricity squared; Excen2 is the first eccentricity squared.
            _utm_ep2 = (Math.Pow(_utm_sm_a, 2) - Math.Pow(_utm_sm_b, 2)) / Math.Pow(_utm_sm_b, 2);
            _utm_Flattening = (_utm_sm_a - _utm_sm_b) / _utm_sm_a;
            _utm_Excen2 = 2 * _utm_Flattening - Math.Pow(_utm_Flattening, 2);

            // Third flattening n; the series coefficients below are powers of it.
            _utm_n = (_utm_sm_a - _utm_sm_b) / (_utm_sm_a + _utm_sm_b);
            _utm_alpha = ((_utm_sm_a + _utm_sm_b) / 2) * (1 + (Math.Pow(_utm_n, 2) / 4)) + (Math.Pow(_utm_n, 4) / 64);
            _utm_beta = (3 * _utm_n / 2) + (-27 * Math.Pow(_utm_n, 3) / 32) + (269 * Math.Pow(_utm_n, 5) / 512);
            _utm_gamma = (21 * Math.Pow(_utm_n, 2) / 16) + (-55 * Math.Pow(_utm_n, 4) / 32);
            _utm_delta = (151 * Math.Pow(_utm_n, 3) / 96) + (-417 * Math.Pow(_utm_n, 5) / 128);
            _utm_epsilon = (1097 * Math.Pow(_utm_n, 4) / 512);

            // Central meridian of zone z is 6z - 183 degrees, e.g. zone 23 gives -45 degrees.
            _utm_Lambda0 = ((_utm_zone * 6) - 183) * RADIAN_FACTOR;    // Origem (meridiano central) Zone
        }

        /// <summary>
        /// Longitude is first brought into (-180, 180]. Zone edges fall to the lower zone: -45
        /// gives ceil(22.5) = 23, -174 gives 1, and both -180 and 180 give 60.
        /// </summary>
        public static int UTMZone(double lon)
        {
            while (lon <= -180.0)
                lon += 360;

            while (lon > 180.0)
                lon -= 360;

            return (int)Math.Ceiling((lon + 180) / 6);
        }


        /// <summary>
        /// Inverse of arcLengthOfMeridian: the latitude in radians whose unscaled meridian arc
        /// equals p_y metres.
        /// </summary>
        private double footPointLatitude(double p_y)
        {
            double parl = p_y / _utm_alpha;

            return parl + _utm_beta * Math.Sin(2 * parl) + _utm_gamma * Math.Sin(4 * parl) + _utm_delta * Math.Sin(6 * parl) + _utm_epsilon * Math.Sin(8 * parl);
        }

        /// <summary>
        /// Meridian arc length in metres from the equator to the given latitude in radians.
        /// </summary>
        private double arcLengthOfMeridian(double radianLat)
        {
            double n2 = _utm_n*_utm_n;
            double n3 = n2*_utm_n;
            double n4 = n3*_utm_n;

            double term1 = 1 + n2/4 + n4/64;
            double term2 = (3.0/2.0)     * (_utm_n - n3/8);
            double term3 = (15.0/16.0)   * (n2 - n4/4);
            double term4 = (35.0/48.0)   * (n3);
            double term5 = (315.0/512.0) * (n4);

            return (_utm_sm_a/(1 + _utm_n))*(term1 * radianLat - term2 * Math.Sin(2 * radianLat)
                              + term3 * Math.Sin(4 * radianLat) 
                              - term4 * Math.Sin(6 * radianLat) 
                              + term5 * Math.Sin(8 * radianLat));
        }

            
        public Point ToProjected(Point geographic)
        {
            return this.ToProjected(geographic.x, geographic.y);
        }

        /// <summary>
        /// Takes degrees and returns easting and northing in metres; k is the longitude offset from
        /// the zone's central meridian in radians.
        /// </summary>
        public Point ToProjected(double lon, double lat)
        {
            double a   = lon * RADIAN_FACTOR;
            double b   = lat * RADIAN_FACTOR;

            double cosb  = Math.Cos(b);
            double e   = (this._utm_Excen2 / (1-this._utm_Excen2)) * Math.Pow(cosb,2);
            double j   = (Math.Pow(this._utm_sm_a,2) / (this._utm_sm_b*(Math.Sqrt(1+e))));
            double tanb  = Math.Tan(b);
            double tan2b  = tanb * tanb;
            double k   = a-this._utm_Lambda0;

            double l   = (1-tan2b+e);
            double m   = (5-(18*tan2b) + (tan2b*tan2b)+(14*e)-(58*tan2b*e));
            double n   = (61-(479*tan2b)+(179*(tan2b*tan2b))-(tan2b*tan2b*tan2b));

            double o   = (j*cosb*k);
            double p   = (j/6*Math.Pow(cosb,3)*l*Math.Pow(k,3));
            double q   = (j/120*Math.Pow(cosb,5)*m*Math.Pow(k,5));
            double r   = (j/5040*Math.Pow(cosb,7)*n*Math.Pow(k,7));

            double x   = (o+p + q+r) * _k0;

            // False easting of 500000 m keeps eastings positive across the zone.
            double easting = (x + 500000.0);

            double s   = (5 - tan2b + 9*e + 4*(e*e));
            double t   = (61 - 58*tan2b + tan2b*tan2b + 270*e - 330*tan2b*e);
            double u   = (1385 - 3111*tan2b + 543*(tan2b*tan2b) - tan2b*tan2b*tan2b);

            double v   = (this.arcLengthOfMeridian(b) 
                       + ((tanb / 2) * j * Math.Pow(cosb, 2) * Math.Pow(k, 2)) 
                       + ((tanb / 24) * j * Math.Pow(cosb, 4) * s * Math.Pow(k, 4)) 
                       + ((tanb / 720) * j * Math.Pow(cosb, 6) * t * Math.Pow(k, 6)) 
                       + ((tanb / 40320) * j * Math.Pow(cosb, 8)	* u * Math.Pow(k, 8)));

            v = v * _k0;

            if (this._utm_south)
            {
                // False northing of 10000000 m in the southern hemisphere keeps southern northings
                // positive.
                v += 10.0E6;
            }            

            return new Point(easting, v);
        }

        public Point ToGeographic(Point projected)
        {
            return this.ToGeographic(projected.x, projected.y);
        }

        /// <summary>
        /// Inverse of ToProjected; only valid for the same zone and hemisphere. Returns a point
        /// with x = longitude and y = latitude in degrees.
        /// </summary>
        public Point ToGeographic(double easting, double northing)
        {
            double x   = (easting - 500000.0) / _k0;

            // A northing of exactly 0 is left unchanged even in the south, rather than becoming
            // -10000000.
            double northPrime= this._utm_south && northing != 0.0 ? northing - 10.0E6 : northing;

            double pnorth = this.footPointLatitude(northPrime / _k0);

            double cosnorth = Math.Cos(pnorth);
            double e   = this._utm_ep2 * Math.Pow(cosnorth,2);
            double k   = (Math.Pow( this._utm_sm_a,2) / (this._utm_sm_b*(Math.Sqrt(1 + e))));

            double num = k;
            double tannorth   = Math.Tan(pnorth);
            double tan2north  = tannorth*tannorth;
            double tan4north  = tan2north*tan2north;

            // num steps through successive powers of k; each divisor takes the next power, so uk
            // uses k^7 and vk uses k^8.
            double d   = 1 / (num*cosnorth);
            num    = num*k;
            double tk  = tannorth / (2*num);

            num    = num*k;
            double ck  = (1 / (6*num*cosnorth));

            num    = num*k;
            double pk  = tannorth / (24*num);

            num    = num*k;
            double tpk = (1/(120 * num*cosnorth));	
						
            num    = num* k;
            double tok = tannorth / (720*num);	
            num        = num * k;

            double uk  =  1 / (5040*num*cosnorth);
            num        = num * k;
            double vk  =  (tannorth / (40320 *num));

            double facp=  -1 - e;
            double fbp =  -1 - (2*tan2north) - e;
            double fcp =  5 + (3*tan2north)+ (6*e) - (6*tan2north*e) - (3*(e*e)) - (9*tan2north*(e*e));
            double fd=  5 + (28*tan2north)+ (24*tan4north) + (6*e)+ (8*tan2north*e);
            double fep=  -61 - (90*tan2north) - (45*tan4north) - (107*e) + (162*tan2north*e);
            double ff=  -61 - (662*tan2north) - (1320*tan4north) - (720*(tan4north*tan2north));
            double fg=  1385 + (3633*tan2north) + (4095*tan4north) + (1575*(tan4north*tan2north));

            double latitude= (pnorth + ( (tk*facp) * Math.Pow(x,2)) 
                             + ( pk * fcp* Math.Pow(x, 4)) 
                             + ( tok * fep * Math.Pow(x, 6)) 
                             + ( vk * fg * Math.Pow(x,8)));
            
            double longitude= (this._utm_Lambda0 
                              + ( d* x) + ( ck * fbp * Math.Pow(x, 3)) 
                              + ( tpk * fd * Math.Pow(x, 5)) 
                              + ( uk * ff * Math.Pow(x, 7)));

            return new Point(longitude / RADIAN_FACTOR, latitude / RADIAN_FACTOR);
        }

    }
}
