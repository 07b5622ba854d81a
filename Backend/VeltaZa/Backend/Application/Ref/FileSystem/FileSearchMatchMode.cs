namespace VeltaZa.Backend.Application.Ref.FileSystem;

/// <summary>How a file search matches its keyword: over the content index, or over the NTFS volumes' name index (USN).</summary>
internal enum FileSearchMatchMode
{
    Index = 0,
    Usn = 1,
    Semantic = 2
}
