using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lucene.Net.Documents;
using Study.SearchEngine.Indexing;
using VeltaZa.AI;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem.Setup;

/// <summary>
/// The resolve providers (<see cref="IResolveProviderFactory"/>) of one source for the index setup and the change
/// processor: each file is handed to them before its document is written, and the fields of what they found
/// (<see cref="IIndexDocumentPart"/>, e.g. the image tags) go into the document.
/// </summary>
internal class SourceResolveProviders
{
    private readonly ResolveProviderBase<IndexedFile, string>[] _providers;

    public SourceResolveProviders(IEnumerable<IResolveProviderFactory> factories, FileSystemSource source)
    {
        var descriptor = ToDescriptor(source);
        _providers = factories.Select(factory => factory.Create(descriptor)).Where(provider => provider != null).ToArray();
    }

    public async Task ResolveAsync(SourceFile file, Document document)
    {
        if (_providers.Length == 0)
        {
            return;
        }

        using var metadata = new FileResolveMetadata();
        var indexed = new IndexedFile
        {
            Id = FileRecordUtility.GetId(file), Name = file.Name, Directory = file.Directory, Extension = file.Extension,
            Path = file.GetFullName(), Size = file.Size, LastWriteAtUtc = file.LastWriteAtUtc, LastAccessAtUtc = file.LastAccessAtUtc
        };
        var batch = new FileResolveBatch<IndexedFile, string>(new[] { new FileResolvePreparedResult<IndexedFile, string>(indexed, new FileResolveArtifact { Metadata = metadata }) });
        foreach (var provider in _providers)
        {
            await provider.ResolveAsync(batch);
        }

        MetadataFieldWriter.AddFields(metadata, document);
    }

    /// <summary>The source as the resolve providers read it: its folder and its content resolve options.</summary>
    internal static FileSystemSourceDescriptor ToDescriptor(FileSystemSource source)
    {
        var options = source.ContentResolveOptions;
        var image = options?.ImageRecognition;
        return new FileSystemSourceDescriptor
        {
            Id = source.Id,
            Directory = source.Directory,
            ContentResolveOptions = new FileResolveContentOptions
            {
                UseOcr = options?.UseOcr ?? false,
                ExtractArchiveInnerFileName = options?.ExtractArchiveInnerFileName ?? false,
                ExtractArchiveInnerFileContent = options?.ExtractArchiveInnerFileContent ?? false,
                ImageRecognition = image == null ? null : new ImageRecognitionResolveOptions
                {
                    Enabled = image.Enabled,
                    Threshold = image.Threshold,
                    ModelTypes = image.ModelTypes?.Select(model => TagModel.Create(model.ModelType)).ToArray()
                }
            }
        };
    }
}
