namespace VeltaZa.eval
{
    /// <summary>
    /// What <see cref="IndexWriterHost.RunAsync"/> does with the writer (IndexWriteOptions).
    /// </summary>
    internal class IndexWriteOptions
    {
        /// <summary>Flush: let the flush trigger merges.</summary>
        public bool eval_a;

        /// <summary>Flush: apply all buffered deletes.</summary>
        public bool eval_b;

        /// <summary>Only merge away deleted documents (instead of a flush).</summary>
        public bool eval_c;

        /// <summary>Merge the index down to one segment.</summary>
        public bool eval_d;

        /// <summary>Commit when done.</summary>
        public bool eval_e;
    }
}
