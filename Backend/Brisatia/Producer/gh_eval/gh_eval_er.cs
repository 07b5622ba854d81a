using System;
using System.Threading.Tasks;

namespace Brisatia.Producer.gh_eval
{
    /// <summary>
    /// Create a consumer to consume a producer-barrier in partition
    /// </summary>
    /// <typeparam name="T0">the type of producer's return value</typeparam>
    /// <typeparam name="T1">The type of event</typeparam>
    internal class ConsumerPartitioner<T0, T1> : IDisposable where T1 : gh_eval_et
    {
        private readonly Task<T0> _consumerTask;
        private readonly gh_eval_el<T1> _producerBarrier;
        private bool _disposed;

        /// <summary>
        /// Create a root consumer for the consuming task of eventually usable value during an execution flow
        /// </summary>
        /// <param name="consumerTask">The task of all actions for consuming events</param>
        /// <param name="producerBarrier">The producer-barrier of the consumer</param>
        public ConsumerPartitioner(Task<T0> consumerTask, gh_eval_el<T1> producerBarrier)
        {
            // Both values are stored as given, with no null check.
            _consumerTask = consumerTask;
            _producerBarrier = producerBarrier;
        }

        /// <summary>
        /// The task of all actions for consuming events after a producer produced the event on its producer-barrier
        /// </summary>
        public Task<T0> ConsumerTask => _consumerTask;

        /// <summary>
        /// The producer-barrier this consumer uses
        /// </summary>
        public gh_eval_el<T1> ProducerBarrier => _producerBarrier;

        /// <summary>
        /// Notify the blocking consuming thread
        /// </summary>
        public void Notify()
        {
            ProducerBarrier.eval_i();
        }

        /// <summary>
        /// The tasks for the consumer to consume all events in partition 
        /// </summary>
        public void Consume()
        {
            ProducerBarrier.eval_h();
        }

        /// <summary>
        /// Whether this consumer has been disposed
        /// </summary>
        public bool IsDisposed => _disposed;

        /// <summary>
        /// Release the resources
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Disposing a consumer also disposes its producer-barrier. A ProducerBarrierTemplate
            // holding the same instance disposes its barriers as well.
            ProducerBarrier.Dispose();
            // The flag is set only after the barrier's Dispose returns, so if that throws, a later
            // Dispose call tries again.
            _disposed = true;

        }
    }
}
