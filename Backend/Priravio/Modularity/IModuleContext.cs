using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Modularity;

/// <summary>
///     What a module registers its services into.
/// </summary>
public interface IModuleContext
{
    IServiceCollection GetServices();
}
