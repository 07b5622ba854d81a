namespace Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;

/// <summary>Where an action's parameter is taken from in the request.</summary>
internal enum ProxyParameterSource
{
    Route,
    Query,
    Body,
    Unsupported
}
