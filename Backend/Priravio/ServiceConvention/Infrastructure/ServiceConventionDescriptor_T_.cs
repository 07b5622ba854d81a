using System.Linq.Expressions;

namespace Priravio.ServiceConvention.Infrastructure;

/// <summary>
/// A service described for the service convention, its actions listed by calls of its methods
/// (<c>.WithAction(s =&gt; s.QueryAsync(null), "QueryAsync", new[] { "request" })</c>).
/// </summary>
internal class ServiceConventionDescriptor<TService> : ServiceConventionDescriptor where TService : class
{
    public ServiceConventionDescriptor(string serviceName)
        : base(typeof(TService), serviceName)
    {
    }

    public ServiceConventionDescriptor<TService> WithAction(Expression<Action<TService>> action, string actionName, string[]? parameterNames = null)
    {
        AddAction(action, actionName, parameterNames);
        return this;
    }

    public ServiceConventionDescriptor<TService> Method(Expression<Action<TService>> action, string actionName, string[]? parameterNames = null)
        => WithAction(action, actionName, parameterNames);
}
