using System.Reflection;

namespace Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;

/// <summary>One argument of a proxied call: the name the action binds it by and where it goes in the request.</summary>
internal class ProxyParameterMetadata
{
    public ParameterInfo Parameter { get; init; }

    public string Name { get; init; }

    public ProxyParameterSource Source { get; init; }
}
