/*
 * Download request that identifies one item by a type string and an id string.
 */
namespace VeltaZa.Backend.FileSystem.DTOs.A
{
    public class FileSystemItemContentDownloadModel
    {
        public string FileSystemItemType { get; set; }
        public string FileSystemItemId { get; set; }

        private string FileName { get; set; }
    }
}
