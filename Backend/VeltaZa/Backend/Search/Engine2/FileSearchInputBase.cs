namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// What every file search keeps to: the results preferred, the extensions and the folders.
/// </summary>
internal class FileSearchInputBase
{
    public VeltaZa.FileSystem.Searching.ResultPrefer ResultPrefer { get; set; }

    public string[] AllowExtensions { get; set; }

    public DirectoryFilter[] DirectoryFilters { get; set; }
}
