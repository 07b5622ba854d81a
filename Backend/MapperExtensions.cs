/// <summary>
/// Starts a fluent mapping by pairing a mapper with one source value.
/// </summary>
internal static class MapperExtensions
{
    public static MappingSource<TSource> From<TSource>(this IObjectMapper mapper, TSource source)
    {
        return new MappingSource<TSource>(mapper, source);
    }
}
