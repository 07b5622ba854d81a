/*
 * Holds init-only face recognition settings: a switch, an optional detection threshold and the tag
 * models to use.
 */
using VeltaZa.AI;

namespace VeltaZa.FileSystem.Contracts;

public sealed class FaceRecognitionResolveOptions
{
    public bool Enabled { get; init; }

    public float? DetectionThreshold { get; init; }

    public TagModel[] ModelTypes { get; init; }
}
