using System.Collections.Concurrent;
using System.Reflection;
using Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;

namespace Priravio.AspNetCore.Mvc.Conventions.Remote;

/// <summary>
/// The descriptors of the contract methods proxied so far, each read once from the published MVC actions.
/// </summary>
internal sealed class RemoteApiMethodDescriptorCache
{
    private readonly IProxyActionMetadataResolver resolver;
    private readonly ConcurrentDictionary<(Type, MethodInfo), RemoteApiMethodDescriptor> descriptors = new();

    public RemoteApiMethodDescriptorCache(IProxyActionMetadataResolver resolver)
    {
        this.resolver = resolver;
    }

    public RemoteApiMethodDescriptor GetOrAdd(Type contractType, MethodInfo method)
        => descriptors.GetOrAdd((contractType, method), key => Create(resolver.Resolve(key.Item1, key.Item2)));

    private static RemoteApiMethodDescriptor Create(ProxyActionMetadata metadata) => new()
    {
        IsSupported = metadata.IsSupported,
        Error = metadata.UnsupportedReason,
        HttpMethod = metadata.HttpMethod,
        RouteTemplate = metadata.RouteTemplate,
        Parameters = metadata.Parameters.Select(parameter => new RemoteApiParameterDescriptor
        {
            ParameterInfo = parameter.Parameter,
            Name = parameter.Name,
            Location = parameter.Source
        }).ToArray()
    };
}
