/*
 * Declares input shapes for file operations: create and update records for repositories, an
 * EntryObtain mode, an entry query by path, and an import result. They carry data only and hold no
 * logic.
 */
using System.ComponentModel;

using VeltaZa.Backend.FileSystem.Enum;

namespace VeltaZa.Backend.FileSystem;

public record FileRepositoryInit(
    string Name,
    FileRepositoryClass? Class,
    string BasePath,
    string? Description,
    bool? Readonly,
    bool? IsPublic,
    string? Parameters);
public record FileRepositoryUpdate(
    long Id,
    string Name,
    string? Description,
    bool? IsPublic,
    string? Parameters);

public enum EntryObtain
{
    JustTake,
    ThrowIfExisted,
}

public record struct FileEntryQuery(string Path, string? EntityType, bool Walk, string? Repository);

public record struct AfterImportFile(Guid id, bool IsSecurity);
