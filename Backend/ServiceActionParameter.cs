/*
 * Pairs a reflected method parameter with a name and a ProxyParameterSource value, all set only at
 * object initialization.
 */
using System.Reflection;
using Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;

sealed class ServiceActionParameter
{
    public ParameterInfo Parameter { get; init; }

    public string Name { get; init; }

    public ProxyParameterSource Source { get; init; }

    public ServiceActionParameter() { }
}
