/*
 * Turns search hits into file results by loading file metadata in one batch, resolving each hit's
 * text chunk through a cache that lives for one call, and turning the chunk's tags into the
 * result's tags and fallback evidence. Results keep the order of the hits, minus hits whose file
 * is not found.
 */
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.FileSearch.Snapshot;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.App.Services;

/// <summary>
/// 将检索命中映射为最终结果：
/// 1. 批量加载命中文件的元数据，未找到的文件跳过；
/// 2. 按 fileId 解析对应的文本块（优先使用词法文档 Id），结果按文件缓存；
/// 3. 附加文本块的标签与摘要。
/// </summary>
internal class SnapshotResultMapper : ISnapshotResultMapper
{
    private readonly ISnapshotFileMetadataRepository _fileMetaRepo;
    private readonly ISnapshotChunkStore _chunkStore;

    public SnapshotResultMapper(
        ISnapshotFileMetadataRepository fileMetaRepo,
        ISnapshotChunkStore chunkStore)
    {
        _fileMetaRepo = fileMetaRepo;
        _chunkStore = chunkStore;
    }

    public async Task<FileSearchResult[]> MapAsync(SearchResultItem[] hits)
    {
        if (hits.Length == 0)
            return Array.Empty<FileSearchResult>();

        // Step 1: 批量加载文件元数据
        var files = await _fileMetaRepo.FindByIdsAsync(hits.Select(h => h.FileId));
        // File ids match case-insensitively, so a hit id that differs only in case still finds its
        // file.
        var filesById = files.ToDictionary(f => f.Id, StringComparer.OrdinalIgnoreCase);

        // This cache also stores null, so a file with no chunk is looked up once rather than once
        // per hit.
        var chunkCache = new Dictionary<string, ChunkRef?>(StringComparer.OrdinalIgnoreCase);
        var results = new List<FileSearchResult>(hits.Length);

        foreach (var hit in hits)
        {
            if (!filesById.TryGetValue(hit.FileId, out var file)) continue;

            // Step 2: 解析文本块并读取标签
            var chunk = ResolveChunk(hit, chunkCache);
            // Without a chunk, tags stay null, and that null also reaches the evidence fallback
            // below.
            TagScore[]? tags = chunk.HasValue
                ? _chunkStore.GetTags(chunk.Value.Id)
                    .Select(t => new TagScore(t.Tag, t.Ratio))
                    .ToArray()
                : null;

            // Step 3: 组装结果
            var document = new FileDocumentDto(
                file.Name,
                file.Directory,
                file.Path,
                hit.ContentExcerpt,
                hit.ContentExcerpt == null ? FileContentFlags.None : FileContentFlags.ContentExcerpt,
                null,
                tags)
            {
                Evidences = hit.Evidences ?? SearchEvidence.FromTags(tags)
            };

            // A hit with no source is labelled "Index". When a chunk was found, its id replaces
            // the hit's own document id.
            results.Add(new FileSearchResult(file, document, hit.From ?? "Index", hit.Score)
            {
                LexicalDocumentId = chunk.HasValue ? chunk.Value.Id : hit.LexicalDocumentId
            });
        }

        return results.ToArray();
    }

    /// <summary>
    /// 解析命中对应的文本块：有词法文档 Id 时按 Id 查找，否则按 fileId 查找。
    /// 结果按 fileId 缓存。
    /// </summary>
    private ChunkRef? ResolveChunk(SearchResultItem hit, Dictionary<string, ChunkRef?> cache)
    {
        // The cache is keyed by fileId alone, so later hits on the same file reuse the chunk
        // resolved for the first hit.
        if (cache.TryGetValue(hit.FileId, out var cached))
            return cached;

        var documentId = hit.LexicalDocumentId;
        var chunk = documentId.HasValue
            ? _chunkStore.FindById(documentId.GetValueOrDefault())
            : _chunkStore.FindByFileId(hit.FileId);

        cache[hit.FileId] = chunk;
        return chunk;
    }
}
