namespace Telnenia.Norrevan.Api.Extension.GeometryModule
{
    /// <summary>
    /// Ponto em coordenadas UTM
    /// </summary>
    public class Point
    {
        /// <summary>
        /// Public mutable fields with no validation; any double is accepted.
        /// </summary>
        public double x;
        public double y;

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;

        }
    }
}
