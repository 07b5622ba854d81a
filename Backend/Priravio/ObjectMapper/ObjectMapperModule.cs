using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Modularity;

namespace Priravio.ObjectMapper;

/// <summary>
///     Registers the object mapper: AutoMapper with every mapping profile of the assembly the modules come from.
/// </summary>
internal class ObjectMapperModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var assembly = typeof(ObjectMapperModule).Assembly;
        context.Services.AddSingleton<IMapper>(_ =>
            new MapperConfiguration(cfg => cfg.AddMaps(assembly)).CreateMapper());
        context.Services.AddSingleton<IObjectMapper, AutoMapperObjectMapper>();
    }
}
