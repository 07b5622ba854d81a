using Microsoft.Extensions.DependencyInjection;

internal static partial class ServiceScopeExtensions
{
    /// <summary>The database session of the scope.</summary>
    public static NHibernate.ISession GetSession(IServiceScope scope)
    {
        return scope.ServiceProvider.GetRequiredService<NHibernate.ISession>();
    }
}
