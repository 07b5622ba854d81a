/*
 * Resolves the text content of a file-system item from a PDF text provider, from content stored in
 * the search index, or by extracting it from disk. Every public overload, whether it starts from a
 * path item, an index hit or a resolution input, ends in the ResolveContent overload that takes a
 * ResolutionInput and options. That method tries the stored sources first unless the caller's
 * options disable caching. It then checks that the file exists and passes the size filter before
 * extracting, and any extraction exception becomes an error status.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Lucene.Net.Index;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Common;

namespace VeltaZa.Backend.FileSystem;

internal class FileSystemFileContentIndexItemRetriever(
    IFileContentExtractor contentExtractor,
    IFileSystemIndex fileSystemIndex,
    IFileSystemIService fileSystemIService,
    IFileSystemFileUnitOfWorkFactory fileSystemFileUnitOfWorkFactory,
    IFileSystemItemService fileSystemItemService,
    ILogger<FileSystemFileContentIndexItemRetriever> logger,
    IPdfTextContentProvider? pdfTextContentProvider = null)
{
    public Task<string?> ResolveContent(PathIndexItem indexItem)
        => ResolveContent(new ResolutionInput(indexItem));

    /// <summary>
    /// Both a null and an empty resolved value come back as null, and the result status is dropped,
    /// so callers cannot tell a failure from an empty file.
    /// </summary>
    public async Task<string?> ResolveContent(ResolutionInput indexItem)
    {
        var resolvedContent = await GetFileContentSummary(indexItem);

        return string.IsNullOrEmpty(resolvedContent.ResolvedValue) ? null : resolvedContent.ResolvedValue;
    }

    public Task<ResolutionResult> GetFileContentSummary(PathIndexItem indexItem)
        => GetFileContentSummary(new ResolutionInput(indexItem));

    public async Task<ResolutionResult> GetFileContentSummary(ResolutionInput indexItem)
    {
        // These options set IgnoreCache, so the summary never reads the PDF provider or stored
        // index content and always extracts from disk.
        var content = await ResolveContent(indexItem, new ContentResolveOptions()
        {
            UseOcr = true,
            IgnoreCache = true,
            StripEmptyLines = true,
            ResolveOnlyReadableText = true,
        });

        return content;
    }

    public async Task<ResolutionResult> ResolveContent(IndexHit hit, ContentResolveOptions? options)
    {
        var item = await fileSystemItemService.GetItem(hit.Path, null);

        // An item that can no longer be found at the hit's path gives NONE; the document is
        // fetched only when the hit carries a document id.
        if (item is null) return new ResolutionResult(ResolutionResultStatus.NONE);

        IndexDocument? document = null;

        var docId = hit.DocId;

        if (docId.HasValue)
        {
            document = fileSystemIndex.GetDocument(docId.Value);
        }

        return await ResolveContent(new IndexedResolutionInput(item, document), options);
    }

    public async Task<ResolutionResult> ResolveContent(PathIndexItem indexItem, ContentResolveOptions? options = default)
    {
        IndexDocument? document = null;

        // Items that are not indexed pass a null document, and the main overload may then look the
        // document up by Id.
        if (IndexItemExtensions.IsIndexed(indexItem))
        {
            document = fileSystemIndex.FindDocument(indexItem.Id);
        }

        return await ResolveContent(new IndexedResolutionInput(indexItem, document), options);
    }

    public async Task<ResolutionResult> ResolveContent(ResolutionInput indexItem, ContentResolveOptions? options = default)
    {
        FileSystemFile? file = null;

        // Directories are rejected before any file record is looked up.
        if (indexItem.Item.FileType == FileType.Directory) return new ResolutionResult(ResolutionResultStatus.ERROR_NOT_ABLE_TO_EXTRACT_CONTENT);

        file = fileSystemIService.GetFileSystemFileByPath(indexItem.Path, false);

        // Explicit options take precedence over the file's own options, which take precedence over
        // the defaults. The cache check below reads only the caller's argument, so passing null
        // options leaves the cached paths enabled.
        var resolveOptions = options ?? file?.ContentResolveOptions ?? ContentResolveOptions.Default;

        if (file is not null && options?.IgnoreCache != true && FileSystemUtilities.IsContentIndexable(file))
        {
            if (pdfTextContentProvider is not null && FileSystemUtilities.IsPdfFile(file))
            {
                // The reader is disposed after reading; if the provider returns null, lookup falls
                // through to the stored index content.
                using (var reader = await pdfTextContentProvider.GetTextReader(new ResolutionInput(indexItem.Item)))
                {
                    if (reader is not null)
                    {
                        return new ResolutionResult(ResolutionResultStatus.RESOLVED, reader.ReadToEnd());
                    }
                }
            }

            // If the input carries no document, or that document is null, the document is looked
            // up again by Id.
            var document = (indexItem as IndexedResolutionInput)?.Document ?? fileSystemIndex.FindDocument(indexItem.Id);

            if (document.HasValue && GetStoredContent(document.Value, "Content") is { } storedContent)
            {
                return storedContent;
            }
        }

        var fileInfo = ResolutionInputExtensions.ToFileInfo(indexItem);

        var pathInfo = fileInfo.PathInfo;

        // The path must exist and be a regular file; a directory path fails the FileInfo pattern.
        if (pathInfo is null || !pathInfo.Exists || pathInfo is not FileInfo filePathInfo)
        {
            return new ResolutionResult(ResolutionResultStatus.ERROR_NOT_ABLE_TO_EXTRACT_CONTENT);
        }

        // The size limit applies only when it is set and positive. For example, with a limit of
        // 1000 a 1500-byte file is rejected, while a limit of 0 means no limit.
        if (resolveOptions.FileSizeFilter is { SkipGreaterThan: { } skipGreaterThen } && skipGreaterThen > 0)
        {
            if (filePathInfo.Length > skipGreaterThen)
            {
                return new ResolutionResult(ResolutionResultStatus.ERROR_NOT_ABLE_TO_EXTRACT_CONTENT);
            }
        }

        try
        {
            // The content type is known only when a file record was found; otherwise extraction
            // receives Unknown.
            var contentType = (file is null ? null : FileSystemUtilities.GetContentType(file)) ?? ContentType.Unknown;

            var content = await contentExtractor.ExtractContent(new ContentExtractionRequest(contentType, resolveOptions, fileInfo, file?.Id, null, null));

            return new ResolutionResult(ResolutionResultStatus.RESOLVED, content);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Resolve File Content Error: {Path} : {Message}", indexItem.Path, e.Message);

            return new ResolutionResult(ResolutionResultStatus.ERROR_NOT_ABLE_TO_EXTRACT_CONTENT);
        }
    }

    private ResolutionResult? GetStoredContent(IndexDocument document, string fieldName)
    {
        // The stored field is tried first, then the field text is read through the index reader
        // for the same doc id. An empty result returns null, so the caller continues on to
        // extraction.
        string? content = document.Document.Get(fieldName)
            ?? LuceneUtilities.GetFieldText(document.DocId, (IndexReader)fileSystemIndex.GetSearcher().GetIndexReader(), fieldName);

        if (string.IsNullOrEmpty(content)) return null;

        return new ResolutionResult(ResolutionResultStatus.RESOLVED, content);
    }
}
