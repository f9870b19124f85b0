namespace Telnenia.Norrevan.PhotoView2.Models
{
    public class VideoItem
    {
        public VideoItem(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
        }

        public string Path { get; private set; }

        /// <summary>
        /// The file name, shown in the video combo.
        /// </summary>
        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
