/*
 * Extends entity tracking so that one file path cannot carry two pending writes in a session. When
 * an insert or update of a file entity is scanned, it looks for an existing descriptor with the
 * same path, and if that descriptor's last operation was also an insert or update, it throws. The
 * message tells apart the same object tracked twice, another object for the path still in the
 * session, and a descriptor whose entity has left the session. Deletes, other entity types and
 * paths with no earlier write are passed on to tracking.
 */
using System;
using System.Linq;

namespace Backend.FileSystem;

class FileSystemChangeSessionOperationApi : EntityOperationApi
{
    public FileSystemChangeSessionOperationApi(EntitySession session) : base(session)
    {
    }

    protected override void OnScan(object entity, EntityOperation actual)
    {
        bool flag = (actual == EntityOperation.Insert) || (actual == EntityOperation.Update);
        if (flag && (entity is FileEntity file))
        {
            EntityDescriptor? entityDescriptor = Get(file);
            EntityOperation lastOperation;
            if (entityDescriptor != null)
            {
                lastOperation = entityDescriptor.LastOperation;
                bool flag2 = (lastOperation == EntityOperation.Insert) || (lastOperation == EntityOperation.Update);
                if (flag2)
                {
                    // Reference equality: the same file object queued a second time.
                    if (entity == entityDescriptor.Entity)
                    {
                        throw new InvalidOperationException($"[EntityConflict.DuplicateOperation], file '{file.Path}' #{file.Id} already have an {lastOperation} operation in session");
                    }

                    // Id of the file already tracked for this path, which can differ from the
                    // incoming file's id.
                    string? sessionId = ((FileEntity)entityDescriptor.Entity).Id;
                    if (Session.Contains(entityDescriptor.Entity))
                    {
                        throw new InvalidOperationException($"[EntityConflict] file '{file.Path}' #{file.Id} already have an {lastOperation} operation in session with id '{sessionId}'");
                    }
                    throw new InvalidOperationException($"[EntityConflict.SessionSyncError], file '{file.Path}' #{file.Id} already have an {lastOperation} operation in session with id '{sessionId}'");
                }
            }
        }
        base.Track(entity, actual);
    }

    public EntityDescriptor? Get(FileEntity file)
    {
        return Get(file.Path);
    }

    /// <summary>
    /// Scans all descriptors in order and returns the first file entity whose path matches exactly,
    /// so lookup time grows with the number of tracked entities.
    /// </summary>
    public EntityDescriptor? Get(string path)
    {
        return (from x in GetDescriptors().Values
                where (x.Entity is FileEntity file) && (file.Path == path)
                select x).FirstOrDefault();
    }
}
