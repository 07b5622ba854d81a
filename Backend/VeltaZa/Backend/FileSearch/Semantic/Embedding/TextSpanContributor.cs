using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.FileSystem.Contracts.Source;
using VeltaZa.Backend.Indexing.Core;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding;

/// <summary>
/// The text spans of a file as the span table keeps them: its name (sequence 1) and its content cut into overlapping
/// chunks (sequence 1000 on); ids <c>&lt;file id&gt;_sp_&lt;sequence&gt;</c>.
/// </summary>
internal class TextSpanContributor : ISemanticElementContributor
{
    public const int ChunkSize = 500;
    public const int Overlap = 100;

    public IEnumerable<ISemanticElement> Contribute(string contentText, VeltaZa.AI.Semantic.FileSystem fileSystem, SourceInfo source)
    {
        var name = fileSystem.Name ?? Path.GetFileName(fileSystem.Path);
        if (!string.IsNullOrWhiteSpace(name))
        {
            yield return new SemanticElement(fileSystem.Id + "_sp_1", 1, name);
        }

        var sequence = 1000;
        foreach (var chunk in ITextEmbeddingService.SplitText(contentText, ' ', ChunkSize, Overlap))
        {
            yield return new SemanticElement(fileSystem.Id + "_sp_" + sequence, sequence, chunk);
            sequence++;
        }
    }
}
