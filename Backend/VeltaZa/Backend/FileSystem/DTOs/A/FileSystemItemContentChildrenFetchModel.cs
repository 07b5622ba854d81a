/*
 * Fetch request for an item's children, keyed by the parent's id string.
 */
using VeltaZa.Dependency.Backend.FileSystem.Contracts.DTOs.A;

namespace VeltaZa.Backend.FileSystem.DTOs.A
{
    public class FileSystemItemContentChildrenFetchModel:EObjectFetchModel
    {
        public string ParentId { get; set; }
    }
}
