/*
 * Maintains one Lucene index directory with a single Writer and a swappable, reference-counted
 * reader for searches. The constructor claims a named mutex derived from the directory URI, so a
 * second instance on the same directory throws IndexLockedException. InitializeAsync must run
 * before use: it creates the analyzer, configures the directory, opens the Writer, a
 * SearcherManager and the first reader holder, then subscribes to commit events. Commits, merges
 * and explicit refreshes publish a fresh holder and release the old one after a delay, so searches
 * already running on it can finish. Dispose tears everything down and releases the mutex.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using VeltaZa.Backend.Services;
using VeltaZa.Core;
using VeltaZa.Core.Utilities;
using VeltaZa.SearchEngine.Lexical.Analysis;
using VeltaZa.SearchEngine.Lexical.Schemas;
using Constants = Lucene.Net.Util.Constants;
using Directory = System.IO.Directory;
using Exception = System.Exception;
using InvalidOperationException = System.InvalidOperationException;
using IOException = System.IO.IOException;
using Version = System.Version;
using Lucene.Net.Codecs;
using Lucene.Net.Codecs.Lucene46;
using Lucene.Net.Codecs.PerField;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Helper;
using VeltaZa.Backend.Setting;
using VeltaZa.Backend.Setting.Elements;
using VeltaZa.SearchEngine.Lexical.Analysis.DomainAnalyzer;
using LuceneVersion = Lucene.Net.Util.LuceneVersion;

namespace VeltaZa.SearchEngine.Lexical
{
    [DebuggerDisplay("_indexWriter={_writer}")]
    internal abstract class LuceneRW<T, T1> : ILucene<T1>, ILuceneIndex, IAsyncInitializable, IDisposable
        where T1 : IIndexedObject
    {
        public const bool UseIndexPolicy = true;

        internal readonly DirectoryManager DirectoryMgr;
        private readonly AnalyzerFactory _analyzerFactory;
        private readonly IHubContextService<ProcessHub> _processHub;
        protected readonly ILogger _logger;
        protected internal readonly IndexSchema<T, T1> Schema;
        private  Analyzer _analyzer;
        private const bool CommitOnUpdate = true;
        private Timer _autoCommitTimer;
        private Writer _manager;
        private Lucene.Net.Search.SearcherManager _readerManager;
        private RefCountedReader _refCountedReader;
        private SharedReference<RefCountedReader> _incRefCountedReader;
        /// <summary>
        /// The holder replaced by the last reload; kept so Dispose can still release it if the
        /// delayed release has not run yet.
        /// </summary>
        private SharedReference<RefCountedReader> _previousRefCountedReader;
        /// <summary>
        /// Owned from the constructor until Dispose, which releases it so another instance can open
        /// the same directory.
        /// </summary>
        private readonly Mutex _instanceLock;
        /// <summary>
        /// True when this call created the named mutex; false makes the constructor throw.
        /// </summary>
        public readonly bool firstCreation;
        private const LuceneVersion IndexLuceneVersion = Lucene.Net.Util.LuceneVersion.LUCENE_48;

        /// <summary>
        /// Wall-clock time of the last reload; Reload uses it to throttle non-forced reloads to one
        /// per 20 seconds.
        /// </summary>
        private DateTime? _lastCommit;
        /// <summary>
        /// In Stopwatch ticks, so compare it only with other Stopwatch timestamps; it is set at the
        /// start of OptimizeAsync, not on ordinary commits.
        /// </summary>
        private long _lastCommitTime = 0; // 使用 Stopwatch.GetTimestamp()

        protected bool Disposed;

        public LuceneRW(DirectoryManager dir, IndexSchema<T, T1> schema, AnalyzerFactory analyzerFactory,
            IHubContextService<ProcessHub> processHub, ILogger logger)
        {
            DirectoryMgr = dir;
            _analyzerFactory = analyzerFactory;
            _processHub = processHub;
            _logger = logger;
            Schema = schema;

            var dirUri = dir.DirectoryURI();
            if (dirUri != null)
            {
                // Backslash has a namespace meaning in Windows mutex names, so path separators are
                // flattened: "C:\idx/a" becomes "index_C:_idx_a".
                _instanceLock = new Mutex(true, "index_" +
                                                dirUri.Replace('\\', '_').Replace('/', '_'), out firstCreation);
                if (!firstCreation)
                    throw new IndexLockedException("Index is locked '" + dir.DirectoryURI() + "'");
            }
        }

        /// <summary>
        ///     分词器
        /// </summary>
        public Analyzer Analyzer => _analyzer ?? throw InitializeFailed();

        public Analyzer IndexAnalyzer => _analyzer ?? throw InitializeFailed();

        /// <summary>
        ///     索引写入管理
        /// </summary>
        public Writer IndexWriter => _manager ?? throw InitializeFailed();

        /// <summary>
        ///     查询器
        /// </summary>
        public RefCountedReader Searcher => _incRefCountedReader?.Value ?? throw InitializeFailed();

        /// <summary>
        /// Thrown by the accessors while their backing field is null, that is before
        /// InitializeAsync or after Dispose.
        /// </summary>
        private NotInitializedException InitializeFailed() => new NotInitializedException(GetType(), "SearchManager not initialized");


        public Task InitializeAsync(LuceneConnectionProvider provider)
        {
            _analyzer = _analyzerFactory.CreateAnalyzer(AnalyzerType.Default, null);
            // NewIndexConfig reads _analyzer, so the analyzer must be created first;
            // CREATE_OR_APPEND opens an existing index or creates an empty one.
            DirectoryMgr.Configure(NewIndexConfig(OpenMode.CREATE_OR_APPEND));

            if (_manager == null)
            {
                try
                {
                    _manager = new Writer(DirectoryMgr, _analyzer, _processHub);
                    _manager.Initialize();
                }
                catch (Exception e)
                {
                    // Corrupt or too-new index formats are wrapped and rethrown without disposing;
                    // any other failure disposes the instance and rethrows the original exception.
                    if (e is CorruptIndexException ||
                        e is IndexFormatTooNewException)
                        throw MayCorruptException.Make(
                            new MayCorruptIndexException("Index Corrupted, " + e.Message, e), "MayCorruptIndex");
                    try
                    {
                        Dispose();
                    }
                    catch (Exception e1)
                    {
                        _logger.LogError(e1, "Dispose Failed when IndexWriter init failed");
                    }

                    throw;
                }
            }

            // Built on the Writer's IndexWriter as a near-real-time source; false means it need
            // not apply buffered deletes when refreshing.
            _readerManager = new Lucene.Net.Search.SearcherManager(_manager.IndexWriter, false, new SearcherFactory());

            if (_incRefCountedReader == null)
            {
                try
                {
                    // This holder opens its reader through DirectoryMgr, separately from the
                    // SearcherManager, and is what Searcher and AcquireReader hand out.
                    var holder = CreateReaderHolder();
                    _incRefCountedReader = holder;
                    _refCountedReader = holder.Value;
                }
                catch (Exception)
                {
                    try
                    {
                        Dispose();
                    }
                    catch (Exception e1)
                    {
                        _logger.LogError(e1, "Dispose Failed when IndexReader init failed");
                    }

                    throw;
                }
            }

            // With an infinite due time the timer stays dormant until its schedule is changed; the
            // 60 second period only applies once it is started.
            _autoCommitTimer = new Timer(OnAutoCommit, null, Timeout.InfiniteTimeSpan,
                TimeSpan.FromSeconds(60));
            // Subscribed last, after a reader exists, so each commit can trigger a forced reload.
            DirectoryMgr.OnCommitted += OnIndexCommitted;
            return Task.CompletedTask;
        }

        public Analyzer CreateAnalyzer(AnalyzerType analyzerType, AnalyzerOptions options = null)
        {
            return _analyzerFactory.CreateAnalyzer(analyzerType, options);
        }

        /// <summary>
        /// Used from the commit event and the timer callback, so failures are logged rather than
        /// thrown; it does nothing before the first reader holder exists.
        /// </summary>
        private void TryReloadIndexReader(string reason, bool isForce)
        {
            try
            {
                if (_incRefCountedReader != null)
                    ReloadIndexReader(reason, isForce, default, true);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "ReloadReadIndex fail: {Message}", e.Message);
                if (Debugger.IsAttached)
                    Debugger.Break();
            }
        }

        public void Refresh(string reason, bool isForce = true)
        {
            ReloadIndexReader(reason, isForce, default, true);
        }

        /// <summary>
        /// The async flag only decides whether the reload runs under lock(this); every shown caller
        /// passes true.
        /// </summary>
        private void ReloadIndexReader(string reason, bool isForce = true, TimeSpan delay = default,
            bool async = true)
        {
            _logger.LogInformation("ReloadIndexReader IsForce:{isForce} {Reason}", isForce, reason);
            if (async)
            {
                lock (this)
                {
                    Reload();
                }
            }
            else
            {
                Reload();
            }

            void Reload()
            {
                // With a reload at t=0, a non-forced call at t=15s returns early, while one at
                // t=25s proceeds.
                if (!isForce && _lastCommit.HasValue &&
                    DateTime.UtcNow - _lastCommit.Value < TimeSpan.FromSeconds(20))
                    return;

                _lastCommit = DateTime.UtcNow;
                var previous = _incRefCountedReader;
                // The outgoing reader is marked invalid before the replacement is opened.
                if (previous != null)
                    previous.Value.Invalidate();

                // A forced reload waits for the refresh to finish; MaybeRefresh returns at once if
                // another thread is already refreshing.
                if (isForce)
                    _readerManager.MaybeRefreshBlocking();
                else
                    _readerManager.MaybeRefresh();

                var current = CreateReaderHolder();
                // A zero delay becomes 10 seconds, the grace period before the previous holder is
                // released.
                ReloadDataSource(new ReaderSwap(previous, current), isForce,
                    delay.TotalMilliseconds > 0 ? delay : TimeSpan.FromSeconds(10));
            }
        }

        /// <summary>
        /// Publishes the new holder before touching the old one, so new callers never receive a
        /// reader about to be released.
        /// </summary>
        private void ReloadDataSource(ReaderSwap swap, bool isForce, TimeSpan delay = default)
        {
            _incRefCountedReader = swap.Current;
            _refCountedReader = swap.Current.Value;
            _previousRefCountedReader = swap.Previous;

            // A swap that lands after Dispose releases both holders at once, since nothing would
            // release them later.
            if (Disposed)
            {
                if (swap.Previous != null)
                    ReleaseReader(swap.Previous);
                if (swap.Current != null)
                    ReleaseReader(swap.Current);
                return;
            }

            // On the first load there is no previous holder to release.
            if (swap.Previous == null)
                return;

            if (delay.TotalMilliseconds != 0)
                Task.Delay(delay).ContinueWith(_ => ReleaseReader(swap.Previous));
            else
                ReleaseReader(swap.Previous);
        }

        private SharedReference<RefCountedReader> CreateReaderHolder()
        {
            return new SharedReference<RefCountedReader>(new RefCountedReader(DirectoryMgr.OpenReader(), _logger));
        }

        public SharedReferenceLease<RefCountedReader> AcquireReader()
        {
            return _incRefCountedReader.Acquire();
        }

        /// <summary>
        /// Returns true when the holder and its reader were disposed, or when there was nothing to
        /// release, and false on any error.
        /// </summary>
        private bool ReleaseReader(SharedReference<RefCountedReader> holder)
        {
            if (holder == null)
                return true;

            try
            {
                holder.Dispose();
                holder.Value?.Dispose();
                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error dispose index reader {Message}", e.Message);
                // While leases are still out, disposal moves to the Released event; RefCount is
                // checked right after subscribing in case the last lease ended before the handler
                // was attached.
                if (e is ReferenceInUseException)
                {
                    holder.Released += OnReaderReleased;
                    if (holder.RefCount == 0)
                        OnReaderReleased(holder, null);
                }

                return false;
            }
        }

        private void OnIndexCommitted(object sender, CommittedEventArgs e)
        {
            TryReloadIndexReader("IndexCommitted", true);
        }

        /// <summary>
        /// Runs a single-hit term query on the key term to touch the index; for string keys the key
        /// is "warmup", otherwise default(T).
        /// </summary>
        protected virtual void WarmUp(SharedReference<DirectoryReader> reader)
        {
            using (reader.Acquire())
            {
                var searcher = _readerManager.Acquire();
                var key = typeof(T) == typeof(string) ? (T)(object)"warmup" : default;
                var query = new TermQuery(Schema.GetKeyTerm(key));
                searcher.Search(query, 1);
                _readerManager.Release(searcher);
            }
        }

        protected Term GetIndexQueue(T1 toUpdate)
        {
            return Schema.GetDocumentTerm(toUpdate);
        }

        /// <summary>
        /// Searches the current holder's reader directly, without taking a lease.
        /// </summary>
        public IList<IndexedResult> RapidSearchIndex(string query, int limit = 100) =>
            _incRefCountedReader.Value.Search(query, limit);

        /// <summary>
        /// Merges segments but does not reload the reader, unlike OptimizeAsync.
        /// </summary>
        public void Optimize()
        {
            _manager.ForceMerge();
        }

        public void DeleteCompletely(Query toDelete)
        {
            _manager.DeleteDocuments(toDelete);
        }

        public void DeleteCompletely(Term toDelete)
        {
            _manager.DeleteDocuments(toDelete);
        }

        public void Delete(params Term[] toDelete)
        {
            _manager.DeleteDocuments(toDelete);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public bool UpdateIndex(IndexedDocument obj, Analyzer analyzer)
        {
            if (Disposed)
                throw new ObjectDisposedException(GetType().FullName);
            return _manager.UpdateDocument(obj, analyzer);
        }

        /// <summary>
        /// Replaces whatever document carries the schema's key term for indexKey.
        /// </summary>
        public bool UpdateIndex(T indexKey, IndexedDocument obj, Analyzer analyzer)
        {
            var term = Schema.GetKeyTerm(indexKey);
            return _manager.UpdateDocument(term, obj, analyzer);
        }

        public long LastCommitTimestamp
        {
            get => Volatile.Read(ref _lastCommitTime);
        }

        /// <summary>
        /// Both counts read 0 before initialization and after Dispose.
        /// </summary>
        public int NumDocs => _manager?.NumDocs ?? 0;

        public int MaxDoc => _manager?.MaxDoc ?? 0;

        public async Task OptimizeAsync(IndexOperation operation, InfoStream infoStream)
        {
            // The timestamp is taken before the merge starts, not after it completes.
            Volatile.Write(ref _lastCommitTime, Stopwatch.GetTimestamp());
            await _manager.ForceMergeAsync(operation);
            ReloadIndexReader(operation.Reason ?? "FullOptimize", true, default, true);
        }

        public async Task FlushDeletesAsync(IndexOperation operation)
        {
            await _manager.FlushDeletesAsync(operation);
            ReloadIndexReader(operation.Reason ?? "FlushDelete", true, default, true);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Unhooks the commit event and timer first so no reload runs during teardown; readers go
        /// before the Writer they were built on, and the directory after the Writer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing || Disposed)
                return;
            if (Volatile.Read(ref Disposed))
                return;

            DirectoryMgr.OnCommitted -= OnIndexCommitted;
            _autoCommitTimer?.Dispose();
            _autoCommitTimer = null;

            _readerManager?.Dispose();
            _readerManager = null;
            DisposeReaderHolder(_previousRefCountedReader);
            _previousRefCountedReader = null;
            DisposeReaderHolder(_incRefCountedReader);
            _incRefCountedReader = null;
            _refCountedReader = null;

            _manager?.Dispose();
            _manager = null;

            _analyzer?.Dispose();
            _analyzer = null;
            DirectoryMgr.Dispose();

            // ReleaseMutex throws if the calling thread does not own the mutex, as when Dispose
            // runs on a different thread from the constructor, so that failure is ignored.
            try
            {
                _instanceLock?.ReleaseMutex();
            }
            catch
            {
            }

            _instanceLock?.Dispose();
            // Set last, so the early-return checks above only stop calls made after teardown
            // completes.
            Volatile.Write(ref Disposed, true);
        }

        /// <summary>
        /// Release and reader disposal are tried separately, so a failed release still disposes the
        /// reader.
        /// </summary>
        private void DisposeReaderHolder(SharedReference<RefCountedReader> holder)
        {
            if (holder == null)
                return;

            try
            {
                holder.Release();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error dispose index reader hold manager {Message}", e.Message);
            }

            try
            {
                holder.Value?.Dispose();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error dispose index reader instance {Message}", e.Message);
            }
        }

        private IndexWriterConfig NewIndexConfig(OpenMode openMode)
        {
            // Every config uses LUCENE_48 and whatever analyzer is current, so _analyzer must be
            // set first.
            return new IndexWriterConfig(IndexLuceneVersion, _analyzer) { OpenMode = openMode };
        }

        /// <summary>
        /// Timer callback; forces a reload so the reader is not held back by the 20 second
        /// throttle.
        /// </summary>
        private void OnAutoCommit(object state)
        {
            TryReloadIndexReader("Interval", true);
        }

        /// <summary>
        /// Static handler that finishes a deferred release: it disposes the reader, unsubscribes
        /// itself, then disposes the holder; sender must be the holder.
        /// </summary>
        internal static void OnReaderReleased(object sender, EventArgs e)
        {
            var holder = (SharedReference<RefCountedReader>)sender;
            holder.Value?.Dispose();
            holder.Released -= OnReaderReleased;
            holder.Dispose();
        }
    }
}
