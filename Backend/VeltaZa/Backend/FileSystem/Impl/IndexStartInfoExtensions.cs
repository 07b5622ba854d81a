namespace VeltaZa.Backend.FileSystem.Impl;

internal static class IndexStartInfoExtensions
{
    public static bool IncludesContent(IndexStartInfo startInfo) => startInfo?.IncludeContent == true;
}
