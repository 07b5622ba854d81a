/*
 * Bundles a disruptor with the work handlers of its pool so they can be started, fed and cleaned
 * up together. Next claims sequences with the timeout rules of DisruptorExtensions.Next, returning
 * -1 when none is free in time. The implicit conversion lets the pool be passed wherever a
 * Disruptor<T> is expected. Flush and Dispose act only on handlers that implement IFlushable or
 * IDisposable and skip the rest.
 */
using System;
using Disruptor;
using Disruptor.Dsl;

namespace VeltaZa.Backend.Utils
{
    /// Wraps a disruptor together with the work handlers of its worker pool.
    internal class DisruptorWorkerPool<T> : IDisposable where T : class
    {
        public readonly Disruptor<T> EventDisruptor;
        public readonly IWorkHandler<T>[] WorkHandlers;
        public readonly RingBuffer<T> EventRingBuffer;

        public DisruptorWorkerPool(Disruptor<T> disruptor, IWorkHandler<T>[] workHandlers)
        {
            EventDisruptor = disruptor;
            WorkHandlers = workHandlers;
            // The ring buffer is read once here, so a null disruptor fails at construction.
            EventRingBuffer = disruptor.RingBuffer;
        }

        public void Start()
        {
            EventDisruptor.Start();
        }

        /// Claims the next sequence of the ring buffer.
        public long Next(TimeSpan timeout)
        {
            return DisruptorExtensions.Next(EventDisruptor, timeout);
        }

        public static implicit operator Disruptor<T>(DisruptorWorkerPool<T> pool)
        {
            return pool.EventDisruptor;
        }

        /// Flushes every work handler that supports flushing.
        public void Flush()
        {
            var handlers = WorkHandlers;
            if (handlers == null)
            {
                return;
            }
            for (int i = 0; i < handlers.Length; i++)
            {
                var flushable = handlers[i] as IFlushable;
                if (flushable != null)
                {
                    // No exception is caught, so a throw from one handler stops the handlers after
                    // it.
                    flushable.Flush();
                }
            }
        }

        public void Dispose()
        {
            var handlers = WorkHandlers;
            if (handlers == null)
            {
                return;
            }
            for (int i = 0; i < handlers.Length; i++)
            {
                var disposable = handlers[i] as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
