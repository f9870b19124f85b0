using System;

namespace Telnenia.Norrevan.PhotoView2.Models
{
    public class PhotoItem
    {
        public int Id { get; set; }

        public bool IsFrontal { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Position in the video, in seconds.
        /// </summary>
        public double Position { get; set; }

        public override string ToString()
        {
            // A position of 3725.25 shows as 01:02:05.2, since f truncates to tenths. hh drops
            // whole days, so 25 hours shows as 01. Anything not frontal shows as Diagonal.
            return "Foto " + Id + " - " + (IsFrontal ? "Frontal" : "Diagonal") + " - " +
                   TimeSpan.FromSeconds(Position).ToString(@"hh\:mm\:ss\.f");
        }
    }
}
