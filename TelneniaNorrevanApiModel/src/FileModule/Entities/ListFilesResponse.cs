using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Model.FileModule.Entities
{
    /// <summary>
    /// Files and Folders are not set by the constructor and stay null until assigned.
    /// </summary>
    public class ListFilesResponse
    {
        public IEnumerable<FileDTO> Files { get; set; }
        public IEnumerable<FileFolderDTO> Folders { get; set; }
        public ListFilesResponse()
        {
        }
    }
}
