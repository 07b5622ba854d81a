namespace VeltaZa.AI.Semantic;

/// <summary>
/// Base of the semantic app services: an app service (published at <c>api/app/&lt;service&gt;/&lt;action&gt;</c>) with the
/// program's object mapper.
/// </summary>
internal abstract class VeltaZaAppService(IServiceProvider serviceProvider) : ApplicationServiceBase(serviceProvider)
{
    protected IObjectMapper ObjectMapper => objectMapper;
}
