using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem;

/// <summary>
/// One batch of a folder job (<c>DirectoryBatchProcessorBase</c>): the job's state, the batch's rows of tz_FileSystem and
/// their writes. A row given to <see cref="Update"/> is written when the batch is flushed (<see cref="FlushAsync"/>), so until
/// then tz_FileSystem holds the row as the batch found it.
/// </summary>
internal class DirectoryJobBatch<TState, TResult>
{
    private readonly TState _state;
    private readonly IList<EntityFileSystem> _entries;
    private readonly Priravio.Data.ISession _session;
    private readonly List<object> _pending = new List<object>();

    public DirectoryJobBatch(TState state, IList<EntityFileSystem> entries, Priravio.Data.ISession session)
    {
        _state = state;
        _entries = entries;
        _session = session;
    }

    /// <summary>The rows of the batch.</summary>
    public IList<EntityFileSystem> GetEntries() => _entries;

    /// <summary>The job's state.</summary>
    public TState GetState() => _state;

    /// <summary>The batch's writes.</summary>
    public DirectoryJobBatch<TState, TResult> GetWriter() => this;

    /// <summary>Updates the row when the batch is flushed.</summary>
    public void Update(object entity)
    {
        _pending.Add(entity);
    }

    /// <summary>Writes the updated rows.</summary>
    public async Task FlushAsync(CancellationToken cancellationToken = default)
    {
        foreach (var entity in _pending)
        {
            await _session.UpdateAsync(entity, cancellationToken);
        }

        _pending.Clear();
        await _session.FlushAsync(cancellationToken);
    }
}
