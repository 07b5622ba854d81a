namespace VeltaZa.Backend.FileSystem.Contracts;

/// <summary>
/// The sources (indexed folders) the file system knows (IFileSystemSourceRegistry, implemented by the source store FileSystemSourceRegistry): all sources
/// being indexed, a source by its folder, a source by its id.
/// </summary>
internal interface IFileSystemSourceRegistry
{
    /// <summary>The sources that are not being removed.</summary>
    FileSystemSource[] eval_h();

    /// <summary>The source of a folder; with <paramref name="includeRemoving"/> also a source being removed; null when none.</summary>
    FileSystemSource eval_c(string directory, bool includeRemoving);

    /// <summary>The source of an id that is not being removed; null when none.</summary>
    FileSystemSource eval_d(string id);

    /// <summary>The source of an id (the change scan manager's name for <see cref="eval_d"/>).</summary>
    FileSystemSource GetSourceOrNull(string id) => eval_d(id);

    /// <summary>The source of a folder (the change scan manager's name for <see cref="eval_c"/>).</summary>
    FileSystemSource GetSourceOrNull(string directory, bool includeRemoving) => eval_c(directory, includeRemoving);
}
