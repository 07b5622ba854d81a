using Priravio.AspNetCore.Mvc.Conventions.Remote;

/// <summary>
/// The server the remote proxies of the current scope call (its base address), as set for the scope.
/// </summary>
internal interface IRemoteApiProxyContextAccessor
{
    RemoteApiProxyContext? Current { get; }
}
