using AutoMapper;

namespace Priravio.ObjectMapper;

/// <summary>
///     Maps objects with AutoMapper, configured from the mapping profiles of the program's assemblies.
/// </summary>
internal class AutoMapperObjectMapper : IObjectMapper
{
    private readonly IMapper _mapper;

    public AutoMapperObjectMapper(IMapper mapper)
    {
        _mapper = mapper;
    }

    public TDestination Map<TSource, TDestination>(TSource source) => _mapper.Map<TSource, TDestination>(source);

    public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) => _mapper.Map(source, destination);
}
