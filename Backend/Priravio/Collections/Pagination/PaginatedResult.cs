/*
 * Wraps a list of items together with pagination metadata so a page of results can be passed
 * around and used directly as an IList<T>. Every list member forwards to the wrapped list. The
 * constructors either take a ready-made Pagination or build one from a request plus a total count.
 * CustomItems carries extra caller data alongside the page, and JSON serialization goes through
 * PaginatedResultJsonConverter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Priravio.Collections.Pagination;

public interface IPaginatedResult
{
    /// <summary>
    /// The actual items; paginated or not.
    /// </summary>
    IEnumerable Items { get; }
    /// <summary>
    /// Optional extra key/value data attached to the result; the constructors never set it, so it
    /// stays null until a caller assigns it.
    /// </summary>
    IDictionary<object, object>? CustomItems { get; set; }
    Pagination Pagination { get; }
}

public interface IPaginatedResult<T> : IPaginatedResult
{
    /// <summary>
    /// The actual items; paginated or not.
    /// </summary>
    new IList<T> Items { get; }
}

[JsonConverter(typeof(PaginatedResultJsonConverter))]
public class PaginatedResult<T> : IList<T>, IPagedResult<T>
{
    /// <summary>
    /// Backing list that every IList&lt;T&gt; member below forwards to, so whether Add or Remove
    /// work depends on the list a constructor received.
    /// </summary>
    private readonly IList<T> _items;

    /// <summary>
    /// Empty page with total 0; a zero-length array viewed as IList&lt;T&gt; reports IsReadOnly
    /// true and does not accept Add, Insert or Remove.
    /// </summary>
    public PaginatedResult(IPagination pagination)
    {
        Pagination = new Pagination(pagination, 0);
        _items = Array.Empty<T>();
    }

    public PaginatedResult(
        Pagination pagination,
        IList<T> results)
    {
        // A null list becomes an empty List<T>, so Count reads 0 instead of failing on a null
        // reference.
        _items = results ?? [];
        Pagination = pagination;
    }

    public PaginatedResult(
        IPagination pagination,
        int totalRecord,
        IList<T> results)
    {
        _items = results ?? [];
        if (pagination is not null)
            SetPagination(pagination, totalRecord);
    }

    private void SetPagination(IPagination pagination, int total)
        => Pagination = new Pagination(pagination, total);

    public PaginatedResult(
        int page, int pageSize,
        int total, IList<T> results)
    {
        _items = results ?? [];
        // Page and page size are wrapped in a PaginationRequest first, so this path builds
        // Pagination the same way as the request-based constructor.
        SetPagination(new PaginationRequest(page, pageSize, 1000), total);
    }

    public int IndexOf(T item) => _items.IndexOf(item);
    public void Insert(int index, T item) => _items.Insert(index, item);
    public void RemoveAt(int index) => _items.RemoveAt(index);

    public T this[int index]
    {
        get => _items[index];
        set => _items[index] = value;
    }

    public void Add(T item) => _items.Add(item);
    public void Clear() => _items.Clear();
    public bool Contains(T item) => _items.Contains(item);
    public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
    public bool Remove(T item) => _items.Remove(item);
    [JsonIgnore] public bool IsReadOnly => _items.IsReadOnly;
    public int Count => _items.Count;
    public IEnumerator<T> GetEnumerator() => (_items ?? Enumerable.Empty<T>()).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    [Obsolete("Use Items instead")]
    [JsonIgnore]
    IEnumerable IPaginatedResult.Items => _items;

    public IList<T> Items => _items;

    /// <summary>
    /// Assigned only during construction; the private setter keeps it fixed afterwards.
    /// </summary>
    public Pagination Pagination { get; private set; }

    public IDictionary<object, object>? CustomItems { get; set; }
}
