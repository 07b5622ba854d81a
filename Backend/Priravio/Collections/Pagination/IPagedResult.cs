namespace Priravio.Collections.Pagination;

/// <summary>
/// A page of items of type <typeparamref name="T"/> with its pagination (the obfuscated name callers use for
/// <see cref="IPaginatedResult{T}"/>).
/// </summary>
public interface IPagedResult<T> : IPaginatedResult<T>
{
}
