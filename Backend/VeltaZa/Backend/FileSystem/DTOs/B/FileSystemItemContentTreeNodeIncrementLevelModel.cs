/*
 * One node within a tree level, with an optional handle, a data id and an untyped raw object.
 */
namespace VeltaZa.Backend.FileSystem.DTOs.B
{
    public class FileSystemItemContentTreeNodeIncrementLevelModel
    {
        public string? Handle { get; set; }
        public string? DataId { get; set; }
        public object? RawObject { get; set; }
    }
}
