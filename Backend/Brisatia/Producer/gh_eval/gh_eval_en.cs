using System;
using System.Linq;
using System.Threading.Tasks;

namespace Brisatia.Producer.gh_eval
{
    /// <summary>
    /// The passenger delivery-platform to contain all staff necessary for creating
    /// an execution flow
    /// </summary>
    /// <typeparam name="T0">the type of producer's return value</typeparam>
    /// <typeparam name="T1">The type of event</typeparam>
    internal class DeliveryPlatform<T0, T1> : IDisposable where T1 : gh_eval_et
    {
        /// <summary>
        /// All producer-barriers
        /// </summary>
        public readonly ProducerBarrierTemplate<T1> BarrierTemplate;
        /// <summary>
        /// All producers
        /// </summary>
        public readonly gh_eval_el<T1>[] ProducerBarriers;
        /// <summary>
        /// All consumers
        /// </summary>
        public readonly ConsumerPartitioner<T0, T1>[] Consumers;
        /// <summary>
        /// The tasks of all producers
        /// </summary>
        public readonly Task<T0>[] ProducerTasks;
        private readonly T1[] _initialEvents;

        /// <summary>
        /// The array of each producer-barrier's resource at the start of the execution flow
        /// </summary>
        public T1[] InitialEvents => _initialEvents;

        /// <summary>
        /// Create the delivery-platform according to the information of each producer
        /// </summary>
        /// <param name="template">A template for creating producer-barrier</param>
        public DeliveryPlatform(ProducerBarrierTemplate<T1> template)
        {
            // This is the same array the template holds, so disposing the template through Dispose
            // also disposes these barriers.
            ProducerBarriers = template.GetProducerBarriers();
            BarrierTemplate = template;
            // ProducerTasks and Consumers get one slot per producer-barrier, and every slot starts
            // out null.
            this.ProducerTasks = new Task<T0>[template.GetProducerBarriers().Length];
            this.Consumers = new ConsumerPartitioner<T0, T1>[template.GetProducerBarriers().Length];
            // Each barrier's b is read once, at construction, so a later change to a barrier's b
            // does not update InitialEvents.
            T1[] initialEvents = template.GetProducerBarriers().Select(c => c.b).ToArray();
            _initialEvents = initialEvents;
        }

        /// <summary>
        /// Release all resource
        /// </summary>
        public void Dispose()
        {
            // Only the template is disposed here; the entries in Consumers are not disposed by
            // this method.
            BarrierTemplate.Dispose();
        }
    }
}
