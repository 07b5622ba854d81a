namespace Priravio.Collections.Pagination;

public interface IHasSkipCount
{
    public int SkipCount { get; set; }
}
