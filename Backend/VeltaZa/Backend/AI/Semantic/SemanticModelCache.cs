using System.Collections.Concurrent;
using VeltaZa.AI.Tokenization;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// The tokenizers of the semantic model's vocabularies, loaded once per vocabulary file (and again when it changes).
/// </summary>
internal class SemanticModelCache
{
    private readonly ConcurrentDictionary<(string Path, DateTime Written), PreTrainedTokenizer> _tokenizers = new();

    public PreTrainedTokenizer GetTokenizer(SemanticModelFiles modelFiles)
    {
        var path = modelFiles.Location.GetVocabPath();
        return _tokenizers.GetOrAdd((path, File.GetLastWriteTimeUtc(path)), key => new PreTrainedTokenizer(key.Path));
    }
}
