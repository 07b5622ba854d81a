namespace VeltaZa.Backend.FileSystem.Contracts;

/// <summary>
/// The sources (indexed folders) the file system knows (IFileSystemSourceRegistry, implemented by the source store FileSystemSourceRegistry): all sources
/// being indexed, a source by its folder, a source by its id.
/// </summary>
internal interface IFileSystemSourceRegistry
{
    /// <summary>The sources that are not being removed.</summary>
    FileSystemSource[] GetSources();

    /// <summary>The source of a folder; with <paramref name="includeRemoving"/> also a source being removed; null when none.</summary>
    FileSystemSource FindSourceByDirectory(string directory, bool includeRemoving);

    /// <summary>The source of an id that is not being removed; null when none.</summary>
    FileSystemSource FindSourceById(string id);

    /// <summary>The source of an id (the change scan manager's name for <see cref="FindSourceById"/>).</summary>
    FileSystemSource GetSourceOrNull(string id) => FindSourceById(id);

    /// <summary>The source of a folder (the change scan manager's name for <see cref="FindSourceByDirectory"/>).</summary>
    FileSystemSource GetSourceOrNull(string directory, bool includeRemoving) => FindSourceByDirectory(directory, includeRemoving);
}
