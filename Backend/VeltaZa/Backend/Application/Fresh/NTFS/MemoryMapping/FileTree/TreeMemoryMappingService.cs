namespace VeltaZa.Backend.Application.Fresh.NTFS.MemoryMapping.FileTree;

/// <summary>
/// The tree's memory mapping service StartupModule registers.
/// </summary>
internal class TreeMemoryMappingService
{
}
