using System;
using System.IO;
using Study.SearchEngine.Indexing;

namespace VeltaZa.Backend.FileSystem.Setup;

/// <summary>
/// A file of a source folder as the index setup reads it: the record the index maps into a document, and the file the
/// content provider reads its text from (by the file type of its extension).
/// </summary>
internal class SourceFile : ILuceneRecord, IFileInfo
{
    private readonly FileInfo _file;

    public SourceFile(FileInfo file)
    {
        _file = file;
        FileType = GetFileType(file.Extension);
    }

    public string Id => null;

    public string Name => _file.Name;

    public string Directory => _file.DirectoryName;

    public string Extension => string.IsNullOrEmpty(_file.Extension) ? null : _file.Extension.ToLowerInvariant();

    public FileType FileType { get; }

    public long Size => _file.Length;

    public DateTime CreatedAtUtc => _file.CreationTimeUtc;

    public DateTime LastWriteAtUtc => _file.LastWriteTimeUtc;

    public DateTime LastAccessAtUtc => _file.LastAccessTimeUtc;

    public string GetFullName() => _file.FullName;

    public FileSystemInfo GetPhysicalFileInfo() => _file;

    /// <summary>The file type the content provider reads for an extension; <see cref="FileType.Other"/> when it reads none.</summary>
    public static FileType GetFileType(string extension)
    {
        switch (extension?.ToLowerInvariant())
        {
            case ".txt":
                return FileType.Txt;
            case ".rtf":
                return FileType.Rtf;
            case ".htm":
            case ".html":
                return FileType.Htm;
            case ".doc":
                return FileType.Doc;
            case ".docx":
                return FileType.Docx;
            case ".wps":
                return FileType.Wps;
            case ".ppt":
                return FileType.Ppt;
            case ".pptx":
                return FileType.Pptx;
            case ".pdf":
                return FileType.Pdf;
            case ".md":
                return FileType.Text;
            default:
                return FileType.Other;
        }
    }
}
