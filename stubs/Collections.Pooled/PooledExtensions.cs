// Stand-in for Collections.Pooled's ToPooledList extension: copies a sequence into a new PooledList<T>.
namespace Collections.Pooled;

public static class PooledExtensions
{
    public static PooledList<T> ToPooledList<T>(this IEnumerable<T> source) => new PooledList<T>(source);
}
