namespace Priravio.Collections.Pagination;

/// <summary>
/// A page of items of type <typeparamref name="T"/> with its pagination (the obfuscated name callers use for
/// <see cref="IPaginatedResult{T}"/>).
/// </summary>
public interface gh_eval_ab8<T> : IPaginatedResult<T>
{
}
