using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Priravio.ErrorHandling;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The quarantined files: each file is moved to &lt;data directory&gt;/Quarantine/files/&lt;id&gt;, and its record (where it was,
/// why, when) is kept in &lt;data directory&gt;/Quarantine/files.json. A file is kept for <see cref="RetentionPeriod"/>, then a
/// purge deletes it.
/// </summary>
internal class QuarantineFileStore
{
    /// <summary>How long the quarantine keeps a file or a removed source.</summary>
    public static readonly TimeSpan RetentionPeriod = TimeSpan.FromDays(30);

    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web) { WriteIndented = true };
    private readonly SemaphoreSlim _lock = new(1, 1);
    private readonly string _directory;

    public QuarantineFileStore(IOptions<StartupOption> startupOption)
    {
        _directory = GetQuarantineDirectory(startupOption.Value);
    }

    private string RecordsPath => Path.Combine(_directory, "files.json");

    private string FilesDirectory => Path.Combine(_directory, "files");

    public static string GetQuarantineDirectory(StartupOption option)
    {
        if (string.IsNullOrEmpty(option?.DataDirectory))
        {
            throw new InvalidOperationException("The data directory (Startup:DataDirectory) is not set");
        }

        return Path.Combine(option.DataDirectory, "Quarantine");
    }

    /// <summary>Moves the file into the quarantine.</summary>
    public async Task<QuarantineFileDto> AddAsync(string path, string reason)
    {
        var file = new FileInfo(path);
        if (!file.Exists)
        {
            throw new UserFriendlyException(string.Format("文件 '{0}' 不存在", path));
        }

        var now = DateTime.UtcNow;
        var record = new QuarantineFileDto
        {
            Id = Guid.NewGuid().ToString("N"),
            OriginalPath = file.FullName,
            Size = file.Length,
            Reason = reason,
            QuarantinedAtUtc = now,
            ExpiresAtUtc = now + RetentionPeriod
        };

        await _lock.WaitAsync();
        try
        {
            Directory.CreateDirectory(FilesDirectory);
            var records = await ReadAsync();
            File.Move(file.FullName, StoredPath(record.Id));
            records.Add(record);
            try
            {
                await WriteAsync(records);
            }
            catch
            {
                File.Move(StoredPath(record.Id), file.FullName);
                throw;
            }
        }
        finally
        {
            _lock.Release();
        }

        return record;
    }

    public async Task<List<QuarantineFileDto>> ListAsync()
    {
        await _lock.WaitAsync();
        try
        {
            return await ReadAsync();
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>Moves the file back where it was; null when no such file is quarantined.</summary>
    public async Task<QuarantineFileDto?> RestoreAsync(string id)
    {
        await _lock.WaitAsync();
        try
        {
            var records = await ReadAsync();
            var record = records.FirstOrDefault(x => x.Id == id);
            if (record == null)
            {
                return null;
            }

            if (File.Exists(record.OriginalPath))
            {
                throw new UserFriendlyException(string.Format("文件 '{0}' 已存在，无法恢复", record.OriginalPath));
            }

            Directory.CreateDirectory(Path.GetDirectoryName(record.OriginalPath)!);
            File.Move(StoredPath(record.Id), record.OriginalPath);
            records.Remove(record);
            await WriteAsync(records);
            return record;
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>Deletes the files whose time in the quarantine has run out by <paramref name="nowUtc"/>.</summary>
    public async Task<List<QuarantineFileDto>> PurgeExpiredAsync(DateTime nowUtc)
    {
        await _lock.WaitAsync();
        try
        {
            var records = await ReadAsync();
            var expired = records.Where(x => x.ExpiresAtUtc <= nowUtc).ToList();
            foreach (var record in expired)
            {
                File.Delete(StoredPath(record.Id));
                records.Remove(record);
            }

            if (expired.Count > 0)
            {
                await WriteAsync(records);
            }

            return expired;
        }
        finally
        {
            _lock.Release();
        }
    }

    private string StoredPath(string id) => Path.Combine(FilesDirectory, id);

    private async Task<List<QuarantineFileDto>> ReadAsync()
    {
        if (!File.Exists(RecordsPath))
        {
            return new List<QuarantineFileDto>();
        }

        await using var stream = File.OpenRead(RecordsPath);
        return await JsonSerializer.DeserializeAsync<List<QuarantineFileDto>>(stream, JsonOptions) ?? new List<QuarantineFileDto>();
    }

    private async Task WriteAsync(List<QuarantineFileDto> records)
    {
        Directory.CreateDirectory(_directory);
        var temp = RecordsPath + ".tmp";
        await File.WriteAllTextAsync(temp, JsonSerializer.Serialize(records, JsonOptions));
        File.Move(temp, RecordsPath, true);
    }
}
