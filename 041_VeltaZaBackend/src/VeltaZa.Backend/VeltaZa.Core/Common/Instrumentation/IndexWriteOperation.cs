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
        public volatile bool eval_d;

        public Exception Error { get; private set; }

        public DateTime? Started => started;

        /// <summary>Marks the start.</summary>
        public void eval_g(DateTime time) => started = time;

        /// <summary>Marks the failure.</summary>
        public void eval_g(Exception error)
        {
            Error = error;
            eval_d = false;
            finished = DateTime.Now;
        }

        /// <summary>Marks the end.</summary>
        public void eval_h(DateTime time) => finished = time;

        /// <summary>When it finished, if it has.</summary>
        public DateTime? eval_i() => finished;
    }
}
