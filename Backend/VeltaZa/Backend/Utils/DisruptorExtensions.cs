/*
 * Claims ring buffer sequences, builds worker-pool disruptors and sizes their buffers. Next
 * forwards to NextWithTimeout, which polls once a second and returns -1 when time runs out.
 * NextOrFlush builds on Next: on -1 it resets and then flushes the entries below the cursor.
 * NextBlocking never gives up. CreateWorkerPool derives a power-of-two buffer size from the worker
 * count and registers one handler instance for every worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Disruptor;
using Disruptor.Dsl;

namespace VeltaZa.Backend.Utils
{
    internal static class DisruptorExtensions
    {
        /// Claims the next sequence of the disruptor's ring buffer.
        public static long Next<T>(this Disruptor<T> disruptor, TimeSpan timeout) where T : class
        {
            if (disruptor == null)
            {
                throw new ArgumentNullException("disruptor");
            }
            return NextWithTimeout(disruptor.RingBuffer, timeout);
        }

        /// Tries to claim the next sequence, waiting in steps of one second.
        /// Returns -1 when no sequence could be claimed in time.
        public static long NextWithTimeout<T>(this RingBuffer<T> ringBuffer, TimeSpan timeout) where T : class
        {
            if (ringBuffer == null)
            {
                throw new ArgumentNullException("ringBuffer");
            }
            if (ringBuffer.TryNext(out long sequence))
            {
                return sequence;
            }
            // The wait counts only the sleeps, not the time spent in TryNext, so the real elapsed
            // time is somewhat longer.
            int sleepMilliseconds = 1000;
            int waitedMilliseconds = 0;
            // The loop runs while either bound is unmet, but the check inside returns -1 once the
            // wait passes the timeout. With 2500 ms, tries happen at 0, 1000, 2000 and 3000; at
            // 3000 it returns -1. With 15000 ms, the loop ends at 15000 and the last try below
            // decides.
            while (waitedMilliseconds < 10000 || waitedMilliseconds < timeout.TotalMilliseconds)
            {
                if (ringBuffer.TryNext(out long next))
                {
                    return next;
                }
                if (waitedMilliseconds > timeout.TotalMilliseconds)
                {
                    return -1L;
                }
                Thread.Sleep(sleepMilliseconds);
                waitedMilliseconds += sleepMilliseconds;
            }
            if (ringBuffer.TryNext(out long last))
            {
                return last;
            }
            return -1L;
        }

        /// Claims the next sequence; when none is available, resets and flushes
        /// all entries of the ring buffer and returns -1.
        public static long NextOrFlush<T>(this Disruptor<T> disruptor, TimeSpan timeout) where T : class, IFlushable
        {
            var ringBuffer = disruptor.RingBuffer;
            long sequence = Next(disruptor, timeout);
            if (sequence != -1L)
            {
                return sequence;
            }
            // All entries are reset before any is flushed, so flushing never sees an entry that
            // has not been reset yet.
            for (long i = 0L; i < ringBuffer.Cursor; i++)
            {
                var entry = ringBuffer[i];
                if (entry != null)
                {
                    entry.Reset();
                }
            }
            // Flush errors are collected so that one failing entry does not stop the rest. They
            // are thrown together after every entry has been tried.
            var errors = new List<Exception>();
            for (long i = 0L; i < ringBuffer.Cursor; i++)
            {
                var entry = ringBuffer[i];
                if (entry == null)
                {
                    continue;
                }
                try
                {
                    entry.Flush();
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                }
            }
            if (errors.Count > 0)
            {
                throw new AggregateException(errors);
            }
            // Returning -1 still tells the caller that no sequence was claimed, even though the
            // buffer was flushed.
            return -1L;
        }

        /// Claims the next sequence, retrying with growing pauses until one is free.
        public static long NextBlocking<T>(this RingBuffer<T> ringBuffer) where T : class
        {
            if (ringBuffer == null)
            {
                throw new ArgumentNullException("ringBuffer");
            }
            if (ringBuffer.TryNext(out long sequence))
            {
                return sequence;
            }
            // Sleeps grow as 0, 1, ... 999 ms, about 8.3 minutes in all. After that it polls every
            // second forever, so this never returns -1.
            for (int attempt = 0; attempt < 1000; attempt++)
            {
                if (ringBuffer.TryNext(out long next))
                {
                    return next;
                }
                Thread.Sleep(attempt);
            }
            while (true)
            {
                if (ringBuffer.TryNext(out long next))
                {
                    return next;
                }
                Thread.Sleep(1000);
            }
        }

        public static bool IsPowerOfTwo(int value)
        {
            if (value <= 0)
            {
                return false;
            }
            // value - 1 clears the lowest set bit and sets the bits below it. 8 & 7 = 0 gives
            // true, while 12 & 11 = 8 gives false.
            return (value & value - 1) == 0;
        }

        /// Creates a disruptor whose workers all use the given handler.
        /// The buffer size is the square of the (even) worker count, rounded up to a power of two.
        public static Disruptor<T> CreateWorkerPool<T>(Func<T> eventFactory, int workerCount, IWorkHandler<T> workHandler) where T : class
        {
            // An odd count is rounded up to even before squaring. For example, 3 gives 4, then 16,
            // which is already a power of two. And 5 gives 6, then 36, which the loop raises to
            // 64.
            int bufferSize = (int)Math.Pow(workerCount + (workerCount % 2 != 0 ? 1 : 0), 2d);
            while (!IsPowerOfTwo(bufferSize))
            {
                bufferSize++;
            }
            // A single producer type means only one thread should publish to this buffer.
            var disruptor = new Disruptor<T>(eventFactory, bufferSize, TaskScheduler.Default, ProducerType.Single, new BlockingWaitStrategy());
            // The same handler instance is repeated, so all workers share one object.
            var handlers = Enumerable.Repeat(workHandler, workerCount).ToArray();
            disruptor.HandleEventsWithWorkerPool(handlers);
            return disruptor;
        }
    }
}
