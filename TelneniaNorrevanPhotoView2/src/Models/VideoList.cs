using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telnenia.Norrevan.PhotoView2.Models
{
    public class VideoList
    {
        /// <summary>
        /// Keeps the .MP4 files of a folder's file list (each has its .gpx beside it), ordered by
        /// path, so the cameras' videos come in the same order on every opening.
        /// </summary>
        public VideoList(string[] files)
        {
            List = files.Where(f => string.Equals(Path.GetExtension(f), ".MP4", StringComparison.OrdinalIgnoreCase))
                        .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                        .Select(f => new VideoItem(f))
                        .ToList();
        }

        public List<VideoItem> List { get; private set; }
    }
}
