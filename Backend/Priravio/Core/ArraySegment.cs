/*
 * Presents a fixed window of an existing list as a list of its own, mapping each segment index
 * onto the underlying list by adding the start offset. Reads and writes go straight through to the
 * shared list, so changes show both ways, while adding, inserting and removing throw
 * NotSupportedException. Enumeration is handed to ListSegmentEnumerator with the same offset and
 * count, and searching and copying go through Bottleneck helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Priravio.Core
{
    internal class ListSegment<T> : IList<T>, IList
    {
        /// <summary>
        /// _length and _count are both set from the same constructor argument, so they always hold
        /// equal values.
        /// </summary>
        private readonly int _offset;
        private readonly int _count;
        private readonly int _length;

        private readonly IList<T> _bucket;

        /// <summary>
        /// A start at or past the end is rejected, so an empty list always throws; for a list of
        /// 10, start 7 allows a count up to 3 and a count of 4 throws. Both range failures report
        /// startIndex as the bad argument.
        /// </summary>
        public ListSegment(IList<T> bucket, int startIndex, int count)
        {
            if (bucket == null) { throw new ArgumentNullException("bucket"); }
            if (startIndex >= bucket.Count)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (count > bucket.Count - startIndex) { throw new ArgumentOutOfRangeException("startIndex"); }
            _offset = startIndex;
            _length = count;
            _bucket = bucket;
            _count = count;
        }

        #region Implementation of IList

        public IEnumerator<T> GetEnumerator()
        {
            return new ListSegmentEnumerator<T>(_bucket, _offset, _count);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public int Add(object value)
        {
            throw new NotSupportedException();
        }

        public void AddRange(IEnumerable<T> items)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Overwrites only the segment's slots in the shared list with default(T); the segment's
        /// Count is unchanged.
        /// </summary>
        public void Clear()
        {
            for (int i = _offset; i < _offset + _length; i++)
            {
                _bucket[i] = default(T);
            }
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public bool Contains(object value)
        {
            return IndexOf(value) >= 0;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            CopyToArray(array, arrayIndex);
        }

        public void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies the smaller of the array length and the segment count, reading from the segment's
        /// offset in the list.
        /// </summary>
        private void CopyToArray(T[] array, int arrayIndex)
        {
            int count = Math.Min(array.Length, _count);
            Bottleneck.Copy(_bucket, _offset, array, arrayIndex, count);
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public void Remove(object value)
        {
            throw new NotSupportedException();
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool IsFixedSize
        {
            get
            {
                return true;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return true;
            }
        }

        public int Count
        {
            get
            {
                return this._count;
            }
        }

        public int IndexOf(T item)
        {
            // A segment that covers the whole list from index 0 can use the list's own IndexOf;
            // otherwise the list is skipped to the offset and cut to the count before each item is
            // matched with Equals.
            if (_offset != 0 || _length != _bucket.Count)
            {
                return Bottleneck.FindIndex(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(_bucket, _offset), _count), e => { return Equals(e, item); });
            }

            return this._bucket.IndexOf(item);
        }

        public int IndexOf(object value)
        {
            if (_offset != 0 || _length != _bucket.Count)
            {
                return Bottleneck.FindIndex(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(_bucket, _offset), _count), e => { return Equals(e, value); });
            }

            // Casting to T means a value of another type throws InvalidCastException on this path.
            return this._bucket.IndexOf((T)value);
        }

        /// <summary>
        /// Index i maps to list index _offset + i with no check against Count, so only the list's
        /// own range check applies; with offset 3 and count 2, index 4 still reads list index 7.
        /// </summary>
        public T this[int i]
        {
            get
            {
                return this._bucket[_offset + i];
            }
            set
            {
                this._bucket[_offset + i] = value;
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this._bucket[_offset + index];
            }
            set
            {
                // Casting to T means a value of another type throws InvalidCastException.
                this._bucket[_offset + index] = (T)value;
            }
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
