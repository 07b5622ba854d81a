using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The quarantine: search sources that were removed (kept until they expire) and files moved aside by the version
/// management; lists them, restores one, purges the expired ones.
/// </summary>
public interface IQuarantineAppService
{
    Task<IReadOnlyList<QuarantineSearchSourceDto>> ListSearchSourcesAsync(CancellationToken cancellationToken = default);

    Task<bool> RestoreSearchSourceAsync(RestoreSearchSourceInput input, CancellationToken cancellationToken = default);

    Task<int> PurgeExpiredSearchSourcesAsync(CancellationToken cancellationToken = default);

    Task<IReadOnlyList<QuarantineFileDto>> ListFilesAsync(ListQuarantineFileInput? input = null, CancellationToken cancellationToken = default);

    Task<bool> RestoreFileAsync(RestoreQuarantineFileInput input, CancellationToken cancellationToken = default);

    Task<int> PurgeExpiredFilesAsync(CancellationToken cancellationToken = default);
}
