using Priravio.AspNetCore.Mvc.Conventions;

namespace Priravio.ServiceConvention;

/// <summary>
/// The controllers the service convention made of app services, for the diagnostics of their actions.
/// </summary>
internal class ConventionDescriptorDiagnosticBuilder
{
    private readonly ServiceConventionContext context;

    public ConventionDescriptorDiagnosticBuilder(ServiceConventionContext context)
    {
        this.context = context;
    }

    public IEnumerable<Type> BuildControllerTypes() => context.ServiceTypes;
}
