/*
 * Wraps one NHibernate session for a change-handling batch and keeps two pooled lists beside it:
 * change payloads added during the batch and persisted objects held for it. A batch adds payloads
 * and holds objects, may flush, and then HandleCompletedAsync empties both lists while the session
 * keeps whatever it already tracks; Clear also empties the session itself. Most of the remaining
 * members pass straight through to the session. Dispose releases the session and both lists only
 * once.
 */
using NHibernate;
using Collections.Pooled;
using System;
using System.Threading.Tasks;
using Priravio.Diagnostics;
using VeltaZa.Backend.FileSystem.Contracts.FileChange;

namespace Study.Backend.FileSystem.FileSystem.FileChange;

class ChangeHandleContext(ISession session)
    : IDisposable, IChangeBatchHandler<FileChange<IFileSystemEntity, FileChangeKind>, ChangeHandleResult>
{
    public const bool Enabled = true;
    
    ISession session = session;
    private bool disposed;
    /// <summary>
    /// Preallocated with room for 500 payloads, so a typical batch can add changes without the list
    /// having to grow.
    /// </summary>
    public PooledList<FileObjectChangePayload> ObjectPayloads = new(500);
    public PooledList<FileObjectInfo> PersistObjects = new();

    public ISession Session => this.session;

    public FlushMode FlushMode
    {
        get => this.session.FlushMode;
        set => this.session.FlushMode = value;
    }

    #region Change

    public int ChangeCount => this.ObjectPayloads.Count;

    public void AddChange(FileObjectChangePayload change) => this.ObjectPayloads.Add(change);

    #endregion

    #region Persist

    /// <summary>
    /// Records the payload, then asserts that its Change and, when present, its FileObject are
    /// already attached to this session. It does not attach them itself, so callers must persist or
    /// merge them first.
    /// </summary>
    public void Hold(FileObjectInfo payload)
    {
        this.PersistObjects.Add(payload);
        Assertion.Assert(this.session.Contains(payload.Change));
        var fileObject = payload.FileObject;
        if (fileObject != null)
        {
            Assertion.Assert(this.session.Contains(fileObject));
        }
    }

    public async Task FlushAsync()
    {
        await this.session.FlushAsync();
    }  
    #endregion

    /// <summary>
    /// Resets only the per-batch lists: entities tracked by the session and its pending state carry
    /// over to the next batch, unlike with Clear.
    /// </summary>
    public ValueTask HandleCompletedAsync(ChangeBatch<FileChange<IFileSystemEntity, FileChangeKind>, ChangeHandleResult> batch)
    {
        this.PersistObjects.Clear();
        this.ObjectPayloads.Clear();
        return ValueTask.CompletedTask;
    }
    
    public void Clear()
    {
        this.session.Clear();
        this.PersistObjects.Clear();
        this.ObjectPayloads.Clear();
    }

    #region ISession

    public bool IsSessionedObject(IFileSystemEntity instance) => this.session.Contains(instance);

    public void Merge(IFileSystemEntity obj)
    {
        SessionHelper.Merge(this.session, obj);
    }

    public void Evict(Directory obj)
    {
        this.session.Evict(obj);
    }

    public void Evict(IFileSystemEntity obj)
    {
        this.session.Evict(obj);
    }

    public void Evict(File obj)
    {
        this.session.Evict(obj);
    }

    public ISessionScope CreateSessionScope()
    {
        return new SessionScope(this.session);
    }

    public bool Contains(Directory dir)
    {
        return this.session.Contains(dir);
    }

    public bool Contains(File file)
    {
        return this.session.Contains(file);
    }

    public void Merge(File obj)
    {
        SessionHelper.Merge(this.session, obj);
    }

    public void Merge(Directory obj)
    {
        SessionHelper.Merge(this.session, obj);
    }

    /// <summary>
    /// An instance already tracked by the session is left untouched; only an untracked one is
    /// handed to SessionHelper.Merge.
    /// </summary>
    public void MergeIfDetached(object obj)
    {
        if (this.session.Contains(obj))
        {
            return;
        }

        SessionHelper.Merge(this.session, obj);
    }

    public void Update(File obj)
    {
        this.session.Update(obj);
    }

    public void Persist(IFileSystemEntity obj)
    {
        this.session.Persist(obj);
    }

    public void Update(Directory obj)
    {
        this.session.Update(obj);
    }

    public void Update(IFileSystemEntity obj)
    {
        this.session.Update(obj);
    }

    public void Save(FileSystemChangeEntry obj)
    {
        this.session.Save(obj);
    }

    /// <summary>
    /// The disposed flag turns repeated calls into no-ops. Both lists are emptied before the
    /// session and the lists are released.
    /// </summary>
    public void Dispose()
    {
        if (this.disposed)
        {
            return;
        }

        this.PersistObjects.Clear();
        this.ObjectPayloads.Clear();

        Disposer.TryDispose(ref this.session);
        Disposer.TryDispose(ref this.PersistObjects);
        Disposer.TryDispose(ref this.ObjectPayloads);

        this.disposed = true;
    }

    #endregion
}
