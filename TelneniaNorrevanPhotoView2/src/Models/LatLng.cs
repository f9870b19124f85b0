namespace Telnenia.Norrevan.PhotoView2.Models
{
    /// <summary>
    /// Values are fixed at construction, with no range check on lat or lng.
    /// </summary>
    public class LatLng
    {
        public LatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; private set; }

        public double Lng { get; private set; }
    }
}
