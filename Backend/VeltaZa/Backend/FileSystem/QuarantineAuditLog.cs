using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The quarantine's log: one JSON line per operation in &lt;data directory&gt;/Quarantine/audit-log.jsonl; the query reads it
/// back, newest first.
/// </summary>
internal class QuarantineAuditLog : IQuarantineAuditLogQueryService
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly SemaphoreSlim _lock = new(1, 1);
    private readonly string _path;

    public QuarantineAuditLog(IOptions<StartupOption> startupOption)
    {
        _path = Path.Combine(QuarantineFileStore.GetQuarantineDirectory(startupOption.Value), "audit-log.jsonl");
    }

    public async Task WriteAsync(string operation, string target, string? detail = null)
    {
        var line = JsonSerializer.Serialize(new QuarantineAuditLogDto
        {
            TimeUtc = DateTime.UtcNow,
            Operation = operation,
            Target = target,
            Detail = detail
        }, JsonOptions);

        await _lock.WaitAsync();
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
            await File.AppendAllTextAsync(_path, line + Environment.NewLine);
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task<IReadOnlyList<QuarantineAuditLogDto>> QueryLogsAsync(QueryQuarantineAuditLogInput input, CancellationToken cancellationToken = default)
    {
        input ??= new QueryQuarantineAuditLogInput();
        string[] lines;
        await _lock.WaitAsync(cancellationToken);
        try
        {
            lines = File.Exists(_path) ? await File.ReadAllLinesAsync(_path, cancellationToken) : [];
        }
        finally
        {
            _lock.Release();
        }

        var maxCount = input.MaxCount > 0 ? input.MaxCount : 100;
        return lines
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .Select(x => JsonSerializer.Deserialize<QuarantineAuditLogDto>(x, JsonOptions))
            .Where(x => x != null
                        && (input.FromUtc == null || x.TimeUtc >= input.FromUtc)
                        && (input.ToUtc == null || x.TimeUtc <= input.ToUtc)
                        && (string.IsNullOrEmpty(input.Operation) || string.Equals(x.Operation, input.Operation, StringComparison.OrdinalIgnoreCase))
                        && (string.IsNullOrEmpty(input.Keyword) || (x.Target ?? string.Empty).Contains(input.Keyword, StringComparison.OrdinalIgnoreCase)))
            .Reverse()
            .Take(maxCount)
            .ToList();
    }
}
