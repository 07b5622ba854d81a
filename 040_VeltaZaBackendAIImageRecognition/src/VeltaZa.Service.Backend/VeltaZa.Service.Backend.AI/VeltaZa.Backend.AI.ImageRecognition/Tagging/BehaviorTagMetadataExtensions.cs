namespace VeltaZa.Backend.AI.Semantic.Tagging;

/// <summary>The image tags in a file's resolve metadata.</summary>
internal static class BehaviorTagMetadataExtensions
{
    public static void ApplyBehaviorTags(FileResolveMetadata metadata, BehaviorTagData data)
    {
        var existing = metadata.Get<BehaviorTagData>();
        metadata.Set(existing == null ? data : new BehaviorTagData(existing.Tags.Concat(data.Tags).ToList(), data.BehaviorService, data.Embedding));
    }
}
