using System.Reflection;

namespace Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;

/// <summary>Finds how a remote contract method is called over HTTP: the MVC action that implements it.</summary>
internal interface IProxyActionMetadataResolver
{
    ProxyActionMetadata Resolve(Type contractType, MethodInfo contractMethod);
}
