using System.IO;
using System.Linq;
using Telnenia.Norrevan.PhotoView2.Models;
using Telnenia.Norrevan.PhotoView2.Tools;
using Xunit;

namespace Telnenia.Norrevan.PhotoView2.Tests
{
    public class PhotoView2Tests
    {
        /// <summary>
        /// The second point has no ele. The two segments are 4 seconds apart (10:00:01 to
        /// 10:00:05).
        /// </summary>
        private const string Gpx =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            "<gpx version=\"1.1\" creator=\"teste\" xmlns=\"http://www.topografix.com/GPX/1/1\">" +
            "<trk><name>Trilha</name>" +
            "<trkseg>" +
            "<trkpt lat=\"-23.550520\" lon=\"-46.633308\"><ele>760</ele><time>2024-03-01T10:00:00Z</time></trkpt>" +
            "<trkpt lat=\"-23.550600\" lon=\"-46.633400\"><time>2024-03-01T10:00:01Z</time></trkpt>" +
            "</trkseg>" +
            "<trkseg>" +
            "<trkpt lat=\"-23.551000\" lon=\"-46.634000\"><time>2024-03-01T10:00:05Z</time></trkpt>" +
            "</trkseg>" +
            "</trk></gpx>";

        [Fact]
        public void DeserializeGPXReadsSegmentsAndPoints()
        {
            var gpx = Utils.DeserializeGPX(Gpx);

            var track = Assert.Single(gpx.trk);
            Assert.Equal(2, track.trkseg.Length);
            Assert.Equal(2, track.trkseg[0].trkpt.Length);
            var last = Assert.Single(track.trkseg[1].trkpt);
            Assert.Equal(-23.551, last.lat);
            Assert.Equal(-46.634, last.lon);
            // This subtracts the last point of the first segment from the only point of the
            // second: 10:00:05 − 10:00:01 = 4 s.
            Assert.Equal(4, (last.time - track.trkseg[0].trkpt[1].time).TotalSeconds);
        }

        [Fact]
        public void VideoListKeepsVideosInPathOrder()
        {
            var folder = Path.Combine("Videos", "2024", "Rua");
            var list = new VideoList(new[]
            {
                Path.Combine(folder, "FILE0002.MP4"),
                Path.Combine(folder, "FILE0002.gpx"),
                Path.Combine(folder, "notas.txt"),
                Path.Combine(folder, "FILE0001.mp4")
            }).List;

            // The .gpx and .txt entries are left out and both MP4 and mp4 are kept. FILE0001 comes
            // first even though it was given last.
            Assert.Equal(new[] { Path.Combine(folder, "FILE0001.mp4"), Path.Combine(folder, "FILE0002.MP4") },
                         list.Select(v => v.Path));
            // ToString gives only the file name, not the folder.
            Assert.Equal("FILE0001.mp4", list[0].ToString());
        }
    }
}
