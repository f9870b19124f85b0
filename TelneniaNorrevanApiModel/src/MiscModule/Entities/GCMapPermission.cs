namespace Telnenia.Norrevan.Api.Model.MiscModule.Entities
{
    public class GCMapPermission
    {
        /// <summary>
        /// Each entry pairs one map with one user.
        /// </summary>
        public int map { get; set; }
        public int user { get; set; }
    }
}
