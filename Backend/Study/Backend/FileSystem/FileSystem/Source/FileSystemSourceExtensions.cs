/*
 * Helpers over file system source records: identity comparison, key strings built from a formatted
 * source id, path containment, removal-state checks, runtime state equality, and conversion or
 * copying into FileSystemSourceInfo. The entity overload of IsRemovingOrRemoved repeats the status
 * list instead of delegating, so any change to the removal statuses must be made in both places.
 */
using System;
using Study.Backend.FileSystem.Contracts.Source;
using Study.Backend.FileSystem.Contracts.Volume;

namespace Study.Backend.FileSystem.FileSystem.Source;

internal static class FileSystemSourceExtensions
{
    public static bool IsSameSource(this FileSystemSourceInfo source, FileSystemSourceInfo other)
    {
        // Two distinct instances count as the same source when their Ids match, for example a
        // source and its Copy.
        if (!ReferenceEquals(source, other))
            return source.Id == other.Id;

        return true;
    }

    /// <summary>
    /// Setup keys put an underscore after Index while change keys use a dot, so code reading these
    /// keys must match each exact prefix.
    /// </summary>
    public static string GetSetupKey(FileSystemSourceInfo source)
    {
        return "Index_Setup." + SourceIdFormatter.Format(source.Id);
    }

    public static string GetChangeKey(FileSystemSourceInfo source)
    {
        return "Index.Change." + SourceIdFormatter.Format(source.Id);
    }

    public static bool HasChild(this FileSystemSourceInfo source, string path)
    {
        return SourceDirectoryExtensions.HasChild(source.Directory, path);
    }

    public static bool HasChild(this FileSystemSourceEntity entity, string path)
    {
        return SourceDirectoryExtensions.HasChild(entity.Directory, path);
    }

    public static bool IsRemovingOrRemoved(this FileSystemSourceEntity entity)
    {
        var status = entity.Status;
        return status == SourceSetupStatus.Removing
            || status == SourceSetupStatus.RemoveFail
            || status == SourceSetupStatus.Removed;
    }

    public static bool IsRemovingOrRemoved(this FileSystemSourceInfo source)
    {
        return source.Status.IsRemovingOrRemoved();
    }

    public static bool IsRemovingOrRemoved(this SourceSetupStatus status)
    {
        return status == SourceSetupStatus.Removing
            || status == SourceSetupStatus.RemoveFail
            || status == SourceSetupStatus.Removed;
    }

    public static bool IsRemoving(this FileSystemSourceInfo source)
    {
        return source.Status.IsRemoving();
    }

    /// <summary>
    /// Unlike IsRemovingOrRemoved, this excludes Removed, so a finished removal no longer counts as
    /// in progress, while RemoveFail still does.
    /// </summary>
    public static bool IsRemoving(this SourceSetupStatus status)
    {
        return status == SourceSetupStatus.Removing
            || status == SourceSetupStatus.RemoveFail;
    }

    /// <summary>
    /// Two nulls are equal and one null is not; otherwise only Status, StatusCode and StatusText
    /// are compared.
    /// </summary>
    public static bool RuntimeStateEquals(SourceSetupRuntimeState? left, SourceSetupRuntimeState? right)
    {
        if (left is null)
            return right is null;

        if (right is null)
            return false;

        if (left.Status != right.Status)
            return false;

        if (!(left.StatusCode == right.StatusCode))
            return false;

        return left.StatusText == right.StatusText;
    }

    /// <summary>
    /// Members are assigned directly rather than cloned. A null RuntimeState is replaced by the
    /// default state, so the copy always has one.
    /// </summary>
    public static FileSystemSourceInfo Copy(this FileSystemSourceInfo source)
    {
        return new FileSystemSourceInfo
        {
            Id = source.Id,
            Volume = source.Volume,
            Directory = source.Directory,
            IndexingOptions = source.IndexingOptions,
            ContentResolveOptions = source.ContentResolveOptions,
            IndexType = source.IndexType,
            IndexVersion = source.IndexVersion,
            SemanticIndexVersion = source.SemanticIndexVersion,
            Status = source.Status,
            StatusText = source.StatusText,
            RuntimeState = source.RuntimeState ?? SourceSetupRuntimeState.CreateDefault(),
            Credential = source.Credential,
            IsNetworkDrive = source.IsNetworkDrive
        };
    }

    /// <summary>
    /// Unlike Copy, this leaves Credential and IsNetworkDrive at their defaults because the entity
    /// is not read for them; Volume comes from the caller.
    /// </summary>
    public static FileSystemSourceInfo ToSourceInfo(FileSystemSourceEntity entity, Volume volume)
    {
        if (entity == null)
            throw new ArgumentNullException(nameof(entity));
        if (volume is null)
            throw new ArgumentNullException(nameof(volume));

        return new FileSystemSourceInfo
        {
            Id = entity.Id,
            Volume = volume,
            IndexingOptions = entity.IndexingOptions,
            ContentResolveOptions = entity.ContentResolveOptions,
            IndexType = entity.IndexType,
            IndexVersion = entity.IndexVersion,
            SemanticIndexVersion = entity.SemanticIndexVersion,
            Status = entity.Status,
            StatusText = entity.StatusText,
            RuntimeState = entity.RuntimeState ?? SourceSetupRuntimeState.CreateDefault(),
            Directory = entity.Directory
        };
    }
}
