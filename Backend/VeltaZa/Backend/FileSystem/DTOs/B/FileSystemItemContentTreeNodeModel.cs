/*
 * Describes one tree node for a file system item: its id and name, a maximum depth, and a single
 * level that holds child nodes. The alias below lets the factory accept any item kind, file or
 * folder alike.
 */
using FileSystemItemType = VeltaZa.Backend.FileSystem.DTOs.MItems.AbstractFileSystemItem;

namespace VeltaZa.Backend.FileSystem.DTOs.B
{
    public class FileSystemItemContentTreeNodeModel
    {
        public string? DataId { get; set; }

        public string? DataName { get; set; }

        public int MaxLevels { get; set; }
        public FileSystemItemContentTreeNodeLevel? LevelFileSystemItems { get; set; }


        /// <summary>
        /// Builds a single-node tree: DataId is the string form of the item's Id, MaxLevels and
        /// Level are both 0, and the node list starts empty rather than null, so callers can append
        /// to it without a null check. A null item throws on the Id access.
        /// </summary>
        public static FileSystemItemContentTreeNodeModel AsMaxLength1( FileSystemItemType folder)
        {
            return new FileSystemItemContentTreeNodeModel
            {
                    DataId=folder.Id.ToString(),
                    DataName=folder.Name,
                    MaxLevels=0,
                    LevelFileSystemItems=new FileSystemItemContentTreeNodeLevel
                    {
                        Level=0,
                        IncrementLevelNodes=new(),
                    }
            };
        }
    }
}
