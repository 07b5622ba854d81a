/*
 * Entity for one registered file: its name, optional title, SHA-256 text, length, base path,
 * owning repository id and record version.
 */
using System.Text.Json.Serialization;

using NHibernate.Util;

using Priravio.Ddd.Domain;

using VeltaZa.Backend.FileSystem.Enum;

namespace VeltaZa.Backend.FileSystem.Entities;

public class FileLink : Entity<long>
{
    public long? RecordId { get; set; }

    public required string FileName { get; set; }
    public string? Title { get; set; }
    public string? Sha256 { get; set; }
    public long? Length { get; set; }
    public string? BasePath { get; set; }
    public long? RepositoryId { get; set; }
    /// <summary>
    /// Starts at 0 unless the creator sets it.
    /// </summary>
    public long RecordVersion { get; set; } = 0;
    /// <summary>
    /// The four Temp properties are skipped by System.Text.Json, so they never appear in serialized
    /// output.
    /// </summary>
    [JsonIgnore]
    public string? TempId { get; set; }
    [JsonIgnore]
    public long TempVersion { get; set; }
    [JsonIgnore]
    public string? TempPath { get; set; }
    [JsonIgnore]
    public long TempLength { get; set; }
}
