namespace Telnenia.Norrevan.Api.Model.FileModule.Entities
{
    /// <summary>
    /// Transfer shape of FileFolder.
    /// </summary>
    public class FileFolderDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public int Feature { get; set; }
        public int RowId { get; set; }

        public int Parent { get; set; }

        public long Epochstamp { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// A public parameterless constructor lets serializers create it.
        /// </summary>
        public FileFolderDTO()
        {
        }
    }
}
