namespace Priravio.Collections.Pagination;

public interface IHasTakeCount
{
    public int TakeCount { get; set; }
}
