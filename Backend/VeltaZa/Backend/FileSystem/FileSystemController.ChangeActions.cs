/*
 * Turns one reported file system change into file object operations. It compares three things:
 * what the change claims, what is on disk at the moment of enumeration, and which file objects are
 * stored for the affected paths. The first switch only checks that the change is internally
 * consistent. The second switch yields Delete, Create, Update or Rename operations in the order
 * they must be applied. Decisions follow the freshly read disk state rather than the reported
 * change type, so a stale event still leads to operations that match the disk.
 */
using Priravio.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;

namespace VeltaZa.Backend.FileSystem;

internal partial class FileSystemController : IDisposable
{
    /// <summary>
    /// The fileSystemInfo argument is only checked by assertions; every decision below uses info
    /// re-read from disk. Callers must enumerate the result while the controller is still alive.
    /// </summary>
    private async IAsyncEnumerable<FileObjectOperation> EnumerateChangeAction(FileSystemChange change, FileSystemInfo? fileSystemInfo)
    {
        // As this is an async iterator, the check runs on the first MoveNextAsync, not when the
        // method is called.
        ThrowIfDisposed();

        // This switch yields nothing; it only asserts how each change type populates Path, NewPath
        // and the supplied info.
        switch (change.ChangeType)
        {
            case FileChangeType.Created:
            case FileChangeType.Modified:
            {
                if (fileSystemInfo != null)
                {
                    Assertion.Assert(fileSystemInfo.FullName == change.Path);
                }
                Assertion.Assert(change.NewPath == null);
                break;
            }
            case FileChangeType.Deleted:
            {
                Assertion.Assert(fileSystemInfo == null);
                Assertion.Assert(change.NewPath == null);
                break;
            }
            // For a rename, any supplied info describes the destination, so it is compared with
            // NewPath rather than Path.
            case FileChangeType.Renamed:
            {
                Assertion.Assert(change.NewPath != null);
                Assertion.Assert(change.NewPath != change.Path);
                if (fileSystemInfo != null)
                {
                    Assertion.Assert(fileSystemInfo.FullName == change.NewPath);
                }
                break;
            }
        }

        // Each yielded operation takes its number from sequence.Next() as it is produced, so
        // within one change the numbers follow the order of the operations.
        var sequence = _operationSequence;
        var path = change.Path;
        // A null result and an info whose Exists is false are treated alike below: the path is
        // absent.
        var currentInfo = FileSystemUtility.GetFileSystemInfo(path);

        if (change.FileObject != null)
        {
            Assertion.Assert(change.FileObject.Path == change.Path);
        }

        // The stored object for the old path, or null when none is known.
        var fileObject = await ResolveFileObjectAsync(change, path);

        switch (change.ChangeType)
        {
            case FileChangeType.Created:
            {
                // The created entry has already vanished, so any stored object for it is removed
                // instead.
                if (currentInfo == null || !currentInfo.Exists)
                {
                    yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, path, change, fileObject);
                }
                else if (fileObject == null)
                {
                    yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, currentInfo, _fileObjectFactory, change);
                }
                else if (FileSystemUtility.GetFileType(currentInfo) != fileObject.FileType)
                {
                    // The on-disk kind no longer matches the stored FileType, so the object is
                    // replaced rather than updated in place. The Delete is yielded before the
                    // Create.
                    yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, path, change, fileObject);
                    yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, currentInfo, _fileObjectFactory, change);
                }
                else
                {
                    yield return FileObjectOperation.Update(sequence.Next(), change.Timestamp, fileObject, currentInfo, change);
                }
                break;
            }
            case FileChangeType.Deleted:
            {
                // The path exists again, so handling is rerouted. A known object is reconciled as
                // Modified, and an unknown one as Created. This cannot loop, because Modified
                // jumps back here only when the path is absent.
                if (currentInfo != null && currentInfo.Exists)
                {
                    if (fileObject != null)
                    {
                        goto case FileChangeType.Modified;
                    }
                    goto case FileChangeType.Created;
                }

                // Delete is yielded even when fileObject is null.
                yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, path, change, fileObject);
                break;
            }
            case FileChangeType.Modified:
            {
                if (currentInfo == null || !currentInfo.Exists)
                {
                    // The target is gone, so the change is handled as Deleted. That case then
                    // yields a single Delete, since currentInfo is still absent.
                    goto case FileChangeType.Deleted;
                }

                if (fileObject == null)
                {
                    yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, currentInfo, _fileObjectFactory, change);
                }
                else if (FileSystemUtility.GetFileType(currentInfo) != fileObject.FileType)
                {
                    yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, path, change, fileObject);
                    yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, currentInfo, _fileObjectFactory, change);
                }
                else
                {
                    yield return FileObjectOperation.Update(sequence.Next(), change.Timestamp, fileObject, currentInfo, change);
                }
                break;
            }
            case FileChangeType.Renamed:
            {
                // Both the old and the new path are reconciled against the disk and the store,
                // each on its own.
                var newPath = change.NewPath;
                Assertion.Assert(newPath != null);
                var newInfo = FileSystemUtility.GetFileSystemInfo(newPath!);
                var newFileObject = await _masterEntityDataService.GetFileObjectByPathAsync(newPath!);

                // The old path still exists after the rename, so it is synced like a Modified
                // change before the destination is handled.
                if (currentInfo != null && currentInfo.Exists)
                {
                    if (fileObject == null)
                    {
                        yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, currentInfo, _fileObjectFactory, change);
                    }
                    else if (FileSystemUtility.GetFileType(currentInfo) != fileObject.FileType)
                    {
                        yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, path, change, fileObject);
                        yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, currentInfo, _fileObjectFactory, change);
                    }
                    else
                    {
                        yield return FileObjectOperation.Update(sequence.Next(), change.Timestamp, fileObject, currentInfo, change);
                    }

                    if (newInfo == null || !newInfo.Exists)
                    {
                        if (newFileObject == null)
                        {
                            // Nothing exists or is stored at the destination. Ending the sequence
                            // here skips nothing, because the destination is the last thing
                            // handled.
                            yield break;
                        }

                        yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, newPath!, change, newFileObject);
                    }
                    else if (newFileObject == null)
                    {
                        yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, newInfo, _fileObjectFactory, change);
                    }
                    else if (FileSystemUtility.GetFileType(newInfo) != newFileObject.FileType)
                    {
                        yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, newPath!, change, newFileObject);
                        yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, newInfo, _fileObjectFactory, change);
                    }
                    else
                    {
                        yield return FileObjectOperation.Update(sequence.Next(), change.Timestamp, newFileObject, newInfo, change);
                    }
                }
                else
                {
                    // The source is gone. Of the cases that follow, only a missing destination
                    // with no stored object yields nothing.
                    if (newInfo == null || !newInfo.Exists)
                    {
                        if (newFileObject == null)
                        {
                            yield break;
                        }

                        yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, newPath!, change, newFileObject);
                    }
                    else if (newFileObject != null)
                    {
                        // The destination already has its own stored object. The source object is
                        // deleted, and the destination object is updated or replaced instead of
                        // being renamed over.
                        yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, path, change, fileObject);

                        if (FileSystemUtility.GetFileType(newInfo) != newFileObject.FileType)
                        {
                            yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, newPath!, change, newFileObject);
                            yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, newInfo, _fileObjectFactory, change);
                        }
                        else
                        {
                            yield return FileObjectOperation.Update(sequence.Next(), change.Timestamp, newFileObject, newInfo, change);
                        }
                    }
                    else if (fileObject == null)
                    {
                        // There is no stored object for the source, so the destination is created
                        // fresh.
                        yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, newInfo, _fileObjectFactory, change);
                    }
                    else if (FileSystemUtility.GetFileType(newInfo) != fileObject.FileType)
                    {
                        // The kinds differ, so the source object is replaced by a new object at
                        // the destination.
                        yield return FileObjectOperation.Delete(sequence.Next(), change.Timestamp, path, change, fileObject);
                        yield return FileObjectOperation.Create(sequence.Next(), change.Timestamp, newInfo, _fileObjectFactory, change);
                    }
                    else
                    {
                        // A true rename happens only when the source is gone, the destination
                        // exists with no stored object, a source object is known, and its FileType
                        // matches the destination. Only this operation carries change.Attributes.
                        yield return FileObjectOperation.Rename(sequence.Next(), change.Timestamp, change.Attributes, path, fileObject, newPath!, newInfo, change);
                    }
                }
                break;
            }
            default:
            {
                // Reached for any ChangeType value other than the four handled above.
                throw new ArgumentOutOfRangeException();
            }
        }
    }
}
