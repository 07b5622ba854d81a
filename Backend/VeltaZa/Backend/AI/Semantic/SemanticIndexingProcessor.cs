using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using VeltaZa.Backend.FileSearch.Semantic.Embedding;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.FileSystem.FileChange;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// The semantic side of the index setup and of the change processor: each indexed file (a file row of tz_FileSystem) has
/// the text spans its source's splitters cut (its name; its text) embedded by the semantic model and written by the text
/// span indexer under the file's row id; a created or changed file is embedded again, a deleted one's spans go, and a
/// removed source's. Nothing is embedded while the semantic model is not there (<see cref="SemanticModelFiles"/>: its
/// folder, or the v1.zip it is restored from). A source whose options do not set file semantics gets them on the file name
/// and text.
/// </summary>
internal class SemanticIndexingProcessor(
    SemanticModelFiles modelFiles,
    ITextEmbeddingGenerator generator,
    ITextSpanIndexer<VeltaZa.AI.Semantic.FileSystem> indexer,
    TextSpanEmbeddingStore<VeltaZa.AI.Semantic.FileSystem> store,
    ISemanticSplitterFactory[] splitters,
    FileSystemSourceIndexer files,
    ISessionFactory sessionFactory,
    ILogger<SemanticIndexingProcessor> logger)
{
    private static readonly SemanticSplitOptions SplitOptions = new(32);

    public bool IsAvailable => modelFiles.IsComplete() || File.Exists(modelFiles.ArchivePath);

    /// <summary>Embeds the files of the source (after its setup wrote them into tz_FileSystem).</summary>
    public async Task IndexSourceAsync(FileSystemSource source, CancellationToken cancellationToken)
    {
        if (!IsAvailable)
        {
            return;
        }

        await indexer.DeleteSourcesAsync(source.Id);
        await IndexFilesAsync(source, null, cancellationToken);
    }

    /// <summary>Applies changes (after tz_FileSystem took them): the spans of a changed path and under it go, what is there now is embedded.</summary>
    public async Task ApplyAsync(IReadOnlyList<FileSystemChangeItem> changes)
    {
        if (!IsAvailable)
        {
            return;
        }

        foreach (var change in changes.Where(x => x.Entry != null))
        {
            await store.DeletePathsAsync([change.Key]);
            var path = change.Context == FileSystemChangeType.Renamed ? change.Name : change.Context == FileSystemChangeType.Deleted ? null : change.Key;
            if (path != null)
            {
                await IndexFilesAsync(change.Entry, path, CancellationToken.None);
            }
        }
    }

    public Task RemoveSourceAsync(string sourceId) => indexer.DeleteSourcesAsync(sourceId);

    private async Task IndexFilesAsync(FileSystemSource source, string path, CancellationToken cancellationToken)
    {
        var descriptor = ToDescriptor(source);
        var active = splitters.Select(factory => factory.Create(descriptor)).Where(splitter => splitter != null).OrderBy(splitter => splitter.Priority).ToArray();
        if (active.Length == 0)
        {
            return;
        }

        foreach (var file in ReadFiles(source.Id, path))
        {
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                await IndexFileAsync(file, descriptor, active);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Semantic indexing of '{Path}' failed: {Message}", file.Path, ex.Message);
            }
        }
    }

    private async Task IndexFileAsync(VeltaZa.AI.Semantic.FileSystem file, FileSystemSourceDescriptor descriptor, ISemanticSplitter[] active)
    {
        var item = new IndexedFileItem
        {
            Id = file.Id, Name = file.Name, Path = file.Path, Directory = Path.GetDirectoryName(file.Path), Extension = file.Extension, SourceId = file.SourceId
        };
        using var metadata = new FileResolveMetadata();
        var artifact = new FileResolveArtifact { Content = await files.ReadContentAsync(new SourceFile(new FileInfo(file.Path))), Metadata = metadata };
        var spans = new List<TextSpanEmbedding>();
        foreach (var splitter in active)
        {
            foreach (var batch in splitter.Split(SplitOptions, artifact, item, descriptor).Batches)
            {
                var vectors = await generator.GenerateAsync(batch.Fragments.Select(fragment => fragment.Text).ToArray());
                for (var i = 0; i < vectors.Length; i++)
                {
                    var sequence = batch.Index + i;
                    spans.Add(new TextSpanEmbedding(file.Id + "_sp_" + sequence, file.Path, sequence, file.Id, file.SourceId, batch.Fragments[i].Text,
                        vectors[i], file.Extension));
                }
            }
        }

        await indexer.IndexAsync(new TextSpanBatch([file.Id], spans));
    }

    // the rows of the source's files (at the path and under it when one is given)
    private List<VeltaZa.AI.Semantic.FileSystem> ReadFiles(string sourceId, string path)
    {
        using var session = sessionFactory.OpenStatelessSession();
        var query = session.CreateSQLQuery("select \"Id\", \"Path\", \"Name\", \"Extension\" from \"tz_FileSystem\" where \"SourceId\" = :sourceId"
                                           + (path == null ? "" : " and (\"Path\" = :path or starts_with(\"Path\", :prefix))"))
            .SetParameter("sourceId", sourceId);
        if (path != null)
        {
            query.SetParameter("path", path).SetParameter("prefix", path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
        }

        return query.List<object[]>().Select(row => new VeltaZa.AI.Semantic.FileSystem
        {
            Id = (string)row[0], Path = (string)row[1], Name = (string)row[2], Extension = (string)row[3], SourceId = sourceId
        }).Where(file => File.Exists(file.Path)).ToList();
    }

    // what the splitters ask of the source's options; file semantics left unset are on for the name and the text
    private static FileSystemSourceDescriptor ToDescriptor(FileSystemSource source)
    {
        var options = source.ContentResolveOptions;
        return new FileSystemSourceDescriptor
        {
            Id = source.Id,
            Directory = source.Directory,
            ContentResolveOptions = new FileResolveContentOptions
            {
                ImageRecognition = options?.ImageRecognition is { Enabled: true } ? new ImageRecognitionResolveOptions { Enabled = true } : null,
                FileSemantic = options?.FileSemantic is { } semantic
                    ? new FileSemanticResolveOptions { Enabled = semantic.Enabled, Name = semantic.Name, Content = semantic.Content }
                    : new FileSemanticResolveOptions { Enabled = true, Name = true, Content = true }
            }
        };
    }
}
