/*
 * Steps through count items of a list from a start index, reading each item from the live list as
 * it advances; with start 2 and count 3 it yields list indices 2, 3 and 4.
 */
using System.Collections;
using System.Collections.Generic;

namespace Priravio.Core
{
    internal class ListSegmentEnumerator<T> : IEnumerator<T>, IEnumerator
    {
        private IList<T> _bucket;
        private readonly int _startAt;
        private readonly int _count;

        private int _offset;
        private T _current;

        public ListSegmentEnumerator(IList<T> bucket, int startIndex, int count)
        {
            this._bucket = bucket;
            _startAt = startIndex;
            _offset = startIndex;
            _count = count;
        }

        public T Current
        {
            get
            {
                return this._current;
            }
        }

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        /// <summary>
        /// Once the list reference is cleared, a MoveNext that has not yet passed the end throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            this._bucket = null;
        }

        /// <summary>
        /// Stops once the position reaches start plus count; because the list is read at each step,
        /// writes made during enumeration are seen.
        /// </summary>
        public bool MoveNext()
        {
            if (_offset >= _startAt + _count)
            {
                return false;
            }

            this._current = _bucket[_offset];
            _offset++;

            return true;
        }

        /// <summary>
        /// Only the position rewinds; Current keeps the last item until the next MoveNext.
        /// </summary>
        public void Reset()
        {
            this._offset = _startAt;
        }
    }
}
