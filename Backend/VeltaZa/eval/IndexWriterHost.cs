/*
 * Wraps a Lucene IndexWriter over a directory that is either passed in or obtained from an
 * IndexDirectory provider, and runs flush, merge and commit steps as tracked operations. Open must
 * be called first: Writer, Reader, OpenNewReader and RunAsync all go through the Writer property,
 * which throws until a writer exists. RunAsync does its work synchronously under one lock, records
 * timing on the shared current operation, and raises OperationCompleted on a thread-pool task.
 * Dispose releases the reader, then the writer, then the directory, and drops event subscribers.
 */
using Lucene.Net.Index;
using Lucene.Net.Store;
using Directory = Lucene.Net.Store.Directory;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa.Backend.Searching.Domain;
namespace VeltaZa.eval
{
    internal class IndexWriterHost : IDisposable
    {
        public IndexWriterHost(IndexDirectory provider, Directory directory = null)
        {
            this.provider = provider;
            this.directory = directory;
        }
        public void Open(IndexWriterConfig config)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
            bool created = false;
            if (this.directory == null)
            {
                // The provider reports whether it created the directory; when a directory was
                // given to the constructor, created stays false.
                this.directory = this.provider.OpenForWriting(out created);
            }
            // A newly created directory may hold no index yet, so CREATE_OR_APPEND lets the writer
            // start one; otherwise APPEND opens the existing index and fails if there is none.
            config.OpenMode = created ? OpenMode.CREATE_OR_APPEND : OpenMode.APPEND;
            this.writer = IndexWriterHost.CreateWriter(this.directory, config);
        }
        #region 属性
        public string Location
        {
            get
            {
                return this.provider.GetPath();
            }
        }
        public DirectoryReader Reader
        {
            get
            {
                var value = this.reader;
                // The first reader is cached and returned on every later call; nothing here
                // reopens it, so it keeps the view it had when first opened.
                if (value == null)
                {
                    value = this.reader = IndexWriterHost.OpenReader(this.Writer);
                }
                return value;
            }
        }
        public IndexWriter Writer
        {
            get
            {
                return (this.writer ?? throw new InvalidOperationException("Not initialized"));
            }
        }
        public IndexWriteOperation CurrentOperation
        {
            get
            {
                return this.current;
            }
        }
        public bool IsRunning
        {
            get
            {
                return this.current?.IsRunning ?? false;
            }
        }
        public int PendingCount
        {
            get
            {
                return this.pendingCount;
            }
        }
        public DateTime? LastFinished
        {
            get
            {
                // Null before any RunAsync call; afterwards it reflects only the most recent
                // operation.
                return this.current?.GetFinished();
            }
        }
        #endregion 属性
        public event EventHandler<IndexWriteOperation> OperationCompleted;
        #region 方法
        private static IndexWriter CreateWriter(Directory directory, IndexWriterConfig config)
        {
            return new IndexWriter(directory, config);
        }
        private static DirectoryReader OpenReader(IndexWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }
            // Opening from the writer gives a near-real-time view that includes uncommitted
            // changes; false means buffered deletes are not applied first.
            return DirectoryReader.Open(writer, false);
        }
        /// <summary>
        /// Each call opens a separate reader that the caller owns and must dispose, unlike the
        /// cached Reader.
        /// </summary>
        public DirectoryReader OpenNewReader()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
            return IndexWriterHost.OpenReader(this.Writer);
        }
        public Task RunAsync(IndexWriteRequest request, IndexWriteOptions options)
        {
            this.ThrowIfDisposed();
            // Counts callers that are waiting for or inside the lock; both the success and failure
            // paths decrement it.
            Interlocked.Increment(ref this.pendingCount);
            var operation = new IndexWriteOperation(DateTime.Now, options, request);
            IndexWriter writer = this.Writer;
            try
            {
                // The lock serializes operations, so current and its flags describe one operation
                // at a time.
                lock (this.syncRoot)
                {
                    this.current = operation;
                    operation.IsRunning = true;
                    operation.MarkStarted(DateTime.Now);
                    // For example, options with ForceMergeDeletes false, ForceMerge true and
                    // Commit true give a flush, a merge down to one segment, then a commit.
                    if (options.ForceMergeDeletes)
                    {
                        writer.ForceMergeDeletes(true);
                    }
                    else
                    {
                        writer.Flush(options.TriggerMerge, options.ApplyAllDeletes);
                    }
                    if (options.ForceMerge)
                    {
                        writer.ForceMerge(1, true);
                    }
                    if (options.Commit)
                    {
                        writer.Commit();
                    }
                    operation.MarkFinished(DateTime.Now);
                    operation.IsRunning = false;
                }
                Interlocked.Decrement(ref this.pendingCount);
                // The returned task covers only the event; all writer work is already done when
                // RunAsync returns.
                return Task.Run(() => this.OperationCompleted?.Invoke(this, operation));
            }
            catch (Exception ex)
            {
                // The exception is rethrown directly to the caller, not through the returned Task.
                Interlocked.Decrement(ref this.pendingCount);
                operation.MarkFailed(ex);
                throw;
            }
        }
        public void CopyTo(string path)
        {
            Directory source = this.directory;
            using (FSDirectory target = FSDirectory.Open(path))
            {
                string[] files = source.ListAll();
                for (int i = 0; i < files.Length; i++)
                {
                    string file = files[i];
                    // Skips the lock file held by this writer so it is not copied into the target
                    // directory.
                    if (file == "write.lock")
                    {
                        continue;
                    }
                    source.Copy(target, file, file, IOContext.DEFAULT);
                }
            }
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ThrowIfDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here without touching any resource.
            if (Volatile.Read(ref this.disposed))
            {
                return;
            }
            // The reader is disposed before the writer it was opened from, and both before their
            // directory.
            this.reader?.Dispose();
            this.reader = null;
            this.writer?.Dispose();
            this.writer = null;
            this.directory?.Dispose();
            this.directory = null;
            this.OperationCompleted = null;
            Volatile.Write(ref this.disposed, true);
        }
        #endregion 方法
        #region 字段
        private readonly IndexDirectory provider;
        private readonly object syncRoot = new object();
        private Directory directory;
        private IndexWriter writer;
        private DirectoryReader reader;
        /// <summary>
        /// Volatile so the properties can read the latest operation from other threads without
        /// taking the lock.
        /// </summary>
        private volatile IndexWriteOperation current;
        private int pendingCount;
        private bool disposed;
        #endregion
    }
}
