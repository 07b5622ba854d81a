using System.Collections.Generic;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic;

internal class FileNameSemanticSplitter : gh_eval_a8t, gh_eval_a8u {
    public int Priority {
        get {
            return 0;
        }
    }
    public gh_eval_a8t? Create(FileSystemSourceDescriptor source) {
        if (!source.ContentResolveOptions.CanFileNameSemantic()) {
            return null;
        }
        return this;
    }
    public gh_eval_a8s Split(gh_eval_a8o options, FileResolveArtifact artifact, IndexedFileItem item, FileSystemSourceDescriptor source) {
        var name = item.Name;
        return new gh_eval_a8s(1, name.Length, new gh_eval_a7f<SemanticChunkBatch>(new SemanticChunkBatch {
            Index = 1,
            Fragments = new gh_eval_a7f<gh_eval_a8p>(new gh_eval_a8p {
                a = name
            }),
            CreateResults = (IReadOnlyList<float[]> embeddings) => new gh_eval_a7f<SemanticEmbedPayload>(SemanticEmbedPayloadFactory.eval_a(1, name, embeddings[0]))
        }));
    }
}
