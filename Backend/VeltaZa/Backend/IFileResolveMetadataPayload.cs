namespace VeltaZa.Backend;

/// <summary>One part of what the resolve providers found of a file (<see cref="FileResolveMetadata"/>), e.g. its image tags.</summary>
public interface IFileResolveMetadataPayload
{
    int Size { get; }
}
