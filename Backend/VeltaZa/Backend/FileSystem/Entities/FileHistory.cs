/*
 * Records one history entry of a given HistoryType from a source FileLink to a target FileLink at
 * a point in time. A typed payload is kept as a JSON string in Data, and GetData turns it back
 * into T.
 */
using System.Text.Json;

using Priravio.Ddd.Domain;

using VeltaZa.Backend.FileSystem.Enum;
using VeltaZa.Common.IO;

namespace VeltaZa.Backend.FileSystem.Entities;

public class FileHistory<T> : Entity<long>
    where T : class
{
    public HistoryType HistoryType { get; set; }

    public DateTimeOffset Time { get; set; }

    public required FileLink Source { get; set; }
    public required FileLink Target { get; set; }

    public string? Description { get; set; }

    public string? Data { get; set; }
    /// <summary>
    /// 仅当<see cref="HistoryType"/>为<see cref="HistoryType.Move"/>时，该属性存储记录的更新结果,用于撤销操作时恢复更新的文件
    /// </summary>
    public string? UpdateResult { get; set; }

    public T? GetData()
    {
        // Null or empty Data returns null without calling the JSON deserializer.
        if (string.IsNullOrEmpty(Data)) return null;
        return JsonSerializer.Deserialize<T>(Data);
    }
}
