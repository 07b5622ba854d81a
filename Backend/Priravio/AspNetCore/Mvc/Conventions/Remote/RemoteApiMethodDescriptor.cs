namespace Priravio.AspNetCore.Mvc.Conventions.Remote;

/// <summary>How <see cref="RemoteApiProxy{TService}"/> sends one contract method: verb, route and arguments.</summary>
internal sealed class RemoteApiMethodDescriptor
{
    public bool IsSupported { get; init; }

    public string? Error { get; init; }

    public string HttpMethod { get; init; }

    public string RouteTemplate { get; init; }

    public IReadOnlyList<RemoteApiParameterDescriptor> Parameters { get; init; }
}
