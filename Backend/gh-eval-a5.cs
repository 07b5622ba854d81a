/*
 * Routes a collection, queryable or async source, with a selector that takes a list or collection
 * of source items, to an iterator or async-enumerable object. The synchronous overloads reach
 * BatchCore, which builds a BatchIterator; the async overloads reach eval_c, eval_b or eval_d
 * instead. Each object is built in state -2 with the source, selector and batch size (default 500)
 * stored in its fields. BatchIterator is both the sequence and its enumerator. Its Dispose uses
 * the current state to choose which cleanup calls to run, then clears its working fields and
 * returns to state -2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Collections.Pooled;

internal partial class BatchingHelper
{
    /// <summary>
    /// NonSerialized keeps this field out of runtime serialization of a BatchingHelper instance.
    /// </summary>
    [NonSerialized]
    private string tag;
    /// <summary>
    /// This overload and the IQueryable one below pass T as both TSource and TResult, so the
    /// selector must return the same element type it receives.
    /// </summary>
    public static IEnumerable<T> GuaranteedBatchedLinq<T>(ICollection<T> source, Func<IList<T>, IEnumerable<T>> selector,
int batchSize = 500)
    {
        return BatchCore<T, T, ICollection<T>>(source, selector, batchSize);
    }
    public static IEnumerable<TResult> GuaranteedBatchedLinq<TSource, TResult>(ICollection<TSource> source, Func<IList<TSource>, IEnumerable<TResult>> selector, int batchSize = 500)
    {
        return BatchingHelper.BatchCore<TSource, TResult, ICollection<TSource>>(source, selector, batchSize);
    }
    public static IEnumerable<T> GuaranteedBatchedLinq<T>(IQueryable<T> source, Func<IList<T>, IEnumerable<T>> selector,
int batchSize = 500)
    {
        return BatchCore<T, T, IQueryable<T>>(source, selector, batchSize);
    }
    public static IEnumerable<TResult> GuaranteedBatchedLinq<TSource, TResult>(IQueryable<TSource> source, Func<IList<TSource>, IEnumerable<TResult>> selector, int batchSize = 500)
    {
        return BatchingHelper.BatchCore<TSource, TResult, IQueryable<TSource>>(source, selector, batchSize);
    }
    /// <summary>
    /// Creating the iterator takes no items from the source and makes no call to the selector. Any
    /// work waits until the returned sequence is enumerated.
    /// </summary>
    private static IEnumerable<TResult> BatchCore<TSource, TResult, TCollection>(TCollection source, Func<IList<TSource>, IEnumerable<TResult>> selector, int batchSize = 500) where TCollection : IEnumerable<TSource>
    {
        // The same value, -2, is what Dispose stores at the end, so a new iterator and a disposed
        // one share one state. That state matches no case in Dispose, so it runs no cleanup.
        return new BatchingHelper.BatchIterator<TSource, TResult, TCollection>(-2)
        {
            sourceParameter = source,
            selectorParameter = selector,
            batchSizeParameter = batchSize
        };
    }
    public static IAsyncEnumerable<T> GuaranteedBatchedLinqAsync<T>(ICollection<T> source, Func<IList<T>, Task<IEnumerable<T>>> selector, int batchSize = 500)
    {
        return BatchCore<T, T, ICollection<T>>(source, selector, batchSize);
    }
    public static IAsyncEnumerable<TResult> GuaranteedBatchedLinqAsync<TSource, TResult>(ICollection<TSource> source, Func<IList<TSource>, Task<IEnumerable<TResult>>> selector, int batchSize = 500)
    {
        return BatchingHelper.BatchCore<TSource, TResult, ICollection<TSource>>(source, selector, batchSize);
    }
    public static IAsyncEnumerable<T> GuaranteedBatchedLinqAsync<T>(IQueryable<T> source, Func<IList<T>, Task<IEnumerable<T>>> selector, int batchSize = 500)
    {
        return BatchCore<T, T, IQueryable<T>>(source, selector, batchSize);
    }
    public static IAsyncEnumerable<TResult> GuaranteedBatchedLinqAsync<TSource, TResult>(IQueryable<TSource> source, Func<IList<TSource>, Task<IEnumerable<TResult>>> selector, int batchSize = 500)
    {
        return BatchingHelper.BatchCore<TSource, TResult, IQueryable<TSource>>(source, selector, batchSize);
    }
    /// <summary>
    /// This form is chosen when the selector returns a Task of a sequence; it builds an eval_c
    /// rather than a BatchIterator.
    /// </summary>
    private static IAsyncEnumerable<TResult> BatchCore<TSource, TResult, TCollection>(TCollection source, Func<IList<TSource>, Task<IEnumerable<TResult>>> selector, int batchSize = 500) where TCollection : IEnumerable<TSource>
    {
        return new BatchingHelper.eval_c<TSource, TResult, TCollection>(-2)
        {
            eval_h = source,
            eval_l = selector,
            eval_j = batchSize
        };
    }
    public static IAsyncEnumerable<TResult> GuaranteedBatchedLinqAsync<TSource, TResult>(ICollection<TSource> source, Func<ICollection<TSource>, IAsyncEnumerable<TResult>> selector, int batchSize = 500)
    {
        return BatchingHelper.BatchCore<TSource, TResult, ICollection<TSource>>(source, selector, batchSize);
    }
    public static IAsyncEnumerable<TResult> GuaranteedBatchedLinqAsync<TSource, TResult>(IQueryable<TSource> source, Func<ICollection<TSource>, IAsyncEnumerable<TResult>> selector, int batchSize = 500)
    {
        return BatchingHelper.BatchCore<TSource, TResult, IQueryable<TSource>>(source, selector, batchSize);
    }
    /// <summary>
    /// This form is chosen when the selector takes an ICollection and returns an IAsyncEnumerable;
    /// it builds an eval_b.
    /// </summary>
    private static IAsyncEnumerable<TResult> BatchCore<TSource, TResult, TCollection>(TCollection source, Func<ICollection<TSource>, IAsyncEnumerable<TResult>> selector, int batchSize = 500) where TCollection : IEnumerable<TSource>
    {
        return new BatchingHelper.eval_b<TSource, TResult, TCollection>(-2)
        {
            eval_h = source,
            eval_l = selector,
            eval_j = batchSize
        };
    }
    /// <summary>
    /// An IAsyncEnumerable source cannot be a TCollection, so this overload builds eval_d directly.
    /// Note that eval_j holds the source and eval_h the batch size here, the reverse of the field
    /// use in eval_c and eval_b.
    /// </summary>
    public static IAsyncEnumerable<TResult> GuaranteedBatchedLinqAsync<TSource, TResult>(IAsyncEnumerable<TSource> source, Func<IList<TSource>, Task<IEnumerable<TResult>>> selector, int batchSize = 500)
    {
        return new BatchingHelper.eval_d<TSource, TResult>(-2)
        {
            eval_j = source,
            eval_l = selector,
            eval_h = batchSize
        };
    }
    private sealed partial class BatchIterator<TSource, TResult, TCollection> : IEnumerable<TResult>,
IEnumerable, IEnumerator<TResult>, IEnumerator, IDisposable where TCollection : IEnumerable<TSource>
    {
        /// <summary>
        /// The working state; Dispose reads it to decide which cleanup calls to make.
        /// </summary>
        private int state;

        private TResult current;

        private int initialThreadId;

        private TCollection source;

        /// <summary>
        /// Each Parameter field is set by the object initializer in BatchCore, beside a private
        /// working field of the same type.
        /// </summary>
        public TCollection sourceParameter;

        private int batchSize;

        public int batchSizeParameter;

        private Func<IList<TSource>, IEnumerable<TResult>> selector;

        public Func<IList<TSource>, IEnumerable<TResult>> selectorParameter;

        /// <summary>
        /// The batch is a PooledList from Collections.Pooled, whose backing array comes from an
        /// array pool. Dispose clears this reference and the three working fields below only after
        /// its cleanup calls finish.
        /// </summary>
        private PooledList<TSource> batch;

        private IEnumerator<TResult> resultEnumerator;

        private ICollection<TSource> collection;

        private int position;

        private IEnumerator<TSource> sourceEnumerator;
        /// <summary>
        /// NonSerialized excludes this field from runtime serialization of the iterator.
        /// </summary>
        [NonSerialized]
        internal string tag;
        /// <summary>
        /// Stores the given state and the managed thread id of the constructing thread.
        /// </summary>
        [DebuggerHidden]
        public BatchIterator(int initialState)
        {
            this.state = initialState;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }
        /// <summary>
        /// Each try with an empty body exists so that its cleanup call sits in a finally. Because
        /// of this nesting, the outer cleanup calls still run when an inner one throws.
        /// </summary>
        [DebuggerHidden]
        void IDisposable.Dispose()
        {
            int currentState = state;
            switch (currentState)
            {
                // Example for state 3: eval_b runs, then eval_c, then eval_d. For -8 only eval_c
                // and eval_d run, and for -7 only eval_d.
                case -10:
                case -9:
                case -8:
                case -7:
                case 3:
                case 4:
                    try
                    {
                        // States -10 and 4 add eval_a before eval_d and skip the eval_b/eval_c
                        // branch.
                        if (currentState == -10 || currentState == 4)
                        {
                            try
                            {
                            }
                            finally
                            {
                                eval_a();
                            }
                        }
                        else if (currentState == -9 || currentState == -8 || currentState == 3)
                        {
                            try
                            {
                                // Within this branch, -8 skips eval_b, so eval_b runs only for -9
                                // and 3.
                                if (currentState == -9 || currentState == 3)
                                {
                                    try
                                    {
                                    }
                                    finally
                                    {
                                        eval_b();
                                    }
                                }
                            }
                            finally
                            {
                                eval_c();
                            }
                        }
                    }
                    finally
                    {
                        // eval_d is the outermost cleanup for the whole group from -10 to -7 and
                        // states 3 and 4.
                        eval_d();
                    }
                    break;
                // States -6 and 2 run eval_f and then eval_h. State -5 runs eval_h only.
                case -6:
                case -5:
                case 2:
                    try
                    {
                        if (currentState == -6 || currentState == 2)
                        {
                            try
                            {
                            }
                            finally
                            {
                                eval_f();
                            }
                        }
                    }
                    finally
                    {
                        eval_h();
                    }
                    break;
                // States -4 and 1 run eval_j and then eval_k. State -3 runs eval_k only. Any state
                // outside the listed cases, such as -2, falls through with no cleanup call.
                case -4:
                case -3:
                case 1:
                    try
                    {
                        if (currentState == -4 || currentState == 1)
                        {
                            try
                            {
                            }
                            finally
                            {
                                eval_j();
                            }
                        }
                    }
                    finally
                    {
                        eval_k();
                    }
                    break;
            }
            // These fields are cleared whatever the state was, so the collections and enumerators
            // they held can be collected once the iterator is disposed.
            batch = null;
            resultEnumerator = null;
            collection = null;
            sourceEnumerator = null;
            // Going back to -2 makes a second Dispose match no case, so it repeats no cleanup
            // call.
            state = -2;
        }
    }
}
