namespace Priravio.Extensions;

/// <summary>
/// The environment (its directory) of the extension <typeparamref name="T" />, injected into the extension's services.
/// </summary>
public interface IExtensionEnvironment<T> : IExtensionEnvironment
{
}
