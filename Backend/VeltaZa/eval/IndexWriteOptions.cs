namespace VeltaZa.eval
{
    /// <summary>
    /// What <see cref="IndexWriterHost.RunAsync"/> does with the writer (IndexWriteOptions).
    /// </summary>
    internal class IndexWriteOptions
    {
        /// <summary>Flush: let the flush trigger merges.</summary>
        public bool TriggerMerge;

        /// <summary>Flush: apply all buffered deletes.</summary>
        public bool ApplyAllDeletes;

        /// <summary>Only merge away deleted documents (instead of a flush).</summary>
        public bool ForceMergeDeletes;

        /// <summary>Merge the index down to one segment.</summary>
        public bool ForceMerge;

        /// <summary>Commit when done.</summary>
        public bool Commit;
    }
}
