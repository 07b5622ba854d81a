using AutoMapper;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.Search.Query;

/// <summary>
/// Object mappings of the semantic text search.
/// </summary>
internal class SemanticQueryMapProfile : Profile
{
    public SemanticQueryMapProfile()
    {
        CreateMap<QueryRequest, VeltaZaSemanticQuery>()
            .ForMember(query => query.QueryText, options => options.MapFrom(request => request.QueryText == null ? null : request.QueryText.Text));
    }
}
