using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lucene.Net.Index;
using Lucene.Net.Search;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.FileSystem.FileChange;
using Microsoft.Extensions.Logging;
using Study.SearchEngine;
using Study.SearchEngine.Indexing;
using VeltaZa.eval;
using VeltaZa.Backend.FileSystem.Eval;

namespace VeltaZa.Backend.FileSystem.Setup;

/// <summary>
/// Writes a source folder into the file index (the writer host IndexWriterHost): every file under the folder becomes one
/// document (<see cref="FileMapping"/>: Id, SourceId, Name, Directory, Path, Extension, dates, size) with the text the
/// content provider reads from it, and the fields the source's resolve providers add (e.g. the image tags); the source's
/// earlier documents are replaced. Removing a source deletes its documents.
/// </summary>
internal class FileSystemSourceIndexer
{
    private const int CommitBatchSize = 1000;

    private readonly IndexWriterHost _index;
    private readonly DefaultFileContentProvider _contentProvider;
    private readonly ILogger<FileSystemSourceIndexer> _logger;
    private readonly IEnumerable<IResolveProviderFactory> _providerFactories;
    private readonly FileSystemChangeIgnoreRules _ignore;
    private readonly FileSystemFilterStore _filters;

    public FileSystemSourceIndexer(IndexWriterHost index, DefaultFileContentProvider contentProvider, ILogger<FileSystemSourceIndexer> logger,
        IEnumerable<IResolveProviderFactory> providerFactories = null, FileSystemChangeIgnoreRules ignore = null, FileSystemFilterStore filters = null)
    {
        _filters = filters;
        _index = index;
        _contentProvider = contentProvider;
        _logger = logger;
        _providerFactories = providerFactories ?? Array.Empty<IResolveProviderFactory>();
        _ignore = ignore;
    }

    /// <summary>Indexes the files of the source's folder; returns how many files were written.</summary>
    public async Task<int> IndexAsync(FileSystemSource source, CancellationToken cancellationToken = default)
    {
        if (!Directory.Exists(source.Directory))
        {
            throw new DirectoryNotFoundException(string.Format("文件夹 '{0}' 不存在", source.Directory));
        }

        var writer = _index.Writer;
        var options = IndexingFieldOptions.Default;
        var version = new IndexVersion(source.IndexVersion);
        writer.DeleteDocuments(new Term("SourceId", source.Id));

        var count = 0;
        var providers = new SourceResolveProviders(_providerFactories, source);
        foreach (var info in EnumerateFiles(source.Directory))
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (IsExcludedBySource(source.Id, info))
            {
                continue;
            }

            var file = new SourceFile(info);
            var content = await ReadContentAsync(file);
            var mapped = FileMapping.Map(new FileSystemRecord<SourceFile>(file, source.Id, options, content), version, source.IndexingOptions);
            await providers.ResolveAsync(file, mapped.Document);
            writer.UpdateDocument(new Term("Id", FileRecordUtility.GetId(file)), mapped.Document);
            count++;
            if (count % CommitBatchSize == 0)
            {
                await CommitAsync("SetupBatch", source.Directory);
            }
        }

        await CommitAsync("SetupDone", source.Directory);
        _logger.LogInformation("Indexed {FileCount} files of source {SourceId}: {Directory}", count, source.Id, source.Directory);
        return count;
    }

    /// <summary>
    /// Applies changes of the sources' folders to the index: a created or modified file is written again, a deleted path
    /// (a file or a folder with its files) leaves the index, a renamed one leaves it under its old path and comes in under
    /// its new one.
    /// </summary>
    public async Task ApplyAsync(IReadOnlyList<FileSystemChangeItem> changes)
    {
        var writer = _index.Writer;
        foreach (var change in changes)
        {
            if (change.Context is FileSystemChangeType.Deleted or FileSystemChangeType.Renamed)
            {
                writer.DeleteDocuments(new Term("Id", change.Key));
                writer.DeleteDocuments(new PrefixQuery(new Term("Id", change.Key.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)));
            }

            var path = change.Context == FileSystemChangeType.Renamed ? change.Name : change.Context == FileSystemChangeType.Deleted ? null : change.Key;
            if (path != null && change.Entry != null)
            {
                var files = Directory.Exists(path) ? EnumerateFiles(path) : File.Exists(path) ? new[] { new FileInfo(path) } : Array.Empty<FileInfo>();
                var providers = new SourceResolveProviders(_providerFactories, change.Entry);
                foreach (var info in files.Where(info => !IsExcludedBySource(change.Entry.Id, info)))
                {
                    var file = new SourceFile(info);
                    var content = await ReadContentAsync(file);
                    var mapped = FileMapping.Map(new FileSystemRecord<SourceFile>(file, change.Entry.Id, IndexingFieldOptions.Default, content),
                        new IndexVersion(change.Entry.IndexVersion), change.Entry.IndexingOptions);
                    await providers.ResolveAsync(file, mapped.Document);
                    writer.UpdateDocument(new Term("Id", FileRecordUtility.GetId(file)), mapped.Document);
                }
            }
        }

        await CommitAsync("ApplyChanges", changes.Count.ToString());
    }

    /// <summary>Deletes the documents of the source from the index.</summary>
    public async Task RemoveAsync(FileSystemSource source)
    {
        _index.Writer.DeleteDocuments(new Term("SourceId", source.Id));
        await CommitAsync("DeleteBySourceId", source.Id);
    }

    private Task CommitAsync(string name, string detail)
    {
        return _index.RunAsync(new IndexWriteRequest(name, detail), new IndexWriteOptions { TriggerMerge = true, ApplyAllDeletes = true, Commit = true });
    }

    internal async Task<string> ReadContentAsync(SourceFile file)
    {
        if (file.FileType == FileType.Other)
        {
            return null;
        }

        try
        {
            return await _contentProvider.ReadTextAsync(new FileContentRequately(file));
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to read the content of '{Path}': {Message}", file.GetFullName(), ex.Message);
            return null;
        }
    }

    // a file the source's own ignore rules (tz_FileSystemIgnore rows of its SourceId, e.g. its excluded extensions) leave out
    private bool IsExcludedBySource(string sourceId, FileInfo info) =>
        _filters?.GetSourceFilters() is { } sourceFilters && sourceFilters.TryGetValue(sourceId, out var filters)
        && FilterExtensions.b(new FilterEntry(info), filters) == FilterResult.eval_c;

    // the files the index takes: what the watchers' ignore rules (FileSystemChangeIgnoreRules) leave out, a folder with all under it, stays out
    private IEnumerable<FileInfo> EnumerateFiles(string directory) => Enumerate(directory, _ignore).OfType<FileInfo>();

    /// <summary>The files and folders under the folder that the index takes (hidden, system and linked ones are left out).</summary>
    internal static IEnumerable<FileSystemInfo> Enumerate(string directory, FileSystemChangeIgnoreRules ignore = null)
    {
        var options = new EnumerationOptions
        {
            RecurseSubdirectories = true,
            IgnoreInaccessible = true,
            AttributesToSkip = FileAttributes.Hidden | FileAttributes.System | FileAttributes.ReparsePoint
        };
        if (ignore == null)
        {
            return new DirectoryInfo(directory).EnumerateFileSystemInfos("*", options);
        }

        return new System.IO.Enumeration.FileSystemEnumerable<FileSystemInfo>(directory, (ref System.IO.Enumeration.FileSystemEntry entry) => entry.ToFileSystemInfo(), options)
        {
            ShouldIncludePredicate = (ref System.IO.Enumeration.FileSystemEntry entry) => !ignore.IsIgnored(FileSystemChangeType.Created, entry.ToFullPath(), entry.ToFileSystemInfo()),
            ShouldRecursePredicate = (ref System.IO.Enumeration.FileSystemEntry entry) => !ignore.IsIgnored(FileSystemChangeType.Created, entry.ToFullPath(), entry.ToFileSystemInfo())
        };
    }
}
