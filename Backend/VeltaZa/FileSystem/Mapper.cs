/*
 * Converts file system domain objects and stored source entities into the contract types used by
 * resolve pipelines and checks, all as extension methods. Source descriptors combine a source's
 * indexing analyze level with its converted content resolve options. The pipeline context
 * overloads pair such a descriptor with a second conversion of the entity's options. Change events
 * translate their change type into the matching contract kind before copying paths and the file
 * id.
 */
using System;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.FileSystem;

internal static class ContentResolveMapper
{
    /// <summary>
    /// The resulting item has no source id, and callers must set SourceId themselves if they need
    /// it. The file-based ToPipelineContext overload reads that SourceId only when the entity has
    /// no id.
    /// </summary>
    public static IndexedFileItem ToIndexFileItem(this FileObject o)
    {
        return new IndexedFileItem()
        {
            Id = o.Id,
            Name = o.Name,
            Path = o.Path,
            Directory = o.Directory,
            Extension = o.Extension,
            SourceId = null,
        };
    }

    public static FileSystemSourceDescriptor ToContract(this FileSystemSource source)
    {
        return new FileSystemSourceDescriptor
        {
            Id = source.Id,
            Directory = source.Directory,
            AnalyzeLevel = source.IndexingOptions.AnalyzeLevel,
            ContentResolveOptions = source.ContentResolveOptions.ToContract()
        };
    }

    /// <summary>
    /// Top-level flags are copied directly. Each nested recognition or semantic block is rebuilt
    /// only when present, so a null block in the DTO stays null in the contract instead of becoming
    /// a disabled default.
    /// </summary>
    public static FileResolveContentOptions ToContract(this FileResolveContentOptionsDto value)
    {
        var result = new FileResolveContentOptions
        {
            UseOcr = value.UseOcr,
            ExtractArchiveInnerFileName = value.ExtractArchiveInnerFileName,
            ExtractArchiveInnerFileContent = value.ExtractArchiveInnerFileContent,
            ImageRecognition = value.ImageRecognition is null
                ? null
                : new ImageRecognitionResolveOptions
                {
                    Enabled = value.ImageRecognition.Enabled,
                    Threshold = value.ImageRecognition.Threshold,
                    ModelTypes = value.ImageRecognition.ModelTypes
                },
            FaceRecognition = value.FaceRecognition is null
                ? null
                : new FaceRecognitionResolveOptions
                {
                    Enabled = value.FaceRecognition.Enabled,
                    DetectionThreshold = value.FaceRecognition.DetectionThreshold,
                    ModelTypes = value.FaceRecognition.ModelTypes
                },
            FileSemantic = value.FileSemantic is null
                ? null
                : new FileSemanticResolveOptions
                {
                    Enabled = value.FileSemantic.Enabled,
                    Name = value.FileSemantic.Name,
                    Content = value.FileSemantic.Content
                },
        };

        return result;
    }

    /// <summary>
    /// The descriptor here comes from the domain source, including its AnalyzeLevel and options,
    /// while the context-level options come from the entity.
    /// </summary>
    public static FileResolvePipelineContext ToPipelineContext(
        this FileSystemSourceEntity source,
        FileSystemSource fileSource)
    {
        return new FileResolvePipelineContext
        {
            Source = fileSource.ToContract(),
            ContentResolveOptions = source.ContentResolveOptions.ToContract()
        };
    }

    public static FileResolvePipelineContext ToPipelineContext(this FileSystemSourceEntity source, FileSystemSourceDescriptor sourceDescriptor)
    {
        return new FileResolvePipelineContext
        {
            Source = sourceDescriptor,
            ContentResolveOptions = source.ContentResolveOptions.ToContract()
        };
    }

    /// <summary>
    /// Builds the descriptor from the entity and the file when no domain source is at hand. Id
    /// prefers the entity id, then the file's SourceId, else empty: a null entity id with SourceId
    /// "s1" gives "s1", and both null give an empty string. Directory is the file's directory, not
    /// a source root. The entity options are converted in two separate calls, one for the
    /// descriptor and one for the context.
    /// </summary>
    public static FileResolvePipelineContext ToPipelineContext(
        this FileSystemSourceEntity source,
        IndexedFileItem file)
    {
        return new FileResolvePipelineContext
        {
            Source = new FileSystemSourceDescriptor
            {
                Id = source.Id ?? file.SourceId ?? string.Empty,
                Directory = file.Directory ?? string.Empty,
                AnalyzeLevel = source.IndexingOptions.AnalyzeLevel,
                ContentResolveOptions = source.ContentResolveOptions.ToContract()
            },
            ContentResolveOptions = source.ContentResolveOptions.ToContract()
        };
    }

    /// <summary>
    /// ResolveContent runs here at mapping time, and its result is stored in the artifact.
    /// </summary>
    public static FileResolveArtifact ToContract<T>(this FileResolveContentOptions<T> value)
        where T : FileObject
    {
        return new FileResolveArtifact
        {
            Content = value.ResolveContent(),
            Metadata = value.Metadata
        };
    }

    public static FileSystemChangeContext ToContract(
        this FileSystemChangeEvent value,
        FileSystemSource source)
    {
        FileSystemChangeKind changeKind;
        // Each known change type maps to the kind of the same name. Any other value throws
        // ArgumentOutOfRangeException, so a new change type must be added here before its events
        // can be mapped.
        switch (value.ResolvedContent.Value.ChangeType)
        {
            case FileSystemChangeType.Created:
                changeKind = FileSystemChangeKind.Created;
                break;
            case FileSystemChangeType.Deleted:
                changeKind = FileSystemChangeKind.Deleted;
                break;
            case FileSystemChangeType.Modified:
                changeKind = FileSystemChangeKind.Modified;
                break;
            case FileSystemChangeType.Renamed:
                changeKind = FileSystemChangeKind.Renamed;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        var result = new FileSystemChangeContext
        {
            Source = source.ToContract(),
            ChangeType = changeKind,
            Path = value.Path,
            NewPath = value.ResolvedContent.Value.NewPath,
            FileId = value.ResolvedContent.Value.FileId
        };

        return result;
    }

    public static SourceOperateCheckContext ToContract(this SourceOperateContext args)
    {
        // The check context carries only the descriptor of the source returned by GetSource.
        return new SourceOperateCheckContext { Source = args.GetSource().ToContract() };
    }
}
