/*
 * Holds init-only image recognition settings: a switch, an optional threshold and the tag models
 * to use.
 */
using VeltaZa.AI;

namespace VeltaZa.FileSystem.Contracts;

public sealed class ImageRecognitionResolveOptions
{
    public bool Enabled { get; init; }

    public float? Threshold { get; init; }

    public TagModel[] ModelTypes { get; init; }
}
