using System.IO;

namespace VeltaZa.Backend.FileSystem.Impl;

internal static class EnumerationOptionAdapter
{
    /// <summary>The options of a walk of the whole folder tree, skipping what can't be read; from the given ones when any.</summary>
    public static EnumerationOptions Adapt(DirectoryInfo directory, EnumerationOptions options)
    {
        return new EnumerationOptions
        {
            RecurseSubdirectories = true,
            IgnoreInaccessible = true,
            AttributesToSkip = options?.AttributesToSkip ?? FileAttributes.System,
            ReturnSpecialDirectories = false
        };
    }
}
