namespace VeltaZa.Backend.Application.Fresh.NTFS.MemoryMapping;

/// <summary>
/// The tree's memory mapping host StartupModule registers where NTFS is supported.
/// </summary>
internal class TreeMemoryMappingHostService
{
}
