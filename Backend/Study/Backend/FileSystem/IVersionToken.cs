/*
 * Extension that increments a token's LatestVersion and returns the value after incrementing.
 */
namespace Study.Backend.FileSystem;

internal static class VersionTokenExtensions
{
    public const int InitialVersion = 1;

    public static int NextVersion(this VersionToken token)
    {
        return ++token.LatestVersion;
    }
}
