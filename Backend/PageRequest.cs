/// <summary>
/// A page of a list: its index (from 0) and size; none asked for when both are 0.
/// </summary>
internal class PageRequest
{
    public int PageIndex { get; set; }

    public int PageSize { get; set; }
}
