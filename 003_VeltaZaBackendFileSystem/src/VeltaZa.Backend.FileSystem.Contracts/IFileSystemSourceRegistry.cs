namespace VeltaZa.Backend.FileSystem.Contracts;

/// <summary>
/// The sources (indexed folders) the file system knows (gh_eval_a1c, implemented by the source store gh_eval_avc): all sources
/// being indexed, a source by its folder, a source by its id.
/// </summary>
internal interface IFileSystemSourceRegistry
{
    /// <summary>The sources that are not being removed.</summary>
    gh_eval_axl[] eval_h();

    /// <summary>The source of a folder; with <paramref name="includeRemoving"/> also a source being removed; null when none.</summary>
    gh_eval_axl eval_c(string directory, bool includeRemoving);

    /// <summary>The source of an id that is not being removed; null when none.</summary>
    gh_eval_axl eval_d(string id);

    /// <summary>The source of an id (the change scan manager's name for <see cref="eval_d"/>).</summary>
    gh_eval_axl GetSourceOrNull(string id) => eval_d(id);

    /// <summary>The source of a folder (the change scan manager's name for <see cref="eval_c"/>).</summary>
    gh_eval_axl GetSourceOrNull(string directory, bool includeRemoving) => eval_c(directory, includeRemoving);
}
