using System.Threading.Tasks;

namespace Brisatia.Producer.gh_eval
{
    /// <summary>
    /// Information ready to feed to-be-built flow
    /// </summary>
    /// <typeparam name="T0">the type of producer's return value</typeparam>
    internal class FlowOutput<T0>
    {
        /// <summary>
        /// The array is kept as passed, not copied, so GetSubSequences hands out the caller's array
        /// and changes made on either side are shared.
        /// </summary>
        private readonly Task<T0>[] _subSequences;
        private readonly int _finalIndex;

        /// <summary>
        /// List of all tasks of the producers
        /// </summary>
        public Task<T0>[] GetSubSequences() => _subSequences;

        /// <summary>
        /// The task of the final event processed by the BatchConsumer in the last stage of the
        /// execution flow
        /// </summary>
        public readonly Task<T0[]> BatchTask;

        /// <summary>
        /// The index of the final event processed by the BatchConsumer in the last stage of the
        /// execution flow
        /// </summary>
        public int FinalIndex => _finalIndex;

        /// <summary>
        /// Create an output of a flow according to a tuple and tasks
        /// </summary>
        /// <param name="batchTask">The task of the final event processed by the BatchConsumer 
        /// in the last stage</param>
        /// <param name="subSequences">The subsequence of producers' tasks excluding those outside a stage
        /// and the base task of this execution flow</param>
        /// <param name="tupleRight">the return value of indexing of the final event of the execution flow</param>
        public FlowOutput(Task<T0[]> batchTask, Task<T0>[] subSequences, int tupleRight)
        {
            _subSequences = subSequences;
            // The tupleRight value is stored unchanged and is not checked against the length of
            // the subsequences or of the batch result.
            _finalIndex = tupleRight;
            BatchTask = batchTask;
        }
    }
}
