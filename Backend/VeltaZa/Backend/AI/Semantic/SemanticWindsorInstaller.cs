using Microsoft.Extensions.DependencyInjection;
using Priravio.DependencyInjection.Castle;
using VeltaZa.Backend.AI.Semantic.App.Reindex;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Registers the semantic application service with the application bootstrapper.
/// </summary>
internal class SemanticHostInitializer
{
    /// <summary>
    /// Resolves the bootstrapper and performs the registration.
    /// </summary>
    public static void Init(IServiceProvider serviceProvider)
    {
        // Throws if no bootstrapper is registered in the provider.
        Init(serviceProvider.GetRequiredService<IPriravioApplicationBootstrapper>());
    }

    /// <summary>
    /// Registers the semantic application service under its service name.
    /// </summary>
    public static void Init(IPriravioApplicationBootstrapper bootstrapper)
    {
        // Both overloads end in this call, so registration happens once per Init call.
        bootstrapper.Register<SemanticAppService>(bootstrapper.Describe<SemanticAppService>("SemanticAppService"));
    }
}
