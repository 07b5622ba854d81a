namespace VeltaZa.Backend.AI.Semantic.Tagging;

/// <summary>The image tags in a file's resolve metadata (its <see cref="BehaviorTagData"/>: the recognition tags part).</summary>
internal static class BehaviorTagMetadataExtensions
{
    public static void ApplyBehaviorTags(FileResolveMetadata metadata, BehaviorTagData data)
    {
        var existing = metadata.GetRecognitionTags();
        if (existing == null)
            metadata.SetRecognitionTags(data);
        else
            existing.Tags = existing.Tags.Concat(data.Tags).ToList();
    }
}
