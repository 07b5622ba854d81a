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
        eval_d = startIndex;
        eval_e = count;
        int length = bucket.Count;
        eval_f = bucket;
        bucketLength = length;
        if (startIndex >= length) {
            throw new System.ArgumentOutOfRangeException(nameof(startIndex));
        }

        if (count > length - startIndex) {
            throw new System.ArgumentOutOfRangeException(nameof(startIndex));
        }

        if (mode == BucketCountMode.a) {
            span = count;
        } else {
            span = startIndex;
        }
    }

    #region Implementation of IEnumerable

    /// <inheritdoc />
    public IEnumerator<T> GetEnumerator() {
        return new ListSegmentEnumerator<T>(eval_f, eval_d, eval_a());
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
        eval_f[position] = item;
        position++;
    }

    /// <inheritdoc />
    public void Clear() {
        int end = mode == BucketCountMode.b ? eval_a() : eval_d + eval_a();
        int index = eval_d;
        while (index < end) {
            eval_f[index] = default;
            index++;
        }
    }

    /// <inheritdoc />
    public bool Contains(T item) {
        return IndexOf(item) >= 0;
    }

    /// <inheritdoc />
    public void CopyTo(T[] array, int arrayIndex) {
        eval_a(array, arrayIndex);
    }

    /// <inheritdoc />
    public int Count => eval_a();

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
        if (eval_d != 0 || span != eval_f.Count) {
            return SequenceExtensions.eval_a<T>(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(eval_f, eval_d), eval_e),
                element => EqualityComparer<T>.Default.Equals(element, item));
        } else {
            return eval_f.IndexOf(item);
        }
    }

    /// <inheritdoc />
    public void Insert(int index, T item) {
        if (index > position) {
            throw new System.ArgumentOutOfRangeException($"index {index} ArgumentOutOfRange_ListInsert");
        }

        if (index >= bucketLength) {
            throw new System.ArgumentOutOfRangeException($"bucket is fixed length, but index {index} Large than bucket length {bucketLength}");
        }

        if (index < position) {
            SequenceExtensions.eval_a<T>(eval_f, index, eval_f, (index + 1), (position - index));
        }

        eval_f[index] = item;
        position++;
    }

    /// <inheritdoc />
    public void RemoveAt(int index) {
        throw new System.NotSupportedException();
    }

    /// <inheritdoc />
    public T this[int index] {
        get => eval_f[(eval_d + index)];
        set => eval_f[(eval_d + index)] = value;
    }

    #endregion

    #region Implementation of ICollection

    public bool IsSynchronized => true;

    public object SyncRoot => this;


    public void CopyTo(Array array, int index) {
        throw new System.NotSupportedException();
    }

    #endregion

    #region Implementation of IList

    public int Add(object value) {
        int num = position;
        eval_f[position] = (T) value;
        position++;
        return num;
    }

    public bool Contains(object value) {
        return IndexOf(value) >= 0;
    }

    public int IndexOf(object value) {
        if (eval_d != 0 || span != eval_f.Count) {
            return SequenceExtensions.eval_a<T>(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(eval_f, eval_d), eval_e),
                element => object.Equals(element, value));
        } else {
            return eval_f.IndexOf((T) value);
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
        get => eval_f[(eval_d + index)];
        set => eval_f[(eval_d + index)] = (T) value;
    }

    #endregion

    #region 扩展函数（其中元素可添加或移动）
    public void eval_a(System.Collections.Generic.IEnumerable<T> collection)
    {
        eval_a(position, collection);
    }

    public void eval_a(int index, System.Collections.Generic.IEnumerable<T> collection)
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

        if (collection is System.Collections.Generic.IList<T> list)
        {
            if (index < position)
            {
                SequenceExtensions.eval_a<T>(eval_f, index, eval_f, (index + list.Count), (position - index));
            }

            SequenceExtensions.eval_a<T>(list, 0, eval_f, index, list.Count);
            position += list.Count;
            return;
        }

        System.Collections.Generic.IEnumerator<T> enumerator = collection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                T current = enumerator.Current;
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
        
    protected int eval_a()
    {
        if (mode == BucketCountMode.b)
        {
            return position;
        }

        return eval_e;
    }

    protected void eval_a(T[] array, int arrayIndex)
    {
        int length = System.Math.Min(array.Length, eval_a());
        SequenceExtensions.eval_a<T>(eval_f, eval_d, array, arrayIndex, length);
    }

    #endregion

    #region Field
    
    private BucketCountMode mode;
        
    private int position;
    private int span;

    /// <summary>
    /// 当前容器整体切片的 起始位置
    /// </summary>
    protected int eval_d;
    /// <summary>
    /// 当前容器整体切片的 总长度
    /// </summary>
    protected int eval_e;

    /// <summary>
    /// 多个 BucketListSegment 共用的一个<see cref="System.Array"/>对象
    /// </summary>
    protected internal System.Collections.Generic.IList<T> eval_f;

    private int bucketLength;
    #endregion
}
