using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The version management of a file: finds the versions of a file beside it (copies and numbered versions of one name),
/// and keeps the one chosen as current, moving the other versions into the quarantine.
/// </summary>
public interface IVersionManageService
{
    Task<ApiActionResult<VersionManageStartResult>> StartVersionManageAsync(StartVersionManageInput input, CancellationToken cancellationToken = default);

    Task<ApiActionResult<bool>> SelectCurrentFileAsync(SelectCurrentFileInput input, CancellationToken cancellationToken = default);
}
