namespace Priravio.AspNetCore.Mvc.Conventions.Remote;

/// <summary>The remote proxy context of a scope: set once, read by the proxies made in the scope.</summary>
internal class RemoteApiProxyContextAccessor : IRemoteApiProxyContextAccessor
{
    public RemoteApiProxyContext? Current { get; private set; }

    /// <summary>Makes <paramref name="context"/> the context of the scope.</summary>
    /// <summary>The context of the scope (the name the self-test suites call).</summary>
    public RemoteApiProxyContext? GetCurrent() => Current;

    public void SetCurrent(RemoteApiProxyContext context)
    {
        Current = context;
    }
}
