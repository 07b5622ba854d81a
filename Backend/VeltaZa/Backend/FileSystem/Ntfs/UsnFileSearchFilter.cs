using VeltaZa.Backend.Application.Ref.FileSystem;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>The request of the NTFS (USN) file name search: the query.</summary>
internal class UsnFileSearchFilter
{
    public FileSearchQuery Query { get; set; } = new();
}
