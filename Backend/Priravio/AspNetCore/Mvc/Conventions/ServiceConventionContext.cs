namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// The service convention as the running program sees it: the app services it made controllers of.
/// </summary>
internal class ServiceConventionContext
{
    private readonly ServiceConventionFacade facade;

    public ServiceConventionContext(ServiceConventionFacade facade)
    {
        this.facade = facade;
    }

    public IReadOnlyCollection<Type> ServiceTypes => facade.FindTypes().ToArray();
}
