namespace VeltaZa.FileSystem.Contracts;

/// <summary>The state of a file in a resolve provider.</summary>
internal enum FileResolveStatus
{
    None = 0,
    Resolved = 1,
    Failed = 2
}
