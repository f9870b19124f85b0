using System;

namespace Telnenia.Norrevan.Api.Model.PhotoModule.Entities
{
    /// <summary>
    /// Transfer shape of Photo without Path, so listings sent out carry no storage path.
    /// </summary>
    public class PhotoDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public string EncodedName { get; set; }

        public int Size { get; set; }
        public DateTime DateUpload { get; set; }

        public int Feature { get; set; }
        public int RowId { get; set; }

        public int Parent { get; set; }

        public long Epochstamp { get; set; }
        public bool Deleted { get; set; }

        public PhotoDTO()
        {
        }
    }
}
