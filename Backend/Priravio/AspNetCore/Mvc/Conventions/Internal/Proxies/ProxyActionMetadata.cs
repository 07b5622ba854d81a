using System.Reflection;

namespace Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;

/// <summary>How one contract method is called over HTTP: the action's route, verb and where each argument goes.</summary>
internal class ProxyActionMetadata
{
    public MethodInfo ContractMethod { get; init; }

    public MethodInfo ActionMethod { get; init; }

    public Type ControllerType { get; init; }

    public string RouteTemplate { get; init; }

    public string HttpMethod { get; init; }

    public IReadOnlyList<ProxyParameterMetadata> Parameters { get; init; }

    public bool IsSupported { get; init; }

    public string? UnsupportedReason { get; init; }
}
