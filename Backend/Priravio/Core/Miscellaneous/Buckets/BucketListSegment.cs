/*
 * Presents a slice of a shared list as a fixed-size IList<T> and IList: indexer reads and writes
 * are offsets from StartIndex into Bucket, while Add, Insert and the range methods write at a
 * cursor, position, that starts at StartIndex and moves forward. The count mode chosen at
 * construction decides what Count reports: in mode b it is the cursor value, otherwise the fixed
 * SegmentLength. Enumeration, Clear and CopyTo follow that count. Both Remove overloads, RemoveAt
 * and CopyTo(Array) throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priravio.Core.Miscellaneous.Buckets.func;

namespace Priravio.Core.Miscellaneous.Buckets;

/// <summary>
/// 适配 dotnet <see cref="System.Array"/> 的
/// 自定义的 <see cref="System.Collections.Generic.IList{T}"/> 容器。
/// </summary>
/// <typeparam name="T"></typeparam>
internal class BucketListSegment<T> : IList<T>, IList {
    public BucketListSegment(IList<T> bucket, int startIndex, int count, BucketCountMode mode) {
        if (bucket == null) {
            throw new System.ArgumentNullException(nameof(bucket));
        }

        this.mode = mode;
        position = startIndex;
        StartIndex = startIndex;
        SegmentLength = count;
        int length = bucket.Count;
        Bucket = bucket;
        bucketLength = length;
        // The fields are assigned before validation. For a bucket of 10, startIndex 10 fails here,
        // and startIndex 4 with count 7 fails the next check because only 6 slots remain.
        if (startIndex >= length) {
            throw new System.ArgumentOutOfRangeException(nameof(startIndex));
        }

        if (count > length - startIndex) {
            throw new System.ArgumentOutOfRangeException(nameof(startIndex));
        }

        // span takes count in mode a and startIndex otherwise; IndexOf compares it with the bucket
        // size to choose between searching the window and searching the whole bucket.
        if (mode == BucketCountMode.a) {
            span = count;
        } else {
            span = startIndex;
        }
    }

    #region Implementation of IEnumerable

    /// <inheritdoc />
    public IEnumerator<T> GetEnumerator() {
        // The count passed here is GetCount(), so in mode b it is the cursor value rather than
        // SegmentLength.
        return new ListSegmentEnumerator<T>(Bucket, StartIndex, GetCount());
    }

    #endregion

    #region Implementation of IEnumerable

    /// <inheritdoc />
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    #endregion

    #region Implementation of ICollection<T>

    /// <inheritdoc />
    public void Add(T item) {
        // Writes at the cursor with no check of its own; only the bucket's indexer limits how far
        // the cursor can go.
        Bucket[position] = item;
        position++;
    }

    /// <inheritdoc />
    public void Clear() {
        // In mode b the end is the cursor value itself; otherwise it is StartIndex +
        // SegmentLength. For example, start 4 and length 3 in mode a clear slots 4, 5 and 6 to
        // default.
        int end = mode == BucketCountMode.b ? GetCount() : StartIndex + GetCount();
        int index = StartIndex;
        while (index < end) {
            Bucket[index] = default;
            index++;
        }
    }

    /// <inheritdoc />
    public bool Contains(T item) {
        return IndexOf(item) >= 0;
    }

    /// <inheritdoc />
    public void CopyTo(T[] array, int arrayIndex) {
        CopyToCore(array, arrayIndex);
    }

    /// <inheritdoc />
    public int Count => GetCount();

    /// <inheritdoc />
    public bool IsReadOnly => false;

    /// <inheritdoc />
    public bool Remove(T item) {
        throw new System.NotSupportedException();
    }

    #endregion

    #region Implementation of IList<T>

    /// <inheritdoc />
    public int IndexOf(T item) {
        // When the slice starts at 0 and span equals the bucket size, the whole bucket's IndexOf
        // is used; otherwise only the SegmentLength items from StartIndex are searched. In mode b
        // with start 0, span is 0 and the bucket is never empty, so the window is searched.
        if (StartIndex != 0 || span != Bucket.Count) {
            return SequenceExtensions.FindIndex<T>(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(Bucket, StartIndex), SegmentLength),
                element => EqualityComparer<T>.Default.Equals(element, item));
        } else {
            return Bucket.IndexOf(item);
        }
    }

    /// <inheritdoc />
    public void Insert(int index, T item) {
        // index is checked against the cursor, which counts from the bucket's start, so it is a
        // bucket index and not an offset from StartIndex.
        if (index > position) {
            throw new System.ArgumentOutOfRangeException($"index {index} ArgumentOutOfRange_ListInsert");
        }

        if (index >= bucketLength) {
            throw new System.ArgumentOutOfRangeException($"bucket is fixed length, but index {index} Large than bucket length {bucketLength}");
        }

        // Moves the position - index items from index one slot up to open a gap. For example, with
        // the cursor at 5 and index 3, slots 3 and 4 move to 4 and 5.
        if (index < position) {
            SequenceExtensions.Copy<T>(Bucket, index, Bucket, (index + 1), (position - index));
        }

        Bucket[index] = item;
        position++;
    }

    /// <inheritdoc />
    public void RemoveAt(int index) {
        throw new System.NotSupportedException();
    }

    /// <inheritdoc />
    public T this[int index] {
        // No range check here; the offset is added to StartIndex and the bucket's indexer does the
        // bounds check.
        get => Bucket[(StartIndex + index)];
        set => Bucket[(StartIndex + index)] = value;
    }

    #endregion

    #region Implementation of ICollection

    public bool IsSynchronized => true;

    /// <summary>
    /// Returns this instance as the lock object.
    /// </summary>
    public object SyncRoot => this;


    public void CopyTo(Array array, int index) {
        throw new System.NotSupportedException();
    }

    #endregion

    #region Implementation of IList

    public int Add(object value) {
        // Returns the slot the value was stored in, which is the cursor before it advances.
        int num = position;
        Bucket[position] = (T) value;
        position++;
        return num;
    }

    public bool Contains(object value) {
        return IndexOf(value) >= 0;
    }

    public int IndexOf(object value) {
        if (StartIndex != 0 || span != Bucket.Count) {
            return SequenceExtensions.FindIndex<T>(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(Bucket, StartIndex), SegmentLength),
                element => object.Equals(element, value));
        } else {
            // The cast to T throws if value is a null while T is a value type, or if value is of
            // an incompatible type.
            return Bucket.IndexOf((T) value);
        }
    }

    public void Insert(int index, object value) {
        Insert(index, (T)value);
    }

    public bool IsFixedSize => true;


    public void Remove(object value) {
        throw new System.NotSupportedException();
    }

    object IList.this[int index] {
        get => Bucket[(StartIndex + index)];
        set => Bucket[(StartIndex + index)] = (T) value;
    }

    #endregion

    #region 扩展函数（其中元素可添加或移动）
    public void AddRange(System.Collections.Generic.IEnumerable<T> collection)
    {
        // Appends at the cursor, so the items go after everything written so far.
        InsertRange(position, collection);
    }

    public void InsertRange(int index, System.Collections.Generic.IEnumerable<T> collection)
    {
        if (collection == null)
        {
            throw new System.ArgumentNullException(nameof(collection));
        }

        if (index > position)
        {
            throw new System.ArgumentOutOfRangeException($"index {index} ArgumentOutOfRange_ListInsert");
        }

        if (index >= bucketLength)
        {
            throw new System.ArgumentOutOfRangeException($"bucket is fixed length, but index {index} Large than bucket length {bucketLength}");
        }

        // For an IList the block is shifted once by list.Count, then copied in. For example, with
        // the cursor at 5 and two items inserted at 3, slots 3 and 4 move to 5 and 6, and the
        // cursor ends at 7. Only the start index is checked against bucketLength.
        if (collection is System.Collections.Generic.IList<T> list)
        {
            if (index < position)
            {
                SequenceExtensions.Copy<T>(Bucket, index, Bucket, (index + list.Count), (position - index));
            }

            SequenceExtensions.Copy<T>(list, 0, Bucket, index, list.Count);
            position += list.Count;
            return;
        }

        System.Collections.Generic.IEnumerator<T> enumerator = collection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                T current = enumerator.Current;
                // Advancing index after each item keeps the enumeration order, and each Insert
                // call moves the cursor by one.
                Insert(index++, current);
            }
        }
        finally
        {
            if (enumerator != null)
            {
                enumerator.Dispose();
            }
        }
    }

    #endregion


    #region solidarity
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        
    protected int GetCount()
    {
        // In mode b the cursor value is returned, and it starts at StartIndex rather than at 0.
        if (mode == BucketCountMode.b)
        {
            return position;
        }

        return SegmentLength;
    }

    protected void CopyToCore(T[] array, int arrayIndex)
    {
        // Copies at most array.Length items from StartIndex into the array at arrayIndex, or
        // GetCount() items if that is fewer.
        int length = System.Math.Min(array.Length, GetCount());
        SequenceExtensions.Copy<T>(Bucket, StartIndex, array, arrayIndex, length);
    }

    #endregion

    #region Field
    
    private BucketCountMode mode;
        
    /// <summary>
    /// Next write slot, as a bucket index.
    /// </summary>
    private int position;
    private int span;

    /// <summary>
    /// 当前容器整体切片的 起始位置
    /// </summary>
    protected int StartIndex;
    /// <summary>
    /// 当前容器整体切片的 总长度
    /// </summary>
    protected int SegmentLength;

    /// <summary>
    /// 多个 BucketListSegment 共用的一个<see cref="System.Array"/>对象
    /// </summary>
    protected internal System.Collections.Generic.IList<T> Bucket;

    /// <summary>
    /// Bucket size captured at construction; Insert and InsertRange check against it.
    /// </summary>
    private int bucketLength;
    #endregion
}
