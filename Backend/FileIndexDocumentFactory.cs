using System.IO;
using Study.SearchEngine;
using Study.SearchEngine.Indexing;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa;

/// <summary>
/// Makes a file's index document as the index setup does (<see cref="FileMapping"/>): the file at the row's path, with
/// the text read from it, under its source.
/// </summary>
internal static class FileIndexDocumentFactory
{
    public static FileIndexDocument<T> a<T>(T item, FileIndexingProperties property, string text) where T : IFileObject
    {
        var source = property.Source;
        var file = new SourceFile(new FileInfo(item.Path));
        var mapped = FileMapping.Map(new FileSystemRecord<SourceFile>(file, source?.Id, IndexingFieldOptions.Default, text),
            new IndexVersion(source?.IndexVersion ?? 0), source?.IndexingOptions);
        return new FileIndexDocument<T>(item, mapped.Document);
    }
}
