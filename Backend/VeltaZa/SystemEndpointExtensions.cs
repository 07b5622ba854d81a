using System.Linq.Expressions;
using Priravio.ServiceConvention.Infrastructure;

namespace VeltaZa;

/// <summary>
/// The operations of an endpoint of the <see cref="ISystemRegistry"/>.
/// </summary>
internal static class SystemEndpointExtensions
{
    /// <summary>Adds the operation <paramref name="name"/>: the call <paramref name="operation"/>, its parameters bound by <paramref name="parameterNames"/>.</summary>
    public static ServiceConventionDescriptor<TService> Operation<TService>(this ServiceConventionDescriptor<TService> endpoint,
        Expression<Action<TService>> operation, string name, params string[] parameterNames) where TService : class
        => endpoint.WithAction(operation, name, parameterNames.Length == 0 ? null : parameterNames);
}
