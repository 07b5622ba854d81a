/*
 * Namespace name strings for the host code and its Elevate sub-namespace.
 */
namespace DrasaTec.Backend.Application.Host;

internal class HostNamespaces
{
    public const string Host = "DrasaTec.Backend.Application.Host";
    public const string Elevate = "DrasaTec.Backend.Application.Host.Elevate";
}
