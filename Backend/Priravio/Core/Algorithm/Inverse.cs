/*
 * Builds list views over a contiguous slice of an IList without copying the elements. eval_alt
 * runs each element in the slice through a selector at the moment it is read. It delegates
 * enumeration to SelectListSegmentEnumerator, which walks the same slice from startIndex. eval_alt
 * keeps a reference to the source list, so later changes to that list show through.
 * OverlayListSegment extends BucketListSegment so that writes go into a private dictionary keyed
 * by segment position, and reads check that dictionary first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Priravio.Core.Miscellaneous.Buckets;
using Priravio.Core.Miscellaneous.Buckets.func;

namespace Priravio.Core.Algorithm
{
    /// <summary>
    /// Nothing is cached, so the selector runs again on every read of an element.
    /// </summary>
    internal class eval_alt<TSource, TResult> : IList<TResult>, ICollection<TResult>, IEnumerable<TResult>, IEnumerable
    {
        private readonly int startIndex;
        private readonly int takeCount;
        private readonly IList<TSource> list;
        private readonly Func<TSource, TResult> selector;
        public IList<TSource> GetSource()
        {
            return list;
        }
        /// <summary>
        /// Checks that the slice fits inside the list. For a 10-element list with startIndex 3,
        /// seven elements fit, so takeCount 4 is accepted and takeCount 8 throws. An empty list is
        /// rejected whatever the other arguments are.
        /// </summary>
        public eval_alt(IList<TSource> list, Func<TSource, TResult> selector, int startIndex, int takeCount)
        {
            if (takeCount == 0)
            {
                throw new ArgumentOutOfRangeException("takeCount", "takeCount should greater than Zero");
            }
            if (list == null)
            {
                throw new ArgumentNullException("bucket");
            }
            int num = list.Count;
            if (num == 0)
            {
                throw new ArgumentOutOfRangeException("listCount", "listCount should greater than takeCount");
            }
            if (startIndex >= num)
            {
                throw new ArgumentOutOfRangeException("startIndex", "startIndex should greater or equals listCount");
            }
            if (takeCount > num - startIndex)
            {
                throw new ArgumentOutOfRangeException("startIndex", "takeCount should greater than listCount - startIndex");
            }
            this.list = list;
            this.startIndex = startIndex;
            this.takeCount = takeCount;
            this.selector = selector;
        }
        public TResult this[int i]
        {
            get
            {
                // Segment index i maps to source index startIndex + i, so with startIndex 3, i = 2
                // reads list[5].
                return selector(list[startIndex + i]);
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Gives the slice length, not the length of the source list.
        /// </summary>
        public int Count => takeCount;
        public  bool IsReadOnly => false;
        public void Add(TResult item)
        {
            throw new NotSupportedException();
        }
        public void Clear()
        {
            throw new NotSupportedException();
        }
        public  bool Contains(TResult item)
        {
            throw new NotSupportedException();
        }
        public  void CopyTo(TResult[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public IEnumerator<TResult> GetEnumerator()
        {
            // Each call returns a new enumerator positioned at the start of the slice.
            return new SelectListSegmentEnumerator<TSource, TResult>(list, startIndex, takeCount, selector);
        }
        public int IndexOf(TResult item)
        {
            throw new NotSupportedException();
        }
        public  void Insert(int index, TResult item)
        {
            throw new NotSupportedException();
        }
        public  bool Remove(TResult item)
        {
            throw new NotSupportedException();
        }
        public  void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Walks source positions startIndex through startIndex + takeCount - 1 and applies the
    /// selector as each one is reached.
    /// </summary>
    internal class SelectListSegmentEnumerator<TSource, TResult> : IEnumerator<TResult>, IEnumerator, IDisposable
    {
        private IList<TSource> list;
        private readonly int startIndex;
        private readonly int takeCount;
        private int position;
        /// <summary>
        /// Holds the last projected value, which is the default of TResult until MoveNext first
        /// succeeds.
        /// </summary>
        private TResult current;
        private readonly Func<TSource, TResult> selector;
        public SelectListSegmentEnumerator(IList<TSource> list, int startIndex, int takeCount, Func<TSource, TResult> selector)
        {
            this.selector = selector;
            this.list = list;
            this.startIndex = startIndex;
            position = startIndex;
            this.takeCount = takeCount;
        }
        public  TResult Current => current;
        object IEnumerator.Current => Current;
        public  void Dispose()
        {
            list = null;
        }
        public  bool MoveNext()
        {
            int num = position;
            // With startIndex 3 and takeCount 4, this yields positions 3, 4, 5 and 6, then returns
            // false at 7. Position is not advanced after that, so later calls keep returning
            // false.
            if (num < startIndex + takeCount)
            {
                current = selector(list[position]);
                position++;
                return true;
            }
            return false;
        }
        public  void Reset()
        {
            // Only the position is rewound; current keeps its last value until the next successful
            // MoveNext.
            position = startIndex;
        }
    }
    internal class OverlayListSegment<T> : BucketListSegment<T>, IList, ICollection, IEnumerable
    {
        /// <summary>
        /// Created on the first write. Its keys are indices relative to the segment, and null means
        /// no position has been overridden.
        /// </summary>
        private Dictionary<int, T> dictionary;
        public OverlayListSegment(IList<T> list, int startIndex, int takeCount) : base(list, startIndex, takeCount, BucketCountMode.a)
        {
        }
        [IndexerName("Item")]
        public  T this[int index]
        {
            get
            {
                // An overridden position takes precedence; otherwise the index is shifted by
                // StartIndex into the underlying list.
                T value;
                if (dictionary != null && dictionary.TryGetValue(index, out value))
                {
                    return value;
                }
                return Bucket[StartIndex + index];
            }
            set
            {
                if (dictionary == null)
                {
                    dictionary = new Dictionary<int, T>();
                }
                // Writing the same index again replaces the earlier override, and this setter
                // never writes to the underlying list.
                dictionary[index] = value;
            }
        }
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // The cast throws when value cannot be converted to T.
                this[index] = (T)value;
            }
        }
        public IEnumerator<T> GetEnumerator()
        {
            // When any override exists, the enumerator is given this segment itself, starting at
            // 0, instead of the underlying list at StartIndex, so overridden positions are not
            // bypassed.
            if (dictionary != null && dictionary.Count != 0)
            {
                return new ListSegmentEnumerator<T>(this, 0, GetCount());
            }
            return new ListSegmentEnumerator<T>(Bucket, StartIndex, GetCount());
        }
    }
}
