namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// Whether a <see cref="DirectoryFilter"/> keeps a search to its folder or leaves the folder out.
/// </summary>
internal enum DirectoryFilterType
{
    Include = 0,
    Exclude = 1
}
