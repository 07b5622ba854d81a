/*
 * Holds in-memory indexing pieces: a session that gathers pending file/document pairs over a RAM
 * directory and owns its service scope and target, a persisted background-task state that can be
 * copied, and a result that carries a payload with an optional message. The session hands its
 * pending list out through a volatile read, and committing swaps in a fresh copy.
 */
using Lucene.Net.Store;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.Indexing;
using VeltaZa.Backend.Indexing.Contracts;


namespace VeltaZa.Frontend.Web.Indexing.Admin;

internal class InMemoryIndexSession : IndexSessionBase, IIndexSession, IWorkUnit, IDisposable
{
	private readonly IServiceScope _scope;
	private readonly IndexTarget _target;
	public Exception Error;
	private bool _disposed;

	internal List<IndexedPair<IndexedFile, IndexDocument>> PendingEntries = new List<IndexedPair<IndexedFile, IndexDocument>>();

	public InMemoryIndexSession(IndexSettings settings, IndexAnalyzerProvider analyzerProvider, IndexFieldMapper fieldMapper,
		RAMDirectory directory, IServiceScope scope, FileIndexTarget target)
		: base(settings, analyzerProvider, fieldMapper, directory)
	{
		_scope = scope;
		_target = target;
	}

	public List<IndexedPair<IndexedFile, IndexDocument>> Entries
	{
		get
		{
			return Volatile.Read(ref PendingEntries);
		}
	}

	public IndexTarget Target
	{
		get
		{
			return _target;
		}
	}

	public override void Dispose()
	{
		// Repeat calls return early, so the base, the target and the scope are each disposed once.
		if (_disposed)
		{
			return;
		}

		base.Dispose();
		(Target as IDisposable)?.Dispose();
		_scope.Dispose();
		_disposed = true;
	}

	public override Task CommitAsync()
	{
		// Publishes a new copy, so a list already handed out through Entries no longer changes
		// with later edits.
		Volatile.Write(ref PendingEntries, PendingEntries.ToList());
		return Task.CompletedTask;
	}

	public override void Reset()
	{
		base.Reset();
		// Clears whichever list is current, which after a commit is the copy.
		PendingEntries.Clear();
	}
}

[PersistentState]
internal sealed class IndexingTaskState : BackgroundTaskState
{
	public IndexingTaskState(IndexingTaskState source) : base(source)
	{
		Last = source.Last;
		LastBatch = source.LastBatch;
		ProcessedCount = source.ProcessedCount;
		StatusText = source.StatusText;
		IsCompleted = source.IsCompleted;
	}

	/// <summary>
	/// Uses the copy constructor, which copies the base fields and then the indexing fields.
	/// </summary>
	public IndexingTaskState Clone()
	{
		return new IndexingTaskState(this);
	}

	public IndexingTaskState(BackgroundTaskRecord record) : base(record)
	{
	}

	public IndexingTaskState(string name, string description, BackgroundTaskKind kind) : base(name, description, kind)
	{
	}

	public IndexedFile Last { get; set; }

	public IndexBatch LastBatch { get; set; }

	public string StatusText { get; set; }

	public int ProcessedCount { get; set; }

	public bool IsCompleted { get; set; }
}

internal sealed class IndexOperationResult
{
	public IndexOperationPayload Payload { get; init; }

	public string Message { get; init; }

	public bool HasMessage
	{
		get
		{
			// True for any non-null message, even an empty one.
			return Message != null;
		}
	}
}
