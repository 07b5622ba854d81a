/*
 * Flattens a file-system entry, its search excerpt, a source label and a score into one mutable
 * search-result record. The IFileObject constructor chains to the IFileSystemEntry constructor and
 * then copies the timestamps and size. The general constructor leaves those members at their
 * defaults: zero size and DateTime.MinValue. Each obsolete property reads and writes the same
 * value as its current counterpart.
 */
using System;

namespace VeltaZa;

internal class FileSearchResultEntry : IFileSystemEntry, IPathEntry, IFileDocument
{
    [Obsolete]
    public FileSearchResultEntry() { }

    /// <summary>
    /// The cast picks the general constructor, which fills in identity, path, type and excerpt;
    /// only this overload adds size and timestamps.
    /// </summary>
    public FileSearchResultEntry(IFileObject file, FileSearchDocument excerpt, string from, float score) : this((IFileSystemEntry)file, excerpt, from, score)
    {
        this.CreatedAtUtc = file.CreatedAtUtc;
        this.LastWriteAtUtc = file.LastWriteAtUtc;
        this.LastAccessAtUtc = file.LastAccessAtUtc;
        this.Size = file.Size;
    }

    public FileSearchResultEntry(IFileSystemEntry fileWithContent, FileSearchDocument excerpt, string from, float score)
    {
        this.Score = score;
        this.From = from;

        this.Id = FileItemExtensions.b<IFileSystemEntry>(fileWithContent);
        this.Name = fileWithContent.Name;
        this.Extension = fileWithContent.Extension;
        this.Directory = fileWithContent.Directory;

        this.FileType = fileWithContent.FileType;
        this.Path = FileItemExtensions.GetFullPath<IFileSystemEntry>(fileWithContent);

        this.Excerpts = excerpt;
    }

    public string Id { get; set; }

    /// <summary>
    /// No constructor sets this, so it stays null until a caller assigns it.
    /// </summary>
    public int? LexicalDocumentId { get; set; }

    public string Name { get; set; }

    [Obsolete]
    public string ExtensionName { get { return this.Extension; } set { this.Extension = value; } }

    public string Extension { get; set; }

    public string Directory { get; set; }

    public FileEntryType FileType { get; set; }

    [Obsolete]
    public FileEntryType FileSystemType { get { return this.FileType; } set { this.FileType = value; } }

    [Obsolete]
    public string FullPath { get { return this.Path; } set { this.Path = value; } }

    public string Path { get; set; }

    public string From { get; set; }

    public float Score { get; set; }

    public FileSearchDocument Excerpts { get; set; }

    public long Size { get; set; }

    public System.DateTime LastWriteAtUtc { get; set; }

    public System.DateTime LastAccessAtUtc { get; set; }

    public System.DateTime CreatedAtUtc { get; set; }
}
