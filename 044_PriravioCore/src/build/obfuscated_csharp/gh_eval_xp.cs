internal static class MapperExtensions
{
    public static MappingSource<TSource> From<TSource>(this gh_eval_xo mapper, TSource source)
    {
        return new MappingSource<TSource>(mapper, source);
    }
}
