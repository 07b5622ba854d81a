using Lucene.Net.Documents;
using Lucene.Net.Index;
using VeltaZa.AI.ImageRecognition;

namespace VeltaZa.Backend.AI.Semantic.Tagging;

/// <summary>
/// The image tags of a file, a payload of its resolve metadata: written into the file's document as the recognition tag
/// fields (RecognitionTags: the tags as text the search reads; RecognitionTags_Raw: each tag as it is).
/// </summary>
internal sealed class BehaviorTagData : IFileResolveMetadataPayload, IIndexDocumentPart
{
    public BehaviorTagData(IList<ImageTag> tags, IBehaviorService? behaviorService, IList<float>? embedding)
    {
        Tags = tags;
        BehaviorService = behaviorService;
        Embedding = embedding;
    }

    public IList<ImageTag> Tags { get; }

    public IBehaviorService? BehaviorService { get; }

    public IList<float>? Embedding { get; }

    public int Size => Tags.Sum(tag => tag.Tag.Length) + (Embedding?.Count ?? 0);

    public IEnumerable<IIndexableField> Fields
    {
        get
        {
            var tags = Tags.Select(tag => tag.Tag).Distinct().ToArray();
            if (tags.Length == 0)
            {
                yield break;
            }

            yield return new TextField("RecognitionTags", string.Join(" ", tags), Field.Store.NO);
            foreach (var tag in tags)
            {
                yield return new StringField("RecognitionTags_Raw", tag, Field.Store.YES);
            }
        }
    }
}
