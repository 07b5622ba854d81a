namespace Priravio.AspNetCore.Mvc.Conventions.Remote;

/// <summary>The server the remote proxies of a scope call.</summary>
internal class RemoteApiProxyContext
{
    public Uri BaseAddress { get; private set; }

    /// <summary>The server's base address.</summary>
    public Uri GetBaseAddress() => BaseAddress;

    /// <summary>Sets the server's base address.</summary>
    public void SetBaseAddress(Uri baseAddress)
    {
        BaseAddress = baseAddress;
    }
}
