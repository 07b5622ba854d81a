using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using VeltaZa.Backend.FileSystem.Domain.Model.Destination;

namespace VeltaZa.Backend.FileSystem.Internals
{
    /// <summary>
    /// The file system source API (FileSystemSourceController): the data directory's size, removing a source and
    /// retrying a source's setup.
    /// </summary>
    internal interface gh_eval_a54
    {
        Task<gh_eval_a52> GetDataDirectorySize();

        Task<ApiActionResult<object>> RemoveSource(gh_eval_a0y model);

        Task<ApiActionResult<object>> RetrySetup(gh_eval_a0z model);
    }
}
