using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Extension.GeometryModule
{
    /// <summary>
    /// Numeric form of a cell geometry: each ring is a flat list of x, y pairs in srid.
    /// </summary>
    public class SourceGeom
    {
        public string geomtype { get; set; }
        public int srid { get; set; }
        public List<List<double>> coordinates { get; set; }
    }
}
