/*
 * Entity with no members beyond its Guid-keyed base, tagged as a marker.
 */
#nullable disable

using Priravio.Core;
using Priravio.Ddd.Contracts;

namespace VeltaZa.Backend.FileSystem.DTOs.MItems
{
    [MarkerOnly]
    public class FileSystemRoot : AggregateRootWithGuidPId
    {
        public FileSystemRoot() { }
    }
}
