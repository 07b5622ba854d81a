namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>What a payload does to its document.</summary>
internal enum IndexOperation
{
    Upsert
}
