namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>What of a file the index writes: its metadata alone or its content too.</summary>
internal enum IndexMode
{
    Metadata,
    Content
}
