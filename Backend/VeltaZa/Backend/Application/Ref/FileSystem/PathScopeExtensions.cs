namespace VeltaZa.Backend.Application.Ref.FileSystem;

internal static class PathScopeExtensions
{
    /// <summary>Whether a search limited to <paramref name="scope"/> (null or empty: everywhere) looks on the volume.</summary>
    public static bool ContainsVolume(PathScope? scope, string volumeName)
    {
        return scope is not { Directories.Length: > 0 } || scope.ForVolume(volumeName) is not null;
    }
}
