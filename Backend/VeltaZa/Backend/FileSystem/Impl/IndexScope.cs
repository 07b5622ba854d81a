namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>Which index a write goes to.</summary>
internal enum IndexScope
{
    Realtime
}
