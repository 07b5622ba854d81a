using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The change scan scheduler (<c>gh_eval_a46</c>): <see cref="eval_c"/> starts the change scan of the source whose folder
/// is <c>directory</c> as a background task and answers that task (its id: <c>eval_pd().TaskId</c>).
/// The FileSystemSource controller's ChangeScan calls it.
/// </summary>
internal interface IFileSystemChangeScanScheduler
{
    Task<gh_eval_be8> eval_c(string directory);
}
