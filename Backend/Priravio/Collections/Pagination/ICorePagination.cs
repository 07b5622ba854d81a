namespace Priravio.Collections.Pagination;

/// <summary>
/// The skip and take counts that every pagination has.
/// </summary>
public interface ICorePagination : IHasSkipCount, IHasTakeCount
{
}
