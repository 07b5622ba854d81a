using VeltaZa.Backend;

namespace VeltaZa.FileSystem.Contracts;

/// <summary>A resolve result that holds what the resolve providers found of a file (<see cref="FileResolveMetadata"/>).</summary>
internal interface IHasMetadata
{
    FileResolveMetadata Metadata { get; }
}
