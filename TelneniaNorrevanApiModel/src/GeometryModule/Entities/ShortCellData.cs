using Telnenia.Norrevan.Api.Extension.GeometryModule;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Telnenia.Norrevan.Api.Model.GeometryModule.Entities
{
    public class ShortCellData
    {
        public string id{ get; set; }
        public long epochstamp { get; set; }
        public ShortCellGeom the_geom { get; set; }
        public List<string> attributeNames { get; set; }
        public List<object> attributeValues { get; set; }
    }

    /// <summary>
    /// Numeric-free form of a cell geometry: each coordinate is held as a string in a fixed
    /// culture.
    /// </summary>
    public class ShortCellGeom
    {
        public const string POINT = "POINT";
        public const string POLYLINE = "POLYLINE";
        public const string POLYGON = "POLYGON";

        public string geomtype {get;set;}
        public List<List<string>> coordinates {get;set;}

        public ShortCellGeom(SourceGeom source=null)
        {
            // A null source leaves geomtype and coordinates null, so an empty instance can be
            // built for deserialization.
            if (source == null)
                return;

            // Only srid 4326 is accepted; any other system throws rather than being silently
            // relabelled.
            if (source.srid != 4326)
                throw new Exception("ShortCellGeom cant be converted from SourceGeom with srid \"" + source.srid + "\"!");

            // A fixed en-US culture keeps the decimal point as "." whatever the server locale, so
            // 12.5 is written "12.5" and never "12,5".
            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            this.geomtype = source.geomtype;
            
            this.coordinates = new List<List<string>>();
            foreach (List<double> ring in source.coordinates)
            {
                List<string> tmpRing = new List<string>();
                foreach(double coord in ring)
                {
                    tmpRing.Add(coord.ToString(cultureInfo));
                }
                this.coordinates.Add(tmpRing);
            }
            
        }

        /// <summary>
        /// Reverses the constructor with the same culture; a string that is not a number in that
        /// culture makes double.Parse throw. The result's srid is left unset.
        /// </summary>
        public SourceGeom ToSourceGeom()
        {
            SourceGeom target = new SourceGeom();
            target.geomtype = this.geomtype;
            target.coordinates = new List<List<double>>();

            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            List<double> tmpRing;
            foreach (List<string> ring in this.coordinates)
            {
                tmpRing = new List<double>();
                foreach (string coord in ring)
                {
                    tmpRing.Add(double.Parse(coord, cultureInfo));
                }
                target.coordinates.Add(tmpRing);
            }

            return target;
        }
    }
}
