/*
 * Data-only filter for a directory's files: extensions to include, extensions to exclude, and a
 * size condition; it applies nothing itself.
 */
using Priravio.Domain;
using Study.Backend.FileSystem.Contracts.Volume;
using Study.Database.Entity;
using Study.Backend.FileSystem.Contracts.Source;
namespace Study.Backend.FileSystem.FileSystem.Source;

[System.Diagnostics.DebuggerDisplay("IncludeExtensions = {IncludeExtensions}, ExcludeExtensions = {ExcludeExtensions}, FileSize = {FileSize}, FileTextLength = {TextLength}")]
internal class FileSystemSourceDirectory
{

    public string[] IncludeExtensions { get; set; }
    /// <summary>
    /// Nullable, unlike IncludeExtensions, so readers must handle a missing exclusion list.
    /// </summary>
    public string[]? ExcludeExtensions { get; set; }
    public CustomValueFilter? FileSize { get; set; }
}
