using System;
using System.Xml.Serialization;

namespace Telnenia.Norrevan.PhotoView2.Models
{
    /// <summary>
    /// The part of a GPX 1.1 document that PhotoView2 reads: tracks, their segments and points.
    /// </summary>
    [XmlRoot("gpx", Namespace = "http://www.topografix.com/GPX/1/1")]
    public class gpxType
    {
        [XmlElement("trk")]
        public trkType[] trk { get; set; }
    }

    public class trkType
    {
        [XmlElement("trkseg")]
        public trksegType[] trkseg { get; set; }
    }

    public class trksegType
    {
        [XmlElement("trkpt")]
        public wptType[] trkpt { get; set; }
    }

    public class wptType
    {
        [XmlAttribute]
        public double lat { get; set; }

        [XmlAttribute]
        public double lon { get; set; }

        public DateTime time { get; set; }
    }
}
