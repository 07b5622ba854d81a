/*
 * Turns an indexed item's name into a single embedding fragment when the source's options allow
 * file-name semantics.
 */
using System.Collections.Generic;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic;

internal class FileNameSemanticSplitter : ISemanticSplitter, ISemanticSplitterFactory {
    public int Priority {
        get {
            return 0;
        }
    }
    public ISemanticSplitter? Create(FileSystemSourceDescriptor source) {
        if (!source.ContentResolveOptions.CanFileNameSemantic()) {
            return null;
        }
        return this;
    }
    public SemanticSplitResult Split(SemanticSplitOptions options, FileResolveArtifact artifact, IndexedFileItem item, FileSystemSourceDescriptor source) {
        var name = item.Name;
        // The whole name forms one batch with index 1, and its reported length is the name's
        // character count. The callback reads only the first embedding and numbers its payload 1,
        // below the 1000 base that the content splitter uses.
        return new SemanticSplitResult(1, name.Length, new SingleItemList<SemanticChunkBatch>(new SemanticChunkBatch {
            Index = 1,
            Fragments = new SingleItemList<SemanticTextFragment>(new SemanticTextFragment {
                Text = name
            }),
            CreateResults = (IReadOnlyList<float[]> embeddings) => new SingleItemList<SemanticEmbedPayload>(SemanticEmbedPayloadFactory.Create(1, name, embeddings[0]))
        }));
    }
}
