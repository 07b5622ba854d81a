using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.UseCase;

/// <summary>
/// The folder service of the sources (<c>gh_eval_a0l</c>): a folder moved to another place keeps its rows and index
/// entries; the child list of a source folder, a page at a time.
/// </summary>
internal interface IFolderAppService
{
    /// <summary>Moves the rows and index entries of a folder to the folder it was moved to.</summary>
    Task ChangeDirectoryAsync(FolderMoveInput dto);

    /// <summary>The source with the children of the folder.</summary>
    Task<FileSystemSource> eval_nj(FolderChildrenRequest request);

    /// <summary>The children of the folder, a page when one is asked for.</summary>
    Task<SourceTasks> eval_b(FolderChildrenRequest request);
}
