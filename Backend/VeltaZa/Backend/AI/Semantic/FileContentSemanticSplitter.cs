/*
 * Splits a file's resolved text content into fragments and groups them into batches for embedding.
 * When the source's options allow content semantics, the factory method hands back this same
 * instance. Each batch carries a callback that turns the returned embeddings into numbered
 * payloads.
 */
using System.Collections.Generic;
using System.Linq;
using Priravio.Text.Split;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic;

internal class FileContentSemanticSplitter : ISemanticSplitter, ISemanticSplitterFactory {
    public int Priority {
        get {
            // This ranks above the file-name splitter's 0.
            return 1000;
        }
    }
    public ISemanticSplitter? Create(FileSystemSourceDescriptor source) {
        if (source.ContentResolveOptions.CanFileContentSemantic()) {
            return this;
        }
        return null;
    }
    public SemanticSplitResult Split(SemanticSplitOptions options, FileResolveArtifact artifact, IndexedFileItem item, FileSystemSourceDescriptor source) {
        var content = artifact.Content;
        if (content == null || content.Length <= 0 || string.IsNullOrWhiteSpace(content)) {
            return SemanticSplitResult.Empty;
        }
        var fragments = TextSplitUtility.Split(content, SplitOption.Default).Select((StringFragment fragment) => new SemanticTextFragment {
            Text = fragment.Text
        }).ToArray();
        // The counts are the fragment total and the character total. Batches come from an
        // iterator, so they are sliced only when the result's batches are enumerated.
        return new SemanticSplitResult(fragments.Length, content.Length, CreateBatches(options, fragments));
    }
    private static IEnumerable<SemanticChunkBatch> CreateBatches(SemanticSplitOptions options, SemanticTextFragment[] fragments) {
        for (var start = 0; start < fragments.Length; start += options.GetBatchSize()) {
            var batch = fragments.Skip(start).Take(options.GetBatchSize()).ToArray();
            if (batch.Length == 0) {
                continue;
            }
            // Payload numbering starts at 1000 plus the fragment offset. For example, with a batch
            // size of 16 the second batch has start 16 and index 1016, and its fragments are
            // numbered 1016 to 1031.
            var index = 1000 + start;
            yield return new SemanticChunkBatch {
                Index = index,
                Fragments = batch,
                CreateResults = (IReadOnlyList<float[]> embeddings) => {
                    var results = new List<SemanticEmbedPayload>(embeddings.Count);
                    // Embeddings are paired by position with the batch's fragments, so the i-th
                    // vector must belong to the i-th fragment.
                    for (var i = 0; i < embeddings.Count; i++) {
                        results.Add(SemanticEmbedPayloadFactory.Create(index + i, batch[i].Text, embeddings[i]));
                    }
                    return results;
                }
            };
        }
    }
}
