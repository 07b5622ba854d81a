using System;

namespace VeltaZa.eval
{
    /// <summary>
    /// One run of a write operation on the index (IndexWriteOperation): when it was queued, started and finished, and how it failed.
    /// </summary>
    internal class IndexWriteOperation
    {
        private DateTime? started;
        private DateTime? finished;

        public IndexWriteOperation(DateTime queued, IndexWriteOptions options, IndexWriteRequest request)
        {
            Queued = queued;
            Options = options;
            Request = request;
        }

        public DateTime Queued { get; }

        public IndexWriteOptions Options { get; }

        public IndexWriteRequest Request { get; }

        /// <summary>Whether the operation is running.</summary>
        public volatile bool IsRunning;

        public Exception Error { get; private set; }

        public DateTime? Started => started;

        /// <summary>Marks the start.</summary>
        public void MarkStarted(DateTime time) => started = time;

        /// <summary>Marks the failure.</summary>
        public void MarkFailed(Exception error)
        {
            Error = error;
            IsRunning = false;
            finished = DateTime.Now;
        }

        /// <summary>Marks the end.</summary>
        public void MarkFinished(DateTime time) => finished = time;

        /// <summary>When it finished, if it has.</summary>
        public DateTime? GetFinished() => finished;
    }
}
