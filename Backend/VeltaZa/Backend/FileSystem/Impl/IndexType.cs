namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>How a provider's folder is indexed: <see cref="Realtime"/> is walked when a search asks for it.</summary>
internal enum IndexType
{
    Realtime
}
