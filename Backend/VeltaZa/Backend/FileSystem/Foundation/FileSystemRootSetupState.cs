using System.Collections.Immutable;

using Priravio.Redux.Core;

namespace VeltaZa.Backend.FileSystem.Foundation;

/// <summary>
/// <para>Represents the file system root configuration setup state for the FileSystem root backend service.</para>
/// </summary>
internal record FileSystemRootSetupState
{
    public ImmutableDictionary<string, IFileSystemRootServiceSetupState> SetupStates { get; init; } =
        ImmutableDictionary<string, IFileSystemRootServiceSetupState>.Empty;
    [Obsolete]
    public ImmutableDictionary<string, IFileSystemRootServiceDeleteState> DeleteStates { get; init; } =
        ImmutableDictionary<string, IFileSystemRootServiceDeleteState>.Empty;

    /// <summary>
    /// Always 5 and has no backing field, so record equality ignores it.
    /// </summary>
    public int LatestIndexVersion => 5;

    /// <summary>
    /// Settable after creation; changing it changes this record's equality and hash code.
    /// </summary>
    internal int? StoredIndexVersion { get; set; }

    internal int? TargetIndexVersion { get; set; }
}
