// Stand-in for Collections.Pooled.PooledList<T>: a list whose buffer is rented from ArrayPool<T>.Shared and returned to it
// when the list grows or is disposed, as the package does.
using System.Buffers;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Collections.Pooled;

public class PooledList<T> : IList<T>, IReadOnlyList<T>, IDisposable
{
    private readonly ArrayPool<T> _pool = ArrayPool<T>.Shared;
    private readonly bool _clearOnReturn;
    private T[] _items;
    private int _size;

    public PooledList() : this(0, ClearMode.Auto)
    {
    }

    public PooledList(int capacity) : this(capacity, ClearMode.Auto)
    {
    }

    public PooledList(int capacity, ClearMode clearMode)
    {
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(capacity));
        }

        _clearOnReturn = clearMode == ClearMode.Always ||
                         (clearMode == ClearMode.Auto && RuntimeHelpers.IsReferenceOrContainsReferences<T>());
        _items = capacity == 0 ? Array.Empty<T>() : _pool.Rent(capacity);
    }

    public PooledList(IEnumerable<T> collection) : this(0, ClearMode.Auto)
    {
        AddRange(collection);
    }

    public int Count => _size;

    public bool IsReadOnly => false;

    public T this[int index]
    {
        get
        {
            if ((uint)index >= (uint)_size)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            return _items[index];
        }
        set
        {
            if ((uint)index >= (uint)_size)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            _items[index] = value;
        }
    }

    public void Add(T item)
    {
        if (_size == _items.Length)
        {
            Grow(_size + 1);
        }

        _items[_size++] = item;
    }

    public void AddRange(IEnumerable<T> collection)
    {
        if (collection is ICollection<T> sized)
        {
            if (sized.Count == 0)
            {
                return;
            }

            if (_size + sized.Count > _items.Length)
            {
                Grow(_size + sized.Count);
            }

            sized.CopyTo(_items, _size);
            _size += sized.Count;
            return;
        }

        foreach (var item in collection)
        {
            Add(item);
        }
    }

    public void Insert(int index, T item)
    {
        if ((uint)index > (uint)_size)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        if (_size == _items.Length)
        {
            Grow(_size + 1);
        }

        Array.Copy(_items, index, _items, index + 1, _size - index);
        _items[index] = item;
        _size++;
    }

    public bool Remove(T item)
    {
        var index = IndexOf(item);
        if (index < 0)
        {
            return false;
        }

        RemoveAt(index);
        return true;
    }

    public void RemoveAt(int index)
    {
        if ((uint)index >= (uint)_size)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        _size--;
        Array.Copy(_items, index + 1, _items, index, _size - index);
        _items[_size] = default!;
    }

    public int IndexOf(T item) => Array.IndexOf(_items, item, 0, _size);

    public bool Contains(T item) => IndexOf(item) >= 0;

    public void CopyTo(T[] array, int arrayIndex) => Array.Copy(_items, 0, array, arrayIndex, _size);

    public void Clear()
    {
        if (_clearOnReturn)
        {
            Array.Clear(_items, 0, _size);
        }

        _size = 0;
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (var i = 0; i < _size; i++)
        {
            yield return _items[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Dispose()
    {
        ReturnArray();
        _items = Array.Empty<T>();
        _size = 0;
    }

    private void Grow(int required)
    {
        var capacity = Math.Max(required, _items.Length == 0 ? 4 : _items.Length * 2);
        var larger = _pool.Rent(capacity);
        Array.Copy(_items, larger, _size);
        ReturnArray();
        _items = larger;
    }

    private void ReturnArray()
    {
        if (_items.Length > 0)
        {
            _pool.Return(_items, _clearOnReturn);
        }
    }
}
