using System;

namespace Brisatia.Producer.gh_eval
{
    /// <summary>
    /// The term for an event to input
    /// </summary>
    /// <typeparam name="T">The return type of the supplier</typeparam>
    /// <remarks>This is used to supply the input for a producer method. </remarks>
    internal class InputSupplier<T>
    {
        /// <summary>
        /// A value based on which a producer method determine the input of an event
        /// </summary>
        public int SequenceNo => _sequenceNo;
        private readonly int _sequenceNo;

        /// <summary>
        /// The sequencer of this producer
        /// </summary>
        public gh_eval_nu Sequencer => _sequencer;
        private readonly gh_eval_nu _sequencer;
        /// <summary>
        /// The method to supply the input for the producer method of a producer
        /// </summary>
        public System.Func<gh_eval_jf, T> Supplier => _supplier;
        private readonly Func<gh_eval_jf, T> _supplier;

        /// <summary>
        /// Create a supplier to supply the input to a producer method
        /// </summary>
        /// <param name="sequenceNo">A value based on which a producer method determine the input of an event</param>
        /// <param name="sequencer">The sequencer of the producer</param>
        /// <param name="supplier">The method to supply the input</param>
        public InputSupplier(int sequenceNo, gh_eval_nu sequencer, System.Func<gh_eval_jf, T> supplier)
        {
            // The three values are stored as given, with no argument checked, and the readonly
            // fields never change afterwards.
            _sequenceNo = sequenceNo;
            _sequencer = sequencer;
            _supplier = supplier;
        }
    }
}
