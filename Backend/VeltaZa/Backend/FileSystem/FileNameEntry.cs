/*
 * Pairs a file node record with its name, held either as a managed string or as a raw char pointer
 * that is only turned into a string when first read. Equality and hashing use only the node's Id.
 */
using System.Diagnostics;

namespace VeltaZa.Backend.FileSystem;

[DebuggerDisplay("FileName = {FileName}, FileNode = {FileNode}")]
internal unsafe struct FileNameEntry : IEquatable<FileNameEntry> {
    public readonly FileNodeRecord FileNode;
    private readonly char* namePointer;
    private string? fileName;

    public FileNameEntry(ref FileNodeRecord fileNode, string fileName) {
        FileNode = fileNode;
        this.fileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
        namePointer = null;
    }

    /// <summary>
    /// The pointer must still point to valid memory when FileName is first read, because the text
    /// is copied only then.
    /// </summary>
    public FileNameEntry(ref FileNodeRecord fileNode, char* namePointer) {
        FileNode = fileNode;
        this.namePointer = namePointer;
        fileName = null;
    }

    public string FileName {
        get {
            var name = fileName;
            if (name == null) {
                // Copies NameLength chars once and caches the string, but only in this struct
                // copy; other copies still hold null.
                name = new string(namePointer, 0, (int)FileNode.NameLength);
                fileName = name;
            }

            return name;
        }
    }

    public bool Equals(FileNameEntry other) => FileNode.Id == other.FileNode.Id;

    public override bool Equals(object? obj) => obj is FileNameEntry other && Equals(other);

    /// <summary>
    /// Casts Id to int, which may truncate it, so different Ids can share a hash.
    /// </summary>
    public override int GetHashCode() => (int)FileNode.Id;

    public static bool operator ==(FileNameEntry left, FileNameEntry right) => left.Equals(right);

    public static bool operator !=(FileNameEntry left, FileNameEntry right) => !left.Equals(right);
}
