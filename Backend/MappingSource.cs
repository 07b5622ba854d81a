/*
 * Pairs a mapper with one source value so the destination type is chosen at the call site, as in
 * mapper.From(order).To<OrderDto>(). Each method forwards to IObjectMapper.Map with TSource fixed;
 * the list and array forms only name List<T> or T[] as the destination and leave element mapping
 * to the mapper.
 */
using System.Collections.Generic;

internal class MappingSource<TSource>
{
    private readonly IObjectMapper mapper;

    private readonly TSource source;

    public TSource Source
    {
        get
        {
            return this.source;
        }
    }

    public IObjectMapper Mapper
    {
        get
        {
            return this.mapper;
        }
    }

    public MappingSource(IObjectMapper mapper, TSource source)
    {
        this.mapper = mapper;
        this.source = source;
    }

    public TDestination To<TDestination>()
    {
        return this.mapper.Map<TSource, TDestination>(this.Source);
    }

    public List<TDestination> ToList<TDestination>()
    {
        return this.mapper.Map<TSource, List<TDestination>>(this.Source);
    }

    public TDestination[] ToArray<TDestination>()
    {
        return this.mapper.Map<TSource, TDestination[]>(this.Source);
    }

    /// <summary>
    /// Maps onto an existing destination object and returns what the mapper returns, not
    /// necessarily the same instance.
    /// </summary>
    public TDestination Into<TDestination>(TDestination destination)
    {
        return this.mapper.Map<TSource, TDestination>(this.Source, destination);
    }
}
