/// <summary>
/// Maps objects of one type into objects of another type.
/// </summary>
internal interface IObjectMapper
{
    /// <summary>Maps <paramref name="source"/> into a new <typeparamref name="TDestination"/>.</summary>
    TDestination Map<TSource, TDestination>(TSource source);

    /// <summary>Maps <paramref name="source"/> into the existing <paramref name="destination"/>.</summary>
    TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
}
