using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The log of the quarantine's operations (files and sources moved in, restored, purged).
/// </summary>
public interface IQuarantineAuditLogQueryService
{
    Task<IReadOnlyList<QuarantineAuditLogDto>> QueryLogsAsync(QueryQuarantineAuditLogInput input, CancellationToken cancellationToken = default);
}
