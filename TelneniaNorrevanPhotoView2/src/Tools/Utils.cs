using System.IO;
using System.Xml.Serialization;
using Telnenia.Norrevan.PhotoView2.Models;

namespace Telnenia.Norrevan.PhotoView2.Tools
{
    public static class Utils
    {
        /// <summary>
        /// Reads the tracks of a GPX 1.1 document; throws InvalidOperationException when the text
        /// is not one.
        /// </summary>
        public static gpxType DeserializeGPX(string xml)
        {
            var serializer = new XmlSerializer(typeof(gpxType));
            using (var reader = new StringReader(xml))
            {
                return (gpxType) serializer.Deserialize(reader);
            }
        }
    }
}
