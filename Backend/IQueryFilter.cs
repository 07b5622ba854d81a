/// <summary>
/// Applies a caller-supplied IQueryable&lt;T&gt; transform and returns an IDisposable handle.
/// </summary>
internal interface IQueryFilter<T>
where T: class
{
    global::System.IDisposable ApplyFilter(global::System.Func<global::System.Linq.IQueryable<T>, global::System.Linq.IQueryable<T>> filter);
}
