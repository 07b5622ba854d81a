/*
 * Pages through the file entries of one storage request, waiting for the fetch to make progress
 * whenever a batch read comes back empty. The constructor looks up the request's fetch state and,
 * unless it is already done, subscribes to progress and status actions. Progress actions push done
 * counts into a blocking queue, and a done status completes that queue. FetchAsync alternates
 * between reading a batch and blocking on the queue until entries appear or fetching ends. Dispose
 * releases the queue and any subscriptions.
 */
using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Contracts.ValueObjects;

using Priravio.Core.Collections;
using Priravio.Core.Extensions;
using Priravio.Redux.Models;

using VeltaZa.Backend;
using VeltaZa.Backend.FileSystem.FileStorage.Actions;
using VeltaZa.Backend.FileSystem.FileStorage.Models;
using VeltaZa.Backend.FileSystem.FileStorage.States;
using VeltaZa.Backend.FileSystem.FileStorage.ValueObjects;

namespace VeltaZa.Backend.FileSystem.FileStorage.Services;

internal partial class FileFetcher : IFileFetcher, IDisposable
{
  private readonly FileStore _store;
  private readonly IFetchStateProvider _stateProvider;
  private readonly IFileStorageRecord _request;
  private readonly FetchResultState _prevState;
  private IFileStorageContext _context;
  private readonly IFileStorageConnectorService _connector;
  private string _lastId;
  /// <summary>
  /// Serves as a wake-up signal: FetchAsync discards each count it takes and only uses the arrival
  /// of one, or the queue's completion, to decide whether to retry.
  /// </summary>
  private readonly BlockingCollection<int> _doneCountData = [];
  private IDisposable _fetchStateSubscription = null;
  private IDisposable _requestProgressSubscription = null;
  private readonly FetchState _fetchState;

  public string LastId => _lastId;

  public FetchState RequestStatus => _fetchState;

  public FileFetcher(FileStore store, IFileStorageConnectorService fetcher, IFetchStateProvider onStateChanged, IFileStorageRecord request, string lastId, FetchResultState prevState, IFileStorageContext context)
  {
    _lastId = lastId;
    _prevState = prevState;
    _context = context;
    _store = store;
    _request = request;
    _stateProvider = onStateChanged;
    _connector = fetcher;

    var state = store.GetFetchState(request);

    if (state == null)
    {
      throw new InvalidOperationException($"Could not get FetchState for '{request.Directory}'");
    }

    _fetchState = state;

    // When the fetch has already finished, the queue is completed at once so FetchAsync never
    // waits, and no subscriptions are made, which is why Dispose null-checks them.
    if (FetchStatusHelper.IsDone(state.Status))
    {
      _doneCountData.CompleteAdding();
      return;
    }

    _fetchStateSubscription = store.Subscribe<FetchProgressAction>(OnFetchProgress);
    _requestProgressSubscription = store.Subscribe<FetchStatusChangedAction>(OnFetchStatusChanged);
  }

  private void OnFetchProgress(FetchProgressAction action)
  {
    // Actions belonging to other requests are ignored.
    if (action.Progress.SourceId != _request.Id)
      return;

    _doneCountData.Add(action.Progress.DoneCount);
  }

  private void OnFetchStatusChanged(FetchStatusChangedAction action)
  {
    if (action.SourceId != _request.Id)
      return;

    if (!FetchStatusHelper.IsDone(action.Status))
      return;

    // After completion, TryTake returns false once the queue is empty, which ends the wait loop in
    // FetchAsync.
    _doneCountData.CompleteAdding();
  }

  public void SetLastFetched(FileEntry entry)
  {
    _lastId = entry.Id;
  }

  public async Task<IList<FileEntry>> FetchNextAsync(int count, CancellationToken cancellationToken = default)
  {
    var result = await FetchAsync(count, _lastId, cancellationToken);

    // Moves the cursor to the last returned entry so the next call continues after it; a null or
    // empty result leaves the cursor unchanged.
    if (result != null && result.Count > 0)
      _lastId = result[result.Count - 1].Id;

    return result;
  }

  public async Task<IList<FileEntry>> FetchAsync(int count, string fromId, CancellationToken cancellationToken = default)
  {
    while (true)
    {
      var result = await FetchBatchAsync(count, fromId, cancellationToken);

      if (result != null && result.Count > 0)
        return result;

      // Blocks the calling thread until a count arrives (then the batch read is retried) or the
      // queue is completed and drained (false); cancellation throws OperationCanceledException.
      if (_doneCountData.TryTake(out _, Timeout.Infinite, cancellationToken))
        continue;

      if (_doneCountData.IsCompleted)
        break;

      _doneCountData.Take(cancellationToken);
    }

    // One final read picks up entries stored before completion was signalled; an empty result is
    // returned as null.
    var lastResult = await FetchBatchAsync(count, fromId, cancellationToken);

    return lastResult != null && lastResult.Count > 0 ? lastResult : null;
  }

  public void Dispose()
  {
    _doneCountData.Dispose();
    _fetchStateSubscription?.Dispose();
    _requestProgressSubscription?.Dispose();
  }
}
