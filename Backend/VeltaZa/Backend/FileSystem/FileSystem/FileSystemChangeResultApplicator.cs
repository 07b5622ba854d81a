/*
 * Writes the outcomes of processed change results into a persist session, grouping the entries by
 * their change and handling each entry at effect level or, when it has no effect, at change level.
 * An entry without an exception marks its work done, applies it to the change, moves the file's
 * version forward and passes file, change and effect to FailSetToSession. An entry with an
 * exception marks its target PendingRetry and adds a new FileSystemChangeRetry with a freshly
 * generated id. A file object not yet attached to the session is attached first, which only Added,
 * Modified and Renamed changes allow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priravio.Ddd.Domain;
using Priravio.Diagnostics;
using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.Models;
using VeltaZa.Common.FileSystem;
using VeltaZa.Common.Utils;

namespace VeltaZa.Backend.FileSystem.FileSystem;

internal static class FileSystemChangeResultApplicator
{
    public static void ApplySuccessResults(
        IFileSystemPersistSession persistSession,
        IEnumerable<FileSystemChangeResultEntry> successChangeResults,
        FileSystemChangeRetryIdGenerator retryIdGenerator)
    {
        // Grouping relies on the change objects' equality, so entries that share one change
        // instance are applied to it together.
        var groupByChanges = successChangeResults
            .GroupBy(o => o.Payload.Change);

        foreach (var groupByChange in groupByChanges)
        {
            var change = groupByChange.Key;

            // Within a change, entries run in ascending effect id; a null Effect gives a null key,
            // which the default comparer for nullable values sorts before every id.
            var effectResultGroupData = groupByChange.OrderBy(o => o.Effect?.Id);

            foreach (var effectResultEntry in effectResultGroupData)
            {
                var payload = effectResultEntry.Payload;
                var effect = effectResultEntry.Effect;

                if (effect is not null)
                {
                    var fileObject = effectResultEntry.FileObject;
                    // Every entry that has an effect must also have a file object.
                    Assertion.Assert(fileObject is not null);

                    // Attaching only unattached objects keeps an object that an earlier entry in
                    // this run already attached from being attached twice.
                    if (!persistSession.IsAttached(fileObject))
                    {
                        AttachToSession(payload, persistSession, fileObject);
                    }

                    var fileVersion = effect.FileVersion;
                    var exception = effectResultEntry.Exception;

                    if (exception is null)
                    {
                        effect.Status = FileSystemChangeResultStatus.Done;
                        change.Apply(effect);
                        ApplyVersion(fileObject, fileVersion);

                        persistSession.FailSetToSession(fileObject);
                        persistSession.FailSetToSession(change);
                        persistSession.FailSetToSession(effect);
                    }
                    else
                    {
                        // A failed entry must not come from a Deleted change, since only Added,
                        // Modified and Renamed changes can be retried here.
                        Assertion.Assert(change.ChangeType != FileSystemChangeType.Deleted);

                        effect.Status = FileSystemChangeResultStatus.PendingRetry;

                        persistSession.FailSetToSession(effect);
                        persistSession.Add(CreateRetry(change, fileObject, fileVersion, exception,
                            retryIdGenerator, effect));
                    }
                }
                else
                {
                    // Without an effect, the file comes from the payload and the version comes
                    // from the change instead of the effect.
                    var mainFile = payload.ResolveMainFile();
                    Assertion.Assert(mainFile is not null);

                    if (!persistSession.IsAttached(mainFile))
                    {
                        AttachToSession(payload, persistSession, mainFile);
                    }

                    var fileVersion = change.FileVersion;
                    var exception = effectResultEntry.Exception;

                    if (exception is null)
                    {
                        ApplyVersion(mainFile, fileVersion);
                        change.Apply();

                        persistSession.FailSetToSession(mainFile);
                        persistSession.FailSetToSession(change);
                    }
                    else
                    {
                        Assertion.Assert(change.ChangeType != FileSystemChangeType.Deleted);

                        change.Status = FileSystemChangeResultStatus.PendingRetry;
                        // The status text is cleared so the pending retry does not keep a text
                        // from an earlier state.
                        change.StatusText = null;

                        persistSession.FailSetToSession(change);
                        persistSession.Add(CreateRetry(change, mainFile, fileVersion, exception,
                            retryIdGenerator, null));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one retry record, counting on from the effect's retry count when an effect is given
    /// and from the change's otherwise.
    /// </summary>
    private static FileSystemChangeRetry CreateRetry(FileSystemChange change, FileSystemObject fileObject,
        int fileVersion, Exception exception, FileSystemChangeRetryIdGenerator retryIdGenerator,
        FileSystemChangeEffect? effect)
    {
        var retry = effect is not null ? effect.RetryCount : change.RetryCount;
        // For example, a retry count of 2 gives RetrySequence 3.
        var retrySequence = retry + 1;

        var changeRetryData = new FileSystemChangeRetry
        {
            Id = retryIdGenerator.NextId(),
            ChangeId = change.Id,
            ChangeEffectId = effect?.Id,
            FileType = fileObject.FileType,
            FileId = fileObject.Id,
            FileVersion = fileVersion,
            Path = fileObject.Path,
            ErrorMessage = exception.Message.TruncateText(450),
            RetrySequence = retrySequence
        };

        return changeRetryData;
    }

    /// <summary>
    /// Version always takes the applied value, while LatestVersion is only ever raised; with
    /// LatestVersion 5 and version 3, Version becomes 3 and LatestVersion stays 5.
    /// </summary>
    private static void ApplyVersion(FileSystemObject fileObject, int version)
    {
        if (fileObject.LatestVersion < version)
        {
            fileObject.LatestVersion = version;
        }

        fileObject.Version = version;
    }

    private static void AttachToSession(IFileSystemChangeResultPayload payload,
        IFileSystemPersistSession persistSession, FileSystemObject fileObject)
    {
        // Any other change type, Deleted included, throws an ArgumentOutOfRangeException that
        // names the payload's EffectHash.
        switch (payload.Change.ChangeType)
        {
            case FileSystemChangeType.Added:
            case FileSystemChangeType.Modified:
            case FileSystemChangeType.Renamed:
                persistSession.Attach(fileObject);
                break;
            default:
                throw new
                    ArgumentOutOfRangeException(nameof(payload), $"FailSetToSession '{payload.EffectHash}', Invalid change type {payload.Change.ChangeType}");
        }
    }
}
