using System;
using System.Threading;

namespace Brisatia.Producer.gh_eval
{
    /// <summary>
    /// A template for the different producer-barriers of each producers
    /// </summary>
    /// <typeparam name="T0">The type of event</typeparam>
    internal class ProducerBarrierTemplate<T0> : IDisposable where T0 : gh_eval_et
    {
        private readonly gh_eval_nz _sequencer;
        private int _flushFlag;
        private readonly gh_eval_el<T0>[] _producerBarriers;
        private bool _disposed;

        /// <summary>
        /// All producer-barriers in array
        /// </summary>
        public gh_eval_el<T0>[] GetProducerBarriers() => _producerBarriers;

        /// <summary>
        /// Create a template for the producer-barriers
        /// for all producers shares
        /// </summary>
        /// <param name="producerCount">The number of producer-barriers</param>
        /// <param name="channelSequencer">A template for the sequencers for multiple independent producer-barriers</param>
        /// <param name="inputFunction">The producer method</param>
        public ProducerBarrierTemplate(int producerCount, gh_eval_nu channelSequencer, Func<gh_eval_jf, T0> inputFunction)
        {
            int index;
            // The shared sequencer wraps a gh_eval_nt over channelSequencer and gets no publish
            // callback. Each barrier instead gets its own gh_eval_nz over a gh_eval_nv of the same
            // channel sequencer.
            _sequencer = new gh_eval_nz(new gh_eval_nt(channelSequencer), null);
            _producerBarriers = new gh_eval_el<T0>[producerCount];
            // A producerCount of zero leaves an empty array, while a negative count throws
            // OverflowException when the array is created.
            for (index = 0; index < producerCount; index++)
            {
                gh_eval_nz barrierSequencer = new gh_eval_nz(
                    new gh_eval_nv(channelSequencer),
                    (published) => OnSequencePublished(published));


                // inputFunction is called once per barrier, in index order, with that barrier's
                // index and its own sequencer.
                gh_eval_el<T0> producerBarrier = new gh_eval_el<T0>(inputFunction(new gh_eval_jf(index, barrierSequencer)), barrierSequencer, index);

                GetProducerBarriers()[index] = producerBarrier;
            }
        }

        private void OnSequencePublished(gh_eval_nx published)
        {
            if (_sequencer.d(published.eval_b()))
            {
                // The flag is only ever set to 1, so several publishes before the next NextFlush
                // add up to a single pending flush.
                System.Threading.Volatile.Write(ref _flushFlag, 1);
            }
        }

        /// <summary>
        /// Give the returning value according to whether a flush is pending
        /// </summary>
        /// <returns>A boolean value decide whether there should be a flush of all consumers</returns>
        public bool IsFlushPending() => System.Threading.Volatile.Read(in _flushFlag) == 1;

        /// <summary>
        /// Take the pending flush, if any
        /// </summary>
        /// <returns>A boolean value decide whether a flush was pending</returns>
        public bool NextFlush()
        {
            if (_disposed)
            {
                throw new System.ObjectDisposedException(GetType().FullName,
                    "ConsumerPartitioner is Disposed, illegal call of NextFlush().");
            }

            // The atomic swap from 1 to 0 means that when several threads call NextFlush, only one
            // of them gets true for a given pending flush.
            return System.Threading.Interlocked.CompareExchange(ref _flushFlag, 0, 1) == 1;
        }

        /// <summary>
        /// Build a execution flow after all producers tell it can start
        /// </summary>
        /// <returns>A boolean value decide whether the execution flow should start</returns>
        public bool CanStart() => _sequencer.eval_d();

        /// <summary>
        /// Mark the release of the whole execution flow for all module threads to end
        /// </summary>
        public void Release() => _sequencer.e();

        /// <summary>
        /// Whether this template has been disposed
        /// </summary>
        public bool IsDisposed => _disposed;

        /// <summary>
        /// Release all resources
        /// </summary>
        public void Dispose()
        {
            // Once _disposed is set, later calls return at once without touching the sequencer
            // again.
            if (_disposed)
            {
                return;
            }

            _sequencer.Dispose();

            for (int index = 0; index < GetProducerBarriers().Length;)
            {
                GetProducerBarriers()[index].Dispose();
                _disposed = true;

                index++;

            }
        }
    }
}
